/*
 * Editing rules and lookup filters for a quote's SAL rows and analytic rows, all driven by the
 * header in Entity. The BeforeDataEdit handlers run a series of checks and refuse an edit by
 * setting args.CancelMessage. The detail handlers fetch billing-plan detail rows for the current
 * SAL row from the server and write the user's result back into Entity. The browser filters narrow
 * lookups to the header's commessa and flags. ApplicaImposta adds VAT to unit values, and
 * AbilitaCampi locks header fields by status.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Linq;

using Pellarex.Analitica;
using Pellarex.Enum;
using Pellarex.EstroAF;

namespace Pellarex.Analitica
{
    public partial class PreventiviPerCommessaManager : PreventivazioneManagerBase
    {
        /// <summary>
        /// Decides whether a cell of a generic revenue analytic row may be edited. The checks do
        /// not return after setting CancelMessage, except one. A later matching check replaces an
        /// earlier message, so the user sees only the last refusal that applies. An empty
        /// args.CancelMessage lets the edit through.
        /// </summary>
        private void RigheMovimentoAnaliticoGenericoRicavo_BeforeDataEdit(BeforeDataEditArg args)
        {
            var currentItem = args.CurrentItem as RigaMovimentoAnaliticoPreventivo;

            // A Definitivo or Confermato quote locks rows tied to a SAL chapter (IdSAL != 0).
            // Adjustment rows (RigaRettifica) are still editable in those states.
            if ((Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
                && !currentItem.RigaRettifica && currentItem.IdSAL != 0)
            {
                args.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.", -1);
            }

            // A Definitivo quote that generates analytic entries needs a commessa on the header
            // before its rows can be touched.
            if (string.IsNullOrWhiteSpace(Entity.Commessa)
                    && Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo
                    && Entity.GeneraAnalitica)
            {
                args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire una Commessa sulla testa del Preventivo", -1);
            }

            // With no SAL chapter at all, rows cannot be edited. The lookups further down read
            // Entity.RigheSAL without a null check.
            if (Entity.RigheSAL == null || Entity.RigheSAL.Count == 0)
            {
                args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire almeno un capitolo di spesa", -1);
            }

            var currentRighaGenericoRicavo = args.CurrentItem as RigaMovimentoAnaliticoPreventivoGenericoRicavo;
            // Rows added by the procedure keep their amount, chapter and automatic flag. Other
            // columns of such rows stay editable.
            if (currentRighaGenericoRicavo.RigaAutomatica)
            {
                if (args.Property == nameof(RigaMovimentoAnaliticoPreventivoGenericoRicavo.RicavoVB)
                        || args.Property == nameof(RigaMovimentoAnaliticoPreventivoGenericoRicavo.IdSAL)
                        || args.Property == nameof(RigaMovimentoAnaliticoPreventivoGenericoRicavo.RigaAutomatica))
                {
                    args.CancelMessage = new TextItem("Impossibile modificare, la riga è stata aggiunta automaticamente dalla procedura.", -1);
                }
            }

            // Edits to IdSAL itself skip the chapter checks below, so a user can always pick a
            // chapter for a row that has none.
            if (args.Property != nameof(RigaMovimentoAnaliticoPreventivoGenericoRicavo.IdSAL))
            {
                if (currentRighaGenericoRicavo == null || currentRighaGenericoRicavo.IdSAL == 0)
                {
                    // A row without a chapter is only accepted when exactly one SAL row exists.
                    // That single chapter can then be assumed. With zero or several chapters the
                    // edit is refused and the method returns at once.
                    if (Entity.RigheSAL.Count != 1)
                    {
                        args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario indicare un capitolo di spesa", -1);
                        return;
                    }
                }

                int idRigaSAL = 0;
                // The implicit single chapter is looked up by IdRiga 1. For example, with IdSAL =
                // 0 and one SAL row, idRigaSAL becomes 1. With IdSAL = 3, chapter 3 is used
                // whatever the count.
                if (currentRighaGenericoRicavo.IdSAL == 0 && Entity.RigheSAL.Count == 1)
                {
                    idRigaSAL = 1;
                }
                else
                {
                    idRigaSAL = currentRighaGenericoRicavo.IdSAL;
                }

                var rigaSAL = Entity.RigheSAL.Where(a => a.IdRiga == idRigaSAL).FirstOrDefault();
                // The revenue amount can only be typed by hand when detailed revenue management is
                // on. The check applies only when the chapter resolved above actually exists.
                if (rigaSAL != null && !Entity.GestioneDettagliataRicavi && args.Property == nameof(RigaMovimentoAnaliticoPreventivoGenericoRicavo.RicavoVB))
                {
                    args.CancelMessage = new TextItem("Impossibile modificare, non è abilitata la Gestione Dettagliata Ricavi.", -1);
                }
            }
        }

        /// <summary>
        /// Edit checks for SAL chapter rows. As in the revenue handler, the last matching check
        /// sets the message. Here no check returns early.
        /// </summary>
        private void RigheSAL_BeforeDataEdit(BeforeDataEditArg args)
        {
            var currentItem = args.CurrentItem as RigaPreventivoSAL;

            // Saved chapter rows (IdPreventivo != 0) are frozen once the quote is Definitivo or
            // Confermato. New chapters and adjustment rows are still editable.
            if ((Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato)
                && !currentItem.RigaRettifica && currentItem.IdPreventivo != 0)
            {
                args.CancelMessage = new TextItem("Impossibile modificare, il Preventivo è in stato Definitivo/Confermato.", -1);
            }

            if (string.IsNullOrWhiteSpace(Entity.Commessa)
                    && Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo
                    && Entity.GeneraAnalitica)
            {
                args.CancelMessage = new TextItem("Per procedere all'inserimento è necessario inserire una Commessa sulla testa del Preventivo", -1);
            }

            // With detailed revenue management, revenue comes from the detail rows, so the markup
            // percentage cannot be edited on the chapter.
            if (Entity.GestioneDettagliataRicavi && args.Property == nameof(RigaPreventivoSAL.PercentualeRicarico))
            {
                args.CancelMessage = new TextItem("Impossibile modificare, è abilitata la gestione dettagliata dei ricavi.", -1);
            }
        }

        /// <summary>
        /// Prepares the input of the billing-plan detail for the current SAL row. Nothing is loaded
        /// when an earlier handler has already refused opening.
        /// </summary>
        private void RigheSAL_OnDetailGetEntity(OpenDetailArg arg)
        {
            var currentItem = this.RigheSAL.CurrentItem as RigaPreventivoSAL;
            if (arg.CancelMessage == null)
            {
                // The parameters come from the header together with the selected chapter. The
                // server then returns a DettaglioPianoFatturazioneEntity built from them.
                var paramEntity = Entity.GeneraParametriDettagli(currentItem);
                var detailEntity = this.mServerCommand.GetEntity<DettaglioPianoFatturazioneEntity>("DettaglioPianoFatturazione", paramEntity);
                arg.InputEntity = detailEntity;
            }
        }

        /// <summary>
        /// Receives what the detail returned on closing. Only a
        /// List&lt;RigaPreventivoPianoFatturazione&gt; is applied, and any other result, including
        /// null, leaves the quote unchanged.
        /// </summary>
        protected void RigheSAL_OnDetailClose(object result)
        {
            var currentItem = this.RigheSAL.CurrentItem as RigaPreventivoSAL;
            var righeInserite = result as System.Collections.Generic.List<RigaPreventivoPianoFatturazione>;
            if (righeInserite != null)
            {
                // The detail rows are merged into the current chapter through
                // RunWithoutNotification rather than by a direct call.
                RunWithoutNotification(() => Entity.AggiornaDettagli(currentItem, righeInserite));
            }
        }

        /// <summary>
        /// Sub-commessa lookup on SAL rows, limited to the header's commessa. With no commessa
        /// every row of ANAMatriceCommesse is offered.
        /// </summary>
        private void RigheSAL_SottocentroSottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// Quote typology lookup. Typologies must match each cost and revenue causal set on the
        /// header. An empty causal adds no condition.
        /// </summary>
        private void RigheSAL_TipologiaPreventivo_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.CodCausaleCommessaCosto))
            {
                arg.Filters.Add(new DataParameter("CodCausaleCosto", "CodCausaleCosto", "ANATipologiePreventivi", DataType.String, Operator.Equal, Entity.CodCausaleCommessaCosto));
            }

            if (!string.IsNullOrWhiteSpace(Entity.CodCausaleCommessaRicavo))
            {
                arg.Filters.Add(new DataParameter("CodCausaleRicavo", "CodCausaleRicavo", "ANATipologiePreventivi", DataType.String, Operator.Equal, Entity.CodCausaleCommessaRicavo));
            }

            // The typology must always have the same analytic-generation and detailed-revenue
            // flags as the header.
            arg.Filters.Add(new DataParameter("GeneraAnalitica", "GeneraAnalitica", "ANATipologiePreventivi", DataType.Boolean, Operator.Equal, Entity.GeneraAnalitica));
            arg.Filters.Add(new DataParameter("GestioneDettagliataRicavi", "GestioneDettagliataRicavi", "ANATipologiePreventivi", DataType.Boolean, Operator.Equal, Entity.GestioneDettagliataRicavi));
        }

        /// <summary>
        /// Finished product lookup, limited to production articles of type Prodotto that are not
        /// variant bases.
        /// </summary>
        private void RigheSAL_ProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = RigheSAL.CurrentItem as RigaPreventivoSAL;
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The forced pattern names the parameters by their first argument and combines
                // them with OR and AND. An article then passes when its validity end is on or
                // after the application date, or has no end, plus the type and base conditions.
                // Without date validity management no pattern is set and only the two later
                // filters apply.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND BaseVariante";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.Prodotto));
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));

        }

        /// <summary>
        /// Each of the Sottocommessa filter overrides below limits the lookup of its analytic grid
        /// to sub-commesse of the header's commessa. They add no filter when the header has no
        /// commessa.
        /// </summary>
        protected override void RigheMovimentoAnaliticoGenericoCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoGenericoCosto.CurrentItem as RigaMovimentoAnaliticoPreventivoGenericoCosto;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// Revenue counterpart of the generic cost filter above. It applies the same single
        /// commessa condition.
        /// </summary>
        protected override void RigheMovimentoAnaliticoGenericoRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoGenericoRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivoGenericoRicavo;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// Labour cost grid. It applies the same commessa condition on ANAMatriceCommesse.
        /// </summary>
        protected override void RigheMovimentoAnaliticoManodopera_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoManodopera.CurrentItem as RigaMovimentoAnaliticoPreventivoManodopera;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        protected override void RigheMovimentoAnaliticoManodoperaRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoManodoperaRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivoManodoperaRicavo;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// External labour grid. It follows the same rule, keyed on Entity.Commessa only.
        /// </summary>
        protected override void RigheMovimentoAnaliticoManodoperaEsterna_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoManodoperaEsterna.CurrentItem as RigaMovimentoAnaliticoPreventivoManodoperaEsterna;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        protected override void RigheMovimentoAnaliticoManodoperaEsternaRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoManodoperaEsternaRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivoManodoperaEsternaRicavo;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// Material cost grid. It uses the same commessa restriction.
        /// </summary>
        protected override void RigheMovimentoAnaliticoMaterialiCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoMaterialiCosto.CurrentItem as RigaMovimentoAnaliticoPreventivoMaterialiCosto;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        protected override void RigheMovimentoAnaliticoMaterialiRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoMaterialiRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivoMaterialiRicavo;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }


        /// <summary>
        /// Grids for detected materials. They follow the same rule for cost and for revenue.
        /// </summary>
        protected override void RigheMovimentoAnaliticoMaterialiRilevatiCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoMaterialiRilevatiCosto.CurrentItem as RigaMovimentoAnaliticoPreventivoMaterialiRilevatiCosto;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        protected override void RigheMovimentoAnaliticoMaterialiRilevatiRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoMaterialiRilevatiRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivoMaterialiRilevatiRicavo;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// Service grids for revenue and for cost. They use the same commessa condition.
        /// </summary>
        protected override void RigheMovimentoAnaliticoServiziRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoServiziRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivoServiziRicavo;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        protected override void RigheMovimentoAnaliticoServiziCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoServiziCosto.CurrentItem as RigaMovimentoAnaliticoPreventivoServiziCosto;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        /// <summary>
        /// Internal and external processing grids, cost and revenue. They use the same rule through
        /// to the last override.
        /// </summary>
        protected override void RigheMovimentoAnaliticoLavIntCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoLavIntCosto.CurrentItem as RigaMovimentoAnaliticoPreventivoLavInterneCosto;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        protected override void RigheMovimentoAnaliticoLavIntRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoLavIntRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivoLavInterneRicavo;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        protected override void RigheMovimentoAnaliticoLavEstCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoLavEstCosto.CurrentItem as RigaMovimentoAnaliticoPreventivoLavEsterneCosto;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        protected override void RigheMovimentoAnaliticoLavEstRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            var currentItem = this.RigheMovimentoAnaliticoLavEstRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivoLavEsterneRicavo;
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }


        /// <summary>
        /// Returns the unit value with VAT added when the quote is VAT-inclusive, otherwise
        /// unchanged. The rate comes from the SAL chapter of the analytic row identified by
        /// tipoArticolo and idRiga.
        /// </summary>
        protected override decimal ApplicaImposta(decimal valoreUnitario, TipoArticolo tipoArticolo, decimal idRiga)
        {
            if (Entity.PreventivoIvato)
            {
                //Recupera la lista righe per il tipo
                List<RigaMovimentoAnaliticoPreventivo> righeAnalitiche = null;
                // Only cost lists are searched. Machinery and internal processing share the
                // internal processing list.
                switch (tipoArticolo)
                {
                    case TipoArticolo.Articolo:
                        righeAnalitiche = Entity.RighePreventivoMaterialiCosto.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;

                    case TipoArticolo.Servizio:
                        righeAnalitiche = Entity.RighePreventivoServiziCosto.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;

                    case TipoArticolo.MACCHINARIO:
                    case TipoArticolo.LavorazioneInterna:
                        righeAnalitiche = Entity.RighePreventivoLavIntCosto.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;

                    case TipoArticolo.LavorazioneEsterna:
                        righeAnalitiche = Entity.RighePreventivoLavEstCosto.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;

                    case TipoArticolo.Manodopera:
                        righeAnalitiche = Entity.RighePreventivoManodopera.ToList<RigaMovimentoAnaliticoPreventivo>();
                        break;
                }

                decimal percentualeIva = 0;
                //Recupera il capitolo per riga documento materiale e SAL
                var riga = righeAnalitiche.Where(a => a.IdRiga == idRiga).FirstOrDefault();
                // Rows with CriterioValorizzazione equal to 1 are returned without tax. A row
                // missing from the list is also returned unchanged.
                if (riga != null && riga.CriterioValorizzazione != 1)
                {
                    var rigaSAL = Entity.RigheSAL.Where(a => a.IdRiga == riga.IdSAL).FirstOrDefault();
                    //Recupera la percentuale di imposta sulla riga SAL
                    if (rigaSAL != null)
                    {
                        // When the chapter is not found, percentualeIva stays 0 and CalcolaImposta
                        // is still called with that rate.
                        percentualeIva = rigaSAL.AliquotaIva;
                    }
                    //Effettua il calcolo dell'imposta
                    valoreUnitario = valoreUnitario + Entity.CambioEDI.ValutaBase.CalcolaImposta(valoreUnitario, percentualeIva);
                }

            }
            return valoreUnitario;
        }

        /// <summary>
        /// Runs after the base version, so its column and field settings are applied last.
        /// </summary>
        protected override void AbilitazioneCampiColonneGeneraAnalitica()
        {
            base.AbilitazioneCampiColonneGeneraAnalitica();
            // The sub-commessa column of the SAL grid is shown only when analytic entries are
            // generated and the Commesse module is licensed. In every other case it is hidden.
            if (Entity.GeneraAnalitica && LicenseHelper.IsEnabled(ModuliGestionali.Commesse))
            {
                RigheSAL.HiddenColumns.Remove("CodSottocommessa");
            }
            else
            {
                RigheSAL.HiddenColumns.Add("CodSottocommessa");
            }

            AbilitaCampi();
        }

        /// <summary>
        /// Sets the read-only state of the header fields from the quote's status and flags.
        /// </summary>
        private void AbilitaCampi()
        {
            // Confermato and Definitivo both count as closed for most fields.
            bool consuntivatoDefinitivo = (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Confermato || Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo);
            IdAnagrafica.IsReadOnly = consuntivatoDefinitivo;
            // Causals are also locked when the quote does not generate analytic entries.
            CodCausaleCosto.IsReadOnly = consuntivatoDefinitivo || !Entity.GeneraAnalitica;
            CodCausaleRicavo.IsReadOnly = consuntivatoDefinitivo || !Entity.GeneraAnalitica;
            // The commessa is locked only in Definitivo, not in Confermato. It also needs analytic
            // generation and a licensed Commesse module to be editable.
            CodCommessa.IsReadOnly = (Entity.StatoAvanzamento == StatoAvanzamentoPreventivo.Definitivo) || !Entity.GeneraAnalitica || !LicenseHelper.IsEnabled(ModuliGestionali.Commesse);
            CodPagamento.IsReadOnly = consuntivatoDefinitivo;
            CodClasse.IsReadOnly = consuntivatoDefinitivo;
            DatePreventivo.IsReadOnly = consuntivatoDefinitivo;
            NumeroPreventivo.IsReadOnly = consuntivatoDefinitivo;
            DichiarazioneIntenti.IsReadOnly = consuntivatoDefinitivo;
        }
    }
}
