/*
 * Serializable holder for one maximum file size value; no unit or range is enforced here.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF;

[DataContract]
public class FreeDocumentConfigEntity
{
    [DataMember]
    public int MaxFileSize { get; set; }
}
