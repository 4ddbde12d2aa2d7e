using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Rappresenta un metadato associato ad una classe
    /// </summary>
    public class DMSGroupedMetadataEntity : AbstractParamEntity
    {
        /// <summary>
        /// IsChecked has no Column attribute, so it is never read from a recordset; it only holds
        /// selection state and travels with the serialized object.
        /// </summary>
        private bool mIsChecked;
        private string mTag;

        /// <summary>
        /// True se il metadato è selezionato dall'utente
        /// </summary>
        [DataMember()]
        public bool IsChecked
        {
            get => mIsChecked;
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
        /// TAG del metadato
        /// </summary>
        [DataMember()]
        [Column(Name = "Tag")]
        public string Tag
        {
            // Setting the same tag again raises no notification.
            get => mTag;
            set
            {
                if (mTag != value)
                {
                    RaiseNotifyPropertyChanging("Tag");
                    mTag = value;
                    RaiseNotifyPropertyChanged("Tag");
                }
            }
        }
    }
}
