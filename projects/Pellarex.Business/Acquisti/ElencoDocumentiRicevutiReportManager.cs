/*
 * Drives the filter screen of a received-documents report. OnInit binds the counterparty and
 * property lookups to their views and hooks a filter on the SottoCommessa browser. OnDataLoaded
 * and OnDataChanged keep the SottoCommessa field tied to Commessa. The field is locked while
 * Commessa is blank, and it is reset to the project's default whenever Commessa changes.
 */
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;

namespace Pellarex.Acquisti
{
    public class ElencoDocumentiRicevutiReportManager : ElencoDocumentoOperativoReportManager
    {

        /// <summary>
        /// OnInit reads this value to point IdAnagrafica at the supplier registry.
        /// </summary>
        protected override string mViewAnagrafica { get { return "AnagraficaFornitori"; } }
        public ElencoDocumentiRicevutiReportEntity Entity { get { return (ElencoDocumentiRicevutiReportEntity)mEntity; } }

        #region Metodi Base

        public override void OnInit()
        {
            base.OnInit();

            IdAnagrafica.ViewName = mViewAnagrafica;
            Proprieta.ViewName = mViewProprieta;

            // The filter is evaluated each time the browser opens, so it always uses the Commessa
            // value current at that moment.
            SottoCommessa.BrowserFilter = CodSottoCommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Sets only the read-only state on load, so a stored Sottocommessa keeps its value.
            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            switch (e.Property)
            {
                case "Commessa":
                    OnDataChanged_Commessa();
                    break;
            }
        }

        #endregion

        #region Metodi Privati

        /// <summary>
        /// Example: if Commessa becomes "C1" and that project's SottoCommessaDefault is "S1", the
        /// field is unlocked and Sottocommessa becomes "S1". If the project has no default, or
        /// Commessa is cleared, Sottocommessa becomes empty.
        /// </summary>
        private void OnDataChanged_Commessa()
        {
            SottoCommessa.IsReadOnly = string.IsNullOrWhiteSpace(Entity.Commessa);
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                var commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                if (!string.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = string.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = string.Empty;
            }
        }

        #endregion

        #region Eventi

        private void CodSottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            // With no Commessa, no filter is added and the browser lists every sub-project.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        #endregion
    }
}
