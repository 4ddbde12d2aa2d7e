using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    /// <summary>
    /// Descrittore del oggetto principale del metodo Report
    /// </summary>
    /// <remarks>
    /// <para>byte[] GetCurrentReportPreview(ExportFormatType ouputType), Esportazione della preview del report in un formato specifico</para>
    /// </remarks>
    public class ReportCommand : ServerCommandBase
    {
        internal ReportCommand(UICommandInvoker invoker)
            : base(invoker)
        {
        }

        /// <summary>
        /// Esportazione della preview del report in un formato specifico
        /// </summary>
        /// <param name="ouputType">Formato di esportazione</param>
        /// <returns>Contenuto del file finale</returns>
        public byte[] GetCurrentReportPreview(ExportFormatType ouputType)
        {
            // The invoker's result is cast to byte[]. Null passes through, and any other type
            // throws InvalidCastException.
            return (byte[])base.mCommandInvoker.Execute(new UICommand { Key = "GetCurrentReportPreview", Params = new object[] { ouputType } });
        }
    }
}
