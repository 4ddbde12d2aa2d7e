/*
 * Drives a wizard that picks materials held at subcontractors and turns the selected order rows
 * into documents of type DDTEmessoAFornitoreEntity, while also adjusting the linked work orders.
 * EseguiRefresh fills the selection temp table through the PASDocumentMorphing procedure and
 * creates two empty movement-detail temp tables. Simulazione then either simulates the documents
 * and builds editable transport data per document, or jumps straight to Esito when only
 * subcontractor pick rows are selected. Esito generates documents unless that flag is set, then
 * updates work orders in one transaction. Generation indexes DatiModificabili filled during
 * simulation, so Refresh, Simulazione and Esito must run in that order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Data;
using Pellarex.Enum;
using Pellarex.Acquisti;
using Pellarex.Agenti;
using Pellarex.Analitica;
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using Pellarex.Vendite;

namespace Pellarex.Terzisti
{
    /// <summary>
    /// Specialises the generic document-morphing engine. Most members are overrides called by the
    /// base class at fixed points of the wizard, plus private helpers that rewrite work-order
    /// details through SQL and through an OrdineDiLavorazioneEngine.
    /// </summary>
    public class PrelievoMaterialiTerzistaEngine : DocumentMorphingEngine
    {
        /// <summary>
        /// Typed reference to the wizard entity. It is reassigned at the start of Read,
        /// Simulazione, Esito, AggiornaOrdineLavorazione and EseguiRefresh, and the private helpers
        /// read it without reassigning it, so they only work after one of those entry points has
        /// run in the current step.
        /// </summary>
        private PrelievoMaterialiTerzistaEntity mPrelievoMaterialiTerzista;
        /// <summary>
        /// Business-unit code taken from the destination head's commessa. It is reset to null for
        /// each destination head, so a head without a commessa never keeps the value from the
        /// previous document.
        /// </summary>
        private string mLineaBusiness;

        #region Costruttori

        /// <summary>
        /// Protected, so instances come from derived classes or the engine factory; the item name
        /// goes unchanged to DocumentMorphingEngine.
        /// </summary>
        protected PrelievoMaterialiTerzistaEngine(string itemName)
            : base(itemName)
        {
        }

        #endregion

        #region Proprieta

        /// <summary>
        /// Typed view of the base entity; the 'as' cast gives null when the base entity is of
        /// another type, and every caller here dereferences it without a check.
        /// </summary>
        protected PrelievoMaterialiTerzistaEntity Entity
        {
            get
            {
                return base.Entity as PrelievoMaterialiTerzistaEntity;
            }
        }

        #endregion

        #region Metodi Protected

        #region Esecuzione Operazioni

        /// <summary>
        /// Loads the entity through the base class, then overwrites the values this wizard manages:
        /// company flags, pick causal and fiscal year. It runs before any Refresh, so the
        /// temp-table references are still unset at this point.
        /// </summary>
        protected override AbstractWizardEntity Read()
        {
            mPrelievoMaterialiTerzista = base.Read() as PrelievoMaterialiTerzistaEntity;

            // The date-validity option is taken from the company parameters on each read rather
            // than from stored wizard values.
            mPrelievoMaterialiTerzista.AbilitaGestioneDateValidita = AlbeTorCommon.GetParametriAzienda(AlbeTor).AbilitaGestioneDateValidita;
            // Blocked-credit clients are always left out, and the subcontractor detail table is
            // cleared because it is rebuilt by EseguiRefresh.
            mPrelievoMaterialiTerzista.IncludiClienteFidoBloccato = false;
            mPrelievoMaterialiTerzista.TabellaDettagliMovimentazioneTerzista = null;

            ParametriAziendaTerzisti parametriTerzisti = AlbeTorCommon.GetParametriAziendaTerzisti(AlbeTor);
            // The code is copied first and then resolved into the full causal record; CheckEntity
            // rejects a blank code when ConsideraMateriePrimeDisponibiliTerzista is on, and the
            // new work-order rows read the causal's flags later through
            // CausaleUtilizzoMaterialiPrelievoEDI.
            Entity.CausaleUtilizzoMaterialiPrelievo = parametriTerzisti.CausaleUtilizzoMaterialiPrelievo;
            Entity.SetCausaleUtilizzoMaterialiPrelievo(AlbeTorCommon.GetCausaliMagazzino(AlbeTor, Entity.CausaleUtilizzoMaterialiPrelievo));

            // The fiscal year follows the registration date; ReadFromTemplate repeats this step
            // because a template can bring a different date.
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(esercizio);

            return mPrelievoMaterialiTerzista;
        }

        /// <summary>
        /// The base call's return value is ignored; the method works on Entity, whose registration
        /// date may now come from the template, and recomputes the fiscal year from it.
        /// </summary>
        protected override AbstractWizardEntity ReadFromTemplate(string templateName)
        {
            base.ReadFromTemplate(templateName);
            Esercizio esercizio = AlbeTorCommon.GetEsercizio(AlbeTor, Entity.DataRegistrazione);
            Entity.SetEsercizio(esercizio);
            return Entity;
        }

        /// <summary>
        /// Either simulates destination documents or, for pick-only selections, completes the whole
        /// run at once. In both cases the two flags that the following wizard steps read are
        /// written into the result.
        /// </summary>
        protected override ResultEntity Simulazione(AbstractWizardEntity entity)
        {
            mResult = base.Simulazione(entity);

            mPrelievoMaterialiTerzista = entity as PrelievoMaterialiTerzistaEntity;

            // ControlloSoloRighePrelievo is true only when every selected row has no pick
            // quantity, a positive subcontractor quantity and a TipoRiga other than 3; an empty
            // selection counts as false and takes this branch.
            if (!ControlloSoloRighePrelievo(entity)) // Se contiene solo righe di prelievo non devo creare documenti
            {                
                // The generic simulation writes its master and slave tables into mResult.Data
                // under the "Simulazione" key, which is read back right below.
                base.EseguiSimulazione<TestaSimulazioneDocumentoPrelievoMaterialiTerzista, RigaSimulazioneDocumentoPrelievoMaterialiTerzista, ImpostazioniVendite, RigaDocumentoDDTEmessoAFornitore>(mResult, Entity.CriteriTrasformazioneInfoList);
          
                // Recupero i dati sulla simulazione e li aggiungo alla temp table della tabelli per l'incollaggio dei campi extra
                TempTable1N tt = mResult.Data.Get<TempTable1N>("Simulazione");

                // Builds per-document transport data from the simulation master and sums automatic
                // packaging from the slave rows; the result becomes DatiModificabili, which the
                // head and tail compilation later index.
                ImpostaDatiTrasporto(tt.Master.TableName, tt.Slave.TableName, mResult, mPrelievoMaterialiTerzista);          
            }
            else //Vado direttamente allo stato di Esito se ci sono solo righe di prelievo
            {
                // This flag makes Esito skip document generation. ListaControllo is forced off
                // because AggiornaOrdineLavorazione updates quantities only when it is false.
                mPrelievoMaterialiTerzista.SoloRighePrelievoTerzista = true;
                Entity.ListaControllo = false;
                // mResult is replaced by Esito's result, and the extra state key tells the caller
                // which wizard state to show next.
                mResult = Esito(Entity);
                mResult.Data.Add("CurrentState","ListaControllo");
            }

            // Removing the key first guarantees that the result holds a single entry for it,
            // whichever branch ran above.
            if (mResult.Data.Keys.Contains("SoloRighePrelievoTerzista"))
            {
                mResult.Data.Remove("SoloRighePrelievoTerzista");
            }

            // Both flags travel back to the caller; AggiornamenteQtaPrelievoEffettuato is true
            // only if one of the three quantity updates found rows to change, or if Esito ran in
            // the Selezione state.
            mResult.Data.Add("SoloRighePrelievoTerzista", mPrelievoMaterialiTerzista.SoloRighePrelievoTerzista);
            mResult.Data.Add("AggiornamenteQtaPrelievoEffettuato", mPrelievoMaterialiTerzista.AggiornamenteQtaPrelievoEffettuato);
            
            return mResult;
        }

        /// <summary>
        /// Generates documents unless the run holds only pick rows, then updates the work orders in
        /// a separate transaction. The mResult returned is always the base result, possibly
        /// extended by GeneraDocumenti.
        /// </summary>
        protected override ResultEntity Esito(AbstractWizardEntity entity)
        {
            mResult = base.Esito(entity);

            mPrelievoMaterialiTerzista = entity as PrelievoMaterialiTerzistaEntity;
            if (!mPrelievoMaterialiTerzista.SoloRighePrelievoTerzista)
            {
                // Generic generation from work orders to DDTEmessoAFornitoreEntity documents with
                // sales tails; the base class calls back into CompilaTesta/Righe/CodaDestinazione,
                // ElaboraDocumento and SalvaDocumento of this class.
                base.GeneraDocumenti<OrdineDiLavorazioneEntity, DDTEmessoAFornitoreEntity, RigaDocumentoDDTEmessoAFornitore, CodaDocumentoVendita, DocumentoVenditaEngine>(mPrelievoMaterialiTerzista, mResult, Entity.CriteriTrasformazioneInfoList);
            }
            // In the Selezione state the work orders are not touched; the flag is set anyway, so
            // the caller sees the quantities as already handled.
            if (entity.CurrentState == "Selezione")
            {
                Entity.AggiornamenteQtaPrelievoEffettuato = true;
                return mResult;
            }

            AggiornaOrdineLavorazioneInTransazione(entity);

            return mResult;
        }

        /// <summary>
        /// Gestisce l'aggiornamento del'Ordine di Lavorazione.
        /// </summary>
        /// <param name="entity"></param>
        protected virtual void AggiornaOrdineLavorazioneInTransazione(AbstractWizardEntity entity)
        {
            // The connection is created and owned here: commit on success, rollback on any
            // exception before it is rethrown, and close in every case, so the three quantity
            // updates either all persist or none does.
            DataDB db = DataDBFactory.DBCreate();
            try
            {
                db.Open();
                db.BeginTransaction();
   
                // Zero as the relation id means no filter: the helpers add the join on the
                // simulation slave only when the id is greater than zero, so every selected row is
                // processed.
                AggiornaOrdineLavorazione(db, entity, 0);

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

        /// <summary>
        /// The three updates run in a fixed order on the same connection: unchanged details first,
        /// then replaced details, then manually added (fictitious) details. Each of the last two
        /// may load, modify and save whole work orders.
        /// </summary>
        protected override void AggiornaOrdineLavorazione(DataDB db, AbstractWizardEntity entity, int idDocRelationInfo)
        {
            mPrelievoMaterialiTerzista = entity as PrelievoMaterialiTerzistaEntity;

            // Nothing is written while the run is a control list, or when subcontractor materials
            // are not being considered.
            if (!mPrelievoMaterialiTerzista.ListaControllo && mPrelievoMaterialiTerzista.ConsideraMateriePrimeDisponibiliTerzista)
            {
                //Aggiorno la quantità Terzista relativa ai dettagli di movimentazione che sono rimasti invariati, ma che hanno avuto movimenti
                AggiornaQuantitaTerzistaDettagliCoincidenti(db, entity, idDocRelationInfo);

                //Aggiorno la quantità Terzista relativa ai dettagli di movimentazione che sono stati sostituiti
                AggiornaQuantitaTerzistaDettagliSostituiti(db, entity, idDocRelationInfo);

                //Aggiorno la quantità Terzista relativa ai dettagli di movimentazione che sono stati inseriti in modo manuale
                AggiornaQuantitaTerzistaDettagliFittizi(db, entity, idDocRelationInfo);
            }
        }

        /// <summary>
        /// The message argument is not used; the Esito state always reruns Esito on the current
        /// entity and stores its result.
        /// </summary>
        protected override void EseguiStateEsito(MessageItem message)
        {
            mResult = Esito(Entity);
        }

        /// <summary>
        /// Adds this wizard's validation on top of the base checks: it applies when reading from
        /// the Filtri state and on every Refresh, whatever the current state.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            base.CheckEntity(messageList, operation);

            if ((Entity.CurrentState == "Filtri" && operation == WizardOperation.Read)
                    || operation == WizardOperation.Refresh)
            {
                // When subcontractor materials are considered, a pick causal is required because
                // CreaNuovaRigaSostituzioneDettagli writes it on every new work-order row; the
                // error points at the CausaleUtilizzoMaterialiPrelievo field.
                if (Entity.ConsideraMateriePrimeDisponibiliTerzista && string.IsNullOrWhiteSpace(Entity.CausaleUtilizzoMaterialiPrelievo))
                {
                    messageList.Add(new MessageItem("Impostare la Causale Utilizzo Materiali Prelievo Terzista", -1, 
                                                                "CausaleUtilizzoMaterialiPrelievo", MessageType.Error));
                }
            }
        }

        /// <summary>
        /// Rimuove i dettagli sostituiti che non hanno un dettaglio sostitutivo.
        /// </summary>        
        protected override void CompilaDettaglioMovimentazione(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione)
        {
            // Example: details 1 and 3 are marked RigaSostituita and detail 2 has
            // DettaglioSostituzione 1; detail 1 stays, detail 3 is removed. Removal is collected
            // first and applied in a second loop, because the list cannot change while it is being
            // enumerated.
            base.CompilaDettaglioMovimentazione(entityDestinazione, documentMorphingEntity, rigaSimulazione);

            #region Cancellazione Dettagli Abbinati in Creazione Nuova Riga

            List<RigaDettaglioMovimentazioneBase> righeDaRimuovere = new List<RigaDettaglioMovimentazioneBase>();

            foreach (RigaDettaglioMovimentazioneBase riga in mDettaglioMovimentazione.Where(a => a.RigaSostituita))
            {
                if (mDettaglioMovimentazione.Where(a => a.DettaglioSostituzione == riga.NrDettaglioMovimentazione).Count() == 0)
                {
                    righeDaRimuovere.Add(riga);
                }
            }

            foreach (RigaDettaglioMovimentazioneBase riga in righeDaRimuovere)
            {
                mDettaglioMovimentazione.Remove(riga);
            }

            #endregion
        }

        /// <summary>
        /// Aggiorna i dettagli quando i movimenti dei dettagli coincidono.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="entity"></param>
        /// <param name="idDocRelationInfo"></param>
        private void AggiornaQuantitaTerzistaDettagliCoincidenti(DataDB db, AbstractWizardEntity entity, int idDocRelationInfo)
        {
            // Reads the selected rows with a positive subcontractor quantity, TipoRiga other than
            // 3, then adds that quantity to QtaTerzista of the evasion details whose movement
            // detail matches the subcontractor detail key by key. Example without a subcontractor
            // detail: QtaEvadibileTerzista 5 and a conversion factor of 2 add 5 to QtaTerzista and
            // 10 to QtaTerzistaBase.
            StringBuilder sql = new StringBuilder();
            sql.Append("SELECT S.* ");
            sql.AppendFormat("FROM {0} S ", Entity.TabellaSelezioni);
            // With a relation id the selection is narrowed to rows that belong to that simulated
            // document through the slave table's IdRigaLinkDoc.
            if (idDocRelationInfo > 0)
            {
                sql.AppendFormat("INNER JOIN {0} SE ON S.IdDoc = SE.IdDoc AND S.IdRiga = SE.IdRigaLinkDoc ", mPrelievoMaterialiTerzista.Simulazione.Slave.TableName);
            }
            // S.IsSelected is compared with zero because it is stored as a bit or number;
            // QtaEvadibileTerzista carries no alias, so it must be unambiguous across the joined
            // tables.
            sql.Append("WHERE S.IsSelected <> 0 AND QtaEvadibileTerzista > 0 AND S.TipoRiga <> 3 ");
            if (idDocRelationInfo > 0)
            {
                sql.AppendFormat("AND SE.IdDocRelationInfo = {0} ", idDocRelationInfo);
            }
    
            List<RigaDocumentoSelezioniPrelievoMaterialiTerzista> righeRead = db.ExecuteRead<List<RigaDocumentoSelezioniPrelievoMaterialiTerzista>>(sql.ToString());

            foreach (RigaDocumentoSelezioniPrelievoMaterialiTerzista riga in righeRead)
            {
                sql.Clear();
                // When no subcontractor detail matched (T is null), the whole row quantity is
                // added; otherwise only that detail's quantity. The base quantity uses the factor
                // returned by FUNFattoreConversione, or the detail's own base quantity.
                sql.Append("UPDATE E SET QtaTerzista =  QtaTerzista +  CASE WHEN T.QtaDettaglio IS NULL THEN S.QtaEvadibileTerzista ELSE T.QtaDettaglio END, ");
                sql.Append("QtaTerzistaBase = QtaTerzistaBase +  CASE WHEN T.QtaDettaglioBase IS NULL THEN (S.QtaEvadibileTerzista * FC.FattoreConversione) ELSE T.QtaDettaglioBase END  ");
                sql.Append("FROM PASDocDettaglioEvasione E ");
                sql.Append("INNER JOIN PASDocDettaglioMovimentazione M ON E.IdDoc = M.IdDoc AND E.IdRiga = M.IdRiga AND E.NrDettaglio = M.NrDettaglio AND E.NrDettaglioMov = M.NrDettaglioMov ");
                sql.AppendFormat("INNER JOIN {0} S ON S.IdDoc = E.IdDoc AND S.IdRiga = E.IdRiga ", mPrelievoMaterialiTerzista.TabellaSelezioni);
                sql.AppendFormat("LEFT JOIN {0} T ON E.IdDoc = T.IdDoc AND E.IdRiga = T.IdRiga AND E.NrDettaglio = T.NrDettaglio AND E.NrDettaglioMov = T.DettaglioSostituzione ", mPrelievoMaterialiTerzista.TabellaDettagliMovimentazioneTerzista.TableName);
                // OUTER APPLY keeps the evasion rows even when the conversion function returns no
                // row, in which case the multiplication yields null.
                sql.Append("OUTER APPLY dbo.FUNFattoreConversione(S.CodArt,S.CodUnMis,S.CodUnMis,0) FC ");
                sql.Append("WHERE S.IsSelected = @IsSelected ");
                sql.Append("AND E.IdDoc = @IdDocumentoLink ");
                sql.Append("AND E.IdRiga = @IdRigaLink ");
                // Every key of the movement detail must equal the subcontractor detail's key; with
                // no subcontractor detail the ISNULL turns each key to 0, so only movement details
                // without lot, serial, coordinates or variants match.
                sql.Append("AND M.IdLotto = IsNull(T.IdLotto, 0) AND M.IdMatricola = IsNull(T.IdMAtricola, 0) AND M.IdCoordinataX = IsNull(T.IdCoordinataX, 0) ");
                sql.Append("AND M.IdCoordinataY = IsNull(T.IdCoordinataY, 0) AND M.IdCoordinataZ = IsNull(T.IdCoordinataZ, 0) AND M.IdCoordinataW = IsNull(T.IdCoordinataW, 0) ");
                sql.Append("AND M.IdVariante1 = IsNull(T.IdVariante1, 0) AND M.IdVariante2 = IsNull(T.IdVariante2, 0) AND M.IdVariante3 = IsNull(T.IdVariante3, 0) ");
                sql.Append("AND M.IdVariante4 = IsNull(T.IdVariante4, 0) AND M.IdVariante5 = IsNull(T.IdVariante5, 0) ");
                // Text keys are compared after mapping null to an empty string, so a null and an
                // empty attribute or commessa count as equal.
                sql.Append("AND ISNULL(M.Attributo,'') = ISNULL(T.Attributo,'') AND ISNULL(M.CodCommessa,'') = ISNULL(T.CodCommessa,'') AND ISNULL(M.CodSottoCommessa,'') = ISNULL(T.CodSottoCommessa,'') ");

                // Parameters bind the row's document and line; the statement runs once for each
                // selected row read above.
                DataParameters dta = new DataParameters();
                dta.Add(new DataParameter("IsSelected", DataType.Boolean, true));
                dta.Add(new DataParameter("IdDocumentoLink", DataType.Int, riga.IdDocumento));
                dta.Add(new DataParameter("IdRigaLink", DataType.Int, riga.IdRiga));
                dta.Add(new DataParameter("NrDettaglioLink", DataType.Int, 1));

                db.ExecuteCommand(sql.ToString(), dta);

                //Se sono stati affetuati aggiornamenti setto la proprietà ad true.
                if(righeRead.Count > 0)
                {
                    // Setting the flag inside the loop means it turns on as soon as at least one
                    // row was processed.
                    mPrelievoMaterialiTerzista.AggiornamenteQtaPrelievoEffettuato = true;
                }
            }
        }

        /// <summary>
        /// Aggiorna i dettagli quando i movimenti dei dettagli non coincidono.
        /// </summary>
        /// <param name="db"></param>
        /// <param name="entity"></param>
        /// <param name="idDocRelationInfo"></param>
        private void AggiornaQuantitaTerzistaDettagliSostituiti(DataDB db, AbstractWizardEntity entity, int idDocRelationInfo)
        {
            // Handles subcontractor details that replace an existing work-order detail but differ
            // from it in some key. Each such detail moves its quantity off the replaced detail
            // onto a new detail, and CreaNuovaRigaSostituzioneDettagli moves it onto a new row
            // with the pick causal.
            StringBuilder sql = new StringBuilder();
            sql.Clear();
            sql.Append("SELECT T.* ");
            sql.AppendFormat("FROM {0} S ", mPrelievoMaterialiTerzista.TabellaSelezioni);
            if (idDocRelationInfo > 0)
            {
                sql.AppendFormat("INNER JOIN {0} SE ON S.IdDoc = SE.IdDoc AND S.IdRiga = SE.IdRigaLinkDoc ", mPrelievoMaterialiTerzista.Simulazione.Slave.TableName);
            }
            sql.AppendFormat("INNER JOIN {0} T ON S.IdDoc = T.IdDoc AND S.IdRiga = T.IdRiga ", mPrelievoMaterialiTerzista.TabellaDettagliMovimentazioneTerzista.TableName);
            sql.Append("INNER JOIN PASDocDettaglioMovimentazione M ON T.IdDoc = M.IdDoc AND T.IdRiga = M.IdRiga AND T.NrDettaglio = M.NrDettaglio AND T.DettaglioSostituzione = M.NrDettaglioMov ");
            // A detail is taken when any key differs; fully matching details were already handled
            // by the coincident update.
            sql.Append("WHERE (M.IdLotto <> IsNull(T.IdLotto, 0) OR M.IdMatricola <> IsNull(T.IdMAtricola, 0) OR M.IdCoordinataX <> IsNull(T.IdCoordinataX, 0) ");
            sql.Append("OR M.IdCoordinataY <> IsNull(T.IdCoordinataY, 0) OR M.IdCoordinataZ <> IsNull(T.IdCoordinataZ, 0) OR M.IdCoordinataW <> IsNull(T.IdCoordinataW, 0) ");
            sql.Append("OR M.IdVariante1 <> IsNull(T.IdVariante1, 0) OR M.IdVariante2 <> IsNull(T.IdVariante2, 0) OR M.IdVariante3 <> IsNull(T.IdVariante3, 0) ");
            sql.Append("OR M.IdVariante4 <> IsNull(T.IdVariante4, 0) OR M.IdVariante5 <> IsNull(T.IdVariante5, 0) ");
            sql.Append("OR ISNULL(M.Attributo,'') <> ISNULL(T.Attributo,'') OR ISNULL(M.CodCommessa,'') <> ISNULL(T.CodCommessa,'') OR ISNULL(M.CodSottoCommessa,'') <> ISNULL(T.CodSottoCommessa,'')) ");
            sql.Append("AND S.IsSelected <> 0 ");
            if (idDocRelationInfo > 0)
            {
                sql.AppendFormat("AND SE.IdDocRelationInfo = {0} ", idDocRelationInfo);
            }

            List<RigaDettaglioMovimentazioneBase> righe = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString());
            if (righe.Count > 0)
            {
                IEnumerable<RigheDettagliNuovi> righeDettagliNuoviTotali = righe.GroupBy(row => new { row.IdDocumento,
                                                                                                      row.IdRiga }).
                                                                                Select(g => new RigheDettagliNuovi
                                                                                {
                                                                                    IdDocumento = g.Key.IdDocumento,
                                                                                    IdRiga = g.Key.IdRiga,
                                                                                    QuantitaRiga = g.Sum(x => x.QtaDettaglio),
                                                                                    QuantitaRigaBase = g.Sum(x => x.QtaDettaglioBase)
                                                                                });
                
                // The cursors start at the first row, so the first iteration never triggers a
                // document or line boundary.
                int cIdDoc = righe[0].IdDocumento;
                int cIdRiga = righe[0].IdRiga;
                // Numbering of the new details inside the pending new row; it restarts at 1 for
                // each new row.
                int cNrDettaglioMov = 1;
                //tengo memoria delle righe aggiunte per aggiornare successivamente i campi QtaTerzista nella tabella di link ordini.
                List<int> idRigheAggiunte = new List<int>();

                // One engine instance serves every work order in the loop; the first order is read
                // and marked Modified so that ExecuteUpdate writes it.
                OrdineDiLavorazioneEngine engine = CreateEngine<OrdineDiLavorazioneEngine>("OrdineLavorazione");
                OrdineDiLavorazioneEntity entityORL = engine.ExecuteRead<OrdineDiLavorazioneEntity>(cIdDoc, false);
                entityORL.EntityState = CardEntityState.Modified;

                foreach (RigaDettaglioMovimentazioneBase riga in righe)
                {
                    //Controllo se si è cambiato documento di riferimento per aggiornate le righe già modificate
                    //Il passaggio ad un nuovo documento si verifica quando non ci sono più righe da esaminare o la lista è stata ordinata per tipo documento
                    if (riga.IdDocumento != cIdDoc)
                    {
                        CreaNuovaRigaSostituzioneDettagli(righeDettagliNuoviTotali, cIdDoc, cIdRiga, idRigheAggiunte, entityORL, cIdRiga);
                        SalvaModificheORL(db, sql, cIdDoc, idRigheAggiunte, engine, entityORL);
                        cIdDoc = riga.IdDocumento;
                        //Memorizzo l'oggetto Entity che rappresenta il tipo documento.
                        //Mi serve per l'aggiornamento dei dettagli di movimentazione.
                        entityORL = engine.ExecuteRead<OrdineDiLavorazioneEntity>(cIdDoc);
                        idRigheAggiunte = new List<int>();
                        cIdRiga = riga.IdRiga;
                        cNrDettaglioMov = 1;
                    }

                    //Controllo se si è cambiata riga di riferimento per aggiornate le righe già modificate
                    //Il passaggio ad una nuova riga si verifica quando non ci sono più righe da esaminare o la lista è stata ordinata per tipo documento
                    if (riga.IdRiga != cIdRiga)
                    {
                        // The return value resets the detail counter for the next line of the same
                        // document.
                        cNrDettaglioMov = CreaNuovaRigaSostituzioneDettagli(righeDettagliNuoviTotali, cIdDoc, cIdRiga, idRigheAggiunte, entityORL, cIdRiga);
                        cIdRiga = riga.IdRiga;
                    }

                    //Memorizzo la riga da modificare
                    RigaDettaglioMovimentazioneBase rigaDettaglioModificato = entityORL.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga && 
                                                                                                                            a.NrDettaglio == riga.NrDettaglio &&
                                                                                                                            a.NrDettaglioMovimentazione == riga.DettaglioSostituzione).First();

                    //Decremento la qta dettaglio e qta dettaglio base.
                    rigaDettaglioModificato.QtaDettaglio -= riga.QtaDettaglio;
                    // The replaced detail keeps only the remainder. Example: 10 on the movement
                    // detail and 4 taken by the subcontractor detail leave 6.
                    rigaDettaglioModificato.QtaDettaglioBase -= riga.QtaDettaglioBase;

                    //Setto il valore di Qta dettaglio nel dettaglio di riferimento di Qta Impegnata.
                    RigaDettaglioMovimentazioneBase rigaDettagloReference = entityORL.DettagliMovimentazione.Where(a => a.IdRiga == rigaDettaglioModificato.IdRiga && 
                                                                                                                a.NrDettaglio == 2 &&
                                                                                                                a.NrDettaglioMovimentazione == rigaDettaglioModificato.NrDettaglioMovimentazione).First();

                    if (rigaDettagloReference != null)
                    {
                        // The NrDettaglio 2 detail with the same movement number is kept equal to
                        // the reduced detail, in line with the existing comment about the
                        // committed quantity.
                        rigaDettagloReference.QtaDettaglio = rigaDettaglioModificato.QtaDettaglio;
                        rigaDettagloReference.QtaDettaglioBase = rigaDettaglioModificato.QtaDettaglioBase;
                    }

                    //Setto il valore di Qta dettaglio nel dettaglio di riferimento di Qta Evasa (Nel quale però non importa il nr dettaglio di riferimento).
                    RigaDettaglioEvasioneCommon rigaDettaglioEvModificata = entityORL.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && 
                                                                                                           a.NrDettaglio == riga.NrDettaglio &&
                                                                                                           a.NrDettaglioMovimentazione == riga.DettaglioSostituzione &&
                                                                                                           a.NrDettaglioEvasione == 1).First();

                    // The evasion row of the replaced detail mirrors the same remaining
                    // quantities.
                    rigaDettaglioEvModificata.QtaDettaglio = rigaDettaglioModificato.QtaDettaglio;
                    rigaDettaglioEvModificata.QtaDettaglioBase = rigaDettaglioModificato.QtaDettaglioBase;

                    RigaDettaglioEvasioneCommon rigaDettaglioEvReference = entityORL.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga && 
                                                                                                                                      a.NrDettaglio == 2 &&
                                                                                                                                      a.NrDettaglioMovimentazione == riga.DettaglioSostituzione &&
                                                                                                                                      a.NrDettaglioEvasione == 1).First();

                    if (rigaDettaglioEvReference != null)
                    {
                        // The second evasion row, with NrDettaglio 2, is aligned with the first in
                        // the same way.
                        rigaDettaglioEvReference.QtaDettaglio = rigaDettaglioEvModificata.QtaDettaglio;
                        rigaDettaglioEvReference.QtaDettaglioBase = rigaDettaglioEvModificata.QtaDettaglioBase;
                    }

                    #region Aggiungo il nuovo dettaglio
                    // Aggiungo come nuovo dettaglio quello scaricato dall'utente
                    //Create new details
                    RigaDettaglioMovimentazioneBase dettaglioNuovo = new RigaDettaglioMovimentazioneBase();
                    // IdRiga 0 marks a detail that still belongs to the pending new row;
                    // CreaNuovaRigaSostituzioneDettagli later replaces every 0 with the new row's
                    // IdRiga.
                    dettaglioNuovo.IdDocumento = cIdDoc;
                    dettaglioNuovo.IdRiga = 0;
                    dettaglioNuovo.NrDettaglio = 1;
                    // Post-increment: the first new detail of a row gets 1, the next one 2, and so
                    // on until the counter is reset.
                    dettaglioNuovo.NrDettaglioMovimentazione = cNrDettaglioMov++;
                    // Every key of the new detail is copied from the subcontractor detail, so the
                    // work order now records the lot, serial, location and variants actually
                    // picked.
                    dettaglioNuovo.IdLotto = riga.IdLotto;
                    dettaglioNuovo.IdMatricola = riga.IdMatricola;
                    dettaglioNuovo.IdCoordinataX = riga.IdCoordinataX;
                    dettaglioNuovo.IdCoordinataY = riga.IdCoordinataY;
                    dettaglioNuovo.IdCoordinataZ = riga.IdCoordinataZ;
                    dettaglioNuovo.IdCoordinataW = riga.IdCoordinataW;
                    dettaglioNuovo.IdVariante1 = riga.IdVariante1;
                    dettaglioNuovo.IdVariante2 = riga.IdVariante2;
                    dettaglioNuovo.IdVariante3 = riga.IdVariante3;
                    dettaglioNuovo.IdVariante4 = riga.IdVariante4;
                    dettaglioNuovo.IdVariante5 = riga.IdVariante5;
                    dettaglioNuovo.Attributo = riga.Attributo;
                    dettaglioNuovo.Commessa = riga.Commessa;
                    dettaglioNuovo.SottoCommessa = riga.SottoCommessa;
                    dettaglioNuovo.QtaDettaglio = riga.QtaDettaglio;
                    dettaglioNuovo.QtaDettaglioBase = riga.QtaDettaglioBase;
                    dettaglioNuovo.FattoreConversione = riga.FattoreConversione;

                    // Added state makes the order engine insert this detail on save.
                    dettaglioNuovo.State = EntityState.Added;

                    entityORL.DettagliMovimentazione.Add(dettaglioNuovo);

                    // Each new movement detail gets a matching evasion row with the same movement
                    // number and NrDettaglioEvasione 1, carrying the same quantities.
                    RigaDettaglioEvasioneCommon rigaDettEvasione = new RigaDettaglioEvasioneCommon();
                    rigaDettEvasione.IdDocumento = cIdDoc;
                    rigaDettEvasione.IdRiga = 0;
                    rigaDettEvasione.NrDettaglio = 1;
                    rigaDettEvasione.NrDettaglioMovimentazione = dettaglioNuovo.NrDettaglioMovimentazione;
                    rigaDettEvasione.NrDettaglioEvasione = 1;
                    rigaDettEvasione.QtaDettaglio = riga.QtaDettaglio;
                    rigaDettEvasione.QtaDettaglioBase = riga.QtaDettaglioBase;

                    rigaDettEvasione.State = EntityState.Added;

                    entityORL.DettaglioEvasione.Add(rigaDettEvasione);
                    #endregion
                }

                //eseguo il salvataggio dell'ultima riga.
                CreaNuovaRigaSostituzioneDettagli(righeDettagliNuoviTotali, cIdDoc, cIdRiga, idRigheAggiunte, entityORL, cIdRiga);
                // The last document and line never meet a boundary inside the loop, so they are
                // closed and saved here.
                SalvaModificheORL(db, sql, cIdDoc, idRigheAggiunte, engine, entityORL);
            }
            //Se sono stati affetuati aggiornamenti setto la proprietà ad true.
            if (righe.Count > 0)
            {
                // Set only when at least one replaced detail was found.
                mPrelievoMaterialiTerzista.AggiornamenteQtaPrelievoEffettuato = true;
            }
        }

        /// <summary>
        /// Aggiorna i dettagli nuovi inseriti tramite il tasto "Scarica Nuovo Articolo Terzista".
        /// </summary>
        /// <param name="db"></param>
        /// <param name="entity"></param>
        /// <param name="idDocRelationInfo"></param>
        private void AggiornaQuantitaTerzistaDettagliFittizi(DataDB db, AbstractWizardEntity entity, int idDocRelationInfo)
        {
            // Handles subcontractor details added by hand, which replace nothing
            // (DettaglioSostituzione 0) and carry a positive quantity. Each one is taken from a
            // fictitious detail of the work order and moved onto a new detail and row, like the
            // replaced-detail update.
            StringBuilder sql = new StringBuilder();
            sql.Clear();
            sql.Append("SELECT T.* ");
            sql.AppendFormat("FROM {0} S ", mPrelievoMaterialiTerzista.TabellaSelezioni);
            if (idDocRelationInfo > 0)
            {
                sql.AppendFormat("INNER JOIN {0} SE ON S.IdDoc = SE.IdDoc AND S.IdRiga = SE.IdRigaLinkDoc ", mPrelievoMaterialiTerzista.Simulazione.Slave.TableName);
            }
            sql.AppendFormat("INNER JOIN {0} T ON S.IdDoc = T.IdDoc AND S.IdRiga = T.IdRiga ", mPrelievoMaterialiTerzista.TabellaDettagliMovimentazioneTerzista.TableName);
            sql.Append("WHERE T.QtaDettaglio > 0 AND S.IsSelected <> 0 AND T.DettaglioSostituzione = 0 ");
            if (idDocRelationInfo > 0)
            {
                sql.AppendFormat("AND SE.IdDocRelationInfo = {0} ", idDocRelationInfo);
            }

            List<RigaDettaglioMovimentazioneBase> righe = db.ExecuteRead<List<RigaDettaglioMovimentazioneBase>>(sql.ToString());

            if (righe.Count > 0)
            {
                IEnumerable<RigheDettagliNuovi> righeDettagliNuoviTotali = righe.GroupBy(row => new { row.IdDocumento,
                                                                                                      row.IdRiga }).
                                                                                Select(g => new RigheDettagliNuovi
                                                                                {
                                                                                    IdDocumento = g.Key.IdDocumento,
                                                                                    IdRiga = g.Key.IdRiga,
                                                                                    QuantitaRiga = g.Sum(x => x.QtaDettaglio),
                                                                                    QuantitaRigaBase = g.Sum(x => x.QtaDettaglioBase)
                                                                                });

                int cIdDoc = righe[0].IdDocumento;
                int cIdRiga = righe[0].IdRiga;
                int cNrDettaglioMov = 1;
                //tengo memoria delle righe aggiunte per aggiornare successivamente i campi QtaTerzista nella tabella di link ordini.
                List<int> idRigheAggiunte = new List<int>();

                OrdineDiLavorazioneEngine engine = CreateEngine<OrdineDiLavorazioneEngine>("OrdineLavorazione");
                OrdineDiLavorazioneEntity entityORL = engine.ExecuteRead<OrdineDiLavorazioneEntity>(cIdDoc, false);
                entityORL.EntityState = CardEntityState.Modified;

                foreach (RigaDettaglioMovimentazioneBase riga in righe)
                {
                    //Controllo se si è cambiato documento di riferimento per aggiornate le righe già modificate
                    //Il passaggio ad un nuovo documento si verifica quando non ci sono più righe da esaminare o la lista è stata ordinata per tipo documento
                    if (riga.IdDocumento != cIdDoc)
                    {
                        CreaNuovaRigaSostituzioneDettagli(righeDettagliNuoviTotali, cIdDoc, cIdRiga, idRigheAggiunte, entityORL, cIdRiga);
                        SalvaModificheORL(db, sql, cIdDoc, idRigheAggiunte, engine, entityORL);
                        cIdDoc = riga.IdDocumento;
                        //Memorizzo l'oggetto Entity che rappresenta il tipo documento.
                        //Mi serve per l'aggiornamento dei dettagli di movimentazione.
                        entityORL = engine.ExecuteRead<OrdineDiLavorazioneEntity>(cIdDoc);
                        idRigheAggiunte = new List<int>();
                        cIdRiga = riga.IdRiga;
                        cNrDettaglioMov = 1;
                    }

                    //Controllo se si è cambiata riga di riferimento per aggiornate le righe già modificate
                    //Il passaggio ad una nuova riga si verifica quando non ci sono più righe da esaminare o la lista è stata ordinata per tipo documento
                    if (riga.IdRiga != cIdRiga)
                    {
                        cNrDettaglioMov = CreaNuovaRigaSostituzioneDettagli(righeDettagliNuoviTotali, cIdDoc, cIdRiga, idRigheAggiunte, entityORL, cIdRiga);
                        cIdRiga = riga.IdRiga;
                    }

                    //Memorizzo la riga da modificare
                    //Identifico i dettagli fittizzi tramite il flag IsDettaglioFittizio.
                    //Questo flag viene impostato in fase di Refresh dal tasto "Scarica Nuovo Articolo Terzista" a True
                    //e solo in fase di Esito viene riportato ad off se QTA di questo dettaglio è zero.
                    RigaDettaglioMovimentazioneBase rigaDettagliFittizi = null;
                    // With a serial number the fictitious detail must hold exactly 1 unit;
                    // otherwise the first fictitious NrDettaglio 1 detail of the line is used.
                    if (riga.IdMatricola != 0)
                    {
                        rigaDettagliFittizi = entityORL.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga).Where(a => a.NrDettaglio == 1).Where(a => a.IsDettaglioFittizio).Where(a => a.QtaDettaglio == 1).FirstOrDefault();
                    }
                    else
                    {
                        rigaDettagliFittizi = entityORL.DettagliMovimentazione.Where(a => a.IdRiga == riga.IdRiga).Where(a => a.NrDettaglio == 1).Where(a => a.IsDettaglioFittizio).FirstOrDefault();
                    }

                    // When no fictitious detail is found, nothing is added or decremented for this
                    // subcontractor detail.
                    if (rigaDettagliFittizi != null)
                    {
                        //Decremento la quantità
                        rigaDettagliFittizi.QtaDettaglio += -riga.QtaDettaglio;
                        rigaDettagliFittizi.QtaDettaglioBase += -riga.QtaDettaglioBase;

                        //Se questo dettaglio fittizzio è rimasto con QTa a zero lo cancello altrimenti il documento non si può validare.
                        if (rigaDettagliFittizi.QtaDettaglio == 0)
                        {
                            // Zero-quantity details are marked Deleted, as the existing comment
                            // explains.
                            rigaDettagliFittizi.State = EntityState.Deleted;
                        }

                        //Setto il valore di Qta dettaglio nel dettaglio di riferimento di Qta Impegnata.
                        RigaDettaglioMovimentazioneBase rigaDettagloReference = entityORL.DettagliMovimentazione.Where(a => a.IdRiga == rigaDettagliFittizi.IdRiga && 
                                                                                                                    a.NrDettaglio == 2 &&
                                                                                                                    a.NrDettaglioMovimentazione == rigaDettagliFittizi.NrDettaglioMovimentazione).First();

                        if (rigaDettagloReference != null)
                        {
                            // The NrDettaglio 2 detail follows the fictitious one and is deleted
                            // as well when it reaches zero.
                            rigaDettagloReference.QtaDettaglio = rigaDettagliFittizi.QtaDettaglio;
                            rigaDettagloReference.QtaDettaglioBase = rigaDettagliFittizi.QtaDettaglioBase;
                            //Se questo dettaglio fittizzio è rimasto con QTa a zero lo cancello altrimenti il documento non si può validare.
                            if (rigaDettagloReference.QtaDettaglio == 0)
                            {
                                rigaDettagloReference.State = EntityState.Deleted;
                            }
                        }

                        //Setto il valore di Qta dettaglio nel dettaglio di riferimento di Qta Evasa (Nel quale però non importa il nr dettaglio di riferimento).
                        RigaDettaglioEvasioneCommon rigaEvasioneModificata = entityORL.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga &&
                                                                                                                a.NrDettaglio == riga.NrDettaglio &&
                                                                                                                a.NrDettaglioMovimentazione == rigaDettagliFittizi.NrDettaglioMovimentazione &&
                                                                                                                a.NrDettaglioEvasione == 1).First();

                        // The evasion row of the fictitious detail is looked up by its movement
                        // number and set to the same remaining quantity.
                        rigaEvasioneModificata.QtaDettaglio = rigaDettagliFittizi.QtaDettaglio;
                        rigaEvasioneModificata.QtaDettaglioBase = rigaDettagliFittizi.QtaDettaglioBase;

                        //Se questo dettaglio fittizzio è rimasto con QTa a zero lo cancello altrimenti il documento non si può validare.
                        if (rigaEvasioneModificata.QtaDettaglio == 0)
                        {
                            rigaEvasioneModificata.State = EntityState.Deleted;
                        }

                        RigaDettaglioEvasioneCommon rigaDettaglioEvReference = entityORL.DettaglioEvasione.Where(a => a.IdRiga == riga.IdRiga &&
                                                                                                                    a.NrDettaglio == 2 &&
                                                                                                                    a.NrDettaglioMovimentazione == rigaEvasioneModificata.NrDettaglioMovimentazione &&
                                                                                                                    a.NrDettaglioEvasione == 1).First();

                        if (rigaDettaglioEvReference != null)
                        {
                            // The NrDettaglio 2 evasion row mirrors the first one and is deleted
                            // at zero too.
                            rigaDettaglioEvReference.QtaDettaglio = rigaEvasioneModificata.QtaDettaglio;
                            rigaDettaglioEvReference.QtaDettaglioBase = rigaEvasioneModificata.QtaDettaglioBase;

                            //Se questo dettaglio fittizzio è rimasto con QTa a zero lo cancello altrimenti il documento non si può validare.
                            if (rigaDettaglioEvReference.QtaDettaglio == 0)
                            {
                                rigaDettaglioEvReference.State = EntityState.Deleted;
                            }
                        }

                        #region Aggiungo il nuovo dettaglio
                        // Aggiungo come nuovo dettaglio quello scaricato dall'utente
                        //Create new details
                        RigaDettaglioMovimentazioneBase dettaglioNuovo = new RigaDettaglioMovimentazioneBase();
                        // The new detail is built as in the replaced-detail update: IdRiga 0 until
                        // the new row exists, then numbered by the shared counter.
                        dettaglioNuovo.IdDocumento = cIdDoc;
                        dettaglioNuovo.IdRiga = 0;
                        dettaglioNuovo.NrDettaglio = 1;
                        dettaglioNuovo.NrDettaglioMovimentazione = cNrDettaglioMov++;
                        dettaglioNuovo.IdLotto = riga.IdLotto;
                        dettaglioNuovo.IdMatricola = riga.IdMatricola;
                        dettaglioNuovo.IdCoordinataX = riga.IdCoordinataX;
                        dettaglioNuovo.IdCoordinataY = riga.IdCoordinataY;
                        dettaglioNuovo.IdCoordinataZ = riga.IdCoordinataZ;
                        dettaglioNuovo.IdCoordinataW = riga.IdCoordinataW;
                        dettaglioNuovo.IdVariante1 = riga.IdVariante1;
                        dettaglioNuovo.IdVariante2 = riga.IdVariante2;
                        dettaglioNuovo.IdVariante3 = riga.IdVariante3;
                        dettaglioNuovo.IdVariante4 = riga.IdVariante4;
                        dettaglioNuovo.IdVariante5 = riga.IdVariante5;
                        dettaglioNuovo.Attributo = riga.Attributo;
                        dettaglioNuovo.Commessa = riga.Commessa;
                        dettaglioNuovo.SottoCommessa = riga.SottoCommessa;
                        dettaglioNuovo.QtaDettaglio = riga.QtaDettaglio;
                        dettaglioNuovo.QtaDettaglioBase = riga.QtaDettaglioBase;
                        dettaglioNuovo.FattoreConversione = riga.FattoreConversione;

                        dettaglioNuovo.State = EntityState.Added;

                        entityORL.DettagliMovimentazione.Add(dettaglioNuovo);

                        RigaDettaglioEvasioneCommon rigaDettEvasione = new RigaDettaglioEvasioneCommon();
                        rigaDettEvasione.IdDocumento = cIdDoc;
                        rigaDettEvasione.IdRiga = 0;
                        rigaDettEvasione.NrDettaglio = 1;
                        rigaDettEvasione.NrDettaglioMovimentazione = dettaglioNuovo.NrDettaglioMovimentazione;
                        rigaDettEvasione.NrDettaglioEvasione = 1;
                        rigaDettEvasione.QtaDettaglio = riga.QtaDettaglio;
                        rigaDettEvasione.QtaDettaglioBase = riga.QtaDettaglioBase;

                        rigaDettEvasione.State = EntityState.Added;

                        entityORL.DettaglioEvasione.Add(rigaDettEvasione);
                        #endregion
                    }
                }
                //eseguo il salvataggio dell'ultima riga.
                CreaNuovaRigaSostituzioneDettagli(righeDettagliNuoviTotali, cIdDoc, cIdRiga, idRigheAggiunte, entityORL, cIdRiga);
                SalvaModificheORL(db, sql, cIdDoc, idRigheAggiunte, engine, entityORL);
            }
            //Se sono stati affetuati aggiornamenti setto la proprietà ad true.
            if (righe.Count > 0)
            {
                // Set only when at least one fictitious subcontractor detail was read.
                mPrelievoMaterialiTerzista.AggiornamenteQtaPrelievoEffettuato = true;
            }
        }

        /// <summary>
        /// Writes the work order through its engine only when ExecuteCheckEntity reports no errors.
        /// Afterwards, for each new row id, QtaTerzista is set equal to QtaDettaglio on its evasion
        /// rows, so picked quantities are counted as subcontractor quantities. The caller's
        /// StringBuilder is reused and cleared.
        /// </summary>
        private void SalvaModificheORL(DataDB db, StringBuilder sql, int idDoc, List<int> righeAggiunte, OrdineDiLavorazioneEngine engine, OrdineDiLavorazioneEntity entityORL)
        {
            if (!engine.ExecuteCheckEntity().HasErrors)
            {
                engine.ExecuteUpdate(db);
            }

            foreach(int idRiga in righeAggiunte)
            {
                sql.Clear();
                sql.Append("UPDATE PASDocDettaglioEvasione SET QtaTerzista = QtaDettaglio , QtaTerzistaBase = QtaDettaglioBase ");
                // Values are formatted into the text; both are integers taken from the document
                // and the new row.
                sql.AppendFormat("WHERE IdDoc = {0} AND IdRiga = {1} ", idDoc, idRiga);
                db.ExecuteCommand(sql.ToString());
            }
        }

        /// <summary>
        /// Splits a work-order line. The new row copies the original, takes the grouped quantity
        /// and the pick causal, and uses the original's second deposit as its first. The original
        /// loses that quantity. Example: original 10, group 4 gives a new row of 4 and an original
        /// of 6; a group of 10 leaves 0 and deletes the original with all its details.
        /// </summary>
        private int CreaNuovaRigaSostituzioneDettagli(IEnumerable<RigheDettagliNuovi> righeTotali, int idDoc, int idRiga, List<int> righeAggiunte, OrdineDiLavorazioneEntity entityORL, int idRigaDaModificare)
        {
            //Ricavo la riga da modificare e creo la nuova riga dell'Ordine di Lavorazione con i dati della riga da sostituire.
            RigaDocumentoOrdineDiLavorazione rigaORL = entityORL.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Where(a => a.IdRiga == idRigaDaModificare).First();
            
            // CreateRow only builds the row; it joins the collection through Add further down,
            // after the original row has been adjusted.
            RigaDocumentoOrdineDiLavorazione nuovaRigaORL = (RigaDocumentoOrdineDiLavorazione)entityORL.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().CreateRow();
            //recupero i dati dalla riga da modificare e li copio nella nuova riga
            CopiaRigaEntity(nuovaRigaORL, rigaORL);
            //attenzione modifico dopo la copia perchè la copia potrebbe copiarmi anche qualcosa che non mi serve avendo
            //messo dei campi del wizard del tipo public
            nuovaRigaORL.State = EntityState.Added;

            // idDoc and idRiga always come from a row that was grouped, so First finds a group.
            nuovaRigaORL.Quantita = righeTotali.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).First().QuantitaRiga;
            nuovaRigaORL.QuantitaBase = righeTotali.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).First().QuantitaRigaBase;

            #region PickingList Prelievo
            // These values make the new row an automatic picking row that uses the subcontractor
            // pick causal and its deposit flags.
            nuovaRigaORL.Causale1 = Entity.CausaleUtilizzoMaterialiPrelievo;
            nuovaRigaORL.Causale1_FlagQtaDisponibile = Entity.CausaleUtilizzoMaterialiPrelievoEDI.FlagQtaDisponibile;
            nuovaRigaORL.Causale1_MovimentoDaDepositoADeposito = Entity.CausaleUtilizzoMaterialiPrelievoEDI.MovimentoDaDepositoADeposito;

            // The source deposit of the new row is the original row's second deposit, together
            // with its location settings.
            nuovaRigaORL.Deposito1 = rigaORL.Deposito2;
            nuovaRigaORL.Deposito1_GestisceUbicazioni = rigaORL.Deposito2_GestisceUbicazioni;
            nuovaRigaORL.Deposito1_NumeroCoordinate = rigaORL.Deposito2_NumeroCoordinate;
            nuovaRigaORL.Deposito1_UbicazioniFacoltative = rigaORL.Deposito2_UbicazioniFacoltative;

            nuovaRigaORL.RigaAutomaticaPicking = true;
            #endregion

            // The new row's quantity is taken off the original; the base quantity changes by the
            // same route.
            rigaORL.Quantita = rigaORL.Quantita - nuovaRigaORL.Quantita;
            rigaORL.QuantitaBase = rigaORL.QuantitaBase - nuovaRigaORL.QuantitaBase;

            if (rigaORL.Quantita == 0)
            {
                // A line at zero quantity is deleted together with all its movement and evasion
                // details; ToList takes a snapshot before the states change.
                rigaORL.State = EntityState.Deleted;
                
                //Cancello anche i dettagli a zero
                foreach (RigaDettaglioMovimentazioneBase riga in entityORL.DettagliMovimentazione.Where(a => a.IdDocumento == rigaORL.IdDocumento && a.IdRiga == rigaORL.IdRiga).ToList())
                {
                    riga.State = EntityState.Deleted;
                }

                foreach (RigaDettaglioEvasioneCommon riga in entityORL.DettaglioEvasione.Where(a => a.IdDocumento == rigaORL.IdDocumento && a.IdRiga == rigaORL.IdRiga).ToList())
                {
                    riga.State = EntityState.Deleted;
                }
            }

            entityORL.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Add(nuovaRigaORL);

            #region Aggiorno riga mel dettaglio di movimentazione
            // Only details created since the last split still carry IdRiga 0, because earlier ones
            // were already reassigned, so they all move to this new row. This relies on the new
            // row having its IdRiga by this point.
            foreach (RigaDettaglioMovimentazioneBase riga in entityORL.DettagliMovimentazione.Where(a => a.IdRiga == 0))
            {
                riga.IdRiga = nuovaRigaORL.IdRiga;
            }

            foreach (RigaDettaglioEvasioneCommon riga in entityORL.DettaglioEvasione.Where(a => a.IdRiga == 0))
            {
                riga.IdRiga = nuovaRigaORL.IdRiga;
            }
            #endregion

            // The id is recorded so that SalvaModificheORL can set QtaTerzista on this row's
            // evasion details after saving.
            righeAggiunte.Add(nuovaRigaORL.IdRiga);

            // The constant 1 is the restart value for the caller's detail counter.
            return 1;
        }

        /// <summary>
        /// Copies every property of the row except those listed, which are identity, numbering,
        /// state, the second deposit and causal, and link or closing fields; the caller sets or
        /// replaces these itself after the copy.
        /// </summary>
        private void CopiaRigaEntity(RigaDocumentoOperativo rigaDest, RigaDocumentoOperativo riga)
        {
            List<string> proprietaEscluse = new List<string>(new string[] {"IdRiga",
                                                                            "NumeroRiga",
                                                                            "State",
                                                                            "Deposito2",
                                                                            "Causale2",
                                                                            "Causale2_FlagQtaDisponibile",
                                                                            "ChiudiRigaCollegata",
                                                                            "LinkMovimentoAnaliticoCdc",
                                                                            "RigaChiusa"});
            EntityMapper.Copy(riga, rigaDest, proprietaEscluse);
        }

        /// <summary>
        /// Besides the base options, the destination document posts to the warehouse only when the
        /// transformation criterion says so.
        /// </summary>
        protected override void ImpostaOpzioniDocumento(DocumentoOperativoEntity entityDestinazione, DocumentMorphingEntity documentMorphingEntity, CriterioTrasformazioneInfo criterioTraformazione)
        {
            base.ImpostaOpzioniDocumento(entityDestinazione, documentMorphingEntity, criterioTraformazione);

            entityDestinazione.OpzioniDocumento.RegistraMagazzino = criterioTraformazione.RegistraMagazzino;
        }

        /// <summary>
        /// Loads the source head, then fills the destination head from the editable data of its
        /// simulated document. The data is found at position IdDocRelationInfo - 1, so relation ids
        /// start at 1 and follow the order of DatiModificabili; for example, id 3 reads entry 2.
        /// </summary>
        protected override void CompilaTestaDestinazione(DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, DocumentMorphingEntity documentMorphingEntity, DataRow rigaSimulazione, CriterioTrasformazioneInfo criterioTraformazione)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            // The user's format settings are used only to print the application date in the
            // automatic comment.
            FormatInfo formatInfo = CurrentUserContext.Data(UserContext.Current);

            sql.Append("SELECT * FROM PASDocTeste ");
            sql.Append("WHERE IdDoc = @IdDoc");

            DataParameters param = new DataParameters();
            param.Add(new DataParameter("@IdDoc", DataType.Int, DataTableHelper.GetField<int>(rigaSimulazione, "IdDoc")));

            // The source head comes straight from PASDocTeste for the simulation row's IdDoc and
            // is read into the object the base class passed in.
            db.ExecuteRead(testaSorgenteEntity, sql.ToString(), param);

            int index = DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo") - 1;

            // The dates are set before the base call, so the base head compilation already sees
            // the document date chosen by the user and the wizard's registration date.
            entityDestinazione.DataDocumento = mPrelievoMaterialiTerzista.DatiModificabili[index].DataDocumento;
            entityDestinazione.DataRegistrazione = mPrelievoMaterialiTerzista.DataRegistrazione;
            base.CompilaTestaDestinazione(entityDestinazione, testaSorgenteEntity, documentMorphingEntity, rigaSimulazione, criterioTraformazione);

            ProprietaDocumentoVendita proprieta;
            NumerazioneDocumento numerazioneDocumento;

            // A non-empty causal is resolved and applied to the head; the false argument is passed
            // to SetCausaleMagazzinoTesta as is.
            if (!string.IsNullOrWhiteSpace(entityDestinazione.CausaleMagazzino))
            {
                CausaliMagazzino causale = AlbeTorCommon.GetCausaliMagazzino(AlbeTor, entityDestinazione.CausaleMagazzino);
                entityDestinazione.SetCausaleMagazzinoTesta(causale, false);
            }
            if (Entity.GeneraCommentoAutomatico)
            {
                // The comment text uses the application date, not the document date.
                entityDestinazione.Commento = "Prelievo Terzista del: " + TypeExtensions.ToString(UserContext.Current.DataApplicazione, formatInfo);
            }

            // The competence date follows the document date or the registration date, depending on
            // the destination settings.
            if (entityDestinazione.Impostazioni.CompetenzaDaDataDocumento)
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataDocumento;
            }
            else
            {
                entityDestinazione.DataCompetenza = entityDestinazione.DataRegistrazione;
            }

            // The VAT date is set only when VAT is not deferred; otherwise the value left by the
            // base compilation stays.
            if (!entityDestinazione.IvaEsigibilitaDifferita)
            {
                if (entityDestinazione.Impostazioni.CompetenzaIvaDaDataDocumento)
                {
                    entityDestinazione.DataIva = entityDestinazione.DataDocumento;
                }
                else
                {
                    entityDestinazione.DataIva = entityDestinazione.DataRegistrazione;
                }
            }
            // The property chosen for this document supplies causal and deposit only when it
            // resolves to a valid record.
            entityDestinazione.CodiceProprieta = mPrelievoMaterialiTerzista.DatiModificabili[index].Proprieta;
            proprieta = AlbeTorCommon.GetProprietaDocumentoVendita(AlbeTor, entityDestinazione.CodiceProprieta);
            if (proprieta.IsValid)
            {
                entityDestinazione.CausaleMagazzino = proprieta.CausaleMagazzino1;
                entityDestinazione.Deposito = proprieta.Deposito1;
            }

            // Commessa and cost-centre movements are switched off for every generated document.
            entityDestinazione.GeneraMovimentoCommessa = false;
            entityDestinazione.GeneraMovimentoCentroDiCosto = false;

            ((DDTEmessoAFornitoreEntity)entityDestinazione).Bollettario = mPrelievoMaterialiTerzista.DatiModificabili[index].ClasseNumerazione;

            // The numbering is looked up from type, registration date, family, register and
            // numbering code, so it must follow every change made above.
            numerazioneDocumento = AlbeTorCommon.GetNumerazioneDocumento(AlbeTor, entityDestinazione.TipoDocumento, entityDestinazione.DataRegistrazione, entityDestinazione.TipoFamiglia, entityDestinazione.TipoRegistro, entityDestinazione.CodiceNumerazione);
            entityDestinazione.SetNumerazioneDocumento(numerazioneDocumento, true, false);


            // Conservo la Linea Di Business se presente
            mLineaBusiness = null;
            // The business unit is read only when the head carries a commessa.
            if (!string.IsNullOrWhiteSpace(entityDestinazione.Commessa))
            {
                Commessa commessa = AlbeTorAnalitica.GetCommessa(AlbeTor, entityDestinazione.Commessa);
                mLineaBusiness = commessa.UnitaBusinessDaCliente;
            }
        }

        /// <summary>
        /// After the base tail, packaging and transport values are overwritten with those the user
        /// saw or edited for this simulated document, found at position IdDocRelationInfo - 1 of
        /// DatiModificabili.
        /// </summary>
        protected override void CompilaCodaDestinazione(DocumentoOperativoEntity entityDestinazione, CodaDocumentoOperativo codaSorgenteEntity, DataRow rigaSimulazione)
        {
            base.CompilaCodaDestinazione(entityDestinazione, codaSorgenteEntity, rigaSimulazione);
            int index = DataTableHelper.GetField<int>(rigaSimulazione, "IdDocRelationInfo") - 1;
            entityDestinazione.CodaDocumento.ImballaggioAutomatico = mPrelievoMaterialiTerzista.DatiModificabili[index].ImballaggioAutomatico;
            entityDestinazione.CodaDocumento.TotaleNumeroColli = mPrelievoMaterialiTerzista.DatiModificabili[index].TotaleNumeroColli;
            entityDestinazione.CodaDocumento.TotalePesoNetto = mPrelievoMaterialiTerzista.DatiModificabili[index].TotalePesoNetto;
            entityDestinazione.CodaDocumento.TotalePesoLordo = mPrelievoMaterialiTerzista.DatiModificabili[index].TotalePesoLordo;
            entityDestinazione.CodaDocumento.TotaleCubaggio = mPrelievoMaterialiTerzista.DatiModificabili[index].TotaleCubaggio;
            entityDestinazione.CodaDocumento.Aspetto = mPrelievoMaterialiTerzista.DatiModificabili[index].Aspetto;
            entityDestinazione.CodaDocumento.Porto = mPrelievoMaterialiTerzista.DatiModificabili[index].Porto;
            entityDestinazione.CodaDocumento.CausaleTrasporto = mPrelievoMaterialiTerzista.DatiModificabili[index].CausaleTrasporto;
            entityDestinazione.CodaDocumento.Trasporto = mPrelievoMaterialiTerzista.DatiModificabili[index].Trasporto;
            entityDestinazione.CodaDocumento.OraTrasporto = mPrelievoMaterialiTerzista.DatiModificabili[index].OraTrasporto;
            entityDestinazione.CodaDocumento.DataTrasporto = mPrelievoMaterialiTerzista.DatiModificabili[index].DataTrasporto;
            entityDestinazione.CodaDocumento.Vettore1 = mPrelievoMaterialiTerzista.DatiModificabili[index].Vettore1;
            entityDestinazione.CodaDocumento.Vettore2 = mPrelievoMaterialiTerzista.DatiModificabili[index].Vettore2;
            entityDestinazione.CodaDocumento.Vettore3 = mPrelievoMaterialiTerzista.DatiModificabili[index].Vettore3;
        }

        /// <summary>
        /// Deletes the consolidated selection rows in batches of IN lists, then refreshes the
        /// selection and reports whether any rows are left. Example: ids 4, 7, 4 become "(4,7)"
        /// after Distinct. An empty list leaves everything untouched.
        /// </summary>
        protected override void CancellaRefresh(DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, List<int> righeConsolidate)
        {
            PrelievoMaterialiTerzistaEntity artMatTerzistaEntity = documentMorphingEntity as PrelievoMaterialiTerzistaEntity;
            StringBuilder inRighe = new StringBuilder();
            StringBuilder dati = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            // Each new list starts with "(" and later ids are separated by commas.
            foreach (int idRiga in righeConsolidate.Distinct())
            {
                if (inRighe.Length > 0)
                {
                    inRighe.Append(",");
                }
                else
                {
                    inRighe.Append("(");
                }
                inRighe.Append(idRiga);
                // oltre 3500 caratteri eseguo la query
                if (inRighe.Length > 3500)
                {
                    // Once the list passes 3500 characters it is closed and run, and a new list is
                    // started.
                    inRighe.Append(")");
                    EseguiDeleteConsolidati(documentMorphingEntity, inRighe);
                    inRighe = new StringBuilder();
                }
            }

            // The closing batch, the refresh and the RigheTrasformate flag exist only when some
            // rows were consolidated.
            if (righeConsolidate.Count > 0)
            {
                if (inRighe.Length > 0)
                {
                    inRighe.Append(")");
                    EseguiDeleteConsolidati(documentMorphingEntity, inRighe);
                }

                // The refreshed selection table is also returned in the result.
                Refresh(artMatTerzistaEntity.DocumentMorphingDocumenti);
                resultEntity.Data.Add(artMatTerzistaEntity.DocumentMorphingDocumenti);

                dati.Remove(0, dati.Length);
                dati.AppendFormat("SELECT COUNT(IdRigaElaborazione) As TotaleRighe FROM {0} ", artMatTerzistaEntity.DocumentMorphingDocumenti.TableName);

                DataTable t = new System.Data.DataTable();
                db.ExecuteRead(t, dati.ToString());
                // RigheTrasformate is true when no selection rows remain, or when the count query
                // returns no row.
                if (t.Rows.Count > 0)
                {
                    if (DataTableHelper.GetField<int>(t.Rows[0], "TotaleRighe") > 0)
                    {
                        resultEntity.Data.Add("RigheTrasformate", false);
                    }
                    else
                    {
                        resultEntity.Data.Add("RigheTrasformate", true);
                    }
                }
                else
                {
                    resultEntity.Data.Add("RigheTrasformate", true);
                }                
            }
        }

        /// <summary>
        /// Expects an IN list already wrapped in parentheses, as CancellaRefresh builds it, and
        /// runs the delete on its own connection outside any transaction.
        /// </summary>
        protected void EseguiDeleteConsolidati(DocumentMorphingEntity documentMorphingEntity, StringBuilder sqlWhereIn)
        {
            PrelievoMaterialiTerzistaEntity artMatTerzistaEntity = documentMorphingEntity as PrelievoMaterialiTerzistaEntity;
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.AppendFormat("DELETE FROM {0} WHERE IdRigaElaborazione IN ", artMatTerzistaEntity.DocumentMorphingDocumenti.TableName);
            sql.Append(sqlWhereIn.ToString());
            db.ExecuteCommand(sql.ToString());
        }

        /// <summary>
        /// Reads the simulation rows of one document and enriches them with source row, article,
        /// deposit, causal and master data. For each row it builds a work-order row, added to the
        /// source head, and a simulation row; the two are then paired by position to create the
        /// destination rows. This requires the source head to have no other rows.
        /// </summary>
        protected override List<int> CompilaRigheDestinazione<R>(DocumentMorphingEntity documentMorphingEntity, DocumentoOperativoEntity entityDestinazione, DocumentoOperativoEntity testaSorgenteEntity, int idDocRelationInfo, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            StringBuilder sql = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();

            sql.Remove(0, sql.Length);

            // DISTINCT removes duplicates that the joins could produce.
            sql.Append("SELECT DISTINCT ");
            sql.Append("T.IdRigaElaborazione, IdRigaLink = T.IdRiga, NrRigaLink = T.NrRiga, T.TipoRiga, T.Descrizione, T.Qta As QtaUtilizzata, RigaAccorpata,");
            sql.Append("T.NrColli As NrColliSimulazione, T.PesoNetto As PesoNettoSimulazione, ");
            sql.Append("T.PesoLordo As PesoLordoSimulazione, T.Cubaggio As CubaggioSimulazione, ");

            sql.Append("Causale1.MovDaDepADep AS Causale1_MovDaDepADep, Causale1.MovimentoAValore AS Causale1_MovimentoAValore, Causale1.FlagQtaDisponibile AS Causale1_FlagQtaDisponibile, Causale2.FlagQtaDisponibile AS Causale2_FlagQtaDisponibile, ");
            sql.Append("Causale2.MovDaDepADep AS Causale2_MovDaDepADep, Dettaglio1.CodCausale AS CodCausale1, Dettaglio1.CodDep AS CodDep1, Dettaglio2.CodCausale AS CodCausale2, Dettaglio2.CodDep AS CodDep2, ");
            // A row counts as a warehouse row only when the article's NoMagazzino is 0; null or 1
            // gives 0.
            sql.Append("ISNULL(MAGAnagraficaArticoli.TipoArticoloProduzione,0) as TipoArticoloProduzione, IsRigaDiMagazzino = CONVERT(BIT,CASE MAGAnagraficaArticoli.NoMagazzino WHEN 0 THEN 1 WHEN 1 THEN 0 ELSE 0 END), ");
            sql.Append("Deposito1.GestisceUbicazioni as Deposito1_GestisceUbicazioni, Deposito2.GestisceUbicazioni as Deposito2_GestisceUbicazioni, ");
            sql.Append("Deposito1.NumeroCoordinate as Deposito1_NumeroCoordinate, Deposito2.NumeroCoordinate as Deposito2_NumeroCoordinate, ");
            sql.Append("Deposito1.UbicazioniFacoltative as Deposito1_UbicazioniFacoltative, Deposito2.UbicazioniFacoltative as Deposito2_UbicazioniFacoltative, ");
            sql.Append("Deposito1.TipologiaDepositoQualita as Deposito1_TipoDepositoQualita, Deposito2.TipologiaDepositoQualita as Deposito2_TipoDepositoQualita, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.GestitoLotti,0) as GestitoLotti, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.LottiAutomatici,0) as LottiAutomatici, ");
            sql.Append("MAGParametriLotti.CaricoAutomatico As LottiCaricoAutomatico, ");
            sql.Append("MAGParametriLotti.ScaricoAutomatico As LottiScaricoAutomatico, ");
            sql.Append("MAGParametriMatricole.CaricoAutomatico As MatricoleCaricoAutomatico, ");
            sql.Append("MAGParametriMatricole.ScaricoAutomatico As MatricoleScaricoAutomatico, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceLottoPreSalvataggio,0) as GeneraCodiceLottoPreSalvataggio, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.GestitoMatricole,0) as GestitoMatricole, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.MatricoleAutomatiche,0) as MatricoleAutomatiche, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.MatricolaEsterna,0) as MatricolaEsterna, ISNULL(MAGAnagraficaArticoli.MatricolaEsternaObbligatoria, 0) as MatricolaEsternaObbligatoria, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.GeneraCodiceMatricolaPreSalvataggio,0) as GeneraCodiceMatricolaPreSalvataggio, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.CodUnMisBase,'') as CodUnMisBase, ");
            sql.Append("MAGAnagraficaArticoli.CodClasseNumerazioneLotti, MAGAnagraficaArticoli.CodClasseNumerazioneMatricole, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.GestitoVarianti,0) as GestitoVarianti, ISNULL(MAGAnagraficaArticoli.NrVarianti,0) as NrVarianti, ");
            sql.Append("ISNULL(MAGAnagraficaArticoli.ContributoRAEE,0) as IsContributoRAEE, ISNULL(MAGAnagraficaArticoli.SoggettoContributoRAEE,0) as SoggettoRAEE,  ISNULL(MAGAnagraficaArticoli.FlagSoggettoConai,0) as FlagSoggettoConai, ");
            sql.Append("ISNULL(MAGArticoliDatiIntra.NonGenerareDatiIntrastat,0) as NonGenerareDatiIntrastat, ");
            // A bill of materials exists when PRDDistintaTesta holds a head for the article code.
            sql.Append("IsDistintaBase = CONVERT(BIT, CASE ISNULL(PRDDistintaTesta.CodDistinta,'') WHEN '' THEN 0 ELSE 1 END), ");
            sql.Append("TipoDistinta = ISNULL(PRDDistintaTesta.TipoDistinta,0), ");
            sql.Append("STDPianoDeiConti.GeneraMovCdc, STDPianoDeiConti.GeneraMovCom, STDPianoDeiConti.CodRipartoAna, ");
            sql.Append("Listino.DescrizioneListino, TipoPrezzoListino= ISNULL(Listino.TipoPrezzo,0),  TipoListino = ISNULL(Listino.TipoListino,0), ");
            sql.Append("QtaTotale = STDPromozioneTesta.QtaTotale, QtaPagata = STDPromozioneTesta.QtaPagata, MAGAnagraficaArticoli.FattoreConversioneVariabile, ");
            sql.Append("MAGAnagraficaArticoli.TipoAcquisizione, MAGAnagraficaArticoli.CodLineaProdotto, STDAnagraficaClienti.CodUnitaBusiness, ");
            // These constant-zero columns exist only so that the read rows contain these fields.
            sql.Append("convert(money,0) As PercEsenzConai, convert(bit,0) AS FlagSoggettoConaiAnagrafico,");
            sql.Append("convert(money,0) As ImportoContributoConaiTONEURO, ");
            sql.Append("convert(money,0) As ImportoConai, convert(money,0) As ImportoConaiVB, convert(decimal(19,8),0) As qtaConai, ");
            sql.Append("ElementoDiKit = CAST(0 AS BIT), ElementoDiBundle = CAST(0 AS BIT), ISNULL(GeneraRateiRisconti,0) As GeneraRateiRisconti,");
            sql.Append("AbilitaGestioneQuantitaNonFatturata = MAGFamiglie.AbilitaGestioneQuantitaNonFatturata, ");
            // QtaNetta is the source quantity less the non-invoiced part; the used non-invoiced
            // quantity comes from the simulation.
            sql.Append("QtaNetta = PASDocRighe.Qta - PASDocRighe.QtaNonFatturata,  T.QtaNonFatturata As QtaUtilizzataNonFatturata, MAGAnagraficaArticoli.IdClasseCollaudo, ");

            sql.Append("PASDocRighe.* ");

            // T is the simulation slave table; the left joins keep a simulation row even when a
            // joined record is missing, leaving its columns null.
            sql.AppendFormat("FROM {0} T ", documentMorphingEntity.Simulazione.Slave.TableName);
            sql.Append("LEFT JOIN PASDocRighe ON T.IdDoc = PASDocRighe.IdDoc AND T.IdRigaLinkDoc = PASDocRighe.IdRiga ");
            sql.Append("LEFT JOIN PASDocDettaglioRighe Dettaglio1 ON (PASDocRighe.IdDoc = Dettaglio1.IdDoc AND PASDocRighe.IdRiga = Dettaglio1.IdRiga AND Dettaglio1.NrDettaglio = 1) ");
            sql.Append("LEFT JOIN MAGCausaliMagazzino Causale1 ON (Dettaglio1.CodCausale = Causale1.CodCausale) ");
            sql.Append("LEFT JOIN MAGDepositi  Deposito1 ON (Dettaglio1.CodDep = Deposito1.CodDep) ");
            sql.Append("LEFT JOIN PASDocDettaglioRighe Dettaglio2 ON (PASDocRighe.IdDoc = Dettaglio2.IdDoc AND PASDocRighe.IdRiga = Dettaglio2.IdRiga AND Dettaglio2.NrDettaglio = 2) ");
            sql.Append("LEFT JOIN MAGCausaliMagazzino Causale2 ON (Dettaglio2.CodCausale = Causale2.CodCausale) ");
            sql.Append("LEFT JOIN MAGDepositi  Deposito2 ON (Dettaglio2.CodDep = Deposito2.CodDep)  ");
            sql.Append("LEFT JOIN STDPianoDeiConti ON PASDocRighe.CodConto = STDPianoDeiConti.CodConto ");
            sql.Append("LEFT JOIN MAGAnagraficaArticoli ON PASDocRighe.CodArt = MAGAnagraficaArticoli.CodArt ");
            sql.Append("LEFT JOIN MAGParametriLotti ON MAGAnagraficaArticoli.CodClasseNumerazioneLotti = MAGParametriLotti.CodClasse ");
            sql.Append("LEFT JOIN MAGParametriMatricole\tON MAGAnagraficaArticoli.CodClasseNumerazioneMatricole = MAGParametriMatricole.CodClasse ");
            sql.Append("LEFT JOIN MAGArticoliDatiIntra ON MAGAnagraficaArticoli.CodArt = MAGArticoliDatiIntra.CodArt ");
            sql.Append("LEFT JOIN PRDDistintaTesta ON MAGAnagraficaArticoli.CodArt = PRDDistintaTesta.CodDistinta ");
            sql.Append("LEFT JOIN STDListinoTesta Listino ON PASDocRighe.IdListino = Listino.IdListino ");
            sql.Append("LEFT JOIN STDPromozioneTesta ON PASDocRighe.IdPromozione = STDPromozioneTesta.IdPromozione ");
            sql.Append("LEFT JOIN ANACommesse ON PASDocRighe.CodCommessa = ANACommesse.CodCommessa ");
            sql.Append("LEFT JOIN STDAnagraficaClienti ON ANACommesse.IdCliente = STDAnagraficaClienti.IdAnagrafica ");
            sql.Append("LEFT JOIN MAGFamiglie ON MAGAnagraficaArticoli.CodFamiglia = MAGFamiglie.CodFamiglia ");
            // Only the rows of the given simulated document are read, in NrRiga order, which sets
            // the order of the destination rows.
            sql.Append("WHERE IdDocRelationInfo = @IdDocRelationInfo ");
            sql.Append("ORDER BY T.NrRiga ");

            DataTable t = new DataTable();

            db.ExecuteRead(t, sql.ToString(), new DataParameter("@IdDocRelationInfo", DataType.Int, idDocRelationInfo));
            List<RigaDocumentoPrelievoMaterialeTerzista> righeRead = new List<RigaDocumentoPrelievoMaterialeTerzista>();

            foreach (DataRow dr in t.Rows)
            {
                RigaDocumentoOrdineDiLavorazione riga = (RigaDocumentoOrdineDiLavorazione)testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().CreateRow();
                testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>().Add(riga);
                // The same data row fills both objects; the second argument is the 1-based
                // position of the row.
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(riga, dr, t.Rows.IndexOf(dr) + 1, mProprietaEscluse);                
                RigaDocumentoPrelievoMaterialeTerzista tmp = new RigaDocumentoPrelievoMaterialeTerzista();
                Pellarex.Trasporti.ImportatorePerRitiriClienteEngine.FillEntityFromDataRow(tmp, dr, t.Rows.IndexOf(dr) + 1, mProprietaEscluse);
                righeRead.Add(tmp);
            }
            List<int> righeConsolidateDocumento = new List<int>();

            int i = 0;
            // Source rows and righeRead share the same order, so index i pairs each work-order row
            // with its simulation row.
            foreach (RigaDocumentoOrdineDiLavorazione rigaOriginale in testaSorgenteEntity.GetRigheDocumento<RigaDocumentoOrdineDiLavorazione>())
            {
                CreaRigaDocumento<R>(entityDestinazione, rigaOriginale, righeRead[i], righeConsolidateDocumento, righeRead[i].IdRigaLink, criterioTrasformazione);
                i++;
            }

            // The list holds the processing ids of the rows CreaRigaDocumento consolidated.
            return righeConsolidateDocumento;
        }

        /// <summary>
        /// After the base row is created, quantities, packages, weights and volume come from the
        /// simulation, so the values edited in simulation win over the source values.
        /// </summary>
        protected override RigaDocumentoOperativo CreaRigaDocumento<R>(DocumentoOperativoEntity entityDestinazione, RigaDocumentoOperativo riga, RigaDocumentoOperativo rigaSimulazione, List<int> righeConsolidateDocumento, int idRigaElaborazione, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            RigaDocumentoOperativo rigaDocumento = base.CreaRigaDocumento<R>(entityDestinazione, riga, rigaSimulazione, righeConsolidateDocumento, idRigaElaborazione, criterioTrasformazione);

            rigaDocumento.Quantita = ((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).QtaUtilizzata;
            rigaDocumento.QuantitaNonFatturata = ((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).QtaUtilizzataNonFatturata;
            rigaDocumento.NumeroColli = ((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).NumeroColliSimulazione;
            rigaDocumento.PesoNetto = ((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).PesoNettoSimulazione;
            rigaDocumento.PesoLordo = ((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).PesoLordoSimulazione;
            rigaDocumento.Cubaggio = ((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).CubaggioSimulazione;

            // Se la riga tipo riga è uno o quattro ovvero RIGA O RIGA PIC
            if (riga.TipoRiga == TipoRigaDocumento.Riga || riga.TipoRiga == TipoRigaDocumento.RigaPIC)
            {
                // Only Riga and RigaPIC rows get a base quantity and count as consolidated.
                // Example: QtaUtilizzata 3 with factor 12 gives 36 before rounding.
                rigaDocumento.FattoreConversione = riga.FattoreConversione;
                rigaDocumento.QuantitaBase = Pellarex.Common.ProdottiBase.ArrotondaQuantita(((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).QtaUtilizzata * riga.FattoreConversione);
                righeConsolidateDocumento.Add(((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).IdRigaElaborazione);
            }

            // One merged row is enough to set the engine-wide flag for the current document.
            if (((RigaDocumentoPrelievoMaterialeTerzista)rigaSimulazione).RigaAccorpata)
            {
                mRigheAccorpate = true;
            }

            // The new row is not linked to another row.
            rigaDocumento.RigaCollegata = 0;

            // Totals are recalculated after every quantity has been replaced, using the
            // destination's exchange rate, VAT rate and discount settings.
            entityDestinazione.CalcolaTotaliRiga(rigaDocumento, entityDestinazione.CambioDocumentoEDI, entityDestinazione.Impostazioni.NoScontoSuOmaggio, entityDestinazione.TipoDocumento, entityDestinazione.CastellettoIvaEDI.LeggiAliquotaIva(rigaDocumento.Iva), entityDestinazione.ValoreUnitarioIvato, entityDestinazione.QuadraImpostaInValuta, entityDestinazione.DettaglioAgentiEDI, entityDestinazione.Impostazioni.TipoScontoListino, entityDestinazione.Impostazioni.ScontoAValoreUnitario);
            
            // Analytics fields are copied only when the Analitica module is licensed: cost centres
            // come from the head, commesse from the simulation row.
            if (LicenseHelper.IsEnabled(ModuliGestionali.Analitica))
            {
                rigaDocumento.CentroDiCosto = entityDestinazione.CentroDiCosto;
                rigaDocumento.Sottocentro = entityDestinazione.SottocentroDiCosto;
                rigaDocumento.Commessa = rigaSimulazione.Commessa;
                rigaDocumento.Sottocommessa = rigaSimulazione.Sottocommessa;
            }

            return rigaDocumento;
        }

        /// <summary>
        /// Returns null when the selection can go on, otherwise the first error met: no row
        /// selected, a row without verified subcontractor details, or a row with neither pick nor
        /// subcontractor quantity.
        /// </summary>
        protected override MessageItem CheckRigheSelezionate(AbstractWizardEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable t = new DataTable();
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT * ");
            sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);

            List<RigaDocumentoSelezioniPrelievoMaterialiTerzista> righe = db.ExecuteRead<List<RigaDocumentoSelezioniPrelievoMaterialiTerzista>>(sql.ToString());

            if (righe.Count > 0)
            {
                if (righe.Where(a => a.RigaVerificata == false).Count() > 0)
                {
                    // RigaVerificata false means the subcontractor deposit details were not
                    // defined for that row.
                    return new MessageItem("Non è possibile procedere, sono presenti righe per le quali non sono stati definti i dettagli di movimentazione sul Deposito Terzista.", -1, MessageType.Error);
                }
                //Problema Matricola 1
                if (righe.Where(a => a.QuantitaEvadibile <= 0 && a.QuantitaEvadibileTerzista <= 0).Count() > 0)
                {
                    // A row passes when either quantity is positive; for example pick 0 with
                    // subcontractor 2 is accepted, both 0 is rejected.
                    return new MessageItem("Non è possibile procedere, sono presenti righe con Quantità Prelievo o con Quantità Util. Terzista uguale a zero.", -1, MessageType.Error);
                }

                return null;
            }
            else
            {
                return new MessageItem("Per proseguire occorre selezionare almeno una riga", -1, MessageType.Error);
            }
        }

        /// <summary>
        /// After the base processing, a valid document is saved unless this is a control list. An
        /// invalid one is recorded as not created. A valid document in a control list is neither
        /// saved nor recorded.
        /// </summary>
        protected override void ElaboraDocumento(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, List<int> righeConsolidate,
            string ragioneSociale, List<int> righeConsolidateDocumento, DocumentMorphingEntity documentMorphingEntity, ResultEntity resultEntity, out MessageList messageList, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            base.ElaboraDocumento(documentoOperativoEngine, entityDestinazione, idRottura, righeConsolidate, ragioneSociale, righeConsolidateDocumento, documentMorphingEntity, resultEntity, out messageList, tipoAnagraficaSorgente, criterioTrasformazione);

            // Ensures the temp table of not-created documents exists before AddDocumentoNonCreato
            // might write to it.
            base.CreaTempTableDocNonCreati(documentMorphingEntity);

            if (entityDestinazione.IsValidated)
            {
                if (!documentMorphingEntity.ListaControllo)
                {
                    SalvaDocumento<TestaSimulazioneDocumentoPrelievoMaterialiTerzista, RigaSimulazioneDocumentoPrelievoMaterialiTerzista>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resultEntity, tipoAnagraficaSorgente, criterioTrasformazione);
                }
            }
            else
            {
                base.AddDocumentoNonCreato(idRottura, ragioneSociale, messageList, documentMorphingEntity, criterioTrasformazione.TipoDocumentoDestinazione);
            }
        }

        /// <summary>
        /// After the base save, the rows consolidated for this document are appended to the overall
        /// list, so the list accumulates the rows of every saved document.
        /// </summary>
        protected override void SalvaDocumento<TM, TS>(DocumentoOperativoEngine documentoOperativoEngine, DocumentoOperativoEntity entityDestinazione, int idRottura, string ragioneSociale, DocumentMorphingEntity documentMorphingEntity, List<int> righeConsolidate, List<int> righeConsolidateDocumento, ResultEntity resulEntity, TipoAnagrafica tipoAnagraficaSorgente, CriterioTrasformazioneInfo criterioTrasformazione)
        {
            base.SalvaDocumento<TM, TS>(documentoOperativoEngine, entityDestinazione, idRottura, ragioneSociale, documentMorphingEntity, righeConsolidate, righeConsolidateDocumento, resulEntity, tipoAnagraficaSorgente, criterioTrasformazione);

            righeConsolidate.AddRange(righeConsolidateDocumento);
        }

        /// <summary>
        /// The destination settings are completed with the company sales parameters for the
        /// document type.
        /// </summary>
        protected override void CreaEdi(out Cambio cambioDocumento, Impostazioni impostazioniDocumento, TipologiaDocumento tipoDocumento, DataRow dr, bool quadraImpostaInValuta)
        {
            base.CreaEdi(out cambioDocumento, impostazioniDocumento, tipoDocumento, dr, quadraImpostaInValuta);
            ParametriAziendaVendite parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);
            ((ImpostazioniVendite)impostazioniDocumento).SetParametriVendite(tipoDocumento, parametriVendite);
        }

        /// <summary>
        /// A throwaway DDTEmessoAFornitoreEntity is used only to run CalcolaTotaliRiga on the
        /// simulated row, with the VAT rate read from the row's CodIva; no agent detail is passed.
        /// </summary>
        protected override RigaDocumentoOperativo CreaRigaDocumentoSimulazione<R>(DataRow dr, Cambio cambioDocumento, Impostazioni impostazioni, decimal qtaEvadibile, decimal importoScontoTotale, bool quadraImpostaInValuta, TipologiaDocumento tipoDocumentoDestinazione, decimal qtaNonFatturata)
        {
            DDTEmessoAFornitoreEntity entityDestinazione = new DDTEmessoAFornitoreEntity();

            RigaDocumentoOperativo rigaDocumento = base.CreaRigaDocumentoSimulazione<R>(dr, cambioDocumento, impostazioni, qtaEvadibile, importoScontoTotale, quadraImpostaInValuta, tipoDocumentoDestinazione, qtaNonFatturata);
            // Fondamentale per il corretto calcolo del prezzo e dell'imposta
            AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(AlbeTor, DataTableHelper.GetField<string>(dr, "CodIva"));
            AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, Entity.ProprietaDestinazione);
            entityDestinazione.CalcolaTotaliRiga(rigaDocumento, cambioDocumento, impostazioni.NoScontoSuOmaggio, Entity.TipoDocumentoDestinazione, aliquotaIva, DataTableHelper.GetField<bool>(dr, "ValoreUnitarioIvato"), quadraImpostaInValuta, null, impostazioni.TipoScontoListino, impostazioni.ScontoAValoreUnitario);

            return rigaDocumento;
        }

        /// <summary>
        /// Builds the selection. The base refresh fills mParameters; this override adds range and
        /// constant parameters, removes the agent ones, runs the procedure into three temp tables
        /// and creates two empty detail tables. The tables are stored on the entity for every later
        /// step.
        /// </summary>
        protected override ResultEntity EseguiRefresh(string currentState, AbstractWizardEntity entity)
        {
            mResult = base.EseguiRefresh(currentState, entity);

            mPrelievoMaterialiTerzista = entity as PrelievoMaterialiTerzistaEntity;

            string classeOrdine = string.Empty;
            // A fixed class code is used to look up the operating-document property whose order
            // class becomes the default numbering class.
            classeOrdine = "PORD";

            ProprietaDocumentoOperativo proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloAttivo, classeOrdine);

            mResult.Data.Add("ClasseNumerazioneDefault", proprieta.ClasseOrdine);

            UtilityGestionaleDataLayer utilDL = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer");

            // CodBetween returns the lower and upper codes of the range. The parameters are added
            // only when it returns something, and then both entries are read, so a non-empty
            // result must hold two values.
            List<string> codici = utilDL.CodBetween(mPrelievoMaterialiTerzista.ArticoloDa, mPrelievoMaterialiTerzista.ArticoloA, EntityHelper.GetStringLenFromAttribute(Entity, "ArticoloDa"), true, "MAGAnagraficaArticoli", "CodArt");

            if (codici.Count > 0)
            {
                mParameters.Add(new DataParameter("@ArticoloDa", DataType.String, codici[0]));
                mParameters.Add(new DataParameter("@ArticoloA", DataType.String, codici[1]));
            }

            codici = utilDL.CodBetween(mPrelievoMaterialiTerzista.NumeroDocumentoDa, mPrelievoMaterialiTerzista.NumeroDocumentoA, EntityHelper.GetStringLenFromAttribute(Entity, "NumeroDocumentoDa"), true, "PASDocTeste", "NumeroDocumento");

            if (codici.Count > 0)
            {
                mParameters.Add(new DataParameter("@NumeroDocumentoDa", DataType.String, codici[0]));
                mParameters.Add(new DataParameter("@NumeroDocumentoA", DataType.String, codici[1]));
            }

            // These parameters get constant values, so none of them comes from the wizard's
            // filters.
            mParameters.Add(new DataParameter("@ClasseOfferta", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@StatoOfferta", DataType.Int, 0));
            mParameters.Add(new DataParameter("@StatoOrdine", DataType.Int, 0));
            mParameters.Add(new DataParameter("@Bollettario", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@DDTNonRegistratiMagazzino", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraOfferteValide", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@DataPresuntaConsegnaDa", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@DataPresuntaConsegnaA", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@ReperisciFornitoriDaProdottiFornitori", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@ConsideraFornitoreRigaOrdine", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@TipoDocumentoDestinazione2", DataType.Int, TipologiaDocumento.Nessuno));
            mParameters.Add(new DataParameter("@TipoDocumentoDestinazione3", DataType.Int, TipologiaDocumento.Nessuno));
            mParameters.Add(new DataParameter("@RepartoRDA", DataType.String, string.Empty));
            mParameters.Add(new DataParameter("@DataCalcoloMinorPrezzo", DataType.Date, DBHelper.NullDateValue));
            mParameters.Add(new DataParameter("@ChiusuraAValore", DataType.Boolean, false));
            mParameters.Add(new DataParameter("@CausaleAnalitica", DataType.String, Entity.CausaleAnalitica));
            mParameters.Add(new DataParameter("@Commessa", DataType.String, Entity.Commessa));
            mParameters.Add(new DataParameter("@Sottocommessa", DataType.String, Entity.Sottocommessa));
            

            // The agent, area-manager and registry-type parameters added by the base refresh are
            // taken out before the call.
            mParameters.Remove(mParameters.FindByName("Agente"));
            mParameters.Remove(mParameters.FindByName("TipoAnagrafica"));
            mParameters.Remove(mParameters.FindByName("Agente2"));
            mParameters.Remove(mParameters.FindByName("CapoArea1"));
            mParameters.Remove(mParameters.FindByName("CapoArea2"));

            string[] sortFields = null;

            // Ordinamento 0 sorts the selection by article and deposit first; any other value
            // sorts by document date and number first. The other two sort strings are the same in
            // both cases.
            if (mPrelievoMaterialiTerzista.Ordinamento == 0)
            {

                sortFields = new string[] { "CodArt, Deposito, DataInvioMateriePrime DESC, DataDocumento, NumeroDocumento, IdRiga",
                                        "RagioneSociale",
                                        "DataDocumento, NumeroDocumento" };                
            }
            else
            {
                sortFields = new string[] { "DataDocumento, NumeroDocumento, CodArt, Deposito, DataInvioMateriePrime DESC",
                                        "RagioneSociale",
                                        "DataDocumento, NumeroDocumento" };
            }


            string[] names = new string[] { "DocumentMorphingDocumenti", "DocumentMorphingMaster", "DocumentMorphingSlave" };
            // The first table is the selection (TabellaSelezioni) that every later query reads;
            // the names fix the order of the returned tables.
            TempTable[] tt = CreateTempTableSP<RigaDocumentoSelezioniPrelievoMaterialiTerzista, RigaDocumentoSelezioniPrelievoMaterialiTerzista, RigaDocumentoSelezioniPrelievoMaterialiTerzista>(names, "PASDocumentMorphing", mParameters, sortFields);

            mResult.Data.Add(tt[0]);
            mResult.Data.Add("TabellaSelezioni", tt[0].TableName);

            //repository delle tabelle dettaglio
            StringBuilder sql = new StringBuilder();
            // SELECT INTO with WHERE 1=0 copies only the structure of
            // PASDocDettaglioMovimentazione, plus extra columns initialised to empty values.
            sql.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola,  CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            ParametriAzienda parametri = AlbeTorCommon.GetParametriAzienda(AlbeTor);
            // The attribute columns exist only when the company enables detail attributes, so the
            // table shape depends on that parameter.
            if (parametri.AbilitaGestioneAttributiDettagli)
            {
                sql.Append(",");
                //Attributi Text
                sql.Append("CAST('' AS varchar(max)) As AttText1, ");
                sql.Append("CAST('' AS varchar(max)) As AttText2, ");
                sql.Append("CAST('' AS varchar(max)) As AttText3, ");
                sql.Append("CAST('' AS varchar(max)) As AttText4, ");
                sql.Append("CAST('' AS varchar(max)) As AttText5, ");
                sql.Append("CAST('' AS varchar(max)) As AttText6, ");
                sql.Append("CAST('' AS varchar(max)) As AttText7, ");
                sql.Append("CAST('' AS varchar(max)) As AttText8, ");
                sql.Append("CAST('' AS varchar(max)) As AttText9, ");
                sql.Append("CAST('' AS varchar(max)) As AttText10, ");
                //Attributi Numeri
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                //Attributi data
                sql.Append("CAST(NULL AS datetime) As AttDate1, ");
                sql.Append("CAST(NULL AS datetime) As AttDate2, ");
                sql.Append("CAST(NULL AS datetime) As AttDate3, ");
                sql.Append("CAST(NULL AS datetime) As AttDate4, ");
                sql.Append("CAST(NULL AS datetime) As AttDate5, ");
                //Attributi Booleani
                sql.Append("CAST(0 AS bit) As AttBool1, ");
                sql.Append("CAST(0 AS bit) As AttBool2, ");
                sql.Append("CAST(0 AS bit) As AttBool3, ");
                sql.Append("CAST(0 AS bit) As AttBool4, ");
                sql.Append("CAST(0 AS bit) As AttBool5, ");
                sql.Append("CAST(0 AS bit) As AttBool6, ");
                sql.Append("CAST(0 AS bit) As AttBool7, ");
                sql.Append("CAST(0 AS bit) As AttBool8, ");
                sql.Append("CAST(0 AS bit) As AttBool9, ");
                sql.Append("CAST(0 AS bit) As AttBool10 ");
            }
            // The placeholder is left for CreateTempTable to replace with the temp table name.
            sql.AppendFormat("INTO {0} FROM PASDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
            TempTable dettagliMov = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazione", sql.ToString());

            mResult.Data.Add(dettagliMov);

            //Tabella dettagli movimentazione per terzista
            sql.Clear();
            // The subcontractor table has the same structure. It is the T table of the three
            // quantity updates, and its DettaglioSostituzione links a detail to the one it
            // replaces.
            sql.Append("SELECT *, CAST(0 As int) As DettaglioSostituzione, CAST('' As varchar(50)) As Lotto, CAST('' As varchar(50)) As Matricola, CAST('' As varchar(50)) As CodMatricolaEsterna, CAST(0 As Int) As Anno, CAST(0 As Bit) As DettaglioFittizioDaImportazione, CAST(0 As int) As TipoDocumentoCollegato, CAST(0 As Int) As IdRigaDocumentoCollegata, CAST(0 As Int) As IdDocumentoCollegato, ");
            sql.Append("CAST('' As varchar(50)) As DescrizioneDettaglio, CAST(0 As Int) As IdAnagrafica, CAST(NULL As DATETIME) As DataProduzione, CAST(NULL As DATETIME) As DataCarico, CAST(NULL As DATETIME) As DataScadenza, CAST('' As varchar(100)) As Riferimento, CAST(0 As smallint) As StatoQualita ");

            if (parametri.AbilitaGestioneAttributiDettagli)
            {
                sql.Append(",");
                //Attributi Text
                sql.Append("CAST('' AS varchar(max)) As AttText1, ");
                sql.Append("CAST('' AS varchar(max)) As AttText2, ");
                sql.Append("CAST('' AS varchar(max)) As AttText3, ");
                sql.Append("CAST('' AS varchar(max)) As AttText4, ");
                sql.Append("CAST('' AS varchar(max)) As AttText5, ");
                sql.Append("CAST('' AS varchar(max)) As AttText6, ");
                sql.Append("CAST('' AS varchar(max)) As AttText7, ");
                sql.Append("CAST('' AS varchar(max)) As AttText8, ");
                sql.Append("CAST('' AS varchar(max)) As AttText9, ");
                sql.Append("CAST('' AS varchar(max)) As AttText10, ");
                //Attributi Numeri
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum1, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum2, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum3, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum4, ");
                sql.Append("CAST(0 AS decimal(19,8)) As AttNum5, ");
                //Attributi data
                sql.Append("CAST(NULL AS datetime) As AttDate1, ");
                sql.Append("CAST(NULL AS datetime) As AttDate2, ");
                sql.Append("CAST(NULL AS datetime) As AttDate3, ");
                sql.Append("CAST(NULL AS datetime) As AttDate4, ");
                sql.Append("CAST(NULL AS datetime) As AttDate5, ");
                //Attributi Booleani
                sql.Append("CAST(0 AS bit) As AttBool1, ");
                sql.Append("CAST(0 AS bit) As AttBool2, ");
                sql.Append("CAST(0 AS bit) As AttBool3, ");
                sql.Append("CAST(0 AS bit) As AttBool4, ");
                sql.Append("CAST(0 AS bit) As AttBool5, ");
                sql.Append("CAST(0 AS bit) As AttBool6, ");
                sql.Append("CAST(0 AS bit) As AttBool7, ");
                sql.Append("CAST(0 AS bit) As AttBool8, ");
                sql.Append("CAST(0 AS bit) As AttBool9, ");
                sql.Append("CAST(0 AS bit) As AttBool10 ");
            }
            sql.AppendFormat("INTO {0} FROM PASDocDettaglioMovimentazione WHERE 1=0 ", TempTablePlaceHolder);
            TempTable dettagliMovTerzisti = CreateTempTable<TabellaDettagliMovimentazione>("TabellaDettagliMovimentazioneTerzista", sql.ToString());

            mResult.Data.Add(dettagliMovTerzisti);

            // These references are what Simulazione, the quantity updates and CancellaRefresh read
            // later, so they are valid only after a refresh.
            mPrelievoMaterialiTerzista.DocumentMorphingDocumenti = tt[0];
            mPrelievoMaterialiTerzista.TabellaSelezioni = tt[0].TableName;
            mPrelievoMaterialiTerzista.TabellaDettagliMovimentazione = dettagliMov;
            mPrelievoMaterialiTerzista.TabellaDettagliMovimentazioneTerzista = dettagliMovTerzisti;
            
            // An empty selection sends the wizard back to the Filtri state with an error.
            if (tt[0].IsEmpty)
            {
                mResult.MessageList.Add(new MessageItem("Non è stato trovato nessun documento per i filtri di ricerca impostati", -1, MessageType.Error));
                mResult.Data.Add("CurrentState", "Filtri");
            }

            // Each refresh starts over: the pick-only and quantities-updated flags are cleared and
            // the first is returned to the caller.
            mPrelievoMaterialiTerzista.SoloRighePrelievoTerzista = false;
            mPrelievoMaterialiTerzista.AggiornamenteQtaPrelievoEffettuato = false;
            mResult.Data.Add("SoloRighePrelievoTerzista", mPrelievoMaterialiTerzista.SoloRighePrelievoTerzista);


            return mResult;
        }

        /// <summary>
        /// The notes position comes from the client registry; when the client is not found,
        /// Creazione is returned.
        /// </summary>
        protected override TipoPosizioneNote LeggiPosizioneNote(int idAnagrafica)
        {
            AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, idAnagrafica);
            if (anagrafica.IsValid)
            {
                return anagrafica.PosizioneNote;
            }
            else
            {
                return TipoPosizioneNote.Creazione;
            }
        }

        /// <summary>
        /// Groups the selected rows by pick quantity, subcontractor quantity and row type, and
        /// counts how many groups match the pick-only condition. Example: groups (0,5,1) and
        /// (0,2,1) match, so true; adding (3,0,1) gives false.
        /// </summary>
        private bool ControlloSoloRighePrelievo(AbstractWizardEntity entity)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable t = new DataTable();
            StringBuilder sql = new StringBuilder();

            sql.Append("SELECT CAST(COUNT(IsSelected) As int) As TotSelect, QtaEvadibile,QtaEvadibileTerzista, TipoRiga ");
            sql.AppendFormat("FROM {0} WHERE IsSelected <> 0 ", Entity.TabellaSelezioni);
            sql.Append("GROUP BY QtaEvadibile, QtaEvadibileTerzista, TipoRiga ");

            // The query runs on a connection created here, outside any transaction.
            db.ExecuteRead(t, sql.ToString());

            if (t.Rows.Count > 0)
            {
                // DataTable.Select returns the matching rows; equality with the total means every
                // group matches.
                if (t.Select("QtaEvadibile <= 0 AND QtaEvadibileTerzista > 0 AND TipoRiga <> 3").Count() == t.Rows.Count)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Builds the editable data of each simulated document: numbering class, dates, transport
        /// date and time, and packaging totals. The data is serialised into the result for the user
        /// and kept on the entity for generation.
        /// </summary>
        private void ImpostaDatiTrasporto(string tempTable, string tempTableSlave, ResultEntity resultEntity, PrelievoMaterialiTerzistaEntity prelievoMaterialiTerzistaEntity)
        {
            List<PrelievoMaterialiTerzistaDatiModificabili> datiModificabiliPerDocumento = LeggiDatiModificabili<PrelievoMaterialiTerzistaDatiModificabili>(tempTable, prelievoMaterialiTerzistaEntity);
            ParametriAziendaVendite parametriVendite = AlbeTorCommon.GetParametriAziendaVendite(AlbeTor);

            string sezionaleIva = string.Empty;
            ProprietaDocumentoOperativo proprieta = AlbeTorCommon.GetProprietaDocumentoOperativo(AlbeTor, TipoFamigliaDocumento.CicloPassivo, mPrelievoMaterialiTerzista.ProprietaDestinazione);

            foreach (PrelievoMaterialiTerzistaDatiModificabili datiTrasporto in datiModificabiliPerDocumento)
            {
                // For accompanying invoices the default class is the property's VAT section,
                // otherwise its book.
                if (mPrelievoMaterialiTerzista.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria || mPrelievoMaterialiTerzista.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoriaRaggruppata)
                {
                    sezionaleIva = proprieta.SezionaleIva;
                }
                else
                {
                    sezionaleIva = proprieta.Bollettario;
                }

                // Every document gets the wizard's destination property, which
                // CompilaTestaDestinazione later reads back.
                datiTrasporto.Proprieta = mPrelievoMaterialiTerzista.ProprietaDestinazione;

                if (mPrelievoMaterialiTerzista.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoria || mPrelievoMaterialiTerzista.TipoDocumentoDestinazione == TipologiaDocumento.FatturaAccompagnatoriaRaggruppata)
                {
                    AnagraficaOperativa anagrafica = AlbeTorCommon.GetAnagraficaOperativa(AlbeTor, TipoAnagraficaOperativa.Cliente, datiTrasporto.IdAnagrafica);

                    if (anagrafica.IsValid)
                    {
                        // A non-empty VAT section on the client overrides the property's; a
                        // non-empty one already on the document data overrides both.
                        sezionaleIva = !string.IsNullOrWhiteSpace(anagrafica.SezionaleIva) ? anagrafica.SezionaleIva : sezionaleIva;
                    }

                    datiTrasporto.ClasseNumerazione = !string.IsNullOrWhiteSpace(datiTrasporto.SezionaleIva) ? datiTrasporto.SezionaleIva : sezionaleIva;
                }
                else
                {
                    datiTrasporto.ClasseNumerazione = sezionaleIva;
                }

                datiTrasporto.DataDocumento = mPrelievoMaterialiTerzista.DataDocumento;
                datiTrasporto.DataRegistrazione = mPrelievoMaterialiTerzista.DataRegistrazione;

                // When enabled, the transport date is the application date and the time is the
                // current time, always written with ':' as separator. Example: with '.' as
                // separator, "14.30" becomes "14:30".
                if (parametriVendite.PrecompilaDataTrasporto)
                {
                    datiTrasporto.DataTrasporto = UserContext.Current.DataApplicazione;

                    if (CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator == ":")
                    {
                        datiTrasporto.OraTrasporto = DateTime.Now.ToShortTimeString();
                    }
                    else
                    {
                        string owner = CultureInfo.CurrentCulture.DateTimeFormat.TimeSeparator;
                        datiTrasporto.OraTrasporto = DateTime.Now.ToShortTimeString().Replace(owner, ":");
                    }
                }

                // Without automatic packaging, the totals are summed from the tails of the linked
                // source documents. MAX per document keeps each tail counted once even when
                // several link rows point to the same document.
                if (!datiTrasporto.ImballaggioAutomatico)
                {
                    if (mPrelievoMaterialiTerzista.TabelleLinkEvasioneDocumenti != null)
                    {
                        StringBuilder sql = new StringBuilder();
                        DataDB db = DataDBFactory.DBCreate();
                        DataTable t = new DataTable();

                        sql.Clear();
                        sql.Append("SELECT TotaleNumColli = SUM(TMP.TotNumColli), TotalePesoNetto = SUM(TMP.TotPesoNetto), TotalePesoLordo =SUM(TMP.TotPesoLordo), TotaleCubaggio =SUM(TMP.TotCubaggio) ");
                        sql.Append("FROM (");
                        sql.Append("SELECT TotNumColli = MAX(C.TotNumColli), TotPesoNetto = MAX(C.TotPesoNetto), TotPesoLordo = MAX(C.TotPesoLordo),  TotCubaggio = MAX(C.TotCubaggio) ");
                        sql.AppendFormat("FROM {0} L ", mPrelievoMaterialiTerzista.TabelleLinkEvasioneDocumenti.TableName);
                        sql.AppendFormat("INNER JOIN {0} C ON L.IdDoc = C.IdDoc ", "PASDocCoda");
                        sql.Append("WHERE L.IdDocRelationInfo = @IdDocRelationInfo ");
                        sql.Append("GROUP BY L.IdDoc) TMP");

                        DataParameters param = new DataParameters();
                        param.Add(new DataParameter("@IdDocRelationInfo", DataType.Int, datiTrasporto.IdDocRelationInfo));

                        // When the link table is not set, no query runs and the totals keep their
                        // earlier values.
                        db.ExecuteRead(t, sql.ToString(), param);

                        if (t.Rows.Count > 0)
                        {
                            datiTrasporto.TotaleNumeroColli = DataTableHelper.GetField<int>(t.Rows[0], "TotaleNumColli");
                            datiTrasporto.TotalePesoNetto = DataTableHelper.GetField<decimal>(t.Rows[0], "TotalePesoNetto");
                            datiTrasporto.TotalePesoLordo = DataTableHelper.GetField<decimal>(t.Rows[0], "TotalePesoLordo");
                            datiTrasporto.TotaleCubaggio = DataTableHelper.GetField<decimal>(t.Rows[0], "TotaleCubaggio");
                        }
                    }
                }
                else
                {
                    // Imballaggio Automatico con uno spostamento rispetto all'evento evQualcosaEseguiSimulazione
                    CalcolaImballaggiAutomatici(datiTrasporto, tempTableSlave);
                }
            }

            // The list is serialised for the client and the same instance becomes
            // DatiModificabili, so the head and tail compilation see these values.
            resultEntity.Data.Add("DatiCreazioneDocumentoPrelievoMaterialiTerzista", SerializeHelper.DataContractSerialize(datiModificabiliPerDocumento, false));
            mPrelievoMaterialiTerzista.DatiModificabili = datiModificabiliPerDocumento;
        }

        /// <summary>
        /// Automatic packaging totals are recomputed from zero as the sum of packages, weights and
        /// volume of the simulated rows of this document, found by IdDocRelationInfo.
        /// </summary>
        private void CalcolaImballaggiAutomatici(PrelievoMaterialiTerzistaDatiModificabili datiTrasporto, string simulazioneOrdiniRighe)
        {
            DataDB db = DataDBFactory.DBCreate();
            //Query elenco delle righe che compongono il documento riferito all'id del gruppo passato 
            StringBuilder sql = new StringBuilder();

            sql.AppendFormat("SELECT * FROM {0} ", simulazioneOrdiniRighe);
            sql.AppendFormat("WHERE IdDocRelationInfo = {0}", datiTrasporto.IdDocRelationInfo);

            List<RigaSimulazioneDocumentoPrelievoMaterialiTerzista> righe = db.ExecuteRead<List<RigaSimulazioneDocumentoPrelievoMaterialiTerzista>>(sql.ToString());

            //Aggiornare Totali
            datiTrasporto.TotaleNumeroColli = 0;
            datiTrasporto.TotalePesoNetto = 0;
            datiTrasporto.TotalePesoLordo = 0;
            datiTrasporto.TotaleCubaggio = 0;

            foreach (RigaSimulazioneDocumentoPrelievoMaterialiTerzista riga in righe)
            {
                datiTrasporto.TotaleNumeroColli += riga.NumeroColli;
                datiTrasporto.TotalePesoNetto += riga.PesoNetto;
                datiTrasporto.TotalePesoLordo += riga.PesoLordo;
                datiTrasporto.TotaleCubaggio += riga.Cubaggio;
            }
        }

        #endregion

        #endregion
    }
}
