/*
 * Carries one error message text as a serializable modal entity, raising change notifications only
 * when the text actually changes.
 */
using System.Runtime.Serialization;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Servizi
{
    [DataContractAttribute(Namespace = "http://www.pellarex.it/entity")]
    public class ErroreEMailEntity : AbstractModalEntity
    {
        private string mErrore;

        /// <summary>
        /// Adds nothing to the message list, so this entity brings no validation rule of its own.
        /// </summary>
        protected override void OnIsValid(MessageList messageList)
        {
            ;
        }
        [DataMemberAttribute]
        public string Errore
        {
            get { return mErrore; }
            set
            {
                if (mErrore != value)
                {
                    RaiseNotifyPropertyChanging("Errore");
                    this.mErrore = value;
                    RaiseNotifyPropertyChanged("Errore");
                }
            }
        }
    }
}
