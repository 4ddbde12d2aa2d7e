/*
 * Toggles the analytic-accounting columns on the budget manager's cost and revenue row grids,
 * deciding from the entity's GeneraAnalitica flag and the management-control license. The single
 * virtual method never changes a grid directly: it takes names out of each grid's HiddenColumns
 * list to show them, or puts them back to hide them, then calls ImpostaVisibilitaColonne once
 * after all lists are final. Each branch touches the same 14 grids and 82 column names, so running
 * it again after the flag or the license changes moves every one of those names across. Columns
 * not named here are left as they were.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Analitica
{
    public partial class PreventivazioneManagerBase : UIManagerBase
    {
        #region Metodi

        /// <summary>
        /// Abilitaizone/disabilitazione visualizzazione Analitca Righe in base al flag Genera Analitica sul BudgetPreventivo
        /// </summary>
        protected virtual void AbilitazioneCampiColonneGeneraAnalitica()
        {
            // Both conditions must hold. A budget that generates analytic entries still keeps
            // these columns hidden when the management reporting module is not licensed, and the
            // license is checked only when GeneraAnalitica is true. Each branch only edits the
            // HiddenColumns lists of the grids.
            if (Entity.GeneraAnalitica && LicenseHelper.IsEnabled(ModuliGestionali.ControlloDiGestione))
            {
                #region Costi
                // The generic, labour and external labour grids, cost and revenue alike, share
                // four analytic columns: account code, account description, job and sub-job. The
                // else branch adds back the same names per grid, so a column shown here must also
                // be listed there, or it would stay visible once the flag or the license is off.
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Remove("CodContoAnalitico");
                // Each call edits one name, so which names end up hidden does not depend on the
                // order of these four calls.
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Remove("CodSottocommessa");

                // Revenue grids get exactly the same columns as their cost counterparts; keep each
                // cost/revenue pair in step when changing either one.
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Remove("CodContoAnalitico");
                // CodLineaProdotto and CodUnitaBusiness are never named for the generic grids, so
                // this method leaves whatever state those two columns have there untouched.
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Remove("CodSottocommessa");

                // Labour rows, cost and revenue, take only the four shared columns.
                RigheMovimentoAnaliticoManodopera.HiddenColumns.Remove("CodContoAnalitico");
                // The labour cost grid carries no Costo suffix in its name;
                // RigheMovimentoAnaliticoManodoperaRicavo below is its revenue partner.
                RigheMovimentoAnaliticoManodopera.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoManodopera.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoManodopera.HiddenColumns.Remove("CodSottocommessa");
                // Example: if this grid's hidden list held the four analytic names plus an
                // unrelated column, after these calls only the unrelated column remains hidden.
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Remove("CodContoAnalitico");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Remove("CodSottocommessa");

                // External labour rows, cost and revenue, take only the four shared columns as
                // well.
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Remove("CodContoAnalitico");
                // Like the labour grids, the external labour pair gets no product-line,
                // business-unit or work-centre column from this method.
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Remove("CodSottocommessa");
                // Revenue side of external labour; its four calls mirror the cost grid just above,
                // one for one.
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Remove("CodContoAnalitico");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Remove("CodSottocommessa");

                // Materials, detected materials and services grids, cost and revenue, take six
                // columns: the four shared ones plus product line and business unit.
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Remove("CodContoAnalitico");
                // With six names, the materials cost grid shows two more analytic columns than any
                // labour grid once this branch runs.
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Remove("CodSottocommessa");
                // CodLineaProdotto and CodUnitaBusiness are named only for the materials, detected
                // materials and services grids; no other grid in this method touches them.
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Remove("CodUnitaBusiness");

                // The materials revenue grid repeats the cost grid's six names in the same order.
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Remove("CodContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Remove("CodSottocommessa");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Remove("CodUnitaBusiness");

                // Detected materials use the same six-column set as the materials grids above.
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Remove("CodContoAnalitico");
                // Detected materials cost grid, with six names as for materials.
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Remove("CodSottocommessa");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Remove("CodUnitaBusiness");

                // Detected materials revenue grid; together with the cost grid above, this pair
                // shows the same six columns.
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Remove("CodContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Remove("CodSottocommessa");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Remove("CodUnitaBusiness");

                // Services use the same six-column set as the materials grids.
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Remove("CodContoAnalitico");
                // Services take CodLineaProdotto and CodUnitaBusiness as well, unlike the labour
                // grids.
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Remove("CodSottocommessa");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Remove("CodUnitaBusiness");

                // Services revenue grid is the last of the three six-name pairs: 6 grids times 6
                // names gives 36 of the branch's 82 removals.
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Remove("CodContoAnalitico");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Remove("CodSottocommessa");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Remove("CodLineaProdotto");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Remove("CodUnitaBusiness");

                // Internal work grids take the four shared columns plus LavorazioneInterna. The
                // external work grids below take LavorazioneEsterna instead.
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Remove("CodContoAnalitico");
                // LavorazioneInterna is named for these two internal work grids only, so it stays
                // as it was on every other grid.
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Remove("CodSottocommessa");
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Remove("LavorazioneInterna");

                // Internal work revenue grid has five names matching the cost grid: 2 grids times
                // 5 gives 10 removals.
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Remove("CodContoAnalitico");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Remove("CodSottocommessa");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Remove("LavorazioneInterna");

                // External work, cost and revenue, take the shared four plus LavorazioneEsterna
                // and CentroLavoro.
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Remove("CodContoAnalitico");
                // External work cost grid has six names, and CentroLavoro appears nowhere else in
                // this method.
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Remove("CodSottocommessa");
                // LavorazioneEsterna is named only here and in the revenue grid below.
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Remove("LavorazioneEsterna");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Remove("CentroLavoro");

                // External work revenue grid closes the branch: 2 times 6 gives 12 removals,
                // bringing the total to 24 plus 36 plus 10 plus 12, which is 82.
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Remove("CodContoAnalitico");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Remove("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Remove("CodCommessa");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Remove("CodSottocommessa");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Remove("LavorazioneEsterna");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Remove("CentroLavoro");
                #endregion
            }
            else
            {
                #region Costi
                // This branch hides again, grid by grid, every name the branch above shows. Both
                // branches must list the same grids and columns so that switching GeneraAnalitica
                // or the license hides everything that was shown.
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add("CodContoAnalitico");
                // Add is the counterpart of the Remove calls above. This branch runs when
                // GeneraAnalitica is false, and also when it is true but IsEnabled returns false.
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add("CodSottocommessa");

                // Generic revenue grid hides the same four names as its cost grid.
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add("CodSottocommessa");

                // Labour cost grid; as in the branch above, it is the one without a Costo suffix.
                RigheMovimentoAnaliticoManodopera.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoManodopera.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoManodopera.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoManodopera.HiddenColumns.Add("CodSottocommessa");

                // Labour revenue grid, four names.
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add("CodSottocommessa");

                // External labour cost grid, four names; no work-centre column is added for it.
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add("CodSottocommessa");

                // External labour revenue grid closes the six four-name grids: 6 times 4 gives 24
                // additions.
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add("CodSottocommessa");

                // Materials, detected materials and services grids hide the same six columns they
                // show in the branch above.
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add("CodContoAnalitico");
                // Materials cost grid hides six names, including CodLineaProdotto and
                // CodUnitaBusiness.
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add("CodSottocommessa");
                // Example: after a call with the flag off, a later call with the flag on removes
                // this CodLineaProdotto again, so the column shows on the materials cost grid once
                // ImpostaVisibilitaColonne runs.
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add("CodUnitaBusiness");

                // Materials revenue grid, same six names.
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add("CodUnitaBusiness");

                // Detected materials cost grid, same six names.
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add("CodUnitaBusiness");

                // Detected materials revenue grid, same six names.
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add("CodUnitaBusiness");

                // Services cost grid, same six names.
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add("CodUnitaBusiness");

                // Services revenue grid ends the six-name pairs: 6 times 6 gives 36 additions.
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add("CodLineaProdotto");
                RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add("CodUnitaBusiness");

                // Internal and external work grids hide the columns for their own kind of work
                // besides the shared four.
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add("CodContoAnalitico");
                // Internal work cost grid hides LavorazioneInterna along with the shared four.
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add("LavorazioneInterna");

                // Internal work revenue grid, five names: 2 times 5 gives 10 additions.
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add("LavorazioneInterna");

                // External work cost grid hides LavorazioneEsterna and CentroLavoro besides the
                // shared four.
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add("LavorazioneEsterna");
                RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add("CentroLavoro");

                // External work revenue grid is the last of the branch; the additions also total
                // 82, matching the removals name for name.
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add("CodContoAnalitico");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add("DescrizioneContoAnalitico");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add("CodCommessa");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add("CodSottocommessa");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add("LavorazioneEsterna");
                RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add("CentroLavoro");
                #endregion
            }

            // This call runs on both paths, after the branch has finished editing the lists, so it
            // always sees the final hidden set for every grid.
            ImpostaVisibilitaColonne();
        } 

        #endregion
    }
}
