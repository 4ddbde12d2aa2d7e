/*
 * Holds one row that pairs an item with a linked item, together with a description, a numeric type
 * and a UI qualified name. It is a plain data object: every setter stores straight into its
 * private field, with no checks. Five properties are tied to columns by ColumnAttribute, and all
 * six are DataMember for data-contract serialization. State is set by callers through
 * IUpdatableEntity, never by the setters.
 */
using System;
using System.Data;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    [SerializableAttribute]
    [DataContract]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public class MenuLinkedItemInfo : IUpdatableEntity
    {
        private EntityState mRowState;
        private string mItemName;
        private string mLinkedItem;
        private string mDescription;
        private short mItemType;
        private string mUIQualifiedName;

        [DataMember]
        public EntityState State
        {
            get { return mRowState; }
            set { mRowState = value; }
        }

        /// <summary>
        /// ItemName maps to the Item column, the same column name that AreaInfo uses for its Name.
        /// </summary>
        [ColumnAttribute(Name = "Item")]
        [DataMember]
        public string ItemName
        {
            get { return mItemName; }
            set { mItemName = value; }
        }

        [ColumnAttribute(Name = "LinkedItem")]
        [DataMember]
        public string LinkedItem
        {
            get { return mLinkedItem; }
            set { mLinkedItem = value; }
        }
        [ColumnAttribute(Name = "Description")]
        [DataMember]
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        /// <summary>
        /// The type is stored as a short, and nothing here checks its value.
        /// </summary>
        [ColumnAttribute(Name = "ItemType")]
        [DataMember]
        public short ItemType
        {
            get { return mItemType; }
            set { mItemType = value; }
        }

        [ColumnAttribute(Name = "UIQualifiedName")]
        [DataMember]
        public string UIQualifiedName
        {
            get { return mUIQualifiedName; }
            set { mUIQualifiedName = value; }
        }
    }

}
