// Stand-in for the _ICalendarEvents_Event event interface of the MS Project calendar control's type
// library (PJCALLib), which part 146 names (PjCalendarClass, _ICalendarEvents_EventProvider) but does
// not contain.
#pragma warning disable 1591

namespace PJCALLib
{
    /// <summary>
    /// The events of _ICalendarEvents as .NET events. Handlers are attached through
    /// _ICalendarEvents_EventProvider, which advises a sink on the control's connection point.
    /// </summary>
    [global::System.Runtime.InteropServices.ComEventInterface(typeof(global::PJCALLib._ICalendarEvents), typeof(global::PJCALLib._ICalendarEvents_EventProvider))]
    [global::System.Runtime.InteropServices.TypeLibType(((short)(16)))]
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public interface _ICalendarEvents_Event
    {
        event global::PJCALLib._ICalendarEvents_OnDateChangedEventHandler OnDateChanged;

        event global::PJCALLib._ICalendarEvents_OnTabOrEnterClickedEventHandler OnTabOrEnterClicked;
    }
}

#pragma warning restore 1591
