/*
 * A modal WPF dialog that creates a view-name entity or edits a clone of an existing one. The
 * entity has ten numbered search keys, a main SQL query for key 1's list and extra SQL tabs for
 * keys bound to other lists. Show prepares the working entity, binds it as DataContext and
 * registers weak property-change listeners on every key, so ReceiveWeakEvent can seed EditField
 * and LabelField and mark the entity modified. The OK handler copies editor text into
 * ListNameEntities, aligns key list names, validates through the injected service and publishes
 * the result via ViewNameEntity. Restoring standard SQL asks IViewNameEditor on a pool thread and
 * writes back through the Dispatcher.
 */
using Pellarex.EstroAF.Designer;
using ICSharpCode.AvalonEdit;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using ControlTheme = Pellarex.EstroAF.WPF.Core.ControlTheme;

namespace Pellarex.EstroAF.WPF.Designer {
    /// <summary>
    /// Interaction logic for NewOrEditViewNameWindow.xaml
    /// </summary>
    public partial class NewOrEditViewNameWindow : Window, IWeakEventListener, IDesignerPropertyTypeEditorComponent {
        /// <summary>
        /// Injected validator; its result alone decides whether OK closes the dialog with a result.
        /// </summary>
        private IInputValidationService mValidationService;
        /// <summary>
        /// Source of the product-standard SQL used by RestoreSql, always called from a thread pool
        /// work item.
        /// </summary>
        private IViewNameEditor mViewDAL;
        /// <summary>
        /// Clone of the caller's entity, set only when editing; btnDeleteKey_Click reads its keys
        /// to restore original values instead of blanking them. Stays null for a new entity.
        /// </summary>
        private ViewNameEntity mInputEntityClone;
        /// <summary>
        /// Default collection view over the key grid, captured on first activation, with deleted
        /// keys filtered out.
        /// </summary>
        private ICollectionView mKeysView;

        /// <summary>
        /// Dependencies are stored before InitializeComponent, and the main editor gets SQL
        /// highlighting before any text is loaded into it by Show.
        /// </summary>
        public NewOrEditViewNameWindow(IInputValidationService validationService, IViewNameEditor viewDAL) {
            mValidationService = validationService;
            mViewDAL = viewDAL;
            InitializeComponent();
            TypeEditorHelper.ActivateSqlSyntax(this.txtSQL);
            // TryFindResource returns null when the key is not found, so a missing style leaves
            // the window unstyled instead of throwing.
            Style = (Style)TryFindResource("DesignerWindowStyle");
        }

        /// <summary>
        /// Outcome of the dialog: the edited entity after a successful OK, null after Cancel.
        /// </summary>
        public ViewNameEntity ViewNameEntity { get; private set; }
        /// <summary>
        /// Passed on to the SQL test window and the card selector so they resolve components with
        /// the same key as this window.
        /// </summary>
        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }
        /// <summary>
        /// Gives the class access to its own explicitly implemented interface members.
        /// </summary>
        private IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent { get { return this; } }
        /// <summary>
        /// Extra SQL tabs for keys whose list differs from key 1's; empty for a new entity.
        /// BtnOk_Click finds a tab by comparing its DataContext with a list entity.
        /// </summary>
        private List<TabItem> mOtherTabItems = new List<TabItem>();

