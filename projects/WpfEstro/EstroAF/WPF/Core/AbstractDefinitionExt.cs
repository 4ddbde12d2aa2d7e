/*
 * Chooses the control descriptor type for a field definition by testing its runtime type against a
 * fixed list of definition classes, returning the base ControlDescriptor when none matches.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class AbstractDefinitionExt
    {
        public static System.Type GetControlDescriptorType(this AbstractDefinition instance)
        {
            // Tests run top to bottom and the first match returns, so a type that derives from one
            // tested earlier takes the earlier result.
            if (instance is AutoCompleteDefinition) { return typeof(AutoCompleteControlDescriptor); }
            if (instance is CodeDefinition) { return typeof(CodeControlDescriptor); }
            if (instance is ComboDefinition) { return typeof(ComboControlDescriptor); }
            if (instance is DateDefinition) { return typeof(DateControlDescriptor); }
            if (instance is DecimalDefinition || instance is DoubleDefinition || instance is IntegerDefinition ) { return typeof(NumericControlDescriptor); }
            if (instance is GraphicComboDefinition) { return typeof(GraphicComboControlDescriptor); }
            if (instance is ModalDefinition) { return typeof(ModalControlDescriptor); }
            if (instance is SelectFileDefinition) { return typeof(SelectFileControlDescriptor); }
            if (instance is TimeDefinition) { return typeof(TimeControlDescriptor); }
            if (instance is TextDefinition) { return typeof(TextControlDescriptor); }
            // A null instance fails every test and lands here.
            return typeof(ControlDescriptor);
        }
    }
}
