/*
 * Connects the item window to a script editor window that is loaded by type name, passing it the
 * current entity and configuration and receiving its validate and save callbacks. Saving runs on a
 * pool thread while the calling thread waits on a wait handle, so the editor gets its result back
 * synchronously. Panels built from script XAML replace any earlier script panels among the dynamic
 * containers. A helper runs work off the UI thread and posts the outcome back, the editor is
 * closed together with this window, and a small class holds the state of an open row detail.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ScriptEditor;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.WPF.UserControls;
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Interop;
using System.ComponentModel;
using Pellarex.EstroAF;
using System.Windows.Controls;
using System.Security.Principal;
using System.Runtime.Remoting.Contexts;
using System.Windows.Threading;
using System.Windows.Markup;
using System.Windows.Controls.Primitives;
using System.Web;

namespace Pellarex.EstroAF.WPF
{
    public abstract partial class ItemWindowBase : WindowBase, IWeakEventListener, IScriptEditorHost
    {
        #region methods

        internal void OpenScriptEditor()
        {
            // The editor is cached in mScriptEditorWindow until its Closed handler clears it, so
            // later calls re-show the same window with fresh data.
            if(mScriptEditorWindow == null)
            {
                // Created from an assembly-qualified type name, so only the IScriptEditorWindow
                // interface is referenced here; if the created object does not implement it, the
                // as-cast gives null.
                mScriptEditorWindow = TypeHelper.Create("Pellarex.EstroAF.ScriptEditor.ScriptEditorWindow, WpfScriptEditor") as IScriptEditorWindow;
                var wnd = mScriptEditorWindow as System.Windows.Window;
                // Owner, maximized state and the Closed hook are applied only when the
                // implementation is a WPF Window.
                if(wnd != null)
                {
                    wnd.Owner = this;
                    wnd.WindowState = WindowState.Maximized;
                    wnd.Closed += ScriptWindow_Closed;
                }
                // These two delegates are how the editor calls back into this window to validate
                // and save.
                mScriptEditorWindow.ScriptValidateDelegate = CheckScriptEditorResult;
                mScriptEditorWindow.ScriptSaveDelegate = SaveScriptEditorResult;
            }

            // Show runs on every open and gets the definition looked up by the menu item name.
            mScriptEditorWindow.Show(this.GetEntity<AbstractBindableEntity>(), GetTemplateConfig(), mUIManager.GetScriptEditorDefinition(MenuItemConfig.Name));
        }

        private void ScriptWindow_Closed(object sender, EventArgs e)
        {
            var wnd = mScriptEditorWindow as System.Windows.Window;
            if(wnd != null)
            {
                // Unhooking and clearing the field lets the next OpenScriptEditor build a new
                // window.
                wnd.Closed -= ScriptWindow_Closed;
            }
            mScriptEditorWindow = null;
        }

        private ScriptCheckResult CheckScriptEditorResult(ScriptEditorDefinition result)
        {
            return mUIManager.CheckScriptEditorResult(result);
        }
        private ResultEntity SaveScriptEditorResult(ScriptEditorDefinition result)
        {
            // Both guards throw before SetBusyIndicator is called, so they need no matching
            // SetBusyIndicator(-1).
            if (result?.Config == null)
            {
                throw new InvalidOperationException("Configurazione dello script nulla, non è possibile salvare");
            }
            if (this.MenuItemConfig == null)
            {
                throw new InvalidOperationException("Configurazione della voce di menu nulla, non è possibile salvare");
            }
            var resultEntity = new ResultEntity();
            SetBusyIndicator();
            result.Config.ItemName = this.MenuItemConfig.Name;
            // Manual-reset handle that the worker sets in its finally block, letting this method
            // block and then return the worker's result.
            EventWaitHandle saveEwh = new EventWaitHandle(false, EventResetMode.ManualReset);
            var entity = this.GetEntity<AbstractBindableEntity>();
            // The caller's UI culture is captured here and applied as both culture and UI culture
            // on the worker thread.
            var culture = Thread.CurrentThread.CurrentUICulture;
            ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    UserContext.Current.SetData("ActiveItem", entity?.GetType().FullName);
                    Thread.CurrentThread.CurrentCulture = Thread.CurrentThread.CurrentUICulture = culture;
                    // When ItemChanged is false nothing is sent to the application and only an
                    // info message is returned.
                    if (result.ItemChanged)
                    {
                        // Reassigns the captured local, which the caller reads after WaitOne
                        // returns, since Set runs after this assignment.
                        resultEntity = EstroApplication.Current.SaveScriptEditorResult(MenuItemConfig.Name, entity, result);
                    }
                    else
                    {
                        resultEntity.MessageList.Add(new MessageItem("Le impostazioni degli script sono state salvate.", -1, MessageType.Info));
                    }
                }
                finally
                {
                    // Runs even when the save throws, so the busy indicator is lowered and the
                    // waiting thread is released.
                    SetBusyIndicator(-1);
                    saveEwh.Set();
                }
            }, CancellationToken);
            saveEwh.WaitOne();
            return resultEntity;
        }

        protected virtual void UpdateDynamicContainerWithScriptUIExtensions(ScriptEditorDefinition result)
        {
            if (mDynamicContainerList.ItemsSource == null)
            {
                mDynamicContainerList.ItemsSource = new EnumCollection<DynamicContentItem>();
            }

            // Only containers flagged IsFromScript are removed, so other dynamic containers stay
            // in the tab.
            var dynamicContainers = (from a in (EnumCollection<DynamicContentItem>)mDynamicContainerList.ItemsSource where a.UIExtensionContainer != null && a.UIExtensionContainer.IsFromScript select a).ToList();
            mDynamicContainerHelper.RemoveDynamicContainerInTab(dynamicContainers, mContentGrid);

            EnumCollection<DynamicContentItem> newPanels = new EnumCollection<DynamicContentItem>();
            // Panels come from XamlUserPanels sorted by Order, each placed as a Tab and flagged
            // IsFromScript so the next call can find and remove it.
            var userPanelItems = (from item in result.XamlUserPanels
                                  orderby item.Order
                                  select new DynamicContentItem(item.Title,
                                  new UIContainer()
                                  {
                                      Description = item.Title,
                                      Xaml = item.Xaml,
                                      IsFromScript = true
                                  }, DynamicContainerPlacement.Tab)).ToList();

            // Only XAML that starts with "<Grid" and contains exactly Margin="50,50,50,50" goes
            // through the margin remover; Margin="10,10,10,10" is left unchanged.
            var matchedPanelItems = (from a in userPanelItems where a.UIExtensionContainer.Xaml.StartsWith("<Grid") && a.UIExtensionContainer.Xaml.Contains("Margin=\"50,50,50,50\"") select a).ToList();
            if (matchedPanelItems.Count > 0)
            {
                foreach(var item in matchedPanelItems)
                {
                    item.UIExtensionContainer.Xaml = RemoveXamlEditorDesignerMarginOnMainGrid(item.UIExtensionContainer.Xaml);
                }
            }
            userPanelItems.ForEach(a => newPanels.Add(a));

            // Generation is skipped when there are no panels, but InitDynamicContainerHostPanels
            // runs in every case.
            if (newPanels.Count > 0)
            {
                mDynamicContainerHelper.GenerateDynamicContainers(newPanels, mContentGrid);
            }
            InitDynamicContainerHostPanels();
        }

        /// <summary>
        /// The base version just invokes the callback synchronously.
        /// </summary>
        protected virtual void RefreshItemConfig(Action callback)
        {
            callback();
        }

        #endregion

        protected void CallAsyncHelper(Action mainAction, Action callback, Action<Exception> errorCallback, CancellationToken token)
        {
            // On the UI thread the work goes to the pool; on any other thread it runs inline.
            if (mUIManager.UIThreadId == Thread.CurrentThread.ManagedThreadId)
            {
                var ctx = UserContext.Current;
                // The AsyncOperation is created on the UI thread, so SafePost can post the
                // callback back to that thread's context.
                var ao = AsyncOperationManager.CreateOperation(null);
                ThreadPoolHelper.QueueUserWorkItem(() =>
            {
                try
                {
                    // The captured UserContext is set as the worker thread's principal before
                    // mainAction runs.
                    Thread.CurrentPrincipal = ctx;
                    mainAction();
                    ThreadPoolHelper.SafePost(ao, callback, errorCallback, token);
                }
                catch (Exception ex)
                {
                    // An exception from the try block is posted so that errorCallback also runs
                    // through the AsyncOperation.
                    ThreadPoolHelper.SafePost(ao, x =>
                    {
                        errorCallback(ex);
                    }, token, null);
                }

            });
            }
            else
            {
                try
                {
                    // The callback runs only if mainAction completes, and an exception from either
                    // call goes to errorCallback.
                    mainAction();
                    callback();
                }
                catch (Exception ex)
                {
                    errorCallback(ex);
                }
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            // Closing the editor here raises its Closed event, which clears mScriptEditorWindow.
            var wnd = mScriptEditorWindow as System.Windows.Window;
            if(wnd != null)
            {
                wnd.Close();
            }
            base.OnClosed(e);
        }

        /// <summary>
        /// Dispose resets the flag and drops the element references and the name; it does not
        /// dispose the elements.
        /// </summary>
        internal class RowDetailInfo : IDisposable
        {
            public bool IsRowDetailOpened { get; set; } = false;
            public FrameworkElement HostElement { get; set; }
            public FrameworkElement DetailUserControl { get; set; }
            public string DetailItemName { get; set; }

            public void Dispose()
            {
                this.IsRowDetailOpened = false;
                this.HostElement = null;
                this.DetailUserControl = null;
                this.DetailItemName = null;
            }
        }
    }
}
