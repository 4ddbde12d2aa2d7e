/*
 * Represents one row of data as a flat record: identifiers, row number, causale, company, account
 * and counterpart company codes with their descriptions, account nature and type, two pairs of
 * amounts, two flags and a comment. Each property carries a Column attribute naming its column,
 * several of which differ from the property name. Most properties raise changing and changed
 * notifications only when the new value differs; NaturaConto, TipoConto, Intercompany and
 * NotaIntegrativa are auto-properties and raise none.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Consolidati
{
    /// <summary>
    /// No Namespace is given, so the data contract uses the default namespace derived from the CLR
    /// namespace, unlike the two other entities here that set an explicit one.
    /// </summary>
    [DataContract]
    public class ScrittureBilanciRiga : AbstractUpdatableEntity
    {
        /// <summary>
        /// The field starts at 0, so the setter notifies only when a non-zero id is assigned;
        /// assigning 0 to a new row is silent.
        /// </summary>
        private int mIdScrittura = default(int);
        [DataMember, Column(Name = @"IdScrittura", Distinct = false)]
        public int IdScrittura
        {
            get => this.mIdScrittura; set
            {
                if (this.mIdScrittura != value)
                {
                    this.RaiseNotifyPropertyChanging("IdScrittura");
                    this.mIdScrittura = value;
                    this.RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }

        /// <summary>
        /// IdScrittura, IdRiga and IdRigaScrittura are three separate integer columns; nothing in
        /// this class links them or checks them against each other.
        /// </summary>
        private int mIdRiga = default(int);
        [DataMember, Column(Name = @"IdRiga", Distinct = false)]
        public int IdRiga
        {
            get => this.mIdRiga; set
            {
                if (this.mIdRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRiga");
                    this.mIdRiga = value;
                    this.RaiseNotifyPropertyChanged("IdRiga");
                }
            }
        }

        private int mNumeroRiga = default(int);
        /// <summary>
        /// The property and its column differ in name: NumeroRiga is bound to the column named
        /// NrRiga, so anything working by column name must use NrRiga.
        /// </summary>
        [DataMember, Column(Name = @"NrRiga", Distinct = false)]
        public int NumeroRiga
        {
            get => this.mNumeroRiga; set
            {
                if (this.mNumeroRiga != value)
                {
                    this.RaiseNotifyPropertyChanging("NumeroRiga");
                    this.mNumeroRiga = value;
                    this.RaiseNotifyPropertyChanged("NumeroRiga");
                }
            }
        }

        private string mCausale;
        /// <summary>
        /// Causale is bound to CodCausale while DescrizioneCausale keeps its own name; the same Cod
        /// prefix applies to Azienda, Conto and AziendaControparte.
        /// </summary>
        [DataMember, Column(Name = @"CodCausale", Distinct = false)]
        public string Causale
        {
            get => this.mCausale; set
            {
                // Comparison is ordinal, so "AB" replacing "ab" notifies, and a null replacing an
                // empty string also notifies because the two differ.
                if (this.mCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("Causale");
                    this.mCausale = value;
                    this.RaiseNotifyPropertyChanged("Causale");
                }
            }
        }

        private string mDescrizioneCausale;
        [DataMember, Column(Name = @"DescrizioneCausale", Distinct = false)]
        public string DescrizioneCausale
        {
            get => this.mDescrizioneCausale; set
            {
                if (this.mDescrizioneCausale != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneCausale");
                    this.mDescrizioneCausale = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneCausale");
                }
            }
        }

        private string mAzienda = default(string);
        [DataMember, Column(Name = @"CodAzienda", Distinct = false)]
        public string Azienda
        {
            get => this.mAzienda; set
            {
                if (this.mAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }

        private string mDescrizioneAzienda;
        [DataMember, Column(Name = @"DescrizioneAzienda", Distinct = false)]
        public string DescrizioneAzienda
        {
            get => this.mDescrizioneAzienda; set
            {
                if (this.mDescrizioneAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneAzienda");
                    this.mDescrizioneAzienda = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneAzienda");
                }
            }
        }

        private string mConto;
        [DataMember, Column(Name = @"CodConto", Distinct = false)]
        public string Conto
        {
            get => this.mConto; set
            {
                if (this.mConto != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }

        private string mDescrizioneConto;
        [DataMember, Column(Name = @"DescrizioneConto", Distinct = false)]
        public string DescrizioneConto
        {
            get => this.mDescrizioneConto; set
            {
                if (this.mDescrizioneConto != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneConto");
                    this.mDescrizioneConto = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneConto");
                }
            }
        }

        /// <summary>
        /// NaturaConto and TipoConto are auto-properties, so assigning them raises no changing or
        /// changed notification, and listeners relying on those events will not see these updates.
        /// </summary>
        [DataMember, Column(Name = @"NaturaConto", Distinct = false)]
        public NaturaContoAggregato NaturaConto
        { get; set; }

        [DataMember, Column(Name = @"TipoConto", Distinct = false)]
        public TipologiaContoAggregato TipoConto
        { get; set; }

        /// <summary>
        /// ImportoDareVB and ImportoAvereVB form one pair and ImportoDare and ImportoAvere another;
        /// the class neither computes one pair from the other nor checks that a row fills only one
        /// side.
        /// </summary>
        private decimal mImportoDareVB = default(decimal);
        [DataMember, Column(Name = @"ImportoDareVB", Distinct = false)]
        public decimal ImportoDareVB
        {
            get => this.mImportoDareVB; set
            {
                // Decimal equality ignores trailing zeros, so 5.0 after 5.00 is no change: no
                // event fires and the stored value keeps two decimal places.
                if (this.mImportoDareVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDareVB");
                    this.mImportoDareVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }

        private decimal mImportoAvereVB = default(decimal);
        [DataMember, Column(Name = @"ImportoAvereVB", Distinct = false)]
        public decimal ImportoAvereVB
        {
            get => this.mImportoAvereVB; set
            {
                if (this.mImportoAvereVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvereVB");
                    this.mImportoAvereVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }

        private string mCommento;
        [DataMember, Column(Name = @"Commento", Distinct = false)]
        public string Commento
        {
            get => this.mCommento; set
            {
                if (this.mCommento != value)
                {
                    this.RaiseNotifyPropertyChanging("Commento");
                    this.mCommento = value;
                    this.RaiseNotifyPropertyChanged("Commento");
                }
            }
        }

        private string mAziendaControparte;
        /// <summary>
        /// AziendaControparte and its description sit beside Azienda and DescrizioneAzienda;
        /// nothing here requires the two company codes to differ or to be set together.
        /// </summary>
        [DataMember, Column(Name = @"CodAziendaControparte", Distinct = false)]
        public string AziendaControparte
        {
            get => this.mAziendaControparte; set
            {
                if (this.mAziendaControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("AziendaControparte");
                    this.mAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("AziendaControparte");
                }
            }
        }

        private string mDescrizioneAziendaControparte;
        [DataMember, Column(Name = @"DescrizioneAziendaControparte", Distinct = false)]
        public string DescrizioneAziendaControparte
        {
            get => this.mDescrizioneAziendaControparte; set
            {
                if (this.mDescrizioneAziendaControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("DescrizioneAziendaControparte");
                    this.mDescrizioneAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("DescrizioneAziendaControparte");
                }
            }
        }

        private decimal mImportoDare;
        [DataMember, Column(Name = @"ImportoDare", Distinct = false)]
        public decimal ImportoDare
        {
            get => this.mImportoDare; set
            {
                if (this.mImportoDare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDare");
                    this.mImportoDare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }

        private decimal mImportoAvere;
        [DataMember, Column(Name = @"ImportoAvere", Distinct = false)]
        public decimal ImportoAvere
        {
            get => this.mImportoAvere; set
            {
                if (this.mImportoAvere != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvere");
                    this.mImportoAvere = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }

        /// <summary>
        /// Intercompany and NotaIntegrativa are auto-properties as well, so toggling either flag is
        /// silent to change listeners.
        /// </summary>
        [DataMember, Column(Name = @"Intercompany", Distinct = false)]
        public bool Intercompany
        { get; set; }

        [DataMember, Column(Name = @"NotaIntegrativa", Distinct = false)]
        public bool NotaIntegrativa
        { get; set; }

        private int mIdRigaScrittura = default(int);
        /// <summary>
        /// IdRigaScrittura uses the same notify-on-change setter as the other ids and is bound to a
        /// column of the same name.
        /// </summary>
        [DataMember, Column(Name = @"IdRigaScrittura", Distinct = false)]
        public int IdRigaScrittura
        {
            get => this.mIdRigaScrittura; set
            {
                if (this.mIdRigaScrittura != value)
                {
                    this.RaiseNotifyPropertyChanging("IdRigaScrittura");
                    this.mIdRigaScrittura = value;
                    this.RaiseNotifyPropertyChanged("IdRigaScrittura");
                }
            }
        }

        /// <summary>
        /// Only the base constructor runs, so every member keeps its type default: strings null,
        /// numbers zero, flags false and enums at their zero value.
        /// </summary>
        public ScrittureBilanciRiga() : base()
        {
        }

    }
}
