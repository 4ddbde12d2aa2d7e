/*
 * Returns the chosen report files as FileInformation items in ReportFiles.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(FileInformation))]
    public class ChooseReportFileResult: ResultEntity
    {
        [DataMember]
        public ObservableList<FileInformation> ReportFiles { get; set; }
    }
}
