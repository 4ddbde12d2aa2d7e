/*
 * Defines the row type for the failed-posting outcome table. Each of its three properties is bound
 * by a Column attribute to a column of the same name. Each setter raises changing before it stores
 * a value and changed after, and only when the new value differs, so assigning an equal value
 * notifies nobody.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// One row of the failed-posting outcome: the IdPrimaNota it concerns, the message text and its
    /// MessageType. It uses the same EntityHelper.NAMESPACE as the other row types.
    /// </summary>
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class ContabilizzazioneBilanciaValutariaRigaEsitoNegativo : AbstractTempTableItem
    {
        private int mIdPrimaNota;
        private string mMessaggio;
        private MessageType mTipoErrore;

        [DataMember]
        [Column(Name = "IdPrimaNota")]
        public int IdPrimaNota
        {
            get { return mIdPrimaNota; }
            set
            {
                if (this.mIdPrimaNota != value)
                {
                    RaiseNotifyPropertyChanging("IdPrimaNota");
                    this.mIdPrimaNota = value;
                    RaiseNotifyPropertyChanged("IdPrimaNota");
                }
            }
        }

        [DataMember]
        [Column(Name = "Messaggio")]
        public string Messaggio
        {
            get { return mMessaggio; }
            set
            {
                if (this.mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    this.mMessaggio = value;
                    RaiseNotifyPropertyChanged("Messaggio");
                }
            }
        }

        [DataMember]
        [Column(Name = "TipoErrore")]
        public MessageType TipoErrore
        {
            get { return mTipoErrore; }
            set
            {
                if (this.mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    this.mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }

        /// <summary>
        /// Parameterless, so rows can be created empty and filled through the setters. Until then
        /// IdPrimaNota is 0, Messaggio null and TipoErrore the enum's default.
        /// </summary>
        public ContabilizzazioneBilanciaValutariaRigaEsitoNegativo()
        {

        }
    }
}
