/*
 * Drives the parameter form of the time-deviation report. The article lookup lists only
 * semi-finished items with a base bill of materials, and the sub-order lookup is narrowed to the
 * selected Commessa. Sottocommessa stays read-only while Commessa is empty, both after load and
 * after each edit, and changing Commessa empties Sottocommessa.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Enum;
using Pellarex.Common;

namespace Pellarex.Produzione
{
    public class AnalisiScostamentoTempiReportManager : CategorieArticoliRptManager
    {
        #region Membri Privati
        protected ReportCommand mServerCommand;
        #endregion

        #region Protected Properties

        /// <summary>
        /// Entità della form
        /// </summary>
        public AnalisiScostamentoTempiReportEntity Entity
        {
            // Uses as, so this is null if mEntity holds a different type.
            get { return mEntity as AnalisiScostamentoTempiReportEntity; }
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

            // Setting ViewName and BrowserFilter here, after base.OnInit, means every later browse
            // of these lookups uses these views and filters.
            this.CodiceArt.ViewName = "AnagraficaSemilavorati1";
            CodiceArt.BrowserFilter = CodiceArt_BrowserFilter;

            Sottocommessa.ViewName = "Sottocommesse";
            Sottocommessa.BrowserFilter = Sottocommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // This syncs the lock with the Commessa loaded into the entity; OnDataChanged keeps it
            // in sync afterwards.
            Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "Commessa")
            {
                this.Sottocommessa.IsReadOnly = string.IsNullOrEmpty(Entity.Commessa);
                // The sub-order is emptied on any Commessa change, even when the new value is not
                // empty, so it never points to the previous order.
                Entity.Sottocommessa = string.Empty;
            }
        }

        /// <summary>
        /// Funzione di filtro sui codici articolo
        /// </summary>
        /// <param name="arg">argomenti</param>
        private void CodiceArt_BrowserFilter(BrowserFilterArg arg)
        {
            // Rows of PRDSemilavoratiDistinta must have TipoArticoloProduzione equal to
            // Semilavorato and TipoDistinta equal to DistintaBase.
            arg.Filters.Add(new DataParameter("TipoArticoloProduzione", "TipoArticoloProduzione", "PRDSemilavoratiDistinta", DataType.Int,
                Operator.Equal, TipoArticoloProduzione.Semilavorato));
            arg.Filters.Add(new DataParameter("TipoDistinta", "TipoDistinta", "PRDSemilavoratiDistinta", DataType.Int,
                Operator.Equal, TipoDistintaBase.DistintaBase));
        }

        private void Sottocommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // With an empty or whitespace Commessa, no CodCommessa condition is added, and the
            // browser is not restricted to any order.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
				arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
			}
        }
        #endregion
    }
}