        /// <summary>
        /// Hides Window.Show and opens the window modally. The caller's entity is not bound; the
        /// object returned by Clone is, and it reaches the caller only through ViewNameEntity after
        /// OK.
        /// </summary>
        public new bool? Show(ViewNameEntity entity) {
            ViewNameEntity viewNameEntity = null;
            if (entity == null) {
                viewNameEntity = CreateNewViewNameEntity();
            } else {
                viewNameEntity = (ViewNameEntity)entity.Clone();
                mInputEntityClone = (ViewNameEntity)entity.Clone();
                mOtherTabItems = DefineSqlKeyTabItems(viewNameEntity);
            }
            // Pads keys so that numbers 1 through 10 all exist; e.g. an entity holding keys 1 and
            // 3 gets blank Added keys 2 and 4–10. These keys are flagged catalog-origin in the SDK
            // editor and script-origin otherwise, the same flags ResetKeyEntity uses.
            for (short i = 1; i <= 10; i++) {
                if (viewNameEntity.Keys.FirstOrDefault(a=>a.Number == i) == null) {
                    if (EstroAFDesignerContext.Current.IsEditorSDK) {
                        viewNameEntity.Keys.Add(new ViewNameKeyEntity { Number = i, IsFromCatalog = true, ListName = string.Empty, State = EntityState.Added });
                    } else {
                        viewNameEntity.Keys.Add(new ViewNameKeyEntity { Number = i, IsFromScript = true, ListName = string.Empty, State = EntityState.Added });
                    }
                }
            }
            // Replaces the list with a sorted copy so the grid shows keys in number order after
            // padding appended some at the end.
            viewNameEntity.Keys = viewNameEntity.Keys.OrderBy(a => a.Number).ToList();
            this.DataContext = viewNameEntity;
            // When editing, ViewName is always locked. The other four fields are unlocked again
            // only for a non-override entity that comes from script or catalog.
            if (entity != null) {
                tbxViewName.IsReadOnly = true;
                tbxDescription.IsReadOnly = true;
                tbxCardItemName.IsReadOnly = true;
                tbxEditField.IsReadOnly = true;
                tbxLabelField.IsReadOnly = true;
                if(viewNameEntity.IsOverride == false) {
                    if(viewNameEntity.IsFromScript || viewNameEntity.IsFromCatalog) {
                        tbxDescription.IsReadOnly = false;
                        tbxCardItemName.IsReadOnly = false;
                        tbxEditField.IsReadOnly = false;
                        tbxLabelField.IsReadOnly = false;
                    }
                }
            }
            // Listeners are attached after padding and binding, so the setup above raises no
            // change notifications into ReceiveWeakEvent.
            viewNameEntity.Keys.ForEach(a => ListenPropertyChanged(a));
            if (EstroAFDesignerContext.Current.IsEditorSDK) {
                tbxFunctionality.Visibility = Visibility.Visible;
            }
            dgSearchKey.SelectedIndex = 0;
            // Loads the SQL of the list whose name matches key 1's, case-insensitively; the ?.
            // operators let null names be compared without throwing. A new entity has no lists, so
            // the editor keeps its XAML content.
            var dataFieldKey = viewNameEntity.Keys.FirstOrDefault(a => a.Number == 1);
            if (entity != null && dataFieldKey != null) {
                var listKey1 = entity.ListNameEntities.FirstOrDefault(a => a.ListName?.ToLower() == dataFieldKey.ListName?.ToLower());
                if (listKey1 != null) {
                    txtSQL.Text = listKey1.SQL;
                }
            }
            // Must be hooked before ShowDialog, which blocks until the window closes; the filter
            // is installed once the grid's ItemsSource is bound.
            Activated += NewOrEditViewNameWindow_Activated;
            return ShowDialog();
        }

        /// <summary>
        /// One-shot handler that unsubscribes itself at once, so reactivating the window does not
        /// reinstall the filter. The default view is the one the grid displays, so keys in Deleted
        /// state disappear from it.
        /// </summary>
        private void NewOrEditViewNameWindow_Activated(object sender, EventArgs e) {
            this.Activated -= NewOrEditViewNameWindow_Activated;
            var view = CollectionViewSource.GetDefaultView(dgSearchKey.ItemsSource);
            view.Filter = a => ((IUpdatableEntity)a).State != EntityState.Deleted;
            mKeysView = view;
        }

