/*
 * Ordered, editable list of AbstractDefinition objects with extra lookups by binding name,
 * compared case-insensitively. It exposes both the generic and non-generic list interfaces, and
 * most adds, inserts, removals, clears and copies funnel through protected virtual *Core methods
 * that subclasses can override. The two indexer setters, Contains and the array constructor write
 * or read mList directly instead. SetFirstColumn and OrderByIndex reorder by replacing mList with
 * a newly built list, and Clone deep-copies by cloning each definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// 為一序列所有的AbstractDefinition的集合(實體資訊)
    /// </summary>
    public class ColumnDefinitions : IList<AbstractDefinition>, IList, ICloneable
    {
        /// <summary>
        /// Reordering methods assign a new list here, so any reference to the old list taken
        /// earlier, such as SyncRoot, no longer reflects later changes.
        /// </summary>
        protected List<AbstractDefinition> mList = new List<AbstractDefinition>();
        /// <summary>
        /// 空集合
        /// </summary>
        public ColumnDefinitions() { }

        /// <summary>
        /// 一般集合，可用在C( new ColumnDefinitions(new NoTagDefinition[] {...}) ) 方式在configtool.xml描述datalist的定義
        /// </summary>
        /// <param name="array"></param>
        public ColumnDefinitions(AbstractDefinition[] array)
        {
            // Goes straight to the list, so overrides of AddCore do not see these items; a null
            // array throws ArgumentNullException.
            mList.AddRange(array);
        }

        /// <summary>
        /// 首先focus需要輸入的欄位，設為null後表示找第一個column
        /// </summary>
        public string FirstFocusableProperty { get; set; }

        /// <summary>
        /// 看看這此欄位是否有定義
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool ContainsKey(string key)
        {
            return GetFirstByName(key) != null;
        }

        /// <summary>
        /// 移除某個欄位，由key決定是由PropertyName查詢
        /// </summary>
        /// <param name="key"></param>
        /// <returns>若找到則移除，反之，找不到則不移除</returns>
        public bool Remove(string key)
        {
            // Only the first definition whose name matches is removed; any duplicates with the
            // same name stay.
            var definition = GetFirstByName(key);
            if (definition != null)
            {
                this.Remove((object)definition);
                return true;
            }
            return false;
        }

        private AbstractDefinition GetFirstByName(string key)
        {
            // A null key, or a definition with a null Property, throws NullReferenceException.
            // Example: key "custno" finds the definition bound to "CustNo".
            return this.FirstOrDefault(a => a.RealBindingName.ToLower() == key.ToLower());
        }

        /// <summary>
        /// 取得某個欄位的定義實體，由key決定是由PropertyName查詢
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public AbstractDefinition this[string key]
        {
            // Returns null when no definition matches rather than throwing.
            get { return GetFirstByName(key); }
        }

        /// <summary>
        /// 設定某一個Definition為最先出現的欄位，通常是設定ID欄位的時候
        /// </summary>
        public void SetFirstColumn(string key)
        {
            // Sorting on a bool puts false before true, so matching definitions move to the front
            // and the rest keep their relative order because OrderBy is stable. Example: A, B, C
            // with key "c" becomes C, A, B.
            mList = this.OrderBy(a => a.RealBindingName.ToLower() != key.ToLower()).ToList();
        }

        /// <summary>
        /// 取得有被勾選的欄位清單，
        /// </summary>
        public Dictionary<string, AbstractDefinition> GetIncluded()
        {
            // The dictionary keys are case-sensitive, unlike the other lookups here. Two included
            // definitions with exactly the same name throw ArgumentException, and a null name
            // throws ArgumentNullException.
            return this.Where(a => a.Include).ToDictionary(b => b.RealBindingName);
        }

        /// <summary>
        /// 所有欄位的名稱
        /// </summary>
        public List<string> Keys
        {
            get
            {
                // Builds a new list on each read, so editing the returned list does not change the
                // collection.
                return this.Select(a => a.RealBindingName).ToList();
            }
        }

        #region IList<AbstractDefinition> 成員

        /// <summary>
        /// A value that is not an AbstractDefinition gives -1 instead of throwing.
        /// </summary>
        public int IndexOf(object value)
        {
            AbstractDefinition target = value as AbstractDefinition;
            if (target != null)
            {
                return this.IndexOfCore(target);
            }
            return -1;
        }

        /// <summary>
        /// A value that is not an AbstractDefinition is ignored without inserting anything.
        /// </summary>
        public void Insert(int index, object value)
        {
            AbstractDefinition target = value as AbstractDefinition;
            if (target != null)
            {
                this.InsertCore(index, target);
            }
        }

        public int Add(object value)
        {
            AbstractDefinition target = value as AbstractDefinition;
            if (target != null)
            {
                this.AddCore(target);
                // IndexOf finds the first occurrence, so adding an instance already present
                // returns its earlier position; it gives -1 if an AddCore override did not store
                // the item.
                return this.mList.IndexOf(target);
            }
            return -1;
        }

        void IList.Clear()
        {
            this.ClearCore();
        }

        public bool Contains(object value)
        {
            AbstractDefinition target = value as AbstractDefinition;
            return target != null && this.mList.Contains(target);
        }

        public bool IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// The success flag from RemoveCore is discarded, so callers cannot tell whether anything
        /// was removed.
        /// </summary>
        public void Remove(object value)
        {
            AbstractDefinition target = value as AbstractDefinition;
            if (target != null)
            {
                this.RemoveCore(target);
            }
        }

        /// <summary>
        /// The public RemoveAt and the non-generic interface version both go through RemoveAtCore,
        /// so an override sees every removal by index.
        /// </summary>
        public void RemoveAt(int index)
        {
            this.RemoveAtCore(index);
        }

        void IList.RemoveAt(int index)
        {
            this.RemoveAtCore(index);
        }

        object IList.this[int index]
        {
            get
            {
                return this.mList[index];
            }
            set
            {
                // Writes straight into mList; a value that is not an AbstractDefinition stores
                // null in that slot instead of throwing.
                this.mList[index] = value as AbstractDefinition;
            }
        }

        bool IList.IsReadOnly
        {
            get { return false; }
        }

        public void CopyTo(Array array, int index)
        {
            // A typed array goes through CopyToCore; any other array uses the list's non-generic
            // CopyTo, which throws when the element type is incompatible.
            AbstractDefinition[] target = array as AbstractDefinition[];
            if (target != null)
            {
                this.CopyToCore(target, index);
            }
            else
            {
                ((ICollection)this.mList).CopyTo(array, index);
            }
        }

        int ICollection.Count
        {
            get { return this.mList.Count; }
        }

        public bool IsSynchronized
        {
            get { return false; }
        }

        public object SyncRoot
        {
            // The lock object is the current mList, so it changes after SetFirstColumn or
            // OrderByIndex.
            get { return this.mList; }
        }

        #endregion

        /// <summary>
        /// 依索引值重新排序欄位
        /// </summary>
        public void OrderByIndex()
        {
            // Ascending and stable, so definitions with equal Index keep their current relative
            // order.
            mList = this.OrderBy(a => a.Index).ToList();
        }

        #region Not Used Interface
        /// <summary>
        /// 該集合的項目數
        /// </summary>
        public int Count
        {
            get
            {
                // Resolves to the non-generic Count, which reads mList.Count.
                return ((IList)this).Count;
            }
        }
        /// <summary>
        /// 清除這個集合
        /// </summary>
        public void Clear()
        {
            ((IList)this).Clear();
        }
        #endregion

        #region 舊架構
        /// <summary>
        /// 確認指定項目的索引
        /// </summary>
        /// <param name="item">輸入想知道的項目</param>
        /// <returns>項目的索引</returns>
        protected virtual int IndexOfCore(AbstractDefinition item)
        {
            return mList.IndexOf(item);
        }

        /// <summary>
        /// 在指定的索引處，將項目插入集合中
        /// </summary>
        /// <param name="index">插入該項目的基準點</param>
        /// <param name="item">欲加入的項目</param>
        protected virtual void InsertCore(int index, AbstractDefinition item)
        {
            mList.Insert(index, item);
        }

        /// <summary>
        /// 移除指定索引上的項目
        /// </summary>
        /// <param name="index">欲移除項目的索引</param>
        protected virtual void RemoveAtCore(int index)
        {
            mList.RemoveAt(index);
        }

        /// <summary>
        /// 加入一個項目到集合中
        /// </summary>
        /// <param name="item">欲加入的項目</param>
        protected virtual void AddCore(AbstractDefinition item)
        {
            mList.Add(item);
        }

        /// <summary>
        /// 清除集合的內容
        /// </summary>
        protected virtual void ClearCore()
        {
            mList.Clear();
        }

        /// <summary>
        /// 將集合複製到陣列中
        /// </summary>
        /// <param name="array">欲複製集合的陣列</param>
        /// <param name="arrayIndex">開始複製的索引</param>
        protected virtual void CopyToCore(AbstractDefinition[] array, int arrayIndex)
        {
            mList.CopyTo(array, arrayIndex);
        }

        /// <summary>
        /// 移除集合的指定項目的第一個項目
        /// </summary>
        /// <param name="item">欲移除的項目</param>
        /// <returns>操作是否成功</returns>
        protected virtual bool RemoveCore(AbstractDefinition item)
        {
            return mList.Remove(item);
        }
        #endregion
        #region 未定義
        int System.Collections.Generic.IList<AbstractDefinition>.IndexOf(AbstractDefinition item)
        {
            return this.IndexOfCore(item);
        }
        void System.Collections.Generic.IList<AbstractDefinition>.Insert(int index, AbstractDefinition item)
        {
            this.InsertCore(index, item);
        }
        void System.Collections.Generic.IList<AbstractDefinition>.RemoveAt(int index)
        {
            this.RemoveAtCore(index);
        }
        /// <summary>
        /// 取得或設定指定索引處項目
        /// </summary>
        AbstractDefinition System.Collections.Generic.IList<AbstractDefinition>.this[int index]
        {
            get
            {
                return this.mList[index];
            }
            set
            {
                this.mList[index] = value;
            }
        }
        void System.Collections.Generic.ICollection<AbstractDefinition>.Add(AbstractDefinition item)
        {
            this.AddCore(item);
        }
        void System.Collections.Generic.ICollection<AbstractDefinition>.Clear()
        {
            this.ClearCore();
        }

        bool System.Collections.Generic.ICollection<AbstractDefinition>.Contains(AbstractDefinition item)
        {
            return this.mList.Contains(item);
        }
        void System.Collections.Generic.ICollection<AbstractDefinition>.CopyTo(AbstractDefinition[] array, int arrayIndex)
        {
            this.CopyToCore(array, arrayIndex);
        }
        int System.Collections.Generic.ICollection<AbstractDefinition>.Count
        {
            get
            {
                return this.mList.Count;
            }
        }
        /// <summary>
        /// 指出集合是否可被修改
        /// </summary>
        bool System.Collections.Generic.ICollection<AbstractDefinition>.IsReadOnly
        {
            get
            {
                return false;
            }
        }
        bool System.Collections.Generic.ICollection<AbstractDefinition>.Remove(AbstractDefinition item)
        {
            return this.RemoveCore(item);
        }

        IEnumerator<AbstractDefinition> System.Collections.Generic.IEnumerable<AbstractDefinition>.GetEnumerator()
        {
            // Enumerating while the list is modified throws InvalidOperationException, and the
            // LINQ queries in this class enumerate through this method.
            return (IEnumerator<AbstractDefinition>)mList.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return mList.GetEnumerator();
        }
        #endregion
        #region ICloneable 成員

        /// <summary>
        /// 完全複製
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The copy is always a plain ColumnDefinitions, even when this instance is a subclass.
            ColumnDefinitions product = new ColumnDefinitions();
            product.FirstFocusableProperty = this.FirstFocusableProperty;
            foreach (AbstractDefinition definition in this)
            {
                // Each definition is cloned through its own Clone and added through Add(object); a
                // clone that is not an AbstractDefinition would be dropped without error.
                product.Add(definition.Clone());
            }
            return product;
        }

        #endregion
    }
}
