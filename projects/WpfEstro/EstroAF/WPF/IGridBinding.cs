/*
 * Contracts for list and grid controls under data binding. IListBinding covers column definitions
 * in current, original and override forms, hidden columns, paging, detail panels, errors, format
 * conditions and script actions. IGridBinding extends it with current-cell access, error display
 * on the control and per-field column metadata.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Pellarex.EstroAF.WPF
{
    public interface IListBinding : IDisposable
    {
        string AutoProperty { get; set; }

        bool IsDataBindingInitialized { get; set; }

        /// <summary>
        /// Current and original definitions are separate getters, so a caller can compare the two
        /// or restore from the original after SetColumnDefinitions.
        /// </summary>
        ColumnDefinitions GetCurrentColumnDefinitions();

        ColumnDefinitions GetOriginalColumnDefinitions();

        List<string> GetHiddenDefinitions();

        void SetColumnDefinitions(ColumnDefinitions definitions);

        ColumnDefinitions OverrideColumnDefinitions { get; set; }

        DependencyProperty ControlDescriptorPropertyName { get; }

        /// <summary>
        /// Takes a WPF IWeakEventListener, the interface used by the weak event pattern, rather
        /// than a plain event subscription.
        /// </summary>
        void AddListener(IWeakEventListener listener);

        bool IsReadonly { get; set; }

        bool IsBrowsing { get; set; }

        string PropertyPath { get; set; }

        IPagerSource PagerSource { get; set; }

        ComplexBindingObjectEnum ComplexBindingObjectEnum { get; set; }

        bool IsDetailPanelOpen { get; set; }

        List<MessageItem> Errors { get; }

        /// <summary>
        /// Completion and failure are reported through the two callbacks, so work after closing
        /// belongs in callback, not after the call.
        /// </summary>
        void CloseOpenedRowDetails(Action callback, Action<Exception> errorCallback);

        bool OpenDetailInModalWindow { get; set; }

        String Description { get; set; }

        bool OverrideIsReadOnly { get; set; }

        void SetOverrideFormatConditions(List<UserFormatCondition> userConditions);

        List<AbstractEvaluateCondition> CurrentFormatConditions { get; }

        /// <summary>
        /// Grid-wide and per-row script actions are kept in two separate settable lists.
        /// </summary>
        List<ScriptAction> ScriptGridActions { get; set; }

        List<ScriptAction> ScriptRowActions { get; set; }

        Boolean IsFilterOperatorPanelVisibile { get; set; }
    }

    public interface IGridBinding : IListBinding
    {
        void SetErrorOnControl(IEnumerable<MessageItem> errorList);

        String CurrentCellBindingName { get; }

        /// <summary>
        /// Settable map from field name to column info, paired with AutoGenerateFieldInfoList
        /// below.
        /// </summary>
        Dictionary<String, FieldColumnInfo> FieldInfoList { get; set; }

        Dictionary<string, short> ViewNamesUserKeys { get; }

        bool AutoGenerateFieldInfoList { get; set; }

        IBindingCell GetCurrentCell();
    }

    
}
