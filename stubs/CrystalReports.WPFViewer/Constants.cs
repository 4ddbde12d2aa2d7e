// Stand-in for the SAP Crystal Reports viewer for WPF (assembly SAPBusinessObjects.WPF.Viewer),
// which no package registry serves. Only the members the project calls are here, written from
// those calls; the viewer keeps the report source and the page position but draws no pages.

namespace SAPBusinessObjects.WPF.Viewer
{
    /// <summary>
    /// Option values of the viewer.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// What a click on the report selects.
        /// </summary>
        public enum ObjectSelectionMode
        {
            None = 0,
            Cell = 1,
            Object = 2
        }

        /// <summary>
        /// Panel shown beside the report.
        /// </summary>
        public enum SidePanelKind
        {
            None = 0,
            GroupTree = 1,
            ParameterPanel = 2
        }
    }
}