        /// <summary>
        /// Subscribes by property name to each settable property declared directly on
        /// ViewNameKeyEntity, excluding inherited ones; every notification arrives in
        /// ReceiveWeakEvent.
        /// </summary>
        private void ListenPropertyChanged(ViewNameKeyEntity a) {
            var properties = a.GetType().GetProperties().Where(x => x.SetMethod != null && x.DeclaringType == typeof(ViewNameKeyEntity));
            foreach (PropertyInfo item in properties) {
                PropertyChangedEventManager.AddListener(a, this, item.Name);
            }
        }

        /// <summary>
        /// Uses the same property filter as ListenPropertyChanged so it removes exactly the
        /// subscriptions that were added.
        /// </summary>
        private void RemovePropertyChanged(ViewNameKeyEntity a) {
            var properties = a.GetType().GetProperties().Where(x => x.SetMethod != null && x.DeclaringType == typeof(ViewNameKeyEntity));
            foreach (PropertyInfo item in properties) {
                PropertyChangedEventManager.RemoveListener(a, this, item.Name);
            }
        }

        /// <summary>
        /// A new entity starts as script-origin, in Added state, with empty key and list
        /// collections that Show then fills with ten keys.
        /// </summary>
        private ViewNameEntity CreateNewViewNameEntity() {
            return new ViewNameEntity() {
                IsFromScript = true,
                Keys = new List<ViewNameKeyEntity>(),
                ListNameEntities = new List<ViewListNameEntity>(),
                State = EntityState.Added
            };
        }

        /// <summary>
        /// Key 1 must exist for First to succeed; Show's padding ensures it does.
        /// </summary>
        private void BtnOk_Click(object sender, RoutedEventArgs e) {
            var entity = (ViewNameEntity)DataContext;
            ViewNameKeyEntity dataFieldKey = entity.Keys.First(a => a.Number == 1);
            // Lower-cased comparison; a list entity whose ListName is null would throw here.
            ViewListNameEntity viewList = entity.ListNameEntities.FirstOrDefault(a => a.ListName.ToLower() == dataFieldKey.ListName.ToLower());
            // The text is trimmed and only a real change marks the entity Modified; an Added
            // entity keeps that state.
            if (viewList != null) {
                string newSQL = txtSQL.Text.Trim();
                if (viewList.SQL != newSQL) {
                    viewList.SQL = newSQL;
                    if (entity.State != EntityState.Added) {
                        entity.State = EntityState.Modified;
                    }
                }
            } else {
                // No list matches key 1 (e.g. a new view "CLIENTI" whose key 1 has an empty list
                // name): a list named after the view is added with the text as typed, and key 1 is
                // repointed to "CLIENTI".
                entity.ListNameEntities.Add(new ViewListNameEntity {
                    ListName = entity.ViewName,
                    SQL = txtSQL.Text,
                    State = EntityState.Added,
                });
                dataFieldKey.ListName = entity.ViewName;
                if (entity.State != EntityState.Added) {
                    entity.State = EntityState.Modified;
                }
            }
            // Each key with a Field takes the stored casing of its matching list; a key whose list
            // name matches none is moved onto key 1's list.
            foreach (var key in entity.Keys.Where(a => !string.IsNullOrEmpty(a.Field))) {
                var listNameDefined = entity.ListNameEntities.FirstOrDefault(a => a.ListName.ToLower() == key.ListName.ToLower());
                key.ListName = listNameDefined?.ListName ?? dataFieldKey.ListName;
                //Se ho aggiornato la sql di una chiave non principale, allora devo salvare il viewname
                TabItem tabelementDefined = mOtherTabItems.FirstOrDefault(a => a.DataContext == listNameDefined);
                if (tabelementDefined != null) {
                    // If no TextEditor is found in the tab's grid, the list keeps its previous
                    // SQL.
                    var textEdit = WpfUtility.FindVisualChild<TextEditor>((tabelementDefined.Content as Grid));
                    if (textEdit != null) {
                        listNameDefined.SQL = textEdit.Text;
                    }
                }
                // Any referenced list that is not Unchanged sets the whole entity to Modified.
                if (listNameDefined != null && listNameDefined.State != EntityState.Unchanged) {
                    entity.State = EntityState.Modified;
                }
            }
            // An empty label falls back to the edit field before validation runs.
            if (string.IsNullOrEmpty(entity.LabelField)) {
                entity.LabelField = entity.EditField;
            }
            var messages = mValidationService.Validate(entity);
            if (!messages.HasErrors) {
                if (!EstroAFDesignerContext.Current.IsEditorSDK) {
                    //L'entità FP per HW non è più overridable, quindi se non ha un padre, automaticamente il SD gestisce la creazione
                    //mettendolo in IsFromScript
                    entity.IsFromScript = true;
                }
                // The entity is published and detached from the bindings before DialogResult =
                // true closes the modal window.
                ViewNameEntity = entity;
                this.DataContext = null;
                DialogResult = true;
                return;
            }
            // Errors are listed one per line under a heading; a null message text is written as an
            // empty line.
            StringBuilder builder = new StringBuilder();
            builder.AppendLine("Correggere i seguenti errori:");
            foreach (MessageItem item in messages) {
                builder.AppendLine(item.Text ?? "");
            }
            MessageBox.Show(builder.ToString(), "Validazione");
            // DataContext is left in place so the user can correct the entries.
            DialogResult = null;
        }

