/*
 * Wraps a single CodiciVariantiArticolo value in a data-contract entity with no column mapping of
 * its own.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class CodiceCategorieVarianti : EntityDataInfoBase
    {
        [DataMember]
        public CodiciVariantiArticolo CodiciCategorieVarianti { get; set; }
    }
}
