// Stand-in for C4F.DevKit.PreviewHandler.PreviewHandlerHost.PreviewHandlerHostControl (C4F PreviewHandler,
// not served by any package registry): the Windows Forms control that hosts a shell preview handler.
using System.Windows.Forms;

namespace C4F.DevKit.PreviewHandler.PreviewHandlerHost
{
    public class PreviewHandlerHostControl : Control
    {
        /// <summary>
        /// File shown by the hosted preview handler; null unloads the current preview.
        /// </summary>
        public string FilePath { get; set; }
    }
}
