/*
 * Modal entity holding the quote's SAL rows for selection. The list is serialized, and replacing
 * it with a different instance raises the changing and changed notifications.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Entity per la gestione della selezione dei SAL del preventivo
    /// Corrisponde alla FormSelezioneSAL nell'applicaizone WinForms
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PreventiviSelezioneSALEntity : AbstractModalEntity
    {
        private ObservableList<RigaPreventivoSAL> mRigheSAL;

        [DataMember]
        public ObservableList<RigaPreventivoSAL> RigheSAL
        {
            get { return mRigheSAL; }
            set
            {
                if (mRigheSAL != value)
                {
                    RaiseNotifyPropertyChanging("RigheSAL");
                    mRigheSAL = value;
                    RaiseNotifyPropertyChanged("RigheSAL");
                }
            }
        }

        /// <summary>
        /// This override adds no messages, so it contributes no validation errors of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
        }
    }
}
