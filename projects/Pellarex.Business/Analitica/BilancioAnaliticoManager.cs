/*
 * Sets up the analytic balance filter form. On init it creates a ReportCommand and applies the
 * user's masks and browser starts to the analytic-account and ledger-account code controls. The
 * ledger lookup is limited to sub-accounts, and one document type is hidden from the TipoDocumento
 * combo. No data-change handling is defined, so the controls keep this setup for the life of the
 * form.
 */
using Pellarex.EstroAF;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
	public class BilancioAnaliticoManager : UIManagerBase
	{
        #region Descrittori

        //cc
        public CodeControlDescriptor CodContoAnalitico { get; protected set; }

        public CodeControlDescriptor CodContoContabile { get; protected set; }

        public ComboControlDescriptor TipoDocumento { get; protected set; }

        //cl
        public ChecklistControlDescriptor AltriFiltri { get; protected set; }

        #endregion

		#region Entita

		public BilancioAnaliticoEntity Entity { get { return mEntity as BilancioAnaliticoEntity; } }

		#endregion

		#region Membri di UIManagerBase

		protected ReportCommand mServerCommand;

		public override void OnInit()
		{
			// base.OnInit is not called here, unlike in the other managers, so none of its setup
			// runs for this form.
			mServerCommand = CreateCommand<ReportCommand>();

			CodContoAnalitico.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
			CodContoAnalitico.BrowserStart = UIUtility.BrowserStartPDCA;

            CodContoContabile.ViewName = AnalisiAnaliticaViews.PianoDeiContiSoloSottoconti;
            CodContoContabile.Mask = CurrentUserContext.MaskConto(UserContext.Current);
            CodContoContabile.BrowserStart = UIUtility.BrowserStartPDC;

            // The combo holds enum values as int, so the entry is hidden by its numeric value cast
            // from TipoDocumentoEPC.
            TipoDocumento.HiddenValues.Add((int)TipoDocumentoEPC.ImportazioneMassivaPartitario);
		}

		#endregion
	}
}
