using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Result of a graphic formatting rule: the property it applies to, its font weight and its
    /// foreground and background colours.
    /// </summary>
    public class AddGraphicFormatConditionResult
    {
        public string Property { get; set; }
        public string FontWeight { get; set; }
        public FormatColorsEnum Foreground { get; set; }
        public FormatColorsEnum Background { get; set; }
    }

    /// <summary>
    /// Graphic rule applied only when Property compares with Value (and OtherValue) through
    /// Operator; WholeRow formats the whole row instead of the cell.
    /// </summary>
    public class AddGraphicWithValueFormatConditionResult : AddGraphicFormatConditionResult
    {
        /// <summary>
        /// Opratore di riferimento
        /// </summary>
        public Operator Operator { get; set; }

        /// <summary>
        /// Valore di riferimento
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Altro valore di riferimento
        /// </summary>
        public string OtherValue { get; set; }

        /// <summary>
        /// Proprietà di riferimento
        /// </summary>
        public string TargetProperty { get; set; }

        /// <summary>
        /// Indica se l'intera riga viene formattata
        /// </summary>
        public bool WholeRow { get; set; }
    }

    /// <summary>
    /// Standalone type, not derived from the graphic result, so it declares its own Property.
    /// </summary>
    public class AddDecimalWithValueFormatConditionResult
    {
        public string Property { get; set; }
        /// <summary>
        /// L'opratore di riferimento
        /// </summary>
        public Operator Operator { get; set; }

        /// <summary>
        /// Valore di riferimento
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Altro valore di riferimento
        /// </summary>
        public string OtherValue { get; set; }

        /// <summary>
        /// Proprietà di riferimento
        /// </summary>
        public string TargetProperty { get; set; }

        /// <summary>
        /// In caso di stringa specificare il tipo
        /// </summary>
        public string FormatInfo { get; set; }

        /// <summary>
        /// Indica se viene visualizzaro Simbolo o meno
        /// </summary>
        public string Symbol { get; set; }

        /// <summary>
        /// Numero di decimali per i calori numerici
        /// </summary>
        public int NumberOfDecimal { get; set; }
    }

    public class AddGraphicBarFormatConditionResult
    {
        public string Property { get; set; }
        public FormatColorsEnum BarColor { get; set; }
        public FormatColorsEnum Foreground { get; set; }
        public FormatColorsEnum Background { get; set; }
    }

    /// <summary>
    /// Edited conditions together with the user names they are saved for.
    /// </summary>
    public class ConditionFormattingEditorResult
    {
        public List<UserFormatCondition> Conditions { get; set; }
        public List<string> UserList { get; set; }
    }

    /// <summary>
    /// Row of the user-selection grid; bindable so check changes notify the grid.
    /// </summary>
    public class SelectUserForSaveEntity : AbstractBindableEntity
    {
        private bool mIsChecked;
        public string UserName { get; set; }
        /// <summary>
        /// Change events are raised only when the value actually changes; assigning the same value
        /// raises nothing.
        /// </summary>
        public bool IsChecked { get => mIsChecked; set { if (mIsChecked != value) { RaiseNotifyPropertyChanging("IsChecked"); mIsChecked = value; RaiseNotifyPropertyChanged("IsChecked"); } } }
    }
}
