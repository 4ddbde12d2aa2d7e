/*
 * Holds one row of the intercompany-elimination data table: a company, its counterpart company, an
 * account, debit and credit amounts with and without the VB suffix, and the account's Natura and
 * SezioneBilancio. Every property uses the same setter pattern. The new value is compared with the
 * backing field, and only when it differs is a changing notification raised, the field written and
 * a changed notification raised. Each property has DataMember, so data-contract serialization
 * includes it. Each also has a Column attribute whose name links it to a column, and for the code
 * properties that name carries a Cod prefix the property lacks.
 */
namespace Pellarex.Consolidati
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;
    using Pellarex.Enum;

    /// <summary>
    /// Classe che rappresenta la tabella temporanea dati di eliminazione intercompany
    /// </summary>
    [DataContract]
    public class DatiEliminazioneIntercompany : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field, null until assigned. Because DataMember sits on the property,
        /// data-contract deserialization also writes it through the setter below and raises the
        /// same notifications.
        /// </summary>
        string mAzienda;
        /// <summary>
        /// Azienda
        /// </summary>
        [DataMember]
        [Column(Name = "CodAzienda")]
        public string Azienda
        {
            get => this.mAzienda;
            set
            {
                // String inequality is ordinal and case-sensitive. Replacing "A01" with "a01"
                // counts as a change. Assigning an equal string, or null over null, returns
                // without any notification.
                if (this.mAzienda != value)
                {
                    // Raised before the write, so a handler that reads Azienda at this point still
                    // sees the old value.
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    // Raised after the write, so handlers see the new value. The name is a string
                    // literal and must be edited by hand if the property is renamed.
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }
        /// <summary>
        /// Counterpart company code, mapped to column CodAziendaControparte rather than to the
        /// property name.
        /// </summary>
        string mAziendaControparte;
        /// <summary>
        /// Azienda controparte
        /// </summary>
        [DataMember]
        [Column(Name = "CodAziendaControparte")]
        public string AziendaControparte
        {
            get => this.mAziendaControparte;
            set
            {
                if (this.mAziendaControparte != value)
                {
                    this.RaiseNotifyPropertyChanging("AziendaControparte");
                    this.mAziendaControparte = value;
                    this.RaiseNotifyPropertyChanged("AziendaControparte");
                }
            }
        }
        /// <summary>
        /// Account code, mapped to column CodConto. Same change test as Azienda.
        /// </summary>
        string mConto;
        /// <summary>
        /// Conto
        /// </summary>
        [DataMember]
        [Column(Name = "CodConto")]
        public string Conto
        {
            get => this.mConto;
            set
            {
                if (this.mConto != value)
                {
                    this.RaiseNotifyPropertyChanging("Conto");
                    this.mConto = value;
                    this.RaiseNotifyPropertyChanged("Conto");
                }
            }
        }
        /// <summary>
        /// Decimal fields start at 0. A row that is never set stays at 0 and is not distinguishable
        /// here from a real zero amount.
        /// </summary>
        decimal mImportoDareVB;
        /// <summary>
        /// Importo in dare valuta base
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get => this.mImportoDareVB;
            set
            {
                // Decimal equality ignores scale. With 1.0 stored, assigning 1.00 compares equal,
                // so the field keeps 1.0 and no notification fires.
                if (this.mImportoDareVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDareVB");
                    this.mImportoDareVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }
        decimal mImportoAvereVB;
        /// <summary>
        /// Importo in avere valuta base
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAvereVB")]
        public decimal ImportoAvereVB
        {
            get => this.mImportoAvereVB;
            set
            {
                if (this.mImportoAvereVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoAvereVB");
                    this.mImportoAvereVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoAvereVB");
                }
            }
        }
        /// <summary>
        /// Holds the amount without the VB suffix. ImportoDareVB is a separate field, and nothing
        /// in this class keeps the two consistent with each other.
        /// </summary>
        decimal mImportoDare;
        /// <summary>
        /// Importo in dare
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDare")]
        public decimal ImportoDare
        {
            get => this.mImportoDare;
            set
            {
                if (this.mImportoDare != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDare");
                    this.mImportoDare = value;
                    this.RaiseNotifyPropertyChanged("ImportoDare");
                }
            }
        }
        decimal mImportoAvere;
        /// <summary>
        /// Importo in avere
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get => this.mImportoAvere;
            set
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
        /// Enum field, starting at the enum's default value of 0.
        /// </summary>
        NaturaContoAggregato mNatura;
        /// <summary>
        /// Natura del conto
        /// </summary>
        [DataMember]
        [Column(Name = "Natura")]
        public NaturaContoAggregato Natura
        {
            get => this.mNatura;
            set
            {
                // Enum values compare by underlying value, so assigning a cast integer equal to
                // the current value raises nothing.
                if (this.mNatura != value)
                {
                    this.RaiseNotifyPropertyChanging("Natura");
                    this.mNatura = value;
                    this.RaiseNotifyPropertyChanged("Natura");
                }
            }
        }
        /// <summary>
        /// Balance-sheet section, mapped to column SezioneBilancio, with the same setter rules as
        /// Natura.
        /// </summary>
        SezioneBilancioAggregato mSezioneBilancio;
        /// <summary>
        /// Sezione di bilancio del conto
        /// </summary>
        [DataMember]
        [Column(Name = "SezioneBilancio")]
        public SezioneBilancioAggregato SezioneBilancio
        {
            get => this.mSezioneBilancio;
            set
            {
                if (this.mSezioneBilancio != value)
                {
                    this.RaiseNotifyPropertyChanging("SezioneBilancio");
                    this.mSezioneBilancio = value;
                    this.RaiseNotifyPropertyChanged("SezioneBilancio");
                }
            }
        }
    }
}
