/*
 * Holds one menu option row, made of a numeric type and its description, plus a State that callers
 * set through IUpdatableEntity. Setters store values directly, with no checks or notifications.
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
    public class MenuOptionInfo : IUpdatableEntity
    {
        private EntityState mRowState;
        private short mItemType;
        private string mDescription;

        [DataMember]
        public EntityState State
        {
            get { return mRowState; }
            set { mRowState = value; }
        }

        /// <summary>
        /// The property is named Type but maps to the ItemType column, which lines it up with
        /// MenuLinkedItemInfo.ItemType.
        /// </summary>
        [ColumnAttribute(Name = "ItemType")]
        [DataMember]
        public short Type
        {
            get { return mItemType; }
            set { mItemType = value; }
        }
       
        [ColumnAttribute(Name = "Description")]
        [DataMember]
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
    }
}
