/*
 * Card engine for asset transaction causals. Each operation is a column of CSPCespitiCausali whose
 * name starts with "Ope". On read, each such column becomes an OperazioniCausaleCespiti entry
 * holding the name without the prefix and the converted sign. Update reverses this: before the
 * base save, it writes each entry's action back onto the entity property with the prefixed name.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Reflection;


using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Enum;


namespace Pellarex.Cespiti
{
	public class CausaliCespitiEngine : CardEngineBase
	{ 
		/// <summary>
		/// The prefix is three characters long, which matches the Substring(0, 3) test and the
		/// Remove(0, 3) that strips it.
		/// </summary>
		private const string PREFISSO_OPERAZIONE = "Ope";

		protected CausaliCespitiEngine(string item)
			: base(item)
		{ 
		}

		#region Risorse Locali
		protected CausaliCespitiEntity Entity
		{
			get
			{
				return (CausaliCespitiEntity)mBusinessEntity;
			}
		}
		#endregion

		#region Creazione Entity
		#region Read

		protected override AbstractCardEntity Read()
		{ 
			base.Read();

			// Leggo le colonne della CSPCespitiCausali che iniziano con "Ope", da aggiungere al nostro elenco di causali
			StringBuilder selectCmd = new StringBuilder();
			DataTable causaliTable = new DataTable();
			DataDB fDb = DataDBFactory.DBCreate();

			// The condition 0=1 returns no rows but the full column schema. A new causal therefore
			// gets one entry per operation column, for example column OpeA becomes entry A,
			// without reading any data.
			selectCmd.Append("SELECT * FROM CSPCespitiCausali WHERE 0=1");
			fDb.ExecuteRead(causaliTable, selectCmd.ToString());

			foreach (DataColumn col in causaliTable.Columns)
			{ 
				if (col.Caption.Substring(0, 3) == PREFISSO_OPERAZIONE)
				{
					// Forzo la lettura ad una stringa di segno NonDefinito. Sarà l'utente a caricare con un'apposita routine il segno per ogni causale trovata. 
					Entity.OperazioniCausali.Add(new OperazioniCausaleCespiti(col.ColumnName.Remove(0,3), Entity.ConvertiAzione(Segno.Nessuno)));
				}
			}
			return Entity;

		}


		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			//Leggo le causali da scorrere
			DataDB fDb = DataDBFactory.DBCreate();

			StringBuilder selectCmd = new StringBuilder();
			// The key is passed as a parameter rather than concatenated into the query text.
			selectCmd.Append("SELECT * FROM CSPCespitiCausali WHERE CodCausale = @codCausale");
			
			DataTable causaliTable = new DataTable();
			fDb.ExecuteRead(causaliTable, selectCmd.ToString(),
				new DataParameter("@codCausale", DataType.String, (string)pkValue));

			foreach (DataColumn col in causaliTable.Columns)
			{
				if (col.Caption.Substring(0, 3) == PREFISSO_OPERAZIONE)
				{
					// Each operation's sign is taken from the first row returned for the key and
					// converted to the entry's action.
					Entity.OperazioniCausali.Add(new OperazioniCausaleCespiti(col.ColumnName.Remove(0, 3), Entity.ConvertiAzione(causaliTable.Rows[0].GetField<Segno>(col.ColumnName))));
				}
			}

			return Entity;
		}
		#endregion

		protected override void Update(DataDB db)
		{
			// The entries must be written back before the base update, so that the entity
			// properties hold the edited signs when the base class saves.
			FillOperazioniCausali();

			base.Update(db);
		}
		
		private void FillOperazioniCausali()
		{
			Type causaleCespiteEntityType = typeof(CausaliCespitiEntity);  
			PropertyInfo[] causaliCespiteEntityProperties = causaleCespiteEntityType.GetProperties();

			String causaleFieldName = String.Empty;
			foreach (OperazioniCausaleCespiti operazioni in Entity.OperazioniCausali)
			{
				// ValoreDaAggiornare holds the name without the prefix, so adding the prefix
				// rebuilds the property name; entry A maps to property OpeA.
				causaleFieldName = PREFISSO_OPERAZIONE + operazioni.ValoreDaAggiornare;
				foreach (PropertyInfo c in causaliCespiteEntityProperties)
				{
					if (c.CanWrite && c.CanRead)
					{
						PropertyInfo columnProperty = causaleCespiteEntityType.GetProperty(causaleFieldName);
						// An entry with no matching property on the entity is skipped without a
						// message.
						if (columnProperty != null)
						{
							columnProperty.SetValue(Entity, Entity.ConvertiAzioneReverse(operazioni.TipoAzione), null);  
						}
					}
				}
			} 
		}
		#endregion
	}
}
