/*
 * Holds a modal dialog's e-mail signature text under the name Segnature. The setter notifies
 * before and after a change and skips equal values.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Configurator
{
    public class UserSegnatureEMailEntity : AbstractModalEntity
    {
        private string mSegnature;
        [DataMember]
        public string Segnature
        {

            get { return mSegnature; }
            set
            {
                if (mSegnature != value)
                {
                    RaiseNotifyPropertyChanging("Segnature");
                    mSegnature = value;
                    RaiseNotifyPropertyChanged("Segnature");
                }
            }
        }

    }
}
