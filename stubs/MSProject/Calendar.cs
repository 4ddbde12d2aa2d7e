// Stand-in for the Calendar interface of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain.
// GanttInteropt.AddCalendar adds the factory calendar's exceptions and inclusions to it. It is a
// plain interface, not a ComImport one (its interface id is not known here): a COM object returned
// by MS Project cannot be cast to it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A calendar of a project (Project.BaseCalendars[1]).
    /// </summary>
    public interface Calendar
    {
        /// <summary>
        /// The non-working periods of the calendar.
        /// </summary>
        Exceptions Exceptions { get; }

        /// <summary>
        /// The periods with their own working times.
        /// </summary>
        WorkWeeks WorkWeeks { get; }
    }
}
