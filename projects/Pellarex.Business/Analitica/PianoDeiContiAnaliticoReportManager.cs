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
	public class PianoDeiContiAnaliticoReportManager: Pellarex.EstroAF.UIManagerBase 
	{
		#region Constructors

		public PianoDeiContiAnaliticoReportManager() 
		{
		}
		
		public CodeControlDescriptor Conto { get; protected set; }

		#endregion

		/// <summary>
		/// Created in OnInit and null until then.
		/// </summary>
		protected Pellarex.EstroAF.ReportCommand mServerCommand;
		public PianoDeiContiAnaliticoReportEntity Entity
		{
			get { return (PianoDeiContiAnaliticoReportEntity)mEntity; }
		}

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();
			// The mask follows the current user's account format. The browser starts from the
			// shared UIUtility.BrowserStartPDC position.
			this.Conto.Mask = CurrentUserContext.MaskConto(UserContext.Current);
			this.Conto.BrowserStart = UIUtility.BrowserStartPDC;
			this.Conto.ViewName = "PianoContiAnalitico";
		}
	}
}
