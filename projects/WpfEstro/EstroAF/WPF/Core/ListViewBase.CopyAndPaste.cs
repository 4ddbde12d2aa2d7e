/*
 * Gives the list view its row copy and paste, script-driven columns and actions, designer support
 * and select-all. With Ctrl and Ctrl+Shift clicks in card mode the user marks rows into
 * mAdvancedCopyAndPasteItems, keeping IsSelectedForCopy in step on the rows that have containers.
 * A key check then either serializes that set to the clipboard as a JSON-ITEMS data object or
 * hands clipboard JSON to the behaviour for pasting. Cell animation storyboards are tracked in a
 * list shared under mSyncBindingCellStoryboardToRun, and each entry leaves it when its storyboard
 * completes or on bulk disposal. Select-all goes through the pager, a UI manager notification, or
 * the local collection view, and row detail content is fetched on a background task and applied on
 * the dispatcher.
 */
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Designer;
using Pellarex.EstroAF.Items;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Pellarex.EstroAF.WPF.Core
{
    public partial class ListViewBase : ListView, System.Windows.IWeakEventListener, IListBinding, IDisposable, IControlDesign
    {
        #region Events

        /// <summary>
        /// The sender is the storyboard's clock group, and its Timeline is the storyboard itself. A
        /// frozen storyboard cannot be changed, so the handler is unhooked only when it is not
        /// frozen. The tracked entry is then found by the element the storyboard targets, and only
        /// the first match is removed.
        /// </summary>
        private void RangeConditionAnimation_Completed(object sender, EventArgs e)
        {
            Storyboard storyboard = (Storyboard)((ClockGroup)sender).Timeline;
            if(!storyboard.IsFrozen)
            {
                storyboard.Completed -= RangeConditionAnimation_Completed;
            }
            // The same lock guards the list in DisposeBindingCellStoryboardToExecute, so a
            // completion cannot race with the bulk clear. After a clear this lookup finds nothing.
            lock(mSyncBindingCellStoryboardToRun)
            {
                DependencyObject rectangle = Storyboard.GetTarget(storyboard);
                BindingCellAnimation cellAnimation = mBindingCellStoryboardToExecute.FirstOrDefault(a => a.UIElement == rectangle);
                if(cellAnimation != null)
                {
                    mBindingCellStoryboardToExecute.Remove(cellAnimation);
                }
            }
        }

        /// <summary>
        /// Ties a binding cell to the storyboard that animates it and the element it targets.
        /// RangeConditionAnimation_Completed matches entries by that element. Started is open for
        /// callers to flag when the storyboard has begun.
        /// </summary>
        private class BindingCellAnimation : IDisposable
        {
            #region Properties

            public IBindingCell Cell { get; private set; }

            public Storyboard Storyboard { get; private set; }

            public FrameworkElement UIElement { get; private set; }

            public bool Started { get; set; }

            #endregion Properties

            public BindingCellAnimation(IBindingCell cell, Storyboard storyboard, FrameworkElement uiElement)
            {
                Cell = cell;
                this.Storyboard = storyboard;
                this.UIElement = uiElement;
            }

            #region IDisposable Support

            private bool disposedValue = false;

            /// <summary>
            /// When disposing is true this drops the three references. The storyboard and element
            /// themselves are not stopped or released here.
            /// </summary>
            protected virtual void Dispose(bool disposing)
            {
                if(!disposedValue)
                {
                    if(disposing)
                    {
                        Cell = null;
                        Storyboard = null;
                        UIElement = null;
                    }
                }
            }

            // Il codice seguente viene aggiunto per implementare in modo corretto il criterio Disposable.
            public void Dispose()
            {
                // Non modificare questo codice. Inserire il codice di pulitura in Dispose (bool il disposizione) sopra.
                Dispose(true);
            }

            #endregion IDisposable Support
        }

        /// <summary>
        /// The list is copied and emptied inside the lock, and the unhooking and disposal run
        /// outside it. The unhook must happen before Dispose, because Dispose nulls the Storyboard
        /// property.
        /// </summary>
        private void DisposeBindingCellStoryboardToExecute()
        {
            List<BindingCellAnimation> storyboards = null;
            lock(mSyncBindingCellStoryboardToRun)
            {
                storyboards = mBindingCellStoryboardToExecute.ToList();
                mBindingCellStoryboardToExecute.Clear();
            }

            foreach(BindingCellAnimation storyboard in storyboards)
            {
                if(!storyboard.Storyboard.IsFrozen)
                {
                    storyboard.Storyboard.Completed -= RangeConditionAnimation_Completed;
                }
                storyboard.Dispose();
            }
        }
        
        /// <summary>
        /// The callback runs synchronously while mIsChangingPage is true. AfterChangePage is what
        /// clears the flag again.
        /// </summary>
        internal virtual void BeforeChangePage(Action callback)
        {
            mIsChangingPage = true;
            callback();
        }

        /// <summary>
        /// Only the page commands NextPage and PreviousPage trigger the scroll check; any other
        /// name just clears the flag. The view returns to the top when the first row has no
        /// container, is hidden, or sits outside the top band.
        /// </summary>
        internal virtual void AfterChangePage(string commandName)
        {
            if(commandName == "NextPage" || commandName == "PreviousPage")
            {
                var uiItem0 = (ListViewItem)ItemContainerGenerator.ContainerFromIndex(0);
                if(uiItem0 == null || !uiItem0.IsVisible || !IsInsideViewportArea(uiItem0))
                {
                    mMainScrollViewer?.ScrollToHome();
                }
            }
            mIsChangingPage = false;
        }

        /// <summary>
        /// Maps the item's bounds into this list's coordinates and tests them against a rectangle
        /// at the origin that is as wide as the list and as tall as the item. Example: with an item
        /// 20 high in a list 300 wide, an item at y 0 passes on its top-left corner. After
        /// scrolling to y 40, neither corner is within 0 to 20, so the test fails.
        /// </summary>
        private bool IsInsideViewportArea(ListViewItem uiItem)
        {
            var itemRect = uiItem.TransformToAncestor(this).TransformBounds(new System.Windows.Rect(0, 0, uiItem.ActualWidth, uiItem.ActualHeight));
            var viewRect = new System.Windows.Rect(0, 0, ActualWidth, uiItem.ActualHeight);
            return viewRect.Contains(itemRect.TopLeft) || viewRect.Contains(itemRect.BottomRight);
        }

        /// <summary>
        /// Builds one condition per child of the root, in document order. Any unknown child name
        /// throws, so a single bad element fails the whole parse and no partial list is returned.
        /// </summary>
        public static List<AbstractEvaluateCondition> ParseFormatConditions(string formatConditions)
        {
            var conditions = new List<AbstractEvaluateCondition>();
            try
            {
                // Empty or malformed text throws from XDocument.Parse. A root other than
                // FormatConditions yields an empty list, since the path matches nothing. Each
                // condition type is loaded as "Pellarex.EstroAF.WPF." plus the element name from
                // the WpfControls assembly. The bare throw keeps the original stack after the XML
                // is attached as debug data.
                var doc = XDocument.Parse(formatConditions, LoadOptions.None);
                foreach(var node in doc.XPathSelectElements("/FormatConditions/*"))
                {
                    AbstractEvaluateCondition condition = null;
                    switch(node.Name.LocalName)
                    {
                        case "EvaluateCondition":
                        case "TrueCondition":
                        case "RangeCondition":
                            condition = (AbstractEvaluateCondition)TypeHelper.Create("Pellarex.EstroAF.WPF." + node.Name.LocalName + ", WpfControls");
                            break;
                        default:
                            throw new Exception($"FormatCondition: il tipo di condizione {node.Name.LocalName} non esiste");
                    }
                    // Each condition reads its own settings from its element before it is added.
                    condition.Parse(node);
                    conditions.Add(condition);
                }
            }
            catch(Exception ex)
            {
                ex.AddDebugData("FormatConditions: " + formatConditions);
                throw;
            }
            return conditions;
        }

        #endregion Events

        #region Advanced copy and paste

        /// <summary>
        /// CLR wrapper for the dependency property. While it is false, HandleAdvancedCopyAndPaste
        /// and IsAdvancedCopyAndPasteOperation return at once.
        /// </summary>
        public bool EnableAdvancedCopyAndPaste
        {
            get { return (bool)GetValue(EnableAdvancedCopyAndPasteProperty); }
            set { SetValue(EnableAdvancedCopyAndPasteProperty, value); }
        }

        /// <summary>
        /// Clipboard payload that advertises the single format JSON-ITEMS and returns the JSON
        /// string for it. Type-based queries report nothing, and Description is stored but never
        /// handed out through GetData.
        /// </summary>
        private class ListViewClipboardObject : IDataObject
        {
            public const string Format = "JSON-ITEMS";
            public string JSON { get; set; }
            public string Description { get; set; }

            /// <summary>
            /// The format name must match exactly (ordinal, case-sensitive); any other name gives
            /// null.
            /// </summary>
            public object GetData(string format)
            {
                if(format == Format)
                    return JSON;
                return null;
            }

            public object GetData(Type format)
            {
                return null;
            }

            public object GetData(string format, bool autoConvert)
            {
                return GetData(format);
            }

            public bool GetDataPresent(string format)
            {
                return format == Format;
            }

            public bool GetDataPresent(Type format)
            {
                return false;
            }

            public bool GetDataPresent(string format, bool autoConvert)
            {
                return GetDataPresent(format);
            }

            public string[] GetFormats()
            {
                return new[] { Format };
            }

            public string[] GetFormats(bool autoConvert)
            {
                return GetFormats();
            }

            /// <summary>
            /// Only a string value is stored; other values are ignored.
            /// </summary>
            public void SetData(object data)
            {
                if(data is string)
                    JSON = (string)data;
            }

            /// <summary>
            /// This overload stores the string only when the format name passed is JSON.
            /// </summary>
            public void SetData(string format, object data)
            {
                if(format == "JSON" && data is string)
                    JSON = (string)data;
            }

            /// <summary>
            /// These two overloads ignore their arguments, so the payload changes only through the
            /// JSON property or the two overloads above.
            /// </summary>
            public void SetData(Type format, object data)
            {
                
            }

            public void SetData(string format, object data, bool autoConvert)
            {
               
            }
        }

        /// <summary>
        /// Works only in card or active-card mode. A Ctrl click toggles the row under the pointer,
        /// and Ctrl+Shift extends from the last anchor. A click without Ctrl clears the marks,
        /// unless it lands on the column header or a scroll bar.
        /// </summary>
        private void HandleAdvancedCopyAndPaste(MouseButtonEventArgs e)
        {
            if(mDisposed || IsDesignModeActive || !EnableAdvancedCopyAndPaste)
                return;
            var pos = e.GetPosition(this);

            if(mContainerSettings != null &&
               mContainerSettings.IsCardOrActiveCard)
            {
                if((System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                {
                    if(this.InputHitTest(pos) is DependencyObject dpo)
                    {
                        // A hit outside any row finds no ListItem ancestor, and the click leaves
                        // the selection as it was.
                        var item = WpfUtility.GetVisualParent<ListItem>(dpo);
                        if(item != null)
                        {
                            // The flag is toggled before the range branch. In a Shift range the
                            // clicked row is then set true again by the loop whenever it has a
                            // container.
                            item.IsSelectedForCopy = !item.IsSelectedForCopy;
                            object dataContext = item.DataContext;
                            if(dataContext != null)
                            {
                                if((System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift && mAdvCopyAndPasteLastSelectedItem != null)
                                {
                                    // If the anchor row is no longer in Items, the clicked row
                                    // serves as the anchor.
                                    var clickedIndex = Items.IndexOf(dataContext);
                                    // Example: anchor at index 2 and click at index 5 mark indexes
                                    // 2 to 5. Clicking index 1 afterwards with the same anchor
                                    // gives 1 to 5, because the clicked row becomes the new
                                    // anchor.
                                    var anchorIndex = Items.IndexOf(mAdvCopyAndPasteLastSelectedItem);
                                    if(anchorIndex < 0)
                                        anchorIndex = clickedIndex;
                                    var min = Math.Min(clickedIndex, anchorIndex);
                                    var max = Math.Max(clickedIndex, anchorIndex);
                                    for(int i = min; i <= max; i++)
                                    {
                                        // Rows with a realized container get the visual flag. Rows
                                        // without one still have their data item added, so they
                                        // are copied even though no flag is drawn.
                                        var selectedItem = ItemContainerGenerator.ContainerFromIndex(i) as ListItem;
                                        if(selectedItem != null)
                                        {
                                            selectedItem.IsSelectedForCopy = true;
                                            // The Contains checks keep each data item in the set
                                            // once, even when ranges overlap.
                                            if(!mAdvancedCopyAndPasteItems.Contains(selectedItem.DataContext))
                                            {
                                                mAdvancedCopyAndPasteItems.Add(selectedItem.DataContext);
                                            }
                                        }
                                        else
                                        {
                                            var v = Items[i];
                                            if(!mAdvancedCopyAndPasteItems.Contains(v))
                                            {
                                                mAdvancedCopyAndPasteItems.Add(v);
                                            }
                                        }
                                    }
                                    mAdvCopyAndPasteLastSelectedItem = dataContext;
                                }
                                else
                                {
                                    // On a plain Ctrl click, membership follows the flag just
                                    // toggled: added when it is now set, removed when it is
                                    // cleared.
                                    if(item.IsSelectedForCopy)
                                    {
                                        if(!mAdvancedCopyAndPasteItems.Contains(dataContext))
                                        {
                                            mAdvancedCopyAndPasteItems.Add(dataContext);
                                        }
                                    }
                                    else
                                    {
                                        mAdvancedCopyAndPasteItems.Remove(dataContext);
                                    }
                                    mAdvCopyAndPasteLastSelectedItem = dataContext;
                                }


                            }
                            // The click is consumed only when keyboard focus is in the list;
                            // otherwise it goes on to the normal mouse handling.
                            if(IsKeyboardFocused || IsKeyboardFocusWithin)
                            {
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                }
                else if(mAdvancedCopyAndPasteItems.Count > 0)
                {
                    // Header and scroll bar clicks return early so that sorting, resizing or
                    // scrolling keeps the marked rows.
                    var headerPresenter = WpfUtility.FindVisualChild<GridViewHeaderRowPresenter>(this);
                    if(headerPresenter != null)
                    {
                        var pos2 = e.GetPosition(headerPresenter);
                        if(headerPresenter.InputHitTest(pos2) != null)
                            return;
                    }
                    if(mMainScrollViewer != null)
                    {
                        var vScrollBar = mMainScrollViewer.Template.FindName("PART_VerticalScrollBar", mMainScrollViewer) as ScrollBar;
                        // The position is taken again relative to each scroll bar, because
                        // InputHitTest expects coordinates local to that element.
                        pos = e.GetPosition(vScrollBar);
                        if(vScrollBar.InputHitTest(pos) != null)
                            return;
                        var hScrollBar = mMainScrollViewer.Template.FindName("PART_HorizontalScrollBar", mMainScrollViewer) as ScrollBar;
                        pos = e.GetPosition(hScrollBar);
                        if(hScrollBar.InputHitTest(pos) != null)
                            return;
                    }
                    ResetIsSelectedForCopy();
                }
            }
        }

        /// <summary>
        /// ContainerFromIndex returns null for rows without a container, so only rows that have one
        /// get their flag cleared. The anchor is reset even when the set was already empty.
        /// </summary>
        private void ResetIsSelectedForCopy()
        {
            if(mAdvancedCopyAndPasteItems.Count > 0)
            {
                mAdvancedCopyAndPasteItems.Clear();
                for(int i = 0; i < Items.Count; i++)
                {
                    var uiContainer = ItemContainerGenerator.ContainerFromIndex(i) as ListItem;
                    if(uiContainer != null)
                    {
                        uiContainer.IsSelectedForCopy = false;
                    }
                }
            }
            mAdvCopyAndPasteLastSelectedItem = null;
        }

        /// <summary>
        /// Reads the keys held at call time and tries three cases in order: copy, paste, select
        /// all. It returns true when one acted. Modifier keys are not tested here for C or V.
        /// </summary>
        private bool IsAdvancedCopyAndPasteOperation()
        {
            if(mDisposed || IsDesignModeActive || !EnableAdvancedCopyAndPaste)
                return false;
            if(System.Windows.Input.Keyboard.IsKeyDown(Key.C) &&
                mAdvancedCopyAndPasteItems.Count > 0)
            {
                SetAdvancedCopyItemsInClipboad();
                return true;
            }
            // Paste is skipped while IsBrowsing is true. A clipboard without the JSON-ITEMS format
            // gives null, so the check falls through to select-all.
            if(!iThis.IsBrowsing && System.Windows.Input.Keyboard.IsKeyDown(Key.V))
            {
                string json = GetAdvancedCopyItemsInClipboad();
                if(json != null)
                {
                    ExecuteAdvandedPasteRowCommand(json);
                    return true;
                }
            }
            if(mContainerSettings != null &&
               mContainerSettings.IsCardOrActiveCard &&
               System.Windows.Input.Keyboard.IsKeyDown(Key.A) &&
               (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control &&
               (System.Windows.Input.Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift)
            {
                // Select-all rebuilds the set in Items order and flags each row that has a
                // container.
                mAdvancedCopyAndPasteItems.Clear();
                foreach(var item in Items)
                {
                    mAdvancedCopyAndPasteItems.Add(item);
                    if(ItemContainerGenerator.ContainerFromItem(item) is ListItem uiItem)
                    {
                        uiItem.IsSelectedForCopy = true;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// The raw clipboard JSON goes to the behaviour unchanged, and it interprets the rows.
        /// </summary>
        private void ExecuteAdvandedPasteRowCommand(string clipboardJsonContent)
        {
            GetBehaviour().AdvancedPasteOperation(clipboardJsonContent);
        }

        /// <summary>
        /// Serializes an object with itemName and items and places it on the clipboard as a
        /// JSON-ITEMS object. With no marked rows, items becomes a one-element array holding
        /// SelectedItem.
        /// </summary>
        private void SetAdvancedCopyItemsInClipboad()
        {
            Clipboard.Clear();
            var clipboardText = string.Empty;
            if(mAdvancedCopyAndPasteItems.Count > 0)
            {
                clipboardText = JsonHelper.Serialize(new { itemName = mContainerSettings.ItemName, items = mAdvancedCopyAndPasteItems });
            }
            else
            {
                clipboardText = JsonHelper.Serialize(new { itemName = mContainerSettings.ItemName, items = new[] { SelectedItem } });
            }
            
            Clipboard.SetDataObject(
                new ListViewClipboardObject
                {
                    Description = Description,
                    JSON = clipboardText
                });
        }

        /// <summary>
        /// Accepts the clipboard only when it reports exactly one format and that format is
        /// JSON-ITEMS. Ordinary text or mixed content yields null.
        /// </summary>
        private string GetAdvancedCopyItemsInClipboad()
        {
            var clipboard = Clipboard.GetDataObject();
            if(clipboard!=null)
            {
                var formats = clipboard.GetFormats();
                if(formats.Length == 1 && formats[0] == ListViewClipboardObject.Format)
                {
                    return (string)clipboard.GetData(ListViewClipboardObject.Format);
                }
            }
            return null;
        }

        /// <summary>
        /// Each menu item carries its own routed command, bound to the same CommandExecuted and
        /// RowActionCommandCanExecute handlers used by script row actions. The handlers tell the
        /// commands apart by the name cmdAdvCopyRows.
        /// </summary>
        private MenuItem CreateCopyContextMenuItem()
        {
            var copyRowsMenu = new MenuItem
            {
                DataContext = "Copia le righe selezionate",
                Name = "cmdAdvCopyRows",
                Command = new RoutedUICommand("Copia righe", "cmdAdvCopyRows", typeof(ContextItem))
            };
            copyRowsMenu.CommandBindings.Add(new CommandBinding(copyRowsMenu.Command, CommandExecuted, RowActionCommandCanExecute));
            return copyRowsMenu;
        }

        /// <summary>
        /// Paste counterpart of the copy item, routed through the same handlers under the name
        /// cmdAdvPasteRows.
        /// </summary>
        private MenuItem CreatePasteContextMenuItem()
        {
            var pasteRowsMenu = new MenuItem
            {
                DataContext = "Incolla le righe selezionate",
                Name = "cmdAdvPasteRows",
                Command = new RoutedUICommand("Incolla righe", "cmdAdvPasteRows", typeof(ContextItem))
            };
            pasteRowsMenu.CommandBindings.Add(new CommandBinding(pasteRowsMenu.Command, CommandExecuted, RowActionCommandCanExecute));
            return pasteRowsMenu;
        }

        #endregion Advanced copy and paste

        #region mScriptHiddenColumns (script)

        /// <summary>
        /// Names are compared in lower case. A column already listed in HiddenColumns is never
        /// touched by script. For example, with Price hidden there, showing or hiding price has no
        /// effect.
        /// </summary>
        internal void SetScriptColumnVisibility(string property, bool isVisible)
        {    
            var userProp = property.ToLower();
            var colVisVisibilityChanged = false;
            if(isVisible)
            {
                if(mScriptHiddenColumns.Contains(userProp) && HiddenColumns.FirstOrDefault(a => a.ToLower() == userProp) == null)
                {
                    mScriptHiddenColumns.Remove(userProp);
                    colVisVisibilityChanged = true;
                }
            }
            else
            {
                if(!mScriptHiddenColumns.Contains(userProp) && HiddenColumns.FirstOrDefault(a => a.ToLower() == userProp) == null)
                {
                    mScriptHiddenColumns.Add(userProp);
                    colVisVisibilityChanged = true;
                }
            }
            if(colVisVisibilityChanged)
            {
                // Stopping and then starting the timer restarts its interval. A burst of changes
                // therefore leads to one refresh, a full interval after the last change.
                EnsureHiddenColumnsTimer();
                mHiddenColumnsChangedTimer.Stop();
                mHiddenColumnsChangedTimer.Start();
            }
        }

        #endregion mScriptHiddenColumns (script)

        /// <summary>
        /// If showing the message fails, the original exception is rethrown with its stack trace
        /// intact and the display failure is dropped.
        /// </summary>
        protected void SafeShowUserMessage(Exception ex)
        {
            try
            {
                GetBehaviour().ShowMessage(ex);
            }
            catch(Exception)
            {
                ExceptionDispatchInfo.Capture(ex).Throw();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string Source { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public string PropertySource { get; set; }

        public string ControlDescriptorName { get; set; }

        /// <summary>
        /// A null list from an override becomes an empty list for the designer.
        /// </summary>
        List<string> IControlDesign.GetDesignProperties()
        {
            return OnGetDesignProperties() ?? new List<string>();
        }

        /// <summary>
        /// Six editable properties by default. In the SDK editor, four are added and Source is
        /// removed, giving nine.
        /// </summary>
        protected virtual List<string> OnGetDesignProperties()
        {
            List<string> propertiesToEdit = new List<string>()
                {
                    "Description",
                    "ControlDescriptorName",
                    "Margin",
                    "Source",
                    "HorizontalAlignment",
                    "VerticalAlignment"
                };
            if(EstroAFDesignerContext.Current.IsEditorSDK)
            {
                propertiesToEdit.Add(nameof(Columns));
                propertiesToEdit.Add(nameof(PropertySource));
                propertiesToEdit.Add(nameof(GridActions));
                propertiesToEdit.Add(nameof(RowActions));
                propertiesToEdit.Remove("Source");
            }
            return propertiesToEdit;
        }

        #region IListBinding Members

        /// <summary>
        /// The new list is stored and the grid menu rebuilt only when a list is already present;
        /// while the field is null the assignment has no effect.
        /// </summary>
        List<ScriptAction> IListBinding.ScriptGridActions
        {
            get { return mScriptGridActions; }
            set
            {
                if(mScriptGridActions != null)
                {
                    mScriptGridActions = value;
                    EnsureScriptGridActions();
                }
            }
        }

        /// <summary>
        /// Same rule as ScriptGridActions: the assignment takes effect only over an existing list,
        /// and the row context menu is then rebuilt.
        /// </summary>
        List<ScriptAction> IListBinding.ScriptRowActions
        {
            get { return mScriptRowActions; }
            set
            {
                if(mScriptRowActions != null)
                {
                    mScriptRowActions = value;
                    EnsureScriptRowActions();
                }
            }
        }

        /// <summary>
        /// Needs the grid action button. When script actions exist, it creates the button's context
        /// menu if none is present and appends the actions with the grid handlers. It then makes
        /// sure the caption area that holds the button is shown.
        /// </summary>
        private void EnsureScriptGridActions()
        {
            if(mBtnGridAction != null)
            {
                ContextMenu ctxMenu = mBtnGridAction.ContextMenu as ContextMenu;
                if(iThis.ScriptGridActions != null && iThis.ScriptGridActions.Count > 0)
                {
                    if(ctxMenu != null)
                    {
                        // A separator is added only after a trailing MenuItem, so an empty menu
                        // gets none and separators never stack.
                        if(ctxMenu.Items.Count > 0 && ctxMenu.Items[ctxMenu.Items.Count - 1] is MenuItem)
                        {
                            ctxMenu.Items.Add(new System.Windows.Controls.Separator());
                        }
                    }
                    else
                    {
                        ctxMenu = new ContextMenu();
                        mBtnGridAction.ContextMenu = ctxMenu;
                    }
                    ContextMenuHelper.Append(ctxMenu,
                        iThis.ScriptGridActions,
                        GetBehaviour(),
                        new ExecutedRoutedEventHandler(GridActionCommandExecuted),
                        new CanExecuteRoutedEventHandler(GridActionCommandCanExecute));
                    EnsureIsCaptionAreaVisible();
                }
            }
        }

        /// <summary>
        /// Works like EnsureScriptGridActions, but on the list's own context menu and with the row
        /// command handlers, and it needs no button.
        /// </summary>
        private void EnsureScriptRowActions()
        {
            var ctxMenu = ContextMenu as ContextMenu;
            if(iThis.ScriptRowActions != null && iThis.ScriptRowActions.Count > 0)
            {
                if(ctxMenu != null)
                {
                    if(ctxMenu.Items.Count > 0 && ctxMenu.Items[ctxMenu.Items.Count - 1] is MenuItem)
                    {
                        ctxMenu.Items.Add(new System.Windows.Controls.Separator());
                    }
                }
                else
                {
                    ctxMenu = new ContextMenu();
                    ContextMenu = ctxMenu;
                }
                ContextMenuHelper.Append(ctxMenu,
                    iThis.ScriptRowActions,
                    GetBehaviour(),
                    new ExecutedRoutedEventHandler(CommandExecuted),
                    new CanExecuteRoutedEventHandler(RowActionCommandCanExecute));
            }
        }

        #endregion IListBinding Members

        /// <summary>
        /// In design mode, replaces the view with a new GridView and copies Columns into a fresh
        /// ColumnDefinitions. Assigning that copy leaves the designer list and the rendered columns
        /// as separate collections.
        /// </summary>
        internal void RefreshDesignerColumns()
        {
            if(WpfUtility.IsDesignMode(this))
            {
                View = new GridView();
                var cds = new Pellarex.EstroAF.Core.ColumnDefinitions();
                foreach(var def in Columns)
                {
                    cds.Add(def);
                }
                ColumnDefinitions = cds;
                GenerateViewForDesigner();
            }
        }

        #region PagedData Select all

        /// <summary>
        /// Returns early when there is no property path, when the list is read-only or disabled, or
        /// when there is no ItemsSource. Then one of three paths runs: the pager selects all in
        /// Auto mode, the UI manager is notified in other pager modes, or the local view's items
        /// are marked.
        /// </summary>
        protected void EnsureSelectAllItems(bool isChecked)
        {
            if(string.IsNullOrEmpty(iThis.PropertyPath) ||
               IsReadOnly ||
               !IsEnabled ||
               ItemsSource == null)
            {
                return;
            }

            if(PagerSource != null)
            {
                var @base = this.DataContext.EvaluatePropertyPath<AbstractBindableEntity>("Entity", throwException: false);
                if(PagerSource.PagedData != null && !PagerSource.PagedData.IsEmpty)
                {
                    if(PagerSource.Mode == SelectDefinitionMode.Auto)
                    {
                        // mIsSelectingAll is raised before the pager selects, so code reacting to
                        // the resulting changes can tell they come from select-all.
                        mIsSelectingAll = true;
                        PagerSource.SelectAll(isChecked, GetBehaviour().GetItemName(), @base, iThis.PropertyPath);
                        return;
                    }
                    var uiManager = this.DataContext as IUIManager;
                    if(uiManager != null)
                    {
                        // Every Entity. is removed from the path, so Entity.Orders becomes Orders.
                        // For PagedData1N, Entity.Orders.Slave is evaluated as Entity.Orders and
                        // the name of its Slave part is used.
                        var propertyName = iThis.PropertyPath.Replace("Entity.", "");
                        if(iThis.ComplexBindingObjectEnum == ComplexBindingObjectEnum.PagedData1N)
                        {
                            var slaveSuffix = iThis.PropertyPath.EndsWith(".Master") ? ".Master" : ".Slave";
                            var pagedData1N = this.DataContext.EvaluatePropertyPath<IPagedData1N>(
                                iThis.PropertyPath.Replace(slaveSuffix, ""), throwException: false);
                            propertyName = iThis.PropertyPath.EndsWith(".Master") ? pagedData1N.Master.Name : pagedData1N.Slave.Name;
                        }
                        // The value sent with AllSelected is the negation of isChecked.
                        uiManager.InvokeDataSlaveChanged(
                            propertyName, "AllSelected", !isChecked, CancellationToken);
                    }
                }
                // Once a pager exists the method ends here, even when its data is empty, so the
                // local view path is not used.
                return;
            }

            // The default view is enumerated in its current filtered and sorted order and copied
            // to a list before the states are changed.
            var dataView = CollectionViewSource.GetDefaultView(ItemsSource);
            if(dataView != null && !dataView.IsEmpty)
            {
                SelectAllItems(isChecked, dataView.Cast<object>().ToList());                
            }
        }

        /// <summary>
        /// Writes the Selected or Unselected state onto every data row, then applies the same state
        /// through EnsureIsSelectedColumnsCore.
        /// </summary>
        private void SelectAllItems(bool isChecked, IList data)
        {
            if(isChecked)
            {
                WpfUtility.SetColumnStateOnList(
                    data, TempTableColumnIsSelected.Selected);
                EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Selected);
            }
            else
            {
                WpfUtility.SetColumnStateOnList(
                    data, TempTableColumnIsSelected.Unselected);
                EnsureIsSelectedColumnsCore(TempTableColumnIsSelected.Unselected);
            }
        }

        #endregion

        #region Settings++

        /// <summary>
        /// The entity is fetched off the UI thread, and the content is built back on the
        /// dispatcher. The callback builds a Border from the settings builder only for a
        /// non-default value, and it sets DetailContent only when the builder returns a Border.
        /// </summary>
        private void GetDetailContent(ListItem item, object contextItem)
        {
            var listControlDescriptor = ControlDescriptor as ListControlDescriptorBase;

            Action<object> callback = (_) =>
            {
                if(!_.IsDefaultValues())
                {
                    var config = new DetailConfiguration(item, _);
                    Border detailContentGrid = new BehaviourSettings.Builder()
                        .GetControl(this, config) as Border;
                    if(detailContentGrid != null)
                    {
                        item.DetailContent = detailContentGrid;
                    }
                }
            };

            // Any exception, including one from a null descriptor cast, is caught in the task. It
            // is reported on the dispatcher, and the callback is then called with null.
            Task.Factory.StartNew(delegate
            {
                try
                {
                    var arg = new OpenDetailArg(contextItem);
                    listControlDescriptor.OnDetailGetEntity(arg);
                    // A cancel message stops the load. The callback gets null, and the message is
                    // shown under the title Operazione non consentita.
                    if(arg.CancelMessage == null)
                    {
                        Dispatcher.SafeInvoke(() => GetDetailContent(arg.InputEntity, arg.ClientParam, item, callback, ShowMessage), CancellationToken);
                    }
                    else
                    {
                        Dispatcher.SafeInvoke(delegate ()
                        {
                            callback(null);
                            GetBehaviour().ShowMessage(new TextItem("Operazione non consentita"), 
                                new MessageList(new[] { arg.CancelMessage }));
                            return;
                        }, CancellationToken);
                    }
                }
                catch(Exception ex)
                {
                    Dispatcher.SafeInvoke(delegate ()
                    {
                        ShowMessage(ex);
                        callback(null);
                        return;
                    }, CancellationToken);
                }
            }, CancellationToken);
        }

        #endregion Settings++
    }
}
