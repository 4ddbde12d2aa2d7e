/*
 * Runs a multi-step wizard that imports leads from an uploaded spreadsheet, checks them against
 * existing records and then saves them as lead records. Read loads the CRM search settings,
 * CheckEntity validates the fields of the step being left, and ToNextState routes each forward
 * move to one of three steps. Refresh parses the file into a temp table of read rows plus a temp
 * table of matching candidates. Simulazione turns the selected rows into a simulation table. Esito
 * then checks every simulated row, either as a dry run or by saving it. All of these steps share
 * state only through temp tables stored on the wizard entity, so they must run in that order:
 * Simulazione reads the tables Refresh built, and Esito reads the table Simulazione built.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

using Pellarex.Anagrafiche;
using Pellarex.Common;
using OfficeOpenXml;

namespace Pellarex.CRM
{
	/// <summary>
	/// Keeps no fields of its own: every step reads and writes the temp tables and settings held on
	/// the wizard entity, so a step works only after the earlier steps have filled them.
	/// </summary>
	public class ImportazioneLeadsEngine : WizardEngineBase
	{
		#region Constructors

		/// <summary>
		/// Protected, so only derived types or reflection can create the engine; the item name goes
		/// straight to the base.
		/// </summary>
		protected ImportazioneLeadsEngine(string itemName)
			: base(itemName)
		{
		}

		#endregion

		#region Properties

		/// <summary>
		/// Uses an 'as' cast, so it yields null if the held entity is of another type; no method
		/// here checks for that, so the base entity must be an ImportazioneLeadsEntity.
		/// </summary>
		protected ImportazioneLeadsEntity Entity
		{
			get { return mEntity as ImportazioneLeadsEntity; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// base.Read must run first so that mEntity exists before the CRM parameters are copied
		/// onto it.
		/// </summary>
		protected override AbstractWizardEntity Read()
		{
			base.Read();
			var par = Common.AlbeTorCommon.GetParametriCRM(AlbeTor);
			Entity.ModalitaRicercaAnagrafica = par.ModalitaRicercaAnagrafica;
			Entity.PrecisioneFullText = par.PrecisioneFullText;
			Entity.Identificativo1 = par.Identificativo1;
			Entity.Identificativo2 = par.Identificativo2;
			Entity.Identificativo3 = par.Identificativo3;
			Entity.VerificaParitaCitta = par.VerificaParitaCitta;

			// These two lines run after the parameters are copied, so the wizard always opens with
			// the presence check switched on and aimed at the lead registry, whatever the stored
			// settings say.
			Entity.VerificaPresenzaAnagrafica = true;
			Entity.TipoAnagraficaVerifica = Enum.TipoAnagrafica.Lead;
			return Entity;
		}

		/// <summary>
		/// Adds messages to the list instead of throwing; only the checks for the current state
		/// run, so each step validates just its own fields.
		/// </summary>
		protected override void CheckEntity(MessageList messageList, WizardOperation operation)
		{
			switch (Entity.CurrentState)
			{
				case "Filtri":
					// The schema is looked up again from its code here; Refresh loads it the same
					// way later to parse the file.
					SchemaImportazioneFile sc = Common.AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);
					if (!sc.IsValid)
						messageList.Add(new MessageItem("Nessuno schema di importazione trovato.", -1, MessageType.Error, "SchemaImportazione"));
					// Rejects a schema if any row has a blank Excel column name; this runs
					// regardless of the validity check above, so both errors can appear together,
					// each tied to the SchemaImportazione field.
					if (sc.Righe.Where(a => string.IsNullOrWhiteSpace(a.DescrizioneXls)).Count() > 0)
						messageList.Add(new MessageItem("Schema di importazione non valido in quanto contiene alcuni nomi di campi Excel non valorizzati.", -1, MessageType.Error, "SchemaImportazione"));
					break;
				case "Impostazioni":
					// The registry type and the forcing rule matter only when the presence check
					// is on; with it off, any combination passes.
					if (Entity.VerificaPresenzaAnagrafica)
					{
						if (Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Nessuno)
							messageList.Add(new MessageItem("Impostare una tipologia di anagrafica sulla quale eseguire la verifica di presenza.", -1, MessageType.Error, "TipoAnagraficaVerifica"));
						// Forcing data onto a match is refused when the search targets customer
						// records; this error is tied to the TipoAnagraficaVerifica field.
						if (Entity.ForzaDatiAnagrafici && Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente)
							messageList.Add(new MessageItem("Non è possibile forzare i dati anagrafici su un cliente.", -1, MessageType.Error, "TipoAnagraficaVerifica"));
					}
					break;
				case "Selezione":
					// The selection is checked only on a forward move, so the user can still go
					// back from Selezione with nothing selected.
					if (operation == WizardOperation.NextState)
					{
						MessageList messListVerificaSelezione = null;
						// Reads the current selection from the read-rows temp table that Refresh
						// built.
						messListVerificaSelezione = CheckRigheSelezionate();
						if (messListVerificaSelezione != null)
							messageList.Add(messListVerificaSelezione);
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Jumping to the first step does no work and returns an empty result; the last, previous
		/// and next-step hooks follow the same pattern unless a case below applies.
		/// </summary>
		protected override ResultEntity ToFirstState()
		{            
			return new ResultEntity();
		}

		protected override ResultEntity ToLastState()
		{
			return new ResultEntity();
		}

		/// <summary>
		/// The switch uses the name of the state being left. For example, moving forward from
		/// Selezione builds the simulation, and moving forward from ListaControllo saves for real.
		/// Any other state, such as Filtri, returns an empty result.
		/// </summary>
		protected override ResultEntity ToNextState()
		{
			ResultEntity result = new ResultEntity();

			switch (Entity.CurrentState)
			{
				case "Impostazioni":
					result = Refresh();
					break;
				case "Selezione":
					result = Simulazione();
					break;
				case "Simulazione":
					result = Esito(false);
					break;
				case "ListaControllo":
					result = Esito(true);
					break;
			}
			return result;
		}
		protected override ResultEntity ToPreviousState()
		{            
			return new ResultEntity();
		}

		/// <summary>
		/// With esito false this is a dry run: every row is checked and failures go to
		/// ListaControlloNegativo, but nothing is saved. With esito true, each row that passes is
		/// saved in its own transaction and recorded in EsitoPositivo, and each failure goes to
		/// EsitoNegativo.
		/// </summary>
		private ResultEntity Esito(bool esito)
		{
			ResultEntity result = new ResultEntity();
			StringBuilder commandBuildr = new StringBuilder();
			DataDB db = DataDBFactory.DBCreate();
			// A running row number, starting at 1, used as IdErrore. It is raised once for every
			// row read, whether the row passes or fails, so a failure's IdErrore equals its
			// position in the ordered read.
			int i = 1;
			// Registro il risultato
			CreaTempTableAnagraficheInserite();
			CreaTempTableAnagraficheNonInserite(esito);

			// One engine instance serves every row; SetBusinessEntity swaps in the current entity
			// before each check and update.
			AnagraficaLeadsEngine engine = CreateEngine<AnagraficaLeadsEngine>("AnagraficaLeads");
			AnagraficaLeadsEntity anagraficaEntity = null;
			AnagraficaLeadsEntity newEntity = null;

			commandBuildr.Clear();
			// Sorting by TipoInserimento means the rows Simulazione wrote as type 1 are handled
			// before its type 2 rows.
			commandBuildr.AppendFormat("SELECT * FROM {0} ORDER BY TipoInserimento ASC ", Entity.Simulazione.TableName);
			foreach (RigaSimulazioneImportazioneLeads item in db.ExecuteRead<List<RigaSimulazioneImportazioneLeads>>(commandBuildr.ToString()))
			{
				if (item.TipoInserimento == Enum.TipoNuovoInserimentoLeads.Nuovo)
				{
					// The template is read once with no id, on the first new row only. It is then
					// cloned for every new row, and each clone gets a fresh Guid string as its Id.
					if (anagraficaEntity == null)
						anagraficaEntity = engine.ExecuteRead<AnagraficaLeadsEntity>();
					newEntity = anagraficaEntity.Clone() as AnagraficaLeadsEntity;
					newEntity.Id = Guid.NewGuid().ToString();
				}
				else
					newEntity = engine.ExecuteRead<AnagraficaLeadsEntity>(item.IdAnagrafica);
				// The imported contact and identity fields overwrite the record's values for every
				// insertion type.
				newEntity.RagioneSociale = item.RagioneSociale;
				newEntity.RagioneSociale2 = item.RagioneSociale2;
				newEntity.Indirizzo = item.Indirizzo;
				newEntity.Citta = item.Citta;
				newEntity.Cap = item.Cap;
				newEntity.Provincia = item.Provincia;
				newEntity.PartitaIva = item.PartitaIva;
				newEntity.CodiceFiscale = item.CodiceFiscale;
				newEntity.Telefono = item.Telefono;
				newEntity.Telefono2 = item.Telefono2;
				newEntity.Portatile = item.Portatile;
				newEntity.Fax = item.Fax;
				newEntity.E_mail = item.EMail;
				newEntity.Internet = item.Internet;
				newEntity.AltriDati.VecchioCodice = item.VecchioCodice;
				// Area, category, VAT, agent, price list and profiling are applied only to Nuovo
				// and Aggiornamento rows; other types keep what the record already holds.
				if (item.TipoInserimento == Enum.TipoNuovoInserimentoLeads.Nuovo || item.TipoInserimento == Enum.TipoNuovoInserimentoLeads.Aggiornamento)
				{
					newEntity.AltriDati.Area = item.Area;
					newEntity.AltriDati.Categoria = item.Categoria;
					newEntity.AltriDati.Categoria = item.Categoria;
					newEntity.AltriDati.IvaDefault = item.IvaDefault;
					newEntity.AltriDati.Agente = item.IdAgente;
					// An IdListino of 0 means no price list was chosen, so no price-list row is
					// added. A non-zero value adds a new row alongside any rows the record already
					// has.
					if (item.IdListino != 0)
					{
						RigaListinoAnagrafica riga = newEntity.RigheListini.CreateRow();
						newEntity.RigheListini.Add(riga);
						riga.IdAnagrafica = newEntity.IdAnagrafica;
						riga.TipoListino = Enum.TipoListino.Listino;
						riga.IdListino = item.IdListino;
					}
					// A profiling row is added when any one of the three codes has text; it is
					// stamped with the user's application date, not the system clock.
					if (!string.IsNullOrWhiteSpace(item.Tipologia) || !string.IsNullOrWhiteSpace(item.Famiglia) || !string.IsNullOrWhiteSpace(item.Profilazione))
					{
						RigaProfilazione riga = newEntity.RigheProfilazione.CreateRow();
						newEntity.RigheProfilazione.Add(riga);
						riga.IdAnagrafica = newEntity.IdAnagrafica;
						riga.Tipologia = item.Tipologia;
						riga.Famiglia = item.Famiglia;
						riga.Profilazione = item.Profilazione;
						riga.Valutazione = item.Valutazione;
						riga.DataProfilazione = UserContext.Current.DataApplicazione;
					}
				}
				// When warnings do not block, the entity is told to ignore them, so only errors
				// can reject the row.
				newEntity.WarningOff = !Entity.WarningBloccanti;
				engine.SetBusinessEntity(newEntity);
				MessageList messList = engine.ExecuteCheckEntity();
				// A row is rejected if it has errors, or if it has warnings while warnings are set
				// to block. It is written to the negative table for the current mode, under the
				// current row number.
				if (messList.HasErrors || (messList.HasWarnings && Entity.WarningBloccanti))
					AggiungiAnagraficheNonInserite(esito, i, newEntity, item.TipoInserimento, messList);
				else
				{
					// On a dry run a passing row is only counted. The increment plus continue
					// skips the increment at the bottom of the loop, so the number still rises
					// exactly once.
					if (!esito)
					{
						i++;
						continue;
					}
					// The record update and its EsitoPositivo row share one transaction on the
					// same connection, so they commit or roll back together. An exception ends the
					// loop, and rows committed earlier stay saved.
					try
					{
						db.Open();
						db.BeginTransaction();
						engine.ExecuteUpdate(db);
						AggiungiAnagraficheInserite(db, newEntity, item.TipoInserimento);
						db.CommitTransaction();
					}
					catch (Exception ex)
					{
						db.RollbackTransaction();
						throw ex;
					}
					finally
					{
						db.Close();
					}
				}
				i++;
			}
			// The tables that this mode filled are refreshed and added to the result so the next
			// step can show them; a table still null is skipped.
			if (esito == false)
			{
				if (Entity.ListaControlloNegativo != null)
				{
					Refresh(Entity.ListaControlloNegativo);
					result.Data.Add(Entity.ListaControlloNegativo);
				}
			}
			else
			{
				if (Entity.EsitoPositivo != null)
				{
					Refresh(Entity.EsitoPositivo);
					result.Data.Add(Entity.EsitoPositivo);
				}
				if (Entity.EsitoNegativo != null)
				{
					Refresh(Entity.EsitoNegativo);
					result.Data.Add(Entity.EsitoNegativo);
				}
			}

			//Generazione file di scarti
			if (esito && Entity.GeneraFileDiScarti)
			{
				commandBuildr.Clear();
				// The file-reading discards are a master/slave pair of temp tables; rows with
				// IdRiga 0 are left out of both reads.
				commandBuildr.AppendFormat("SELECT * FROM {0} WHERE IdRiga <> 0", Entity.Scarti.Master.TableName);
				List<Scarto> scarti = db.ExecuteRead<List<Scarto>>(commandBuildr.ToString(), new DataParameters());

				commandBuildr.Clear();
				commandBuildr.AppendFormat("SELECT * FROM {0} WHERE IdRiga <> 0", Entity.Scarti.Slave.TableName);
				List<ErroreScarto> erroriScarti = db.ExecuteRead<List<ErroreScarto>>(commandBuildr.ToString(), new DataParameters());

				List<RigaLeadImportatoBase> righeScarteVerifica = new List<RigaLeadImportatoBase>();

				// Adds the selected rows that the presence check matched and that the query marks
				// with TipoImportazioneLeads = 1, that is, rows rejected by the check rather than
				// by the reader.
				if (Entity.VerificaPresenzaAnagrafica)
				{
					commandBuildr.Clear();
					commandBuildr.Append("SELECT IdRigaLeads, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet, VecchioCodice, ");
					commandBuildr.AppendFormat("AnagraficaTrovata, TipoImportazioneLeads, RigaExcel FROM {0} WHERE IsSelected <> 0 AND AnagraficaTrovata = 1 AND TipoImportazioneLeads = 1", Entity.RigheLeadsLetti.TableName);
					righeScarteVerifica = db.ExecuteRead<List<RigaLeadImportatoBase>>(commandBuildr.ToString(), new DataParameters());
				}

				// A workbook is built only if at least one of the two lists has rows; otherwise
				// the result has no FileExcelScarti entry.
				if (scarti.Count > 0 || righeScarteVerifica.Count > 0)
				{
					string tempFileName = TempFileHelper.GetTempFileName(".xlsx");
					ExcelPackage pck = new ExcelPackage(new FileInfo(tempFileName));
					ExcelWorkbook wb = pck.Workbook;
					if (scarti.Count > 0)
					{
						// The first sheet copies the header cells from HeaderFileXls, split on
						// tabs with empties dropped, and adds an "Errore" column after the last
						// one.
						ExcelWorksheet ws = wb.Worksheets.Add("ScartiDaLetturaFile");
						int rj = 1;

						// The header row is written only when the stored header contains a tab;
						// without one, data starts on row 1.
						if (!String.IsNullOrWhiteSpace(Entity.HeaderFileXls) && Entity.HeaderFileXls.Contains('\t'))
						{
							string[] array = Entity.HeaderFileXls.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
							for (int j = 0; j < array.Length; j++)
								ws.Cells[1, j + 1].Value = array[j];
							ws.Cells[1, array.Length + 1].Value = "Errore";
							rj++;
						}

						foreach (Scarto item in scarti)
						{
							// Each discarded line is split on tabs with empty entries kept, so the
							// columns stay aligned with the header. A line with no tab leaves a
							// blank sheet row, because rj still advances.
							if (!String.IsNullOrWhiteSpace(item.Testo) && item.Testo.Contains('\t'))
							{
								string[] array = item.Testo.Split(new string[] { "\t" }, StringSplitOptions.None);
								for (int j = 0; j < array.Length; j++)
								{
									ws.Cells[rj, j + 1].Value = array[j];
								}
								// Writes into the row the description of the first slave error
								// whose Id matches the discard.
								ws.Cells[rj, array.Length].Value = erroriScarti.Where(a => a.Id == item.Id).FirstOrDefault().Descrizione;
							}
							rj++;
						}
					}

					// The second sheet uses the same header logic but has no error column; it
					// holds the raw Excel text of each rejected lead row.
					if (Entity.VerificaPresenzaAnagrafica && righeScarteVerifica.Count > 0)
					{
						ExcelWorksheet ws = wb.Worksheets.Add("ScartiDaVerificaAnagrafica");
						int rj = 1;
						if (!String.IsNullOrWhiteSpace(Entity.HeaderFileXls) && Entity.HeaderFileXls.Contains('\t'))
						{
							string[] array = Entity.HeaderFileXls.Split(new string[] { "\t" }, StringSplitOptions.RemoveEmptyEntries);
							for (int j = 0; j < array.Length; j++)
								ws.Cells[1, j + 1].Value = array[j];
							rj++;
						}
						foreach (RigaLeadImportatoBase item in righeScarteVerifica)
						{
							if (!String.IsNullOrWhiteSpace(item.RigaExcel) && item.RigaExcel.Contains('\t'))
							{
								string[] array = item.RigaExcel.Split(new string[] { "\t" }, StringSplitOptions.None);
								for (int j = 0; j < array.Length; j++)
								{
									ws.Cells[rj, j + 1].Value = array[j];
								}
							}
							rj++;
						}
					}

					// Saving writes the package to the temp .xlsx path. The file is then wrapped
					// and data-contract serialized into the result under FileExcelScarti.
					pck.Save();
					BinaryResultEntity risultatoBinary = new BinaryResultEntity(tempFileName);
					result.Data.Add("FileExcelScarti", SerializeHelper.DataContractSerialize(risultatoBinary, false));
				}
			}

			return result;
		}

		/// <summary>
		/// Drops any earlier simulation table first, so every forward move from Selezione rebuilds
		/// it from the current selection.
		/// </summary>
		private ResultEntity Simulazione()
		{
			ResultEntity result = new ResultEntity();
			if (Entity.Simulazione != null)
				DropTempTable(Entity.Simulazione);

			DataDB db = DataDBFactory.DBCreate();
			StringBuilder tempSql = new StringBuilder();

			// SELECT ... INTO from CRMAnagrafiche with WHERE 0 = 1 copies column types but no
			// rows; the CASTs fix the types of the extra columns that CRMAnagrafiche does not
			// have.
			tempSql.Append("SELECT TipoInserimento = CAST(0 AS int), IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet,  VecchioCodice = CAST('' AS varchar(20)), ");
			tempSql.Append("CodArea = CAST('' AS varchar(10)), CodCatLeads = CAST('' AS varchar(10)), CodIvaDefault = CAST('' AS varchar(10)), IdAgente = CAST(0 AS int), IdListino = CAST(0 AS int), ");
			tempSql.Append("CodTipologia = CAST('' AS varchar(20)), CodFamiglia = CAST('' AS varchar(20)), CodProfilazione = CAST('' AS varchar(20)), Valutazione = CAST(0 AS smallint), ");
			tempSql.Append("DescrizioneCodArea = CAST('' AS varchar(40)), DescrizioneCodCatLeads = CAST('' AS varchar(40)), DescrizioneCodIvaDefault = CAST('' AS varchar(40)), ");
			tempSql.Append("DescrizioneIdAgente = CAST('' AS varchar(40)), DescrizioneIdListino = CAST('' AS varchar(50)), ");
			tempSql.Append("DescrizioneCodTipologia = CAST('' AS varchar(255)), DescrizioneCodFamiglia = CAST('' AS varchar(255)), DescrizioneCodProfilazione = CAST('' AS varchar(255)), ");
			tempSql.Append("DescrizioneValutazione = CAST('' AS varchar(50)) ");
			tempSql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			tempSql.Append("FROM CRMAnagrafiche WHERE 0 = 1");

			TempTable tempTable = CreateTempTable<RigaSimulazioneImportazioneLeads>("Simulazione", tempSql.ToString());
			// One parameter set feeds both inserts, so the wizard-wide area, category, VAT, agent,
			// price list and profiling values are applied to every simulated row.
			DataParameters parameters = new DataParameters();
			parameters.Add(new DataParameter("@CodArea", DataType.String, Entity.Area));
			parameters.Add(new DataParameter("@CodCatLeads", DataType.String, Entity.Categoria));
			parameters.Add(new DataParameter("@CodIvaDefault", DataType.String, Entity.IvaDefault));
			parameters.Add(new DataParameter("@IdAgente", DataType.Int, Entity.IdAgente));
			parameters.Add(new DataParameter("@IdListino", DataType.Int, Entity.IdListino));
			parameters.Add(new DataParameter("@CodTipologia", DataType.String, Entity.Tipologia));
			parameters.Add(new DataParameter("@CodFamiglia", DataType.String, Entity.Famiglia));
			parameters.Add(new DataParameter("@CodProfilazione", DataType.String, Entity.Profilazione));
			parameters.Add(new DataParameter("@Valutazione", DataType.Int, Entity.Valutazione));
			parameters.Add(new DataParameter("@DescrizioneCodArea", DataType.String, Entity.DescrizioneArea));
			parameters.Add(new DataParameter("@DescrizioneCodCatLeads", DataType.String, Entity.DescrizioneCategoria));
			parameters.Add(new DataParameter("@DescrizioneCodIvaDefault", DataType.String, Entity.DescrizioneIvaDefault));
			parameters.Add(new DataParameter("@DescrizioneIdAgente", DataType.String, Entity.DescrizioneIdAgente));
			parameters.Add(new DataParameter("@DescrizioneIdListino", DataType.String, Entity.DescrizioneIdListino));
			parameters.Add(new DataParameter("@DescrizioneCodTipologia", DataType.String, Entity.DescrizioneTipologia));
			parameters.Add(new DataParameter("@DescrizioneCodFamiglia", DataType.String, Entity.DescrizioneFamiglia));
			parameters.Add(new DataParameter("@DescrizioneCodProfilazione", DataType.String, Entity.DescrizioneProfilazione));
			parameters.Add(new DataParameter("@DescrizioneValutazione", DataType.String, Entity.DescrizioneValutazione));

			tempSql.Clear();
			tempSql.AppendFormat("INSERT INTO {0} (TipoInserimento, IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet, VecchioCodice, ", tempTable.TableName);
			tempSql.Append("CodArea, CodCatLeads, CodIvaDefault, IdAgente, IdListino, CodTipologia, CodFamiglia, CodProfilazione, Valutazione, ");
			tempSql.Append("DescrizioneCodArea, DescrizioneCodCatLeads, DescrizioneCodIvaDefault, DescrizioneIdAgente, DescrizioneIdListino, DescrizioneCodTipologia, DescrizioneCodFamiglia, ");
			tempSql.Append("DescrizioneCodProfilazione, DescrizioneValutazione) ");

			// Selected rows with no match, or matched with TipoImportazioneLeads 0, become type 1
			// rows with IdAnagrafica -1, since they have no record yet.
			tempSql.Append("SELECT TipoInserimento = 1, IdAnagrafica = -1, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet, VecchioCodice, ");
			tempSql.Append("@CodArea, @CodCatLeads, @CodIvaDefault, @IdAgente, @IdListino, ");
			tempSql.Append("@CodTipologia, @CodFamiglia, @CodProfilazione, @Valutazione, ");
			tempSql.Append("@DescrizioneCodArea, @DescrizioneCodCatLeads, @DescrizioneCodIvaDefault, @DescrizioneIdAgente, @DescrizioneIdListino, ");
			tempSql.Append("@DescrizioneCodTipologia, @DescrizioneCodFamiglia, @DescrizioneCodProfilazione, @DescrizioneValutazione ");
			tempSql.AppendFormat(" FROM {0} L ", Entity.RigheLeadsLetti.TableName);
			tempSql.Append("WHERE L.IsSelected <> 0 AND (L.AnagraficaTrovata = 0 OR (L.AnagraficaTrovata = 1 AND L.TipoImportazioneLeads = 0)) ");
			db.ExecuteCommand(tempSql.ToString(), parameters);

			// With forcing on, each selected candidate becomes a type 2 row for the matched
			// record. ISNULL prefers the file value and falls back to the stored one: for example,
			// a NULL phone in the file with 123 on record keeps 123. Wizard parameters override
			// the stored settings when they are not null.
			if (Entity.ForzaDatiAnagrafici)
			{
				tempSql.Clear();
				tempSql.AppendFormat("INSERT INTO {0} (TipoInserimento, IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet, VecchioCodice, ", tempTable.TableName);
				tempSql.Append("CodArea, CodCatLeads, CodIvaDefault, IdAgente, IdListino, CodTipologia, CodFamiglia, CodProfilazione, Valutazione, ");
				tempSql.Append("DescrizioneCodArea, DescrizioneCodCatLeads, DescrizioneCodIvaDefault, DescrizioneIdAgente, DescrizioneIdListino, DescrizioneCodTipologia, DescrizioneCodFamiglia, ");
				tempSql.Append("DescrizioneCodProfilazione, DescrizioneValutazione) ");

				tempSql.Append("SELECT TipoInserimento = 2, A.IdAnagrafica, ISNULL(L.RagioneSociale, A.RagioneSociale) , ISNULL(L.RagioneSociale2, A.RagioneSociale2), ISNULL(L.Indirizzo, A.Indirizzo), ISNULL(L.Citta, A.Citta), ");
				tempSql.Append("ISNULL(L.Cap, A.Cap), ISNULL(L.Provincia, A.Provincia), ISNULL(L.PartitaIva, A.PartitaIva), ISNULL(L.CodiceFiscale, A.CodiceFiscale), ISNULL(L.Telefono, A.Telefono), ");
				tempSql.Append("ISNULL(L.Telefono2, A.Telefono2), ISNULL(L.Portatile, A.Portatile), ISNULL(L.Fax, A.Fax), ISNULL(L.E_Mail, A.E_Mail), ISNULL(L.Internet, A.Internet), ISNULL(L.VecchioCodice, AL.VecchioCodice), ");
				tempSql.Append("ISNULL(@CodArea, AL.CodArea), ISNULL(@CodCatLeads, AL.CodCatLeads), ISNULL(@CodIvaDefault, AL.CodIvaDefault), ISNULL(@IdAgente, AL.IdAgente), ISNULL(@IdListino, ALI.IdListino), ");
				tempSql.Append("ISNULL(@CodTipologia, ALP.CodTipologia), ISNULL(@CodFamiglia, ALP.CodFamiglia), ISNULL(@CodProfilazione, ALP.CodProfilazione), ISNULL(@Valutazione, ALP.Valutazione), ");
				tempSql.Append("ISNULL(@DescrizioneCodArea, STDAree.Descrizione), ISNULL(@DescrizioneCodCatLeads, STDCategorieClienti.Descrizione), ");
				tempSql.Append("ISNULL(@DescrizioneCodIvaDefault, STDIva.Descrizione), ISNULL(@DescrizioneIdAgente, STDAnagrafiche.RagioneSociale), ISNULL(@DescrizioneIdListino,  STDListinoTesta.DescrizioneListino), ");
				tempSql.Append("ISNULL(@DescrizioneCodTipologia, CRMTipologia.Descrizione), ISNULL(@DescrizioneCodFamiglia, CRMFamiglia.Descrizione), ISNULL(@DescrizioneCodProfilazione,  CRMProfilazione.Descrizione), ");
				tempSql.Append("ISNULL(@DescrizioneValutazione, CRMValProfilazioneRighe.Descrizione) ");
				tempSql.AppendFormat(" FROM {0} L ", Entity.RigheLeadsLetti.TableName);
				tempSql.AppendFormat("LEFT JOIN {0} D ON L.IdRigaLeads = D.IdRigaLeads ", Entity.VerificaAnagrafiche.TableName);
				tempSql.Append("LEFT JOIN CRMAnagrafiche A ON D.IdAnagrafica = A.IdAnagrafica ");
				tempSql.Append("LEFT JOIN CRMAnagraficaClienti AL ON A.IdAnagrafica = AL.IdAnagrafica ");
				// Only the record's first price-list row and first profiling row (IdRiga = 1) are
				// joined, so the fallback values come from those rows.
				tempSql.Append("LEFT JOIN CRMAnagraficheListini ALI ON A.IdAnagrafica = ALI.IdAnagrafica AND ALI.IdRiga = 1 ");
				tempSql.Append("LEFT JOIN CRMAnagraficheProfilazioneLeads ALP ON A.IdAnagrafica = ALP.IdAnagrafica AND ALP.IdRiga = 1 ");
				tempSql.Append("LEFT JOIN STDAree ON AL.CodArea = STDAree.CodArea ");
				tempSql.Append("LEFT JOIN STDCategorieClienti ON AL.CodCatLeads = STDCategorieClienti.CodCatCliente ");
				tempSql.Append("LEFT JOIN STDIva ON AL.CodIvaDefault = STDIva.CodIva ");
				tempSql.Append("LEFT JOIN STDAnagrafiche ON AL.IdAgente = STDAnagrafiche.IdAnagrafica AND  STDAnagrafiche.Agente = 1 ");
				tempSql.Append("LEFT JOIN STDListinoTesta ON ALI.IdListino = STDListinoTesta.IdListino ");
				tempSql.Append("LEFT JOIN CRMTipologia ON ALP.CodTipologia = CRMTipologia.CodTipologia ");
				tempSql.Append("LEFT JOIN CRMFamiglia ON ALP.CodFamiglia = CRMFamiglia.CodFamiglia ");
				tempSql.Append("LEFT JOIN CRMProfilazione ON ALP.CodProfilazione = CRMProfilazione.CodProfilazione ");
				tempSql.Append("LEFT JOIN CRMValProfilazioneTeste ON CRMProfilazione.CodValProfilazione = CRMValProfilazioneTeste.CodValProfilazione ");
				tempSql.Append("LEFT JOIN CRMValProfilazioneRighe ON CRMValProfilazioneTeste.CodValProfilazione = CRMValProfilazioneRighe.CodValProfilazione AND ALP.Valutazione =  CRMValProfilazioneRighe.Valore ");
				// Both the lead row and the candidate must be selected. If the user selects two
				// candidates for one lead, two type 2 rows are written.
				tempSql.Append("WHERE L.IsSelected <> 0 AND D.IsSelected <> 0 AND AnagraficaTrovata = 1 AND L.TipoImportazioneLeads = 2 ");
				db.ExecuteCommand(tempSql.ToString(), parameters);
			}
			// The filled table is refreshed and returned so the Simulazione step can show it.
			Refresh(tempTable);
			result.Data.Add(tempTable);
			return result;
		}

		/// <summary>
		/// Parses the uploaded file bytes with the chosen schema, then rebuilds the read-rows table
		/// and the candidates table, running the presence search row by row in between.
		/// </summary>
		private ResultEntity Refresh()
		{
			ResultEntity result = new ResultEntity();
			MemoryStream workStream = new MemoryStream(Entity.BinaryResult.Bytes);
			ImportaFileDataLayer importaLayer = CreateDataLayer<ImportaFileDataLayer>("ImportaFileDataLayer");
			SchemaImportazioneFile schemaRules = Common.AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, Entity.SchemaImportazione);
			// Init must come before FillFileLead; the stream wraps the uploaded bytes held on the
			// entity.
			importaLayer.Init(mItemName, workStream, schemaRules);
			FileDaImportareResult righeImportate = importaLayer.FillFileLead();
			if (Entity.RigheLeadsLetti != null)
				DropTempTable(Entity.RigheLeadsLetti);

			// Any message from parsing, of any type, stops the step: no tables are created and the
			// messages are copied into the result.
			if (righeImportate.MessageList.Count == 0)
			{
				DataDB db = DataDBFactory.DBCreate();
				StringBuilder tempSql = new StringBuilder();

				tempSql.Clear();
				// The read-rows table takes its contact column types from CRMAnagrafiche and adds
				// the match flag, the import decision and the raw Excel text of each row.
				tempSql.Append("SELECT IdRigaLeads = CAST (0 AS INT), RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet, VecchioCodice = CAST('' AS varchar(20)), ");
				tempSql.Append("AnagraficaTrovata = CAST (0 AS BIT), TipoImportazioneLeads = CAST (0 AS INT), RigaExcel = CAST ('' AS TEXT)");
				tempSql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
				tempSql.Append("FROM CRMAnagrafiche WHERE 0 = 1");
				TempTable leadsTable = CreateTempTable<RigaLeadImportatoBase>(nameof(Entity.RigheLeadsLetti), tempSql.ToString());

				tempSql.Clear();
				// The candidates table holds up to several matches per lead, keyed by IdRigaLeads
				// plus a 1-based IdRiga, with the search rank and the registry type searched.
				tempSql.Append("SELECT IdRigaLeads = CAST (0 AS INT), IdRiga = CAST (0 AS INT), Rank = CAST(0 AS INT), TipoAnagrafica = CAST(0 AS INT), IdAnagrafica, RagioneSociale, RagioneSociale2, PartitaIva, CodiceFiscale, VecchioCodice = CAST('' AS varchar(20)) ");
				tempSql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
				tempSql.Append("FROM CRMAnagrafiche WHERE 0 = 1");
				TempTable elencoTrovati = CreateTempTable<RigaLeadsDuplicati>(nameof(Entity.VerificaAnagrafiche), tempSql.ToString());

				if (Entity.VerificaPresenzaAnagrafica)
				{
					// The search runs only if at least one of the three identifiers is configured;
					// otherwise every row keeps its default unmatched flag.
					if (Entity.Identificativo1 != Enum.TipoIdentificativoAnagrafica.Nessuno || Entity.Identificativo2 != Enum.TipoIdentificativoAnagrafica.Nessuno || Entity.Identificativo3 != Enum.TipoIdentificativoAnagrafica.Nessuno)
					{
						List<RigaLeadImportatoBase> query = righeImportate.RigheImportate.Cast<RigaLeadImportatoBase>().ToList();
						foreach (RigaLeadImportatoBase item in query)
						{
							// CercaAnagrafica also inserts the candidates into elencoTrovati. A
							// matched row is marked Modifica when forcing is on and Scarta
							// otherwise.
							item.AnagraficaTrovata = CercaAnagrafica(Entity.Identificativo1, Entity.Identificativo2, Entity.Identificativo3, item, elencoTrovati);
							if (item.AnagraficaTrovata)
								item.TipoImportazioneLeads = Entity.ForzaDatiAnagrafici ? Enum.TipoImportazioneLeads.Modifica : Enum.TipoImportazioneLeads.Scarta;
						}
					}
				}
				List<RigaLeadImportatoBase> liTemp = righeImportate.RigheImportate.Cast<RigaLeadImportatoBase>().ToList();
				// The rows are written into the leads table through the shape of that SELECT.
				db.ExecuteUpdate(liTemp, "SELECT * FROM " + leadsTable.TableName);
				// Every read row starts out selected, so the user deselects the rows to skip.
				SelectAll(leadsTable);
				Refresh(leadsTable);
				result.Data.Add(leadsTable);

				Refresh(elencoTrovati);
				result.Data.Add(elencoTrovati);

				// The header text is returned under HeaderFileXls; Esito uses Entity.HeaderFileXls
				// to head the discard sheets.
				result.Data.Add(righeImportate.Scarti);

				result.Data.Add("HeaderFileXls", righeImportate.HeaderFileXlsLeads);
			}
			else
			{
				foreach (MessageItem mess in righeImportate.MessageList)
				{
					result.MessageList.Add(mess);
				}
			}
			return result;
		}

		/// <summary>
		/// Requires at least one selected row. With the presence check on, at least one selected
		/// row must also be a non-Scarta row: for example, three selected rows all marked Scarta
		/// give an error.
		/// </summary>
		private MessageList CheckRigheSelezionate()
		{
			MessageList messList = new MessageList();
			DataDB db = DataDBFactory.DBCreate();
			StringBuilder queryData = new StringBuilder();
			queryData.Append("SELECT * ");
			queryData.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.RigheLeadsLetti.TableName);
			List<RigaLeadImportatoBase> righeLeadSelezionate = db.ExecuteRead<List<RigaLeadImportatoBase>>(queryData.ToString());

			if (righeLeadSelezionate.Count > 0)
			{
				if (Entity.VerificaPresenzaAnagrafica)
				{
					if (righeLeadSelezionate.Where(a => a.TipoImportazioneLeads != Enum.TipoImportazioneLeads.Scarta).Count() <= 0)
					{
						messList.Add(new MessageItem("Per proseguire occorre selezionare almeno un'anagrafica non scartata.", -1, MessageType.Error));
					}
				}
			}
			else
			{
				messList.Add(new MessageItem("Per proseguire occorre selezionare almeno un'anagrafica.", -1, MessageType.Error));
			}
			return messList;
		}
		#region TempTableRis
		/// <summary>
		/// Uses the caller's open connection, so this insert joins the transaction that saved the
		/// record, and it runs after the update so IdAnagrafica holds the saved record's value.
		/// </summary>
		private void AggiungiAnagraficheInserite(DataDB db, AnagraficaLeadsEntity leadEntity, Enum.TipoNuovoInserimentoLeads tipoInserimento)
		{
			DataParameters parameters = new DataParameters();
			StringBuilder tempSql = new StringBuilder();

			parameters.Add(new DataParameter("@TipoInserimento", DataType.Int, tipoInserimento));
			parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, leadEntity.IdAnagrafica));
			parameters.Add(new DataParameter("@RagioneSociale", DataType.String, leadEntity.RagioneSociale));
			parameters.Add(new DataParameter("@RagioneSociale2", DataType.String, leadEntity.RagioneSociale2));
			parameters.Add(new DataParameter("@Indirizzo", DataType.String, leadEntity.Indirizzo));
			parameters.Add(new DataParameter("@Citta", DataType.String, leadEntity.Citta));
			parameters.Add(new DataParameter("@Cap", DataType.String, leadEntity.Cap));
			parameters.Add(new DataParameter("@Provincia", DataType.String, leadEntity.Provincia));
			parameters.Add(new DataParameter("@PartitaIva", DataType.String, leadEntity.PartitaIva));
			parameters.Add(new DataParameter("@CodiceFiscale", DataType.String, leadEntity.CodiceFiscale));
			parameters.Add(new DataParameter("@Telefono", DataType.String, leadEntity.Telefono));
			parameters.Add(new DataParameter("@Telefono2", DataType.String, leadEntity.Telefono2));
			parameters.Add(new DataParameter("@Portatile", DataType.String, leadEntity.Portatile));
			parameters.Add(new DataParameter("@Fax", DataType.String, leadEntity.Fax));
			parameters.Add(new DataParameter("@E_Mail", DataType.String, leadEntity.E_mail));
			parameters.Add(new DataParameter("@Internet", DataType.String, leadEntity.Internet));
			parameters.Add(new DataParameter("@VecchioCodice", DataType.String, leadEntity.AltriDati.VecchioCodice));

			tempSql.AppendFormat("INSERT INTO {0} (TipoInserimento, IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet,  VecchioCodice) ", Entity.EsitoPositivo.TableName);
			tempSql.AppendFormat("VALUES (@TipoInserimento, @IdAnagrafica, @RagioneSociale, @RagioneSociale2, @Indirizzo, @Citta, @Cap, @Provincia, @PartitaIva, @CodiceFiscale, @Telefono, @Telefono2, @Portatile, @Fax, @E_Mail, @Internet, @VecchioCodice) ");

			db.ExecuteCommand(tempSql.ToString(), parameters);
		}

		/// <summary>
		/// Opens its own connection, outside any transaction. It writes one master row, then one
		/// detail row per message, all linked by idErrore. The target pair depends on the mode: the
		/// control list for a dry run, the negative outcome for a real run.
		/// </summary>
		private void AggiungiAnagraficheNonInserite(bool esito, int idErrore, AnagraficaLeadsEntity leadEntity, Enum.TipoNuovoInserimentoLeads tipoInserimento, MessageList messages)
		{
			DataDB db = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			StringBuilder tempSql = new StringBuilder();
			string tableTemp = string.Empty;
			string tableTempError = string.Empty;

			if (!esito)
			{
				tableTemp = Entity.ListaControlloNegativo.Master.TableName;
				tableTempError = Entity.ListaControlloNegativo.Slave.TableName;
			}
			else
			{
				tableTemp = Entity.EsitoNegativo.Master.TableName;
				tableTempError = Entity.EsitoNegativo.Slave.TableName;
			}

			parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
			parameters.Add(new DataParameter("@TipoInserimento", DataType.Int, tipoInserimento));
			parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, leadEntity.IdAnagrafica));
			parameters.Add(new DataParameter("@RagioneSociale", DataType.String, leadEntity.RagioneSociale));
			parameters.Add(new DataParameter("@RagioneSociale2", DataType.String, leadEntity.RagioneSociale2));
			parameters.Add(new DataParameter("@Indirizzo", DataType.String, leadEntity.Indirizzo));
			parameters.Add(new DataParameter("@Citta", DataType.String, leadEntity.Citta));
			parameters.Add(new DataParameter("@Cap", DataType.String, leadEntity.Cap));
			parameters.Add(new DataParameter("@Provincia", DataType.String, leadEntity.Provincia));
			parameters.Add(new DataParameter("@PartitaIva", DataType.String, leadEntity.PartitaIva));
			parameters.Add(new DataParameter("@CodiceFiscale", DataType.String, leadEntity.CodiceFiscale));
			parameters.Add(new DataParameter("@Telefono", DataType.String, leadEntity.Telefono));
			parameters.Add(new DataParameter("@Telefono2", DataType.String, leadEntity.Telefono2));
			parameters.Add(new DataParameter("@Portatile", DataType.String, leadEntity.Portatile));
			parameters.Add(new DataParameter("@Fax", DataType.String, leadEntity.Fax));
			parameters.Add(new DataParameter("@E_Mail", DataType.String, leadEntity.E_mail));
			parameters.Add(new DataParameter("@Internet", DataType.String, leadEntity.Internet));
			parameters.Add(new DataParameter("@VecchioCodice", DataType.String, leadEntity.AltriDati.VecchioCodice));

			tempSql.AppendFormat("INSERT INTO {0} (IdErrore, TipoInserimento, IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet,  VecchioCodice) ", tableTemp);
			tempSql.AppendFormat("VALUES (@IdErrore, @TipoInserimento, @IdAnagrafica, @RagioneSociale, @RagioneSociale2, @Indirizzo, @Citta, @Cap, @Provincia, @PartitaIva, @CodiceFiscale, @Telefono, @Telefono2, @Portatile, @Fax, @E_Mail, @Internet, @VecchioCodice) ");
			db.ExecuteCommand(tempSql.ToString(), parameters);

			foreach (MessageItem item in messages)
			{
				parameters = new DataParameters();
				parameters.Add(new DataParameter("@IdErrore", DataType.Int, idErrore));
				parameters.Add(new DataParameter("@errore", DataType.String, item.Text));
				// The message type is stored as its numeric value in TipoErrore.
				parameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(item.Type)));

				tempSql.Clear();
				tempSql.AppendFormat("INSERT INTO {0} (IdErrore, Errore, TipoErrore) ", tableTempError);
				tempSql.Append("VALUES (@IdErrore, @errore, @tipoErrore) ");
				db.ExecuteCommand(tempSql.ToString(), parameters);
			}
		}

		/// <summary>
		/// Creates the positive table only once per entity, as an empty copy of the CRMAnagrafiche
		/// columns plus the insertion type.
		/// </summary>
		private void CreaTempTableAnagraficheInserite()
		{
			// Registro il risultato
			if (Entity.EsitoPositivo == null)
			{
				StringBuilder tempSql = new StringBuilder();
				tempSql.Append("SELECT TipoInserimento = CAST(0 AS int), IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet,  VecchioCodice = CAST('' AS varchar(20)) ");
				tempSql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
				tempSql.Append("FROM CRMAnagrafiche WHERE 0 = 1");
				Entity.EsitoPositivo = CreateTempTable<ImportazioneLeadsEsitoPositivo>(nameof(Entity.EsitoPositivo), tempSql.ToString());
			}
		}

		/// <summary>
		/// Both SQL texts are always built, but only the pair for the current mode is created, and
		/// only if it is missing. The master and detail tables are related one-to-many on IdErrore.
		/// </summary>
		private void CreaTempTableAnagraficheNonInserite(bool esito)
		{
			// Registro il risultato
			StringBuilder tempSql = new StringBuilder();
			StringBuilder tempErrsql = new StringBuilder();
			tempSql.Append("SELECT CAST(0 As Int) As IdErrore, TipoInserimento = CAST(0 AS int), IdAnagrafica, RagioneSociale, RagioneSociale2, Indirizzo, Citta, Cap, Provincia, PartitaIva, CodiceFiscale, Telefono, Telefono2, Portatile, Fax, E_Mail, Internet,  VecchioCodice = CAST('' AS varchar(20)) ");
			tempSql.AppendFormat("INTO {0} ", TempTablePlaceHolder);
			tempSql.Append("FROM CRMAnagrafiche WHERE 0 = 1");
			tempErrsql.AppendFormat("SELECT CAST(0 As Int) As IdErrore, CAST(0 As Int) As TipoErrore, REPLICATE(100, '') AS Errore INTO {0} WHERE 0 = 1 ", TempTablePlaceHolder);
			if (esito == false)
			{
				if (Entity.ListaControlloNegativo == null)
					Entity.ListaControlloNegativo = CreateTempTable1N<ImportazioneLeadsEsitoNegativo, ImportazioneLeadsRigaEsitoNegativo>(nameof(Entity.ListaControlloNegativo), tempSql.ToString(), tempErrsql.ToString(), new PropertyRelation(nameof(ImportazioneLeadsEsitoNegativo.IdErrore), nameof(ImportazioneLeadsRigaEsitoNegativo.IdErrore), DataType.Int));
			}
			else
			{
				if (Entity.EsitoNegativo == null)
					Entity.EsitoNegativo = CreateTempTable1N<ImportazioneLeadsEsitoNegativo, ImportazioneLeadsRigaEsitoNegativo>(nameof(Entity.EsitoNegativo), tempSql.ToString(), tempErrsql.ToString(), new PropertyRelation(nameof(ImportazioneLeadsEsitoNegativo.IdErrore), nameof(ImportazioneLeadsRigaEsitoNegativo.IdErrore), DataType.Int));
			}
		}
		#endregion

		/// <summary>
		/// The enum member names are used directly as SQL column names and as keys into
		/// item.Fields, so for example RagioneSociale reads the RagioneSociale field and compares
		/// it with the RagioneSociale column. A blank identifier value adds no condition.
		/// </summary>
		private bool CercaAnagrafica(Pellarex.Enum.TipoIdentificativoAnagrafica identificativo1, Pellarex.Enum.TipoIdentificativoAnagrafica identificativo2, Pellarex.Enum.TipoIdentificativoAnagrafica identificativo3, RigaLeadImportatoBase item, TempTable tabellaAnagraficheTrovate)
		{
			StringBuilder commandText = new StringBuilder();
			StringBuilder commandJoins = new StringBuilder();
			DataTable table = new DataTable();
			DataDB dataDb = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();
			bool esito = false;
			string campo1 = string.Empty;
			string campo2 = string.Empty;
			string campo3 = string.Empty;
			string parita1 = string.Empty;
			string parita2 = string.Empty;
			string parita3 = string.Empty;
			string valore1 = string.Empty;
			string valore2 = string.Empty;
			string valore3 = string.Empty;

			campo1 = identificativo1.ToString();
			campo2 = identificativo2.ToString();
			campo3 = identificativo3.ToString();
			parita1 = Entity.Parita1.ToString();
			parita2 = Entity.Parita2.ToString();
			parita3 = Entity.Parita3.ToString();
			if (identificativo1 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno)
				valore1 = item.Fields[campo1] != null ? item.Fields[campo1].ToString() : string.Empty;
			if (identificativo2 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno)
				valore2 = item.Fields[campo2] != null ? item.Fields[campo2].ToString() : string.Empty;
			if (identificativo3 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno)
				valore3 = item.Fields[campo3] != null ? item.Fields[campo3].ToString() : string.Empty;

			commandText.Clear();
			// Direct matches all get a fixed rank of 1000; full-text matches carry the engine's
			// rank instead.
			commandText.Append("SELECT Rank = 1000, A.IdAnagrafica, RagioneSociale, RagioneSociale2, PartitaIva, CodiceFiscale, VecchioCodice ");

			parameters = new DataParameters();
			if (identificativo1 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore1))
			{
				// Low precision wraps the value in % signs for a LIKE containment match; every
				// other precision compares for equality.
				if (Entity.ModalitaRicercaAnagrafica == Pellarex.Enum.PrecisioneRicercaAnagrafica.Bassa)
					parameters.Add(new DataParameter("@ValoreCampo1", DataType.String, "%" + valore1 + "%"));
				else
					parameters.Add(new DataParameter("@ValoreCampo1", DataType.String, valore1));
			}
			if (identificativo2 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore2))
			{
				if (Entity.ModalitaRicercaAnagrafica == Pellarex.Enum.PrecisioneRicercaAnagrafica.Bassa)
					parameters.Add(new DataParameter("@ValoreCampo2", DataType.String, "%" + valore2 + "%"));
				else
					parameters.Add(new DataParameter("@ValoreCampo2", DataType.String, valore2));
			}

			if (identificativo3 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore3))
			{
				if (Entity.ModalitaRicercaAnagrafica == Pellarex.Enum.PrecisioneRicercaAnagrafica.Bassa)
					parameters.Add(new DataParameter("@ValoreCampo3", DataType.String, "%" + valore3 + "%"));
				else
					parameters.Add(new DataParameter("@ValoreCampo3", DataType.String, valore3));
			}
			// A customer search uses the STD tables and joins only rows with Cliente = 1; any
			// other registry type searches the CRM tables.
			commandText.AppendFormat("FROM {0} A ", Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente ? "STDAnagrafiche" : "CRMAnagrafiche");
			commandText.AppendFormat("INNER JOIN {0} AC ON A.IdAnagrafica = AC.IdAnagrafica ", Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente ? "STDAnagraficaClienti" : "CRMAnagraficaClienti");
			if (Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente)
				commandText.Append("AND Cliente = 1 ");

			commandText.Append(" WHERE ");
			// OR is put only between conditions, since any identifier may be the first with a value.
			if (Entity.ModalitaRicercaAnagrafica == Pellarex.Enum.PrecisioneRicercaAnagrafica.Bassa)
			{
				if (identificativo1 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore1))
					commandJoins.AppendFormat("{0} like @ValoreCampo1 ", campo1);
				if (identificativo2 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore2))
					commandJoins.AppendFormat("{0}{1} like @ValoreCampo2 ", commandJoins.Length > 0 ? "OR " : string.Empty, campo2);
				if (identificativo3 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore3))
					commandJoins.AppendFormat("{0}{1} like @ValoreCampo3 ", commandJoins.Length > 0 ? "OR " : string.Empty, campo3);
			}
			else
			{
				if (identificativo1 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore1))
					commandJoins.AppendFormat("{0} = @ValoreCampo1 ", campo1);
				if (identificativo2 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore2))
					commandJoins.AppendFormat("{0}{1} = @ValoreCampo2 ", commandJoins.Length > 0 ? "OR " : string.Empty, campo2);
				if (identificativo3 != Pellarex.Enum.TipoIdentificativoAnagrafica.Nessuno && !String.IsNullOrWhiteSpace(valore3))
					commandJoins.AppendFormat("{0}{1} = @ValoreCampo3 ", commandJoins.Length > 0 ? "OR " : string.Empty, campo3);
			}

			// If every configured identifier is blank, no query runs and the code goes straight to
			// the full-text fallback.
			if (!string.IsNullOrWhiteSpace(commandJoins.ToString()))
			{
				commandText.Append(commandJoins.ToString());
				dataDb.ExecuteRead(table, commandText.ToString(), parameters);
				if (table.Rows.Count > 0)
				{
					esito = true;
					int j = 0;
					// Every matching row is stored as a candidate, numbered from 0;
					// InserisciAnagraficaTrovata preselects only the first one.
					foreach (DataRow dr in table.Rows)
					{
						InserisciAnagraficaTrovata(dr, tabellaAnagraficheTrovate, item.IdRigaLeads, j);
						j++;
					}
				}
			}
			// Provo il fulltext
			parameters = new DataParameters();
			if (!esito)
			{
				// The full-text search runs only when the direct search found nothing and
				// precision is Media or Alta. It tries the identifiers in order and stops at the
				// first one that finds a match.
				if (Entity.ModalitaRicercaAnagrafica == Pellarex.Enum.PrecisioneRicercaAnagrafica.Media || Entity.ModalitaRicercaAnagrafica == Pellarex.Enum.PrecisioneRicercaAnagrafica.Alta)
				{
					if (CercaAnagraficaFullText(identificativo1, item, tabellaAnagraficheTrovate, campo1, parita1))
						esito = true;
					else
					if (CercaAnagraficaFullText(identificativo2, item, tabellaAnagraficheTrovate, campo2, parita2))
						esito = true;
					else
					if (CercaAnagraficaFullText(identificativo3, item, tabellaAnagraficheTrovate, campo3, parita3))
						esito = true;
				}
			}
			return esito;
		}

		/// <summary>
		/// Only RagioneSociale, RagioneSociale2 and VecchioCodice support a full-text search; any
		/// other identifier, or a value that is blank once quotes are removed, returns false
		/// without querying.
		/// </summary>
		private bool CercaAnagraficaFullText(Enum.TipoIdentificativoAnagrafica identificativo, RigaLeadImportatoBase item, TempTable tabellaAnagraficheTrovate, string nomeCampo, string nomeCampoParita)
		{
			StringBuilder commandText = new StringBuilder();
			DataTable table = new DataTable();
			DataDB dataDb = DataDBFactory.DBCreate();
			bool esito = false;
			DataParameters parameters = new DataParameters();
			if (identificativo == Pellarex.Enum.TipoIdentificativoAnagrafica.RagioneSociale || identificativo == Pellarex.Enum.TipoIdentificativoAnagrafica.RagioneSociale2 || identificativo == Pellarex.Enum.TipoIdentificativoAnagrafica.VecchioCodice)
			{
				if (item.Fields[nomeCampo] != null && !String.IsNullOrWhiteSpace(item.Fields[nomeCampo].ToString().Replace("'", "")))
				{
					commandText.Clear();
					commandText.Append("SELECT TOP 5 Rank = T1.rank, A.IdAnagrafica, RagioneSociale, RagioneSociale2, PartitaIva, CodiceFiscale, VecchioCodice ");
					string tab;
					// VecchioCodice is indexed on the clients table, while the two name fields are
					// indexed on the main registry table; this choice sets the FREETEXTTABLE
					// source.
					if (identificativo == Pellarex.Enum.TipoIdentificativoAnagrafica.VecchioCodice)
						tab = Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente ? "STDAnagraficaClienti" : "CRMAnagraficaClienti";
					else
						tab = Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente ? "STDAnagrafiche" : "CRMAnagrafiche";
					commandText.AppendFormat("FROM {0} A ", Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente ? "STDAnagrafiche" : "CRMAnagrafiche");
					commandText.AppendFormat("INNER JOIN {0} AC ON A.IdAnagrafica = AC.IdAnagrafica ", Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente ? "STDAnagraficaClienti" : "CRMAnagraficaClienti");
					if (Entity.TipoAnagraficaVerifica == Enum.TipoAnagrafica.Cliente)
						commandText.Append("AND Cliente = 1 ");
					commandText.Append("INNER JOIN ");
					parameters.Add(new DataParameter("@ValoreCampo", DataType.String, item.Fields[nomeCampo].ToString()));
					// FREETEXTTABLE returns the matching keys with a rank; they are joined to
					// IdAnagrafica, and only the top five by rank are kept.
					commandText.AppendFormat("FREETEXTtable({0}, {1}, @ValoreCampo) T1 ", tab, nomeCampo, item.Fields[nomeCampo].ToString());
					commandText.Append("ON A.IdAnagrafica = T1.[Key] ");

					// The parity join is added only when Parita1 is set and this identifier's
					// parity field has a value. The same test at the rank filter below keeps the
					// T2 condition in step with the join.
					if (Entity.Parita1 != Enum.TipoParita.Nessuno && item.Fields[nomeCampoParita] != null && !String.IsNullOrWhiteSpace(item.Fields[nomeCampoParita].ToString().Replace("'", "")))
					{
						parameters.Add(new DataParameter("@ValoreCampoParita", DataType.String, item.Fields[nomeCampoParita].ToString()));
						commandText.Append("INNER JOIN ");
						commandText.AppendFormat("FREETEXTtable({0}, {1}, @ValoreCampoParita) T2 ", tab, nomeCampoParita);
						commandText.Append("ON A.IdAnagrafica = T2.[Key] ");
					}
					parameters.Add(new DataParameter("@TipoRicerca", DataType.Int, Entity.PrecisioneFullText));
					// PrecisioneFullText sets the minimum rank a full-text match must exceed to
					// count.
					commandText.Append("WHERE T1.Rank > @TipoRicerca ");
					if (Entity.Parita1 != Enum.TipoParita.Nessuno && item.Fields[nomeCampoParita] != null && !String.IsNullOrWhiteSpace(item.Fields[nomeCampoParita].ToString().Replace("'", "")))
					{
						commandText.Append(" AND T2.Rank > 50 ");
					}

					commandText.Append("ORDER BY T1.Rank DESC ");

					table = new DataTable();
					dataDb.ExecuteRead(table, commandText.ToString(), parameters);
					if (table.Rows.Count > 0)
					{
						esito = true;
						int j = 0;
						foreach (DataRow dr in table.Rows)
						{
							InserisciAnagraficaTrovata(dr, tabellaAnagraficheTrovate, item.IdRigaLeads, j);
							j++;
						}
					}
				}
			}
			return esito;
		}

		/// <summary>
		/// The candidate at index 0 is inserted as selected and the others as unselected. IdRiga is
		/// the index plus one, so three matches get IdRiga 1, 2 and 3, with only the first chosen.
		/// </summary>
		private void InserisciAnagraficaTrovata(DataRow dr, TempTable tabellaAnagraficheTrovate, int idRigaLeads, int i)
		{
			StringBuilder commandText = new StringBuilder();
			DataDB dataDb = DataDBFactory.DBCreate();
			DataParameters parameters = new DataParameters();

			parameters.Add(new DataParameter("@IsSelected", DataType.Int, i == 0 ? TempTableColumnIsSelected.Selected : TempTableColumnIsSelected.Unselected));
			parameters.Add(new DataParameter("@IdRigaLeads", DataType.Int, idRigaLeads));
			parameters.Add(new DataParameter("@IdRiga", DataType.Int, (i + 1)));
			parameters.Add(new DataParameter("@Rank", DataType.Int, DataTableHelper.GetField<int>(dr, "Rank")));
			parameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, DataTableHelper.GetField<int>(dr, "IdAnagrafica")));
			// Records which registry was searched, so the candidate row shows whether the match is
			// a lead or a customer.
			parameters.Add(new DataParameter("@TipoAnagrafica", DataType.Int, Entity.TipoAnagraficaVerifica));
			parameters.Add(new DataParameter("@RagioneSociale", DataType.String, DataTableHelper.GetField<string>(dr, "RagioneSociale")));
			parameters.Add(new DataParameter("@RagioneSociale2", DataType.String, DataTableHelper.GetField<string>(dr, "RagioneSociale2")));
			parameters.Add(new DataParameter("@PartitaIva", DataType.String, DataTableHelper.GetField<string>(dr, "PartitaIva")));
			parameters.Add(new DataParameter("@CodiceFiscale", DataType.String, DataTableHelper.GetField<string>(dr, "CodiceFiscale")));
			parameters.Add(new DataParameter("@VecchioCodice", DataType.String, DataTableHelper.GetField<string>(dr, "VecchioCodice")));
			commandText.Clear();
			commandText.AppendFormat("INSERT INTO {0} (IdRigaLeads, IdRiga, Rank, TipoAnagrafica, IdAnagrafica, RagioneSociale, RagioneSociale2, PartitaIva, CodiceFiscale, VecchioCodice, IsSelected) ", tabellaAnagraficheTrovate.TableName);
			commandText.Append("VALUES (@IdRigaLeads, @IdRiga, @Rank, @TipoAnagrafica, @IdAnagrafica, @RagioneSociale, @RagioneSociale2, @PartitaIva, @CodiceFiscale, @VecchioCodice, @IsSelected) ");
			dataDb.ExecuteCommand(commandText.ToString(), parameters);
		}

		#endregion

	}
}
