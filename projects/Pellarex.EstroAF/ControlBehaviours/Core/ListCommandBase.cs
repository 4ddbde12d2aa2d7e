/*
 * Exposes list-control operations as thin wrappers. Each one packs its arguments into a UICommand
 * with a string key starting with Ctrl and hands it to the inherited mCommandInvoker, so the
 * behaviour lives in whatever handles that key, not here. Arguments go into Params in the same
 * order as the method's parameters, and handlers read them by position. Most operations return
 * void and report outcomes through the Action callbacks placed in Params. Only QueryAllowAction,
 * IsNestedModalOpened and GetItemName use the value that Execute returns.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.ControlBehaviours.Core
{
    public class ListCommandBase : ControlCommandBase
    {
        /// <summary>
        /// This constructor is internal, so only code in this assembly can create instances; the
        /// invoker is handed to the base constructor.
        /// </summary>
        internal ListCommandBase(UICommandInvoker invoker) : base(invoker)
        {
        }

        /// <summary>
        /// Returns Execute's result as a plain object, so callers must cast it themselves; Params
        /// is null because the command has no arguments.
        /// </summary>
        public object QueryAllowAction()
        {
            return mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlQueryAllowAction",
                Params = null
            });
        }
        /// <summary>
        /// The whole sequence goes in as one Params element, not one element per action, so the
        /// handler receives the enumerable itself and enumerates it only when it reads it.
        /// </summary>
        public void DeclareActions(IEnumerable<string> actions)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlDeclareActions",
                Params = new object[] { actions }
            });
        }

        /// <summary>
        /// Params is { item, dataSlave }; a null item still takes slot 0, so positions never shift.
        /// </summary>
        public void CurrentChanged(object item, string dataSlave)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlCurrentChanged",
                Params = new object[] { item, dataSlave }
            });
        }

        public void GetExportedGridFile(string title, object list, ColumnDefinitions columnDefinitions, DataParameters filters, Action<Exception> exceptionHandler)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlGetExportedGridFile",
                Params = new object[] { title, list, columnDefinitions, filters, exceptionHandler }
            });
        }

        /// <summary>
        /// The result is an eight-element Params array: the six values first, then callback in slot
        /// 6 and resultCallback in slot 7.
        /// </summary>
        public void GetDetailContent(string itemName, bool openInModalWindow, bool isReadonly, object contextItem,
            object clientParam, object uiHostElement, Action<object> callback, Action<object> resultCallback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlGetDetailContent",
                Params = new object[] { itemName, openInModalWindow, isReadonly, contextItem, clientParam, uiHostElement, callback, resultCallback }
            });
        }

        public void CloseDetailContent(object ucDetail, Action<bool, object> callback, Action<Exception> errorCallback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlCloseDetailContent",
                Params = new object[] { ucDetail, callback, errorCallback }
            });
        }
        /// <summary>
        /// Unlike the other methods, this one checks for a missing invoker and returns false
        /// without sending a command.
        /// </summary>
        public bool IsNestedModalOpened()
        {
            if (mCommandInvoker == null)
            {
                return false;
            }
            // Params is left unset here. The cast unboxes the result, so the handler must return a
            // bool: a null result throws NullReferenceException, and any other type throws
            // InvalidCastException.
            return (bool)mCommandInvoker?.Execute(new UICommand()
            {
                Key = "CtrlIsNestedModalOpened"
            });
        }
        public void CancelRowDetail(IDisposable content, Action callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlCancelRowDetail",
                Params = new object[] { content, callback }
            });
        }
        /// <summary>
        /// The answer comes back through callback as a pair of values, not as a return value.
        /// </summary>
        public void OpenBetweenFilterRequest(object currentValue, AbstractDefinition definition, Action<Tuple<object, object>> callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlOpenBetweenFilterRequest",
                Params = new object[] { currentValue, definition, callback }
            });
        }
        /// <summary>
        /// ILazyData and ILazyData1N use separate keys, so each type reaches its own handler.
        /// </summary>
        public void LoadLazyData(ILazyData lazyData)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlLoadLazyData",
                Params = new object[] { lazyData }
            });
        }
        public void LoadLazyData1N(ILazyData1N lazyData1N)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlLoadLazyData1N",
                Params = new object[] { lazyData1N }
            });
        }

        /// <summary>
        /// Using as string turns a missing or non-string result into null instead of throwing,
        /// unlike the bool cast in IsNestedModalOpened.
        /// </summary>
        public string GetItemName()
        {
            return mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlGetItemName",
                Params = null
            }) as string;
        }

        public void PrepareWindowForGridDesigner(object listBinding, Action<GrigDesignerOpenParameters> callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlPrepareWindowForGridDesigner",
                Params = new object[] { listBinding, callback }
            });
        }

        /// <summary>
        /// Params is null, like the other argument-less commands except ReplaceDetailWrapUpArea.
        /// </summary>
        public void NotifyWindowGridDesignerClosed()
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlNotifyWindowGridDesignerClosed",
                Params = null
            });
        }

        public void OpenColumnSelector(object listBinding, Action<DataListViewCustomizationResult> callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlOpenColumnSelector",
                Params = new object[] { listBinding, callback }
            });
        }
        /// <summary>
        /// Completion goes to callback and failure to exceptionCallback, both carried in slots 4
        /// and 5 of Params.
        /// </summary>
        public void SaveUserGridCustomDefinition(object designerListBinding, object uiListBinding, bool nestedDetails, List<string> userNameList, Action callback, Action<Exception> exceptionCallback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlSaveUserGridCustomDefinition",
                Params = new object[] { designerListBinding, uiListBinding, nestedDetails, userNameList, callback, exceptionCallback }
            });
        }
        public void RemoveUserGridCustomDefinition(object uiListBinding, string userName, Action<bool> callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlRemoveUserGridCustomDefinition",
                Params = new object[] { uiListBinding, userName, callback }
            });
        }

        public void GetUserGridSettings(string propertyPath, Action<Dictionary<string, UserGridDefinitions>> callback, Action<Exception> exceptionCallback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlGetUserGridSettings",
                Params = new object[] { propertyPath, callback, exceptionCallback }
            });
        }

        /// <summary>
        /// The key ends in Definitions, not Definition, so a handler must be registered under
        /// exactly that spelling to receive this call.
        /// </summary>
        public void ApplyUserGridDefinition(object uiListBinding, UserGridDefinitions definitions)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlApplyUserGridDefinitions",
                Params = new object[] { uiListBinding, definitions }
            });
        }

        public void ShowDesignerAdvancedSql(object uiListBinding, bool alreadyUseAdvancedSql,  Action<DataListViewCustomizationResult> callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlShowDesignerAdvancedSql",
                Params = new object[] { uiListBinding, alreadyUseAdvancedSql, callback }
            });
        }

        /// <summary>
        /// Sends an empty Params array rather than null, so a handler reading Params.Length sees 0
        /// here but must check for null for the other argument-less commands.
        /// </summary>
        public void ReplaceDetailWrapUpArea()
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlReplaceDetailWrapUpArea",
                Params = new object[] {}
            });
        }

        public void ShowConditionalFormattingEditor(object listBinding)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlShowConditionalFormattingEditor",
                Params = new object[] {listBinding}
            });
        }
        /// <summary>
        /// Params is { pagerSource, properties, filters, callback }; the computed bounds arrive
        /// only through callback.
        /// </summary>
        public void CalculateRangeConditionBounds(object pagerSource, List<string> properties, DataParameters filters, Action<List<RangeConditionBound>> callback)
        {
            mCommandInvoker.Execute(new UICommand()
            {
                Key = "CtrlCalculateRangeConditionBounds",
                Params = new object[] { pagerSource, properties, filters, callback }
            });
        }
    }
}
