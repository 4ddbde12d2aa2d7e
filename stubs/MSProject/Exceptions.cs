// Stand-in for the Exceptions interface of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain.
// GanttInteropt.AddCalendar adds one exception for each closing of the factory calendar; it reads
// nothing back, so Add returns the new exception untyped. It is a plain interface, not a ComImport
// one (its interface id is not known here): a COM object returned by MS Project cannot be cast to
// it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The exceptions of a calendar (Calendar.Exceptions).
    /// </summary>
    public interface Exceptions
    {
        object Add(PjExceptionType Type, object Start, object Finish, object Occurrences, object Name, object Period, object DaysOfWeek, object MonthPosition, object MonthItem, object Month, object MonthDay);
    }
}
