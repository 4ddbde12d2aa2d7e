/*
 * Bindable, serializable filter option holding a checked flag, a text and an enabled flag; each
 * setter raises changing and changed notifications only when the value really changes.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF
{
    [DataContract]
    public sealed class DocumentNavigatonFilterEntity : AbstractBindableEntity
    {
        private bool mIsChecked;
        private string mText;
        private bool mIsEnabled;

        /// <summary>
        /// Options start enabled and unchecked; IsEnabled must be set to false explicitly.
        /// </summary>
        public DocumentNavigatonFilterEntity()
        {
            mIsEnabled = true;
        }

        [DataMember]
        public bool IsChecked
        {
            get { return mIsChecked; }
            // Changing is raised before the field is written and changed after it, so listeners
            // see the old value first and then the new one.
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

        /// <summary>
        /// Text maps to the column Name rather than to one called Text.
        /// </summary>
        [DataMember, Column(Name = "Name")]
        public string Text
        {
            get { return mText; }
            set
            {
                if (mText != value)
                {
                    RaiseNotifyPropertyChanging("Text");
                    mText = value;
                    RaiseNotifyPropertyChanged("Text");
                }
            }
        }


        [DataMember]
        public bool IsEnabled
        {
            get { return mIsEnabled; }
            set
            {
                if (mIsEnabled != value)
                {
                    RaiseNotifyPropertyChanging("IsEnabled");
                    mIsEnabled = value;
                    RaiseNotifyPropertyChanged("IsEnabled");
                }
            }
        }
    }
}
