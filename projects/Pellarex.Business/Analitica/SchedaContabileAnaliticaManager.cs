namespace Pellarex.Analitica
{
	using System.Data.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.EstroAF.Factories;
	using Pellarex.EstroAF.Provider;
	using Pellarex.Common;
	
	///<summary>
	///Un manager fornisce una struttura per inserire nella UI solo la logica relativa alla UI.
	///Tutte le altre logiche dovrebbero essere inserite in  un Command o in un Factory, che viene eseguito da remoto.
	///</summary>
	public class SchedaContabileAnaliticaManager: UIManagerBase 
	{
		#region Constructors

		public SchedaContabileAnaliticaManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Created in OnInit and null until then.
		/// </summary>
		protected Pellarex.EstroAF.ReportCommand mServerCommand;
		public SchedaContabileAnaliticaEntity Entity
		{
			// The "as" cast yields null when mEntity is another type.
			get { return mEntity as SchedaContabileAnaliticaEntity; }
		}

		public CodeControlDescriptor CodContoContabile { get; protected set; }

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();

			// Uses the same mask and browser start as the analytic chart report, but with the
			// PianoDeiContiSoloSottoconti view.
			CodContoContabile.ViewName = "PianoDeiContiSoloSottoconti";
			CodContoContabile.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			CodContoContabile.BrowserStart = UIUtility.BrowserStartPDC;
		}
	}
}
