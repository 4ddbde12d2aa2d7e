/*
 * Serializable result for a document list: the entries to show, four permission flags and whether
 * the document store is enabled, so a single object carries both the data and the actions allowed
 * on it.
 */
using System;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DMSDocListEntity : AbstractUpdatableEntity
    {
        // lista documenti da visualizzare a video
        [DataMember]
        public ObservableList<DMSDocInfo> DocInfoList { get; set; }

        // permission

        [DataMember]
        public Boolean CanInsert { get; set; }

        [DataMember]
        public Boolean CanModify { get; set; }

        [DataMember]
        public Boolean CanOpen { get; set; }

        [DataMember]
        public Boolean CanDelete { get; set; } 

        [DataMember]
        public Boolean DMSEnabled { get; set; }
    }
}
