/*
 * Extends the mail-capable engine for allocation plans. Header lines show the plan range and the
 * origin and destination types. GetFormulas passes two analytic company switches to the report,
 * but only when those settings are valid. GetRecordSelections turns the plan range into an IN
 * filter on plan codes.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using System.Collections.Generic;

namespace Pellarex.Analitica
{
	public class PianiRibaltamentoReportEngine : InvioMailBaseReportEngine
	{
		protected PianiRibaltamentoReportEngine(string itemName) : base(itemName)
		{
		}

		protected PianiRibaltamentoReportEntity Entity
		{
			get
			{
				return this.mEntity as PianiRibaltamentoReportEntity;
			}
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> headerSelection = base.GetHeaderSelection();
			if (System.String.IsNullOrWhiteSpace(this.Entity.DalPiano) == false)
			{
				headerSelection.Add(new TextItem("Dal Piano: " + this.Entity.DalPiano, -1));
			}
			if (System.String.IsNullOrWhiteSpace(this.Entity.AlPiano) == false)
			{
				headerSelection.Add(new TextItem("Al Piano: " + this.Entity.AlPiano, -1));
			}
			// Zero counts as no selection; any other value is shown through its ToString text.
			if (this.Entity.TipoOrigine != 0)
			{
				headerSelection.Add(new TextItem("Origine: " + this.Entity.TipoOrigine.ToString(), -1));
			}
			if (this.Entity.TipoDestinazione != 0)
			{
				headerSelection.Add(new TextItem("Destinazione: " + this.Entity.TipoDestinazione.ToString(), -1));
			}
			return headerSelection;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters formulas = base.GetFormulas();
			ParametriAziendaAnalitica parametriAziendaAnalitica = AlbeTorCommon.GetParametriAziendaAnalitica(base.AlbeTor);
			// When the settings are not valid, neither formula is added and the report gets no
			// value for them.
			if (parametriAziendaAnalitica.IsValid == true)
			{
				formulas.Add(new DataParameter("GestisciLineaProdotto", DataType.Boolean, parametriAziendaAnalitica.GestisciLineaProdotto));
				// The formula named GestisciLineaBusiness carries the GestisciUnitaBusiness
				// setting.
				formulas.Add(new DataParameter("GestisciLineaBusiness", DataType.Boolean, parametriAziendaAnalitica.GestisciUnitaBusiness));
			}
			return formulas;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters recordSelections = base.GetRecordSelections();
			// Resolves DalPiano–AlPiano to the matching CodPiano codes in
			// ANAPianoRibaltamentoTesta, using AlPiano's declared string length.
			List<string> list = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(this.Entity.DalPiano, this.Entity.AlPiano, this.Entity.GetStringLenFromAttribute("AlPiano"), false, "ANAPianoRibaltamentoTesta", "CodPiano");
			// An empty list adds no filter, so an unmatched range does not restrict plans.
			if (list.Count > 0)
			{
				recordSelections.Add(new DataParameter("CodPiano", "CodPiano", "ANAPianoRibaltamentoTesta", DataType.String, Operator.In, list));
			}
			return recordSelections;
		}


	}
}
