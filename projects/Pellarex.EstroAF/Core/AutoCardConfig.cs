/*
 * Extends the base card configuration with a width, a height, a root UI container and a flag
 * marking the card as automatic, and serializes all four.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract(Namespace="http://www.pellarex.it/entity")]
    public class AutoCardConfig : CardConfig
    {
        [DataMember]
        public double Width { get; set; }

        [DataMember]
        public double Height { get; set; }

        [DataMember]
        public UIContainer UIMainContainer { get; set; }

        [DataMember]
        public bool IsAuto { get; set; }
    }
}
