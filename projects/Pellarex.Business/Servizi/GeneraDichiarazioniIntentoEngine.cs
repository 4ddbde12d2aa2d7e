/*
 * Builds one filled-in declaration-of-intent PDF per matching declaration and returns them all as
 * a single zip. On the "Execute" action, GetDatiDichiarazione runs a filtered query that pairs
 * each supplier declaration with the company's own data. For each row, CompilaDichiarazione stamps
 * a copy of a PDF form template into a temporary folder, naming the file with
 * EliminaCaratteriSpeciali. The folder is then zipped, the zip path goes into the result, and the
 * folder is deleted. Query filters and the optional representative block are read from the shared
 * Entity.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using iTextSharp.text.pdf;

namespace Pellarex.Servizi
{
	/// <summary>
	/// Action engine whose only real action is "Execute"; it writes temporary files and returns the
	/// zip as a BinaryResultEntity.
	/// </summary>
	public class GeneraDichiarazioniIntentoEngine : ActionViewEngineBase
	{
		/// <summary>
		/// Each TAG_ constant is an AcroForm field name in the PDF template and must match it
		/// exactly. SetField's return value is ignored, so a name that is not in the template fails
		/// silently.
		/// </summary>
		private const string TAG_Protocollo = "TAG_Protocollo";
		private const string TAG_AnnoDoc = "TAG_AnnoDoc";
		private const string TAG_CodiceFiscale = "TAG_CodiceFiscale";
		private const string TAG_PartitaIva = "TAG_PartitaIva";
		private const string TAG_RagioneSociale = "TAG_RagioneSociale";
		private const string TAG_Nome = "TAG_Nome";
		private const string TAG_Sesso = "TAG_Sesso";
		private const string TAG_Giorno = "TAG_Giorno";
		private const string TAG_Mese = "TAG_Mese";
		private const string TAG_Anno = "TAG_Anno";
		private const string TAG_LuogoNascita = "TAG_LuogoNascita";
		private const string TAG_Prov = "TAG_Prov";

		private const string TAG_CodiceFiscaleRappr = "TAG_CodiceFiscaleRappr";
		private const string TAG_CaricaRappr = "TAG_CaricaRappr";
		private const string TAG_CodiceFiscaleSocietaRappr = "TAG_CodiceFiscaleSocietaRappr";
		private const string TAG_CognomeRappr = "TAG_CognomeRappr";
		private const string TAG_NomeRappr = "TAG_NomeRappr";
		private const string TAG_SessoRappr = "TAG_SessoRappr";
		private const string TAG_GiornoRappr = "TAG_GiornoRappr";
		private const string TAG_MeseRappr = "TAG_MeseRappr";
		private const string TAG_AnnoRappr = "TAG_AnnoRappr";
		private const string TAG_LuogoNascitaRappr = "TAG_LuogoNascitaRappr";
		private const string TAG_ProvRappr = "TAG_ProvRappr";
		private const string TAG_Telefono = "TAG_Telefono";
		private const string TAG_EMail = "TAG_EMail";
		private const string TAG_Acquisti = "TAG_Acquisti";
		private const string TAG_Importazioni = "TAG_Importazioni";
		private const string TAG_AnnoOp = "TAG_AnnoOp";
		private const string TAG_ImportoSingola = "TAG_ImportoSingola";
		private const string TAG_Importo = "TAG_Importo";
		private const string TAG_Dogana = "TAG_Dogana";
		private const string TAG_CodiceFiscaleDestinatario = "TAG_CodiceFiscaleDestinatario";
		private const string TAG_PartitaIvaDestinatario = "TAG_PartitaIvaDestinatario";
		private const string TAG_Destinatario = "TAG_Destinatario";
		private const string TAG_NomeDestinatario = "TAG_NomeDestinatario";
		private const string TAG_SessoDestinatario = "TAG_SessoDestinatario";

		/// <summary>
		/// Passes itemName to the base engine unchanged; because it is protected, only derived
		/// types can call it.
		/// </summary>
		protected GeneraDichiarazioniIntentoEngine(string itemName)
			: base(itemName)
		{
		}

		/// <summary>
		/// Hides the base Entity with a typed view of mEntity; the cast throws InvalidCastException
		/// if mEntity holds a different entity type.
		/// </summary>
		protected new GeneraDichiarazioniIntentoEntity Entity
		{
			get { return (GeneraDichiarazioniIntentoEntity)mEntity; }
		}

		/// <summary>
		/// Any action name other than "Execute" returns an empty BinaryResultEntity with no
		/// messages.
		/// </summary>
		protected override ResultEntity Action(string actionName)
		{
			BinaryResultEntity result = new BinaryResultEntity();

			if (actionName == "Execute")
			{
				// The query runs before the template is looked up, so an empty result gives only
				// the warning, even if no template exists.
				DataTable data = this.GetDatiDichiarazione();
				if (data.Rows.Count > 0)
				{
					// A template in the user report path takes precedence; the standard report
					// path is used only when the user copy is absent.
					string fileTemplate = Path.Combine(ServerSettings.RptUserPath, "DichiarazioneIntento", "DichiarazioneIntento.pdf");
					if (!File.Exists(fileTemplate))
					{
						fileTemplate = Path.Combine(ServerSettings.RptPath, "DichiarazioneIntento", "DichiarazioneIntento.pdf");
					}

					// DateTime.Now.Ticks gives each call its own folder name; the zip is later
					// written next to this folder as the same path plus ".zip".
					string destFoldCerti = Path.GetTempPath() + "DI_" + DateTime.Now.Ticks.ToString();

					if (File.Exists(fileTemplate))
					{
						Directory.CreateDirectory(destFoldCerti);

						for (int i = 0; i < data.Rows.Count; i++)
						{
							// Supplier name, IdAnagrafica and Protocollo together keep names
							// distinct; for example "Alfa Srl", 12 and 5 become
							// "Dichiarazione_Alfa Srl_12_5.pdf", which the next line turns into
							// "Dichiarazione_Alfa_Srl_12_5.pdf".
							string fileCert = "Dichiarazione_" + DataTableHelper.GetField<string>(data.Rows[i], "RagioneSocialeFornitore") + "_" + DataTableHelper.GetField<int>(data.Rows[i], "IdAnagrafica").ToString() + "_" + DataTableHelper.GetField<int>(data.Rows[i], "Protocollo").ToString() + ".pdf";
							fileCert = this.EliminaCaratteriSpeciali(fileCert);

							string certificazioneFileName = Path.Combine(destFoldCerti, fileCert);

							this.CompilaDichiarazione(fileTemplate, certificazioneFileName, data.Rows[i]);
						}

						// Creo il file zip di tutte le certificazioni
						ZipHelper.Zip(destFoldCerti, destFoldCerti + ".zip", true);

						// Restituisco lo zip come risposta
						result = new BinaryResultEntity(destFoldCerti + ".zip");

						// Cancello la cartella creata in precedenza
						Directory.Delete(destFoldCerti, true);
						// Deleting the folder does not remove the zip, because the zip sits beside
						// the folder rather than inside it.
						return result;
					}

					// Reached only when the template exists in neither report path.
					result.MessageList.Add(new MessageItem("Modello Dichiarazione d'Intento non trovato", -1, MessageType.Error));
				}
				else
				{
					result.MessageList.Add(new MessageItem("Non sono presenti dati da esportare", -1, MessageType.Warning));
				}
			}
			return result;
		}

		/// <summary>
		/// Turns spaces and forward slashes into underscores and maps the listed lowercase accented
		/// letters to plain vowels. Every other character, including uppercase accented letters, is
		/// left unchanged.
		/// </summary>
		private string EliminaCaratteriSpeciali(string fileCert)
		{
			return fileCert.Replace(" ", "_").Replace("/", "_").Replace("ü", "u").
				Replace("ö", "o").Replace("ä", "a").Replace("à", "a").Replace("ò", "o").
				Replace("ù", "u").Replace("è", "e").Replace("é", "e");
		}

		/// <summary>
		/// Opens the template, writes a stamped copy to certificazioneFileName (FileMode.Create
		/// overwrites an existing file) and fills it from dr and Entity. In the finally block the
		/// form is flattened, so its fields become fixed page content. The stamper is closed before
		/// the reader, and this also happens when filling throws part-way.
		/// </summary>
		private void CompilaDichiarazione(string templateFileName, string certificazioneFileName, DataRow dr)
		{
			PdfReader reader = null;
			PdfStamper stamper = null;

			try
			{
				reader = new PdfReader(templateFileName);
				stamper = new PdfStamper(reader, new FileStream(certificazioneFileName, FileMode.Create));
				AcroFields form = stamper.AcroFields;

				// The protocol number and the year of DataDichiarazione identify the declaration
				// on the form.
				form.SetField(TAG_Protocollo, DataTableHelper.GetField<int>(dr, "Protocollo").ToString());
				form.SetField(TAG_AnnoDoc, DataTableHelper.GetField<DateTime>(dr, "DataDichiarazione").Year.ToString());
				form.SetField(TAG_CodiceFiscale, DataTableHelper.GetField<string>(dr, "CodiceFiscale").ToString());
				form.SetField(TAG_PartitaIva, DataTableHelper.GetField<string>(dr, "PartitaIva").ToString());

				string ragSoc = "";
				// For a natural person the surname goes into the company-name field and the first
				// name into TAG_Nome; otherwise the company name is used.
				if (DataTableHelper.GetField<bool>(dr, "PersonaFisica"))
				{
					ragSoc = DataTableHelper.GetField<string>(dr, "Cognome");
				}
				else
				{
					ragSoc = DataTableHelper.GetField<string>(dr, "RagioneSociale");
				}

				form.SetField(TAG_RagioneSociale, ragSoc);
				form.SetField(TAG_Nome, DataTableHelper.GetField<string>(dr, "Nome").ToString());
				form.SetField(TAG_Sesso, DataTableHelper.GetField<string>(dr, "Sesso").ToString());
				DateTime datNas = DataTableHelper.GetField<DateTime>(dr, "DataNascita");
				// DBHelper.NullDateValue marks a missing date, which leaves the three fields
				// blank. Otherwise, for 3 March 1975, day and month are zero-padded to "03" and
				// "03" and the year is "1975".
				if (datNas != DBHelper.NullDateValue)
				{
					form.SetField(TAG_Giorno, datNas.Day.ToString().PadLeft(2, '0'));
					form.SetField(TAG_Mese, datNas.Month.ToString().PadLeft(2, '0'));
					form.SetField(TAG_Anno, datNas.Year.ToString());
				}
				else
				{
					form.SetField(TAG_Giorno, "");
					form.SetField(TAG_Mese, "");
					form.SetField(TAG_Anno, "");
				}
				form.SetField(TAG_LuogoNascita, DataTableHelper.GetField<string>(dr, "LuogoNascita").ToString());
				form.SetField(TAG_Prov, DataTableHelper.GetField<string>(dr, "ProvNascita").ToString());

				// Representative data come from Entity, not from the query row. When
				// DatiRappresentante is false, every representative field is set to empty
				// explicitly.
				if (Entity.DatiRappresentante)
				{
					form.SetField(TAG_CodiceFiscaleRappr, Entity.CodiceFiscale);
					// A CodiceCarica of 0 means no role, so the field is left blank.
					form.SetField(TAG_CaricaRappr, Entity.CodiceCarica.ToString() == "0" ? "" : Entity.CodiceCarica.ToString());
					form.SetField(TAG_CodiceFiscaleSocietaRappr, Entity.CodiceFiscaleSocieta);
					form.SetField(TAG_CognomeRappr, Entity.Cognome);
					form.SetField(TAG_NomeRappr, Entity.Nome);
					DateTime datNasRapp = Entity.DataNascita;
					if (datNasRapp != DBHelper.NullDateValue)
					{
						form.SetField(TAG_GiornoRappr, datNasRapp.Day.ToString().PadLeft(2, '0'));
						form.SetField(TAG_MeseRappr, datNasRapp.Month.ToString().PadLeft(2, '0'));
						form.SetField(TAG_AnnoRappr, datNasRapp.Year.ToString());
					}
					else
					{
						form.SetField(TAG_GiornoRappr, "");
						form.SetField(TAG_MeseRappr, "");
						form.SetField(TAG_AnnoRappr, "");
					}
					form.SetField(TAG_LuogoNascitaRappr, Entity.LuogoNascita);
					form.SetField(TAG_ProvRappr, Entity.Provincia);
					// SessoRadio 1 gives "M"; any other value, 0 included, gives "F".
					form.SetField(TAG_SessoRappr, Entity.SessoRadio == 1 ? "M" : "F");
					form.SetField(TAG_Telefono, Entity.Telefono);
					form.SetField(TAG_EMail, Entity.Email);
				}
				else
				{
					form.SetField(TAG_CodiceFiscaleRappr, "");
					form.SetField(TAG_CaricaRappr, "");
					form.SetField(TAG_CodiceFiscaleSocietaRappr, "");
					form.SetField(TAG_CognomeRappr, "");
					form.SetField(TAG_NomeRappr, "");
					form.SetField(TAG_GiornoRappr, "");
					form.SetField(TAG_MeseRappr, "");
					form.SetField(TAG_AnnoRappr, "");
					form.SetField(TAG_LuogoNascitaRappr, "");
					form.SetField(TAG_ProvRappr, "");
					form.SetField(TAG_SessoRappr, "");
					form.SetField(TAG_Telefono, "");
					form.SetField(TAG_EMail, "");
				}
				// The form is always marked for purchases; imports and customs are always blank.
				form.SetField(TAG_Acquisti, "X");
				form.SetField(TAG_Importazioni, "");
				// The reference year printed is the year of DataFineValidita, not of
				// DataDichiarazione.
				form.SetField(TAG_AnnoOp, DataTableHelper.GetField<DateTime>(dr, "DataFineValidita").Year.ToString());
				// The query's CASE makes at most one of ImportoSingola and ImportoPla non-zero per
				// row. Decimal.Round uses banker's rounding, so 2.345 becomes 2.34. ToString
				// follows the current culture, so an Italian culture prints "2,34".
				form.SetField(TAG_ImportoSingola, Decimal.Round(DataTableHelper.GetField<decimal>(dr, "ImportoSingola"), 2).ToString());
				form.SetField(TAG_Importo, Decimal.Round(DataTableHelper.GetField<decimal>(dr, "ImportoPla"), 2).ToString());
				form.SetField(TAG_Dogana, "");
				form.SetField(TAG_CodiceFiscaleDestinatario, DataTableHelper.GetField<string>(dr, "CodiceFiscaleFornitore").ToString());
				form.SetField(TAG_PartitaIvaDestinatario, DataTableHelper.GetField<string>(dr, "PartitaIvaFornitore").ToString());

				string ragSoc1 = "";
				// Same choice as for the declarant: a natural-person supplier shows the surname,
				// otherwise the company name.
				if (DataTableHelper.GetField<bool>(dr, "PersonaFisicaFornitore"))
				{
					ragSoc1 = DataTableHelper.GetField<string>(dr, "CognomeFornitore");
				}
				else
				{
					ragSoc1 = DataTableHelper.GetField<string>(dr, "RagioneSocialeFornitore");
				}

				form.SetField(TAG_Destinatario, ragSoc1);
				form.SetField(TAG_NomeDestinatario, DataTableHelper.GetField<string>(dr, "NomeFornitore"));
				form.SetField(TAG_SessoDestinatario, DataTableHelper.GetField<string>(dr, "SessoFornitore"));
			}
			finally
			{
				if (stamper != null)
				{
					stamper.FormFlattening = true;
					stamper.Close();
					stamper.Dispose();
				}

				if (reader != null)
				{
					reader.Close();
					reader.Dispose();
				}
			}
		}

		/// <summary>
		/// Builds the SELECT with parameters, adds only the filters that are set on Entity, and
		/// returns the rows as a DataTable ordered by supplier id.
		/// </summary>
		private DataTable GetDatiDichiarazione()
		{
			StringBuilder sql = new StringBuilder();
			DataParameters dataPars = new DataParameters();
			DataTable dt = new DataTable();

			DataDB dataDb = DataDBFactory.DBCreate();

			// All four parameters are always added, even when the SQL leaves some of them unused.
			dataPars.Add(new DataParameter("@IdAnagrafica", DataType.Int, Entity.IdAnagrafica));
			dataPars.Add(new DataParameter("@Iva", DataType.String, Entity.Iva));
			dataPars.Add(new DataParameter("@DataInizioValidita", DataType.Date, Entity.DataDichiarazioneDa));
			dataPars.Add(new DataParameter("@DataFineValidita", DataType.Date, Entity.DataDichiarazioneA));

			// Only declarations with TipoAnagrafica = 2 that have a supplier record are joined.
			// The company row with IdParametri = 1 is attached to every row, so the declarant data
			// repeat on each one. The CASE expressions split Importo by TipoDichiarazione: type 1
			// goes to ImportoSingola, type 2 to ImportoPla, and any other type gives 0 in both.
			sql.Append("SELECT STDParametriAzienda.PartitaIva, STDParametriAzienda.CodiceFiscale, STDParametriAziendaExt.Cognome," +
				"STDParametriAziendaExt.Nome, STDParametriAzienda.DataNascita,STDParametriAzienda.LuogoNascita," +
				"STDParametriAzienda.PersonaFisica, STDParametriAzienda.Sesso,STDParametriAzienda.ProvNascita," +
				"STDParametriAzienda.RagioneSociale, STDParametriAzienda.Indirizzo, STDParametriAzienda.Cap," +
				"STDParametriAzienda.Citta,STDParametriAzienda.Telefono, STDParametriAzienda.E_Mail,STDParametriAzienda.Provincia," +
				"STDAnagrafiche.RagioneSociale AS RagioneSocialeFornitore, STDAnagrafiche.Indirizzo, STDAnagrafiche.Provincia, STDAnagrafiche.Citta, STDAnagrafiche.Cap," +
				"STDDichiarazioniIntento.DataDichiarazione,  STDDichiarazioniIntento.DataInizioValidita,STDDichiarazioniIntento.DataFineValidita, STDDichiarazioniIntento.Protocollo," +
				"ImportoPla = CASE WHEN STDDichiarazioniIntento.TipoDichiarazione = 2 THEN STDDichiarazioniIntento.Importo ELSE 0 END, ImportoSingola = CASE WHEN STDDichiarazioniIntento.TipoDichiarazione = 1 THEN STDDichiarazioniIntento.Importo ELSE 0 END ," +
				"STDAnagraficaFornitori.PersonaFisica AS PersonaFisicaFornitore, STDAnagraficaFornitori.Cognome AS CognomeFornitore, STDAnagraficaFornitori.Nome AS NomeFornitore," +
				"STDAnagrafiche.CodiceFiscale AS CodiceFiscaleFornitore, STDAnagrafiche.PartitaIva AS PartitaIvaFornitore, STDAnagraficaFornitori.Sesso AS SessoFornitore,STDAnagrafiche.IdAnagrafica " +
				"FROM STDAnagrafiche INNER JOIN STDAnagraficaFornitori ON STDAnagrafiche.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica " +
				"INNER JOIN STDDichiarazioniIntento ON STDAnagraficaFornitori.IdAnagrafica = STDDichiarazioniIntento.IdAnagrafica " +
				" AND STDDichiarazioniIntento.TipoAnagrafica = 2 " +
				"INNER JOIN STDParametriAzienda ON STDParametriAzienda.IdParametri = 1 " +
				"INNER JOIN STDParametriAziendaExt ON STDParametriAzienda.IdParametri = STDParametriAziendaExt.IdParametri ");

			// WHERE is written only if at least one filter is set. Each later condition adds "AND
			// " only when an earlier one was written, so a new filter must also be added to this
			// test and to every later AND test.
			if (!String.IsNullOrWhiteSpace(Entity.Iva) || Entity.IdAnagrafica != 0 || !DBHelper.IsNullDate(Entity.DataDichiarazioneDa) || !DBHelper.IsNullDate(Entity.DataDichiarazioneA))
			{
				sql.Append("WHERE ");
			}

			if (!String.IsNullOrWhiteSpace(Entity.Iva))
			{
				sql.Append("STDDichiarazioniIntento.CodIva = @Iva ");
			}

			if (Entity.IdAnagrafica != 0)
			{
				if (!String.IsNullOrWhiteSpace(Entity.Iva))
				{
					sql.Append("AND ");
				}
				// ISNULL maps a null id to 0, so an IdAnagrafica of 0 already means "no filter"
				// and this condition is skipped.
				sql.Append("ISNULL(STDAnagrafiche.IdAnagrafica, 0) = @IdAnagrafica ");
			}

			if (!DBHelper.IsNullDate(Entity.DataDichiarazioneDa))
			{
				if (!String.IsNullOrWhiteSpace(Entity.Iva) || Entity.IdAnagrafica != 0)
				{
					sql.Append("AND ");
				}
				sql.Append("STDDichiarazioniIntento.DataInizioValidita >= @DataInizioValidita ");
			}

			// Both date bounds compare DataInizioValidita, giving an inclusive range on the
			// validity start date. For example, bounds of 1 January and 31 December select
			// declarations whose validity starts in that year.
			if (!DBHelper.IsNullDate(Entity.DataDichiarazioneA))
			{
				if (!String.IsNullOrWhiteSpace(Entity.Iva) || Entity.IdAnagrafica != 0 || !DBHelper.IsNullDate(Entity.DataDichiarazioneDa))
				{
					sql.Append("AND ");
				}
				sql.Append("STDDichiarazioniIntento.DataInizioValidita <= @DataFineValidita ");
			}

			sql.Append("ORDER BY STDAnagrafiche.IdAnagrafica");

			// ExecuteRead fills dt with the rows; with no match it stays empty, and Action then
			// reports the warning.
			dataDb.ExecuteRead(dt, sql.ToString(), dataPars);

			return dt;
		}
	}
}
