/*
 * Lists sales properties whose code falls in a range. The range bounds are sent to a data-layer
 * helper that returns the matching codes, and those codes become an IN filter on ATTProprieta. The
 * header names the bounds the user entered.
 */
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;

using System;
using System.Collections.Generic;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Engine Report Engine Proprieta Vendita
	/// </summary>
	public class ProprietaVenditaReportEngine : InvioMailBaseReportEngine
	{
		#region COSTRUTTORI
		
		/// <summary>
		/// Costruttore dell'engine
		/// </summary>
		/// <param name="itemName"></param>
		protected ProprietaVenditaReportEngine(String itemName) : base(itemName)
		{
		}
		
		#endregion
		
		#region PROPRIETA
		
		/// <summary>
		///  Proprietà che ritorna l'entity associata all'engine 
		/// </summary>
		protected ProprietaVenditaReportEntity Entity
		{
			// Gives null if mEntity is another type.
			get { return mEntity as ProprietaVenditaReportEntity; }
		}
		
		#endregion
		
		#region METODI OVERRIDE
				
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// Adds no logic; it returns mEntity, which base.Read is expected to have filled.
			base.Read(param);
			return mEntity;
		}
		
		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParameters = base.GetRecordSelections();
			
			List<string> valoriDaEstrarre;
			// Passes both bounds, the length taken from the attribute on the entity member named
			// ArticoloDa, false, and the table and column, and gets back a list of codes.
			valoriDaEstrarre = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer")
				.CodBetween(Entity.DalCodice, Entity.AlCodice, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), false, "ATTProprieta", "CodProprieta");
			// When no code matches, no filter is added at all, so every property is printed and
			// none is excluded.
			if (valoriDaEstrarre.Count > 0)
			{
				dataParameters.Add(new DataParameter("CodProprieta",
				                                     "CodProprieta",
				                                     "ATTProprieta",
				                                     DataType.String,
				                                     Operator.In,
				                                     valoriDaEstrarre));
			}
			return dataParameters;
		}
		
		protected override List<TextItem> GetHeaderSelection()
		{
			// The list starts empty and base.GetHeaderSelection is not called, so any header lines
			// the base would add do not appear.
			List<TextItem> selections = new List<TextItem>();
			// Each bound is shown only when given; a blank bound leaves no line.
			if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
			{
				selections.Add(new TextItem("Dal Codice: {0}", -1, new string[] { Entity.DalCodice }));
			}
			if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
			{
				selections.Add(new TextItem("Al Codice: {0}", -1, new string[] { Entity.AlCodice }));
			}			
			return selections;
		}
		
		#endregion
	}
}
