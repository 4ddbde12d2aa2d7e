/*
 * Holds one outcome row of intercompany elimination: an outcome code, a company, an account and a
 * message. Each setter compares the new value with its field and, only on a difference, raises a
 * changing notification, writes the field and raises a changed notification. DataMember and Column
 * put each property into data-contract serialization and map it to a named column.
 */
namespace Pellarex.Consolidati
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// Classe che rappresenta la tabella temporanea riga esito di eliminazione
    /// </summary>
    [DataContract]
    public class RigaEsitoEliminazioneIntercompany : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field of Esito, mapped to column CodEsito. The notifications use the property
        /// name Esito, not the column name.
        /// </summary>
        string mCodEsito;
        /// <summary>
        /// Esito
        /// </summary>
        [DataMember]
        [Column(Name = "CodEsito")]
        public string Esito
        {
            get => this.mCodEsito;
            set
            {
                // Ordinal string comparison: null over null and identical text return early with
                // no notification.
                if (this.mCodEsito != value)
                {
                    // Raised while Esito still returns the old code.
                    this.RaiseNotifyPropertyChanging("Esito");
                    this.mCodEsito = value;
                    this.RaiseNotifyPropertyChanged("Esito");
                }
            }
        }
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
                if (this.mAzienda != value)
                {
                    this.RaiseNotifyPropertyChanging("Azienda");
                    this.mAzienda = value;
                    this.RaiseNotifyPropertyChanged("Azienda");
                }
            }
        }
        /// <summary>
        /// Account code, mapped to column CodConto.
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
        /// Free-text message, stored in column Messaggio. Null unless assigned.
        /// </summary>
        string mMessaggio;
        /// <summary>
        /// Messaggio esito
        /// </summary>
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get => this.mMessaggio;
            set
            {
                if (this.mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }
    }
}
