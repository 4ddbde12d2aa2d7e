/*
 * Manages serial-number records tied to an article. It takes the automatic load and unload flags
 * and the external-serial settings from the article and its numbering class, checks uniqueness and
 * required dates before saving, and generates the code for a new record whose code is still a
 * placeholder. CheckUpdate adds errors or warnings to the caller's list, using two lookups on
 * MAGAnagraficaMatricole. Update assigns the code before delegating to the base save, and
 * UpdateDataBag then exposes the code and description. The base business entity must be an
 * AnagraficaMatricoleEntity, because every access goes through a cast.
 */
using System;
using System.Data;
using System.Text;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Anagrafiche
{
	public class AnagraficaMatricoleEngine : AnagraficaLottiMatricoleEngineBase
	{
		protected AnagraficaMatricoleEngine(string item) : base(item)
		{
		}
		
		/// <summary>
		/// Casts the shared base entity on each access, so any other entity type throws
		/// InvalidCastException here.
		/// </summary>
		protected AnagraficaMatricoleEntity Entity { get { return (AnagraficaMatricoleEntity)mBusinessEntity; } }
		
		protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
		{
			base.ReadFromEntity(entity);
			// Runs after the base copy, so every entity read through this engine starts with an
			// empty external serial.
			Entity.MatricolaEsterna = string.Empty;
			
			return Entity;
		}
		
		protected override void ImpostaFlag()
		{
			// With no article set, the flags and numbering class keep whatever values they already
			// had.
			if(!string.IsNullOrWhiteSpace(Entity.Articolo))
			{
				ProdottiArticoli articolo = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.Articolo);
				Entity.ClasseNumerazioneEDI = AlbeTorDettagliMovimentazione.GetClasseNumerazioneMatricole(AlbeTor, articolo.ClasseNumerazioneMatricole);
				// Automatic load needs both the article's automatic-serials switch and the class's
				// load switch; either one false turns it off.
				Entity.CaricoAutomatico = articolo.MatricoleAutomatiche && Entity.ClasseNumerazioneEDI.CaricoAutomatico;
				Entity.ScaricoAutomatico = articolo.MatricoleAutomatiche && Entity.ClasseNumerazioneEDI.ScaricoAutomatico;
				Entity.GestisceMatricolaEsterna = articolo.MatricolaEsterna;
				Entity.MatricolaEsternaObbligatoria = articolo.MatricolaEsternaObbligatoria;
			}
		}
		
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);
			if(MatricolaDuplicata())
			{
				messageList.Add(new MessageItem("Codice Matricola già presente per questo articolo.", -1, MessageType.Error));
			}
			
			// The external-serial check runs only when a non-blank value was entered.
			if(!string.IsNullOrWhiteSpace(Entity.MatricolaEsterna) && MatricolaEsternaDuplicata())
			{
				messageList.Add(new MessageItem("Matricola Esterna già presente per questo articolo e per questo fornitore.", -1, MessageType.Error));
			}
			
			// The date checks run only when a numbering class is present and valid.
			if(Entity.ClasseNumerazioneEDI != null && Entity.ClasseNumerazioneEDI.IsValid)
			{
				if(DBHelper.IsNullDate(Entity.DataCarico) && Entity.CaricoAutomatico)
				{
					// If any of the three code parameters uses the load date, generating the code
					// needs it, so a missing date is an error.
					if(	Entity.ClasseNumerazioneEDI.ParametroDefinizioneCodice1 == Enum.TipoParametroCodiceLottoMatricola.DataCarico ||
					   	Entity.ClasseNumerazioneEDI.ParametroDefinizioneCodice2 == Enum.TipoParametroCodiceLottoMatricola.DataCarico ||
					   	Entity.ClasseNumerazioneEDI.ParametroDefinizioneCodice3 == Enum.TipoParametroCodiceLottoMatricola.DataCarico)
					{
						messageList.Add(new MessageItem("La Classe di Numerazione prevede l'utilizzo della Data di Carico nella generazione del Codice, occorre impostarla", -1, "DataCarico", MessageType.Error));
					}
				}
				
				if(DBHelper.IsNullDate(Entity.DataScadenza) && Entity.ScaricoAutomatico)
				{
					// A missing expiry date is only a warning, and only when the class unloads by
					// FEFO.
					if(Entity.ClasseNumerazioneEDI.CriterioScarico == Enum.CriterioScarico.FEFO)
					{
						messageList.Add(new MessageItem("La Classe di Numerazione prevede l'utilizzo della Data Scadenza per lo scarico automatico", -1, "DataScadenza", MessageType.Warning));
					}
				}
			}
		}
		
		protected override void Update(DataDB db)
		{
			// The placeholder must match exactly; a new record with any other code is saved as
			// typed.
			if(Entity.EntityState == CardEntityState.Added && Entity.Matricola == "<Da Assegnare>")
			{
				NumerazioneLottiMatricoleDataLayer dataLayer = CreateDataLayer<NumerazioneLottiMatricoleDataLayer>("NumerazioneLottiMatricoleDataLayer");
				// The code is generated before base.Update so the saved row carries it, and the
				// description is set to the same value.
				Entity.Matricola = dataLayer.GetCodice<ParametriMatricole>(true, Entity.Articolo, Entity.DataCarico);
				Entity.Descrizione = Entity.Matricola;
			}
			base.Update(db);
		}
		
		protected override void UpdateDataBag(DataBag dataBag)
		{
			base.UpdateDataBag(dataBag);
			// These entries follow the base ones and carry the code that Update may have
			// generated.
			dataBag.Add("Matricola", Entity.Matricola);
			dataBag.Add("Descrizione", Entity.Descrizione);
		}
		
		
		private bool MatricolaDuplicata()
		{
			bool matricolaDuplicata = false;
			StringBuilder sqlCommand = new StringBuilder();
			DataTable dataTable = new DataTable();
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo));
			dataParameters.Add(new DataParameter("Matricola", DataType.String, Entity.Matricola));
			sqlCommand.Append(@"SELECT * FROM MAGAnagraficaMatricole WHERE CodArt = @Articolo AND CodMatricola = @Matricola");
			DataDBFactory.DBCreate().ExecuteRead(dataTable, sqlCommand.ToString(), dataParameters);
			// For a new record any match is a duplicate. For a modified one, only rows with
			// another IdMatricola count, so its own row is ignored. For example, editing record 7
			// and finding rows 7 and 9 returns true. Any other state returns false.
			if(Entity.EntityState == CardEntityState.Added)
			{
				matricolaDuplicata = dataTable.Rows.Count > 0;
			}
			else if(Entity.EntityState == CardEntityState.Modified)
			{
				if(dataTable.Rows.Count > 0)
				{
					foreach(DataRow dataRow in dataTable.Rows)
					{
						if(dataRow.GetField<int>("IdMatricola") != Entity.IdMatricola)
						{
							matricolaDuplicata = true;
						}
					}
				}
			}
			
			return matricolaDuplicata;
		}
		
		private bool MatricolaEsternaDuplicata()
		{
			bool matricolaDuplicata = false;
			StringBuilder sqlCommand = new StringBuilder();
			DataTable dataTable = new DataTable();
			DataParameters dataParameters = new DataParameters();
			dataParameters.Add(new DataParameter("Articolo", DataType.String, Entity.Articolo));
			dataParameters.Add(new DataParameter("MatricolaEsterna", DataType.String, Entity.MatricolaEsterna));
			dataParameters.Add(new DataParameter("IdFornitore", DataType.Int, Entity.IdFornitore));
			// Same rule as MatricolaDuplicata, but a match must also share the supplier, so
			// different suppliers may reuse an external serial.
			sqlCommand.Append(@"SELECT * FROM MAGAnagraficaMatricole WHERE CodArt = @Articolo AND CodMatricolaEsterna = @MatricolaEsterna AND IdAnagrafica = @IdFornitore");
			DataDBFactory.DBCreate().ExecuteRead(dataTable, sqlCommand.ToString(), dataParameters);
			if(Entity.EntityState == CardEntityState.Added)
			{
				matricolaDuplicata = dataTable.Rows.Count > 0;
			}
			else if(Entity.EntityState == CardEntityState.Modified)
			{
				if(dataTable.Rows.Count > 0)
				{
					foreach(DataRow dataRow in dataTable.Rows)
					{
						if(dataRow.GetField<int>("IdMatricola") != Entity.IdMatricola)
						{
							matricolaDuplicata = true;
						}
					}
				}
			}
			
			return matricolaDuplicata;
		}
	}
}
