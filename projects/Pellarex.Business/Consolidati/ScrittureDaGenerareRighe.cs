/*
 * Describes one row of a temporary table: each public property is mapped by a Column attribute to
 * a named column and marked as a DataMember. Every setter follows the same pattern: it raises a
 * changing notification, stores the value and then raises a changed notification, but only when
 * the new value differs from the stored one under the type's own equality. The row carries three
 * integer identifiers, code and description pairs, two pairs of decimal amounts (one pair suffixed
 * VB), a comment and two enum values. Nothing here computes or cross-checks values; keeping the
 * amount pairs and the code/description pairs consistent is left to the code that fills the row.
 */
namespace Pellarex.Consolidati
{
    /// <summary>
    /// Declares no constructor, so a new row starts with 0 for the ints and decimals, null for the
    /// strings and the zero value of each enum, and those defaults raise no notifications.
    /// </summary>
    public class ScrittureDaGenerareRighe : Pellarex.EstroAF.AbstractTempTableItem
    {
        /// <summary>
        /// Backing fields; writing them directly bypasses the notifications, so code inside the
        /// class should go through the properties to keep listeners in step.
        /// </summary>
        private int mIdScrittura;
        private int mIdRiga;
        private int mNumeroRiga;
        private string mCausale;
        private string mDescrizioneCausale;
        private string mAzienda;
        private string mDescrizioneAzienda;
        private string mConto;
        private string mDescrizioneConto;
        private decimal mImportoDareVB;
        private decimal mImportoAvereVB;
        private string mCommento;
        private string mAziendaControparte;
        private string mDescrizioneAziendaControparte;
        private decimal mImportoDare;
        private decimal mImportoAvere;
        private int mIdRigaScrittura;
        private Pellarex.Enum.NaturaContoAggregato mNaturaConto;
        private Pellarex.Enum.TipologiaContoAggregato mTipoConto;

