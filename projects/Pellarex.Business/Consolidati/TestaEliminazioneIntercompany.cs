/*
 * Holds the header row of an intercompany elimination: a company, an account, and debit and credit
 * amounts with and without the VB suffix. Every property writes its field only when the new value
 * differs. In that case it raises a changing notification first and a changed notification after
 * the write, so assigning an unchanged value is silent. DataMember includes each property in
 * data-contract serialization, and Column names the column it maps to.
 */
namespace Pellarex.Consolidati
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// Classe che rappresenta la tabella temporanea testa di eliminazione intercompany
    /// </summary>
    [DataContract]
    public class TestaEliminazioneIntercompany : AbstractTempTableItem
    {
        /// <summary>
        /// Company code, mapped to column CodAzienda. Starts as null.
        /// </summary>
        string mAzienda;
        /// <summary>
        /// Codice azienda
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
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }
        /// <summary>
        /// Account code, mapped to column CodConto, with the same ordinal, case-sensitive change
        /// test as Azienda.
        /// </summary>
        string mConto;
        /// <summary>
        /// Codice conto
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
        /// Credit amount, starting at 0. It is stored separately from ImportoAvereVB, and nothing
        /// here derives one from the other.
        /// </summary>
        decimal mImportoAvere;
        /// <summary>
        /// Importo avere
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoAvere")]
        public decimal ImportoAvere
        {
            get => this.mImportoAvere;
            set
            {
                // Decimal comparison ignores trailing zeros: 10.5 and 10.50 are equal, so the
                // second assignment leaves the field and scale as they were.
                if (this.mImportoAvere != value)
                {
                    // Before the write, so handlers reading ImportoAvere still see the previous
                    // amount.
                    this.RaiseNotifyPropertyChanging("ImportoAvere");
                    this.mImportoAvere = value;
                    // After the write, so handlers see the new amount. The literal must match the
                    // property name.
                    this.RaiseNotifyPropertyChanged("ImportoAvere");
                }
            }
        }
        decimal mImportoDare;
        /// <summary>
        /// Importo dare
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
        /// <summary>
        /// Base-currency credit amount, mapped to column ImportoAvereVB.
        /// </summary>
        decimal mImportoAvereVB;
        /// <summary>
        /// Importo avere valuta di base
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
        /// Base-currency debit amount, mapped to column ImportoDareVB.
        /// </summary>
        decimal mImportoDareVB;
        /// <summary>
        /// Importo dare valuta di base
        /// </summary>
        [DataMember]
        [Column(Name = "ImportoDareVB")]
        public decimal ImportoDareVB
        {
            get => this.mImportoDareVB;
            set
            {
                if (this.mImportoDareVB != value)
                {
                    this.RaiseNotifyPropertyChanging("ImportoDareVB");
                    this.mImportoDareVB = value;
                    this.RaiseNotifyPropertyChanged("ImportoDareVB");
                }
            }
        }
    }
}
