/*
 * Names one top-level group in a package tree, with the element name that its items' Root string
 * matches and its item kind.
 */
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract]
    public class SDKRootEntity : AbstractBindableEntity
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string ElementName { get; set; }

        [DataMember]
        public SDKItemType ItemType { get; set; }
    }
}
