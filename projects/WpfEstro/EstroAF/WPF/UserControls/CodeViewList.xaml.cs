/*
 * A WPF dialog control that shows a paged list of coded values and lets the user pick one row. On
 * load it asks the pager source for a page: the first page, or the one holding ValueToSelect. It
 * checks any column overrides against the returned table, binds the page to PART_List, and once
 * item containers exist either selects the wanted value or focuses the first row. Column
 * definitions are chosen whenever PagerSource is set: from the search key's XML, from the paged
 * data's columns, or later when data arrives. Picking a row or pressing Escape is reported through
 * ParentContainer.ChildResult. Grid-customization commands (save, remove, prepare designer, load
 * settings) go to the owning WindowBase, using a service client built for the current view.
 */
using Pellarex.EstroAF.Builder;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;

namespace Pellarex.EstroAF.WPF.UserControls
{
    using System;
    using System.Data;
    using System.Linq;
    using System.Threading;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;
    using System.Windows.Shell;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Xml;

    /// <summary>
    /// Interaction logic for CodeViewList.xaml
    /// </summary>
    public partial class CodeViewList : IDialogControl, IDisposable, IUICommandReceiver
    {
        #region Fields

        /// <summary>
        /// Cancelled first in Dispose. Its token is passed to dispatched work, to the service
        /// client and to the thread-pool call, so they can be dropped once the control is gone.
        /// </summary>
        protected CancellationTokenSource mCTS;

        /// <summary>
        /// Rebuilt in OnPagerSourceChanged for the current view name. It stays null until a
        /// non-null PagerSource is assigned while PART_List exists, and the customization commands
        /// and GetUserGridDefinitions read its Grid member.
        /// </summary>
        private CodeBrowserServiceClient mServiceClient;
        #endregion

        #region Constructor & destructor
        /// <summary>
        /// Escape is bound to ApplicationCommands.Close, whose handler ends the dialog with no
        /// selected row. The bindings and the Loaded hookup are skipped in the designer.
        /// </summary>
        public CodeViewList()
        {
            this.InitializeComponent();
            this.mCTS = new CancellationTokenSource();
            // Reserves room for 37 rows plus 30. With ContentHeight 20 this gives 20*37+30 = 770;
            // PredictSize later replaces it with a value based on the parent window.
            MinHeight = ControlTheme.ThemedResources.ContentHeight * 37 + 30;
            if (!WpfUtility.IsDesignMode(this))
            {
                InputBinding ib = new InputBinding(ApplicationCommands.Close, new KeyGesture(Key.Escape));
                this.InputBindings.Add(ib);
                CommandBinding cb = new CommandBinding(ApplicationCommands.Close, OnCommandExecuted, OnCommandCanExecute);
                this.CommandBindings.Add(cb);
                this.Loaded += CodeViewList_Loaded;
            }
        }

        private void CodeViewList_Loaded(object sender, RoutedEventArgs e)
        {
            // The handler detaches itself first, so the initial page read and binding run only on
            // the first Loaded event.
            this.Loaded -= CodeViewList_Loaded;
            PART_List.ShowFilterBar();
            this.PART_List.EnabledColumnConfiguration = this.EnabledColumnConfiguration;
            // When DoNotReadPage is set, the pager already holds its data and is bound directly.
            // The flag is cleared afterwards, so a later pager read goes through the normal path.
            if (!PagerSource.DoNotReadPage)
            {
                if (this.ValueToSelect == null)
                {
                    // The first page arrives asynchronously, and SetListPagerSource runs as its
                    // callback.
                    PagerSource.GetFirstPageAsync(SetListPagerSource, ExceptionHandler);
                }
                else
                {
                    // The pager is positioned on the page holding ValueToSelect.Value, so
                    // ItemContainerGenerator_StatusChanged can later find and select that row.
                    PagerSource.FindPageAsync(this.ValueToSelect.Value, SetListPagerSource);
                }
            }
            else
            {
                SetListPagerSource();
            }

            this.PagerSource.DoNotReadPage = false;
        }

