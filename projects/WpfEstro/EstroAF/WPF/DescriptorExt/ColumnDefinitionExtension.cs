/*
 * Maps column definition objects to WPF presentation choices and writes two settings into them.
 * GetDataTemplate picks a cell DataTemplate resource from the definition's runtime type name and
 * from whether the host is an editable ESGrid. GetEditingControlType and GetDataType use the same
 * type name to give the matching editor control type and value DataType. The setters pass a string
 * key and a value through the definition's ITrustedColumnDefinitionAccessor interface. Because
 * every switch keys on GetType().Name, a subclass with its own name falls to the default branch
 * rather than to its base type's case.
 */
using System;
using System.Windows;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.DescriptorExt
{
    static class ColumnDefinitionExtension
    {
        /// <summary>
        /// Stores the value under the key "FormatInfo"; the cast throws InvalidCastException when
        /// the instance does not implement ITrustedColumnDefinitionAccessor.
        /// </summary>
        public static void SetFormatInfo(this AbstractNumericDefinition instance, Pellarex.EstroAF.FormatInfo formatInfo)
        {
            ((ITrustedColumnDefinitionAccessor)instance).Set("FormatInfo", formatInfo);
        }

        /// <summary>
        /// Same path as SetFormatInfo with the key "IsReadOnly"; unlike it, this accepts any
        /// AbstractDefinition, not only numeric ones.
        /// </summary>
        public static void SetIsReadOnly(this AbstractDefinition instance, bool isReadOnly)
        {
            ((ITrustedColumnDefinitionAccessor)instance).Set("IsReadOnly", isReadOnly);
        }
        
        /// <summary>
        /// Returns the editing cell template only for an ESGrid host when useReadonlyTemplate is
        /// false; every other case, including an ESGrid asked for a read-only template, gets the
        /// list-view template. Example: a TextDefinition in an ESGrid yields TextCellTemplateKey,
        /// but with useReadonlyTemplate true it yields ListViewTextCellTemplateKey.
        /// </summary>
        public static DataTemplate GetDataTemplate(this AbstractDefinition i, FrameworkElement itemsControl, bool useReadonlyTemplate)
        { 
            bool forGrid = itemsControl is ESGrid && !useReadonlyTemplate;

            // nameof gives only the simple type name, so the namespace-qualified cases below match
            // any type with that short name.
            switch (i.GetType().Name)
            {
                case nameof(CodeDefinition):
                    // Code, Text, Date and Modal definitions all share ListViewTextCellTemplateKey
                    // outside the editable grid.
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.CodeCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewTextCellTemplateKey);
                case nameof(ComboDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ComboCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewComboCellTemplateKey);
                case nameof(GraphicComboDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.GraphicComboCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewGraphicComboCellTemplateKey);
                // Integer, Decimal and Double share one numeric template pair.
                case nameof(Pellarex.EstroAF.WPF.IntegerDefinition):
                case nameof(Pellarex.EstroAF.WPF.DecimalDefinition):
                case nameof(Pellarex.EstroAF.WPF.DoubleDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.NumericCellTemplateKey)
                        :itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewNumericCellTemplateKey);
                case nameof(TextDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.TextCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewTextCellTemplateKey);
                case nameof(DateDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.DateCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewTextCellTemplateKey);
                // Boolean and Select share the boolean templates, just as GetEditingControlType
                // gives both ESCheckBox.
                case nameof(Pellarex.EstroAF.WPF.BooleanDefinition):
                case nameof(SelectDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.BooleanCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewBooleanCellTemplateKey);
                case nameof(ModalDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ModalCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewTextCellTemplateKey);
                case nameof(ActionDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ActionCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewActionCellTemplateKey);
                case nameof(TimeDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.TimeCellTemplateKey)
                        : itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.ListViewTimeCellTemplateKey);
                // AutoComplete and SelectFile have no list-view template: outside the editable
                // grid they throw NotSupportedException, as does any unlisted type.
                case nameof(AutoCompleteDefinition) :
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.AutoCompleteCellTemplateKey) : throw new NotSupportedException();
                case nameof(SelectFileDefinition):
                    return forGrid ? itemsControl.SafeFindResource<DataTemplate>(Pellarex.EstroAF.WPF.WpfResources.SelectFileCellTemplateKey) : throw new NotSupportedException();
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Convenience overload that always requests the editable template when the host is an
        /// ESGrid.
        /// </summary>
        public static DataTemplate GetDataTemplate(this AbstractDefinition i, FrameworkElement itemsControl)
        {
            return GetDataTemplate(i, itemsControl, false);
        }
        
        /// <summary>
        /// TextDefinition has no case here and reaches the default branch.
        /// </summary>
        public static Type GetEditingControlType(this AbstractDefinition i)
        {
            switch (i.GetType().Name)
            {
                case nameof(CodeDefinition):
                    return typeof(ESCode);
                case nameof(ComboDefinition):
                    return typeof(ESComboBox);
                case nameof(GraphicComboDefinition):
                    return typeof(ESGraphicComboBox);
                case nameof(Pellarex.EstroAF.WPF.DecimalDefinition):
                    return typeof(ESDecimal);
                case nameof(Pellarex.EstroAF.WPF.DateDefinition):
                    return typeof(ESDate);
                case nameof(Pellarex.EstroAF.WPF.IntegerDefinition):
                    return typeof(ESInteger);
                case nameof(Pellarex.EstroAF.WPF.DoubleDefinition):
                    return typeof(ESDouble);
                case nameof(Pellarex.EstroAF.WPF.BooleanDefinition):
                    return typeof(ESCheckBox);
                case nameof(ModalDefinition):
                    return typeof(ESModal);
                case nameof(Pellarex.EstroAF.WPF.SelectDefinition):
                    return typeof(ESCheckBox);
                case nameof(ActionDefinition):
                    return typeof(ESAction);
                case nameof(TimeDefinition):
                    return typeof(ESTime);
                case nameof(AutoCompleteDefinition):
                    return typeof(ESAutoComplete);
                case nameof(SelectFileDefinition):
                    return typeof(ESSelectFile);
                // Unlisted types get ESPassword when Description starts with "Password" and ESText
                // otherwise; StartsWith without a StringComparison follows the current culture.
                default:
                    if (i.Description.StartsWith("Password"))
                        return typeof(ESPassword);
                    else
                        return typeof(ESText);
            }
        }

        /// <summary>
        /// TimeDefinition is reported as Int alongside Integer, Combo and GraphicCombo, and Select
        /// as Boolean like BooleanDefinition.
        /// </summary>
        public static DataType GetDataType(this AbstractDefinition i)
        {
            switch (i.GetType().Name)
            {
                case nameof(ComboDefinition):
                case nameof(GraphicComboDefinition):
                    return DataType.Int;
                case nameof(Pellarex.EstroAF.WPF.DecimalDefinition):
                    return DataType.Decimal;
                case nameof(Pellarex.EstroAF.WPF.DateDefinition):
                    return DataType.Date;
                case nameof(Pellarex.EstroAF.WPF.IntegerDefinition):
                    return DataType.Int;
                case nameof(Pellarex.EstroAF.WPF.DoubleDefinition):
                    return DataType.Double;
                case nameof(Pellarex.EstroAF.WPF.BooleanDefinition):
                    return DataType.Boolean;
                case nameof(Pellarex.EstroAF.WPF.SelectDefinition):
                    return DataType.Boolean;
                case nameof(TimeDefinition):
                    return DataType.Int;
                // A ModalDefinition carries its own DataType in EditType, returned as is.
                case nameof(ModalDefinition):
                    return ((ModalDefinition)i).EditType;
                // Text, Code, Action, AutoComplete, SelectFile and any other type are treated as
                // String.
                default:
                    return DataType.String;
            }
        }
    }
}
