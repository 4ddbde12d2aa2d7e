/*
 * Holds one result row of the analysis of late collections and payments as a temp-table item. Each
 * public property is a DataMember bound by its Column attribute to a column of the same name,
 * except CostiRitardo, which maps to the CostoRitardo column. Every setter follows one pattern: an
 * equal value returns silently; otherwise a changing notification is raised, the backing field is
 * assigned and a changed notification is raised. The class holds values only and computes none of
 * them, so totals and day counts are whatever callers assign.
 */
#region Using directives

using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

#endregion

namespace Pellarex.Contabilita
{
    #region Class RigaRisultatiAnalisi

	/// <summary>
	/// Riga dei risultati dell'analisi sui ritardi di incasso e pagamento.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaRisultatiAnalisi : AbstractTempTableItem
	{

        #region Constructors

		/// <summary>
		/// Inizializza una nuova istanza della classe RigaRisultatiAnalisi.
		/// </summary>
		public RigaRisultatiAnalisi()
		{
		}

		#endregion

        #region Properties


		/// <summary>
		/// Ottiene o imposta il IdAnagrafica.
		/// </summary>
        [DataMember]
        [Column(Name="IdAnagrafica")]
        public int IdAnagrafica
		{
			// Returns the stored id, zero until assigned.
			get { return mIdAnagrafica; }
			set
			{
				// The guard keeps repeated assignments of the same id from raising notifications;
				// only a real change produces the changing and changed pair around the assignment.
				if (mIdAnagrafica != value)
				{
					RaiseNotifyPropertyChanging("IdAnagrafica");
					mIdAnagrafica = value;
					RaiseNotifyPropertyChanged("IdAnagrafica");
				}
			}
		}

        /// <summary>
        /// Ottiene o imposta il RagSoc.
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public String RagioneSociale
        {
            get { return mRagioneSociale; }
            set
            {
                // String != compares by value: assigning an equal name held in another instance
                // raises nothing, while going from null to an empty string counts as a change.
                if (mRagioneSociale != value)
                {
                    RaiseNotifyPropertyChanging("RagioneSociale");
                    mRagioneSociale = value;
                    RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il mese della quietanza.
        /// </summary>
        [DataMember]
        [Column(Name = "Mese")]
        public int Mese
        {
            // Mese is a plain int with no range check, so 0 or 13 is stored as given.
            get { return mMese; }
            set
            {
                if (mMese != value)
                {
                    RaiseNotifyPropertyChanging("Mese");
                    mMese = value;
                    RaiseNotifyPropertyChanged("Mese");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta l'anno della quietanza.
        /// </summary>
        [DataMember]
        [Column(Name = "Anno")]
        public int Anno
        {
            // Anno is stored independently of Mese and of the DateTime fields; nothing here keeps
            // them consistent.
            get { return mAnno; }
            set
            {
                if (mAnno != value)
                {
                    RaiseNotifyPropertyChanging("Anno");
                    mAnno = value;
                    RaiseNotifyPropertyChanged("Anno");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il GiorniConcordati.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniConcordati")]
        public decimal GiorniConcordati
        {
            // Day values are decimal here, so a fractional figure such as 30.5 is kept exactly.
            get { return mGiorniConcordati; }
            set
            {
                if (mGiorniConcordati != value)
                {
                    RaiseNotifyPropertyChanging("GiorniConcordati");
                    mGiorniConcordati = value;
                    RaiseNotifyPropertyChanged("GiorniConcordati");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il GiorniEffettivi.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniEffettivi")]
        public decimal GiorniEffettivi
        {
            get { return mGiorniEffettivi; }
            set
            {
                if (mGiorniEffettivi != value)
                {
                    RaiseNotifyPropertyChanging("GiorniEffettivi");
                    mGiorniEffettivi = value;
                    RaiseNotifyPropertyChanged("GiorniEffettivi");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il GiorniRitardo.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniRitardo")]
        public decimal GiorniRitardo
        {
            // GiorniRitardo is not derived from GiorniConcordati or GiorniEffettivi in this class;
            // setting either of those leaves it unchanged.
            get { return mGiorniRitardo; }
            set
            {
                if (mGiorniRitardo != value)
                {
                    RaiseNotifyPropertyChanging("GiorniRitardo");
                    mGiorniRitardo = value;
                    RaiseNotifyPropertyChanged("GiorniRitardo");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il DataPagInc.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPagInc")]
        public DateTime DataPagInc
        {
            get { return mDataPagInc; }
            set
            {
                // DateTime compares by value; DataPagInc holds DateTime.MinValue until a date is
                // assigned.
                if (mDataPagInc != value)
                {
                    RaiseNotifyPropertyChanging("DataPagInc");
                    mDataPagInc = value;
                    RaiseNotifyPropertyChanged("DataPagInc");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il IdScadenzaChiusura.
        /// </summary>
        [DataMember]
        [Column(Name = "IdScadenzaChiusura")]
        public int IdScadenzaChiusura
        {
            get { return mIdScadenzaChiusura; }
            set
            {
                if (mIdScadenzaChiusura != value)
                {
                    RaiseNotifyPropertyChanging("IdScadenzaChiusura");
                    mIdScadenzaChiusura = value;
                    RaiseNotifyPropertyChanged("IdScadenzaChiusura");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il NrScadenze.
        /// </summary>
        [DataMember]
        [Column(Name = "NrScadenze")]
        public short NrScadenze
        {
            // NrScadenze is a short, so it only holds counts from -32768 to 32767.
            get { return mNrScadenze; }
            set
            {
                if (mNrScadenze != value)
                {
                    RaiseNotifyPropertyChanging("NrScadenze");
                    mNrScadenze = value;
                    RaiseNotifyPropertyChanged("NrScadenze");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il ImportiScadenzario.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportiScadenzario")]
        public decimal ImportiScadenzario
        {
            // Amounts are decimal with no sign or scale check; negative values are stored as
            // given.
            get { return mImportiScadenzario; }
            set
            {
                if (mImportiScadenzario != value)
                {
                    RaiseNotifyPropertyChanging("ImportiScadenzario");
                    mImportiScadenzario = value;
                    RaiseNotifyPropertyChanged("ImportiScadenzario");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il ImportiIncassati.
        /// </summary>
        [DataMember]
        [Column(Name = "ImportiIncassati")]
        public decimal ImportiIncassati
        {
            // ImportiIncassati is kept separately from ImportiScadenzario; the class does not
            // compare or reconcile the two.
            get { return mImportiIncassati; }
            set
            {
                if (mImportiIncassati != value)
                {
                    RaiseNotifyPropertyChanging("ImportiIncassati");
                    mImportiIncassati = value;
                    RaiseNotifyPropertyChanged("ImportiIncassati");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il DataScadenza.
        /// </summary>
        [DataMember]
        [Column(Name = "DataScadenza")]
        public DateTime DataScadenza
        {
            get { return mDataScadenza; }
            set
            {
                // DataScadenza, like DataPagInc, starts at DateTime.MinValue and is compared by
                // value in the guard.
                if (mDataScadenza != value)
                {
                    RaiseNotifyPropertyChanging("DataScadenza");
                    mDataScadenza = value;
                    RaiseNotifyPropertyChanged("DataScadenza");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il Note.
        /// </summary>
        [DataMember]
        [Column(Name = "Note")]
        public String Note
        {
            get { return mNote; }
            set
            {
                // Note follows the same by-value string comparison as RagioneSociale; null is a
                // valid stored value.
                if (mNote != value)
                {
                    RaiseNotifyPropertyChanging("Note");
                    mNote = value;
                    RaiseNotifyPropertyChanged("Note");
                }
            }
        }
        /// <summary>
        /// Ottiene o imposta il CostiRitardo.
        /// </summary>
        [DataMember]
        [Column(Name = "CostoRitardo")]
        public decimal CostiRitardo
        {
            // The property name CostiRitardo differs from its column name CostoRitardo; renaming
            // the property alone leaves the column binding unchanged.
            get { return mCostiRitardo; }
            set
            {
                if (mCostiRitardo != value)
                {
                    RaiseNotifyPropertyChanging("CostiRitardo");
                    mCostiRitardo = value;
                    RaiseNotifyPropertyChanged("CostiRitardo");
                }
            }
        }
        #endregion

        #region Private fields


        /// <summary>
        /// Backing fields: ints, shorts and decimals start at zero, DateTimes at DateTime.MinValue
        /// and the two strings at null.
        /// </summary>
        private int mIdAnagrafica;
        private String mRagioneSociale;
        private int mMese;
        private int mAnno;
        private decimal mGiorniConcordati;
        private decimal mGiorniEffettivi;
        /// <summary>
        /// mGiorniRitardo is written only by the GiorniRitardo setter.
        /// </summary>
        private decimal mGiorniRitardo;
        private DateTime mDataPagInc;
        private int mIdScadenzaChiusura;
        private short mNrScadenze;
        private decimal mImportiScadenzario;
        private decimal mImportiIncassati;
        private DateTime mDataScadenza;
        private String mNote;
        private decimal mCostiRitardo;

        #endregion
    }

    #endregion
}
