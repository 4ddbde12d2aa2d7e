/*
 * Builds the out-of-period VAT report. Read seeds the parameters with the application date's year
 * and month and the purchases register, and the header, record filter and formulas are all derived
 * from that same Entity. The month given by Periodo and Anno becomes its first and last day, both
 * for the printed header and for the PeriodoDa/PeriodoA formulas.
 */
using System.Collections.Generic;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Common;
using System;

namespace Pellarex.Contabilita
{
	public class IvaFuoriPeriodoEngine : InvioMailBaseReportEngine
	{
		protected IvaFuoriPeriodoEngine(string itemName): 
			base(itemName)
		{ }
		
		protected IvaFuoriPeriodoEntity Entity
		{
			get
			{
				return this.mEntity as IvaFuoriPeriodoEntity;
			}		
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> lines = base.GetHeaderSelection();
			// Only the three register types produce a header. Any other value returns null, so the
			// base lines collected above are dropped as well.
			switch (Entity.TipoRegistroIva)
			{			
				case TipoRegistro.Acquisti:
					lines.Add(new TextItem("Registro Acquisti", -1));
					break;
				case TipoRegistro.Vendite:
					lines.Add(new TextItem("Registro Vendite", -1));
					break;
				case TipoRegistro.Corrispettivi:
					lines.Add(new TextItem("Registro Corrispettivi", -1));
					break;
				default:
					return null;
			}
			var info = UserContext.Current.Data();
			// For example, Periodo 2 prints the first and last day of February of Anno, formatted
			// with the current user's culture data.
			lines.Add(new TextItem("Dal {0} Al {1}", -1, DateUtility.PrimoGiornoMese(Entity.Periodo, Entity.Anno).ToString(info),
					DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno).ToString(info)));

			if (!String.IsNullOrEmpty(Entity.CodAttivita))
			{
				lines.Add(new TextItem("Codice Attività: {0}", -1, Entity.CodAttivita));
			}

			return lines;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters parameters = base.GetRecordSelections();
			
			if (!String.IsNullOrEmpty(Entity.CodAttivita))
			{
				// The activity filter on the IVA numbering table is added only when a code is set;
				// otherwise no activity filter is added here.
				parameters.Add(new DataParameter("CodAttivita", "CodAttivita", "COGNumerazioniIva", DataType.String, Operator.Equal, Entity.CodAttivita));
			}
			return parameters;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters parameters = base.GetFormulas();
			parameters.Add(new DataParameter("PeriodoDa", DataType.Date, DateUtility.PrimoGiornoMese(Entity.Periodo, Entity.Anno)));
			parameters.Add(new DataParameter("PeriodoA", DataType.Date, DateUtility.UltimoGiornoMese(Entity.Periodo, Entity.Anno)));
			return parameters;
		}		
		
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param); 
			// The defaults come from the application date in the user context, not from the system
			// clock, and are cast to short for the entity's year and period fields.
			Entity.Anno = (short)UserContext.Current.DataApplicazione.Year;
			Entity.Periodo = (short)UserContext.Current.DataApplicazione.Month;
			Entity.TipoRegistroIva = TipoRegistro.Acquisti;
			InizializzaValori();
			return mEntity;
		}

		private void InizializzaValori()
		{
			// Reads the company accounting parameters on each Read and copies only the
			// separate-activities flag onto the entity.
			ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			Entity.GestioneAttivitaSeparate = parametri.AttivitaSeparate;
		}
	}
}
