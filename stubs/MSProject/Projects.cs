// Stand-in for the Projects interface of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain.
// GanttInteropt takes the first project of the collection after FileNew and FileOpen. It is a plain
// interface, not a ComImport one (its interface id is not known here): a COM object returned by MS
// Project cannot be cast to it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The open projects of the application (Application.Projects), 1-based.
    /// </summary>
    public interface Projects
    {
        Project this[object Index] { get; }
    }
}
