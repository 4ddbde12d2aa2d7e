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
	public class BilancioAnaliticoCdcSempliceManager: BilancioAnaliticoCdcManager
	{
		#region Constructors

		public BilancioAnaliticoCdcSempliceManager() 
		{
		}
		
		#endregion

		/// <summary>
		/// Hides the inherited Entity with the simple cost-centre type.
		/// </summary>
		public BilancioAnaliticoCdcSempliceEntity Entity
		{
			get { return mEntity as BilancioAnaliticoCdcSempliceEntity; }
		}

		protected override void OnDataChanged(DataChangedEventArgs e)
		{
			base.OnDataChanged(e);
			// Here only the EP range follows Infrannuale. A new end date moves the start to the
			// first day of the year that contains it.
			if (e.Property == "DataCompetenzaEPAl")
			{
				if (Entity.Infrannuale)
				{
					Entity.DataCompetenzaEPDal = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, Entity.DataCompetenzaEPAl).DataInizio;
				}
			}
		}

		/// <summary>
		/// Calls base first so DateInizio is locked. The EP range then spans from the year start to
		/// month end, and both EC dates are reset to DBHelper.NullDateValue.
		/// </summary>
		protected override void ImpostaInfrannuale()
		{
			base.ImpostaInfrannuale();
			if (Entity.Infrannuale)
			{
				// The start is derived from the end date before the end is moved to the last day
				// of its month.
				Entity.DataCompetenzaEPDal = AlbeTorCommon.GetEsercizio(this.mServerCommand.AlbeTor, Entity.DataCompetenzaEPAl).DataInizio;
				Entity.DataCompetenzaEPAl = DateUtility.UltimoGiornoMese(Entity.DataCompetenzaEPAl);
				Entity.DataCompetenzaECDal = DBHelper.NullDateValue;
				Entity.DataCompetenzaECAl = DBHelper.NullDateValue;
			}
		}
	}
}
