/*
 * Serializable request for one address-book page: record kind, page number and an optional filter.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF;

[DataContract]
public class AddressBookGetPageParams
{
    [DataMember]
    public string TipoAnagrafica { get; set; }

    [DataMember]
    public int PageNumber { get; set; }

    [DataMember]
    public string? Filter { get; set; }
}
