/*
 * Base engine for incassi/pagamenti distinte. It loads a distinta into a pair of linked tables:
 * master rows grouped per anagrafica, conto, document type, currency and authorisation state, and
 * slave detail rows, joined on the Ordinamento key. From these tables it derives totals, currency
 * flags and the row count. On save it rewrites the distinta's closing rows in COGScadenze and
 * recomputes StatoDistinta from the master rows. On delete it removes those rows, or the prima
 * note generated from them, depending on the state. Every SQL helper reads the RigheScadenzeMS
 * table names, so RigheScadenzeMS must be created before any of them runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Pellarex.Contabilita;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Scadenziario;

namespace Pellarex.Distinte
{
    /// <summary>
    /// Abstract engine; concrete subclasses pass their item name through to the effetti engine and
    /// may override AggiornaRigheDettaglio and ComponiSQLDettaglioScadenze.
    /// </summary>
    public abstract class DistinteIncassiPagamentiEngine : DistinteIncassiPagamentiEffettiEngine
    {
        /// <summary>
        /// Set by CancellaPrimeNoteContabilizzazione, once for each contabilized prima nota row;
        /// after the loop it holds the engine of the last row processed.
        /// </summary>
        protected PrimaNotaEngine mPrimaNotaEngine;
		/// <summary>
		/// The prima nota entity read by mPrimaNotaEngine in the same loop; it is overwritten on
		/// each iteration.
		/// </summary>
		protected PrimaNotaContabileEntity mPrimaNotaEntity;

		#region costruttori

		protected DistinteIncassiPagamentiEngine(string item)
			: base(item)
		{ }

		#endregion

		#region proprietà

		/// <summary>
		/// Typed view of mBusinessEntity; the 'as' cast yields null if the business entity is of
		/// another type.
		/// </summary>
		protected DistinteIncassiPagamentiEntity Entity
		{
			get { return mBusinessEntity as DistinteIncassiPagamentiEntity; }
		}

		#endregion

		#region Read

		/// <summary>
		/// Builds a new, empty distinta: cassa defaults, today's exchange rate and date, empty row
		/// tables, the exercise of the distinta date and company flags.
		/// </summary>
		protected override AbstractActiveCardEntity Read()
		{
			base.Read();

			// Se ha come impostazione UsaContoCassaDefault reimposto i campi UsaContoCassa, ContoCassa e Divisa con i valori 
			// da impostazioni module
			if (Entity.Impostazioni.UsaContoCassaDefault)
			{
				// When the settings ask for the default cassa, the cassa account comes from the
				// settings and the currency is forced to the user's base currency.
				Entity.UsaContoCassa = true;
				Entity.ContoCassa = Entity.Impostazioni.ContoCassa;
				Entity.Divisa = CurrentUserContext.DivisaBase(UserContext.Current);
			}
				
			// Recupero il cambio alla data odierna leggibile su righe di scadenze
			Entity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor));

			// Imposto la data distinta a odierno
			Entity.DataDistinta = UserContext.Current.DataApplicazione;

			// IdDistinta is fixed at -1 here, the same value the keyed Read uses for a distinta
			// whose id is 0, so both code paths build their tables with the same filter.
			var tableRelations = new DataParameters();
            tableRelations.Add(new DataParameter("IdDistinta", DataType.Int, -1));

			// The master is filled by the grouped SQL and the slave by the detail SQL, both
			// filtered by IdDistinta. The two are linked by the string Ordinamento, which both
			// queries compose the same way, e.g. IdAnagrafica 15, IdDistinta 7, CodConto C01, type
			// 5, EUR, state 0 gives "15|7|C01|5|EUR|0".
			Entity.RigheScadenzeMS = CreateTempTable1N<RigaScadenzaDistinteRaggruppata,RigaScadenzaDistinteDettagliata>(
				"RigheScadenzeMS", GetSqlReadLetturaRaggruppate(), tableRelations, GetSqlReadLetturaDettaglio(), tableRelations,
				new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));

            // Paged list of the prima note produced by contabilizing this distinta;
            // CancellaPrimeNoteContabilizzazione walks this list.
            Entity.RighePrimeNoteContabilizzate = CreatePagedData<RigaPrimeNoteContabilizzate>("RighePrimeNoteContabilizzate", tableRelations);

			Entity.DataFixing = UserContext.Current.DataApplicazione;

			// Recupero l'esercizio data a cui fa riferimento la distinta
			Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataDistinta));

			// Recupero le proprietà dei documenti contabili
			ProprietaDocumentoContabile proprietaDoc = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta);
			// DivisaSuRighe decides later whether currency checks and totals look at each row or
			// at the header Divisa.
			Entity.DivisaSuRighe = proprietaDoc.DivisaSuRighe;

			// Leggo i dati azienda
			ParametriAzienda param = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			Entity.ConsideraProvvisorie = param.ConsideraProvvisorie;
			
			// Returns the same object that Entity casts, now filled.
			return mBusinessEntity;
		}

		/// <summary>
		/// Reads an existing distinta. Browsing uses the stored paged tables, while editing
		/// rebuilds temp tables so that totals can be recalculated. The currency and total checks
		/// come last because they depend on DivisaSuRighe and on the row tables.
		/// </summary>
		protected override AbstractActiveCardEntity Read(object pkValue, bool onlyBrowsing)
		{
			base.Read(pkValue, onlyBrowsing);

			// recupero le righe di dettaglio dei totali della ms
			var tableRelations = new DataParameters();

			// An id of 0 is mapped to -1 before it becomes the filter parameter for both row
			// tables.
			if ( Entity.IdDistinta == 0)
				tableRelations.Add(new DataParameter("IdDistinta", DataType.Int, -1));
			else
				tableRelations.Add(new DataParameter("IdDistinta", DataType.Int, Entity.IdDistinta));

			// se siamo in modalità Browsing le righe vengono lette da tabelle Master, altrimenti vengono lette da tabelle temporanee
			// Bisogna fare la lettura da tabella temporanea in creazione il necessario per poter calcolare i totali nel campo Totale e TotaleVb
			if (onlyBrowsing)
				Entity.RigheScadenzeMS = CreatePagedData1N<RigaScadenzaDistinteRaggruppata,RigaScadenzaDistinteDettagliata>(
					"RigheScadenzeMS", "ScadenzeDistinteRaggr", tableRelations, "ScadenzeDistinteDett", tableRelations,
					new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));
			else
				Entity.RigheScadenzeMS = CreateTempTable1N<RigaScadenzaDistinteRaggruppata, RigaScadenzaDistinteDettagliata>(
				"RigheScadenzeMS", GetSqlReadLetturaRaggruppate(), tableRelations, GetSqlReadLetturaDettaglio(), tableRelations,
				new PropertyRelation("Ordinamento", "Ordinamento", DataType.String));

			// Counted after RigheScadenzeMS is assigned, since GetNrScadenzeDettagliate reads the
			// slave table name.
			Entity.NrScadenzeDistinta = GetNrScadenzeDettagliate();

			Entity.RighePrimeNoteContabilizzate = CreatePagedData<RigaPrimeNoteContabilizzate>("RighePrimeNoteContabilizzate", tableRelations);

			// Se è stato impostato un fixing manuale, in fase di lettura bisogna passare il cambio, altrimenti per 
			// la lettura il cambio utilizzato è quello del giorno
			if (Entity.FixingManuale)
				Entity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, Entity.DataDistinta, Entity.Fixing));
			else
				Entity.SetCambio(AlbeTorCommon.GetCambio(AlbeTor, Entity.Divisa, Entity.DataDistinta));

			// Recupero l'esercizio data a cui fa riferimento la distinta
			if (!onlyBrowsing)
				Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataDistinta));

			// se sull'anagrafica di Entity è valorizzato il campo UsaContoCassa
			// recupero delle informazioni dal piano dei conti
			if (Entity.UsaContoCassa)
			{
				// Cassa details are copied into the settings only when the account lookup returns
				// a valid entry; otherwise the settings stay as they are.
				PianoDeiConti pianoConto = AlbeTorCommon.GetPianoDeiConti(AlbeTor, Entity.ContoCassa);
				if (pianoConto.IsValid)
					Entity.Impostazioni.SetInfoCassa(pianoConto);
			}

			// Recupero le proprietà dei documenti contabili
			ProprietaDocumentoContabile proprietaDoc = AlbeTorCommon.GetProprietaDocumentoContabile(AlbeTor, Entity.Proprieta);
			Entity.DivisaSuRighe = proprietaDoc.DivisaSuRighe;
			// This must run after DivisaSuRighe is set on the line above, because
			// CheckDistintaInDivisa branches on it, and so do RicalcolaTotali and
			// CheckDistintaDiviseDiverse.
			Entity.DistintaInDivisa = CheckDistintaInDivisa();
            // Controlla se la distinta l'ho letta dalla BrowsingList
            if (!onlyBrowsing)
                RicalcolaTotali();
			Entity.DistintaDiviseDiverse = CheckDistintaDiviseDiverse();

			// Leggo i dati azienda
			ParametriAzienda param = AlbeTorCommon.GetParametriAzienda(AlbeTor);
			Entity.ConsideraProvvisorie = param.ConsideraProvvisorie;

			return mBusinessEntity;
		}

		/// <summary>
		/// Counts the slave rows of this distinta. The count is cast to SMALLINT in SQL so that the
		/// scalar matches ExecuteScalar&lt;short&gt;, and the integer IdDistinta is formatted
		/// straight into the text.
		/// </summary>
		short GetNrScadenzeDettagliate()
		{
			DataDB db = DataDBFactory.DBCreate();

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("SELECT CAST(COUNT(*) AS SMALLINT) FROM {0} WHERE IdDistinta = {1} ", Entity.RigheScadenzeMS.Slave.TableName, Entity.IdDistinta);

			return db.ExecuteScalar<short>(sb.ToString(), (DataParameters)null);
		}

		/// <summary>
		/// Returns true when per-row currencies are in use and the master rows of this distinta do
		/// not hold exactly one currency.
		/// </summary>
		private Boolean CheckDistintaDiviseDiverse()
		{
			// With a single header currency the rows cannot differ, so the check is skipped.
			if (!Entity.DivisaSuRighe)
				return false;

			StringBuilder sql = new StringBuilder();
			sql.AppendFormat("select distinct CodDivisa from {0} where IdDistinta = @idDistinta", Entity.RigheScadenzeMS.Master.TableName);
			DataParameter param = new DataParameter("@idDistinta", DataType.Int, Entity.IdDistinta);

			DataDB db = DataDBFactory.DBCreate();
			DataTable tabDivise = new DataTable();
			db.ExecuteRead(tabDivise, sql.ToString(), param);

			// Both zero and two or more distinct currencies give true, e.g. EUR and USD gives 2,
			// so true, and no rows gives 0, so also true; only a single currency gives false.
			return (tabDivise.Rows.Count != 1);
		}

        /// <summary>
        /// Ritorna true se la distinta è in divisa, altrimenti è in valuta di conto base
        /// </summary>
        /// <returns></returns>
		private Boolean CheckDistintaInDivisa()
		{
			// Without per-row currencies, the distinta is "in divisa" exactly when its header
			// Divisa differs from the base currency.
			if (!Entity.DivisaSuRighe)
				return Entity.Divisa != CurrentUserContext.DivisaBase(UserContext.Current);

			StringBuilder sql = new StringBuilder();
			// With per-row currencies, it counts master-table rows whose CodDivisa is not the base
			// currency; any such row makes the result true.
			sql.AppendFormat("SELECT Count(CodDivisa) as cnt FROM {0} WHERE CodDivisa != @codDivisa", Entity.RigheScadenzeMS.Master.TableName);
			DataParameter param = new DataParameter("@codDivisa", DataType.String, CurrentUserContext.DivisaBase(UserContext.Current));

			return DataDBFactory.DBCreate().ExecuteScalar<Int32>(sql.ToString(), param) != 0;
		}

        /// <summary>
        /// Ricalcolo dei totali distinta nelle due viste: Scadenze singole e Scadenze raggruppate
        /// </summary>
        private void RicalcolaTotali()
        {
            // Sums the master table in one query and copies the sums onto the header totals; it is
            // called only outside browsing, where the master is a temp table.
            DataDB db = DataDBFactory.DBCreate();

            DataTable tabTotali = new DataTable();
			string sql = "SELECT SUM(ImportoIncassatoPagato) as ImportoIncassatoPagato, SUM(ImportoChiusura) As ImportoChiusura,\r\n" +
                        "                                SUM(SaldoNetto) as SaldoNetto, SUM(SaldoNettoVB) As SaldoNettoVB\r\n" +
                        "                            FROM  " + Entity.RigheScadenzeMS.Master.TableName;
            db.ExecuteRead(tabTotali, sql);

            // Totals are written only when the currency is not per row; with per-row currencies
            // Totale, TotaleVB, Rate and RateVB keep the values they were read with.
            if (tabTotali.Rows.Count > 0 && !Entity.DivisaSuRighe)
            {
                // Incassi take ImportoIncassatoPagato as the total and ImportoChiusura as Rate,
                // and convert both to VB with CambioDistintaEDI.
                if (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi)
                {
                    Entity.Totale = DataTableHelper.GetField<Decimal>(tabTotali.Rows[0], "ImportoIncassatoPagato");
                    Entity.TotaleVB = Entity.CambioDistintaEDI.ControvaloreVB(Entity.Totale);
                    Entity.Rate = DataTableHelper.GetField<Decimal>(tabTotali.Rows[0], "ImportoChiusura");
                    Entity.RateVB = Entity.CambioDistintaEDI.ControvaloreVB(Entity.Rate);
                }
                else
                {
                    // Other types take SaldoNetto and SaldoNettoVB straight from the sums and
                    // leave Rate and RateVB untouched.
                    Entity.Totale = DataTableHelper.GetField<Decimal>(tabTotali.Rows[0], "SaldoNetto");
                    Entity.TotaleVB = DataTableHelper.GetField<Decimal>(tabTotali.Rows[0], "SaldoNettoVB");
                }
            }
        }
		#endregion

		#region Update

		/// <summary>
		/// Runs the base update first, then handles this distinta's scadenze according to
		/// EntityState, using the same db as the caller.
		/// </summary>
		protected override void Update(DataDB db)
		{
			base.Update(db);

			switch (Entity.EntityState)
			{
				case CardEntityState.Added:
				// On insert or edit, closing rows are regenerated from the temp slave table and
				// the state is then recomputed from the master rows.
				case CardEntityState.Modified:

					// Aggiorno il numero ordinamento (aggiornato nel properties set
					// e viene caricata la tabella COGScadenze .... uso questa tabella
					// x caricare le colonne x indicare quali scadenze appartgono alla distinta
					AggiornaRigheDettaglio(db);
					AggiornaStatoDistinta(db);

					break;

				case CardEntityState.Deleted:

					// What a deletion removes depends on how far the distinta has progressed;
					// states not listed here remove nothing extra.
					switch (Entity.StatoDistinta)
					{
						case TipoStatoDistinteIncassiPagamenti.Nuova:

							// A new distinta has no prima note, so only the closing rows it owns
							// in COGScadenze are removed.
							db.ExecuteCommand("DELETE FROM COGScadenze WHERE IdDistinta = @idDistinta",
								new DataParameter("@idDistinta", DataType.Int, Entity.IdDistinta));
							break;

						case TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale:
						case TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva:
						// For contabilized states the prima note are deleted; as the comment below
						// says, deleting a prima nota also deletes its scadenze and their link to
						// the distinta.
						case TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista:
							// se la distinta è stata contabilizzata seppur parzialmente, bisogna cancellare le rispettive prime note 
							CancellaPrimeNoteContabilizzazione(db);
							break;

						// se la distinta è stata contabilizzata seppur parzialmente, bisogna cancellare le rispettive prime note
						case TipoStatoDistinteIncassiPagamenti.Incassata:
							// Incassata removes both the prima note and any closing rows still
							// linked to the distinta id.
							CancellaPrimeNoteContabilizzazione(db);

							db.ExecuteCommand("DELETE FROM COGScadenze WHERE IdDistinta = @idDistinta",
								new DataParameter("@idDistinta", DataType.Int, Entity.IdDistinta));
							break;
					}
					break;
			}

			// Refreshed after every update so that UpdateDataBag returns the current value to the
			// client.
			if (Entity.DivisaSuRighe)
				Entity.DistintaDiviseDiverse = CheckDistintaDiviseDiverse();
		}

		/// <summary>
		/// Rebuilds the distinta's closing rows in COGScadenze. New rows are read from the slave
		/// table, numbered, the old rows are deleted, and everything is written back as added rows.
		/// </summary>
		protected virtual void AggiornaRigheDettaglio(DataDB db)
        {
            // The rows are read before the DELETE below, because the query's LEFT JOIN picks up
            // the distinta's existing closing rows in COGScadenze.
            string sqlDettaglioScadenze = ComponiSQLDettaglioScadenze();

            // crea le righe di dettaglio scadenze nuove
            List<RigaScadenza> lstNuoveScadenze = db.ExecuteRead<List<RigaScadenza>>(sqlDettaglioScadenze);

            // Only the Chiusure list of this empty set is filled; Aperture is passed to the data
            // layer as it comes from GetScadenzeVuoto.
            Scadenze nScadenze = AlbeTorScadenze.GetScadenzeVuoto(AlbeTor);
            // A single counter value is taken for the whole batch; rows that are renumbered share
            // this IdScadenza and differ by NumeroRata.
            int idNewScadenza = GetNextCounter("CogScadenze");

            short nrRata = 0;

            ScadenzeDataLayer scadenzeDL = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");

            // assegno numero scadenza, numero rata e distinta a chiusure 
            // discrimino sotto tipologia documenti specifici 
            // nota: registro aperture necessita righe con stessa data e serie dei movimenti IVA collegati
            foreach (RigaScadenza scad in lstNuoveScadenze)
            {
                // Rows typed Nessuno, DistintaIncassi or DistintaBonifici become rates of the new
                // scadenza, e.g. three such rows get (idNew,1), (idNew,2), (idNew,3), dated
                // DataDistinta and owned by the distinta. Rows of any other type keep the
                // IdScadenza, NrRata and document from the query.
                switch (scad.TipoDocumento)
                {
                    case TipologiaDocumento.Nessuno:
                        scad.IdScadenza = idNewScadenza;
                        scad.NumeroRata = ++nrRata;
                        scad.TipoDocumento = Entity.TipoDocumento;
                        scad.IdDocumento = Entity.IdDistinta;
                        scad.DataScadenza = Entity.DataDistinta;
                        break;

                    case TipologiaDocumento.DistintaIncassi:
                    case TipologiaDocumento.DistintaBonifici:
                        scad.IdScadenza = idNewScadenza;
                        scad.NumeroRata = ++nrRata;
                        scad.TipoDocumento = Entity.TipoDocumento;
                        scad.IdDocumento = Entity.IdDistinta;
                        scad.DataScadenza = Entity.DataDistinta;
                        break;
                }
                // Every row, renumbered or not, is tied to this distinta and marked Added, so the
                // data layer inserts it.
                scad.IdDistinta = Entity.IdDistinta;
                scad.State = EntityState.Added;
                nScadenze.Chiusure.Add(scad);
            }

            // Cancello le righe di dettaglio confluite nella ms  e rieseguo tutte le select
            db.ExecuteCommand("DELETE FROM COGScadenze WHERE IdDistinta = @idDistinta", new DataParameter("@idDistinta", DataType.Int, Entity.IdDistinta));
            // Runs after the DELETE above, so rows that kept their old keys are re-inserted rather
            // than duplicated.
            scadenzeDL.Update(db, idNewScadenza, nScadenze.Aperture, nScadenze.Chiusure);
        }

        /// <summary>
        /// Builds the closing rows from the slave temp table, skipping rows whose
        /// TempTableColumnState is 3. Each row joins its opening scadenza S, plus any existing
        /// closing row CHIU of this distinta linked to that opening. CHIU's id, rate and date are
        /// null when no such row exists, so DataScadenza falls back to the opening's date.
        /// LinkApertura and RataApertura point back to the opening, and the VB amounts are made
        /// absolute.
        /// </summary>
        protected virtual String ComponiSQLDettaglioScadenze()
        {
            return string.Format(@"SELECT CHIU.IdScadenza, CHIU.NrRata, 1 as TipoRata, s.TipoScadenza, s.IdTipologiaPagamento, T.TipoScadenzaContabilizzata as TipoDocumento, s.IdDoc, s.NumeroDocumento,
                s.DataDoc, IsNull(Chiu.DataScadenza, s.DataScadenza) as DataScadenza, 0 as DataModificata, s.CodDivisa, t.ImportoDare, t.ImportoAvere, ABS(t.ImportoDareVB) as ImportoDareVB, 
                ABS(t.ImportoAvereVB) as ImportoAvereVB, 1 as ImportoModificato, s.TipoAnagrafica, s.IdAnagrafica, s.Partita, '' as Annotazioni, 
                T.idscadenza as LinkApertura, T.Nrrata as RataApertura, s.IdDistinta, t.IdBancaCliente, s.IdAccorpamento, s.StatoEffetto, s.RataDaInsoluto, 
                s.IdBancaDitta, s.Utente, s.UltimaModifica, s.EffettoARischio,  0 as LinkScadenzaOriginale, 0 as LinkRataOriginale, t.Arrotondamento, 
                t.ArrotondamentoVB, t.ImportoInps, t.ImportoIrpef, t.ImportoInpsVB, t.ImportoIrpefVB, s.Pareggiata, t.ImportoInail, t.ImportoInailVB, 
                t.ImportoEnasarco, t.ImportoEnasarcoVB, s.ChiusuraDaRebate, t.EnasarcoPerc, t.EnasarcoPercVB,  t.EnasarcoAz, t.EnasarcoAzVB, 0 as InsolutoNoSosp, 
                0 as AnnotazioneModificata, 0 as NumeroDocumentoModificato, 0 as DataDocumentoModificata, T.StatoAutorizzScad, Chiu.IdDoc
                FROM {0}  T
                INNER JOIN COGScadenze S ON t.IdScadenza = s.IdScadenza AND t.NrRata = s.NrRata
                LEFT JOIN CogScadenze CHIU ON Chiu.LinkApertura = S.IdScadenza AND Chiu.RataApertura = S.NrRata And chiu.IdDistinta = {1} 
                WHERE TempTableColumnState <> {2}", Entity.RigheScadenzeMS.Slave.TableName, Entity.IdDistinta, 3);
        }

		/// <summary>
		/// Sets StatoDistinta by comparing the master row count with three counts of
		/// TipoScadenzaContabilizzata: rows at 21, rows at 22, and rows at neither.
		/// </summary>
		private void AggiornaStatoDistinta(DataDB db)
		{
			// risetto lo stato della distinta in base alle righe da contabilizzare di dettaglio scadenze
			int nrRecords = Entity.RigheScadenzeMS.Master.Records;

			// The three counts run on separate connections from DataDBFactory, not on the db
			// passed to Update.
			int nrRecordsDaContabilizzare =
				DataDBFactory.DBCreate().ExecuteScalar<Int32>(
					string.Format("SELECT COUNT(*) FROM {0} WHERE TipoScadenzaContabilizzata = 21 ", Entity.RigheScadenzeMS.Master.TableName)
					, (DataParameters)null);

			int nrRecordsContabilizzate =
				DataDBFactory.DBCreate().ExecuteScalar<Int32>(
					string.Format("SELECT COUNT(*) FROM {0} WHERE TipoScadenzaContabilizzata = 22 ", Entity.RigheScadenzeMS.Master.TableName)
					, (DataParameters)null);

			int nrRecordsDaLiquidare =
				DataDBFactory.DBCreate().ExecuteScalar<Int32>(
					string.Format("SELECT COUNT(*) FROM {0} WHERE (TipoScadenzaContabilizzata <> 21 AND TipoScadenzaContabilizzata <> 22) ", Entity.RigheScadenzeMS.Master.TableName)
					, (DataParameters)null);

			// The cases are tested in order. Zero rows gives 0 == 0, so Nuova. With 5 rows, 2 at
			// 21 and 3 at 22, the first three tests fail and 2+3=5 gives
			// ContabilizzataTotaleMista. With 4 rows, 1 at 21 and 3 at other values, nothing
			// matches, so Incassata. A null type is counted by none of the three queries.
			if (nrRecords == nrRecordsDaLiquidare)
				Entity.StatoDistinta = TipoStatoDistinteIncassiPagamenti.Nuova;
			else if (nrRecords == nrRecordsDaContabilizzare)
				Entity.StatoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataParziale;
			else if (nrRecords == nrRecordsContabilizzate)
				Entity.StatoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataDefinitiva;
			else if (nrRecords == nrRecordsDaContabilizzare + nrRecordsContabilizzate)
				Entity.StatoDistinta = TipoStatoDistinteIncassiPagamenti.ContabilizzataTotaleMista;
			else
				Entity.StatoDistinta = TipoStatoDistinteIncassiPagamenti.Incassata;
		}

		/// <summary>
		/// SELECT ... INTO the temp placeholder. It groups the distinta's closing rows per
		/// anagrafica, conto, closing type, currency and opening authorisation state, which matches
		/// the Ordinamento key.
		/// </summary>
		private string GetSqlReadLetturaRaggruppate()
		{
			StringBuilder sbSql = new StringBuilder();

			// CodConto comes from the opening's prima nota row only when the opening type is 21 or
			// 22. When COGDistinte.TipoDocumento is 23 the amounts are avere minus dare, otherwise
			// dare minus avere. Rounding is added in the first case and subtracted in the second,
			// e.g. avere 100 with rounding 0.5 gives 100.5, and dare 100 with rounding 0.5 gives
			// 99.5. For TipoAnagrafica 2, SaldoNetto is taken from COGDistinteCalcoloSaldoNetto,
			// or 0 when no row matches.
			sbSql.AppendFormat("SELECT COGScadenze.TipoAnagrafica, dbo.STDAnagrafiche.RagioneSociale, COGPrimeNoteRCont.CodConto, SUM(dbo.COGScadenze.ImportoDare) AS ImportoDare, \r\n" +
									"                           SUM(dbo.COGScadenze.ImportoAvere) AS ImportoAvere, SUM(dbo.COGScadenze.Arrotondamento) AS Arrotondamento, SUM(dbo.COGScadenze.ImportoDareVB) AS ImportoDareVB,\r\n" +
									"                           SUM(dbo.COGScadenze.ImportoAvereVB) AS ImportoAvereVB, SUM(dbo.COGScadenze.ArrotondamentoVB) AS ArrotondamentoVB,\r\n" +
									"                           ImportoChiusura = CASE WHEN (COGDistinte.TipoDocumento = 23)\r\n" +
									"\t\t\t\t\t\t\t                      THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare) \r\n" +
									"\t\t\t\t\t\t\t                      ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere) END,\r\n" +
									"                           SaldoNetto = CASE COGScadenze.TipoAnagrafica WHEN 2 \r\n" +
									"                                            THEN\r\n" +
									"                                                IsNull(COGDistinteCalcoloSaldoNetto.SaldoNetto,0) \r\n" +
									"\r\n" +
									"\r\n" +
									"                                            ELSE\r\n" +
									"                                              CASE WHEN (COGDistinte.TipoDocumento = 23)\r\n" +
									"\t\t\t\t\t\t\t                         THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare) \r\n" +
									"\t\t\t\t\t\t\t                         ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere) END END,\r\n" +
									"                           SaldoNettoVB = CASE COGScadenze.TipoAnagrafica WHEN 2 \r\n" +
									"                                            THEN\r\n" +
									"                                                IsNull(COGDistinteCalcoloSaldoNetto.SaldoNettoVB,0) \r\n" +
									"                                            ELSE\r\n" +
									"                                              CASE WHEN (COGDistinte.TipoDocumento = 23)\r\n" +
									"\t\t\t\t\t\t\t                         THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare) \r\n" +
									"\t\t\t\t\t\t\t                         ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere) END END,\r\n" +
									"                           ImportoIncassatoPagato = CASE WHEN (COGDistinte.TipoDocumento = 23)\r\n" +
									"\t\t\t\t\t\t\t                         THEN Sum(COGScadenze.ImportoAvere - COGScadenze.ImportoDare + COGScadenze.Arrotondamento) \r\n" +
									"\t\t\t\t\t\t\t                         ELSE Sum(COGScadenze.ImportoDare - COGScadenze.ImportoAvere  - COGScadenze.Arrotondamento) END,\r\n" +
									"                           dbo.COGScadenze.IdDistinta, dbo.COGScadenze.IdAnagrafica,  CogScadenze.TipoDocumento as TipoScadenzaContabilizzata, COGScadenze.CodDivisa,\r\n" +
									"                           CASE CogScadenze.TipoAnagrafica WHEN 2 THEN StdAnagraficaFornitori.Infragruppo ELSE STDAnagraficaClienti.Infragruppo END as SoggettoInfragruppo,\r\n" +
									"                           cast(COGScadenze.IdAnagrafica as varchar(10)) + '|' + cast(COGScadenze.IdDistinta  as varchar(10)) + '|' + COGPrimeNoteRCont.CodConto + '|' + cast(COGScadenze.TipoDocumento as varchar(10)) + '|' + COGScadenze.CodDivisa + '|' + cast(Ape.StatoAutorizzScad as varchar(1)) AS Ordinamento, Ape.StatoAutorizzScad\r\n" +
									"                           INTO {0} \r\n" +
									"                           FROM COGScadenze\r\n" +
									"                           LEFT JOIN COGDistinte ON COGScadenze.IdDistinta = COGDistinte.IdDistinta \r\n" +
									"                           INNER JOIN STDAnagrafiche ON COGScadenze.IdAnagrafica = STDAnagrafiche.IdAnagrafica\r\n" +
									"                           LEFT JOIN COGScadenze Ape ON COGScadenze.LinkApertura = Ape.IdScadenza AND COGScadenze.RataApertura = Ape.NrRata\r\n" +
									"                           LEFT JOIN COGPrimeNoteRCont ON Ape.IdDoc = COGPrimeNoteRCont.IdPrimaNota AND Ape.TipoDocumento IN (21, 22) AND Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza\r\n" +
									"                           LEFT JOIN STDAnagraficaClienti ON CogScadenze.IdAnagrafica = STDAnagraficaClienti.IdAnagrafica\r\n" +
									"                           LEFT JOIN STDAnagraficaFornitori ON CogScadenze.IdAnagrafica = STDAnagraficaFornitori.IdAnagrafica\r\n" +
									"                           LEFT JOIN COGDistinteCalcoloSaldoNetto ON COGScadenze.IdAnagrafica = COGDistinteCalcoloSaldoNetto.IdAnagrafica \r\n" +
									"                                AND  COGScadenze.IdDistinta = COGDistinteCalcoloSaldoNetto.IdDistinta AND COGPrimeNoteRCont.CodConto =COGDistinteCalcoloSaldoNetto.CodConto \r\n" +
									"                                AND COGPrimeNoteRCont.CodDivisa =COGDistinteCalcoloSaldoNetto.CodDivisa AND COGScadenze.TipoDocumento = COGDistinteCalcoloSaldoNetto.tipoDocumento\r\n" +
									"                                AND COGScadenze.StatoAutorizzScad = COGDistinteCalcoloSaldoNetto.StatoAutorizzScad\r\n" +
									"                           WHERE COGScadenze.IdDistinta = @IdDistinta\r\n" +
									"                           GROUP BY dbo.COGScadenze.IdAnagrafica, dbo.STDAnagrafiche.RagioneSociale, dbo.COGScadenze.IdDistinta, COGPrimeNoteRCont.CodConto, CogScadenze.TipoDocumento, COGScadenze.CodDivisa,\r\n" +
									"                           CogScadenze.TipoAnagrafica, STDAnagraficaFornitori.Infragruppo, STDAnagraficaClienti.Infragruppo, SaldoNetto, SaldoNettoVB, Ape.StatoAutorizzScad, COGDistinte.TipoDocumento\r\n" +
									"                           ORDER BY RagioneSociale, IdAnagrafica, TipoScadenzaContabilizzata, CodDivisa, CodConto", TempTablePlaceHolder);

			return sbSql.ToString();
			}

		/// <summary>
		/// Builds the detail SQL: one row per closing Chiu of the distinta together with its
		/// opening Ape, written INTO the temp placeholder.
		/// </summary>
		private string GetSqlReadLetturaDettaglio()
		{
			StringBuilder sbSql = new StringBuilder();

			sbSql.Append("SELECT Ape.TipoRata, Ape.IdScadenza, Ape.DataScadenza, Ape.Partita, Ape.NrRata, Ape.TipoAnagrafica, Ape.IdAnagrafica, Ape.TipoDocumento, ");
			sbSql.Append("STDanagrafiche.RagioneSociale, Ape.CodDivisa, Chiu.ImportoDare, Chiu.ImportoAvere, ");
			sbSql.Append("Ape.ImportoDareVB as ImportoDareVBApertura,  Ape.ImportoAvereVB as ImportoAvereVBApertura, Chiu.ImportoDareVB, Chiu.ImportoAvereVB, ");
			sbSql.Append("Chiu.Arrotondamento, Chiu.ArrotondamentoVB, Chiu.IdTipologiaPagamento, ");
			sbSql.Append("STDTipologiePagamento.Descrizione as Pagamento, Ape.Annotazioni, Ape.StatoEffetto, Chiu.IdBancaCliente, ");
			// Bank fields come from the client bank table when Ape.TipoAnagrafica is 1 and from
			// the supplier bank table otherwise, matched on Chiu.IdBancaCliente.
			sbSql.Append("Descrizione = CASE Ape.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Descrizione ELSE STDBancheFornitori.Descrizione END, ");
			sbSql.Append("Abi = CASE Ape.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Abi ELSE STDBancheFornitori.Abi END, ");
			sbSql.Append("Cab = CASE Ape.TipoAnagrafica WHEN 1 THEN STDBancheClienti.Cab ELSE STDBancheFornitori.Cab END, ");
			sbSql.Append("CircuitoBancario = CASE Ape.TipoAnagrafica WHEN 1 THEN STDBancheClienti.CircuitoBancario ELSE STDBancheFornitori.CircuitoBancario END, ");
			sbSql.Append("Ape.IdBancaditta, STDBancheDitta.Descrizione as BancaDitta, Ape.NumeroDocumento, Ape.DataDoc, Chiu.IdDistinta, Ape.ImportoDare as ImportoDareApertura,  Ape.ImportoAvere as ImportoAvereApertura,");
			
			// The sign is chosen here in C# from the entity type, whereas the grouped query
			// chooses it in SQL from COGDistinte.TipoDocumento.
			if (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi)
			{
				sbSql.Append("(Chiu.ImportoAvere - Chiu.ImportoDare) as ImportoChiusura, ");
				sbSql.Append("(Chiu.ImportoAvere - Chiu.ImportoDare + Chiu.Arrotondamento) as ImportoIncassatoPagato, ");
			}
			else
			{
				sbSql.Append("(Chiu.ImportoDare - Chiu.ImportoAvere) as ImportoChiusura, ");
				sbSql.Append("(Chiu.ImportoDare - Chiu.ImportoAvere - Chiu.Arrotondamento) as ImportoIncassatoPagato, ");
			}

			// SaldoNetto takes Irpef, EnasarcoPerc and the INPS and INAIL contributions off the
			// closing amount. A contribution is pro-rated as P.ContributoPerc × closing Inps /
			// opening Inps, e.g. 40 × 100/200 = 20, when both Inps values are non-zero, and is
			// taken in full otherwise. The deductions are subtracted when dare ≥ avere and added
			// otherwise, so dare 0, avere 1000, Irpef 200 gives -800.
			sbSql.Append("SaldoNetto = CASE WHEN Chiu.ImportoDare >= Chiu.ImportoAvere ");
            sbSql.Append("THEN ");
            sbSql.Append("Chiu.ImportoDare - Chiu.ImportoAvere - IsNull(Chiu.ImportoIrpef,0) - IsNull(Chiu.EnasarcoPerc,0) ");
            sbSql.Append("- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInps,0) <> 0 AND IsNull(Chiu.ImportoInps,0) <> 0 THEN P.ContributoPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInps,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInps,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPerc,0) END, Chiu.CodDivisa) ");
            sbSql.Append("- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInail,0) <> 0 AND IsNull(Chiu.ImportoInail,0) <> 0 THEN P.ContributoInailPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInail,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInail,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPerc,0) END, Chiu.CodDivisa) ");
            sbSql.Append("ELSE ");
            sbSql.Append("Chiu.ImportoDare - Chiu.ImportoAvere + IsNull(Chiu.ImportoIrpef,0) + IsNull(Chiu.EnasarcoPerc,0) ");
            sbSql.Append("+ dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInps,0) <> 0 AND IsNull(Chiu.ImportoInps,0) <> 0 THEN P.ContributoPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInps,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInps,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPerc,0) END, Chiu.CodDivisa) ");
            sbSql.Append("+ dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInail,0) <> 0 AND IsNull(Chiu.ImportoInail,0) <> 0 THEN P.ContributoInailPerc *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInail,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInail,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPerc,0) END, Chiu.CodDivisa)  ");
            sbSql.Append("END, ");
            // Same computation on the VB columns, with the same rounding by Chiu.CodDivisa.
            sbSql.Append("SaldoNettoVB =  CASE WHEN Chiu.ImportoDareVB >= Chiu.ImportoAvereVB ");
            sbSql.Append("THEN ");
            sbSql.Append("Chiu.ImportoDareVB - Chiu.ImportoAvereVB - IsNull(Chiu.ImportoIrpefVB,0) - IsNull(Chiu.EnasarcoPercVB,0)  ");
            sbSql.Append("- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPercVB,0) END, Chiu.CodDivisa) ");
            sbSql.Append("- dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPercVB,0) END, Chiu.CodDivisa) ");
            sbSql.Append("ELSE ");
            sbSql.Append("Chiu.ImportoDareVB - Chiu.ImportoAvereVB + IsNull(Chiu.ImportoIrpefVB,0) + IsNull(Chiu.EnasarcoPercVB,0)  ");
            sbSql.Append("+ dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPercVB,0) END, Chiu.CodDivisa)  ");
            sbSql.Append("+ dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPercVB,0) END, Chiu.CodDivisa) ");
			sbSql.Append("END, ");

			// Perc is the closing amount as a percentage of the opening one, e.g. 250 of 1000
			// gives 25; it is 0 when the opening nets to zero.
			sbSql.Append("(CASE WHEN ABS(Ape.ImportoDare - Ape.ImportoAvere) = 0 THEN 0 ");
			sbSql.Append("ELSE (ABS((Chiu.ImportoDare - Chiu.ImportoAvere))*100 / ABS(Ape.ImportoDare - Ape.ImportoAvere))END) as Perc, ");

			// DifferenzaCambioRiga values the closing at the opening's VB rate and subtracts that
			// from the closing's own VB amount. For example, with opening dare 100 and dareVB 110
			// (rate 1.1) and closing avere 50 with avereVB 57, the result is 57 − 55 = 2. It is 0
			// when the opening amount used as divisor is 0.
			sbSql.Append("(CASE WHEN Ape.ImportoDareVB > Ape.ImportoAvereVB ");
			sbSql.Append("THEN  (CASE WHEN Ape.ImportoDare = 0 THEN 0  ");
			sbSql.Append("ELSE (Chiu.ImportoAvereVB - (Chiu.ImportoAvere * (Ape.ImportoDareVB/Ape.ImportoDare))) END) ");
			sbSql.Append("ELSE (CASE WHEN Ape.ImportoAvere = 0 THEN 0 ");
			sbSql.Append("ELSE (Chiu.ImportoDare * (Ape.ImportoAvereVB /Ape.ImportoAvere)) - Chiu.ImportoDareVB END) END) as DifferenzaCambioRiga, Chiu.ImportoIrpef, ");
			sbSql.Append("Chiu.ImportoInps, Chiu.ImportoInail, Chiu.ImportoEnasarco, Chiu.EnasarcoAz, Chiu.EnasarcoPerc, Chiu.ImportoIrpefVB, Chiu.ImportoInpsVB, ");
			sbSql.Append("Chiu.ImportoInailVB, Chiu.ImportoEnasarcoVB, Chiu.EnasarcoAzVB, Chiu.EnasarcoPercVB, COGPrimeNoteRCont.CodConto, TipoDocOriginale = COGPrimeNoteTeste.TipoDocumento, ");
			sbSql.Append("Chiu.TipoDocumento as TipoScadenzaContabilizzata, ");
			// Same key format as the grouped query, taken from the Chiu fields, so each detail row
			// links to its grouped master row.
			sbSql.Append("cast(Chiu.IdAnagrafica as varchar(10)) + '|' + cast(Chiu.IdDistinta  as varchar(10)) + '|' + COGPrimeNoteRCont.CodConto + '|' + cast(Chiu.TipoDocumento as varchar(10)) + '|' + Chiu.CodDivisa + '|' + cast(Ape.StatoAutorizzScad as varchar(1)) AS Ordinamento, Ape.StatoAutorizzScad ");
			// scorporo parcella nei valori d'origine
			sbSql.Append(", ImportoInailAzienda = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailAzVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailAzVB,0) END, Chiu.CodDivisa), ");
			// These split amounts are pro-rated from the parcella data in the same way as
			// SaldoNetto, all on the VB contribution columns.
			sbSql.Append(" ImportoInailAziendaVB = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailAzVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailAzVB,0) END, Chiu.CodDivisa), ");
			sbSql.Append(" ImportoInailPercVB = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInailVB,0) <> 0 AND IsNull(Chiu.ImportoInailVB,0) <> 0 THEN P.ContributoInailPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInailVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInailVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoInailPercVB,0) END, Chiu.CodDivisa), ");
			sbSql.Append(" ImportoInpsAzienda = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoAzVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoAzVB,0) END, Chiu.CodDivisa), ");
			sbSql.Append(" ImportoInpsAziendaVB = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoAzVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoAzVB,0) END, Chiu.CodDivisa), ");
			sbSql.Append(" ImportoInpsPercVB = dbo.STDArrotondaValoreUnitario(CASE WHEN IsNull(Ape.ImportoInpsVB,0) <> 0 AND IsNull(Chiu.ImportoInpsVB,0) <> 0 THEN P.ContributoPercVB *(dbo.STDArrotondaValoreUnitario(IsNull(Chiu.ImportoInpsVB,0), Chiu.CodDivisa)/dbo.STDArrotondaValoreUnitario(IsNull(Ape.ImportoInpsVB,0), Chiu.CodDivisa)) ELSE IsNUll(P.ContributoPercVB,0) END, Chiu.CodDivisa) ");
			sbSql.AppendFormat("INTO {0} ", TempTablePlaceHolder);

			sbSql.Append("FROM COGScadenze as Chiu ");
			sbSql.Append("INNER JOIN STDAnagrafiche ON Chiu.IdAnagrafica = STDAnagrafiche.IdAnagrafica ");
			sbSql.Append("LEFT JOIN COGScadenze as Ape ON Chiu.LinkApertura = Ape.IdScadenza AND Chiu.RataApertura = Ape.NrRata ");
			sbSql.Append("LEFT JOIN COGPrimeNoteRCont ON Ape.IdDoc = COGPrimeNoteRCont.IdPrimaNota AND Ape.TipoDocumento IN (21, 22) AND Ape.IdScadenza = COGPrimeNoteRCont.IdScadenza ");
			sbSql.Append("LEFT JOIN STDTipologiePagamento ON Ape.IdTipologiaPagamento = STDTipologiePagamento.IdTipologiaPagamento ");
			sbSql.Append("LEFT JOIN STDBancheDitta ON Ape.IdBancaDitta = STDBancheDitta.IdBanca ");
			sbSql.Append("LEFT OUTER JOIN COGPrimeNoteTeste ON COGPrimeNoteRCont.IdPrimaNota = COGPrimeNoteTeste.IdPrimaNota ");
			sbSql.Append("LEFT OUTER JOIN PRCDatiParcelle P ON Ape.IdDoc = P.IdPrimaNota AND Ape.TipoDocumento = P.TipoDocumento ");
			sbSql = sbSql.Append("LEFT JOIN COGDistinte ON Chiu.iddistinta = COGdistinte.iddistinta ");
			sbSql.Append("LEFT JOIN STDBancheClienti ON (Ape.IdAnagrafica = dbo.STDBancheClienti.IdAnagrafica AND Chiu.IdBancaCliente = dbo.STDBancheClienti.IdBanca) ");
			sbSql.Append("LEFT JOIN STDBancheFornitori ON (Ape.IdAnagrafica = dbo.STDBancheFornitori.IdAnagrafica AND Chiu.IdBancaCliente = dbo.STDBancheFornitori.IdBanca) ");
			sbSql.Append("WHERE Chiu.IdDistinta = @IdDistinta ");
			// The detail rows are ordered by due date, partita and rate.
			sbSql.Append("ORDER BY DataScadenza, Partita, NrRata");

			return sbSql.ToString();
		}

		/// <summary>
		/// Deletes each prima nota created by contabilizing the distinta through its own engine, so
		/// that the scadenze and distinta links go with it.
		/// </summary>
		private void CancellaPrimeNoteContabilizzazione(DataDB db)
		{
			// se la distinta non ha effettuato la contabilizzazione non ci sono prime note da cancellare
			if (Entity.RighePrimeNoteContabilizzate.IsEmpty)
				return;

			// per ogni riga ripercorro l'albero inverso di tal che vengano cancellate anche tutte le scadenze
			// la prima nota cancella anche le scadenze ed il relativo collegamento alla distinta
			foreach (RigaPrimeNoteContabilizzate riga in (IEnumerable)Entity.RighePrimeNoteContabilizzate)
			{
				// Uses a PrimaNotaIva engine for IVA rows and a PrimaNotaDefinitiva engine for
				// every other type, both with TipoRegistro.No.
				mPrimaNotaEngine = this.CreateEngine<PrimaNotaEngine>(
					ItemName.GetItemName(
					(riga.TipoDocumento == TipologiaDocumento.PrimaNotaIva ? TipologiaDocumento.PrimaNotaIva
						: TipologiaDocumento.PrimaNotaDefinitiva), TipoRegistro.No));

				mPrimaNotaEntity = mPrimaNotaEngine.ExecuteRead<PrimaNotaContabileEntity>(riga.IdPrimaNota, false);

				// Marked as deleted and flagged as coming from a distinta deletion before the
				// check and update run.
				mPrimaNotaEntity.EntityState = CardEntityState.Deleted;
				mPrimaNotaEntity.DaCancellazioneDistinta = true;

				mPrimaNotaEngine.ExecuteCheckEntity();
				// Uses the caller's db, so these deletions run in the same context as the distinta
				// update.
				mPrimaNotaEngine.ExecuteUpdate(db);
			}
		}

		protected override void UpdateDataBag(DataBag dataBag)
		{
			base.UpdateDataBag(dataBag);
			// Carries DistintaDiviseDiverse, refreshed at the end of Update, back in the result
			// bag.
			dataBag.Add("DistintaDiviseDiverse", Entity.DistintaDiviseDiverse);
		}
		
		#endregion

		#region CheckUpdate

		/// <summary>
		/// Adds an error when any master row with a negative ImportoChiusura has a matching detail
		/// row. It adds a warning for bonifici that do not use cassa and have rows lacking a
		/// supplier bank.
		/// </summary>
		protected override void CheckUpdate(MessageList messageList)
		{
			base.CheckUpdate(messageList);

			StringBuilder sbSql = new StringBuilder();
			// TOP 1 because only whether such a row exists matters.
			sbSql.AppendFormat("SELECT TOP 1 {0}.ImportoChiusura ", Entity.RigheScadenzeMS.Master.TableName);
			sbSql.AppendFormat("FROM {0} ", Entity.RigheScadenzeMS.Master.TableName);
			sbSql.AppendFormat("INNER JOIN {0} ON {1}.IdAnagrafica = {0}.IdAnagrafica ", Entity.RigheScadenzeMS.Slave.TableName, Entity.RigheScadenzeMS.Master.TableName);
			sbSql.AppendFormat("AND  {1}.Ordinamento = {0}.Ordinamento ", Entity.RigheScadenzeMS.Slave.TableName, Entity.RigheScadenzeMS.Master.TableName);

			// Matching detail rows are limited to TipoAnagrafica 1 for incassi and 2 for every
			// other type.
			if (Entity.TipoDocumento == TipologiaDocumento.DistintaIncassi)
				sbSql.AppendFormat("AND {0}.TipoAnagrafica = 1 ", Entity.RigheScadenzeMS.Slave.TableName);
			else
				sbSql.AppendFormat("AND {0}.TipoAnagrafica = 2 ", Entity.RigheScadenzeMS.Slave.TableName);

			sbSql.AppendFormat("WHERE {0}.ImportoChiusura < 0 ", Entity.RigheScadenzeMS.Master.TableName);
			// Detail rows whose TempTableColumnState is 3 are ignored here, as they are in
			// ComponiSQLDettaglioScadenze.
			sbSql.AppendFormat("AND {0}.TempTableColumnState <> 3", Entity.RigheScadenzeMS.Slave.TableName);

			DataDB db = DataDBFactory.DBCreate();
			DataTable tab = new DataTable();
			db.ExecuteRead(tab, sbSql.ToString());

			if (tab.Rows.Count != 0)
				messageList.Add(new MessageItem("Esistono delle righe con importo chiusura negativo", -1, MessageType.Error));

            // The bank warning is raised only when VerificaPresenzaRigheSenzaBancaCliente returns
            // true, UsaContoCassa is off and the distinta is DistintaBonifici.
            if (VerificaPresenzaRigheSenzaBancaCliente() && !Entity.UsaContoCassa
                &&  Entity.TipoDocumento == TipologiaDocumento.DistintaBonifici)
                messageList.Add(new MessageItem("Ci sono delle righe senza la banca del fornitore. In questa condizione non sarà possibile procedere alla creazione del file Bonifico. Si consiglia di correggere le righe prima della contabilizzazione della distinta. Dopo la contabilizzazione la distinta non sarà più modificabile e la banca andrà inserita nella PRIMA NOTA DI CONTABILIZZAZIONE.", -1, MessageType.Warning));
		}
		#endregion
	}
}
