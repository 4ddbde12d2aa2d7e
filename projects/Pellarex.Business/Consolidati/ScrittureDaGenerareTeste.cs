namespace Pellarex.Consolidati
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// Rappresenta il dataset temporaneo che contiene le teste delle scritture da generare
    /// per eliminare le intercompany.
    /// </summary>
    /// <remarks>
    /// Le proprietà direttamente in questa classe sono quelle che derivano dalla testa scrittura
    /// originale del conto che causa la necessità di generare una o più scritture di storno delle
    /// intercompany nell'ambito di un consolidamento
    /// </remarks>
    public class ScrittureDaGenerareTeste : AbstractTempTableItem
    {
        /// <summary>
        /// IdScrittura is 0 until assigned. A first assignment of 0 raises no events because the
        /// guard sees no change.
        /// </summary>
        int mIdScrittura;
        /// <summary>
        /// Id della scrittura da generare
        /// </summary>
        [DataMember]
        [Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get => this.mIdScrittura;
            set
            {
                // These setters call the notify methods without the this qualifier; they are the
                // same base-class methods used elsewhere. Notifications fire only on a real
                // change.
                if (this.mIdScrittura != value)
                {
                    RaiseNotifyPropertyChanging("IdScrittura");
                    this.mIdScrittura = value;
                    RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }

        /// <summary>
        /// Code and description are separate columns. Setting Periodo does not refresh
        /// DescrizionePeriodo, so callers must assign both.
        /// </summary>
        string mPeriodo;
        /// <summary>
        /// Codice del periodo
        /// </summary>
        [DataMember]
        [Column(Name = "CodPeriodo")]
        public string Periodo
        {
            get => this.mPeriodo;
            set
            {
                if (this.mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    this.mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        string mDescrizionePeriodo;
        /// <summary>
        /// Descrizione del periodo
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizionePeriodo")]
        public string DescrizionePeriodo
        {
            get => this.mDescrizionePeriodo;
            set
            {
                if (this.mDescrizionePeriodo != value)
                {
                    RaiseNotifyPropertyChanging("DescrizionePeriodo");
                    this.mDescrizionePeriodo = value;
                    RaiseNotifyPropertyChanged("DescrizionePeriodo");
                }
            }
        }

        /// <summary>
        /// Changing Causale leaves DescrizioneCausale as it was. The two are kept consistent only
        /// by whoever fills the row.
        /// </summary>
        string mCausale;
        /// <summary>
        /// Codice della causale
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get => this.mCausale;
            set
            {
                if (this.mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        string mDescrizioneCausale;
        /// <summary>
        /// Descrizione della causale
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneCausale")]
        public string DescrizioneCausale
        {
            get => this.mDescrizioneCausale;
            set
            {
                if (this.mDescrizioneCausale != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCausale");
                    this.mDescrizioneCausale = value;
                    RaiseNotifyPropertyChanged("DescrizioneCausale");
                }
            }
        }

        /// <summary>
        /// As with the period and the reason code, setting the company code does not update
        /// DescrizioneAzienda.
        /// </summary>
        string mAzienda;
        /// <summary>
        /// Codice dell'azienda della scrittura
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get => this.mAzienda;
            set
            {
                if (this.mAzienda != value)
                {
                    RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        string mDescrizioneAzienda;
        /// <summary>
        /// Descrizione dell'azienda della scrittura
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda
        {
            get => this.mDescrizioneAzienda;
            set
            {
                if (this.mDescrizioneAzienda != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    this.mDescrizioneAzienda = value;
                    RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }

        /// <summary>
        /// The text is compared and stored verbatim. Any control strings it contains are not
        /// interpreted or validated by this setter.
        /// </summary>
        string mCommento;
        /// <summary>
        /// Descrizione operazione, può contenere alcuni speciali, vedi <see cref="StringhediControllo" />
        /// </summary>
        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get => this.mCommento;
            set
            {
                if (this.mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// The currency code is stored independently of DescrizioneDivisa and of both fixing rates,
        /// so a new currency needs all of them set.
        /// </summary>
        string mDivisa;
        /// <summary>
        /// Codice della divisa di conto
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get => this.mDivisa;
            set
            {
                if (this.mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    this.mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// This property maps to a column named Name, not DescrizioneDivisa; queries on the temp
        /// table must use Name.
        /// </summary>
        string mDescrizioneDivisa;
        /// <summary>
        /// Descrizione della divisa di conto
        /// </summary>
        [DataMember]
        [Column(Name = "Name")]
        public string DescrizioneDivisa
        {
            get => this.mDescrizioneDivisa;
            set
            {
                if (this.mDescrizioneDivisa != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneDivisa");
                    this.mDescrizioneDivisa = value;
                    RaiseNotifyPropertyChanged("DescrizioneDivisa");
                }
            }
        }

        /// <summary>
        /// There are two rates, one patrimoniale and one economico, so the same currency can
        /// convert at different values depending on the account. Until set, each rate is 0.
        /// </summary>
        decimal mFixingPatrimoniale;
        /// <summary>
        /// Fixing di conversione patrimoniale da divisa di conto a euro
        /// </summary>
        [DataMember]
        [Column(Name = "FixingPatrimoniale")]
        public decimal FixingPatrimoniale
        {
            get => this.mFixingPatrimoniale;
            set
            {
                // Decimal equality ignores scale, so setting 1.10m over 1.1m is treated as
                // unchanged and raises no events.
                if (this.mFixingPatrimoniale != value)
                {
                    RaiseNotifyPropertyChanging("FixingPatrimoniale");
                    this.mFixingPatrimoniale = value;
                    RaiseNotifyPropertyChanged("FixingPatrimoniale");
                }
            }
        }

        decimal mFixingEconomico;
        /// <summary>
        /// Fixing di conversione economico da divisa di conto a euro
        /// </summary>
        [DataMember]
        [Column(Name = "FixingEconomico")]
        public decimal FixingEconomico
        {
            get => this.mFixingEconomico;
            set
            {
                if (this.mFixingEconomico != value)
                {
                    RaiseNotifyPropertyChanging("FixingEconomico");
                    this.mFixingEconomico = value;
                    RaiseNotifyPropertyChanged("FixingEconomico");
                }
            }
        }

        /// <summary>
        /// The four totals are independent columns. Nothing here applies a fixing rate to derive
        /// the VB totals from TotaleDare and TotaleAvere.
        /// </summary>
        decimal mTotaleDareVB;
        /// <summary>
        /// Totale in dare della scrittura contropartita del conto in valuta di base
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDareVB")]
        public decimal TotaleDareVB
        {
            get => this.mTotaleDareVB;
            set
            {
                if (this.mTotaleDareVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDareVB");
                    this.mTotaleDareVB = value;
                    RaiseNotifyPropertyChanged("TotaleDareVB");
                }
            }
        }

        decimal mTotaleAvereVB;
        /// <summary>
        /// Totale in avere della scrittura contropartita del conto in valuta di base
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleAvereVB")]
        public decimal TotaleAvereVB
        {
            get => this.mTotaleAvereVB;
            set
            {
                if (this.mTotaleAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAvereVB");
                    this.mTotaleAvereVB = value;
                    RaiseNotifyPropertyChanged("TotaleAvereVB");
                }
            }
        }

        /// <summary>
        /// Dare and avere are stored separately, so the balance of the counterpart entry is their
        /// difference. For example, TotaleDare 250 and TotaleAvere 250 give 0.
        /// </summary>
        decimal mTotaleDare;
        /// <summary>
        /// Totale in dare della scrittura contropartita del conto
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleDare")]
        public decimal TotaleDare
        {
            get => this.mTotaleDare;
            set
            {
                if (this.mTotaleDare != value)
                {
                    RaiseNotifyPropertyChanging("TotaleDare");
                    this.mTotaleDare = value;
                    RaiseNotifyPropertyChanged("TotaleDare");
                }
            }
        }

        decimal mTotaleAvere;
        /// <summary>
        /// Totale in avere della scrittura contropartita del conto
        /// </summary>
        [DataMember]
        [Column(Name = "TotaleAvere")]
        public decimal TotaleAvere
        {
            get => this.mTotaleAvere;
            set
            {
                if (this.mTotaleAvere != value)
                {
                    RaiseNotifyPropertyChanging("TotaleAvere");
                    this.mTotaleAvere = value;
                    RaiseNotifyPropertyChanged("TotaleAvere");
                }
            }
        }
    }
}
