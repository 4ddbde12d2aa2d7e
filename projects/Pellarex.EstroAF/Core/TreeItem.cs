/*
 * Tree node for display that raises PropertyChanged when its text, key, selection, check state,
 * item type or description changes. Children live in a list created once in the constructor, and
 * SubNodes lazily flattens all descendants in pre-order and caches the result. The IEnumItem
 * members expose a few properties by string name for generic callers. Create builds a node and
 * picks its image from the first icon type whose Value matches the item type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Pellarex.EstroAF.Builder;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// 表示一個樹狀結構節點。具備image的顯示
    /// </summary>
    public class TreeItem : IEnumItem, INotifyPropertyChanged
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        private string mText;
        /// <summary>
        /// 索引鍵，可放PK
        /// </summary>
        private string mKey;
        /// <summary>
        /// 是否選取
        /// </summary>
        private bool mIsSelected;
        /// <summary>
        /// 是否勾選
        /// </summary>
        private bool mIsChecked;
        /// <summary>
        /// 此樹狀項目類型
        /// </summary>
        private int mItemType;
        /// <summary>
        /// 低下層的節點
        /// </summary>
        private IList<TreeItem> mChilds;
        /// <summary>
        /// 攤平後的所有子節點
        /// </summary>
        private IList<TreeItem> mSubNodes;
        private string mDescription;

        internal TreeItem()
        {
            // Childs has no setter, so this list is the only one the node ever has and is never
            // null.
            mChilds = new List<TreeItem>();
        }

        /// <summary>
        /// 顯示名稱
        /// </summary>
        public string Text
        {
            get { return mText; }
            // Only code in the same assembly, such as Create, can change Text and Key.
            internal set
            {
                if (mText != value)
                {
                    mText = value;
                    this.RaiseNotifyPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// 索引鍵
        /// </summary>
        public string Key
        {
            get { return mKey; }
            internal set
            {
                if (mKey != value)
                {
                    mKey = value;
                    RaiseNotifyPropertyChanged("Key");
                }
            }
        }

        /// <summary>
        /// 是否選取
        /// </summary>
        public bool IsSelected
        {
            get { return mIsSelected; }
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;
                    RaiseNotifyPropertyChanged("IsSelected");
                }
            }
        }

        /// <summary>
        /// 是否勾選
        /// </summary>
        public bool IsChecked
        {
            get { return mIsChecked; }
            set
            {
                if (mIsChecked != value)
                {
                    mIsChecked = value;
                    this.RaiseNotifyPropertyChanged("IsChecked");
                }
            }
        }

        /// <summary>
        /// task type 有任務圖示
        /// </summary>
        public int ItemType
        {
            get { return mItemType; }
            set
            {
                if (mItemType != value)
                {
                    mItemType = value;
                    this.RaiseNotifyPropertyChanged("ItemType");
                }
            }
        }

        /// <summary>
        /// 目標組件為如果為 .NET assembly，需要定義名稱。如果被 ScriptCatalog 定義，則該值由 ScriptCatalog 自動帶出（不論使用者定義為何），若為其他，值會是 null。
        /// </summary>
        public string ImageAssemblyFile
        {
            get;
            set;
        }

        /// <summary>
        /// 如果從 ScriptCatalog 帶出，則該值即為腳本唯一儲存 key，如果不是，則是圖片存在 ImageAssemblyFile 裡的 embedded resource 名稱
        /// </summary>
        public string Image
        {
            get;
            set;
        }

        /// <summary>
        /// 低一層的節點
        /// </summary>
        public IList<TreeItem> Childs
        {
            get { return mChilds; }
        }

        /// <summary>
        /// 攤平後的所有子節點
        /// </summary>
        public IList<TreeItem> SubNodes
        {
            get
            {
                // The list is built on the first read and kept, so children added or removed later
                // are not reflected unless the cache is replaced through IEnumItem.Set with
                // "SubNodes".
                if (mSubNodes == null)
                {
                    mSubNodes = BuildSubNodeList(null);
                }
                return mSubNodes;
            }
        }

        /// <summary>
        /// The list holds descendants only and never this node itself; a null predicate keeps every
        /// descendant.
        /// </summary>
        private IList<TreeItem> BuildSubNodeList(Predicate<TreeItem> predicate)
        {
            List<TreeItem> list = new List<TreeItem>();
            if (this.Childs.Count > 0)
            {
                this.Childs.ToList().ForEach(a => a.AddNodeToList(list, predicate));
            }
            return list;
        }

        /// <summary>
        /// Adds this node, then walks each child and deeper levels in pre-order. Example: child A
        /// with child B, which has child C, yields A, B, C. The predicate decides only whether a
        /// node is added, so the descendants of a rejected node are still visited.
        /// </summary>
        private List<TreeItem> AddNodeToList(List<TreeItem> list, Predicate<TreeItem> predicate)
        {
            bool should = true;
            if (predicate != null)
            {
                should = predicate(this);
            }
            if (should)
            {
                list.Add(this);
            }
            // Handles one child level: the child is added here and its own children go back to
            // AddNodeToList, so every descendant is added exactly once.
            Action<TreeItem, Predicate<TreeItem>> innerBuildSubNodeList = (item, verify) =>
            {
                bool checkable = true;
                if (verify != null)
                {
                    checkable = verify(item);
                }
                if (checkable)
                {
                    list.Add(item);
                }
                if (item.Childs.Count > 0)
                {
                    item.Childs.ToList().ForEach(a => a.AddNodeToList(list, predicate));
                }
            };
            if (Childs.Count > 0)
            {
                Childs.ToList().ForEach(a => innerBuildSubNodeList(a, predicate));
            }
            return list;
        }

        /// <summary>
        /// 取得這個節點的parent
        /// </summary>
        public TreeItem Parent { get; internal set; }

        /// <summary>
        /// 判斷這個節點是否是葉節點，也就是沒有子節點的節點為葉節點
        /// </summary>
        public bool IsLeaf
        {
            get
            {
                return Childs != null && Childs.Count == 0;
            }
        }

        /// <summary>
        /// 使用者可自己放置適合的內容以資根用
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object Context { get; set; }

        public int Level
        {
            get;
            set;
        }

        object IEnumItem.Get(string propertyName)
        {
            switch (propertyName)
            {
                // Through this interface IsSelected always reads as false, and Set ignores it,
                // whatever the property holds.
                case "IsSelected": return false;
                case "IsChecked": return this.IsChecked;
                case "Text": return this.Text;
                case "Key":
                // "Key" and "Id" return the same value.
                case "Id": return this.mKey;
                // Reading SubNodes here builds the cached list if it does not exist yet.
                case "SubNodes": return SubNodes;
                case "ItemType": return this.ItemType;
                // Any other name, including Description, Image or Level, returns null.
                default: return null;
            }
        }

        void IEnumItem.Set(string propertyName, object value)
        {
            switch (propertyName)
            {
                case "IsSelected": break;
                case "IsChecked":
                    // The casts here and for ItemType throw when the value is null or of another
                    // type.
                    this.IsChecked = (bool)value;
                    break;
                case "Text":
                    this.Text = (string)value;
                    break;
                case "Key":
                    this.Key = (string)value;
                    break;
                case "ItemType":
                    this.ItemType = (int)value;
                    break;
                case "SubNodes":
                    // When the cache has not been built, the value is ignored and the next read
                    // builds the list from Childs. Otherwise the old list is emptied first, so
                    // holders of it see it cleared, and a value that is not an IList of TreeItem
                    // leaves the cache null so it is rebuilt later.
                    if (mSubNodes != null)
                    {
                        mSubNodes.Clear();
                        mSubNodes = value as IList<TreeItem>;
                    }
                    break;
            }
        }

        int IEnumItem.SearchValue
        {
            // Always 0; searches through this interface rely on SearchName, which is the Key.
            get { return 0; }
        }

        string IEnumItem.SearchName
        {
            get { return this.Key; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public static TreeItem Create(string key, string text, TreeItem parent,
            object context, int itemType, bool isChecked, List<TreeItemType> icons)
        {
            string imageAssemblyFile = null;
            string image = null;
            TreeItemType treeItemType = null;
            // Item types below -1 skip the icon lookup. Example: with itemType 3, the first
            // TreeItemType whose Value is 3 supplies both image fields; with no match, both stay
            // null.
            if (itemType >= -1 && icons != null)
            {
                treeItemType = icons.FirstOrDefault(a => a.Value == itemType);
                if (treeItemType != null)
                {
                    imageAssemblyFile = treeItemType.ImageAssemblyFile;
                    image = treeItemType.Image;
                }
            }
            // The new node records its parent but is not added to parent.Childs, and Level stays
            // 0, so the caller has to link it in. The setters raise PropertyChanged here, but
            // nothing is subscribed yet.
            return new TreeItem()
            {
                Key = key,
                Text = text,
                Parent = parent,
                Context = context,
                ItemType = itemType,
                IsChecked = isChecked,
                ImageAssemblyFile = imageAssemblyFile,
                Image = image
            };
        }

        public string Description
        {
            get { return mDescription; }
            set
            {
                if (mDescription != value)
                {
                    mDescription = value;
                    this.RaiseNotifyPropertyChanged(nameof(Description));
                }
            }
        }
    }
}
