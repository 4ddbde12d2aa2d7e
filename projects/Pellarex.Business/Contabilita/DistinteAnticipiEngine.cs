/*
 * Handles an advance-payment slip card (distinta anticipi): it fills defaults or reloaded data
 * when the card is read, validates it before saving, builds the linked accounting entry for a
 * transitory or definitive presentation, and writes the slip and its effects on entries, documents
 * and installments. The steps run in a fixed order. CheckUpdate turns the modal results into the
 * PresentazioneTransitoria and PresentazioneDefinitiva flags. GenerateLinkedEntity reads those
 * flags to prepare or delete the linked entry and keeps it in a field. Update then takes that
 * entry's IdPrimaNota. Deleting a slip restores the bank and payment type data it had overwritten,
 * then removes the links.
 */
namespace Pellarex.Contabilita
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using Pellarex.Common;
    using Pellarex.EstroAF;
    using Pellarex.EstroAF.Engines;
    using Pellarex.EstroAF.Factories;
    using Pellarex.Scadenziario;
    using Enum = Pellarex.Enum;

    /// <summary>
    /// Card engine for one slip; the entity it works on is reached through Entity, and the prepared
    /// accounting entries live in the fields below between GenerateLinkedEntity and Update.
    /// </summary>
    public class DistinteAnticipiEngine : CardEngineBase
    {
        protected PrimaNotaEngine mPrimaNotaEngine;
        /// <summary>
        /// Entry prepared by PreparePrimaNotaTransitoria. AggiornaDatiPresentazione later copies
        /// its IdPrimaNota into the slip, so it must be set before a save that has only the
        /// transitory flag.
        /// </summary>
        protected PrimaNotaContabileEntity mPrimaNotaPresentazioneProvvisoriaEntity;
        /// <summary>
        /// Entry prepared by PreparePrimaNotaDefinitiva. AggiornaDatiPresentazione reads its
        /// IdPrimaNota whenever the definitive flag is set.
        /// </summary>
        protected PrimaNotaContabileEntity mPrimaNotaPresentazioneDefinitivaEntity;

        protected DistinteAnticipiEngine(string item) : base(item)
        {
        }

        /// <summary>
        /// Typed view of the base business entity; the 'as' cast gives null if the base holds
        /// another entity type.
        /// </summary>
        protected DistinteAnticipiEntity Entity
        {
            get { return this.mBusinessEntity as DistinteAnticipiEntity; }
        }

        /// <summary>
        /// Initialises a new slip: date, fiscal year, presentation type, open state, company
        /// parameters, bank data and a zero balance, then previews the number when numbering is
        /// automatic.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            this.Entity.DataDistinta = UserContext.Current.DataApplicazione;
            // The fiscal year is taken from the slip date set just above, so the date must be
            // assigned first.
            this.Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.DataDistinta));
            this.Entity.TipoPresentazione = Enum.TipoPresentazioneAnticipi.TransitoriaDefinitiva;
            this.Entity.StatoDistinta = Enum.StatoDistinteAnticipi.Aperta;
            this.Entity.Proprieta = "DFPN";
            this.Entity.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));
            this.Entity.SetBancaDitta(AlbeTorCommon.GetBancheDitta(this.AlbeTor, this.Entity.BancaDitta));
            this.Entity.TotaleSaldo = decimal.Zero;

            // The number computed here is only a preview; SetProssimoNumero assigns the final one
            // inside the insert, passing this value along.
            if (this.Entity.NumerazioneAutomatica)
            {
                this.Entity.Classe = this.Entity.ClasseNumerazioneDaParametri;

                if (!string.IsNullOrWhiteSpace(this.Entity.Classe))
                {
                    NumerazioneDocumento lNumerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(this.AlbeTor, Enum.TipologiaDocumento.DistintaAnticipi, this.Entity.DataDistinta, Enum.TipoFamigliaDocumento.Incassi, Enum.TipoRegistro.Nessuno, this.Entity.Classe);

                    // If the numbering is not valid, NumeroDistinta keeps whatever value it
                    // already had.
                    if (lNumerazioneDocumento.IsValid)
                    {
                        this.Entity.NumeroDistinta = lNumerazioneDocumento.NumeroCompleto;
                    }
                }
            }

            return this.Entity;
        }

        /// <summary>
        /// Reloads a stored slip and rebuilds the derived data that is not saved with it: fiscal
        /// year, company parameters, bank, presentation flags and balance.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            this.Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.DataDistinta));
            this.Entity.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));
            this.Entity.SetBancaDitta(AlbeTorCommon.GetBancheDitta(this.AlbeTor, this.Entity.BancaDitta));
            // The flags mirror the stored state, so a slip already in Definitiva regenerates its
            // definitive entry unless CheckUpdate replaces the flags with new modal results.
            this.Entity.PresentazioneTransitoria = this.Entity.StatoDistinta == Enum.StatoDistinteAnticipi.Transitoria;
            this.Entity.PresentazioneDefinitiva = this.Entity.StatoDistinta == Enum.StatoDistinteAnticipi.Definitiva;

            this.Entity.Proprieta = "DFPN";

            this.Entity.CalcolaSaldoDistinta();

            // An IdPrimaNota of 0 means no linked entry, so the header query is skipped.
            if (this.Entity.IdPrimaNota != 0)
            {
                this.CompilaSezioneAltriDati();
            }

            return this.Entity;
        }

        /// <summary>
        /// Builds the slip from a saved template and then refreshes the same derived data as the
        /// stored-slip read.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);

            this.Entity.SetEsercizioDataDistinta(AlbeTorCommon.GetEsercizio(this.AlbeTor, this.Entity.DataDistinta));
            this.Entity.SetParametriAzienda(AlbeTorCommon.GetParametriAziendaContabili(this.AlbeTor));
            this.Entity.SetBancaDitta(AlbeTorCommon.GetBancheDitta(this.AlbeTor, this.Entity.BancaDitta));

            return this.Entity;
        }

        /// <summary>
        /// Copies comment, reference, property code and the three dates from the header of the
        /// linked entry into the slip, replacing the fixed Proprieta value set during Read.
        /// </summary>
        private void CompilaSezioneAltriDati()
        {
            var lDataDb = DataDBFactory.DBCreate();
            var lDataTable = new DataTable();
            lDataDb.ExecuteRead(lDataTable, string.Format(@"SELECT Commento, Riferimento, CodProprieta, DataDocumento, DataRegistrazione, DataCompetenza 
                                FROM COGPrimeNoteTeste 
                                WHERE IdPrimaNota = {0}", this.Entity.IdPrimaNota));

            // Only the first row is read; if the entry id matches no header row, Rows[0] throws.
            this.Entity.CommentoPrimaNota = lDataTable.Rows[0].GetField<string>("Commento");
            this.Entity.Riferimento = lDataTable.Rows[0].GetField<string>("Riferimento");
            this.Entity.Proprieta = lDataTable.Rows[0].GetField<string>("CodProprieta");
            this.Entity.DataDocumentoPrimaNota = lDataTable.Rows[0].GetField<DateTime>("DataDocumento");
            this.Entity.DataCompetenzaPrimaNota = lDataTable.Rows[0].GetField<DateTime>("DataCompetenza");
            this.Entity.DataRegistrazionePrimaNota = lDataTable.Rows[0].GetField<DateTime>("DataRegistrazione");
        }

        /// <summary>
        /// Returns at most one engine, for the linked entry. If the definitive flag is set, it
        /// takes precedence over the transitory one; with neither flag the list is empty and no
        /// entry is touched. For a deleted slip the existing entry is loaded and marked deleted
        /// instead of prepared.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            var lEntities = new List<CardEngineBase>();

            if (this.Entity.PresentazioneTransitoria && !this.Entity.PresentazioneDefinitiva)
            {
                var primaNotaContabileEngine = CreateEngine<PrimeNoteContabiliEngine>("PrimeNoteContabili");
                if (this.Entity.EntityState != Pellarex.EstroAF.CardEntityState.Deleted)
                {
                    PreparePrimaNotaTransitoria(primaNotaContabileEngine);
                }
                else
                {
                    CancellaPrimaNota(primaNotaContabileEngine);
                }
                lEntities.Add(primaNotaContabileEngine);
            }
            else if (this.Entity.PresentazioneDefinitiva)
            {
                var primaNotaContabileDefEngine = CreateEngine<PrimeNoteContabiliEngine>("PrimeNoteContabili");
                if (this.Entity.EntityState != Pellarex.EstroAF.CardEntityState.Deleted)
                {
                    PreparePrimaNotaDefinitiva(primaNotaContabileDefEngine);
                }
                else
                {
                    CancellaPrimaNota(primaNotaContabileDefEngine);
                }
                lEntities.Add(primaNotaContabileDefEngine);
            }
            return lEntities;
        }

        /// <summary>
        /// Loads the entry referenced by IdPrimaNota and marks it deleted, restoring its original
        /// values first so that the deletion acts on the stored data.
        /// </summary>
        private void CancellaPrimaNota(PrimeNoteContabiliEngine primaNotaContabileEngine)
        {
            var lPrimaNotaContabileEntity = primaNotaContabileEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(this.Entity.IdPrimaNota);
            lPrimaNotaContabileEntity.SetValoriOriginari();
            lPrimaNotaContabileEntity.EntityState = Pellarex.EstroAF.CardEntityState.Deleted;
        }

        /// <summary>
        /// The existing entry is reused only when the slip is already Definitiva and linked. A slip
        /// moving from Transitoria to definitive therefore gets a new entry rather than reusing the
        /// transitory one.
        /// </summary>
        private void PreparePrimaNotaDefinitiva(PrimeNoteContabiliEngine primaNotaContabileDefEngine)
        {
            if (this.Entity.StatoDistinta == Enum.StatoDistinteAnticipi.Definitiva && this.Entity.IdPrimaNota != 0)
            {
                this.mPrimaNotaPresentazioneDefinitivaEntity = primaNotaContabileDefEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(this.Entity.IdPrimaNota);
            }
            else
            {
                this.mPrimaNotaPresentazioneDefinitivaEntity = primaNotaContabileDefEngine.ExecuteRead<PrimaNotaContabileEntity>();
            }

            var dataLayer = CreateDataLayer<PrimaNotaContabileAnticipiPrepare>("PrimaNotaContabileAnticipiPrepare");
            // The data layer fills lines and header of the entry from the slip. The entry's
            // Riferimento is then copied back so the slip shows the same reference.
            dataLayer.FillPrimaNotaDefinitiva(this.Entity, this.mPrimaNotaPresentazioneDefinitivaEntity);

            this.Entity.AltriDatiPrimaNotaCollegata.Riferimento = this.mPrimaNotaPresentazioneDefinitivaEntity.Riferimento;
        }

        /// <summary>
        /// Reuses the linked entry whenever one exists (IdPrimaNota not 0), otherwise starts a new
        /// one, then fills it for a transitory presentation.
        /// </summary>
        private void PreparePrimaNotaTransitoria(PrimeNoteContabiliEngine primaNotaContabileEngine)
        {
            if (this.Entity.IdPrimaNota != 0)
            {
                this.mPrimaNotaPresentazioneProvvisoriaEntity = primaNotaContabileEngine.ExecuteReadRegenerate<PrimaNotaContabileEntity>(this.Entity.IdPrimaNota);
            }
            else
            {
                this.mPrimaNotaPresentazioneProvvisoriaEntity = primaNotaContabileEngine.ExecuteRead<PrimaNotaContabileEntity>();
            }

            var dataLayer = CreateDataLayer<PrimaNotaContabileAnticipiPrepare>("PrimaNotaContabileAnticipiPrepare");
            dataLayer.FillPrimaNotaTransitoria(this.Entity, this.mPrimaNotaPresentazioneProvvisoriaEntity);

            this.Entity.AltriDatiPrimaNotaCollegata.Riferimento = this.mPrimaNotaPresentazioneProvvisoriaEntity.Riferimento;
        }

        /// <summary>
        /// Runs the base checks, then the credit-limit warnings, then the open-installment check.
        /// Only if the list then holds no errors are the modal choices copied into the presentation
        /// flags that GenerateLinkedEntity and Update read.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            base.CheckUpdate(messageList);
            this.CheckUpdate_CastellettoBancheLDC(messageList);
            this.CheckUpdateScadenzeAperte(messageList);

            if (!messageList.HasErrors)
            {
                this.Entity.PresentazioneTransitoria = this.Entity.ResultModalePresentazioneTransitoria;
                this.Entity.PresentazioneDefinitiva = this.Entity.ResultModalePresentazioneDefinitiva;
            }
        }

        /// <summary>
        /// For a new slip, the final number is assigned before writing so the inserted row carries
        /// it. For a deletion, the base delete runs first, then the bank, payment type, state and
        /// links are cleaned up.
        /// </summary>
        protected override void Update(DataDB db)
        {
            switch (this.Entity.EntityState)
            {
                case Pellarex.EstroAF.CardEntityState.Added:
                    this.SetProssimoNumero(db);
                    this.UpdateDistinta(db);
                    break;
                case Pellarex.EstroAF.CardEntityState.Modified:
                    this.UpdateDistinta(db);
                    break;
                case Pellarex.EstroAF.CardEntityState.Deleted:
                    base.Update(db);
                    this.PulisciBancaDitta(db);
                    this.PulisciTipologiaPagamento(db);
                    // PulisciBancaDitta and PulisciTipologiaPagamento join on IdDistintaAnticipi,
                    // so they must run before DeleteDistinta clears that link.
                    this.PulisciDistinta(db);
                    this.DeleteDistinta(db);
                    break;
                default:
                    base.Update(db);
                    break;
            }
        }

        /// <summary>
        /// State and presentation data are computed before base.Update so the written row includes
        /// them. The entry links are then cleared and rebuilt for the rows that remain.
        /// </summary>
        private void UpdateDistinta(DataDB db)
        {
            this.AggiornaStatoDistinta();
            this.AggiornaDatiPresentazione();
            base.Update(db);

            this.AggiornaRigheDistinta(db);
            this.AggiornaDocumentiCollegati(db);
        }

        /// <summary>
        /// On deletion, puts the customer's own bank back on installments with TipoRata 0 and on
        /// documents of the entries linked to this slip, but only where the bank still equals the
        /// slip's bank. Skipped when the slip has no bank (0).
        /// </summary>
        private void PulisciBancaDitta(DataDB db)
        {
            if (this.Entity.BancaDitta != 0)
            {
                string lQuery = string.Format(@"UPDATE CogScadenze
                                SET IdBancaDitta = C.IdBancaDitta
                                FROM COGScadenze S
                                INNER JOIN COGPrimeNoteRCont r on r.IdScadenza = S.IdScadenza
                                Inner Join COGPrimeNoteTeste t on t.IdPrimaNota = r.IdPrimaNota
                                INNER JOIN STDAnagraficaClienti C ON C.IdAnagrafica = S.IdAnagrafica
                                where T.IdDistintaAnticipi = {0} And S.TipoRata = 0 AND S.IdBancaDitta = {1}", this.Entity.IdDistinta, this.Entity.BancaDitta);
                db.ExecuteScalar(lQuery, (DataParameters)null);

                lQuery = string.Format(@"UPDATE ATTDocTeste
                                SET IdBancaDitta = C.IdBancaDitta
                                FROM AttDocTeste AT
                                Inner Join COGPrimeNoteTeste t on t.IdDoc = AT.IdDoc AND AT.TipoDocumento = T.TipoDocumento
                                INNER JOIN STDAnagraficaClienti C ON C.IdAnagrafica = AT.IdAnagrafica
                                where T.IdDistintaAnticipi = {0} And AT.IdBancaDitta = {1}", this.Entity.IdDistinta, this.Entity.BancaDitta);
                db.ExecuteScalar(lQuery, (DataParameters)null);
            }
        }

        /// <summary>
        /// On deletion, restores each installment's payment type from the payment-condition row
        /// with the same payment code and installment number. It runs only when the bank has an
        /// advance payment type configured, since only then does AggiornaDocumentiCollegati
        /// overwrite it.
        /// </summary>
        private void PulisciTipologiaPagamento(DataDB db)
        {
            if (this.Entity.BancheDittaEDI.IdTipologiaPagamentoAnticipi != 0)
            {
                string lQuery = string.Format(@"UPDATE CogScadenze
                    SET IdTipologiaPagamento = P.IdTipologiaPagamento
	                FROM COGScadenze S
                    INNER JOIN COGPrimeNoteRCont r on r.IdScadenza = S.IdScadenza
                    Inner Join COGPrimeNoteTeste t on t.IdPrimaNota = r.IdPrimaNota
                    INNER JOIN STDCondizioniPagamentoRighe P ON P.CodPagamento = t.CodPagamento and s.NrRata = p.NrRata
                    where T.IdDistintaAnticipi = {0}", this.Entity.IdDistinta);
                db.ExecuteScalar(lQuery, (DataParameters)null);
            }
        }

        /// <summary>
        /// Resets the stored slip to Aperta and clears its presentation entry id (0).
        /// </summary>
        private void PulisciDistinta(DataDB db)
        {
            string lQuery = string.Format(@"UPDATE COGDistinteAnticipiTeste
                                SET StatoDistinta = {0}, IdPnPresentazione = 0
                                FROM COGDistinteAnticipiTeste
                                where IdDistinta = {1}", ((int)Enum.StatoDistinteAnticipi.Aperta), this.Entity.IdDistinta);
            db.ExecuteScalar(lQuery, (DataParameters)null);
        }

        /// <summary>
        /// Unlinks every accounting entry from this slip by setting IdDistintaAnticipi to 0, using
        /// a parameter for the id.
        /// </summary>
        private void DeleteDistinta(DataDB db)
        {
            var lParam = new DataParameter("@idDistinta", DataType.Int, this.Entity.IdDistinta);

            var lQueryDistinta = new StringBuilder();
            lQueryDistinta.Append("UPDATE COGPrimeNoteTeste ");
            lQueryDistinta.Append("SET IdDistintaAnticipi = 0 WHERE IdDistintaAnticipi = @idDistinta ");

            db.ExecuteCommand(lQueryDistinta.ToString(), lParam);
        }

        /// <summary>
        /// Adds the slip's key values to the data bag; the linked-entry details are added only when
        /// that section exists.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);

            dataBag.Add("NumeroDistinta", this.Entity.NumeroDistinta);
            dataBag.Add("DataPresentazione", this.Entity.DataPresentazione);
            dataBag.Add("StatoDistinta", (int)this.Entity.StatoDistinta);
            dataBag.Add("IdPrimaNota", this.Entity.IdPrimaNota);

            if (this.Entity.AltriDatiPrimaNotaCollegata != null)
            {
                dataBag.Add("DataCompetenzaPrimaNota", this.Entity.AltriDatiPrimaNotaCollegata.DataCompetenza);
                dataBag.Add("DataDocumentoPrimaNota", this.Entity.AltriDatiPrimaNotaCollegata.DataDocumento);
                dataBag.Add("DataRegistrazionePrimaNota", this.Entity.AltriDatiPrimaNotaCollegata.DataRegistrazione);
                dataBag.Add("Proprieta", this.Entity.AltriDatiPrimaNotaCollegata.Proprieta);
                dataBag.Add("Riferimento", this.Entity.AltriDatiPrimaNotaCollegata.Riferimento);
                dataBag.Add("CommentoPrimaNota", this.Entity.AltriDatiPrimaNotaCollegata.Commento);
            }
        }

        /// <summary>
        /// Takes the slip's IdPrimaNota from the entry prepared in GenerateLinkedEntity, and its
        /// presentation date from that entry's registration date. Definitive wins: if both flags
        /// are true, the second block overwrites the first.
        /// </summary>
        private void AggiornaDatiPresentazione()
        {
            if (this.Entity.PresentazioneTransitoria && !this.Entity.PresentazioneDefinitiva)
            {
                this.Entity.IdPrimaNota = this.mPrimaNotaPresentazioneProvvisoriaEntity.IdPrimaNota;
                this.Entity.DataPresentazione = this.Entity.AltriDatiPrimaNotaCollegata.DataRegistrazione;
            }
            if (this.Entity.PresentazioneDefinitiva)
            {
                this.Entity.IdPrimaNota = this.mPrimaNotaPresentazioneDefinitivaEntity.IdPrimaNota;
                this.Entity.DataPresentazione = this.Entity.AltriDatiPrimaNotaCollegata.DataRegistrazione;
            }

            if (this.Entity.AggiornaDataEstinzione)
            {
                if (this.Entity.PresentazioneDefinitiva || this.Entity.PresentazioneTransitoria)
                {
                    foreach (RigaDistintaAnticipi riga in this.Entity.RigheDistintaAnticipi)
                    {
                        // Maturity date = presentation date plus the bank's GiorniScadenza, for
                        // example 30 days after the registration date of the entry.
                        riga.DataEstinzione = this.Entity.DataPresentazione.AddDays(this.Entity.BancheDittaEDI.GiorniScadenza);
                    }
                }
            }

            // Rows are marked extinguished only when both the presentation type is Definitiva and
            // the definitive flag is set; a definitive step of a TransitoriaDefinitiva slip leaves
            // them unchanged.
            if (this.Entity.TipoPresentazione == Enum.TipoPresentazioneAnticipi.Definitiva && this.Entity.PresentazioneDefinitiva)
            {
                foreach (RigaDistintaAnticipi riga in this.Entity.RigheDistintaAnticipi)
                {
                    riga.Estinto = true;
                }
            }
        }

        /// <summary>
        /// Later checks override earlier ones, so the precedence is Definitiva over Transitoria
        /// over Aperta. With no flag and NumeraDocumento false, the state is unchanged.
        /// </summary>
        private void AggiornaStatoDistinta()
        {
            if (this.Entity.NumeraDocumento)
            {
                this.Entity.StatoDistinta = Enum.StatoDistinteAnticipi.Aperta;
            }

            if (this.Entity.PresentazioneTransitoria)
            {
                this.Entity.StatoDistinta = Enum.StatoDistinteAnticipi.Transitoria;
            }

            if (this.Entity.PresentazioneDefinitiva)
            {
                this.Entity.StatoDistinta = Enum.StatoDistinteAnticipi.Definitiva;
            }
        }

        /// <summary>
        /// Takes the final number within the save transaction, using the class and the previewed
        /// number from Read, and stores the returned full number.
        /// </summary>
        private void SetProssimoNumero(DataDB db)
        {
            if (this.Entity.NumerazioneAutomatica)
            {
                var numerazioneDocumento = CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer")
                    .SetProssimoNumero(
                        db,
                        Enum.TipologiaDocumento.DistintaAnticipi,
                        Enum.TipoFamigliaDocumento.Incassi,
                        this.Entity.DataDistinta,
                        Enum.TipoRegistro.Nessuno,
                        this.Entity.Classe,
                        this.Entity.NumeroDistinta);

                this.Entity.NumeroDistinta = numerazioneDocumento.NumeroCompleto;
            }
        }

        /// <summary>
        /// Clears every link to this slip; AggiornaDocumentiCollegati then relinks only the rows
        /// that are not deleted, so removed rows end up unlinked.
        /// </summary>
        private void AggiornaRigheDistinta(DataDB db)
        {
            var lQueryDistinta = new StringBuilder();
            lQueryDistinta.Clear();
            lQueryDistinta.Append("UPDATE COGPrimeNoteTeste ");
            lQueryDistinta.Append("SET IdDistintaAnticipi = 0 ");
            lQueryDistinta.Append("FROM COGPrimeNoteTeste ");
            lQueryDistinta.Append("WHERE IdDistintaAnticipi = @idDistinta ");
            db.ExecuteCommand(lQueryDistinta.ToString(), new DataParameter("@idDistinta", DataType.Int, this.Entity.IdDistinta));
        }

        private void AggiornaDocumentiCollegati(DataDB db)
        {
            // Builds a comma-separated list of the entry ids of the rows that are not deleted, for
            // example "15,22,37".
            string fatture = string.Join(",", this.Entity.RigheDistintaAnticipi.Where(r => r.State != Pellarex.EstroAF.EntityState.Deleted).Select(r => r.IdPrimaNota));

            // With no remaining rows, the method returns before updating documents or
            // installments, while the links cleared just before stay cleared.
            if (string.IsNullOrEmpty(fatture))
            {
                return;
            }

            // Links the listed entries to the slip. The id list is passed as one string to
            // FUNSPLIT with ',' as separator.
            string lQuery = string.Format(@"UPDATE COGPrimeNoteTeste 
                                SET IdDistintaAnticipi = {0} 
                                FROM COGPrimeNoteTeste 
                                WHERE IdPrimaNota IN (SELECT Valore FROM FUNSPLIT('{1}', ',')) ", this.Entity.IdDistinta, fatture);
            db.ExecuteCommand(lQuery);

            // Sets the slip's bank on documents reached through entries now linked to the slip.
            lQuery = string.Format(@"UPDATE ATTDocTeste 
                            SET IdBancaDitta = {0} 
                            FROM ATTDocTeste AT 
                            INNER JOIN CogPrimeNoteTeste T ON AT.IdDoc = T.IdDoc AND AT.TipoDocumento = T.TipoDocumento 
                            WHERE IdDistintaAnticipi = {1}", this.Entity.BancaDitta, this.Entity.IdDistinta);
            db.ExecuteCommand(lQuery);

            // The CTE keeps installments with TipoRata 0 whose residual is not zero. The residual
            // is (opening debit minus closing credits) plus (opening credit minus closing debits).
            // Closures whose IdDoc equals the slip's IdPrimaNota are left out. For example, a
            // debit of 1000 with closures of 400 leaves 600 and is updated; closures of 1000 leave
            // 0 and it is skipped.
            if (this.Entity.BancheDittaEDI.IdTipologiaPagamentoAnticipi != 0)
            {
                // With an advance payment type configured, both payment type and bank are set on
                // the open installments.
                lQuery = string.Format(@";
                        WITH CTE_ScadenzeAperte(IdScadenza, NrRata) AS 
                        (
	                        SELECT S.IdScadenza, S.NrRata 
	                        FROM COGScadenze S
                            INNER JOIN COGPrimeNoteRCont r on r.IdScadenza = S.IdScadenza
                            Inner Join COGPrimeNoteTeste t on t.IdPrimaNota = r.IdPrimaNota
                            LEFT JOIN COGScadenze Chiu ON S.IdScadenza = Chiu.LinkApertura AND S.NrRata = Chiu.RataApertura AND Chiu.IdDoc <> {0}
                            where T.IdDistintaAnticipi = {1} And S.TipoRata = 0 
                            group by s.ImportoDareVB, s.ImportoAvereVB, s.IdScadenza, s.NrRata 
                            having ((isnull(s.ImportoDareVB,0) - sum (IsNull(chiu.ImportoAvereVb,0))) + (IsNull(s.ImportoAvereVB,0)  - Sum(IsNull(chiu.ImportoDareVB,0) )))  <> 0
                        )
                        UPDATE s
                        SET IdTipologiaPagamento = {2}, IdBancaDitta = {3} 
                        FROM COGScadenze S
                        Inner Join CTE_ScadenzeAperte ON S.IdScadenza = CTE_ScadenzeAperte.IdScadenza AND S.NrRata = CTE_ScadenzeAperte.NrRata", this.Entity.IdPrimaNota, this.Entity.IdDistinta, this.Entity.BancheDittaEDI.IdTipologiaPagamentoAnticipi, this.Entity.BancaDitta);

                db.ExecuteCommand(lQuery);
            }
            else
            {
                // Same open-installment selection as above, but only the bank is set.
                lQuery = string.Format(@";
                        WITH CTE_ScadenzeAperte(IdScadenza, NrRata) AS 
                        (
	                        SELECT S.IdScadenza, S.NrRata 
	                        FROM COGScadenze S
                            INNER JOIN COGPrimeNoteRCont r on r.IdScadenza = S.IdScadenza
                            Inner Join COGPrimeNoteTeste t on t.IdPrimaNota = r.IdPrimaNota
                            LEFT JOIN COGScadenze Chiu ON S.IdScadenza = Chiu.LinkApertura AND S.NrRata = Chiu.RataApertura AND Chiu.IdDoc <> {0}
                            where T.IdDistintaAnticipi = {1} And S.TipoRata = 0 
                            group by s.ImportoDareVB, s.ImportoAvereVB, s.IdScadenza, s.NrRata 
                            having ((isnull(s.ImportoDareVB,0) - sum (IsNull(chiu.ImportoAvereVb,0))) + (IsNull(s.ImportoAvereVB,0)  - Sum(IsNull(chiu.ImportoDareVB,0) )))  <> 0
                        )
                        UPDATE s
                        SET IdBancaDitta = {2} 
                        FROM COGScadenze S
                        Inner Join CTE_ScadenzeAperte ON S.IdScadenza = CTE_ScadenzeAperte.IdScadenza AND S.NrRata = CTE_ScadenzeAperte.NrRata", this.Entity.IdPrimaNota, this.Entity.IdDistinta, this.Entity.BancaDitta);
                db.ExecuteCommand(lQuery);
            }
        }

        /// <summary>
        /// Runs only when a presentation was chosen in the modal and the slip is still Aperta,
        /// modified and of Definitiva type. For each row it checks that the row's open installments
        /// can still absorb the anticipated amount.
        /// </summary>
        private void CheckUpdateScadenzeAperte(MessageList messageList)
        {
            if (this.Entity.ResultModalePresentazioneDefinitiva || this.Entity.ResultModalePresentazioneTransitoria)
            {
                if (this.Entity.StatoDistinta == Enum.StatoDistinteAnticipi.Aperta && this.Entity.EntityState == CardEntityState.Modified && this.Entity.TipoPresentazione == Enum.TipoPresentazioneAnticipi.Definitiva)
                {
                    foreach (var riga in this.Entity.RigheDistintaAnticipi)
                    {
                        var dataLayer = CreateDataLayer<ScadenzeDataLayer>("ScadenzeDataLayer");
                        var apertureNoChiusure = dataLayer.ReadApertureNoChiusureDistintaAnticipi(Enum.TipologiaDocumento.ArchivioEffettiAttivi, riga.IdPrimaNota, -1, 0);
                        var apertureNoChiusureDaAggiungere = new List<RigaScadenza>(apertureNoChiusure);
                        // Openings with SaldoChiusuraVB of 0 cause an extra read keyed by their
                        // IdScadenza, and the results are appended to the list that is consumed
                        // below.
                        var aperturaParzialmenteChiusa = apertureNoChiusure.Where(a => a.SaldoChiusuraVB == 0);

                        foreach (RigaScadenza apertura in aperturaParzialmenteChiusa)
                        {
                            apertureNoChiusureDaAggiungere.AddRange(dataLayer.ReadApertureNoChiusureDistintaAnticipi(Enum.TipologiaDocumento.ArchivioEffettiAttivi, riga.IdPrimaNota, -1, apertura.IdScadenza));
                        }

                        decimal tempDaChiudere = 0;
                        // The amount to absorb is the anticipated amount, negated when the row's
                        // sign is not Positivo.
                        if (riga.Segno == Enum.Segno.Positivo)
                        {
                            tempDaChiudere = riga.ImportoAnticipato;
                        }
                        else
                        {
                            tempDaChiudere = -riga.ImportoAnticipato;
                        }

                        decimal saldoPositivo = 0;
                        // Consumes the amount greedily against each installment's absolute
                        // balance. Example: 500 against balances of 300 and 150 leaves 200, then
                        // 50. A negative amount is consumed whole on the first installment, so it
                        // ends at 0.
                        foreach (RigaScadenza scadenza in apertureNoChiusureDaAggiungere)
                        {
                            if (tempDaChiudere > Math.Abs(scadenza.SaldoChiusuraVB))
                            {
                                saldoPositivo = Math.Abs(scadenza.SaldoChiusuraVB);
                            }
                            else
                            {
                                saldoPositivo = tempDaChiudere;
                            }

                            tempDaChiudere = tempDaChiudere - saldoPositivo;
                            if (tempDaChiudere == 0)
                            {
                                break;
                            }
                        }

                        // A positive remainder, including the full amount when no installments
                        // were found, adds a message naming the row. Unlike the credit-limit
                        // messages, it is created without the Warning type.
                        if (tempDaChiudere > 0)
                        {
                            messageList.Add(new MessageItem("Attenzione! Alcune rate sono già state chiuse parzialmente dopo l'inserimento in distinta. Rimuoverle dalla distinta o inserirle per il saldo rimanente corretto. Ragione Sociale " + riga.RagioneSociale + ". Documento " + riga.NumeroDocumento + " del " + riga.DataDocumento.ToShortDateString(), -1));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Warns only when a presentation was chosen. The condition is parsed as (bank limit &gt; 0
        /// and total &gt; bank available) or (line limit &gt; 0 and total &gt; line available),
        /// because &amp;&amp; binds tighter than ||.
        /// </summary>
        private void CheckUpdate_CastellettoBancheLDC(MessageList messageList)
        {
            if (this.Entity.ResultModalePresentazioneDefinitiva || this.Entity.ResultModalePresentazioneTransitoria)
            {
                if (this.Entity.CastellettoBanca > 0 && this.Entity.TotaleAnticipato > this.Entity.DisponibileBanca || this.Entity.CastellettoLineaCredito > 0 && this.Entity.TotaleAnticipato > this.Entity.DisponibileLineaCredito)
                {
                    // When both limits are set, the warning names the one with less availability.
                    // Example: bank available 1000 and line available 800 gives the credit-line
                    // warning.
                    if (this.Entity.CastellettoBanca > 0 && this.Entity.CastellettoLineaCredito > 0)
                    {
                        if (this.Entity.DisponibileBanca < this.Entity.DisponibileLineaCredito)
                        {
                            this.CreaWarningCastelletto(messageList, true);
                        }
                        else
                        {
                            this.CreaWarningCastelletto(messageList, false);
                        }
                    }
                    else if (this.Entity.CastellettoBanca > 0)
                    {
                        this.CreaWarningCastelletto(messageList, true);
                    }
                    else
                    {
                        this.CreaWarningCastelletto(messageList, false);
                    }
                }
            }
        }

        /// <summary>
        /// Adds a Warning message for either the bank's limit (true) or the credit line's limit
        /// (false).
        /// </summary>
        private void CreaWarningCastelletto(MessageList messageList, bool castellettoBanca)
        {
            if (castellettoBanca)
            {
                messageList.Add(new MessageItem("Attenzione: si sta superando l'importo disponibile del castelletto della banca selezionata.", -1, MessageType.Warning));
            }
            else
            {
                messageList.Add(new MessageItem("Attenzione: si sta superando l'importo disponibile del castelletto della linea di credito selezionata.", -1, MessageType.Warning));
            }
        }
    }
}
