/*
 * Drives the accounting entry card's user interaction. It builds lookup filters for job orders and
 * sub-orders, decides which context-menu actions are enabled, runs those actions, adjusts the card
 * after Save, SelectTemplate, Duplicate, Modify and Insert, and routes field changes to their
 * handlers. Actions follow a fixed order: OnAllowAction gates them, OnBeforeAction collects
 * messages, OnAction runs them and OnAfterAction restores per-row data. Every handler reads and
 * writes the shared Entity and the current row of RigheContabili. The analytic-movement helpers
 * work in pairs: a check method says whether a stored movement exists, and an eliminate method
 * records its Id for deletion at save and then drops it from memory.
 */
using System;
using System.Collections.Generic;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Magazzino;
using Pellarex.Scadenziario;
using Pellarex.Analitica;
using Pellarex.Tabelle;
using System.Linq;
using CommonCurrentUserContext = Pellarex.Common.CurrentUserContext;

namespace Pellarex.Contabilita
{
    /// <summary>
    /// Gestore di <see cref="PrimeNoteEntityBase"/>
    /// </summary>
    public partial class PrimeNoteManager : UIManagerBase
    {
        /// <summary>
        /// Filtro sulla commessa per tipo ripartizione
        /// </summary>
        /// <param name="arg"></param>
        private void FiltraCommessaPerTipoRipartizione(BrowserFilterArg arg)
        {
            // When the analytic causale has a split type, job orders are limited to those whose
            // TipoRiparto matches it (Costo gives Costi, anything else gives Ricavi). Orders
            // marked Entrambi are always kept. The pattern refers to each filter by the first
            // DataParameter argument, so the names in the pattern and in the parameters must stay
            // the same.
            if (Entity.TipoRipartoCausaleAnalitica != TipoRipartoAnalitico.Nessuno)
            {
                // The trailing space lets the later fragments be appended straight after it.
                arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti) ";
                arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, (int)(Entity.TipoRipartoCausaleAnalitica == TipoRipartoAnalitico.Costo ? TipoRipartoCdcCom.Costi : TipoRipartoCdcCom.Ricavi)));
                arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, (int)TipoRipartoCdcCom.Entrambi));
            }

            // The validity and closed-state filters apply only while the card is in a state other
            // than None, so in that state out-of-date and closed job orders can still be selected.
            if (Entity.EntityState != CardEntityState.None)
            {
                if (Entity.Impostazioni.AbilitaGestioneDateValidita)
                {
                    // "AND" is added only if an earlier fragment exists. Otherwise the validity
                    // group has to start the pattern on its own.
                    if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                    {
                        arg.Filters.ForceWherePattern += "AND ((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
                    }
                    else
                    {
                        arg.Filters.ForceWherePattern += "((DataFineValidita AND DataInizioValidita) OR (DataFineValiditaVuota AND DataInizioValidita2) OR (DataInizioValiditaVuota AND DataFineValidita2) OR (DataFineValiditaVuota2 AND DataInizioValiditaVuota2))";
                    }
                    // The reference date is DataDocumento, or DataRegistrazione when the document
                    // date is null. Each date condition is used once in the pattern, which is why
                    // the copies carry a "2" suffix. There are four alternatives: both bounds set
                    // and enclosing the date, no end but start on or before it, no start but end
                    // on or after it, or neither bound set. For example, a date of 15 March with
                    // start 1 January and no end passes through the second alternative.
                    arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual,
                        !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("DataFineValidita2", "FineValidita", "ANACommesse", DataType.Date, Operator.GreatEqual,
                        !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));

                    arg.Filters.Add(new DataParameter("DataInizioValidita", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual,
                        !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));
                    arg.Filters.Add(new DataParameter("DataInizioValidita2", "InizioValidita", "ANACommesse", DataType.Date, Operator.LessEqual,
                        !DBHelper.IsNullDate(Entity.DataDocumento) ? Entity.DataDocumento : Entity.DataRegistrazione));

                    // Equality with null stands for an empty bound in the alternatives above.
                    arg.Filters.Add(new DataParameter("DataFineValiditaVuota", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataFineValiditaVuota2", "FineValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataInizioValiditaVuota", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                    arg.Filters.Add(new DataParameter("DataInizioValiditaVuota2", "InizioValidita", "ANACommesse", DataType.Date, Operator.Equal, null));
                }
                // The closed-state condition is joined with " AND " when a pattern already exists,
                // for example "(TipoRiparto OR TipoRipartoTutti) AND Chiusa".
                if (!string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern))
                {
                    arg.Filters.ForceWherePattern += " AND Chiusa";
                }
                else
                {
                    arg.Filters.ForceWherePattern = "Chiusa";
                }
                // Chiusa equal to 0 leaves out closed job orders.
                arg.Filters.Add(new DataParameter("Chiusa", "Chiusa", "ANACommesse", DataType.Boolean, Operator.Equal, 0));
            }
        }
        /// <summary>
        /// Filtro sulla sottocommessa
        /// </summary>
        /// <param name="arg"></param>
        protected virtual void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // Sub-orders are limited to the chosen job order. With no job order chosen, no filter
            // is added.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }
        /// <summary>
        /// Determina se sono abilitate le azioni da tasto destro
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        protected override bool OnAllowAction(string action)
        {
            // The current row is null when no row is selected. Cases that read it check it first.
            PrimaNotaRigaContabileBase riga = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
            switch (action)
            {
                case "DefinizioneRateiRisconti":
                    // Accruals and deferrals are allowed only on a definitive entry that has an
                    // accounting causale whose movement type is not RateiRisconti (5). At least one row
                    // must also request accruals.
                    if (Entity.TipoPrimaNotaProvvDefinitiva == TipoPrimaNota.PrimaNota && !string.IsNullOrWhiteSpace(Entity.CausaleContabile) && Entity.CausaleEDI.TipoMovimento != (int)TipoMovimentoContabile.RateiRisconti)
                    {
                        // At least one row must have GeneraRateiRisconti set.
                        return (Entity.GetRigheContabili().Where(r => r.GeneraRateiRisconti).Count() > 0);
                    }
                    return false;
                case "ApriScadenze":
                    // Opening schedules needs a row that generates schedules. The row must either
                    // have no linked schedule yet (IdScadenza 0), or have a linked schedule of
                    // type Scadenza while the entry uses manual schedules or has a payment
                    // condition.
                    return (riga != null && riga.GeneraScadenze && (riga.IdScadenza == 0 || (riga.TipoScadenzaCollegata == TipoRata.Scadenza && (Entity.ScadenzeManuali || !string.IsNullOrWhiteSpace(Entity.CondizionePagamento))))); 
                case "ChiudiScadenze":
                    // Closing schedules is allowed when nothing is linked yet or when the linked
                    // schedule is a Chiusura.
                    return (riga != null && riga.GeneraScadenze && (riga.IdScadenza == 0 || riga.TipoScadenzaCollegata == TipoRata.Chiusura));                   
                case "CMStampaSchedaContabile":
                case "CMSchedaContabileVideo":
                    // Both ledger variants need a selected row that has an account code.
                    if (riga == null || string.IsNullOrWhiteSpace(riga.CodiceConto))
                    {
                        return false;
                    }
                    return true;
                case "CMStampaSchedaContabileCliFor":
                case "CMSchedaContabileVideoCliFor":
                    // The customer/supplier variants also need the row's registry type to be
                    // neither Nessuna nor Altro.
                    if (riga == null || (string.IsNullOrWhiteSpace(riga.CodiceConto) || riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna || riga.TipoAnagrafica == TipoAnagraficaOperativa.Altro))
                    {
                        return false;
                    }
                    return true;
                case "ContabilizzaProvvisoria":
                    // Posting a provisional entry is allowed only on an entry that is neither
                    // being added nor modified and that has no linked source document
                    // (IdDocumentoCollegato 0).
                    return (Entity.EntityState != CardEntityState.Modified && Entity.EntityState != CardEntityState.Added && Entity.IdDocumentoCollegato == 0);
                case "MovimentiAnaliticiCDC":
                    return OnAllowAction_MovimentiAnaliticiCDC();
                case "MovimentoAnaliticoCom":
                    return OnAllowAction_MovimentoAnaliticoCom();
                case "RicalcolaFixing":
                    return OnAllowAction_RicalcolaFixing();
                default:
                    // Any other action falls back to the base rules.
                    return base.OnAllowAction(action);
            }
        }
        /// <summary>
        /// Determina se sono abilitate le azioni da tasto destro
        /// </summary>
        /// <returns></returns>
        private bool OnAllowAction_RicalcolaFixing()
        {
            // Fixing recalculation is available only while editing, only with currency at header
            // level (DivisaSuRighe off), and only when the document currency differs from the
            // user's base currency.
            return (Entity.EntityState == CardEntityState.Modified || Entity.EntityState == CardEntityState.Added) && !Entity.Impostazioni.DivisaSuRighe && (Entity.Divisa != CommonCurrentUserContext.DivisaBase(UserContext.Current));
        }
        /// <summary>
        /// Determina se sono abilitate le azioni da tasto destro dei Movimento Analitici Cdc
        /// </summary>
        /// <returns></returns>
        private bool OnAllowAction_MovimentiAnaliticiCDC()
        {
            // Cost-centre analytics need an analytic causale code. Without one the action is
            // always disabled.
            if (!(string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa)))
            {
                bool visible = false;

                // In None state the action is visible when cost-centre movements were already
                // generated. In edit state it needs GeneraMovimentoCentroDiCosto and at least one
                // row flagged for cost-centre movement. The else path also needs an accounting
                // causale; in edit state its conditions include those already tested, so it can
                // succeed only in None state.
                if ((Entity.EntityState == CardEntityState.None && Entity.MovimentiCDCGenerati) ||
                    (Entity.EntityState != CardEntityState.None && Entity.GeneraMovimentoCentroDiCosto && Entity.GetRigheContabili().Where(a => a.GeneraMovimentoAnaliticoCDC).Count() > 0))
                {
                    visible = true;
                }
                else
                {
                    visible = (!string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa) && Entity.GeneraMovimentoCentroDiCosto && !string.IsNullOrWhiteSpace(Entity.CausaleContabile) && Entity.GetRigheContabili().Where(r => r.GeneraMovimentoAnaliticoCDC).Count() > 0);
                }

                return visible;
            }
            return false;
        }
        /// <summary>
        /// Determina se sono abilitate le azioni da tasto destro dei MovimentiAnaliticiCOM
        /// </summary>
        /// <returns></returns>
        private bool OnAllowAction_MovimentoAnaliticoCom()
        {
            if (!(string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa)))
            {
                bool visible = false;
                // Unlike the cost-centre check, the edit-state test here needs only one row
                // flagged for job-order movement and does not read GeneraMovimentoCommessa. The
                // else path needs that flag, a flagged row and an accounting causale.
                if ((Entity.EntityState == CardEntityState.None && Entity.MovimentiComGenerati) ||
                   (Entity.EntityState != CardEntityState.None && Entity.GetRigheContabili().Where(a => a.GeneraMovimentoAnaliticoCom).Count() > 0))
                {
                    visible = true;
                }
                else
                {
                    visible = (!string.IsNullOrWhiteSpace(Entity.CodCausaleCommessa)
                        && Entity.GeneraMovimentoCommessa &&
                        (Entity.GetRigheContabili().Where(r => r.GeneraMovimentoAnaliticoCom).Count() > 0 && !string.IsNullOrWhiteSpace(Entity.CausaleContabile)));
                }

                return visible;
            }
            return false;
        }

        /// <summary>
        /// Trattamento prima dell'azione
        /// </summary>
        /// <param name="action"></param>
        /// <returns></returns>
        protected override Pellarex.EstroAF.MessageList OnBeforeAction(string action)
        {
            // The base may return null, so an empty list is created for the cases below to add to.
            // The list is returned together with any base messages.
            MessageList list = base.OnBeforeAction(action) ?? new MessageList();
            switch (action)
            {
                case "DatiParcella":
                    // Any messages added by VerificaApriDatiParcella travel back to the caller in
                    // the returned list.
                    VerificaApriDatiParcella(list);
                    break;
                // These actions are listed but add nothing beyond the base checks.
                case "Modify":
                    break;
                case "SelectTemplate":
                    break;
                case "Duplicate":
                    break;
                case "Insert":
                    break;
            }
            return list;
        }
        /// <summary>
        /// Esecuzione delle azioni
        /// </summary>
        /// <param name="action"></param>
        protected override void OnAction(string action)
        {
            // The base action runs before this class's handling.
            base.OnAction(action);

            // The ledger cases below read this row directly and depend on OnAllowAction having
            // required it.
            PrimaNotaRigaContabileBase riga = RigheContabili.CurrentItem as PrimaNotaRigaContabileBase;
            switch (action)
            {
                case "ApriScadenze":
                    // With per-row currency, a row that has no currency stops the action with a
                    // message.
                    if (Entity.Impostazioni.DivisaSuRighe && string.IsNullOrWhiteSpace(riga.CodiceDivisa))
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Non è stata indicata la divisa sulla riga"));
                        return;
                    }
                    // A null output ends the action without changes.
                    AperturaScadenzeOutput output = EseguiApriScadenze();
                    if (output == null)
                    {
                        return;
                    }
                    // Info messages from the opening step are shown under a warning title.
                    if (output.Messaggi != null && output.Messaggi.HasInfos)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Attenzione!"), output.Messaggi);
                    }
                    // When schedules turned manual, the flag is stored and ImpostaScadenzeManuali
                    // runs, the same handler used when the ScadenzeManuali field changes.
                    if (output.ScadenzeManuali)
                    {
                        Entity.ScadenzeManuali = true;
                        ImpostaScadenzeManuali();
                    }
                    break;
                case "ChiudiScadenze":
                    if (Entity.Impostazioni.DivisaSuRighe && string.IsNullOrWhiteSpace(riga.CodiceDivisa))
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Non è stata indicata la divisa sulla riga"));
                        return;
                    }
                    // Closing is refused when all four hold: the document is split payment, the
                    // causale's register is customer VAT, its VAT sign is negative, and the row is
                    // subject to split payment.
                    if (Entity.IsDocumentoSplitPayment && Entity.CausaleEDI.TipoRegistro == TipoRegistro.IVAClienti &&
                        Entity.CausaleEDI.SegnoIVA == Segno.Negativo && riga.SoggettoSplitPayment)
                    {
                        ClientCommand.ShowUserMessage(new TextItem("Non è possibile chiudere le scadenze. Azienda Soggetta a Split Payment"));
                        return;
                    }
                    EseguiChiudiScadenze();
                    break;
                case "CMStampaSchedaContabile":
                case "CMStampaSchedaContabileCliFor":
                    // The report covers a single account, from the fiscal year's start to the
                    // competence date. When no competence date is set it runs to the application
                    // date.
                    SchedaContabileEntity entitySchedaContabile = cz.GetEntity<SchedaContabileEntity>("RptSchedaContabile");
                    entitySchedaContabile.ContoDal = riga.CodiceConto;
                    entitySchedaContabile.ContoAl = riga.CodiceConto;
                    entitySchedaContabile.DataCompetenzaDal = Entity.EsercizioContabileEDI.DataInizio;
                    entitySchedaContabile.DataCompetenzaAl = DBHelper.IsNullDate(Entity.DataCompetenzaContabile) ? UserContext.Current.DataApplicazione : Entity.DataCompetenzaContabile;
                    // Provisional entries are included only when this document is itself
                    // provisional.
                    entitySchedaContabile.PrimeNoteProvvisorie = Entity.TipoDocumento == TipologiaDocumento.PrimaNotaProvvisoria;

                    // The plain action, or a row with no registry type, gives a report without
                    // customer/supplier detail. Otherwise the row's registry and description are
                    // passed on.
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna || action == "CMStampaSchedaContabile")
                    {
                        entitySchedaContabile.DettaglioCliFor = false;
                        entitySchedaContabile.IdAnagrafica = 0;
                        entitySchedaContabile.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                    }
                    else
                    {
                        entitySchedaContabile.DettaglioCliFor = true;
                        entitySchedaContabile.IdAnagrafica = riga.IdAnagrafica;
                        entitySchedaContabile.TipoAnagrafica = riga.TipoAnagrafica;
                        entitySchedaContabile.RagioneSociale = riga.Descrizione;
                    }
                    // Amounts are in foreign currency when the document currency differs from the
                    // base one. The report then receives the document currency and its exchange
                    // rate.
                    entitySchedaContabile.InValuta = Entity.Divisa != CommonCurrentUserContext.DivisaBase(UserContext.Current);
                    if (entitySchedaContabile.InValuta)
                    {
                        entitySchedaContabile.Divisa = Entity.Divisa;
                        entitySchedaContabile.SetDivisa(Entity.CambioEDI.ValutaDocumento);
                    }
                    ClientCommand.ShowReport("RptSchedaContabile", entitySchedaContabile);
                    break;
                case "CMSchedaContabileVideo":
                case "CMSchedaContabileVideoCliFor":
                    // This mirrors the report setup but fills neither DettaglioCliFor,
                    // RagioneSociale nor an exchange rate, and opens a data view instead of a
                    // report.
                    SchedaContabileVideoEntity entitySchedaContabileVideo = cz.GetEntity<SchedaContabileVideoEntity>("ScContabileVideo");
                    entitySchedaContabileVideo.ContoDal = riga.CodiceConto;
                    entitySchedaContabileVideo.ContoAl = riga.CodiceConto;
                    entitySchedaContabileVideo.DataCompetenzaDal = Entity.EsercizioContabileEDI.DataInizio;
                    entitySchedaContabileVideo.DataCompetenzaAl = DBHelper.IsNullDate(Entity.DataCompetenzaContabile) ? UserContext.Current.DataApplicazione : Entity.DataCompetenzaContabile;
                    entitySchedaContabileVideo.PrimeNoteProvvisorie = Entity.TipoDocumento == TipologiaDocumento.PrimaNotaProvvisoria;
                    if (riga.TipoAnagrafica == TipoAnagraficaOperativa.Nessuna || action == "CMSchedaContabileVideo")
                    {
                        entitySchedaContabileVideo.IdAnagrafica = 0;
                        entitySchedaContabileVideo.TipoAnagrafica = TipoAnagraficaOperativa.Nessuna;
                    }
                    else
                    {
                        entitySchedaContabileVideo.IdAnagrafica = riga.IdAnagrafica;
                        entitySchedaContabileVideo.TipoAnagrafica = riga.TipoAnagrafica;
                    }
                    entitySchedaContabileVideo.InValuta = Entity.Divisa != CommonCurrentUserContext.DivisaBase(UserContext.Current);
                    ClientCommand.ShowDataView("ScContabileVideo", entitySchedaContabileVideo);
                    break;
                case "ContabilizzaProvvisoria":
                    ContabilizzaProvvisoria();
                    break;
                case "DefinizioneRateiRisconti":
                    ApriDefinizioneRateiRisconti();
                    break;
                case "MovimentiAnaliticiCDC":
                    ApriMovimentiAnaliticiCDC();
                    break;
                case "MovimentoAnaliticoCom":
                    ApriMovimentoAnaliticoCom();
                    break;
                case "RicalcolaFixing":
                    CalcolaFixing();
                    break;
            }
        }
        /// <summary>
        /// Trattamento dopo l'azione
        /// </summary>
        /// <param name="action"></param>
        protected override void OnAfterAction(string action)
        {
            switch (action)
            {
                case "Save":
                    // After Save the schedules are reset, and per-row values are restored from
                    // semicolon-separated strings in which entry i goes to row i. The list must
                    // have no more entries than there are rows. For example, "12;;7" sets row 0 to
                    // 12, leaves row 1 as it was because the empty entry fails TryParse, and sets
                    // row 2 to 7.
                    Entity.SetScadenze(new Pellarex.Scadenziario.Scadenze());
                    if (!string.IsNullOrWhiteSpace(Entity.IdScadenzaRighe))
                    {
                        string[] scadRiga = Entity.IdScadenzaRighe.Split(';');
                        int cnt = 0;
                        foreach (string idRiga in scadRiga)
                        {
                            int idScadenza = 0;
                            if (int.TryParse(idRiga, out idScadenza))
                            {
                                Entity.GetRigheContabili().ElementAt(cnt).IdScadenza = idScadenza;
                            }
                            // The counter moves on even for skipped entries, which keeps later
                            // entries aligned with their rows.
                            cnt++;
                        }
                    }
                    // Blank partita entries leave the row's value unchanged.
                    if (!string.IsNullOrWhiteSpace(Entity.PartitaRighe))
                    {
                        string[] scadRiga = Entity.PartitaRighe.Split(';');
                        int cnt = 0;
                        foreach (string partita in scadRiga)
                        {
                            if (!string.IsNullOrWhiteSpace(partita))
                            {
                                Entity.GetRigheContabili().ElementAt(cnt).Partita = partita;
                            }
                            cnt++;
                        }
                    }
                    // Asset codes are restored the same way, and blank entries are skipped.
                    if (!string.IsNullOrWhiteSpace(Entity.CespitiRighe))
                    {
                        string[] cespRiga = Entity.CespitiRighe.Split(';');
                        int cnt = 0;
                        foreach (string cespite in cespRiga)
                        {
                            if (!string.IsNullOrWhiteSpace(cespite))
                            {
                                Entity.GetRigheContabili().ElementAt(cnt).CodiceCespite = cespite;
                            }
                            cnt++;
                        }
                    }
                    // Parcel data is cleared before each row's IdParcella is restored from its
                    // string.
                    Entity.SetDatiParcelle(null);
                    if (!string.IsNullOrWhiteSpace(Entity.IdParcellaRighe))
                    {
                        string[] idParRiga = Entity.IdParcellaRighe.Split(';');
                        int cnt = 0;
                        foreach (string idRiga in idParRiga)
                        {
                            int idParcella = 0;
                            if (int.TryParse(idRiga, out idParcella))
                            {
                                Entity.GetRigheContabili().ElementAt(cnt).IdParcella = idParcella;
                            }
                            cnt++;
                        }
                    }
                    if (!string.IsNullOrWhiteSpace(Entity.TipoScadenzaCollegataRighe))
                    {
                        string[] tipScadCollRiga = Entity.TipoScadenzaCollegataRighe.Split(';');
                        int cnt = 0;
                        foreach (string tipScad in tipScadCollRiga)
                        {
                            int tipScadColl = 0;
                            if (int.TryParse(tipScad, out tipScadColl))
                            {
                                // The parsed integer is cast straight to TipoRata.
                                Entity.GetRigheContabili().ElementAt(cnt).TipoScadenzaCollegata = (TipoRata)tipScadColl;
                            }
                            cnt++;
                        }
                    }
                    // The list of cost-centre movements waiting for deletion is cleared only when
                    // the cost-centre module is licensed.
                    if (LicenseHelper.IsEnabled(ModuliGestionali.CentriDiCosto))
                    {
                        Entity.MovimentiAnaliticiCDCDaCancellare.Clear();
                    }
                    break;
                case "SelectTemplate":
                case "Duplicate":
                    // After a template or duplicate, the protocol is locked. The payment condition
                    // is locked when the causale has no operation, when it is a corrispettivi
                    // register with registry type Altro, or when schedules are manual.
                    Protocollo.IsReadOnly = true;
                    CondizionePagamento.IsReadOnly = Entity.CausaleEDI.Operazione == OperazioneContabile.Nessuna || (Entity.CausaleEDI.TipoRegistro == TipoRegistro.Corrispettivi && Entity.CausaleEDI.TipoAnagrafica == TipoAnagraficaOperativa.Altro) || Entity.ScadenzeManuali;
                    break;
                case "Modify":
                    // Only Modify unlocks the protocol. Insert keeps it locked.
                    Protocollo.IsReadOnly = false;
                    break;
                case "Insert":
                    Protocollo.IsReadOnly = true;
                    break;

            }
            // The base after-action runs last, once this class's changes are in place.
            base.OnAfterAction(action);
        }
        /// <summary>
        /// Gestione modifiche sui dati
        /// </summary>
        /// <param name="e"></param>
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Each changed property name is routed to its handler. Names not listed here are
            // ignored.
            switch (e.Property)
            {
                case "CodCausaleCommessa":
                    OnDataChanged_CodCausaleCommessa(e);
                    break;
                case "Sottocommessa":
                    OnDataChanged_SottoCommessa(e);
                    break;
                case "CentroDiCosto":
                    OnDataChanged_CentroDiCosto(e);
                    break;
                case "SottocentroDiCosto":
                    OnDataChanged_SottoCentroDiCosto(e);
                    break;
                case "Commessa":
                    OnDataChanged_Commessa(e);
                    break;
                case "DettagliCdc":
                    OnDataChanged_DettagliCdc();
                    break;
                case "Fixing":
                    OnDataChanged_Fixing();
                    break;
                case "Divisa":
                    OnDataChanged_Divisa(e);
                    break;
                case "Proprieta":
                    // A change of property refreshes its info first and then derives the analytic
                    // causale again.
                    ImpostaInfoProprieta(Entity.Proprieta);
                    ImpostaCausaleAnalitica();
                    break;
                case "SezionaleIva":
                case "NumeroDocumento":
                case "Protocollo":
                    // Any of these three fields triggers a new numbering refresh.
                    RefreshNumerazioni();
                    break;
                case "CausaleContabile":
                    OnDataChanged_CausaleContabile();
                    break;
                case "CondizionePagamento":
                    // The previous payment condition is passed so that the handler can compare it
                    // with the new one.
                    ImpostaInfoPagamento((string)e.OldValue);
                    break;
                case "DataCompetenzaContabile":
                    // The fiscal year is recomputed before the analytic movement dates are
                    // updated.
                    ImpostaEsercizioContabile();
                    Entity.AggiornaDateMovimentoAnalitico();
                    break;
                case "ScadenzeManuali":
                    ImpostaScadenzeManuali();
                    break;
                case "DataRegistrazione":
                    OnDataChanged_DataRegistrazione(e);
                    break;
                case "DataDocumento":
                    // Both date handlers receive the previous value cast to DateTime.
                    AggiornaDataDocumento((DateTime)e.OldValue);
                    break;
                case "DataManualeCalcoloScadenze":
                    AggiornaDataManualeCalcoloScadenze((DateTime)e.OldValue);
                    break;
                case "Infragruppo":
                    // Intercompany entries show the company column on the rows. Otherwise that
                    // column is hidden.
                    if (Entity.Infragruppo)
                    {
                        RigheContabili.HiddenColumns.Remove("CodAzienda");
                    }
                    else
                    {                        
                        RigheContabili.HiddenColumns.Add("CodAzienda");
                    }
                    break;
            }
        }        
        /// <summary>
        /// Determina causale analitica
        /// </summary>
        protected virtual void ImpostaCausaleAnalitica()
        {
            // The causale is looked up by code and stored on the entity before
            // ImpostaAbilitazioneAnalitica runs, so that enablement reads the new causale.
            CausaleMovimentoAnalitico causale = AlbeTorAnalitica.GetCausaleMovimentoAnalitico(cz.AlbeTor, Entity.CodCausaleCommessa);
            Entity.SetCausaleAnalitica(causale);

            ImpostaAbilitazioneAnalitica();
        }
        /// <summary>
        /// Verifica se devo cancellare l'analitica com
        /// </summary>
        /// <returns></returns>
        private bool CheckAnaliticaCOMDaCancellare()
        {
            // Returns true only when a job-order movement is loaded, already has a stored Id
            // (greater than 0), and no deletion is pending yet. EliminaMovimentoAnaliticoCommessa
            // reads that movement, so this check belongs before it.
            if (Entity.GetMovimentoAnaliticoCom() != null)
            {
                if (Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa > 0 && Entity.IdMovCommessaDaCancellare == 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }
        /// <summary>
        /// Elimina movimento analitico com
        /// </summary>
        private void EliminaMovimentoAnaliticoCommessa()
        {
            // Warns the user, records the stored Id for deletion at save, and then drops the
            // movement from memory. It must run while the movement is still loaded.
            MessageList messaggi = new MessageList();
            messaggi.Add(new MessageItem("I movimenti analitici per Commessa verranno eliminati al salvataggio"));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messaggi);

            Entity.IdMovCommessaDaCancellare = Entity.GetMovimentoAnaliticoCom().Testa.IdMovCommessa;
            Entity.SetMovimentoAnaliticoCom(null);
        }
        /// <summary>
        /// Elimina movimento analitico cdc dettagli
        /// </summary>
        private void EliminaMovimentoAnaliticoCdcDettagli()
        {
            // Does the same for cost-centre detail movements: warns, keeps IdMovCDC for deletion
            // at save, and clears the detail movement.
            MessageList messaggi = new MessageList();
            messaggi.Add(new MessageItem("I movimenti analitici per Centri di Costo verranno eliminati al salvataggio"));
            ClientCommand.ShowUserMessage(new TextItem("Attenzione"), messaggi);

            Entity.IdMovCdcDettagliDaCancellare = Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC;
            Entity.SetMovimentoAnaliticoCdcDettagli(null);
        }
        /// <summary>
        /// Verifica se devo cancellare l'analitica cdc
        /// </summary>
        /// <returns></returns>
        private bool CheckAnaliticaCDCDettagliDaCancellare()
        {
            // Returns true only for a loaded cost-centre movement with a stored Id and no deletion
            // pending yet.
            if (Entity.GetMovimentoAnaliticoCdc() != null)
            {
                if (Entity.GetMovimentoAnaliticoCdc().Testa.IdMovCDC > 0 && Entity.IdMovCdcDettagliDaCancellare == 0)
                {
                    return true;
                }
                return false;
            }
            return false;
        }

        /// <summary>
        /// Imposta l'esercizio contabile
        /// </summary>
        protected void ImpostaEsercizioContabile()
        {
            // An empty competence date is set to the application date before the fiscal year is
            // looked up from it.
            if (DBHelper.IsNullDate(Entity.DataCompetenzaContabile))
            {
                Entity.DataCompetenzaContabile = UserContext.Current.DataApplicazione;
            }
            Entity.SetEsercizioContabile(AlbeTorCommon.GetEsercizio(cz.AlbeTor, Entity.DataCompetenzaContabile));
        }
    }
}
