/*
 * Describes a column edited through a modal item, adding an item name and an edit data type to the
 * decimal column description. It accepts any column type. Its validation forbids ItemName
 * alongside a ControlDescriptor before running the decimal checks, and the decimal-range bound
 * defaults are inherited unchanged.
 */
using System;

namespace Pellarex.EstroAF.WPF
{


    public class ModalDefinition : DecimalDefinition
    {
        private string mItemName;
        private DataType mEditType;

        public ModalDefinition() : base()
        {

        }
        public string ItemName
        {
            get
            {
                return mItemName;
            }
            set
            {
                if (mItemName != value)
                {
                    mItemName = value;
                    RaiseNotifyPropertyChanged(nameof(ItemName));
                }
            }
        }

        /// <summary>
        /// EditType is not part of equality; ItemName and the decimal comparison decide.
        /// </summary>
        public override bool Equals(object obj)
        {
            ModalDefinition other = obj as ModalDefinition;
            if (other != null)
            {
                return ItemName == other.ItemName && base.Equals(obj);
            }
            else
                return base.Equals(obj);
        }
        /// <summary>
        /// ItemName is written to the field without a notification, while EditType goes through its
        /// property and so raises one when it changes. A par of the wrong type fails the cast.
        /// </summary>
        protected override void Set(string key, object par)
        {
            switch (key)
            {
                case "ItemName":
                    mItemName = (string)par;
                    break;
                case "EditType":
                    this.EditType = (Pellarex.EstroAF.DataType)par;
                    break;
                default:
                    base.Set(key, par);
                    break;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsSupported(Type columnType)
        {
            // Any type is accepted; no database-type check is made.
            return true;
        }
        public DataType EditType
        {
            get
            {
                return mEditType;
            }
            set
            {
                if (mEditType != value)
                {
                    mEditType = value;
                    RaiseNotifyPropertyChanged(nameof(EditType));
                }
            }
        }
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public override bool IsValid()
        {

            // Either one may be set alone; setting both throws, naming the property and the
            // descriptor.
            if (!String.IsNullOrWhiteSpace(ControlDescriptorName) && !String.IsNullOrWhiteSpace(ItemName))
            {
                throw new Exception(new TextItem("Nella definizione della colonna '{0}' l'attributo ControlDescriptor è valorizzato con '{1}', pertanto non è possibile usare l'attributo ItemName", -1, new string[] { Property, ControlDescriptorName }).Text);
            }
            return base.IsValid();
        }
    }
}