        /// <summary>
        /// Removing before adding keeps exactly one StatusChanged subscription, even when this runs
        /// more than once.
        /// </summary>
        private void SetListPagerSource()
        {
            this.PART_List.ItemContainerGenerator.StatusChanged -= this.ItemContainerGenerator_StatusChanged;
            this.PART_List.ItemContainerGenerator.StatusChanged += this.ItemContainerGenerator_StatusChanged;

            var listColumns = this.PART_List as IListBinding;
            
            // The column check runs only when the list has override definitions and the pager
            // already has a DataTable; otherwise the list is bound directly below.
            if (listColumns?.OverrideColumnDefinitions != null && this.PagerSource.PagedData?.DataTable != null)
            {
                var originalColumnDefinitions = listColumns.OverrideColumnDefinitions;
                // Any message returned means the override definitions do not fit the table. A
                // message is then shown to the user, and binding is deferred to the dispatcher.
                var messageCheck = WindowUtility.CheckColumnDefinitionInDataTable(listColumns, this.PagerSource.PagedData.DataTable);
                if (messageCheck.Count > 0)
                {

                    // This runs only if the override definitions were set before the check and are
                    // null after it. The current definitions are then compared against the table
                    // columns.
                    if (originalColumnDefinitions != null && listColumns.OverrideColumnDefinitions == null)
                    {
                        // Names are matched case-insensitively, because definition properties
                        // start in upper case and table columns in lower case. Select and Action
                        // definitions are left out of the comparison.
                        var tableColumns = this.PagerSource.PagedData.DataTable.Columns.OfType<DataColumn>().Select(a => a.ColumnName);
                        //Le proprietà del ColDef iniziano con lettera maiuscola, quelle della datatable con lettera minuscola
                        var definitionColumns = listColumns.GetCurrentColumnDefinitions()
                            .Where(a => !string.IsNullOrEmpty(a.Property) &&  a.GetType()!= typeof(SelectDefinition) && a.GetType() != typeof(ActionDefinition)).Select(a => a.Property);
                        var validProperty = definitionColumns.Join(tableColumns, a => a.ToLower(), b => b.ToLower(), (c, d) => c).ToList();
                        // These are definition properties with no table column. For example,
                        // definitions Code, Descr and Price against columns code and descr leave
                        // Price, which is then named in an error message.
                        var removeColumns = definitionColumns.Except(validProperty).ToList();
                        if (removeColumns.Count > 0)
                        {
                            messageCheck.Add(new MessageItem("Alcune colonne ({0}) devono essere incluse nel risultato della vista", -1, MessageType.Error, new[]
                            {
                                string.Join(", ", removeColumns)
                            }));
                        }
                    }

                    // A WindowBase owner can show the whole message list under a caption. Without
                    // one, only a single OK dialog with the caption text is shown.
                    var owner = this.Owner as WindowBase;
                    if (owner != null)
                    {
                        owner.ShowUserMessage(new TextItem("Personalizzazione colonne vista {0}", -1, new[]
                        {
                            PART_List.Description
                        }), messageCheck);
                    }
                    else
                    {
                        UserMessage.Show(
                            new TextItem("La Personalizzazione colonne vista {0} non è corretta", -1, new[]
                            {
                                PART_List.Description
                            }).Text, UserMessageButton.OK);
                    }
                    // After the message, binding is queued on the dispatcher with the control's
                    // token, so it is dropped if the control is disposed first. The return skips
                    // the immediate binding below.
                    this.Dispatcher.SafeBeginInvoke(() =>
                    {
                        PART_List.PagerSource = this.PagerSource;
                        PART_List.IsDataBindingInitialized = true;
                    }, CancellationToken);
                    return;
                }
            }
            // PagerSource is assigned before IsDataBindingInitialized is set to true, in this
            // branch as in the deferred one.
            this.PART_List.PagerSource = this.PagerSource;
            this.PART_List.IsDataBindingInitialized = true;
        }

        /// <summary>
        /// Acts only once containers are generated, and then unsubscribes, so the initial selection
        /// or focus happens once per SetListPagerSource call.
        /// </summary>
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            if (this.PART_List.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                this.PART_List.ItemContainerGenerator.StatusChanged -= this.ItemContainerGenerator_StatusChanged;

                if (this.ValueToSelect != null)
                {
                    this.SelectItem(this.ValueToSelect);
                }
                else
                {
                    this.FocusListViewItemAtIndex(0);
                }
            }
        }
        #endregion

        #region Properties
        /// <summary>
        /// Falls back to CancellationToken.None when there is no token source.
        /// </summary>
        private CancellationToken CancellationToken
        {
            get
            {
                if (this.mCTS != null)
                {
                    return this.mCTS.Token;
                }
                else
                {
                    return CancellationToken.None;
                }
            }
        }

