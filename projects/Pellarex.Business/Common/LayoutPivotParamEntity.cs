/*
 * Parameters that pair an item name with a named layout, whose content travels as an XML string
 * next to the inherited GenericParamEntity members.
 */
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class LayoutPivotParamEntity : GenericParamEntity
    {
        [DataMember]
        public string ItemName { get; set; }
        [DataMember]
        public string LayoutXML { get; set; }
        [DataMember]
        public string LayoutName { get; set; }
    }
}
