/*
 * Pairs a menu item name with its command timeout, mapped from the Item and CommandTimeout
 * columns.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class MenuItemTimeout
    {
        [DataMember]
        [Column(Name="Item") ]
        public string Item { get; set; }
        [DataMember]
        [Column(Name="CommandTimeout") ]
        public int CommandTimeout { get; set; }
    }
}
