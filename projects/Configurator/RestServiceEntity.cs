/*
 * Base for the card, report, EDI and OData service rows. It holds a checked flag and a
 * description, each mapped to a named column and raising changing and changed notifications only
 * on a real change, plus an SDP flag.
 */
using System.Runtime.Serialization;

using ES = Pellarex.EstroAF;

namespace Configurator
{
    [DataContract()]
    public class RestServiceEntity : ES.AbstractUpdatableEntity
    {
        private bool mIsChecked;
        private string mDescription;

        [DataMember()]
        [ES.Column(Name="IsChecked")]
        public bool IsChecked
        {
            get
            {
                return mIsChecked;
            }
            set
            {
                if (mIsChecked != value)
                {
                    RaiseNotifyPropertyChanging("IsChecked");
                    mIsChecked = value;
                    RaiseNotifyPropertyChanged("IsChecked");
                }
            }
        }

        [DataMember()]
        [ES.Column(Name="Description")]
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

        /// <summary>
        /// Mapped and serialized like the others, but as an auto-property it raises no change
        /// notification when set.
        /// </summary>
        [DataMember()]
        [ES.Column(Name="SDP")]
        public bool SDP
        { get; set; }
    }
}
