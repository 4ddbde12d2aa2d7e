/*
 * Presents a report-type menu item by wrapping one MenuItemEntity and passing the common
 * properties and State straight through to it. The report file name and viewer type are kept as
 * strings in the wrapped item's Properties dictionary; the report file content is a separate
 * serialized property. The setters for the two stored settings first mark the entity modified and
 * then notify subscribers, who are attached to both this wrapper and the wrapped item.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class ScriptReportMenuItemEntity : IUpdatableEntity, System.ComponentModel.INotifyPropertyChanged
    {
        [DataMember]
        MenuItemEntity mMenuItem;

        /// <summary>
        /// Overwrites the wrapped item's ItemType with Report and keeps the reference, so the
        /// wrapper and the item share every change. A null item throws.
        /// </summary>
        public ScriptReportMenuItemEntity(MenuItemEntity menuItem)
        {
            this.mMenuItem = menuItem;
            this.mMenuItem.ItemType = ItemType.Report;
        }

        public ScriptReportMenuItemEntity()
            : this(new MenuItemEntity())
        { }

        Dictionary<string, string> Properties
        {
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

        #region properties di ScriptReportMenuItemEntity

        [Required(Title = "File di stampa (.rpt)")]
        public string ReportFile
        {
            get
            {
                string r;
                if (Properties.TryGetValue("ReportFile", out r))
                {
                    return r;
                }

                return null;
            }
            set
            {
                string r;
                // Stores and notifies when the key is missing or the name differs, so a first
                // assignment of null still writes a null entry.
                if (!Properties.TryGetValue("ReportFile", out r) || r != value)
                {
                    Properties["ReportFile"] = value;
                    ChangeEntityState();
                    RaiseNotifyPropertyChanged("ReportFile");
                }
            }
        }

        public ReportViewerType ViewerType
        {
            get
            {
                string r;
                if (Properties.TryGetValue("ViewerType", out r))
                {
                    // The setter stores the enum's integer value as text. Text that is not a
                    // number makes Convert.ToInt32 throw, and a missing key falls back to CR.
                    return (ReportViewerType)System.Convert.ToInt32(r);
                }
                return ReportViewerType.CR;
            }
            set
            {
                // The comparison is on the integer text, not the enum. After one assignment, a
                // second equal assignment finds the same text and stores nothing and raises
                // nothing.
                var r = ((int)value).ToString();
                string cur;
                if (!Properties.TryGetValue("ViewerType", out cur) || cur != r)
                {
                    Properties["ViewerType"] = r;
                    ChangeEntityState();
                    RaiseNotifyPropertyChanged("ViewerType");
                }
            }
        }

        /// <summary>
        /// This auto-property sits outside the Properties dictionary, so setting it changes no
        /// State and raises no notification.
        /// </summary>
        [DataMember]
        public BinaryResultEntity ReportFileContent { get; set; }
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
        /// Handlers go to both this wrapper's delegate and the wrapped item's event, so
        /// report-setting changes and common-property changes both reach them. Removal undoes both.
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
        /// Notifies only for the two report settings. State is handled separately by
        /// ChangeEntityState, which the setters call first.
        /// </summary>
        void RaiseNotifyPropertyChanged(string propName)
        {
            switch (propName)
            {
                case "ReportFile":
                case "ViewerType":
                    if (mPropertyChanged != null)
                    {
                        mPropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
                    }
                    break;
            }
        }

        /// <summary>
        /// Only Unchanged moves to Modified, so any other state set earlier is kept.
        /// </summary>
        void ChangeEntityState()
        {
            if (this.State == EntityState.Unchanged)
                this.State = EntityState.Modified;
        }

        #endregion


        #region Operatori

        /// <summary>
        /// Operatore per convertire ScriptReportEntity nel MenuItemEntity
        /// </summary>
        public static explicit operator MenuItemEntity(ScriptReportMenuItemEntity d)
        {
            // Returns the wrapped instance itself, so the report settings are already in its
            // Properties. A null argument throws.
            return d.mMenuItem;
        }

        #endregion
    }
}
