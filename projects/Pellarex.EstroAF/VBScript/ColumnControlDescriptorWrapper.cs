/*
 * Exposes a grid column's control descriptor to scripts as simple properties. Most properties read
 * and write through the descriptor's trusted-setter view under fixed "Script@" keys, and each
 * getter casts the stored object to string or bool. ViewName and ItemName use the typed property
 * when the descriptor is the matching subclass; otherwise they keep the value as a named script
 * change on the descriptor. HiddenValues is only available for combo descriptors. The wrapper
 * keeps no value of its own, so several wrappers over one descriptor see the same data.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;

namespace Pellarex.EstroAF.VBScript  
{
    public class ColumnControlDescriptorWrapper
    {
        ControlDescriptor mControlDescriptor;
        ScriptControlDescriptorType mDescriptorType;

        public ColumnControlDescriptorWrapper(ControlDescriptor controlDescriptor, ScriptControlDescriptorType descriptorType)
        {
            this.mControlDescriptor = controlDescriptor;
            this.mDescriptorType = descriptorType;
        }

        /// <summary>
        /// Goes straight to the descriptor's own IsReadOnly, not through a "Script@" key.
        /// </summary>
        public bool IsReadOnly { get { return mControlDescriptor.IsReadOnly; } set { mControlDescriptor.IsReadOnly = value; } }
        public string Description
        {
            get
            {
                // The direct cast returns null when the stored value is null and throws
                // InvalidCastException when it is not a string. The same holds for every string
                // property here.
                return (string)TrustedSetter.Get("Script@ColumnDescription");
            }
            set
            {
                TrustedSetter.Set("Script@ColumnDescription", value);
            }
        }

        public bool IsVisible
        {
            get
            {
                // Unboxing to bool throws if Get returns null or a non-bool object, so reading it
                // needs a bool stored under this key.
                return (bool)TrustedSetter.Get("Script@ColumnIsVisible");
            }
            set
            {
                TrustedSetter.Set("Script@ColumnIsVisible", value);
            }
        }

        public string ForeColor
        {
            get
            {
                return (string)TrustedSetter.Get("Script@ColumnForeColor");
            }
            set
            {
                TrustedSetter.Set("Script@ColumnForeColor", value);
            }
        }

        public string BackColor
        {
            get
            {
                return (string)TrustedSetter.Get("Script@ColumnBackColor");

            }
            set
            {

                TrustedSetter.Set("Script@ColumnBackColor", value);

            }
        }

        public string ViewName
        {
            get
            {
                // Code descriptors carry ViewName as a real property. Any other descriptor kind
                // keeps it in its script-change store under "ViewName", so the value still
                // round-trips through this wrapper.
                if (mControlDescriptor is CodeControlDescriptor)
                {
                    return (mControlDescriptor as CodeControlDescriptor).ViewName;
                }
                else
                {
                    return mControlDescriptor.RetreiveScriptChange<string>("ViewName");
                }
            }
            set
            {
                if (mControlDescriptor is CodeControlDescriptor)
                {
                    (mControlDescriptor as CodeControlDescriptor).ViewName = value;
                }
                else
                {
                    mControlDescriptor.StoreScriptChange("ViewName", value);
                }
            }
        }

        public string BrowserFilter
        {
            get
            {
                // Uses the same "Script@CodeBrowserFilter" key as ControlDescriptorWrapper, not a
                // column-prefixed key; BrowserStart and BeforeOpen follow the same pattern.
                return (string)TrustedSetter.Get("Script@CodeBrowserFilter");

            }
            set
            {
                TrustedSetter.Set("Script@CodeBrowserFilter", value);

            }
        }

        public string BrowserStart
        {
            get
            {
                return (string)TrustedSetter.Get("Script@CodeBrowserStart");

            }
            set
            {
                TrustedSetter.Set("Script@CodeBrowserStart", value);

            }
        }

        public string BeforeOpen
        {
            get
            {
                return (string)TrustedSetter.Get("Script@ModalBeforeOpen");
            }
            set
            {
                TrustedSetter.Set("Script@ModalBeforeOpen", value);
            }
        }

        public string ItemName
        {
            get
            {
                // Only modal descriptors hold ItemName as a typed property. For the rest, the
                // getter and setter go to the script-change store under "ItemName".
                if (mControlDescriptor is ModalControlDescriptor)
                {
                    return (mControlDescriptor as ModalControlDescriptor).ItemName;
                }
                else
                {
                    return mControlDescriptor.RetreiveScriptChange<string>("ItemName");
                }
            }
            set
            {
                if (mControlDescriptor is ModalControlDescriptor)
                {
                    (mControlDescriptor as ModalControlDescriptor).ItemName = value;
                }
                else
                {
                    mControlDescriptor.StoreScriptChange("ItemName", value);
                }
            }
        }

        public string FormatInfoName
        {
            get
            {
                return (string)TrustedSetter.Get("Script@ColumnFormatInfoName");

            }
            set
            {
                TrustedSetter.Set("Script@ColumnFormatInfoName", value);

            }
        }

        /// <summary>
        /// Each "Script@" property goes through this interface view of the one wrapped descriptor.
        /// </summary>
        ITrustedSetterDescriptor TrustedSetter
        {
            get { return mControlDescriptor; }
        }

        public ItemList<string> HiddenValues
        {
            get
            {
                // Returns the combo descriptor's live list, so script edits change the descriptor
                // directly. Any other descriptor kind gets null, unlike ControlDescriptorWrapper,
                // which creates and stores a list.
                if (mControlDescriptor is ComboControlDescriptor)
                {
                    return (mControlDescriptor as ComboControlDescriptor).HiddenValues;
                }
                else
                {
                    return null;
                }

            }
        }
    }
}
