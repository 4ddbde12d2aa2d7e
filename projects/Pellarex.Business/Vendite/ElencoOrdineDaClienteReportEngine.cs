/*
 * Narrows the list of customer orders and describes the active filters in the report header. Read
 * resets the registration status to Tutti after the base load. GetFormulas passes the open-rows
 * flag only to the detailed layout. GetRecordSelections and GetHeaderSelection test the same
 * conditions, so the query and its header agree. UtenteNoAgenti runs its own count query against
 * the user-agent table for the logged-in user.
 */
using System;
using System.Collections.Generic;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Agenti;
using Pellarex.Anagrafiche;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
	/// <summary>
	/// Class ElencoOrdineDaClienteReportEngine.
	/// </summary>
	public class ElencoOrdineDaClienteReportEngine : ElencoDocumentiEmessiReportEngine
	{
		#region COSTRUTTORI
		protected ElencoOrdineDaClienteReportEngine(String itemName) : base(itemName)
		{
		}
		#endregion
	
		#region PROPRIETA
		/// <summary>
		/// The cast gives null when mEntity is not this entity type, and then member access throws.
		/// </summary>
		protected ElencoOrdineDaClienteReportEntity Entity
		{
			get { return mEntity as ElencoOrdineDaClienteReportEntity; }
		}
		#endregion
		
		
		#region METODI : OVERRIDE
		
		protected override AbstractReportEntity Read(GenericParamEntity param)
		{
			base.Read(param);
			// Only the registration status is reset here; this entity has no warehouse status.
			Entity.StatoRegistrazione = e_DocStatoRegistrazione.Tutti;
			
			return Entity;
		}
		
		protected override DataParameters GetFormulas()
		{
			DataParameters formulas = base.GetFormulas();
			// In the summary layout SoloRigheAperte is never sent, so the report only receives it
			// for Dettagliata.
			if (Entity.TipoStampa == TipoStampaSinteticaDettagliata.Dettagliata) 
			{
				formulas.Add(new DataParameter("SoloRigheAperte", DataType.Boolean, Entity.SoloRigheAperte));			
			}
			return formulas;
		}

		protected override DataParameters GetRecordSelections()
		{
			DataParameters dataParameters = base.GetRecordSelections();
			// NonRegistrato filters Registrato = false, Registrato filters it = true, and Tutti
			// adds nothing.
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.NonRegistrato)
			{
				dataParameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, false));
			}
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.Registrato)
			{
				dataParameters.Add(new DataParameter("Registrato", "Registrato", Entity.TableName, DataType.Boolean, Operator.Equal, true));
			}
			// Drops orders whose StatoChiusura equals 2 and keeps every other value.
			if (Entity.SoloDocumentiAperti)
			{
				dataParameters.Add(new DataParameter("StatoChiusura", "StatoChiusura", Entity.TableName, DataType.Int, Operator.NotEqual, 2));
			}
			// Here Numerazione selects on the order class column CodClasse, not on a VAT register
			// as in the other list engines.
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				dataParameters.Add(new DataParameter("CodClasse", "CodClasse", Entity.TableName, DataType.String, Operator.Equal, Entity.Numerazione));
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
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.NonRegistrato)
			{
				selections.Add(new TextItem("Non Registrati", -1));
			}
			if (Entity.StatoRegistrazione == e_DocStatoRegistrazione.Registrato)
			{
				selections.Add(new TextItem("Registrati", -1));
			}
			if (Entity.SoloDocumentiAperti)
			{
				selections.Add(new TextItem("Solo Doc. Aperti", -1));
			}
			if (!string.IsNullOrWhiteSpace(Entity.Numerazione))
			{
				selections.Add(new TextItem("Classe Ordine: {0}", -1, new string[] { Entity.Numerazione }));
			}	
			return selections;
		}
		
		/// <summary>
		/// Returns true when the current login has no rows in ATTUtentiAgentiTesta, meaning count
		/// is 0.
		/// </summary>
		bool UtenteNoAgenti()
		{
			DataDB DB = DataDBFactory.DBCreate();
			string sql = "SELECT COUNT(*) FROM ATTUtentiAgentiTesta " +
			             "WHERE UtenteLogin = @Utente";
			DataParameters parameters = new DataParameters();
			// The user name is bound as the @Utente parameter instead of being concatenated into
			// the SQL text.
			parameters.Add(new DataParameter("Utente", DataType.String, UserContext.Current.User));
			int count = DB.ExecuteScalar<int>(sql, parameters);
			return count == 0;
		}
		#endregion
	}
}
