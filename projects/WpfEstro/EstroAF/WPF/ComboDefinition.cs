/*
 * Holds the fixed value and text pairs of a combo-box column bound to an enum or integer type.
 * Item is the caller-facing entry. The collection hooks inherited from the item-collection base
 * that take an Item convert it into a ComboItem holding only Value and Text, and every hook
 * applies its operation to the internal list. IsValid requires a non-empty list, a text for every
 * entry and unique values and texts, and Clone gives the copy its own list.
 */
using System;
using System.Linq;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Plain entry passed to the collection hooks; its image fields are used only by the graphic
    /// combo.
    /// </summary>
    public class Item
    {
        public string Text { get; set; }
        public int Value { get; set; }
        public string ImageAssemblyFile { get; set; }
        public string ImageName { get; set; }
    }
    public class ComboDefinition : EstroAF.Core.AbstractItemCollectionDefinition
    {
        /// <summary>
        /// Backing list of ComboItem entries; it is replaced as a whole by the internal setter, by
        /// Set with key "Items" and by Clone.
        /// </summary>
        private EstroAF.Core.EnumCollection<EstroAF.Core.ComboItem> mItems;
        public ComboDefinition() : base()
        {
            mItems = new EstroAF.Core.EnumCollection<EstroAF.Core.ComboItem>();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public EstroAF.Core.EnumCollection<EstroAF.Core.ComboItem> Items
        {
            get
            {
                return mItems;
            }
            internal set
            {
                mItems = value;
            }
        }


        public override bool Equals(object obj)
        {
            ComboDefinition other = obj as ComboDefinition;
            if (other != null)
            {
                return base.Equals(obj) && this.Items == other.Items;
            }
            else
                return base.Equals(obj);
        }
        protected override void Set(string key, object par)
        {
            if (key == "Items")
            {
                mItems = (EstroAF.Core.EnumCollection<EstroAF.Core.ComboItem>)par;
                return;
            }
            base.Set(key, par);
        }


        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            // Any enum type qualifies whatever its underlying type; otherwise the column must map
            // to an integer database type.
            if (columnType.IsEnum)
                return true;
            return DBHelper.GetDbColumnType(columnType) == DataType.Int;
        }

        /// <summary>
        /// Copies Value and Text only; the ImageAssemblyFile and ImageName of the Item are dropped.
        /// </summary>
        private static EstroAF.Core.ComboItem NewComboItem(Item item)
        {
            EstroAF.Core.ComboItem comboItem = new EstroAF.Core.ComboItem();
            {
                comboItem.Value = item.Value;
                comboItem.Text = item.Text;
            }
            ;
            return comboItem;
        }

        protected override void OnInsert(int index, Item item)
        {
            var comboItem = NewComboItem(item);
            mItems.Insert(index, comboItem);
        }

        protected override void OnRemoveAt(int index)
        {
            mItems.RemoveAt(index);
        }

        protected override void OnClear()
        {
            mItems.Clear();
        }

        protected override void OnAdd(Item item)
        {
            mItems.Add(NewComboItem(item));
        }

        protected override void OnCopyTo(Item[] array, int arrayIndex)
        {
            mItems.CopyTo(array.Select<Item, EstroAF.Core.ComboItem>(item => NewComboItem(item)).ToArray<EstroAF.Core.ComboItem>(), arrayIndex);
        }

        /// <summary>
        /// Removal matches on Value alone, so an Item with the same value but a different text
        /// still removes the first matching entry; nothing happens when no entry has that value.
        /// </summary>
        protected override void OnRemove(Item item)
        {
            EstroAF.Core.ComboItem found = mItems.FirstOrDefault(comboItem => comboItem.Value == item.Value);
            if (found != null)
                mItems.Remove(found);
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            // The base checks run first, and any failure there is thrown before the item checks.
            bool result = base.IsValid();
            if (this.mItems.Count == 0)
            {
                throw new Exception(new TextItem("Definire gli elementi da visualizzare nel contenuto della colonna {0}", -1, new string[] { this.Description }).Text);
            }
            // Whitespace-only text counts as missing, and the error reports the item's value.
            foreach (EstroAF.Core.ComboItem item in mItems)
            {
                if (string.IsNullOrWhiteSpace(item.Text))
                {
                    throw new Exception(new TextItem("Definire il testo associato al valore {1} da visualizzare come elemento della colonna {0} ", -1, new string[] { this.Description, item.Value.ToString() }).Text);
                }
            }
            // Groups by value and reports the first value that occurs more than once; for example,
            // values 1, 2, 1 report 1.
            var duplicateValue = mItems.GroupBy(comboItem => comboItem.Value).Select(group => new { Key = group.Key, Cnt = group.Count() }).Where(entry => entry.Cnt > 1).FirstOrDefault();
            if (duplicateValue != null)
            {
                throw new Exception(new TextItem("Il valore {0} è presente più di una volta della definizione dei valori della colonna {1}", -1, new string[] { duplicateValue.Key.ToString(), this.Description }).Text);
            }
            // Text grouping uses the default string comparison, which is case-sensitive, so "Yes"
            // and "yes" do not collide.
            var duplicateText = mItems.GroupBy(comboItem => comboItem.Text).Select(group => new { Key = group.Key, Cnt = group.Count() }).Where(entry => entry.Cnt > 1).FirstOrDefault();
            if (duplicateText != null)
            {
                throw new Exception(new TextItem("Il testo {0} è presente più di una volta della definizione dei valori della colonna {1}", -1, new string[] { duplicateText.Key, this.Description }).Text);
            }
            return result;
        }
        public string EnumName { get; set; }

        /// <summary>
        /// EntityMapper.Copy fills the copy's members, then Items is replaced by a new collection,
        /// so adding to or removing from the copy's list leaves this list alone; the ComboItem
        /// instances themselves are shared.
        /// </summary>
        public override object Clone()
        {
            ComboDefinition copy = new ComboDefinition();
            EntityMapper.Copy(this, copy);
            copy.Items = new EstroAF.Core.EnumCollection<EstroAF.Core.ComboItem>();
            foreach (var item in this.Items)
            {
                copy.Items.Add(item);
            }
            return copy;
        }

    }
}
