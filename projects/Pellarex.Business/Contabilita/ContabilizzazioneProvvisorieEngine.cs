/*
 * Converts provisional journal entries into definitive ones as a multi-step wizard, dispatched on
 * the entity's CurrentState (Filtri, Provvisorie, Simulazione, ListaControllo). EseguiCont reads
 * every row of the entity's DaContabilizzare temp table, loads the matching PrimaNotaEntity,
 * rewrites it through ModificaEntita as Definitiva with new dates, numbering and partita, then
 * runs the engine checks plus CheckRateChiuse. In check-list mode it only records outcomes;
 * otherwise valid entries are saved inside a transaction by Contabilizza. Outcomes go into a
 * positive temp table and a master/detail negative temp table, both returned in the ResultEntity.
 * Several steps are empty virtual hooks that derived engines fill in.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Text;

using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.Scadenziario;


namespace Pellarex.Contabilita
{
    /// <summary>
    /// The constructor is protected, so instances come only from derived engines, which supply the
    /// empty virtual hooks such as SalvaPrimaNota, CorreggiAnnotazione and SelezionaProvviosorie.
    /// </summary>
    public class ContabilizzazioneProvvisorieEngine : WizardEngineBase
    {
        protected ContabilizzazioneProvvisorieEngine(string itemName) : base(itemName) { }

		#region Proprietà

		/// <summary>
		/// Typed view of mEntity; the "as" cast yields null if mEntity is some other wizard entity,
		/// and every member below that reads Entity relies on it being this type.
		/// </summary>
		protected ContabilizzazioneProvvisorieEntity Entity {
			get {
				return mEntity as ContabilizzazioneProvvisorieEntity;
			}
		}
		#endregion

        /// <summary>
        /// One pass over all rows to post: with listaControllo true nothing is saved and each entry
        /// only gets a positive or negative outcome row; with false, valid entries are saved and
        /// invalid ones get a negative outcome with their messages.
        /// </summary>
        private void EseguiCont(EstroAF.ResultEntity result, bool listaControllo)
        {
            // Outcome tables from an earlier pass are dropped first, so each pass starts from
            // empty Contabilizzate and EsitoNegativo tables.
            CancellaTabelleTemporaneeEsiti();
            TempTable esitoPositivo = CreaTabellaTemporanea_EsitoPositivo();
            TempTable1N esitoNegativo = CreaTabelleTemporanee_EsitoNegativo();
            // Rows come from the DaContabilizzare table with no ORDER BY, so the processing order
            // is not fixed by the query.
            List<RigaTemporaneoProvvisorieDaContabilizzare> righe = GetRigheSimulazione();

            if (righe.Count > 0)
            {
                foreach (RigaTemporaneoProvvisorieDaContabilizzare riga in righe)
                {
                    PrimaNotaEngine pnEngine = null;
                    // Entries without a VAT register are loaded through the "PrimeNoteContabili"
                    // engine, all others through "PrimeNoteDocumenti"; AggiornaEsito and
                    // ModificaEntita then cast document entries to PrimaNotaDocumentoEntity.
                    if (riga.TipoRegIva == TipoRegistro.Nessuno)
                        pnEngine = this.CreateEngine<PrimaNotaEngine>("PrimeNoteContabili");
                    else
                        pnEngine = this.CreateEngine<PrimaNotaEngine>("PrimeNoteDocumenti");

                    PrimaNotaEntity pnEntity = pnEngine.ExecuteRead<PrimaNotaEntity>(riga.IdPrimaNota, false);

                    // In check-list mode warnings are always left on so they show up in the list;
                    // in the posting pass warnings are switched off unless the wizard entity asks
                    // for WarningBloccanti.
                    if (listaControllo)
                        pnEntity.WarningOff = false;
                    else
                        pnEntity.WarningOff = !this.Entity.WarningBloccanti;

                    // The entity is rewritten before ExecuteCheckEntity runs, so the checks see
                    // the definitive dates, numbering and partita rather than the provisional
                    // values.
                    ModificaEntita(pnEntity);

                    MessageList messaggi = new MessageList();
                    messaggi = pnEngine.ExecuteCheckEntity();
                    // Extra check that runs alongside the engine's own validation; an entry counts
                    // as valid only when IsValidated is true and this list is empty.
                    MessageList messaggiRate = CheckRateChiuse(pnEntity);

                    if (listaControllo)
                    {
                        // A valid entry in check-list mode only gets a row in the positive table;
                        // its save is left to the later ListaControllo pass.
                        if (pnEntity.IsValidated && messaggiRate.Count == 0)
                        {
                            AggiornaEsito(esitoPositivo.TableName, pnEntity);
                        }
                        else
                        {
                            // A failing entry gets one master row plus one detail row per message,
                            // engine messages first and then the closed-installment messages, all
                            // linked by IdPrimaNota.
                            AggiornaEsito(esitoNegativo.Master.TableName, pnEntity);
                            for (int i = 0; i < messaggi.Count; i++)
                                AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, pnEntity.IdPrimaNota, messaggi[i].Text, messaggi[i].Type);
                            for (int i = 0; i < messaggiRate.Count; i++)
                                AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, pnEntity.IdPrimaNota, messaggiRate[i].Text, messaggiRate[i].Type);
                        }
                    }
                    else if (pnEntity.IsValidated && messaggiRate.Count == 0)
                    {
                        // Contabilizza rethrows any error and there is no catch here, so a failure
                        // while saving stops the loop and RefreshEsito is not reached for this
                        // pass.
                        Contabilizza(pnEngine, pnEntity, esitoPositivo, riga);
                    }
                    else
                    {
                        AggiornaEsito(esitoNegativo.Master.TableName, pnEntity);
                        for (int i = 0; i < messaggi.Count; i++)
                            AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, pnEntity.IdPrimaNota, messaggi[i].Text, messaggi[i].Type);
                        for (int i = 0; i < messaggiRate.Count; i++)
                            AggiornaEsitoNegativoSlave(esitoNegativo.Slave.TableName, pnEntity.IdPrimaNota, messaggiRate[i].Text, messaggiRate[i].Type);
                    }
                }
            }

            // Runs even when there were no rows, so the caller always receives both outcome
            // tables, possibly empty.
            RefreshEsito(result, esitoPositivo, esitoNegativo);
        }

        /// <summary>
        /// Saves one entry and updates the _TMPDistintaEnasarcoMaster link on a single connection
        /// inside one transaction; any exception rolls the transaction back, is rethrown, and the
        /// connection is closed in every case.
        /// </summary>
        private void Contabilizza(PrimaNotaEngine pnEngine, PrimaNotaEntity pnEntity, TempTable esitoPositivo, RigaTemporaneoProvvisorieDaContabilizzare riga)
        {
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                db.BeginTransaction();
                // Empty in this class, so nothing is saved unless a derived engine overrides
                // SalvaPrimaNota; it receives the open transactional DataDB to use.
                SalvaPrimaNota(pnEngine, pnEntity, db);
                // Runs after the save on the same db, so a failure here also rolls back the save.
                AggiornaTMPDistintaEnasarcoMaster(db, riga);
                AggiornaEsito(esitoPositivo.TableName, pnEntity);
                // The positive outcome row is written before the commit, so an exception in it
                // also triggers the rollback.
                db.CommitTransaction();
            }
            catch
            {
                db.RollbackTransaction();
                throw;
            }
            finally
            {
                db.Close();
            }
        }

        private List<RigaTemporaneoProvvisorieDaContabilizzare> GetRigheSimulazione()
        {
            string query = string.Format("SELECT * FROM {0} ", this.Entity.DaContabilizzare.TableName);
            return DataDBFactory.DBCreate().ExecuteRead<List<RigaTemporaneoProvvisorieDaContabilizzare>>(query);
        }

        /// <summary>
        /// Both outcome tables are refreshed through the base class and then added to result.Data,
        /// positive table first and negative master/detail second.
        /// </summary>
        private void RefreshEsito(EstroAF.ResultEntity result, TempTable esitoPositivo, TempTable1N esitoNegativo)
        {
            base.Refresh(esitoPositivo);
            base.Refresh(esitoNegativo);
            result.Data.Add(esitoPositivo);
            result.Data.Add(esitoNegativo);
        }

        /// <summary>
        /// Inserts one detail row per message into the negative slave table; IdPrimaNota is the key
        /// that ties it to the master row written by AggiornaEsito.
        /// </summary>
        private void AggiornaEsitoNegativoSlave(string tabellaEsitoNegativoSlave, int idPrimaNota, string messaggio, MessageType tipoErrore)
        {
            StringBuilder query = new StringBuilder();
            query.Clear();
            query.AppendFormat("INSERT INTO {0} (IdPrimaNota, Messaggio, TipoErrore) ", tabellaEsitoNegativoSlave);
            query.Append("VALUES (@idPrimaNota, @messaggio, @TipoErrore) ");

            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@messaggio", DataType.String, messaggio));
            parametri.Add(new DataParameter("@idPrimaNota", DataType.String, idPrimaNota));
            parametri.Add(new DataParameter("@TipoErrore", DataType.Int, tipoErrore));

            DataDBFactory.DBCreate().ExecuteCommand(query.ToString(), parametri);
        }

        /// <summary>
        /// Writes one summary row for an entry; the column list matches GetSqlEsito, so the same
        /// insert serves the positive table and the negative master table, both created from that
        /// SQL.
        /// </summary>
        private void AggiornaEsito(string tabellaEsito, PrimaNotaEntity entity)
        {
            StringBuilder query = new StringBuilder();
            query.AppendFormat("INSERT INTO {0} ", tabellaEsito);
            query.Append("(IdPrimaNota, CodCausale, DataRegistrazione, DataCompetenza, Riferimento, TotDocumentoVB, NumeroDocumento, DataDocumento, Protocollo, Partita, DataIva, ");
            query.Append("DataPlafond, TipoRegIva) ");
            query.Append("VALUES (@idPrimaNota, @codCausale, @dataRegistrazione,@dataCompetenza, @riferimento, @totDocumentoVB, @numeroDocumento, @dataDocumento, @protocollo, ");
            query.Append("@partita, @dataIva, @dataPlafond, @tipoRegIva)");

            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@idPrimaNota", DataType.Int, entity.IdPrimaNota));
            parametri.Add(new DataParameter("@codCausale", DataType.String, entity.CausaleContabile));
            parametri.Add(new DataParameter("@dataRegistrazione", DataType.Date, entity.DataRegistrazione));
            parametri.Add(new DataParameter("@dataCompetenza", DataType.Date, entity.DataCompetenzaContabile));
            parametri.Add(new DataParameter("@riferimento", DataType.String, entity.Riferimento));
            parametri.Add(new DataParameter("@totDocumentoVB", DataType.Decimal, entity.TotaleDocumentoVB));
            parametri.Add(new DataParameter("@numeroDocumento", DataType.String, entity.NumeroDocumento));
            parametri.Add(new DataParameter("@dataDocumento", DataType.Date, entity.DataDocumento));
            parametri.Add(new DataParameter("@protocollo", DataType.String, entity.Protocollo));
            parametri.Add(new DataParameter("@partita", DataType.String, entity.Partita));

            // Only document entries carry a VAT competence date and a plafond date; for plain
            // accounting entries both columns get DBHelper.NullDateValue.
            if (entity.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
            {
                parametri.Add(new DataParameter("@dataIva", DataType.Date, ((PrimaNotaDocumentoEntity)entity).DataCompetenzaIva));
                parametri.Add(new DataParameter("@dataPlafond", DataType.Date, ((PrimaNotaDocumentoEntity)entity).DataPlafond));
            }
            else
            {
                parametri.Add(new DataParameter("@dataIva", DataType.Date, DBHelper.NullDateValue));
                parametri.Add(new DataParameter("@dataPlafond", DataType.Date, DBHelper.NullDateValue));
            }
            parametri.Add(new DataParameter("@tipoRegIva", DataType.Int, entity.TipoRegistroIva));

            DataDBFactory.DBCreate().ExecuteCommand(query.ToString(), parametri);
        }

        /// <summary>
        /// Each table is dropped only when the entity holds a reference to it, so the first pass,
        /// with nothing created yet, skips both drops.
        /// </summary>
        private void CancellaTabelleTemporaneeEsiti()
        {
            if (this.Entity.Contabilizzate != null)
            {
                this.DropTempTable(this.Entity.Contabilizzate);
            }
            if (this.Entity.EsitoNegativo != null)
            {
                this.DropTempTable(this.Entity.EsitoNegativo.Master);
                this.DropTempTable(this.Entity.EsitoNegativo.Slave);
            }
        }

        /// <summary>
        /// Builds the negative outcome pair: the master uses GetSqlEsito and the slave is shaped by
        /// a select with IdPrimaNota, Messaggio and TipoErrore, related to the master on
        /// IdPrimaNota as an Int.
        /// </summary>
        private TempTable1N CreaTabelleTemporanee_EsitoNegativo()
        {
            StringBuilder query = new StringBuilder();
            // WHERE 0 = 1 returns no rows, so the SELECT INTO only creates an empty table with
            // these columns.
            query.Append("SELECT IdPrimaNota,  REPLICATE(100, '') AS Messaggio, CAST(0 As INT) As TipoErrore ");
            query.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            query.Append("FROM COGPrimeNoteTeste ");
            query.Append("WHERE 0 = 1 ");

            return this.CreateTempTable1N<RigaTemporaneoProvvisorieDaContabilizzare, ContabilizzazioneProvvisorieRigaEsitoNegativo>("EsitoNegativo", GetSqlEsito(), query.ToString(), new PropertyRelation("IdPrimaNota", "IdPrimaNota", DataType.Int));
        }

        /// <summary>
        /// The positive table has the same columns as the negative master, so AggiornaEsito can
        /// write to either.
        /// </summary>
        private TempTable CreaTabellaTemporanea_EsitoPositivo()
        {
            return this.CreateTempTable<RigaTemporaneoProvvisorieDaContabilizzare>("Contabilizzate", GetSqlEsito());
        }

        /// <summary>
        /// For each closing installment of the entry, computes the open installment's balance from
        /// its own amounts plus those of linked closing rows of TipoDocumento 21 or 22, and adds an
        /// error when the balance on the checked side is still positive.
        /// </summary>
        private MessageList CheckRateChiuse(PrimaNotaEntity pn)
        {
            MessageList messaggi = new MessageList();

            // The check is optional: when CheckRateChiuse is off, or the entry closes no
            // installments, an empty list is returned and the entry is not blocked by it.
            if (!this.Entity.CheckRateChiuse)
                return messaggi;

            if (pn.ScadenzeChiusura.Count == 0)
                return messaggi;

            foreach (RigaScadenza scadenza in pn.ScadenzeChiusura)
            {
                StringBuilder query = new StringBuilder();
                // COALESCE keeps the sums at zero when the LEFT JOIN finds no closing rows, so the
                // balance then equals the open installment's own amounts.
                query.Append("SELECT (ScadenzeApe.ImportoDareVB + COALESCE(Sum(ScadenzeChiu.ImportoDareVB), 0)) as SaldoDareVB, (ScadenzeApe.ImportoAvereVB + COALESCE(Sum(ScadenzeChiu.ImportoAvereVB), 0)) as SaldoAvereVB ");
                query.Append("FROM CogScadenze as ScadenzeApe ");
                query.Append("LEFT OUTER JOIN CogScadenze as ScadenzeChiu ");
                query.Append("ON (ScadenzeApe.IdScadenza = ScadenzeChiu.LinkApertura AND ScadenzeApe.NrRata = ScadenzeChiu.RataApertura) And (ScadenzeChiu.TipoDocumento = 21 Or ScadenzeChiu.TipoDocumento = 22) ");
                query.Append("WHERE ScadenzeApe.IdScadenza = @IdScadenza And ScadenzeApe.NrRata = @NrRata ");
                query.Append("GROUP BY ScadenzeApe.ImportoDareVB, ScadenzeApe.ImportoAvereVB");

                DataParameters parametri = new DataParameters();
                parametri.Add(new DataParameter("@IdScadenza", DataType.Int, scadenza.LinkApertura));
                parametri.Add(new DataParameter("@NrRata", DataType.Int, scadenza.RataApertura));

                DataTable saldi = new DataTable();
                DataDBFactory.DBCreate().ExecuteRead(saldi, query.ToString(), parametri);

                if (saldi.Rows.Count > 0)
                {
                    // The side is chosen by the closing row: with ImportoDareVB above zero the
                    // check is SaldoDareVB minus SaldoAvereVB, otherwise the reverse. Example:
                    // closing row Dare 100, saldi Dare 300 and Avere 100 gives 200 > 0, so the
                    // error is added.
                    if (scadenza.ImportoDareVB > decimal.Zero)
                    {
                        if (saldi.Rows[0].Field<decimal>("SaldoDareVB") - saldi.Rows[0].Field<decimal>("SaldoAvereVB") > decimal.Zero)
                            messaggi.Add(new MessageItem("La Prima Nota Provvisoria chiude una scadenza già chiusa da altre Prime Note", -1, MessageType.Error));
                    }
                    else if (saldi.Rows[0].Field<decimal>("SaldoAvereVB") - saldi.Rows[0].Field<decimal>("SaldoDareVB") > decimal.Zero)
                    {
                        messaggi.Add(new MessageItem("La Prima Nota Provvisoria chiude una scadenza già chiusa da altre Prime Note", -1, MessageType.Error));
                    }
                }
            }

            return messaggi;
        }

        /// <summary>
        /// Shared SQL for the positive table and the negative master; the INTO target is
        /// TempTablePlaceHolder rather than a fixed name, and WHERE 0 = 1 yields an empty table
        /// shaped like these COGPrimeNoteTeste columns.
        /// </summary>
        private string GetSqlEsito()
        {
            StringBuilder query = new StringBuilder();
            query.Append("SELECT IdPrimaNota, CodCausale, DataRegistrazione, DataCompetenza, Riferimento, TotDocumentoVB, NumeroDocumento, DataDocumento, Protocollo, ");
            query.Append("Partita, DataIva, DataPlafond, TipoRegIva ");
            query.AppendFormat("INTO {0} ", this.TempTablePlaceHolder);
            query.Append("FROM COGPrimeNoteTeste ");
            query.Append("WHERE 0 = 1 ");
            return query.ToString();
        }

        /// <summary>
        /// Drops the DaContabilizzare table held by the entity when one exists; the aggiornaEntita
        /// flag is not read in this class.
        /// </summary>
        protected virtual void PreparaCont(EstroAF.ResultEntity result, bool aggiornaEntita)
        {
            if (this.Entity.DaContabilizzare != null)
            {
                this.DropTempTable(this.Entity.DaContabilizzare);
            }
        }

        /// <summary>
        /// Empty here; ToNextState and ToLastState call it for the Filtri state, and ToLastState
        /// stops when it leaves errors in the result.
        /// </summary>
        protected virtual void Refresh(EstroAF.ResultEntity result)
        {
        }

        /// <summary>
        /// Recomputes the provisional row's dates and numbering fields for posting. A date is
        /// replaced only if it still equals the value it would default to, so dates the user set by
        /// hand are kept.
        /// </summary>
        protected void ModificaDati(RigaTemporaneoProvvisorieDaContabilizzare row, DateTime dataRegistrazione)
        {
            bool aggiornaCompetenza = false;
            bool aggiornaIva = false;
            bool aggiornaPlafond = false;
            DateTime dataCompetenza = DBHelper.NullDateValue;
            DateTime dataIva = DBHelper.NullDateValue;
            DateTime dataDocumento = DBHelper.NullDateValue;
            DateTime dataPlafond = DBHelper.NullDateValue;

            ParametriAziendaContabili parametri = AlbeTorCommon.GetParametriAziendaContabili(AlbeTor);

            // The flags are computed from the row's original dates, before DataRegistrazione is
            // overwritten below. Example: with DataCompetenzaDaDataDocumento set and
            // DataCompetenza equal to DataDocumento, the competence date is recalculated; if it
            // differs, it is kept.
            if ((parametri.DataCompetenzaDaDataDocumento && row.DataCompetenza == row.DataDocumento) || (!parametri.DataCompetenzaDaDataDocumento && row.DataCompetenza == row.DataRegistrazione))
                aggiornaCompetenza = true;

            // The VAT date is handled only for rows with a VAT register that are not
            // InSospensione; an empty date is always filled in.
            if (row.TipoRegIva != TipoRegistro.Nessuno && !row.InSospensione)
            {
                if (DBHelper.IsNullDate(row.DataIva))
                    aggiornaIva = true;
                else if ((parametri.CompetenzaIvaDaDataDocumento && row.DataIva == row.DataDocumento) || (!parametri.CompetenzaIvaDaDataDocumento && row.DataIva == row.DataRegistrazione))
                    aggiornaIva = true;
            }

            // Only purchase registers get a plafond date; the comparison uses the VAT competence
            // parameter, not the accounting one.
            if (row.TipoRegIva == TipoRegistro.Acquisti)
            {
                if (DBHelper.IsNullDate(row.DataPlafond))
                    aggiornaPlafond = true;
                else if ((parametri.CompetenzaIvaDaDataDocumento && row.DataPlafond == row.DataDocumento) || (!parametri.CompetenzaIvaDaDataDocumento && row.DataPlafond == row.DataRegistrazione))
                    aggiornaPlafond = true;
            }

            // Numbering is read with the row's original values, before any change, and is used at
            // the end to compare Riferimento.
            NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.PrimaNotaProvvisoria, row.DataRegistrazione, TipoFamigliaDocumento.Contabile, row.TipoRegIva, row.SezionaleIva, row.NumeroDocumento, row.Protocollo, false);

            row.Partita = "Da Assegnare";

            dataRegistrazione = this.Entity.CambiaDataReg ? this.Entity.DataContabilizzazione : row.DataRegistrazione;

            // With CambiaDataReg, a document date that matched the old registration date moves
            // with it to DataContabilizzazione; a different document date is kept. A null document
            // date stays null, and row.DataDocumento is then left untouched.
            if (!DBHelper.IsNullDate(row.DataDocumento))
            {
                if (this.Entity.CambiaDataReg)
                    dataDocumento = row.DataRegistrazione == row.DataDocumento ? this.Entity.DataContabilizzazione : row.DataDocumento;
                else
                    dataDocumento = row.DataDocumento;
            }

            // SetDefaultDate fills the competence, VAT and plafond dates by ref from the new
            // registration date; they are copied to the row below only where the flags above
            // allow.
            DateUtility.SetDefaultDate(dataRegistrazione, row.TipoRegIva, row.InSospensione, TipologiaDocumento.PrimaNotaProvvisoria, ref dataDocumento, ref dataCompetenza, ref dataIva, ref dataPlafond, parametri.DataCompetenzaDaDataDocumento, parametri.CompetenzaIvaDaDataDocumento);

            row.DataRegistrazione = dataRegistrazione;

            if (aggiornaCompetenza)
                row.DataCompetenza = dataCompetenza;

            if (!DBHelper.IsNullDate(dataDocumento))
                row.DataDocumento = dataDocumento;

            if (aggiornaIva)
                row.DataIva = dataIva;

            if (aggiornaPlafond)
                row.DataPlafond = dataPlafond;

            // Sales and receipts registers get the "Da Assegnare" marker as document number, which
            // ModificaEntita later replaces with the definitive NumeroCompleto.
            if (row.TipoRegIva == TipoRegistro.Vendite || row.TipoRegIva == TipoRegistro.Corrispettivi)
                row.NumeroDocumento = "Da Assegnare";

            // A reference still equal to the provisional numbering's value is marked "Da
            // Assegnare" instead of being kept.
            if (numerazione.Riferimento == row.Riferimento)
                row.Riferimento = "Da Assegnare";
        }

        /// <summary>
        /// Copies the prepared temp row onto the loaded entry and turns it into a definitive one;
        /// when no row matches the entry's IdPrimaNota the entity is left unchanged.
        /// </summary>
        protected virtual void ModificaEntita(PrimaNotaEntity primaNota)
        {
            RigaTemporaneoProvvisorieDaContabilizzare riga = DataDBFactory.DBCreate().ExecuteRead<RigaTemporaneoProvvisorieDaContabilizzare>(string.Format("SELECT * FROM {0} WHERE IdPrimaNota = {1}", this.Entity.DaContabilizzare.TableName, primaNota.IdPrimaNota));

            if (riga != null)
            {
                this.AddFeedback(string.Format("Modifiche alla Prima Nota Id: {0} ", primaNota.IdPrimaNota));

                primaNota.EntityState = CardEntityState.Modified;
                primaNota.TipoPrimaNotaProvvDefinitiva = TipoPrimaNota.Definitiva;

                primaNota.DataRegistrazione = riga.DataRegistrazione;
                // The registration and accounting financial years are derived from the new dates,
                // so they follow any date change made by ModificaDati.
                primaNota.SetEsercizioRegistrazione(AlbeTorCommon.GetEsercizio(AlbeTor, primaNota.DataRegistrazione));
                primaNota.DataCompetenzaContabile = riga.DataCompetenza;
                primaNota.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(AlbeTor, primaNota.DataCompetenzaContabile));
                primaNota.DataDocumento = riga.DataDocumento;
                primaNota.NumeroDocumento = riga.NumeroDocumento;
                primaNota.SezionaleIva = riga.SezionaleIva;

                if (primaNota.TipoPrimaNotaContDoc == TipoPrimaNotaContabileDoc.Documento)
                {
                    PrimaNotaDocumentoEntity primaNotaDocumento = (PrimaNotaDocumentoEntity)primaNota;
                    // The margin flag reads the sezionale by TipoRegistro, while the sezionale
                    // handed to GestisciSezionaleIva is read by TipoRegistroIva; both use the
                    // registration year.
                    primaNotaDocumento.PrimaNotaAlMargine = AlbeTorCommon.GetSezionaleIva(AlbeTor, primaNota.TipoRegistro, (short)primaNota.DataRegistrazione.Year, primaNota.SezionaleIva).RegIvaMargineGlobale;
                    primaNotaDocumento.DataCompetenzaIva = riga.DataIva;
                    primaNotaDocumento.DataPlafond = riga.DataPlafond;

                    SezionaliIVA sezionale = AlbeTorCommon.GetSezionaleIva(AlbeTor, primaNota.TipoRegistroIva, (short)primaNota.DataRegistrazione.Year, primaNota.SezionaleIva);
                    primaNotaDocumento.GestisciSezionaleIva(sezionale);
                }

                CorreggiAnnotazione(primaNota);
                this.AddFeedback("Correzione annotazione legata alla scadenza provvisoria ");

                // Numbering is now requested for PrimaNotaDefinitiva, and Protocollo and
                // Riferimento are taken from it, replacing the provisional values.
                NumerazioneDocumento numerazione = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.PrimaNotaDefinitiva, riga.DataRegistrazione, TipoFamigliaDocumento.Contabile, riga.TipoRegIva, riga.SezionaleIva, primaNota.NumeroDocumento, riga.Protocollo, false);
                primaNota.SetNumerazioneDocumento(numerazione);
                primaNota.Protocollo = numerazione.UltimoNumero;
                primaNota.Riferimento = numerazione.Riferimento;

                this.AddFeedback("Correzione partita ");
                // The "Da Assegnare" marker from ModificaDati means the header takes the partita
                // from the numbering; a row with a real partita keeps it on the header and resets
                // every accounting line's partita to the marker instead.
                if (riga.Partita == "Da Assegnare")
                {
                    primaNota.Partita = numerazione.Partita;
                }
                else
                {
                    primaNota.Partita = riga.Partita;
                    foreach (PrimaNotaRigaContabileBase rigaContabile in primaNota.GetRigheContabili())
                        rigaContabile.Partita = "Da Assegnare";
                }

                if (riga.TipoRegIva == TipoRegistro.Vendite || riga.TipoRegIva == TipoRegistro.Corrispettivi)
                {
                    // An empty number or the marker is replaced by the numbering's NumeroCompleto;
                    // any other number already on the row is kept.
                    if (string.IsNullOrWhiteSpace(riga.NumeroDocumento) || riga.NumeroDocumento == "Da Assegnare")
                    {
                        this.AddFeedback("Correzione numerazione ");
                        primaNota.NumeroDocumento = numerazione.NumeroCompleto;
                    }
                }

                // When the registration date is moved, every closing installment's DataScadenza
                // follows the new registration date.
                if (this.Entity.CambiaDataReg && primaNota.ScadenzeChiusura != null)
                {
                    this.AddFeedback("Correzione Data Scadenza su scadenze di chiusura ");
                    foreach (RigaScadenza scadenza in primaNota.ScadenzeChiusura)
                        scadenza.DataScadenza = primaNota.DataRegistrazione;
                }

                // Analytic movements are touched only when the Analitica module is licensed and
                // they exist; their headers are retagged as PrimaNotaDefinitiva.
                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && primaNota.GetMovimentiAnaliticiCDC() != null)
                {
                    foreach (TestaMovimentoAnaliticoCdcCollegatoEntity testa in (Collection<TestaMovimentoAnaliticoCdcCollegatoEntity>)primaNota.GetMovimentiAnaliticiCDC().Master)
                        testa.TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva;
                }

                if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica) && primaNota.GetMovimentoAnaliticoCom() != null)
                {
                    primaNota.GetMovimentoAnaliticoCom().Testa.TipoDocumento = TipologiaDocumento.PrimaNotaDefinitiva;
                }

                // Each accounting line takes the DataBlocco of its account from the chart of
                // accounts.
                foreach (PrimaNotaRigaContabileBase rigaContabile in primaNota.GetRigheContabili())
                {
                    PianoDeiConti conto = AlbeTorCommon.GetPianoDeiConti(AlbeTor, rigaContabile.CodiceConto);
                    rigaContabile.DataBlocco = conto.DataBlocco;
                }
            }
        }

        protected virtual void CorreggiAnnotazione(PrimaNotaEntity primaNota)
        {
        }

        protected virtual void SalvaPrimaNota(PrimaNotaEngine pnEngine, PrimaNotaEntity pnEntity, DataDB db)
        {
        }

        protected virtual void ControllaSelezionati(MessageList messageList)
        {
        }

        protected virtual void SelezionaProvviosorie()
        {
        }

		/// <summary>
		/// After the base read, the entity's EsercizioApplicazione is set to the code of the
		/// current financial year.
		/// </summary>
		protected override Pellarex.EstroAF.AbstractWizardEntity Read()
		{
			mEntity = base.Read();

            this.Entity.EsercizioApplicazione = AlbeTorCommon.GetEsercizio(AlbeTor).CodiceEsercizio;

            return mEntity;
		}

		/// <summary>
		/// Validation runs only on the Provvisorie step when moving forward or jumping to the end;
		/// ControllaSelezionati is empty here.
		/// </summary>
		protected override void CheckEntity(Pellarex.EstroAF.MessageList messageList, Pellarex.EstroAF.WizardOperation operation)
		{
            if (mEntity.CurrentState == "Provvisorie")
            {
                if (operation == WizardOperation.NextState || operation == WizardOperation.LastState)
                    ControllaSelezionati(messageList);
            }
        }

        protected override EstroAF.ResultEntity ToFirstState()
        {
            return new Pellarex.EstroAF.ResultEntity();
        }

		/// <summary>
		/// Jumping to the end runs every remaining step, then a real posting pass with
		/// listaControllo false.
		/// </summary>
		protected override EstroAF.ResultEntity ToLastState()
		{
            ResultEntity result = new ResultEntity();
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    Refresh(result);
                    if (result.MessageList.HasErrors)
                        break;
                    SelezionaProvviosorie();
                    PreparaCont(result, true);
                    // A fresh ResultEntity replaces the one used by Refresh and PreparaCont, so
                    // the caller receives only what EseguiCont adds.
                    result = new ResultEntity();
                    EseguiCont(result, false);
                    break;
                case "Provvisorie":
                    PreparaCont(result, true);
                    EseguiCont(result, false);
                    break;
                // From Simulazione the check-list pass is skipped and entries are posted directly.
                case "Simulazione":
                    EseguiCont(result, false);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Each step does its own work when leaving it: Simulazione runs the check-list pass, and
        /// ListaControllo runs the real posting.
        /// </summary>
        protected override EstroAF.ResultEntity ToNextState()
        {
            ResultEntity result = new ResultEntity();
            switch (mEntity.CurrentState)
            {
                case "Filtri":
                    Refresh(result);
                    break;
                case "Provvisorie":
                    PreparaCont(result, false);
                    break;
                case "Simulazione":
                    EseguiCont(result, true);
                    break;
                case "ListaControllo":
                    EseguiCont(result, false);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Going back does no work and returns an empty result.
        /// </summary>
        protected override EstroAF.ResultEntity ToPreviousState()
        {
            return new Pellarex.EstroAF.ResultEntity();
        }

        /// <summary>
        /// Runs inside the caller's transaction on the given db. When _TMPDistintaEnasarcoMaster
        /// has rows generated by this provisional entry, their TipoDocumentoGenerato is set to 21;
        /// otherwise nothing changes and no feedback is added.
        /// </summary>
        protected virtual void AggiornaTMPDistintaEnasarcoMaster(DataDB db, RigaTemporaneoProvvisorieDaContabilizzare riga)
        {
            DataTable distinta = new DataTable();
            StringBuilder query = new StringBuilder();

            DataParameters parametri = new DataParameters();
            parametri.Add(new DataParameter("@TipoDoc", DataType.Int, TipologiaDocumento.PrimaNotaProvvisoria));
            parametri.Add(new DataParameter("@IdPrimaNota", DataType.Int, riga.IdPrimaNota));

            query.Clear();
            query.Append("SELECT TipoDocumentoGenerato, IdDocumentoGenerato FROM _TMPDistintaEnasarcoMaster ");
            query.Append("WHERE TipoDocumentoGenerato = @TipoDoc AND IdDocumentoGenerato = @IdPrimaNota ");
            db.ExecuteRead(distinta, query.ToString(), parametri);

            if (distinta.Rows.Count > 0)
            {
                query.Clear();
                // The UPDATE reuses the same parameters and WHERE clause as the SELECT, so it
                // touches exactly the rows just found.
                query.Append("UPDATE _TMPDistintaEnasarcoMaster SET TipoDocumentoGenerato = 21 ");
                query.Append("WHERE TipoDocumentoGenerato = @TipoDoc AND IdDocumentoGenerato = @IdPrimaNota ");
                db.ExecuteCommand(query.ToString(), parametri);
                this.AddFeedback("Aggiornamento tabella Enasarco");
            }
        }
	}
}
