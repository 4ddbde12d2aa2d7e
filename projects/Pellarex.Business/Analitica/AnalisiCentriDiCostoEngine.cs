/*
 * Cost-centre analysis report. Read sets the document-type flags and the company date-validity
 * setting after the base read. The header gains the cost centre and sub-centre. An extra report
 * table, _RPTTMPPianoContiAna, is filled by a stored procedure over the analytic account range,
 * and a TipoStampa formula is sent when DettaglioConti is on, which subclasses set in Read.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Analitica
{
	/// <summary>
	/// Definizioni di stampa per le analisi dei centri di costo.
	/// </summary>
	public class AnalisiCentriDiCostoEngine : AnalisiAnaliticaEngine
	{
		#region Construction methods

		/// <summary>
		/// Costruttore di default
		/// </summary>
		/// <param name="itemName"></param>
		protected AnalisiCentriDiCostoEngine(string itemName) : base(itemName)
		{ }

		protected AnalisiCentriDiCostoEntity Entity
		{
			get{ return this.mEntity as AnalisiCentriDiCostoEntity;}
		}

		#endregion

		#region Overriders

		protected override EstroAF.AbstractReportEntity Read(EstroAF.GenericParamEntity param)
		{
			// The base read must run first, since the lines below write onto the entity it fills.
			// Afterwards all four document flags are true, whatever the base read left in them.
			base.Read(param);
            Entity.Definitivi = true;
            Entity.Provvisori = true;
            Entity.PNoteProvvisorie = true;
            Entity.Extracontabili = true;
            // This flag comes from the company parameters, not from the user's selection.
            Entity.AbilitaGestioneDateValidita = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(base.AlbeTor).AbilitaGestioneDateValidita;

			return Entity;
		}

		protected override List<EstroAF.TextItem> GetHeaderSelection()
		{
			List<EstroAF.TextItem> result = base.GetHeaderSelection();

			if (!string.IsNullOrWhiteSpace( Entity.CentroDiCosto))
                result.Add(new EstroAF.TextItem("Centro di Costo: {0}", -1, Entity.CentroDiCosto));

			if (!string.IsNullOrWhiteSpace( Entity.SottocentroDiCosto))
                result.Add(new EstroAF.TextItem("Sottocentro di Costo: {0}", -1, Entity.SottocentroDiCosto));

			return result;
		}

		protected override List<Location> GetLocations(EstroAF.DataParameters parameters)
		{
			List<Location> result = base.GetLocations(parameters);

			// This location is appended after the base locations. The delegate reads Entity and
			// parameters only when it runs, so it sees their state at fill time rather than at
			// this call.
			result.Add(new EstroAF.Engines.Location
			{
				ReportTable = "_RPTTMPPianoContiAna",
				FillReportTable = delegate()
				{
					EstroAF.DataParameters dp = new EstroAF.DataParameters();
					dp.Add(new EstroAF.DataParameter("@ContoAnaliticoDa", EstroAF.DataType.String, Entity.DalContoAnalitico));
					dp.Add(new EstroAF.DataParameter("@ContoAnaliticoA", EstroAF.DataType.String, Entity.AlContoAnalitico));
					dp.Add(parameters.FindByName("ItemName"));
					dp.Add(parameters.FindByName("UserName"));

					EstroAF.DataDBFactory.DBCreate().ExecuteStoredProc("ANARiempiTemporaneoContiCdc", dp);
				}
			});

			return result;
		}

		protected override EstroAF.DataParameters GetFormulas()
		{
			EstroAF.DataParameters result = base.GetFormulas();
			// When DettaglioConti is false, no TipoStampa formula is added at all.
			if (Entity.DettaglioConti)
                result.Add(new EstroAF.DataParameter("TipoStampa", EstroAF.DataType.Int, 1));

			return result;			
		}

		#endregion
	}
}
