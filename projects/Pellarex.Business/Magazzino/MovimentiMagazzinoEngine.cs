/*
 * Loads, validates and saves warehouse movement documents, overriding the hooks of
 * DocumentoCommonEngine. The read paths (new, existing, from template, copy of another entity)
 * each load the warehouse causal, counterpart, numbering and company parameters into the entity.
 * CheckUpdate collects validation messages, and PrepareUpdate recomputes totals and rebuilds the
 * linked job-cost analytic movement. DeletePreviousData reverses the previous effects with a
 * negative sign. Update assigns numbers, writes cross-document links, calls the base save and
 * reapplies effects with a positive sign. GenerateLinkedEntity stores the analytic head it
 * prepares in mMovimentoCommessaEntity, and Update later reads that field to write the link.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Analitica;
using Pellarex.Anagrafiche;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using Pellarex.Magazzino;
using Pellarex.Servizi;
using Pellarex.Listini;


namespace Pellarex.Magazzino
{
    /// <summary>
    /// Engine di gestione dei Movimenti di Magazzino
    /// </summary>
    public class MovimentiMagazzinoEngine : DocumentoCommonEngine
    {
        /// <summary>
        /// Analytic job movement head prepared by GenerateLinkedEntity. Update and
        /// AggiornaLinkMovimentoANAComDocCollegato copy its IdDocumento into the link fields only
        /// when it is not null. A later GenerateLinkedEntity call on a Regenerated entity reuses it
        /// while its state is still Added.
        /// </summary>
        private MovimentoAnaliticoCommessaEntity mMovimentoCommessaEntity;

        /// <summary>
        /// Protected, so only derived engines can construct it; itemName goes unchanged to the base
        /// engine.
        /// </summary>
        protected MovimentiMagazzinoEngine(string itemName) : base(itemName)
        {
        }

        /// <summary>
        /// Typed view of the base business entity; the cast throws if mBusinessEntity holds any
        /// other entity type.
        /// </summary>
        protected MovimentiMagazzinoEntity Entity
        {
            get
            {
                return (MovimentiMagazzinoEntity)mBusinessEntity;
            }
        }

        /// <summary>
        /// Builds a blank document: the base read creates the entity, then the new-document setup
        /// fills in defaults.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            base.Read();

            // Passing true applies default values; this needs the entity that base.Read has just
            // created.
            ImpostaDocumentoInNuovo(true);

            return mBusinessEntity;
        }

        /// <summary>
        /// Loads an existing movement. It sets up the causal and counterpart, works out the
        /// production progress type, and, with the job-analytics module licensed, attaches the
        /// linked analytic movement and its default causal.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            base.Read(pkValue, onlyBrowsing);

            // Resolves the causals, counterpart and numbering from the stored codes. Because the
            // entity is not Added here, LeggiParametri skips the analytic defaults.
            ImpostaDocumentoInModifica(onlyBrowsing);

            // Needs Entity.IdDocumento, which is only known after the base read.
            ImpostaTipoAvanzamento();

            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                // The data layer is requested by name from the engine's factory method.
                MovimentiAnaliticiComDataLayer dal = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");

                // Reads the analytic movement referenced by LinkMovimentoAnaCommesse for this
                // document family and attaches it to the entity.
                Entity.SetMovimentoAnaliticoCom(dal.Read_Documento(Entity.LinkMovimentoAnaCommesse, Entity.TipoFamiglia));
                // Records whether generic analytic movements have already been generated for this
                // document id and type.
                Entity.MovimentiComGenerati = dal.CheckMovimentiGenerati(Entity.IdDocumento, Entity.TipoDocumento, TipoMovimentazioneAnalitica.Generico);

                // Runs after the analytic movement is attached, so the default causal is set on a
                // fully loaded entity.
                ImpostaDefaultCausaleAnalitica();
            }

            return mBusinessEntity;
        }

        /// <summary>
        /// Finds out whether this movement is a progress posting of a production order. It reads
        /// the first evasion link of row 1 and compares the movement causal with the causals of the
        /// linked production document. It sets TipoAvanzamento and
        /// OrdineProduzioneCollegatoUsaPrelievo only when a row is found.
        /// </summary>
        protected virtual void ImpostaTipoAvanzamento()
        {
            DataDB db = DataDBFactory.DBCreate();

            // The parameter set holds only the movement id; the query text is assembled below.
            DataParameters parsTipoAvanzamento = new DataParameters();
            StringBuilder sbSelect = new StringBuilder();
            DataTable dtTipoAvanzamento = new DataTable();

            parsTipoAvanzamento = new DataParameters();
            parsTipoAvanzamento.Add(new DataParameter("@IdMovMag", DataType.Int, Entity.IdDocumento));

            // The CASE yields 3 when the movement causal equals the production head's
            // finished-product load causal, 1 when it equals the WIP causal of the production
            // document reached via detail evasion, and 0 otherwise. The first WHEN wins if both
            // match.
            sbSelect.Append("Select TOP 1 TipoAvanzamento = CASE WHEN MT.CodCausale = PT.CodCausaleCaricoPF THEN 3 ");
            sbSelect.Append("                                    WHEN MT.CodCausale = PDT.CodCausaleWIP THEN 1 ELSE 0 END, ");
            // Prelievo takes the PrelievoWIP flag of whichever production document matched the
            // causal, and false when neither matched.
            sbSelect.Append("Prelievo =  CASE WHEN MT.CodCausale = PT.CodCausaleCaricoPF THEN PT.PrelievoWIP ");
            sbSelect.Append("                 WHEN MT.CodCausale = PDT.CodCausaleWIP THEN PDT.PrelievoWIP ELSE CAST(0 AS BIT) END ");
            sbSelect.Append("From MAGMovTeste MT ");
            // The inner join keeps only movements that have evasion details, so a movement with no
            // evasion rows returns nothing and leaves the entity fields untouched.
            sbSelect.Append("INNER JOIN MAGMovDettaglioEvasione ME ");
            sbSelect.Append("ON MT.IdMovMag = ME.IdDoc ");
            // The head-level evasion table and its production head are left-joined on the full
            // five-part evasion key, so a missing match yields NULL columns rather than dropping
            // the row.
            sbSelect.Append("LEFT JOIN PRDDocTesteDettaglioEvasione PE ");
            sbSelect.Append("ON ME.IdDocumentoLink = PE.IdDoc AND ME.IdRigaLink = PE.IdRiga AND ME.NrDettaglioLink = PE.NrDettaglio AND ME.NrDettaglioMovLink = PE.NrDettaglioMov AND ME.NrDettaglioEvasioneLink = PE.NrDettaglioEvasione ");
            sbSelect.Append("LEFT JOIN PRDDocTeste PT ");
            sbSelect.Append("ON PE.IdDoc = PT.IdDoc ");
            // Second path to a production document through the detail-level evasion table, on the
            // same five-part key.
            sbSelect.Append("LEFT JOIN PRDDocDettaglioEvasione PDE ");
            sbSelect.Append("ON ME.IdDocumentoLink = PDE.IdDoc AND ME.IdRigaLink = PDE.IdRiga AND ME.NrDettaglioLink = PDE.NrDettaglio AND ME.NrDettaglioMovLink = PDE.NrDettaglioMov AND ME.NrDettaglioEvasioneLink = PDE.NrDettaglioEvasione ");
            sbSelect.Append("LEFT JOIN PRDDocTeste PDT ");
            sbSelect.Append("ON PDE.IdDoc = PDT.IdDoc ");
            // Only evasion links of row 1 pointing to linked document type 93 are considered.
            sbSelect.Append("WHERE ME.TipoDocumentoLink = 93 AND ME.IdRiga = 1 ");
            sbSelect.Append("AND MT.IdMovMag = @IdMovMag ");
            // Results land in a fresh DataTable, read outside any transaction passed by the
            // caller.
            db.ExecuteRead(dtTipoAvanzamento, sbSelect.ToString(), parsTipoAvanzamento);

            // No matching row means the movement is not tied to a production order; the previous
            // values of both fields stay as they were.
            if (dtTipoAvanzamento.Rows.Count > 0)
            {
                // The integer from the CASE is cast straight to the TipoAvanzamento enum.
                Entity.TipoAvanzamento = (TipoAvanzamento)DataTableHelper.GetField<int>(dtTipoAvanzamento.Rows[0], "TipoAvanzamento");
                Entity.OrdineProduzioneCollegatoUsaPrelievo = DataTableHelper.GetField<bool>(dtTipoAvanzamento.Rows[0], "Prelievo");
            }
        }

        /// <summary>
        /// Builds a new document from a saved template. It stamps today's application date, loads
        /// causal and numbering, and resets analytic data according to the duplicate setting.
        /// </summary>
        protected override AbstractCardEntity ReadFromTemplate(string templateName)
        {
            // The base call replaces the business entity, so every later Entity access sees the
            // template copy.
            mBusinessEntity = base.ReadFromTemplate(templateName);

            // DataApplicazione is the working date of the user context, not necessarily the system
            // clock.
            DateTime today = UserContext.Current.DataApplicazione;
            Entity.DataRegistrazione = today;

            // Loads the causal and counterpart that ImpostaNumerazione and the counterpart check
            // below read. False means the document is editable.
            ImpostaDocumentoInModifica(false);

            // Proposes bollettario numbering only when the template carries a bollettario code and
            // the causal increments one.
            ImpostaNumerazione();

            // Document date is set only for causals with a counterpart; otherwise it keeps
            // whatever the template held.
            if (Entity.CausaleMagazzinoEDI.TipoControparte != TipoAnagraficaOperativa.Nessuna)
            {
                Entity.DataDocumento = today;
            }

            // Runs after numbering and dates, so template-specific settings apply on top of the
            // defaults.
            ImpostaDocumentoDaTemplate_Entity();
            // Either re-targets the copied analytic movement to be inserted anew or drops it,
            // depending on DuplicaMovimentiAnaliticiCom.
            NuovoModelloDuplica_AnaliticaCom();

            return mBusinessEntity;
        }

        /// <summary>
        /// Creates a copy of another movement as a new document. The copy is unlinked from any
        /// source document and stamped with today's application date before the causal, numbering
        /// and analytic defaults are applied.
        /// </summary>
        protected override AbstractCardEntity ReadFromEntity(AbstractCardEntity entity)
        {
            // The base call installs the copied entity; the cast on the next line relies on it
            // being a MovimentiMagazzinoEntity.
            mBusinessEntity = base.ReadFromEntity(entity);

            ((MovimentiMagazzinoEntity)mBusinessEntity).IdDocumentoCollegato = 0;
            // Added makes the save insert a new document. Because this is set before
            // ImpostaDocumentoInModifica, LeggiParametri applies the analytic defaults of a new
            // entity.
            mBusinessEntity.EntityState = CardEntityState.Added;

            DateTime today = UserContext.Current.DataApplicazione;
            Entity.DataRegistrazione = today;

            // Reads the causal as copied by the base call, before ImpostaDocumentoInModifica
            // reloads it from its code.
            if (Entity.CausaleMagazzinoEDI.TipoControparte != TipoAnagraficaOperativa.Nessuna)
            {
                Entity.DataDocumento = today;
            }

            ImpostaDocumentoInModifica(false);

            // Numbering is resolved after the causal is reloaded, so the bollettario series
            // follows the copy's causal.
            ImpostaNumerazione();

            ImpostaDocumentoDaTemplate_Entity();
            NuovoModelloDuplica_AnaliticaCom();
            return mBusinessEntity;
        }

        /// <summary>
        /// Rereads the head row from MAGMovTeste and refreshes the causal, for regeneration. The
        /// key comes from the Entity already loaded; pkValue is not used.
        /// </summary>
        protected override AbstractCardEntity ReadRegenerate(object pkValue)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataParameters pars = new DataParameters();

            pars.Add(new DataParameter("@IdMovMag", DataType.Int, Entity.IdDocumento));
            // ExecuteRead fills the existing entity from the head row, overwriting its stored head
            // fields.
            db.ExecuteRead(Entity, "SELECT * FROM MAGMovTeste WHERE IdMovMag = @IdMovMag", pars);

            // Resolves the causal object from its code so that SetCausaleMagazzinoTesta can apply
            // it without defaults (false).
            CausaliMagazzino causale = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino);
            Entity.SetCausaleMagazzinoTesta(causale, false);

            return Entity;
        }

        /// <summary>
        /// Validates before saving, but only for Added, Modified or Regenerated entities. Deleted
        /// or unchanged entities skip every check, including the base ones.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            CardEntityState state = Entity.EntityState;
            if (state == CardEntityState.Added || state == CardEntityState.Modified || state == CardEntityState.Regenerated)
            {
                // Base checks run first, so their messages are in messageList when
                // CheckUpdateMaster tests IsEmpty.
                base.CheckUpdate(messageList);

                // The printed-journal check applies only to new movements; edits of existing ones
                // are not blocked by it.
                if (Entity.EntityState == CardEntityState.Added)
                {
                    CheckGiornaleMagazzinoInNuovo(messageList);
                }

                // A movement cannot be registered in a financial year whose warehouse is closed. A
                // missing year is reported separately by CheckDataRegistrazione.
                Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
                if (esercizio.MagazzinoChiuso)
                {
                    messageList.Add(new MessageItem("Impossibile registrare il movimento di magazzino in quanto l'esercizio della data di registrazione ha il magazzino chiuso.", -1));
                }

                // Passing true enables the duplicate-document warning for purchase bollettari.
                CheckUpdateMaster(messageList, true);
                CheckUpdateSlaves(messageList);
                // Analytic checks run last and add to the same list, so they do not affect the
                // IsEmpty test in CheckUpdateMaster.
                CheckUpdate_AnaliticaCom(messageList);
            }
        }

        /// <summary>
        /// Returns the engines that must save, regenerate or delete linked job analytic movements
        /// together with this document. Nothing is returned without the job-analytics license.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            int idMovCommessa;
            List<CardEngineBase> list = new List<CardEngineBase>();

            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                // Regeneration path: if a head prepared by an earlier call is still Added, it is
                // handed to a new engine as Regenerated and returned alone. This skips every other
                // branch, including the deletion of IdMovCommessaDaCancellare.
                if (Entity.EntityState == CardEntityState.Regenerated && mMovimentoCommessaEntity != null && mMovimentoCommessaEntity.EntityState == CardEntityState.Added)
                {
                    // The engine item is "MovCommesse" when there is no linked document or the
                    // link is another warehouse movement, and "MovCommesseCollegati" otherwise.
                    string tipoMov = Entity.TipoDocumentoCollegato == Enum.TipologiaDocumento.Nessuno || Entity.TipoDocumentoCollegato == Enum.TipologiaDocumento.MovimentoDiMagazzino ? "MovCommesse" : "MovCommesseCollegati";
                    MovimentiCommesseEngine engineAnaliticaCommessa = CreateEngine<MovimentiCommesseEngine>(tipoMov);
                    engineAnaliticaCommessa.SetBusinessEntity(mMovimentoCommessaEntity);
                    mMovimentoCommessaEntity.EntityState = CardEntityState.Regenerated;
                    list.Add(engineAnaliticaCommessa);
                    return list;
                }
                else if (Entity.GetMovimentoAnaliticoCom() != null)
                {
                    //Se il tipo di documento collegato è ordine di produzione, se il documento movimento 
                    //magazzino non è di carico movimenti analitici per commesse non viene generato
                    if (Entity.TipoDocumentoCollegato == TipologiaDocumento.MovimentoDiMagazzino && Entity.CausaleMagazzinoEDI.SegnoCausale == Segno.Positivo)
                    {
                        // The flags are read from the production head of IdDocumentoCollegato.
                        // Both stay false if no such head exists, so no analytic movement is
                        // generated.
                        bool generaAnaliticaPrelievoVersCon = false;
                        bool MovimentoAnaliticoDettagliato = false;
                        GetGeneraAnaliticaComPrelVers(ref generaAnaliticaPrelievoVersCon, ref MovimentoAnaliticoDettagliato);

                        Entity.GeneraMovimentoCommessa = generaAnaliticaPrelievoVersCon;
                        Entity.MovimentoAnaliticoDettagliato = MovimentoAnaliticoDettagliato;

                        // When the production document does not ask for analytic generation, the
                        // head analytic fields are blanked so that stale values are not saved.
                        if (!Entity.GeneraMovimentoCommessa)
                        {
                            Entity.CausaleAnaliticaCommessa = string.Empty;
                            Entity.Commessa = string.Empty;
                            Entity.SottoCommessa = string.Empty;
                        }
                    }

                    // Defaults to true; only links to a warehouse movement are checked for
                    // qualifying production rows.
                    bool generaVersamento = true;
                    if (Entity.TipoDocumentoCollegato == Enum.TipologiaDocumento.MovimentoDiMagazzino)
                    {
                        generaVersamento = GeneraMovimentoAnaliticoVersamento(Entity.IdDocumentoCollegato);
                    }

                    // Both conditions are required; otherwise the else branch deletes any analytic
                    // movement already saved for this document.
                    if (Entity.GeneraMovimentoCommessa && generaVersamento)
                    {
                        MovimentiAnaliticiComDataLayer dal = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");

                        //Genero solo se ho delle righe di movimento
                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted).Count() > 0)
                        {
                            string tipoMov = Entity.TipoDocumentoCollegato == Enum.TipologiaDocumento.Nessuno || Entity.TipoDocumentoCollegato == Enum.TipologiaDocumento.MovimentoDiMagazzino ? "MovCommesse" : "MovCommesseCollegati";

                            // The head engine is named so that its messages identify it as the
                            // linked job analytic movement.
                            MovimentiCommesseEngine engineAnaliticaCommessaTestata = CreateEngine<MovimentiCommesseEngine>(tipoMov);
                            engineAnaliticaCommessaTestata.LinkedEngineName = "Movimento Analitico per Commessa";
                            MovimentoAnaliticoCommessaEntity analiticaCommessaDocTestata = null;

                            // Second engine for a separate cost movement; it is only filled when
                            // the analytic movement is new.
                            MovimentiCommesseEngine engineRigheCosto = CreateEngine<MovimentiCommesseEngine>(tipoMov);
                            engineRigheCosto.LinkedEngineName = "Movimento Analitico per Commessa";
                            MovimentoAnaliticoCommessaEntity analiticaCommessaDocCosto = null;

                            // An id above zero means the analytic movement already exists and is
                            // reread for regeneration. In that case no cost document is created,
                            // and analiticaCommessaDocCosto stays null.
                            if (Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa > 0)
                            {
                                analiticaCommessaDocTestata = engineAnaliticaCommessaTestata.ExecuteReadRegenerate<MovimentoAnaliticoCommessaEntity>(Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa);
                            }
                            else
                            {
                                // New analytic movement: both head and cost documents start from
                                // blank reads before the data layer fills them.
                                analiticaCommessaDocTestata = engineAnaliticaCommessaTestata.ExecuteRead<MovimentoAnaliticoCommessaEntity>();
                                analiticaCommessaDocCosto = engineRigheCosto.ExecuteRead<MovimentoAnaliticoCommessaEntity>();
                            }

                            // The data layer copies the warehouse data into the head, and into the
                            // cost document when it is not null.
                            dal.Prepare_Analitica_Da_Magazzino(Entity, analiticaCommessaDocTestata, analiticaCommessaDocCosto);

                            // Stored so that Update can write the new analytic id back onto this
                            // document and its linked document.
                            mMovimentoCommessaEntity = analiticaCommessaDocTestata;

                            list.Add(engineAnaliticaCommessaTestata);

                            // The cost engine is returned only when a cost document exists and its
                            // IdDocCollegato is not -1 after preparation.
                            if (analiticaCommessaDocCosto != null && analiticaCommessaDocCosto.IdDocCollegato != -1)
                            {
                                list.Add(engineRigheCosto);
                            }
                        }
                    }
                    else
                    {
                        // Deletes the saved analytic movement when generation is off or no
                        // production row qualifies; ids of zero or below are ignored.
                        GenerateLinkedEntity_Commesse_DeleteMovimento(list, Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa);
                    }

                    // On deletion of this movement, both its own analytic movement and the cost
                    // movement tied to the linked document are scheduled for deletion.
                    if (Entity.EntityState == CardEntityState.Deleted)
                    {
                        if (Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa > 0)
                        {
                            GenerateLinkedEntity_Commesse_DeleteMovimento(list, Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa);
                        }

                        // Looks up the cost analytic movement of IdDocumentoCollegato; 0 means
                        // none.
                        idMovCommessa = GetIdMovCommessaCosti();

                        if (idMovCommessa > 0)
                        {
                            GenerateLinkedEntity_Commesse_DeleteMovimento(list, idMovCommessa);
                        }
                    }
                }
                // Runs in every licensed case except the early return above, and does nothing when
                // IdMovCommessaDaCancellare is not above zero.
                GenerateLinkedEntity_Commesse_DeleteMovimento(list, Entity.IdMovCommessaDaCancellare);
            }

            return list;
        }

        /// <summary>
        /// Tells whether the production document idDoc has rows that qualify for analytic posting
        /// under its own TipoValorizzazioneAnalitica. Each UNION branch is active only for one
        /// valuation value; any other value, or a missing document, gives no rows and returns
        /// false.
        /// </summary>
        private bool GeneraMovimentoAnaliticoVersamento(Int32 idDoc)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dt = new DataTable();

            // Value 3 accepts TipoRiga 2 or 3 with Provenienza other than 6; value 1 accepts only
            // TipoRiga 3; value 2 accepts TipoRiga 2 or 3 of any provenance.
            string sqlRighe = @" SELECT IdRiga 
                            FROM PRDDocRighe 
                            WHERE (SELECT TipoValorizzazioneAnalitica FROM PRDDocTeste WHERE IdDoc = @IdDoc) = 3 AND IdDoc = @IdDoc AND TipoRiga IN (2,3) AND Provenienza <> 6
                            UNION
                            SELECT IdRiga 
                            FROM PRDDocRighe 
                            WHERE (SELECT TipoValorizzazioneAnalitica FROM PRDDocTeste WHERE IdDoc = @IdDoc) = 1 AND IdDoc = @IdDoc AND TipoRiga = 3
                            UNION
                            SELECT IdRiga 
                            FROM PRDDocRighe 
                            WHERE (SELECT TipoValorizzazioneAnalitica FROM PRDDocTeste WHERE IdDoc = @IdDoc) = 2 AND IdDoc = @IdDoc AND TipoRiga IN (2,3)";

            DataParameter parsRighe = new DataParameter("IdDoc", DataType.Int, idDoc);
            db.ExecuteRead(dt, sqlRighe, parsRighe);

            // One qualifying row is enough to return true.
            return dt.Rows.Count > 0;
        }

        /// <summary>
        /// Prepares the entity just before saving. It recalculates totals and, under the
        /// job-analytics license, refreshes the per-row generation flag and the analytic movement,
        /// then copies row job codes onto details. The whole method is timed through the logger.
        /// </summary>
        protected override void PrepareUpdate()
        {
            long customStart = Common.Logger.StartTime(null, mItemName);
            // The base preparation runs first, whatever the entity state.
            base.PrepareUpdate();

            CardEntityState state = Entity.EntityState;
            if (state == CardEntityState.Added || state == CardEntityState.Modified || state == CardEntityState.Regenerated)
            {
                // Totals are recalculated for inserts, edits and regenerations, but not for
                // deletions.
                Entity.CalcolaTotali();

                if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
                {
                    // Each row's GeneraMovimentoCom is taken from its own analytic causal, so
                    // changing a row's causal changes whether it generates analytic data.
                    foreach (RigaDocumento riga in Entity.GetRigheDocumento<RigaDocumento>())
                    {
                        CausaleMovimentoAnalitico causaleAnalitica = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, riga.CausaleAnalitica);
                        riga.GeneraMovimentoCom = causaleAnalitica.GeneraMovimentoCommessa;
                    }

                    //Nella generazione del documento in automatico verranno generati i movimenti analitici per commessa
                    if (!Entity.GeneraPrimaNota)
                    {
                        // A linked engine keeps the analytic movement it was given; only a
                        // stand-alone save regenerates it from the entity parameters.
                        if (!LinkedEngine)
                        {
                            ParametriMovimentiAnaliticiComEntity parsMov = Entity.GeneraParametriMovimentoAnaliticoCom();
                            MovimentiAnaliticiComDataLayer dal = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                            // The movement built from the current parameters replaces any analytic
                            // movement previously attached.
                            Entity.SetMovimentoAnaliticoCom(dal.GeneraMovimentoAnalitico(parsMov, true));
                        }
                    }
                    else
                    {
                        // When GeneraPrimaNota is set, the attached analytic movement is cleared.
                        Entity.SetMovimentoAnaliticoCom(null);
                    }
                    // Runs after the analytic movement is rebuilt; the job codes copied onto
                    // details are those of the rows at this point.
                    PropagaCommessaSuDettagliMovimentazione();
                }
            }
            // StopTime closes the timing opened at the start; an exception in between skips it.
            Common.Logger.StopTime(customStart);
        }

        /// <summary>
        /// Undoes the effects of the saved version before the base deletes or rewrites its data. It
        /// reverses link quantities, customer/supplier product data and production evasion with a
        /// negative sign, then removes the linked analytic movement on deletion.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            // Subtracts this document's quantities from the rows of linked documents, using the
            // saved registration date.
            AggiornaRigheDocLink(db, Segno.Negativo, false, Entity.DataRegistrazione, Entity.IdDocumento);

            if (Entity.CausaleMagazzinoEDI != null)
            {
                // Stand-alone saves, and saves linked to a picking list, reverse customer/supplier
                // product data; other linked engines leave it alone.
                if (!LinkedEngine || Entity.TipoDocumentoCollegato == Enum.TipologiaDocumento.ListaPrelievo)
                {
                    if (Entity.CausaleMagazzinoEDI.AggiornaDatiClienteFornitore)
                    {
                        UpdateProdottiClienteFornitore(db, Segno.Negativo);
                    }
                }

                // Production evasion is reversed only when the company calculates production
                // commitments from requirement reports.
                if (Pellarex.Common.AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor).CalcolaImpegnatoProduzioneDaRapportoFabbisogno)
                {
                    // Reversal happens only when the movement is deleted, is linked to a warehouse
                    // movement, and is not a depot-to-depot transfer.
                    if (Entity.TipoDocumentoCollegato == TipologiaDocumento.MovimentoDiMagazzino && 
                        !Entity.CausaleMagazzinoEDI.MovimentoDaDepositoADeposito &&
                        Entity.EntityState == CardEntityState.Deleted)

                    {
                        AggiornaEvasioneOPI(db, Segno.Negativo);
                    }
                }
            }

            // Deletes the analytic movement linked to this document inside the same db, only on
            // deletion and with the license.
            DeletePreviousData_Commessa(db);

            // Base deletion comes last, after all reversals above have used the current entity
            // values.
            base.DeletePreviousData(db, primaryKeyValue);
        }

        /// <summary>
        /// Saves the movement. New stand-alone documents first get their registration number and,
        /// if the causal requires it, a bollettario number. Links are written, the base save runs,
        /// then link quantities, production evasion, customer/supplier data and the next-year flag
        /// are applied.
        /// </summary>
        protected override void Update(DataDB db)
        {
            // Linked engines keep the numbers they were given; only new stand-alone documents draw
            // numbers.
            if (Entity.EntityState == CardEntityState.Added && !LinkedEngine)
            {
                NumerazioneDocumento numerazioneDocumento = SetProssimoNumero(db);
                // SetProssimoNumero reserves the next number on db; UltimoNumero is the number
                // just assigned.
                Entity.NumeroRegistrazione = numerazioneDocumento.UltimoNumero;

                if (Entity.CausaleMagazzinoEDI.IncrementaBollettario != TipoIncrementoBollettario.Nessuno)
                {
                    // Unless the user typed a document number, the next number of the chosen
                    // series becomes the protocol and, unless the linked document number was
                    // edited, the document number.
                    if (!Entity.NumeroDocumentoModificato)
                    {
                        NumerazioneDocumento numerazioneDocumentoBoll = null;
                        switch (Entity.CausaleMagazzinoEDI.IncrementaBollettario)
                        {
                            case TipoIncrementoBollettario.Vendite:
                                // Sales bollettario: numbers follow the issued-DDT series of the
                                // active cycle and the sales register.
                                numerazioneDocumentoBoll = SetProssimoNumero(db, TipologiaDocumento.DDTEmesso, TipoFamigliaDocumento.CicloAttivo, Entity.DataRegistrazione, TipoRegistro.Vendite, Entity.Bollettario, Entity.NumeroDocumento);
                                break;
                            case TipoIncrementoBollettario.Acquisti:
                                // Purchase bollettario: numbers follow the goods-receipt series of
                                // the passive cycle and the purchases register.
                                numerazioneDocumentoBoll = SetProssimoNumero(db, TipologiaDocumento.BollaCarico, TipoFamigliaDocumento.CicloPassivo, Entity.DataRegistrazione, TipoRegistro.Acquisti, Entity.Bollettario, Entity.NumeroDocumento);
                                break;
                            default:
                                break;
                        }

                        if (numerazioneDocumentoBoll != null)
                        {
                            Entity.Protocollo = numerazioneDocumentoBoll.UltimoNumero;
                            if (!Entity.NumeroDocumentoCollegatoModificato)
                            {
                                Entity.NumeroDocumento = numerazioneDocumentoBoll.NumeroCompleto;
                            }
                        }
                    }
                    else
                    {
                        // A typed number is replaced by the complete number held by the entity's
                        // numbering object.
                        Entity.NumeroDocumento = Entity.NumerazioneDocumentoEDI.NumeroCompleto;
                    }
                }
            }

            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Regenerated)
            {
                // The analytic link is taken from the head prepared by GenerateLinkedEntity;
                // without one the stored link stays unchanged.
                if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse) && mMovimentoCommessaEntity != null)
                {
                    Entity.LinkMovimentoAnaCommesse = mMovimentoCommessaEntity.IdDocumento;
                }
                // Also writes the analytic id onto the head of the linked sales or purchase
                // document.
                AggiornaLinkMovimentoANAComDocCollegato(db);
            }

            // Runs before base.Update, while the database still holds the old row ids that the
            // test reports point to.
            if (LinkedEngine && Entity.EntityState == CardEntityState.Regenerated && LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
            {
                AggiornaLinkRapportiCollaudo();
            }

            base.Update(db);

            // Applies this document's quantities to the linked documents' rows, mirroring the
            // negative pass in DeletePreviousData.
            AggiornaRigheDocLink(db, Segno.Positivo, false, Entity.DataRegistrazione, Entity.IdDocumento);

            if (Pellarex.Common.AlbeTorCommon.GetParametriAziendaProduzione(AlbeTor).CalcolaImpegnatoProduzioneDaRapportoFabbisogno)
            {
                // Production evasion is added only for new progress postings; edits do not reapply
                // it.
                if (Entity.TipoAvanzamento == TipoAvanzamento.Versamento && Entity.EntityState == CardEntityState.Added)
                {
                    AggiornaEvasioneOPI(db, Segno.Positivo);
                }
            }

            // Regenerated entities skip customer/supplier data and the next-year flag.
            if (Entity.EntityState == CardEntityState.Added || Entity.EntityState == CardEntityState.Modified)
            {
                if (!LinkedEngine || Entity.TipoDocumentoCollegato == Enum.TipologiaDocumento.ListaPrelievo)
                {
                    UpdateProdottiClienteFornitore(db, Segno.Positivo);
                }

                // Marks the following financial year as needing a warehouse update, because this
                // movement changes its opening figures.
                UpdateMagazzinoDaAggiornareEsercizioSuccessivo(db);
            }
        }

        /// <summary>
        /// Adds the numbers assigned in Update to the data bag returned after the save.
        /// </summary>
        protected override void UpdateDataBag(DataBag dataBag)
        {
            base.UpdateDataBag(dataBag);
            dataBag.Add("NrReg", Entity.NumeroRegistrazione);
            dataBag.Add("Protocollo", Entity.Protocollo);
            dataBag.Add("NumDoc", Entity.NumeroDocumento);
        }

        /// <summary>
        /// New-document setup: after base defaults and company parameters, it fixes today's
        /// registration date, four discount fields, automatic load and unload of details, and the
        /// copy-paste import schema.
        /// </summary>
        protected override void ImpostaDocumentoInNuovo(bool applicaDefault)
        {
            base.ImpostaDocumentoInNuovo(applicaDefault);

            // The entity is Added here, so LeggiParametri also applies the default analytic causal
            // and job codes.
            LeggiParametri();

            DateTime today = UserContext.Current.DataApplicazione;
            Entity.DataRegistrazione = today;

            // Four discounts is the fixed default for a new movement; ImpostaDocumentoInModifica
            // later sets it from the counterpart type.
            Entity.Impostazioni.NumeroSconti = 4;
            Entity.Impostazioni.CaricaDettagliAutomatici = true;
            Entity.Impostazioni.ScaricaDettagliAutomatici = true;

            Entity.SchemaImportazioneCopiaIncolla = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, "MagazzinoCopiaInc");
        }

        /// <summary>
        /// Editing setup: resolves the two warehouse causals from their codes, derives the registry
        /// type and discount count from the counterpart type, and loads the counterpart and
        /// numbering when the causal has one.
        /// </summary>
        protected override void ImpostaDocumentoInModifica(bool onlyBrowsing)
        {
            base.ImpostaDocumentoInModifica(onlyBrowsing);

            LeggiParametri();

            CausaliMagazzino causaleMagazzinoEDI = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino);
            Entity.SetCausaleMagazzinoTesta(causaleMagazzinoEDI, false);

            // The second causal is optional; with a blank code the entity's second causal is not
            // touched.
            if (!string.IsNullOrWhiteSpace(Entity.CausaleMagazzino2))
            {
                CausaliMagazzino causaleMagazzinoEDI2 = Pellarex.Common.AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleMagazzino2);
                Entity.SetCausaleMagazzino2Testa(causaleMagazzinoEDI2, false);
            }

            // Only Cliente and Fornitore map to a registry type; every other value,
            // ClienteFornitore included, becomes Nessuno.
            switch (Entity.TipologiaControparte)
            {
                case TipoAnagraficaOperativa.Cliente:
                    Entity.TipologiaAnagrafica = TipoAnagrafica.Cliente;
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    Entity.TipologiaAnagrafica = TipoAnagrafica.Fornitore;
                    break;
                default:
                    Entity.TipologiaAnagrafica = TipoAnagrafica.Nessuno;
                    break;
            }

            ParametriAziendaConti parametriAzienda = null;
            // Discounts come from the sales or purchase parameters of the matching cycle; Nessuna
            // gives four, and other values leave the count as it was.
            switch (Entity.TipologiaControparte)
            {
                case TipoAnagraficaOperativa.Nessuna:
                    Entity.Impostazioni.NumeroSconti = 4;
                    break;
                case TipoAnagraficaOperativa.Cliente:
                    parametriAzienda = (ParametriAziendaConti)Pellarex.Common.AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
                    Entity.Impostazioni.NumeroSconti = ((ParametriAziendaVendite)parametriAzienda).NumeroScontiVendita;
                    break;
                case TipoAnagraficaOperativa.Fornitore:
                    parametriAzienda = (ParametriAziendaConti)Pellarex.Common.AlbeTorCommon.GetParametriAziendaAcquisti(AlbeTor);
                    Entity.Impostazioni.NumeroSconti = ((ParametriAziendaAcquisti)parametriAzienda).NumeroScontiAcquisto;
                    break;
                default:
                    break;
            }

            // Counterpart and numbering are loaded only for causals with a counterpart.
            if (Entity.CausaleMagazzinoEDI.TipoControparte != TipoAnagraficaOperativa.Nessuna)
            {
                ControparteMagazzinoResult controparte = AlbeTorCommon.GetControparteMagazzinoResult(AlbeTor, Entity.TipologiaControparte, Entity.IdAnagrafica);
                Entity.SetControparte(controparte, false);

                NumerazioneDocumento numerazioneDocumento = GetNumerazioneDocumento();
                // GetNumerazioneDocumento returns null for an invalid causal or one that does not
                // increment a bollettario.
                if (numerazioneDocumento != null)
                {
                    // The false flags here differ from ImpostaNumerazione, which passes true,
                    // true.
                    Entity.SetNumerazioneDocumento(numerazioneDocumento, false, false);
                }
            }

            Entity.Impostazioni.CaricaDettagliAutomatici = true;
            Entity.Impostazioni.ScaricaDettagliAutomatici = true;
            Entity.SchemaImportazioneCopiaIncolla = Pellarex.Common.AlbeTorCommon.GetSchemaImportazioneFile(AlbeTor, "MagazzinoCopiaInc");
        }

        /// <summary>
        /// Lists the imported detail rows at NrDettaglio 1 of rows with details, locations or
        /// variants, together with their linked document coordinates. Rows without a matching
        /// movement detail or evasion row are dropped, because each group join is followed by a
        /// from.
        /// </summary>
        protected override IEnumerable<RigheFittizie> GetRigheFittizie()
        {
            // The constant 1 in the join key restricts movement details to NrDettaglio 1.
            var query = from righeDocumento in Entity.GetRigheDocumento<RigaDocumentoBase>()
                        join dettaglioMovimentazione in Entity.DettagliMovimentazione
                        on new { IdDocumento = righeDocumento.IdDocumento, IdRiga = righeDocumento.IdRiga, NrDettaglio = (Int32)1 }
                                equals new { IdDocumento = dettaglioMovimentazione.IdDocumento, IdRiga = dettaglioMovimentazione.IdRiga, NrDettaglio = dettaglioMovimentazione.NrDettaglio }
                        into dettaglioRigheJoin
                        from dettaglioRighe in dettaglioRigheJoin
                        join dettaglioEvasione in Entity.DettaglioEvasione
                        on new { dettaglioRighe.IdDocumento, dettaglioRighe.IdRiga, dettaglioRighe.NrDettaglio, dettaglioRighe.NrDettaglioMovimentazione }
                                equals new { dettaglioEvasione.IdDocumento, dettaglioEvasione.IdRiga, dettaglioEvasione.NrDettaglio, dettaglioEvasione.NrDettaglioMovimentazione }
                        into dettaglioEvasioneJoin
                        from dettaglioEvasione in dettaglioEvasioneJoin
                        where righeDocumento.RigaImportata == true &&
                                (righeDocumento.GestitoDettagliOrUbicazioni == true || righeDocumento.GestitoVarianti == true) &&
                                dettaglioRighe.DettaglioSostituzione == 0 &&
                                dettaglioRighe.IsDettaglioFittizio == false
                        select new RigheFittizie
                        {
                            // Linked document fields come from the evasion row, falling back to
                            // the movement detail when the evasion value is 0 or Nessuno.
                            IdDocumento = righeDocumento.IdDocumento,
                            IdRiga = righeDocumento.IdRiga,
                            NrDettaglio = dettaglioRighe.NrDettaglio,
                            GestitoMatricole = righeDocumento.GestitoMatricole,
                            NrDettaglioMovimentazione = dettaglioRighe.NrDettaglioMovimentazione,
                            IdDocumentoCollegato = dettaglioEvasione.IdDocumentoCollegato == 0 ? dettaglioRighe.IdDocumentoCollegato : dettaglioEvasione.IdDocumentoCollegato,
                            IdRigaDocumentoCollegato = dettaglioEvasione.IdRigaDocumentoCollegato == 0 ? dettaglioRighe.IdRigaDocumentoCollegata : dettaglioEvasione.IdRigaDocumentoCollegato,
                            TipoDocumentoCollegato = dettaglioEvasione.TipoDocumentoCollegato == TipologiaDocumento.Nessuno ? dettaglioRighe.TipoDocumentoCollegato : dettaglioEvasione.TipoDocumentoCollegato,
                            State = righeDocumento.State
                        } into p
                        group p by new 
                        { 
                            // Grouping on every projected field and taking the first removes
                            // duplicates. For example, a detail with two evasion rows pointing to
                            // the same document yields one item.
                            p.IdDocumento, 
                            p.IdRiga, 
                            p.NrDettaglio, 
                            p.GestitoMatricole, 
                            p.NrDettaglioMovimentazione, 
                            p.IdDocumentoCollegato, 
                            p.IdRigaDocumentoCollegato, 
                            p.TipoDocumentoCollegato,
                            p.State
                        } into g select g.First();
            // The query is deferred; it runs each time the result is enumerated.
            return query;
        }

        /// <summary>
        /// Same as GetRigheFittizie, but for details at NrDettaglio 2.
        /// </summary>
        protected override IEnumerable<RigheFittizie> GetRigheFittizie2()
        {
            var query = from righeDocumento in Entity.GetRigheDocumento<RigaDocumentoBase>()
                        join dettaglioMovimentazione in Entity.DettagliMovimentazione
                        on new { IdDocumento = righeDocumento.IdDocumento, IdRiga = righeDocumento.IdRiga, NrDettaglio = (Int32)2 }
                                equals new { IdDocumento = dettaglioMovimentazione.IdDocumento, IdRiga = dettaglioMovimentazione.IdRiga, NrDettaglio = dettaglioMovimentazione.NrDettaglio }
                        into dettaglioRigheJoin
                        from dettaglioRighe in dettaglioRigheJoin
                        join dettaglioEvasione in Entity.DettaglioEvasione
                        on new { dettaglioRighe.IdDocumento, dettaglioRighe.IdRiga, dettaglioRighe.NrDettaglio, dettaglioRighe.NrDettaglioMovimentazione }
                                equals new { dettaglioEvasione.IdDocumento, dettaglioEvasione.IdRiga, dettaglioEvasione.NrDettaglio, dettaglioEvasione.NrDettaglioMovimentazione }
                        into dettaglioEvasioneJoin
                        from dettaglioEvasione in dettaglioEvasioneJoin
                        where righeDocumento.RigaImportata == true &&
                                (righeDocumento.GestitoDettagliOrUbicazioni == true || righeDocumento.GestitoVarianti == true) &&
                                dettaglioRighe.DettaglioSostituzione == 0 && 
                                dettaglioRighe.IsDettaglioFittizio == false
                        select new RigheFittizie
                        {
                            // Same fallback from evasion values to movement detail values as in
                            // GetRigheFittizie.
                            IdDocumento = righeDocumento.IdDocumento,
                            IdRiga = righeDocumento.IdRiga,
                            NrDettaglio = dettaglioRighe.NrDettaglio,
                            GestitoMatricole = righeDocumento.GestitoMatricole,
                            NrDettaglioMovimentazione = dettaglioRighe.NrDettaglioMovimentazione,
                            IdDocumentoCollegato = dettaglioEvasione.IdDocumentoCollegato == 0 ? dettaglioRighe.IdDocumentoCollegato : dettaglioEvasione.IdDocumentoCollegato,
                            IdRigaDocumentoCollegato = dettaglioEvasione.IdRigaDocumentoCollegato == 0 ? dettaglioRighe.IdRigaDocumentoCollegata : dettaglioEvasione.IdRigaDocumentoCollegato,
                            TipoDocumentoCollegato = dettaglioEvasione.TipoDocumentoCollegato == TipologiaDocumento.Nessuno ? dettaglioRighe.TipoDocumentoCollegato : dettaglioEvasione.TipoDocumentoCollegato,
                            State = righeDocumento.State
                        } into p
                        group p by new { p.IdDocumento, p.IdRiga, p.NrDettaglio, p.GestitoMatricole, p.NrDettaglioMovimentazione, p.IdDocumentoCollegato, p.IdRigaDocumentoCollegato, p.TipoDocumentoCollegato, p.State } into g select g.First();
            // Deferred query; the rows are enumerated when the caller reads them.
            return query;
        }

        /// <summary>
        /// For a production progress posting that uses picking, moves this movement's imported
        /// details onto detail 2 of the linked production rows. It replaces the generic rows there
        /// (no lot, serial, location, variant, attribute or job), up to the quantity they held,
        /// then writes matching evasion rows and redirects this movement's evasion links to the new
        /// rows.
        /// </summary>
        protected override void GestioneDettaglioFittizioDaImportazioneVersamento(DataDB db)
        {
            if (Entity.TipoAvanzamento == Enum.TipoAvanzamento.Versamento && Entity.OrdineProduzioneCollegatoUsaPrelievo)
            {
                RigaDettaglioEvasioneCommon rigaDettaglioEvasione;
                string nomeTabellaMovimentazione;
                StringBuilder sb = new StringBuilder();
                Decimal fattoreConversione = 0;
                decimal qtaImpegnata = 0;
                decimal qtaImpegnataBase = 0;
                int ultimoNrDettaglioMov = 0;

                // Row 1 is skipped and so are rows without a linked document; only NrDettaglio 1
                // items from GetRigheFittizie are processed.
                foreach (RigheFittizie riga in GetRigheFittizie().Where(a => a.IdRiga > 1 && a.TipoDocumentoCollegato != TipologiaDocumento.Nessuno))
                {
                    List<RigaDettaglioMovimentazioneBase> listaCloneRigaDettaglio = new List<RigaDettaglioMovimentazioneBase>();
                    List<RigaDettaglioEvasioneCommon> listaDettaglioEvasioneDocCollegato = new List<RigaDettaglioEvasioneCommon>();
                    // FirstOrDefault picks the first evasion row of this row and NrDettaglio; its
                    // link fields drive the table names and parameters.
                    rigaDettaglioEvasione = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio).FirstOrDefault();

                    Int32 idDocCollegato = rigaDettaglioEvasione.IdDocumentoCollegato;
                    Int32 idRigaCollegata = rigaDettaglioEvasione.IdRigaDocumentoCollegato;
                    Enum.TipologiaDocumento tipoDocCollegato = rigaDettaglioEvasione.TipoDocumentoCollegato;
                    
                    // The table names come from the evasion row's document type, falling back to
                    // the type in the fictitious item when that type is Nessuno.
                    nomeTabellaMovimentazione = GetTabellaMovimentazione(tipoDocCollegato == TipologiaDocumento.Nessuno ? riga.TipoDocumentoCollegato : tipoDocCollegato, riga.IdRiga);

                    string nomeTabellaEvasione = GetTabellaEvasione(tipoDocCollegato == TipologiaDocumento.Nessuno ? riga.TipoDocumentoCollegato : tipoDocCollegato, riga.IdRiga);

                    DataParameters pars = new DataParameters();
                    pars.Add(new DataParameter("@IdDocCollegato", DataType.Int, idDocCollegato));
                    pars.Add(new DataParameter("@IdRigaCollegata", DataType.Int, idRigaCollegata));

                    // This filter selects the generic detail-2 rows of the linked row: every lot,
                    // serial, coordinate and variant id is zero, and attribute and job codes are
                    // empty.
                    StringBuilder sbWhere2 = new StringBuilder();
                    sbWhere2.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                    sbWhere2.Append("IdLotto = 0 AND IdMatricola = 0 AND IdCoordinataW = 0 AND IdCoordinataX = 0 AND IdCoordinataY = 0 AND IdCoordinataZ = 0 AND ");
                    sbWhere2.Append("IdVariante1 = 0 AND IdVariante2 = 0 AND IdVariante3 = 0 AND IdVariante4 = 0 AND IdVariante5 = 0 AND ");
                    sbWhere2.Append("ISNULL(Attributo,'') = '' AND ISNULL(CodCommessa,'') = '' AND ISNULL(CodSottoCommessa,'') = '' ");
                    sbWhere2.AppendFormat("AND NrDettaglio = {0} ", 2);

                    sb.Clear();
                    // The summed generic quantity is the amount to be covered by the specific
                    // rows. A NULL sum means there are no generic rows, so the row is skipped.
                    sb.AppendFormat("SELECT SUM(QtaDettaglio) As QtaDettaglio, SUM(QtaDettaglioBase) As QtaDettaglioBase FROM {0} ", nomeTabellaMovimentazione);
                    sb.Append(sbWhere2.ToString());
                    DataTable dtMaxNrDettMov = new DataTable();
                    db.ExecuteRead(dtMaxNrDettMov, sb.ToString(), pars);
                    if (dtMaxNrDettMov.Rows.Count > 0 && dtMaxNrDettMov.Rows[0]["QtaDettaglio"] != DBNull.Value)
                    {
                        sb.Clear();
                        // New rows are numbered after the highest NrDettaglioMov among the
                        // non-generic detail-2 rows, so they do not collide with existing specific
                        // rows.
                        sb.AppendFormat("SELECT MAX(NrDettaglioMov) As NrDettaglioMov FROM {0} ", nomeTabellaMovimentazione);
                        sb.Append("WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND ");
                        sb.Append("(IdLotto != 0 OR IdMatricola != 0 OR IdCoordinataW != 0 OR IdCoordinataX != 0 OR IdCoordinataY != 0 OR IdCoordinataZ != 0 OR ");
                        sb.Append("IdVariante1 != 0 OR IdVariante2 != 0 OR IdVariante3 != 0 OR IdVariante4 != 0 OR IdVariante5 != 0 OR ");
                        sb.Append("ISNULL(Attributo,'') != '' OR ISNULL(CodCommessa,'') != '' OR ISNULL(CodSottoCommessa,'') != '') ");
                        sb.AppendFormat("AND NrDettaglio = {0} ", 2);
                        DataTable dtMaxNrDettMovX = new DataTable();
                        db.ExecuteRead(dtMaxNrDettMovX, sb.ToString(), pars);
                        if (dtMaxNrDettMovX.Rows.Count > 0)
                        {
                            ultimoNrDettaglioMov = DataTableHelper.GetField<int>(dtMaxNrDettMovX.Rows[0], "NrDettaglioMov");
                        }
                        else
                        {
                            ultimoNrDettaglioMov = 0;
                        }

                        // Quantity still to cover, in document and base units, consumed by the
                        // clones below.
                        qtaImpegnata = DataTableHelper.GetField<decimal>(dtMaxNrDettMov.Rows[0], "QtaDettaglio");
                        qtaImpegnataBase = DataTableHelper.GetField<decimal>(dtMaxNrDettMov.Rows[0], "QtaDettaglioBase");

                        // Returns at most one number, because the query requires
                        // NrDettaglioMovimentazione to equal the item's own value.
                        IEnumerable<int> righeDaInserire = GetRigheDaInserire(riga);

                        var nrDettaglioMovimentazioneOriginale = 0;

                        RigaDettaglioMovimentazioneBase rbase = Entity.DettagliMovimentazione
                            .Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio)
                            .FirstOrDefault();

                        if (rbase != null)
                        {
                            // The conversion factor of the source detail is reused on residual
                            // rows built from scratch below.
                            fattoreConversione = rbase.FattoreConversione;
                        }

                        foreach (var nrDettaglioMov in righeDaInserire)
                        {
                            // The clone keeps the source detail's data but is re-keyed onto the
                            // linked document's row at NrDettaglio 2.
                            RigaDettaglioMovimentazioneBase rigaClone = (RigaDettaglioMovimentazioneBase)Entity.DettagliMovimentazione
                                .Where(a => a.IdDocumento == riga.IdDocumento && a.IdRiga == riga.IdRiga && a.NrDettaglio == riga.NrDettaglio && 
                                a.NrDettaglioMovimentazione == nrDettaglioMov).First()
                                .Clone();

                            // Remembered to find this movement's evasion row later; it ends up
                            // holding the original number of the last detail cloned.
                            nrDettaglioMovimentazioneOriginale = rigaClone.NrDettaglioMovimentazione;

                            rigaClone.IdDocumento = idDocCollegato;
                            rigaClone.IdRiga = idRigaCollegata;
                            rigaClone.NrDettaglio = 2;
                            rigaClone.NrDettaglioMovimentazione = ++ultimoNrDettaglioMov;
                            // May mark the clone as self-linked; pars supplies the linked document
                            // and row ids that the lookup needs.
                            ImpostaNrDettaglioMovimentazioneLink(db, pars, 2, rigaClone);

                            // A clone larger than the remaining quantity is cut down to it. With
                            // 10 to cover and a clone of 12, the clone becomes 10 and the
                            // remainder 0.
                            if (qtaImpegnata <= rigaClone.QtaDettaglio && qtaImpegnata > 0)
                            {
                                rigaClone.QtaDettaglio = qtaImpegnata;
                                rigaClone.QtaDettaglioBase = qtaImpegnataBase;
                            }

                            // Subtraction runs for every clone, so with 10 to cover and a clone of
                            // 4 the remainder becomes 6.
                            qtaImpegnata = qtaImpegnata - rigaClone.QtaDettaglio;
                            qtaImpegnataBase = qtaImpegnataBase - rigaClone.QtaDettaglioBase;

                            listaCloneRigaDettaglio.Add(rigaClone);

                            if (qtaImpegnata <= 0)
                            {
                                break;
                            }
                        }
 

                        sb.Clear();

                        // Snapshot of the linked document's evasion rows, taken before the delete,
                        // so their links can be copied onto the new rows.
                        var dtRigaEvasione = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>("SELECT * FROM " + nomeTabellaEvasione + " WHERE IdDoc = @IdDoc",
                            new DataParameter("IdDoc", DataType.Int, idDocCollegato));

                        //Elimina dettaglio
                        sb.AppendFormat("DELETE FROM {0} ", nomeTabellaMovimentazione);
                        sb.Append(sbWhere2.ToString());
                        db.ExecuteCommand(sb.ToString(), pars);

                        // Fully covered: only the clones are saved.
                        if (qtaImpegnata <= 0)
                        {
                            db.ExecuteUpdate(listaCloneRigaDettaglio, "SELECT * FROM " + nomeTabellaMovimentazione);
                        }
                        else
                        {
                            RigaDettaglioMovimentazioneBase rigaClone;
                            // Serial-managed items get one row of quantity 1 per unit. The loop
                            // runs while i is below the remainder, so a remainder of 2.5 gives
                            // three rows.
                            if (riga.GestitoMatricole)
                            {
                                for (var i = 0; i < qtaImpegnata; i++)
                                {
                                    rigaClone = new RigaDettaglioMovimentazioneBase();
                                    rigaClone.IdDocumento = idDocCollegato;
                                    rigaClone.IdRiga = idRigaCollegata;
                                    rigaClone.NrDettaglio = 2;
                                    rigaClone.QtaDettaglio = 1;
                                    rigaClone.QtaDettaglioBase = 1;
                                    rigaClone.NrDettaglioMovimentazione = ++ultimoNrDettaglioMov;
                                    RigaDocumentoBase rigaBase = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                                    // The availability flag comes from the first causal of this
                                    // movement's matching row.
                                    rigaClone.FlagQtaDisponibile = rigaBase.Causale1_FlagQtaDisponibile;
                                    ImpostaNrDettaglioMovimentazioneLink(db, pars, 2, rigaClone);
                                    rigaClone.FattoreConversione = fattoreConversione;
                                    rigaClone.State = EntityState.Added;
                                    listaCloneRigaDettaglio.Add(rigaClone);
                                }
                            }
                            else
                            {
                                // Other items get a single residual row carrying the whole
                                // remaining quantity in both units.
                                rigaClone = new RigaDettaglioMovimentazioneBase();
                                rigaClone.IdDocumento = idDocCollegato;
                                rigaClone.IdRiga = idRigaCollegata;
                                rigaClone.NrDettaglio = 2;
                                rigaClone.QtaDettaglio = qtaImpegnata;
                                rigaClone.QtaDettaglioBase = qtaImpegnataBase;
                                rigaClone.NrDettaglioMovimentazione = ++ultimoNrDettaglioMov;
                                RigaDocumentoBase rigaBase = Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault();
                                rigaClone.FlagQtaDisponibile = rigaBase.Causale1_FlagQtaDisponibile;
                                ImpostaNrDettaglioMovimentazioneLink(db, pars, 2, rigaClone);
                                rigaClone.FattoreConversione = fattoreConversione;
                                rigaClone.State = EntityState.Added;
                                listaCloneRigaDettaglio.Add(rigaClone);
                            }
                            // Clones and residual rows are saved together into the movement table
                            // of the linked document.
                            db.ExecuteUpdate(listaCloneRigaDettaglio, "SELECT * FROM " + nomeTabellaMovimentazione);
                        }

                        // Fictitious detail-1 rows of the linked row without a link are linked to
                        // themselves.
                        AggiornaNrDettaglioMovimentazioneLink(db, idDocCollegato, idRigaCollegata, 1, nomeTabellaMovimentazione);

                        foreach (RigaDettaglioMovimentazioneBase rigaDettaglio in listaCloneRigaDettaglio)
                        {
                            //Dettagli di evasione del versamento generati prima dell'invocazione del metodo
                            RigaDettaglioEvasioneCommon rigaDettaglioEvasioneDocCollegato = SetDettaglioEvasioneDocCollegato(rigaDettaglio);
                            listaDettaglioEvasioneDocCollegato.Add(rigaDettaglioEvasioneDocCollegato);

                            // Copy for the lambda below; it holds the same original number for
                            // every new row.
                            var _nrDettaglioMovimentazioneOriginale = nrDettaglioMovimentazioneOriginale;

                            // Looks up the snapshot evasion row with the same five-part key, so
                            // links present before the delete survive.
                            var dettaglioEvasioneDaCollegato = dtRigaEvasione.Where(a => a.IdDocumento == rigaDettaglioEvasioneDocCollegato.IdDocumento 
                            && a.IdRiga == rigaDettaglioEvasioneDocCollegato.IdRiga 
                            && a.NrDettaglio == rigaDettaglioEvasioneDocCollegato.NrDettaglio
                            && a.NrDettaglioMovimentazione == rigaDettaglioEvasioneDocCollegato.NrDettaglioMovimentazione
                            && a.NrDettaglioEvasione == rigaDettaglioEvasioneDocCollegato.NrDettaglioEvasione).FirstOrDefault();

                            //Successivamente al salvataggio, analizzare per controllare se sono presenti dei legami collegati alla riga attuale
                            if (dettaglioEvasioneDaCollegato != null)
                            {
                                rigaDettaglioEvasioneDocCollegato.TipoDocumentoCollegato = dettaglioEvasioneDaCollegato.TipoDocumentoCollegato;
                                rigaDettaglioEvasioneDocCollegato.IdDocumentoCollegato = dettaglioEvasioneDaCollegato.IdDocumentoCollegato;
                                rigaDettaglioEvasioneDocCollegato.IdRigaDocumentoCollegato = dettaglioEvasioneDaCollegato.IdRigaDocumentoCollegato;
                                rigaDettaglioEvasioneDocCollegato.NrDettaglioDocumentoCollegato = dettaglioEvasioneDaCollegato.NrDettaglioDocumentoCollegato;
                                rigaDettaglioEvasioneDocCollegato.NrDettaglioMovimentazioneDocumentoCollegato = dettaglioEvasioneDaCollegato.NrDettaglioMovimentazioneDocumentoCollegato;
                                rigaDettaglioEvasioneDocCollegato.NrDettaglioEvasioneDocumentoCollegato = dettaglioEvasioneDaCollegato.NrDettaglioEvasioneDocumentoCollegato;
                                rigaDettaglioEvasioneDocCollegato.QtaEvasa = dettaglioEvasioneDaCollegato.QtaEvasa;
                                rigaDettaglioEvasioneDocCollegato.QtaEvasaBase = dettaglioEvasioneDaCollegato.QtaEvasaBase;
                            }

                            // Only non-fictitious rows redirect this movement's evasion link to
                            // the new detail of the linked document.
                            if (!rigaDettaglio.IsDettaglioFittizio)
                            {
                                rigaDettaglioEvasione = Entity.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == rigaDettaglio.NrDettaglio
                                    && a.NrDettaglioMovimentazione == _nrDettaglioMovimentazioneOriginale).FirstOrDefault();

                                if (rigaDettaglioEvasione != null)
                                {
                                    rigaDettaglioEvasione.TipoDocumentoCollegato = tipoDocCollegato;
                                    rigaDettaglioEvasione.IdDocumentoCollegato = rigaDettaglio.IdDocumento;
                                    rigaDettaglioEvasione.IdRigaDocumentoCollegato = rigaDettaglio.IdRiga;
                                    rigaDettaglioEvasione.NrDettaglioDocumentoCollegato = rigaDettaglio.NrDettaglio;
                                    rigaDettaglioEvasione.NrDettaglioMovimentazioneDocumentoCollegato = rigaDettaglio.NrDettaglioMovimentazione;
                                    // The redirected link always targets evasion number 1 of the
                                    // new detail.
                                    rigaDettaglioEvasione.NrDettaglioEvasioneDocumentoCollegato = 1;
                                }
                            }
                        }
                    }
                    // Saves the evasion rows built above into the linked document's evasion table;
                    // the list is empty when no generic rows were found.
                    db.ExecuteUpdate(listaDettaglioEvasioneDocCollegato, "SELECT * FROM " + nomeTabellaEvasione);

                    // For depot-to-depot rows of an existing movement linked to another warehouse
                    // movement, the picked quantity on each new evasion row is set to its detail
                    // quantity.
                    if (rigaDettaglioEvasione != null && tipoDocCollegato == TipologiaDocumento.MovimentoDiMagazzino && Entity.EntityState != CardEntityState.Added &&
                        Entity.GetRigheDocumento<RigaDocumentoBase>().Where(a => a.IdRiga == riga.IdRiga).FirstOrDefault().Causale1_MovimentoDaDepositoADeposito)
                    {
                        StringBuilder sbUpdate = new StringBuilder();
                        // One parameterised UPDATE per evasion row, matched on the full five-part
                        // key.
                        sbUpdate.AppendFormat("UPDATE {0} SET QtaPrelevata = @QtaPrelevata, QtaPrelevataBase = @QtaPrelevataBase ", nomeTabellaEvasione);
                        sbUpdate.Append("WHERE IdDoc = @IdDoc AND IdRiga = @IdRiga AND NrDettaglio = @NrDettaglio AND NrDettaglioMov = @NrDettaglioMov AND NrDettaglioEvasione = @NrDettaglioEvasione ");
                        foreach (RigaDettaglioEvasioneCommon dettaglioEvasioneDocCollegato in listaDettaglioEvasioneDocCollegato)
                        {
                            DataParameters parsEvasione = new DataParameters();
                            parsEvasione.Add(new DataParameter("@IdDoc", DataType.Int, dettaglioEvasioneDocCollegato.IdDocumento));
                            parsEvasione.Add(new DataParameter("@IdRiga", DataType.Int, dettaglioEvasioneDocCollegato.IdRiga));
                            parsEvasione.Add(new DataParameter("@NrDettaglio", DataType.Int, dettaglioEvasioneDocCollegato.NrDettaglio));
                            parsEvasione.Add(new DataParameter("@NrDettaglioMov", DataType.Int, dettaglioEvasioneDocCollegato.NrDettaglioMovimentazione));
                            parsEvasione.Add(new DataParameter("@NrDettaglioEvasione", DataType.Int, dettaglioEvasioneDocCollegato.NrDettaglioEvasione));
                            parsEvasione.Add(new DataParameter("@QtaPrelevata", DataType.Decimal, dettaglioEvasioneDocCollegato.QtaDettaglio));
                            parsEvasione.Add(new DataParameter("@QtaPrelevataBase", DataType.Decimal, dettaglioEvasioneDocCollegato.QtaDettaglioBase));

                            db.ExecuteCommand(sbUpdate.ToString(), parsEvasione);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Links the fictitious rows of one detail of a linked row to themselves. Rows with
        /// IsDettaglioFittizio set and NrDettaglioMovimentazioneLink 0 get their own NrDettaglioMov
        /// as link and NrRigaDettaglioFiltrato 1; the whole list is then written back.
        /// </summary>
        private void AggiornaNrDettaglioMovimentazioneLink(DataDB db, int idDocumentoCollegato, int idRigaCollegata, int nrDettaglio, string nomeTabellaMovimentazione)
        {
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("IdDocCollegato", DataType.Int, idDocumentoCollegato));
            pars.Add(new DataParameter("IdRigaCollegata", DataType.Int, idRigaCollegata));
            pars.Add(new DataParameter("NrDettaglio", DataType.Int, nrDettaglio));

            // The table name is concatenated because it varies with the linked document type; the
            // ids are parameters.
            string sql = "SELECT * FROM " + nomeTabellaMovimentazione + " WHERE IdDoc = @IdDocCollegato AND IdRiga = @IdRigaCollegata AND NrDettaglio = @NrDettaglio";
            var rows = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql, pars);

            foreach (var row in rows.Where(a => a.IsDettaglioFittizio == true && a.NrDettaglioMovimentazioneLink == 0))
            {
                row.NrDettaglioMovimentazioneLink = row.NrDettaglioMovimentazione;
                row.NrRigaDettaglioFiltrato = 1;
            }

            db.ExecuteUpdate(rows, "SELECT * FROM " + nomeTabellaMovimentazione);
        }

        /// <summary>
        /// Called only for regenerated linked engines with the quality license, before base.Update
        /// writes the new rows.
        /// </summary>
        private void AggiornaLinkRapportiCollaudo()
        {
            /*
             Al momento del rientro di qualità, il movimento generato si aggancia al movimento di generazione di magazzino attraverso i riferimenti sulla riga (RigaLinkDoc)
             Nella fase di inserimento della testata doc. di collaudo per rientro materiali vengono cancellate e generate nuovamente le righe attraverso
            l'invocazione del metodo "AggiornaRigheMovimentoMagazzino", in questo modifico l'id della riga e quindi i legami precedenti non esisteranno più
            per agganciarli nuovamente devo effettuare quest'operazione.             
             */
            DataDB db = DataDBFactory.DBCreate();
            // Holds the saved rows of this movement that point to a source row and whose article
            // has a test class.
            DataTable dt = new DataTable();
            DataParameters pars;

            pars = new DataParameters();
            pars.Add(new DataParameter("IdMovMag", DataType.Int, Entity.IdDocumento));

            string query = @"SELECT R.IdMovMag, R.IdRiga, R.RigaLinkDoc 
                                        FROM MAGMovTeste T 
	                                        INNER JOIN MAGMovRighe R 
		                                        ON T.IdMovMag = R.IdMovMag
	                                        INNER JOIN MAGAnagraficaArticoli AA
		                                        ON R.CodArt = AA.CodArt
                                        WHERE R.IdMovMag = @IdMovMag AND R.RigaLinkDoc <> 0 AND AA.IdClasseCollaudo <> 0 ";

            db.ExecuteRead(dt, query, pars);

            if (dt.Rows.Count > 0)
            {
                IEnumerable<RigaDocumento> righeDocumento = Entity.GetRigheDocumento<RigaDocumento>();
                foreach (DataRow row in dt.Rows)
                {
                    // The in-memory row whose IdRigaDocumentoCollegato equals the saved
                    // RigaLinkDoc is taken as the new version of that saved row.
                    RigaDocumento rigaMov = righeDocumento.Where(a => a.IdRigaDocumentoCollegato == DataTableHelper.GetField<Int32>(row, "RigaLinkDoc")).FirstOrDefault();
                    if (rigaMov != null)
                    {
                        pars = new DataParameters();
                        pars.Add(new DataParameter("IdMovMag", DataType.Int, Entity.IdDocumento));
                        pars.Add(new DataParameter("IdRigaOld", DataType.Int, DataTableHelper.GetField<Int32>(row, "IdRiga")));
                        pars.Add(new DataParameter("IdRigaNew", DataType.Int, rigaMov.IdRiga));


                        // Every test report linked to this movement and the old row id is moved to
                        // the new row id.
                        query = @"Update RCT
                            SET IdRigaLink = @IdRigaNew
                            FROM QLTRapportoCollaudoTesta RCT
                            Where RCT.IdDocLink = @IdMovMag and RCT.IdRigaLink = @IdRigaOld ";

                        db.ExecuteCommand(query.ToString(), pars);
                    }
                }
            }
        }

        /// <summary>
        /// Marks a cloned detail as linked to itself. This happens only in a progress posting with
        /// picking, when the clone's causal decreases availability and the causal of the linked
        /// production detail increases it.
        /// </summary>
        protected override void ImpostaNrDettaglioMovimentazioneLink(DataDB db, DataParameters pars, int nrDettaglio, RigaDettaglioMovimentazioneBase rigaClone)
        {
            // The production lookup runs last, so the query is skipped when the cheaper checks
            // fail.
            if (Entity.TipoAvanzamento == TipoAvanzamento.Versamento && Entity.OrdineProduzioneCollegatoUsaPrelievo
                    && rigaClone.FlagQtaDisponibile == Segno.Negativo && this.GetFlagQtaDisponibileCausaleMaterialeOrdineProduzioneCollegato(db, pars, nrDettaglio) == Segno.Positivo)
            {
                rigaClone.NrDettaglioMovimentazioneLink = rigaClone.NrDettaglioMovimentazione;
                rigaClone.NrRigaDettaglioFiltrato = 1;
            }
        }


        private Segno GetFlagQtaDisponibileCausaleMaterialeOrdineProduzioneCollegato(DataDB db, DataParameters pars, int nrDettaglio)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT TOP 1 C.FlagQtaDisponibile ");
            sb.Append("FROM PRDDocDettaglioRighe DR ");
            sb.Append("INNER JOIN MAGCausaliMagazzino C ");
            sb.Append("ON DR.CodCausale = C.CodCausale ");
            sb.Append("WHERE DR.IdDoc = @IdDocCollegato AND DR.IDRiga = @IdRigaCollegata ");
            // nrDettaglio is an int, so formatting it into the SQL can only produce digits.
            sb.AppendFormat(" AND DR.NrDettaglio = {0} ", nrDettaglio.ToString());

            // The scalar is cast directly to Segno.
            return (Segno)db.ExecuteScalar<Int32>(sb.ToString(), pars);
        }

        /// <summary>
        /// True only for a production progress posting whose order uses picking.
        /// </summary>
        protected override bool IsVersamentoConPrelievo()
        {
            return  Entity.TipoAvanzamento == TipoAvanzamento.Versamento && Entity.OrdineProduzioneCollegatoUsaPrelievo;
        }

        /// <summary>
        /// Returns the NrDettaglioMov of the item's own detail when it is an imported fictitious
        /// detail, is not a substitution, and has at least one evasion row. Otherwise the result is
        /// empty.
        /// </summary>
        protected override IEnumerable<int> GetRigheDaInserire(RigheFittizie riga)
        {
            var query = (from dettaglioMovimentazione in Entity.DettagliMovimentazione
                         join dettaglioEvasione in Entity.DettaglioEvasione on
                         new
                         {
                             dettaglioMovimentazione.IdDocumento,
                             dettaglioMovimentazione.IdRiga,
                             dettaglioMovimentazione.NrDettaglio,
                             dettaglioMovimentazione.NrDettaglioMovimentazione
                         }
                         equals new
                         {
                             dettaglioEvasione.IdDocumento,
                             dettaglioEvasione.IdRiga,
                             dettaglioEvasione.NrDettaglio,
                             dettaglioEvasione.NrDettaglioMovimentazione
                         } into dettaglioEvasioneJoin
                         from dettaglioEvasione in dettaglioEvasioneJoin
                         where
                             dettaglioMovimentazione.IdDocumento == riga.IdDocumento &&
                             dettaglioMovimentazione.IdRiga == riga.IdRiga &&
                             dettaglioMovimentazione.DettaglioSostituzione == 0 &&
                             dettaglioMovimentazione.DettaglioFittizioDaImportazione == true &&
                             dettaglioMovimentazione.NrDettaglio == riga.NrDettaglio &&
                             dettaglioMovimentazione.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione
                         select dettaglioMovimentazione.NrDettaglioMovimentazione);

            // Distinct collapses the repeats produced when a detail has several evasion rows.
            return query.Distinct();
        }

        /// <summary>
        /// Adds FromVersamentoProduzione, true only for progress postings, on top of the base
        /// detail parameters.
        /// </summary>
        protected override void AggiornaParametriDettagliVersamento(ParametriDettagli parametriDettagli)
        {
            base.AggiornaParametriDettagliVersamento(parametriDettagli);
            parametriDettagli.FromVersamentoProduzione = Entity.TipoAvanzamento == TipoAvanzamento.Versamento;
        }

        protected override string GeneraRiferimentoDettaglio()
        {
            StringBuilder sbDscRiferimento = new StringBuilder();
            // Dates are formatted with the current user's date format.
            FormatInfo dateFmt = CurrentUserContext.Data(UserContext.Current);
            sbDscRiferimento.Append(Common.UtilityGestionale.DescrizioneTipologiaDocumento(Entity.TipoDocumento, true));
            if (!string.IsNullOrWhiteSpace(this.Entity.NumeroDocumento))
            {
                sbDscRiferimento.AppendFormat(" N.ro {0} del {1}", this.Entity.NumeroDocumento, (DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataRegistrazione.ToString(dateFmt) : this.Entity.DataDocumento.ToString(dateFmt)));
            }
            else
            {
                sbDscRiferimento.AppendFormat(" R.ne {0} del {1}", Entity.NumeroRegistrazione.ToString(), (DBHelper.IsNullDate(this.Entity.DataDocumento) ? this.Entity.DataRegistrazione.ToString(dateFmt) : this.Entity.DataDocumento.ToString(dateFmt)));
            }
            return sbDscRiferimento.ToString();
        }

        /// <summary>
        /// After the base update, copies the row's not-invoiced quantities onto the detail; the
        /// cast requires riga to be a RigaDocumento.
        /// </summary>
        protected override void AggiornaQuantitaNonFatturata(RigaDocumentoBase riga, RigaDettaglioMovimentazioneBase rigaDettaglio)
        {
            base.AggiornaQuantitaNonFatturata(riga, rigaDettaglio);
            rigaDettaglio.QtaNonFatturata = ((RigaDocumento)riga).QuantitaNonFatturata;
            rigaDettaglio.QtaNonFatturataBase = ((RigaDocumento)riga).QuantitaNonFatturataBase;
        }

        #region METODI SULLA COMMESSA - ANALITCA
        /// <summary>
        /// On deletion with the license, removes the analytic movement linked to this document id
        /// and type, inside the caller's db.
        /// </summary>
        private void DeletePreviousData_Commessa(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                if (Entity.EntityState == CardEntityState.Deleted)
                {
                    MovimentiAnaliticiComDataLayer dal = CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                    dal.DeleteMovimentoAnaliticoCollegato(db, Entity.IdDocumento, Entity.TipoDocumento);
                }
            }
        }

        /// <summary>
        /// Applies the defaults of the head analytic causal to the entity.
        /// </summary>
        private void ImpostaDefaultCausaleAnalitica()
        {
            CausaleMovimentoAnalitico causAna = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, Entity.CausaleAnaliticaCommessa);
            Entity.SetDefaultCausaleAnalitica(causAna);
        }

        /// <summary>
        /// Writes the new analytic movement id onto the head of the linked document. It runs only
        /// with the license, a non-zero linked document and a prepared analytic head.
        /// </summary>
        private void AggiornaLinkMovimentoANAComDocCollegato(DataDB db)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                if (Entity.IdDocumentoCollegato != 0 && mMovimentoCommessaEntity != null)
                {
                    DataParameters pars = new DataParameters();
                    pars.Add(new DataParameter("@idDoc", DataType.Int, Entity.IdDocumentoCollegato));
                    pars.Add(new DataParameter("@idMovCommessa", DataType.Int, mMovimentoCommessaEntity.IdDocumento));
                    pars.Add(new DataParameter("@TipoDocumento", DataType.Int, Entity.TipoDocumentoCollegato));

                    StringBuilder cmd = new StringBuilder();
                    // The listed types are updated in ATTDocTeste; every other type is updated in
                    // PASDocTeste.
                    switch (Entity.TipoDocumentoCollegato)
                    {
                        case Enum.TipologiaDocumento.OrdineDaCliente:
                        case Enum.TipologiaDocumento.DDTEmesso:
                        case Enum.TipologiaDocumento.FatturaEmessa:
                        case Enum.TipologiaDocumento.FatturaAccompagnatoria:
                        case Enum.TipologiaDocumento.Giustificativo:
                        case Enum.TipologiaDocumento.NotaDiCredito:
                        case Enum.TipologiaDocumento.NotaDiDebito:
                        case Enum.TipologiaDocumento.RicevutaFiscale:
                        case Enum.TipologiaDocumento.ParcelaleAttiva:
                        case Enum.TipologiaDocumento.OrdineDiProduzioneInterno:
                            cmd.Append("UPDATE ATTDocTeste ");
                            break;

                        default:
                            cmd.Append("UPDATE PASDocTeste ");
                            break;
                    }

                    // The update matches both id and type, so a head with the same id and a
                    // different type is left alone.
                    cmd.Append("SET LinkMovimentoANACommesse = @idMovCommessa WHERE IdDoc = @idDoc AND TipoDocumento = @TipoDocumento");
                    db.ExecuteCommand(cmd.ToString(), pars);
                }
            }
        }
        #endregion

        /// <summary>
        /// Checks the head. A counterpart must match the causal's counterpart type, and bollettario
        /// checks run only if no message exists yet. The registration date must fall in a known
        /// financial year.
        /// </summary>
        protected virtual void CheckUpdateMaster(MessageList messageList, Boolean checkDuplicatoDoc)
        {
            // The counterpart check runs only with a valid causal and a non-zero registry id.
            if (Entity.CausaleMagazzinoEDI != null && Entity.CausaleMagazzinoEDI.IsValid && Entity.IdAnagrafica != 0)
            {
                TipoAnagraficaOperativa tipoAnagraficaConto = TipoAnagraficaOperativa.Nessuna;
                // Causal counterpart types other than the three listed map to Nessuna.
                switch (Entity.CausaleMagazzinoEDI.TipoControparte)
                {
                    case TipoAnagraficaOperativa.Cliente:
                        tipoAnagraficaConto = TipoAnagraficaOperativa.Cliente;
                        break;
                    case TipoAnagraficaOperativa.Fornitore:
                        tipoAnagraficaConto = TipoAnagraficaOperativa.Fornitore;
                        break;
                    case TipoAnagraficaOperativa.ClienteFornitore:
                        tipoAnagraficaConto = TipoAnagraficaOperativa.ClienteFornitore;
                        break;
                    default:
                        break;
                }

                // An invalid lookup means the registry id does not exist for that counterpart
                // type, and an error naming the causal code is added.
                if (!(Pellarex.Common.AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, tipoAnagraficaConto, Entity.IdAnagrafica) as AnagraficaOperativa).IsValid)
                {
                    messageList.Add(new MessageItem("Impossibile salvare il Movimento, è stata impostata una anagrafica incongruente con la Causale di Magazzino: {0}.", -1, MessageType.Error, Entity.CausaleMagazzino));
                }
            }

            // Any earlier message, including those from the base checks or a closed warehouse,
            // suppresses the bollettario checks below.
            if (messageList.IsEmpty && !Entity.WarningOff)
            {
                TipoIncrementoBollettario incremBoll = Entity.CausaleMagazzinoEDI.IncrementaBollettario;
                if (incremBoll != TipoIncrementoBollettario.Nessuno)
                {
                    //Duplicato
                    if (checkDuplicatoDoc && incremBoll == TipoIncrementoBollettario.Acquisti)
                    {
                        DocumentoGenerico documenti = Pellarex.Common.AlbeTorCommon.GetDuplicatoDocumento(AlbeTor,
                            Entity.TipoDocumento, Entity.IdDocumento, Entity.TipoFamiglia, Entity.IdAnagrafica, Entity.DataDocumento, Entity.NumeroDocumento, Entity.TipoRegistro, Entity.CodiceNumerazione);
                        if (documenti.IsValid)
                        {
                            // The warning shows the document date, or the registration date when
                            // the document date is null.
                            DateTime dataDoc = documenti.DataDocumento != DBHelper.NullDateValue ? documenti.DataDocumento : documenti.DataRegistrazione;
                            messageList.Add(new MessageItem("Attenzione. Il documento {0} alla data {1} risulta già inserito", -1, MessageType.Warning, documenti.NumeroDocumento, dataDoc.ToString(CurrentUserContext.Data(UserContext.Current))));
                        }
                    }

                    // Any bollettario-incrementing causal also gets the protocol sequence check.
                    CreateDataLayer<ControlliNumerazioniDataLayer>("ControlliNumerazioniDataLayer").CheckSequenzialitaProtocollo(messageList, Entity);
                }
            }

            CheckDataRegistrazione(messageList);
        }

        /// <summary>
        /// Adds an error when no financial year contains the registration date.
        /// </summary>
        private void CheckDataRegistrazione(MessageList messageList)
        {
            Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);

            if (!esercizio.IsValid)
            {
                messageList.Add(new MessageItem("Esercizio mancante per la Data Registrazione specificata.", -1, MessageType.Error));
            }
        }

        /// <summary>
        /// Checks the rows. Stand-alone saves run availability, list currency and quality checks;
        /// every save runs the not-invoiced quantity check.
        /// </summary>
        protected virtual void CheckUpdateSlaves(MessageList messageList)
        {
            ArticoloMagazzinoDataLayer dl = CreateDataLayer<ArticoloMagazzinoDataLayer>("ArticoloMagazzinoDataLayer");
            // The calculation date is set first, because availability checks depend on it.
            dl.DeterminaDataCalcolo(Entity.DataDocumento, Entity.DataRegistrazione);

            ParametriAziendaMagazzino parMag = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

            bool checkDisponibiliDone = false;
            if (!LinkedEngine)
            {
                if (!Entity.WarningOff && !LinkedEngine)
                {
                    if (parMag.ControlliMagazzinoConferma)
                    {
                        // Rows with a bill of materials type other than Nessuno or FormulaOffFase
                        // are checked if changed, or if unchanged while numbering is not yet
                        // assigned.
                        IEnumerable<RigaDocumentoBase> righe = Entity.GetRigheDocumento<RigaDocumento>().Cast<RigaDocumento>()
                            .Where(righeDocumento => righeDocumento.TipoDistinta != Enum.TipoDistintaBase.Nessuno &&
                                                    righeDocumento.TipoDistinta != Enum.TipoDistintaBase.FormulaOffFase &&
                                                    (righeDocumento.State != EntityState.Unchanged || (righeDocumento.State == EntityState.Unchanged && !Entity.NumerazioneGiaAssegnata)));

                        dl.CheckDisponibile(Entity, righe, TipoControlloDisponibilita.Conferma, parMag.ControlloSottoscortaSalvataggio, messageList);

                        checkDisponibiliDone = true;
                    }

                    // Only price lists in the base currency are allowed; each offending row adds
                    // one error.
                    foreach (var righeDocumento in Entity.GetRigheDocumento<RigaDocumento>().Where(m => m.IdListino != 0))
                    {
                        string valuta = AlbeTorListini.GetListino(AlbeTor, righeDocumento.IdListino).CodDivisa;

                        if (valuta != Entity.CambioDocumentoEDI.ValutaBase.Divisa)
                        {
                            messageList.Add(new MessageItem("Nei movimenti di magazzino è possibile utilizzare solo listini in valuta base", -1, "Listino", MessageType.Error));
                        }
                    }
                }

                // When the full check did not run, because warnings are off or the parameter is
                // disabled, serial-managed rows are still checked for availability.
                if (!checkDisponibiliDone)
                {
                    IEnumerable<RigaDocumentoBase> righe = Entity.GetRigheDocumento<RigaDocumento>().Cast<RigaDocumento>()
                        .Where(righeDocumento => righeDocumento.GestitoMatricole && righeDocumento.TipoDistinta != Enum.TipoDistintaBase.Nessuno &&
                                                righeDocumento.TipoDistinta != Enum.TipoDistintaBase.FormulaOffFase &&
                                                (righeDocumento.State != EntityState.Unchanged || (righeDocumento.State == EntityState.Unchanged && !Entity.NumerazioneGiaAssegnata)));
                    dl.CheckDisponibile(Entity, righe, TipoControlloDisponibilita.Conferma, parMag.ControlloSottoscortaSalvataggio, messageList);
                }

                //Gestione Collaudo
                if (LicenseHelper.IsEnabled(ModuliGestionali.Qualita))
                {
                    // Each detail is paired with its row. Every detail of a new movement is
                    // checked; for an edited movement, only details of added or modified rows are
                    // checked.
                    IEnumerable<RigaDettaglioMovimentazioneBase> righe = Entity.DettagliMovimentazione.Cast<RigaDettaglioMovimentazioneBase>()
                        .Join(Entity.GetRigheDocumento<RigaDocumento>(),
                            righeDettaglio => new { IdDocumento = righeDettaglio.IdDocumento, IdRiga = righeDettaglio.IdRiga },
                            righeDocumento => new { IdDocumento = righeDocumento.IdDocumento, IdRiga = righeDocumento.IdRiga },
                            (righeDettaglio, righeDocumento) => new { righeDettaglio, righeDocumento })
                        .Where(a => ((Entity.EntityState == CardEntityState.Added) || (Entity.EntityState == CardEntityState.Modified
                                    && (a.righeDocumento.State == EntityState.Added || a.righeDocumento.State == EntityState.Modified)))
                            && a.righeDettaglio.StatoQualita != StatoQualita.Idoneo && a.righeDettaglio.StatoQualita != StatoQualita.DaVerificare)
                        .Select(a => a.righeDettaglio);

                    // Lots and serials in any quality state other than Idoneo or DaVerificare
                    // block the save; details with neither are not reported.
                    foreach (RigaDettaglioMovimentazioneBase dettaglioMov in righe)
                    {
                        if (dettaglioMov.IdLotto != 0)
                        {
                            messageList.Add(new MessageItem("Impossibile movimentare il lotto " + dettaglioMov.Lotto + " perchè " + DecodificaStatoQualita(dettaglioMov.StatoQualita), -1, MessageType.Error));
                        }
                        else if (dettaglioMov.IdMatricola != 0)
                        {
                            messageList.Add(new MessageItem("Impossibile movimentare la matricola " + dettaglioMov.Matricola + " perchè " + DecodificaStatoQualita(dettaglioMov.StatoQualita), -1, MessageType.Error));
                        }
                    }
                }
            }

            // Runs for linked engines too.
            CheckCongruenzaDettagliQuantitaNonFatturata(Entity.GetRigheDocumento<RigaDocumento>(), messageList);
        }

        /// <summary>
        /// Completes the quality error message; states not listed give an empty string.
        /// </summary>
        private string DecodificaStatoQualita(StatoQualita statoQualita)
        {
            switch (statoQualita)
            {
                case StatoQualita.InRilavorazione:
                    return "in rilavorazione nel ciclo della qualità";
                case StatoQualita.Scartato:
                    return "scartato dalla procedura di verifica della qualità";
                case StatoQualita.InCollaudo:
                    return "in fase di collaudo nel ciclo della qualità";
                default:
                    return "";
            }
        }

        /// <summary>
        /// Analytic checks for stand-alone saves with the job-analytics license: head causal,
        /// causals on analytic rows, cost/revenue consistency, empty or unbalanced movements, and
        /// job types per row.
        /// </summary>
        private void CheckUpdate_AnaliticaCom(MessageList messageList)
        {
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                //Controlli avvisi
                if (!LinkedEngine)
                {
                    if (string.IsNullOrEmpty(Entity.CausaleAnaliticaCommessa))
                    {
                        // Rows with an analytic causal require a head causal.
                        if (Entity.RigheDocumento.Where(a => !string.IsNullOrEmpty(a.CausaleAnalitica)).Count() > 0)
                        {
                            messageList.Add(new MessageItem("Non è stata impostata una Causale Analitica di testa in presenza di righe che gestiscono analitica", -1, MessageType.Error));
                        }
                    }

                    if (Entity.GetMovimentoAnaliticoCom() != null)
                    {
                        //Verifica le righe del movimento se sono presenti causali analitiche
                        foreach (RigaDocumento rigaDoc in Entity.GetRigheDocumento<RigaDocumento>().Where(a => a.GeneraMovimentoCom))
                        {
                            // One analytic row without causal among those of a generating row is
                            // enough; the loop stops after the first error.
                            if (Entity.GetMovimentoAnaliticoCom().Righe.Where(a => a.LinkIdRiga == rigaDoc.IdRiga && string.IsNullOrEmpty(a.CausaleAnalitica)).Count() > 0)
                            {
                                messageList.Add(new MessageItem("Il Movimento analitico per commessa collegato presenta righe senza causale analitica", -1, MessageType.Error));
                                break;
                            }
                        }

                        //Recupero problemi tipi ripartizione a livello di testa
                        List<TipoRipartoAnalitico> listaTipiRipartizione = new List<TipoRipartoAnalitico>();
                        // Collects one distribution type per distinct analytic causal on the
                        // movement rows.
                        foreach (IGrouping<string, RigaMovimentoAnaliticoComCollegatoEntity> gruppo in Entity.GetMovimentoAnaliticoCom().Righe.GroupBy(t => t.CausaleAnalitica))
                        {
                            listaTipiRipartizione.Add(AlbeTorAnalitica.GetCausaleMovimentoAnalitico(AlbeTor, gruppo.Key).TipoRipartizione);
                        }

                        // Costs and revenues mixed together are an error. Uniform types that
                        // oppose the head also fail; for example, rows only Costo with head
                        // Ricavo.
                        bool tipiRipartizioneMisti = listaTipiRipartizione.Contains(TipoRipartoAnalitico.Costo) && listaTipiRipartizione.Contains(TipoRipartoAnalitico.Ricavo);
                        bool tipoRipartizioneProblematico = !tipiRipartizioneMisti && ((listaTipiRipartizione.Contains(TipoRipartoAnalitico.Costo) && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Ricavo)
                            || (listaTipiRipartizione.Contains(TipoRipartoAnalitico.Ricavo) && Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo));

                        // These errors are raised only when a head causal is set.
                        if (!string.IsNullOrEmpty(Entity.CausaleAnaliticaCommessa) && (tipiRipartizioneMisti || tipoRipartizioneProblematico))
                        {
                            messageList.Add(new MessageItem("Le righe del Movimento Analitico Collegato contengono Tipi Ripartizione non coerenti tra loro o non coerenti con il dato di testa", -1, MessageType.Error));
                        }

                        if (Entity.GetMovimentoAnaliticoCom().Righe.Where(r => r.State != EntityState.Deleted).Count() == 0)
                        {
                            // The text says the movement will be deleted if it already has an id,
                            // or will not be generated otherwise.
                            messageList.Add(new MessageItem("Il Movimento Analitico per Commessa collegato non contiene righe pertanto {0}", -1, MessageType.Warning, Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa > 0 ? "verrà cancellato" : "non verrà generato"));
                        }
                        else
                        {
                            if (Entity.MovimentoScollegato && Entity.GetMovimentoAnaliticoCom().Testa.ScostamentoVB != 0)
                            {
                                // A non-zero deviation on a detached movement is an error when
                                // company parameters make job balancing blocking, else a warning.
                                messageList.Add(new MessageItem("Il Movimento Analitico per Commessa collegato non quadra col documento corrente", -1, Entity.QuadraturaCommesseBloccante ? MessageType.Error : MessageType.Warning));
                            }
                        }

                        foreach (RigaDocumento riga in Entity.GetRigheDocumento<RigaDocumento>())
                        {
                            // Rows whose job allows both costs and revenues are never flagged.
                            if (riga.TipoRipartoCommessa != TipoRipartoCdcCom.Entrambi)
                            {
                                if ((riga.TipoRipartoCommessa == TipoRipartoCdcCom.Costi && Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Costo) ||
                                    (riga.TipoRipartoCommessa == TipoRipartoCdcCom.Ricavi && Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Ricavo))
                                {
                                    messageList.Add(new MessageItem("Sulla riga movimento {0} è indicata una Commessa non congruente con il tipo di ripartizione selezionato", -1, MessageType.Warning, riga.NumeroRiga.ToString()));
                                }
                            }
                        }
                    }



                    if (!Entity.WarningOff)
                    {
                        if (Entity.GeneraMovimentoCommessa)
                        {
                            // Warns when the linked production document has no qualifying rows,
                            // since GenerateLinkedEntity will then skip generation.
                            if (Entity.TipoDocumentoCollegato == TipologiaDocumento.MovimentoDiMagazzino && !GeneraMovimentoAnaliticoVersamento(Entity.IdDocumentoCollegato))
                            {
                                messageList.Add(new MessageItem("Il movimento analitico per commessa non verrà generato, tutti i legami sull'ordine di produzione hanno Provenienza Magazzino", -1, MessageType.Warning));
                            }
                        }
                    }
                }
            }
        }

        #region GENERAZIONE PROTOCOLLO/NUMERO DOCUMENTO
        /// <summary>
        /// Reserves the next registration number for this entity through the numbering data layer.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            return CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer").SetProssimoNumero(db, Entity);
        }

        /// <summary>
        /// Reserves the next number of a given series, used for the bollettario of sales or
        /// purchases.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db, Enum.TipologiaDocumento tipoDocumento, TipoFamigliaDocumento tipoFamiglia,
            DateTime dataRegistrazione, TipoRegistro tipoRegistro, string codiceNumerazione, string numeroDocumento)
        {
            return CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer")
                .SetProssimoNumero(db, tipoDocumento, tipoFamiglia, dataRegistrazione, tipoRegistro, codiceNumerazione, numeroDocumento);
        }

        /// <summary>
        /// Returns the bollettario numbering for the causal's increment type, or null when the
        /// causal is invalid or increments nothing.
        /// </summary>
        private NumerazioneDocumento GetNumerazioneDocumento()
        {
            if (!Entity.CausaleMagazzinoEDI.IsValid)
            {
                return null;
            }

            switch (Entity.CausaleMagazzinoEDI.IncrementaBollettario)
            {
                case TipoIncrementoBollettario.Vendite:
                    // The last argument is true when the numbering does not need to be assigned.
                    return Pellarex.Common.AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.DDTEmesso, Entity.DataRegistrazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, Entity.Bollettario, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);

                case TipoIncrementoBollettario.Acquisti:
                    return Pellarex.Common.AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.BollaCarico, Entity.DataRegistrazione, TipoFamigliaDocumento.CicloPassivo, TipoRegistro.Acquisti, Entity.Bollettario, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);

                default:
                    return null;
            }
        }
        #endregion

        /// <summary>
        /// Sets MagazzinoDaAggiornare on the following financial year; nothing happens when there
        /// is none.
        /// </summary>
        private void UpdateMagazzinoDaAggiornareEsercizioSuccessivo(DataDB db)
        {
            Pellarex.Common.Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            Pellarex.Common.Esercizio esercizioSuccessivo = esercizio.EsercizioSuccessivo;

            if (esercizioSuccessivo != null)
            {
                DataParameters pars = new DataParameters();
                StringBuilder sqlUpdate = new StringBuilder();

                pars = new DataParameters();
                pars.Add(new DataParameter("@CodEsercizio", DataType.Int, esercizioSuccessivo.CodiceEsercizio));
               
                sqlUpdate.Append("UPDATE STDEsercizi ");
                sqlUpdate.Append("SET MagazzinoDaAggiornare = 1 ");
                // The MagazzinoDaAggiornare = 0 condition makes repeated saves leave an already
                // flagged year untouched.
                sqlUpdate.Append("WHERE CodEsercizio = @CodEsercizio AND MagazzinoDaAggiornare = 0 ");
                
                db.ExecuteCommand(sqlUpdate.ToString(), pars);

             }
        }

        /// <summary>
        /// Proposes the bollettario numbering for template and copy reads; it needs a bollettario
        /// code and an incrementing causal.
        /// </summary>
        private void ImpostaNumerazione()
        {
            if (!string.IsNullOrWhiteSpace(Entity.Bollettario))
            {
                if (Entity.CausaleMagazzinoEDI.IncrementaBollettario != TipoIncrementoBollettario.Nessuno)
                {
                    NumerazioneDocumento numerazioneDocumento = null;
                    switch (Entity.CausaleMagazzinoEDI.IncrementaBollettario)
                    {
                        case TipoIncrementoBollettario.Vendite:
                            numerazioneDocumento = Pellarex.Common.AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.DDTEmesso, Entity.DataRegistrazione, TipoFamigliaDocumento.CicloAttivo, TipoRegistro.Vendite, Entity.Bollettario, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);
                            break;

                        case TipoIncrementoBollettario.Acquisti:
                            numerazioneDocumento = Pellarex.Common.AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, TipologiaDocumento.BollaCarico, Entity.DataRegistrazione, TipoFamigliaDocumento.CicloPassivo, TipoRegistro.Acquisti, Entity.Bollettario, Entity.NumeroDocumento, Entity.Protocollo, !Entity.NumerazioneDaAssegnare);
                            break;

                        default:
                            break;
                    }

                    if (numerazioneDocumento != null)
                    {
                        // Both true flags apply the numbering fully, unlike the false, false used
                        // when editing.
                        Entity.SetNumerazioneDocumento(numerazioneDocumento, true, true);
                    }
                }
            }
        }

        /// <summary>
        /// Loads company warehouse, exchange and discount parameters into the entity settings. For
        /// new entities with the job-analytics license, it also fills the default analytic causal
        /// and job.
        /// </summary>
        private void LeggiParametri()
        {
            ParametriAziendaMagazzino parAzienda = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

            Entity.Impostazioni.SetParametriMagazzino(parAzienda);
            Entity.Impostazioni.SetParametriDisponibileDettagli(parAzienda);

            // Availability is always checked in confirmation mode for warehouse movements.
            Entity.TipoControlloDisponibilita = TipoControlloDisponibilita.Conferma;
            Entity.SetCambioDocumento(Pellarex.Common.AlbeTorCommon.GetCambio(AlbeTor));

            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                ParametriAziendaAnalitica parAnalitica = Pellarex.Common.AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor);
                Entity.QuadraturaCommesseBloccante = parAnalitica.QuadraturaCommesseBloccante;

                // Defaults apply only to Added entities, so reading an existing movement never
                // overwrites its analytic codes.
                if (Entity.EntityState == CardEntityState.Added)
                {
                    if (string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                    {
                        Entity.CausaleAnaliticaCommessa = parAnalitica.CodCausaleComDefault;
                    }

                    if (!string.IsNullOrWhiteSpace(Entity.CausaleAnaliticaCommessa))
                    {
                        ImpostaDefaultCausaleAnalitica();

                        // With generation on, an empty job takes the company defaults, and a valid
                        // job sets the distribution type. With generation off, job and sub-job are
                        // cleared.
                        if (Entity.GeneraMovimentoCommessa)
                        {
                            if (string.IsNullOrWhiteSpace(Entity.Commessa))
                            {
                                Entity.Commessa = parAnalitica.CodCommessaDefault;
                                Entity.SottoCommessa = parAnalitica.CodSottoCommessaDefault;
                            }

                            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                            {
                                Commessa comm = AlbeTorAnalitica.GetCommessa(AlbeTor, Entity.Commessa);
                                if (comm.IsValid)
                                {
                                    Entity.TipoRipartoCommessa = comm.TipoRiparto;
                                }
                            }
                        }
                        else
                        {
                            Entity.Commessa = string.Empty;
                            Entity.SottoCommessa = string.Empty;
                        }
                    }
                }
            }

            ParametriAzienda parAziendaConti = Pellarex.Common.AlbeTorCommon.GetParametriAzienda(AlbeTor);
            Entity.Impostazioni.SetParametriScontoAValore(parAziendaConti);
        }

        /// <summary>
        /// Schedules deletion of the analytic movement idMovCommessa: the link on this entity is
        /// zeroed, the movement is reread with the collegati engine and marked Deleted. Ids of zero
        /// or below do nothing.
        /// </summary>
        private void GenerateLinkedEntity_Commesse_DeleteMovimento(List<CardEngineBase> list, Int32 idMovCommessa)
        {
            if (idMovCommessa > 0)
            {
                Entity.LinkMovimentoAnaCommesse = 0;

                MovimentiCommesseCollegatiEngine engineAnaliticaCommessaCollegato = CreateEngine<MovimentiCommesseCollegatiEngine>("MovCommesseCollegati");
                MovimentoCommessaCollegatoEntity analiticaCommessaCollegataDoc = engineAnaliticaCommessaCollegato.ExecuteReadRegenerate<MovimentoCommessaCollegatoEntity>(idMovCommessa);
                analiticaCommessaCollegataDoc.EntityState = CardEntityState.Deleted;
                list.Add(engineAnaliticaCommessaCollegato);
            }
        }

        //Comportamento prestabilito del duplica attivo
        private void NuovoModelloDuplica_AnaliticaCom()
        {
            // With the license, a copied analytic movement is kept and marked for insertion under
            // this document, or dropped when duplicating analytics is off.
            if (LicenseHelper.IsEnabled(ModuliGestionali.AnaliticaCommesse))
            {
                //Per il duplica esiste prevsto il parametro Duplica Movimenti Analitici che quando è attivo utilizza un movimento arlterativo che andrà 
                //inserito in automatico
                if (Entity.Impostazioni.DuplicaMovimentiAnaliticiCom)
                {
                    if (Entity.GetMovimentoAnaliticoCom() != null)
                    {
                        TestaMovimentoAnaliticoComCollegatoEntity testaMov = Entity.GetMovimentoAnaliticoCom().Testa;
                        testaMov.IdDoc = Entity.IdDocumento;
                        // -1 ids on head and rows mark the copied movement as new, with its
                        // registration number reset to 0.
                        testaMov.IdMovCommessa = -1;
                        testaMov.NrRegistrazione = 0;

                        foreach (RigaMovimentoAnaliticoComCollegatoEntity rigaMovAna in Entity.GetMovimentoAnaliticoCom().Righe)
                        {
                            rigaMovAna.IdMovCommessa = -1;
                        }
                    }
                }
                else
                {
                    Entity.SetMovimentoAnaliticoCom(null);
                }
            }
        }

        /// <summary>
        /// When company parameters ask for it, copies each row's job and sub-job onto all of its
        /// details, turning whitespace-only codes into empty strings.
        /// </summary>
        protected virtual void PropagaCommessaSuDettagliMovimentazione()
        {
            if (Pellarex.Common.AlbeTorCommon.GetParametriAziendaAnalitica(AlbeTor).PropagaCommessaRigaDocumentoInDettagli)
            {
                foreach (RigaDocumento rigaDocumento in Entity.GetRigheDocumento<RigaDocumento>())
                {
                    foreach (RigaDettaglioMovimentazioneBase rigaDettaglioMovimentazione in Entity.DettagliMovimentazione.Where(a => a.IdRiga == rigaDocumento.IdRiga))
                    {
                        rigaDettaglioMovimentazione.Commessa = string.IsNullOrWhiteSpace(rigaDocumento.Commessa) ? string.Empty : rigaDocumento.Commessa;
                        rigaDettaglioMovimentazione.SottoCommessa = string.IsNullOrWhiteSpace(rigaDocumento.SottoCommessa) ? string.Empty : rigaDocumento.SottoCommessa;
                    }
                }
            }
        }

        /// <summary>
        /// Adds a message when the warehouse journal of the registration month is already printed
        /// as final. The month is matched on year and month of DataRegistrazione.
        /// </summary>
        private void CheckGiornaleMagazzinoInNuovo(MessageList msgList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dttClBO = new DataTable();
            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("@dataControllo", DataType.Date, Entity.DataRegistrazione));
            string sql = @"SELECT TOP 1 COGBollati.Anno
			               FROM COGBollati 
			               WHERE COGBollati.Anno = YEAR(@dataControllo)
				                AND COGBollati.Mese = MONTH(@dataControllo)
				                AND COGBollati.GiorMagStampato = 1";
            db.ExecuteRead(dttClBO, sql, pars);
            if (dttClBO.Rows.Count > 0)
            {
                msgList.Add(new MessageItem("Il giornale di magazzino del periodo è già stato stampato in definitivo", -1));
            }
        }

        /// <summary>
        /// For rows with not-invoiced quantity tracking that are not depot-to-depot, the sum over
        /// detail 1 must equal the row value. For example, row 10 with details 4 and 5 gives an
        /// error showing 10 and 9.
        /// </summary>
        private void CheckCongruenzaDettagliQuantitaNonFatturata(IEnumerable<RigaDocumento> righe, MessageList messageList)
        {
            FormatInfo fmtQta = UserContext.Current.FormatInfoList["Numerico"];
            foreach (RigaDocumento riga in righe.Where(a => a.AbilitaGestioneQuantitaNonFatturata))
            {
                if (!riga.Causale1_MovimentoDaDepositoADeposito)
                {
                    IEnumerable<RigaDettaglioMovimentazioneBase> dettaglioMovimentazione = Entity.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglio == 1);
                    if (dettaglioMovimentazione != null)
                    {
                        if (dettaglioMovimentazione.Sum(a => a.QtaNonFatturata) != riga.QuantitaNonFatturata)
                        {
                            messageList.Add(new MessageItem( string.Format("La quantità non fatturata della riga {0} è diversa dalla quantità non fatturata dei dettagli: la quantità di riga è {1} {2} mentre quella dei dettagli è {3} {4}",
                                riga.NumeroRiga,
                                riga.QuantitaNonFatturata.ToString(fmtQta),
                                riga.UnitaMisura,
                                dettaglioMovimentazione.Sum(a => a.QtaNonFatturata).ToString(fmtQta),                                        
                                riga.UnitaMisura), -1, MessageType.Error));
                        }
                    }
                }
            }
        }

        #region OPI
        /// <summary>
        /// Adjusts the evasion of the linked production order by the quantity posted on row 1 of
        /// this movement. Positive adds to the evaded quantities, negative removes them, and every
        /// evasion row of the order is then written back.
        /// </summary>
        private void AggiornaEvasioneOPI(DataDB db, Segno segno)
        {
            string sqlRigaI = "SELECT * FROM PRDDocDettaglioEvasione WHERE IdDoc = @IdDoc";
            DataParameter parsDettaglioOrdine = new DataParameter("IdDoc", DataType.Int, Entity.IdDocumentoCollegato);
            var righeEvasioneI = db.ExecuteRead<List<RigaDettaglioEvasioneCommon>>(sqlRigaI, parsDettaglioOrdine);

            ParametriAziendaMagazzino parMag = Pellarex.Common.AlbeTorCommon.GetParametriAziendaMagazzino(AlbeTor);

            DataParameters pars = new DataParameters();
            pars.Add(new DataParameter("PrecisioneQuantitaMagazzino", DataType.Int, parMag.PrecisioneQuantitaMagazzino));
            // The SQL factor is always Segno.Positivo; the direction comes from the segno argument
            // through the branches below.
            pars.Add(new DataParameter("segno", DataType.Int, Segno.Positivo));
            pars.Add(new DataParameter("IdDoc", DataType.Int, Entity.IdDocumentoCollegato));
            pars.Add(new DataParameter("QtaVersamento", DataType.Decimal, Entity.RigheDocumento.First(a => a.IdRiga == 1).Quantita));
            pars.Add(new DataParameter("QtaVersamentoBase", DataType.Decimal, Entity.RigheDocumento.First(a => a.IdRiga == 1).QuantitaBase));

            // Per production row, the evaded quantity is QtaBase divided by QtaDaProdurre times
            // the posted quantity. For example, 20 over 10 with 3 posted gives 6 before the sign
            // factor and rounding to the warehouse precision.
            var sqlTotaleOPI = @"SELECT R.IdRiga,
                                  QtaEvasione = CAST(ROUND((R.QtaBase / T.QtaDaProdurre) * @QtaVersamento * @segno, @PrecisioneQuantitaMagazzino) AS DECIMAL(19, 8)),
                                  QtaEvasioneBase = CAST(ROUND((R.QtaBase / T.QtaDaProdurre) * @QtaVersamentoBase * @segno, @PrecisioneQuantitaMagazzino) AS DECIMAL(19, 8))
                           FROM PRDDocTeste T
                           INNER JOIN PRDDocRighe R ON T.IdDoc = R.IdDoc
                           WHERE T.IdDoc = @IdDoc";

            DataTable dtTotaleOPI = new DataTable();
            db.ExecuteRead(dtTotaleOPI, sqlTotaleOPI, pars);
                        
            if (segno == Segno.Positivo)
            {
                // Fills evasion rows in list order. With 8 to add and a first row of 5 with none
                // evaded, that row takes 5 and closes, and the next row takes the other 3.
                foreach (DataRow dr in dtTotaleOPI.Rows)
                {
                    var aggiornaQta = DataTableHelper.GetField<decimal>(dr, "QtaEvasione");
                    var aggiornaQtaBase = DataTableHelper.GetField<decimal>(dr, "QtaEvasioneBase");

                    foreach (var rigaEvasioneI in righeEvasioneI.Where(a => a.IdRiga == DataTableHelper.GetField<Int32>(dr, "IdRiga")))
                    {
                        if (aggiornaQta <= (rigaEvasioneI.QtaDettaglio - rigaEvasioneI.QtaEvasa))
                        {
                            rigaEvasioneI.QtaEvasa += aggiornaQta;
                            rigaEvasioneI.QtaEvasaBase += aggiornaQtaBase;
                            aggiornaQta -= aggiornaQta;
                            aggiornaQtaBase -= aggiornaQtaBase;
                        }
                        else if (rigaEvasioneI.QtaEvasa < rigaEvasioneI.QtaDettaglio)
                        {
                            rigaEvasioneI.QtaEvasa += rigaEvasioneI.QtaDettaglio;
                            rigaEvasioneI.QtaEvasaBase += rigaEvasioneI.QtaDettaglioBase;
                            aggiornaQta -= rigaEvasioneI.QtaDettaglio;
                            aggiornaQtaBase -= rigaEvasioneI.QtaDettaglioBase;
                        }

                        if (rigaEvasioneI.QtaDettaglio - rigaEvasioneI.QtaEvasa <= 0)
                        {
                            rigaEvasioneI.Chiusa = true;
                        }

                        // The loop for a production row stops once nothing is left to add.
                        if (aggiornaQta == 0)
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                // Removal walks the evasion rows from the highest NrDettaglioMov down, emptying
                // later rows first and reopening any row no longer fully evaded.
                foreach (DataRow dr in dtTotaleOPI.Rows)
                {
                    var aggiornaQta = DataTableHelper.GetField<decimal>(dr, "QtaEvasione");
                    var aggiornaQtaBase = DataTableHelper.GetField<decimal>(dr, "QtaEvasioneBase");

                    foreach (var rigaEvasioneI in righeEvasioneI.Where(a => a.IdRiga == DataTableHelper.GetField<Int32>(dr, "IdRiga")).OrderByDescending(a => a.NrDettaglioMovimentazione))
                    {
                        if (aggiornaQta <= rigaEvasioneI.QtaEvasa)
                        {
                            rigaEvasioneI.QtaEvasa -= aggiornaQta;
                            rigaEvasioneI.QtaEvasaBase -= aggiornaQtaBase;
                            aggiornaQta -= aggiornaQta;
                            aggiornaQtaBase -= aggiornaQtaBase;
                        }
                        else if (rigaEvasioneI.QtaEvasa > 0)
                        {
                            rigaEvasioneI.QtaEvasa = 0;
                            rigaEvasioneI.QtaEvasaBase = 0;
                            aggiornaQta -= rigaEvasioneI.QtaDettaglio;
                            aggiornaQtaBase -= rigaEvasioneI.QtaDettaglioBase;
                        }

                        if (rigaEvasioneI.QtaDettaglio - rigaEvasioneI.QtaEvasa > 0)
                        {
                            rigaEvasioneI.Chiusa = false;
                        }

                        if (aggiornaQta == 0)
                        {
                            break;
                        }
                    }
                }
            }

            // Writes back the whole list read at the start, including rows that did not change.
            db.ExecuteUpdate(righeEvasioneI, "SELECT * FROM PRDDocDettaglioEvasione");
        }
        #endregion


        /// <summary>
        /// Returns the analytic movement for linked document type 93 of IdDocumentoCollegato, or 0
        /// when there is none; with several rows, the first is used.
        /// </summary>
        private Int32 GetIdMovCommessaCosti()
        {
            string sql = @"SELECT IdMovCommessa 
                           FROM ANAMovCommessaTeste 
                           WHERE IdDoc = @IdDocLink AND TipoDocumento = 93";

            DataTable dt = new DataTable();
           
            DataParameter parsDocLink = new DataParameter("IdDocLink", DataType.Int, Entity.IdDocumentoCollegato);

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteRead(dt, sql, parsDocLink);

            if (dt.Rows.Count > 0)
            {
                return DataTableHelper.GetField<Int32>(dt.Rows[0], "IdMovCommessa");
            }
            return 0;
        }

        /// <summary>
        /// Reads the production head's analytic generation and detail flags for
        /// IdDocumentoCollegato; both become false when the head is not found.
        /// </summary>
        private void GetGeneraAnaliticaComPrelVers(ref bool generaMovimentoCommessa, ref bool movimentoAnaliticoDettagliato)
        {
            string sql = @"SELECT GeneraAnaliticaComPrelVers, MovimentoAnaliticoDettagliato
                           FROM PRDDocTeste
                           WHERE IdDoc = @IdDocLink";

            DataTable dt = new DataTable();
            DataParameter parsDocLink = new DataParameter("IdDocLink", DataType.Int, Entity.IdDocumentoCollegato);

            DataDB db = DataDBFactory.DBCreate();
            db.ExecuteRead(dt, sql, parsDocLink);

            if (dt.Rows.Count > 0)
            {
                generaMovimentoCommessa = DataTableHelper.GetField<Boolean>(dt.Rows[0], "GeneraAnaliticaComPrelVers");
                movimentoAnaliticoDettagliato = DataTableHelper.GetField<Boolean>(dt.Rows[0], "MovimentoAnaliticoDettagliato");
            }
            else
            {
                generaMovimentoCommessa = false;
                movimentoAnaliticoDettagliato = false;
            }

        }
    }
}
