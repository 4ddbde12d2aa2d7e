/*
 * Carries the same CodCespite and Messaggio pair as DismissioneCespitiRigaEsitoNegativoMaster,
 * plus a TipoErrore of type MessageType. It is a separate class derived from
 * AbstractTempTableItem, not a subclass of the Master row. Each of the three properties is a data
 * member mapped to a same-named column. Each setter calls RaiseNotifyPropertyChanging and
 * RaiseNotifyPropertyChanged around the assignment only when the value differs.
 */
namespace Pellarex.Cespiti
{
    using System.Runtime.Serialization;
    using Pellarex.EstroAF;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DismissioneCespitiRigaEsitoNegativoSlave : AbstractTempTableItem
    {
        #region Fields

        private string mCodCespite;
        private string mMessaggio;
        private MessageType mTipoErrore;
        #endregion
        #region Properties
        [DataMember]
        [Column(Name = "CodCespite")]
        public string CodCespite
        {
            get { return mCodCespite; }
            set
            {
                // Equal strings, including null replacing null, skip the assignment and both
                // notification calls.
                if (mCodCespite != value)
                {
                    RaiseNotifyPropertyChanging("CodCespite");
                    mCodCespite = value;
                    RaiseNotifyPropertyChanged("CodCespite");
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
                if (mMessaggio != value)
                {
                    RaiseNotifyPropertyChanging("Messaggio");
                    mMessaggio = value;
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
                // The comparison uses != as MessageType defines it, so an equal value leaves the
                // field untouched and raises no notification.
                if (mTipoErrore != value)
                {
                    RaiseNotifyPropertyChanging("TipoErrore");
                    mTipoErrore = value;
                    RaiseNotifyPropertyChanged("TipoErrore");
                }
            }
        }
        #endregion
    }
}
