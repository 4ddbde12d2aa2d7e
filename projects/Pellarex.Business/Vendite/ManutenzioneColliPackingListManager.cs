/*
 * Lets the user rearrange the packing list held in Entity.DettagliMovimentazionePacking, where
 * collo rows (ArticoloCollo true) carry a ColloFiglio and other rows name their container through
 * ColloPadre. The tree Albero shows these rows, and its current item decides which actions
 * OnAllowAction enables and which row OnAction edits. Tree items are matched to list rows by
 * IdRiga, NrDettaglio and NrDettaglioMovimentazione. Moves go through a modal dialog, and a
 * partial move calls SplitRiga to clone the row for the quantity left behind. After each change
 * Entity.GenerazioneTree is called, and Ok turns the list into Entity.Result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pellarex.Common;
using Pellarex.Entity;
using Pellarex.EstroAF;
using Pellarex.Trasporti;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class ManutenzioneColliPackingListManager : UIManagerBase
    {
        /// <summary>
        /// Created in OnInit and used only to obtain the entity passed to the move dialog.
        /// </summary>
        protected ModalCommand mServerCommand;

        public new ManutenzioneColliPackingListEntity Entity { get { return (ManutenzioneColliPackingListEntity)mEntity; } }

        public ManutenzioneColliPackingListManager()
        {

        }

        /// <summary>
        /// Selection in this tree drives both action availability and the detail fields filled by
        /// Albero_SelectedChanged.
        /// </summary>
        public TreeViewControlDescriptor Albero { get; protected set; }

        public override void OnInit()
        {
            mServerCommand = CreateCommand<ModalCommand>();
            Albero.CurrentItemChanged = Albero_SelectedChanged;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        /// <summary>
        /// Article actions need a non-collo row and collo actions need a collo row; both are
        /// refused on a read-only entity, a closed row (RigaChiusa) or a tree node that is not a
        /// packing row.
        /// </summary>
        protected override bool OnAllowAction(string action)
        {
            RigaDettaglioMovimentazionePackingListTree rigaTree = Albero.CurrentItem as RigaDettaglioMovimentazionePackingListTree;
            switch (action)
            {
                case "CMSpostaArticolo":
                case "CMRimuoviArticolo":
                    return rigaTree != null && !Entity.IsReadOnly && !rigaTree.ArticoloCollo && !rigaTree.RigaChiusa;

                case "CMSpostaCollo":
                case "CMRimuoviCollo":
                    return rigaTree != null && !Entity.IsReadOnly && rigaTree.ArticoloCollo && !rigaTree.RigaChiusa;

                default:
                    return base.OnAllowAction(action);
            }
        }

        protected override void OnAction(string action)
        {
            RigaDettaglioMovimentazionePackingListTree rigaTree = Albero.CurrentItem as RigaDettaglioMovimentazionePackingListTree;
            switch (action)
            {
                case "CMSpostaCollo":
                case "CMSpostaArticolo":
                    // Moving an article and moving a collo share the same dialog and
                    // post-processing; only the list of target colli differs.
                    SpostamentoArticoloPackingListEntity spostamento = mServerCommand.GetEntity<SpostamentoArticoloPackingListEntity>("SpostamentoArticoloPackingList");
                    if (action == "CMSpostaArticolo")
                    {
                        
                        // Targets are every collo except the one already holding the article, so
                        // the dialog never offers a no-op move.
                        spostamento.ColliPackingList = new ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione>(Entity.DettagliMovimentazionePacking.Where(a => a.ArticoloCollo && a.ColloFiglio != rigaTree.ColloPadre));                        
                    }
                    else
                    {
                        // For a collo, its own ColloFiglio is excluded as well, so a collo cannot
                        // be put inside itself.
                        spostamento.ColliPackingList = new ObservableList<RigaDettaglioMovimentazionePackingListAssegnazione>(Entity.DettagliMovimentazionePacking.Where(a => a.ArticoloCollo && a.ColloFiglio != rigaTree.ColloPadre && a.ColloFiglio != rigaTree.ColloFiglio));                        
                    }
                    // Both the available and the proposed quantity start at the whole row
                    // quantity, so the default is a full move.
                    spostamento.Quantita = rigaTree.QtaDettaglio;
                    spostamento.QuantitaSpostamento = rigaTree.QtaDettaglio;
                    spostamento.ControlloRiempimentoColloSuNumeroConfezioni = Entity.ControlloRiempimentoColloSuNumeroConfezioni;
                    spostamento.TipologiaConfezione = Entity.DettagliMovimentazionePacking.Where(a => a.IdRiga == rigaTree.IdRiga && a.NrDettaglio == rigaTree.NrDettaglio && a.NrDettaglioMovimentazione == rigaTree.NrDettaglioMovimentazione).FirstOrDefault().TipologiaConfezione;
                    spostamento.VolumeOriginale = Entity.DettagliMovimentazionePacking.Where(a => a.IdRiga == rigaTree.IdRiga && a.NrDettaglio == rigaTree.NrDettaglio && a.NrDettaglioMovimentazione == rigaTree.NrDettaglioMovimentazione).FirstOrDefault().Volume;
                    spostamento.DettagliMovimentazionePacking = Entity.DettagliMovimentazionePacking;
                    // A null result leaves the packing list untouched.
                    var spo = ClientCommand.ShowModal<SpostamentoArticoloPackingListResult>("SpostamentoArticoloPackingList", spostamento);
                    if (spo != null)
                    {
                        var rigaPackingList = Entity.DettagliMovimentazionePacking.Where(a => a.IdRiga == rigaTree.IdRiga && a.NrDettaglio == rigaTree.NrDettaglio && a.NrDettaglioMovimentazione == rigaTree.NrDettaglioMovimentazione).FirstOrDefault();

                        if (rigaPackingList != null)
                        {
                            // A full move only reassigns ColloPadre; no new row is needed.
                            if (rigaTree.QtaDettaglio == spo.QuantitaSpostamento)
                            {

                                rigaPackingList.ColloPadre = spo.Collo;
                            }
                            else
                            {
                                // SplitRiga must run before this row's quantity and volume change,
                                // because it computes the remainder from the unchanged
                                // QtaDettaglio and Volume. Example: 10 pieces with volume 20,
                                // moving 4: the clone keeps 6 pieces with volume 12 in the old
                                // collo, and this row gets 4 pieces with volume 8 in spo.Collo.
                                SplitRiga(rigaTree, spo, rigaPackingList);
                                rigaPackingList.ColloPadre = spo.Collo;
                                rigaPackingList.QtaDettaglio = spo.QuantitaSpostamento;
                                rigaPackingList.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(rigaPackingList.QtaDettaglio * rigaPackingList.FattoreConversione);
                                // rigaTree.QtaDettaglio still holds the original quantity, so this
                                // gives volume per unit times the moved quantity.
                                rigaPackingList.Volume = rigaPackingList.Volume / rigaTree.QtaDettaglio * rigaPackingList.QtaDettaglio;
                            }

                            Entity.GenerazioneTree();
                        }
                    }
                    break;

                case "CMRimuoviArticolo":
                    RigaDettaglioMovimentazionePackingListAssegnazione rigaDaRimuovere = Entity.DettagliMovimentazionePacking.Where(
                        a => a.IdRiga == rigaTree.IdRiga && a.NrDettaglio == rigaTree.NrDettaglio && a.NrDettaglioMovimentazione == rigaTree.NrDettaglioMovimentazione).FirstOrDefault();
                    if (rigaDaRimuovere != null)
                    {
                        // Clearing ColloPadre detaches the article from its collo; the row itself
                        // stays in the list.
                        rigaDaRimuovere.ColloPadre = string.Empty;
                        Entity.GenerazioneTree();
                    }
                    break;

                case "CMRimuoviCollo":
                    if (ClientCommand.ShowUserMessage(new TextItem("Rimuovendo il collo verrà eliminata anche la riga dal packing. \nSi desidera continuare?", -1), UserMessageButton.YesNo) == UserMessageResult.Yes)
                    {
                        // Contents of the collo are detached first, so no row keeps pointing at a
                        // collo that no longer exists.
                        foreach (RigaDettaglioMovimentazionePackingListAssegnazione r in Entity.DettagliMovimentazionePacking.Where(a => a.ColloPadre == rigaTree.ColloFiglio))
                        {
                            r.ColloPadre = string.Empty;
                        }
                        RigaDettaglioMovimentazionePackingListAssegnazione rigaDaRimuovereCollo = Entity.DettagliMovimentazionePacking.Where(
                            a => a.IdRiga == rigaTree.IdRiga && a.NrDettaglio == rigaTree.NrDettaglio && a.NrDettaglioMovimentazione == rigaTree.NrDettaglioMovimentazione).FirstOrDefault();

                        if (rigaDaRimuovereCollo != null)
                        {
                            // The collo row leaves the in-memory list, and its IdRiga is recorded
                            // in RigheColliDaEliminare.
                            Entity.DettagliMovimentazionePacking.Remove(rigaDaRimuovereCollo);
                            Entity.RigheColliDaEliminare.Add(rigaTree.IdRiga);
                        }
                        Entity.GenerazioneTree();
                    }
                    break;

                case "Ok":
                    Entity.Result = Entity.CreaResultManutenzione();
                    break;

                case "Cancel":
                    Entity.Result = null;
                    break;
            }

        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

        }

        /// <summary>
        /// Adds a clone of rigaDaSpostare that holds the quantity not moved and stays in the
        /// original collo. The caller then updates rigaDaSpostare with the moved quantity.
        /// </summary>
        protected virtual void SplitRiga(RigaDettaglioMovimentazionePackingListTree rigaTree, SpostamentoArticoloPackingListResult result, RigaDettaglioMovimentazionePackingListAssegnazione rigaDaSpostare)
        {
            RigaDettaglioMovimentazionePackingListAssegnazione r = rigaDaSpostare.Clone() as RigaDettaglioMovimentazionePackingListAssegnazione;
            int min = 0;
            // New split rows get zero or negative NrDettaglioMovimentazione values, so each clone
            // takes one below the lowest such value for this IdRiga. With existing values 0 and -1
            // the clone gets -2; with none it gets -1.
            if (Entity.DettagliMovimentazionePacking.Where(a => a.IdRiga == rigaTree.IdRiga && a.NrDettaglioMovimentazione <= 0).Count() > 0)
                min = Entity.DettagliMovimentazionePacking.Where(a => a.IdRiga == rigaTree.IdRiga && a.NrDettaglioMovimentazione <= 0).Min(a => a.NrDettaglioMovimentazione);
            r.NrDettaglioMovimentazione = min - 1;
            // A clone of a clone keeps the split origin it inherited, so every split row points
            // back to the row that was first split.
            r.NrDettaglioMovimentazioneSplit = r.NrDettaglioMovimentazioneSplit == 0 ? rigaDaSpostare.NrDettaglioMovimentazione : r.NrDettaglioMovimentazioneSplit;
            r.QtaDettaglio = rigaDaSpostare.QtaDettaglio - result.QuantitaSpostamento;
            r.QtaDettaglioBase = ProdottiBase.ArrotondaQuantita(r.QtaDettaglio * r.FattoreConversione);
            // Volume is split in proportion to quantity, using the original tree quantity as
            // divisor.
            r.Volume = rigaDaSpostare.Volume / rigaTree.QtaDettaglio * r.QtaDettaglio;
            r.State = EntityState.Added;

            if (rigaDaSpostare.IsDettaglioFittizio)
            {
                r.DettaglioFittizioDaImportazione = true;
                r.State = EntityState.Added;
            }
            else
                r.DettaglioSostituzione = rigaDaSpostare.NrDettaglioMovimentazione < 0 ? rigaDaSpostare.NrDettaglioMovimentazioneSplit : rigaDaSpostare.NrDettaglioMovimentazione;

            Entity.DettagliMovimentazionePacking.Add(r);
        }

        /// <summary>
        /// Copies the selected row's details onto the entity's display fields. Here the row is
        /// found by IdRiga and NrDettaglioMovimentazione only, and nothing changes when no row
        /// matches.
        /// </summary>
        private void Albero_SelectedChanged(CurrentPositionArg arg)
        {
            RigaDettaglioMovimentazionePackingListTree riga = arg.CurrentItem as RigaDettaglioMovimentazionePackingListTree;
            if (riga != null)
            {
                RigaDettaglioMovimentazionePackingListAssegnazione rigaPackingList = Entity.DettagliMovimentazionePacking.Where(a => a.IdRiga == riga.IdRiga && a.NrDettaglioMovimentazione == riga.NrDettaglioMovimentazione).FirstOrDefault();
                if (rigaPackingList != null)
                {
                    // Collo rows have no source document, so the reference is blanked; other rows
                    // show the order number and the order date in the current culture's short
                    // format.
                    if (rigaPackingList.ArticoloCollo)
                        Entity.Riferimento = string.Empty;
                    else
                    {
                        Entity.Riferimento = "Numero Doc. " + rigaPackingList.NumeroOrdine + " del " + rigaPackingList.DataOrdine.ToShortDateString();
                    }

                    Entity.Descrizione = rigaPackingList.Descrizione;
                    Entity.CodUnMis = rigaPackingList.CodUnMis;
                    Entity.Quantita = rigaPackingList.QtaDettaglio;
                    Entity.TipologiaConfezione = rigaPackingList.TipologiaConfezione;
                    Entity.Volume = rigaPackingList.Volume;
                    Entity.IdLotto = rigaPackingList.IdLotto;
                    Entity.IdMatricola = rigaPackingList.IdMatricola;
                    Entity.IdCoordinataX = rigaPackingList.IdCoordinataX;
                    Entity.IdCoordinataY = rigaPackingList.IdCoordinataY;
                    Entity.IdCoordinataZ = rigaPackingList.IdCoordinataZ;
                    Entity.IdCoordinataW = rigaPackingList.IdCoordinataW;
                    Entity.IdVariante1 = rigaPackingList.IdVariante1;
                    Entity.IdVariante2 = rigaPackingList.IdVariante2;
                    Entity.IdVariante3 = rigaPackingList.IdVariante3;
                    Entity.IdVariante4 = rigaPackingList.IdVariante4;
                    Entity.IdVariante5 = rigaPackingList.IdVariante5;
                }
            }
        }

    }
}
