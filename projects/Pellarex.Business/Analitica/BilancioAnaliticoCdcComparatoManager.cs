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
	public class BilancioAnaliticoCdcComparatoManager: BilancioAnaliticoCdcManager
	{
		#region Constructors

		public BilancioAnaliticoCdcComparatoManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Hides the inherited Entity with the comparative cost-centre type.
		/// </summary>
		public BilancioAnaliticoCdcComparatoEntity Entity
		{
			get { return mEntity as BilancioAnaliticoCdcComparatoEntity; }
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);

			switch (e.Property)
			{
				case "DataCompetenzaECDal":
					Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, Entity.DataCompetenzaECDal));
					Entity.ImpostaDate();
					break;
				// With Infrannuale on, a new end date pulls the start back to the first day of the
				// year containing that end. ImpostaDate then runs on the adjusted pair.
				case "DataCompetenzaECAl":
					Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, Entity.DataCompetenzaECAl));
					if (Entity.Infrannuale)
					{
						Entity.DataCompetenzaECDal = Entity.EsercizioEDI.DataInizio;
					}
					Entity.ImpostaDate();
					break;
					
			}
		}

		/// <summary>
		/// Calls base first so DateInizio is locked before the dates are rewritten.
		/// </summary>
		protected override void ImpostaInfrannuale()
		{
			base.ImpostaInfrannuale();
			if (Entity.Infrannuale)
			{
				// The year comes from the end date before the end is moved to month end. For
				// example, an end on the 15th of a 30-day month becomes the 30th.
				Entity.SetEsercizio(AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, Entity.DataCompetenzaECAl));
				Entity.DataCompetenzaECDal = Entity.EsercizioEDI.DataInizio;
				Entity.DataCompetenzaECAl = DateUtility.UltimoGiornoMese(Entity.DataCompetenzaECAl);
				Entity.ImpostaDate();
			}
		}
	}
}
