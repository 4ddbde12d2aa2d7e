/*
 * Drives a job-order quote through new-quote setup, loading, validation, saving, deletion and
 * template copying, always working on the one entity reached through the Entity cast. A new quote
 * takes its defaults from company and analytic parameters and from the numbering series. Loading a
 * stored quote also rebuilds the party, declaration, row VAT rates, totals, generated movements
 * and billing plan. On save, CheckUpdate checks the billing plan against chapter revenue and flags
 * rows, and PrepareUpdate aligns the plan. Update then takes a number, turns a confirmed lead into
 * a customer before writing the quote and plan, and moves the lead's records; two fields carry the
 * lead to OnUpdateCompleted, which copies its attachments. GenerateLinkedEntity returns movement
 * engines to create, regenerate or delete, per chapter and row kind, matched against the movement
 * list that Read loads.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Engines;
using Pellarex.Operativi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Engine for job-order quotes. Converting a lead spans CheckUpdate, Update and
    /// OnUpdateCompleted, and the linked cost and revenue movements are created, regenerated or
    /// deleted per chapter row.
    /// </summary>
    public class PreventiviPerCommessaEngine : PreventivazioneEngineBase
    {
        /// <summary>
        /// Holds the lead id between Update and OnUpdateCompleted, because by then the entity holds
        /// the customer id.
        /// </summary>
        int mIdAnagraficaLead;
        /// <summary>
        /// Holds the party type captured in Update at the moment of conversion, and
        /// OnUpdateCompleted reads it to decide whether to copy attachments. Until Update assigns
        /// it, it holds the default value of TipoAnagrafica, and nothing in this class sets it back
        /// afterwards.
        /// </summary>
        TipoAnagrafica mTipoAnagrafica;

        /// <summary>
        /// Only forwards Item to the base engine. Neither field is set here, so both keep their
        /// default values until Update converts a lead.
        /// </summary>
        protected PreventiviPerCommessaEngine(String Item)
            : base(Item)
        {
        }

        /// <summary>
        /// Casts the base entity; any other entity type throws InvalidCastException.
        /// </summary>
        protected PreventiviPerCommessaEntity Entity
        {
            // Every method here reads and writes the quote through this property, so all of them
            // work on the one entity held in mBusinessEntity, and a change made in one step is
            // what the next step sees.
            get { return (PreventiviPerCommessaEntity)this.mBusinessEntity; }
        }

        /// <summary>
        /// Sets up a new quote: company defaults, numbering, automatic revenue service and default
        /// analytic account.
        /// </summary>
        protected override AbstractCardEntity Read()
        {
            // The base read runs before any use of Entity. Its return value is not used; the
            // method returns this.Entity once the defaults below are filled in.
            base.Read();
            // A new quote starts with a customer party.
            this.Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
            // Only AbilitaGestioneDateValidita is taken from the company parameters. It is later
            // handed to the lead conversion in CheckUpdate and Update, together with
            // DataRegistrazione.
            ParametriAzienda parametriAzienda = this.AlbeTor.GetParametriAzienda();
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            // GetNumerazioneDocumento reads DataRegistrazione and ClassePreventivo from the
            // entity, so they must be set before this call. The true flag marks a new document,
            // and the read of an existing quote passes false.
            NumerazioneDocumento headerNum = this.GetNumerazioneDocumento();
            this.Entity.SetNumerazioneDocumento(headerNum, true);

            // PreventivoIvato is taken from the analytic parameters only here, for a new quote.
            // The read of an existing quote does not refresh it, so a stored quote keeps the value
            // it was saved with.
            ParametriAziendaAnalitica parametriAziendaAnalitica = this.AlbeTor.GetParametriAziendaAnalitica();
            Entity.PreventivoIvato = parametriAziendaAnalitica.PreventivoIvato;
            Entity.ServizioRigaAutomaticaRicavo = parametriAziendaAnalitica.ServizioRigaAutomaticaRicavo;
            // The description, unit and category are looked up from Entity.ParametriAnaliticaEDI,
            // not from the property assigned on the line above.
            this.LeggiDefaultServizioRigaAutomaticaRicavo();

            // Both branches fill ProprietaOrdineFatturazioneNonIvato. PreventivoIvato only chooses
            // the source parameter and the fallback used when that parameter is blank.
            if (Entity.PreventivoIvato == true)
            {
                Entity.ProprietaOrdineFatturazioneNonIvato = parametriAziendaAnalitica.ProprietaOrdineFatturazioneIvato;
                if (String.IsNullOrWhiteSpace(Entity.ProprietaOrdineFatturazioneNonIvato))
                {
                    // A value made only of spaces counts as blank and is replaced too. PORDI is
                    // the fallback on the VAT-inclusive side and PORD on the other, so the
                    // property is never left blank after this block.
                    Entity.ProprietaOrdineFatturazioneNonIvato = "PORDI";
                }
            }
            else
            {
                Entity.ProprietaOrdineFatturazioneNonIvato = parametriAziendaAnalitica.ProprietaOrdineFatturazioneNonIvato;
                if (String.IsNullOrWhiteSpace(Entity.ProprietaOrdineFatturazioneNonIvato))
                {
                    Entity.ProprietaOrdineFatturazioneNonIvato = "PORD";
                }
            }

            Entity.CodIvaDefault = parametriAziendaAnalitica.AliquotaIvaDefaultPreventivi;
            // A blank default VAT code triggers no lookup and leaves AliquotaIvaDefault unchanged.
            if (String.IsNullOrWhiteSpace(Entity.CodIvaDefault) == false)
            {
                // The rate is read only when a code is configured, and the Aliquota of the result
                // is copied onto the entity as the default rate.
                AliquotaIva aliquotaIva = this.AlbeTor.GetAliquotaIva(Entity.CodIvaDefault);
                Entity.AliquotaIvaDefault = aliquotaIva.Aliquota;
            }

            // Computed after the parameters are in place. An empty string here means either that
            // ParametriAnaliticaEDI has no default account or that the chart of accounts reports
            // it as not valid.
            Entity.DescrizioneContoAnaliticoDefault = this.LeggiDescrizioneContoAnaliticoDefault();
            // A new quote has no generated movements, so it is not a correction.
            Entity.Rettifica = false;

            // The entity is returned rather than the base result, so the caller receives the quote
            // with every default set above.
            return this.Entity;
        }


        /// <summary>
        /// Loads an existing quote and rebuilds the values not kept on the entity: party,
        /// declaration, VAT rates, totals, generated movements and billing plan.
        /// </summary>
        protected override AbstractCardEntity Read(object pkValue, bool onlyBrowsing)
        {
            // The base loads the stored quote into the entity. Everything below refreshes values
            // derived from parameters and other registers, or loads related lists, on top of that
            // stored data.
            base.Read(pkValue, onlyBrowsing);

            // Rettifica is reset first, so it ends up true only when the state test below loads
            // generated movements.
            this.Entity.Rettifica = false;

            // The numbering is looked up from the DataRegistrazione and ClassePreventivo that
            // base.Read has just loaded, so it follows the stored quote rather than any default.
            this.Entity.SetNumerazioneDocumento(this.GetNumerazioneDocumento(), false);

            ParametriAzienda parametriAzienda = this.AlbeTor.GetParametriAzienda();
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;
            // Recomputed on every read, so a change to the default account in the parameters shows
            // the next time the quote is loaded.
            Entity.DescrizioneContoAnaliticoDefault = this.LeggiDescrizioneContoAnaliticoDefault();

            // Only the automatic revenue service is refreshed from the analytic parameters here.
            // PreventivoIvato, CodIvaDefault and the billing-order property are not assigned by
            // this read.
            ParametriAziendaAnalitica parametriAziendaAnalitica = this.AlbeTor.GetParametriAziendaAnalitica();
            Entity.ServizioRigaAutomaticaRicavo = parametriAziendaAnalitica.ServizioRigaAutomaticaRicavo;
            this.LeggiDefaultServizioRigaAutomaticaRicavo();

            // An id of zero or less means no party, and the party data is not loaded.
            if (this.Entity.IdAnagrafica > 0)
            {
                // The party type decides which register is read: Lead reads leads, and every other
                // type reads customers.
                AnagraficaOperativa anagraficaOperativa = this.AlbeTor.GetAnagraficaOperativa(this.Entity.TipoAnagrafica == TipoAnagrafica.Lead ? TipoAnagraficaOperativa.Leads : TipoAnagraficaOperativa.Cliente, this.Entity.IdAnagrafica);
                AliquotaIva aliquotaIva = null;
                // VAT is looked up only for a valid party with a non-blank code. Otherwise
                // SetAnagrafica receives null for the rate.
                if (anagraficaOperativa.IsValid && String.IsNullOrWhiteSpace(anagraficaOperativa.AliquotaIva) == false)
                {
                    // Only the party's own VAT code is used here; the quote's default VAT code is
                    // not consulted.
                    aliquotaIva = this.AlbeTor.GetAliquotaIva(anagraficaOperativa.AliquotaIva);
                }
                // SetAnagrafica gets the party even when IsValid is false; validity only decides
                // whether the VAT rate is looked up.
                this.Entity.SetAnagrafica(anagraficaOperativa, aliquotaIva, false);
            }

            // Any non-zero id is looked up, negative values included, while the party test above
            // needs an id above zero.
            if (this.Entity.IdDichiarazione != 0)
            {
                // The declaration is read by id and by the quote's registration date. A
                // declaration that is not valid on that date clears the id and the exempt VAT code
                // and rate.
                DichiarazioneIntento dichiarazioneIntento = this.AlbeTor.GetDichiarazioneIntento(this.Entity.IdDichiarazione, Entity.DataRegistrazione);
                // For example, moving DataRegistrazione past the period in which the declaration
                // is valid makes the next read clear IdDichiarazione and the exempt code and rate.
                if (dichiarazioneIntento.IsValid)
                {
                    // The id from the lookup result replaces the stored one before the declaration
                    // is applied to the entity.
                    this.Entity.IdDichiarazione = dichiarazioneIntento.IdDichiarazione;
                    AliquotaIva aliquotaIva = null;
                    if (String.IsNullOrWhiteSpace(dichiarazioneIntento.Iva) == false)
                    {
                        aliquotaIva = this.AlbeTor.GetAliquotaIva(dichiarazioneIntento.Iva);
                    }
                    // The exempt rate passed here is null when the declaration carries no VAT
                    // code.
                    this.Entity.SetDichiarazioneIntento(dichiarazioneIntento, aliquotaIva);
                }
                else
                {
                    this.Entity.IdDichiarazione = 0;
                    this.Entity.CodiceIvaEsente = String.Empty;
                    this.Entity.AliquotaIvaEsente = 0;
                }
            }
            else
            {
                // With no declaration the exempt code and rate are cleared as well, so a value
                // stored on the quote does not survive the read without a declaration behind it.
                this.Entity.IdDichiarazione = 0;
                this.Entity.CodiceIvaEsente = String.Empty;
                this.Entity.AliquotaIvaEsente = 0;
            }

            // LeggiAliquote runs before CalcolaTotali, so the totals are worked out after the row
            // VAT rates have been refreshed.
            LeggiAliquote();

            // Totals are computed before the movements and the billing plan are loaded, so they
            // depend only on the rows and rates present at this point.
            Entity.CalcolaTotali();

            // Rettifica is set and generated movements are loaded for ConfermatoParziale as well
            // as Confermato. GenerateLinkedEntity, however, creates movements only for Confermato.
            if ((this.Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato || this.Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.ConfermatoParziale))
            {
                // The movements already generated for this quote id are loaded into
                // ElencoMovimentiAnaliticiGenerati. GenerateLinkedEntity matches against this list
                // to regenerate or delete, and DeletePreviousData_Commessa tests its Count. For
                // other states this method does not load the list.
                MovimentiAnaliticiComDataLayer dataLayer = this.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                this.Entity.SetElencoMovimentiAnalitci(dataLayer.Read_Movimenti_Preventivo(this.Entity.IdPreventivo));
                this.Entity.Rettifica = true;
            }

            // The billing plan is read with its own connection, after the movements, and replaces
            // the entity's detail list.
            this.Entity.SetDettaglioPianoFatturazione(this.LeggiDettaglioPianoFatturazione(this.Entity.IdPreventivo));

            return this.Entity;
        }

        /// <summary>
        /// Refreshes the VAT rate of each chapter row from its VAT code.
        /// </summary>
        private void LeggiAliquote()
        {
            List<AliquotaIva> aliquotaIvaList = this.AlbeTor.GetAliquotaIvaArray();
            foreach (RigaPreventivoSAL rigaSAL in this.Entity.RigheSAL)
            {
                // All rates are loaded once and matched by code. A row whose code has no match
                // keeps its current AliquotaIva; when a code occurs more than once, the first
                // match wins.
                AliquotaIva aliquotaIva = aliquotaIvaList.Where(a => a.Iva == rigaSAL.CodIva).FirstOrDefault();
                if (aliquotaIva != null)
                {
                    // Only the rate is changed; the row's CodIva is not touched. Callers compute
                    // totals afterwards, as Read does with CalcolaTotali.
                    rigaSAL.AliquotaIva = aliquotaIva.Aliquota;
                }
            }
        }

        /// <summary>
        /// Returns an empty string when no default account is configured or the configured one is
        /// not valid.
        /// </summary>
        private String LeggiDescrizioneContoAnaliticoDefault()
        {
            // A missing code and one made only of spaces both skip the lookup and give the empty
            // result.
            if (!String.IsNullOrWhiteSpace(this.Entity.ParametriAnaliticaEDI.ContoAnaliticaDefault))
            {
                PianoDeiContiAnalitico pianoDeiContiAnalitco = this.AlbeTor.GetPianoDeiContiAnalitico(this.Entity.ParametriAnaliticaEDI.ContoAnaliticaDefault);
                // An account the lookup reports as not valid falls through to the same empty
                // result as no account at all.
                if (pianoDeiContiAnalitco.IsValid == true)
                {
                    return pianoDeiContiAnalitco.Descrizione;
                }
            }

            return String.Empty;
        }

        /// <summary>
        /// The three fields are always filled or cleared together, so values from an earlier read
        /// never remain when the service is blank or not valid.
        /// </summary>
        protected virtual void LeggiDefaultServizioRigaAutomaticaRicavo()
        {
            // Being virtual, this lookup can be replaced by a derived engine. Both Read methods
            // and ImpostaFromEntity_Template call it right after setting
            // Entity.ServizioRigaAutomaticaRicavo from the analytic parameters.
            if (!String.IsNullOrWhiteSpace(this.Entity.ParametriAnaliticaEDI.ServizioRigaAutomaticaRicavo))
            {
                ProdottiServizi prodottoCommerciale = this.AlbeTor.GetProdottiServizi(this.Entity.ParametriAnaliticaEDI.ServizioRigaAutomaticaRicavo);
                if (prodottoCommerciale.IsValid == true)
                {
                    this.Entity.DescrizioneServizioRigaAutomaticaRicavo = prodottoCommerciale.Descrizione;
                    // The unit of measure copied is the product's sales unit, UnitaMisuraVendita.
                    this.Entity.UnitaMisuraServizioRigaAutomaticaRicavo = prodottoCommerciale.UnitaMisuraVendita;
                    this.Entity.CategoriaServizioRigaAutomaticaRicavo = prodottoCommerciale.CategoriaServizi;
                }
                else
                {
                    this.Entity.DescrizioneServizioRigaAutomaticaRicavo = String.Empty;
                    this.Entity.UnitaMisuraServizioRigaAutomaticaRicavo = String.Empty;
                    this.Entity.CategoriaServizioRigaAutomaticaRicavo = String.Empty;
                }
            }
            else
            {
                this.Entity.DescrizioneServizioRigaAutomaticaRicavo = String.Empty;
                this.Entity.UnitaMisuraServizioRigaAutomaticaRicavo = String.Empty;
                this.Entity.CategoriaServizioRigaAutomaticaRicavo = String.Empty;
            }
        }

        /// <summary>
        /// All checks run only for added or updated quotes. They report errors and warnings through
        /// messageList.
        /// </summary>
        protected override void CheckUpdate(MessageList messageList)
        {
            // The base checks run first on the same messageList, so their messages come before the
            // ones added here.
            base.CheckUpdate(messageList);

            if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
            {
                // Trasformo il Lead in cliente se il preventivo è confermato
                if (this.Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && this.Entity.TipoAnagrafica == TipoAnagrafica.Lead)
                {
                    // CheckUpdate receives no db, so the conversion call here gets a DataDB of its
                    // own from the factory, separate from the one Update later uses for the save.
                    DataDB db = DataDBFactory.DBCreate();

                    ResultEntity resultEntity = new ResultEntity();
                    OfferteDataLayer offertaDataLayer = this.CreateDataLayer<OfferteDataLayer>("OfferteDataLayer");
                    // Here the flag is true and the returned value is discarded. Update repeats
                    // the call with false on the save's db and keeps the returned customer id.
                    offertaDataLayer.TrasformaLeadsInCliente(db, resultEntity, this.Entity.IdAnagrafica, true, this.Entity.AbilitaGestioneDateValidita, this.Entity.DataRegistrazione);
                    // Any message from the lead conversion is added to the validation result,
                    // together with the checks below.
                    if (resultEntity.HasMessages)
                    {
                        messageList.AddRange(resultEntity.MessageList);
                    }
                }

                foreach (RigaPreventivoSAL riga in this.Entity.RigheSAL.Where(a => a.State != EntityState.Deleted))
                {
                    // Detail rows count when they belong to this quote or still carry IdPreventivo
                    // 0, match the chapter's IdRiga and are not deleted. The same filter is used
                    // in PrepareUpdate and must stay in step with it.
                    List<RigaPreventivoPianoFatturazione> dettFatturaList = this.Entity.DettaglioPianoFatturazione.Where(a => (a.IdPreventivo == 0 || a.IdPreventivo == this.Entity.IdPreventivo) && a.IdRiga == riga.IdRiga && a.State != EntityState.Deleted).ToList();
                    // The sum of the billing-plan amounts must equal the chapter's RicavoVB
                    // exactly, with no tolerance. For example, RicavoVB 1000 with details of 600
                    // and 400 passes, while 600 and 300 gives an error. With no detail rows the
                    // sum is 0, so only a chapter with RicavoVB 0 passes.
                    if (riga.RicavoVB != dettFatturaList.Sum(a => a.Importo))
                    {
                        // The position -1 and one argument, the chapter's NrRiga, fill the {0} in
                        // the text, so the user sees which chapter line does not match. One error
                        // is added per failing chapter.
                        messageList.Add(new MessageItem("Il ricavo del Capitolo di Spesa alla riga {0} non corrisponde al Dettaglio del Piano di Fatturazione."
                           , -1, MessageType.Error, new string[] { riga.NrRiga.ToString() }));
                    }
                }

                foreach (RigaMovimentoAnaliticoPreventivoMaterialiCosto riga in this.Entity.RighePreventivoMaterialiCosto.Where(a => a.State != EntityState.Deleted))
                {
                    // IsNullOrEmpty lets an article made only of spaces pass this test, while the
                    // chapter's Prodotto test below uses IsNullOrWhiteSpace.
                    if (String.IsNullOrEmpty(riga.Articolo) == false && riga.IdSAL != 0)
                    {
                        // The chapter lookup does not filter on State. The warning needs the row's
                        // chapter to exist and at least one matching chapter to have a non-blank
                        // Prodotto.
                        var rigaCap = this.Entity.RigheSAL.Where(a => a.IdRiga == riga.IdSAL).ToList();
                        if (rigaCap.Count > 0)
                        {
                            if (rigaCap.Where(a => String.IsNullOrWhiteSpace(a.Prodotto) == false).Count() > 0)
                            {
                                // The article is read only after both chapter tests pass, so rows
                                // under a chapter without Prodotto cost no lookup.
                                ProdottiOperativi prodottoOperativo = this.AlbeTor.GetProdottiArticoli(riga.Articolo);

                                // The warning is raised only when the article's
                                // TipoArticoloProduzione equals Interno. Rows without an article
                                // or without a chapter id are skipped.
                                if (prodottoOperativo.TipoArticoloProduzione == TipoArticoloProduzione.Interno)
                                {
                                    // One warning is added per row that passes every test, with
                                    // the row's NrRiga filling the {0}.
                                    messageList.Add(new MessageItem("L'articolo alla riga {0} del movimento materiale acquistato costo non ha un Tipo Articolo Produzione indicato. "
                              , -1, MessageType.Warning, new string[] { riga.NrRiga.ToString() }));
                                }


                            }
                        }
                    }
                }

                foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto riga in this.Entity.RighePreventivoMatRilevCosto.Where(a => a.State != EntityState.Deleted))
                {
                    if (String.IsNullOrEmpty(riga.Articolo) == false && riga.IdSAL != 0)
                    {
                        // Same rule as for purchased materials: the chapter is matched by IdSAL
                        // without a State filter, and it must have a non-blank Prodotto.
                        var rigaCap = this.Entity.RigheSAL.Where(a => a.IdRiga == riga.IdSAL).ToList();
                        if (rigaCap.Count > 0)
                        {
                            if (rigaCap.Where(a => String.IsNullOrWhiteSpace(a.Prodotto) == false).Count() > 0)
                            {
                                // Same lookup as for purchased materials; the warning text below
                                // differs only in naming the detected-materials row kind.
                                ProdottiOperativi prodottoOperativo = this.AlbeTor.GetProdottiArticoli(riga.Articolo);

                                if (prodottoOperativo.TipoArticoloProduzione == TipoArticoloProduzione.Interno)
                                {
                                    messageList.Add(new MessageItem("L'articolo alla riga {0} del movimento materiale rilevato costo non ha un Tipo Articolo Produzione indicato. "
                              , -1, MessageType.Warning, new string[] { riga.NrRiga.ToString() }));
                                }

                            }
                        }
                    }
                }

                RowValidations rowValidations;

                // A new RowValidations is built for each collection because each rule is typed to
                // its row class.
                rowValidations = new RowValidations();
                // The labour rule is added only for a confirmed quote. Otherwise
                // CheckValidationRules runs with an empty rule set and adds nothing.
                if (this.Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
                {
                    // CheckValidationRules calls Message with the row and its position as a
                    // string, and that position fills the {0} of the text.
                    rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodopera> { Predicate = (a) => String.IsNullOrWhiteSpace(a.AnagraficaLavorazioni)
                          , Message = (row,pos)=> new MessageItem("Manodopera Riga: {0} - Anagrafica Lavorazione non impostata. Non sarà possible generare l'Ordine di Produzione.", -1, MessageType.Warning, new string[] { pos }) });
                }
                this.Entity.RighePreventivoManodopera.CheckValidationRules(rowValidations, messageList);

                // External labour gets the same rule as internal labour: a warning when
                // AnagraficaLavorazioni is blank, only when the quote is Confermato.
                rowValidations = new RowValidations();
                if (this.Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
                {
                    rowValidations.Add(new RowValidation<RigaMovimentoAnaliticoPreventivoManodoperaEsterna> { Predicate = (a) => String.IsNullOrWhiteSpace(a.AnagraficaLavorazioni)
                          , Message = (row, pos) => new MessageItem("Manodopera Esterna Riga: {0} - Anagrafica Lavorazione non impostata. Non sarà possible generare l'Ordine di Produzione.", -1, MessageType.Warning, new string[] { pos }) });
                }
                this.Entity.RighePreventivoManodEsterna.CheckValidationRules(rowValidations, messageList);

            }
        }

        /// <summary>
        /// Adjusts the entity in memory before Update: job code on the rows, billing-plan details
        /// per chapter, and the quote id on new details. Nothing in this override takes a db.
        /// </summary>
        protected override void PrepareUpdate()
        {
            base.PrepareUpdate();

            // The job-order code is copied onto every row of all 16 collections, including rows in
            // the Deleted state. It is copied only when a code is set and GeneraAnalitica is true.
            if (String.IsNullOrWhiteSpace(this.Entity.Commessa) == false && this.Entity.GeneraAnalitica == true)
            {
                this.PropagaCommessa();
            }

            // Only chapters not marked Deleted are considered, so a deleted chapter is never given
            // a new billing detail.
            foreach (RigaPreventivoSAL riga in this.Entity.RigheSAL.Where(a => a.State != EntityState.Deleted))
            {
                List<RigaPreventivoPianoFatturazione> dettFatturaList = this.Entity.DettaglioPianoFatturazione.Where(a => (a.IdPreventivo == 0 || a.IdPreventivo == this.Entity.IdPreventivo) && a.IdRiga == riga.IdRiga && a.State != EntityState.Deleted).ToList();
                // A chapter with no billing detail gets one. A single detail at 100 percent
                // follows the chapter's revenue. For example, RicavoVB moving from 1000 to 1200
                // sets that detail to 1200. Several details, or one below 100 percent, are left
                // for the sum check in CheckUpdate.
                if (dettFatturaList.Count == 0)
                {
                    // Aggiungo una riga
                    this.Entity.AggiungiRigaDettaglio(riga);
                }
                else if (dettFatturaList.Count == 1 && dettFatturaList[0].Percentuale == 100)
                {
                    // This repeats the filter used for dettFatturaList, so it returns the same row
                    // as dettFatturaList[0].
                    var dettFattura = this.Entity.DettaglioPianoFatturazione.Where(a => (a.IdPreventivo == 0 || a.IdPreventivo == this.Entity.IdPreventivo) && a.IdRiga == riga.IdRiga && a.State != EntityState.Deleted).FirstOrDefault();
                    // Only Importo follows the revenue; Percentuale stays at 100, so the single
                    // detail keeps billing the whole chapter.
                    dettFattura.Importo = riga.RicavoVB;
                }
            }

            // Detail rows still carrying IdPreventivo 0 are stamped with the quote id. The filters
            // above treat 0 as belonging to this quote.
            foreach (RigaPreventivoPianoFatturazione rigaDettaglio in this.Entity.DettaglioPianoFatturazione.Where(a => a.IdPreventivo == 0))
            {
                // The filter is on 0 only, so details that already carry an id keep it. The id
                // written is the one on the entity when PrepareUpdate runs.
                rigaDettaglio.IdPreventivo = this.Entity.IdPreventivo;
            }
        }

        /// <summary>
        /// Steps run in a fixed order on the one db: take a number, convert a lead, write the
        /// quote, write the billing plan, then move the lead's other records. Each later step
        /// relies on the values the earlier ones put on the entity.
        /// </summary>
        protected override void Update(DataDB db)
        {
            // The party id and type are captured before anything changes because the lead
            // conversion below overwrites both on the entity. The lead id is still needed after
            // base.Update to move the lead's other records to the new customer.
            Int32 idAnagraficaCorrente = this.Entity.IdAnagrafica;
            TipoAnagrafica tipoAnagraficaCorrente = this.Entity.TipoAnagrafica;

            if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
            {
                // A number is taken only for a new quote, and it is taken on the same db before
                // base.Update, so the quote is stored with it. The return value is not used.
                if (this.Entity.EntityState == CardEntityState.Added)
                {
                    SetProssimoNumero(db);
                }

                // Trasformo il Lead in cliente se il preventivo è confermato
                if (this.Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && this.Entity.TipoAnagrafica == TipoAnagrafica.Lead)
                {
                    // Messages collected in this ResultEntity are not read again in this method;
                    // CheckUpdate is where the conversion's messages reach messageList.
                    ResultEntity resultEntity = new ResultEntity();
                    OfferteDataLayer offertaDataLayer = this.CreateDataLayer<OfferteDataLayer>("OfferteDataLayer");
                    // The lead id and type are kept in fields so OnUpdateCompleted can still copy
                    // the lead's attachments after the entity points at the customer. These are
                    // the only places the fields are assigned.
                    this.mIdAnagraficaLead = this.Entity.IdAnagrafica;
                    this.mTipoAnagrafica = this.Entity.TipoAnagrafica;
                    // With false as its flag, the conversion returns the customer id, and that id
                    // replaces the lead id on the quote. The call runs on the caller's db, before
                    // base.Update, so the quote row is saved against the customer.
                    this.Entity.IdAnagrafica = offertaDataLayer.TrasformaLeadsInCliente(db, resultEntity, this.Entity.IdAnagrafica, false, this.Entity.AbilitaGestioneDateValidita, this.Entity.DataRegistrazione);
                    // The type is switched to Cliente before base.Update so the saved quote
                    // carries the customer type together with the customer id from the line above.
                    this.Entity.TipoAnagrafica = TipoAnagrafica.Cliente;
                }
            }

            // base.Update runs between the lead conversion and the billing-plan save, so the quote
            // row is written with the customer values before its details are written.
            base.Update(db);

            // The billing-plan rows are written after the quote, on the same db.
            UpdateDettaglioPianoFatturazione(db);

            // This check uses tipoAnagraficaCorrente, captured before the conversion. By now
            // Entity.TipoAnagrafica has already been switched to Cliente, so testing the entity
            // would never match and the lead's documents would never be moved.
            if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
            {
                if (this.Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && tipoAnagraficaCorrente == TipoAnagrafica.Lead)
                {
                    // Records still at the lead id are moved to the new customer id. This runs
                    // after base.Update so the quote itself is already stored with the customer
                    // values.
                    this.AggiornaDocumenti(db, idAnagraficaCorrente, this.Entity.IdAnagrafica);
                }
            }
        }

        /// <summary>
        /// Every row of DettaglioPianoFatturazione goes to ExecuteUpdate, including the ones
        /// PrepareUpdate added or stamped with the quote id. How each row's State becomes an
        /// insert, update or delete is left to ExecuteUpdate.
        /// </summary>
        private void UpdateDettaglioPianoFatturazione(DataDB db)
        {
            // The query supplies the table for ExecuteUpdate; the rows come from
            // DettaglioPianoFatturazione.
            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT * FROM ANAPreventiviCommessaPianoFatturazione ");

            db.ExecuteUpdate(this.Entity.DettaglioPianoFatturazione, sb.ToString());
        }

        /// <summary>
        /// The base data goes first, then the linked movements, by the rules of
        /// DeletePreviousData_Commessa.
        /// </summary>
        protected override void DeletePreviousData(DataDB db, object primaryKeyValue)
        {
            base.DeletePreviousData(db, primaryKeyValue);
            this.DeletePreviousData_Commessa(db);
        }

        /// <summary>
        /// Linked movements are built only for a confirmed quote with GeneraAnalitica set, and only
        /// when it is added or updated. For each chapter and each of the 16 row kinds (8
        /// categories, each with cost and revenue), rows present means create or regenerate one
        /// movement. No rows but an earlier movement means delete it. A kind with no rows and no
        /// earlier movement adds nothing.
        /// </summary>
        protected override List<CardEngineBase> GenerateLinkedEntity()
        {
            // The list stays empty when the quote is not Confermato or GeneraAnalitica is off, so
            // no movement is created, regenerated or deleted from here. Deletion for other states
            // is handled in DeletePreviousData_Commessa.
            List<CardEngineBase> list = new List<CardEngineBase>();
            if (this.Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && this.Entity.GeneraAnalitica)
            {
                if (this.Entity.EntityState == CardEntityState.Added || this.Entity.EntityState == CardEntityState.Modified)
                {
                    // One data layer instance prepares every movement built in the loop below.
                    MovimentiAnaliticiComDataLayer dataLayer = this.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");

                    // Every chapter row is walked, including those in the Deleted state, because
                    // the loop does not filter on State.
                    foreach (RigaPreventivoSAL rigaSAL in this.Entity.RigheSAL)
                    {
                        // Rows are counted whatever their State, so rows marked Deleted still keep
                        // a movement alive for this chapter.
                        if (this.Entity.RighePreventivoGenericoCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            // For a new movement the competence date is the chapter's expected
                            // delivery date, or the application date when that date is null. For
                            // example, with no delivery date and an application date of the 15th,
                            // both dates are the 15th.
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            // A new movement always takes the application date for registration,
                            // never the quote's DataRegistrazione.
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // The name labels the linked engine for this row kind and split; each
                            // of the 16 blocks sets its own text.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Generico Costo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            // A movement is matched by the triple TipologiaMovimento,
                            // TipoRipartizione and IdSAL. With no match a new movement is read.
                            // With a match it is regenerated, and only the first match is used;
                            // any further match for the same triple is left as is.
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Generico && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                // With no earlier movement, the engine's plain read gives a new
                                // movement, which Prepare_Analitica_Da_Preventivo then fills from
                                // the rows.
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                // This branch runs only when the Count above was not zero, so
                                // FirstOrDefault here always finds a movement.
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Generico && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                // A regenerated movement keeps its stored registration and
                                // competence dates. Only new movements take the application date
                                // and the chapter's expected delivery date.
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            // Cost kinds pass CodCausaleCommessaCosto and revenue kinds pass
                            // CodCausaleCommessaRicavo. Only the rows of this kind that belong to
                            // this chapter are passed, cast to the common row type.
                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaCosto,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoGenericoCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            // Each movement gets its own MovimentiCommesseEngine. The list is
                            // returned to the caller, which saves the engines as linked entities.
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Generico && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            // Every movement matching the triple is queued for deletion, not only
                            // the first one the regenerate branch uses. ToList takes the matches
                            // before any engine is created.
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Generico && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoGenericoRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            // For example, a chapter with a delivery date of the 20th and no
                            // earlier revenue movement gets its competence date on the 20th and
                            // its registration on the application date.
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Revenue is matched with TipoRipartoAnalitico.Ricavo, so one chapter
                            // can own one cost and one revenue movement for each kind, handled
                            // independently of each other.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Generico Ricavo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Generico && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Generico && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            // The revenue causale goes with the chapter's revenue rows; the same
                            // quote id, number and Commessa are passed as for the cost movement.
                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaRicavo,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoGenericoRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                 movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Generico && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            // As with cost, all revenue movements of this kind for the chapter are
                            // queued for deletion once the chapter has no generic revenue rows.
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Generico && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoManodopera.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Internal labour rows map to TipoMovimentoAnalitico.Manodopera and
                            // take the cost causale. For example, a chapter with two labour rows
                            // and an earlier Manodopera cost movement regenerates that one
                            // movement from both rows.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Manodopera Costo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            // All labour rows of the chapter are passed together, so they fill the
                            // one movement entity read or regenerated above.
                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaCosto,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoManodopera.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            // Removing the last labour row of a chapter queues its Manodopera cost
                            // movements for deletion in the same save.
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }


                        if (this.Entity.RighePreventivoManodoperaRic.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Labour revenue uses the same Manodopera type with the Ricavo split
                            // and the revenue causale, so it never matches the labour cost
                            // movement.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Manodopera Ricavo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaRicavo,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoManodoperaRic.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoManodEsterna.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // External labour maps to ManodoperaEsterna, a type of its own, so its
                            // movement stays apart from internal labour of the same chapter.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Manodopera Esterna Costo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaCosto,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoManodEsterna.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoManodEsternaRic.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // External labour revenue pairs ManodoperaEsterna with Ricavo and the
                            // revenue causale.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Manodopera Esterna Ricavo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaRicavo,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoManodEsternaRic.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.ManodoperaEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoMaterialiCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Materiali Acquistati Costo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            // The Materiali collections map to
                            // TipoMovimentoAnalitico.Materiale. The pairing between each
                            // collection and its enum value must stay the same in the create,
                            // regenerate and delete tests, or earlier movements are no longer
                            // found and get duplicated.
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Materiale && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Materiale && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaCosto,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoMaterialiCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Materiale && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            // The delete branch is keyed to Materiale as well, the same pairing as
                            // the create and regenerate tests above.
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Materiale && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoMaterialiRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Purchased-materials revenue pairs Materiale with Ricavo and the
                            // revenue causale.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Materiali Acquistati Ricavo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Materiale && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Materiale && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaRicavo,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoMaterialiRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Materiale && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Materiale && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoMatRilevCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Detected materials use MaterialiRilevatiCommessa, so their movements
                            // stay separate from purchased materials, which use Materiale, even
                            // under the same chapter.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Materiali Rilevati Costo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.MaterialiRilevatiCommessa && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.MaterialiRilevatiCommessa && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaCosto,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoMatRilevCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.MaterialiRilevatiCommessa && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.MaterialiRilevatiCommessa && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoMatRilevRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Detected-materials revenue pairs MaterialiRilevatiCommessa with
                            // Ricavo and the revenue causale.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Materiali Rilevati Ricavo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.MaterialiRilevatiCommessa && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.MaterialiRilevatiCommessa && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaRicavo,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoMatRilevRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.MaterialiRilevatiCommessa && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.MaterialiRilevatiCommessa && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoServiziCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Servizi Costo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            // The Servizi collections map to TipoMovimentoAnalitico.Servizio.
                            // Keep this pairing identical in all three tests of the block.
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Servizio && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Servizio && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaCosto,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoServiziCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Servizio && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            // Services cost movements of the chapter are queued for deletion once
                            // no services cost rows remain for it.
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Servizio && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoServiziRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Services revenue pairs Servizio with Ricavo and the revenue causale.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Servizi Ricavo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Servizio && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Servizio && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaRicavo,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoServiziRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Servizio && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            // Services revenue movements of the chapter are queued for deletion
                            // once its services revenue rows are gone.
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.Servizio && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoLavIntCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Internal processing rows map to LavorazioneInterna, a type distinct
                            // from Manodopera, so they get a movement of their own.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Lav. Interne Costo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaCosto,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoLavIntCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoLavIntRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // Internal processing revenue pairs LavorazioneInterna with Ricavo and
                            // the revenue causale.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Lav. Interne Ricavo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaRicavo,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoLavIntRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoLavEstCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // External processing rows map to LavorazioneEsterna with the cost
                            // causale.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Lav. Esterne Costo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaCosto,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoLavEstCosto.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Costo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }

                        if (this.Entity.RighePreventivoLavEstRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            DateTime dataConsegna = DBHelper.IsNullDate(rigaSAL.DataPrevistaConsegna) ? UserContext.Current.DataApplicazione : rigaSAL.DataPrevistaConsegna;
                            DateTime dataRegistrazione = UserContext.Current.DataApplicazione;

                            MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                            // The last of the 16 kinds: external processing revenue, pairing
                            // LavorazioneEsterna with Ricavo.
                            movimentoCommessaEngine.LinkedEngineName = "Movimento Analitico per Commessa Lav. Esterne Ricavo";

                            MovimentoCommessaScollegatoEntity movimentoCommessaEntity = null;
                            if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() == 0)
                            {
                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteRead<MovimentoCommessaScollegatoEntity>();
                            }
                            else
                            {
                                var id = this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).FirstOrDefault().IdMovimentoAnalitico;

                                movimentoCommessaEntity = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(id);
                                dataRegistrazione = movimentoCommessaEntity.DataRegistrazione;
                                dataConsegna = movimentoCommessaEntity.DataCompetenza;
                            }

                            dataLayer.Prepare_Analitica_Da_Preventivo(dataRegistrazione,
                                dataConsegna,
                                this.Entity.CodCausaleCommessaRicavo,
                                this.Entity.IdPreventivo,
                                    this.Entity.RighePreventivoLavEstRicavo.Where(a => a.IdSAL == rigaSAL.IdRiga).ToList<RigaMovimentoAnaliticoPreventivo>(),
                                this.Entity.NumeroPreventivo,
                                movimentoCommessaEntity,
                                this.Entity.Commessa);
                            list.Add(movimentoCommessaEngine);
                        }
                        else if (this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).Count() > 0)
                        {
                            foreach (var ma in this.Entity.ElencoMovimentiAnaliticiGenerati.Where(a => a.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna && a.TipoRipartizione == TipoRipartoAnalitico.Ricavo && a.IdSAL == rigaSAL.IdRiga).ToList())
                            {
                                this.GenerateLinkedEntity_Commesse_DeleteMovimento(list, ma.IdMovimentoAnalitico);
                            }
                        }
                    }
                }
            }
            // Engines come in chapter order and, within a chapter, in the fixed kind order of the
            // blocks above, with creations, regenerations and deletions mixed in the one list.
            return list;
        }

        protected override void UpdateDataBag(DataBag dataBag)
        {
            // Base entries go in first. The keys added below are plain strings that a reader of
            // the bag must match exactly.
            base.UpdateDataBag(dataBag);
            // Exposes the number and the billing plan to whatever reads the bag after the save.
            dataBag.Add("NumeroPreventivo", this.Entity.NumeroPreventivo);
            dataBag.Add("DettaglioPianoFatturazione", this.Entity.DettaglioPianoFatturazione);
        }

        protected override void OnUpdateCompleted(AbstractCardEntity entity)
        {
            // The base completion runs before the attachment copy.
            base.OnUpdateCompleted(entity);
            // mTipoAnagrafica is set only when Update converts a lead. In that case the lead's
            // attachments are copied to the customer id held by the saved entity.
            if (this.mTipoAnagrafica == TipoAnagrafica.Lead)
            {
                OfferteDataLayer offertaDataLayer = this.CreateDataLayer<OfferteDataLayer>("OfferteDataLayer");
                // This call gets no db, so the copy runs apart from the save's db. The cast
                // assumes the saved entity is a PreventiviPerCommessaEntity.
                offertaDataLayer.CopiaAllegatiLeads(mIdAnagraficaLead, ((PreventiviPerCommessaEntity)entity).IdAnagrafica);
            }
        }

        /// <summary>
        /// A quote copied from a template gets a new number and no generated movements. Its
        /// progress, ordered amounts and correction flags are reset so it shares no state with the
        /// source.
        /// </summary>
        protected override void ImpostaFromEntity_Template()
        {
            // The base step runs first; everything below overwrites values the copy must not take
            // from its source.
            base.ImpostaFromEntity_Template();

            ParametriAzienda parametriAzienda = this.AlbeTor.GetParametriAzienda();
            // Parameters are read again, as for a new quote, so the copy follows the current
            // company settings rather than the source's.
            Entity.AbilitaGestioneDateValidita = parametriAzienda.AbilitaGestioneDateValidita;

            ParametriAziendaAnalitica parametriAziendaAnalitica = this.AlbeTor.GetParametriAziendaAnalitica();
            Entity.ServizioRigaAutomaticaRicavo = parametriAziendaAnalitica.ServizioRigaAutomaticaRicavo;
            this.LeggiDefaultServizioRigaAutomaticaRicavo();

            // The true flag treats the copy as a new document, and the number is looked up from
            // the copy's DataRegistrazione and ClassePreventivo.
            NumerazioneDocumento headerNum = this.GetNumerazioneDocumento();
            this.Entity.SetNumerazioneDocumento(headerNum, true);
            Entity.DescrizioneContoAnaliticoDefault = this.LeggiDescrizioneContoAnaliticoDefault();

            // The copy starts with no generated movements. Otherwise GenerateLinkedEntity would
            // regenerate the source quote's movements instead of creating new ones. It also keeps
            // the Count test in DeletePreviousData_Commessa from finding movements the copy does
            // not own.
            Entity.SetElencoMovimentiAnalitci(new List<MovimentiAnaliticiGeneratiPreventivi>());

            // Every chapter is reset, whatever its State.
            foreach (RigaPreventivoSAL riga in Entity.RigheSAL)
            {
                // Chapter progress is reset so the copy starts with nothing closed, produced or
                // linked to a production order.
                riga.RigaChiusa = false;
                riga.QuantitaProdotta = 0;
                riga.IdLinkOrdProd = 0;
                riga.RigaRettifica = false;
            }

            // Percentuale and Importo are kept; only the ordered parts go back to zero. For
            // example, a detail of 40 percent on 1000 keeps its 400, and an ordered 400 becomes 0.
            foreach (RigaPreventivoPianoFatturazione riga in Entity.DettaglioPianoFatturazione)
            {
                // Ordered percentage and amount start at zero on the copy.
                riga.PercentualeOrdinata = 0;
                riga.ImportoOrdinato = 0;
            }

            // Called last, so the row collections lose RigaRettifica just as the chapters did
            // above.
            this.AzzeraRigaRettifica();
        }

        /// <summary>
        /// Clears RigaRettifica on all 16 row collections. A new row collection must be added here,
        /// in PropagaCommessa and in GenerateLinkedEntity.
        /// </summary>
        private void AzzeraRigaRettifica()
        {
            // Each loop walks the whole collection, Deleted rows included, and changes nothing but
            // the flag.
            foreach (RigaMovimentoAnaliticoPreventivoGenericoCosto riga in Entity.RighePreventivoGenericoCosto)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoGenericoRicavo riga in Entity.RighePreventivoGenericoRicavo)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodopera riga in Entity.RighePreventivoManodopera)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaRicavo riga in Entity.RighePreventivoManodoperaRic)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsterna riga in Entity.RighePreventivoManodEsterna)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo riga in Entity.RighePreventivoManodEsternaRic)
            {
                riga.RigaRettifica = false;
            }

            // The collection order differs from PropagaCommessa; only membership matters, since
            // each loop just sets a flag.
            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneCosto riga in Entity.RighePreventivoLavEstCosto)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneRicavo riga in Entity.RighePreventivoLavEstRicavo)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneCosto riga in Entity.RighePreventivoLavIntCosto)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneRicavo riga in Entity.RighePreventivoLavIntRicavo)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiCosto riga in Entity.RighePreventivoMaterialiCosto)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRicavo riga in Entity.RighePreventivoMaterialiRicavo)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoServiziCosto riga in Entity.RighePreventivoServiziCosto)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoServiziRicavo riga in Entity.RighePreventivoServiziRicavo)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto riga in Entity.RighePreventivoMatRilevCosto)
            {
                riga.RigaRettifica = false;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo riga in Entity.RighePreventivoMatRilevRicavo)
            {
                riga.RigaRettifica = false;
            }
        }

        /// <summary>
        /// Reads with its own connection, outside the caller's db, and returns every billing row of
        /// the quote.
        /// </summary>
        private List<RigaPreventivoPianoFatturazione> LeggiDettaglioPianoFatturazione(Int32 idPreventivo)
        {
            // A new connection comes from the factory on each call and serves only this one query.
            DataDB db = DataDBFactory.DBCreate();

            StringBuilder sb = new StringBuilder();
            DataParameters sqlParameters = new DataParameters();

            // The quote id goes in as an Int parameter rather than into the text of the query.
            sqlParameters.Add(new DataParameter("@IdPreventivo", DataType.Int, idPreventivo));

            sb.Append("SELECT * FROM ANAPreventiviCommessaPianoFatturazione ");
            sb.Append("WHERE IdPreventivo = @IdPreventivo ");

            // No ORDER BY is given, so the rows come in whatever order the database returns them,
            // and Read puts the list on the entity as it is.
            return db.ExecuteRead<List<RigaPreventivoPianoFatturazione>>(sb.ToString(), sqlParameters);
        }

        /// <summary>
        /// The copy covers every row in every collection, whatever its State.
        /// </summary>
        private void PropagaCommessa()
        {
            // Each row's CodCommessa is overwritten with the quote's Commessa, so a code set on a
            // single row is replaced on save.
            foreach (RigaMovimentoAnaliticoPreventivoGenericoCosto riga in Entity.RighePreventivoGenericoCosto)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoGenericoRicavo riga in Entity.RighePreventivoGenericoRicavo)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodopera riga in Entity.RighePreventivoManodopera)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaRicavo riga in Entity.RighePreventivoManodoperaRic)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsterna riga in Entity.RighePreventivoManodEsterna)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo riga in Entity.RighePreventivoManodEsternaRic)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiCosto riga in Entity.RighePreventivoMaterialiCosto)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRicavo riga in Entity.RighePreventivoMaterialiRicavo)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto riga in Entity.RighePreventivoMatRilevCosto)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo riga in Entity.RighePreventivoMatRilevRicavo)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoServiziCosto riga in Entity.RighePreventivoServiziCosto)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoServiziRicavo riga in Entity.RighePreventivoServiziRicavo)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneCosto riga in Entity.RighePreventivoLavIntCosto)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavInterneRicavo riga in Entity.RighePreventivoLavIntRicavo)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            // The last two loops cover external processing; with the loops above they make the 16
            // collections that GenerateLinkedEntity reads.
            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneCosto riga in Entity.RighePreventivoLavEstCosto)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }

            foreach (RigaMovimentoAnaliticoPreventivoLavEsterneRicavo riga in Entity.RighePreventivoLavEstRicavo)
            {
                riga.CodCommessa = this.Entity.Commessa;
            }
        }

        /// <summary>
        /// Moves the lead's records in four tables to the customer. It runs on the caller's db,
        /// together with the quote save.
        /// </summary>
        private void AggiornaDocumenti(DataDB db, Int32 idAnagraficaLeads, Int32 idAnagraficaCliente)
        {
            StringBuilder sb = new StringBuilder();

            // AppendFormat is called with no arguments, so the text must contain no braces or it
            // will throw. All four statements share one parameter set: the lead id to match and
            // the customer id to write.
            sb.AppendFormat("UPDATE ATTDocTeste SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");

            DataParameters sqlParameters = new DataParameters();
            sqlParameters.Add(new DataParameter("@IdAnagraficaLeads", DataType.Int, idAnagraficaLeads));
            sqlParameters.Add(new DataParameter("@IdAnagrafica", DataType.Int, idAnagraficaCliente));

            // If one statement throws, the ones after it do not run; what is undone then depends
            // on how the caller handles the db.
            db.ExecuteCommand(sb.ToString(), sqlParameters);

            sb.Clear();
            // Activities are moved with the same lead filter and new values as the document
            // headers.
            sb.AppendFormat("UPDATE CRMAttivita SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");

            db.ExecuteCommand(sb.ToString(), sqlParameters);

            sb.Clear();
            // Opportunities follow, with the same filter and values.
            sb.AppendFormat("UPDATE CRMOpportunita SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");

            db.ExecuteCommand(sb.ToString(), sqlParameters);

            sb.Clear();
            // Quotes are moved as well. Rows already saved with the customer id, such as this
            // quote, no longer match the lead filter.
            sb.AppendFormat("UPDATE ANAPreventiviCommessa SET IdAnagrafica = @IdAnagrafica, TipoAnagrafica = 1 WHERE IdAnagrafica = @IdAnagraficaLeads and TipoAnagrafica = 3");

            db.ExecuteCommand(sb.ToString(), sqlParameters);
        }

        /// <summary>
        /// Both branches delete by quote id and document type, so every movement linked to this
        /// quote goes, not just one kind.
        /// </summary>
        private void DeletePreviousData_Commessa(DataDB db)
        {
            // A confirmed quote with GeneraAnalitica that is being deleted loses its linked
            // movements.
            if ((Entity.EntityState == CardEntityState.Deleted) && (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato && this.Entity.GeneraAnalitica == true))
            {
                MovimentiAnaliticiComDataLayer dataLayer = this.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                dataLayer.DeleteMovimentoAnaliticoCollegato(db, this.Entity.IdPreventivo, TipologiaDocumento.AnaliticaPreventivoAC);
            }
            else if(Entity.StatoAvanzamento != StatoAvanzamentoPreventivo.Confermato && Entity.ElencoMovimentiAnaliticiGenerati.Count > 0)
            {
                // This branch tests neither EntityState nor GeneraAnalitica. For example, a
                // ConfermatoParziale quote, whose movements Read loads, counts as not Confermato
                // here, so its movements are deleted whenever this method runs for it.
                MovimentiAnaliticiComDataLayer dataLayer = this.CreateDataLayer<MovimentiAnaliticiComDataLayer>("MovimentiAnaliticiComDataLayer");
                dataLayer.DeleteMovimentoAnaliticoCollegato(db, this.Entity.IdPreventivo, TipologiaDocumento.AnaliticaPreventivoAC);

            }
        }

        /// <summary>
        /// Ids of zero or less are ignored. The movement is read for regeneration, marked Deleted,
        /// and its engine is queued with the others so the deletion is saved as a linked entity.
        /// </summary>
        private void GenerateLinkedEntity_Commesse_DeleteMovimento(List<CardEngineBase> list, Int32 idMovCommessa)
        {
            if (idMovCommessa > 0)
            {
                MovimentiCommesseEngine movimentoCommessaEngine = this.CreateEngine<MovimentiCommesseEngine>("MovCommesse");
                var mov = movimentoCommessaEngine.ExecuteReadRegenerate<MovimentoCommessaScollegatoEntity>(idMovCommessa);
                mov.EntityState = CardEntityState.Deleted;
                list.Add(movimentoCommessaEngine);
            }
        }

        /// <summary>
        /// Uses the caller's db, so the number is taken together with the save. The current
        /// NumeroPreventivo is passed along.
        /// </summary>
        private NumerazioneDocumento SetProssimoNumero(DataDB db)
        {
            NumerazioneDocumentoDataLayer dataLayer = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            // The document type, family, register and class match GetNumerazioneDocumento, so both
            // address the same numbering series.
            return dataLayer.SetProssimoNumero(db, TipologiaDocumento.AnaliticaPreventivoAC, TipoFamigliaDocumento.Documento, this.Entity.DataRegistrazione, TipoRegistro.Vendite, this.Entity.ClassePreventivo, this.Entity.NumeroPreventivo);
        }

        /// <summary>
        /// Uses the registration date and quote class, and no db, so it reads outside any save in
        /// progress.
        /// </summary>
        private NumerazioneDocumento GetNumerazioneDocumento()
        {
            NumerazioneDocumentoDataLayer dataLayer = this.CreateDataLayer<NumerazioneDocumentoDataLayer>("NumerazioneDocumentoDataLayer");
            // String.Empty, 0 and false are passed for the last three arguments in every call from
            // this class.
            return dataLayer.GetNumerazioneDocumento(TipologiaDocumento.AnaliticaPreventivoAC, TipoFamigliaDocumento.Documento, this.Entity.DataRegistrazione, TipoRegistro.Vendite, this.Entity.ClassePreventivo, String.Empty, 0, false);
        }
    }
}
