/*
 * Holds one row of a temporary table as a plain data record: integer identifiers and coordinates,
 * string codes, a production date, five decimal quantities and an ordering value. Each value sits
 * in a private field behind a property. That property carries a Column mapping, which ties it to a
 * named table column, and a DataMember mark, which puts it in the serialized contract. Every
 * setter compares the new value with the stored one. Only when they differ does it raise the base
 * class's changing notice, store the value and then raise the changed notice. The properties share
 * no state with one another and need no call order, and nothing here derives one value from
 * another.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
	/// <summary>
	/// The namespace given here becomes part of the serialized XML names, so changing it stops this
	/// type from matching payloads written with the current one. Only members marked DataMember are
	/// serialized, and they appear under their property names, not their Column names.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class DettagliMovimentazioneEvadibili : AbstractTempTableItem
	{
		#region Costructor
		/// <summary>
		/// Adds nothing beyond the base constructor. DataContractSerializer does not run
		/// constructors when it rebuilds an instance, so deserialized objects skip this chain and
		/// receive their values through the property setters instead.
		/// </summary>
		public DettagliMovimentazioneEvadibili() : base()
		{}
		#endregion Costructor

		#region Columns 
		#region IdDoc 
		
        /// <summary>
        /// Every property in this class follows the pattern shown for IdDoc: a private backing
        /// field, a DataMember mark for serialization and a Column name for the table mapping. To
        /// add a column, copy a block and change the field, the property, the Column name and the
        /// notification strings together, since the compiler does not tie these strings to the
        /// property.
        /// </summary>
        private int mIdDoc;
        [DataMember]
        [Column(Name="IdDoc")]
		public int IdDoc
		{
            get { return this.mIdDoc; }
            set
            {
                // The guard means assigning the value already held raises no notices. Setting
                // IdDoc to 5 twice raises one changing and one changed notice, not two of each.
                // Int fields start at 0, so assigning 0 to a new instance is silent too.
                if (this.mIdDoc != value)
                {
                    // The changing notice goes out while the field still holds the old value, and
                    // the changed notice goes out after the store, so listeners can read the state
                    // before and after. Swapping these lines would show the new value to both.
                    this.RaiseNotifyPropertyChanging("IdDoc");
                    this.mIdDoc = value;                    
                    this.RaiseNotifyPropertyChanged("IdDoc");
                }
            }
		}

		#endregion IdDoc


		#region IdRiga 

        private int mIdRiga;
        [DataMember]
        [Column(Name="IdRiga")]
		public int IdRiga
		{
            get { return this.mIdRiga; }
            set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;                    
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
		}

		#endregion IdRiga


		#region NrDettaglio 

        /// <summary>
        /// NrDettaglio and NrDettaglioMov are separate fields with separate columns; neither setter
        /// reads or updates the other.
        /// </summary>
        private int mNrDettaglio;
        [DataMember]
        [Column(Name="NrDettaglio")]
		public int NrDettaglio
		{
            get { return this.mNrDettaglio; }
            set
            {
                if (this.mNrDettaglio != value)
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglio");
                    this.mNrDettaglio = value;                    
                    this.RaiseNotifyPropertyChanged("NrDettaglio");
                }
            }
		}

		#endregion NrDettaglio


		#region NrDettaglioMov 

        private int mNrDettaglioMov;
        [DataMember]
        [Column(Name="NrDettaglioMov")]
		public int NrDettaglioMov
		{
            get { return this.mNrDettaglioMov; }
            set
            {
                if (this.mNrDettaglioMov != value)
                {
                    this.RaiseNotifyPropertyChanging("NrDettaglioMov");
                    this.mNrDettaglioMov = value;                    
                    this.RaiseNotifyPropertyChanged("NrDettaglioMov");
                }
            }
		}

		#endregion NrDettaglioMov


		#region TipoRiga 

        /// <summary>
        /// TipoRiga is a plain int with no range check here, so any value, including a negative
        /// one, is stored as given.
        /// </summary>
        private int mTipoRiga;
        [DataMember]
        [Column(Name="TipoRiga")]
		public int TipoRiga
		{
            get { return this.mTipoRiga; }
            set
            {
                if (this.mTipoRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoRiga");
                    this.mTipoRiga = value;                    
                    this.RaiseNotifyPropertyChanged("TipoRiga");
                }
            }
		}

		#endregion TipoRiga


		#region NrRiga 

        private int mNrRiga;
        [DataMember]
        [Column(Name="NrRiga")]
		public int NrRiga
		{
            get { return this.mNrRiga; }
            set
            {
                if (this.mNrRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NrRiga");
                    this.mNrRiga = value;                    
                    this.RaiseNotifyPropertyChanged("NrRiga");
                }
            }
		}

		#endregion NrRiga


		#region CodArt 

        /// <summary>
        /// The field and property are named Articolo while the Column maps to CodArt. The
        /// serialized member and both notifications use Articolo, so listeners filtering by name
        /// must look for Articolo, not CodArt.
        /// </summary>
        private string mArticolo;
        [DataMember]
        [Column(Name="CodArt")]
		public string Articolo
		{
            get { return this.mArticolo; }
            set
            {
                // For strings the != operator compares contents, not references, so a different
                // instance with the same text raises nothing. Null and the empty string count as
                // different, so changing one to the other does raise both notices.
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;                    
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }
		}

		#endregion Articolo


		#region Deposito 

        private string mDeposito;
        [DataMember]
        [Column(Name="Deposito")]
		public string Deposito
		{
            get { return this.mDeposito; }
            set
            {
                if (this.mDeposito != value)
                {
                    this.RaiseNotifyPropertyChanging("Deposito");
                    this.mDeposito = value;                    
                    this.RaiseNotifyPropertyChanged("Deposito");
                }
            }
		}

		#endregion Deposito


		#region IdMatricola 

        private int mIdMatricola;
        [DataMember]
        [Column(Name="IdMatricola")]
		public int IdMatricola
		{
            get { return this.mIdMatricola; }
            set
            {
                if (this.mIdMatricola != value)
                {
                    this.RaiseNotifyPropertyChanging("IdMatricola");
                    this.mIdMatricola = value;                    
                    this.RaiseNotifyPropertyChanged("IdMatricola");
                }
            }
		}

		#endregion IdMatricola


		#region IdVariante1 

        /// <summary>
        /// The five IdVariante properties are independent ints with identical setters; nothing here
        /// requires them to be filled in order or checks the later ones against the earlier ones.
        /// </summary>
        private int mIdVariante1;
        [DataMember]
        [Column(Name="IdVariante1")]
		public int IdVariante1
		{
            get { return this.mIdVariante1; }
            set
            {
                if (this.mIdVariante1 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante1");
                    this.mIdVariante1 = value;                    
                    this.RaiseNotifyPropertyChanged("IdVariante1");
                }
            }
		}

		#endregion IdVariante1


		#region IdVariante2 

        private int mIdVariante2;
        [DataMember]
        [Column(Name="IdVariante2")]
		public int IdVariante2
		{
            get { return this.mIdVariante2; }
            set
            {
                if (this.mIdVariante2 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante2");
                    this.mIdVariante2 = value;                    
                    this.RaiseNotifyPropertyChanged("IdVariante2");
                }
            }
		}

		#endregion IdVariante2


		#region IdVariante3 

        private int mIdVariante3;
        [DataMember]
        [Column(Name="IdVariante3")]
		public int IdVariante3
		{
            get { return this.mIdVariante3; }
            set
            {
                if (this.mIdVariante3 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante3");
                    this.mIdVariante3 = value;                    
                    this.RaiseNotifyPropertyChanged("IdVariante3");
                }
            }
		}

		#endregion IdVariante3


		#region IdVariante4 

        private int mIdVariante4;
        [DataMember]
        [Column(Name="IdVariante4")]
		public int IdVariante4
		{
            get { return this.mIdVariante4; }
            set
            {
                if (this.mIdVariante4 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante4");
                    this.mIdVariante4 = value;                    
                    this.RaiseNotifyPropertyChanged("IdVariante4");
                }
            }
		}

		#endregion IdVariante4


		#region IdVariante5 

        private int mIdVariante5;
        [DataMember]
        [Column(Name="IdVariante5")]
		public int IdVariante5
		{
            get { return this.mIdVariante5; }
            set
            {
                if (this.mIdVariante5 != value)
                {
                    this.RaiseNotifyPropertyChanging("IdVariante5");
                    this.mIdVariante5 = value;                    
                    this.RaiseNotifyPropertyChanged("IdVariante5");
                }
            }
		}

		#endregion IdVariante5


		#region IdLotto 

        private int mIdLotto;
        [DataMember]
        [Column(Name="IdLotto")]
		public int IdLotto
		{
            get { return this.mIdLotto; }
            set
            {
                if (this.mIdLotto != value)
                {
                    this.RaiseNotifyPropertyChanging("IdLotto");
                    this.mIdLotto = value;                    
                    this.RaiseNotifyPropertyChanged("IdLotto");
                }
            }
		}

		#endregion IdLotto


		#region IdCoordinataX 

        /// <summary>
        /// The coordinate identifiers X, Y, Z and W are stored and notified separately, so setting
        /// all four raises up to eight notices, two for each one whose value actually changes.
        /// </summary>
        private int mIdCoordinataX;
        [DataMember]
        [Column(Name="IdCoordinataX")]
		public int IdCoordinataX
		{
            get { return this.mIdCoordinataX; }
            set
            {
                if (this.mIdCoordinataX != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataX");
                    this.mIdCoordinataX = value;                    
                    this.RaiseNotifyPropertyChanged("IdCoordinataX");
                }
            }
		}

		#endregion IdCoordinataX


		#region IdCoordinataY 

        private int mIdCoordinataY;
        [DataMember]
        [Column(Name="IdCoordinataY")]
		public int IdCoordinataY
		{
            get { return this.mIdCoordinataY; }
            set
            {
                if (this.mIdCoordinataY != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataY");
                    this.mIdCoordinataY = value;                    
                    this.RaiseNotifyPropertyChanged("IdCoordinataY");
                }
            }
		}

		#endregion IdCoordinataY


		#region IdCoordinataZ 

        private int mIdCoordinataZ;
        [DataMember]
        [Column(Name="IdCoordinataZ")]
		public int IdCoordinataZ
		{
            get { return this.mIdCoordinataZ; }
            set
            {
                if (this.mIdCoordinataZ != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataZ");
                    this.mIdCoordinataZ = value;                    
                    this.RaiseNotifyPropertyChanged("IdCoordinataZ");
                }
            }
		}

		#endregion IdCoordinataZ


		#region IdCoordinataW 

        private int mIdCoordinataW;
        [DataMember]
        [Column(Name="IdCoordinataW")]
		public int IdCoordinataW
		{
            get { return this.mIdCoordinataW; }
            set
            {
                if (this.mIdCoordinataW != value)
                {
                    this.RaiseNotifyPropertyChanging("IdCoordinataW");
                    this.mIdCoordinataW = value;                    
                    this.RaiseNotifyPropertyChanged("IdCoordinataW");
                }
            }
		}

		#endregion IdCoordinataW


		#region Attributo 

        private string mAttributo;
        [DataMember]
        [Column(Name="Attributo")]
		public string Attributo
		{
            get { return this.mAttributo; }
            set
            {
                if (this.mAttributo != value)
                {
                    this.RaiseNotifyPropertyChanging("Attributo");
                    this.mAttributo = value;                    
                    this.RaiseNotifyPropertyChanged("Attributo");
                }
            }
		}

		#endregion Attributo


		#region CodCommessa 

        /// <summary>
        /// As with Articolo, the property name Commessa differs from its column CodCommessa; the
        /// serialized member and the notifications use Commessa.
        /// </summary>
        private string mCommessa;
        [DataMember]
        [Column(Name="CodCommessa")]
		public string Commessa
		{
            get { return this.mCommessa; }
            set
            {
                if (this.mCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("Commessa");
                    this.mCommessa = value;                    
                    this.RaiseNotifyPropertyChanged("Commessa");
                }
            }
		}

		#endregion Commessa


		#region CodSottoCommessa 

        /// <summary>
        /// Same split as Commessa: property SottoCommessa, column CodSottoCommessa.
        /// </summary>
        private string mSottoCommessa;
        [DataMember]
        [Column(Name="CodSottoCommessa")]
		public string SottoCommessa
		{
            get { return this.mSottoCommessa; }
            set
            {
                if (this.mSottoCommessa != value)
                {
                    this.RaiseNotifyPropertyChanging("SottoCommessa");
                    this.mSottoCommessa = value;                    
                    this.RaiseNotifyPropertyChanged("SottoCommessa");
                }
            }
		}

		#endregion SottoCommessa


		#region DataProduzione 

        /// <summary>
        /// The field is never initialized, so a new instance holds DateTime.MinValue here until a
        /// date is assigned.
        /// </summary>
        private DateTime mDataProduzione;
        [DataMember]
        [Column(Name="DataProduzione")]
		public DateTime DataProduzione
		{
            get { return this.mDataProduzione; }
            set
            {
                // DateTime equality compares ticks only and ignores Kind. Assigning the same
                // moment marked Utc over one marked Local or Unspecified counts as no change,
                // raises nothing, and the stored Kind stays as it was.
                if (this.mDataProduzione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataProduzione");
                    this.mDataProduzione = value;                    
                    this.RaiseNotifyPropertyChanged("DataProduzione");
                }
            }
		}

		#endregion DataProduzione


		#region QtaRichiesta 

        /// <summary>
        /// The quantity fields are decimal and start at 0. This class sets no sign or range rule,
        /// so negative quantities are stored as given.
        /// </summary>
        private decimal mQtaRichiesta;
        [DataMember]
        [Column(Name="QtaRichiesta")]
		public decimal QtaRichiesta
		{
            get { return this.mQtaRichiesta; }
            set
            {
                // Decimal equality ignores scale. With 1.0m stored, assigning 1.00m compares
                // equal, raises nothing and leaves 1.0m in place, so the stored scale can differ
                // from the value last assigned.
                if (this.mQtaRichiesta != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaRichiesta");
                    this.mQtaRichiesta = value;                    
                    this.RaiseNotifyPropertyChanged("QtaRichiesta");
                }
            }
		}

		#endregion QtaRichiesta


		#region QtaDisponibile 

        private decimal mQtaDisponibile;
        [DataMember]
        [Column(Name="QtaDisponibile")]
		public decimal QtaDisponibile
		{
            get { return this.mQtaDisponibile; }
            set
            {
                if (this.mQtaDisponibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDisponibile");
                    this.mQtaDisponibile = value;                    
                    this.RaiseNotifyPropertyChanged("QtaDisponibile");
                }
            }
		}

		#endregion QtaDisponibile


		#region QtaDisponibileResiduo 

        /// <summary>
        /// QtaDisponibileResiduo is stored exactly as assigned. No code in this class computes it
        /// from QtaDisponibile or QtaEvadibile, or updates it when either of those changes.
        /// </summary>
        private decimal mQtaDisponibileResiduo;
        [DataMember]
        [Column(Name="QtaDisponibileResiduo")]
		public decimal QtaDisponibileResiduo
		{
            get { return this.mQtaDisponibileResiduo; }
            set
            {
                if (this.mQtaDisponibileResiduo != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDisponibileResiduo");
                    this.mQtaDisponibileResiduo = value;                    
                    this.RaiseNotifyPropertyChanged("QtaDisponibileResiduo");
                }
            }
		}

		#endregion QtaDisponibileResiduo


		#region QtaEvadibile 

        /// <summary>
        /// Setting QtaEvadibile does not adjust QtaNonEvadibile or any other quantity.
        /// </summary>
        private decimal mQtaEvadibile;
        [DataMember]
        [Column(Name="QtaEvadibile")]
		public decimal QtaEvadibile
		{
            get { return this.mQtaEvadibile; }
            set
            {
                if (this.mQtaEvadibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaEvadibile");
                    this.mQtaEvadibile = value;                    
                    this.RaiseNotifyPropertyChanged("QtaEvadibile");
                }
            }
		}

		#endregion QtaEvadibile


		#region QtaNonEvadibile 

        /// <summary>
        /// The backing field is named mQQtaNonEvadibile, unlike the property and column
        /// QtaNonEvadibile. The getter, the comparison and the store all use this field, while the
        /// notifications use the property name.
        /// </summary>
        private decimal mQQtaNonEvadibile;
        [DataMember]
        [Column(Name="QtaNonEvadibile")]
		public decimal QtaNonEvadibile
		{
            get { return this.mQQtaNonEvadibile; }
            set
            {
                if (this.mQQtaNonEvadibile != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaNonEvadibile");
                    this.mQQtaNonEvadibile = value;                    
                    this.RaiseNotifyPropertyChanged("QtaNonEvadibile");
                }
            }
		}

		#endregion QtaNonEvadibile


		#region Ordinamento 

        /// <summary>
        /// Ordinamento is just a stored int column. Nothing in this class sorts by it or keeps its
        /// values unique across rows, so duplicate values are accepted.
        /// </summary>
        private int mOrdinamento;
        [DataMember]
        [Column(Name="Ordinamento")]
		public int Ordinamento
		{
            get { return this.mOrdinamento; }
            set
            {
                if (this.mOrdinamento != value)
                {
                    this.RaiseNotifyPropertyChanging("Ordinamento");
                    this.mOrdinamento = value;                    
                    this.RaiseNotifyPropertyChanged("Ordinamento");
                }
            }
		}

		#endregion Ordinamento


		#endregion Columns 
	}
}
