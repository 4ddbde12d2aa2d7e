/*
 * Holds one master row of a negative outcome from a procedure that generates allocations: the
 * contract allocation id, the counterparty's name, its account, its registry type and its document
 * number. Each property is a DataContract member mapped to a column of the same name. Every setter
 * compares the new value with the stored one. Only when they differ does it wrap the assignment
 * between the changing and changed notifications inherited from AbstractTempTableItem.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Rappresenta la parte Master(Contratti) in caso di esito negativo di SP o Procedura che genera Stanziamento
    /// </summary>
    [DataContract]
    public class RigaEsitoNegativoBDGEconomicoMaster : AbstractTempTableItem
    {
        #region Fields
        /// <summary>
        /// Key of the contract allocation this row reports on. The Slave row type declares a field
        /// with the same name and type, so the two kinds of row can be matched on it. It stays 0
        /// until assigned.
        /// </summary>
        private int mIdContrattoStanziamento;
        private string mRagioneSociale;
        private string mContoContabile;
        private TipoAnagraficaClienteFornitoreLeads mTipoAnagrafica;
        private string mNumeroDocumento;
        #endregion

        /// <summary>
        /// Ottiene o imposta IdContrattoStanziamento
        /// </summary>
        [DataMember]
        [Column(Name = "IdContrattoStanziamento")]
        public int IdContrattoStanziamento
        {
            get { return this.mIdContrattoStanziamento; }
            set
            {
                // Integer comparison, so assigning the id already stored does nothing and raises
                // no notification. Listeners only hear about real changes.
                if (this.mIdContrattoStanziamento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdContrattoStanziamento");
                    this.mIdContrattoStanziamento = value;
                    this.RaiseNotifyPropertyChanged("IdContrattoStanziamento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta RagioneSociale
        /// </summary>
        [DataMember]
        [Column(Name = "RagioneSociale")]
        public string RagioneSociale
        {
            get { return this.mRagioneSociale; }
            set
            {
                // String != compares contents, not references, so an equal string from another
                // instance is not a change. Going from null to an empty string, or back, does
                // count as a change and notifies.
                if (this.mRagioneSociale != value)
                {
                    this.RaiseNotifyPropertyChanging("RagioneSociale");
                    this.mRagioneSociale = value;
                    this.RaiseNotifyPropertyChanged("RagioneSociale");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta ContoContabile
        /// </summary>
        [DataMember]
        [Column(Name = "ContoContabile")]
        public string ContoContabile
        {
            get { return this.mContoContabile; }
            set
            {
                if (this.mContoContabile != value)
                {
                    this.RaiseNotifyPropertyChanging("ContoContabile");
                    this.mContoContabile = value;
                    this.RaiseNotifyPropertyChanged("ContoContabile");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta TipoAnagrafica
        /// </summary>
        [DataMember]
        [Column(Name = "TipoAnagrafica")]
        public TipoAnagraficaClienteFornitoreLeads TipoAnagrafica
        {
            get { return this.mTipoAnagrafica; }
            set
            {
                if (this.mTipoAnagrafica != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoAnagrafica");
                    this.mTipoAnagrafica = value;
                    this.RaiseNotifyPropertyChanged("TipoAnagrafica");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta NumeroDocumento
        /// </summary>
        [DataMember]
        [Column(Name = "NumeroDocumento")]
        public string NumeroDocumento
        {
            get { return this.mNumeroDocumento; }
            set
            {
                if (this.mNumeroDocumento != value)
                {
                    // The changing notification goes out before the field is written and the
                    // changed one after it. Handlers of the first still read the old
                    // NumeroDocumento, and handlers of the second read the new one.
                    this.RaiseNotifyPropertyChanging("NumeroDocumento");
                    this.mNumeroDocumento = value;
                    this.RaiseNotifyPropertyChanged("NumeroDocumento");
                }
            }
        }
    }
}
