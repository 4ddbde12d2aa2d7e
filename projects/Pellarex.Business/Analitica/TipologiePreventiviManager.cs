/*
 * Drives the card that edits a tipologia preventivo (estimate type), on top of the shared
 * estimating manager. OnInit binds the finished-product picker to the article view and a filter.
 * OnDataLoaded, after every load, locks the type code once the record exists, sets which analytic
 * causali can be edited and gates GeneraAnalitica on a license module. Column setup hides the SAL,
 * job, sub-job and adjustment columns in every analytic row grid. The action hooks route one named
 * action and decide when it is allowed. Revenue-row presence and generic revenue rows are checked
 * or filled through the typed Entity.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Anagrafiche;
using Pellarex.Common;

namespace Pellarex.Analitica
{
    /// <summary>
    /// Relies on the base class for the row grids, the causale descriptors and GeneraAnalitica.
    /// This class only reconfigures them and adds the product and type-code controls.
    /// </summary>
    public class TipologiePreventiviManager : PreventivazioneManagerBase
    {

        #region Costruttori

        public TipologiePreventiviManager() : base()
        {

        }

        #endregion

        #region Properties

        /// <summary>
        /// This is an explicit cast of the shared mEntity. It throws if the manager holds another
        /// entity type, and it gives null if none is loaded.
        /// </summary>
        public TipologiePreventiviEntity Entity
        {
            get => (TipologiePreventiviEntity)mEntity;
        }

        public TextControlDescriptor CodTipologiaPreventivo { get; protected set; }

        public CodeControlDescriptor ProdottoFinito { get; protected set; }

        #endregion

        #region Event Handlers

        /// <summary>
        /// The base runs first so that the descriptors below exist before they are configured here.
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            // The picker reads the AnagraficaArticoli view. Its filter delegate is called when the
            // browser opens, so it sees the entity's current AbilitaGestioneDateValidita.
            this.ProdottoFinito.ViewName = "AnagraficaArticoli";
            this.ProdottoFinito.BrowserFilter = ProdottoFinito_BrowserFilter;
        }

        /// <summary>
        /// Runs after each load. All read-only flags are recomputed here, so they follow the
        /// record's state and not its previous one.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The type code can be typed only on a new record. Any loaded record, with a state
            // other than Added, keeps its code fixed.
            if (this.Entity.EntityState == CardEntityState.Added)
                this.CodTipologiaPreventivo.IsReadOnly = false;
            else
                this.CodTipologiaPreventivo.IsReadOnly = true;

            // The causale fields follow the loaded GeneraAnalitica value.
            this.AbilitazioneCampiColonneGeneraAnalitica();

            // This comes after the call above, so whatever that call did, the license result is
            // what stays on GeneraAnalitica. Without the CostiPrevisionali module the flag cannot
            // be changed.
            this.GeneraAnalitica.IsReadOnly = !LicenseHelper.IsEnabled(ModuliGestionali.CostiPrevisionali);

        }

        /// <summary>
        /// The base handles the action first. Then the action name is compared with the string that
        /// nameof gives, "EsplosioneDistintaBase".
        /// </summary>
        protected override void OnAction(string action)
        {
            base.OnAction(action);

            if (action == nameof(EsplosioneDistintaBase))
                EsplosioneDistintaBase();

        }

        protected override bool OnAllowAction(string action)
        {
            // Only this action name gets its own rule here. Every other name is decided by the
            // base.
            if (action == nameof(EsplosioneDistintaBase))
                return AbilitaEsplosioneDistintaBase();

            return base.OnAllowAction(action);
        }

        #endregion

        #region Metodi privati

        /// <summary>
        /// Runs the base setup, then adds column names to each grid's HiddenColumns. nameof keeps
        /// only the member name, so
        /// nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.IdSAL) is just "IdSAL".
        /// The row type in front of it does not change the string.
        /// </summary>
        protected override void ImpostaVisibilitaColonne()
        {
            base.ImpostaVisibilitaColonne();

            #region IdSAL
            // SAL id columns are hidden on all sixteen cost and revenue grids.
            RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto.IdSAL));
            RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo.IdSAL));
            RigheMovimentoAnaliticoManodopera.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodopera.IdSAL));
            RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo.IdSAL));
            RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna.IdSAL));
            RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo.IdSAL));
            RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.IdSAL));
            RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.IdSAL));
            RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto.IdSAL));
            RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo.IdSAL));
            RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto.IdSAL));
            RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo.IdSAL));
            RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto.IdSAL));
            RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo.IdSAL));
            RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.IdSAL));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.IdSAL));// Considero i materiali anche per servizi e materiali esterni
            #endregion

            #region DescrizioneSAL
            // SAL descriptions are hidden on the same sixteen grids.
            RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto.DescrizioneSAL));
            RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo.DescrizioneSAL));
            RigheMovimentoAnaliticoManodopera.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodopera.DescrizioneSAL));
            RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo.DescrizioneSAL));
            RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna.DescrizioneSAL));
            RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo.DescrizioneSAL));
            RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.DescrizioneSAL));
            RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.DescrizioneSAL));
            RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto.DescrizioneSAL));
            RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo.DescrizioneSAL));
            RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.DescrizioneSAL));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.DescrizioneSAL));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto.DescrizioneSAL));
            RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo.DescrizioneSAL));
            RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto.DescrizioneSAL));
            RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo.DescrizioneSAL));
            #endregion

            #region CodCommessa
            // Job code columns are hidden on every grid.
            RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto.CodCommessa));
            RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo.CodCommessa));
            RigheMovimentoAnaliticoManodopera.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodopera.CodCommessa));
            RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo.CodCommessa));
            RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna.CodCommessa));
            RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo.CodCommessa));
            RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.CodCommessa));
            RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.CodCommessa));
            RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto.CodCommessa));
            RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo.CodCommessa));
            RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.CodCommessa));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.CodCommessa));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto.CodCommessa));
            RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo.CodCommessa));
            RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto.CodCommessa));
            RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo.CodCommessa));
            #endregion

            #region CodSottocommessa
            // These are the sub-job code entries. Each grid gets the name that its line below
            // passes to nameof.
            RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto.CodSottocommessa));
            RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo.CodSottocommessa));
            RigheMovimentoAnaliticoManodopera.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodopera.CodSottocommessa));
            RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo.CodSottocommessa));
            RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna.CodSottocommessa));
            RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo.CodSottocommessa));
            RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.CodSottocommessa));
            RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.CodCommessa));
            RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto.CodSottocommessa));
            RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo.CodCommessa));
            RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.CodSottocommessa));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.CodCommessa));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto.CodSottocommessa));
            RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo.CodSottocommessa));
            RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto.CodSottocommessa));
            RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo.CodSottocommessa));
            #endregion

            #region RigaRettifica
            // The adjustment-row flag is hidden on all sixteen grids, servizi included.
            RigheMovimentoAnaliticoGenericoCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoCosto.RigaRettifica));
            RigheMovimentoAnaliticoGenericoRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoGenericoRicavo.RigaRettifica));
            RigheMovimentoAnaliticoManodopera.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodopera.RigaRettifica));
            RigheMovimentoAnaliticoManodoperaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaRicavo.RigaRettifica));
            RigheMovimentoAnaliticoManodoperaEsterna.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsterna.RigaRettifica));
            RigheMovimentoAnaliticoManodoperaEsternaRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoManodoperaEsternaRicavo.RigaRettifica));
            RigheMovimentoAnaliticoMaterialiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.RigaRettifica));
            RigheMovimentoAnaliticoMaterialiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.RigaRettifica));
            RigheMovimentoAnaliticoMaterialiRilevatiCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiCosto.RigaRettifica));
            RigheMovimentoAnaliticoMaterialiRilevatiRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRilevatiRicavo.RigaRettifica));
            RigheMovimentoAnaliticoServiziRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiRicavo.RigaRettifica));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoServiziCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoMaterialiCosto.RigaRettifica));// Considero i materiali anche per servizi e materiali esterni
            RigheMovimentoAnaliticoLavIntCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneCosto.RigaRettifica));
            RigheMovimentoAnaliticoLavIntRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavInterneRicavo.RigaRettifica));
            RigheMovimentoAnaliticoLavEstCosto.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneCosto.RigaRettifica));
            RigheMovimentoAnaliticoLavEstRicavo.HiddenColumns.Add(nameof(RigaMovimentoAnaliticoTipologiaPreventivoLavEsterneRicavo.RigaRettifica));
            #endregion
        }

        /// <summary>
        /// The base runs first, then both causali are made editable only when the entity has
        /// GeneraAnalitica set. With the flag false, cost and revenue causale are read-only.
        /// </summary>
        protected override void AbilitazioneCampiColonneGeneraAnalitica()
        {
            base.AbilitazioneCampiColonneGeneraAnalitica();

            CodCausaleCosto.IsReadOnly = !Entity.GeneraAnalitica;
            CodCausaleRicavo.IsReadOnly = !Entity.GeneraAnalitica;
        }

        /// <summary>
        /// Builds the finished-product browser filter. Each DataParameter name is referenced by the
        /// where pattern, so renaming one without renaming it there breaks the match.
        /// </summary>
        private void ProdottoFinito_BrowserFilter(BrowserFilterArg arg)
        {
            // With date validity on, a forced pattern keeps an article only if its FineValidita is
            // on or after the application date or is null, and it is a standard production type
            // and not a variant child. For example, an article whose end date falls before
            // DataApplicazione fails both date alternatives and is hidden. One with no end date
            // passes through FineValiditaNulla.
            if (Entity.AbilitaGestioneDateValidita)
            {
                // The pattern's names must match the four parameters added below. The type
                // parameter is named through nameof(TipoArticoloProduzione), which is
                // "TipoArticoloProduzione".
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla) AND TipoArticoloProduzione AND BaseVariante";
                //serve al filtro Data fine validità perchè il prodotto potrebbe non essere più valido
                arg.Filters.Add(new DataParameter("DataFineValidita", nameof(AnagraficaArticoliEntity.FineValidita), "MAGAnagraficaArticoli", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                //serve al filtro Data fine validità perchè il prodotto potrebbe non essere più valido
                arg.Filters.Add(new DataParameter("FineValiditaNulla", nameof(AnagraficaArticoliEntity.FineValidita), "MAGAnagraficaArticoli", DataType.Date, Operator.Equal, null));
            }

            //serve al filtro TipoArticoloProduzione perchè devono apparire solo i prodotti e non le confezioni
            arg.Filters.Add(new DataParameter(nameof(TipoArticoloProduzione), nameof(AnagraficaArticoliEntity.TipoArticoloProduzione), "MAGAnagraficaArticoli", DataType.Int, Operator.Equal, TipoArticoloProduzione.StandardEQL));

            //serve al filtro BaseVariante perchè devono apparire solo i padri delle varianti
            arg.Filters.Add(new DataParameter("BaseVariante", nameof(AnagraficaArticoliEntity.BaseVariante), "MAGAnagraficaArticoli", DataType.Boolean, Operator.Equal, false));

        }

        private void EsplosioneDistintaBase()
        {
        }

        /// <summary>
        /// The action is allowed only when a finished product is set and the entity's state is not
        /// None. A product code of null, "" or only spaces disables it.
        /// </summary>
        private bool AbilitaEsplosioneDistintaBase()
        {
            if (string.IsNullOrWhiteSpace(this.Entity.ProdottoFinito) || this.Entity.EntityState == CardEntityState.None)
                return false;

            return true;
        }

        /// <summary>
        /// Returns true as soon as any of the eight revenue row collections, from generic to
        /// external processing, holds at least one row. It returns false only when all eight are
        /// empty.
        /// </summary>
        protected override bool CheckModificaGestioneDettagliataRicavo()
        {
            // The || stops at the first non-empty collection, so the later Count properties are
            // not read.
            if (this.Entity.RighePreventivoGenericoRicavo.Count > 0 ||
               this.Entity.RighePreventivoManodoperaRic.Count > 0 ||
               this.Entity.RighePreventivoManodEsternaRic.Count > 0 ||
               this.Entity.RighePreventivoMaterialiRicavo.Count > 0 ||
               this.Entity.RighePreventivoMatRilevRicavo.Count > 0 ||
               this.Entity.RighePreventivoServiziRicavo.Count > 0 ||
               this.Entity.RighePreventivoLavIntRicavo.Count > 0 ||
               this.Entity.RighePreventivoLavEstRicavo.Count > 0)
                return true;

            return false;
        }

        /// <summary>
        /// The base fills the revenue row first. This manager then adds the entity's own handling
        /// for rows split on cost.
        /// </summary>
        protected override void SetRigaRicavoGenerico(RigaMovimentoAnaliticoPreventivo currentRow, Pellarex.Anagrafiche.Personale personale = null)
        {
            base.SetRigaRicavoGenerico(currentRow, personale);

            // Only rows whose TipoRipartizione is Costo are passed on to the entity. Other split
            // types keep just what the base set.
            if (currentRow.TipoRipartizione == TipoRipartoAnalitico.Costo)
                this.RunWithoutNotification(() =>
                {
                    // The entity's method is run inside RunWithoutNotification with the same row
                    // and optional staff member the base received.
                    this.Entity.SetRigaRicavoGenerico(currentRow, personale);
                });
        }

        #endregion
    }
}
