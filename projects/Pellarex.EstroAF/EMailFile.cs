/*
 * Represents an e-mail attachment whose bytes are held in memory, filled by download, passed in
 * directly, taken from a binary result, or left empty for a named template. The key setters raise
 * change notifications; Size is derived from the bytes and is not serialized.
 */
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Runtime.Serialization;

using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class EMailFile : AbstractUpdatableEntity, IEMailFile
    {
        private string mEMailKey;
        private string mAttachmentKey;

        /// <summary>
        /// The content is fetched whole through WebClient.DownloadData before the object exists, so
        /// a failed download throws from the constructor; OriginalFolder comes from
        /// Path.GetDirectoryName of the same path.
        /// </summary>
        public EMailFile(string name, string path)
        {
            WebClient aClient = new WebClient();

            this.FileContent = aClient.DownloadData(path);

            this.Name = name;
            this.OriginalFolder = Path.GetDirectoryName(path);
            this.OriginalPath = path;
        }

        /// <summary>
        /// With template true, a name of Invoice becomes Template_Invoice; either way there is no
        /// content, so Size is 0 and both original path fields are empty strings.
        /// </summary>
        public EMailFile(string name, bool template)
        {
            if (template)
            {
                Name = string.Format("Template_{0}", name);
            }
            else
            {
                Name = name;
            }

            this.OriginalFolder = string.Empty;
            this.OriginalPath = string.Empty;
            this.FileContent = null;
        }

        /// <summary>
        /// The array reference is stored as passed; OriginalFolder and OriginalPath stay null here,
        /// unlike in the template constructor.
        /// </summary>
        public EMailFile(string name, byte[] fileContent)
        {
            this.Name = name;
            this.FileContent = fileContent;
        }

        public EMailFile(string name, BinaryResultEntity binaryResult)
        {
            this.Name = name;
            this.FileContent = binaryResult.Bytes;
        }

        public EMailFile()
        {
        }

        [DataMember]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int DMSIDDoc { get; set; }

        [DataMember, Column(Name = "EMailKey")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string EMailKey
        {
            get { return mEMailKey; }
            set
            {
                if (mEMailKey != value)
                {
                    RaiseNotifyPropertyChanging("EMailKey");
                    mEMailKey = value;
                    RaiseNotifyPropertyChanged("EMailKey");
                }
            }
        }

        [DataMember, Column(Name = "AttachmentKey")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public string AttachmentKey
        {
            get { return mAttachmentKey; }
            set
            {
                if (mAttachmentKey != value)
                {
                    RaiseNotifyPropertyChanging("AttachmentKey");
                    mAttachmentKey = value;
                    RaiseNotifyPropertyChanged("AttachmentKey");
                }
            }
        }

        [DataMember]
        public string FilePath { get; set; }

        [DataMember, Column(Name = "Name")]
        public string Name { get; set; }

        /// <summary>
        /// Only code inside this class can assign these two after construction.
        /// </summary>
        [DataMember]
        public string OriginalFolder { get; private set; }

        [DataMember]
        public string OriginalPath { get; private set; }

        [DataMember, Column(Name = "FileContent")]
        public byte[] FileContent { get; set; }

        /// <summary>
        /// Computed from FileContent on each read: null content gives 0, and a 2048-byte array
        /// gives 2048.
        /// </summary>
        [IgnoreDataMember]
        public decimal Size
        {
            get
            {
                return this.FileContent?.Length ?? 0;
            }
        }

        public void SetFileContent(byte[] content)
        {
            FileContent = content;
        }
    }
}
