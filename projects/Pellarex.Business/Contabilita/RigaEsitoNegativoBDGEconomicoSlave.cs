using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Rappresenta la parte Slave (messaggi di errore o warning) in caso di esito negativo di SP o Procedura che genera Stanziamento
    /// </summary>
    [DataContract]
    public class RigaEsitoNegativoBDGEconomicoSlave : AbstractTempTableItem
    {
        #region Fields
        /// <summary>
        /// This links the message to its master row. Several messages may share one id, one row per
        /// error or warning.
        /// </summary>
        private int mIdContrattoStanziamento;
        private string mMessaggio;
        /// <summary>
        /// This tells errors from warnings. The entity's WarningBloccanti flag is stored separately
        /// and nothing here derives it from these rows.
        /// </summary>
        private MessageType mTipoErrore;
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
                if (this.mIdContrattoStanziamento != value)
                {
                    this.RaiseNotifyPropertyChanging("IdContrattoStanziamento");
                    this.mIdContrattoStanziamento = value;
                    this.RaiseNotifyPropertyChanged("IdContrattoStanziamento");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta Messaggio
        /// </summary>
        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return this.mMessaggio; }
            set
            {
                // Strings are compared by value, so rewriting the same text raises no events.
                if (this.mMessaggio != value)
                {
                    this.RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    this.RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }

        /// <summary>
        /// Ottiene o imposta il tipo Errore(Error, Warning.)
        /// </summary>
        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return this.mTipoErrore; }
            set
            {
                if (this.mTipoErrore != value)
                {
                    this.RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    this.RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
    }
}
