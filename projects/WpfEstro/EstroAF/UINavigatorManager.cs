/*
 * Acts as the WPF client's central navigation helper: it runs login with optional two-factor check
 * and opens menu items and cards, plus folder and home-screen helpers. Menu items named by string
 * are first resolved to a MenuItemConfig through ServiceClient, then routed by item type to the
 * matching EstroApplication.Current factory, whose asynchronous callbacks show the window and then
 * run the caller's callback. Access checks run in two stages: GetEnabledActions applies user and
 * area security, and for card types GetCardEnabledActionsAsync also reads the card configuration.
 * Failures in asynchronous steps go to ShowException, which clears the wait cursor set at the
 * start of ShowItem and reports through the navigator. The cancellation token and exception
 * callback given to the constructor are shared by every service client created here.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF;
using System;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Classe di supporto per le navigator generiche in WPF
    /// </summary>
    public class UINavigatorManager : INotifyPropertyChanged
    {
        #region Events

        /// <summary>
        /// Raised by NotifyPropertyChanged only when Company or ApplicationDate actually changes
        /// value.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Fields

        /// <summary>
        /// Number of attempts handed to TwoFactorAuthentication.Init when a machine requires the
        /// second factor during ExecuteLogin.
        /// </summary>
        private const int mTFARetries = 3;

        /// <summary>
        /// Passed to the login manager, the two-factor dialog and the private-cloud license upload;
        /// it stays null until OverrideExceptionCallback assigns it, because the constructor only
        /// hands its callback to the NavigatorServiceClient.
        /// </summary>
        private Action<Exception> mExceptionCallback;

        #endregion

        #region Properties

        /// <summary>
        /// Backing field for Company, set by ExecuteLogin from the logged-in context's database
        /// source.
        /// </summary>
        private string mCompany;
        /// <summary>
        /// Variabile che rappresenta la ditta a cui l'utente si è collegato
        /// </summary>
        public string Company
        {
            get { return mCompany; }
            set 
            {
                // Comparing first means re-assigning the same string after a repeated login raises
                // no PropertyChanged event.
                if (mCompany != value) 
                {
                    mCompany = value;
                    NotifyPropertyChanged("Company");
                }
            }
        }

        private DateTime mApplicationDate;
        /// <summary>
        /// Variabile che rappresenta la data di applicazione a cui l'utente sta lavorando
        /// </summary>
        public DateTime ApplicationDate
        {
            get { return mApplicationDate; }
            set 
            {
                // The inequality check keeps bindings from refreshing when a new login keeps the
                // same application date.
                if (mApplicationDate != value) 
                {
                    mApplicationDate = value;
                    NotifyPropertyChanged("ApplicationDate");
                }
            }
        }
        /// <summary>
        /// Variabile che indica se l'utente corrente è autenticato.
        /// </summary>
        public bool IsOnline
        {
            // Computed on every read rather than stored, so it follows UserContext.Current; the
            // folder and home-area action lists depend on it.
            get { return UserContext.Current != null; }
        }
        /// <summary>
        /// Defaults to CancellationToken.None and is replaced only by the constructor; every
        /// service client built here receives it.
        /// </summary>
        private CancellationToken mToken = CancellationToken.None;

        public CancellationToken CancellationToken 
        {
            get
            {
                return mToken;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Returns true only when a context was produced, it authenticates, and any required
        /// two-factor check passes; false leaves the caller not logged in, and a missing login
        /// window type throws.
        /// </summary>
        public bool ExecuteLogin()
        {
            // A repeat login (for example from ExecuteChangeData) first clears every open item and
            // the cache so nothing from the previous session survives.
            if (UserContext.Current != null)
                CleanUp();

            // The login window type comes from the "LoginWindowAssembly" app setting; a missing
            // type or one that does not implement ILogin both end in the exception below.
            var login = TypeHelper.Create(ConfigurationManager.AppSettings["LoginWindowAssembly"]) as ILogin;
            if (login == null)
                throw new Exception("Form di login non trovata.");

            // The same loginManager is reused by the two-factor dialog further down, so both steps
            // share the token and exception callback.
            var loginManager = new UILoginManager(mToken, mExceptionCallback);
            UserContext context = login.Show(loginManager);

            // Catalog errors are reported even when the login later fails, and the entry is
            // removed so it is not shown again on a later read of the same context.
            if (context != null && context.ExistData("CatalogErrors"))
            {
                var errors = context.GetData("CatalogErrors") as MessageList;
                string text = "";
                foreach (MessageItem error in errors)
                    text = text + ((TextItem)error).Text + "\r\n";

                MessageBox.Show("Si sono verificati i seguenti errori durante il caricamento del catalogo delle estensioni:\r\n\r\n" + text, "catalogo delle estensioni", MessageBoxButton.OK);
                context.RemoveData("CatalogErrors");
            }

            // A null context means the login window was closed without producing a session.
            if (context == null)
                return false;

            // The context becomes the thread principal before the check below, which then re-reads
            // UserContext.Current rather than the local variable.
            Thread.CurrentPrincipal = context;

            // An unauthenticated identity returns false but leaves the principal assigned above in
            // place.
            if (UserContext.Current == null || !UserContext.Current.Identity.IsAuthenticated)
                return false;

            // Setting these raises PropertyChanged for bound views, but only after authentication
            // has succeeded.
            ApplicationDate = context.DataApplicazione;
            Company = context.DatabaseInfo.DBSource;

            // Only a boxed bool true triggers the second factor; a missing entry or any other type
            // skips it.
            object requiresTfa = context.GetData("MachineRequiresTFA");
            if (requiresTfa is bool && (bool)requiresTfa)
            {
                var tfa = new TwoFactorAuthentication();
                tfa.Init(loginManager, mExceptionCallback, mTFARetries);
                tfa.ShowDialog();
                // A dialog closed without a result (DialogResult null) counts as a failed check,
                // the same as an explicit false.
                bool tfaPassed = tfa.DialogResult.HasValue && tfa.DialogResult.Value;
                // Clearing the principal makes IsOnline report false after a failed second factor.
                if (!tfaPassed)
                    Thread.CurrentPrincipal = null;
                return tfaPassed;
            }
            return true;
        }

        /// <summary>
        /// Switching company or date is done by a full new login, so all open items are cleared
        /// first; the login result is discarded.
        /// </summary>
        public void ExecuteChangeData()
        {
            ExecuteLogin();
        }

        /// <summary>
        /// Empties every registry of open items kept by EstroApplication and the client cache;
        /// called only when a session already exists.
        /// </summary>
        private void CleanUp()
        {
            EstroApplication.Current.ActionViews.Clear();
            EstroApplication.Current.ActiveCards.Clear();
            EstroApplication.Current.Cards.Clear();
            EstroApplication.Current.DataLists.Clear();
            EstroApplication.Current.DataViews.Clear();
            EstroApplication.Current.DataQueries.Clear();
            EstroApplication.Current.ExcelDataQueries.Clear();
            EstroApplication.Current.Modals.Clear();
            EstroApplication.Current.Reports.Clear();
            EstroApplication.Current.Wizards.Clear();
            CacheManager.Clear();
        }

        /// <summary>
        /// Shorthand for opening by name with no client parameter, no action and an empty callback.
        /// </summary>
        public void ShowItem(string itemName)
        {
            ShowItem(itemName, null, () => { });
        }

        public void ShowItem(string itemName, object clientParam, Action callback)
        {
            ShowItem(itemName, clientParam, ItemAction.None, callback);
        }

        /// <summary>
        /// Resolves the name to a menu config asynchronously, then delegates to the full overload
        /// with an empty list name and no server parameter.
        /// </summary>
        public void ShowItem(string itemName, object clientParam, ItemAction itemAction, Action callback)
        {
            ServiceClient.Menu.ReadMenuItemConfigAsync(itemName, config =>
            {
                // The config reaches this overload unchecked; a null config makes the full
                // overload return without doing anything.
                ShowItem(config, "", itemAction, clientParam, null, false, callback);
            }, null);
        }

        public void ShowItem(MenuItemConfig item)
        {
            ShowItem(item, "", ItemAction.None);
        }

        /// <summary>
        /// A "new item" shortcut always opens with ItemAction.New, so it is ignored unless the user
        /// may insert that item.
        /// </summary>
        public void ShowItem(NavigatorNewItemShortcut shortcut)
        {
            ServiceClient.Menu.ReadMenuItemConfigAsync(shortcut.MenuItem, config =>
            {
                ShowItem(config, "", ItemAction.New, null, null, false, null);
            }, null);
        }

        /// <summary>
        /// A linked menu item always opens in View mode.
        /// </summary>
        public void ShowItem(MenuLinkedItemInfo item)
        {
            ServiceClient.Menu.ReadMenuItemConfigAsync(item.LinkedItem, config =>
            {
                ShowItem(config, "", ItemAction.View, null, null, false, null);
            }, null);
        }

        public void ShowItem(MenuItemConfig item, ItemAction action)
        {
            ShowItem(item, "", action);
        }

        public void ShowItem(MenuItemConfig item, string listName, ItemAction action)
        {
            ShowItem(item, listName, action, null, null, false, null);
        }

        /// <summary>
        /// Runs on the calling thread up to the point where the asynchronous factory calls start;
        /// only exceptions raised in that synchronous part reach the catch below, while
        /// asynchronous failures go to ShowException.
        /// </summary>
        public void ShowItem(MenuItemConfig item, string listName, ItemAction action, object clientParam, GenericParamEntity serverParam = null, bool isReadOnly = false, Action callback = null)
        {
            try
            {
                // ItemAction.None skips the security check; any other action must appear in
                // GetEnabledActions, so for example New on a Card the user cannot insert returns
                // silently here without any message.
                if (item == null || (action != ItemAction.None && !GetEnabledActions(item).Contains(action)))
                    return;

                // The wait cursor is set here and must be cleared on every path: by the
                // synchronous branches below, by ShowException, or by the catch block.
                EstroApplication.Current.SetWaitCursor();

                switch (item.Type)
                {
                    case ItemType.Card:
                        // Card types get a second, asynchronous check that also considers the
                        // card's configured attribute; a refused action shows a message there
                        // instead of returning silently.
                        GetCardEnabledActionsAsync(item, cardActions =>
                        {
                            if (action != ItemAction.None && !cardActions.Contains(action))
                            {
                                ShowActionNotAllowed();
                                return;
                            }

                            switch (action)
                            {
                                case ItemAction.New:
                                    // New opens an empty card, passing the caller's clientParam
                                    // through unchanged.
                                    EstroApplication.Current.CreateCardAsync(item.Name, card =>
                                    {
                                        card.Show(null, clientParam);
                                        callback?.Invoke();
                                    }, ShowException);
                                    break;
                                case ItemAction.NewFromModel:
                                    // NewFromModel replaces the caller's clientParam with a fresh
                                    // CardClientParam set to InsertModel.
                                    EstroApplication.Current.CreateCardAsync(item.Name, card =>
                                    {
                                        var cardParam = new WPF.Core.CardClientParam();
                                        cardParam.CardAction = CardAction.InsertModel;
                                        card.Show(null, cardParam);
                                        callback?.Invoke();
                                    }, ShowException);
                                    break;
                                case ItemAction.SelectTemplate:
                                    // Opens a card directly in search mode; the caller's
                                    // clientParam is not used here.
                                    EstroApplication.Current.CreateCardAsync(item.Name, card =>
                                    {
                                        card.Show(null, CardAction.Search);
                                        callback?.Invoke();
                                    }, ShowException);
                                    break;
                                case ItemAction.None:
                                case ItemAction.View:
                                    // An already open card with this name is brought to front
                                    // instead of opening its list; the wait cursor is cleared here
                                    // because no asynchronous factory runs.
                                    if (EstroApplication.Current.Cards.Contains(item.Name))
                                    {
                                        EstroApplication.Current.Cards[item.Name].Activate();
                                        EstroApplication.Current.UnsetWaitCursor();
                                        callback?.Invoke();
                                        break;
                                    }
                                    // View on a Card opens its data list, using the named list
                                    // when listName is non-empty and the default list otherwise.
                                    EstroApplication.Current.CreateDataListAsync(item.Name, dataList =>
                                    {
                                        if (!string.IsNullOrEmpty(listName))
                                            dataList.Show(listName);
                                        else
                                            dataList.Show();
                                        callback?.Invoke();
                                    }, ShowException);
                                    break;
                            }
                        }, ShowException);
                        break;

                    // ActionView, DataView and Wizard all open with a null entity and pass whether
                    // the action is SelectTemplate as their last argument.
                    case ItemType.ActionView:
                        EstroApplication.Current.CreateActionViewAsync(item.Name, actionView =>
                        {
                            actionView.Show((AbstractActionViewEntity)null, clientParam, serverParam, action == ItemAction.SelectTemplate);
                            callback?.Invoke();
                        }, ShowException);
                        break;

                    case ItemType.DataView:
                        EstroApplication.Current.CreateDataViewAsync(item.Name, dataView =>
                        {
                            dataView.Show((AbstractDataViewEntity)null, clientParam, serverParam, action == ItemAction.SelectTemplate);
                            callback?.Invoke();
                        }, ShowException);
                        break;

                    // Reports open straight into print preview with both parameters.
                    case ItemType.Report:
                        EstroApplication.Current.CreateReportAsync(item.Name, report =>
                        {
                            report.Show(null, clientParam, serverParam, PrintAction.Preview);
                            callback?.Invoke();
                        }, ShowException);
                        break;

                    // A single card has no list: if it is already open it is activated, otherwise
                    // it is created and shown with no key.
                    case ItemType.SingleCard:
                        if (EstroApplication.Current.Cards.Contains(item.Name))
                        {
                            EstroApplication.Current.Cards[item.Name].Activate();
                            EstroApplication.Current.UnsetWaitCursor();
                            callback?.Invoke();
                        }
                        else
                        {
                            EstroApplication.Current.CreateCardAsync(item.Name, card =>
                            {
                                card.Show();
                                callback?.Invoke();
                            }, ShowException);
                        }
                        break;

                    // Mirrors the Card branch, except that New and SelectTemplate share one
                    // factory call and NewFromModel has no case here.
                    case ItemType.ActiveCard:
                        GetCardEnabledActionsAsync(item, cardActions =>
                        {
                            if (action != ItemAction.None && !cardActions.Contains(action))
                            {
                                ShowActionNotAllowed();
                                return;
                            }

                            switch (action)
                            {
                                case ItemAction.New:
                                case ItemAction.SelectTemplate:
                                    EstroApplication.Current.CreateActiveCardAsync(item.Name, activeCard =>
                                    {
                                        // For SelectTemplate the action value itself is passed in
                                        // place of clientParam; for New the caller's clientParam
                                        // is passed.
                                        activeCard.Show(null, action == ItemAction.SelectTemplate ? (object)ItemAction.SelectTemplate : clientParam);
                                        callback?.Invoke();
                                    }, ShowException);
                                    break;
                                case ItemAction.None:
                                case ItemAction.View:
                                    if (EstroApplication.Current.Cards.Contains(item.Name))
                                    {
                                        EstroApplication.Current.Cards[item.Name].Activate();
                                        EstroApplication.Current.UnsetWaitCursor();
                                        callback?.Invoke();
                                        break;
                                    }
                                    EstroApplication.Current.CreateDataListAsync(item.Name, dataList =>
                                    {
                                        if (!string.IsNullOrEmpty(listName))
                                            dataList.Show(listName);
                                        else
                                            dataList.Show();
                                        callback?.Invoke();
                                    }, ShowException);
                                    break;
                            }
                        }, ShowException);
                        break;

                    // The three data query types first ask EstroHelper.CheckDataQueryOperation; a
                    // non-null result is wrapped in ModuleNotActiveException and shown, and
                    // nothing opens.
                    case ItemType.DataQuery:
                        {
                            MessageItem error = EstroHelper.CheckDataQueryOperation();
                            if (error == null)
                            {
                                EstroApplication.Current.CreateDataQueryAsync(item.Name, dataQuery =>
                                {
                                    dataQuery.Show();
                                    callback?.Invoke();
                                }, ShowException);
                            }
                            else
                            {
                                ShowException(new ModuleNotActiveException((TextItem)error));
                            }
                        }
                        break;

                    case ItemType.PivotDataquery:
                        {
                            MessageItem error = EstroHelper.CheckDataQueryOperation();
                            if (error == null)
                            {
                                EstroApplication.Current.CreatePivotDataQueryAsync(item.Name, pivotDataQuery =>
                                {
                                    pivotDataQuery.Show();
                                    callback?.Invoke();
                                }, ShowException);
                            }
                            else
                            {
                                ShowException(new ModuleNotActiveException((TextItem)error));
                            }
                        }
                        break;

                    case ItemType.ExcelDataQuery:
                        {
                            MessageItem error = EstroHelper.CheckDataQueryOperation();
                            if (error == null)
                            {
                                EstroApplication.Current.CreateExcelDataQueryAsync(item.Name, excelDataQuery =>
                                {
                                    excelDataQuery.Show();
                                    callback?.Invoke();
                                }, ShowException);
                            }
                            else
                            {
                                ShowException(new ModuleNotActiveException((TextItem)error));
                            }
                        }
                        break;

                    // Runs the executable through ProcessStartHelper synchronously, so the cursor
                    // is cleared right away; the caller's callback is not invoked for this type.
                    case ItemType.Exe:
                        ProcessStartHelper.RunExe(item);
                        EstroApplication.Current.UnsetWaitCursor();
                        break;

                    case ItemType.Wizard:
                        EstroApplication.Current.CreateWizardAsync(item.Name, wizard =>
                        {
                            wizard.Show((AbstractWizardEntity)null, clientParam, serverParam, action == ItemAction.SelectTemplate);
                            callback?.Invoke();
                        }, ShowException);
                        break;

                    // The code window clears the wait cursor itself after showing, and the
                    // caller's callback is not invoked for this type.
                    case ItemType.CodeWindow:
                        EstroApplication.Current.CreateCodeWindowAsync(item.Name, codeWindow =>
                        {
                            codeWindow.Show();
                            EstroApplication.Current.UnsetWaitCursor();
                        }, ShowException);
                        break;

                    // Script-defined modals are loaded here instead of going through
                    // ShowModalItem, and ScriptDesign opens the script editor alongside.
                    case ItemType.Modal:
                        if (item.IsFromScript)
                        {
                            EstroApplication.Current.CreateModalAsync(item.Name, modal =>
                            {
                                modal.OpenScriptEditor = action == ItemAction.ScriptDesign;
                                modal.LoadWindowAsync(win =>
                                {
                                    EstroApplication.Current.UnsetWaitCursor();
                                    win.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                                    win.ShowItem(() =>
                                    {
                                        callback?.Invoke();
                                        // Output is cleared after the callback has run, so the
                                        // next showing of the same window starts without a stale
                                        // result.
                                        win.Output = null;
                                    }, false);
                                });
                            }, ShowException);
                            // Returning here skips the ShowModalItem call below; the effect is the
                            // same as the break used by the other cases.
                            return;
                        }
                        // The modal's output is dropped and the caller's parameterless callback
                        // runs once the window closes.
                        ShowModalItem(item, null, clientParam, serverParam, isReadOnly, output => callback?.Invoke(), ShowException);
                        break;

                    default:
                        // Any item type without a case lands in the catch below and is rethrown
                        // with the item details.
                        throw new NotSupportedException();
                }
            }
            catch (Exception ex)
            {
                // Clears the cursor set above, attaches the item name, list name, action and
                // customization flag to the exception, then rethrows it unchanged.
                EstroApplication.Current.UnsetWaitCursor();
                ExceptionExtensions.AddInfo(ex, "itemName", item == null ? "menuitemconfig null" : item.Name);
                ExceptionExtensions.AddInfo(ex, "listName", listName);
                ExceptionExtensions.AddInfo(ex, "ItemAction", Convert.ToString(action));
                ExceptionExtensions.AddInfo(ex, "Personalizzato", item.IsCustomized());
                throw;
            }
        }

        /// <summary>
        /// Creates the modal by the item's name and sets its input entity, both parameters and the
        /// read-only flag on the window before it is shown, so the window sees them from the start.
        /// </summary>
        public void ShowModalItem(MenuItemConfig item, AbstractModalEntity modalEntity, object clientParam, GenericParamEntity serverParam, bool isReadOnly = false, Action<object> callback = null, Action<Exception> exceptionCallback = null)
        {
            EstroApplication.Current.CreateModalAsync(item.Name, modal =>
            {
                modal.LoadWindowAsync(win =>
                {
                    win.InputEntity = modalEntity;
                    win.ServerParam = serverParam;
                    win.ClientParam = clientParam;
                    win.IsReadonly = isReadOnly;
                    win.ShowInTaskbar = false;
                    win.ShowItem(() =>
                    {
                        // The caller receives win.Output, which the modal presumably fills before
                        // closing; unlike the script branch of ShowItem, Output is not cleared
                        // here.
                        callback?.Invoke(win.Output);
                    }, false);
                });
            }, exceptionCallback);
        }

        /// <summary>
        /// Unlike ShowItem, this performs no security check and does not set the wait cursor.
        /// </summary>
        public void ShowCard(string itemName, object pkValue, object clientParam = null)
        {
            // A card already registered under this name is reused and just moved to the requested
            // key.
            if (EstroApplication.Current.Cards.Contains(itemName))
            {
                EstroApplication.Current.Cards[itemName].Show(pkValue, clientParam);
                return;
            }

            EstroApplication.Current.CreateCardAsync(itemName, cardItem =>
            {
                cardItem.Show(pkValue, clientParam);
            }, ShowException);
        }

        /// <summary>
        /// Name-based entry point for modals: the config is resolved asynchronously, then
        /// everything is forwarded unchanged to ShowModalItem.
        /// </summary>
        public void ShowModal(string itemName, AbstractModalEntity modalEntity, object clientParam, GenericParamEntity serverParam, bool isReadOnly = false, Action<object> callback = null, Action<Exception> exceptionCallback = null)
        {
            ServiceClient.Menu.ReadMenuItemConfigAsync(itemName, config =>
            {
                ShowModalItem(config, modalEntity, clientParam, serverParam, isReadOnly, callback, exceptionCallback);
            }, null);
        }

        /// <summary>
        /// Builds the list of actions the current user may perform on the item from area security,
        /// the user's read-only flag and the per-menu "Insert" right; the list is new on every
        /// call, so callers may modify it.
        /// </summary>
        public List<ItemAction> GetEnabledActions(MenuItemConfig item)
        {
            var actions = new List<ItemAction>();
            // Area security is looked up for every item type, including types that do not use it
            // below.
            AreaSecurity security = UserContextCore.Current.GetSecurity(item.Area);

            switch (item.Type)
            {
                case ItemType.Card:
                    // All three conditions must hold; for example insert allowed in the area but a
                    // read-only user yields only View.
                    if (security.ActionInsert && !UserContextCore.Current.UserSecurity.ReadOnly && UserContextCore.Current.GetUserMenuSecurity(item.Name, "Insert"))
                    {
                        actions.Add(ItemAction.New);
                        actions.Add(ItemAction.NewFromModel);
                    }
                    // View is added whether or not insert is allowed, so a Card list always has
                    // one, two or three entries.
                    actions.Add(ItemAction.View);
                    break;
                case ItemType.ActiveCard:
                    if (security.ActionInsert && !UserContextCore.Current.UserSecurity.ReadOnly && UserContextCore.Current.GetUserMenuSecurity(item.Name, "Insert"))
                    {
                        actions.Add(ItemAction.New);
                    }
                    actions.Add(ItemAction.View);
                    break;
                case ItemType.ActionView:
                case ItemType.Wizard:
                case ItemType.DataView:
                case ItemType.Report:
                case ItemType.SingleCard:
                case ItemType.DataQuery:
                case ItemType.PivotDataquery:
                case ItemType.ExcelDataQuery:
                case ItemType.CodeWindow:
                    actions.Add(ItemAction.View);
                    break;
                // Modals list only ScriptDesign; plain opening uses ItemAction.None, which
                // ShowItem never checks against this list.
                case ItemType.Modal:
                    actions.Add(ItemAction.ScriptDesign);
                    break;
                // Executables allow no explicit action, so only ItemAction.None can open them.
                case ItemType.Exe:
                    break;
                default:
                    throw new NotSupportedException();
            }
            return actions;
        }

        /// <summary>
        /// Starts from GetEnabledActions and, once the card configuration is read, removes the
        /// insert actions for any card whose Attribute is not None; the result is delivered through
        /// callback, and errors raised before the asynchronous read go to errorCallback.
        /// </summary>
        public void GetCardEnabledActionsAsync(MenuItemConfig item, Action<List<ItemAction>> callback, Action<Exception> errorCallback)
        {
            try
            {
                List<ItemAction> actions = GetEnabledActions(item);

                switch (item.Type)
                {
                    case ItemType.Card:
                        CardServiceClient cardClient = ServiceClient.Card(item.Name);
                        cardClient.ReadConfigAsync(cardConfig =>
                        {
                            // For example a Card allowed [New, NewFromModel, View] by security but
                            // with a non-None attribute ends up as [View].
                            if (cardConfig.Attribute != CardAttribute.None)
                            {
                                actions.Remove(ItemAction.New);
                                actions.Remove(ItemAction.NewFromModel);
                            }
                            callback(actions);
                            // The service client is disposed only after the caller's callback
                            // returns, so an exception in the callback would skip the disposal.
                            cardClient.Dispose();
                        });
                        break;
                    case ItemType.ActiveCard:
                        ActiveCardServiceClient activeCardClient = ServiceClient.ActiveCard(item.Name);
                        activeCardClient.ReadConfigAsync(cardConfig =>
                        {
                            if (cardConfig.Attribute != CardAttribute.None)
                            {
                                actions.Remove(ItemAction.New);
                            }
                            callback(actions);
                            activeCardClient.Dispose();
                        });
                        break;
                    // Only Card and ActiveCard have card configurations; other types throw here
                    // and the exception is passed to errorCallback instead of propagating.
                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception ex)
            {
                errorCallback(ex);
            }
        }

        /// <summary>
        /// Returns a fixed action list per home-screen area, where most areas depend on IsOnline;
        /// the three folder areas ignore it.
        /// </summary>
        public List<MyHomeAction> GetMyHomeEnabledActions(MyHomeArea area)
        {
            var actions = new List<MyHomeAction>();

            switch (area)
            {
                case MyHomeArea.Folder:
                    actions.Add(MyHomeAction.Refresh);
                    actions.Add(MyHomeAction.Open);
                    actions.Add(MyHomeAction.Delete);
                    actions.Add(MyHomeAction.Rename);
                    break;
                case MyHomeArea.FolderOnly:
                    actions.Add(MyHomeAction.Refresh);
                    actions.Add(MyHomeAction.Open);
                    break;
                case MyHomeArea.FolderElement:
                    actions.Add(MyHomeAction.Open);
                    break;
                // Favorites and History still allow Open when offline; the other online-gated
                // areas return an empty list then.
                case MyHomeArea.Favorites:
                case MyHomeArea.History:
                    if (IsOnline)
                    {
                        actions.Add(MyHomeAction.New);
                        actions.Add(MyHomeAction.Open);
                        actions.Add(MyHomeAction.Delete);
                    }
                    else
                    {
                        actions.Add(MyHomeAction.Open);
                    }
                    break;
                case MyHomeArea.Shortcuts:
                    if (IsOnline)
                    {
                        actions.Add(MyHomeAction.New);
                        actions.Add(MyHomeAction.Open);
                        actions.Add(MyHomeAction.Delete);
                    }
                    break;
                case MyHomeArea.Messages:
                    if (IsOnline)
                    {
                        actions.Add(MyHomeAction.Reply);
                        actions.Add(MyHomeAction.Forward);
                    }
                    break;
                case MyHomeArea.Widgets:
                    if (IsOnline)
                    {
                        actions.Add(MyHomeAction.Refresh);
                        actions.Add(MyHomeAction.New);
                    }
                    break;
                case MyHomeArea.Dashboards:
                    if (IsOnline)
                    {
                        actions.Add(MyHomeAction.Refresh);
                        actions.Add(MyHomeAction.Open);
                        actions.Add(MyHomeAction.Delete);
                        actions.Add(MyHomeAction.Update);
                        actions.Add(MyHomeAction.New);
                        actions.Add(MyHomeAction.Share);
                    }
                    break;
                case MyHomeArea.Links:
                    if (IsOnline)
                    {
                        actions.Add(MyHomeAction.Open);
                        actions.Add(MyHomeAction.Delete);
                    }
                    break;
                default:
                    throw new NotSupportedException();
            }
            return actions;
        }

        /// <summary>
        /// A new MenuServiceClient is made per call with no stored exception callback; errors go
        /// only to the exceptionCallback passed here.
        /// </summary>
        public void GetShortcutsAsync(Action<List<NavigatorNewItemShortcut>> callback, Action<Exception> exceptionCallback)
        {
            new MenuServiceClient(mToken, null).GetShortcutsAsync(callback, exceptionCallback);
        }

        /// <summary>
        /// Renames within the same parent folder: the new name is combined with the element's
        /// current directory.
        /// </summary>
        public void RenameMyFolderElement(FolderElement element, string name)
        {
            string newPath = Path.Combine(Path.GetDirectoryName(element.FullName), name);

            if (element.IsDirectory)
            {
                // An existing target makes the rename a silent no-op rather than overwriting or
                // throwing.
                if (Directory.Exists(newPath))
                    return;
                Directory.Move(element.FullName, newPath);
                return;
            }

            if (File.Exists(newPath))
                return;
            File.Move(element.FullName, newPath);
        }

        /// <summary>
        /// Deletes the file or folder only if it still exists; Directory.Delete without the
        /// recursive flag throws IOException when the folder is not empty.
        /// </summary>
        public void DeleteMyFolderElement(FolderElement element)
        {
            if (element.IsDirectory)
            {
                if (Directory.Exists(element.FullName))
                    Directory.Delete(element.FullName);
            }
            else if (File.Exists(element.FullName))
            {
                File.Delete(element.FullName);
            }
        }

        /// <summary>
        /// The repository path returned here is the same root that GetMyFolderElements uses when
        /// given an empty path.
        /// </summary>
        public string GetMyFolderRoot()
        {
            return EstroHelper.GetRepositoryPath();
        }

        public List<FolderElement> GetMyFolderElements()
        {
            return GetMyFolderElements("");
        }

        public List<FolderElement> GetMyFolderElements(string path)
        {
            return GetMyFolderElements(path, MyFolderElementType.All);
        }

        /// <summary>
        /// Lists a folder's visible subfolders and/or files depending on filterOn; an empty or null
        /// path means the repository root.
        /// </summary>
        public List<FolderElement> GetMyFolderElements(string path, MyFolderElementType filterOn)
        {
            var elements = new List<FolderElement>();

            string folderPath = path;
            // The original path value is still checked below, so "empty path" and "explicit
            // repository path" behave differently.
            if (string.IsNullOrEmpty(folderPath))
                folderPath = EstroHelper.GetRepositoryPath();

            EstroHelper.GetRepositoryReportPath();
            EstroHelper.GetRepositoryExcelPath();

            var folder = new DirectoryInfo(folderPath);

            if (filterOn == MyFolderElementType.All || filterOn == MyFolderElementType.Folder)
            {
                // With no path, the folder filter yields only one synthetic "Archivio" entry for
                // the root instead of its contents; for example GetMyFolderElements("") returns
                // just that entry, while File alone with no path lists the root's files.
                if (string.IsNullOrEmpty(path))
                {
                    elements.Add(new FolderElement
                    {
                        FullName = folder.FullName,
                        IsDirectory = true,
                        Name = "Archivio",
                        Directory = folder.FullName,
                        LastModified = folder.LastWriteTime
                    });
                    return elements;
                }

                foreach (DirectoryInfo directory in folder.GetDirectories())
                {
                    // Hidden folders are skipped by testing the Hidden bit in the attribute flags.
                    if ((directory.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        elements.Add(new FolderElement
                        {
                            FullName = directory.FullName,
                            IsDirectory = true,
                            Name = directory.Name,
                            Directory = directory.FullName,
                            LastModified = directory.LastWriteTime
                        });
                    }
                }
            }

            // Files follow folders in the list, so with All the folders always come first.
            if (filterOn == MyFolderElementType.All || filterOn == MyFolderElementType.File)
            {
                foreach (FileInfo file in folder.GetFiles())
                {
                    if ((file.Attributes & FileAttributes.Hidden) != FileAttributes.Hidden)
                    {
                        elements.Add(new FolderElement
                        {
                            FullName = file.FullName,
                            IsDirectory = false,
                            Name = file.Name,
                            Directory = file.Directory.FullName,
                            LastModified = file.LastWriteTime
                        });
                    }
                }
            }
            return elements;
        }

        /// <summary>
        /// Builds the folder tree by a recursive walk that always starts from the repository root
        /// entry; the root argument is not used by this code.
        /// </summary>
        public Folders GetDirectoryTree(string root)
        {
            var tree = new Folders();
            WalkDirectoryTree(null, tree);
            return tree;
        }

        /// <summary>
        /// With a null parent this adds the root entry and walks into each of its subfolders;
        /// otherwise it adds each subfolder of parent to tree and recurses, so each level fills its
        /// own Folders collection.
        /// </summary>
        private void WalkDirectoryTree(Folder parent, Folders tree)
        {
            List<FolderElement> elements = null;
            string parentPath = "";

            if (tree == null)
                tree = new Folders();

            if (parent != null)
                parentPath = parent.FullName;

            elements = GetMyFolderElements(parentPath, MyFolderElementType.All);
            if (elements == null)
                return;

            if (parent == null)
            {
                // With an empty path and the All filter, GetMyFolderElements returns exactly the
                // one "Archivio" entry, so elements[0] is the repository root.
                List<FolderElement> subFolders = GetMyFolderElements(elements[0].FullName, MyFolderElementType.Folder);
                var root = new Folder
                {
                    FullName = elements[0].FullName,
                    Name = elements[0].Name,
                    IsDirectory = true,
                    Folders = new Folders()
                };
                tree.Add(root);

                // Each subfolder gets its own empty Folders collection before recursing, and the
                // recursive call fills that collection with the subfolder's children.
                foreach (FolderElement element in subFolders)
                {
                    var folder = new Folder
                    {
                        FullName = element.FullName,
                        IsDirectory = element.IsDirectory,
                        Name = element.Name
                    };
                    folder.Folders = new Folders();
                    root.Folders.Add(folder);
                    WalkDirectoryTree(folder, folder.Folders);
                }
            }
            else
            {
                // Only folders are walked; files never appear in the tree.
                foreach (FolderElement element in GetMyFolderElements(parentPath, MyFolderElementType.Folder))
                {
                    var folder = new Folder
                    {
                        FullName = element.FullName,
                        IsDirectory = element.IsDirectory,
                        Name = element.Name
                    };
                    folder.Folders = new Folders();
                    tree.Add(folder);
                    WalkDirectoryTree(folder, folder.Folders);
                }
            }
        }

        /// <summary>
        /// Opens a folder element: Crystal report files get the preview window, everything else is
        /// handed to the shell's default program through Process.Start.
        /// </summary>
        public void ShowMyFolderElement(FolderElement element)
        {
            // The extension comparison is case-sensitive, so for example "report.RPT" falls
            // through to the default branch.
            switch (Path.GetExtension(element.FullName))
            {
                case ".rpt":
                    var preview = new WindowCrystalPreview();
                    preview.Init(element.FullName);
                    preview.Show();
                    break;
                case ".xlsx":
                case ".xls":
                    Process.Start(element.FullName);
                    break;
                default:
                    Process.Start(element.FullName);
                    break;
            }
        }

        /// <summary>
        /// The handler is copied by the null-conditional operator, so a concurrent unsubscribe
        /// cannot cause a null call.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Uses a new session client with no exception callback, so errors reach the caller only
        /// through whatever the service reports in callback.
        /// </summary>
        public void UploadNewLicense(string licensePath, int idDeployment, int idTenant, string dbSource, Action<ResultEntity> callback)
        {
            new SessionServiceClient(mToken, null).UploadNewLicense(licensePath, idDeployment, idTenant, dbSource, callback);
        }

        /// <summary>
        /// Unlike UploadNewLicense, this upload passes the stored exception callback.
        /// </summary>
        public void UploadPrivateCloudLicense(string licensePath, Action<ResultEntity> callback)
        {
            new SessionServiceClient(mToken, mExceptionCallback).UploadPrivateCloudLicense(licensePath, callback);
        }

        #endregion

        #region Private members
        /// <summary>
        /// Internal, so only code in this assembly can create the manager; the token is kept for
        /// all later service clients.
        /// </summary>
        internal UINavigatorManager(CancellationToken token, Action<Exception> exceptionCallback)
        {
            // ServiceClient gets the exception callback here, while mExceptionCallback is left
            // unset.
            mToken = token;
            ServiceClient = new NavigatorServiceClient(token, exceptionCallback);
        }
        /// <summary>
        /// Override the actual exceptionCallback 
        /// </summary>
        /// <param name="exceptionCallback">new exceptionCallback</param>
        public void OverrideExceptionCallback(Action<Exception> exceptionCallback)
        {
            // Null is rejected because the stored callback is handed to several clients that
            // invoke it.
            if(exceptionCallback == null)
                throw new ArgumentNullException();

            mExceptionCallback = exceptionCallback;
            // ServiceClient is rebuilt so the new callback applies to later service calls; calls
            // already started keep the previous client.
            ServiceClient = new NavigatorServiceClient(mToken, exceptionCallback);
        }
        /// <summary>
        /// Replaced by the constructor and by OverrideExceptionCallback, so callers should not keep
        /// a reference across an override.
        /// </summary>
        public NavigatorServiceClient ServiceClient 
        {
            get;
            private set;
        }

        /// <summary>
        /// Preload LabelCache lato client
        /// </summary>
        public void LoadClientCacheAsync(Action callback = null, Action<Exception> exceptionCallback = null)
        {
            // Start time for the elapsed milliseconds traced when the server reports the cache
            // load finished.
            var begin = DateTime.Now;
            // Requires a logged-in user: a null UserContext.Current throws here before any request
            // is sent.
            var dbSource = UserContext.Current.DatabaseInfo.DBSource;

            ServiceClient.Menu.LoadClientCacheAsync(dbSource, res =>
            {
                // Elapsed time is written to the trace output only; the server's result is not
                // passed to the caller's callback.
                Trace.WriteLine(" ######## LoadClientCacheAsync ms " + (DateTime.Now - begin).TotalMilliseconds.ToString());
                if(callback != null)
                    callback();

            }, exceptionCallback);
        }


        /// <summary>
        /// Forwards directly to the menu service; the result entity goes to the caller unchanged.
        /// </summary>
        public void ClearCacheAsync(Action<ResultEntity> callback, Action<Exception> exceptionCallback = null)
        {
            ServiceClient.Menu.ClearCacheAsync(callback, exceptionCallback);
        }

        /// <summary>
        /// Lets the application decide whether the name is a card or an active card and opens it at
        /// the given key, without security checks or wait cursor.
        /// </summary>
        public void ShowCardOrActiveCard(string itemName, object pkValue)
        {
            EstroApplication.Current.CreateCardOrActiveCardAsync(itemName, cardItem =>
            {
                cardItem.Show(pkValue, null);
            }, ShowException);
        }

        /// <summary>
        /// Uses the current tenant and database source, so it requires a logged-in user.
        /// </summary>
        public void DoVersionUpgradeAsync(Action<ResultEntity> callback, Action<Exception> exceptionCallback)
        {
            IUserContext context = UserContextCore.Current;
            ServiceClient.User.DoVersionUpgradeAsync(context.IdTenant, context.DatabaseInfo.DBSource, callback, exceptionCallback);
        }

        /// <summary>
        /// Refreshes the tenant's local scripts with the given token instead of the manager's
        /// stored one.
        /// </summary>
        public void DownloadVBScriptAsync(CancellationToken cancellationToken, Action callback, Action<Exception> exceptionCallback)
        {
            ServiceClient.Script.UpdateTenantLocalScript(UserContextCore.Current.IdTenant, cancellationToken, callback, exceptionCallback);
        }

        /// <summary>
        /// Same as ShowItem by name, but with ScriptDesign, which GetEnabledActions permits only
        /// for modals.
        /// </summary>
        public void ShowItemAndScriptEditor(string itemName)
        {
            ShowItem(itemName, null, ItemAction.ScriptDesign, () => { });
        }

        /// <summary>
        /// A synchronous call on the user service, unlike most other service calls here.
        /// </summary>
        public string GetUserPassword()
        {
            return ServiceClient.User.GetUserPassowrd();
        }

        /// <summary>
        /// Resolves a menu config by name and hands it to the callback without opening anything;
        /// the null argument means no separate error callback is given.
        /// </summary>
        public void GetMenuItemConfig(string itemName, Action<MenuItemConfig> callback)
        {
            ServiceClient.Menu.ReadMenuItemConfigAsync(itemName, callback, null);
        }

        /// <summary>
        /// The error callback used by every asynchronous factory call in ShowItem, so it also
        /// clears the wait cursor set there.
        /// </summary>
        internal static void ShowException(Exception ex)
        {
            EstroApplication.Current.UnsetWaitCursor();
            EstroApplication.Current.INavigator.ShowMessage(ex);
        }

        /// <summary>
        /// Called when the card-level check refuses an action; it clears the wait cursor because no
        /// window will be opened.
        /// </summary>
        internal static void ShowActionNotAllowed()
        {
            EstroApplication.Current.UnsetWaitCursor();
            EstroApplication.Current.INavigator.ShowMessage(new TextItem("L'azione richiesta non può essere eseguita.", -1), null);
        }

        #endregion Private members
    }
}
