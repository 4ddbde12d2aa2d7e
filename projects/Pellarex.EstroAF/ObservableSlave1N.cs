/*
 * Keeps the child rows of a one-to-many relation numbered. When rows are added or deleted through
 * the bound list, it gives each new row the next row key and renumbers the row-number field so
 * positions stay consecutive. The two field names and a message prefix are set through
 * IObservableListInitialization.Set and persisted by the serialization hooks. The highest key and
 * highest number are cached, with -1 meaning the next request must rescan the rows. It also checks
 * rows against rule sets, detects duplicate property values, and inserts a row before a given row
 * number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;


namespace Pellarex.EstroAF
{
    [CollectionDataContract(Namespace = "http://www.framework.example/entity")]
    public class ObservableSlave1N<T> : ObservableList<T>, IObservableSlave1N, IObservableListInitialization where T : class, IUpdatableEntity, IFieldAccessor
    {
        /// <summary>
        /// Names of the row-key and row-number fields, and the prefix used in validation message
        /// keys; an empty field name turns off the matching automatic numbering.
        /// </summary>
        string mRowKey;
        string mRowNumber;
        string mName;
        bool mDisableRowKeyAutoIncrement;
        protected bool mIsSer;
        public ObservableSlave1N()
            : base()
        {
        }
        /// <summary>
        /// Stores the three names under fixed keys; OnDeserializedCore reads the same keys back, so
        /// both methods must stay in step.
        /// </summary>
        protected override void OnSerialingCore(IDictionary<string, string> storage)
        {
            base.OnSerialingCore(storage);
            storage.Add("mRowKey", mRowKey);
            storage.Add("mRowNumber", mRowNumber);
            storage.Add("mName", mName);
        }
        protected override void OnDeserializedCore(IDictionary<string, string> storage)
        {
            base.OnDeserializedCore(storage);
            mRowKey = storage["mRowKey"];
            mRowNumber = storage["mRowNumber"];
            mName = storage["mName"];
        }
        /// <summary>
        /// Cached highest row key and row number; -1 makes GetMaxRowKey or GetMaxRowNumbery rescan
        /// before incrementing.
        /// </summary>
        int mMaxRowkey = -1;
        int mMaxRowNumber = -1;
        protected override void BindingListChangedCore(object sender, ListChangedEventArgs e)
        {
            IBindingList bls = (IBindingList)sender;
            base.BindingListChangedCore(sender, e);
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                    // When the list carries extension definitions, a newly added row is extended
                    // with them once, before its key and number are assigned.
                    IListExtensions iles = this as IListExtensions;
                    if (iles != null)
                    {
                        IEntityExtensions ie = ((IEntityExtensions)bls[e.NewIndex]);
                        if (!ie.IsExtended)
                        {
                            ie.Create(iles.Definitions);
                        }

                    }
                    if (!mDisableRowKeyAutoIncrement)
                    {
                        UpdateRowKey(bls, e.NewIndex);
                        UpdateRowNumber(bls, e.NewIndex, false);
                    }
                    break;
                case ListChangedType.ItemDeleted:
                    if (!mDisableRowKeyAutoIncrement)
                    {
                        // The sender's LastRemovedItem is read by reflection; a non-null item
                        // leads to renumbering of the remaining rows, otherwise only the caches
                        // are adjusted.
                        var prop = Pellarex.EstroAF.Core.ReflectionHelper.GetProperty(sender.GetType(), "LastRemovedItem", -1);
                        var itemRemoved = prop.GetValue(sender);
                        if (itemRemoved != null)
                        {
                            if (e.NewIndex == 0)
                            {
                                UpdateRowNumberOnDeleteFirstROw(bls, e.NewIndex, (IFieldAccessor)itemRemoved);
                            }
                            else
                            {
                                UpdateRowNumber(bls, e.NewIndex, true);
                            }
                        }
                        else
                        {
                            mMaxRowkey--; //Evita di saltre un numero in caso di cancellazione di un riga nuova 
                            mMaxRowNumber = -1;
                        }

                    }
                    break;
            }

        }
        private void UpdateRowKey(IBindingList bindingList, int index)
        {
            if (!String.IsNullOrEmpty(mRowKey))
            {
                int keyNext = GetMaxRowKey(bindingList);
                SafeSetValue(bindingList[index], mRowKey, keyNext);
            }
        }
        private int GetMaxRowKey(IList bindingList)
        {
            // An empty list restarts numbering: the cache becomes 0 and 1 is returned.
            if (this.Count > 0)
            {
                var fa = bindingList[0] as IFieldAccessor;
                // The maximum is scanned only when the cache is -1, reading keys as Int16 or int
                // according to the first row's runtime value type; e.g. keys 1, 2, 5 give 5, the
                // method returns 6, and the next call returns 7 without rescanning.
                if (mMaxRowkey == -1)
                {
                    if (fa.Fields[mRowKey].GetType().Name == "Int16")
                    {
                        mMaxRowkey = this.Max(a => a.Field<Int16>(mRowKey));
                    }
                    else
                    {
                        mMaxRowkey = this.Max(a => a.Field<int>(mRowKey));
                    }
                }
            }
            else//deve ripartire da zero
            {
                mMaxRowkey = 0;
            }
            return ++this.mMaxRowkey;
        }

        private int GetMaxRowNumbery(IList bindingList)
        {
            if (this.Count > 0)
            {
                var fa = bindingList[0] as IFieldAccessor;
                if (mMaxRowNumber == -1)
                {
                    if (fa.Fields[mRowNumber].GetType().Name == "Int16")
                    {
                        mMaxRowNumber = this.Max(a => a.Field<Int16>(mRowNumber));
                    }
                    else
                    {
                        mMaxRowNumber = this.Max(a => a.Field<int>(mRowNumber));
                    }
                }
            }
            else//deve ripartire da zero
            {
                mMaxRowNumber = 0;
            }

            return ++this.mMaxRowNumber;
        }

        /// <summary>
        /// alla cancellazione del primo elemento si rinumerano tutte le righe
        /// </summary>
        /// <param name="bindingList"></param>
        /// <param name="index"></param>
        /// <param name="deletedRow"></param>
        private void UpdateRowNumberOnDeleteFirstROw(IBindingList bindingList, int index, IFieldAccessor deletedRow)
        {
            int count = bindingList.Count;
            if (!String.IsNullOrEmpty(mRowNumber) && count > 0 && index < count)
            {
                // Renumbers every remaining row from the start, beginning at the deleted row's own
                // number; e.g. with rows 1, 2, 3, deleting the first makes the other two 1 and 2.
                // A single remaining row simply gets 1.
                int rowNumber = 1;
                if (count > 1)
                {
                    rowNumber = Convert.ToInt32(deletedRow.Fields[mRowNumber]);
                    for (var i = index; i < bindingList.Count; i++)
                    {
                        SafeSetValue(bindingList[i], mRowNumber, rowNumber++);
                    }
                }
                else
                    SafeSetValue(bindingList[0], mRowNumber, rowNumber);
            }
            mMaxRowNumber = -1;
        }
        private void UpdateRowNumber(IBindingList bindingList, int index, bool hasDeleteItem)
        {
            int count = bindingList.Count;
            if (!String.IsNullOrEmpty(mRowNumber) && count > 0 && index < count)
            {
                int rowNumber = 1;
                if (count > 1)
                {
                    var rowCompare = bindingList[index] as IFieldAccessor;
                    // At the last position, a delete gives the row now at the index its own number
                    // minus one, because that row moved up a place. An add takes the cached
                    // maximum plus one, e.g. a row appended to 1, 2, 3 gets 4.
                    if (index == bindingList.Count - 1)
                    {
                        if (hasDeleteItem)
                        {
                            rowNumber = Convert.ToInt32(rowCompare.Fields[mRowNumber]) - 1;
                        }
                        else
                        {
                            rowNumber = this.GetMaxRowNumbery(bindingList);
                        }
                    }
                    else
                    {
                        // Elsewhere numbering continues from the preceding row and cascades down
                        // the list; inserting at index 1 into 1, 2, 3 makes the new row 2 and the
                        // following rows 3 and 4.
                        rowNumber = Convert.ToInt32(((IFieldAccessor)bindingList[Math.Max(index - 1, 0)]).Fields[mRowNumber]) + 1;
                    }
                    for (var i = index; i < bindingList.Count; i++)
                    {
                        SafeSetValue(bindingList[i], mRowNumber, rowNumber++);
                    }
                }
                else
                    SafeSetValue(bindingList[0], mRowNumber, rowNumber);
            }
            mMaxRowNumber = -1;
        }

        private void SafeSetValue(Object item, string field, int value)
        {
            var fa = item as IFieldAccessor;
            // The value is written as Int16 when the field currently holds an Int16 and as int
            // otherwise, so the field keeps its runtime type.
            if (fa.Fields[field].GetType().Name == "Int16")
            {
                fa.Fields[field] = Convert.ToInt16(value);
            }
            else
                fa.Fields[field] = value;
        }
        void IObservableListInitialization.Set(string rowKey, string rowNumber, string name)
        {
            // A row number cannot be configured without a row key, and the two names must differ
            // ignoring case; both may be empty, which turns numbering off.
            if (String.IsNullOrEmpty(rowKey) && !String.IsNullOrEmpty(rowNumber))
            {
                throw new ArgumentNullException("rowKey deve essere valorizzato");
            }
            if (!String.IsNullOrEmpty(rowNumber) && rowKey.ToLower() == rowNumber.ToLower())
            {
                throw new Exception("rowKey e rowNumber non possono essere uguali");
            }
            mRowKey = rowKey;
            mRowNumber = rowNumber;
            mName = name;
        }

        /// <summary>
        /// When true, add and delete events leave keys, numbers and caches untouched.
        /// </summary>
        bool IObservableListInitialization.DisableRowKeyAutoIncrement
        {
            get
            {
                return mDisableRowKeyAutoIncrement;
            }
            set
            {
                mDisableRowKeyAutoIncrement = value;
            }
        }

        public void CheckValidationRules(Predicate<T> filterCondition, RowValidations rules, MessageList messageList)
        {
            IListSource bls = (IListSource)this;
            IList list = null;
            foreach (var row in this.Where(a => a.State != EntityState.Deleted && a.State != EntityState.Deleted && filterCondition((T)a)))
            {
                foreach (var rls in rules.List)
                {
                    if (rls.Evaluate(row))
                    {
                        if (list == null)
                        {
                            list = bls.GetList();
                        }
                        // Each matching rule adds one message whose text carries the 1-based row
                        // position and whose key is mName, a dot and the 0-based index, e.g. the
                        // third row gives 3 and mName.2. The bound list is fetched once, on the
                        // first hit.
                        messageList.Add(new MessageItem(rls.GetMessage(row, string.Format("{0}", 1 + list.IndexOf(row))), string.Format("{0}.{1}", mName, list.IndexOf(row))));
                    }
                }
            }
        }

        public void CheckValidationRules(RowValidations rules, MessageList messageList)
        {
            CheckValidationRules(a => true, rules, messageList);
        }

        public void CheckDuplicatedValueRule(string property, MessageItem message, MessageList messageList)
        {
            CheckDuplicatedValueRule(property, a => true, message, messageList);
        }

        public void CheckDuplicatedValueRule(string property, Predicate<T> filter, MessageItem message, MessageList messageList)
        {
            // Groups the filtered rows by the property value, keeps values seen more than once,
            // and joins them back to the rows; e.g. values A, B, A match on A, and the message is
            // added once however many duplicates exist.
            if (this.Join(this.Where(a => filter(a)).GroupBy(t => t.Properties[property]).Where(x => x.Count() > 1).Select(x => new PropertyHolder<Object>(x.Key)),
                   r => r.Properties[property],
                   o => o.Property,
                   (r, o) => r).Count() > 0)
            {
                messageList.Add(message);
            }
        }

        protected override void InsertItem(int index, T item)
        {
            ((IListSource)this).GetList();
            base.InsertItem(index, item);
        }

        public void Add(T row, int rowNumber)
        {
            // Requires a configured row-number field and an existing row with the given number.
            // The new row is marked Added and inserted at that row's index, pushing it down, and
            // ItemAdded then renumbers, so inserting before 2 in 1, 2, 3 yields 1, 2, 3, 4 with
            // the new row as 2.
            if (string.IsNullOrEmpty(mRowNumber)) throw new Exception("Numero riga non definito");
            IList list = ((IListSource)this).GetList();
            var refRow = this.FirstOrDefault(a => this.SafeGetValue(a, mRowNumber) == rowNumber);
            if (refRow == null)
            {
                throw new Exception("Nessuna riga trovata col numero riga indicato");
            }
            int index = list.IndexOf(refRow);
            row.State = EntityState.Added;
            // The insert is sent through the UI context and wrapped in the list's
            // RunWithSuspendAddNew, which is invoked by name; the index is computed before the
            // dispatch.
            UIContext.Current.SafeSend((r) =>
            {
                TypeHelper.InvokeMethod(list, "RunWithSuspendAddNew", new Action(() =>
                {
                    list.Insert(index, row);
                }));
            }, null);
        }
        private int SafeGetValue(Object item, string field)
        {
            var fa = item as IFieldAccessor;
            return Convert.ToInt32(fa.Fields[field]);
        }

        void IObservableSlave1N.Add(object row, int rowNumber)
        {
            this.Add((T)row, rowNumber);
        }

        object IObservableSlave1N.CreateRow()
        {
            return base.CreateRow();
        }
        bool IObservableListInitialization.CanInsert
        {
            // Insertion by row number is offered only when a row-number field is configured, the
            // same condition Add checks.
            get { return !string.IsNullOrEmpty(mRowNumber); }
        }

        /// <summary>
        /// Both the key cache and the row number cache are reset here.
        /// </summary>
        protected override void ClearItems()
        {
            base.ClearItems();
            mMaxRowkey = -1;
            mMaxRowNumber = -1;
        }

        /// <summary>
        /// Items that are not of type T are ignored, and nothing is added when a row already holds
        /// the requested key.
        /// </summary>
        public void AddWithRowKey(object item, int rowKey)
        {
            var row = item as T;
            if (row != null)
            {
                IList list = ((IListSource)this).GetList();
                // GetMaxRowKey increments the cache it fills, so the decrement leaves the cache
                // holding the current maximum key.
                if (mMaxRowkey == -1)
                {
                    GetMaxRowKey(list);
                    mMaxRowkey--;
                }
                var refRow = this.FirstOrDefault(a => this.SafeGetValue(a, mRowKey) == rowKey);
                if (refRow == null)
                {
                    list.Add(item);
                    // account for the possibility that the new row generated by the insert may not have incremented to get the desired rowKey
                    if (rowKey > 0) {
                        SafeSetValue(item, mRowKey, rowKey);
                    }
                    // Keeping the larger value makes later automatic keys continue after it: with
                    // keys 1 and 2, requesting 10 stores 10, and the next automatic key is 11.
                    mMaxRowkey = Math.Max(mMaxRowkey, rowKey);
                }
            }

        }
    }
}
