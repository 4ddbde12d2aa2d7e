/*
 * Drives the filter screen of a report that lists orders from invoices and DDTs. It has article,
 * document number, date and supplier range fields on top of the shared order-print filters.
 * SottoCommessa follows Commessa: the field is locked while Commessa is blank, each Commessa
 * change loads that project and copies its default SottoCommessa, and the SottoCommessa browser is
 * filtered to the chosen Commessa.
 */
using Pellarex.Analitica;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Operativi;
using System;

namespace Pellarex.Acquisti
{
    public class ElencoOrdiniDaFattureDdtReportManager : StampeOrdiniOperativiManager
    {

        /// <summary>
        /// Declared in this class and assigned in OnInit; the project lookup in
        /// OnDataChanged_Commessa goes through it.
        /// </summary>
        protected ReportCommand mServerCommand;

        #region Metodi Private & Generali

        public ElencoOrdiniDaFattureDdtReportManager() : base()
        {
        }

        #endregion

        #region Metodi AF

        public ElencoOrdiniDaFattureDdtReportEntity Entity { get { return mEntity as ElencoOrdiniDaFattureDdtReportEntity; } }

        /// <summary>
        /// Paired range bounds for articles (below), document numbers and document dates; this
        /// class binds views only for the article pair and RagioneSociale.
        /// </summary>
        public CodeControlDescriptor ArticoloDa { get; protected set; }
        public CodeControlDescriptor ArticoloA { get; protected set; }

        public ControlDescriptor DaNumeroDocumento { get; protected set; }
        public ControlDescriptor ANumeroDocumento { get; protected set; }

        public DateControlDescriptor DaDataDocumento { get; protected set; }
        public DateControlDescriptor ADataDocumento { get; protected set; }

        public CodeControlDescriptor RagioneSociale { get; protected set; }


        public override void OnInit()
        {
            base.OnInit();

            // OnDataChanged_Commessa reads the project through this command's AlbeTor, so the
            // command must exist before the first data change.
            mServerCommand = CreateCommand<ReportCommand>();

            ArticoloDa.ViewName = "AnagraficaArticoli";
            ArticoloA.ViewName = "AnagraficaArticoli";
            RagioneSociale.ViewName = "AnagraficaFornitori";

            // The filter is read when the browser opens, so it uses the Commessa value current at
            // that time.
            SottoCommessa.BrowserFilter = CodSottoCommessa_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // Only the lock state is set on load; a stored Sottocommessa is left as is.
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
        /// Example: setting Commessa to "C1", whose SottoCommessaDefault is "S1", unlocks the field
        /// and fills in "S1". A blank Commessa or a project without a default leaves Sottocommessa
        /// empty.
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
            // A blank Commessa adds no filter, so every sub-project is offered.
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        #endregion

    }
}
