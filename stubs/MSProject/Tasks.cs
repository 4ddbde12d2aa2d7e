// Stand-in for the Tasks interface of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain. 061
// walks it and adds tasks to it. It is a plain interface, not a ComImport one (its interface id is
// not known here): a COM object returned by MS Project cannot be cast to it.
namespace Microsoft.Office.Interop.MSProject
{
    using System.Collections;
    using System.Runtime.InteropServices;

    /// <summary>
    /// The tasks of a project (Project.Tasks).
    /// </summary>
    public interface Tasks : IEnumerable
    {
        /// <summary>
        /// Adds a task named Name, before the task Before or at the end.
        /// </summary>
        Task Add(object Name, [Optional] object Before);
    }
}
