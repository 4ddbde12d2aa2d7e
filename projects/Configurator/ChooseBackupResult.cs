/*
 * Returns the chosen backup files, and KnownType registers FileInformation for deserializing the
 * list.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Configurator
{
    [DataContract]
    [KnownType(typeof(FileInformation))]
    public class ChooseBackupResult: ResultEntity
    {
        [DataMember]
        public ObservableList<FileInformation> BackupFiles { get; set; }
    }
}
