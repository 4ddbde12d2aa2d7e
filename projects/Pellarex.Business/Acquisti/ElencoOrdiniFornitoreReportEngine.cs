/*
 * Report engine for the list of supplier orders, on the received-documents list engine. Read sets
 * the registration and emission states to 2. GetRecordSelections adds boolean filters on Emesso
 * and Registrato for states 0 and 1. It also excludes rows with StatoChiusura 2 when only open
 * documents are wanted, and matches CodClasse against Numerazione. GetFormulas adds the open-rows
 * flag only for detailed printing. GetHeaderSelection describes each filter under the same
 * conditions.
 */
using System.Collections.Generic;

using Pellarex.Acquisti;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Acquisti
{
	/// <summary>
	/// Elenco ordini a fornitori Report Engine class
	/// </summary>
	/// <creation date="23/02/2006"></creation>
	public class ElencoOrdiniFornitoreReportEngine : ElencoDocumentiRicevutiReportEngine
	{
		// protected constructors
        protected ElencoOrdiniFornitoreReportEngine(string itemName) : base(itemName) { }

		// protected properties
		protected ElencoOrdiniFornitoreReportEntity Entity
		{
			get
			{
				return this.mEntity as ElencoOrdiniFornitoreReportEntity;
			}
		}

		// protected override methods
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);

			// With both states set to 2, neither the 0 nor the 1 branch fires later. Left
			// unchanged, they add no Registrato or Emesso filter.
			Entity.StatoRegistrazione= 2;
            Entity.StatoEmissione = 2;

			return Entity;
		}

        protected override DataParameters GetRecordSelections()
		{
			// get super parameters (client/supplier, date, classe)
			DataParameters parameters = base.GetRecordSelections();

            // Stato emissione documento
            if(Entity.StatoEmissione == 0)
            {
                // State 0 selects orders not issued (Emesso false) and state 1 selects issued
                // ones. Any other value keeps both.
                parameters.Add(new DataParameter("Emesso", "Emesso", Entity.TableName, DataType.Boolean, Operator.Equal, false));
            }
            if(Entity.StatoEmissione == 1)
            {
                parameters.Add(new DataParameter("Emesso", "Emesso", Entity.TableName, DataType.Boolean, Operator.Equal, true));
            }

            // Stato registrazione documento
            if(Entity.StatoRegistrazione == 0)
            {
                // Registration follows the same mapping: 0 gives false, 1 gives true, and anything
                // else gives no filter.
                parameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, false));
            }
            if(Entity.StatoRegistrazione == 1)
            {
                parameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, true));
            }

			// open document
			if (Entity.SoloDocumentiAperti)
			{
				// Only rows whose StatoChiusura is exactly 2 are dropped; every other value,
				// including null handling left to the data layer, passes the NotEqual test.
				parameters.Add(new DataParameter("StatoChiusura", "StatoChiusura", Entity.TableName, DataType.Int, Operator.NotEqual, 2));
			}

            // numerazione o classe
            if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
            {
                // Here Numerazione filters the order class (CodClasse), not a sezionale, which is
                // why the header calls it Classe Ordine.
                parameters.Add(new DataParameter("CodClasse", "CodClasse", Entity.TableName, DataType.String, Operator.Equal, Entity.Numerazione));
            }

			// save parameters
			return parameters;
		}
		
		protected override DataParameters GetFormulas()
		{
			// get super formulas 
			DataParameters parameters = base.GetFormulas();

			// solo righe aperte
			if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata)
			{
				// The SoloRigheAperte formula is passed only for detailed printing. In any other
				// print type it is not added at all, even if the flag is set.
				parameters.Add(new DataParameter("SoloRigheAperte", DataType.Boolean, Entity.SoloRigheAperte));
			}

			// save
			return parameters;
		}

		/// <summary>
		/// Lines follow the base items in this order: emission, class, registration, open-only.
		/// Each is guarded like its filter.
		/// </summary>
		protected override List<TextItem> GetHeaderSelection()
		{
			// get super items (date, numerazione)
			List<TextItem> items = base.GetHeaderSelection();

			// add stato emissione
			if (Entity.StatoEmissione == 0)
			{
				items.Add(
					new TextItem("Non Emessi", -1)
				);
			}
			if (Entity.StatoEmissione == 1)
			{
				items.Add(
					new TextItem("Emessi", -1)
				);
			}

			// add classe
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				items.Add(
						new TextItem("Classe Ordine: {0}", -1, Entity.Numerazione)
						);
			}

			// add stato registrazione
			if (Entity.StatoRegistrazione == 0)
			{
				items.Add(new TextItem("Non Registrati", -1));
			}
			if (Entity.StatoRegistrazione == 1)
			{
				items.Add(new TextItem("Registrati", -1));
			}

			// add solo aperti
			if (Entity.SoloDocumentiAperti)
			{
				items.Add(new TextItem("Solo Doc. Aperti", -1));
			}

			// save
			return items;
		}			
	}
}
