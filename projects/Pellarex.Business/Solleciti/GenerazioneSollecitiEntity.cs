/*
 * Holds the filter values and result tables for Solleciti generation as a serializable entity that
 * raises change notifications. Seventeen properties, ScadenzeScaduteDal through IdAgente, carry a
 * DataParameterAttribute with Group "Refresh". The rest hold the view mode, the send date, three
 * TempTable1N row sets, one TempTable, and the selected text and id. Every property with a backing
 * field follows one pattern: compare with the current value, raise RaiseNotifyPropertyChanging,
 * assign, then raise RaiseNotifyPropertyChanged. Setting a value to what it already holds
 * therefore notifies no one. The constructor seeds only the view mode and the send date;
 * everything else keeps its CLR default until assigned.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Solleciti;
using System.ComponentModel.DataAnnotations;
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    /// <summary>
    /// The DataContract namespace is part of the serialized contract. If it changes, payloads
    /// written under the old namespace no longer match this type when they are deserialized.
    /// </summary>
    [DataContract(Namespace = "http://www.vendor.example/entity")]
    public class GenerazioneSollecitiEntity : AbstractActionViewEntity
    {
        /// <summary>
        /// Until assigned, the DateTime fields stay at DateTime.MinValue, the numeric fields at 0,
        /// the strings and tables at null, and the bools at false.
        /// </summary>
        private DateTime mScadenzeScaduteDal;
        private DateTime mScadenzeScaduteAl;
        private DateTime mDataDocumentoDal;
        private DateTime mDataDocumentoAl;
        private DateTime mDataRiferimento;
        private DateTime mDataUltimoSollecitoDal;
        private DateTime mDataUltimoSollecitoAl;
        private int mIdAnagrafica;
        private string mCategoriaCliente;
        private string mArea;
        private decimal mResiduoRataSupA;
        private decimal mImportoSollSupA;
        private int mNumeroGGScadutoSupA;
        private bool mChiusureProvvisorie;
        private int mTipoInsoluti;
        private short mTipoSollecito;
        private int mIdAgente;

        private TipoOperazioneSolleciti mVisualizza;
        private TipoOperazioneClientiSollecitati mVisualizzaCliSoll;

        private DateTime mDataInvioSolleciti;

        private bool mBloccaSeSaldoNegativo;
        private TempTable1N mRigheSolleciti;
        private TempTable1N mRigheSollecitiVisualizzazione;
        private TempTable1N mRigheSollecitiVisualizzazioneRateClienti;
        private TempTable mSollecitiDaEffettuare;

        private TipoVisualizzazioneGenerazioneSolleciti mTipoVisualizzazione;

        private string mTestoSollecitoSelezionato;
        private int mIdSollecitoGenerato;

        /// <summary>
        /// base() runs first, then the two setters. Each setter notifies only if the new value
        /// differs from the field default. Reading UserContext.Current.DataApplicazione means
        /// construction needs a current context to exist. DataContractSerializer does not call
        /// constructors, so a deserialized instance takes these two values from the payload
        /// instead.
        /// </summary>
        public GenerazioneSollecitiEntity() : base()
        {
            TipoVisualizzazione = TipoVisualizzazioneGenerazioneSolleciti.ClientiRate;
                        DataInvioSolleciti = UserContext.Current.DataApplicazione;
        }      

        /// <summary>
        /// Adds no checks of its own, so the result is whatever the base places in messageList.
        /// Date ranges here, such as ScadenzeScaduteDal later than ScadenzeScaduteAl, and the
        /// thresholds are not checked at this level.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            base.OnIsValid(messageList);
        }


        /// <summary>
        /// Each member of the Refresh group uses a Name string identical to the property name, and
        /// the property name is also the string passed to both notifications.
        /// </summary>
        [DataMember, DataParameterAttribute(Group="Refresh", Name="ScadenzeScaduteDal")]
		public System.DateTime ScadenzeScaduteDal
		{
			get {return mScadenzeScaduteDal;}
			// Changing is raised before the assignment and Changed after it. A Changing handler
			// therefore still reads the old value through the getter, while a Changed handler
			// reads the new one.
			set
			{
				// DateTime != compares ticks only and ignores Kind. Assigning the same ticks with
				// a different Kind, for example Utc instead of Local, raises nothing and keeps the
				// old Kind.
				if(	mScadenzeScaduteDal != value )
				{
					RaiseNotifyPropertyChanging("ScadenzeScaduteDal");
					mScadenzeScaduteDal = value;
					RaiseNotifyPropertyChanged("ScadenzeScaduteDal");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="ScadenzeScaduteAl")]
		public System.DateTime ScadenzeScaduteAl
		{
			get {return mScadenzeScaduteAl;}
			set
			{
				if(	mScadenzeScaduteAl != value )
				{
					RaiseNotifyPropertyChanging("ScadenzeScaduteAl");
					mScadenzeScaduteAl = value;
					RaiseNotifyPropertyChanged("ScadenzeScaduteAl");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="DataDocumentoDal")]
		public System.DateTime DataDocumentoDal
		{
			get {return mDataDocumentoDal;}
			set
			{
				if(	mDataDocumentoDal != value )
				{
					RaiseNotifyPropertyChanging("DataDocumentoDal");
					mDataDocumentoDal = value;
					RaiseNotifyPropertyChanged("DataDocumentoDal");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="DataDocumentoAl")]
		public System.DateTime DataDocumentoAl
		{
			get {return mDataDocumentoAl;}
			set
			{
				if(	mDataDocumentoAl != value )
				{
					RaiseNotifyPropertyChanging("DataDocumentoAl");
					mDataDocumentoAl = value;
					RaiseNotifyPropertyChanged("DataDocumentoAl");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="DataRiferimento")]
		public System.DateTime DataRiferimento
		{
			get {return mDataRiferimento;}
			set
			{
				if(	mDataRiferimento != value )
				{
					RaiseNotifyPropertyChanging("DataRiferimento");
					mDataRiferimento = value;
					RaiseNotifyPropertyChanged("DataRiferimento");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="DataUltimoSollecitoDal")]
		public System.DateTime DataUltimoSollecitoDal
		{
			get {return mDataUltimoSollecitoDal;}
			set
			{
				if(	mDataUltimoSollecitoDal != value )
				{
					RaiseNotifyPropertyChanging("DataUltimoSollecitoDal");
					mDataUltimoSollecitoDal = value;
					RaiseNotifyPropertyChanged("DataUltimoSollecitoDal");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="DataUltimoSollecitoAl")]
		public System.DateTime DataUltimoSollecitoAl
		{
			get {return mDataUltimoSollecitoAl;}
			set
			{
				if(	mDataUltimoSollecitoAl != value )
				{
					RaiseNotifyPropertyChanging("DataUltimoSollecitoAl");
					mDataUltimoSollecitoAl = value;
					RaiseNotifyPropertyChanged("DataUltimoSollecitoAl");
				}
			}
		}

		/// <summary>
		/// 0 is the field default, so this value alone cannot distinguish an unset IdAnagrafica
		/// from an explicit 0.
		/// </summary>
		[DataMember, DataParameterAttribute(Group="Refresh", Name="IdAnagrafica")]
		public int IdAnagrafica
		{
			get {return mIdAnagrafica;}
			set
			{
				if(	mIdAnagrafica != value )
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="CategoriaCliente")]
		public string CategoriaCliente
		{
			get {return mCategoriaCliente;}
			set
			{
				// String != compares contents, not references, so a new string with equal text
				// raises nothing. Null and the empty string count as different values, so
				// switching between them notifies.
				if(	mCategoriaCliente != value )
				{
					RaiseNotifyPropertyChanging("CategoriaCliente");
					mCategoriaCliente = value;
					RaiseNotifyPropertyChanged("CategoriaCliente");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="Area")]
		public string Area
		{
			get {return mArea;}
			set
			{
				if(	mArea != value )
				{
					RaiseNotifyPropertyChanging("Area");
					mArea = value;
					RaiseNotifyPropertyChanged("Area");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="ResiduoRataSupA")]
		public decimal ResiduoRataSupA
		{
			get {return mResiduoRataSupA;}
			set
			{
				// Decimal equality ignores scale. After 10.5m is stored, assigning 10.50m compares
				// equal, raises no event and leaves 10.5m in the field.
				if(	mResiduoRataSupA != value )
				{
					RaiseNotifyPropertyChanging("ResiduoRataSupA");
					mResiduoRataSupA = value;
					RaiseNotifyPropertyChanged("ResiduoRataSupA");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="ImportoSollSupA")]
		public decimal ImportoSollSupA
		{
			get {return mImportoSollSupA;}
			set
			{
				if(	mImportoSollSupA != value )
				{
					RaiseNotifyPropertyChanging("ImportoSollSupA");
					mImportoSollSupA = value;
					RaiseNotifyPropertyChanged("ImportoSollSupA");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="NumeroGGScadutoSupA")]
		public int NumeroGGScadutoSupA
		{
			get {return mNumeroGGScadutoSupA;}
			set
			{
				if(	mNumeroGGScadutoSupA != value )
				{
					RaiseNotifyPropertyChanging("NumeroGGScadutoSupA");
					mNumeroGGScadutoSupA = value;
					RaiseNotifyPropertyChanged("NumeroGGScadutoSupA");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="ChiusureProvvisorie")]
		public bool ChiusureProvvisorie
		{
			get {return mChiusureProvvisorie;}
			set
			{
				if(	mChiusureProvvisorie != value )
				{
					RaiseNotifyPropertyChanging("ChiusureProvvisorie");
					mChiusureProvvisorie = value;
					RaiseNotifyPropertyChanged("ChiusureProvvisorie");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="TipoInsoluti")]
		public int TipoInsoluti
		{
			get {return mTipoInsoluti;}
			set
			{
				if(	mTipoInsoluti != value )
				{
					RaiseNotifyPropertyChanging("TipoInsoluti");
					mTipoInsoluti = value;
					RaiseNotifyPropertyChanged("TipoInsoluti");
				}
			}
		}

		/// <summary>
		/// The value is stored as short, so callers holding an int must narrow it before assigning.
		/// </summary>
		[DataMember, DataParameterAttribute(Group="Refresh", Name="TipoSollecito")]
		public short TipoSollecito
		{
			get {return mTipoSollecito;}
			set
			{
				if(	mTipoSollecito != value )
				{
					RaiseNotifyPropertyChanging("TipoSollecito");
					mTipoSollecito = value;
					RaiseNotifyPropertyChanged("TipoSollecito");
				}
			}
		}

		[DataMember, DataParameterAttribute(Group="Refresh", Name="IdAgente")]
		public int IdAgente
		{
			get {return mIdAgente;}
			set
			{
				if(	mIdAgente != value )
				{
					RaiseNotifyPropertyChanging("IdAgente");
					mIdAgente = value;
					RaiseNotifyPropertyChanged("IdAgente");
				}
			}
		}

		/// <summary>
		/// This is a DataMember but not part of the Refresh group. The constructor seeds it from
		/// UserContext.Current.DataApplicazione.
		/// </summary>
		[DataMember]
		public System.DateTime DataInvioSolleciti
		{
			get {return mDataInvioSolleciti;}
			set
			{
				if(	mDataInvioSolleciti != value )
				{
					RaiseNotifyPropertyChanging("DataInvioSolleciti");
					mDataInvioSolleciti = value;
					RaiseNotifyPropertyChanged("DataInvioSolleciti");
				}
			}
		}

		/// <summary>
		/// Enum != compares underlying values only. A cast value outside the declared members is
		/// stored and notified like any other.
		/// </summary>
		[DataMember]
		public TipoOperazioneSolleciti Visualizza
		{
			get {return mVisualizza;}
			set
			{
				if(	mVisualizza != value )
				{
					RaiseNotifyPropertyChanging("Visualizza");
					mVisualizza = value;
					RaiseNotifyPropertyChanged("Visualizza");
				}
			}
		}
        
		[DataMember]
		public TipoOperazioneClientiSollecitati VisualizzaCliSoll
		{
			get {return mVisualizzaCliSoll;}
			set
			{
				if(	mVisualizzaCliSoll != value )
				{
					RaiseNotifyPropertyChanging("VisualizzaCliSoll");
					mVisualizzaCliSoll = value;
					RaiseNotifyPropertyChanged("VisualizzaCliSoll");
				}
			}
		}

		[DataMember]
		public bool BloccaSeSaldoNegativo
		{
			get {return mBloccaSeSaldoNegativo;}
			set
			{
				if(	mBloccaSeSaldoNegativo != value )
				{
					RaiseNotifyPropertyChanging("BloccaSeSaldoNegativo");
					mBloccaSeSaldoNegativo = value;
					RaiseNotifyPropertyChanged("BloccaSeSaldoNegativo");
				}
			}
		}
       
        /// <summary>
        /// The whole table is swapped only when the != operator of TempTable1N reports a
        /// difference. Changes made inside the table that is held pass through no setter here, so
        /// this entity raises nothing for them.
        /// </summary>
        [DataMember]
		public TempTable1N RigheSolleciti
		{
			get {return mRigheSolleciti;}
			set
			{
				if(	mRigheSolleciti != value )
				{
					RaiseNotifyPropertyChanging("RigheSolleciti");
					mRigheSolleciti = value;
					RaiseNotifyPropertyChanged("RigheSolleciti");
				}
			}
		}

		[DataMember]
		public TempTable1N RigheSollecitiVisualizzazione
		{
			get {return mRigheSollecitiVisualizzazione;}
			set
			{
				if(	mRigheSollecitiVisualizzazione != value )
				{
					RaiseNotifyPropertyChanging("RigheSollecitiVisualizzazione");
					mRigheSollecitiVisualizzazione = value;
					RaiseNotifyPropertyChanged("RigheSollecitiVisualizzazione");
				}
			}
		}

		[DataMember]
		public TempTable1N RigheSollecitiVisualizzazioneRateClienti
		{
			get {return mRigheSollecitiVisualizzazioneRateClienti;}
			set
			{
				if(	mRigheSollecitiVisualizzazioneRateClienti != value )
				{
					RaiseNotifyPropertyChanging("RigheSollecitiVisualizzazioneRateClienti");
					mRigheSollecitiVisualizzazioneRateClienti = value;
					RaiseNotifyPropertyChanged("RigheSollecitiVisualizzazioneRateClienti");
				}
			}
		}

		/// <summary>
		/// Same guarded pattern, typed as TempTable rather than TempTable1N.
		/// </summary>
		[DataMember]
		public TempTable SollecitiDaEffettuare
		{
			get {return mSollecitiDaEffettuare;}
			set
			{
				if(	mSollecitiDaEffettuare != value )
				{
					RaiseNotifyPropertyChanging("SollecitiDaEffettuare");
					mSollecitiDaEffettuare = value;
					RaiseNotifyPropertyChanged("SollecitiDaEffettuare");
				}
			}
		}
        
        /// <summary>
        /// The constructor sets this to ClientiRate. Any later assignment of a different value
        /// notifies through the same pattern.
        /// </summary>
        [DataMember]
		public TipoVisualizzazioneGenerazioneSolleciti TipoVisualizzazione
		{
			get {return mTipoVisualizzazione;}
			set
			{
				if(	mTipoVisualizzazione != value )
				{
					RaiseNotifyPropertyChanging("TipoVisualizzazione");
					mTipoVisualizzazione = value;
					RaiseNotifyPropertyChanged("TipoVisualizzazione");
				}
			}
		}
        
            /// <summary>
            /// Same guarded pattern with string content comparison, so null is stored and notified
            /// like any other value.
            /// </summary>
            [DataMember]
        public String TestoSollecitoSelezionato
        {
            get
            {
                return mTestoSollecitoSelezionato;
            }
            set
            {
                if (mTestoSollecitoSelezionato != value)
                {
                    RaiseNotifyPropertyChanging("TestoSollecitoSelezionato");
                    mTestoSollecitoSelezionato = value;
                    RaiseNotifyPropertyChanged("TestoSollecitoSelezionato");
                }
            }
        }

            /// <summary>
            /// Stays at 0 until assigned, so 0 cannot be told apart from an id that was explicitly
            /// set to 0.
            /// </summary>
            [DataMember]
        public int IdSollecitoGenerato
        {
            get
            {
                return mIdSollecitoGenerato;
            }
            set
            {
                if (mIdSollecitoGenerato != value)
                {
                    RaiseNotifyPropertyChanging("IdSollecitoGenerato");
                    mIdSollecitoGenerato = value;
                    RaiseNotifyPropertyChanged("IdSollecitoGenerato");
                }
            }
        }

        /// <summary>
        /// This is an auto-property with no equality guard and no RaiseNotifyPropertyChanging or
        /// RaiseNotifyPropertyChanged. Listeners on this entity are not told when it changes.
        /// </summary>
        [DataMember]
        public int IdAnagraficaStampa
        {
            get;set;
        }

        /// <summary>
        /// Also an auto-property without notifications. The constructor does not set it, so it
        /// starts at DateTime.MinValue, and it sits outside the Refresh group.
        /// </summary>
        [DataMember]
        public DateTime DataScadenzaRefresh
        {
            get;set;
        }

    #region CUSTOM

    #endregion
}
}
