/*
 * Contracts through which WPF controls join data binding. IControlBinding names the bound
 * dependency property, converter, update trigger and path, along with required and read-only
 * state, their overrides, errors and validation. ILabelBinding shares only the descriptor property
 * and name, IControlDesign lists design-time property names, and IUIBindingColumn hands back the
 * underlying list column control.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF
{
    public interface IControlBinding : IDisposable
    {
        String AutoProperty { get; set; }

        DependencyProperty DataPropertyName { get; }

        IValueConverter Converter { get; set; }

        Object ConverterParameter { get; }

        bool IsBrowsing { get; set; }

        bool IsReadonly { get; }

        UpdateSourceTrigger UpdateSourceTrigger { get; }

        String ErrorMessage { get; set; }

        bool IsRequired { get; set; }

        /// <summary>
        /// The outcome comes through the callback rather than a return value, so callers must not
        /// treat validation as finished when this call returns.
        /// </summary>
        void Validate(Action<bool> callback);

        /// <summary>
        /// Only the method is declared; what counts as the restored value is left to each
        /// implementation.
        /// </summary>
        void RejectChanges();

        String RealBindingName { get; set; }

        Boolean IsInputKey(Key key);

        DependencyProperty ControlDescriptorPropertyName { get; }

        String ControlDescriptorName { get; set; }

        string ToolTip { get; set; }

        string PropertyPath { get; set; }

        bool IsDataBindingInitialized { get; set; }

        List<MessageItem> Errors { get; }

        Boolean OverrideIsReadOnly { get; set; }

        Boolean OverrideIsRequired { get; set; }

        String Description { get; set; }
    }

    /// <summary>
    /// Returns the names of properties a control offers for design.
    /// </summary>
    public interface IControlDesign
    {
        List<String> GetDesignProperties();
    }

    public interface ILabelBinding
    {
        DependencyProperty ControlDescriptorPropertyName { get; }

        String ControlDescriptorName { get; set; }
    }

    /// <summary>
    /// Internal, so only this assembly can reach a column's underlying control.
    /// </summary>
    internal interface IUIBindingColumn
    {
        Core.BaseListColumnControl GetUIControl();
    }


}
