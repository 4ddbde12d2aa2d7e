/*
 * Serializable dashboard definition with an ID, description, area code, layout, owning user name,
 * the list of parts and a flag for custom dashboards. Every member except Parts and IsCustom has a
 * column attribute.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class DashboardConfig
    {
        [DataMember]
        [Column(Name = "IDDashboard")]
        public int IDDashboard { get; set; }

        [DataMember]
        [Column(Name = "Description")]
        public string Description { get; set; }

        [DataMember]
        [Column(Name = "CodArea")]
        public string CodArea { get; set; }

        [DataMember]
        [Column(Name = "Layout")]
        public DashboardLayout Layout { get; set; }
        
        [DataMember]
        [Column(Name = "UserName")]
        public string UserName { get; set; }

        /// <summary>
        /// Parts starts as an empty list, so callers can add parts directly.
        /// </summary>
        [DataMember]
        public List<DashboardPartConfig> Parts { get; set; } = new List<DashboardPartConfig>();

        [DataMember]
        public bool IsCustom { get; set; }
    }
}
