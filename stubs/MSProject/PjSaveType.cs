// Stand-in for the PjSaveType enum of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain. Only
// the member 061 passes is declared.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// Whether Quit saves the open projects (Application.Quit).
    /// </summary>
    public enum PjSaveType
    {
        pjDoNotSave = 0,
    }
}
