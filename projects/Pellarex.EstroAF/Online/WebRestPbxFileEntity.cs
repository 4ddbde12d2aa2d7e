/*
 * Stores one report file attached to an online configuration: its file name, raw content,
 * position, local and remote database sources, and the report and workspace identifiers it belongs
 * to. Only FileName and Position raise changing and changed notifications, and only when the value
 * differs. The other values are plain auto-properties. Clone produces a detached copy, including
 * its own copy of the content bytes.
 */
using System;

namespace Pellarex.EstroAF.Online
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class WebRestPbxFileEntity : AbstractUpdatableEntity, ICloneable
    {
        private string mFileName;
        private int mPosition;
        /// <summary>
        /// Identifier and source fields are auto-properties: they have column names and serialize,
        /// but raise no notification when set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "IDOnline")]
        public int IDOnline { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "DBSource")]
        public string DBSource { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "LocalDBSource")]
        public string LocalDBSource { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "ReportId")]
        public string ReportId { get; set; }
        /// <summary>
        /// Property and column names differ: WorkspaceId reads and writes the column
        /// PbiWorkspaceId.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "PbiWorkspaceId")]
        public string WorkspaceId { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "FileName")]
        public string FileName
        {
            get
            {
                return this.mFileName;
            }
            set
            {
                if ((this.mFileName != value))
                {
                    this.RaiseNotifyPropertyChanging("FileName");
                    this.mFileName = value;
                    this.RaiseNotifyPropertyChanged("FileName");
                }
            }
        }
        /// <summary>
        /// Raw file bytes in a plain auto-property; replacing the array raises no notification, and
        /// a caller holding the array shares it with this entity.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "FileContent")]
        public byte[] FileContent { get; set; }
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Position")]
        public int Position
        {
            get
            {
                return this.mPosition;
            }
            set
            {
                // An int comparison, so for example moving from position 2 to 3 notifies, while
                // setting 3 again does nothing.
                if ((this.mPosition != value))
                {
                    this.RaiseNotifyPropertyChanging("Position");
                    this.mPosition = value;
                    this.RaiseNotifyPropertyChanged("Position");
                }
            }
        }

        /// <summary>
        /// The copied values are strings, ints and a copy of the byte array, so the copy shares
        /// nothing mutable with this entity.
        /// </summary>
        public override object Clone()
        {
            // A null FileContent stays null in the copy instead of being cloned.
            return new WebRestPbxFileEntity
            {
                IDOnline = this.IDOnline,
                DBSource = this.DBSource,
                FileName = this.FileName,
                LocalDBSource = this.LocalDBSource,
                WorkspaceId = this.WorkspaceId,
                ReportId = this.ReportId,
                Position = this.Position,
                FileContent = this.FileContent == null ? null : (byte[])this.FileContent.Clone()
            };

        }
    }
}
