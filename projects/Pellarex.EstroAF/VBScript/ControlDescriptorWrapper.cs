/*
 * Wraps a control descriptor for scripts, exposing appearance, permission and event-name
 * properties. Most properties are stored through the descriptor's trusted-setter view under
 * "Script@" keys. ViewName, ItemName and HiddenValues use a typed property on the matching
 * descriptor subclass and otherwise fall back to the descriptor's script-change store. Source goes
 * into the UI manager's AutoDT dictionary, keyed by the descriptor's manager property name, to get
 * or attach a DataTable and register it for change notification. Dispose clears the descriptor and
 * manager references, so members that dereference them fail afterwards.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Items;
using System;

namespace Pellarex.EstroAF.VBScript
{
    public class ControlDescriptorWrapper : IDisposable
    {
        ControlDescriptor mControlDescriptor;
        ScriptControlDescriptorType mDescriptorType;
        IUIManager mUIManager;

        public ControlDescriptorWrapper(ControlDescriptor controlDescriptor, ScriptControlDescriptorType descriptorType, IUIManager manager)
        {
            this.mControlDescriptor = controlDescriptor;
            this.mDescriptorType = descriptorType;
            this.mUIManager = manager;
        }

        /// <summary>
        /// Goes straight to the descriptor's IsReadOnly rather than through a "Script@" key.
        /// </summary>
        public bool IsReadOnly { get { return mControlDescriptor.IsReadOnly; } set { mControlDescriptor.IsReadOnly = value; } }

        public string Description {
            get {
                // The direct cast yields null for a null stored value and throws for a non-string
                // one; every string property below behaves the same way.
                return (string)TrustedSetter.Get("Script@Description");
            }
            set {
                TrustedSetter.Set("Script@Description", value);
            }
        }

        public bool IsVisible {
            get {
                // Unboxing to bool throws when nothing bool-typed is stored under the key.
                // AllowAddNew and AllowDelete below carry the same requirement.
                return (bool)TrustedSetter.Get("Script@IsVisible");
            }
            set {
                TrustedSetter.Set("Script@IsVisible", value);
            }
        }
        
        public bool AllowAddNew {
            get {
                return (bool)TrustedSetter.Get("Script@AllowAddNew");
            }
            set {
                TrustedSetter.Set("Script@AllowAddNew", value);
            }
        }

        public bool AllowDelete {
            get {
                return (bool)TrustedSetter.Get("Script@AllowDelete");
            }
            set {
                TrustedSetter.Set("Script@AllowDelete", value);
            }
        }

        ITrustedSetterDescriptor TrustedSetter
        {
            get { return mControlDescriptor; }
        }

        public string ForeColor {
            get {
                return (string)TrustedSetter.Get("Script@ForeColor");
            }
            set {
                TrustedSetter.Set("Script@ForeColor",value);
            }
        }

        public string BackColor {
            get {
                return (string)TrustedSetter.Get("Script@BackColor");
                
            }
            set {

                TrustedSetter.Set("Script@BackColor",value);

            }
        }

        public string ViewName
        {
            get {
                // Code descriptors hold ViewName as a typed property. Other kinds store it as the
                // "ViewName" script change, so a script can set and read it back on any
                // descriptor.
                if (mControlDescriptor is CodeControlDescriptor)
                {
                    return (mControlDescriptor as CodeControlDescriptor).ViewName;
                }
                else {
                    return mControlDescriptor.RetreiveScriptChange<string>("ViewName");
                }
            }
            set {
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

        public string BrowserFilter {
            get {
                return (string)TrustedSetter.Get("Script@CodeBrowserFilter");
                
            }
            set {
                TrustedSetter.Set("Script@CodeBrowserFilter",value);
                
            }
        }

        public string BrowserStart {
            get {
                return (string)TrustedSetter.Get("Script@CodeBrowserStart");
                
            }
            set {
                TrustedSetter.Set("Script@CodeBrowserStart",value);
                
            }
        }

        public string BeforeOpen {
            get {
                return (string)TrustedSetter.Get("Script@ModalBeforeOpen");
            }
            set {
                TrustedSetter.Set("Script@ModalBeforeOpen", value);
            }
        }

        public string ItemName
        {
            get  {
                // Only modal descriptors have a typed ItemName. Other kinds keep the value in the
                // script-change store under "ItemName".
                if (mControlDescriptor is ModalControlDescriptor)
                {
                    return (mControlDescriptor as ModalControlDescriptor).ItemName;
                }
                else {
                    return mControlDescriptor.RetreiveScriptChange<string>("ItemName");
                }
            }
            set {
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

        public ItemList<string> HiddenValues {
            get
            {
                // Combo descriptors return their own live list.
                if (mControlDescriptor is ComboControlDescriptor)
                {
                    return (mControlDescriptor as ComboControlDescriptor).HiddenValues;
                }
                else
                {
                    // For other kinds, the first read creates a list and registers it as the
                    // "HiddenValues" script change, and later reads return that same instance, so
                    // items a script adds end up in the stored list. A new wrapper starts without
                    // a list and stores a new one on its first read.
                    if (mItemListStore == null)
                    {
                        mItemListStore = new ItemList<string>();
                        mControlDescriptor.StoreScriptChange("HiddenValues", mItemListStore);
                    }
                    return mItemListStore;
                }
            
            }
        }

        /// <summary>
        /// Cache for the non-combo HiddenValues list; stays null until HiddenValues is first read.
        /// </summary>
        ItemList<string> mItemListStore;

        public System.Data.DataTable Source
        {
            get {
                // The cast requires the manager to be a UIManagerBase. Unlike the setter, the
                // getter does not check that an entry exists for the property name.
                return ((UIManagerBase)mUIManager).AutoDT[mControlDescriptor.ManagerPropertyName].Table;
            }
            set {
                // The first assignment creates the AutoDTItem entry. Setting its Table raises a
                // notification only if the instance changes, but RegisterDataTableNotifier runs on
                // every assignment: assigning table T twice gives one Table notification and two
                // registrations.
                var dicts = ((UIManagerBase)mUIManager).AutoDT;
                if (!dicts.ContainsKey(mControlDescriptor.ManagerPropertyName))
                    dicts.Add(mControlDescriptor.ManagerPropertyName, new AutoDTItem());
                dicts[mControlDescriptor.ManagerPropertyName].Table = value;
                ((UIManagerBase)this.mUIManager).RegisterDataTableNotifier(value, mControlDescriptor.ManagerPropertyName);
            }
        }

        public string FormatInfoName {
            get {
                return (string)TrustedSetter.Get("Script@FormatInfoName");

            }
            set {
                TrustedSetter.Set("Script@FormatInfoName", value);

            }
        }

        public string BeforeDataEdit {
            get
            {
                // Stored as text under its "Script@" key, like the other string properties;
                // CurrentPositionChanged and BeforeDelete work the same way.
                return (string)TrustedSetter.Get("Script@BeforeDataEdit");

            }
            set
            {
                TrustedSetter.Set("Script@BeforeDataEdit", value);

            }
        }

        public string CurrentPositionChanged
        {
            get
            {
                return (string)TrustedSetter.Get("Script@CurrentPositionChanged");

            }
            set
            {
                TrustedSetter.Set("Script@CurrentPositionChanged", value);

            }
        }

        public string BeforeDelete {
            get
            {
                return (string)TrustedSetter.Get("Script@BeforeDelete");

            }
            set
            {
                TrustedSetter.Set("Script@BeforeDelete", value);

            }
        }

        #region IDisposable Support
        /// <summary>
        /// Makes Dispose take effect once; later calls find it set and do nothing.
        /// </summary>
        private bool disposedValue = false;

        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                // Only the disposing path clears the references; passing false just marks the
                // object as disposed.
                if (disposing)
                {
                    mControlDescriptor = null;
                    mUIManager = null;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// Explicit implementation, so callers must go through IDisposable (for example a using
        /// block) to dispose.
        /// </summary>
        void IDisposable.Dispose()
        {
            Dispose(true);
        }
        #endregion
    }
}
