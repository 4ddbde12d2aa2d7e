/*
 * Sets up the cespiti inventory report. Read assigns the base result to mEntity and applies
 * default options, GetFormulas passes the ordering choice as the OrderCespite flag, and
 * GetHeaderSelection lists the filters that were entered. GetRecordSelections and
 * GetSubReportInfos each add the same disposal filter on CSPMatricole. The second adds it to a
 * separate selection attached to the RiepilogoMatricole subreport.
 */
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Cespiti
{
	public class InventarioCespitiEngine : InvioMailBaseReportEngine
	{
		protected InventarioCespitiEngine(string itemName) : base(itemName)
		{
		}

		protected InventarioCespitiEntity Entity => mEntity as InventarioCespitiEntity;

		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// Assigning mEntity here makes Entity refer to the entity just read; the as cast
			// yields null if it has another type.
			mEntity = base.Read(param);
			Entity.TipoMatricole = TipoMatricole.Tutte;
			Entity.Ordinamento = Ordinamento.Cespite;
			// Defaults: all matricole regardless of disposal, ordered by cespite, with detail,
			// summary and every total level enabled.
			Entity.StampaDettaglio = true;
			Entity.StampaRiepilogo = true;
			Entity.TotaliCategoria = true;
			Entity.TotaliCespite = true;
			Entity.TotaliClasse = true;
			Entity.TotaliSottoClasse = true;
			return Entity;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters parameters = base.GetFormulas();

			// True only for Ordinamento.Cespite; any other ordering yields false.
			parameters.Add(new DataParameter("OrderCespite", DataType.Boolean, Entity.Ordinamento == Ordinamento.Cespite));

			return parameters;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			// Starts from an empty list rather than base.GetHeaderSelection(), so only these
			// filter lines appear in the header.
			List<TextItem> lst = new List<TextItem>();

			if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
			{
				lst.Add(new TextItem("Dal Codice Cespite:{0}", TextItemStyle.Normal, Entity.DalCodice));
			}

			if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
			{
				lst.Add(new TextItem("Al Codice Cespite:{0}", TextItemStyle.Normal, Entity.AlCodice));
			}

			if (!string.IsNullOrWhiteSpace(Entity.DallaMatricola))
			{
				lst.Add(new TextItem("Dalla Matricola:{0}", TextItemStyle.Normal, Entity.DallaMatricola));
			}

			if (!string.IsNullOrWhiteSpace(Entity.AllaMatricola))
			{
				lst.Add(new TextItem("Alla Matricola:{0}", TextItemStyle.Normal, Entity.AllaMatricola));
			}

			if (!string.IsNullOrWhiteSpace(Entity.Categoria))
			{
				lst.Add(new TextItem("Categoria:{0}", TextItemStyle.Normal, Entity.Categoria));
			}

			if (!string.IsNullOrWhiteSpace(Entity.Classe))
			{
				lst.Add(new TextItem("Classe:{0}", TextItemStyle.Normal, Entity.Classe));
			}

			if (!string.IsNullOrWhiteSpace(Entity.Sottoclasse))
			{
				lst.Add(new TextItem("Sottoclasse:{0}", TextItemStyle.Normal, Entity.Sottoclasse));
			}

			return lst;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters parameters = base.GetRecordSelections();

			// TipoMatricole.Tutte matches no case and adds no Dismesso filter, so disposed and
			// active matricole are both included.
			switch (Entity.TipoMatricole)
			{
				case TipoMatricole.Dismesse:
					parameters.Add(new DataParameter("Dismesso", "Dismesso", "CSPMatricole", DataType.Boolean,
						Operator.Equal, true));
					break;
				case TipoMatricole.NonDismesse:
					parameters.Add(new DataParameter("Dismesso", "Dismesso", "CSPMatricole", DataType.Boolean,
						Operator.Equal, false));
					break;
			}
			
			return parameters;
		}

		protected override List<SubReportInfo> GetSubReportInfos()
		{
			var lst = base.GetSubReportInfos();
			// A fresh selection from the base, not this class's GetRecordSelections, so the
			// Dismesso switch is repeated below. Changing one filter means changing both.
			var parameters = base.GetRecordSelections();

			switch (Entity.TipoMatricole)
			{
				case TipoMatricole.Dismesse:
					parameters.Add(new DataParameter("Dismesso", "Dismesso", "CSPMatricole", DataType.Boolean,
						Operator.Equal, true));
					break;
				case TipoMatricole.NonDismesse:
					parameters.Add(new DataParameter("Dismesso", "Dismesso", "CSPMatricole", DataType.Boolean,
						Operator.Equal, false));
					break;
			}

			lst.Add(new SubReportInfo
			{
				Name = "RiepilogoMatricole", RecordSelections = parameters
			});

			return lst;
		}
	}
}
