using System.Collections.Generic;

using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Common;

namespace Pellarex.Acquisti
{	
	/// <summary>
	/// Elenco richieste di offerta Report Engine class
	/// </summary>
	/// <creation date="23/10/2006"></creation>
	public class ElencoRichiestaDiOffertaFornitoreReportEngine : ElencoDocumentiRicevutiReportEngine
	{
		// protected constructors
        protected ElencoRichiestaDiOffertaFornitoreReportEngine(string itemName) : base(itemName) { }

		// protected properties
		protected ElencoRichiestaDiOffertaFornitoreReportEntity Entity
		{
			get
			{
				// Returns null unless mEntity is an ElencoRichiestaDiOffertaFornitoreReportEntity.
				return this.mEntity as ElencoRichiestaDiOffertaFornitoreReportEntity;
			}
		}

		// protected override methods 
		protected override DataParameters GetRecordSelections()
		{
			// get super parameters (client/supplier, date, classe)
			DataParameters parameters = base.GetRecordSelections();

			// Stato documento
			if(Entity.StatoDocumento == 0)
			{
				// StatoDocumento drives the Emesso filter. Only 0 and 1 filter, and no Read
				// override here resets it.
				parameters.Add(new DataParameter("Emesso", "Emesso", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}
			if(Entity.StatoDocumento == 1)
			{
				parameters.Add(new DataParameter("Emesso", "Emesso", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			
			// open document
			if(Entity.SoloDocumentiAperti)
			{
				// Excludes only StatoChiusura 2. All other closure states pass.
				parameters.Add(new DataParameter("StatoChiusura", "StatoChiusura", Entity.TableName, DataType.Int, Operator.NotEqual, 2));
			}
			// save parameters
			return parameters;
		}
		
		// overridable methods
		protected override List<TextItem> GetHeaderSelection()
		{
			// get super items (date, numerazione)
			List<TextItem> items = base.GetHeaderSelection();
			
			// add solo aperti
			if(Entity.SoloDocumentiAperti)
			{
				items.Add(new TextItem("Solo Doc. Aperti", -1));
			}

			// add classe
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				// The caption shows Numerazione as the offer class. It is omitted when Numerazione
				// is blank or whitespace.
				items.Add(
						new TextItem("Classe Offerta: {0}", -1, Entity.Numerazione)
						);
			}

			// save
			return items;
		}
	}
}
