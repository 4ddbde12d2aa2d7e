/*
 * Drives the parameter form of the cost-deviation report. OnInit creates a ReportCommand and
 * attaches views and browser filters to the two lookups: articles are limited to semi-finished
 * items with a base bill of materials, and sub-orders to the current Commessa. OnDataLoaded and
 * OnDataChanged keep Sottocommessa read-only while Commessa is empty. Every Commessa change clears
 * the chosen Sottocommessa.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    public class AnalisiScostamentoCostiReportManager : CategorieArticoliRptManager
	{
        #region Membri Privati
        protected ReportCommand mServerCommand;
        #endregion

        #region Protected Properties

        /// <summary>
        /// Entità della form
        /// </summary>
        public AnalisiScostamentoCostiReportEntity Entity
        {
            // Uses as, so this returns null when mEntity holds another type.
            get { return mEntity as AnalisiScostamentoCostiReportEntity; }
        }
        #endregion

        #region Controlli

        /// <summary>
        /// Componente che rappresenta il codice del prodotto finito
        /// </summary>
        public CodeControlDescriptor CodiceArt
        {
            get;
            protected set;
        }

        public CodeControlDescriptor Sottocommessa
        {
            get;
            protected set;
        }
        #endregion

        #region Inizialization

        /// <summary>
        /// Inizalizzazione della form
        /// </summary>
        public override void OnInit()
        {
            base.OnInit();

            mServerCommand = CreateCommand<ReportCommand>();

            this.CodiceArt.ViewName = "AnagraficaSemilavorati1";
            CodiceArt.BrowserFilter = CodiceArt_BrowserFilter;

            Sottocommessa.ViewName = "Sottocommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // This is evaluated on load so that the lock matches a Commessa already present in the
            // loaded entity; later edits are handled in OnDataChanged.
            Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "Commessa")
            {
                this.Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
                // This is cleared on every Commessa change, including a switch to another
                // non-empty order, so no sub-order of the previous order survives.
                Entity.Sottocommessa = string.Empty;
            }
        }

        /// <summary>
        /// Funzione di filtro sui codici articolo
        /// </summary>
        /// <param name="arg">argomenti</param>
        private void CodiceArt_BrowserFilter(BrowserFilterArg arg)
        {
            // Two equality conditions on PRDSemilavoratiDistinta: TipoArticoloProduzione must be
            // Semilavorato and TipoDistinta must be DistintaBase.
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "PRDSemilavoratiDistinta", DataType.Int,
                Operator.Equal, TipoArticoloProduzione.Semilavorato));
            arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int,
                Operator.Equal, TipoDistintaBase.DistintaBase));
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // The CodCommessa condition is added only when Commessa has non-whitespace text.
            // Otherwise the browser receives no condition from this method and is not narrowed to
            // any order.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
			}
        }
        #endregion
    }
}
