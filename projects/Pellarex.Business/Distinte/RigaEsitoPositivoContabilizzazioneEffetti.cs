/*
 * A temp-table row describing one prima nota produced by posting effetti. It holds the prima nota
 * id, causale code, registration and document dates, riferimento, IVA sezionale, protocollo,
 * partita, distinta id and number, presentation date, comment and an Infragruppo flag. Each
 * property is a DataMember and is bound by its Column attribute to the column named there. Every
 * setter compares with the stored value first and raises changing, then changed, only on a real
 * change, so rewriting a row with the same data fires no events.
 */
namespace Pellarex.Distinte
{
    using System;
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class RigaEsitoPositivoContabilizzazioneEffetti : AbstractTempTableItem
    {
        /// <summary>
        /// IdPrimaNota stays 0 until assigned, so a row with 0 has not yet been filled with a prima
        /// nota id.
        /// </summary>
        private int mIdPrimaNota;
        [DataMember]
        [Column(Name="IdPrimaNota")]
        public int IdPrimaNota
        {
            get
            {
                return this.mIdPrimaNota;
            }

            set
            {
                if (this.mIdPrimaNota != value)
                {
                    this.RaiseNotifyPropertyChanging("IdPrimaNota");
                    this.mIdPrimaNota = value;
                    this.RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        /// <summary>
        /// String equality here is by value, so reassigning the same code raises nothing; null and
        /// empty text count as different values, so moving between them does notify.
        /// </summary>
        private string mCodCausale;
        [DataMember]
        [Column(Name = "CodCausale")]
        public string CodCausale
        {
            get
            {
                return this.mCodCausale;
            }

            set
            {
                if (this.mCodCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("CodCausale");
                    this.mCodCausale = value;
                    this.RaiseNotifyPropertyChanged("CodCausale");
                }
            }
        }

        /// <summary>
        /// Dates are non-nullable DateTime, so a row never assigned keeps DateTime.MinValue, and
        /// assigning the same instant again is ignored by the check.
        /// </summary>
        private System.DateTime mDataRegistrazione;
        [DataMember]
        [Column(Name = "DataRegistrazione")]
        public System.DateTime DataRegistrazione
        {
            get
            {
                return this.mDataRegistrazione;
            }

            set
            {
                if (this.mDataRegistrazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataRegistrazione");
                    this.mDataRegistrazione = value;
                    this.RaiseNotifyPropertyChanged("DataRegistrazione");
                }
            }
        }

        /// <summary>
        /// Free text, with the same value-equality rule as the other string properties.
        /// </summary>
        private string mRiferimento;
        [DataMember]
        [Column(Name = "Riferimento")]
        public string Riferimento
        {
            get
            {
                return this.mRiferimento;
            }

            set
            {
                if (this.mRiferimento != value)
                {
                    this.RaiseNotifyPropertyChanging("Riferimento");
                    this.mRiferimento = value;
                    this.RaiseNotifyPropertyChanged("Riferimento");
                }
            }
        }

        /// <summary>
        /// Stored as given; no code here ties it to the SezionaleContabile filter of the wizard
        /// entity.
        /// </summary>
        private string mSezionaleIva;
        [DataMember]
        [Column(Name = "SezionaleIva")]
        public string SezionaleIva
        {
            get
            {
                return this.mSezionaleIva;
            }

            set
            {
                if (this.mSezionaleIva != value)
                {
                    this.RaiseNotifyPropertyChanging("SezionaleIva");
                    this.mSezionaleIva = value;
                    this.RaiseNotifyPropertyChanged("SezionaleIva");
                }
            }
        }

        /// <summary>
        /// DataDocumento is kept apart from DataRegistrazione, so the two dates can differ on each
        /// row.
        /// </summary>
        private System.DateTime mDataDocumento;
        [DataMember]
        [Column(Name = "DataDocumento")]
        public System.DateTime DataDocumento
        {
            get
            {
                return this.mDataDocumento;
            }

            set
            {
                if (this.mDataDocumento != value)
                {
                    this.RaiseNotifyPropertyChanging("DataDocumento");
                    this.mDataDocumento = value;
                    this.RaiseNotifyPropertyChanged("DataDocumento");
                }
            }
        }

        /// <summary>
        /// Protocollo is an int, so it reads 0 until a value is set.
        /// </summary>
        private int mProtocollo;
        [DataMember]
        [Column(Name = "Protocollo")]
        public int Protocollo
        {
            get
            {
                return this.mProtocollo;
            }

            set
            {
                if (this.mProtocollo != value)
                {
                    this.RaiseNotifyPropertyChanging("Protocollo");
                    this.mProtocollo = value;
                    this.RaiseNotifyPropertyChanged("Protocollo");
                }
            }
        }

        /// <summary>
        /// Partita is text, not a number, so it is stored exactly as written, including any leading
        /// zeros or letters.
        /// </summary>
        private string mPartita;
        [DataMember]
        [Column(Name = "Partita")]
        public string Partita
        {
            get
            {
                return this.mPartita;
            }

            set
            {
                if (this.mPartita != value)
                {
                    this.RaiseNotifyPropertyChanging("Partita");
                    this.mPartita = value;
                    this.RaiseNotifyPropertyChanged("Partita");
                }
            }
        }

        /// <summary>
        /// IdDistinta is the numeric id, while NumeroDistinta below holds the distinta number as
        /// text; they are set independently.
        /// </summary>
        private int mIdDistinta;
        [DataMember]
        [Column(Name = "IdDistinta")]
        public int IdDistinta
        {
            get
            {
                return this.mIdDistinta;
            }

            set
            {
                if (this.mIdDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("IdDistinta");
                    this.mIdDistinta = value;
                    this.RaiseNotifyPropertyChanged("IdDistinta");
                }
            }
        }

        /// <summary>
        /// Commento is free text; like the other strings it starts as null until assigned.
        /// </summary>
        private string mCommento;
        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get
            {
                return this.mCommento;
            }

            set
            {
                if (this.mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// A per-row flag. The base entity's GestioneInfragruppo reports whether intercompany
        /// handling is enabled, but nothing in this class links the two.
        /// </summary>
        private bool mInfragruppo;
        [DataMember]
        [Column(Name = "Infragruppo")]
        public bool Infragruppo
        {
            get
            {
                return this.mInfragruppo;
            }

            set
            {
                if (this.mInfragruppo != value)
                {
                    this.RaiseNotifyPropertyChanging("Infragruppo");
                    this.mInfragruppo = value;
                    this.RaiseNotifyPropertyChanged("Infragruppo");
                }
            }
        }


        /// <summary>
        /// A string, unlike the int IdDistinta, so its format is whatever the caller supplies.
        /// </summary>
        private string mNumeroDistinta;
        [DataMember]
        [Column(Name = "NumeroDistinta")]
        public string NumeroDistinta
        {
            get
            {
                return this.mNumeroDistinta;
            }

            set
            {
                if (this.mNumeroDistinta != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroDistinta");
                    this.mNumeroDistinta = value;
                    this.RaiseNotifyPropertyChanged("NumeroDistinta");
                }
            }
        }

        /// <summary>
        /// Uses the same column name, DataPresentazione, as the matching property of
        /// RigaEffettiPresentati.
        /// </summary>
        private System.DateTime mDataPresentazione;
        [DataMember]
        [Column(Name = "DataPresentazione")]
        public System.DateTime DataPresentazione
        {
            get
            {
                return this.mDataPresentazione;
            }

            set
            {
                if (this.mDataPresentazione != value)
                {
                    this.RaiseNotifyPropertyChanging("DataPresentazione");
                    this.mDataPresentazione = value;
                    this.RaiseNotifyPropertyChanged("DataPresentazione");
                }
            }
        }
    }
}