        /// <summary>
        /// The owner's type decides behaviour: a WindowBase shows column-check messages, and an
        /// ItemWindowBase gets user grid definitions applied and fetched.
        /// </summary>
        public System.Windows.Window Owner { get; set; }

        /// <summary>
        /// Copied to PART_List when the control loads.
        /// </summary>
        public bool EnabledColumnConfiguration { get; set; } = true;

        /// <summary>
        /// Set by OnRowSelected; it is null after the dialog is closed with Escape.
        /// </summary>
        public DataRow SelectedRow { get; private set; }

        /// <summary>
        /// FieldName and Value locate the starting page and then the row to select. When null, the
        /// first page is read and the first row is focused.
        /// </summary>
        public DataParameter ValueToSelect { get; set; }

        /// <summary>
        /// Read without a null check in OnPagerSourceChanged, so it has to be set before a non-null
        /// PagerSource is assigned.
        /// </summary>
        public CodeConfig CodeConfig { get; set; }

        private CodePagerSource mPagerSource;
        /// <summary>
        /// Setting the same instance again does nothing. A new instance rebuilds the service client
        /// and column definitions; null is ignored by OnPagerSourceChanged.
        /// </summary>
        public CodePagerSource PagerSource
        {
            get
            {
                return this.mPagerSource;
            }
            set
            {
                if (this.mPagerSource != value)
                {
                    this.mPagerSource = value;
                    this.OnPagerSourceChanged();
                }
            }
        }

        private void OnPagerSourceChanged()
        {
            if (this.PART_List != null && this.PagerSource != null)
            {
                // keyInfo is the search key whose KeyNumber equals the pager's CurrentKey. It may
                // be null, and then neither a first column nor a description is applied.
                var keyInfo = CodeConfig.SearchKeys.FirstOrDefault(a => a.KeyNumber == this.PagerSource.CurrentKey);
                ColumnDefinitions colDefinitions = null;
                
                this.mServiceClient = new CodeBrowserServiceClient(this.PagerSource.CurrentViewName, CancellationToken, ExceptionHandler);

                // The closure reads the captured colDefinitions when it runs, so the deferred
                // branch can fill that variable later and still reuse this logic. With no
                // definitions it does nothing.
                var setColumnDefinitionOnList = new Action(() =>
                {
                    if (colDefinitions == null)
                    {
                        return;
                    }
                    if (keyInfo != null)
                    {
                        colDefinitions.SetFirstColumn(keyInfo.SearchField);
                    }
                    
                    // For scripted override keys, each ComboDefinition in the key XML replaces an
                    // IntegerDefinition with the same property at the same position. For example,
                    // an IntegerDefinition "Status" at index 2 becomes the key's ComboDefinition
                    // "Status" at index 2.
                    if (this.CodeConfig.IsOverride && keyInfo != null && keyInfo.IsFromScript && !String.IsNullOrEmpty(keyInfo.ColumnDefinitions))
                    {
                        var comboDefinitions = GetColumnDefinitionFromKey(keyInfo).Where(a => a is ComboDefinition);
                        foreach (var comboDef in comboDefinitions)
                        {
                            ComboDefinition cd = (ComboDefinition) comboDef;
                            var index = colDefinitions.FirstOrDefault(a => a.Property == cd.Property && a is IntegerDefinition) as IntegerDefinition;
                            if (index != null)
                            {
                                var curIndex = colDefinitions.IndexOf(index);
                                colDefinitions.Remove(index);
                                colDefinitions.Insert(curIndex, cd);
                            }
                        }
                    }
                    
                    PART_List.ColumnDefinitions = colDefinitions;
                    // The list description changes only when the key supplies a non-empty one.
                    if (keyInfo?.ListDescription != null && !string.IsNullOrEmpty(keyInfo.ListDescription))
                    {
                        PART_List.Description = keyInfo.ListDescription;
                    }

                    // For an ItemWindowBase owner, the list's property path becomes the current
                    // key number. Saved user grid definitions are then fetched (blocking) and
                    // applied to PART_List.
                    var owner = this.Owner as ItemWindowBase;
                    if (owner != null)
                    {
                        //Passo ListPropertyPath per letturta e salvataggio degli UserGridDefinitions
                        (PART_List as IListBinding).PropertyPath = String.Format("{0}", this.PagerSource.CurrentKey);

                        var uiMessages = new MessageList();
                        WindowUtility.ApplyUserGridDefinitions(GetUserGridDefinitions(), this.PART_List, owner, uiMessages, false);                        
                    }
                    
                });

                // Definitions come from the key's XML only when it is present and not scripted.
                // Otherwise they are built from the pager's current data, or deferred until data
                // exists.
                if (keyInfo != null && !string.IsNullOrEmpty(keyInfo.ColumnDefinitions) && !keyInfo.IsFromScript)
                {
                    colDefinitions = GetColumnDefinitionFromKey(keyInfo);
                }
                else if (this.PagerSource.PagedData != null)
                {
                    colDefinitions = GetColumnDefinitonFromPagedData(this.PagerSource.PagedData);
                }
                else
                {
                    // The handler is declared as null first so that the lambda can refer to itself
                    // and unsubscribe. It waits for the "PagedData.Data" change, builds
                    // definitions from the new data, enables the filter bar and applies the
                    // definitions once.
                    PropertyChangedEventHandler setDefaultColumnDefinition = null;
                    setDefaultColumnDefinition = (sender, arg) =>
                    {
                        if (arg.PropertyName == "PagedData.Data")
                        {
                            var ps = PagerSource;
                            if (ps != null)
                            {
                                ps.PropertyChanged -= setDefaultColumnDefinition;
                                colDefinitions = GetColumnDefinitonFromPagedData(ps.PagedData);
                                (this.PART_List as ListViewBase).AllowFilterBar = true;
                                setColumnDefinitionOnList();
                            }
                        }

                    };
                    this.PagerSource.PropertyChanged += setDefaultColumnDefinition;
                    // Returns now, because colDefinitions is still null; the deferred handler
                    // applies the definitions when data arrives.
                    return;
                }
                setColumnDefinitionOnList();
            }
        }

