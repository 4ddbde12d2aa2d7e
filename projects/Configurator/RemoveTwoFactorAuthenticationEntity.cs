/*
 * Holds the confirmation dialog state for removing two-factor authentication from a user: a fixed
 * prompt and the user name.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    public class RemoveTwoFactorAuthenticationEntity : AbstractModalEntity
    {
        public TextItem AskForConfirmation
        {
            // Builds a new TextItem on every read, so each access returns a separate instance with
            // the same Italian prompt.
            get { return new TextItem("Sei sicuro di voler rimuovere l'autenticazione a due fattori per questo utente?", -1); }
        } 

        private string mUserName;
        [DataMember]
        public string UserName
        {

            get { return mUserName; }
            set
            {
                if (mUserName != value)
                {
                    RaiseNotifyPropertyChanging("UserName");
                    mUserName = value;
                    RaiseNotifyPropertyChanged("UserName");
                }
            }
        }

    }
}
