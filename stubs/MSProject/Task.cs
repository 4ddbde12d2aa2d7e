// Stand-in for the Task interface of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain. The
// members typed dynamic are VARIANTs in the type library, as an embedded interop type gives them:
// 061 writes dates as strings or DateTime and reads them back as DateTime. It is a plain interface,
// not a ComImport one (its interface id is not known here): a COM object returned by MS Project
// cannot be cast to it.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// A task of a project (Project.Tasks).
    /// </summary>
    public interface Task
    {
        dynamic ConstraintType { get; set; }

        dynamic Estimated { get; set; }

        dynamic Finish { get; set; }

        dynamic Manual { get; set; }

        string Notes { get; set; }

        /// <summary>
        /// The first custom number field; 061 keeps the proposal id in it.
        /// </summary>
        dynamic Number1 { get; set; }

        dynamic PercentComplete { get; set; }

        /// <summary>
        /// The ids of the predecessor tasks, separated by the list separator.
        /// </summary>
        string Predecessors { get; set; }

        dynamic Start { get; set; }

        int UniqueID { get; }
    }
}
