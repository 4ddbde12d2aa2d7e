/*
 * Updatable row with three integer keys, its own ID plus the IDs of a document and a file, each
 * tagged with a column of the same name.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DMSDocInfoFileContent : AbstractUpdatableEntity
    {
        [Column(Name="ID")]
        [DataMember]
        public int ID { get; set; }

        [Column(Name="IDDoc")]
        [DataMember]
        public int IDDoc { get; set; }

        [Column(Name="IDFile")]
        [DataMember]
        public int IDFile { get; set; }
    }
}
