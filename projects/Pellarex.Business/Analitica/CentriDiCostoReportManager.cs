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
	public class CentriDiCostoReportManager: Pellarex.EstroAF.UIManagerBase 
	{
		#region Constructors

		public CentriDiCostoReportManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Created in OnInit and null until then.
		/// </summary>
		protected Pellarex.EstroAF.ReportCommand mServerCommand;
		public CentriDiCostoReportEntity Entity
		{
			// A direct cast throws InvalidCastException if mEntity is another type.
			get { return (CentriDiCostoReportEntity)mEntity; }
		}

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();
		}
	}
}
