/*
 * Defines a card entity for a navigator shortcut: a deployment number, a required menu item string
 * and a free description. Setters raise the changing and changed notifications only when the new
 * value differs from the stored one.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    public class NavigatorShortcutsEntity : AbstractCardEntity
    {
        /// <summary>
        /// Backing fields. The deployment number starts at zero and the strings start null.
        /// </summary>
        private int mIdDeployment;
        private string mMenuItem;
        private string mDescription;

        public NavigatorShortcutsEntity() : base()
        {
        }

        /// <summary>
        /// Mapped to the IdDeployment column. MenuItem and Description carry no Column attribute.
        /// </summary>
        [DataMember]
        [Column(Name = "IdDeployment")]
        public int IdDeployment
        {
            get
            {
                return mIdDeployment;
            }
            set
            {
                if (mIdDeployment != value)
                {
                    RaiseNotifyPropertyChanging("IdDeployment");
                    mIdDeployment = value;
                    RaiseNotifyPropertyChanged("IdDeployment");
                }
            }
        }

        /// <summary>
        /// Required is declared only as an attribute; the validation override below adds no check
        /// of its own for this value.
        /// </summary>
        [DataMember]
        [Required]
        public string MenuItem
        {
            get
            {
                return mMenuItem;
            }
            set
            {
                if (mMenuItem != value)
                {
                    RaiseNotifyPropertyChanging("MenuItem");
                    mMenuItem = value;
                    RaiseNotifyPropertyChanged("MenuItem");
                }
            }
        }

        [DataMember]
        public string Description
        {
            get
            {
                return mDescription;
            }
            set
            {
                if (mDescription != value)
                {
                    RaiseNotifyPropertyChanging("Description");
                    mDescription = value;
                    RaiseNotifyPropertyChanged("Description");
                }
            }
        }

        protected override void OnIsValid(MessageList messageList)
        {
            messageList = new MessageList();
        }
    }
}