        /// <summary>
        /// Clears the result so the caller sees null, then DialogResult = false closes the dialog.
        /// </summary>
        private void BtnCancel_Click(object sender, RoutedEventArgs e) {
            ViewNameEntity = null;
            this.DataContext = null;
            DialogResult = false;
        }

        /// <summary>
        /// Returns one error when ViewName is null or empty, otherwise an empty list.
        /// </summary>
        private MessageList ValidateEntity(ViewNameEntity entity) {
            MessageList list = new MessageList();
            if (string.IsNullOrEmpty(entity.ViewName)) {
                list.Add(new MessageItem("Definire il nome della vista", -1, MessageType.Error));
            }
            return list;
        }

        private void LinkEditorSql_Click(object sender, RoutedEventArgs e) {
            string sql = txtSQL.Text;
            TestSql(sql);
        }

        /// <summary>
        /// The test window is modal and owned by this one, with the same resolve key; only a true
        /// result writes window.SQL into txtSQL.
        /// </summary>
        private void TestSql(string sql) {
            var window = new TestSQLWindow(sql);
            window.Owner = this;
            (window as IDesignerPropertyTypeEditorComponent).ResolveComponentKey = iDesignerPropertyTypeEditorComponent.ResolveComponentKey;
            bool? result = window.ShowDialog();
            if (result.HasValue && result.Value) {
                txtSQL.Text = window.SQL;
            }
        }

