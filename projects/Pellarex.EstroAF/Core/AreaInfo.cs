/*
 * Holds one area row as a plain data object: each property reads and writes its own private field
 * with no checks or notifications. ColumnAttribute ties six properties to named columns, and
 * DataMember exposes all eight to data-contract serialization. State comes from IUpdatableEntity
 * and is kept by hand, because no setter changes it. Code that edits an entity must set State
 * itself. AreaInfoCustom derives from AreaInfo and adds nothing.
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
    public class AreaInfo : IUpdatableEntity
    {
        private EntityState mRowState;
        private string mFolderName;
        private string mDescription;
        private bool mEnabled;
        private short mSortIndex;
        private string mArea;
        private bool mVisible;
        private bool mIsFromCatalog;

        [DataMember]
        public EntityState State
        {
            get { return mRowState; }
            set { mRowState = value; }
        }

        /// <summary>
        /// The property is Name but its column is Item, so mapping code and queries must use Item.
        /// </summary>
        [ColumnAttribute(Name = "Item")]
        [DataMember]
        public string Name
        {
            get { return mFolderName; }
            set { mFolderName = value; }
        }
        [ColumnAttribute(Name = "Description")]
        [DataMember]
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
        [ColumnAttribute(Name = "Enabled")]
        [DataMember]
        public bool Enabled
        {
            get { return mEnabled; }
            set { mEnabled = value; }
        }
        [ColumnAttribute(Name = "SortIndex")]
        [DataMember]
        public short SortIndex
        {
            get { return mSortIndex; }
            set { mSortIndex = value; }
        }

        /// <summary>
        /// Area maps to the CodArea column, not to a column named Area.
        /// </summary>
        [ColumnAttribute(Name = "CodArea")]
        [DataMember]
        public string Area
        {
            get { return mArea; }
            set { mArea = value; }
        }
        [ColumnAttribute(Name = "Visible")]
        [DataMember]
        public bool Visible
        {
            get { return mVisible; }
            set { mVisible = value; }
        }

        /// <summary>
        /// Only this member and State have no ColumnAttribute, so they are serialized but not tied
        /// to a column.
        /// </summary>
        [DataMember]
        public bool IsFromCatalog
        {
            get { return mIsFromCatalog; }
            set { mIsFromCatalog = value; }
        }
    }

    /// <summary>
    /// Adds no members and, unlike its base, carries no DataContract attribute. It inherits every
    /// property and column mapping unchanged.
    /// </summary>
    [SerializableAttribute]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public class AreaInfoCustom : AreaInfo
    {

    }
}
