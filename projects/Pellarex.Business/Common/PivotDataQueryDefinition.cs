/*
 * Holds a saved pivot layout: its name, its settings as a string read from column PivotSettings,
 * the last-modified time and a default flag.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class PivotDataQueryDefinition : EntityDataInfoBase
    {
        /// <summary>
        /// Marks each new instance valid without any check. Data contract deserialization does not
        /// run this constructor.
        /// </summary>
        public PivotDataQueryDefinition()
        {
            IsValid = true;
        }

        [DataMember]
        [Column(Name = "LayoutName")]
        public String LayoutName { get; set; }

        [DataMember]
        [Column(Name = "PivotSettings")]
        public String LayoutXML { get; set; }

        [DataMember]
        [Column(Name = "DateModified")]
        public DateTime UltimaModifica { get; set; }

        [DataMember]
        [Column(Name = "IsDefault")]
        public bool Default { get; set; }
    }
}
