/*
 * A modal window that lists paged data rows with a leading checkbox column and marks the rows
 * whose key is among the entity's selected values. The "InitFromEntity" command reads the entity,
 * marks the selections and builds column definitions, either generated from the table's columns or
 * parsed from the entity's XML. It then subscribes to the data's PropertyChanged so the marks are
 * reapplied when the page data changes. Dispose removes that handler.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Xml;

namespace Pellarex.EstroAF.WPF {
    /// <summary>
    /// Interaction logic for DataQueryValueSelector.xaml
    /// </summary>
    public partial class DataQueryValueSelector : WindowModalBase 
    {
        public DataQueryValueSelector()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only "InitFromEntity" is handled here, and it is marked processed even when no entity is
        /// found; every other command goes to the base class.
        /// </summary>
        protected override object OnUICommandExecute(IUICommand command) {
            if (command.Key == "InitFromEntity") {
                DataQueryValueSelectorEntity entity = GetEntity<DataQueryValueSelectorEntity>();
                if (entity != null) {
                    SetIsSelectedOnPage(entity);
                    // UI changes run through the Dispatcher with the window's CancellationToken,
                    // and the description and header change apply only when the list uses a
                    // GridView.
                    this.Dispatcher.SafeInvoke(() => {
                        if (lstValues.View is GridView) {
                            lstValues.Description = entity.Description;
                            lstValues.HideSelectDefinitionHeader();
                        }
                    }, CancellationToken);

                    IPagedData data = entity.Values;
                    if (data != null) {
                        if (data.Filters != null && data.Filters.Count > 0)
                            lstValues.SetExternalFilter(data.Filters);

                        if (string.IsNullOrEmpty(entity.ColumnDefinitions)) {
                            int i = 0;
                            // The "N°" column is always hidden; every other column is visible
                            // until the counter passes 15. For example, the 15th such column sees
                            // i = 14 and is shown, while the 16th sees i = 15 and is hidden.
                            ColumnDefinitions colDefinitions = ColumnDefinitionBuilder.CreateDefinitions(data.DataTable.Columns, c => {
                                if (c.ColumnName != "N°")
                                    return i++ < 15; // Meaning anything below 15 visible columns is included
                                return false;
                            });

                            // An existing integer IsSelected column is removed so that the select
                            // column inserted at index 0 is the only one bound to that property.
                            var selectDefintion = colDefinitions.FirstOrDefault(a => a is IntegerDefinition && a.Property == "IsSelected");

                            if (selectDefintion != null)
                                colDefinitions.Remove(selectDefintion);

                            colDefinitions.Insert(0, new SelectDefinition() { Description = " " , PixelWidth = 36, Property = "IsSelected"});

                            this.Dispatcher.SafeInvoke(() => {
                                ((IListBinding)this.lstValues).SetColumnDefinitions(colDefinitions);
                            }, CancellationToken);

                        } else {
                            XmlDocument doc = null;

                            // A parse failure is reported to the user through ShowUserMessage
                            // instead of being rethrown.
                            try {
                                doc = new XmlDocument();
                                doc.LoadXml(entity.ColumnDefinitions);
                            } catch (XmlException e) {
                                this.ShowUserMessage(e);
                            }

                            var colDefinitions = ColumnDefinitionBuilder.ConvertToColumnDefinition(doc.FirstChild, true);

                            // The select column is prepended here as well, 36 pixels wide and
                            // bound to IsSelected.
                            colDefinitions.Insert(0, new SelectDefinition() { Description = " ", PixelWidth = 36, Property = "IsSelected" });

                            this.Dispatcher.SafeInvoke(() => {
                                ((IListBinding)this.lstValues).SetColumnDefinitions(colDefinitions);
                            }, CancellationToken);
                        }
                        ((INotifyPropertyChanged)data).PropertyChanged += Data_PropertyChanged;
                    }
                }
                command.Processed = true;
                return null;
            }
            return base.OnUICommandExecute(command);
        }

        /// <summary>
        /// Only a "Data" change, such as a new page being loaded, triggers the marks being
        /// reapplied; other property names are ignored.
        /// </summary>
        private void Data_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e) {
            if (e.PropertyName == "Data") {
                var entity = GetEntity<DataQueryValueSelectorEntity>();
                SetIsSelectedOnPage(entity);
            }
        }

        /// <summary>
        /// Makes the UniqueKey column the table's primary key so that Rows.Find can look up each
        /// selected id. Ids whose string form is empty, or that have no row on the current page,
        /// are skipped. The selected values are iterated over a ToList snapshot.
        /// </summary>
        private void SetIsSelectedOnPage(DataQueryValueSelectorEntity entity) {
            if (entity != null) {
                IPagedData data = entity.Values;
                if (data != null) {
                    var col = data.DataTable.Columns[entity.UniqueKey];
                    data.DataTable.PrimaryKey = new[] { col };

                    foreach (var id in entity.SelectedValues.ToList()) {
                        if (Convert.ToString(id) != string.Empty) {
                            var row = data.DataTable.Rows.Find(id);
                            if (row != null)
                                row["IsSelected"] = TempTableColumnIsSelected.Selected;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The handler is detached from both the entity and its Values before base.Dispose runs.
        /// </summary>
        protected override void Dispose() {
            var entity = GetEntity<DataQueryValueSelectorEntity>();
            if (entity != null) {
                entity.PropertyChanged -= Data_PropertyChanged;
                if (entity.Values != null)
                    ((INotifyPropertyChanged)entity.Values).PropertyChanged -= Data_PropertyChanged;
            }
            base.Dispose();
        }
    }
}
