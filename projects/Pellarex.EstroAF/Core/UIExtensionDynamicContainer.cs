/*
 * Extends UIContainer with an assembly-qualified type name, a Substitute value, a placement and a
 * Hide flag; IsXaml is forced to true whatever Xaml holds.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class UIExtensionDynamicContainer : UIContainer
    {
        [DataMember]
        public string AssemblyQualifiedName { get; set; }
        [DataMember]
        public string Substitute { get; set; }

        [DataMember]
        public PanelPlacementType Placement { get; set; }

        public override bool IsXaml
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// True only when Substitute has visible text; null, empty or spaces-only give false.
        /// </summary>
        public bool IsSubstitute
        {
            get
            {
                return !string.IsNullOrWhiteSpace(Substitute);
            }
        }

        [DataMember]
        public bool Hide { get; set; }
    }
}