        /// <summary>
        /// IdScrittura, IdRiga and IdRigaScrittura are three separate integer columns, and nothing
        /// in this class ties them together; because 0 is the default, assigning 0 to a fresh row
        /// raises no events.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get
            {
                return this.mIdScrittura;
            }
            set
            {
                // Int comparison is by value; for example, setting 5 twice raises the pair of
                // events only on the first assignment.
                if ((this.mIdScrittura != value))
                {
                    this.RaiseNotifyPropertyChanging("IdScrittura");
                    this.mIdScrittura = value;
                    this.RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRiga")]
        public int IdRiga
        {
            get
            {
                return this.mIdRiga;
            }
            set
            {
                if ((this.mIdRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        /// <summary>
        /// The property is NumeroRiga but its column is named NrRiga; code that addresses the
        /// column by name must use the attribute value, and renaming the property leaves the column
        /// name unchanged.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "NrRiga")]
        public int NumeroRiga
        {
            get
            {
                return this.mNumeroRiga;
            }
            set
            {
                if ((this.mNumeroRiga != value))
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        /// <summary>
        /// Causale, Azienda, Conto and AziendaControparte map to columns prefixed Cod, while their
        /// Descrizione companions map to columns with the same name as the property.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodCausale")]
        public string Causale
        {
            get
            {
                return this.mCausale;
            }
            set
            {
                // String inequality is by content and case-sensitive: "a" then "A" raises the
                // events, "a" then another "a" instance does not, and null versus "" counts as a
                // change.
                if ((this.mCausale != value))
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        /// <summary>
        /// The description is stored independently of the code, so changing Causale leaves
        /// DescrizioneCausale as it was.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "DescrizioneCausale")]
        public string DescrizioneCausale
        {
            get
            {
                return this.mDescrizioneCausale;
            }
            set
            {
                if ((this.mDescrizioneCausale != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCausale");
                    this.mDescrizioneCausale = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCausale");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodAzienda")]
        public string Azienda
        {
            get
            {
                return this.mAzienda;
            }
            set
            {
                if ((this.mAzienda != value))
                {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "DescrizioneAzienda")]
        public string DescrizioneAzienda
        {
            get
            {
                return this.mDescrizioneAzienda;
            }
            set
            {
                if ((this.mDescrizioneAzienda != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    this.mDescrizioneAzienda = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodConto")]
        public string Conto
        {
            get
            {
                return this.mConto;
            }
            set
            {
                if ((this.mConto != value))
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "DescrizioneConto")]
        public string DescrizioneConto
        {
            get
            {
                return this.mDescrizioneConto;
            }
            set
            {
                if ((this.mDescrizioneConto != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneConto");
                    this.mDescrizioneConto = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }

        /// <summary>
        /// The VB amounts have their own columns alongside ImportoDare and ImportoAvere, and no
        /// setter here derives one pair from the other.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get
            {
                return this.mImportoDareVB;
            }
            set
            {
                // Decimal equality ignores scale, so after 10.5m is stored, assigning 10.50m
                // raises nothing and the field keeps 10.5m; a caller that needs a particular scale
                // cannot rely on the setter to update it.
                if ((this.mImportoDareVB != value))
                {
                    this.RaiseNotifyPropertyChanging("ImportoDareVB");
                    this.mImportoDareVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        /// <summary>
        /// The setter accepts any decimal, so both VB amounts may be non-zero or negative at once;
        /// any such rule belongs to the code that fills the row.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get
            {
                return this.mImportoAvereVB;
            }
            set
            {
                if ((this.mImportoAvereVB != value))
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvereVB");
                    this.mImportoAvereVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        /// <summary>
        /// Free text, with no length or null check in the setter.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "Commento")]
        public string Commento
        {
            get
            {
                return this.mCommento;
            }
            set
            {
                if ((this.mCommento != value))
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        /// <summary>
        /// The counterpart code and its description are independent columns, like the other
        /// code/description pairs.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "CodAziendaControparte")]
        public string AziendaControparte
        {
            get
            {
                return this.mAziendaControparte;
            }
            set
            {
                if ((this.mAziendaControparte != value))
                {
                    this.RaiseNotifyPropertyChanging("AziendaControparte");
                    this.mAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("AziendaControparte");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "DescrizioneAziendaControparte")]
        public string DescrizioneAziendaControparte
        {
            get
            {
                return this.mDescrizioneAziendaControparte;
            }
            set
            {
                if ((this.mDescrizioneAziendaControparte != value))
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneAziendaControparte");
                    this.mDescrizioneAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneAziendaControparte");
                }
            }
        }

        /// <summary>
        /// The same decimal rules as the VB pair apply: comparison ignores scale, and values are
        /// stored exactly as assigned, with no rounding.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get
            {
                return this.mImportoDare;
            }
            set
            {
                if ((this.mImportoDare != value))
                {
                    this.RaiseNotifyPropertyChanging("ImportoDare");
                    this.mImportoDare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get
            {
                return this.mImportoAvere;
            }
            set
            {
                if ((this.mImportoAvere != value))
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvere");
                    this.mImportoAvere = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        /// <summary>
        /// IdRigaScrittura is separate from IdRiga; both are plain ints with no range check, so
        /// negative values are accepted.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "IdRigaScrittura")]
        public int IdRigaScrittura
        {
            get
            {
                return this.mIdRigaScrittura;
            }
            set
            {
                if ((this.mIdRigaScrittura != value))
                {
                    this.RaiseNotifyPropertyChanging("IdRigaScrittura");
                    this.mIdRigaScrittura = value;
                    this.RaiseNotifyPropertyChanged("IdRigaScrittura");
                }
            }
        }

        /// <summary>
        /// Enum comparison is on the underlying value; an unassigned row holds the zero value of
        /// NaturaContoAggregato whether or not that enum declares a member for it, and a cast
        /// integer outside the declared members is stored as is.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "NaturaConto")]
        public Pellarex.Enum.NaturaContoAggregato NaturaConto
        {
            get
            {
                return this.mNaturaConto;
            }
            set
            {
                if ((this.mNaturaConto != value))
                {
                    this.RaiseNotifyPropertyChanging("NaturaConto");
                    this.mNaturaConto = value;
                    this.RaiseNotifyPropertyChanged("NaturaConto");
                }
            }
        }

        /// <summary>
        /// Behaves the same as NaturaConto but uses TipologiaContoAggregato, and its column name
        /// matches the property name TipoConto.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [Pellarex.EstroAF.Column(Name = "TipoConto")]
        public Pellarex.Enum.TipologiaContoAggregato TipoConto
        {
            get
            {
                return this.mTipoConto;
            }
            set
            {
                if ((this.mTipoConto != value))
                {
                    this.RaiseNotifyPropertyChanging("TipoConto");
                    this.mTipoConto = value;
                    this.RaiseNotifyPropertyChanged("TipoConto");
                }
            }
        }
    }
}
