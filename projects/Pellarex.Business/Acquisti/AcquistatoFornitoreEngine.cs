/*
 * Adapts the inherited customer/supplier billing report engine to the supplier side by extending
 * its header text and rewriting its record filters. GetHeaderSelection takes the base header items
 * and appends one line for the month range and one for the sort order. GetRecordSelections takes
 * the base filter collection and edits each filter in place. Both read the report entity through
 * the typed Entity property.
 */
using System.Collections.Generic;

using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Engine del report fatturato a fornitore
	/// </summary>
	/// <creation date="27/04/2006"></creation>
	public class AcquistatoFornitoreEngine : FatturatoAcquistatoCliForEngine
	{
        // constructors
		protected AcquistatoFornitoreEngine(string itemName) : base(itemName) { }

        // properties
        protected AcquistatoFornitoreEntity Entity
		{
			get
			{
				// The as cast yields null when mEntity is of another type, and every access
				// through Entity would then throw a NullReferenceException.
				return this.mEntity as AcquistatoFornitoreEntity;
			}
		}

        // overrides
		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> items = base.GetHeaderSelection();

            CurrentUserContext.Data(UserContext.Current);

			// The period line depends on how much of the range coincides. Months 3 to 3 of the
			// same year take this branch and give one month and one year. Months 3 to 5 of the
			// same year take the second branch, which names both months and the year once. A range
			// across years takes the third branch, which names both years.
			if (Entity.MeseDa == Entity.MeseA && Entity.AnnoDa == Entity.AnnoA)
			{
				items.Add(
					new TextItem("Mese di {0} del {1}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString())
					);
			}
			else if (Entity.AnnoDa == Entity.AnnoA)
			{
				items.Add(
					new TextItem("Dal mese di {0} al mese di {1} del {2}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString())
				);
			}
			else
			{
				items.Add(
					new TextItem("Dal mese di {0} del {1} al mese di {2} del {3}", -1, DateUtility.NomeMeseLong(Entity.MeseDa), Entity.AnnoDa.ToString(), DateUtility.NomeMeseLong(Entity.MeseA), Entity.AnnoA.ToString())
				);
			}

			// Exactly one sort line is added in every case.
			if (Entity.OrdinatoPerAnagrafica)
			{
				items.Add(
					new TextItem("Ordinato per anagrafica", -1)
				);
			}
			else
			{
				items.Add(
					new TextItem("Ordinato per fatturato", -1)
				);
			}

			return items;
		}
		protected override DataParameters GetRecordSelections()
		{
			DataParameters parameters = base.GetRecordSelections();
			
			foreach (DataParameter param in parameters)
			{
				// Only an empty table name is replaced with PASDocTeste; a null name is left as it
				// is.
				if (param.TableName == "")
				{
					param.TableName = "PASDocTeste";
				} 
				// The inherited customer-category filter is renamed on the same object, so one
				// category value now selects suppliers.
				if (param.FieldName == "CodCatCliente")
				{
					param.FieldName = "CodCatFornitore";
				} 
			} 

			return parameters;	
		}
	}
}
