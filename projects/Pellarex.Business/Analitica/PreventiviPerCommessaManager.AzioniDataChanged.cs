/*
 * Routes user input on a job-quote form into changes on the quote entity and on field editability.
 * OnAction handles custom commands: it opens the order-generation wizards, runs recalculations,
 * imports and exports, toggles between lead and client, and unlocks the quote. OnAfterAction then
 * sets which fields are read-only after insert, duplicate, template or modify. OnDataChanged
 * reacts to header property edits by reading registry, VAT, declaration-of-intent and job data
 * through the AlbeTor helpers and copying it into Entity. OnDataSlaveChanged handles edits inside
 * the SAL rows and the sixteen cost/revenue detail collections, keeping detail rows tied to their
 * SAL row and the totals up to date.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Linq;
using Pellarex.Enum;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Gestisce le interazioni tra la UI e il server per l'entità PreventiviPerCommessaEntity. Deve ereditare da PreventivazioneManagerBase.
    /// </summary>
    public partial class PreventiviPerCommessaManager : PreventivazioneManagerBase
    {
        /// <summary>
        /// Per gestire gli Actions personalizzati
        /// </summary>
        /// <param name="action">Codice dell'action</param>
        protected override void OnAction(string action)
        {
            // The base manager handles the action first, and only then do the custom codes below
            // run. Any code not listed in the switch gets nothing beyond the base handling.
            base.OnAction(action);

            switch (action)
            {
                // Both wizard cases copy the same four header fields (registry id, quote number,
                // registration date and quote class) into a parameters object, so the wizard opens
                // on this quote. Only the parameter type and the wizard name passed to ShowWizard
                // differ between the two cases.
                case "GenerazioneOrdiniFatturazione":
                    ParametriAperturaGenerazioneOrdiniFatturazionePreventivi parametriApertura = new ParametriAperturaGenerazioneOrdiniFatturazionePreventivi();
                    parametriApertura.IdAnagrafica = Entity.IdAnagrafica;
                    parametriApertura.NumeroPreventivo = Entity.NumeroPreventivo;
                    parametriApertura.DataRegistrazione = Entity.DataRegistrazione;
                    parametriApertura.ClassePreventivo = Entity.ClassePreventivo;
                    ClientCommand.ShowWizard("GenerazioneOrdiniFatturazionePreventivi", null, parametriApertura);
                    break;
                case "GenerazioneOrdiniProduzione":
                    ParametriAperturaGenerazioneOrdiniProduzionePreventivi parametriAperturaOP = new ParametriAperturaGenerazioneOrdiniProduzionePreventivi();
                    parametriAperturaOP.IdAnagrafica = Entity.IdAnagrafica;
                    parametriAperturaOP.NumeroPreventivo = Entity.NumeroPreventivo;
                    parametriAperturaOP.DataRegistrazione = Entity.DataRegistrazione;
                    parametriAperturaOP.ClassePreventivo = Entity.ClassePreventivo;
                    ClientCommand.ShowWizard("GeneraOrdiniProduzionePreventivi", null, parametriAperturaOP);
                    break;
                // Both recalculation commands delegate to methods defined elsewhere in this class
                // and do no other work here.
                case "RicalcolaRighe":
                    EseguiRicalcoloRighe();
                    break;
                case "RicalcolaRigheRicavo":
                    EseguiRicalcoloRigheRicavo();
                    break;
                // Flips the registry type: Lead becomes Cliente, and any other value becomes Lead.
                // The view name is then set again, so the registry field looks up the matching
                // kind of record.
                case "LeadsCliente":
                    if (Entity.TipoAnagrafica == TipoAnagrafica.Lead)
                        Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
                    else
                        Entity.TipoAnagrafica = TipoAnagrafica.Lead;

                    ImpostaViewNameAnagraficaPreventivo();
                    break;
                // Spreadsheet import and template export are handled entirely by the called
                // methods.
                case "CMImportXls":
                    ImportaPreventiviPerCommessaDaXls();
                    break;
                case "CMExportTemplateXls":
                    EsportaTemplateDistintaBaseDaXls();
                    break;
                // Unlocking forces the state back to InStudio and makes the state field editable
                // again. AbilitaCampi then recomputes which fields are enabled for that state.
                case "SbloccaPreventivo":
                    Entity.StatoAvanzamento = StatoAvanzamentoPreventivo.InStudio;
                    StatoAvanzamento.IsReadOnly = false;
                    AbilitaCampi();
                    break;
            }
        }

        /// <summary>
        /// Per gestire i nostri action
        /// </summary>
        /// <param name="action">Codice dell'action</param>
        protected override void OnAfterAction(string action)
        {
            // The base handling runs first, so the read-only flags set below win over whatever the
            // base manager sets for these actions.
            base.OnAfterAction(action);

            switch (action)
            {
                // Records that are not yet saved (insert, duplicate, template) keep both the quote
                // number and the progress state editable.
                case "Insert":
                case "Duplicate":
                case "SelectTemplate":
                    NumeroPreventivo.IsReadOnly = false;
                    StatoAvanzamento.IsReadOnly = false;
                    break;

                // On Modify, a blank number takes NumeroDocumentoProposto before the number field
                // is locked. The number is never editable in modify mode.
                case "Modify":

                    if (string.IsNullOrWhiteSpace(Entity.NumeroPreventivo))
                    {
                        Entity.NumeroPreventivo = Entity.NumeroDocumentoProposto;
                    }

                    NumeroPreventivo.IsReadOnly = true;

                    // A Definitivo quote keeps its state locked. Any other state leaves the field
                    // editable, so it can still be moved forward.
                    if (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo)
                    {
                        StatoAvanzamento.IsReadOnly = true;
                    }
                    else
                    {
                        StatoAvanzamento.IsReadOnly = false;
                    }

                    break;
            }
        }

        /// <summary>
        /// Per gestire i nostri data changed
        /// </summary>
        /// <param name="e">Informazioni sul data changed</param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Runs the base handling before the property-specific cases. Properties not listed
            // here get no extra handling.
            base.OnDataChanged(e);

            switch (e.Property)
            {
                // Only a positive id triggers the lookups, so clearing the registry (id 0) leaves
                // the copied data as it was. A Lead type reads the Leads registry, and any other
                // type reads the Cliente registry.
                case "IdAnagrafica":

                    if (Entity.IdAnagrafica > 0)
                    {
                        AnagraficaOperativa anagraficaOperativa = AlbeTorCommon.GetAnagraficaOperativa(mServerCommand.AlbeTor, Entity.TipoAnagrafica == TipoAnagrafica.Lead ? TipoAnagraficaOperativa.Leads : TipoAnagraficaOperativa.Cliente, Entity.IdAnagrafica);

                        // The VAT rate is fetched only when the registry record is valid and has a
                        // VAT code. Otherwise SetAnagrafica receives null for the rate.
                        AliquotaIva aliquotaIva = null;
                        if (anagraficaOperativa.IsValid && !string.IsNullOrWhiteSpace(anagraficaOperativa.AliquotaIva))
                        {
                            aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, anagraficaOperativa.AliquotaIva);
                        }

                        Entity.SetAnagrafica(anagraficaOperativa, aliquotaIva, true);

                        // Leads never carry a declaration of intent. For clients, the declaration
                        // valid at DataRegistrazione is looked up. In both fallback branches the
                        // same three fields are reset: id 0, empty exemption code and 0.00 rate.
                        if (Entity.TipoAnagrafica != TipoAnagrafica.Lead)
                        {
                            DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(mServerCommand.AlbeTor, TipoAnagrafica.Cliente, Entity.IdAnagrafica, Entity.DataRegistrazione);
                            if (dichiarazioneIntento.IsValid)
                            {
                                Entity.IdDichiarazione = dichiarazioneIntento.IdDichiarazione;

                                // The declaration's own VAT code, when present, is turned into an
                                // AliquotaIva for SetDichiarazioneIntento. A blank code passes
                                // null instead.
                                AliquotaIva aliquotaDich = null;
                                if (!string.IsNullOrWhiteSpace(dichiarazioneIntento.Iva))
                                {
                                    aliquotaDich = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, dichiarazioneIntento.Iva);
                                }

                                Entity.SetDichiarazioneIntento(dichiarazioneIntento, aliquotaDich);
                            }
                            else
                            {
                                Entity.IdDichiarazione = 0;
                                Entity.CodiceIvaEsente = string.Empty;
                                Entity.AliquotaIvaEsente = 0.00m;
                            }
                        }
                        else
                        {
                            Entity.IdDichiarazione = 0;
                            Entity.CodiceIvaEsente = string.Empty;
                            Entity.AliquotaIvaEsente = 0.00m;
                        }
                    }                    
                    break;
                // A new quote class changes the numbering, but only while the entity is still in
                // Added state. A saved quote keeps the number it already has.
                case nameof(PreventiviPerCommessaEntity.ClassePreventivo):
                    if (Entity.EntityState == CardEntityState.Added)
                    {
                        Entity.NumeroPreventivo = GetNumeroDocumento();
                    }
                    break;
                // A blank job code leaves SottoCommessaDefault untouched. A non-blank code copies
                // the job's default sub-job, or clears the field when the job has none.
                case "Commessa":
                    if (!string.IsNullOrWhiteSpace(Entity.Commessa))
                    {
                        Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                        if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                        {
                            Entity.SottoCommessaDefault = commessa.SottoCommessaDefault;
                        }
                        else
                        {
                            Entity.SottoCommessaDefault = string.Empty;
                        }
                    }
                    break;

                // Switching the VAT-included flag clears ProprietaOrdineFatturazioneNonIvato, so a
                // value chosen under the previous mode is not carried over.
                case nameof(PreventiviPerCommessaEntity.PreventivoIvato):
                    Entity.ProprietaOrdineFatturazioneNonIvato = string.Empty;
                    break;

                // The case label reuses the Arrotondamento name from RigaPreventivoSAL. A header
                // change to that property only triggers a full totals recalculation.
                case nameof(RigaPreventivoSAL.Arrotondamento):
                    Entity.CalcolaTotali();
                    break;

                // A manually chosen declaration is checked by id and registration date. A valid
                // one is applied with its VAT rate. A zero id or an invalid declaration resets id,
                // exemption code and exemption rate to their empty values.
                case nameof(PreventiviPerCommessaEntity.IdDichiarazione):
                    if (Entity.IdDichiarazione != 0)
                    {
                        DichiarazioneIntento dichiarazioneIntento = AlbeTorCommon.GetDichiarazioneIntento(mServerCommand.AlbeTor, Entity.IdDichiarazione, Entity.DataRegistrazione);
                        if (dichiarazioneIntento.IsValid)
                        {
                            Entity.IdDichiarazione = dichiarazioneIntento.IdDichiarazione;

                            AliquotaIva aliquota = null;
                            if (!string.IsNullOrWhiteSpace(dichiarazioneIntento.Iva))
                            {
                                aliquota = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, dichiarazioneIntento.Iva);
                            }

                            Entity.SetDichiarazioneIntento(dichiarazioneIntento, aliquota);
                        }
                        else
                        {
                            Entity.IdDichiarazione = 0;
                            Entity.CodiceIvaEsente = string.Empty;
                            Entity.AliquotaIvaEsente = 0.00m;
                        }
                    }
                    else
                    {
                        Entity.IdDichiarazione = 0;
                        Entity.CodiceIvaEsente = string.Empty;
                        Entity.AliquotaIvaEsente = 0.00m;
                    }
                    break;
                // Every state change recomputes which fields are enabled, since editability
                // depends on the progress state.
                case nameof(PreventiviPerCommessaEntity.StatoAvanzamento):
                    AbilitaCampi();
                    break;

            }
        }

        /// <summary>
        /// Per gestire i nostri data slave changed
        /// </summary>
        /// <param name="e">Informazioni sul data slave changed</param>
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {

            // Runs on every detail-row change, whichever collection it comes from, because adding
            // or editing rows can change whether the quote type may still be switched.
            PreventivoIvato.IsReadOnly = CheckModificaTipoPreventivo();

            switch (e.DataSlave)
            {
                // SetRigheSAL runs before the property switch for every SAL-row change. In a
                // Rettifica quote, only newly added SAL rows are flagged as adjustment rows;
                // existing rows are left as they are.
                case nameof(Entity.RigheSAL):
                    RigaPreventivoSAL rigaSAL = e.CurrentItem as RigaPreventivoSAL;
                    Entity.SetRigheSAL(rigaSAL);

                    if (Entity.Rettifica && rigaSAL.State == EntityState.Added)
                    {
                        rigaSAL.RigaRettifica = true;
                    }

                    // Only the properties listed below get extra handling. Other SAL-row
                    // properties stop after SetRigheSAL and the adjustment flag.
                    switch (e.Property)
                    {
                        // A zero type, or a type whose lookup is invalid, changes nothing. A valid
                        // type overwrites the row description and product and sets quantity to 1
                        // only when a product is present. It fills the cost and revenue causali
                        // only where they are still blank, so values already set are kept.
                        case "TipologiaPreventivo":

                            if (rigaSAL.TipologiaPreventivo != 0)
                            {
                                TipologiaPreventivoResult result = AlbeTorAnalitica.GetTipologiaPreventivoResult(mServerCommand.AlbeTor, rigaSAL.TipologiaPreventivo);
                                if (result.IsValid)
                                {
                                    Entity.GestioneDettagliataRicavi = result.GestioneDettagliataRicavi;

                                    rigaSAL.Descrizione = result.DescrizioneTipologia;
                                    rigaSAL.Prodotto = result.ProdottoFinito;

                                    if (!string.IsNullOrWhiteSpace(rigaSAL.Prodotto))
                                    {
                                        rigaSAL.Quantita = 1;
                                    }

                                    if (string.IsNullOrWhiteSpace(Entity.CodCausaleCommessaCosto))
                                    {
                                        Entity.CodCausaleCommessaCosto = result.CodCausaleCosto;
                                    }

                                    if (string.IsNullOrWhiteSpace(Entity.CodCausaleCommessaRicavo))
                                    {
                                        Entity.CodCausaleCommessaRicavo = result.CodCausaleRicavo;
                                    }

                                    // The type's settings are applied to the row inside
                                    // RunWithoutNotification. Totals are then computed once, after
                                    // all the row's values are in place.
                                    RunWithoutNotification(() =>
                                    {
                                        Entity.SetTipologiaPreventivo(result, rigaSAL);
                                    });

                                    Entity.CalcolaTotali();
                                }
                            }
                            break;
                        // A blank or invalid product code leaves the row unchanged. A product's
                        // VAT code, when present, is resolved to a rate and passed with it to
                        // SetProdotto; otherwise null is passed.
                        case "Prodotto":
                            if (!string.IsNullOrWhiteSpace(rigaSAL.Prodotto))
                            {
                                ProdottiArticoli prodotto = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, rigaSAL.Prodotto);
                                if (prodotto.IsValid)
                                {
                                    AliquotaIva aliquota = null;
                                    if (!string.IsNullOrWhiteSpace(prodotto.AliquotaIva))
                                    {
                                        aliquota = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, prodotto.AliquotaIva);
                                    }

                                    Entity.SetProdotto(rigaSAL, prodotto, aliquota);
                                }
                            }
                            break;
                        // A zero quantity skips the row recalculation. Any non-zero value,
                        // negative included, triggers EseguiRicalcoloQtaRighe.
                        case "Qta":
                            if (rigaSAL.Quantita != 0)
                            {
                                EseguiRicalcoloQtaRighe();
                            }
                            break;
                        // A markup of zero removes the row's generic revenue line before totals
                        // are recalculated. A non-zero markup recalculates totals first and then
                        // adds the generic revenue line without notifications. Afterwards the
                        // detailed-revenue flag is locked again if revenue exists: for example, a
                        // markup of 10 makes CheckModificaGestioneDettagliataRicavo return true,
                        // so the field becomes read-only.
                        case "PercentualeRicarico":
                            if (rigaSAL.PercentualeRicarico == 0)
                            {
                                Entity.EliminaRigaGenericaRicavo(rigaSAL);
                                Entity.CalcolaTotali();
                            }
                            else
                            {
                                Entity.CalcolaTotali();
                                RunWithoutNotification(() =>
                                {
                                    Entity.AggiungiRigaGenericaRicavo(rigaSAL);
                                });
                            }
                            GestioneDettagliataRicavi.IsReadOnly = CheckModificaGestioneDettagliataRicavo();
                            break;
                        // A new SAL description is copied into every detail row linked to this SAL
                        // row.
                        case "Descrizione":
                            ModificaRigaDettaglioPreventivo(rigaSAL);
                            break;
                        // The code is looked up even when blank, and the returned Aliquota is
                        // written straight into the row before totals are recalculated.
                        case "CodIva":
                            AliquotaIva aliquotaIva = AlbeTorCommon.GetAliquotaIva(mServerCommand.AlbeTor, rigaSAL.CodIva);
                            rigaSAL.AliquotaIva = aliquotaIva.Aliquota;
                            Entity.CalcolaTotali();
                            break;
                        case "Arrotondamento":
                            Entity.CalcolaTotali();
                            break;
                    }

                    break;
                case nameof(Entity.RighePreventivoGenericoCosto):
                case nameof(Entity.RighePreventivoManodoperaRic):
                case nameof(Entity.RighePreventivoMatRilevCosto):
                case nameof(Entity.RighePreventivoServiziRicavo):
                case nameof(Entity.RighePreventivoGenericoRicavo):
                case nameof(Entity.RighePreventivoMaterialiCosto):
                case nameof(Entity.RighePreventivoMatRilevRicavo):
                case nameof(Entity.RighePreventivoManodopera):
                case nameof(Entity.RighePreventivoManodEsterna):
                case nameof(Entity.RighePreventivoServiziCosto):
                case nameof(Entity.RighePreventivoLavEstRicavo):
                case nameof(Entity.RighePreventivoLavIntRicavo):
                case nameof(Entity.RighePreventivoManodEsternaRic):
                case nameof(Entity.RighePreventivoMaterialiRicavo):
                case nameof(Entity.RighePreventivoLavEstCosto):
                case nameof(Entity.RighePreventivoLavIntCosto):

                    // Every one of the sixteen detail collections shares the
                    // RigaMovimentoAnaliticoPreventivo base type for this handling. As with SAL
                    // rows, in a Rettifica quote only newly added rows get RigaRettifica.
                    RigaMovimentoAnaliticoPreventivo rigaPreventivo = e.CurrentItem as RigaMovimentoAnaliticoPreventivo;

                    if (Entity.Rettifica && rigaPreventivo.State == EntityState.Added)
                    {
                        rigaPreventivo.RigaRettifica = true;
                    }

                    // An unlinked row is attached automatically only when exactly one SAL row
                    // exists. For example, with one SAL row whose IdRiga is 5, a new row with
                    // IdSAL 0 gets IdSAL 5 and that row's description. With two or more SAL rows
                    // it stays at 0.
                    if (Entity.RigheSAL.Count == 1 && rigaPreventivo.IdSAL == 0)
                    {
                        //ho una sola riga SAL e quella aggiunta non ha l'Id impostare
                        RigaPreventivoSAL riga = Entity.RigheSAL.FirstOrDefault();
                        if (riga != null)
                        {
                            rigaPreventivo.IdSAL = riga.IdRiga;
                            rigaPreventivo.DescrizioneSAL = riga.Descrizione;
                        }
                    }

                    // The base handling runs after the SAL link is set, so it sees the linked row.
                    // The SAL-row case above never calls the base method.
                    base.OnDataSlaveChanged(e);
                    break;
                default:
                    base.OnDataSlaveChanged(e);
                    break;
            }
        }

        /// <summary>
        /// Copies the SAL row's description into DescrizioneSAL for every row, in each of the
        /// sixteen cost/revenue collections, whose IdSAL equals that SAL row's IdRiga. Rows tied to
        /// other SAL rows are untouched, and when nothing matches the method changes nothing. The
        /// collections are scanned in full on each call.
        /// </summary>
        private void ModificaRigaDettaglioPreventivo(RigaPreventivoSAL rigaSAL)
        {
            foreach (RigaMovimentoAnaliticoPreventivoGenericoCosto item in Entity.RighePreventivoGenericoCosto.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoGenericoRicavo item in Entity.RighePreventivoGenericoRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodopera item in Entity.RighePreventivoManodopera.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaRicavo item in Entity.RighePreventivoManodoperaRic.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsterna item in Entity.RighePreventivoManodEsterna.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo item in Entity.RighePreventivoManodEsternaRic.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiCosto item in Entity.RighePreventivoMaterialiCosto.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRicavo item in Entity.RighePreventivoMaterialiRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto item in Entity.RighePreventivoMatRilevCosto.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo item in Entity.RighePreventivoMatRilevRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoServiziCosto item in Entity.RighePreventivoServiziCosto.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoServiziRicavo item in Entity.RighePreventivoServiziRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneCosto item in Entity.RighePreventivoLavIntCosto.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneRicavo item in Entity.RighePreventivoLavIntRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneCosto item in Entity.RighePreventivoLavEstCosto.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneRicavo item in Entity.RighePreventivoLavEstRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga))
            {
                item.DescrizioneSAL = rigaSAL.Descrizione;
            }
        }

        /// <summary>
        /// Permette di controllare se nel preventivo ci sono dei ricavi e disabilitare il campo GestioneDettagliataRicavi se presenti.
        /// </summary>
        /// <returns>restituisce true se nel pretenteivo ci sono ricavi valorizzati; altrimenti false</returns>
        protected override bool CheckModificaGestioneDettagliataRicavo()
        {
            // Returns true as soon as any of the eight revenue collections has a row, or any SAL
            // row has a markup above zero. For example, with all revenue collections empty and SAL
            // markups of 0 and 0, the result is false and the field stays editable. Cost
            // collections play no part in the check.
            if (Entity.RighePreventivoGenericoRicavo.Count > 0 || Entity.RighePreventivoManodoperaRic.Count > 0 || Entity.RighePreventivoManodEsternaRic.Count > 0 ||
                Entity.RighePreventivoMaterialiRicavo.Count > 0 || Entity.RighePreventivoMatRilevRicavo.Count > 0 || Entity.RighePreventivoServiziRicavo.Count > 0 ||
                Entity.RighePreventivoLavEstRicavo.Count > 0 || Entity.RighePreventivoLavIntRicavo.Count > 0 || Entity.RigheSAL.Where(a=> a.PercentualeRicarico > 0).Count() > 0)
            {
                return true;
            }
            return false;
        }

    }
}
