/*
 * Builds the lookup filters that the analytic budget-movement screen applies when a user browses
 * for values in the cells of its cost and revenue row grids, and recalculates row amounts. Each
 * BrowserFilter handler reads the grid's current row or the header entity and adds DataParameter
 * conditions to the argument. Where it sets ForceWherePattern, the pattern combines those
 * parameters by their first-argument names with AND/OR. GetDefaultContoAnalitico proposes an
 * analytic account for a row. The AggiornaImporto chain writes the rounded amount to the cost or
 * revenue column and then asks the entity to recompute its totals.
 */
#region using

using System;

using CommonEntity;
using Pellarex.Common;
using Pellarex.Enum;



using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System.Data.SqlTypes;

#endregion using
namespace Pellarex.Analitica {
    public partial class PreventivazioneManagerBase : UIManagerBase {
        /// <summary>
        /// Limits the processing lookup for external-labour rows to the PRDFasi phases of the row's
        /// work centre; when the row has no work centre, no condition is added and every phase is
        /// offered.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoManodoperaEsterna_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = this.RigheMovimentoAnaliticoManodoperaEsterna.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CentroLavoro)) {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDFasi", DataType.String, Operator.Equal, currentRow.CentroLavoro));
            }
        }

        /// <summary>
        /// Article lookup: variant base articles are always excluded, and expired articles are also
        /// hidden when the header enables validity-date handling.
        /// </summary>
        protected virtual void RigheMovimentoAnalitico_ArticoloServizio_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.Add(new DataParameter("BaseVariante", "BaseVariante", "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));
            if (this.Entity.AbilitaGestioneDateValidita) {
                // The pattern is extended rather than overwritten so that conditions already
                // placed in ForceWherePattern still apply.
                if (string.IsNullOrWhiteSpace(arg.Filters.ForceWherePattern)) {
                    // The trailing space lets a later handler append "AND ..." directly. For
                    // example, an existing pattern "X " becomes "X AND BaseVariante AND
                    // (DataFineValidita OR FineValiditaNulla) ".
                    arg.Filters.ForceWherePattern = $"BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";
                } else {
                    arg.Filters.ForceWherePattern = $"{arg.Filters.ForceWherePattern}AND BaseVariante AND (DataFineValidita OR FineValiditaNulla) ";
                }
                // Two parameters target the same FineValidita column, so they carry distinct names
                // for the pattern to address. An article passes if its end date is on or after the
                // document's registration date, or if it has no end date.
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Same work-centre restriction as the external-labour grid, applied to the labour revenue
        /// rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoManodoperaRicavo_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = this.RigheMovimentoAnaliticoManodoperaRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CentroLavoro)) {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDFasi", DataType.String, Operator.Equal, currentRow.CentroLavoro));
            }
        }

        /// <summary>
        /// Same work-centre restriction, applied to the external-labour revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoManodoperaEsternaRicavo_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = this.RigheMovimentoAnaliticoManodoperaEsternaRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CentroLavoro)) {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDFasi", DataType.String, Operator.Equal, currentRow.CentroLavoro));
            }
        }

        /// <summary>
        /// Same work-centre restriction, applied to the internal-processing cost rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoLavIntCosto_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = this.RigheMovimentoAnaliticoLavIntCosto.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CentroLavoro)) {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDFasi", DataType.String, Operator.Equal, currentRow.CentroLavoro));
            }
        }

        /// <summary>
        /// Same work-centre restriction, applied to the internal-processing revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoLavIntRicavo_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = this.RigheMovimentoAnaliticoLavIntRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CentroLavoro)) {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDFasi", DataType.String, Operator.Equal, currentRow.CentroLavoro));
            }
        }

        /// <summary>
        /// Same work-centre restriction, applied to the external-processing cost rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoLavEstCosto_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = this.RigheMovimentoAnaliticoLavEstCosto.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CentroLavoro)) {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDFasi", DataType.String, Operator.Equal, currentRow.CentroLavoro));
            }
        }

        /// <summary>
        /// Same work-centre restriction, applied to the external-processing revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoLavEstRicavo_AnagraficaLavorazioni_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = this.RigheMovimentoAnaliticoLavEstRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CentroLavoro)) {
                arg.Filters.Add(new DataParameter("CodCentro", "CodCentro", "PRDFasi", DataType.String, Operator.Equal, currentRow.CentroLavoro));
            }
        }

        /// <summary>
        /// Offers only movement reasons flagged GeneraMovCom whose TipoRipartizione is Costo, so a
        /// cost reason cannot be picked from revenue values.
        /// </summary>
        private void CodCausaleCosto_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Costo));
        }

        /// <summary>
        /// Mirror of the cost-reason filter: reasons flagged GeneraMovCom whose TipoRipartizione is
        /// Ricavo.
        /// </summary>
        private void CodCausaleRicavo_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.Add(new DataParameter("GeneraMovimentoCommessa", "GeneraMovCom", "ANACausaliMovimenti", DataType.Boolean, Operator.Equal, true));
            arg.Filters.Add(new DataParameter("TipoRipartizione", "TipoRipartizione", "ANACausaliMovimenti", DataType.Int, Operator.Equal, TipoRipartoAnalitico.Ricavo));
        }

        /// <summary>
        /// With validity dates enabled, accounts whose end date is before the user context's
        /// DataApplicazione are hidden; accounts with no end date are kept. Unlike the article and
        /// supplier filters, this one uses that date and not the document's registration date.
        /// </summary>
        private void RigheMovimentoAnalitico_CodContoAnalitico_BrowserFilter(BrowserFilterArg arg) {
            if (Entity.AbilitaGestioneDateValidita) {
                // Assigns the pattern outright, replacing any pattern already in the argument
                // rather than appending to it.
                arg.Filters.ForceWherePattern = $"(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, Pellarex.EstroAF.UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Cost rows may pick only cost centres or jobs whose TipoRiparto is Costi or Entrambi. The
        /// OR pattern joins two equality parameters on the same column.
        /// </summary>
        private void RigheMovimentoAnaliticoCosto_CentroDiCostoCommessa_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.ForceWherePattern = $"(TipoRiparto OR TipoRipartoTutti)";
            arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Costi));
            arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
        }

        /// <summary>
        /// Revenue counterpart of the cost-centre filter: TipoRiparto must be Ricavi or Entrambi.
        /// </summary>
        private void RigheMovimentoAnaliticoRicavo_CentroDiCostoCommessa_BrowserFilter(BrowserFilterArg arg) {
            arg.Filters.ForceWherePattern = $"(TipoRiparto OR TipoRipartoTutti)";
            arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Ricavi));
            arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse", DataType.Int, Operator.Equal, TipoRipartoCdcCom.Entrambi));
        }

        /// <summary>
        /// Restricts the sub-job lookup to ANAMatriceCommesse entries of the job already set on the
        /// current generic cost row; with a blank job, all sub-jobs are listed.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoGenericoCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoGenericoCosto.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for generic revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoGenericoRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoGenericoRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for labour cost rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoManodopera_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoManodopera.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for labour revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoManodoperaRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoManodoperaRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for external-labour rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoManodoperaEsterna_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoManodoperaEsterna.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for external-labour revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoManodoperaEsternaRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoManodoperaEsternaRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for material cost rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoMaterialiCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoMaterialiCosto.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for material revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoMaterialiRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoMaterialiRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for cost rows of materials recorded on the job.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoMaterialiRilevatiCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoMaterialiRilevatiCosto.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for revenue rows of materials recorded on the job.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoMaterialiRilevatiRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoMaterialiRilevatiRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for service cost rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoServiziCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoServiziCosto.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for service revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoServiziRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoServiziRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for internal-processing cost rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoLavIntCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoLavIntCosto.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for internal-processing revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoLavIntRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoLavIntRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        protected virtual void RigheMovimentoAnaliticoManodopera_AfterDelete(AfterDeleteArg arg) {
        }

        protected virtual void RigheMovimentoAnaliticoManodoperaEsterna_AfterDelete(AfterDeleteArg arg) {
        }

        /// <summary>
        /// Same sub-job restriction, for external-processing cost rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoLavEstCosto_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoLavEstCosto.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Same sub-job restriction, for external-processing revenue rows.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoLavEstRicavo_Sottocommessa_BrowserFilter(BrowserFilterArg arg) {
            RigaMovimentoAnaliticoPreventivo currentRow = RigheMovimentoAnaliticoLavEstRicavo.CurrentItem as RigaMovimentoAnaliticoPreventivo;
            if (!string.IsNullOrWhiteSpace(currentRow.CodCommessa)) {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, currentRow.CodCommessa));
            }
        }

        /// <summary>
        /// Supplier lookup for cost rows: with validity dates enabled, a supplier is listed only if
        /// its FineValidita is on or after the document's registration date or is empty.
        /// </summary>
        private void RigheMovimentoAnaliticoCosto_RagioneSociale_BrowserFilter(BrowserFilterArg arg) {
            if (Entity.AbilitaGestioneDateValidita) {
                arg.Filters.ForceWherePattern = $"(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.GreatEqual, Entity.DataRegistrazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaFornitori", DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Deleting a revenue row can change whether detailed revenue handling may still be edited,
        /// so the read-only state is re-evaluated after each delete.
        /// </summary>
        protected virtual void RigheMovimentoAnaliticoRicavo_AfterDelete(AfterDeleteArg arg) {
            GestioneDettagliataRicavi.IsReadOnly = CheckModificaGestioneDettagliataRicavo();
        }


        /// <summary>
        /// Looks up a default analytic account for the row and copies its code and description onto
        /// the row. When the lookup is not valid, the row keeps its current account. The optional
        /// tipoArticolo is used only by the material, service and recorded-material branch.
        /// </summary>
        private void GetDefaultContoAnalitico(RigaMovimentoAnaliticoPreventivo currentRow, TipoArticolo? tipoArticolo = null) {
            string lavInternaOEsterna = String.Empty;
            // Chooses which processing code feeds the work-centre lookup. Internal processing and
            // labour use LavorazioneInterna; external processing and flat-rate external labour use
            // LavorazioneEsterna. Every other type leaves it empty.
            switch (currentRow.TipologiaMovimento) {
                case TipoMovimentoAnalitico.LavorazioneInterna:
                case TipoMovimentoAnalitico.Manodopera:
                    lavInternaOEsterna = currentRow.LavorazioneInterna;
                    break;
                case TipoMovimentoAnalitico.LavorazioneEsterna:
                case TipoMovimentoAnalitico.ManodoperaEsternaForfait:
                    lavInternaOEsterna = currentRow.LavorazioneEsterna;
                    break;
            }
            DefaultContoAnalitico def = null;
            // Article-driven movement types resolve the account by category and article; all
            // remaining types resolve it from work centre, processing, machine, worker and role.
            switch (currentRow.TipologiaMovimento) {
                case TipoMovimentoAnalitico.Materiale:
                case TipoMovimentoAnalitico.Servizio:
                case TipoMovimentoAnalitico.MaterialiRilevatiCommessa:
                    // Cost rows look the account up under the AcquistiContoTerzi register and
                    // revenue rows under Vendite. A missing tipoArticolo falls back to the enum's
                    // default value.
                    def = AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, string.Empty, TipoAnagraficaOperativa.Cliente, currentRow.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRegistro.AcquistiContoTerzi : TipoRegistro.Vendite,
                        string.Empty, 0, currentRow.CategoriaMerceologica, tipoArticolo ?? default, currentRow.Articolo);
                    break;
                case TipoMovimentoAnalitico.GenericoPostazioneDiLavoro:
                    // Same lookup as for materials, but the article type is forced to Lavorazione
                    // for workstation rows.
                    def = AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, string.Empty, TipoAnagraficaOperativa.Cliente, currentRow.TipoRipartizione == TipoRipartoAnalitico.Costo ? TipoRegistro.AcquistiContoTerzi : TipoRegistro.Vendite,
                        string.Empty, 0, currentRow.CategoriaMerceologica, TipoArticolo.Lavorazione, currentRow.Articolo);
                    break;
                default:
                    // Reached, for example, by a Manodopera row, which passes its
                    // LavorazioneInterna code as the processing argument along with its own
                    // movement type and split type.
                    def = AlbeTorCommon.GetDefaultContoAnaliticoCOM(mServerCommand.AlbeTor, currentRow.CentroLavoro, lavInternaOEsterna, currentRow.TipologiaMovimento, currentRow.AnagraficaLavorazioni, currentRow.Macchina, currentRow.Operaio, currentRow.Ruolo, currentRow.TipoRipartizione);
                    break;
            }
            // Dereferenced without a null check, so the lookup is expected to return an object
            // even when it finds no account, signalling that case through IsValid.
            if (def.IsValid) {
                currentRow.CodContoAnalitico = def.Conto;
                currentRow.DescrizioneContoAnalitico = def.Descrizione;
            }
        }

        /// <summary>
        /// Picks the quantity base for the amount. Internal processing, external processing and
        /// labour rows are priced on Ore; every other type, including flat-rate external labour, is
        /// priced on Quantita.
        /// </summary>
        private void AggiornaImportoDaValoreUnitario(RigaMovimentoAnaliticoPreventivo currentRow) {
            if (currentRow.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneInterna ||
                  currentRow.TipologiaMovimento == TipoMovimentoAnalitico.LavorazioneEsterna ||
                  currentRow.TipologiaMovimento == TipoMovimentoAnalitico.Manodopera) {
                AggiornaImportoDaOre(currentRow);
                return;
            }
            AggiornaImportoDaQuantita(currentRow);
        }

        private void AggiornaImportoDaQuantita(RigaMovimentoAnaliticoPreventivo currentRow) {
            // The amount is unit cost times quantity, rounded by the base currency. For example,
            // 2.5 × 3 gives 7.5 before rounding.
            AggiornaImporto(currentRow, Entity.CambioEDI.ValutaBase.Arrotonda(currentRow.CostoUnitario * currentRow.Quantita));
        }

        private void AggiornaImportoDaOre(RigaMovimentoAnaliticoPreventivo currentRow) {
            // Ore is converted to decimal and divided by 3600 after multiplying by the unit cost.
            // For example, a unit cost of 30 with Ore 5400 gives 30 × 5400 / 3600 = 45 before
            // rounding.
            AggiornaImporto(currentRow, Entity.CambioEDI.ValutaBase.Arrotonda(currentRow.CostoUnitario * (decimal)currentRow.Ore / 3600m));
        }

        /// <summary>
        /// Single write point for row amounts. Cost rows receive the value in CostoVB, and any
        /// other split type receives it in RicavoVB.
        /// </summary>
        private void AggiornaImporto(RigaMovimentoAnaliticoPreventivo currentRow, decimal importo) {
            if (currentRow.TipoRipartizione == TipoRipartoAnalitico.Costo) {
                currentRow.CostoVB = importo;
            } else {
                currentRow.RicavoVB = importo;
            }
            // Totals are recomputed on every amount change so the header stays consistent with its
            // rows; callers therefore need not call CalcolaTotali themselves.
            Entity.CalcolaTotali();
        }
    }
}
