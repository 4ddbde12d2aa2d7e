/*
 * Adds a width, a height and a root UI container to the base report configuration and serializes
 * each. The explicit constructor sets nothing, so UIMainContainer is null and both sizes are 0
 * until they are assigned.
 */
using System.Windows;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class AutoReportConfig : ReportConfig
    {
        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }        
        
        [DataMember]
        public UIContainer UIMainContainer { get; set; }

        public AutoReportConfig()
        {
        }
    }
}
