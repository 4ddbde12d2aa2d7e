/*
 * Serializable record that ties an item name to two lists: card list entries and linked item
 * entries. Neither list is created here, so both stay null until they are assigned or filled by
 * deserialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    [DataContract()]
    public class MenuContextMenuInfo
    {
        private String mItemName;

        [DataMember()]
        public String ItemName
        {
            get { return this.mItemName; }
            set { this.mItemName = value; }
        }

        private List<MenuCardListItemInfo> mMenuCardListItemInfos;

        [DataMember()]
        public List<MenuCardListItemInfo> MenuCardListItemInfos
        {
            
            // The getter returns the stored list itself, so items a caller adds or removes change
            // this object too.
            get { return this.mMenuCardListItemInfos; }
            set { this.mMenuCardListItemInfos = value; }
        }

        private List<MenuLinkedItemInfo> mMenuLinkedItemInfos;

        [DataMember()]
        public List<MenuLinkedItemInfo> MenuLinkedItemInfos
        {

            
            get { return this.mMenuLinkedItemInfos; }
            set { this.mMenuLinkedItemInfos = value; }
        }
    }
}
