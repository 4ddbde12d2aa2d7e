/*
 * Prints the VAT settlement check. `Read` fixes the year from the application date, applies that
 * year's VAT parameters, fills the quarterly-VAT map, and has the entity set and decode the
 * current period. The header describes register type, print option, period name and activity code.
 * `GetLocations` first sets the analysis date range, then registers a fill action. That action
 * builds a temporary VAT table for the range and copies its rows into
 * `_RPTTMPVerificaLiquidazione`, tagged with user and item name.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Text;
using System;

namespace Pellarex.Contabilita
{
	public class VerificaLiquidazioneReportEngine : InvioMailBaseReportEngine
	{
		#region Costruttori
		protected VerificaLiquidazioneReportEngine(string itemName)
			: base(itemName)
		{
		}
		#endregion

		#region Proprieta

		protected VerificaLiquidazioneReportEntity Entity => mEntity as VerificaLiquidazioneReportEntity;

		#endregion		
		
		#region Metodi IReportEngine

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// The base result is assigned back to `mEntity` before `Entity` casts it.
			mEntity = base.Read(param);
			Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
			// Reads the VAT parameters for the year just set.
			ParametriIva parIva = AlbeTorCommon.GetParametriIva(AlbeTor,Entity.Anno);

			Entity.SetParametriIvaEDI(parIva);
			// The first entry per year wins; duplicate years are skipped so `Add` never meets an
			// existing key.
			RiempiIvaTrimestrale();
			Entity.SetPeriodoCorrente();

            Entity.PeriodoTabellato = UtilityGestionale.DecodificaPeriodo(Entity.Trimestrale, Entity.Periodo);

			return mEntity;
		}

		private void RiempiIvaTrimestrale()
		{
			// Il metodo si occupa di riempire il dizionario dei dati IvaTrimestrale per anno
			foreach (ParametriIvaSemplificato parIvaSem in AlbeTorCommon.GetParametriIvaSemplificatoArray(AlbeTor))
			{
				if (!Entity.ParametriIvaTrimestrali.ContainsKey(parIvaSem.Anno))
				{
					Entity.ParametriIvaTrimestrali.Add(parIvaSem.Anno, parIvaSem.IvaTrimestrale);
				}
			}
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> retVal = base.GetHeaderSelection();
			FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);
			string textVal = string.Empty;
			// Register types not listed add no line; print options not listed below add none
			// either.
			switch (Entity.TipoRegistroIva)
			{
				case TipoRegistro.Acquisti: retVal.Add(new TextItem("Acquisti")); break;
				case TipoRegistro.Vendite: retVal.Add(new TextItem("Vendite")); break;
				case TipoRegistro.Corrispettivi: retVal.Add(new TextItem("Corrispettivi")); break;
				case TipoRegistro.RegIvaAlMargineGlobaleAcq: retVal.Add(new TextItem("Reg. Iva al Marg. metodo Globale - Acquisti")); break;
				case TipoRegistro.RegIvaAlMargineGlobaleVen: retVal.Add(new TextItem("Reg. Iva al Marg. metodo Globale - Vendite")); break;
			}

			switch (Entity.OpzioniDiStampa)
			{
				case DettaglioLiquidazione.Tutto: retVal.Add(new TextItem("Tutte le registrazioni")); break;
				case DettaglioLiquidazione.Prima: retVal.Add(new TextItem("Registrazioni prima del periodo")); break;
				case DettaglioLiquidazione.Dopo: retVal.Add(new TextItem("Registrazioni dopo il periodo")); break;
			}

			// The quarter or month name is upper-cased and followed by the year on one header
			// line.
			if (Entity.Trimestrale)
				textVal = DateUtility.NomeTrimestre(Entity.Periodo);
			else
				textVal = DateUtility.NomeMeseLong(Entity.Periodo);
			retVal.Add(new TextItem("{0} {1}", -1, new string[] { textVal.ToUpper(), Entity.Anno.ToString() }));

			if (!string.IsNullOrEmpty(Entity.CodAttivita))
				retVal.Add(new TextItem("Codice Attività: {0}", -1, new string[] { Entity.CodAttivita }));

			return retVal;
		}

        protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> retVal = base.GetLocations(parameters);

			// Runs before the location is registered, so `DataDa` and `DataA` are set by the time
			// the deferred fill reads them through `GetTabellaTemporanea`.
			InizializzaDate();
			retVal.Add(new Location()
			{
				ReportTable = "_RPTTMPVerificaLiquidazione",
				FillReportTable = () =>
				{
					StringBuilder sb = new StringBuilder();
					// The temporary table is built only when the fill action runs, from the
					// entity's current range, register type, activity and print option.
					TempTable temp = GetTabellaTemporanea();
					sb.Append("INSERT INTO _RPTTMPVerificaLiquidazione (TipoRegIva, IdPrimaNota, TipoDettaglio, DataIva, DataRegistrazione, \r\n" +
																"                                    DataDocumento, NumeroDocumento, IdAnagrafica, Imponibile, Imposta, Indetraibile, Detraibile, Totale, SezionaleIva, \r\n" +
																"                                    Riferimento, UserName, ItemName) ");
					sb.Append("SELECT TipoRegIva, IdPrimaNota, TipoDettaglio, DataIva, DataRegistrazione, \r\n" +
															"                                    DataDocumento, NumeroDocumento, IdAnagrafica, Imponibile, Imposta, Indetraibile, Detraibile, Totale, SezionaleIva,\r\n" +
															"                                    Riferimento, @UserName, @ItemName ");
					// The source is the temporary table's generated name, inserted as text.
					sb.AppendFormat("FROM  {0} ", temp.TableName);
					DataDBFactory.DBCreate().ExecuteCommand(sb.ToString(), parameters);
				}
			});
			return retVal;
		}

		private void InizializzaDate()
		{
			LiquidazioneIvaDataLayer lidl = CreateDataLayer<LiquidazioneIvaDataLayer>("LiquidazioneIvaDataLayer");
			ParametriIva parIva = AlbeTorCommon.GetParametriIva(AlbeTor, Entity.Anno);

			// The range depends on the settlement type, year, period and the quarterly flag of
			// this year's VAT parameters, not the per-year map.
			lidl.InizializzaDateAnalisi(out DateTime dataDa, out DateTime dataA, Entity.TipoLiquidazioneIva, Entity.Anno, Entity.Periodo, parIva.IvaTrimestrale);
			Entity.DataDa = dataDa;
			Entity.DataA = dataA;
		}

		private TempTable GetTabellaTemporanea()
		{
			LiquidazioneIvaDataLayer lidl = CreateDataLayer<LiquidazioneIvaDataLayer>("LiquidazioneIvaDataLayer");
			return lidl.GetIvaPeriodoStampa(Entity.DataDa, Entity.DataA, Entity.TipoRegistroIva, false, Entity.CodAttivita, Entity.OpzioniDiStampa);
		}
		#endregion
	}
}
