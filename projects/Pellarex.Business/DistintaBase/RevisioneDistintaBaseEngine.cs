/*
 * Runs a wizard that applies one bulk revision to many bills of materials. The Impostazioni step
 * loads candidate bills into the Distinte temp table through a stored procedure. Leaving Selezioni
 * runs a dry pass that only records failures in a control list. Leaving ListaControllo repeats the
 * same pass for real, saving each bill that passes its checks. For every selected bill,
 * EseguiModificaDistinte reads the bill through a GestioneDistintaBaseEngine, deletes or rewrites
 * its matching link or phase rows, checks it, and writes a positive or negative outcome row. The
 * Entity flag ListaControllo and the outcome temp tables are shared by the steps, so PulisciEsito
 * must empty those tables before a new pass reuses them.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Engines;
using Pellarex.EstroAF.Factories;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Pellarex.Enum;

namespace Pellarex.DistintaBase
{
    /// <summary>
    /// Wizard engine for the bulk bill-of-materials revision. Its constructor is protected, so it
    /// can be called only from this class or a derived one, not with new from outside.
    /// </summary>
    public class RevisioneDistintaBaseEngine: WizardEngineBase
    {
        #region Variabili di classe

        /// <summary>
        /// Result shared by ToNextState, ToLastState and the helpers they call; each of those two
        /// methods replaces it with a fresh instance before filling it.
        /// </summary>
        private ResultEntity mResult;

        #endregion

        #region Costruzione protected

        protected RevisioneDistintaBaseEngine(string itemName)
            : base(itemName)
        {

        }

        #endregion

        #region Proprietà

        /// <summary>
        /// Cast dell'entità in quella dipendente dalla specifico motore
        /// </summary>
        protected RevisioneDistintaBaseEntity Entity
        {
            get
            {
                // The as cast yields null when mEntity is not a RevisioneDistintaBaseEntity, and
                // every member access through Entity would then throw, so the wizard entity must
                // be of that type.
                return mEntity as RevisioneDistintaBaseEntity;
            }
        }

        #endregion

        #region Metodi protected

        /// <summary>
        /// Loads the wizard entity and then fills in this engine's own defaults.
        /// </summary>
        protected override Pellarex.EstroAF.AbstractWizardEntity Read()
        {

            // The base read must come first: it assigns mEntity, which the Entity property casts,
            // so nothing below can use Entity before this assignment.
            mEntity = base.Read();

            // Dai parametri di azienda leggo la GestioneRevisioniDistintaBase
            ParametriAziendaDistintaBase parametriAziendaDistintaBase = AlbeTorCommon.GetParametriAziendaDistintaBase(AlbeTor);
            // The company-level revision setting is copied onto the entity each time the wizard
            // reads it, so a change in the parameters is seen the next time the wizard reads its
            // entity.
            Entity.GestioneRevisioni = parametriAziendaDistintaBase.GestioneRevisioni;

            //Abilito la checkbox che permette di visualizzare solo le distinte base valide
            Entity.ConsideraSoloDistinteValide = true;
            // Returns the same object that mEntity now refers to, seen through the typed property.
            return Entity;
        }

        /// <summary>
        /// Handles the jump to the last state, cleaning up according to the state being left.
        /// </summary>
        protected override ResultEntity ToLastState()
        {
            mResult = new ResultEntity();
            switch (Entity.CurrentState)
            {
                // Coming back from Simulazione or ListaControllo empties the outcome tables,
                // so a new run does not add to old rows.
                case "Selezioni":
                    // Nothing has been written to the outcome tables yet from Selezioni, so there
                    // is nothing to clear.
                    break;
                case "Simulazione":
                case "ListaControllo":
                    PulisciEsito();
                    break;
            }

            return mResult;
        }

        /// <summary>
        /// Going back to the first state does no cleanup; any outcome table rows remain until
        /// PulisciEsito runs.
        /// </summary>
        protected override ResultEntity ToFirstState()
        {
            return new ResultEntity();
        }

        /// <summary>
        /// Going to the previous state also leaves the outcome tables as they are; the Simulazione
        /// case has no action and the result is always empty.
        /// </summary>
        protected override ResultEntity ToPreviousState()
        {
            ResultEntity result = new ResultEntity();

            switch (Entity.CurrentState)
            {
                case "Simulazione":
                    break;
            }
            return result;
        }

        /// <summary>
        /// Advances the wizard: the action depends on the state being left, read from
        /// Entity.CurrentState before the framework moves on.
        /// </summary>
        protected override ResultEntity ToNextState()
        {
            mResult = new ResultEntity();
            mEntity.GetDataParameters(mEntity.CurrentState);
            // Order matters across steps: Impostazioni fills Distinte, Selezioni runs the dry pass
            // over the selected rows, and ListaControllo then runs the real pass on the same
            // selection.
            switch (Entity.CurrentState)
            {
                case "Impostazioni":
                    // Loads the candidate bills for the filters just entered; with no matches,
                    // EseguiRefresh adds a warning instead of the table.
                    EseguiRefresh(mResult, Entity.CurrentState);
                    break;
                // Dry pass: ListaControllo is set before PulisciEsito and EseguiModificaDistinte
                // because both the table creation and the outcome routing read that flag.
                case "Selezioni":
                    //Eseguo modifica in modalità lista di controllo
                    Entity.ListaControllo = true;
                    // Clears rows from any earlier pass so the control list shows only this run's
                    // failures.
                    PulisciEsito();
                    EseguiModificaDistinte(mResult);
                    break;
                case "ListaControllo":
                    // Real pass: with the flag false, bills that pass their checks are saved, and
                    // outcomes go to EsitoPositivo and EsitoNegativo instead of the control list.
                    // Those tables were already emptied when Selezioni was left.
                    Entity.ListaControllo = false;
                    EseguiModificaDistinte(mResult);
                    break;
                case "Filtri":
                    break;
            }

            return mResult;
        }

        /// <summary>
        /// Validates the wizard input. Only the Selezioni state is checked; Filtri and every other
        /// state return at once without adding messages.
        /// </summary>
        protected override void CheckEntity(MessageList messageList, WizardOperation operation)
        {
            switch (Entity.CurrentState)
            {
                case "Filtri":
                    return;
                case "Selezioni":
                    break;
                default:
                    return;
            }

            // Selection checks run only for a jump to the last state or a direct state button;
            // other operations from Selezioni add no messages here.
            if (operation == WizardOperation.LastState || operation == WizardOperation.GoToButton)
            {
                EseguiControlloSelezioni(messageList);               
            }
        }
        #endregion

        #region Metodi Privati

        /// <summary>
        /// Pulisco tutto ciò eventualmente pubblicato nello stato precedente
        /// </summary>
        private void PulisciEsito()
        {
            DataDB db = DataDBFactory.DBCreate();
            string sql;
            if (Entity.EsitoPositivo != null)
            {
                // Uses the T-SQL form of DELETE without FROM, which removes every row of the named
                // table.
                sql = string.Format("DELETE {0}", Entity.EsitoPositivo.TableName);
                db.ExecuteCommand(sql);
            }
            // The save outcome tables and ListaControlloNegativo are emptied here.
            if (Entity.ListaControlloNegativo != null)
            {
                sql = string.Format("DELETE {0}", Entity.ListaControlloNegativo.Master.TableName);
                db.ExecuteCommand(sql);
                sql = string.Format("DELETE {0}", Entity.ListaControlloNegativo.Slave.TableName);
                db.ExecuteCommand(sql);
            }
            if (Entity.EsitoNegativo != null)
            {
                sql = string.Format("DELETE {0}", Entity.EsitoNegativo.Master.TableName);
                db.ExecuteCommand(sql);
                sql = string.Format("DELETE {0}", Entity.EsitoNegativo.Slave.TableName);
                db.ExecuteCommand(sql);
            }
        }

        /// <summary>
        /// Leggi tabella distinte base
        /// </summary>
        /// <param name="result"></param>
        protected virtual ResultEntity EseguiRefresh(ResultEntity result, string currentSate)
        {
            // currentSate is passed on so LeggiDistinte builds the stored procedure parameters for
            // that wizard state.
            TempTable tabella = LeggiDistinte(currentSate);

            if (!tabella.IsEmpty)
            {
                result.Data.Add(tabella);
            }
            else
            {
                result.MessageList.Add(new MessageItem("Non è stata trovata nessuna Distinta Base per i filtri di ricerca impostati.", -1, MessageType.Warning));
                result.Data.Add("CurrentState", "Impostazioni");
            }


            return result;
        }

        /// <summary>
        /// Esegue i controlli selezioni in base al filtro impostato
        /// </summary>
        private void EseguiControlloSelezioni(MessageList messageList)
        {

            //CHECK DATI
            CheckRigheSelezionate(messageList);

            // The self-link check matters only when the modification replaces links, so other
            // modification types skip it.
            if (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.Sostituisci)
            {
                CheckSostituzioneRicorsiva(messageList);
            }


        }

        /// <summary>
        /// Creo la tabella di esito negativo
        /// </summary>
        /// <param name="result"></param>
        /// <returns></returns>
        private ResultEntity EseguiModificaDistinte(ResultEntity result)
        {
            // The negative table for the current mode must exist before any AddDocumentoNonCreato
            // call; the positive table is needed only by the real pass, which alone calls
            // AddDocumentoModificato.
            CreaTempTableListaDiControlloEsitoNegativo();

            if (!Entity.ListaControllo)
            {
                CreaTempTableEsitoPositivo();
            }


            StringBuilder sbDistinta = new StringBuilder();
            DataDB db = DataDBFactory.DBCreate();
            // Reads back only the rows of the Distinte temp table whose IsSelected equals 1, with
            // the fields mapped onto RigaRevisioneDistintaBase.
            sbDistinta.AppendFormat("SELECT IdDistinta, CodDistinta, IdRevisione, Descrizione, CodDepProvenienza, Provenienza, TipoValCostoPF FROM {0} ", Entity.Distinte.TableName);
            sbDistinta.AppendFormat("WHERE IsSelected = {0} ", 1);
            var  listaRigheRevisioneDistintaBase = db.ExecuteRead<List<RigaRevisioneDistintaBase>>(sbDistinta.ToString());
            

            // With no selected rows no bill is touched, but GeneraEsito still runs, so the step
            // still returns whatever outcome tables exist.
            if (listaRigheRevisioneDistintaBase.Count > 0) //Controllo se ci sono distinte selezionate sulle quali operare
            {
                GestioneDistintaBaseEngine gestioneDistintaBaseEngine = null;
                // The engine that loads and saves each bill depends on the bill kind; any value
                // not listed falls back to the plain GestioneDistintaBase engine.
                switch (Entity.TipoDistinta)
                {
                    case TipoDistintaBase.DistintaBase: gestioneDistintaBaseEngine = CreateEngine<GestioneDistintaBaseEngine>("GestioneDistintaBase"); break;
                    case TipoDistintaBase.DistintaBaseKit: gestioneDistintaBaseEngine = CreateEngine<GestioneDistintaBaseEngine>("GestioneDistintaBaseKit"); break;
                    case TipoDistintaBase.DistintaBaseBundle: gestioneDistintaBaseEngine = CreateEngine<GestioneDistintaBaseEngine>("GestioneDistintaBaseBundle"); break;
                    default: gestioneDistintaBaseEngine = CreateEngine<GestioneDistintaBaseEngine>("GestioneDistintaBase"); break;
                }

                GestioneDistintaBaseEngine gestioneDistintaBaseDistintaBaseEngine = CreateEngine<GestioneDistintaBaseEngine>("GestioneDistintaBase");
                foreach (RigaRevisioneDistintaBase rigaRevisioneDistintaBase in listaRigheRevisioneDistintaBase)
                {
                    // Reads the full bill by its Id. When the read returns null the bill is
                    // skipped, and it gets neither a positive nor a negative outcome row.
                    GestioneDistintaBaseEntity gestioneDistintaBaseEntity = gestioneDistintaBaseEngine.ExecuteRead<GestioneDistintaBaseEntity>(rigaRevisioneDistintaBase.IdDistinta, false); //Leggo la distinta base tramite l'Id

                    if (gestioneDistintaBaseEntity != null) //Distinta base letta
                    {                        
                        // The loaded card is flagged as Modified before any row is changed and
                        // before the check and update below run.
                        gestioneDistintaBaseEntity.EntityState = CardEntityState.Modified;
                        gestioneDistintaBaseEntity.FromManutenzioneDistintaBase = true; //overwrite messaggio negativo relativo a vecchia distinta andata a buon fine in update flag allarme aggiornamento distintaBase              

                        if (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.Sostituisci)
                        {
                            List<RigaLegameDistintaBase> listaRigaLegameDistintaBase;

                            // DistintaDaFase rows are matched by child type and code only. Other
                            // rows must also match the child revision, where 0 counts as 1: an
                            // IdRevisioneCodiceFiglio of 0 matches rows with
                            // IdRevisioneSemilavorato 1, and 3 matches 3.
                            if (Entity.TipoFiglio == TipoRigaLegameDistintaBase.DistintaDaFase) //Riga fittizia di accodamento
                            {
                                listaRigaLegameDistintaBase = gestioneDistintaBaseEntity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.TipoFiglio == Entity.TipoFiglio && a.CodiceFiglio == Entity.CodiceFiglio).ToList();
                            }
                            else
                            {
                                listaRigaLegameDistintaBase = gestioneDistintaBaseEntity.GetRigheLegami<RigaLegameDistintaBase>().Where(a => a.TipoFiglio == Entity.TipoFiglio && a.CodiceFiglio == Entity.CodiceFiglio && a.IdRevisioneSemilavorato == (Entity.IdRevisioneCodiceFiglio == 0 ? 1 : Entity.IdRevisioneCodiceFiglio)).ToList();
                            }


                            // Deletion only flags each matching row as Deleted; the rows stay in
                            // the bill's collection and their data is left as it is.
                            if (Entity.TipoOperazione == TipoOperazioneRevisioneDistintaBase.Cancellazione)
                            {
                                //Non devo toccare i dati del figlio perchè non cambio il contenuto
                                listaRigaLegameDistintaBase.ForEach(a => a.State = EntityState.Deleted);
                            }
                            else if (Entity.TipoOperazione == TipoOperazioneRevisioneDistintaBase.Modifica)
                            {
                                // The replacement article is looked up once per bill; its
                                // description is used only by the Sostituisci branch below.
                                ProdottiArticoli prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(AlbeTor, Entity.CodiceFiglioSostituzione);

                                foreach (RigaLegameDistintaBase rigaLegameDistintaBase in listaRigaLegameDistintaBase)
                                {
                                    // In Modifica mode the row keeps its child type, and its data
                                    // is reloaded from the replacement code through
                                    // SetRigaLegamiDistintaBase.
                                    if (Entity.TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.Modifica) //Gestione Riga Materiali
                                    {
                                        //Non cambio il tipofiglio se TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.Modifica --> Non è più modificabile lo articolo non lo cambiano

                                        if (Entity.MantieniDatiQuantita)//Se ho spuntato l'opzine mantieni quantità metto nei campi da mantenere i valori attuali
                                        {
                                            // The values live on Entity.DatiDaMantenere and are
                                            // overwritten for each row, so capture, reload and
                                            // restore must stay in this order within one
                                            // iteration. Each row thus gets back its own
                                            // quantities whatever SetRigaLegamiDistintaBase
                                            // assigns.
                                            Entity.DatiDaMantenere.TipoQuantita = rigaLegameDistintaBase.TipoQuantita;
                                            Entity.DatiDaMantenere.UnitaMisura = rigaLegameDistintaBase.UnitaMisura;
                                            Entity.DatiDaMantenere.Quantita = rigaLegameDistintaBase.Quantita;
                                            Entity.DatiDaMantenere.QuantitaPercentuale = rigaLegameDistintaBase.QuantitaPercentuale;
                                            Entity.DatiDaMantenere.Coefficiente = rigaLegameDistintaBase.Coefficiente;
                                        }
                                        
                                        // Finished products, products and Tutti are looked up by
                                        // type and code only. Bills and semi-finished goods below
                                        // also need IdRevisioneSostituzione, and any other type
                                        // reloads the row with a null result.
                                        if (Entity.TipoFiglioSostituzione == TipoRigaLegameDistintaBase.ProdottoFinito || Entity.TipoFiglioSostituzione == TipoRigaLegameDistintaBase.Prodotto || Entity.TipoFiglioSostituzione == TipoRigaLegameDistintaBase.Tutti)
                                        {
                                            RigaLegameDistintaBaseResult rigaLegameDistintaBaseResult = AlbeTorDistintaBase.GetRigaLegameDistintaBaseResult(AlbeTor, Entity.TipoFiglioSostituzione, Entity.CodiceFiglioSostituzione);
                                            gestioneDistintaBaseEntity.SetRigaLegamiDistintaBase(rigaLegameDistintaBase, rigaLegameDistintaBaseResult);
                                        }
                                        else if (Entity.TipoFiglioSostituzione == TipoRigaLegameDistintaBase.DistintaBase || Entity.TipoFiglioSostituzione == TipoRigaLegameDistintaBase.Semilavorato)
                                        {
                                            RigaLegameDistintaBaseResult rigaLegameDistintaBaseResult = AlbeTorDistintaBase.GetRigaLegameDistintaBaseResult(AlbeTor, Entity.TipoFiglioSostituzione, Entity.CodiceFiglioSostituzione, Entity.IdRevisioneSostituzione);
                                            gestioneDistintaBaseEntity.SetRigaLegamiDistintaBase(rigaLegameDistintaBase, rigaLegameDistintaBaseResult);
                                        }
                                        else
                                        {
                                            gestioneDistintaBaseEntity.SetRigaLegamiDistintaBase(rigaLegameDistintaBase, null);
                                        }


                                        // Writes back the quantity fields captured from this same
                                        // row, so the reload changes the linked item but not its
                                        // quantities.
                                        if (Entity.MantieniDatiQuantita)//Reimposto vecchi valori
                                        {
                                            rigaLegameDistintaBase.TipoQuantita = Entity.DatiDaMantenere.TipoQuantita;
                                            rigaLegameDistintaBase.UnitaMisura = Entity.DatiDaMantenere.UnitaMisura;
                                            rigaLegameDistintaBase.Quantita = Entity.DatiDaMantenere.Quantita;
                                            rigaLegameDistintaBase.QuantitaPercentuale = Entity.DatiDaMantenere.QuantitaPercentuale;
                                            rigaLegameDistintaBase.Coefficiente = Entity.DatiDaMantenere.Coefficiente;
                                        }

                                        if (rigaLegameDistintaBase.Extensions != null)//Questo if è spostato qui perchè non fa vedere entity"inconsistente)
                                        {
                                            //Gestione in base ai valori di default
                                            foreach (FieldColumnInfo fieldCol in rigaLegameDistintaBase.Extensions.Definitions)
                                            {
                                                // Every extension field is reset to the default for
                                                // its column type. Extension values are therefore
                                                // never kept, even when MantieniDatiQuantita is set.
                                                rigaLegameDistintaBase.Extensions[fieldCol.Name] = DBHelper.GetDefaultValue(fieldCol.ColumnType);
                                            }
                                        }


                                    }
                                    else if (Entity.TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.Sostituisci)
                                    {
                                        // Sostituisci rewrites the child identity in place: type,
                                        // code, description from the article lookup, and revision.
                                        // Quantities and extensions are not touched.
                                        rigaLegameDistintaBase.TipoFiglio = Entity.TipoFiglioSostituzione;
                                        rigaLegameDistintaBase.CodiceFiglio = Entity.CodiceFiglioSostituzione;
                                        rigaLegameDistintaBase.Descrizione = prodottiArticoli.Descrizione;
                                        rigaLegameDistintaBase.IdRevisioneSemilavorato = Entity.IdRevisioneSostituzione;

                                        // Only a semi-finished child needs the Id of its own bill,
                                        // fetched for the replacement code and revision.
                                        if (Entity.TipoFiglioSostituzione == TipoRigaLegameDistintaBase.Semilavorato)
                                        {
                                            RigaLegameDistintaBaseResult rigaLegameDistintaBaseResult = AlbeTorDistintaBase.GetRigaLegameDistintaBaseResult(AlbeTor, Entity.TipoFiglioSostituzione, Entity.CodiceFiglioSostituzione, Entity.IdRevisioneSostituzione);
                                            rigaLegameDistintaBase.IdDistintaSemilavorato = rigaLegameDistintaBaseResult.IdDistintaSemilavorato;
                                        }
                                    }
                                }


                            }
                        }
                        else if (Entity.TipoModifica == TipoModificaRevsioneDistinaBase.Bom)
                        {
                            // Bom mode works on phase rows, matched by phase type and code,
                            // instead of link rows.
                            List<RigaFaseDistintaBase> listaRigaFaseDistintaBase = gestioneDistintaBaseEntity.GetRigheFasi<RigaFaseDistintaBase>().Where(a => a.TipoFase == Entity.TipoFase && a.CodiceFase == Entity.CodiceFase).ToList();

                            if (Entity.TipoOperazione == TipoOperazioneRevisioneDistintaBase.Cancellazione)
                            {
                                //Non devo toccare i dati della fase perchè non cambio il contenuto
                                listaRigaFaseDistintaBase.ForEach(a => a.State = EntityState.Deleted);
                            }
                            else if (Entity.TipoOperazione == TipoOperazioneRevisioneDistintaBase.Modifica)
                            {
                                foreach (RigaFaseDistintaBase rigaFaseDistintaBase in listaRigaFaseDistintaBase)
                                {
                                    if (Entity.TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.Modifica)
                                    {
                                        if (Entity.MantieniDatiQuantita)
                                        {
                                            // Phase quantity and unit are captured only when both
                                            // the old and the new phase are Operativa; for any
                                            // other pair the reload values stand.
                                            if (Entity.TipoFase == TipoFaseProduzione.Operativa && Entity.TipoFaseSostituzione == TipoFaseProduzione.Operativa)
                                            {
                                                Entity.DatiDaMantenere.UnitaMisura = rigaFaseDistintaBase.UnitaMisura;
                                                Entity.DatiDaMantenere.Quantita = rigaFaseDistintaBase.Quantita;
                                            }
                                        }

                                        // Only these four replacement phase types reload the row
                                        // from the phase lookup, with the company base currency.
                                        // For other types the row keeps its data apart from the
                                        // extension reset below.
                                        if (Entity.TipoFaseSostituzione == TipoFaseProduzione.MayLavoroEsterno || Entity.TipoFaseSostituzione == TipoFaseProduzione.Unificata || Entity.TipoFaseSostituzione == TipoFaseProduzione.Operativa || Entity.TipoFaseSostituzione == TipoFaseProduzione.Sfrido)
                                        {
                                            RigaFaseDistintaBaseResult rigaFaseDistintaBaseResult = AlbeTorDistintaBase.GetRigaFaseDistintaBaseResult(AlbeTor, Entity.TipoFaseSostituzione, Entity.CodiceFaseSostituzione);
                                            gestioneDistintaBaseEntity.SetRigaFasiDistintaBase(rigaFaseDistintaBase, rigaFaseDistintaBaseResult, AlbeTorCommon.GetParametriAzienda(AlbeTor).ValutaBase);
                                        }

                                        // Quantita is restored under the same
                                        // Operativa-to-Operativa condition used for the capture.
                                        if (Entity.MantieniDatiQuantita && Entity.TipoFase == TipoFaseProduzione.Operativa && Entity.TipoFaseSostituzione == TipoFaseProduzione.Operativa)
                                        {
                                            rigaFaseDistintaBase.Quantita = Entity.DatiDaMantenere.Quantita;
                                        }

                                        if (rigaFaseDistintaBase.Extensions != null)
                                        {
                                            foreach (FieldColumnInfo fieldCol in rigaFaseDistintaBase.Extensions.Definitions)
                                            {
                                                // As for links, phase extension fields are reset to
                                                // their column-type defaults after the reload.
                                                rigaFaseDistintaBase.Extensions[fieldCol.Name] = DBHelper.GetDefaultValue(fieldCol.ColumnType);
                                            }
                                        }

                                    }
                                    else if (Entity.TipoSostituzione == TipoSostituzioneRevisioneDistintaBase.Sostituisci)
                                    {
                                        // Phase replacement changes only type and code; every
                                        // other field of the row stays as it was.
                                        rigaFaseDistintaBase.TipoFase = Entity.TipoFaseSostituzione;
                                        rigaFaseDistintaBase.CodiceFase = Entity.CodiceFaseSostituzione;
                                    }
                                }
                            }
                        }

                        gestioneDistintaBaseEntity.WarningOff = !Entity.WarningBloccanti; //Negazione perchè se il dato è false allora vuol dire che c'è la spunta sul check bloccante e quindi devo eseguire anche con i warning
                        // When IncrementaRevisione is set, the GestioneDistintaBase engine is
                        // asked to save the bill as a new revision.
                        gestioneDistintaBaseEntity.NuovaRevisione = Entity.IncrementaRevisione;
                        // The bill is checked in both passes, so the dry pass reports the same
                        // errors and warnings the real pass would meet.
                        MessageList messageList = gestioneDistintaBaseEngine.ExecuteCheckEntity();

                        // A bill counts as passed only if it is validated and has no error
                        // messages. Passed bills are saved and listed as positive only in the real
                        // pass; in the dry pass they leave no row at all.
                        if (gestioneDistintaBaseEntity.IsValidated && !messageList.HasErrors)
                        {
                            if (!Entity.ListaControllo)
                            {
                                gestioneDistintaBaseEngine.ExecuteUpdate();
                                AddDocumentoModificato(gestioneDistintaBaseEntity);
                            }

                        }
                        else
                        {
                            // Failed bills go to the negative table of the current mode, with
                            // every message from the check, warnings included.
                            AddDocumentoNonCreato(gestioneDistintaBaseEntity, messageList);
                        }
                    }

                }
            }


            // Publishes the outcome tables for the current mode, even when no bill was processed.
            GeneraEsito(result);

            return result;
        }

        /// <summary>
        /// Leggi tabella distinte
        /// </summary>
        /// <returns></returns>
        protected virtual TempTable LeggiDistinte(string currentSate)
        {  
            DataParameters dataParameters = Entity.GetDataParameters(currentSate);
            // CodBetween works out the article code range from the DistintaBaseDa and
            // DistintaBaseA bounds, using the length declared on the DistintaBaseDa property and
            // the CodArt column of MAGAnagraficaArticoli.
            List<string> tipoCodiceCommessa = CreateDataLayer<UtilityGestionaleDataLayer>("UtilityGestionaleDataLayer").CodBetween(Entity.DistintaBaseDa,Entity.DistintaBaseA, EntityHelper.GetStringLenFromAttribute(Entity,"DistintaBaseDa") , true,"MAGAnagraficaArticoli", "CodArt");
       
            // The range parameters are added only when CodBetween returns values, taking the first
            // as the lower and the second as the upper bound; with an empty list the procedure
            // gets neither parameter.
            if (tipoCodiceCommessa.Count > 0)
            {
                dataParameters.Add(new DataParameter("@DistintaBaseDa", DataType.String, tipoCodiceCommessa[0]));
                dataParameters.Add(new DataParameter("@DistintaBaseA", DataType.String, tipoCodiceCommessa[1]));
            }

            // Only the date part of the application date is passed, so the time of day never
            // affects the procedure.
            dataParameters.Add(new DataParameter("@DataCalcolo", DataType.Date, UserContext.Current.DataApplicazione.Date));

            // The temp table is registered under the name Distinte, the table that
            // EseguiModificaDistinte and both selection checks query later.
            return CreateTempTableSP<RigaRevisioneDistintaBase>("Distinte", "PRDRevisioneDistintaBase",
                                                                    dataParameters, "CodDistinta");
        }

        /// <summary>
        /// Controllo se nella Revisione selezionata ci sono righe selezionate
        /// </summary>
        /// <param name="messageList"></param>
        /// <returns></returns>
        private MessageList CheckRigheSelezionate(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtDati = new DataTable();


            // Any non-zero value counts as selected here; only the existence of a row matters, not
            // its content.
            string sql = String.Format("SELECT IsSelected FROM {0} WHERE IsSelected <> {1}", Entity.Distinte.TableName, 0);
            db.ExecuteRead(dtDati, sql);

            if (dtDati.Rows.Count == 0)
            {
                messageList.Add(new MessageItem("Non ci sono righe selezionate. Occorre selezionare almeno una riga.", -1, MessageType.Warning));
            }

            return messageList;
        }

        /// <summary>
        /// Questo controllo evita che si inserisca il legame di un codice dentro se stesso come modifica dei codice in padre e modifica del codice in figlio
        /// </summary>
        /// <param name="messageList"></param>
        /// <returns></returns>
        private MessageList CheckSostituzioneRicorsiva(MessageList messageList)
        {
            DataDB db = DataDBFactory.DBCreate();
            DataTable dtDati = new DataTable();


            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT CodDistinta FROM {0} ", Entity.Distinte.TableName);
            sql.Append("WHERE IsSelected <> @IsSelected ");
            sql.Append("AND CodDistinta = @CodDistinta ");

            DataParameters dbParams = new DataParameters();
            // Parameters carry the values here, so the replacement code is never concatenated into
            // the SQL text; only the temp table name is inserted with AppendFormat.
            dbParams.Add(new DataParameter("@IsSelected", DataType.Int, TempTableColumnIsSelected.Unselected));
            dbParams.Add(new DataParameter("@CodDistinta", DataType.String, Entity.CodiceFiglioSostituzione));

            db.ExecuteRead(dtDati, sql.ToString(), dbParams);

            if (dtDati.Rows.Count > 0)
            {
                foreach (DataRow dr in dtDati.Rows)
                {
                    messageList.Add(new MessageItem("Nella Distinta Base {0} non è possibile inserire il legame {1}.", -1, MessageType.Warning, dr.GetField<string>("CodDistinta"), Entity.CodiceFiglioSostituzione));
                }
                
            }

            return messageList;
        }

        /// <summary>
        /// inserisce una riga di documento che mi serve per enumerare il numero di documenti processati, 
        /// sarà poi presente nella tabella di esito positivo
        /// </summary>
        /// <param name="distintaBase"></param>
        private void AddDocumentoModificato(GestioneDistintaBaseEntityBase distintaBase)
        {
            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdDistinta", DataType.Int, distintaBase.IdDistinta));
            dataParameters.Add(new DataParameter("@CodDistinta", DataType.String, distintaBase.CodiceDistinta));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, distintaBase.Descrizione));
            dataParameters.Add(new DataParameter("@Revisione", DataType.Int, distintaBase.IdRevisione));

            DataDB dataDB = DataDBFactory.DBCreate();

            string fields = "@IdDistinta, @CodDistinta, @Descrizione, @Revisione";

            // The table name comes from the engine's own temp table, while every value is passed
            // as a parameter.
            string sql = "INSERT INTO " + Entity.EsitoPositivo.TableName + " (IdDistinta, CodDistinta, Descrizione, IdRevisione) VALUES (" + fields + ")";
            dataDB.ExecuteCommand(sql, dataParameters);
        }

        /// <summary>
        /// inserisce una riga di documento che mi serve per enumerare il numero di documenti processati, 
        /// sarà poi presente nel 1N test1Agg della tabella di esito negativo
        /// </summary>
        /// <param name="distintaBase"></param>
        private void AddDocumentoNonCreato(GestioneDistintaBaseEntityBase distintaBase, MessageList messageList)
        {
            DataDB dataDB = DataDBFactory.DBCreate();

            DataParameters dataParameters = new DataParameters();
            dataParameters.Add(new DataParameter("@IdDistinta", DataType.Int, distintaBase.IdDistinta));
            dataParameters.Add(new DataParameter("@CodDistinta", DataType.String, distintaBase.CodiceDistinta));
            dataParameters.Add(new DataParameter("@Descrizione", DataType.String, distintaBase.Descrizione));
            dataParameters.Add(new DataParameter("@Revisione", DataType.Int, distintaBase.IdRevisione));

            string sql;
            string fields;

            string tableNameTestaEsito = string.Empty;
            string tableNameRigaEsito = string.Empty;

            // The flag chosen here must match the one used when the tables were created, because
            // the table for the other mode may still be null.
            if (Entity.ListaControllo)
            {
                tableNameTestaEsito = Entity.ListaControlloNegativo.Master.TableName;
                tableNameRigaEsito = Entity.ListaControlloNegativo.Slave.TableName;
            }
            else
            {
                tableNameTestaEsito = Entity.EsitoNegativo.Master.TableName;
                tableNameRigaEsito = Entity.EsitoNegativo.Slave.TableName;
            }

            fields = "@IdDistinta, @CodDistinta, @Descrizione, @Revisione";

            // The master row is written before the detail rows that refer to it through
            // IdDistinta, the key of the one-to-many relation.
            sql = "INSERT INTO " + tableNameTestaEsito + " (IdDistinta, CodDistinta, Descrizione, IdRevisione) VALUES (" + fields + ")";
            dataDB.ExecuteCommand(sql, dataParameters);

            foreach (MessageItem messageItem in messageList)
            {
                dataParameters = new DataParameters();
                dataParameters.Add(new DataParameter("@IdDistinta", DataType.Int, distintaBase.IdDistinta));
                dataParameters.Add(new DataParameter("@errore", DataType.String, messageItem.Text));
                // The message type is stored as its numeric enum value, converted to a 16-bit
                // integer.
                dataParameters.Add(new DataParameter("@tipoErrore", DataType.Int, Convert.ToInt16(messageItem.Type)));

                fields = "@IdDistinta, @errore, @tipoErrore";

                sql = "INSERT INTO " + tableNameRigaEsito + " (IdDistinta, Errore, TipoErrore) VALUES (" + fields + ")";
                dataDB.ExecuteCommand(sql, dataParameters);
            }
        }

        /// <summary>
        /// Creates the positive outcome table once; later passes find it non-null and reuse it
        /// after PulisciEsito has emptied it.
        /// </summary>
        private void CreaTempTableEsitoPositivo()
        {

            if (Entity.EsitoPositivo == null)
            {
                // SELECT INTO with WHERE 0 = 1 copies only the column shape, so the new table
                // starts empty with the columns IdDistinta, CodDistinta, Descrizione and
                // IdRevisione.
                string testaSQL = "SELECT CAST(0 As Int) As IdDistinta, REPLICATE(25, '') AS CodDistinta, REPLICATE(50, '') AS Descrizione, CAST(0 As Int) As IdRevisione INTO " + TempTablePlaceHolder + " WHERE 0 = 1 ";

                Entity.EsitoPositivo = CreateTempTable<TestaEsitoPositivoRevisioneDistintaBase>("EsitoPositivo", testaSQL);
            }

        }

        /// <summary>
        /// Creates the master and detail pair for the current mode only, each at most once; the two
        /// modes keep separate tables.
        /// </summary>
        private void CreaTempTableListaDiControlloEsitoNegativo()
        {
            // Master shape: one row per failed bill, with the same columns as the positive table.
            string testA1NSQL = "SELECT CAST(0 As Int) As IdDistinta, REPLICATE(25, '') AS CodDistinta, REPLICATE(50, '') AS Descrizione, CAST(0 As Int) As IdRevisione INTO " + TempTablePlaceHolder + " WHERE 0 = 1";

            // Detail shape: one row per message, holding the bill Id, the text and the numeric
            // type.
            string test1NSQL = "SELECT CAST(0 As Int) As IdDistinta, REPLICATE(200, '') AS Errore, CAST(0 As Int) As TipoErrore INTO " + TempTablePlaceHolder + " WHERE 0 = 1";

            if (Entity.ListaControllo)
            {
                if (Entity.ListaControlloNegativo == null)
                {
                    // The PropertyRelation joins the detail rows to their master through
                    // IdDistinta on both sides.
                    Entity.ListaControlloNegativo = CreateTempTable1N<TestaEsitoNegativoRevisioneDistintaBase, RigaEsitoNegativoRevisioneDistintaBase>("ListaControlloNegativo", testA1NSQL, test1NSQL, new PropertyRelation(
                    "IdDistinta", "IdDistinta", DataType.Int));
                }
            }
            else
            {
                if (Entity.EsitoNegativo == null)
                {
                    Entity.EsitoNegativo = CreateTempTable1N<TestaEsitoNegativoRevisioneDistintaBase, RigaEsitoNegativoRevisioneDistintaBase>("EsitoNegativo", testA1NSQL, test1NSQL, new PropertyRelation(
                    "IdDistinta", "IdDistinta", DataType.Int));
                }
            }
        }

        /// <summary>
        /// Refreshes and adds to the result the outcome tables for the current mode. The dry pass
        /// returns only the control list; the real pass returns the positive table and then the
        /// negative one. Tables that were never created are skipped.
        /// </summary>
        protected void GeneraEsito(ResultEntity resultEntity)
        {
            if (Entity.ListaControllo)
            {
                if (Entity.ListaControlloNegativo != null)
                {
                    // Refresh comes before Add, so the tables handed back reflect the rows
                    // inserted during this pass.
                    Refresh(Entity.ListaControlloNegativo);
                    resultEntity.Data.Add(Entity.ListaControlloNegativo);
                }
            }
            else
            {
                if (Entity.EsitoPositivo != null)
                {
                    Refresh(Entity.EsitoPositivo);
                    resultEntity.Data.Add(Entity.EsitoPositivo);
                }
                if (Entity.EsitoNegativo != null)
                {
                    Refresh(Entity.EsitoNegativo);
                    resultEntity.Data.Add(Entity.EsitoNegativo);
                }
            }
        }
        #endregion
    }
}
