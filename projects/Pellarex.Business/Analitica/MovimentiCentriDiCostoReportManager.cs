/*
 * Manages the cost-centre movements report form. OnInit creates the report command and sets up the
 * sub-centre lookup. OnDataChanged keeps the sub-centre and the partially closed option in step
 * with the fields they depend on. The sub-centre is read-only and empty when no cost centre is
 * set; otherwise it takes the centre's default. The partially closed option starts read-only and
 * can only be edited while DocumentiAperti is on.
 */
namespace Pellarex.Analitica
{
	using System;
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
	public class MovimentiCentriDiCostoReportManager: UIManagerBase 
	{
		#region Constructors

		public MovimentiCentriDiCostoReportManager() 
		{
		}
		
		#endregion

		protected Pellarex.EstroAF.ReportCommand mServerCommand;
		public MovimentiCentriDiCostoReportEntity Entity
		{
			get { return mEntity as MovimentiCentriDiCostoReportEntity; }
		}

		public CodeControlDescriptor SottocentroDiCosto { get; protected set; }
		public ControlDescriptor DocumentiChiusiParzialmente { get; protected set; }

		public override void OnInit()
		{
			// The command is created first because OnDataChanged_CentroDiCosto reads its AlbeTor
			// to load the cost centre.
			mServerCommand = this.CreateCommand<Pellarex.EstroAF.ReportCommand>();

			SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
			SottocentroDiCosto.BrowserFilter = SottocentroDiCosto_BrowserFilter;

			DocumentiChiusiParzialmente.IsReadOnly = true;
		}

		protected override void OnDataLoaded()
		{
			//Valorizzo la proprietà IsReadOnly quando ha finito di caricare l'entity
			SottocentroDiCosto.IsReadOnly = String.IsNullOrWhiteSpace(Entity.CentroDiCosto);
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			switch (e.Property)
			{
				case "CentroDiCosto":
					OnDataChanged_CentroDiCosto();
					break;
				case "DocumentiAperti":
					OnDataChanged_DocumentiAperti();
					break;
			}
		}

		private void OnDataChanged_DocumentiAperti()
		{
			// Turning DocumentiAperti off locks the option and resets DocumentiParzialmenteChiusi
			// to false, so a locked option is not left set.
			if (Entity.DocumentiAperti)
			{
				DocumentiChiusiParzialmente.IsReadOnly = false;
			}
			else
			{
				DocumentiChiusiParzialmente.IsReadOnly = true;
				Entity.DocumentiParzialmenteChiusi = false;
			}
		}

		private void OnDataChanged_CentroDiCosto()
		{
			SottocentroDiCosto.IsReadOnly = String.IsNullOrWhiteSpace(Entity.CentroDiCosto);
			if (!String.IsNullOrWhiteSpace(Entity.CentroDiCosto))
			{
				CentroDiCosto centroDiCosto = AlbeTorAnalitica.GetCentroDiCosto(this.mServerCommand.AlbeTor, Entity.CentroDiCosto);
				if (!String.IsNullOrWhiteSpace(centroDiCosto.SottoCentroDefault))
				{
					Entity.SottocentroDiCosto = centroDiCosto.SottoCentroDefault;
				}
				else
				{
					Entity.SottocentroDiCosto = String.Empty;
				}
			}
			else
			{
				Entity.SottocentroDiCosto = String.Empty;
			}
		}

		private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
		{
			// The filter runs each time the browser opens and limits sub-centres to the CodCdc
			// currently in the entity.
			arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCosto));
		}
	}
}
