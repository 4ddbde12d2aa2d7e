/*
 * Drives the document-class card. Read fills defaults for a new class or, for an existing one,
 * computes flags that depend on the license. CheckUpdate blocks creation without
 * GestioneDocumentale, and PrepareUpdate rewrites the DMSTag rows behind metadata rows before
 * saving. Update clears Predefinito and, after the base save, copies the entity's
 * last-modification date onto the DMSDocInfo rows of the class. The two eligibility checks both
 * look up the class's ItemName through DMSItemClasse against a fixed name list, but they give
 * opposite answers for the numeric id ranges. GetNuovoTag and AggiornaTag write to DMSTag on their
 * own connection rather than the one passed to Update.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace Pellarex.Servizi
{
	public class ClassiDocumentaliEngine : CardEngineBase
	{
		// Constructors
		//******************************************************************************
		protected ClassiDocumentaliEngine(string item) : base(item) { }

		// Protected methods
		//******************************************************************************
		protected ClassiDocumentaliEntity Entity { get { return (ClassiDocumentaliEntity)mBusinessEntity; } }

		/// <summary>
		/// Builds a blank class for insertion: personal, free and enabled. With
		/// ConservazioneSostitutiva licensed, ConservazioneSostitutivaAbilitabile is set true
		/// outright, while GeneraFincatoAbilitabile is computed from the blank entity's IdClasse.
		/// </summary>
		protected override AbstractCardEntity Read()
		{
			base.Read();

			// Imposto dei default per l'inserimento
			Entity.ClassePersonale = true;
			Entity.ClasseLibera = true;
			Entity.Abilitato = true;
			if (LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva))
			{
				Entity.ConservazioneSostitutivaAbilitabile = true;
				Entity.GeneraFincatoAbilitabile = GeneraFincatoAbilitabile();
			}
			return Entity;
		}

		/// <summary>
		/// Loads the class by key, then recomputes both eligibility flags when
		/// ConservazioneSostitutiva is licensed.
		/// </summary>
		protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);
			if (LicenseHelper.IsEnabled(ModuliGestionali.ConservazioneSostitutiva))
			{
				Entity.ConservazioneSostitutivaAbilitabile = ConservazioneSostitutivaAbilitabile();
				Entity.GeneraFincatoAbilitabile = GeneraFincatoAbilitabile();
			}
			// With SignBook licensed, the class's ItemName is mapped to a document type and then
			// to its family. DisabilitaFirmatariSignBook is set only for the CicloAttivo family.
			// An invalid class or a blank ItemName leaves the flag as it was read.
			if (LicenseHelper.IsEnabled(ModuliGestionali.SignBook))
			{
				ClasseDocumentale classeDocumentale = AlbeTorCommon.GetClasseDocumentale(AlbeTor, Entity.IdClasse);
				if (classeDocumentale.IsValid && !string.IsNullOrWhiteSpace(classeDocumentale.ItemName))
				{
					TipologiaDocumento tipoDocumento = UtilityGestionale.GetTipoDocumentoFromItemName(classeDocumentale.ItemName);
					TipoFamigliaDocumento tipoFamigliaDocumento = UtilityGestionale.TipoFamiglia(tipoDocumento);
					if (tipoFamigliaDocumento == TipoFamigliaDocumento.CicloAttivo)
					{
						Entity.DisabilitaFirmatariSignBook = true;
					}
				}
			}

			return Entity;
		}

		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);
			// Only new classes are blocked, so existing ones stay editable without the
			// GestioneDocumentale module. The error is added after the base checks.
			if (!LicenseHelper.IsEnabled(ModuliGestionali.GestioneDocumentale) && Entity.State == EntityState.Added)
			{
				messageList.Add(new MessageItem("Impossibile creare una nuova Classe Documentale senza il modulo Gestione Documentale", -1, MessageType.Error));

			}
		}

		protected override void PrepareUpdate()
		{
			base.PrepareUpdate();

			// Assegnamenti automatici di metadati delle righe
			if (Entity.ClassePersonale && !Entity.ClasseLibera)
			{
				foreach (RigaMetadati rigaMetadati in Entity.RigheMetadati.Where(a => (a.IdTag == 52 || a.IdTag == 53 || a.IdTag == 54) && (!string.IsNullOrWhiteSpace(a.SqlLookup) || !string.IsNullOrWhiteSpace(a.CampoLookup))))
				{
					rigaMetadati.IdTag = GetNuovoTag(rigaMetadati);
				}

				// The second query is evaluated only after the first loop has finished. Rows just
				// moved to a new tag therefore match it too, and their new DMSTag row has the same
				// lookup written again.
				foreach (RigaMetadati rigaMetadati in Entity.RigheMetadati.Where(a => (a.IdTag != 52 && a.IdTag != 53 && a.IdTag != 54) && (!string.IsNullOrWhiteSpace(a.SqlLookup) || !string.IsNullOrWhiteSpace(a.CampoLookup))))
				{
					AggiornaTag(rigaMetadati);
				}

			}
		}

		protected override void Update(DataDB db)
		{
			// Predefinito is set false before every save through this engine.
			Entity.Predefinito = false;
			base.Update(db);
			// Runs after base.Update on the same db, so the DMSDocInfo change goes through the
			// save's connection.
			UpdateUltimaModifica(db);
		}


		protected virtual int GetNuovoTag(RigaMetadati rigaMetadati)
		{
			StringBuilder sqlBuilder = new StringBuilder();
			DataParameters pars = new DataParameters();

			DataDB db = DataDBFactory.DBCreate();

			pars.Add("IdTag", DataType.Int, rigaMetadati.IdTag);
			pars.Add("Descrizione", DataType.String, rigaMetadati.Descrizione);
			pars.Add("SqlLookup", DataType.String, rigaMetadati.SqlLookup);
			pars.Add("CampoLookup", DataType.String, rigaMetadati.CampoLookup);

			sqlBuilder.Clear();
			sqlBuilder.Append("INSERT INTO DMSTag ");
			sqlBuilder.Append("(IDTag, Descrizione, TipoDato, TipoTag, SqlLookup, CampoLookup, TipoControllo, DescrizioneTipoControllo, SorgenteControllo, DataInserimento, UltimaModifica, UtenteInserimento, Utente, Predefinito) ");
			sqlBuilder.Append("SELECT IdTag = Tags.NewIdTag, ");
			// CAST to VARCHAR(50) cuts Descrizione, and CampoLookup below, to 50 characters.
			sqlBuilder.Append("    Descrizione = CAST(@Descrizione AS VARCHAR(50)), TipoDato, ");
			// TipoTag is 1 when the row has an SQL lookup and 2 when it has only a field lookup.
			if (string.IsNullOrWhiteSpace(rigaMetadati.SqlLookup))
			{
				sqlBuilder.Append("        TipoTag = 2, ");
			}
			else
			{
				sqlBuilder.Append("        TipoTag = 1, ");
			}
			sqlBuilder.Append("    SqlLookup = @SqlLookup, ");
			sqlBuilder.Append("    CampoLookup = CAST(@CampoLookup AS VARCHAR(50)), ");
			sqlBuilder.Append("    TipoControllo, DescrizioneTipoControllo, SorgenteControllo, DataInserimento, UltimaModifica, UtenteInserimento, Utente, Predefinito ");
			sqlBuilder.Append("FROM DMSTag ");
			// CROSS APPLY computes the new id once over the whole table, so the single cloned row
			// gets exactly one id.
			sqlBuilder.Append("    CROSS APPLY(SELECT NewIdTag = MAX(IdTag) + 1 FROM DMSTag) Tags ");
			sqlBuilder.Append("WHERE IdTag = @IdTag ");

			db.ExecuteCommand(sqlBuilder.ToString(), pars);

			sqlBuilder.Clear();
			sqlBuilder.Append("SELECT MaxIdTag = MAX(IdTag) FROM DMSTag");

			return db.ExecuteScalar<int>(sqlBuilder.ToString(), (DataParameters)null);
		}

		/// <summary>
		/// Overwrites SqlLookup and CampoLookup, the latter cut to 50 characters, on the DMSTag row
		/// matching the row's IdTag. If no row matches, nothing changes.
		/// </summary>
		protected virtual void AggiornaTag(RigaMetadati rigaMetadati)
		{
			StringBuilder sqlBuilder = new StringBuilder();
			DataParameters pars = new DataParameters();

			DataDB db = DataDBFactory.DBCreate();

			pars.Add("IdTag", DataType.Int, rigaMetadati.IdTag);
			pars.Add("SqlLookup", DataType.String, rigaMetadati.SqlLookup);
			pars.Add("CampoLookup", DataType.String, rigaMetadati.CampoLookup);

			sqlBuilder.Clear();
			sqlBuilder.Append("UPDATE DMSTag  ");
			sqlBuilder.Append("SET SqlLookup = @SqlLookup, ");
			sqlBuilder.Append("    CampoLookup = CAST(@CampoLookup AS VARCHAR(50)) ");
			sqlBuilder.Append("WHERE IdTag = @IdTag ");

			db.ExecuteCommand(sqlBuilder.ToString(), pars);

		}

		protected virtual bool CheckTabellaCard()
		{
			bool result = true;
			StringBuilder sqlBuilder = new StringBuilder();
			DataParameters pars = new DataParameters();

			DataDB db = DataDBFactory.DBCreate();
			return result;
		}

		/// <summary>
		/// Checks that the row's SqlLookup runs. Text from the first @ matched by the regex is
		/// replaced by a literal that fits TipoDato: a quoted 'A' for strings, a fixed quoted date
		/// for dates, and 0 otherwise. The query is then run into a throwaway DataTable. Any
		/// exception gives false, and so does a blank SqlLookup.
		/// </summary>
		protected virtual bool CheckSqlLookup(RigaMetadati rigaMetadati)
		{
			bool result = false;
			StringBuilder sqlBuilder = new StringBuilder();
			DataParameters pars = new DataParameters();

			DataDB db = DataDBFactory.DBCreate();
			if (!string.IsNullOrWhiteSpace(rigaMetadati.SqlLookup))
			{
				string sql = rigaMetadati.SqlLookup;
				Match match = Regex.Match(sql, @"@.+\b", RegexOptions.Multiline);
				if (match.Success)
				{
					for (int i = match.Captures.Count - 1; i >= 0; i--)
					{
						switch (rigaMetadati.TipoDato)
						{
							case DataType.String:
								sql = sql.Replace(match.Captures[i].Value, "'A'");
								break;
							case DataType.Date:
								sql = sql.Replace(match.Captures[i].Value, "'20200101'");
								break;
							case DataType.Boolean:
							case DataType.Int:
							default:
								sql = sql.Replace(match.Captures[i].Value, "0");
								break;
						}
					}
				}
				try
				{
					System.Data.DataTable table = new System.Data.DataTable();
					db.ExecuteRead(table, sql);
					result = true;
				}
				catch (System.Exception)
				{
					result = false;
				}
			}
			return result;
		}

		protected virtual bool CheckCampoLookup(RigaMetadati rigaMetadati)
		{
			bool result = true;
			StringBuilder sqlBuilder = new StringBuilder();
			DataParameters pars = new DataParameters();

			DataDB db = DataDBFactory.DBCreate();

			return result;
		}

		private void UpdateUltimaModifica(DataDB db)
		{
			// Skips the write when UltimaModificaDMSDocInfo is the null-date value. Otherwise
			// every DMSDocInfo row of this class gets that timestamp.
			if (!DBHelper.IsNullDate(Entity.UltimaModificaDMSDocInfo))
			{
				DataParameters pars = new DataParameters();
				pars.Add("@UltimaModifica", DataType.Date, Entity.UltimaModificaDMSDocInfo);
				pars.Add("@IDClasse", DataType.Int, Entity.IdClasse);
				string sql = @"UPDATE DMSDocInfo SET UltimaModifica = @UltimaModifica WHERE IDClasse = @IDClasse";

				db.ExecuteCommand(sql, pars);
			}
		}

		// Private methods
		//******************************************************************************

		private bool ConservazioneSostitutivaAbilitabile()
		{
			// Ids 50 to 64 and 1000 upward are eligible without a query. For example, IdClasse 57
			// returns true at once, while IdClasse 10 whose linked item is DdtEmessi returns true
			// only after the lookup below.
			if ((Entity.IdClasse >= 50 && Entity.IdClasse <= 64) || Entity.IdClasse >= 1000)
			{
				return true;
			}

			List<string> classAbilitate = new List<string>();
			classAbilitate.Add("Contratti");
			classAbilitate.Add("PreventiviPerCommessa");
			classAbilitate.Add("Interventi");
			classAbilitate.Add("RapportoCollaudo");
			classAbilitate.Add("DdtEmessi");
			classAbilitate.Add("DdtEmessiAFornitore");
			classAbilitate.Add("DdtRicevuti");
			classAbilitate.Add("DdtRicevutiDaCliente");
			classAbilitate.Add("FattureRicevute");
			classAbilitate.Add("Interventi");
			classAbilitate.Add("NoteAccreditoRicevute");
			classAbilitate.Add("OfferteVendita");
			classAbilitate.Add("OrdiniCliente");
			classAbilitate.Add("OrdiniFornitore");
			classAbilitate.Add("RapportoCollaudo");
			classAbilitate.Add("RicevuteFiscali");
			classAbilitate.Add("RichiesteAcquisto");
			classAbilitate.Add("RichiesteOffertaFornitore");

			System.Data.DataTable tbl = new System.Data.DataTable();
			DataDB db = DataDBFactory.DBCreate();
			DataParameters pars = new DataParameters();
			pars.Add("IdClasse", DataType.Int, Entity.IdClasse);
			string sql = @"SELECT DIC.ItemName
	                        FROM DMSItemClasse DIC
	                        INNER JOIN DMSClassi DC
		                        ON DIC.IdClasse = DC.IDClasse
	                        WHERE DC.IdClasse = @IdClasse";

			db.ExecuteRead(tbl, sql, pars);

			// Only the first returned row is checked, and a class with no linked item in
			// DMSItemClasse is not eligible.
			return
				tbl.Rows.Count > 0 ?
					classAbilitate.Contains(tbl.Rows[0].GetField<string>("ItemName")) :
					false;
		}

		private bool GeneraFincatoAbilitabile()
		{
			// Same shape as ConservazioneSostitutivaAbilitabile, but inverted for the id ranges:
			// ids 50 to 64 and 1000 upward always give false here.
			if ((Entity.IdClasse >= 50 && Entity.IdClasse <= 64) || Entity.IdClasse >= 1000)
			{
				return false;
			}

			// This list lacks FattureRicevute and NoteAccreditoRicevute. A class whose item is
			// FattureRicevute can therefore be eligible for ConservazioneSostitutiva yet still
			// give false here.
			List<string> classAbilitate = new List<string>();
			classAbilitate.Add("Contratti");
			classAbilitate.Add("PreventiviPerCommessa");
			classAbilitate.Add("Interventi");
			classAbilitate.Add("RapportoCollaudo");
			classAbilitate.Add("DdtEmessi");
			classAbilitate.Add("DdtEmessiAFornitore");
			classAbilitate.Add("DdtRicevuti");
			classAbilitate.Add("DdtRicevutiDaCliente");
			classAbilitate.Add("Interventi");
			classAbilitate.Add("OfferteVendita");
			classAbilitate.Add("OrdiniCliente");
			classAbilitate.Add("OrdiniFornitore");
			classAbilitate.Add("RapportoCollaudo");
			classAbilitate.Add("RicevuteFiscali");
			classAbilitate.Add("RichiesteAcquisto");
			classAbilitate.Add("RichiesteOffertaFornitore");

			System.Data.DataTable tbl = new System.Data.DataTable();
			DataDB db = DataDBFactory.DBCreate();
			DataParameters pars = new DataParameters();
			pars.Add("IdClasse", DataType.Int, Entity.IdClasse);
			string sql = @"SELECT DIC.ItemName
	                        FROM DMSItemClasse DIC
	                        INNER JOIN DMSClassi DC
		                        ON DIC.IdClasse = DC.IDClasse
	                        WHERE DC.IdClasse = @IdClasse";

			db.ExecuteRead(tbl, sql, pars);

			return
				tbl.Rows.Count > 0 ?
					classAbilitate.Contains(tbl.Rows[0].GetField<string>("ItemName")) :
					false;
		}
	}
}
