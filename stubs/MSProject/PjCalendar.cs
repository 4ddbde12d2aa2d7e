// Stand-in for the PjCalendar coclass interface of the MS Project calendar control's type library
// (PJCALLib), which part 146 names (PjCalendarClass implements it) but does not contain.
#pragma warning disable 1591

namespace PJCALLib
{
    /// <summary>
    /// The calendar control's coclass interface: IPjCalendar with the control's events. It has the
    /// interface id of IPjCalendar, and "new PjCalendar()" creates a PjCalendarClass.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("0A96729D-395D-11D3-A0E9-00C04F72F311")]
    [global::System.Runtime.InteropServices.CoClass(typeof(global::PJCALLib.PjCalendarClass))]
    [global::System.Runtime.InteropServices.ComImport()]
    public interface PjCalendar : IPjCalendar, _ICalendarEvents_Event
    {
    }
}

#pragma warning restore 1591
