/*
 * Data carriers for a parent-child hierarchy: HierarchyEntity holds the list of links plus a flag
 * saying whether leaves may be loaded, and each HierarchyItem names a parent and a child with
 * their key names, key values and depth level.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    public class HierarchyEntity
    {
        [DataMember]
        public List<HierarchyItem> Hierarchy { get;set;}
        [DataMember]
        public bool CanLoadLeaf { get; set; }

    }
    [DataContract]
    public class HierarchyItem
    {
        [DataMember]
        public string Parent { get; set; }
        [DataMember]
        public string ParentKey { get; set; }
        /// <summary>
        /// Typed as object so key values of any type can be carried.
        /// </summary>
        [DataMember]
        public object ParentValue { get; set; }
        [DataMember]
        public string Child { get; set; }
        [DataMember]
        public string ChildKey { get; set; }
        [DataMember]
        public object ChildValue { get; set; }
        [DataMember]
        public int Level { get; set; }
        [DataMember]
        public string ChildDescription { get; set; } = string.Empty;
    }
}
