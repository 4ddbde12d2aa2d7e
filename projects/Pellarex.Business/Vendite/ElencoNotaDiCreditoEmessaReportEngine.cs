/*
 * Narrows the list of issued credit notes and writes a matching line in the report header for each
 * filter it applies. Read clears both status filters to Tutti once the base class has loaded the
 * parameters. GetRecordSelections and GetHeaderSelection then test the same conditions in the same
 * order, so the header text always matches the query. Each filter appends to what the base class
 * already built.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Anagrafiche;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Class ElencoNotaDiCreditoEmessaReportEngine.
	/// </summary>
	public class ElencoNotaDiCreditoEmessaReportEngine : ElencoDocumentiEmessiReportEngine
	{
		#region COSTRUTTORI
		protected ElencoNotaDiCreditoEmessaReportEngine(String itemName) : base(itemName)
		{
		}
		#endregion
	
		#region PROPRIETA
		/// <summary>
		/// Typed view of the shared mEntity; if mEntity holds another type the cast gives null, and
		/// every member access below would throw NullReferenceException.
		/// </summary>
		protected ElencoNotaDiCreditoEmessaReportEntity Entity
		{
			get { return mEntity as ElencoNotaDiCreditoEmessaReportEntity; }
		}
		#endregion
		
		
		#region METODI : OVERRIDE
		
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			// The base result is not reassigned, so this relies on base.Read filling mEntity
			// itself.
			base.Read(param);
			// Overwrites whatever the base read for both statuses; while they stay Tutti, none of
			// the Registrato or Magazzino filters below is added.
			Entity.StatoMagazzino = e_DocStatoMagazzino.Tutti;
			Entity.StatoRegistrazione = e_DocStatoRegistrazione.Tutti;
			return Entity;
		}
		
		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParameters = base.GetRecordSelections();
			// Each status maps to one equality test on a boolean column: NonRegistrato gives
			// false, Registrato gives true, and Tutti adds nothing.
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.NonRegistrato)
			{
				dataParameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.Registrato)
			{
				dataParameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			if (Entity.StatoMagazzino == e_DocStatoMagazzino.NonRegistrato)
			{
				dataParameters.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}
			if (Entity.StatoMagazzino == e_DocStatoMagazzino.Registrato)
			{
				dataParameters.Add(new DataParameter("Magazzino", "Magazzino", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			// A blank or whitespace Numerazione means no filter on the VAT register column.
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				dataParameters.Add(new DataParameter("SezionaleIva", "SezionaleIva", Entity.TableName, DataType.String, Operator.Equal, Entity.Numerazione));
			}
			return dataParameters;
		}

		/// <summary>
		/// aggiunge le righe di testata al report
		/// </summary>
		/// <returns></returns>
		protected override List<TextItem> GetHeaderSelection()
		{
			List<TextItem> selections = base.GetHeaderSelection();
			// Mirrors the conditions in GetRecordSelections one for one, so any filter added there
			// needs its own header line here.
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.NonRegistrato)
			{
				selections.Add(new TextItem("Non Registrati", -1));
			}
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.Registrato)
			{
				selections.Add(new TextItem("Registrati", -1));
			}
			if (Entity.StatoMagazzino == e_DocStatoMagazzino.NonRegistrato)
			{
				selections.Add(new TextItem("Magazzino non Registrato", -1));
			}
			if (Entity.StatoMagazzino == e_DocStatoMagazzino.Registrato)
			{
				selections.Add(new TextItem("Magazzino Registrato", -1));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				// Numerazione is passed as the argument for the {0} placeholder.
				selections.Add(new TextItem("Sezionale: {0}", -1, new string[] { Entity.Numerazione }));
			}
			return selections;
		}
		#endregion
	}
}
