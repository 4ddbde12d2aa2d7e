/*
 * Report modes (none, viewer, designer) and page templates (none, portrait, landscape).
 */
namespace Pellarex.EstroAF.Core
{
    public enum DEReportMode
    {
        None,
        Viewer,
        Designer
    }

    public enum DEReportTemplate
    {
        None,
        Portrait,
        Landscape
    }
}
