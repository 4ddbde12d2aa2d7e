/*
 * Holds a menu item name and its display text for a shortcut entry. The State-related members come
 * from AbstractUpdatableEntity rather than being declared here as in the other entities.
 */
using System;
using System.Xml.Serialization;
using System.Runtime.Serialization;

using Pellarex.EstroAF;

namespace Pellarex.EstroAF.Core
{
    [SerializableAttribute]
    [DataContract]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    public class NavigatorNewItemShortcut : AbstractUpdatableEntity
    {
        private string mMenuItem;
        private string mDescription;

        /// <summary>
        /// MenuItem maps to the Name column and Description maps to the Text column, not to columns
        /// named after the properties.
        /// </summary>
        [ColumnAttribute(Name = "Name")]
        [DataMember]
        public string MenuItem
        {
            get { return mMenuItem; }
            set { mMenuItem = value; }
        }

        [ColumnAttribute(Name = "Text")]
        [DataMember]
        public string Description
        {
            get { return mDescription; }
            set { mDescription = value; }
        }
    }

}
