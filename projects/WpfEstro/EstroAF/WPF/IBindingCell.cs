/*
 * Contract for a disposable grid cell tied to a column definition. It holds a value and format
 * info, can carry an externally imposed format with its imposing value, evaluates a list of format
 * conditions, shows or removes a colored range bar at an offset, and stores a format-condition
 * brush that can be set, read and tested for presence.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.WPF
{
    public interface IBindingCell : IDisposable
    {
        AbstractDefinition ColumnDefinition { get; }

        Object Value { get; set; }

        FormatInfo FormatInfo { get; set; }

        Boolean ExternalFormatImposed { get; set; }

        Object ImposingValue { get; set; }

        List<AbstractEvaluateCondition> FormatConditions { get; }

        void UpdateUIState();

        void ShowRangeBar(double offset, Pellarex.EstroAF.Core.FormatColorsEnum color);

        void RemoveRangeBar();

        void SetFormatConditionBrush(FormatConditionAspect formatConditionAspect);

        FormatConditionAspect GetFormatConditionBrush();

        Boolean HasFormatConditionBrush { get; }
    }
}
