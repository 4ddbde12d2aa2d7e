/*
 * Editing manager for a linked cost-center movement, built on MovimentiCentriDiCostoManager; it
 * overrides that manager's hooks to add rules for the rows. The grid cannot add rows, the last
 * remaining row cannot be deleted, and a row cannot have both CostoVB and RicavoVB set through
 * editing. Entity.CalcolaScostamento is rerun after loading, after CostoVB or RicavoVB changes and
 * after a deletion, so it stays in step with the rows. Two actions split the current row: one adds
 * a copy, and one uses an allocation model picked in a modal to replace the row with one row per
 * model line. Changing a row's analytic causal re-signs that row's amount and recalculates the
 * totals.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;
using System.Linq;
using System.Collections.Generic;
using System;

namespace Pellarex.Analitica
{
    public class MovimentiCentriDiCostoCollegatiDettManager : MovimentiCentriDiCostoManager
    {
        /// <summary>
        /// Casts mEntity with as, so it yields null when the loaded entity is another type; every
        /// member below dereferences it without a check.
        /// </summary>
        public MovimentiCentriDiCostoCollegatiEntity Entity => mEntity as MovimentiCentriDiCostoCollegatiEntity;
        public MovimentiCentriDiCostoCollegatiDettManager() : base()
        { }

        /// <summary>
        /// Runs the base setup first, then replaces the row grid's delete and edit hooks with this
        /// class's handlers.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();
            // New rows come only from the split actions, which add them through
            // Entity.RigheMovimentoAnalitico rather than through the grid.
            RigheMovimentoAnalitico.AllowAddNew = false;
            RigheMovimentoAnalitico.BeforeDelete = RigheMovimentoAnalitico_BeforeDelete;
            RigheMovimentoAnalitico.BeforeDataEdit = RigheMovimentoAnalitico_BeforeDataEdit;
        }
        /// <summary>
        /// A row may carry an amount in only one column. Editing CostoVB while RicavoVB is
        /// non-zero, or the reverse, is refused by setting CancelMessage.
        /// </summary>
        protected virtual void RigheMovimentoAnalitico_BeforeDataEdit(BeforeDataEditArg args)
        {
            // The base check runs first, so a CancelMessage it sets can be overwritten by the
            // messages below.
            base.RigheMovimentoAnalitico_BeforeDataEdit(args);
            RigaMovimentoAnaliticoCentroDiCosto currentRigaMovimento = args.CurrentItem as RigaMovimentoAnaliticoCentroDiCosto;
            switch (args.Property)
            {
                case "CostoVB":
                    if (currentRigaMovimento.RicavoVB != 0)
                    {
                        args.CancelMessage = new TextItem("Impossibile inserire importo come Costo/Attività", -1);
                        return;
                    }
                    break;
                case "RicavoVB":
                    if (currentRigaMovimento.CostoVB != 0)
                    {
                        args.CancelMessage = new TextItem("Impossibile inserire importo come Ricavo/Passività", -1);
                    }
                    break;
            }
        }
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
            // Visibility is applied before the calculation, once the base load has finished.
            GestisciVisibilitaANASegueCOGE();
            Entity.CalcolaScostamento();
        }
        protected override bool OnAllowAction(string action)
        {
            // Both split actions are disabled while the entity is still in the Added state; other
            // actions fall through to the base rule.
            if (action == "CMSplitRiga" || action == "CMSplitRigaDaModelloRiparto")
            {
                return Entity.EntityState != CardEntityState.Added;
            }
            return base.OnAllowAction(action);
        }
        protected override void OnAction(string action)
        {
            // The base action handling runs for every action, before either split case here.
            base.OnAction(action);
            switch (action)
            {
                case "CMSplitRiga":
                    SplitRigaMovimento(RigheMovimentoAnalitico.CurrentItem as RigaMovimentoAnaliticoCentroDiCosto);
                    break;
                case "CMSplitRigaDaModelloRiparto":
                    SplitRigaDaModelloRiparto(RigheMovimentoAnalitico.CurrentItem as RigaMovimentoAnaliticoCentroDiCosto);
                    break;
            }
        }
        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "CostoVB":
                case "RicavoVB":
                    Entity.CalcolaScostamento();
                    break;
            }
        }
        protected override void OnDataSlaveChanged(DataSlaveChangedEventArgs e)
        {
            base.OnDataSlaveChanged(e);

            // Items other than cost-center rows are ignored, and the pattern match also skips null
            // items.
            if (!(e.CurrentItem is RigaMovimentoAnaliticoCentroDiCosto currentRiga)) return;

            switch (e.Property)
            {
                case "CodCausaleAnalitica":
                    // Passes the header's allocation type and causal so the row can be compared
                    // against them.
                    OnDataSlaveChanged_CodCausaleAnalitica(currentRiga, Entity.TipoRipartizione, Entity.CausaleAnalitica);
                    break;
            }
        }
        protected override void RigheMovimentoAnalitico_AfterDelete(AfterDeleteArg arg)
        {
            base.RigheMovimentoAnalitico_AfterDelete(arg);
            // Runs after the base delete handling, so the calculation sees the row set without the
            // deleted row.
            Entity.CalcolaScostamento();
        }
        protected override void GestisciVisibilitaColonneRighe()
        {
            base.GestisciVisibilitaColonneRighe();
            // The Contains check stops repeated calls from adding the column name more than once.
            if (!this.RigheMovimentoAnalitico.HiddenColumns.Contains("Percentuale"))
            {
                this.RigheMovimentoAnalitico.HiddenColumns.Add("Percentuale");
            }
        }
        private void GestisciVisibilitaANASegueCOGE()
        {
            // The columns are only ever shown here; when the flag is false they keep whatever
            // visibility the base manager set.
            if (Entity.ParametriAnaliticaEDI.ANASegueCOGE)
            {
                RigheMovimentoAnalitico.HiddenColumns.Remove("RicavoVB");
                RigheMovimentoAnalitico.HiddenColumns.Remove("CostoVB");
            }
        }
        private void OnDataSlaveChanged_CodCausaleAnalitica(RigaMovimentoAnaliticoCentroDiCosto currentRiga, TipoRipartoAnalitico tipoRipartizione, string causaleAnalitica)
        {
            // The header causal's sign is compared with the sign of the causal now on the row.
            Segno causaleMManualeSegno = AlbeTorAnalitica.GetCausaleMovimentoAnalitico((EDIAbstractFactoryBase)mServerCommand.AlbeTor, causaleAnalitica).Segno;
            Segno causaleMComposizioneSegno = AlbeTorAnalitica.GetCausaleMovimentoAnalitico((EDIAbstractFactoryBase)mServerCommand.AlbeTor, currentRiga.CodCausaleAnalitica).Segno;

            // For any other allocation type, both amounts are left unchanged and only the totals
            // are recalculated.
            switch (tipoRipartizione)
            {
                case TipoRipartoAnalitico.Costo:
                    // With matching signs the amount is forced positive, otherwise it is forced negative.
                    // For example, -50 with matching signs becomes 50, and 50 with differing signs
                    // becomes -50. Only the column matching the allocation type is touched.
                    currentRiga.CostoVB = (causaleMManualeSegno == causaleMComposizioneSegno ? Math.Abs(currentRiga.CostoVB) : -Math.Abs(currentRiga.CostoVB));
                    break;
                case TipoRipartoAnalitico.Ricavo:
                    currentRiga.RicavoVB = (causaleMManualeSegno == causaleMComposizioneSegno ? Math.Abs(currentRiga.RicavoVB) : -Math.Abs(currentRiga.RicavoVB));
                    break;
            }

            // The totals are recalculated inside RunWithoutNotification, so this update runs with
            // notifications suppressed by that helper.
            RunWithoutNotification(delegate ()
            {
                Entity.CalcolaTotali();
            });
        }
        private void RigheMovimentoAnalitico_BeforeDelete(BeforeDeleteArg arg)
        {
            // Counts the rows before the deletion, so exactly one row means this delete would
            // leave the movement empty.
            if (Entity.GetRigheMovimentoAnalitico<RigaMovimentoAnaliticoCentroDiCosto>().Count() == 1)
            {
                arg.CancelMessage = new TextItem("Non è possibile cancellare tutte le righe dal movimento", -1);
            }

        }
        /// <summary>
        /// Adds a copy of the row's descriptive fields, including the same NrRiga. CostoVB,
        /// RicavoVB and CodCausaleAnalitica are not copied, so the new row keeps the values
        /// CreateRow gives it. The movement is also marked as manual.
        /// </summary>
        private void SplitRigaMovimento(RigaMovimentoAnaliticoCentroDiCosto rigaDaSplittare)
        {
            RigaMovimentoAnaliticoCentroDiCosto newRiga = Entity.RigheMovimentoAnalitico.CreateRow();
            Entity.MovimentoManuale = true;

            newRiga.Articolo = rigaDaSplittare.Articolo;
            newRiga.CategoriaMerceologica = rigaDaSplittare.CategoriaMerceologica;
            newRiga.CodiceCDC = rigaDaSplittare.CodiceCDC;
            newRiga.CodContoAnalitico = rigaDaSplittare.CodContoAnalitico;
            newRiga.DescrizioneContoAnalitico = rigaDaSplittare.DescrizioneContoAnalitico;
            newRiga.CodLineaProdotto = rigaDaSplittare.CodLineaProdotto;
            newRiga.SottoCDC = rigaDaSplittare.SottoCDC;
            newRiga.CodUnitaBusiness = rigaDaSplittare.CodUnitaBusiness;
            newRiga.CodUnitaMisura = rigaDaSplittare.CodUnitaMisura;
            newRiga.Commento = rigaDaSplittare.Commento;
            newRiga.CostoUnitario = rigaDaSplittare.CostoUnitario;
            newRiga.IdMovimentoAnalitico = rigaDaSplittare.IdMovimentoAnalitico;
            newRiga.LavorazioneEsterna = rigaDaSplittare.LavorazioneEsterna;
            newRiga.LavorazioneInterna = rigaDaSplittare.LavorazioneInterna;
            newRiga.LinkIdRigaPrimaNota = rigaDaSplittare.LinkIdRigaPrimaNota;
            newRiga.Macchina = rigaDaSplittare.Macchina;
            newRiga.NrRiga = rigaDaSplittare.NrRiga;
            newRiga.Operaio = rigaDaSplittare.Operaio;
            newRiga.Ore = rigaDaSplittare.Ore;
            newRiga.Quantita = rigaDaSplittare.Quantita;
            newRiga.Ruolo = rigaDaSplittare.Ruolo;
            newRiga.LinkIdRiga = rigaDaSplittare.LinkIdRiga;
            newRiga.DataCompetenza = rigaDaSplittare.DataCompetenza;
            Entity.RigheMovimentoAnalitico.Add(newRiga);
        }

        private void SplitRigaDaModelloRiparto(RigaMovimentoAnaliticoCentroDiCosto rigaMovimento)
        {
            var SelezioneModelloRipartoEntity = mServerCommand.GetEntity<SelezioneModelloRipartoEntity>("SelezioneModelloRiparto");
            // The selection is seeded with the header's allocation type before the modal opens.
            SelezioneModelloRipartoEntity.TipoRipartoCausale = Entity.TipoRipartizione;

            SelezioneModelloRipartoEntity = base.ClientCommand.ShowModal<SelezioneModelloRipartoEntity>("SelezioneModelloRiparto", SelezioneModelloRipartoEntity, null, null, false);
            // A null result or a missing model is treated as a cancel, and the movement is left
            // untouched.
            if (SelezioneModelloRipartoEntity != null && SelezioneModelloRipartoEntity.ModelloRipartoEDI != null)
            {
                SplittaRigheDaModelloRiparto(SelezioneModelloRipartoEntity.ModelloRipartoEDI, rigaMovimento);
            }
        }
        protected void SplittaRigheDaModelloRiparto(ModelloDiRiparto modelloRiparto, RigaMovimentoAnaliticoCentroDiCosto rigaDaSplittare)
        {
            Entity.MovimentoManuale = true;
            // Numbers the new rows after the highest existing NrRiga; for example, with rows 1 to
            // 3 they get 4, 5 and so on. The collection still holds the row being split, so Max
            // has a value.
            int nextNrRiga = Entity.RigheMovimentoAnalitico.Max(r => r.NrRiga) + 1;
            // When only one of the two amounts is non-zero, this sum equals that amount.
            decimal totaleDaRipartire = rigaDaSplittare.CostoVB + rigaDaSplittare.RicavoVB;
            foreach (RigaModelloDiRiparto riga in modelloRiparto.RigheModelloDiRiparto)
            {
                RigaMovimentoAnaliticoCentroDiCosto newRiga = Entity.RigheMovimentoAnalitico.CreateRow();
                newRiga.Articolo = rigaDaSplittare.Articolo;
                newRiga.CategoriaMerceologica = rigaDaSplittare.CategoriaMerceologica;
                newRiga.CodiceCDC = riga.CodCDC;
                // A model line's analytic account overrides the source row's only when it is not
                // blank; otherwise the source account and its description are kept.
                if (!string.IsNullOrWhiteSpace(riga.CodContoAnalitico))
                {
                    newRiga.CodContoAnalitico = riga.CodContoAnalitico;
                    newRiga.DescrizioneContoAnalitico = riga.DescrizioneContoAnalitico;
                }
                else
                {
                    newRiga.CodContoAnalitico = rigaDaSplittare.CodContoAnalitico;
                    newRiga.DescrizioneContoAnalitico = rigaDaSplittare.DescrizioneContoAnalitico;
                }
                newRiga.CodLineaProdotto = rigaDaSplittare.CodLineaProdotto;
                newRiga.SottoCDC = riga.CodSottoCdc;
                newRiga.CodUnitaBusiness = rigaDaSplittare.CodUnitaBusiness;
                newRiga.CodUnitaMisura = rigaDaSplittare.CodUnitaMisura;
                newRiga.Commento = rigaDaSplittare.Commento;
                newRiga.IdMovimentoAnalitico = rigaDaSplittare.IdMovimentoAnalitico;
                newRiga.LinkIdRigaPrimaNota = rigaDaSplittare.LinkIdRigaPrimaNota;
                newRiga.NrRiga = nextNrRiga++;               
                newRiga.Ore = rigaDaSplittare.Ore;
                newRiga.Quantita = rigaDaSplittare.Quantita;
                newRiga.LinkIdRiga = rigaDaSplittare.LinkIdRiga;
                newRiga.DataCompetenza = rigaDaSplittare.DataCompetenza;
                newRiga.CostoUnitario = rigaDaSplittare.CostoUnitario;
                newRiga.CodCausaleAnalitica = rigaDaSplittare.CodCausaleAnalitica;
                // Each model line takes its percentage of the total, and only in columns that were
                // non-zero on the source row. For example, a total of 200 at 30 percent gives 60.
                // There is no rounding, and no check that the percentages add up to 100.
                newRiga.CostoVB = (rigaDaSplittare.CostoVB == 0 ? 0 : totaleDaRipartire * riga.PercRiparto / 100);
                newRiga.RicavoVB = (rigaDaSplittare.RicavoVB == 0 ? 0 : totaleDaRipartire * riga.PercRiparto / 100);
                
                Entity.RigheMovimentoAnalitico.Add(newRiga);
            }
            // The source row is removed only after all replacement rows have been added, so the
            // split rows take the place of its amount.
            Entity.RigheMovimentoAnalitico.Remove(rigaDaSplittare);
        }
    }
}
