using System;
using System.Collections.Generic;
using Pellarex.EstroAF.VBScript;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Evaluate takes an untyped value and returns a decimal, not a bool.
    /// </summary>
    public interface ICondition
    {
        decimal Evaluate(object value);
        List<IConditionSetter> Setters { get; }
        DataType DataType { get; set; }
    }

    public interface IConditionSetter
    {
        ConditionSetterType Type { get; }
        string TargetProperty { get; }

        /// <summary>
        /// Se true, anziché applicare l'effetto grafico a TargetProperty, lo applica a tutte le proprietà della riga
        /// </summary>
        bool EntireRow { get; set; }
    }

    /// <summary>
    /// Property is zero, so a default setter type is Property.
    /// </summary>
    public enum ConditionSetterType
    {
        Property,
        Icon,
        DefinitionProperty
    }

    /// <summary>
    /// Groups conditions under one property name and data type.
    /// </summary>
    public interface IConditionTrigger
    {
        string PropertyName { get; }
        DataType DataType { get; set; }
        List<ICondition> Conditions { get; }
    }
}
