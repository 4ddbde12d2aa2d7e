/*
 * Manages the editing card for a quality inspection report: a header (RapportoCollaudoEntity), a
 * grid of RigaRapportoCollaudo rows, and separate lists of supply and sample declaration rows.
 * OnInit links each lookup control to its view and filter callback. Data load and article changes
 * then decide which of the lot and serial columns the grid shows. Actions are gated by
 * OnAllowAction and dispatched by OnAction to modal dialogs for declarations, early detail
 * unloading and defect reports, and what those dialogs return is merged back into the entity and
 * the current row. Save and Delete first pass through OnBeforeAction, which may ask for
 * confirmation or collect stock-generation options; OnAfterAction then adjusts the report state
 * and shows a MsgInfo warning.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Qualita
{
    public class RapportoCollaudoManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit. Its AlbeTor is passed to every server lookup in this class (product
        /// flags, module rows, existing defect reports), and it also supplies the confirmation
        /// entity in OnBeforeAction, so none of these may run before OnInit.
        /// </summary>
        protected CardCommand mServerCommand;
        /// <summary>
        /// Lot and serial lookups in the grid are limited to records of the header article by their
        /// browser filters.
        /// </summary>
        public CodeControlDescriptor RigheRapporto_Lotto { get; protected set; }
        public CodeControlDescriptor RigheRapporto_Matricola { get; protected set; }
        /// <summary>
        /// Made read-only in OnInit. The row outcome is set by ApriDichiarazione from the
        /// declaration results, not typed in.
        /// </summary>
        public ComboControlDescriptor RigheRapporto_Esito { get; protected set; }
        /// <summary>
        /// Report rows. NascondiColonne rebuilds HiddenColumns, and CurrentItem is the row that the
        /// declaration, defect and permission logic act on.
        /// </summary>
        public GridControlDescriptor RigheRapporto { get; protected set; }

        /// <summary>
        /// Counterparty lookup, read-only. OnDataLoaded switches its view between suppliers and
        /// customers according to Provenienza.
        /// </summary>
        public CodeControlDescriptor IdAnagrafica { get; protected set; }


        /// <summary>
        /// Stock movement reason lookups for the three destination warehouses. All three use the
        /// same filter: no warehouse-to-warehouse movement and a positive available-quantity sign.
        /// </summary>
        public CodeControlDescriptor CodCausaleCaricoDepOperativo { get; protected set; }
        public CodeControlDescriptor CodCausaleCaricoDepDifettosita { get; protected set; }
        public CodeControlDescriptor CodCausaleCaricoDepRicondizionamento { get; protected set; }

        /// <summary>
        /// Warehouse lookups, each filtered on the quality warehouse type TipologiaDepositoQualita.
        /// </summary>
        public CodeControlDescriptor CodDepOperativo { get; protected set; }
        public CodeControlDescriptor CodDepRicondizionamento { get; protected set; }
        public CodeControlDescriptor CodDepDifettosita { get; protected set; }
        public CodeControlDescriptor Operatore { get; protected set; }
        /// <summary>
        /// Typed view of the base entity. It is null when mEntity is another type, and the handlers
        /// below dereference it directly.
        /// </summary>
        public RapportoCollaudoEntity Entity => mEntity as RapportoCollaudoEntity;

        /// <summary>
        /// Nothing is set up here; all wiring happens in OnInit.
        /// </summary>
        public RapportoCollaudoManager()
        {

        }
        /// <summary>
        /// base.OnInit runs first, and every descriptor is dereferenced after it, so the base setup
        /// must have assigned them by then.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            mServerCommand = CreateCommand<CardCommand>();
            RigheRapporto.CurrentPositionChanged = RigheRapporto_CurrentPositionChanged;
            RigheRapporto_Lotto.ViewName = "AnagraficaLotti";
            // The filter callbacks read Entity.Articolo only when the browser opens, so they
            // follow later article changes without being rewired.
            RigheRapporto_Lotto.BrowserFilter = RigheRapporto_Lotto_BrowserFilter;

            RigheRapporto_Matricola.ViewName = "AnagraficaMatricole";
            RigheRapporto_Matricola.BrowserFilter = RigheRapporto_Matricola_BrowserFilter;

            RigheRapporto_Esito.IsReadOnly = true;

            // This supplier view is only the starting value; OnDataLoaded overwrites it for each
            // loaded report.
            IdAnagrafica.ViewName = "AnagraficaFornitori";
            IdAnagrafica.IsReadOnly = true;
            
            CodCausaleCaricoDepOperativo.ViewName = "CausaliMagazzino";
            CodCausaleCaricoDepOperativo.BrowserFilter = CodCausaleCaricoDepOperativo_BrowserFilter;

            CodCausaleCaricoDepDifettosita.ViewName = "CausaliMagazzino";
            CodCausaleCaricoDepDifettosita.BrowserFilter = CodCausaleCaricoDepDifettosita_BrowserFilter;

            CodCausaleCaricoDepRicondizionamento.ViewName = "CausaliMagazzino";
            CodCausaleCaricoDepRicondizionamento.BrowserFilter = CodCausaleCaricoDepRicondizionamento_BrowserFilter;


            CodDepOperativo.ViewName = "Depositi";
            CodDepOperativo.BrowserFilter = CodDepOperativo_BrowserFilter;

            CodDepRicondizionamento.ViewName = "Depositi";
            CodDepRicondizionamento.BrowserFilter = CodDepRicondizionamento_BrowserFilter;

            CodDepDifettosita.ViewName = "Depositi";
            CodDepDifettosita.BrowserFilter = CodDepDifettosita_BrowserFilter;

            Operatore.ViewName = "Operai";
            Operatore.BrowserFilter = Operatore_BrowserFilter;
        }
        /// <summary>
        /// Only Provenienza FornitoreClienteProprio selects the supplier register; any other value
        /// selects customers. The columns are then recomputed from the loaded GestitoLotti and
        /// GestitoMatricole flags.
        /// </summary>
        protected override void OnDataLoaded()
        {
            if (Entity.Provenienza == TipoProvenienzaRapportoCollaudo.FornitoreClienteProprio)
                IdAnagrafica.ViewName = "AnagraficaFornitori";
            else
                IdAnagrafica.ViewName = "AnagraficaClienti";

            NascondiColonne();
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            // Only a change of the article refreshes the lot and serial flags from the product
            // record.
            if (e.Property == nameof(Entity.Articolo))
            {
                var prodottiArticoli = AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, Entity.Articolo);
                // If the product lookup is not valid, the previous flags remain, but the columns
                // are still recomputed from them.
                if (prodottiArticoli.IsValid)
                {
                    Entity.GestitoLotti = prodottiArticoli.GestitoLotti;
                    Entity.GestitoMatricole = prodottiArticoli.GestitoMatricole;
                }

                NascondiColonne();
            }
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
            // Every change in a row, whatever the property, first raises NrTotaleCampioni to at
            // least 1 (0 or -3 become 1). The sample checks in OnAllowAction and the per-sample
            // row totals in ApriDichiarazione then work with a positive count.
            var riga = e.CurrentItem as RigaRapportoCollaudo;
            if (riga.NrTotaleCampioni <= 0)
                riga.NrTotaleCampioni = 1;
            // Only an Esito change triggers recalculation of the report-level outcome.
            if (e.Property == nameof(riga.Esito))
                Entity.AggiornaEsitoTotale();
        }
        protected override void OnAction(string action)
        {
            base.OnAction(action);
            switch (action)
            {
                // Both declaration actions share one handler, which reads the action name to pick
                // the supply or sample declaration.
                case "CMDichFornitura":
                case "CMDichCampione":
                    ApriDichiarazione(action);
                    break;
                case "CMSegnalazioneDifetto":
                    ApriSegnalazioneDifetto();
                    break;
                case "GeneraScarico":
                    ApriScaricoDettagli();
                    break;
            }
        }
        /// <summary>
        /// A Modify on a Chiuso report moves it back to DaStampare.
        /// </summary>
        protected override void OnAfterAction(string action)
        {
            base.OnAfterAction(action);
            if (action == "Modify" && Entity.StatoRapporto == StatoRapporto.Chiuso)
            {
                Entity.StatoRapporto = StatoRapporto.DaStampare;
            }
            // After Save, a non-blank MsgInfo marks every row DettaglioScaricato and then shows
            // the text as a warning. A null or blank MsgInfo leaves the rows as they are.
            if (action == "Save" && string.IsNullOrWhiteSpace(Entity.MsgInfo) == false)
            {
                foreach (var item in Entity.RigheRapporto)
                {
                    item.DettaglioScaricato = true;
                }
                var messageList = new MessageList();
                messageList.Add(new MessageItem(Entity.MsgInfo, -1, MessageType.Warning));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messageList); 
            }
        }
        /// <summary>
        /// Only Save and Delete are handled here; any other action returns null at once.
        /// haveDichiarazioneCycle selects the path: it holds a value for Save (whether any
        /// declaration row exists) and is null for Delete. Each refusal by the user returns a
        /// one-item message list naming the cancellation; otherwise the method returns null.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            bool? haveDichiarazioneCycle;
            switch (action)
            {
                case "Save":
                    haveDichiarazioneCycle = Entity.RigheDichiarazioneCampione.Count > 0 || Entity.RigheDichiarazioneFornitura.Count > 0;
                    break;
                case "Delete":
                    // The InCompilazione question is asked here. The DaStampare and Chiuso
                    // questions come later in the null branch, and since the state has a single
                    // value, at most one question is shown.
                    if (Entity.StatoRapporto == StatoRapporto.InCompilazione &&
                        ClientCommand.ShowUserMessage("Il Rapporto di Collaudo è in corso. Si vuole procedere alla cancellazione del Rapporto di Collaudo?", UserMessageButton.YesNo) ==
                        UserMessageResult.No)
                        return new MessageList() { new MessageItem("Cancellazione Annullata") };
                    haveDichiarazioneCycle = null;
                    break;
                default:
                    return null;
            }
            if (haveDichiarazioneCycle.HasValue)
            {
                var DichiarazioneCompilate = haveDichiarazioneCycle.Value;
                // The confirmation modal opens only for a report that is not Chiuso and whose type
                // is not Controllo, and only when there are no declaration rows or the outcome is
                // already set. Example: declarations present and Esito Nessuno skips the modal and
                // leaves GeneraMagazzino and the other options as they are. No declarations opens
                // the modal even with Esito Nessuno.
                if (Entity.StatoRapporto != StatoRapporto.Chiuso && (DichiarazioneCompilate == false || Entity.Esito != Esito.Nessuno) && Entity.TipoCollaudo != TipoRapportoCollaudo.Controllo)
                {
                    // The modal is seeded with the current outcome, the state and whether
                    // declarations exist. A null result cancels with "Salvataggio Annullato".
                    var confermaRapportoCollaudoEntity = mServerCommand.GetEntity<ConfermaRapportoCollaudoEntity>("ConfermaRapportoCollaudo");
                    confermaRapportoCollaudoEntity.EsitoRapporto = Entity.Esito;
                    confermaRapportoCollaudoEntity.StatoRapporto = Entity.StatoRapporto;
                    confermaRapportoCollaudoEntity.DichiarazioniCompilate = DichiarazioneCompilate;
                    confermaRapportoCollaudoEntity = ClientCommand.ShowModal<ConfermaRapportoCollaudoEntity>("ConfermaRapportoCollaudo", confermaRapportoCollaudoEntity);
                    if (confermaRapportoCollaudoEntity == null)
                        return new MessageList() { new MessageItem("Salvataggio Annullato") };

                    // GeneraMagazzino is always copied back. The five detail options and the row
                    // action assignment apply only when it is true; when it is false, the rows
                    // keep their TipoAzione.
                    Entity.GeneraMagazzino = confermaRapportoCollaudoEntity.GeneraMagazzino;
                    if (Entity.GeneraMagazzino)
                    {
                        Entity.Ricondizionamento = confermaRapportoCollaudoEntity.Ricondizionamento;
                        Entity.Difettosita = confermaRapportoCollaudoEntity.Difettosita;
                        Entity.SingoloDettaglio = confermaRapportoCollaudoEntity.SingoloDettaglio;
                        Entity.PreservaDettagliEsitoPositivo = confermaRapportoCollaudoEntity.PreservaDettagliEsitoPositivo;
                        Entity.ForzaChiusura = confermaRapportoCollaudoEntity.ForzaChiusura;
                        ImpostaTipoAzione();
                    }
                }
            }
            else
            {
                // Delete of a completed (DaStampare) or closed report also needs a Yes; a No
                // returns the cancellation message.
                if (Entity.StatoRapporto == StatoRapporto.DaStampare &&
                    ClientCommand.ShowUserMessage("Il Rapporto di Collaudo è completato. Si vuole procedere alla cancellazione del Rapporto di Collaudo?", UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    return new MessageList() { new MessageItem("Cancellazione Annullata") };
                }
                if (Entity.StatoRapporto == StatoRapporto.Chiuso &&
                    ClientCommand.ShowUserMessage("Il Rapporto di Collaudo è chiuso. Si vuole procedere alla cancellazione del Rapporto di Collaudo?", UserMessageButton.YesNo) == UserMessageResult.No)
                {
                    return new MessageList() { new MessageItem("Cancellazione Annullata") };
                }
            }
            return null;
        }
        /// <summary>
        /// The base result is discarded, each case returns its own decision, and any action not
        /// listed is allowed. riga is the grid's current row and is null when no row is selected.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            base.OnAllowAction(action);
            var riga = RigheRapporto.CurrentItem as RigaRapportoCollaudo;
            switch (action)
            {
                case "CMDichFornitura":
                    // A supply declaration needs only a configured supply module.
                    if (Entity.IdModuloFornitura > 0)
                        return true;
                    else
                        return false;
                case "CMDichCampione":
                    if (riga == null)
                        return false;
                    // A sample declaration needs a current row with at least one sample and a
                    // sample module. When a supply module also exists, the row's supply outcome
                    // must already be Positivo. Example: both modules set and EsitoFornitura
                    // Negativo gives disabled; supply module 0 with a sample module gives enabled.
                    if (Entity.IdModuloFornitura > 0 && riga.EsitoFornitura == Esito.Positivo &&
                        Entity.IdModuloCampione > 0 && riga.NrTotaleCampioni > 0)
                        return true;
                    else if (Entity.IdModuloFornitura == 0 && Entity.IdModuloCampione > 0 && riga.NrTotaleCampioni > 0)
                        return true;
                    else
                        return false;
                case "CMSegnalazioneDifetto":
                    if (riga == null)
                        return false;
                    // A defect report needs a Negativo row. For a report that is not newly Added,
                    // IdRapporto must also be non-zero.
                    if (Entity.EntityState == CardEntityState.Added)
                        return riga.Esito == Esito.Negativo;
                    else
                    {
                        if (Entity.IdRapporto == 0)
                            return false;
                        else
                            return riga.Esito == Esito.Negativo;

                    }
                case "GeneraScarico":
                    // Early unloading is offered only while the report is Added, the article is
                    // managed by lot or serial, and at least one row is DettaglioScaricabile.
                    // Every other state returns false.
                    if (Entity.EntityState == CardEntityState.Added)
                        if (Entity.GestitoLotti || Entity.GestitoMatricole)
                            return Entity.RigheRapporto.Any(a => a.DettaglioScaricabile == true);
                    return false;
                default:
                    return true;
            }
        }

        private void RigheRapporto_CurrentPositionChanged(CurrentPositionArg arg)
        {
            var righeRapporto = arg.CurrentItem as RigaRapportoCollaudo;
        }

        private void Operatore_BrowserFilter(BrowserFilterArg arg)
        {
            // Excludes workers whose Disattivo flag is true.
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai", DataType.Boolean, Operator.Equal, false));
        }

        private void RigheRapporto_Matricola_BrowserFilter(BrowserFilterArg arg)
        {
            // Serials are limited to those of the header article code.
            arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaMatricole", DataType.String, Operator.Equal, Entity.Articolo));
        }

        private void RigheRapporto_Lotto_BrowserFilter(BrowserFilterArg arg)
        {
            // Lots are limited to those of the header article code.
            arg.Filters.Add(new DataParameter("CodArt", "CodArt", "MAGAnagraficaLotti", DataType.String, Operator.Equal, Entity.Articolo));
        }

        protected void CodDepOperativo_BrowserFilter(BrowserFilterArg arg)
        {
            // Only warehouses whose quality type equals Operativo.
            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
        }

        protected void CodDepRicondizionamento_BrowserFilter(BrowserFilterArg arg)
        {
            // NotEqual, so any quality warehouse type except Operativo is listed.
            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.NotEqual, TipoDepositoQualita.Operativo));
        }


        protected void CodDepDifettosita_BrowserFilter(BrowserFilterArg arg)
        {
            // Same condition as the operating warehouse: quality type equal to Operativo.
            arg.Filters.Add(new DataParameter("TipologiaDepositoQualita", "TipologiaDepositoQualita", null, DataType.Int, Operator.Equal, TipoDepositoQualita.Operativo));
        }


        protected void CodCausaleCaricoDepOperativo_BrowserFilter(BrowserFilterArg arg)
        {
            // Reasons that are not warehouse-to-warehouse transfers and whose FlagQtaDisponibile
            // is Segno.Positivo; the other two reason lookups add the same pair of filters.
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
        }

        protected void CodCausaleCaricoDepDifettosita_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
        }

        protected void CodCausaleCaricoDepRicondizionamento_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("MovDaDepADep", "MovDaDepADep", null, DataType.Boolean, Operator.Equal, false));
            arg.Filters.Add(new DataParameter("FlagQtaDisponibile", "FlagQtaDisponibile", null, DataType.Int, Operator.Equal, Segno.Positivo));
        }

        /// <summary>
        /// Called from OnBeforeAction after the confirmation options have been copied to the
        /// entity. ForzaChiusura makes the report and every row Positivo and ArticoloConforme.
        /// Otherwise only a Negativo report changes any row, and a Positivo or Nessuno report
        /// leaves TipoAzione untouched.
        /// </summary>
        private void ImpostaTipoAzione()
        {
            if (Entity.ForzaChiusura)
            {
                Entity.Esito = Esito.Positivo;
                foreach (var item in Entity.RigheRapporto)
                {
                    item.Esito = Esito.Positivo;
                    item.TipoAzione = TipoAzioneQualita.ArticoloConforme;
                }
            }
            else if (Entity.Esito == Esito.Negativo)
            {
                // Positive rows stay ArticoloConforme when PreservaDettagliEsitoPositivo is set;
                // otherwise they follow the same rule as the negative rows.
                foreach (var riga in Entity.RigheRapporto.Where(a => a.Esito == Esito.Positivo))
                {
                    if (Entity.PreservaDettagliEsitoPositivo)
                    {
                        riga.TipoAzione = TipoAzioneQualita.ArticoloConforme;
                    }
                    else
                    {
                        // Difettosita is tested after Ricondizionamento, so with both set the row
                        // ends as ArticoloConDifettoDisponibilitaLimitata. With neither set, the
                        // row keeps its previous action.
                        if (Entity.Ricondizionamento)
                            riga.TipoAzione = TipoAzioneQualita.InputRicondizionamento;
                        if (Entity.Difettosita)
                            riga.TipoAzione = TipoAzioneQualita.ArticoloConDifettoDisponibilitaLimitata;
                    }
                }
                // Rows with Esito Nessuno are in neither loop and keep their action.
                foreach (var riga in Entity.RigheRapporto.Where(a => a.Esito == Esito.Negativo))
                {
                    if (Entity.Ricondizionamento)
                        riga.TipoAzione = TipoAzioneQualita.InputRicondizionamento;
                    if (Entity.Difettosita)
                        riga.TipoAzione = TipoAzioneQualita.ArticoloConDifettoDisponibilitaLimitata;
                }
            }
        }

        /// <summary>
        /// Does nothing without a current row. The action name picks Fornitura or Campione, and
        /// idModulo is the matching module. The other module goes in as
        /// IdModuloPerCalcoloPercentuale, so the dialog can also return rows for it.
        /// </summary>
        private void ApriDichiarazione(string action)
        {
            if (RigheRapporto.CurrentItem is RigaRapportoCollaudo riga)
            {
                var tipoDichiarazione = action == "CMDichFornitura" ? TipoDichiarazione.Fornitura : TipoDichiarazione.Campione;
                var idModulo = tipoDichiarazione == TipoDichiarazione.Fornitura ? Entity.IdModuloFornitura : Entity.IdModuloCampione;
                var dichiarazioneParamEntity = new DichiarazioneParamEntity();
                dichiarazioneParamEntity.TipoDichiarazione = tipoDichiarazione;
                dichiarazioneParamEntity.TipoChiamante = TipoChiamanteDichiarazione.RapportoControllo;
                dichiarazioneParamEntity.IdChiamante = Entity.IdRapporto;
                dichiarazioneParamEntity.IdRigaChiamante = riga.IdRiga;
                dichiarazioneParamEntity.IdModulo = idModulo;
                dichiarazioneParamEntity.NrTotaleCampioni = riga.NrTotaleCampioni;
                dichiarazioneParamEntity.Articolo = Entity.Articolo;

                // A positive lot id wins. Otherwise the serial id is sent, which may be 0 when the
                // row has neither.
                dichiarazioneParamEntity.IdDettaglio = riga.IdLotto > 0 ? riga.IdLotto : riga.IdMatricola;
                dichiarazioneParamEntity.LivelloIspezione = Entity.LivelloIspezione;
                dichiarazioneParamEntity.IdModuloPerCalcoloPercentuale = tipoDichiarazione == TipoDichiarazione.Fornitura ? Entity.IdModuloCampione : Entity.IdModuloFornitura;
                dichiarazioneParamEntity.EntityState = Entity.EntityState;
                // Only this row's existing rows of the chosen type are passed in. When that list
                // is empty for every row, RigheDichiarazione is not set here.
                if (Entity.RigheDichiarazioneFornitura.Count > 0 && tipoDichiarazione == TipoDichiarazione.Fornitura)
                {
                    dichiarazioneParamEntity.RigheDichiarazione = Entity.RigheDichiarazioneFornitura.Where(a => a.IdRigaChiamante == riga.IdRiga).ToList();
                }
                if (Entity.RigheDichiarazioneCampione.Count > 0 && tipoDichiarazione == TipoDichiarazione.Campione)
                {
                    dichiarazioneParamEntity.RigheDichiarazione = Entity.RigheDichiarazioneCampione.Where(a => a.IdRigaChiamante == riga.IdRiga).ToList();
                }
                var dichiarazioneModalOutput = ClientCommand.ShowModal<DichiarazioneModalOutput>("Dichiarazione", null, null, dichiarazioneParamEntity);
                // A null output changes nothing on the entity or the row.
                if (dichiarazioneModalOutput != null)
                {
                    // Heads and rows for this module and row are removed before the dialog's
                    // results are appended, so reopening a declaration replaces its rows instead
                    // of duplicating them.
                    Entity.TesteDichiarazione.RemoveAll(a => a.IdModulo == idModulo && a.IdRigaChiamante == riga.IdRiga);
                    Entity.TesteDichiarazione.AddRange(dichiarazioneModalOutput.TesteDichiarazione);
                    if (tipoDichiarazione == TipoDichiarazione.Fornitura)
                    {
                        Entity.RigheDichiarazioneFornitura.RemoveAll(a => a.IdModulo == idModulo && a.IdRigaChiamante == riga.IdRiga);
                        Entity.RigheDichiarazioneFornitura.AddRange(dichiarazioneModalOutput.RigheDichiarazione);
                        // The other type's list is filled from
                        // RigheDichiarazionePerCalcoloPercentuale only while it holds no row at
                        // all. Once it has any row, later dialogs leave it unchanged.
                        if (Entity.RigheDichiarazioneCampione.Any() == false)
                        {
                            Entity.RigheDichiarazioneCampione.RemoveAll(a => a.IdModulo == Entity.IdModuloCampione && a.IdRigaChiamante == riga.IdRiga);
                            Entity.RigheDichiarazioneCampione.AddRange(dichiarazioneModalOutput.RigheDichiarazionePerCalcoloPercentuale);
                        }
                        riga.DichFornituraSemplificata = dichiarazioneModalOutput.Semplificato;
                    }
                    else
                    {
                        Entity.RigheDichiarazioneCampione.RemoveAll(a => a.IdModulo == idModulo && a.IdRigaChiamante == riga.IdRiga);
                        Entity.RigheDichiarazioneCampione.AddRange(dichiarazioneModalOutput.RigheDichiarazione);
                        if (Entity.RigheDichiarazioneFornitura.Any() == false)
                        {
                            Entity.RigheDichiarazioneFornitura.RemoveAll(a => a.IdModulo == Entity.IdModuloFornitura && a.IdRigaChiamante == riga.IdRiga);
                            Entity.RigheDichiarazioneFornitura.AddRange(dichiarazioneModalOutput.RigheDichiarazionePerCalcoloPercentuale);
                        }
                        riga.DichCampionaturaSemplificata = dichiarazioneModalOutput.Semplificato;
                    }
                    // Punteggio is overwritten by the latest dialog of either type, while each
                    // per-type outcome is kept separately.
                    riga.Punteggio = dichiarazioneModalOutput.Punteggio;
                    if (tipoDichiarazione == TipoDichiarazione.Fornitura)
                        riga.EsitoFornitura = dichiarazioneModalOutput.Esito;
                    else
                        riga.EsitoCampione = dichiarazioneModalOutput.Esito;
                    // Only the outcomes of configured modules are combined. With only a sample
                    // module, the list holds just EsitoCampione, and
                    // UtilityGestionale.GetEsitoTotale decides the row outcome from it.
                    var esiti = new List<Esito>();
                    if (Entity.IdModuloFornitura > 0)
                        esiti.Add(riga.EsitoFornitura);
                    if (Entity.IdModuloCampione > 0)
                        esiti.Add(riga.EsitoCampione);
                    riga.Esito = UtilityGestionale.GetEsitoTotale(esiti);
                    // Negativo maps to the limited-availability defect action, Positivo to
                    // ArticoloConforme, and any other outcome to DaChiudere.
                    if (riga.Esito == Esito.Negativo)
                    {
                        riga.TipoAzione = TipoAzioneQualita.ArticoloConDifettoDisponibilitaLimitata;
                    }
                    else if (riga.Esito == Esito.Positivo)
                    {
                        riga.TipoAzione = TipoAzioneQualita.ArticoloConforme;
                    }
                    else
                    {
                        riga.TipoAzione = TipoAzioneQualita.DaChiudere;
                    }
                    // The expected total counts declaration rows already held for this row. When
                    // there are none and a supply module is configured, the module's row count,
                    // read from the server at the report's inspection level, is used instead.
                    var countTotaleRigheDichFornitura = Entity.RigheDichiarazioneFornitura.Where(a => a.IdRigaChiamante == riga.IdRiga).Count();

                    if (countTotaleRigheDichFornitura == 0 && Entity.IdModuloFornitura > 0)
                    {
                        var modulo = AlbeTorGestioneQualita.GetModulo(mServerCommand.AlbeTor, Entity.IdModuloFornitura, Entity.LivelloIspezione);
                        if (modulo != null)
                            countTotaleRigheDichFornitura = modulo.Righe.Count;
                    }

                    var countRigheDichFornituraCompilate = Entity.RigheDichiarazioneFornitura.Where(a => a.IdRigaChiamante == riga.IdRiga && a.RigaCompilata).Count();


                    var countTotaleRigheDichCampatura = Entity.RigheDichiarazioneCampione.Where(a => a.IdRigaChiamante == riga.IdRiga).Count();

                    // Expected sample rows scale with the row's samples: a module of 4 rows with
                    // NrTotaleCampioni 3 expects 12.
                    if (countTotaleRigheDichCampatura == 0 && Entity.IdModuloCampione > 0)
                    {
                        var modulo = AlbeTorGestioneQualita.GetModulo(mServerCommand.AlbeTor, Entity.IdModuloCampione, Entity.LivelloIspezione);
                        if (modulo != null)
                            countTotaleRigheDichCampatura = modulo.Righe.Count * riga.NrTotaleCampioni;
                    }

                    var countRigheDichCampaturaCompilate = Entity.RigheDichiarazioneCampione.Where(a => a.IdRigaChiamante == riga.IdRiga && a.RigaCompilata).Count();

                    // Flags and counters are written only when an expected total is known (greater
                    // than 0); with 0, the row keeps its previous values. Example: 12 expected and
                    // 9 compilate give CampionaturaCompilata false and counters 12 and 9.
                    if (countTotaleRigheDichFornitura > 0)
                    {
                        if (countRigheDichFornituraCompilate == countTotaleRigheDichFornitura)
                            riga.FornituraCompilata = true;
                        else
                            riga.FornituraCompilata = false;
                        riga.NrTotaleRigheDichFornitura = countTotaleRigheDichFornitura;
                        riga.NrTotaleRigheDichFornituraCompilate = countRigheDichFornituraCompilate;
                    }

                    if (countTotaleRigheDichCampatura > 0)
                    {
                        if (countRigheDichCampaturaCompilate == countTotaleRigheDichCampatura)
                            riga.CampionaturaCompilata = true;
                        else
                            riga.CampionaturaCompilata = false;
                        riga.NrTotaleRigheDichCampionatura = countTotaleRigheDichCampatura;
                        riga.NrTotaleRigheDichCampionaturaCompilate = countRigheDichCampaturaCompilate;
                    }
                    // Row completion, progress and the report outcome are recomputed last, once
                    // the row outcome and counters are final. The two booleans tell the progress
                    // calculation which modules exist.
                    riga.RigaCompilata = Entity.IsRigaCompilata(riga);
                    riga.CalcolaPercAvanzamentoDichiarazioni(Entity.IdModuloFornitura > 0, Entity.IdModuloCampione > 0);
                    Entity.AggiornaEsitoTotale();
                }
            }
        }

        /// <summary>
        /// Passes the whole entity to the early-unload dialog. On a non-null result, rows whose
        /// IdRiga appears in the returned list are flagged DettaglioScaricato, and the dialog's
        /// messages are shown. Rows not listed keep their flag.
        /// </summary>
        private void ApriScaricoDettagli()
        {
            var scaricoAnticipatoDetttagliParamEntity = new ScaricoAnticipatoDettagliParamEntity();
            scaricoAnticipatoDetttagliParamEntity.RapportoCollaudoEntity = Entity;
            var scaricoAnticipatoModalOutput = ClientCommand.ShowModal<ScaricoAnticipatoModalOutput>("ScaricoAnticipatoDettagli", null, null, scaricoAnticipatoDetttagliParamEntity);
            if (scaricoAnticipatoModalOutput != null)
            {
                foreach (var item in Entity.RigheRapporto)
                {
                    if (scaricoAnticipatoModalOutput.IdRigaDettagliScaricati.Contains(item.IdRiga))
                    {
                        item.DettaglioScaricato = true;
                    }
                }
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), scaricoAnticipatoModalOutput.MessageList);
            }
        }

        /// <summary>
        /// Needs a current row. It looks up an existing defect report for this report and row; when
        /// one is found, its id is stored on the row and the card opens on it, otherwise the card
        /// opens with id 0. Header data and the row quantity prefill the card through the param
        /// entity.
        /// </summary>
        private void ApriSegnalazioneDifetto()
        {
            if (RigheRapporto.CurrentItem is RigaRapportoCollaudo riga)
            {
                int idSegnalazioneDifetto = 0;
                var segDifNon = AlbeTorGestioneQualita.GetSegnalazioneDifettiNonConformita(mServerCommand.AlbeTor, riga.IdRapporto, riga.IdRiga);
                if (segDifNon.IsValid)
                {
                    riga.IdSegnalazioneDifetto = segDifNon.IdSegnalazioneDifetto;
                    idSegnalazioneDifetto = segDifNon.IdSegnalazioneDifetto;
                }
                var SegnalazioneDifettiParamEntity = new SegnalazioneDifettiParamEntity();
                SegnalazioneDifettiParamEntity.IdRapporto = riga.IdRapporto;
                SegnalazioneDifettiParamEntity.IdRigaRapporto = riga.IdRiga;
                SegnalazioneDifettiParamEntity.NrTotaleCampioni = riga.NrTotaleCampioni;
                SegnalazioneDifettiParamEntity.Articolo = Entity.Articolo;
                SegnalazioneDifettiParamEntity.UnitaMisura = Entity.CodUnMis;
                SegnalazioneDifettiParamEntity.NumeroRapporto = Entity.NumeroRapporto;
                SegnalazioneDifettiParamEntity.DataRapporto = Entity.DataRapporto;
                SegnalazioneDifettiParamEntity.TipoCollaudo = Entity.TipoCollaudo;
                SegnalazioneDifettiParamEntity.Provenienza = Entity.Provenienza;
                SegnalazioneDifettiParamEntity.IdAnagrafica = Entity.IdAnagrafica;
                SegnalazioneDifettiParamEntity.Operatore = Entity.Operatore;
                SegnalazioneDifettiParamEntity.Reparto = Entity.CodReparto;
                SegnalazioneDifettiParamEntity.Quantita = riga.QtaDettaglio;
                ClientCommand.ShowCard("SegnalazioneDifetti", idSegnalazioneDifetto, SegnalazioneDifettiParamEntity);
            }
        }
        /// <summary>
        /// Rebuilds the hidden list from scratch, so columns hidden for a previous article do not
        /// stay hidden. A lot-managed article hides Matricola, a serial-managed one hides Lotto,
        /// and an article with neither hides both.
        /// </summary>
        private void NascondiColonne()
        {
            RigheRapporto.HiddenColumns.Clear();
            if (Entity.GestitoLotti)
                RigheRapporto.HiddenColumns.Add("Matricola");
            if (Entity.GestitoMatricole)
                RigheRapporto.HiddenColumns.Add("Lotto");
            if (Entity.GestitoLotti == false && Entity.GestitoMatricole == false)
            {
                RigheRapporto.HiddenColumns.Add("Matricola");
                RigheRapporto.HiddenColumns.Add("Lotto");
            }
        }
    }

}
