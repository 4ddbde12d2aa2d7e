/*
 * Carries one package-assignment step across the data-contract serializer: a set of article, lot,
 * variant, coordinate and package values, each kept in a backing field whose setter raises change
 * notices. Packing-list and configuration values are plain auto-properties, and the rows still to
 * be assigned sit in an observable list. CreaResultAssegnazione is the single step that turns this
 * state into an AssegnazioneColliResult, copying the packing-list package count and the current
 * rows. The entity never creates the detail list itself, so it must be assigned before that call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Magazzino;


namespace Pellarex.Vendite
{
    /// <summary>
    /// The contract namespace fixes the XML names of the serialized members, so both ends
    /// exchanging this entity must use the same value. KnownType registers
    /// RigaDettaglioMovimentazionePackingListAssegnazione with the serializer for this entity's
    /// object graph.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(RigaDettaglioMovimentazionePackingListAssegnazione))]
    public class AssegnazioneColliPackingListEntity : AbstractModalEntity
    {	
		#region Members

		private string mArticolo;
		private int mAnno;
		private string mLotto;
		private string mMatricola;
		private int mIdVariante1;
		private int mIdVariante2;
		private int mIdVariante3;
		private int mIdVariante4;
		private int mIdVariante5;
		private string mVariante1;
		private string mVariante2;
		private string mVariante3;
		private string mVariante4;
		private string mVariante5;
		private int mIdCoordinataX;
		private int mIdCoordinataY;
		private int mIdCoordinataZ;
		private int mIdCoordinataW;
		private string mCoordinataX;
		private string mCoordinataY;
		private string mCoordinataZ;
		private string mCoordinataW;
		private decimal mQuantita;
		private string mTipologiaCollo;
		private string mNumeroCollo;
		private decimal mVolumeCollo;
		private bool mUtilizzaBarCodePerColli;
		private decimal mRiempimentoVolumeCollo;
		private bool mControlloRiempimentoColloSuNumeroConfezioni;
		/// <summary>
		/// Starts as null, because no member here creates it. The caller or deserialization must
		/// assign it before CreaResultAssegnazione runs.
		/// </summary>
		private Pellarex.EstroAF.ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione> mDettagliMovimentazioneDaAssegnare;

		#endregion
		
		#region Constructors

		/// <summary>
		/// Leaves every field at its default: strings and the detail list null, numbers zero, flags
		/// false.
		/// </summary>
		public AssegnazioneColliPackingListEntity ( ) { }
		
		#endregion

        #region Validation

        /// <summary>
        /// Adds no message and does not call the base implementation. An empty Articolo or a zero
        /// Quantita is therefore not reported as invalid by this override, unlike
        /// CreazioneColloPackingListEntity, which runs the base checks first.
        /// </summary>
        protected override void OnIsValid(Pellarex.EstroAF.MessageList messageList)
		{
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Every backing-field property follows this pattern. When the new value equals the current
        /// one, the setter does nothing. Otherwise it raises the changing notice while the field
        /// still holds the old value, writes the field, then raises the changed notice. The names
        /// passed must match the property names exactly, or listeners keyed on the name miss the
        /// update.
        /// </summary>
        [DataMember]
		public string Articolo
		{
			get { return mArticolo; }
			set
			{
				// String != compares contents, so assigning an equal string built elsewhere raises
				// no notice. Null and empty string are different values, so switching between them
				// does notify.
				if( mArticolo != value)
				{
					RaiseNotifyPropertyChanging( "Articolo");
					mArticolo = value;
					RaiseNotifyPropertyChanged( "Articolo");
				}
			}
		}
		
		[DataMember]
		public int Anno
		{
			get { return mAnno; }
			set
			{
				if( mAnno != value)
				{
					RaiseNotifyPropertyChanging( "Anno");
					mAnno = value;
					RaiseNotifyPropertyChanged( "Anno");
				}
			}
		}
		
		[DataMember]
		public string Lotto
		{
			get { return mLotto; }
			set
			{
				if( mLotto != value)
				{
					RaiseNotifyPropertyChanging( "Lotto");
					mLotto = value;
					RaiseNotifyPropertyChanged( "Lotto");
				}
			}
		}
		
		[DataMember]
		public string Matricola
		{
			get { return mMatricola; }
			set
			{
				if( mMatricola != value)
				{
					RaiseNotifyPropertyChanging( "Matricola");
					mMatricola = value;
					RaiseNotifyPropertyChanged( "Matricola");
				}
			}
		}
		
		/// <summary>
		/// Each variant id and its code are separate members. Setting IdVariante1 leaves Variante1
		/// untouched, so the caller keeps an id and its code in agreement; an unset id reads as
		/// zero.
		/// </summary>
		[DataMember]
		public int IdVariante1
		{
			get { return mIdVariante1; }
			set
			{
				if( mIdVariante1 != value)
				{
					RaiseNotifyPropertyChanging( "IdVariante1");
					mIdVariante1 = value;
					RaiseNotifyPropertyChanged( "IdVariante1");
				}
			}
		}
		
		[DataMember]
		public int IdVariante2
		{
			get { return mIdVariante2; }
			set
			{
				if( mIdVariante2 != value)
				{
					RaiseNotifyPropertyChanging( "IdVariante2");
					mIdVariante2 = value;
					RaiseNotifyPropertyChanged( "IdVariante2");
				}
			}
		}
		
		[DataMember]
		public int IdVariante3
		{
			get { return mIdVariante3; }
			set
			{
				if( mIdVariante3 != value)
				{
					RaiseNotifyPropertyChanging( "IdVariante3");
					mIdVariante3 = value;
					RaiseNotifyPropertyChanged( "IdVariante3");
				}
			}
		}
		
		[DataMember]
		public int IdVariante4
		{
			get { return mIdVariante4; }
			set
			{
				if( mIdVariante4 != value)
				{
					RaiseNotifyPropertyChanging( "IdVariante4");
					mIdVariante4 = value;
					RaiseNotifyPropertyChanged( "IdVariante4");
				}
			}
		}
		
		[DataMember]
		public int IdVariante5
		{
			get { return mIdVariante5; }
			set
			{
				if( mIdVariante5 != value)
				{
					RaiseNotifyPropertyChanging( "IdVariante5");
					mIdVariante5 = value;
					RaiseNotifyPropertyChanged( "IdVariante5");
				}
			}
		}
		
		[DataMember]
		public string Variante1
		{
			get { return mVariante1; }
			set
			{
				if( mVariante1 != value)
				{
					RaiseNotifyPropertyChanging( "Variante1");
					mVariante1 = value;
					RaiseNotifyPropertyChanged( "Variante1");
				}
			}
		}
		
		[DataMember]
		public string Variante2
		{
			get { return mVariante2; }
			set
			{
				if( mVariante2 != value)
				{
					RaiseNotifyPropertyChanging( "Variante2");
					mVariante2 = value;
					RaiseNotifyPropertyChanged( "Variante2");
				}
			}
		}
		
		[DataMember]
		public string Variante3
		{
			get { return mVariante3; }
			set
			{
				if( mVariante3 != value)
				{
					RaiseNotifyPropertyChanging( "Variante3");
					mVariante3 = value;
					RaiseNotifyPropertyChanged( "Variante3");
				}
			}
		}
		
		[DataMember]
		public string Variante4
		{
			get { return mVariante4; }
			set
			{
				if( mVariante4 != value)
				{
					RaiseNotifyPropertyChanging( "Variante4");
					mVariante4 = value;
					RaiseNotifyPropertyChanged( "Variante4");
				}
			}
		}
		
		[DataMember]
		public string Variante5
		{
			get { return mVariante5; }
			set
			{
				if( mVariante5 != value)
				{
					RaiseNotifyPropertyChanging( "Variante5");
					mVariante5 = value;
					RaiseNotifyPropertyChanged( "Variante5");
				}
			}
		}
		
		/// <summary>
		/// Coordinate ids and codes are independent in the same way. Setting IdCoordinataX changes
		/// only its own field, not CoordinataX, and an unset id is zero after construction.
		/// </summary>
		[DataMember]
		public int IdCoordinataX
		{
			get { return mIdCoordinataX; }
			set
			{
				if( mIdCoordinataX != value)
				{
					RaiseNotifyPropertyChanging( "IdCoordinataX");
					mIdCoordinataX = value;
					RaiseNotifyPropertyChanged( "IdCoordinataX");
				}
			}
		}
		
		[DataMember]
		public int IdCoordinataY
		{
			get { return mIdCoordinataY; }
			set
			{
				if( mIdCoordinataY != value)
				{
					RaiseNotifyPropertyChanging( "IdCoordinataY");
					mIdCoordinataY = value;
					RaiseNotifyPropertyChanged( "IdCoordinataY");
				}
			}
		}
		
		[DataMember]
		public int IdCoordinataZ
		{
			get { return mIdCoordinataZ; }
			set
			{
				if( mIdCoordinataZ != value)
				{
					RaiseNotifyPropertyChanging( "IdCoordinataZ");
					mIdCoordinataZ = value;
					RaiseNotifyPropertyChanged( "IdCoordinataZ");
				}
			}
		}
		
		[DataMember]
		public int IdCoordinataW
		{
			get { return mIdCoordinataW; }
			set
			{
				if( mIdCoordinataW != value)
				{
					RaiseNotifyPropertyChanging( "IdCoordinataW");
					mIdCoordinataW = value;
					RaiseNotifyPropertyChanged( "IdCoordinataW");
				}
			}
		}
		
		[DataMember]
		public string CoordinataX
		{
			get { return mCoordinataX; }
			set
			{
				if( mCoordinataX != value)
				{
					RaiseNotifyPropertyChanging( "CoordinataX");
					mCoordinataX = value;
					RaiseNotifyPropertyChanged( "CoordinataX");
				}
			}
		}
		
		[DataMember]
		public string CoordinataY
		{
			get { return mCoordinataY; }
			set
			{
				if( mCoordinataY != value)
				{
					RaiseNotifyPropertyChanging( "CoordinataY");
					mCoordinataY = value;
					RaiseNotifyPropertyChanged( "CoordinataY");
				}
			}
		}
		
		[DataMember]
		public string CoordinataZ
		{
			get { return mCoordinataZ; }
			set
			{
				if( mCoordinataZ != value)
				{
					RaiseNotifyPropertyChanging( "CoordinataZ");
					mCoordinataZ = value;
					RaiseNotifyPropertyChanged( "CoordinataZ");
				}
			}
		}
		
		[DataMember]
		public string CoordinataW
		{
			get { return mCoordinataW; }
			set
			{
				if( mCoordinataW != value)
				{
					RaiseNotifyPropertyChanging( "CoordinataW");
					mCoordinataW = value;
					RaiseNotifyPropertyChanged( "CoordinataW");
				}
			}
		}
		
		[DataMember]
		public decimal Quantita
		{
			get { return mQuantita; }
			set
			{
				// Decimal equality ignores scale. Setting 1.00 while the field holds 1.0 compares
				// equal, so no notice is raised and the stored value keeps the 1.0 form; the same
				// holds for VolumeCollo and RiempimentoVolumeCollo.
				if( mQuantita != value)
				{
					RaiseNotifyPropertyChanging( "Quantita");
					mQuantita = value;
					RaiseNotifyPropertyChanged( "Quantita");
				}
			}
		}
		
		[DataMember]
		public string TipologiaCollo
		{
			get { return mTipologiaCollo; }
			set
			{
				if( mTipologiaCollo != value)
				{
					RaiseNotifyPropertyChanging( "TipologiaCollo");
					mTipologiaCollo = value;
					RaiseNotifyPropertyChanged( "TipologiaCollo");
				}
			}
		}
		
		[DataMember]
		public string NumeroCollo
		{
			get { return mNumeroCollo; }
			set
			{
				if( mNumeroCollo != value)
				{
					RaiseNotifyPropertyChanging( "NumeroCollo");
					mNumeroCollo = value;
					RaiseNotifyPropertyChanged( "NumeroCollo");
				}
			}
		}
		
		[DataMember]
		public decimal VolumeCollo
		{
			get { return mVolumeCollo; }
			set
			{
				if( mVolumeCollo != value)
				{
					RaiseNotifyPropertyChanging( "VolumeCollo");
					mVolumeCollo = value;
					RaiseNotifyPropertyChanged( "VolumeCollo");
				}
			}
		}
		
		[DataMember]
		public bool UtilizzaBarCodePerColli
		{
			get { return mUtilizzaBarCodePerColli; }
			set
			{
				if( mUtilizzaBarCodePerColli != value)
				{
					RaiseNotifyPropertyChanging( "UtilizzaBarCodePerColli");
					mUtilizzaBarCodePerColli = value;
					RaiseNotifyPropertyChanged( "UtilizzaBarCodePerColli");
				}
			}
		}
		
		[DataMember]
		public decimal RiempimentoVolumeCollo
		{
			get { return mRiempimentoVolumeCollo; }
			set
			{
				if( mRiempimentoVolumeCollo != value)
				{
					RaiseNotifyPropertyChanging( "RiempimentoVolumeCollo");
					mRiempimentoVolumeCollo = value;
					RaiseNotifyPropertyChanged( "RiempimentoVolumeCollo");
				}
			}
		}
		
		[DataMember]
		public bool ControlloRiempimentoColloSuNumeroConfezioni
		{
			get { return mControlloRiempimentoColloSuNumeroConfezioni; }
			set
			{
				if( mControlloRiempimentoColloSuNumeroConfezioni != value)
				{
					RaiseNotifyPropertyChanging( "ControlloRiempimentoColloSuNumeroConfezioni");
					mControlloRiempimentoColloSuNumeroConfezioni = value;
					RaiseNotifyPropertyChanged( "ControlloRiempimentoColloSuNumeroConfezioni");
				}
			}
		}

        [DataMember]
        public Pellarex.EstroAF.ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione> DettagliMovimentazioneDaAssegnare
		{
			get { return mDettagliMovimentazioneDaAssegnare; }
			set
			{
				// Adding or removing rows inside the current list never passes through this
				// setter. It is reached only when a list is assigned, so listeners on this
				// property learn of a replaced list, not of edited rows.
				if( mDettagliMovimentazioneDaAssegnare != value )
				{
					RaiseNotifyPropertyChanging( "DettagliMovimentazioneDaAssegnare" );
					mDettagliMovimentazioneDaAssegnare = value;
					RaiseNotifyPropertyChanged( "DettagliMovimentazioneDaAssegnare" );
				}
			}
		}


		/// <summary>
		/// From here on the members are auto-properties. Setting them raises no change notice, so
		/// anything listening for NumeroColliPackingList or the flags below is not told when they
		/// change.
		/// </summary>
		[DataMember] public int IdDocumentoPackingList { get; set; }
		[DataMember] public string NumeroPackingList { get; set; }
		/// <summary>
		/// Copied unchanged into TotaleNumeroColli by CreaResultAssegnazione. Nothing in this class
		/// keeps it in step with the number of detail rows.
		/// </summary>
		[DataMember] public int NumeroColliPackingList { get; set; }

		[DataMember] public bool AbilitaGestioneDateValidita { get; set; }

		[DataMember] public DateTime DataRegistrazione { get; set; }

		/// <summary>
		/// No member in this class reads these management flags or the coordinate and variant
		/// counts. They travel with the entity exactly as the caller set them.
		/// </summary>
		[DataMember] public bool GestitoLotti { get; set; }
		[DataMember] public bool GestitoMatricole { get; set; }
		[DataMember] public short NumeroCoordinate { get; set; }
		[DataMember] public bool GestisceUbicazioni { get; set; }
		[DataMember] public bool GestitoVarianti { get; set; }
		[DataMember] public int NumeroVarianti { get; set; }
		[DataMember] public string DescrizioneArticoloCollo { get; set; }
		[DataMember] public string CodUnMisArticoloCollo { get; set; }
		[DataMember] public bool AddebitaArticolo { get; set; }
		[DataMember] public string TipologiaArticoloCollo { get; set; }
		[DataMember] public CodiceCategorieVarianti CategorieVarianti { get; set; }
		/// <summary>
		/// Null until assigned, like the detail list, and not read by any member here.
		/// </summary>
		[DataMember] public List<RigaConfezioneArticolo> DatiConfezione { get; set; }
		[DataMember] public Pellarex.Enum.TipoAnagrafica TipoAnagrafica { get; set; }
		[DataMember] public decimal PesoNetto { get; set; }
		[DataMember] public decimal PesoLordo { get; set; }
        #endregion

        #region Methods(Public)

        /// <summary>
        /// Builds the result from the packing-list package count and a snapshot of the rows. Being
        /// virtual, it can be overridden by a derived entity. ToList creates a new List, so rows
        /// added to or removed from the observable list afterwards do not change the result's list.
        /// If the detail list is still null, ToList throws ArgumentNullException.
        /// </summary>
        public virtual AssegnazioneColliResult CreaResultAssegnazione()
        {
            // With NumeroColliPackingList 7 and three pending rows, the result holds
            // TotaleNumeroColli 7 and a new three-item list.
            return new AssegnazioneColliResult()
            {
                TotaleNumeroColli = NumeroColliPackingList,
                DettagliMovimentazione = DettagliMovimentazioneDaAssegnare.ToList()
            };
        }

        #endregion
    }
}
