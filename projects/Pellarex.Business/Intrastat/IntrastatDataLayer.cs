/*
 * Reads, generates, validates, stores and deletes Intrastat declarations, each made of a head
 * (TestaIntrastat) with goods rows (Beni) and service rows (Servizi) linked to a source document.
 * GeneraIntrastat fills the head from document, registry, reason code and yearly Intrastat
 * parameters, then calls GeneraRighe, which dispatches each document row to GeneraBeni or
 * GeneraServizi. Those two copy data from the Intrastat of a linked DDT or invoice when one
 * exists, and otherwise from the product and reason code. Before saving, callers run PrepareUpdate
 * to stamp a new id on head and rows, CheckUpdate to collect messages, then Update to write the
 * three tables.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Text;
using System.Linq;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;

using Pellarex.Common;
using Pellarex.Contabilita;
using Pellarex.Enum;
using Pellarex.Magazzino;
using AlbeTorCommon = Pellarex.Common.AlbeTorCommon;

namespace Pellarex.Intrastat
{
	public class IntrastatDataLayer : DataLayerBase
	{
		#region Variabili Private

		/// <summary>
		/// Created in GeneraRighe and used only by GeneraBeni for unit conversion, so GeneraBeni
		/// must not run before GeneraRighe has set it.
		/// </summary>
		private ArticoloMagazzinoDataLayer mArticoloMagazzinoDAL;
		
		#endregion

		#region Costruttori

			/// <summary>
			/// Protected, so instances come only from derived classes or a factory; itemName is
			/// passed to DataLayerBase unchanged.
			/// </summary>
			protected IntrastatDataLayer(string itemName)
			: base(itemName)
		{
			
		}

		#endregion

		#region Metodi Pubblici

		/// <summary>
		/// Loads the head linked to a document of the given type and id, then its rows. If the head
		/// query yields null, null is returned and no rows are read.
		/// </summary>
		public TestaIntrastat Read(TipologiaDocumento tipoDocumento, int idDocumento)
		{
			var testaIntrastat = new TestaIntrastat();
			// Each Read opens its own DataDB from the factory instead of taking one from the
			// caller, so it does not join a caller's transaction.
			var db = DataDBFactory.DBCreate();

			var parameters = new DataParameters();
			parameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
			parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
			testaIntrastat = db.ExecuteRead<TestaIntrastat>("SELECT * FROM COGIntrastat WHERE TipoDocumento = @tipoDocumento AND IdDoc = @idDocumento", parameters);
			if (testaIntrastat != null)
			{
				// The rows are keyed by the head's own id, so the document parameters are replaced
				// by a fresh set holding only @idIntrastat.
				parameters = new DataParameters();
				parameters.Add(new DataParameter("@idIntrastat", DataType.Int, testaIntrastat.IdIntrastat));
				ReadRighe(db, testaIntrastat, parameters);

				// For purchases tied to a document, currency and country are refreshed from the
				// supplier's current registry, overriding the values just read from the head.
				if ((TipoElencoIntrastat)testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && testaIntrastat.IdDocumento != 0)
				{
					ReadValutaFornitore(testaIntrastat);					
				}				
			}
				
			return testaIntrastat;
		}

		public TestaIntrastat Read(int idIntrastat)
		{
			var testaIntrastat = new TestaIntrastat();
			var db = DataDBFactory.DBCreate();

			var parameters = new DataParameters();
			parameters.Add(new DataParameter("@idIntrastat", DataType.Int, idIntrastat));
			testaIntrastat = db.ExecuteRead<TestaIntrastat>("SELECT * FROM COGIntrastat WHERE IdIntra = @idIntrastat", parameters);
			if (testaIntrastat != null)
			{
				ReadRighe(db, testaIntrastat, parameters);

				if ((TipoElencoIntrastat)testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && testaIntrastat.IdDocumento != 0)
				{
					ReadValutaFornitore(testaIntrastat);
				}
			}				

			return testaIntrastat;
		}

		/// <summary>
		/// Attaches the head to the given document and queues head and rows for writing on the
		/// caller's connection. Every row is marked Added, so callers are expected to have removed
		/// the old rows first (for example with Delete) or PrepareUpdate must have given the head a
		/// new id.
		/// </summary>
		public void Update(DataDB db, TestaIntrastat testaIntrastat, TipologiaDocumento tipoDocumento, int idDocumento, string numeroDocumento, DateTime dataDocumento, int segnoIva)
		{

			testaIntrastat.IdDocumento = idDocumento;
			testaIntrastat.TipoDocumento = tipoDocumento;
			testaIntrastat.DataDocumento = dataDocumento;
			testaIntrastat.NumeroDocumento = numeroDocumento;

			// Goods quantities and amounts are multiplied by segnoIva before saving. With segnoIva
			// = -1, an Importo of 150 is stored as -150. ReadRighe later returns it as 150 through
			// ABS for document-linked heads.
			foreach (RigaIntrastatBeni rigaBeni in testaIntrastat.Beni)
			{
				rigaBeni.Importo = rigaBeni.Importo * segnoIva;
				rigaBeni.ImportoValuta = rigaBeni.ImportoValuta * segnoIva;
				rigaBeni.ImportoStatistico = rigaBeni.ImportoStatistico * segnoIva;
				rigaBeni.MassaNetta = rigaBeni.MassaNetta * segnoIva;
				rigaBeni.UnitaSupplementare = rigaBeni.UnitaSupplementare * segnoIva;

				rigaBeni.State = EntityState.Added;
			}

			// Service rows are only marked Added; their amounts are saved without applying
			// segnoIva.
			foreach (RigaIntrastatServizi rigaServizi in testaIntrastat.Servizi)
			{
				rigaServizi.State = EntityState.Added;
			}

			// The head is written before its rows. The SELECT text names the table whose layout
			// ExecuteUpdate maps the entity onto; it is not a filter.
			db.ExecuteUpdate(testaIntrastat, "SELECT * FROM COGIntrastat");
			db.ExecuteUpdate(testaIntrastat.Beni, "SELECT * FROM COGIntrastatBeni");
			db.ExecuteUpdate(testaIntrastat.Servizi, "SELECT * FROM COGIntrastatServizi");
		}


		/// <summary>
		/// Writes only the head; call-off stock rows are not handled here.
		/// </summary>
		public void UpdateCallOffStock(DataDB db, TestaIntrastat testaIntrastat)
		{			

			db.ExecuteUpdate(testaIntrastat, "SELECT * FROM COGIntrastat");			
		}
		
		/// <summary>
		/// Genera le righe beni e servizi di un intrastat a partire da un documento
		/// </summary>
		public TestaIntrastat GeneraIntrastat(ParametriGenerazioneIntrastat parametriGenerazione)
		{
			// Works on the head passed in, so a head being regenerated keeps manual rows and
			// manual period data. A new head is created only when none is given.
			var testaIntrastat = parametriGenerazione.TestaIntrastat;						
			if (testaIntrastat == null) testaIntrastat = new TestaIntrastat();			
			var parametriAzienda = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			var parametriIntrastat = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, parametriGenerazione.DataRegistrazione.Year);
			// With no parameters for the registration year, the head is returned unchanged, with
			// no rows generated and no totals recalculated.
			if (!parametriIntrastat.IsValid)
				return testaIntrastat;
			var nazione = AlbeTorCommon.GetNazione(AlbeTor, parametriAzienda.Nazione);
			// Defaults to the base currency of the current user. For purchases, the supplier's
			// Intrastat currency replaces it when that value is not empty.
			testaIntrastat.DivisaControvalore = CurrentUserContext.DivisaBase(UserContext.Current);
			Anagrafica anagraficaDocumento;
			if ((TipoRegistro)parametriGenerazione.TipoRegistro == TipoRegistro.Acquisti)
			{
				// On purchases the registry is loaded as a supplier so its Intrastat currency can
				// be read; the cast below relies on GetAnagraficaFornitore returning that type.
				anagraficaDocumento = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, parametriGenerazione.IdAnagrafica);
				if (((AnagraficaFornitore)anagraficaDocumento).DivisaControvaloreIntra != string.Empty)
					testaIntrastat.DivisaControvalore = ((AnagraficaFornitore)anagraficaDocumento).DivisaControvaloreIntra;
			}
			else
			{
				anagraficaDocumento = AlbeTorCommon.GetAnagrafica(AlbeTor, parametriGenerazione.IdAnagrafica);
			}

			var nazioneDocumento = AlbeTorCommon.GetNazione(AlbeTor, anagraficaDocumento.Nazione);
			var causaleIntrastat = AlbeTorIntrastat.GetCausaliIntrastat(AlbeTor, parametriGenerazione.CausaleIntrastat);

			testaIntrastat.CodiceIva = anagraficaDocumento.PartitaIva;
			testaIntrastat.Stato = nazioneDocumento.ISO;			
			testaIntrastat.Rettifica = GetValoreRettificaDaCausale(parametriGenerazione);
			testaIntrastat.MonetaEuro = nazioneDocumento.MonetaEuro;
			testaIntrastat.Divisa = parametriGenerazione.Divisa;
			testaIntrastat.TipoDocumento = parametriGenerazione.TipoDocumento;
			testaIntrastat.IdDocumento = parametriGenerazione.IdDocumento;
			testaIntrastat.IdIntrastat = parametriGenerazione.IdIntrastat;
			if ((TipoRegistro)parametriGenerazione.TipoRegistro == TipoRegistro.Acquisti)
				testaIntrastat.Elenco = TipoElencoIntrastat.Acquisti;
			else
				testaIntrastat.Elenco = TipoElencoIntrastat.Cessioni;
			testaIntrastat.DataDocumento = parametriGenerazione.DataDocumento;
			testaIntrastat.NumeroDocumento = parametriGenerazione.NumeroDocumento;

			// Regeneration discards the manual flag, so the period, expenses and totals below are
			// recomputed from the document.
			if (parametriGenerazione.Rigenera)
			{
				testaIntrastat.Manuale = false;
			}

			if (!testaIntrastat.Manuale)
			{

				// When the user changed the period by hand, only the periodicity is re-read for
				// that period. The Periodicita array is indexed by month minus one, so Mese = 3
				// reads index 2. With no month, the first month of the stored quarter is used.
				if (testaIntrastat.PeriodoModificato)
				{
					if (testaIntrastat.Mese != 0)
						testaIntrastat.Periodicita = parametriIntrastat.Periodicita(testaIntrastat.Elenco)[testaIntrastat.Mese - 1];
					else
						testaIntrastat.Periodicita = parametriIntrastat.Periodicita(testaIntrastat.Elenco)[DateUtility.PrimoMeseTrimestre(testaIntrastat.Trimestre) - 1];

				}
				else
				{
					// The reference date is the registration date or the document date, depending
					// on the yearly parameters. Its month picks the periodicity and sets year,
					// month and quarter.
					var competenzaIntrastat = (parametriIntrastat.CompetenzaIntrastatDaDataRegistrazione ? parametriGenerazione.DataRegistrazione : parametriGenerazione.DataDocumento);

			
					testaIntrastat.Periodicita = parametriIntrastat.Periodicita(testaIntrastat.Elenco)[competenzaIntrastat.Month - 1];
					testaIntrastat.Anno = (short)competenzaIntrastat.Year;

					if (testaIntrastat.Periodicita == TipoPeriodicitaIntrastat.Mensile)
					{
						testaIntrastat.Mese = (short)competenzaIntrastat.Month;
						testaIntrastat.Trimestre = 0;
					}
					else
					{
						// For non-monthly periodicity both Mese and Trimestre are kept, so later
						// checks and the register lookup in CheckUpdateTesta still find a month.
						testaIntrastat.Mese = (short)competenzaIntrastat.Month;
						testaIntrastat.Trimestre = (short)DateUtility.PeriodoTrimestre(competenzaIntrastat.Month);
					}
				}

				testaIntrastat.SpeseConsegna = parametriGenerazione.SpeseConsegna;
				testaIntrastat.PercentualeSpese = causaleIntrastat.SpeseSpedizione;
				// Part of the delivery expenses is spread onto the rows by the reason code's
				// percentage, rounded by the base currency. For example, 200 of expenses at 25
				// percent gives 50.
				testaIntrastat.SpeseConsegnaRipartite = parametriGenerazione.CambioDocumento.ValutaBase.Arrotonda((testaIntrastat.SpeseConsegna * testaIntrastat.PercentualeSpese) / 100);
				testaIntrastat.TipoRipartizioneSpese = causaleIntrastat.TipoRipartizione;
				// Falls back to the document total only when the row total is exactly zero.
				testaIntrastat.Totale = (parametriGenerazione.TotaleRighe == decimal.Zero ? parametriGenerazione.Totale : parametriGenerazione.TotaleRighe);
			}

			// Rows are built only when the calling document type is the one that generates the
			// Intrastat; otherwise only the head and its totals are refreshed.
			if (parametriGenerazione.TipoDocumentoChiamante == parametriGenerazione.TipoDocumentoGenerante)
			{
				GeneraRighe(ref testaIntrastat, parametriGenerazione, parametriIntrastat, anagraficaDocumento, nazioneDocumento, causaleIntrastat, testaIntrastat.Periodicita, testaIntrastat.DivisaControvalore, nazione.ISO, parametriAzienda.Provincia);
			}

			testaIntrastat.CalcolaTotali();

			return testaIntrastat;
		}

		/// <summary>
		/// A head is a correction only for credit notes or expense refunds whose reason code is
		/// marked as a correction. Any other type, or a reason code that is not found, gives false.
		/// </summary>
		private bool GetValoreRettificaDaCausale(ParametriGenerazioneIntrastat parametriIntrastat)
		{
			if (parametriIntrastat.TipoDocumentoGenerante == TipologiaDocumento.NotaDiCredito || parametriIntrastat.TipoDocumentoGenerante == TipologiaDocumento.RimborsoSpese )
			{
				var causaleIntrastat = AlbeTorIntrastat.GetCausaliIntrastat(AlbeTor, parametriIntrastat.CausaleIntrastat);
				if (causaleIntrastat != null)
					return causaleIntrastat.Rettifica;
			}
			return false;
		}

		/// <summary>
		/// Imposta id intrastat sulle righe
		/// </summary>
		/// <param name="testaIntrastat"></param>
		public void PrepareUpdate(TestaIntrastat testaIntrastat)
		{
			// Takes the next value of the COGIntrastat counter, so every call gives a new head id.
			// The head becomes Added and every row is re-linked to that id before Update writes
			// them.
			var idIntrastat = GetNextIdIntrastat();
			testaIntrastat.IdIntrastat = idIntrastat;
			testaIntrastat.State = EntityState.Added;
			foreach (RigaIntrastatBeni riga in testaIntrastat.Beni)
			{
				riga.IdIntrastat = testaIntrastat.IdIntrastat;
			}
			foreach (RigaIntrastatServizi riga in testaIntrastat.Servizi)
			{
				riga.IdIntrastat = testaIntrastat.IdIntrastat;
			}
		}


		/// <summary>
		/// Imposta id intrastat sulle righe
		/// </summary>
		/// <param name="testaIntrastat"></param>
		public void PrepareUpdateCallOff(TestaIntrastat testaIntrastat)
		{
			// Does the same steps as PrepareUpdate: new counter id, head marked Added, id copied
			// onto every goods and service row.
			var idIntrastat = GetNextIdIntrastat();
			testaIntrastat.IdIntrastat = idIntrastat;
			testaIntrastat.State = EntityState.Added;
			foreach (RigaIntrastatBeni riga in testaIntrastat.Beni)
			{
				riga.IdIntrastat = testaIntrastat.IdIntrastat;
			}
			foreach (RigaIntrastatServizi riga in testaIntrastat.Servizi)
			{
				riga.IdIntrastat = testaIntrastat.IdIntrastat;
			}
		}

		/// <summary>
		/// Collects messages into messageList instead of throwing. Head, goods and service checks
		/// run only when parameters exist for the year; otherwise the only message is the warning
		/// from VerificaParametriIntrastat.
		/// </summary>
		public void CheckUpdate(MessageList messageList, decimal totaleRigheDocumento, decimal speseConsegnaVB, int anno, TestaIntrastat testaIntrastat, string causaleIntastat)
		{
			var parametriIntrastat = VerificaParametriIntrastat(messageList,anno);
			if (parametriIntrastat.IsValid)
			{
				CheckUpdateTesta(messageList, totaleRigheDocumento, speseConsegnaVB, testaIntrastat, causaleIntastat);

				CheckUpdateBeni(messageList, testaIntrastat, parametriIntrastat);

				CheckUpdateServizi(messageList, testaIntrastat);
			}
		}

		/// <summary>
		/// Checks a call-off stock table, whose name is joined into the SQL text, with three
		/// counts. Operation type 3 must fill both new-recipient country and VAT code. Other types
		/// must leave both empty. No VAT code may exceed 12 characters. Each rule adds at most one
		/// error, however many records break it.
		/// </summary>
		public void CheckUpdateCallOffStock(DataDB db, MessageList messageList, int anno, string tableName)
		{
			var parametriIntrastat = VerificaParametriIntrastat(messageList, anno);
			if (parametriIntrastat.IsValid)
			{
				var cmdText = new StringBuilder();
				cmdText.Append(@"SELECT Count(*) FROM " + tableName + @"
                            WHERE TipoOperazione = 3 AND 
                            (isnull(CodPaeseNuovoDestinatario,'') = '' 
                            OR  isnull(CodiceIvaNuovoDestinatario,'') = '')");
				// The count from ExecuteScalar is unboxed straight to int, so the query must
				// return an integer count.
				var result = (int)db.ExecuteScalar(cmdText.ToString());
				if (result > 0)
				{
					messageList.Add(new Pellarex.EstroAF.MessageItem(@"Intrastat: Le colonne Stato Nuovo Destinatario e Codice Iva Nuovo Destinatario non risultano compilate per uno o più record con Tipo Operazione = 3", -1, MessageType.Error));
				}

				// The same builder is cleared and reused for each query.
				cmdText.Clear();
				cmdText.Append(@"SELECT Count(*) FROM " + tableName + @"
                            WHERE TipoOperazione <> 3 AND 
                            (isnull(CodPaeseNuovoDestinatario,'') <> '' 
                            OR  isnull(CodiceIvaNuovoDestinatario,'') <> '')");
				result = (int)db.ExecuteScalar(cmdText.ToString());
				if (result > 0)
				{
					messageList.Add(new Pellarex.EstroAF.MessageItem(@"Intrastat: Il Tipo Operazione 1 e 2 non richiede la compilazione delle colonne Stato Nuovo Destinatario e Codice Iva Nuovo Destinatario", -1, MessageType.Error));
				}

				//Controllo che i Codici Iva non superino i 12 caratteri
				cmdText.Clear();
				cmdText.Append(@"SELECT Count(*)  FROM " + tableName + @" where LEN(CodiceIvaDestinatario) > 12 or LEN(CodiceIvaNuovoDestinatario) > 12");
				result = (int)db.ExecuteScalar(cmdText.ToString());
				if (result > 0)
				{
					messageList.Add(new Pellarex.EstroAF.MessageItem(@"Intrastat: Le colonne Codice Iva possono conterene massimo 12 caratteri", -1, MessageType.Error));
				}
			}
		}

		/// <summary>
		/// Warns, without blocking, when the stamped register of the period already records the
		/// purchase or sales Intrastat as printed. Purchases are looked up in the purchase
		/// register, sales in the summary register.
		/// </summary>
		public void CheckAllowAction(MessageList messageList, Int16 anno, Int16 periodo, TipoElencoIntrastat tipoElenco)
		{				
			var registriBollati = AlbeTorContabilita.GetRegistriBollati(AlbeTor, anno, periodo, tipoElenco == TipoElencoIntrastat.Acquisti ? TipoRegistro.Acquisti : TipoRegistro.Riepilogativo, string.Empty, false);
			if (registriBollati != null)
			{
				if ((tipoElenco == TipoElencoIntrastat.Acquisti && registriBollati.IntrastatAcquistiStampato) || (tipoElenco == TipoElencoIntrastat.Cessioni && registriBollati.IntrastatCessioniStampato))
					messageList.Add(new Pellarex.EstroAF.MessageItem("Il file Intrastat del periodo selezionato è già stato generato in definitivo", -1, MessageType.Warning));
			}
		}

		/// <summary>
		/// Moves heads attached to a prima nota, stored with TipoDocumento 21 (the same type
		/// RecuperaIdIntrastat uses to join IdDoc to IdPrimaNota), onto the given linked document.
		/// </summary>
		public void ModificaIntrastat(DataDB db, int idPrimaNota, TipologiaDocumento tipoDocumentoCollegato, int idDocumentoCollegato)
		{
			var parameters = new DataParameters();
			parameters.Add(new DataParameter("@idDocumentoCollegato", DataType.Int, idDocumentoCollegato));
			parameters.Add(new DataParameter("@tipoDocumentoCollegato", DataType.Int, tipoDocumentoCollegato));
			parameters.Add(new DataParameter("@idPrimaNota", DataType.Int, idPrimaNota));
			db.ExecuteCommand("UPDATE COGIntrastat SET IdDoc = @idDocumentoCollegato, TipoDocumento = @tipoDocumentoCollegato WHERE IdDoc = @idPrimaNota AND TipoDocumento = 21", parameters);
		}

		/// <summary>
		/// Deletes by document through the stored procedure. Unused keys are passed as 0 and
		/// call-off stock as false, so one procedure serves both overloads.
		/// </summary>
		public void Delete(DataDB db, TipologiaDocumento tipoDocumento, int idDocumento)
		{
			var parameters = new DataParameters();
			parameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
			parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
			parameters.Add(new DataParameter("@idIntrastat", DataType.Int, 0));
			parameters.Add(new DataParameter("@CallOffStock", DataType.Boolean, false));
			db.ExecuteStoredProc("COGIntrastat_Delete", parameters);
		}

		/// <summary>
		/// Deletes by Intrastat id, passing 0 for the document keys and forwarding the call-off
		/// stock flag.
		/// </summary>
		public void Delete(DataDB db, int idIntrastat, bool callOffStock)
		{

			var parameters = new DataParameters();
			parameters.Add(new DataParameter("@idDocumento", DataType.Int, 0));
			parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, 0));
			parameters.Add(new DataParameter("@idIntrastat", DataType.Int, idIntrastat));
			parameters.Add(new DataParameter("@callOffStock", DataType.Boolean, callOffStock));
			db.ExecuteStoredProc("COGIntrastat_Delete", parameters);
		}

		#endregion

		#region Metodi Privati

		private int GetNextIdIntrastat()
		{
			return GetNextCounter("COGIntrastat");
		}

		/// <summary>
		/// Loads goods and service rows of the head in parameters and recalculates totals. Goods
		/// amounts are returned as absolute values when the head is tied to a document. On heads
		/// without a document (IdDocumento = 0) Importo keeps its stored sign but is negated for
		/// corrections, and ImportoValuta is read as stored.
		/// </summary>
		private TestaIntrastat ReadRighe(DataDB db, TestaIntrastat testaIntrastat, DataParameters parameters)
		{
			var cmdText = new StringBuilder();
			if (testaIntrastat.IdDocumento == 0)
			{
				cmdText.Append("SELECT COGIntrastat.IdIntra, NrRiga, ImportoLire = CASE WHEN COGIntrastat.Rettifica = 1 THEN ImportoLire * -1 ELSE ImportoLire END, ImportoValuta = ImportoValuta, CodNatura, CodNomenclatura, ");
			}
			else
			{
				cmdText.Append("SELECT COGIntrastat.IdIntra, NrRiga, ImportoLire = ABS(ImportoLire), ImportoValuta = ABS(ImportoValuta), CodNatura, CodNomenclatura, ");
			}
			// Mass, supplementary units and statistical amount are always returned as absolute
			// values, whatever the head.
			cmdText.Append("MassaNetta = ABS(MassaNetta), UnSuppl = ABS(UnSuppl), ImportoStatistico = ABS(ImportoStatistico) , ");
			cmdText.Append("IdCondConsegna, CodModoTrasporto, CodPaeseProven, CodPaeseOrigine, CodPaeseDestinazione, ProvDestinazione, ProvOrigine, ");
			cmdText.Append("RigaIntraManuale, LinkIdRiga, AnnoRif, TrimestreRif, MeseRif, SpeseRipartite, CodNaturaB ");
			cmdText.Append("FROM COGIntrastatBeni ");
			cmdText.Append("LEFT JOIN COGIntrastat ON COGIntrastat.IdIntra = COGIntrastatBeni.IdIntra ");
			cmdText.Append("WHERE COGIntrastat.IdIntra = @idIntrastat");
			testaIntrastat.Beni = db.ExecuteRead<List<RigaIntrastatBeni>>(cmdText.ToString(), parameters);
			// Service rows are read as stored, with no sign handling.
			testaIntrastat.Servizi = db.ExecuteRead<List<RigaIntrastatServizi>>("SELECT * FROM COGIntrastatServizi WHERE IdIntra = @idIntrastat", parameters);

			testaIntrastat.CalcolaTotali();

			return testaIntrastat;
		}

		/// <summary>
		/// Genera le righe beni di una riga documento
		/// </summary>
		private void GeneraBeni(ref TestaIntrastat testaIntrastat, ParametriGenerazioneIntrastatRiga rigaDocumento, decimal importo, decimal importoValuta, ProdottiIntrastat articolo, CausaliIntrastat causale, Nazioni nazione, ParametriIntrastat parametriIntrastat, string provinciaAzienda, bool valoreStatiticoObbligatorio)
		{
			// Builds or refreshes the goods row for one document row and appends it to
			// testaIntrastat.Beni. A manual row already linked to the same document row is left
			// untouched and not added again.
			DatiIntrastat datiIntrastatRiga = null;
			RigaIntrastatBeni rigaIntrastatBeniCollegata = null;
			Boolean messoDaRigaIntrastat = false;
			decimal massaNetta;
			massaNetta = default(decimal);

			//-- Cerca in righeIntrastat vere e proprie
			var rigaIntrastat = testaIntrastat.Beni.Where(a => a.RigaDocumentoCollegata == rigaDocumento.IdRiga).FirstOrDefault();

			if (rigaIntrastat == null)
				rigaIntrastat = new RigaIntrastatBeni();

			if (rigaIntrastat.RigaManuale == false)
			{
				// Row numbers continue from the last row in the list. An empty list gives 1, and a
				// last row numbered 4 gives 5.
				if (testaIntrastat.Beni.Count == 0)
					rigaIntrastat.NumeroRiga = 1;
				else
				{
					rigaIntrastat.NumeroRiga = testaIntrastat.Beni.LastOrDefault().NumeroRiga;
					rigaIntrastat.NumeroRiga++;
				}

				rigaIntrastat.RigaDocumentoCollegata = (short)rigaDocumento.IdRiga;
				rigaIntrastat.Importo = importo;
				// ImportoDocumento keeps the document amount, even though Importo may be replaced
				// by the linked Intrastat amount below.
				rigaIntrastat.ImportoDocumento = importo;

				// Only rows coming from a DDT or an issued, deferred or pro forma invoice inherit
				// data from that document's Intrastat, found through its prima nota. The linked
				// row is matched by IdRigaCollegata.
				if (rigaDocumento.IdDocumentoCollegato != 0)
				{
					// se DDT o Fattura preleva dati da intrastat collegato
					if (rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.DDT ||
						rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.FatturaDifferita ||
						rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.FatturaProforma ||
						rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.FatturaEmessa
						)
					{
						var idIntrastat = RecuperaIdIntrastat(rigaDocumento.TipoDocumentoCollegato, rigaDocumento.IdDocumentoCollegato);
						datiIntrastatRiga = AlbeTorIntrastat.GetIntrastat(AlbeTor, idIntrastat);
						if (datiIntrastatRiga.IsValid)
						{
							rigaIntrastatBeniCollegata = datiIntrastatRiga.Testa.Beni.Where(a => a.RigaDocumentoCollegata == (Int16)rigaDocumento.IdRigaCollegata).FirstOrDefault();

							if (rigaIntrastatBeniCollegata != null)
							{
								// A correction takes its reference period from the linked head:
								// month for monthly declarations, quarter otherwise. Delivery,
								// transport and place data are not copied here.
								if (testaIntrastat.Rettifica)
								{
									rigaIntrastat.AnnoRiferimento = datiIntrastatRiga.Testa.Anno;
									if (datiIntrastatRiga.Testa.Periodicita == TipoPeriodicitaIntrastat.Mensile)
									{
										rigaIntrastat.MeseRiferimento = datiIntrastatRiga.Testa.Mese;
									}
									else
									{
										rigaIntrastat.TrimestreRiferimento = datiIntrastatRiga.Testa.Trimestre;
									}
									// For state "SM", currency and statistical amounts are zeroed
									// here and in the fallback branch below.
									if (testaIntrastat.Stato == "SM")
									{
										rigaIntrastat.ImportoValuta = decimal.Zero;
										rigaIntrastat.ImportoStatistico = decimal.Zero;
										rigaIntrastat.ImportoStatisticoDocumento = decimal.Zero;
									}
									else
									{
										rigaIntrastat.ImportoValuta = importoValuta;
										// The statistical amount is copied from the linked row
										// only when statistical values are required for this list;
										// otherwise the row keeps its previous value.
										if (valoreStatiticoObbligatorio)
										{
											rigaIntrastat.ImportoStatistico = rigaIntrastatBeniCollegata.ImportoStatistico;
											rigaIntrastat.ImportoStatisticoDocumento = rigaIntrastatBeniCollegata.ImportoStatisticoDocumento;
										}
									}

								}
								else
								{
									rigaIntrastat.CondizioneConsegna = rigaIntrastatBeniCollegata.CondizioneConsegna;
									rigaIntrastat.ImportoValuta = rigaIntrastatBeniCollegata.ImportoValuta;
									rigaIntrastat.ImportoStatistico = rigaIntrastatBeniCollegata.ImportoStatistico;
									rigaIntrastat.ImportoStatisticoDocumento = rigaIntrastatBeniCollegata.ImportoStatisticoDocumento;
									rigaIntrastat.ModalitaTrasporto = rigaIntrastatBeniCollegata.ModalitaTrasporto;

									rigaIntrastat.PaeseDestinazione = rigaIntrastatBeniCollegata.PaeseDestinazione;
									rigaIntrastat.PaeseOrigine = rigaIntrastatBeniCollegata.PaeseOrigine;
									rigaIntrastat.PaeseProvenienza = rigaIntrastatBeniCollegata.PaeseProvenienza;

									rigaIntrastat.ProvinciaDestinazione = rigaIntrastatBeniCollegata.ProvinciaDestinazione;
									rigaIntrastat.ProvinciaOrigine = rigaIntrastatBeniCollegata.ProvinciaOrigine;

									// Mass and supplementary units are inherited only when the
									// current head is monthly.
									if (testaIntrastat.Periodicita == TipoPeriodicitaIntrastat.Mensile)
									{
										rigaIntrastat.UnitaSupplementare = rigaIntrastatBeniCollegata.UnitaSupplementare;
										rigaIntrastat.MassaNetta = rigaIntrastatBeniCollegata.MassaNetta;
									}
								}

								// Nature, nomenclature and the base-currency amount always come
								// from the linked row when one is found, replacing the document
								// amount set above.
								rigaIntrastat.Natura = rigaIntrastatBeniCollegata.Natura;
								rigaIntrastat.Nomenclatura = rigaIntrastatBeniCollegata.Nomenclatura;
								rigaIntrastat.Importo = rigaIntrastatBeniCollegata.Importo;
								messoDaRigaIntrastat = true;
							}
						}

					}
				}

				// Reached when there is no usable linked row. Data then comes from the product
				// record and the reason code.
				if (!messoDaRigaIntrastat)
				{
					if (rigaDocumento.Articolo != string.Empty)
					{
						rigaIntrastat.Nomenclatura = articolo.Nomenclatura;
					}
					rigaIntrastat.Natura = causale.Natura;
					// NaturaB is filled only when statistical values are enabled for this list;
					// otherwise it is cleared so the NaturaB check does not apply.
					if (testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni && parametriIntrastat.Cessioni_ValoriStatistici || testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && parametriIntrastat.Acquisti_ValoriStatistici)
					{
						rigaIntrastat.NaturaB = causale.NaturaB;
					}
					else
					{
						rigaIntrastat.NaturaB = string.Empty;
					}
					if (testaIntrastat.Stato == "SM")
					{
						rigaIntrastat.ImportoValuta = decimal.Zero;
						rigaIntrastat.ImportoStatistico = decimal.Zero;
						rigaIntrastat.ImportoStatisticoDocumento = decimal.Zero;
						rigaIntrastat.CondizioneConsegna = 0;
						rigaIntrastat.MassaNetta = 0;
						rigaIntrastat.ModalitaTrasporto = string.Empty;
						rigaIntrastat.PaeseDestinazione = string.Empty;
						rigaIntrastat.PaeseOrigine = string.Empty;
						rigaIntrastat.PaeseProvenienza = string.Empty;
						rigaIntrastat.ProvinciaDestinazione = string.Empty;
						rigaIntrastat.ProvinciaOrigine = string.Empty;
						rigaIntrastat.UnitaSupplementare = 0;
					}
					else
					{
						rigaIntrastat.ImportoValuta = importoValuta;
						if (valoreStatiticoObbligatorio)
						{
							// The statistical amount falls back to the row's net base-currency
							// amount when the document row has no statistical amount.
							rigaIntrastat.ImportoStatistico = (rigaDocumento.ImportoStatistico == decimal.Zero ? rigaDocumento.ImportoNettoRigaVB : rigaDocumento.ImportoStatistico); //imposta valore statistico con importo in valuta
							rigaIntrastat.ImportoStatisticoDocumento = (rigaDocumento.ImportoStatistico == decimal.Zero ? rigaDocumento.ImportoNettoRigaVB : rigaDocumento.ImportoStatistico); //imposta valore statistico con importo in valuta
						}
						rigaIntrastat.ModalitaTrasporto = causale.ModalitaTrasporto;
						rigaIntrastat.CondizioneConsegna = causale.CondizioneConsegna;
						if (testaIntrastat.Periodicita == TipoPeriodicitaIntrastat.Mensile)
						{
							// The divisor is the product's weight ratio, else the yearly
							// parameter's, else 1, so a zero ratio never divides. For example,
							// PesoNetto 12.6 with ratio 1 gives 13.
							massaNetta = rigaDocumento.PesoNetto / ((articolo.RapportoPesoKGMassaNetta == decimal.Zero) ? ((parametriIntrastat.RapportoPesoKGMassaNetta == decimal.Zero) ? decimal.One : parametriIntrastat.RapportoPesoKGMassaNetta) : articolo.RapportoPesoKGMassaNetta);
							// A positive mass that rounds to 0 is raised to 1. For example, 0.3 kg
							// would otherwise become 0 and fail the mass check in CheckUpdateBeni.
							if (Convert.ToInt32(massaNetta) == 0 && massaNetta != decimal.Zero)
								rigaIntrastat.MassaNetta = 1;
							else
								rigaIntrastat.MassaNetta = Convert.ToInt32(massaNetta);

							// The single & evaluates both sides. Units are base quantity divided
							// by the conversion factor to the product's supplementary unit,
							// truncated by Convert.ToInt32 rounding. They are left 0 when there is
							// no product or no unit.
							if (rigaDocumento.Articolo != string.Empty & !String.IsNullOrWhiteSpace(articolo.UnitaSupplementare))
								rigaIntrastat.UnitaSupplementare = Convert.ToInt32(rigaDocumento.QuantitaBase / mArticoloMagazzinoDAL.FattConvUnMis(rigaDocumento.Articolo, articolo.UnitaSupplementare));
							else
								rigaIntrastat.UnitaSupplementare = 0;
						}
						// Sales take the destination country from the customer's nation and the
						// origin province from the product. Purchases take the provenance country
						// from the supplier's nation and the destination province from the
						// company.
						if (testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni)
						{
							rigaIntrastat.PaeseDestinazione = nazione.ISO;
							rigaIntrastat.ProvinciaOrigine = articolo.ProvinciaOrigine;
						}
						else
						{
							rigaIntrastat.PaeseProvenienza = nazione.ISO;
							rigaIntrastat.ProvinciaDestinazione = provinciaAzienda;
						}
						rigaIntrastat.PaeseOrigine = AlbeTorCommon.GetNazione(AlbeTor, articolo.PaeseOrigine).ISO;
					}
				}

				testaIntrastat.Beni.Add(rigaIntrastat);
			}
		}

		/// <summary>
		/// Finds the Intrastat id of a document through its prima nota. Passive-cycle types are
		/// read from PASDocTeste and all others from ATTDocTeste. The query runs on a newly created
		/// connection.
		/// </summary>
		private int RecuperaIdIntrastat(TipologiaDocumento tipoDocumento, int idDocumento)
		{
			var db = DataDBFactory.DBCreate();
			var cmdText = new StringBuilder();
			cmdText.AppendFormat("SELECT IdIntra from {0} D INNER JOIN COGPrimeNoteTeste P", UtilityGestionale.TipoFamiglia(tipoDocumento) == TipoFamigliaDocumento.CicloPassivo ? "PASDocTeste" : "ATTDocTeste");
			cmdText.Append(" ON D.TipoDocumento = P.TipoDocumento AND D.IdDoc = P.IdDoc");
			cmdText.Append(" INNER JOIN COGIntrastat I ON P.IdPrimaNota = I.IdDoc AND I.TipoDocumento = 21");
			cmdText.Append(" WHERE D.TipoDocumento = @tipoDocumento AND D.IdDoc = @idDocumento");
			var parameters = new DataParameters();
			parameters.Add(new DataParameter("@idDocumento", DataType.Int, idDocumento));
			parameters.Add(new DataParameter("@tipoDocumento", DataType.Int, tipoDocumento));
			return db.ExecuteScalar<int>(cmdText.ToString(), parameters);
		}

		private TestaIntrastat GeneraRighe(ref TestaIntrastat testaIntrastat, ParametriGenerazioneIntrastat parametriGenerazione, ParametriIntrastat parametriIntrastat, Anagrafica anagrafica, Nazioni nazione, CausaliIntrastat causale, TipoPeriodicitaIntrastat periodicita, string divisaIntrastat, string isoAzienda, string provinciaAzienda)
		{
			var isDocumentoDDT = false;
			// Must be set before the loop below, because GeneraBeni converts quantities through
			// this data layer.
			mArticoloMagazzinoDAL = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
			var capoziceIntra = false;
			// With non-short-circuit operators, & binds tighter than |, so this reads (purchases
			// AND statistical values) OR (sales AND statistical values). The flag marks whether
			// statistical values are required for this list.
			if (testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti & parametriIntrastat.Acquisti_ValoriStatistici | testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni & parametriIntrastat.Cessioni_ValoriStatistici)
			{
				capoziceIntra = true;
			}

			//provvediamo ad azzerare le righe se si devono rigenerare
			if (parametriGenerazione.Rigenera == true)
			{
				// Regeneration drops every goods row. Otherwise only generated rows go and manual
				// rows are kept, which GeneraBeni then skips.
				testaIntrastat.Beni.Clear();
			}
			else
			{
				testaIntrastat.Beni.RemoveAll(a => a.RigaManuale == false);
			}

			// When goods generation is disabled, the goods section is emptied, including manual
			// rows.
			if (parametriGenerazione.NoIntraBis == true)
			{
				testaIntrastat.Beni.Clear();
			}

			//provvediamo ad azzerare le righe se si devono rigenerare
			if (parametriGenerazione.Rigenera == true)
			{
				testaIntrastat.Servizi.Clear();
			}
			else
			{
				testaIntrastat.Servizi.RemoveAll(a => a.RigaManuale == false);
			}

			// Same rule for services: disabling them empties the whole section.
			if (parametriGenerazione.NoIntraQuater == true)
				testaIntrastat.Servizi.Clear();

			//-- Riparto su tutte le righe merce e spese
			foreach (var rigaDocumento in parametriGenerazione.RigheDocumento.Where(a => a.TipoRiga == TipoRigaDocumento.Articolo || a.TipoRiga == TipoRigaDocumento.ProdottoDichiarativo || a.TipoRiga == TipoRigaDocumento.Costo || a.TipoRiga == TipoRigaDocumento.Servizio))
			{
				isDocumentoDDT = false;
				if (rigaDocumento.TipoRiga == TipoRigaDocumento.Articolo || rigaDocumento.TipoRiga == TipoRigaDocumento.ProdottoDichiarativo)
				{
					isDocumentoDDT = true;
				}

				var articolo = AlbeTorCommon.GetProdottiIntrastat(AlbeTor, rigaDocumento.Articolo);
				// Products flagged to produce no Intrastat data are skipped entirely.
				if (!articolo.NonGenerareDatiIntrastat)
				{
					var importo = rigaDocumento.ImportoNettoRigaVB;
					decimal importoValuta = decimal.Zero;
					// A foreign-currency amount is computed only for purchases from a non-euro
					// nation whose Intrastat currency is set and differs from the base currency.
					// In all other cases it stays zero.
					if (testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && !nazione.MonetaEuro && divisaIntrastat != CurrentUserContext.DivisaBase(UserContext.Current) && !string.IsNullOrWhiteSpace(divisaIntrastat))
					{
						importoValuta = ControvalutaMonetaNonEuro(parametriGenerazione.CambioDocumento, divisaIntrastat, rigaDocumento.ImportoNettoRiga, parametriGenerazione.DataRegistrazione);
					}
					if (!isDocumentoDDT)
					{
						if (!parametriGenerazione.NoIntraQuater)
							GeneraServizi(ref testaIntrastat, rigaDocumento, importo, importoValuta, articolo, causale, nazione, isoAzienda, parametriIntrastat.SezioneDoganale);
					}
					else
					{
						if (!parametriGenerazione.NoIntraBis)
							GeneraBeni(ref testaIntrastat, rigaDocumento, importo, importoValuta, articolo, causale, nazione, parametriIntrastat, provinciaAzienda, capoziceIntra);
					}
				}
			}
			// Delivery expenses are spread only over goods rows, and only when some exist. The
			// Intrastat-currency rate is passed only when the head uses a non-base, non-euro
			// currency, and null otherwise.
			if (testaIntrastat.Beni.Count != 0)
			{
				Cambio cambioValutaIntrastat = null;
				if (!nazione.MonetaEuro && divisaIntrastat != CurrentUserContext.DivisaBase(UserContext.Current) && !string.IsNullOrWhiteSpace(divisaIntrastat))
				{
					cambioValutaIntrastat = AlbeTorCommon.GetCambio(AlbeTor, divisaIntrastat, parametriGenerazione.DataRegistrazione);
				}
				testaIntrastat.Beni = testaIntrastat.RipartisciSpeseConsegna(testaIntrastat.TipoRipartizioneSpese, testaIntrastat.SpeseConsegnaRipartite, testaIntrastat.Beni,
										parametriGenerazione.RigheDocumento, parametriGenerazione.CambioDocumento, capoziceIntra, causale.RipartisciSpeseConsegnaSuRigheIntra, cambioValutaIntrastat);
			}
				
			return testaIntrastat;
		}

		/// <summary>
		/// Genera le righe dei servizi di una riga documento
		/// </summary>
		private void GeneraServizi(ref TestaIntrastat testaIntrastat, ParametriGenerazioneIntrastatRiga rigaDocumento, decimal importo, decimal importoValuta, ProdottiIntrastat articolo, CausaliIntrastat causale, Pellarex.Common.Nazioni nazione, string isoAzienda, string sezioneDoganale)
		{
			// Builds or refreshes the service row for one document row, following the same
			// manual-row and numbering rules as GeneraBeni.
			var rigaIntrastat = testaIntrastat.Servizi.Where(a => a.RigaDocumentoCollegata == rigaDocumento.IdRiga).FirstOrDefault();
			RigaIntrastatServizi rigaIntrastatServiziCollegata = null;
			DatiIntrastat datiIntrastatRiga = null;
			Boolean messoDaRigaIntrastat = false;
			if (rigaIntrastat == null)
				rigaIntrastat = new RigaIntrastatServizi();

			if (rigaIntrastat.RigaManuale == false)
			{
				if (testaIntrastat.Servizi.Count == 0)
					rigaIntrastat.NumeroRiga = 1;
				else
				{
					rigaIntrastat.NumeroRiga = testaIntrastat.Servizi.LastOrDefault().NumeroRiga;
					rigaIntrastat.NumeroRiga++;
				}

				rigaIntrastat.RigaDocumentoCollegata = (short)rigaDocumento.IdRiga;
				rigaIntrastat.Importo = importo;
				rigaIntrastat.ImportoDocumento = importo;
				if (rigaDocumento.IdDocumentoCollegato != 0)
				{
					// se DDT o Fattura preleva dati da intrastat collegato
					if (rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.DDT ||
						rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.FatturaDifferita ||
						rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.FatturaProforma ||
						rigaDocumento.TipoDocumentoCollegato == TipologiaDocumento.FatturaEmessa
						)
					{
						var idIntrastat = RecuperaIdIntrastat(rigaDocumento.TipoDocumentoCollegato, rigaDocumento.IdDocumentoCollegato);
						datiIntrastatRiga = AlbeTorIntrastat.GetIntrastat(AlbeTor, idIntrastat);
						if (datiIntrastatRiga.IsValid)
						{
							rigaIntrastatServiziCollegata = datiIntrastatRiga.Testa.Servizi.Where(a => a.RigaDocumentoCollegata == (Int16)rigaDocumento.IdRigaCollegata).FirstOrDefault();
							if (rigaIntrastatServiziCollegata != null)
							{							
								if (testaIntrastat.Rettifica)
								{
									rigaIntrastat.AnnoRiferimento = datiIntrastatRiga.Testa.Anno;
								}
								// Rows inherited from a linked Intrastat get protocol and section
								// progressive reset to 0 and the customs section from the yearly
								// parameters. CheckUpdateServizi warns when these are empty on a
								// correction.
								rigaIntrastat.ProtocolloDichiarazione = 0;
								rigaIntrastat.ProgressivoSezione = 0;
								rigaIntrastat.SezioneDoganale = sezioneDoganale;
								rigaIntrastat.ServizioCPA = rigaIntrastatServiziCollegata.ServizioCPA;
								rigaIntrastat.ModalitaErogazione = rigaIntrastatServiziCollegata.ModalitaErogazione;
								rigaIntrastat.ModalitaIncasso = rigaIntrastatServiziCollegata.ModalitaIncasso;
								rigaIntrastat.PaesePagamento = rigaIntrastatServiziCollegata.PaesePagamento;								
								rigaIntrastat.Importo = rigaIntrastatServiziCollegata.Importo;
								// The foreign-currency amount is set only for purchases; sales
								// rows keep whatever ImportoValuta they had.
								if (testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti)
								{
									rigaIntrastat.ImportoValuta = importoValuta;
								}

								messoDaRigaIntrastat = true;
							}
						}

					}
				}

				if (!messoDaRigaIntrastat)
				{
					// dai dati dell'albero prodotti				
					if (rigaDocumento.Articolo != string.Empty)
					{
						rigaIntrastat.ServizioCPA = articolo.ServiziCPA;
					}
					rigaIntrastat.ModalitaErogazione = causale.ModalitaErogazione;
					rigaIntrastat.ModalitaIncasso = causale.ModalitaIncasso;

					// Sales use the company's country as payment country. Purchases use the
					// supplier nation's ISO2 code when present, otherwise its ISO code.
					if (testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni)
					{
						rigaIntrastat.PaesePagamento = isoAzienda;
					}
					else
					{
						rigaIntrastat.PaesePagamento = string.IsNullOrWhiteSpace(nazione.ISO2) ? nazione.ISO : nazione.ISO2;
						rigaIntrastat.ImportoValuta = importoValuta;
					}
				}
				
				testaIntrastat.Servizi.Add(rigaIntrastat);
			}
		}

		/// <summary>
		/// Turns a document amount into its base-currency value with the document's rate. It then
		/// converts that value with the rate of divisa valid on the registration date.
		/// </summary>
		private decimal ControvalutaMonetaNonEuro(Cambio cambioDocumento, string divisa, decimal importoValuta, DateTime dataRegistrazione)
		{
			return AlbeTorCommon.GetCambio(AlbeTor, divisa, dataRegistrazione).Controvalore(cambioDocumento.ControvaloreVB(importoValuta));
		}

		/// <summary>
		/// Effettua i controlli delle righe beni dell'intrastat
		/// </summary>
		/// <param name="messageList"></param>
		/// <param name="testaIntrastat"></param>
		/// <param name="parametriIntrastat"></param>
		private void CheckUpdateBeni(MessageList messageList, TestaIntrastat testaIntrastat, ParametriIntrastat parametriIntrastat)
		{
			// With no goods and no services, a single error is raised and the method returns; its
			// twin in CheckUpdateServizi adds a second error for the same case. With services
			// only, the goods checks are skipped.
			if (testaIntrastat.Beni.Count() == 0)
			{
				if (testaIntrastat.Servizi.Count() == 0)
				{
					messageList.Add(new MessageItem("Intrastat: La sezione dei Beni non risulta compilata", -1, MessageType.Error));
					return;
				}
			}
			else
			{
				if (testaIntrastat.Rettifica)
				{
					if (testaIntrastat.Beni.Where(a => a.AnnoRiferimento == 0).Count() > 0)
					{
						messageList.Add(new MessageItem("Intrastat Beni: Non è stato impostato l'anno di riferimento della rettifica", -1, MessageType.Error));
					}

					// A correction row needs exactly one of reference month and quarter. The two
					// checks below catch both missing and both set.
					if (testaIntrastat.Beni.Where(a => a.MeseRiferimento == 0 && a.TrimestreRiferimento == 0).Count() > 0)
					{
						messageList.Add(new MessageItem("Intrastat Beni: Non è stato impostato ne il mese ne il trimestre di riferimento della rettifica", -1, MessageType.Error));
					}

					if (testaIntrastat.Beni.Where(a => a.MeseRiferimento != 0 && a.TrimestreRiferimento != 0).Count() > 0)
					{
						messageList.Add(new MessageItem("Intrastat Beni: Non è possibile impostare sia il mese sia il trimestre di riferimento della rettifica", -1, MessageType.Error));
					}
				}

				// A zero base-currency amount is an error only outside purchases.
				if (testaIntrastat.Beni.Where(a => a.Importo == decimal.Zero).Count() > 0)
				{
					if (testaIntrastat.Elenco != TipoElencoIntrastat.Acquisti)
					{
						messageList.Add(new MessageItem("Intrastat: Non è stato impostato l'importo in valuta base", -1, MessageType.Error));
					}
				}

				if (testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.Nomenclatura)).Count() > 0)
				{
					messageList.Add(new MessageItem("Intrastat: Non è stato impostata la nomenclatura combinata", -1, MessageType.Error));
				}

				if (testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.Natura)).Count() > 0)
				{
					messageList.Add(new MessageItem("Intrastat: Non è stato impostata la natura di transazione", -1, MessageType.Error));
				}

				// The detail checks apply only to monthly, non-correction heads whose state is not
				// "SM".
				if (testaIntrastat.Stato != "SM" && !testaIntrastat.Rettifica)
				{
					if (testaIntrastat.Periodicita == TipoPeriodicitaIntrastat.Mensile)
					{
						if (testaIntrastat.Beni.Where(a => a.MassaNetta == 0).Count() > 0)
						{
							messageList.Add(new MessageItem("Intrastat: E' necessario impostare la massa netta", -1, MessageType.Error));
						}

						if (testaIntrastat.Beni.Where(a => a.UnitaSupplementare == 0).Count() > 0)
						{
							messageList.Add(new MessageItem("Intrastat: E' necessario impostare l'unità supplementare", -1, MessageType.Error));
						}
						if ((testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni && parametriIntrastat.Cessioni_ValoriStatistici &&
							testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.NaturaB)).Count() > 0)
							||
							(testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && parametriIntrastat.Acquisti_ValoriStatistici &&
							testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.NaturaB)).Count() > 0)
							)
						{
							messageList.Add(new MessageItem("Intrastat: Non è stata impostata la natura B", -1, MessageType.Error));
						}
						// Non-empty NaturaB values must parse as integers. The loop stops at the
						// first failure, so at most one message is added.
						foreach (RigaIntrastatBeni rigaIntrastatBeni in testaIntrastat.Beni.Where(a => !string.IsNullOrWhiteSpace(a.NaturaB)))
						{
							int naturaB;
							var lexResult = int.TryParse(rigaIntrastatBeni.NaturaB, out naturaB);
							if (!lexResult)
							{
								messageList.Add(new MessageItem("Intrastat: La natura B deve essere un valore numerico", -1, MessageType.Error));
								break;
							}
						}

						if (testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.PaeseOrigine)).Count() > 0)
						{
							messageList.Add(new MessageItem("Intrastat: Non è stato impostato il paese di origine", -1, MessageType.Error));
						}

						if (testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni)
						{
							if (testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.PaeseDestinazione)).Count() > 0)
							{
								messageList.Add(new MessageItem("Intrastat: Non è stato impostato il paese di destinazione", -1, MessageType.Error));
							}

							if (testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.ProvinciaOrigine)).Count() > 0)
							{
								messageList.Add(new MessageItem("Intrastat: Non è stato impostata la provincia di origine", -1, MessageType.Error));
								// Returning here ends the method.
								return;
							}
						}
						else
						{
							if (testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.PaeseProvenienza)).Count() > 0)
							{
								messageList.Add(new MessageItem("Intrastat: Non è stato impostato il paese di provenienza", -1, MessageType.Error));
							}

							if (testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.ProvinciaDestinazione)).Count() > 0)
							{
								messageList.Add(new MessageItem("Intrastat: Non è stato impostata la provincia di destinazione", -1, MessageType.Error));
							}

							// Statistical checks sit inside the purchase branch. Delivery
							// condition and transport are checked when statistical values are
							// enabled, and the statistical amount when its control flag is set.
							if (parametriIntrastat.IsValid)
							{
								if ((testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && parametriIntrastat.Acquisti_ValoriStatistici) || (testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni && parametriIntrastat.Cessioni_ValoriStatistici))
								{
									if (testaIntrastat.Beni.Where(a => a.CondizioneConsegna == 0).Count() > 0)
									{
										messageList.Add(new MessageItem("Intrastat: Non è stato impostata la condizione di consegna", -1, MessageType.Error));
									}

									if (testaIntrastat.Beni.Where(a => string.IsNullOrWhiteSpace(a.ModalitaTrasporto)).Count() > 0)
									{
										messageList.Add(new MessageItem("Intrastat: Non è stato impostata la modalità di trasporto", -1, MessageType.Error));
									}
								}

								if ((testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && parametriIntrastat.Acquisti_ControlloValoriStatistici) || (testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni && parametriIntrastat.Cessioni_ControlloValoriStatistici))
								{
									if (testaIntrastat.Beni.Where(a => a.ImportoStatistico == decimal.Zero).Count() > 0)
									{
										messageList.Add(new MessageItem("Intrastat: non è stato impostato l'importo statistico", -1, MessageType.Error));
									}
								}
							}							
						}						
					}
				}
			}
		}

		/// <summary>
		/// Effettua i controlli delle righe servizi dell'intrastat
		/// </summary>
		/// <param name="messageList"></param>
		/// <param name="testaIntrastat"></param>
		private void CheckUpdateServizi(MessageList messageList, TestaIntrastat testaIntrastat)
		{
			if (testaIntrastat.Servizi.Count() == 0)
			{
				if (testaIntrastat.Beni.Count() == 0)
				{
					messageList.Add(new MessageItem("Intrastat: La sezione dei Servizi non risulta compilata", -1, MessageType.Error));
					return;
				}
			}
			else
			{
				// For service corrections, missing year, customs section, section progressive or
				// protocol give warnings, not errors.
				if (testaIntrastat.Rettifica)
				{
					if (testaIntrastat.Servizi.Where(a => a.AnnoRiferimento == 0).Count() > 0)
					{
						messageList.Add(new MessageItem("Intrastat: Non è stato impostato l'anno di riferimento della rettifica", -1, MessageType.Warning));
					}

					if (testaIntrastat.Servizi.Where(a => string.IsNullOrWhiteSpace(a.SezioneDoganale)).Count() > 0)
					{
						messageList.Add(new MessageItem("Intrastat: Non è stato impostato il sezionale doganale", -1, MessageType.Warning));
					}

					if (testaIntrastat.Servizi.Where(a => a.ProgressivoSezione == 0).Count() > 0)
					{
						messageList.Add(new MessageItem("Intrastat: Non è stato impostato il progressivo sezione 3", -1, MessageType.Warning));
					}

					if (testaIntrastat.Servizi.Where(a => a.ProtocolloDichiarazione == 0).Count() > 0)
					{
						messageList.Add(new MessageItem("Intrastat: Non è stato impostato il protocollo dichiarazione", -1, MessageType.Warning));
					}
				}
				if (testaIntrastat.Servizi.Where(a => a.Importo < decimal.Zero).Count() > 0)
				{
					messageList.Add(new MessageItem("Intrastat: L'importo in EURO dei servizi non può essere negativo", -1, MessageType.Error));
				}

				if (testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti)
				{
					// Negative foreign-currency amounts are rejected only on purchases from
					// non-euro countries.
					if (testaIntrastat.Servizi.Where(a => a.ImportoValuta < decimal.Zero).Count() > 0 && !testaIntrastat.MonetaEuro)
					{
						messageList.Add(new MessageItem("Intrastat: L'importo in Valuta dei servizi non può essere negativo", -1, MessageType.Error));
					}
				}

				if (testaIntrastat.Servizi.Where(a => string.IsNullOrWhiteSpace(a.ServizioCPA)).Count() > 0)
				{
					messageList.Add(new MessageItem("Intrastat: Non è stato impostato il servizio CPA", -1, MessageType.Error));
				}

				if (testaIntrastat.Servizi.Where(a => string.IsNullOrWhiteSpace(a.ModalitaErogazione)).Count() > 0)
				{
					messageList.Add(new MessageItem("Intrastat: Non è stato impostata la modalità di erogazione", -1, MessageType.Error));
				}

				if (testaIntrastat.Servizi.Where(a => string.IsNullOrWhiteSpace(a.ModalitaIncasso)).Count() > 0)
				{
					messageList.Add(new MessageItem("Intrastat: Non è stato impostata la modalità di incasso", -1, MessageType.Error));
				}

				if (testaIntrastat.Servizi.Where(a => string.IsNullOrWhiteSpace(a.PaesePagamento)).Count() > 0)
				{
					messageList.Add(new MessageItem("Intrastat: Non è stato impostato il paese di pagamento", -1, MessageType.Error));
				}
			}
		}

		private void CheckUpdateTesta(MessageList messageList, decimal totaleRigheDocumento, decimal speseConsegnaVB, TestaIntrastat testaIntrastat, string causaleIntastat)
		{
			// Missing year, month for monthly or quarter for quarterly periods stops at the first
			// warning, so none of the later head checks run.
			if (testaIntrastat.Anno == 0)
			{
				messageList.Add(new MessageItem("Intrastat: Non è stato impostato l'anno", -1, MessageType.Warning));
				return;
			}
			if (testaIntrastat.Periodicita == TipoPeriodicitaIntrastat.Mensile && testaIntrastat.Mese == 0)
			{
				messageList.Add(new MessageItem("Intrastat: Non è stato impostato il mese", -1, MessageType.Warning));
				return;
			}
			if (testaIntrastat.Periodicita == TipoPeriodicitaIntrastat.Trimestrale && testaIntrastat.Trimestre == 0)
			{
				messageList.Add(new MessageItem("Intrastat: Non è stato impostato il trimestre", -1, MessageType.Warning));
				return;
			}

			// The register is looked up by Mese even for quarterly heads, which relies on
			// GeneraIntrastat storing the month there too.
			var registroBollatoRiepilogativo = AlbeTorContabilita.GetRegistriBollati(AlbeTor, testaIntrastat.Anno, testaIntrastat.Mese, testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti ? TipoRegistro.Acquisti : TipoRegistro.Riepilogativo, string.Empty, false);
			if (registroBollatoRiepilogativo != null)
			{
				if ((testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && registroBollatoRiepilogativo.IntrastatAcquistiStampato) || (testaIntrastat.Elenco == TipoElencoIntrastat.Cessioni && registroBollatoRiepilogativo.IntrastatCessioniStampato))
				{
					messageList.Add(new MessageItem("Il file Intrastat del periodo selezionato è già stato generato in definitivo", -1, MessageType.Warning));
				}
			}

			if (string.IsNullOrWhiteSpace(testaIntrastat.Stato))
			{
				// State is required on sales, and on purchases only when the head has services but
				// no goods.
				if (testaIntrastat.Elenco != TipoElencoIntrastat.Acquisti || (testaIntrastat.Elenco == TipoElencoIntrastat.Acquisti && testaIntrastat.Servizi.Count() != 0 && testaIntrastat.Beni.Count() == 0))
					messageList.Add(new MessageItem("Intrastat: Non è stato impostato lo stato", -1, MessageType.Error));
			}

			if (testaIntrastat.Elenco != TipoElencoIntrastat.Acquisti)
			{
				if ((testaIntrastat.Beni.Count() != 0 || testaIntrastat.Servizi.Count() != 0) && (string.IsNullOrWhiteSpace(testaIntrastat.CodiceIva)))
					messageList.Add(new MessageItem("Intrastat: Non è stato impostato il codice iva", -1, MessageType.Error));
			}

			// Service sections also require document number and date.
			if (testaIntrastat.Servizi.Count > 0 && string.IsNullOrWhiteSpace(testaIntrastat.NumeroDocumento))
			{
				messageList.Add(new MessageItem("Intrastat: Non è stato impostato il numero documento", -1, MessageType.Error));
			}

			if (testaIntrastat.Servizi.Count > 0 && DBHelper.IsNullDate(testaIntrastat.DataDocumento))
			{
				messageList.Add(new MessageItem("Intrastat: Non è stato impostato la data documento", -1, MessageType.Error));
			}


			// The total check runs only when a document total is supplied. The reason code's split
			// type is preferred over the head's. Example: rows 1000 and spread expenses 50 give
			// 1050, which must exactly equal the summed goods and service amounts; with
			// OmaggioConAddebito the expected total stays 1000.
			if (totaleRigheDocumento != decimal.Zero)
			{

				var causale = AlbeTorIntrastat.GetCausaliIntrastat(AlbeTor, causaleIntastat);

				decimal totaleInValutaBaseIntra = totaleRigheDocumento;
				if (causale.IsValid)
				{
					if (causale.TipoRipartizione != TipoRipartizioneSpeseIntrastat.OmaggioConAddebito)
					{
						totaleInValutaBaseIntra += testaIntrastat.SpeseConsegnaRipartite;
					}
				}
				else
				{
					if (testaIntrastat.TipoRipartizioneSpese != TipoRipartizioneSpeseIntrastat.OmaggioConAddebito)
					{
						totaleInValutaBaseIntra += testaIntrastat.SpeseConsegnaRipartite;
					}
				}

				if (totaleInValutaBaseIntra != (testaIntrastat.Beni.Sum(a => a.Importo) + testaIntrastat.Servizi.Sum(a => a.Importo)))
				{
					messageList.Add(new MessageItem("Il totale importo in valuta base intra è diverso dal totale imponibile del documento", -1, MessageType.Error));
				}
			}

		}

		/// <summary>
		/// Adds a warning carrying the year as placeholder argument when no parameters exist. The
		/// parameters are returned either way, so callers test IsValid.
		/// </summary>
		private ParametriIntrastat VerificaParametriIntrastat(MessageList messageList, int anno)
		{
			var parametriIntrastat = AlbeTorIntrastat.GetParametriIntrastat(AlbeTor, anno);
			if (!parametriIntrastat.IsValid)
			{
				messageList.Add(new MessageItem("Non sono stati definiti i parametri Intrastat per l'anno {0}", -1, MessageType.Warning, new string[] { anno.ToString() }));
			}
			return parametriIntrastat;
		}

		/// <summary>
		/// Only does something when the document and its supplier are both found. A non-empty
		/// supplier currency replaces the head's, and the supplier's nation always resets state and
		/// euro flag.
		/// </summary>
		private void ReadValutaFornitore(TestaIntrastat testaIntrastat)
		{
			DocumentoGenerico documentoGenerico = AlbeTorCommon.GetDocumentoGenerico(AlbeTor, testaIntrastat.TipoDocumento, testaIntrastat.IdDocumento);
			if (documentoGenerico.IsValid)
			{
				var anagraficaFornitore = AlbeTorCommon.GetAnagraficaFornitore(AlbeTor, documentoGenerico.IdAnagrafica);
				if (anagraficaFornitore.IsValid)
				{
					if (anagraficaFornitore.DivisaControvaloreIntra != string.Empty)
					{
						testaIntrastat.DivisaControvalore = anagraficaFornitore.DivisaControvaloreIntra;
					}
					ImpostaNazione(testaIntrastat, anagraficaFornitore);

				}
			}

		}

		/// <summary>
		/// Sets the head's state to the nation's ISO code and copies its euro flag, replacing the
		/// values read from the database.
		/// </summary>
		private void ImpostaNazione(TestaIntrastat testaIntrastat, AnagraficaFornitore anagraficaFornitore)
		{
			var nazione = AlbeTorCommon.GetNazione(AlbeTor, anagraficaFornitore.Nazione);
			testaIntrastat.Stato = nazione.ISO;
			testaIntrastat.MonetaEuro = nazione.MonetaEuro;
		}
		#endregion
	}
}
