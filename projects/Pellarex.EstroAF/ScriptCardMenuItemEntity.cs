/*
 * Presents a card-type menu item with extra card settings by wrapping one MenuItemEntity rather
 * than copying it. The common properties and State read and write straight through to the wrapped
 * item. The table name, primary key name and two flags live as strings in the wrapped item's
 * Properties dictionary. Change subscribers attach to both this wrapper and the wrapped item, so
 * they hear about either kind of property, and the explicit conversion returns the same wrapped
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class ScriptCardMenuItemEntity : IUpdatableEntity, System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// This is the only serialized member. The card settings travel inside the wrapped item's
        /// Properties dictionary, because the wrapper's own properties carry no DataMember.
        /// </summary>
        [DataMember]
        MenuItemEntity mMenuItem;

        /// <summary>
        /// Forces the wrapped item's ItemType to Card, whatever it held, and keeps the reference,
        /// so later edits through either object are seen by both. A null item throws here.
        /// </summary>
        public ScriptCardMenuItemEntity(MenuItemEntity menuItem)
        {
            this.mMenuItem = menuItem;
            this.mMenuItem.ItemType = ItemType.Card;
        }

        public ScriptCardMenuItemEntity()
            : this(new MenuItemEntity())
        { }

        Dictionary<string, string> Properties
        {
            // Reads through to the wrapped item on every access, so the card settings and the
            // common properties share one store.
            get { return mMenuItem.Properties; }
        }

        #region Proprietà di Menuitem
        [Required]
        public string ItemName
        {
            get { return mMenuItem.ItemName; }
            set { mMenuItem.ItemName = value; }
        }

        [Required]
        public string Description
        {
            get { return mMenuItem.Description; }
            set { mMenuItem.Description = value; }
        }

        public int Width
        {
            get { return mMenuItem.Width; }
            set { mMenuItem.Width = value; }
        }

        public int Height
        {
            get { return mMenuItem.Height; }
            set { mMenuItem.Height = value; }
        }

        public int CommandTimeout
        {
            get { return mMenuItem.CommandTimeout; }
            set { mMenuItem.CommandTimeout = value; }
        }

        public string EngineQualifiedName
        {
            get { return mMenuItem.EngineQualifiedName; }
            set { mMenuItem.EngineQualifiedName = value; }
        }

        public string EntityQualifiedName
        {
            get { return mMenuItem.EntityQualifiedName; }
            set { mMenuItem.EntityQualifiedName = value; }
        }

        public string Area
        {
            get { return mMenuItem.Area; }
            set { mMenuItem.Area = value; }
        }

        public string Parent
        {
            get { return mMenuItem.Parent; }
            set { mMenuItem.Parent = value; }
        }

        /// <summary>
        /// Costante del tipo di elemento del menù
        /// </summary>
        public ItemType ItemType
        {
            get { return this.mMenuItem.ItemType; }
        }
        #endregion

        #region properties di ScriptCardMenuItemEntity

        [Required(Title = "Tabella principale")]
        public string TableName
        {
            get
            {
                string r;
                if (Properties.TryGetValue("TableName", out r))
                {
                    return r;
                }

                return null;
            }
            set
            {
                string r;
                // Writes when the key is missing or its value differs. The first assignment
                // therefore always stores and notifies, even when the value is null, and assigning
                // the same value again does nothing.
                if (!Properties.TryGetValue("TableName", out r) || r != value)
                {
                    Properties["TableName"] = value;
                    RaiseNotifyPropertyChanged("TableName");
                }
            }
        }

        [Required(Title = "Chiave primaria")]
        public string PrimaryKeyName
        {
            get
            {
                string r;
                if (Properties.TryGetValue("PrimaryKeyName", out r))
                {
                    return r;
                }

                return null;
            }
            set
            {
                string r;
                if (!Properties.TryGetValue("PrimaryKeyName", out r) || r != value)
                {
                    Properties["PrimaryKeyName"] = value;
                    RaiseNotifyPropertyChanged("PrimaryKeyName");
                }
            }
        }

        public Boolean IsPrimaryKeyNumeric

        {
            get
            {
                string r;
                if (Properties.TryGetValue("IsPrimaryKeyNumeric", out r))
                {
                    // Only the exact text "1" reads as true; a missing key, "0" or any other text
                    // reads as false.
                    if (r == "1")
                        return true;
                }

                return false;
            }
            set
            {
                // Booleans are stored as "1" or "0". For example, setting true on a fresh card
                // finds no key, stores "1" and notifies; setting true again finds "1" and stops.
                string val = value ? "1" : "0";
                string r;
                if (!Properties.TryGetValue("IsPrimaryKeyNumeric", out r) || r != val)
                {
                    Properties["IsPrimaryKeyNumeric"] = val;
                    RaiseNotifyPropertyChanged("IsPrimaryKeyNumeric");
                }
            }
        }
        public Boolean IsCounter
        {
            get
            {
                string r;
                if (Properties.TryGetValue("IsCounter", out r))
                {
                    if (r == "1")
                        return true;
                }

                return false;
            }
            set
            {
                string val = value ? "1" : "0";
                string r;
                if (!Properties.TryGetValue("IsCounter", out r) || r != val)
                {
                    Properties["IsCounter"] = val;
                    RaiseNotifyPropertyChanged("IsCounter");
                }
            }
        }
        #endregion

        #region Implementazione della Interfaccia

        /// <summary>
        /// Proprietà dell'interfaccia IUpdatableEntity State
        /// </summary>
        public EntityState State
        {
            get { return this.mMenuItem.State; }
            set { this.mMenuItem.State = value; }
        }

        #endregion

        #region Proprietà Interfaccia

        /// <summary>
        /// Each handler is added both to this wrapper's own delegate and to the wrapped item's
        /// event. Card-setting changes are raised here, and common-property changes come from the
        /// wrapped item. Removal undoes both.
        /// </summary>
        event System.ComponentModel.PropertyChangedEventHandler System.ComponentModel.INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                mPropertyChanged += value;
                mMenuItem.PropertyChanged += value;
            }
            remove
            {
                mPropertyChanged -= value;
                mMenuItem.PropertyChanged -= value;
            }
        }
        #endregion

        #region Campi private di interfaccia

        System.ComponentModel.PropertyChangedEventHandler mPropertyChanged;

        #endregion

        #region Metodi private
        /// <summary>
        /// Only the four card settings are handled. For these, an Unchanged entity becomes Modified
        /// and subscribers are told; a Modified or other state is left as it is. Any other name
        /// does nothing.
        /// </summary>
        void RaiseNotifyPropertyChanged(string propName)
        {
            switch (propName)
            {
                case "TableName":
                case "PrimaryKeyName":
                case "IsPrimaryKeyNumeric":
                case "IsCounter":
                    if (State == EntityState.Unchanged)
                        State = EntityState.Modified;

                    if (mPropertyChanged != null)
                    {
                        mPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
                    }
                    break;
            }
        }



        #endregion


        #region Operatori

        /// <summary>
        /// Operatore per convertire ScriptCardEntity nel MenuItemEntity
        /// </summary>
        public static explicit operator MenuItemEntity(ScriptCardMenuItemEntity d)
        {
            // Returns the same wrapped instance, not a copy, so its Properties already hold the
            // card settings. A null argument throws.
            return d.mMenuItem;
        }

        #endregion
    }
}
