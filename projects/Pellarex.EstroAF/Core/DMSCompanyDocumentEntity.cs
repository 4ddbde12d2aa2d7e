/*
 * Extends DMSDocInfo with the document's metadata entries, its classes, four permission flags and
 * a maximum file size, all serialized.
 */
using System.Collections.Generic;

using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DMSCompanyDocumentEntity : DMSDocInfo
    {
        
        /// <summary>
        /// Neither list is created here, so both stay null until a caller or deserialization
        /// assigns them.
        /// </summary>
        [DataMember]
        public List<DMSCompanyDocumentMetadata> MetadataList { get; set; }

        [DataMember]
        public List<DMSClass> ClassList { get; set; }


        // permission



        [DataMember]
        public bool CanInsert { get; set; }

        [DataMember]
        public bool CanModify { get; set; }

        [DataMember]
        public bool CanOpen { get; set; }

        [DataMember]
        public bool CanDelete { get; set; }

        [DataMember]
        public int MaxFileSize { get; set; }

    }
}
