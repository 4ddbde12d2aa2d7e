namespace Pellarex.Analitica
{
	using System.Data.Common;
	using Pellarex.EstroAF;
	using Pellarex.EstroAF.Core;
	using Pellarex.EstroAF.Factories;
	using Pellarex.EstroAF.Provider;
	using Pellarex.Common;
	using Pellarex.Enum;
	
	///<summary>
	///Un manager fornisce una struttura per inserire nella UI solo la logica relativa alla UI.
	///Tutte le altre logiche dovrebbero essere inserite in  un Command o in un Factory, che viene eseguito da remoto.
	///</summary>
	public class LavorazioniAnaliticheReportManager: Pellarex.EstroAF.UIManagerBase 
	{
		#region Constructors

		public LavorazioniAnaliticheReportManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Created in OnInit and null until then.
		/// </summary>
		protected Pellarex.EstroAF.ReportCommand mServerCommand;
		public LavorazioniAnaliticheReportEntity Entity
		{
			// A direct cast throws InvalidCastException if mEntity is another type.
			get { return (LavorazioniAnaliticheReportEntity)mEntity; }
		}

		public CodeControlDescriptor LavorazioniAnalitiche { get; protected set; }

		public override void OnInit()
		{
			this.mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();
		}

		/// <summary>
		/// The view depends on the loaded TipoLavorazione. Interna and Progetto share
		/// LavorazioniInterne, and every other value uses LavorazioniEsterne.
		/// </summary>
		protected override void OnDataLoaded()
		{
			base.OnDataLoaded();
			if (Entity.TipoLavorazione == TipoFaseProduzione.Interna || Entity.TipoLavorazione == TipoFaseProduzione.Progetto)
			{
				this.LavorazioniAnalitiche.ViewName = "LavorazioniInterne";
			}
			else
			{
				this.LavorazioniAnalitiche.ViewName = "LavorazioniEsterne";
			}
		}
	}
}
