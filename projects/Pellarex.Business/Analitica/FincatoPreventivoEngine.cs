using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Definizioni di stampa per la reportistica del preventivo commessa.
	/// </summary>
	public class FincatoPreventivoEngine : InvioMailBaseReportEngine
	{
		#region Construction methods

		/// <summary>
		/// Costruttore di default
		/// </summary>
		/// <param name="itemName"></param>
		protected FincatoPreventivoEngine(string itemName) : base(itemName)
		{ 

		}

		#region Properties
		protected FincatoPreventivoEntity Entity
		{
			get{ return this.mEntity as FincatoPreventivoEntity;}
		}

		#endregion

		#endregion

		#region Methods

		protected override AbstractReportEntity Read(GenericParamEntity param)
        {
            return base.Read(param);
        }
		#endregion

		#region Overriders
		/// <summary>
		/// Restituisce i parametri aggiuntivi alla struttura Crystal
		/// </summary>
		/// <returns></returns>
		protected override DataParameters GetFormulas()
		{
			DataParameters result = base.GetFormulas();

			// The company parameters are read on every call, so the printed general conditions
			// follow the current company settings.
			ParametriAzienda azienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			result.Add(new EstroAF.DataParameter("DettagliCapitoliSpesa", EstroAF.DataType.Boolean, Entity.DettagliCapitoliSpesa));
			result.Add(new EstroAF.DataParameter("CondizioniGenerali", EstroAF.DataType.String, azienda.CondizioniGenerali));
			// Path.Combine with a single argument returns that path unchanged.
			result.Add(new DataParameter("PercorsoLogo", DataType.String, System.IO.Path.Combine(ServerSettings.LogoPath)));

			return result;
		}

		/// <summary>
		/// Restituisce le informazioni relative alle location per una corretta esecuzione della stampa (nuovaAF).
		/// </summary>
		/// <param name="parameters">Parametri modulo</param>
		/// <returns></returns>
		protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> listResult = base.GetLocations(parameters);
			// The delegate captures the module parameters, so CreaTemporaneo adds the range to
			// that same collection when the table is filled.
			listResult.Add
				(
					new EstroAF.Engines.Location
					{
						ReportTable    = "_RPTTMPIdPreventivo",
						FillReportTable = delegate(){CreaTemporaneo(parameters);}
					}
				);
			return listResult;
		}
		#endregion
		/// <summary>
		/// Riempie la tabella temporanea dei preventivi.
		/// </summary>
		/// <param name="parameters">Parametri modulo</param>
		private void CreaTemporaneo(DataParameters parameters)
		{
			// gestione IdPreventivo
			var utilityGestionaleDataLayer = this.CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");  
			// Matching codes are taken from NumeroPreventivo in ANAPreventiviCommessa, with the
			// length read from the DaNumeroPreventivo attribute.
			var codiciPreventivi = utilityGestionaleDataLayer.CodBetween(Entity.DaNumeroPreventivo, Entity.ANumeroPreventivo, Entity.GetStringLenFromAttribute("DaNumeroPreventivo"), true, "ANAPreventiviCommessa", "NumeroPreventivo");

			string storedProc = "";
			// With no matching codes the range parameters are left out, and the procedure runs
			// with the module parameters alone. A non-empty result is read at indexes 0 and 1, so
			// it must hold both bounds.
			if (codiciPreventivi.Count>0)
			{
				// These are added to the module parameter collection itself, not to a copy.
				parameters.Add(new DataParameter("@DaNumeroPreventivo",EstroAF.DataType.String , codiciPreventivi[0]));
                parameters.Add(new DataParameter("@ANumeroPreventivo", EstroAF.DataType.String, codiciPreventivi[1]));
            }
            storedProc = "ANAStampaPreventivo";

			DataDB db = DataDBFactory.DBCreate();
			db.ExecuteStoredProc(storedProc, parameters);
		}

		
	}
}