        /// <summary>
        /// Builds definitions from the DataTable columns, always excluding the "N°" column and
        /// accepting only the first 15 other columns. The counter advances only for non-"N°"
        /// columns, so with 20 columns the first 15 others are kept and the rest rejected.
        /// </summary>
        private ColumnDefinitions GetColumnDefinitonFromPagedData(IPagedData pagedData)
        {
            if (pagedData == null)
                return null;
            var cont = 0;

            var defView = pagedData.DataTable.DefaultView;
            if (defView != null)
            {
                return ColumnDefinitionBuilder.CreateDefinitions(defView.Table.Columns, a =>
                {
                    if (a.ColumnName != "N°")
                    {
                        return cont++ < 15; //Seguire il corretnto comportamento delle procedure (max numero di colonne 15)
                    }
                    else
                    {
                        return false;
                    }
                });
            }
            
            return null;

        }
        /// <summary>
        /// The key's ColumnDefinitions text is parsed as XML, and the document's first child is
        /// converted. A parse failure is rethrown as a new Exception that keeps the original as its
        /// inner exception.
        /// </summary>
        private static ColumnDefinitions GetColumnDefinitionFromKey(SearchKeyInfo keyInfo)
        {
            XmlDocument doc = null;
            try
            {
                doc = new XmlDocument();
                doc.LoadXml(keyInfo.ColumnDefinitions);
            }
            catch (Exception ex)
            {

                throw new Exception("XML delle colum definition non corretto", ex);
            }
            return ColumnDefinitionBuilder.ConvertToColumnDefinition(doc.FirstChild, true);
            
        }

