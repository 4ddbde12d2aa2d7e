/*
 * Drives an item dashboard form where the user picks an item and a calculation date. Refresh
 * validates the dates and asks the server to fill the availability and movement lists, and row
 * actions open related documents or a per-deposit detail. OnInit wires the lookups and list
 * callbacks, OnDataLoaded sets the initial read-only states and visible columns, and OnDataChanged
 * keeps dependent fields, control locks and column sets consistent as the user edits. All state
 * lives in the shared entity and the control descriptors, and mServerCommand must be created in
 * OnInit before any lookup or server call runs.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Collections.Generic;

namespace Pellarex.Magazzino
{
    public class CruscottoArticoliManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used for the item, fiscal-year and detail lookups and for the
        /// server-side Refresh.
        /// </summary>
        protected DataViewCommand mServerCommand;

        public CodeControlDescriptor CodiceArticolo { get; protected set; }
        public CodeControlDescriptor CodUnMisBase { get; protected set; }
        public CodeControlDescriptor CodDep { get; protected set; }
        public ControlDescriptor Costo { get; protected set; }
        public ListViewControlDescriptor DisponibilitaArticoli { get; protected set; }
        public ControlDescriptor VisualizzaMovimentiAValore { get; protected set; }
        public CodeControlDescriptor DataInizioMov { get; protected set; }
        public ControlDescriptor Totale { get; protected set; }
        public ControlDescriptor VisualizzaDettMovMag { get; protected set; }
        public ListViewControlDescriptor DettaglioMovimentazioni { get; protected set; }
        public CodeControlDescriptor DettaglioMovimentazioni_Commessa { get; protected set; }
        public CodeControlDescriptor DettaglioMovimentazioni_Sottocommessa { get; protected set; }
        public ComboControlDescriptor SceltaDettaglioCD { get; protected set; }

        public CruscottoArticoliManager()
        {

        }

        public CruscottoArticoliEntity Entity => mEntity as CruscottoArticoliEntity;

        public override void OnInit()
        {
            mServerCommand = CreateCommand<DataViewCommand>();

            CodiceArticolo.ViewName = "AnagraficaArticoli";
            CodUnMisBase.ViewName = "UnitaMisura";
            CodDep.ViewName = "Depositi";

            // Selecting a movement row opens the matching document through
            // DettaglioMovimentazioni_UserSelect.
            DettaglioMovimentazioni.UserSelect = DettaglioMovimentazioni_UserSelect;

            // Opening a row of the availability list shows the named detail form, whose entity is
            // built in DisponibilitaArticoli_OnDetailGetEntity.
            DisponibilitaArticoli.DetailItemName = "CruscottoArticoliDettagli";
            DisponibilitaArticoli.OnDetailGetEntity = DisponibilitaArticoli_OnDetailGetEntity;

            DettaglioMovimentazioni_Commessa.ViewName = "Commesse";
            DettaglioMovimentazioni_Sottocommessa.ViewName = "SottoCommesse";
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // These fields start locked, and OnDataChanged unlocks some of them when the detail
            // choice or the movement-detail flag changes.
            CodUnMisBase.IsReadOnly = true;
            Costo.IsReadOnly = true;
            Totale.IsReadOnly = true;
            DataInizioMov.IsReadOnly = true;
            VisualizzaMovimentiAValore.IsReadOnly = true;

            ImpostaVisibilitaColonneDisponibilita();
            ImpostaVisibilitaColonneDettagliMovimentazione();

            // Order-request choices are removed from the combo when the entity says that kind of
            // order is not considered, so the user cannot select them.
            if (!Entity.ConsideraRDA)
            {
                SceltaDettaglioCD.HiddenValues.Add((int)SceltaDettaglio.OrdineRDA);
            }

            if (!Entity.ConsideraRDO)
            {
                SceltaDettaglioCD.HiddenValues.Add((int)SceltaDettaglio.OrdineRDO);
            }

            CheckMagazzinoDaAggiornare();
        }

        /// <summary>
        /// Only Refresh is validated. The else-if chain reports at most one error, checking in this
        /// order: a missing calculation date, then an expected delivery date earlier than it, then
        /// a movement start date later than it while movement detail is on. Any other action, or
        /// valid dates, yields an empty list.
        /// </summary>
        protected override MessageList OnBeforeAction(string action)
        {
            MessageList messageList = new MessageList();

            if (action == "Refresh")
            {
                if (Entity.DataCalcolo == DBHelper.NullDateValue)
                {
                    messageList.Add(new MessageItem("Inserire la Data Registrazione", -1, MessageType.Error));
                }
                else if (Entity.DataPresuntaConsegna != DBHelper.NullDateValue && Entity.DataPresuntaConsegna < Entity.DataCalcolo)
                {
                    messageList.Add(new MessageItem("La data di presunta consegna non può essere minore della data di registrazione", -1, MessageType.Error));
                }
                else if (Entity.VisualizzaDettMovMag && Entity.DataInizioMovimentazione != DBHelper.NullDateValue && Entity.DataCalcolo < Entity.DataInizioMovimentazione)
                {
                    messageList.Add(new MessageItem("La data relativa al dettaglio dei movimenti di magazzino non può essere superiore alla data di registrazione", -1, MessageType.Error));
                }
            }

            return messageList;
        }

        protected override void OnAction(string action)
        {
            // Refresh reloads the dashboard data, and the report action opens the item movement
            // sheet report.
            switch (action)
            {
                case "Refresh":
                    RefreshDati();
                    break;
                case "ReportSchedaMovimentoArticolo":
                    ClientCommand.ShowReport("RptSchedaArt");
                    break;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Articolo":
                    // Picking an item copies the base unit of measure from its product record onto
                    // the entity.
                    ProdottiArticoli prodotto = Pellarex.Common.AlbeTorCommon.GetProdottiArticoli(mServerCommand.AlbeTor, Entity.Articolo);
                    Entity.UnitaMisuraBase = prodotto.UnitaMisuraBase;
                    break;
                case "DataCalcolo":
                    // The expected delivery date is overwritten on every calculation date change
                    // and set six months later. AddMonths clamps to the month's length, so the
                    // 31st of August becomes the last day of February. The fiscal year for the new
                    // date is then loaded and the stale-warehouse warning is checked again.
                    Entity.DataPresuntaConsegna = Entity.DataCalcolo.AddMonths(6);
                    Esercizio esercizio = Pellarex.Common.AlbeTorCommon.GetEsercizio(mServerCommand.AlbeTor, Entity.DataCalcolo);
                    Entity.SetEsercizio(esercizio);

                    CheckMagazzinoDaAggiornare();
                    break;
                case "VisualizzaDettMovMag":
                    // Turning movement detail on unlocks the by-value flag and the start date.
                    // Turning it off also clears the by-value flag and locks both controls.
                    if (Entity.VisualizzaDettMovMag)
                    {
                        VisualizzaMovimentiAValore.IsReadOnly = false;
                        DataInizioMov.IsReadOnly = false;
                    }
                    else
                    {
                        Entity.VisualizzaMovimentiAValore = false;

                        VisualizzaMovimentiAValore.IsReadOnly = true;
                        DataInizioMov.IsReadOnly = true;
                    }

                    // Runs in both branches, so toggling the flag always resets the movement start
                    // to the first day of the calculation month; a calculation date on the 17th
                    // gives the 1st of that month.
                    Entity.DataInizioMovimentazione = new DateTime(Entity.DataCalcolo.Year, Entity.DataCalcolo.Month, 1);
                    break;
                case "SceltaDettaglio":
                    // Movimenti unlocks both detail flags and turns movement detail on. Impegnato
                    // and Ordinato force detail on and keep any start date the user already set,
                    // filling it only when it equals DateTime.MinValue. Every other choice
                    // switches detail and by-value display off and locks them.
                    if (Entity.SceltaDettaglio == SceltaDettaglio.Movimenti)
                    {
                        VisualizzaDettMovMag.IsReadOnly = false;
                        VisualizzaMovimentiAValore.IsReadOnly = false;
                        Entity.VisualizzaDettMovMag = true;
                    }
                    else
                    {
                        VisualizzaDettMovMag.IsReadOnly = true;

                        if (Entity.SceltaDettaglio == SceltaDettaglio.Impegnato || Entity.SceltaDettaglio == SceltaDettaglio.Ordinato)
                        {
                            Entity.VisualizzaDettMovMag = true;

                            if (Entity.DataInizioMovimentazione == DateTime.MinValue)
                            {
                                Entity.DataInizioMovimentazione = DateUtility.PrimoGiornoMese(Entity.DataCalcolo);
                            }

                            DataInizioMov.IsReadOnly = false;
                            VisualizzaMovimentiAValore.IsReadOnly = false;
                        }
                        else
                        {
                            Entity.VisualizzaDettMovMag = false;
                            Entity.VisualizzaMovimentiAValore = false;
                            VisualizzaMovimentiAValore.IsReadOnly = true;
                            DataInizioMov.IsReadOnly = true;
                        }
                    }

                    // The movement list columns depend on the detail choice, so they are
                    // recomputed after each change.
                    ImpostaVisibilitaColonneDettagliMovimentazione();
                    break;
                // Both lists show estimated or actual quantities depending on this flag, so both
                // column sets are rebuilt.
                case "CalcolaPresunto":
                    ImpostaVisibilitaColonneDisponibilita();
                    ImpostaVisibilitaColonneDettagliMovimentazione();
                    break;
            }
        }

        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);
        }

        #region HandleEvents

        private void DettaglioMovimentazioni_UserSelect(UserSelectArg arg)
        {
            // CloseWindow is set to false so the list stays open after a row is chosen. When there
            // is no current row, nothing is opened.
            arg.CloseWindow = false;

            if (arg.CurrentItem != null)
            {
                CruscottoArticoliDettaglioMovimentazioni cruscottoArticoliDettaglioMovimentazioni = (CruscottoArticoliDettaglioMovimentazioni)arg.CurrentItem;
                VisualizzaDocumento(cruscottoArticoliDettaglioMovimentazioni);
            }
        }

        private void DisponibilitaArticoli_OnDetailGetEntity(OpenDetailArg arg)
        {
            // The detail query is scoped to the dashboard's item and to the deposit of the clicked
            // row, and it carries the dashboard's detail collection along.
            CruscottoArticoliDisponibilita cruscottoArticoliDisponibilita = arg.CurrentItem as CruscottoArticoliDisponibilita;

            CruscottoArticoliDettagliParamEntity parametriInput = new CruscottoArticoliDettagliParamEntity();
            parametriInput.Articolo = Entity.Articolo;
            parametriInput.Deposito = cruscottoArticoliDisponibilita.CodDep;
            parametriInput.DisponibilitaArticoliDettagli = Entity.DisponibilitaArticoliDettagli;

            // The server builds the detail entity. The dashboard's settings for estimated
            // quantities, lots, serial numbers, external serial, variant count and yearly
            // numbering are then copied onto it, so the detail form uses the same settings.
            CruscottoArticoliDettagliEntity res = mServerCommand.GetEntity<CruscottoArticoliDettagliEntity>("CruscottoArticoliDettagli", parametriInput);

            res.CalcolaPresunto = Entity.CalcolaPresunto;
            res.GestitoLotti = Entity.GestitoLotti;
            res.GestitoMatricole = Entity.GestitoMatricole;
            res.MatricolaEsterna = Entity.MatricolaEsterna;
            res.NrVarianti = Entity.NrVarianti;
            res.NumerazionePerAnno = Entity.NumerazionePerAnno;

            arg.InputEntity = res;
            // The variant category codes are handed to the client as a separate parameter.
            arg.ClientParam = res.CodiciCategorieVarianti;
        }

        #endregion

        #region Method

        /// <summary>
        /// Mostra un messaggio se il magazzino non è stato aggiornato
        /// </summary>
        private void CheckMagazzinoDaAggiornare()
        {
            // Called after load and after each calculation date change, and shows the warning only
            // while the entity's flag is set at those moments.
            if (Entity.MagazzinoDaAggiornare)
            {
                MessageList messaggi = new MessageList();
                messaggi.Add(new MessageItem("Il Magazzino non è stato ancora aggiornato. I dati potrebbero presentare delle incongruenze.", -1, MessageType.Error));
                ClientCommand.ShowUserMessage(new TextItem("Attenzione:"), messaggi);
            }
        }

        private void RefreshDati()
        {
            // Refresh does nothing while no item is chosen (null, empty or whitespace).
            if (!String.IsNullOrWhiteSpace(Entity.Articolo))
            {
                // An empty movement start defaults to the first day of the calculation month
                // before the entity is sent to the server.
                if (DBHelper.IsNullDate(Entity.DataInizioMovimentazione))
                {
                    Entity.DataInizioMovimentazione = new DateTime(Entity.DataCalcolo.Year, Entity.DataCalcolo.Month, 1);
                }

                mServerCommand.ExecuteAction("Refresh", Entity);
            }
        }

        private void VisualizzaDocumento(CruscottoArticoliDettaglioMovimentazioni item)
        {
            // The row's TRD value selects which document card to open, with IdDoc as its key.
            // Sales documents and shipment returns use the row's own document type, every other
            // listed row type maps to a fixed type, and unlisted row types open nothing.
            TipoRigaDettaglioCruscotto tipoRiga = (TipoRigaDettaglioCruscotto)item.TRD;
            int id = item.IdDoc;

            switch (tipoRiga)
            {
                case TipoRigaDettaglioCruscotto.MovimentoMagazzino:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.RMODMovimentoMAGD), id);
                    break;
                case TipoRigaDettaglioCruscotto.DocumentoVendita:
                case TipoRigaDettaglioCruscotto.SpedizioneRientro:
                    ClientCommand.ShowCard(ItemName.GetItemName(item.TipoDocumento), id);
                    break;
                case TipoRigaDettaglioCruscotto.OrdineRDA:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.RORDAOrdineAperto), id);
                    break;
                case TipoRigaDettaglioCruscotto.OrdineRDO:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.RORDOrdineAcquisto), id);
                    break;
                case TipoRigaDettaglioCruscotto.OrdineCLorFO:
                case TipoRigaDettaglioCruscotto.OrdineStoricoCLorFO:
                case TipoRigaDettaglioCruscotto.OrdineTrasportoStoricoCLorFO:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.RORDOG), id);
                    break;
                case TipoRigaDettaglioCruscotto.ConsegnaTerzista:
                case TipoRigaDettaglioCruscotto.ObbligatorioNoConsolidato:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.AnaliticaLavorazioni), id);
                    break;
                case TipoRigaDettaglioCruscotto.MovimentoTrasporto:
                    ClientCommand.ShowCard(ItemName.GetItemName(TipologiaDocumento.RMODMovimentoTrasportoMAGD), id);
                    break;
            }
        }

        /// <summary>
        /// Imposta la visibilità delle colonne della tabella delle disponibilità
        /// </summary>
        private void ImpostaVisibilitaColonneDisponibilita()
        {
            // The hidden set is cleared and then rebuilt, so repeated calls give the same result.
            // Without estimated quantities, all twelve commitment, order and estimate columns are
            // hidden. With them, only the RDA order column is hidden, and only when neither RDA
            // nor RDO orders are considered.
            DisponibilitaArticoli.HiddenColumns.Clear();

            if (!Entity.CalcolaPresunto)
            {
                DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoCliente");
                DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoProduzione");
                DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoTerzista");
                DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinatoFornitore");
                DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinatoRDA");
                DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinatoProduzione");
                DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinatoTerzista");
                DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoPressoTerzista");
                DisponibilitaArticoli.HiddenColumns.Add("QtaImpegnatoPressoProduzione");
                DisponibilitaArticoli.HiddenColumns.Add("QtaVendibile");
                DisponibilitaArticoli.HiddenColumns.Add("QtaPresuntoDisponibile");
                DisponibilitaArticoli.HiddenColumns.Add("QtaMovimentoPresDisp");
            }
            else
            {
                if (!Entity.ConsideraRDA && !Entity.ConsideraRDO)
                {
                    DisponibilitaArticoli.HiddenColumns.Add("QtaOrdinatoRDA");
                }
            }


        }

        /// <summary>
        /// Imposta la visibilità delle colonne dettaglio dei movimenti
        /// </summary>
        private void ImpostaVisibilitaColonneDettagliMovimentazione()
        {
            // Unlike the availability list, this hidden set is not cleared. Only the named columns
            // are added or removed, and all others keep their previous state. In Movimenti mode
            // the flag decides whether the actual or the estimated balance and movement columns
            // show. In any other mode the balance columns are hidden and QtaMovimento stays as it
            // was.
            if (Entity.SceltaDettaglio == SceltaDettaglio.Movimenti)
            {
                if (Entity.CalcolaPresunto)
                {
                    DettaglioMovimentazioni.HiddenColumns.Add("QtaDisponibile");
                    DettaglioMovimentazioni.HiddenColumns.Add("QtaMovimento");
                    DettaglioMovimentazioni.HiddenColumns.Remove("QtaPresuntoDisponibile");
                    DettaglioMovimentazioni.HiddenColumns.Remove("QtaMovimentoPresDisp");
                }
                else
                {
                    DettaglioMovimentazioni.HiddenColumns.Add("QtaMovimentoPresDisp");
                    DettaglioMovimentazioni.HiddenColumns.Add("QtaPresuntoDisponibile");
                    DettaglioMovimentazioni.HiddenColumns.Remove("QtaMovimento");
                    DettaglioMovimentazioni.HiddenColumns.Remove("QtaDisponibile");
                }
            }
            else
            {
                DettaglioMovimentazioni.HiddenColumns.Add("QtaDisponibile");
                DettaglioMovimentazioni.HiddenColumns.Add("QtaPresuntoDisponibile");
                DettaglioMovimentazioni.HiddenColumns.Add("QtaMovimentoPresDisp");
            }
        }


        #endregion
    }
}
