/*
 * Article report manager on top of the category report manager: after the base initialization it
 * adds its own report command, and Entity gives a typed view of the shared entity.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Magazzino;

namespace Pellarex.Anagrafiche
{
	public class AnagraficaArticoliReportManager : CategorieArticoliRptManager
	{
        protected ReportCommand mServerCommand;

        public AnagraficaArticoliReportManager()
        {
        }

        /// <summary>
        /// Uses as, so a mismatched mEntity yields null rather than an exception.
        /// </summary>
        public AnagraficaArticoliReportEntity Entity { get => mEntity as AnagraficaArticoliReportEntity; }

        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();
        }
    }
}
