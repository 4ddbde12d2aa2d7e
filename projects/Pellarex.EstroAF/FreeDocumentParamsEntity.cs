/*
 * Serializable parent and filter strings, both starting empty rather than null.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF;

[DataContract]
public class FreeDocumentParamsEntity
{
    [DataMember]
    public string parent { get; set; } = string.Empty;

    [DataMember]
    public string Filter { get; set; } = string.Empty;
}
