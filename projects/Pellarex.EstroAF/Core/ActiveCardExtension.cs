/*
 * Holds the UI customizations for a card: serializable lists of containers, XAML-defined
 * containers, grid overrides and ribbon commands, plus a list of field definitions that is not
 * serialized.
 */
using System.Collections.Generic;
using Pellarex.EstroAF.Core;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class ActiveCardExtension
    {
        public ActiveCardExtension()
        {
            // The four serialized lists start empty, so callers can add to them without a null
            // check; Definitions is not set here and stays null until it is assigned.
            UIContainers = new List<UIContainer>();
            UICommands = new List<UIRibbon>();
            UIXAMLContainers = new List<UIExtensionDynamicContainer>();
            UIOverrideGridContainers = new List<UIGridContainer>();
        }

        [DataMember]
        public List<UIContainer> UIContainers { get; set; }

        [DataMember]
        public List<UIExtensionDynamicContainer> UIXAMLContainers { get; set; }

        [DataMember]
        public List<UIGridContainer> UIOverrideGridContainers { get; set; }

        [DataMember]
        public List<UIRibbon> UICommands { get; set; }


        public List<FieldColumnInfo> Definitions { get; set; }
    }
}
