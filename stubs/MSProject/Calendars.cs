// Stand-in for the Calendars interface of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain.
// GanttInteropt.AddCalendar writes into the first entry. It is a plain interface, not a ComImport
// one (its interface id is not known here): a COM object returned by MS Project cannot be cast to
// it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The base calendars of a project (Project.BaseCalendars), 1-based.
    /// </summary>
    public interface Calendars
    {
        Calendar this[object Index] { get; }
    }
}
