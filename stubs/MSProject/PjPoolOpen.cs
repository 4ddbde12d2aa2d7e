// Stand-in for the PjPoolOpen enum of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain. Only
// the member 061 passes is declared.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// How FileOpen opens a resource pool (Application.FileOpen).
    /// </summary>
    public enum PjPoolOpen
    {
        pjPromptPool = 0,
    }
}