        /// <summary>
        /// Close ends the dialog without a row: SelectedRow becomes null while ChildResult is still
        /// set to true.
        /// </summary>
        private void OnCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if ((e.Command as RoutedCommand).Name == ApplicationCommands.Close.Name)
            {
                this.OnRowSelected(true, null);
            }
        }

        /// <summary>
        /// Close is always allowed for this control.
        /// </summary>
        private void OnCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if ((e.Command as RoutedCommand).Name == ApplicationCommands.Close.Name)
            {
                e.CanExecute = true;
            }
        }

        #endregion

        #region Override
        /// <summary>
        /// Once the template is applied, the detail toolbar is hidden and user selections are
        /// observed; Dispose removes the UserSelect handler.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                this.PART_List.DetailToolbarVisibility = Visibility.Collapsed;
                PART_List.UserSelect += this.PART_List_UserSelect;
            }
        }

        /// <summary>
        /// Only a DataRowView selection ends the dialog with its row. Any exception gets diagnostic
        /// info on whether the selection and ParentContainer were null, and is rethrown with
        /// "throw;" so its stack trace is kept.
        /// </summary>
        private void PART_List_UserSelect(object sender, EventArgs e)
        {
            try
            {
                DataRowView selectedItem = PART_List.SelectedItem as DataRowView;
                if (selectedItem != null)
                {
                    this.OnRowSelected(false, selectedItem.Row);
                }
            }
            catch (Exception ex)
            {
                ex.AddInfo("PART_List.SelectedItem null ", this.PART_List.SelectedItem == null);
                ex.AddInfo("ParentContainer null ", this.ParentContainer == null);
                throw;

            }
            
        }
        #endregion

     
        #region Methods
        /// <summary>
        /// Scans the bound items in order and compares the field's text with Convert.ToString of
        /// the wanted value. For example, an int 42 matches a cell "42". The first match is
        /// selected; with no match the first row is focused, and a non-IList source does nothing.
        /// </summary>
        private void SelectItem(DataParameter filter)
        {
            var ilist = this.PART_List.ItemsSource as System.Collections.IList;
            if (ilist != null)
            {
                for (int i = 0; i < ilist.Count; i++)
                {
                    var item = (DataRowView)ilist[i];
                    if (item[filter.FieldName].ToString() == Convert.ToString(filter.Value))
                    {
                        this.PART_List.SelectItem(ilist[i]);
                        return;
                    }
                }
                this.FocusListViewItemAtIndex(0);
            }
        }
        /// <summary>
        /// Runs at Background priority on the dispatcher, with the control's token. If no
        /// ListViewItem container exists at the index, nothing is selected or focused.
        /// </summary>
        private void FocusListViewItemAtIndex(int i)
        {
            this.Dispatcher.SafeBeginInvoke(() =>
            {
                ListViewItem item = null;
                item = this.PART_List.ItemContainerGenerator.ContainerFromIndex(i) as ListViewItem;
                if (item != null)
                {
                    item.IsSelected = true;
                    item.Focus();
                }
            }, System.Windows.Threading.DispatcherPriority.Background, this.mCTS.Token);
        }

        /// <summary>
        /// With no ParentContainer nothing is recorded. Otherwise the row is stored before
        /// ChildResult is set, so the host can read SelectedRow when it reacts.
        /// </summary>
        private void OnRowSelected(bool escPressed, DataRow row)
        {
            if (this.ParentContainer != null)
            {
                this.SelectedRow = row;
                this.ParentContainer.ChildResult = true;
            }
        }
        #endregion

        #region IDialogControl
        /// <summary>
        /// A new TextItem is returned on each read.
        /// </summary>
        public TextItem Caption
        {
            get
            {
                return new TextItem("Selezionare un valore", -1);
            }
        }

        public IResult ParentContainer { get; set; }

        /// <summary>
        /// Cancels the token first so queued dispatcher work and service callbacks are dropped. It
        /// then detaches list handlers, disposes the list, clears bindings and commands, and
        /// releases references. Setting PagerSource to null passes through the setter, but
        /// OnPagerSourceChanged ignores null.
        /// </summary>
        public void Dispose()
        {
            this.mCTS.Cancel();

            PART_List.UserSelect -= this.PART_List_UserSelect;
            PART_List.ItemContainerGenerator.StatusChanged -= this.ItemContainerGenerator_StatusChanged;
            ((IDisposable)PART_List).Dispose();
            this.VisualTreeRemoveAllEventHandlers();
            BindingOperations.ClearAllBindings(this);
            foreach (var item in this.CommandBindings.OfType<CommandBinding>())
            {
                item.PreviewExecuted -= this.OnCommandExecuted;
                item.CanExecute -= this.OnCommandCanExecute;
            }
            // Clearing the collection drops the Close binding added in the constructor.
            this.CommandBindings.Clear();
            this.PagerSource = null;
            this.SelectedRow = null;
            this.ValueToSelect = null;
            this.Template = null;
        }

        /// <summary>
        /// Sizes the dialog from its parent. Example: a 1000x800 parent, ContentHeight 20 and
        /// CaptionHeight 30 give width max(900,750)=900 and rows floor((790-60)/20)=36. MinHeight
        /// and Height become 720, and MinWidth becomes 900.
        /// </summary>
        public void PredictSize(Window parentWindow)
        {
            this.Width = Math.Max(parentWindow.ActualWidth * 0.9, 750);

            double topOffset = 0;
            WindowChrome chrome = WindowChrome.GetWindowChrome(parentWindow);
            if (chrome != null) topOffset = chrome.CaptionHeight;

            // Rows that fit are the parent height minus 10 and minus the caption height twice,
            // divided by the row height and floored.
            var actualRows = Convert.ToInt32(Math.Floor(((parentWindow.ActualHeight - 10) - (2 * topOffset)) / ControlTheme.ThemedResources.ContentHeight));

            // Capped at 37 rows, the same limit the constructor uses.
            this.MinHeight = ControlTheme.ThemedResources.ContentHeight * Math.Min(actualRows, 37);
            this.Height = this.MinHeight;
            // The last two lines raise the minimum height and width to at least the fixed lower
            // bounds, even when the parent is small.
            this.MinHeight = Math.Max(this.Height, 308.20000000000005);
            this.MinWidth = Math.Max(this.Width, 562.8000000000001);
        }

        #endregion IDialogControl

        #region IUICommandReceiver
        /// <summary>
        /// Acts only when the hosting window is a WindowBase; otherwise it returns null. Command
        /// parameters are positional object arrays, and unknown keys are forwarded to the window's
        /// own receiver.
        /// </summary>
        object IUICommandReceiver.Execute(IUICommand command)
        {
            var ownerWin = System.Windows.Window.GetWindow(this);
            var windowCommandReceiver = ownerWin as WindowBase;
            if (windowCommandReceiver != null)
            {
                switch (command.Key)
                {
                    // Six positional parameters: design list, action list, modal-detail flag, user
                    // names, save callback and error callback. A cast or save failure is shown by
                    // the window, and Processed is set in every case.
                    case "CtrlSaveUserGridCustomDefinition":
                        try
                        {
                            var designUIControl = ((object[])command.Params)[0] as IListBinding;
                            var controlForActions = ((object[])command.Params)[1] as IListBinding;
                            var openDetailInModalWin = (bool)((object[])command.Params)[2];
                            var userNameList = (List<string>)((object[])command.Params)[3];
                            var saveCallback = (Action)((object[])command.Params)[4];
                            var exceptionCallback = (Action<Exception>)((object[])command.Params)[5];
                            this.SaveGridCustomDefinition(windowCommandReceiver, designUIControl, controlForActions, openDetailInModalWin, userNameList, saveCallback, exceptionCallback);
                        }
                        catch (Exception ex)
                        {

                            windowCommandReceiver.ShowUserMessage(ex);
                        }
                        finally
                        {
                            command.Processed = true;
                        }
                        break;

                    // Looks up the saved definition whose property path is the current key. If one
                    // exists, its owner and delete right are passed to the callback. In both cases
                    // the modal-detail option is locked, and the finally block still marks the
                    // command processed after the early return.
                    case "CtrlPrepareWindowForGridDesigner":
                        try
                        {
                            IListBinding listToDesign = ((object[])command.Params)[0] as IListBinding;
                            var callBack = ((object[])command.Params)[1] as Action<GrigDesignerOpenParameters>;
                            var listPropertyPathForLock = this.PagerSource.CurrentKey.ToString();

                            var existing = GetUserGridDefinitions().GridDefinitionInfoList.FirstOrDefault(a => a.PropertyPath == listPropertyPathForLock);
                            if (existing != null)
                            {
                                var callBackParam = new GrigDesignerOpenParameters()
                                {
                                    CustomizationOwner = existing.Owner,
                                    CanDelete = existing.CanDelete,
                                    CanChangeOpenDetailInModalWin = false
                                };
                                callBack(callBackParam);
                            }
                            else
                            {
                                var callBackParam = new GrigDesignerOpenParameters()
                                {
                                    CanChangeOpenDetailInModalWin = false
                                };
                                callBack(callBackParam);
                            }
                            return null;
                        }
                        catch (Exception ex1)
                        {
                            this.ExceptionHandler(ex1);
                        }
                        finally
                        {
                            command.Processed = true;
                        }
                        break;

                    // The confirmation names the target user only when that user differs, ignoring
                    // case, from the current user. The busy indicator is raised before asking, and
                    // the Yes or No callback lowers it. Processed is set right after the question
                    // is shown, not after the answer.
                    case "CtrlRemoveUserGridCustomDefinition": // Richiesta di rimozione personalizzazione
                        var remGridDefList = ((object[])command.Params)[0] as IListBinding;
                        var remGridDefUserName = ((object[])command.Params)[1] as string;
                        var uiRemoveCallback = ((object[])command.Params)[2] as Action<bool>;
                        var uiRemoveMessage = new TextItem("La personalizzazione delle colonne sarà rimossa, si vuole procedere con l'operazione?", -1);
                        if (UserContext.Current != null && UserContext.Current.User.ToLower() != remGridDefUserName.ToLower())
                        {
                            uiRemoveMessage = new TextItem("La personalizzazione delle colonne per l'utente {0} sarà rimossa, si vuole procedere con l'operazione?", -1, new[] { remGridDefUserName });
                        }
                        windowCommandReceiver.CallSetBusyIndicator();
                        windowCommandReceiver.ShowUserMessage(uiRemoveMessage, UserMessageButton.YesNo,
                            (UserMessageResult result) =>
                            {
                                windowCommandReceiver.CallSetBusyIndicator(0);
                                EstroApplication.Current.UnsetWaitCursor();
                                if (result == UserMessageResult.Yes)
                                {
                                    this.RemoveGridCustomDefinition(windowCommandReceiver, remGridDefList, remGridDefUserName,
                                                () =>
                                                {
                                                    windowCommandReceiver.CallUnsetBusyIndicator();
                                                    uiRemoveCallback(true);
                                                });
                                }
                                else
                                {
                                    windowCommandReceiver.CallUnsetBusyIndicator();
                                    uiRemoveCallback(false);
                                }

                            }, (Exception ex) =>
                            {
                                windowCommandReceiver.ShowUserMessage(ex);
                                uiRemoveCallback(false);
                            });
                        command.Processed = true;
                        break;

                    // Delegates loading to the window with this control's grid service client, so
                    // it needs mServiceClient to have been created.
                    case "CtrlGetUserGridSettings":
                        var userNameListGet = ((object[])command.Params)[0] as string;
                        var gotCallback = ((object[])command.Params)[1] as Action<Dictionary<string, UserGridDefinitions>>;
                        var gotExceptionCallback = ((object[])command.Params)[2] as Action<Exception>;
                       
                        windowCommandReceiver.GetUserGridSettings(this.mServiceClient.Grid, userNameListGet, gotCallback, gotExceptionCallback);
                        command.Processed = true;
                        break;
                        
                    default:
                        return ((IUICommandReceiver)windowCommandReceiver).Execute(command);
                }
            }
            return null;
        }

        /// <summary>
        /// Uses the same ItemName ("CODE@" plus the view name, e.g. "CODE@Items") and key-based
        /// PropertyPath as the save path, so both address the same customization. Errors raised
        /// while starting the removal are shown by an ItemWindowBase owner, or otherwise by a plain
        /// message.
        /// </summary>
        private void RemoveGridCustomDefinition(WindowBase window, IListBinding uiControl, string userName, Action callback)
        {
            try
            {
                var gridRemoveParam = new WindowBase.GridCustomDefinitionParameters()
                {
                    ItemName = $"CODE@{this.PagerSource.CurrentViewName}",
                    PropertyPath = string.Format("{0}", PagerSource.CurrentKey),
                    UserName = userName,
                    UIControl = uiControl,
                    SaveCallback = callback,
                    SaveExceptionCallback = (System.Exception ex) =>
                    {
                        var item = System.Windows.Window.GetWindow(this) as WindowBase;
                        if (item != null)
                        {
                            item.ShowUserMessage(ex);
                        }
                        else
                        {
                            UserMessage.Show(ex);
                        }
                    },
                    GridServiceClient = this.mServiceClient.Grid,
                    UpdateConfigDelegate = (newColDefinitions) => { this.RemoveCodeBroserCustomizationConfig(newColDefinitions); },
                    UnboundWindow = true
                };

                window.RemoveGridCustomDefinition(gridRemoveParam);
            }
            catch (Exception ex)
            {
                var ownerWin = System.Windows.Window.GetWindow(this);
                var windowCommandReceiver = ownerWin as ItemWindowBase;
                if (windowCommandReceiver != null)
                {
                    windowCommandReceiver.ShowUserMessage(ex);
                }
                else
                {
                    UserMessage.Show(ex);
                }
            }
        }

        /// <summary>
        /// Salvataggio dell'UII della lista
        /// </summary>
        private void SaveGridCustomDefinition(WindowBase window, IListBinding designUIControl, IListBinding uiControl, bool openDetailInModalWindow, List<string> userNameList, Action saveCallback, Action<System.Exception> saveExceptionCallback)
        {
            try
            {
                var gridSaveParam = new WindowBase.GridCustomDefinitionParameters()
                {
                    ItemName = $"CODE@{this.PagerSource.CurrentViewName}",
                    PropertyPath = string.Format("{0}", PagerSource.CurrentKey),
                    UserName = null,
                    DesignUIControl = designUIControl,
                    UIControl = uiControl,
                    OpenDetailInModalWindow = openDetailInModalWindow,
                    SaveCallback = saveCallback,
                    SaveExceptionCallback = saveExceptionCallback,
                    XamlColumnDefitions = ((ListViewBase)uiControl).ColumnDefinitions,
                    GridServiceClient = this.mServiceClient.Grid,
                    userGridDefinitions = GetUserGridDefinitions(),
                    UpdateConfigDelegate = (UserGridDefinitions newColDefinitions) => { this.UpdateCodeBroserCustomizationConfig(newColDefinitions); },
                    UnboundWindow = true
                };

                window.SaveGridCustomDefinition(userNameList, gridSaveParam);
            }
            catch (Exception ex)
            {
                if (saveExceptionCallback != null)
                {
                    saveExceptionCallback(ex);
                }
                else
                {
                    window.ShowUserMessage(ex);
                }
            }
        }
        #endregion

        #region Customization from CODE
        /// <summary>
        /// For an ItemWindowBase owner with a pager, the async service call is queued on the thread
        /// pool, and the calling thread blocks until either callback signals. On a service error
        /// the message is shown and null is returned. Other cases return empty definitions carrying
        /// only the item name.
        /// </summary>
        private UserGridDefinitions GetUserGridDefinitions()
        {
            var ownerWin = Owner;
            if (ownerWin is ItemWindowBase windowCommandReceiver && this.PagerSource != null)
            {
                var viewName = PagerSource.CurrentViewName;
                var key = PagerSource.CurrentKey;
                
                // The event starts unsignalled and is ManualReset, so WaitOne returns once either
                // the success or the error callback calls Set.
                EventWaitHandle ewh = new EventWaitHandle(false, EventResetMode.ManualReset);
                UserGridDefinitions returnValue = null;
                
                try
                {
                    ThreadPoolHelper.QueueUserWorkItem(() =>
                    {
                        this.mServiceClient.Grid.ESCodeGetBrowserCustomizationAsync(this.PagerSource.CurrentViewName,
                            this.PagerSource.CurrentKey,
                            (gridCustomization) =>
                            {
                                returnValue = gridCustomization;
                                ewh.Set();
                            },
                            (ex) =>
                            {
                                windowCommandReceiver.ShowUserMessage(ex);
                                ewh.Set();
                            });

                    }, CancellationToken);

                    ewh.WaitOne();
                    return returnValue;
                }
                catch (Exception e)
                {
                    e.AddInfo("ViewName", viewName);
                    e.AddInfo("BrowserKey", key);
                    ExceptionHandler(e);
                }
            }
            return new UserGridDefinitions()
            {
                ItemName = $"CODE@{this.PagerSource.CurrentViewName}"
            };
        }

        /// <summary>
        /// Persists the new definitions through the grid service; SaveGridCustomDefinition passes
        /// this as the update delegate.
        /// </summary>
        private void UpdateCodeBroserCustomizationConfig(UserGridDefinitions newDefinitions)
        {
            this.mServiceClient.Grid.ESCodeSetBrowserCustomization(newDefinitions);
        }

        /// <summary>
        /// Rimozione personalizzazione
        /// </summary>
        private void RemoveCodeBroserCustomizationConfig(UserGridDefinitions newDefinitions)
        {
            this.mServiceClient.Grid.ESCodeRemoveBrowserCustomization(newDefinitions.ItemName, PagerSource.CurrentKey, UserContext.Current.User);
        }

        #endregion

        /// <summary>
        /// Error callback for pager reads and service calls. It shows the exception through an
        /// ItemWindowBase owner, or otherwise through a plain user message.
        /// </summary>
        private void ExceptionHandler(Exception ex)
        {
            var ownerWin = System.Windows.Window.GetWindow(this);
            var windowCommandReceiver = ownerWin as ItemWindowBase;
            if (windowCommandReceiver != null)
            {
                windowCommandReceiver.ShowUserMessage(ex);
            }
            else
            {
                UserMessage.Show(ex);
            }
        }
    }

}
