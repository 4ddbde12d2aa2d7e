/*
 * Prints the list of VAT rates for a range of registration dates, with an optional rate, sectional
 * register and activity code. The header and the record selection walk the same three date cases.
 * Both dates give a closed range, one date gives an open-ended bound, and no dates give no date
 * filter. Read loads the company's separate-activities setting into the entity before the
 * parameters are used.
 */
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Contabilita
{    
	public class ListaAliquoteEngine : InvioMailBaseReportEngine
	{
		protected ListaAliquoteEngine(string itemName): base(itemName)
		{
		}

		protected ListaAliquoteEntity Entity
		{
			get
			{
				return this.mEntity as ListaAliquoteEntity;
			}		
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> lines = base.GetHeaderSelection();
			var info = UserContext.Current.Data();
			
			// The three date conditions are mutually exclusive. For example, DataDa set with DataA
			// null falls only into the second branch and prints "Documenti Dal" with the start
			// date.
			if (!DBHelper.IsNullDate(Entity.DataDa) && !DBHelper.IsNullDate(Entity.DataA))
			{
				lines.Add(new TextItem("Documenti Dal {0} Al {1}", -1, Entity.DataDa.ToString(info), Entity.DataA.ToString(info)));
			}
			
			if (!DBHelper.IsNullDate(Entity.DataDa) && DBHelper.IsNullDate(Entity.DataA))
			{
				lines.Add(new TextItem("Documenti Dal {0}", -1, Entity.DataDa.ToString(info)));
			}

			if (DBHelper.IsNullDate(Entity.DataDa) && !DBHelper.IsNullDate(Entity.DataA))
			{
				lines.Add(new TextItem("Documenti Al {0}", -1, Entity.DataA.ToString(info)));
			}

			// The rate and the sectional register appear only in the header; this class adds no
			// record filter for them.
			if (!string.IsNullOrWhiteSpace(Entity.CodiceIva))
			{
				lines.Add(new TextItem("Aliquota Iva {0}", -1, Entity.CodiceIva));
			}

			if (!string.IsNullOrWhiteSpace(Entity.SezionaleIva))
			{
				lines.Add(new TextItem("Sezionale {0}", -1, Entity.SezionaleIva));
			}

			if (!string.IsNullOrWhiteSpace(Entity.CodAttivita))
			{
				lines.Add(new TextItem("Codice Attività {0}", -1, Entity.CodAttivita));
			}
			return lines;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters parameters = base.GetRecordSelections();
			if (!DBHelper.IsNullDate(Entity.DataDa) && !DBHelper.IsNullDate(Entity.DataA))
			{
				// Between takes a two-item list, start date first and end date second, applied to
				// DataRegistrazione of the journal-entry header table.
				List<System.DateTime> values = new List<System.DateTime>();
				values.Clear();
				values.Add(Entity.DataDa);
				values.Add(Entity.DataA);
				parameters.Add(new DataParameter("DataRegistrazione", "DataRegistrazione", "COGPrimeNoteTeste", DataType.Date, Operator.Between, values));
			}

			if (!DBHelper.IsNullDate(Entity.DataDa) && DBHelper.IsNullDate(Entity.DataA))
			{
				// With only a start date, entries registered on or after DataDa are kept.
				parameters.Add(new DataParameter("DataRegistrazione", "DataRegistrazione", "COGPrimeNoteTeste", DataType.Date, Operator.GreatEqual, Entity.DataDa));
			}

			if (DBHelper.IsNullDate(Entity.DataDa) && !DBHelper.IsNullDate(Entity.DataA))
			{
				// With only an end date, entries registered on or before DataA are kept.
				parameters.Add(new DataParameter("DataRegistrazione", "DataRegistrazione", "COGPrimeNoteTeste", DataType.Date, Operator.LessEqual, Entity.DataA));
			}

			if (!string.IsNullOrEmpty(Entity.CodAttivita))
			{
				// The activity filter on the IVA numbering table is paired with a filter on the
				// numbering year.
				parameters.Add(new DataParameter("CodAttivita", "CodAttivita", "COGNumerazioniIVA", DataType.String, Operator.Equal, Entity.CodAttivita));
				// With an activity code, the numbering year comes from DataDa, or from DataA when
				// DataDa is not set.
				parameters.Add(new DataParameter("Anno", "Anno", "COGNumerazioniIVA", DataType.Int, Operator.Equal, (short)(DBHelper.IsNullDate(Entity.DataDa) ? Entity.DataA : Entity.DataDa).Year));
			}			
			return parameters;
		}

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			mEntity = base.Read(param);
			InizializzaValori();
			return mEntity;
		}

		private void InizializzaValori()
		{
			ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);
			Entity.GestioneAttivitaSeparate = parametri.AttivitaSeparate;
		}
	}
}
