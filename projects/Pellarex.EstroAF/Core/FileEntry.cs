/*
 * Describes one repository file for transfer: name, path relative to the repository root, last
 * write time, part count and state. The path constructor reads the file's details from disk, takes
 * the part count from BinaryFileEntity's 1 MiB split and cuts the repository prefix off the full
 * path.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class FileEntry
    {
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Serialized under the name FullName in both JSON and data contracts, even though it holds
        /// the relative path.
        /// </summary>
        [JsonProperty(PropertyName = "FullName")]
        [DataMember(Name = "FullName")]
        public string RelativeFileName { get; set; }

        [DataMember]
        public DateTime LastWriteTimeUtc { get; set; }

        [DataMember]
        public FileEntryState State { get; set; }

        [DataMember]
        public int Parts { get; set; }

        public FileEntry()
        {

        }

        public FileEntry(string filePath, string repository)
        {
            if (repository.EndsWith(Path.DirectorySeparatorChar.ToString())) repository = repository.TrimEnd(Path.DirectorySeparatorChar);
            State = FileEntryState.Unchanged;

            var fileInfo = new FileInfo(filePath);
            Parts = BinaryFileEntity.GetTotalParts(fileInfo.Length);
            LastWriteTimeUtc = fileInfo.LastWriteTimeUtc;
            Name = fileInfo.Name;
            RelativeFileName = fileInfo.FullName;
            // Example: repository C:\Repo\ is trimmed to C:\Repo, and C:\Repo\sub\a.txt loses its
            // first 7 characters to give \sub\a.txt, then sub\a.txt. The file path is expected to
            // start with the repository path.
            RelativeFileName = RelativeFileName.Substring(repository.Length).TrimStart('\\');
        }
    }
}
