/*
 * Modal entity holding the contract fee rows offered for selection as an observable list of
 * RigaCanoniSelezione. It checks no validation rule of its own. Replacing the list raises
 * "RigheCanoni" changing and changed notifications around the assignment.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.CRM
{
    /// <summary>
    /// Entity per la selezione dei canoni del contratto
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ContrattiSelezioneCanoniEntity : AbstractModalEntity
    {
        protected override void OnIsValid(MessageList messageList)
        {
        }
        public ContrattiSelezioneCanoniEntity()
        {          
        }

        private ObservableList<RigaCanoniSelezione> mRigheCanoni;
        [DataMember]
        public ObservableList<RigaCanoniSelezione> RigheCanoni
        {
            get
            {
                return mRigheCanoni;
            }
            set
            {
                // Assigning a list equal under != raises nothing; only a different value triggers
                // the two notifications.
                if ((mRigheCanoni != value))
                {
                    this.RaiseNotifyPropertyChanging("RigheCanoni");
                    mRigheCanoni = value;
                    this.RaiseNotifyPropertyChanged("RigheCanoni");
                }
            }
        }
    }
}
