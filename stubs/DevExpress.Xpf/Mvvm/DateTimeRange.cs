// Stand-in for DevExpress MVVM (assembly DevExpress.Mvvm, namespace DevExpress.Mvvm), which no
// package registry serves. Only the members the project calls are here, written from those calls.

using System;

namespace DevExpress.Mvvm
{
    /// <summary>
    /// Time span from Start (included) to End (excluded).
    /// </summary>
    public struct DateTimeRange
    {
        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; private set; }

        public DateTime End { get; private set; }
    }
}
