/*
 * Builds the selection for a production cost-variance report. It starts from the base category
 * filters and adds a fixed open-order condition. It then adds IN lists of order numbers and
 * article codes, each obtained from CodBetween on the entity's from/to bounds. The header and the
 * formula overrides also read Entity, so mEntity must hold an AnalisiScostamentoCostiReportEntity
 * before any of them runs.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;

namespace Pellarex.Produzione
{
	public class AnalisiScostamentoCostiReportEngine : CategorieArticoliRptEngine
	{
		protected AnalisiScostamentoCostiReportEngine(string itemName) : base(itemName) 
		{
			mItemName = itemName;
		}

		public AnalisiScostamentoCostiReportEntity Entity
		{
			get
			{
				// The as cast gives null when mEntity is of another type, and every override that
				// dereferences Entity would then throw NullReferenceException.
				return mEntity as AnalisiScostamentoCostiReportEntity;
			}
		}
				
		protected override DataParameters GetRecordSelections()
		{
			// Starting from the base selection keeps the CategorieArticoliRptEngine category
			// filters, so this method only appends conditions.
			DataParameters dataPars = base.GetRecordSelections();

			// Only orders in the Aperto closing state are selected, whatever bounds are set.
			dataPars.Add(new DataParameter("StatoOrdine", "StatoOrdine", "PRDDocTeste", DataType.Int, Operator.Equal, StatoChiusuraDocumento.Aperto));

			UtilityGestionaleDataLayer utilityDL = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

			// The string length given to CodBetween is read from the attribute on NrOrdineDa, so
			// both bounds use that field's declared length.
			List<string> ordini = utilityDL.CodBetween(Entity.NrOrdineDa, Entity.NrOrdineA, EntityHelper.GetStringLenFromAttribute(Entity, "NrOrdineDa"), false, "PRDDocTeste", "NumeroDocumento");
			// An empty list adds no condition, leaving order numbers unrestricted rather than
			// matching nothing.
			if (ordini.Count > 0)
			{
				dataPars.Add(new DataParameter("NrOrdine", "NumeroDocumento", "PRDDocTeste", DataType.String, Operator.In, ordini));
			}

			// Article codes are listed from MAGAnagraficaArticoli, but the resulting IN condition
			// is applied to CodArt of PRDDocTeste.
			List<string> articoli = utilityDL.CodBetween(Entity.ArticoloDa, Entity.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "MAGAnagraficaArticoli", "CodArt");
			if (articoli.Count > 0)
			{
				dataPars.Add(new DataParameter("CodArt", "CodArt", "PRDDocTeste", DataType.String, Operator.In, articoli));
			}

			return dataPars;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> lst = new List<TextItem>();

			// Blank or whitespace-only values produce no line, so the header shows only the
			// filters actually set, in this fixed order.
			if (!string.IsNullOrWhiteSpace(Entity.NrOrdineDa))
				lst.Add(new TextItem("Dall' Ordine:{0}", -1, new string[] { Entity.NrOrdineDa }));
			if (!string.IsNullOrWhiteSpace(Entity.NrOrdineA))
				lst.Add(new TextItem("All' Ordine:{0}", -1, new string[] { Entity.NrOrdineA }));
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloDa))
				lst.Add(new TextItem("Dall' Articolo:{0}", -1, new string[] { Entity.ArticoloDa }));
			if (!string.IsNullOrWhiteSpace(Entity.ArticoloA))
				lst.Add(new TextItem("All' Articolo:{0}", -1, new string[] { Entity.ArticoloA }));

			if (!string.IsNullOrWhiteSpace(Entity.CategoriaMerceologica))
				lst.Add(new TextItem("Cat. Merc.:{0}", -1, new string[] { Entity.CategoriaMerceologica }));
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaStatistica))
				lst.Add(new TextItem("Cat. Stat.:{0}", -1, new string[] { Entity.CategoriaStatistica }));
			if (!string.IsNullOrWhiteSpace(Entity.Famiglia))
				lst.Add(new TextItem("Fam.:{0}", -1, new string[] { Entity.Famiglia }));
			if (!string.IsNullOrWhiteSpace(Entity.Classe))
				lst.Add(new TextItem("Classe:{0}", -1, new string[] { Entity.Classe }));
			if (!string.IsNullOrWhiteSpace(Entity.Natura))
				lst.Add(new TextItem("Natura:{0}", -1, new string[] { Entity.Natura }));
			if (!string.IsNullOrWhiteSpace(Entity.Marca))
				lst.Add(new TextItem("Marca:{0}", -1, new string[] { Entity.Marca }));
			if (!string.IsNullOrWhiteSpace(Entity.Modello))
				lst.Add(new TextItem("Mod.:{0}", -1, new string[] { Entity.Modello }));
			if (!string.IsNullOrWhiteSpace(Entity.CategoriaProvvigioni))
				lst.Add(new TextItem("Cat. Prov.:{0}", -1, new string[] { Entity.CategoriaProvvigioni }));
			if (!string.IsNullOrWhiteSpace(Entity.Reparto))
				lst.Add(new TextItem("Cat. Val.:{0}", -1, new string[] { Entity.Reparto }));

			return lst;
		}

		protected override DataParameters GetFormulas()
		{
			DataParameters dataPars = base.GetFormulas();
            
			ParametriAziendaDistintaBase par = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
			// The precision comes from ParametriAziendaDistintaBase for the current AlbeTor and
			// reaches the report as the DecimaliValProd formula, added after the base formulas.
			dataPars.Add(new DataParameter("DecimaliValProd", DataType.Int, par.PrecisioneValoriProduzione));
		
			return dataPars;
		}
	}
}
