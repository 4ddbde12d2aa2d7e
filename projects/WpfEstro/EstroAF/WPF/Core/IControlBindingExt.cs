/*
 * Chooses the control descriptor type for a bound control from its runtime type, returning the
 * base ControlDescriptor when no listed class matches.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class IControlBindingExt
    {
        public static System.Type GetControlDescriptorType(this IControlBinding instance)
        {
            // Text-box-based controls are tested first; within and after this block the first
            // matching test returns, so more specific classes must come before broader ones such
            // as NumericBase.
            if (instance is TextboxBase)
            {
                if (instance is ESDate) { return typeof(DateControlDescriptor); }
                if (instance is ESTime) { return typeof(TimeControlDescriptor); }
                if (instance is NumericControlDescriptor) { return typeof(NumericControlDescriptor); }
                if (instance is ESAutoComplete) { return typeof(AutoCompleteControlDescriptor); }
                if (instance is ESCode) { return typeof(CodeControlDescriptor); }
                if (instance is ESSelectFile) { return typeof(SelectFileControlDescriptor); }
                if (instance is NumericBase) { return typeof(NumericControlDescriptor); }
                if (instance is ESText) { return typeof(TextControlDescriptor); }
            }
            // Also reached by TextboxBase controls that match none of the inner tests.
            if (instance is ESComboBox) { return typeof(ComboControlDescriptor); }
            if (instance is ESGraphicComboBox) { return typeof(GraphicComboControlDescriptor); }
            if (instance is ESModal) { return typeof(ModalControlDescriptor); }
            if (instance is ESCheckBoxList) { return typeof(ChecklistControlDescriptor); }
            // Null and unlisted controls get the base type.
            return typeof(ControlDescriptor);
        }
    }
}