        /// <summary>
        /// For a Field change, key 1 seeds EditField and key 2 seeds LabelField, each only while
        /// the target is empty. For example, typing "CODICE" as key 1's field with no EditField
        /// sets EditField to "CODICE". Any other property change on any key just marks the entity
        /// Modified. Returning true reports the event as handled to the weak event manager.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e) {
            if (managerType == typeof(PropertyChangedEventManager)) {
                var eventArgs = (PropertyChangedEventArgs)e;
                var sourceKey = (ViewNameKeyEntity)sender;
                var entity = (ViewNameEntity)this.DataContext;
                if (entity != null && sourceKey != null) {
                    if ((eventArgs.PropertyName == nameof(ViewNameKeyEntity.Field)) &&
                       string.IsNullOrEmpty(entity.EditField) &&
                       sourceKey.Number == 1) {
                        entity.EditField = sourceKey.Field;
                    }
                    if ((eventArgs.PropertyName == nameof(ViewNameKeyEntity.Field)) &&
                      string.IsNullOrEmpty(entity.LabelField) &&
                      sourceKey.Number == 2) {
                        entity.LabelField = sourceKey.Field;
                    }
                    entity.State = EntityState.Modified;
                }
            }
            return true;
        }

        /// <summary>
        /// Listeners are removed only while DataContext still holds the entity.
        /// </summary>
        protected override void OnClosed(EventArgs e) {
            var entity = (ViewNameEntity)DataContext;
            if (entity != null) {
                entity.Keys.ForEach(a => RemovePropertyChanged(a));
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// On a commit, a key with neither description nor field takes the editor's text as its
        /// description and is marked Include. A key without a list name is then given the first
        /// list's name, if any list exists.
        /// </summary>
        private void DgSearchKey_CellEditEnding(object sender, DataGridCellEditEndingEventArgs e) {
            if (e.EditAction == DataGridEditAction.Commit) {
                var key = e.Row.DataContext as ViewNameKeyEntity;
                if (key != null) {
                    if (string.IsNullOrEmpty(key.Description) && string.IsNullOrEmpty(key.Field)) {
                        TextBox txt = e.EditingElement as TextBox;
                        if (txt != null) {
                            key.Description = txt.Text;
                            key.Include = true;
                        }
                    }
                    if (string.IsNullOrEmpty(key.ListName)) {
                        var entity = this.DataContext as ViewNameEntity;
                        if (entity != null) {
                            ViewListNameEntity viewListName = entity.ListNameEntities.FirstOrDefault();
                            if (viewListName != null) {
                                key.ListName = viewListName.ListName;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Outside the SDK editor, and when editing, the key's original copy decides: a purely
        /// script-added key is blanked and the entity marked Modified. Any other key gets its
        /// original values copied back and loses the script flag. Keys with no original (such as
        /// padded ones), SDK mode and new entities are simply blanked.
        /// </summary>
        private void btnDeleteKey_Click(object sender, RoutedEventArgs e) {
            object entityClicked = ((Button)sender).DataContext;
            var keyEntity = entityClicked as ViewNameKeyEntity;
            if (keyEntity != null) {
                var entity = this.DataContext as ViewNameEntity;
                if (entity != null) {
                    if (EstroAFDesignerContext.Current.IsEditorSDK == false && mInputEntityClone != null) {
                        var clonedKey = mInputEntityClone.Keys.FirstOrDefault(a => a.Number == keyEntity.Number);
                        if (clonedKey != null) {
                            if (clonedKey.IsFromScript && !clonedKey.IsFromCatalog && !clonedKey.IsOverride) {
                                ResetKeyEntity(keyEntity);
                                entity.State = EntityState.Modified;
                            } else {
                                EntityMapper.Copy(clonedKey, keyEntity);
                                keyEntity.IsFromScript = false;
                            }
                        } else {
                            ResetKeyEntity(keyEntity);
                        }
                    } else {
                        ResetKeyEntity(keyEntity);
                    }
                }
            }
        }

        /// <summary>
        /// The key stays in the list as an Added blank placeholder rather than being removed. Its
        /// origin flags follow the same mode rule as the padding in Show.
        /// </summary>
        private static void ResetKeyEntity(ViewNameKeyEntity keyEntity) {
            keyEntity.Include = false;
            if (EstroAFDesignerContext.Current.IsEditorSDK) {
                keyEntity.IsFromCatalog = true;
                keyEntity.IsFromScript = false;
            } else {
                keyEntity.IsFromCatalog = false;
                keyEntity.IsFromScript = true;
            }
            keyEntity.Field = null;
            keyEntity.Description = null;
            keyEntity.ListName = string.Empty;
            keyEntity.Table = null;
            keyEntity.State = EntityState.Added;
        }

        /// <summary>
        /// Rules are chosen by the column header text, so a renamed header changes which rule
        /// applies.
        /// </summary>
        private void DgSearchKey_BeginningEdit(object sender, DataGridBeginningEditEventArgs e) {
            var entity = e.Row.DataContext as ViewNameKeyEntity;
            if(entity != null) {
                var col = (DataGridColumn)e.Column;
                string header = Convert.ToString(col.Header);
                switch (header) {
                    // In either mode, a key already from the current origin (catalog in SDK,
                    // script otherwise) is locked; other keys can be included except key 1.
                    case "Includi":
                        if (EstroAFDesignerContext.Current.IsEditorSDK) {
                            if (entity.IsFromCatalog == false) {
                                //Inserimento chiave 1 non consentita dall'editor sdk se non proviene da uno screll
                                e.Cancel = entity.Number == 1;
                            } else {
                                e.Cancel = true;
                            }
                            return;
                        } else {
                            if (entity.IsFromScript == false) {
                                //Inserimento chiave 1 non consentita dall'editor se non proviene dal pacchetto
                                e.Cancel = entity.Number == 1;
                            } else {
                                e.Cancel = true;
                            }
                            return;
                        }
                    case "Numero":
                    case "Campo":
                    case "Descrizione":
                    case "Tabella":
                        // The listed data columns fall through to the key's IsReadOnly flag; any
                        // other column is always editable.
                        break;
                    default:
                        return;
                }
                e.Cancel = entity.IsReadOnly;
            }
        }

        /// <summary>
        /// The card selector uses this window's resolve key; an empty selection leaves CardItemName
        /// unchanged.
        /// </summary>
        private void BtnOpenCardSelector_Click(object sender, RoutedEventArgs e) {
            var entity = this.DataContext as ViewNameEntity;
            if (entity != null) {
                var descriptor = new DesignerWindowManager(iDesignerPropertyTypeEditorComponent.ResolveComponentKey);
                var result = descriptor.ShowCardList(entity.CardItemName)
                ;
                if (string.IsNullOrEmpty(result) == false) {
                    entity.CardItemName = result;
                }
            }
        }

        /// <summary>
        /// Tabs exist only when keys span more than one list name, case-insensitively. Each key
        /// whose list differs from key 1's and has a matching list entity gets one tab. It runs on
        /// the unpadded clone, before DataContext is set, and adds each tab both to the tab control
        /// and to the returned list.
        /// </summary>
        private List<TabItem> DefineSqlKeyTabItems(ViewNameEntity clonedEntity) {
            List<TabItem> items = new List<TabItem>();
            if (clonedEntity.Keys.GroupBy(a => a.ListName.ToLower()).Count() > 1) {
                var listNameKey1 = clonedEntity.Keys.Where(a => a.Number == 1).First().ListName;
                foreach (var key in clonedEntity.Keys.Where(a => a.ListName.ToLower() != listNameKey1.ToLower())) {
                    var listNameEntity = clonedEntity.ListNameEntities.FirstOrDefault(a => a.ListName.ToLower() == key.ListName.ToLower());
                    if (listNameEntity != null) {
                        var tabKeyItem = CreateSqlKeyTabItem(key, listNameEntity);
                        items.Add(tabKeyItem);
                        keyTabControl.Items.Add(tabKeyItem);
                    }
                }
            }
            return items;
        }

        private TabItem CreateSqlKeyTabItem(ViewNameKeyEntity key, ViewListNameEntity listNameEntity) {
            // The header carries the key number, e.g. "Sql Chiave 3"; DataContext is the list
            // entity that BtnOk_Click matches against.
            TabItem tabSqlKey = new TabItem { Header = $"Sql Chiave {key.Number}", DataContext = listNameEntity };
            Grid grid = new Grid();
            // Row 0 (auto) holds the right-aligned editor link, the left-aligned restore link and
            // the centred notice; row 1 (star) holds the bordered editor.
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            tabSqlKey.Content = grid;
            Border border = new Border {
                Margin = new Thickness(8),
                BorderBrush = ControlTheme.ThemedResources.ControlBackground,
                BorderThickness = new Thickness(1),
                MinHeight = 120,
            };
            Grid.SetRow(border, 1);
            //Sql
            TextEditor txtEditor = new TextEditor {
                Padding = new Thickness(2, 0, 2, 0),
                ShowLineNumbers = true,
                LineNumbersForeground = txtSQL.Foreground,
                WordWrap = true,
                BorderThickness = new Thickness(1),
                BorderBrush = ControlTheme.ThemedResources.ControlBorder,
                MinHeight = 120
            };
            // The text is not bound; BtnOk_Click reads it back from the editor.
            txtEditor.Text = listNameEntity.SQL;
            border.Child = txtEditor;
            TypeEditorHelper.ActivateSqlSyntax(txtEditor);
            // Editor SQL
            grid.Children.Add(border);
            TextBlock txtEditor_Sql = new TextBlock {
                Padding = new Thickness(2, 0, 2, 0),
                Margin = new Thickness(0, 8, 9, 0),
                HorizontalAlignment = HorizontalAlignment.Right
            };
            Hyperlink txtEditor_Sql_editor = new Hyperlink();
            txtEditor_Sql_editor.Inlines.Add("Editor SQL ");
            // Sends this tab's text to the SQL test window.
            txtEditor_Sql_editor.Click += (sender, arg) => {
                TestSql(txtEditor.Text);
            };
            KeyboardNavigation.SetIsTabStop(txtEditor_Sql_editor, false);
            txtEditor_Sql.Inlines.Add(txtEditor_Sql_editor);
            grid.Children.Add(txtEditor_Sql);

            TextBlock txtEditor_Sql_restore = new TextBlock {
                Padding = new Thickness(2, 0, 2, 0),
                Margin = new Thickness(8, 8, 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left
            };
            Hyperlink txtEditor_Sql_editor_hyper = new Hyperlink();
            txtEditor_Sql_editor_hyper.Inlines.Add("Ripristina SQL ");
            txtEditor_Sql_editor_hyper.Click += (sender, arg) => {
                // ViewName is read at click time, while the list name is the one captured when the
                // tab was built.
                var entity = this.DataContext as ViewNameEntity;
                if (entity != null) {
                    RestoreSql(entity.ViewName, listNameEntity.ListName, txtEditor);
                }
            };
            KeyboardNavigation.SetIsTabStop(txtEditor_Sql_editor_hyper, false);
            txtEditor_Sql_restore.Inlines.Add(txtEditor_Sql_editor_hyper);
            grid.Children.Add(txtEditor_Sql_restore);

            grid.Children.Add(new TextBlock {
                Text = $"Per il corretto funzionamento dell'applicativo, la Sql personalizzata deve contenere la chiave di ricerca {key.Number} e la chiave di ricerca 1",
                Margin = new Thickness(8),
                HorizontalAlignment = HorizontalAlignment.Center,
                FontWeight = FontWeights.Bold
            });
            return tabSqlKey;
        }

        /// <summary>
        /// Restores the main editor using key 1's list name.
        /// </summary>
        private void linkSetStandardQuery_Click(object sender, RoutedEventArgs e) {
            var entity = this.DataContext as ViewNameEntity;
            if (entity != null) {
                ViewNameKeyEntity dataFieldKey = entity.Keys.FirstOrDefault(a => a.Number == 1);
                if (dataFieldKey != null) {
                    RestoreSql(entity.ViewName, dataFieldKey.ListName, txtSQL);
                }
            }
        }

        /// <summary>
        /// Nothing happens unless the user confirms. The query runs on a pool thread and the editor
        /// is updated through Dispatcher.Invoke, because it belongs to the UI thread. A null result
        /// leaves the text unchanged, and the entity changes only when OK copies the text.
        /// </summary>
        private void RestoreSql(string viewName, string listName, TextEditor txtEditor) {
            if (MessageBox.Show("La SQL personalizzata sarà sovrascritta con quella standard di prodotto. Sei sicuro di voler procedere con il ripristino?", "Ripristino SQL", MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes) {
                return;
            }
            ThreadPoolHelper.QueueUserWorkItem(() => {
                string sql = mViewDAL.GetStandardQuery(viewName, listName);
                if (sql != null) {
                    Dispatcher.Invoke(() => {
                        txtEditor.Text = sql;
                    });
                }
            });
        }
    }
}
