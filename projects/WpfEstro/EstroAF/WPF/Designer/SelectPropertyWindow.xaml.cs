/*
 * Shows a modal dialog where the user picks one property name from two tabbed, filterable lists,
 * built from an entity description read by an IPropertyEditor resolved through the designer
 * context. Open reads the entity for the given slave, keeps only the columns whose CLR type maps
 * to one of the requested DataType values, fills both search controls, hides any tab whose list is
 * empty and then blocks in ShowDialog. The OK handler builds the result from the selected tab, the
 * Cancel handler clears it, and IUIPropertyEditor.PropertiesEntity exposes it once the dialog has
 * closed.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// Interaction logic for SelectPropertyWindow.xaml
    /// </summary>
    public partial class SelectPropertyWindow : SelectionWindowBase, IUIPropertyEditor, IDesignerPropertyTypeEditorComponent
    {
        #region Membri Privati

        IPropertyEditor mLstProperties;
        /// <summary>
        /// Data types accepted by FilterColumn. Open sets this before any filtering, so
        /// FilterColumn must not run before Open.
        /// </summary>
        List<DataType> mDataTypes;
        #endregion
        #region Costruttori
        /// <summary>
        /// Inizializza il contesto e i componenti della finestra
        /// </summary>
        public SelectPropertyWindow(IPropertyEditor propertyEditor)
        {
            mLstProperties = propertyEditor;
            this.InitializeComponent();
            // In SDK editor mode the second tab and its search hint are retitled to refer to
            // extension fields.
            if (EstroAFDesignerContext.Current.IsEditorSDK)
            {
                TabItemNCP.Header = "Campi Estensioni";
                srcCustomViewName.Description = "Filtra il campo di Estensione";
            }
        }

        #endregion

        #region Delegate
        /// <summary>
        /// Case-insensitive substring match shared by both search controls. Items that are not
        /// strings always pass, and empty text matches every string because Contains("") is true.
        /// </summary>
        private bool FilterItemList(string text, object item)
        {
            var itemString = item as string;
            return itemString == null || itemString.ToLower().Contains(text.ToLower());
        }

        /// <summary>
        /// Maps each column's CLR type to a DataType and returns, in input order, the names of
        /// columns whose type is in mDataTypes. A null list gives an empty result. Example: with
        /// mDataTypes = [Int], the columns ("Id", Int32) and ("Name", String) give ["Id"].
        /// </summary>
        private List<string> FilterColumn(List<KeyValuePair<string, Type>> columns)
        {
            List<string> list = new List<string>();

            if (columns != null)
            {
                foreach (var column in columns)
                {
                    DataType dataType = DataType.None;
                    // Every enum type has System.Enum as its BaseType, so any enum column counts
                    // as Int.
                    if (typeof(Enum).IsAssignableFrom(column.Value.BaseType))
                    {
                        dataType = DataType.Int;
                    }
                    else
                    {
                        switch (column.Value.FullName)
                        {
                            case "System.String":
                                dataType = DataType.String;
                                break;
                            case "System.DateTime":
                                dataType = DataType.Date;
                                break;
                            case "System.Boolean":
                                dataType = DataType.Boolean;
                                break;
                            case "System.Int16":
                            case "System.Int32":
                            case "System.Int64":
                            case "System.Enum":
                                dataType = DataType.Int;                                
                                break;
                            case "System.Decimal":
                                dataType = DataType.Decimal;
                                break;
                            case "System.Double":
                                dataType = DataType.Double;
                                break;
                            // Unlisted types such as Guid or Byte keep DataType.None and are
                            // dropped below.
                            default:
                                break;
                        }
                    }

                    if (dataType != DataType.None && mDataTypes.Contains(dataType))
                        list.Add(column.Key);
                }
            }

            return list;
        }
        #endregion

        #region Implementazione Interfaccia IUIPropertyEditor

        /// <summary>
        /// Dialog result. The OK handler sets it and Cancel sets it to null; it stays null until
        /// one of them runs.
        /// </summary>
        public PropertieEntity mPropertySelected { get; set; }

        PropertieEntity IUIPropertyEditor.PropertiesEntity
        {
            get
            {
                return mPropertySelected;
            }
        }

        /// <summary>
        /// Key that Open uses to resolve the IPropertyEditor from the designer context, so it has
        /// to be assigned before Open is called.
        /// </summary>
        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey
        {
            get;
            set;
        }

        /// <summary>
        /// Lets the class read its own explicitly implemented ResolveComponentKey.
        /// </summary>
        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return this; } }


        /// <summary>
        /// Apre la finestra di selezione della proprietà
        /// </summary>
        void IUIPropertyEditor.Open(string propertyName, string slave, List<DataType> dataType)
        {
            PropertiesEntity rawEntity = null;
            // Stored before FilterColumn runs, because filtering reads it.
            mDataTypes = dataType;
            // If nothing is resolved, rawEntity stays null and both lists are set to empty lists
            // below.
            var propertiesDAL = EstroAFDesignerContext.Current.Resolve<IPropertyEditor>(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
            if (propertiesDAL != null)
            {
                rawEntity = propertiesDAL.Read(slave);
            }
            if (rawEntity != null)
            {
                // Entity properties fill the standard list and DB properties fill the custom list.
                srcStandardViewName.ItemsSource = FilterColumn(rawEntity.LstEntityProperties);
                srcCustomViewName.ItemsSource = FilterColumn(rawEntity.LstDBProperties);
            }
            else
            {
                srcStandardViewName.ItemsSource = new List<string>();
                srcCustomViewName.ItemsSource = new List<string>();
            }
            srcStandardViewName.FilterItem = FilterItemList;
            srcCustomViewName.FilterItem = FilterItemList;

            // An empty list hides its tab and selects the other one. If both lists are empty, both
            // tabs end up hidden and TabItemProperty stays selected.
            if (srcStandardViewName.Items.Count == 0)
            {
                TabItemProperty.Visibility = Visibility.Collapsed;
                TabItemNCP.IsSelected = true;
            }
            if (srcCustomViewName.Items.Count == 0)
            {
                TabItemNCP.Visibility = Visibility.Collapsed;
                TabItemProperty.IsSelected = true;
            }

            this.ShowDialog();
        }
        #endregion

        #region Event Handlers
        private void BtnOk_Click(object sender, RoutedEventArgs e)
        {
            mPropertySelected = new PropertieEntity();
            // The tab index decides which list supplies the name: index 0 reads srcCustomViewName
            // with IsEntityExtension false, and index 1 reads srcStandardViewName with it true.
            // With no item selected, PropertyName is null but the dialog still closes with true.
            if (tabContrl.SelectedIndex == 0)
            {
                mPropertySelected.PropertyName = srcCustomViewName.SelectedItem as string;
                mPropertySelected.IsEntityExtension = false;
            }
            if (tabContrl.SelectedIndex == 1)
            {
                mPropertySelected.PropertyName = srcStandardViewName.SelectedItem as string;
                mPropertySelected.IsEntityExtension = true;
            }
            this.DialogResult = true;
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Clearing the result makes PropertiesEntity return null after a cancel.
            mPropertySelected = null;
            this.DialogResult = false;
        }
        #endregion
    }
}
