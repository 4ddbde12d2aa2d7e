/*
 * Holds one row of the account-card movements view as a temp-table item, with each property tied
 * by Column to a named column and marked as a data member. Every property is backed by a private
 * field. Its setter compares the new value with the stored one and, only when they differ, calls
 * RaiseNotifyPropertyChanging, stores the value, then calls RaiseNotifyPropertyChanged, passing
 * the property's own name as a string. Amounts come as two Dare/Avere pairs, one with the VB
 * suffix and one without, and nothing here converts between them or checks that they agree.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// Entità della riga che compone la videata Movimenti scheda conto
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RigaMovimentiSchedaContoVideo : AbstractTempTableItem
    {
        #region Fields

        /// <summary>
        /// Backing fields are written only by the setters below, so any change made through a
        /// property produces the notification pair. Until set, they hold their defaults: 0 for ints
        /// and decimals, null for strings.
        /// </summary>
        private int mIdScrittura;
        private int mIdRiga;
        /// <summary>
        /// Backs NumeroRiga, whose Column name is NrRiga, so the field, property and column names
        /// do not all match.
        /// </summary>
        private int mNumeroRiga;
        /// <summary>
        /// Backs Periodo, which maps to the CodPeriodo column.
        /// </summary>
        private string mPeriodo;
        private string mDivisa;
        private string mCausale;
        private string mDescrizioneCausale;
        private string mAzienda;
        private string mDescrizioneAzienda;
        private string mConto;
        private string mDescrizioneConto;
        /// <summary>
        /// This VB-suffixed Dare/Avere pair is stored independently of mImportoDare and
        /// mImportoAvere.
        /// </summary>
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private string mCommento;
        private string mAziendaControparte;
        private string mDescrizioneAziendaControparte;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        /// <summary>
        /// Kept separate from mIdRiga. This class enforces no relation between the two ids.
        /// </summary>
        private int mIdRigaScrittura;

        #endregion Fields

        #region Properties

        /// <summary>
        /// IdScrittura della riga
        /// </summary>
        [DataMember]
        [Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            // The getter returns the field as stored, with no computation or lazy load.
            get
            { return mIdScrittura; }
            set
            {
                // Guards the notifications. On a fresh instance, assigning 0 matches the default,
                // so no event fires and nothing is written.
                if (mIdScrittura != value)
                {
                    // Raised while the field still holds the old value, so handlers of this event
                    // can read the previous IdScrittura.
                    RaiseNotifyPropertyChanging("IdScrittura");
                    mIdScrittura = value;
                    // Raised after the new value is stored. The string must equal the property
                    // name, so a rename must update both notification strings.
                    RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }

        /// <summary>
        /// IdRiga della riga
        /// </summary>
        [DataMember]
        [Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            { return mIdRiga; }
            set
            {
                // Same guard as IdScrittura: repeating the current IdRiga raises nothing.
                if (mIdRiga != value)
                {
                    RaiseNotifyPropertyChanging("IdRiga");
                    mIdRiga = value;
                    RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// Numero riga della riga
        /// </summary>
        [DataMember]
        [Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get
            { return mNumeroRiga; }
            set
            {
                if (mNumeroRiga != value)
                {
                    // The notification name is the property name NumeroRiga, not the column name
                    // NrRiga given in Column.
                    RaiseNotifyPropertyChanging("NumeroRiga");
                    mNumeroRiga = value;
                    RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Codice periodo della riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodPeriodo")]
        public string Periodo
        {
            get
            { return mPeriodo; }
            set
            {
                // String != compares by value and is case-sensitive. Changing "p1" to "P1" raises
                // both events, null to null raises none, and null to "" raises both.
                if (mPeriodo != value)
                {
                    RaiseNotifyPropertyChanging("Periodo");
                    mPeriodo = value;
                    RaiseNotifyPropertyChanged("Periodo");
                }
            }
        }

        /// <summary>
        /// Codice divisa della riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa
        {
            get
            { return mDivisa; }
            set
            {
                // Assigning the same currency code again, for example the same Divisa string
                // twice, leaves the field untouched and raises no events.
                if (mDivisa != value)
                {
                    RaiseNotifyPropertyChanging("Divisa");
                    mDivisa = value;
                    RaiseNotifyPropertyChanged("Divisa");
                }
            }
        }

        /// <summary>
        /// Codice causale della riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodCausale")]
        public string Causale
        {
            get
            { return mCausale; }
            set
            {
                // Same string rule: only a textual difference in the cause code triggers the
                // notification pair.
                if (mCausale != value)
                {
                    RaiseNotifyPropertyChanging("Causale");
                    mCausale = value;
                    RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// Descrizione causale della riga
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneCausale")]
        public string DescrizioneCausale
        {
            get
            { return mDescrizioneCausale; }
            set
            {
                // The description is stored as given. Nothing here keeps it in step with Causale.
                if (mDescrizioneCausale != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneCausale");
                    mDescrizioneCausale = value;
                    RaiseNotifyPropertyChanged("DescrizioneCausale");
                }
            }
        }

        /// <summary>
        /// Codice azienda della riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get
            { return mAzienda; }
            set
            {
                // Changing Azienda does not clear or refresh DescrizioneAzienda. Each is set on
                // its own.
                if (mAzienda != value)
                {
                    RaiseNotifyPropertyChanging("Azienda");
                    mAzienda = value;
                    RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        /// <summary>
        /// Ragione sociale azienda della riga
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda
        {
            get
            { return mDescrizioneAzienda; }
            set
            {
                if (mDescrizioneAzienda != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    mDescrizioneAzienda = value;
                    RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }

        /// <summary>
        /// Codice conto della riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get
            { return mConto; }
            set
            {
                // Conto and DescrizioneConto are independent. Setting one never raises events for
                // the other.
                if (mConto != value)
                {
                    RaiseNotifyPropertyChanging("Conto");
                    mConto = value;
                    RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        /// <summary>
        /// Descrizione conto della riga
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneConto")]
        public string DescrizioneConto
        {
            get
            { return mDescrizioneConto; }
            set
            {
                if (mDescrizioneConto != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneConto");
                    mDescrizioneConto = value;
                    RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }

        /// <summary>
        /// Importo DarevalutaBase della riga
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get
            { return mImportoDareVB; }
            set
            {
                // Decimal equality ignores scale. If the field holds 10.0 and 10.00 is assigned,
                // they compare equal, so no event fires and the stored value keeps the scale of
                // 10.0.
                if (mImportoDareVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDareVB");
                    mImportoDareVB = value;
                    RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        /// <summary>
        /// Importo Avere valuta Base della riga
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get
            { return mImportoAvereVB; }
            set
            {
                // Same decimal rule as ImportoDareVB. Nothing here checks that only one of the
                // Dare/Avere pair is non-zero, so both may hold amounts.
                if (mImportoAvereVB != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvereVB");
                    mImportoAvereVB = value;
                    RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        /// <summary>
        /// Commento della riga
        /// </summary>
        [DataMember]
        [Column(Name = "Commento")]
        public string Commento
        {
            get
            { return mCommento; }
            set
            {
                // Setting Commento from null to an empty string counts as a change and notifies,
                // because null and "" differ under !=.
                if (mCommento != value)
                {
                    RaiseNotifyPropertyChanging("Commento");
                    mCommento = value;
                    RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// Codice Azienda di controparte della riga
        /// </summary>
        [DataMember]
        [Column(Name = "CodAziendaControparte")]
        public string AziendaControparte
        {
            get
            { return mAziendaControparte; }
            set
            {
                // The counterpart company code is stored without comparison to Azienda, so it may
                // equal the row's own company.
                if (mAziendaControparte != value)
                {
                    RaiseNotifyPropertyChanging("AziendaControparte");
                    mAziendaControparte = value;
                    RaiseNotifyPropertyChanged("AziendaControparte");
                }
            }
        }

        /// <summary>
        /// Ragione sociale Azienda di controparte della riga
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneAziendaControparte")]
        public string DescrizioneAziendaControparte
        {
            get
            { return mDescrizioneAziendaControparte; }
            set
            {
                // The counterpart description is not derived from AziendaControparte and must be
                // assigned separately.
                if (mDescrizioneAziendaControparte != value)
                {
                    RaiseNotifyPropertyChanging("DescrizioneAziendaControparte");
                    mDescrizioneAziendaControparte = value;
                    RaiseNotifyPropertyChanged("DescrizioneAziendaControparte");
                }
            }
        }

        /// <summary>
        /// Importo DareValuta della riga
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get
            { return mImportoDare; }
            set
            {
                // This unsuffixed amount follows the same equal-value and scale rule as the VB
                // amounts.
                if (mImportoDare != value)
                {
                    RaiseNotifyPropertyChanging("ImportoDare");
                    mImportoDare = value;
                    RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        /// <summary>
        /// Importo Avere valuta della riga
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get
            { return mImportoAvere; }
            set
            {
                // As with ImportoDare, repeated or scale-only changes such as 5.0 to 5.00 raise no
                // notification.
                if (mImportoAvere != value)
                {
                    RaiseNotifyPropertyChanging("ImportoAvere");
                    mImportoAvere = value;
                    RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        /// <summary>
        /// IdRigaScrittura della riga
        /// </summary>
        [DataMember]
        [Column(Name = "IdRigaScrittura")]
        public int IdRigaScrittura
        {
            get
            { return mIdRigaScrittura; }
            set
            {
                // The last guarded setter. Its notification string "IdRigaScrittura" matches the
                // property name, like every other setter in this class.
                if (mIdRigaScrittura != value)
                {
                    RaiseNotifyPropertyChanging("IdRigaScrittura");
                    mIdRigaScrittura = value;
                    RaiseNotifyPropertyChanged("IdRigaScrittura");
                }
            }
        }
        #endregion Properties
    }
}
