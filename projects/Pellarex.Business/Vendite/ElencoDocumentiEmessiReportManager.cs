/*
 * Holds the shared filter logic for the issued sales document list reports. Subclasses supply view
 * names through overridden properties such as mViewProprieta and mViewAnagrafica. After load, the
 * registry and property lookups are pointed at those views, four agent lookups are set to the
 * agent view, and the sub-job field is editable only when a job is set. Changing the job replaces
 * the sub-job with that job's default, or clears it. The sub-job browser is limited to the current
 * job. The second agent and both area manager lookups are editable only when the entity enables
 * agents on the header.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.Analitica;
using Pellarex.Operativi;

namespace Pellarex.Vendite
{
    public class ElencoDocumentiEmessiReportManager : ElencoDocumentoOperativoReportManager
    {
        public CodeControlDescriptor IdAgente { get; protected set; }
        public CodeControlDescriptor IdAgente2 { get; protected set; }
        public CodeControlDescriptor IdCapoArea1 { get; protected set; }
        public CodeControlDescriptor IdCapoArea2 { get; protected set; }

        protected override string mViewAnagrafica => "AnagraficaClienti";

        public new ElencoDocumentiEmessiReportEntity Entity => (ElencoDocumentiEmessiReportEntity)mEntity;
        public ElencoDocumentiEmessiReportManager() : base() { }

        public override void OnInit()
        {
            base.OnInit();
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The views are read after load, so an override that depends on entity data, as in the
            // offer report, sees the loaded values.
            IdAnagrafica.ViewName = mViewAnagrafica;
            Proprieta.ViewName = mViewProprieta;

            IdAgente.ViewName = "AnagraficaAgenti";
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgente2.ViewName = "AnagraficaAgenti";
            IdAgente2.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdCapoArea1.ViewName = "AnagraficaAgenti";
            IdCapoArea1.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdCapoArea2.ViewName = "AnagraficaAgenti";
            IdCapoArea2.BrowserStart = UIUtility.BrowserStartAnagrafiche;

            SottoCommessa.BrowserFilter = CodSottoCommessa_BrowserFilter;
            // Read-only while no job is chosen. OnDataChanged_Commessa keeps this in step after
            // every job change.
            SottoCommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);

            AbilitazioneAgentiInTesta();
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);
            switch (e.Property)
            {
                case "Commessa" : { OnDataChanged_Commessa(); break; }
                default:  break;
            }
        }

        /// <summary>
        /// Every job change overwrites the sub-job. A non-blank job is read through the server
        /// command and gives its default sub-job, or empty when it has none. A blank job clears the
        /// sub-job.
        /// </summary>
        private void OnDataChanged_Commessa()
        {
            SottoCommessa.IsReadOnly = String.IsNullOrWhiteSpace(Entity.Commessa);
            if (!String.IsNullOrWhiteSpace(Entity.Commessa))
            {
                Commessa commessa = AlbeTorAnalitica.GetCommessa(mServerCommand.AlbeTor, Entity.Commessa);
                if (!String.IsNullOrWhiteSpace(commessa.SottoCommessaDefault))
                {
                    Entity.Sottocommessa = commessa.SottoCommessaDefault;
                }
                else
                {
                    Entity.Sottocommessa = String.Empty;
                }
            }
            else
            {
                Entity.Sottocommessa = String.Empty;
            }
        }

        private void CodSottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!String.IsNullOrWhiteSpace(Entity.Commessa))
            {
                // When no job is set, no filter is added and every sub-job is listed.
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse", DataType.String, Operator.Equal, Entity.Commessa));
            }
        }

        private void AbilitazioneAgentiInTesta()
        {
            // The first agent stays editable; only the other three follow the header-agent flag.
            IdAgente2.IsReadOnly = !Entity.GestioneAgentiinTesta;
            IdCapoArea1.IsReadOnly = !Entity.GestioneAgentiinTesta;
            IdCapoArea2.IsReadOnly = !Entity.GestioneAgentiinTesta;
        }
    }
}
