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
	public class LineeBusinessReportManager: Pellarex.EstroAF.UIManagerBase 
	{
		#region Constructors

		public LineeBusinessReportManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Created in OnInit and null until then.
		/// </summary>
		protected Pellarex.EstroAF.ReportCommand mServerCommand;
		public LineeBusinessReportEntity Entity
		{
			// A direct cast throws InvalidCastException on another entity type, and it yields null
			// when mEntity is null.
			get { return (LineeBusinessReportEntity)mEntity; }
		}

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();
		}
	}
}
