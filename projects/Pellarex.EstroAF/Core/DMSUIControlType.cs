/*
 * UI control kinds for document fields, from text to code.
 */
namespace Pellarex.EstroAF.Core
{
    public enum DMSUIControlType
    {
        ESText,
        ESAutoComplete,
        ESComboBox,
        ESDate,
        ESInteger,
        ESDecimal,
        ESCheckbox,
        ESCode
    }
}
