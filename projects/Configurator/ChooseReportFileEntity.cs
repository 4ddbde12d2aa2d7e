/*
 * Holds a modal dialog's list of report files to choose from. The setter notifies before and after
 * the list is replaced, and only when the list changes.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(FileInformation))]
    public class ChooseReportFileEntity: AbstractModalEntity
    {
        private ObservableList<FileInformation> mAvailableFiles;
        [DataMember]
        public ObservableList<FileInformation> AvailableFiles
        {
            get { return mAvailableFiles; }
            set
            {
                if (mAvailableFiles != value)
                {
                    RaiseNotifyPropertyChanging("AvailableFiles");
                    mAvailableFiles = value;
                    RaiseNotifyPropertyChanged("AvailableFiles");
                }
            }
        }

        public ChooseReportFileEntity()
        {
            // Starts with an empty list so AvailableFiles is non-null before loading.
            this.AvailableFiles = new ObservableList<FileInformation>();
        }
    }
}
