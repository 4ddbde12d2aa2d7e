/*
 * Represents one site map node: its name, page key and a list of per-user security entries, with
 * change notification on each setter. The container flag follows the inherited ItemType. Clone
 * gives the copy its own security list filled with clones of the source entries.
 */
using System;
using System.Linq;

namespace Pellarex.EstroAF.Online
{
    [System.Runtime.Serialization.DataContractAttribute()]
    public class WebSiteMapItemEntity : WebViewEntity, ICloneable
    {
        private bool mIsContainer = false;        
        private ObservableList<WebUserSecurityEntry> mUserSecurityList;
        private string mPrimaryKey;
        private string mName;


        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool IsContainer
        {
            get
            {
                // True only when ItemType is OnlineItemType.Area; any other item type yields
                // false.
                return (this.ItemType == OnlineItemType.Area) ? true : false;
            }
            set { this.mIsContainer = value; }
        }
        [System.Runtime.Serialization.DataMemberAttribute()]
        public ObservableList<WebUserSecurityEntry> UserSecurityList
        {
            get
            {
                return this.mUserSecurityList;
            }
            set
            {
                if ((this.mUserSecurityList != value))
                {
                    this.RaiseNotifyPropertyChanging("UserSecurityList");
                    this.mUserSecurityList = value;
                    this.RaiseNotifyPropertyChanged("UserSecurityList");
                }
            }
        }

        /// <summary>
        /// The page key is stored under the column PagePk.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "PagePk")]
        public string PrimaryKey
        {
            get
            {
                return this.mPrimaryKey;
            }
            set
            {
                if ((this.mPrimaryKey != value))
                {
                    this.RaiseNotifyPropertyChanging("PrimaryKey");
                    this.mPrimaryKey = value;
                    this.RaiseNotifyPropertyChanged("PrimaryKey");
                }
            }
        }
        /// <summary>
        /// The node name is stored under the column Item.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        [Column(Name = "Item")]
        public string Name
        {
            get
            {
                return this.mName;
            }
            set
            {
                if ((this.mName != value))
                {
                    this.RaiseNotifyPropertyChanging("Name");
                    this.mName = value;
                    this.RaiseNotifyPropertyChanged("Name");
                }
            }
        }

        public override object Clone()
        {
            WebSiteMapItemEntity entity = new WebSiteMapItemEntity()
            {
                ItemType = this.ItemType,
                Level = this.Level,
                Name = this.Name,
                State = this.State,
                Title = this.Title,
                UserSecurityList = new ObservableList<WebUserSecurityEntry>(),
                ParentName = this.ParentName,
                ParentContainer = this.ParentContainer,
                PrimaryKey = this.PrimaryKey
            };
            // Requires a non-null UserSecurityList; each entry is copied through its own Clone, so
            // changes to a copied entry do not reach the source node.
            this.UserSecurityList.ToList().ForEach(a => entity.UserSecurityList.Add(a.Clone() as WebUserSecurityEntry));
            return entity;
        }
    }
}
