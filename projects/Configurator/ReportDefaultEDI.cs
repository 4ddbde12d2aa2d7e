/*
 * Pairs a report item with its default viewer type. Both are auto-properties mapped to the Item
 * and ViewerType columns, with no change notifications.
 */
using System.Runtime.Serialization;

namespace Configurator
{
    [DataContract()]
    public class ReportDefaultEDI : Pellarex.EstroAF.EntityDataInfoBase
    {
        [DataMember()]
        [Pellarex.EstroAF.Column("Item")]
        public string Item
        { get; set; }

        [DataMember()]
        [Pellarex.EstroAF.Column("ViewerType")]
        public Pellarex.EstroAF.Core.ReportViewerType ViewerType
        { get; set; }
    } // Class ReportDefaultEDI

} // Namespace Configurator
