// Stand-in for the WorkWeeks interface of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain.
// GanttInteropt.AddCalendar adds one work week for each inclusion of the factory calendar; it reads
// nothing back, so Add returns the new work week untyped. It is a plain interface, not a ComImport
// one (its interface id is not known here): a COM object returned by MS Project cannot be cast to
// it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The work weeks of a calendar (Calendar.WorkWeeks).
    /// </summary>
    public interface WorkWeeks
    {
        object Add(object Start, object Finish, object Name);
    }
}
