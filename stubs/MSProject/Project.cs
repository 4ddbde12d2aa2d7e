// Stand-in for the Project interface of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain.
// GanttInteropt writes the calendar into its first base calendar and reads and adds its tasks. It
// is a plain interface, not a ComImport one (its interface id is not known here): a COM object
// returned by MS Project cannot be cast to it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A project open in MS Project (Projects[1], GanttInteropt.Project).
    /// </summary>
    public interface Project
    {
        /// <summary>
        /// The base calendars of the project, 1-based.
        /// </summary>
        Calendars BaseCalendars { get; }

        Tasks Tasks { get; }
    }
}
