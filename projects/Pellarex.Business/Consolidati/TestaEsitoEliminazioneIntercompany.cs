/*
 * Holds the header of an intercompany-elimination outcome: an outcome code, an entry id, a company
 * and an account. Each setter compares the new value with its field and, when it differs, raises a
 * changing notification, writes the field and raises a changed notification. DataMember and Column
 * put each property into data-contract serialization and map it to a column.
 */
namespace Pellarex.Consolidati
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    /// <summary>
    /// Classe che rappresenta la tabella temporanea testa di esito eliminazione intercompany
    /// </summary>
    [DataContract]
    public class TestaEsitoEliminazioneIntercompany : AbstractTempTableItem
    {
        /// <summary>
        /// Backing field of Esito, stored in column CodEsito. Unlike
        /// RigaEsitoEliminazioneIntercompany, this class has no separate Messaggio property.
        /// </summary>
        string mCodEsito;
        /// <summary>
        /// Messaggio esito
        /// </summary>
        [DataMember]
        [Column(Name = "CodEsito")]
        public string Esito
        {
            get => this.mCodEsito;
            set
            {
                if (this.mCodEsito != value)
                {
                    this.RaiseNotifyPropertyChanging("Esito");
                    this.mCodEsito = value;
                    this.RaiseNotifyPropertyChanged("Esito");
                }
            }
        }
        /// <summary>
        /// Entry id, mapped to column IdScrittura. It starts at 0, so an unassigned row has id 0.
        /// </summary>
        int mIdScrittura;
        /// <summary>
        /// Id scrittura
        /// </summary>
        [DataMember]
        [Column(Name = "IdScrittura")]
        public int IdScrittura
        {
            get => this.mIdScrittura;
            set
            {
                // Integer comparison: assigning the current id, including 0 on a new row, raises
                // no notification.
                if (this.mIdScrittura != value)
                {
                    // Raised before the write, while IdScrittura still returns the old id.
                    this.RaiseNotifyPropertyChanging("IdScrittura");
                    this.mIdScrittura = value;
                    this.RaiseNotifyPropertyChanged("IdScrittura");
                }
            }
        }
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
        /// Account code, mapped to column CodConto.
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
    }
}
