#region Using directives

using System;
using System.Runtime.Serialization;
using Pellarex.Scadenziario;
using Pellarex.EstroAF;
using Pellarex.Enum;

#endregion

namespace Pellarex.Contabilita
{
    #region Class RigaDatiAnalisi

	/// <summary>
    /// Riga dei dati estratti per l'analisi sui ritardi di pagamento di incasso.
	/// </summary>
	[DataContract(Namespace = "http://www.pellarex.it/entity")]
	public class RigaDatiAnalisi : RigaTemporaneoScadenze
    {
        #region Constructors

		/// <summary>
		/// Inizializza una nuova istanza della classe RigaDatiAnalisi.
		/// </summary>
		public RigaDatiAnalisi()
		{
		}

		#endregion

        #region Properties

		//***ATTRIBUTI TABELLA AAScadenziario***//

		/// <summary>
		/// Ottiene o imposta il valore del campo CodEsercizio.
		/// </summary>
		[DataMember]
        [Column(Name="CodEsercizio")]
		public int CodEsercizio
		{
			// Declared int, while the CodEsercizio parameter on
			// AnalisiRitardiIncassiPagamentiEntity is short. Each property here is bound by its
			// Column name, so renaming a property alone does not change its mapping.
			get { return mCodEsercizio; }
			set
			{
				if (mCodEsercizio != value)
				{
					RaiseNotifyPropertyChanging("CodEsercizio");
					mCodEsercizio = value;
					RaiseNotifyPropertyChanged("CodEsercizio");
				}
			}
		}
        

        /// <summary>
        /// Ottiene o imposta il valore del campo Stato.
        /// </summary>
        [DataMember]
        [Column(Name = "Stato")]
        public short Stato
        {
            get { return mStato; }
            set
            {
                // Every setter in this class follows the same order. An unchanged value raises no
                // notifications, Changing precedes the write and Changed follows it.
                if (mStato != value)
                {
                    RaiseNotifyPropertyChanging("Stato");
                    mStato = value;
                    RaiseNotifyPropertyChanged("Stato");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta il valore del campo NrRigaStato.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRigaStato")]
        public short NrRigaStato
        {
            get { return mNrRigaStato; }
            set
            {
                if (mNrRigaStato != value)
                {
                    RaiseNotifyPropertyChanging("NrRigaStato");
                    mNrRigaStato = value;
                    RaiseNotifyPropertyChanged("NrRigaStato");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta il valore del campo GiorniOriginali.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniOriginali")]
        public short GiorniOriginali
        {
            // Day counts are short, so values above 32767 cannot be held here.
            get { return mGiorniOriginali; }
            set
            {
                if (mGiorniOriginali != value)
                {
                    RaiseNotifyPropertyChanging("GiorniOriginali");
                    mGiorniOriginali = value;
                    RaiseNotifyPropertyChanged("GiorniOriginali");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta il valore del campo GiorniEffettivi.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniEffettivi")]

        public short GiorniEffettivi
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
        /// Ottiene o imposta il valore del campo DataPagInc.
        /// </summary>
        [DataMember]
        [Column(Name = "DataPagInc")]
        public DateTime DataPagInc
        {
            get { return mDataPagInc; }
            set
            {
                if (mDataPagInc != value)
                {
                    RaiseNotifyPropertyChanging("DataPagInc");
                    mDataPagInc = value;
                    RaiseNotifyPropertyChanged("DataPagInc");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il valore del campo IdScadenzaChiusura.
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
        /// Ottiene o imposta il valore del campo NrRataChiusura.
        /// </summary>
        [DataMember]
        [Column(Name = "NrRataChiusura")]
        public short NrRataChiusura
        {
            get { return mNrRataChiusura; }
            set
            {
                if (mNrRataChiusura != value)
                {
                    RaiseNotifyPropertyChanging("NrRataChiusura");
                    mNrRataChiusura = value;
                    RaiseNotifyPropertyChanged("NrRataChiusura");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta il valore del campo GiorniImportiConcordati.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniImportiConcordati")]

        public decimal GiorniImportiConcordati
        {
            // This is decimal, unlike the short day counts above, so it is not limited to the
            // short range and can carry fractions.
            get { return mGiorniImportiConcordati; }
            set
            {
                if (mGiorniImportiConcordati != value)
                {
                    RaiseNotifyPropertyChanging("GiorniImportiConcordati");
                    mGiorniImportiConcordati = value;
                    RaiseNotifyPropertyChanged("GiorniImportiConcordati");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta il valore del campo GiorniImportiEffettivi.
        /// </summary>
        [DataMember]
        [Column(Name = "GiorniImportiEffettivi")]
        public decimal GiorniImportiEffettivi
        {
            get { return mGiorniImportiEffettivi; }
            set
            {
                if (mGiorniImportiEffettivi != value)
                {
                    RaiseNotifyPropertyChanging("GiorniImportiEffettivi");
                    mGiorniImportiEffettivi = value;
                    RaiseNotifyPropertyChanged("GiorniImportiEffettivi");
                }
            }
        }


        /// <summary>
        /// Ottiene o imposta il valore del campo Effetto.
        /// </summary>
        [DataMember]
        [Column(Name = "Effetto")]
        public Segno Effetto
        {
            get { return mEffetto; }
            set
            {
                if (mEffetto != value)
                {
                    RaiseNotifyPropertyChanging("Effetto");
                    mEffetto = value;
                    RaiseNotifyPropertyChanged("Effetto");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il valore del campo NrEffetti.
        /// </summary>
        [DataMember]
        [Column(Name = "Counter")]
        public int NrEffetti
        {
            // The property is NrEffetti but the column is Counter. The data source must expose
            // Counter for this value to be filled, and renaming the property leaves that binding
            // unchanged.
            get { return mNrEffetti; }
            set
            {
                if (mNrEffetti != value)
                {
                    RaiseNotifyPropertyChanging("NrEffetti");
                    mNrEffetti = value;
                    RaiseNotifyPropertyChanged("NrEffetti");
                }
            }
        }
        #endregion

        #region Private fields
		//***ATTRIBUTI TABELLA AAScadenziario***//
        private int mCodEsercizio;
        private short mStato;
        private short mNrRigaStato;
        private short mGiorniOriginali;
        private short mGiorniEffettivi;
        private DateTime mDataPagInc;
        private int mIdScadenzaChiusura;
        private short mNrRataChiusura;
        private decimal mGiorniImportiConcordati;
        private decimal mGiorniImportiEffettivi;
        private Segno mEffetto;
        private int mNrEffetti;
        #endregion
    }

    #endregion
}
