/*
 * Holds one processing-detail row of the operational dashboard for a job, extending
 * RigaCruscottoOperativoAvanzatoCommessaBase with per-line data: identifiers, codes, descriptions
 * and quantities. Each property pairs a private backing field with a setter that compares, raises
 * a changing notification through the base, stores, then raises a changed notification. The
 * properties share no state with each other, and no member derives or checks one value against
 * another, so any call order works. The Column attributes give each property a column name,
 * several of which differ from the property name.
 */
using Pellarex.EstroAF;
using System.Linq.Expressions;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Processing detail row for one document line. Only members marked DataMember are serialized.
	/// Base members come first, then these in alphabetical order, since no Order is given.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaCruscottoOperativoAvanzatoCommessaLavorazioni : RigaCruscottoOperativoAvanzatoCommessaBase
	{
        /// <summary>
        /// Backing fields start at their defaults: the row number and the four decimals at 0, every
        /// string at null. In this class only the matching property setter writes each field, so
        /// every change made here passes through the notifications.
        /// </summary>
        private int mNumeroRiga;
        private string mProdottoFinito;
        private string mDescrizionePF;
        private string mArticolo;
        private string mUnitaMisura;
        private string mRagioneSociale;
        private string mCodContoAnalitico;
        private string mDescrizioneContoAnalitico;
        private decimal mQtaEvasa;
        private decimal mQtaDocumento;
        private string mFase;
        private string mLavorazioneInterna;        
        private string mLavorazioneEsterna;
        private string mDescrizioneCatLavorazione;
        private string mAnagraficaLavorazioni;
        private string mDescrizioneLavorazione;
        private string mCentroLavoro;
        /// <summary>
        /// The four decimal quantities are stored independently, and nothing here computes one from
        /// another, so a caller must keep any relation between them itself.
        /// </summary>
        private decimal mQtaDaLavorare;
        private decimal mQtaLavorata;
        private string mMacchina;

        [DataMember]
        [Column(Name = "NrRigaDocumento")]
        public int NumeroRiga
        {
            get { return this.mNumeroRiga; }
            set
            {
                // An equal value returns early without notifications. Changing precedes the store
                // and Changed follows it, so handlers see the old value first.
                if (this.mNumeroRiga != value)
                {
                    // The notified name must match the property name exactly. A mismatch tells
                    // listeners about a different, or non-existent, property.
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }

        }

        /// <summary>
        /// The Column name matches the property name, unlike the row number above.
        /// </summary>
        [DataMember]
        [Column(Name = "ProdottoFinito")]
        public string ProdottoFinito
		{
			get { return this.mProdottoFinito; }
			set
			{
				// String inequality is ordinal and case-sensitive, so replacing "abc" with "ABC"
				// counts as a change and raises both notifications.
				if (this.mProdottoFinito != value)
				{
					this.RaiseNotifyPropertyChanging("ProdottoFinito");
					// If the changing notification throws, this store and the changed notification
					// are skipped, so the field keeps its old value.
					this.mProdottoFinito = value;
					this.RaiseNotifyPropertyChanged("ProdottoFinito");
				}
			}

		}

        [DataMember]
        [Column(Name = "DescrizionePF")]
        public string DescrizionePF
        {
            get { return this.mDescrizionePF; }
            set
            {
                if (this.mDescrizionePF != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizionePF");
                    this.mDescrizionePF = value;
                    // Changed runs after the store, so a handler that reads DescrizionePF gets the
                    // new value.
                    this.RaiseNotifyPropertyChanged("DescrizionePF");
                }
            }

        }

        /// <summary>
        /// Bound to the CodArt column by the Column name. Renaming the property changes only the
        /// serialized name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodArt")]
        public string Articolo
        {
            // The getter returns the field as stored, null until a setter assigns it.
            get { return this.mArticolo; }
            set
            {
                if (this.mArticolo != value)
                {
                    this.RaiseNotifyPropertyChanging("Articolo");
                    this.mArticolo = value;
                    this.RaiseNotifyPropertyChanged("Articolo");
                }
            }

        }

        /// <summary>
        /// The Column name CodUnMis differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMis")]
        public string UnitaMisura
        {
            get { return this.mUnitaMisura; }
            set
            {
                if (this.mUnitaMisura != value)
                {
                    this.RaiseNotifyPropertyChanging("UnitaMisura");
                    this.mUnitaMisura = value;
                    this.RaiseNotifyPropertyChanged("UnitaMisura");
                }
            }

        }

        /// <summary>
        /// This hides the base RagioneSociale with its own field. Base-typed references reach the
        /// base copy, and both are serialized as separate members.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
		{
			get { return this.mRagioneSociale; }
			set
			{
				if (this.mRagioneSociale != value)
				{
					this.RaiseNotifyPropertyChanging("RagioneSociale");
					this.mRagioneSociale = value;
					this.RaiseNotifyPropertyChanged("RagioneSociale");
				}
			}

		}

        /// <summary>
        /// The code and its description are separate fields. Changing the code leaves
        /// DescrizioneContoAnalitico untouched, so the two can disagree until both are set.
        /// </summary>
        [DataMember]
        [Column(Name = "CodContoAnalitico")]
        public string CodContoAnalitico
        {
            get { return this.mCodContoAnalitico; }
            set
            {
                if (this.mCodContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("CodContoAnalitico");
                    this.mCodContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("CodContoAnalitico");
                }
            }

        }

        [DataMember]
        [Column(Name = "DescrizioneContoAnalitico")]
        public string DescrizioneContoAnalitico
        {
            get { return this.mDescrizioneContoAnalitico; }
            set
            {
                if (this.mDescrizioneContoAnalitico != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneContoAnalitico");
                    this.mDescrizioneContoAnalitico = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneContoAnalitico");
                }
            }

        }

        /// <summary>
        /// Bound to the Qta column, while the wire name is QtaEvasa. Renaming either side changes
        /// only that side.
        /// </summary>
        [DataMember]
        [Column(Name = "Qta")]
        public decimal QtaEvasa
        {
            get { return this.mQtaEvasa; }
            set
            {
                // Decimal equality ignores scale. With 3.0 held, assigning 3.00 counts as no
                // change, so 3.0 is kept.
                if (this.mQtaEvasa != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaEvasa");
                    this.mQtaEvasa = value;
                    this.RaiseNotifyPropertyChanged("QtaEvasa");
                }
            }

        }

        /// <summary>
        /// On a fresh row the field is 0, so assigning 0 is treated as no change and raises neither
        /// notification.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDocumento")]
        public decimal QtaDocumento
        {
            get { return this.mQtaDocumento; }
            set
            {
                if (this.mQtaDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDocumento");
                    this.mQtaDocumento = value;
                    this.RaiseNotifyPropertyChanged("QtaDocumento");
                }
            }

        }

        /// <summary>
        /// The Column name CodFase differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFase")]
        public string Fase
		{
			get { return this.mFase; }
			set
			{
				// String inequality compares by value. Null and empty differ, so switching between
				// them raises both notifications.
				if (this.mFase != value)
				{
					this.RaiseNotifyPropertyChanging("Fase");
					this.mFase = value;
					this.RaiseNotifyPropertyChanged("Fase");
				}
			}

		}

		/// <summary>
		/// The internal and external processing codes are separate fields with no check between
		/// them, so both may be set at once, or both left null.
		/// </summary>
		[DataMember]
        [Column(Name = "CodLavInterna")]
        public string LavorazioneInterna
		{
			get { return this.mLavorazioneInterna; }
			set
			{
				if (this.mLavorazioneInterna != value)
				{
					this.RaiseNotifyPropertyChanging("LavorazioneInterna");
					this.mLavorazioneInterna = value;
					this.RaiseNotifyPropertyChanged("LavorazioneInterna");
				}
			}

		}

        [DataMember]
        [Column(Name = "CodLavEsterna")]
        public string LavorazioneEsterna
        {
            get { return this.mLavorazioneEsterna; }
            set
            {
                if (this.mLavorazioneEsterna != value)
                {
                    this.RaiseNotifyPropertyChanging("LavorazioneEsterna");
                    this.mLavorazioneEsterna = value;
                    this.RaiseNotifyPropertyChanged("LavorazioneEsterna");
                }
            }

        }

        /// <summary>
        /// Only a description is stored here. No code in this class fills it from the processing
        /// codes.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneCatLavorazione")]
        public string DescrizioneCatLavorazione
		{
			get { return this.mDescrizioneCatLavorazione; }
			set
			{
				if (this.mDescrizioneCatLavorazione != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneCatLavorazione");
					this.mDescrizioneCatLavorazione = value;
					this.RaiseNotifyPropertyChanged("DescrizioneCatLavorazione");
				}
			}

		}

        /// <summary>
        /// The Column name CodAnagLavorazioni differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodAnagLavorazioni")]
        public string AnagraficaLavorazioni
		{
			get { return this.mAnagraficaLavorazioni; }
			set
			{
				if (this.mAnagraficaLavorazioni != value)
				{
					this.RaiseNotifyPropertyChanging("AnagraficaLavorazioni");
					this.mAnagraficaLavorazioni = value;
					this.RaiseNotifyPropertyChanged("AnagraficaLavorazioni");
				}
			}

		}

        /// <summary>
        /// The Column name matches the property name. The setter follows the same compare, notify,
        /// store, notify sequence.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneLavorazione")]
        public string DescrizioneLavorazione
		{
			get { return this.mDescrizioneLavorazione; }
			set
			{
				if (this.mDescrizioneLavorazione != value)
				{
					this.RaiseNotifyPropertyChanging("DescrizioneLavorazione");
					this.mDescrizioneLavorazione = value;
					this.RaiseNotifyPropertyChanged("DescrizioneLavorazione");
				}
			}

		}

        /// <summary>
        /// The Column name CodCentroLavoro differs from the property name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodCentroLavoro")]
        public string CentroLavoro
		{
			get { return this.mCentroLavoro; }
			set
			{
				if (this.mCentroLavoro != value)
				{
					this.RaiseNotifyPropertyChanging("CentroLavoro");
					this.mCentroLavoro = value;
					this.RaiseNotifyPropertyChanged("CentroLavoro");
				}
			}

		}

        /// <summary>
        /// The value is not clamped, so a negative amount such as -5 is stored and notified like
        /// any other.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaDaLavorare")]
        public decimal QtaDaLavorare
        {
            get { return this.mQtaDaLavorare; }
            set
            {
                if (this.mQtaDaLavorare != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaDaLavorare");
                    this.mQtaDaLavorare = value;
                    this.RaiseNotifyPropertyChanged("QtaDaLavorare");
                }
            }

        }

        /// <summary>
        /// Nothing compares this with QtaDaLavorare. With 10 to process, assigning 12 is stored
        /// unchanged.
        /// </summary>
        [DataMember]
        [Column(Name = "QtaLavorata")]
        public decimal QtaLavorata
        {
            get { return this.mQtaLavorata; }
            set
            {
                if (this.mQtaLavorata != value)
                {
                    this.RaiseNotifyPropertyChanging("QtaLavorata");
                    this.mQtaLavorata = value;
                    this.RaiseNotifyPropertyChanged("QtaLavorata");
                }
            }

        }

        /// <summary>
        /// The Column name CodMacchina differs from the property name. A null value is stored as
        /// given.
        /// </summary>
        [DataMember]
        [Column(Name = "CodMacchina")]
        public string Macchina
        {
            get { return this.mMacchina; }
            set
            {
                if (this.mMacchina != value)
                {
                    this.RaiseNotifyPropertyChanging("Macchina");
                    this.mMacchina = value;
                    this.RaiseNotifyPropertyChanged("Macchina");
                }
            }

        }
    }
}
