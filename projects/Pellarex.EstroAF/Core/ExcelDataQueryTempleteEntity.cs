/*
 * Represents one template of an Excel query, with its name, its path and three flags: IsChecked,
 * IsSelected and IsMandatory. Each setter compares the new value with the stored one. Only on a
 * change does it call the changing notification, assign, and call the changed notification, so a
 * bound list updates once per real edit. Instances are the element type of
 * ExcelDataQueryEntity.ExcelDataQueryTempleteEntities.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    public class ExcelDataQueryTempleteEntity : AbstractBindableEntity
    {
        private string mTemplateName;
        private string mTemplatePath;
        private bool mIsChecked;
        private bool mIsSelected;
        private bool mIsMandatory;

        [DataMember]
        public string TemplateName
        {
            get { return mTemplateName; }
            set
            {
                // Strings compare by value, so assigning equal text, or null over null, raises no
                // notification.
                if (mTemplateName != value)
                {
                    RaiseNotifyPropertyChanging("TemplateName");
                    mTemplateName = value;
                    RaiseNotifyPropertyChanged("TemplateName");
                }
            }
        }

        [DataMember]
        public string TemplatePath
        {
            get { return mTemplatePath; }
            set
            {
                if (mTemplatePath != value)
                {
                    RaiseNotifyPropertyChanging("TemplatePath");
                    mTemplatePath = value;
                    RaiseNotifyPropertyChanged("TemplatePath");
                }
            }
        }

        /// <summary>
        /// IsChecked and IsSelected are separate stored flags; nothing in this class ties either
        /// one to the other or to IsMandatory.
        /// </summary>
        [DataMember]
        public bool IsChecked
        {
            get { return mIsChecked; }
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

        [DataMember]
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    RaiseNotifyPropertyChanging("IsSelected");
                    mIsSelected = value;
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// The only property in this class with a Column attribute, naming IsMandatory as its
        /// column.
        /// </summary>
        [DataMember]
        [Column(Name = "IsMandatory")]
        public bool IsMandatory
        {
            get { return mIsMandatory; }
            set
            {
                if (mIsMandatory != value)
                {
                    RaiseNotifyPropertyChanging("IsMandatory");
                    mIsMandatory = value;
                    RaiseNotifyPropertyChanged("IsMandatory");
                }
            }
        }
    }
}
