// Stand-in for the PjFileFormat enum of the MS Project type library, which part 061
// (ProduzioneAvanzata, the Gantt export and import) uses but which part 134 does not contain. Only
// the member 061 passes is declared.
namespace Microsoft.Office.Interop.MSProject
{
    /// <summary>
    /// The format FileSaveAs writes (Application.FileSaveAs).
    /// </summary>
    public enum PjFileFormat
    {
        pjMPP = 0,
    }
}
