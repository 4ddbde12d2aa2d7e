/*
 * Holds the entries of an enum or integer column shown as a combo of images, each with a value, a
 * text, an image assembly and an image name. The collection hooks inherited from the
 * item-collection base that take an Item convert it into a GraphicComboItem, and every hook
 * applies its operation to the internal list. IsValid requires a non-empty list, an image for
 * every entry and unique values, and Clone copies the entries into the new definition's list.
 */
using System;
using System.Linq;

namespace Pellarex.EstroAF.WPF
{
    public class GraphicComboDefinition : EstroAF.Core.AbstractItemCollectionDefinition
    {
        /// <summary>
        /// Backing list, created empty by the constructor and replaced by Set with key
        /// "ImageDefinition" or by the internal setter.
        /// </summary>
        private EstroAF.Core.EnumCollection<EstroAF.Core.GraphicComboItem> mImageDefinition;
        public GraphicComboDefinition() : base()
        {
            mImageDefinition = new EstroAF.Core.EnumCollection<EstroAF.Core.GraphicComboItem>();
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public EstroAF.Core.EnumCollection<EstroAF.Core.GraphicComboItem> ImageDefinition
        {
            get
            {
                return mImageDefinition;
            }
            internal set
            {
                mImageDefinition = value;
            }
        }

        public override bool Equals(object obj)
        {
            GraphicComboDefinition other = obj as GraphicComboDefinition;
            if (other != null)
            {
                return ImageDefinition == other.ImageDefinition && base.Equals(obj);
            }
            else
                return base.Equals(obj);
        }
        protected override void Set(string key, object par)
        {
            if (key == "ImageDefinition")
            {
                mImageDefinition = (EstroAF.Core.EnumCollection<EstroAF.Core.GraphicComboItem>)par;
                return;
            }
            base.Set(key, par);
        }


        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            if (columnType.IsEnum)
                return true;
            return DBHelper.GetDbColumnType(columnType) == DataType.Int;
        }

        /// <summary>
        /// Maps all four Item fields, with ImageAssemblyFile becoming ImageAssembly.
        /// </summary>
        private static EstroAF.Core.GraphicComboItem NewGraphicComboItem(Item item)
        {
            EstroAF.Core.GraphicComboItem graphicItem = new EstroAF.Core.GraphicComboItem();
            {
                graphicItem.Value = item.Value;
                graphicItem.Text = item.Text;
                graphicItem.ImageAssembly = item.ImageAssemblyFile;
                graphicItem.ImageName = item.ImageName;
            }
            ;
            return graphicItem;
        }

        protected override void OnAdd(Item item)
        {
            mImageDefinition.Add(NewGraphicComboItem(item));
        }

        protected override void OnInsert(int index, Item item)
        {
            mImageDefinition.Insert(index, NewGraphicComboItem(item));
        }

        protected override void OnRemoveAt(int index)
        {
            mImageDefinition.RemoveAt(index);
        }

        protected override void OnClear()
        {
            mImageDefinition.Clear();
        }

        protected override void OnCopyTo(Item[] array, int arrayIndex)
        {
            mImageDefinition.CopyTo(array.Select<Item, EstroAF.Core.GraphicComboItem>(item => NewGraphicComboItem(item)).ToArray<EstroAF.Core.GraphicComboItem>(), arrayIndex);
        }

        /// <summary>
        /// Removes the first entry whose Value matches, ignoring text and image; no match leaves
        /// the list unchanged.
        /// </summary>
        protected override void OnRemove(Item item)
        {
            EstroAF.Core.GraphicComboItem found = mImageDefinition.FirstOrDefault(graphicItem => graphicItem.Value == item.Value);
            if (found != null)
                mImageDefinition.Remove(found);
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {
            // The base checks run before the entry checks.
            bool result = base.IsValid();
            if (this.mImageDefinition.Count == 0)
            {
                throw new Exception(new TextItem("Definire gli elementi da visualizzare nel contenuto della colonna {0}", -1, new string[] { this.Description }).Text);
            }
            foreach (EstroAF.Core.GraphicComboItem item in mImageDefinition)
            {
                // Both image name and assembly must be non-empty. This uses IsNullOrEmpty, so
                // unlike the text check in ComboDefinition, a whitespace-only name passes.
                if (string.IsNullOrEmpty(item.ImageName) || string.IsNullOrEmpty(item.ImageAssembly))
                {
                    throw new Exception(new TextItem("Definire l'immagine associata al valore {1} da visualizzare come elemento della colonna {0}", -1, new string[] { this.Description, item.Value.ToString() }).Text);
                }
            }
            // Reports the first value that appears more than once; for example, 3, 5, 3 reports 3.
            // Unlike ComboDefinition, texts may repeat.
            var duplicateValue = mImageDefinition.GroupBy(graphicItem => graphicItem.Value).Select(group => new { Key = group.Key, Cnt = group.Count() }).Where(entry => entry.Cnt > 1).FirstOrDefault();
            if (duplicateValue != null)
            {
                throw new Exception(new TextItem("Il valore {0} è presente più di una volta della definizione dei elementi della colonna {1}", -1, new string[] { duplicateValue.Key.ToString(), this.Description }).Text);
            }
            return result;

        }
        public string EnumName { get; set; }

        /// <summary>
        /// After EntityMapper.Copy, this definition's GraphicComboItem instances are appended to
        /// whatever list copy.ImageDefinition then holds; the instances are shared, not duplicated.
        /// </summary>
        public override object Clone()
        {
            GraphicComboDefinition copy = new GraphicComboDefinition();
            EntityMapper.Copy(this, copy);
            foreach (var item in this.mImageDefinition)
            {
                copy.ImageDefinition.Add(item);
            }
            return copy;
        }
    }
}
