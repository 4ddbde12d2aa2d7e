/*
 * Selects feedback causal codes for a report. It turns the CodiceDa/CodiceA bounds on Entity into
 * an IN list over PRDCausaliFeedBack.CodCausale and lists the non-blank bounds in the report
 * header.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using Pellarex.Common;
using System;


namespace Pellarex.Produzione
{
	public class CausaliAvanzamentoFasiReportEngine : ReportEngineBase
	{      

		protected CausaliAvanzamentoFasiReportEngine(string itemName) : base(itemName) 
		{  
			mItemName = itemName;
		}
          
		/// <summary>
		/// new hides the base Entity, so code holding a ReportEngineBase reference still gets the
		/// base property, not this cast.
		/// </summary>
		new protected CausaliAvanzamentoFasiReportEntity Entity
		{
			get
			{
				return mEntity as CausaliAvanzamentoFasiReportEntity; 
			}
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataPars = base.GetRecordSelections();

			List<string> causali = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.CodiceDa, Entity.CodiceA, EntityHelper.GetStringLenFromAttribute(Entity, "CodiceDa"), false, "PRDCausaliFeedBack", "CodCausale");
			// An empty list from CodBetween adds no condition, so every causal code is selected.
			if (causali.Count > 0)
			{
				dataPars.Add(new DataParameter("CodCausale", "CodCausale", "PRDCausaliFeedBack", DataType.String, Operator.In, causali));
			}

			return dataPars;
		}

		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> lst = new List<TextItem>();

			// Whitespace-only bounds are treated as unset and produce no header line.
			if (!string.IsNullOrWhiteSpace(Entity.CodiceDa))
				lst.Add(new TextItem("Dal Codice:{0}", -1, new string[] { Entity.CodiceDa }));
			if (!string.IsNullOrWhiteSpace(Entity.CodiceA))
				lst.Add(new TextItem("Al Codice:{0}", -1, new string[] { Entity.CodiceA }));

			return lst;
		}
	}
}
