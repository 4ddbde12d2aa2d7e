/*
 * Report engine for the list of purchase properties, on the mail-sending base engine.
 * GetHeaderSelection builds its lines from the code range alone. GetRecordSelections asks
 * CodBetween to resolve the range DalCodice to AlCodice on PASProprieta.CodProprieta, and adds a
 * Between filter when that yields any values. Read only delegates to the base read and returns
 * mEntity.
 */
using System.Collections.Generic;

using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Common;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Report Engine per la stampa delle proprietà degli acquisti
	/// </summary>
	/// <creation date="12/05/2006"></creation>
	public class ProprietaAcquistoReportEngine : InvioMailBaseReportEngine
	{

		// constructors
		protected ProprietaAcquistoReportEngine(string itemName) : base(itemName) {}

		// private properties
		protected ProprietaAcquistoReportEntity Entity
		{
			get { return this.mEntity as ProprietaAcquistoReportEntity; }
		}

		// override
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// get super
			base.Read(param);

			// save
			return this.mEntity;
		}

		// overriders
		protected override List<TextItem> GetHeaderSelection()
		{
			// declare entity objects
			List<TextItem> items = new List<TextItem>();

			// da codice
			if (!string.IsNullOrWhiteSpace(Entity.DalCodice))
			{
				// The list starts empty rather than from base.GetHeaderSelection, so the header
				// shows only the code bounds that are not blank.
				items.Add(
					new TextItem("Dal Codice: {0}", -1, Entity.DalCodice)
				);
			}

			// al codice
			if (!string.IsNullOrWhiteSpace(Entity.AlCodice))
			{
				items.Add(
					new TextItem("Al Codice: {0}", -1, Entity.AlCodice)
				);
			}

			// save items
			return items;
		}
		protected override DataParameters GetRecordSelections()
		{
			DataParameters parameters = base.GetRecordSelections();

            // Unlike the article range in the orders-from-invoices engine, the flag is false here.
            // The length comes from the DalCodice attribute.
            List<string> locationProprieta = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(
				Entity.DalCodice, 
				Entity.AlCodice, 
				Entity.GetStringLenFromAttribute("DalCodice"), 
				false, 
				"PASProprieta",
                "CodProprieta");			
			// An empty result adds no filter, so every property is listed. Otherwise the whole
			// returned list is passed as the Between operand.
			if (locationProprieta.Count > 0)
			{
				parameters.Add(
					new DataParameter(
						"CodProprieta", 
						"CodProprieta", 
						"PASProprieta", 
						DataType.String, 
						Operator.Between, 
						locationProprieta
						)
					);
			}
			
			// save parameters
			return parameters;
		}
	}
}
