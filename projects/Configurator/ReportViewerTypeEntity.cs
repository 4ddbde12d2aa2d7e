/*
 * Maps one tenant's report viewer choice for an item: the item, the ReportViewerType to use for
 * it, and whether this entry is the predefined one. Each property has an expression-bodied getter
 * and a setter that calls the changing and changed notifications only when the value differs.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract]
    public class ReportViewerTypeEntity : AbstractUpdatableEntity
    {
        /// <summary>
        /// The explicit 0 here and false on Predefined equal the type defaults, so a new instance
        /// holds tenant 0 and is not predefined.
        /// </summary>
        private int mIDTenant = 0;
        [DataMember]
        [Column(Name = "IDTenant")]
        public int IDTenant
        {
            get => mIDTenant;
            set
            {
                if (mIDTenant != value)
                {
                    RaiseNotifyPropertyChanging("IDTenant");
                    mIDTenant = value;
                    RaiseNotifyPropertyChanged("IDTenant");
                }
            }
        }

        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        private string mItem;
        [DataMember]
        [Column(Name = "Item")]
        public string Item
        {
            get => mItem;
            set
            {
                if (mItem != value)
                {
                    RaiseNotifyPropertyChanging("Item");
                    mItem = value;
                    RaiseNotifyPropertyChanged("Item");
                }
            }
        }

        private ReportViewerType mViewerType;
        [DataMember]
        [Column(Name = "ViewerType")]
        public ReportViewerType ViewerType
        {
            get => mViewerType;
            set
            {
                if (mViewerType != value)
                {
                    RaiseNotifyPropertyChanging("ViewerType");
                    mViewerType = value;
                    RaiseNotifyPropertyChanged("ViewerType");
                }
            }
        }

        private bool mPredefined = false;
        [DataMember]
        [Column(Name = "Predefined")]
        public bool Predefined
        {
            get => mPredefined;
            set
            {
                if (mPredefined != value)
                {
                    RaiseNotifyPropertyChanging("Predefined");
                    mPredefined = value;
                    RaiseNotifyPropertyChanged("Predefined");
                }
            }
        }


    }
}
