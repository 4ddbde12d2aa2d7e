/*
 * A modal list of VBScript modules read from an IModuleEditor, with search, create, delete and
 * editing in a separate script editor window. Loading follows the same pattern as the menu item
 * window: a thread-pool read, then an ObservableCollection bound on the dispatcher, with the busy
 * indicator shown around the work. Opening a module loads its body by name when it is empty, then
 * shows it in one editor window that is created on demand and reused until it closes. The editor's
 * validate and save delegates call back into Check and Update. mOpenedModule links a save to the
 * entity being edited, and a successful save rereads and rebinds the list.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Designer
{
    /// <summary>
    /// SelectModuleItemWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SelectModuleItemWindow : SelectionWindowBase, IUIModulesEditor, IDesignerPropertyTypeEditorComponent
    {
        /// <summary>
        /// This is the data source for Read, Check, Update and ShowInputBox. OnDispose sets it to
        /// null.
        /// </summary>
        private IModuleEditor mDAL;
        /// <summary>
        /// It is created by the first OpenScriptEditor call and reused for later opens. It is
        /// disposed and set to null when its window closes or when this window is disposed.
        /// </summary>
        private IScriptEditorWindow mScriptEditorWindow;
        /// <summary>
        /// This holds the entity whose script the editor is showing. SaveScriptEditorResult writes
        /// the saved body into it, so it must be set before the editor's Show call.
        /// </summary>
        private ModuleVBScriptEntity mOpenedModule;

        string IDesignerPropertyTypeEditorComponent.ResolveComponentKey { get; set; }

        IDesignerPropertyTypeEditorComponent iDesignerPropertyTypeEditorComponent => this;

        public SelectModuleItemWindow(IModuleEditor dal) 
        {
            mDAL = dal;
            InitializeComponent();
        }

        private void SetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = true, CancellationToken);
        }

        private void UnsetBusyIndicator()
        {
            this.Dispatcher.SafeInvoke(() => busyIndicator.IsBusy = false, CancellationToken);
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);

            btnNew.IsEnabled = false;
            srcModalItems.IsEnabled = false;
            SetBusyIndicator();
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    var moduleList = mDAL.Read();
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        btnNew.IsEnabled = true;
                        srcModalItems.IsEnabled = true;
                        srcModalItems.ItemsSource = new ObservableCollection<ModuleVBScriptEntity>(moduleList);
                        srcModalItems.FilterItem = FilterItem;
                        srcModalItems.SelectedIndex = 0;
                    }, CancellationToken);
                }
                finally
                {
                    UnsetBusyIndicator();
                }
            }, CancellationToken);
        }

        /// <summary>
        /// 过滤点击项
        /// </summary>
        private bool FilterItem(string text, object item)
        {
            // Deleted modules are always hidden. Any other module passes when its name contains
            // the text, ignoring case, and items that are not modules always pass.
            if (item is ModuleVBScriptEntity itemEntity)
            {
                return itemEntity.State != EntityState.Deleted && itemEntity.Name.ToLower().Contains(text.ToLower());
            }
            return true;
        }

        void IUIModulesEditor.Open()
        {
            ShowDialog();
        }

        private void CommandBinding_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = true;
        }

        private void CommandBinding_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            var moduleEntity = srcModalItems.SelectedItem as ModuleVBScriptEntity;
            if (moduleEntity != null)
            {
                if (e.Command == ApplicationCommands.Open)
                {
                    ThreadPoolHelper.QueueUserWorkItem(() =>
                    {
                        // The body is fetched by module name only when it is empty, and a null
                        // result becomes an empty string. The state goes back to Unchanged because
                        // loading the body is not an edit. The editor is then opened on the
                        // dispatcher because it is a window.
                        if (string.IsNullOrEmpty(moduleEntity.Body))
                        {
                            SetBusyIndicator();
                            var contnet = this.mDAL.Read(moduleEntity.Name);
                            moduleEntity.Body = contnet ?? string.Empty;
                            moduleEntity.State = EntityState.Unchanged;
                            UnsetBusyIndicator();
                        }
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            OpenScriptEditor(moduleEntity);
                        }, CancellationToken);
                    }, CancellationToken);
                }


                if (e.Command == ApplicationCommands.Delete)
                {
                    var msgBoxResult = MessageBox.Show(new TextItem("Sei sicuro di voler eliminare il modulo '{0}'?", -1, new[] { moduleEntity.Name }).Text, new TextItem("Cancellazione").Text, MessageBoxButton.YesNo);
                    if (msgBoxResult == MessageBoxResult.Yes)
                    {
                        moduleEntity.State = EntityState.Deleted;
                        SetBusyIndicator();
                        ThreadPoolHelper.QueueUserWorkItem(() =>
                        {
                            try
                            {
                                var result = this.mDAL.Update(moduleEntity);
                                // When Update reports errors, their texts are joined one per line
                                // into a single message box, and the list is not refreshed.
                                if (result.MessageList.HasErrors)
                                {
                                    MessageBox.Show(
                                        string.Join(Environment.NewLine, result.MessageList
                                        .Select(a => a.Text).ToArray()), "Operazione fallita", MessageBoxButton.OK);
                                }
                                else
                                {
                                    this.Dispatcher.SafeInvoke(() =>
                                    {
                                        // The refresh reapplies FilterItem, which now hides the
                                        // deleted module.
                                        CollectionViewSource.GetDefaultView(srcModalItems.ItemsSource).Refresh();
                                    }, CancellationToken);
                                }
                            }
                            finally
                            {
                                UnsetBusyIndicator();
                            }
                        }, CancellationToken);
                    }
                }
            }
        }

        private void BtnNew_Click(object sender, RoutedEventArgs e)
        {
            // The name prompt runs on a worker thread, and a null or empty name ends the action.
            // The new entity is marked Added and goes straight into the editor. It is not added to
            // the list here; the list picks it up when a save rereads it.
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                var name = this.mDAL.ShowInputBox(new TextItem("Inserire il nome del nuovo modulo"));
                if (!string.IsNullOrEmpty(name))
                {
                    var entity = new ModuleVBScriptEntity()
                    {
                        Name = name,
                        Body = string.Empty,
                    };

                    entity.State = EntityState.Added;
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        OpenScriptEditor(entity);
                    }, CancellationToken);
                }
            }, CancellationToken);
        }


        private void OpenScriptEditor(ModuleVBScriptEntity moduleEntity)
        {
            // The link to the previous module is cleared first and set again just before Show, so
            // saves from the editor always target the module shown last.
            this.mOpenedModule = null;
            if (this.mScriptEditorWindow == null)
            {
                // The editor type is resolved at run time from an assembly-qualified name. If the
                // result is a Window, it is owned by this window, maximized, and its Closed event
                // is hooked so the instance can be discarded.
                this.mScriptEditorWindow = TypeHelper.Create("Pellarex.EstroAF.ScriptEditor.ScriptEditorWindow, WpfScriptEditor") as IScriptEditorWindow;
                if (this.mScriptEditorWindow is Window window)
                {
                    window.Owner = this;
                    window.WindowState = WindowState.Maximized;
                    window.Closed += ScriptWindow_Closed;
                }

                // The editor's validate and save actions call back into this window, which
                // forwards them to the data source.
                this.mScriptEditorWindow.ScriptValidateDelegate = CheckScriptEditorResult;
                this.mScriptEditorWindow.ScriptSaveDelegate = SaveScriptEditorResult;
            }

            var definition = new ScriptEditorDefinition()
            {
                Config = new ScriptConfigDefinition()
                {
                    ItemName = moduleEntity.Name
                },
                ScriptContent = moduleEntity.Body,
                IsModule = true,
            };

            this.mOpenedModule = moduleEntity;
            // FakeConfig supplies only the module name, and its HasTemplate is always false.
            this.mScriptEditorWindow.Show(moduleEntity, new FakeConfig() { ItemName = moduleEntity.Name }, definition);
        }

        private ScriptCheckResult CheckScriptEditorResult(ScriptEditorDefinition definition)
        {
            return this.mDAL.Check(definition);
        }

        private ResultEntity SaveScriptEditorResult(ScriptEditorDefinition definition)
        {
            // A save copies the editor text into the tracked entity and calls Update. The result
            // goes back to the editor whether it succeeds or fails. Only on success is the state
            // reset to Unchanged and the list reread and rebound.
            this.mOpenedModule.Body = definition.ScriptContent;
            var result = mDAL.Update(this.mOpenedModule);
            if (!result.MessageList.HasErrors)
            {
                this.mOpenedModule.State = EntityState.Unchanged;
                //刷新列表内容
                SetBusyIndicator();
                var updatedList = this.mDAL.Read();
                this.Dispatcher.SafeInvoke(() =>
                {
                    srcModalItems.ItemsSource = new ObservableCollection<ModuleVBScriptEntity>(updatedList);
                    // The reread list holds new instances, so the saved module is found again by
                    // Name. For example, saving a new module named "Utils" rebinds the list and
                    // selects the fresh "Utils" entry.
                    var item = updatedList.FirstOrDefault(a => a.Name == this.mOpenedModule.Name);
                    if (item != null)
                    {
                        srcModalItems.SelectedItem = item;
                    }
                }, CancellationToken);
                UnsetBusyIndicator();
            }
            return result;
        }

        private void ScriptWindow_Closed(object sender, EventArgs e)
        {
            Window window = sender as Window;
            if (window != null)
            {
                // Unhooking Closed and setting the field to null make the next OpenScriptEditor
                // call build a new editor.
                window.Closed -= ScriptWindow_Closed;
            }

            var dispose = this.mScriptEditorWindow as IDisposable;
            dispose?.Dispose();
            this.mScriptEditorWindow = null;
        }

        protected override void OnDispose()
        {
            base.OnDispose();
            var dispose = this.mScriptEditorWindow as IDisposable;
            dispose?.Dispose();
            this.mScriptEditorWindow = null;
            this.mDAL = null;
        }

        /// <summary>
        /// A minimal ITemplateConfig passed to the editor. It carries only ItemName, leaves
        /// Templates unset, and its HasTemplate reports false and ignores assignments.
        /// </summary>
        class FakeConfig : ITemplateConfig
        {
            public string ItemName { get; set; }

            public List<TemplateEntity> Templates { get; set; }

            public bool HasTemplate { get => false; set { } }
        }
    }
}
