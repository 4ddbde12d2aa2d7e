/*
 * Groups the item name, template list, filter collection and export target of one query entity.
 * The constructor creates both collections, so a new instance starts with empty lists rather than
 * null ones. Only Filters and ExportTo raise change notifications, and only when the value
 * actually changes; ItemName and the template list are plain auto-properties.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Istanze di questa classe rappresentano un'interrogazione Excel
    /// </summary>
    public class ExcelDataQueryEntity : AbstractBindableEntity
    {
        private ObservableCollection<ExcelDataQueryFilterEntity> mFilters;

        [DataMember]
        public string ItemName { get; set; }

        [DataMember]
        public ObservableList<ExcelDataQueryTempleteEntity> ExcelDataQueryTempleteEntities { get; set; }

        [DataMember]
        public ObservableCollection<ExcelDataQueryFilterEntity> Filters
        {
            get { return mFilters; }
            set
            {
                if (mFilters != value)
                {
                    RaiseNotifyPropertyChanging("Filters");
                    mFilters = value;
                    RaiseNotifyPropertyChanged("Filters");
                }
            }
        }

        private string mExportTo;


        /// <summary>
        /// No DataMember attribute, unlike the other three properties.
        /// </summary>
        public string ExportTo
        {
            get
            {
                return mExportTo;

            }
            set
            {
                if (mExportTo != value)
                {
                    RaiseNotifyPropertyChanging("ExportTo");
                    mExportTo = value;
                    RaiseNotifyPropertyChanged("ExportTo");
                }
            }
        }

        public ExcelDataQueryEntity()
        {
            Filters = new ObservableCollection<ExcelDataQueryFilterEntity>();

            ExcelDataQueryTempleteEntities = new ObservableList<ExcelDataQueryTempleteEntity>();
        }

    }
}
