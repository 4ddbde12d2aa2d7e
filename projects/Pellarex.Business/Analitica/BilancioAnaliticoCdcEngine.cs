/*
 * Adds cost-centre handling to the base analytic balance engine. Read prepares the entity with the
 * fiscal-year start date, all four posting-type flags switched on, and the company's validity-date
 * setting. GetLocations adds a temporary report table that a stored procedure fills from the
 * analytic account range. It also appends the accounting-account range to the caller's parameter
 * list. GetHeaderSelection turns the active filters into header lines. All three methods reach the
 * data through the Entity view of the inherited mEntity field.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;


namespace Pellarex.Analitica
{
	public class BilancioAnaliticoCdcEngine : BilancioAnaliticoEngine
	{
		protected BilancioAnaliticoCdcEngine(string itemName) : base(itemName)
		{
		}

		/// <summary>
		/// The "as" cast yields null when mEntity holds another entity type, and every member below
		/// would then throw on first access.
		/// </summary>
		protected BilancioAnaliticoCdcEntity Entity
		{
			get
			{
				return this.mEntity as BilancioAnaliticoCdcEntity;
			}
		}

		protected override List<Location> GetLocations(DataParameters parameters)
		{
			List<Location> locations = base.GetLocations(parameters);
			// FillReportTable is only stored here, not run now: the lambda reads Entity and the
			// captured parameters when invoked, so it sees their values at that later time.
			locations.Add(new Location()
			{
				ReportTable = "_RPTTMPPianoContiAna",
				FillReportTable = () =>
				{
					DataParameters dataParameters1 = new DataParameters();
					dataParameters1.Add(new DataParameter("@ContoAnaliticoDa", DataType.String, this.Entity.DalContoAnalitico));
					dataParameters1.Add(new DataParameter("@ContoAnaliticoA", DataType.String, this.Entity.AlContoAnalitico));
					// FindByName results are added unchanged, so ItemName and UserName must
					// already be present in the incoming parameters.
					dataParameters1.Add(parameters.FindByName("ItemName"));
					dataParameters1.Add(parameters.FindByName("UserName"));
					DataDBFactory.DBCreate().ExecuteStoredProc("ANARiempiTemporaneoContiCdc", dataParameters1);
				}
			});
			// Blank bounds are normalised, e.g. "  " becomes "". These go into the caller's own
			// parameters list, not the new location, so the caller sees them after this method
			// returns.
			parameters.Add(new DataParameter("@ContoContabileDa", DataType.String, System.String.IsNullOrWhiteSpace(this.Entity.DalContoContabile) ? System.String.Empty : this.Entity.DalContoContabile));
			parameters.Add(new DataParameter("@ContoContabileA", DataType.String, System.String.IsNullOrWhiteSpace(this.Entity.AlContoContabile) ? System.String.Empty : this.Entity.AlContoContabile));
			return locations;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			// Each set flag adds one fixed label, and the order of these checks is the order of
			// the header lines.
			if (this.Entity.Infrannuale == true)
			{
				headerSelection.Add(new TextItem("INFRANNUALE", -1));
			}
			if (System.String.IsNullOrWhiteSpace(this.Entity.CentroDiCosto) == false)
			{
				headerSelection.Add(new TextItem("Centro di Costo {0} ", -1, this.Entity.CentroDiCosto));
			}
			if (System.String.IsNullOrWhiteSpace(this.Entity.SottocentroDiCosto) == false)
			{
				headerSelection.Add(new TextItem("SottoCentro di Costo {0} ", -1, this.Entity.SottocentroDiCosto));
			}
			if (this.Entity.Definitivi == true)
			{
				headerSelection.Add(new TextItem("Definitivi ", -1));
			}
			if (this.Entity.Provvisori == true)
			{
				headerSelection.Add(new TextItem("Provvisori ", -1));
			}
			if (this.Entity.PNoteProvvisorie == true)
			{
				headerSelection.Add(new TextItem("Prime Note Provvisorie", -1));
			}
			if (this.Entity.Extracontabili == true)
			{
				headerSelection.Add(new TextItem("Extracontabili ", -1));
			}
			if (this.Entity.ConsideraChiusureParziali == true)
			{
				headerSelection.Add(new TextItem("con Documenti Parzialmente Chiusi ", -1));
			}
			return headerSelection;
		}

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// The base return value is ignored; the method relies on base.Read having populated
			// mEntity before Entity is used.
			base.Read(param);
			this.Entity.DataInizioEsercizio = AlbeTorCommon.GetEsercizio(AlbeTor).DataInizio;
			// The four posting types default to included, so a fresh selection shows all four in
			// the header until the user clears them.
			this.Entity.Definitivi = true;
			this.Entity.Provvisori = true;
			this.Entity.PNoteProvvisorie = true;
			this.Entity.Extracontabili = true;
			this.Entity.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
			return this.Entity;
		}
	}

}
