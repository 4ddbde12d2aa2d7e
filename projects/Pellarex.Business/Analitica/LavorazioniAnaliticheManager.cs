/*
 * Drives the card holding the analytic settings of a processing. Four analytic-account lookups,
 * for cost and revenue on job and on cost center, share the user's account mask and a
 * validity-date filter. The external cost center and sub-center form a dependent pair. Choosing a
 * center unlocks the sub-center lookup, which is filtered to that center, and loads its default
 * sub-center from the server through mServerCommand. On each load, sections are shown or hidden by
 * article type and by the Fluida activity type.
 */
using Pellarex.EstroAF;
using System;
using Pellarex.Enum;
using Pellarex.Common;
using Pellarex.EstroAF.Core;
using Pellarex.Analitica;

namespace Pellarex.Analitica
{
    /// <summary>Classe di riferimento LavorazioniAnaliticheManager, corrisponde al BO uilogic.LavorazioniAnaliticheManager <br />
    /// Tabelle coinvolte:  LavorazioniAnalitiche</summary>
    public class LavorazioniAnaliticheManager : UIManagerBase
    {
        //INIT UI
        protected CardCommand mServerCommand;

        /// <summary>Controllo manuale di tipo Code - LavorazioneArticolo</summary>
        public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }

        /// <summary>Controllo manuale di tipo Code - LavorazioneArticolo</summary>
        public CodeControlDescriptor CentroDiCostoLavEst { get; protected set; }

        /// <summary>Controllo manuale di tipo Code - LavorazioneArticolo</summary>
        public CodeControlDescriptor SottocentroLavEst { get; protected set; }

        /// <summary>Controllo manuale di tipo Checkbox - LavorazioneArticolo</summary>
        public ControlDescriptor FlagFluida { get; protected set; }

        public CodeControlDescriptor ContoAnaliticoCommessaRicavo { get; protected set; }
        public CodeControlDescriptor ContoAnaliticoCdcRicavo { get; protected set; }

        public LavorazioniAnaliticheEntity Entity
        {
            get { return mEntity as LavorazioniAnaliticheEntity; }
        }

        public override void OnInit()
        {
            // Stored because OnDataChanged_CentroDiCostoLavEst uses its AlbeTor to read the chosen
            // cost center.
            mServerCommand = CreateCommand<CardCommand>();

            ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
            // The mask comes from the current user context; the same call is made for each of the
            // four account controls.
            ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessa.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCommessa.BrowserFilter = ContoAnalitico_BrowserFilter;

            ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdc.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCdc.BrowserFilter = ContoAnalitico_BrowserFilter;

            // The revenue pair is configured exactly like the cost pair, with job accounts on the
            // commessa view and cost-center accounts on the cdc view.
            ContoAnaliticoCommessaRicavo.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessaRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessaRicavo.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCommessaRicavo.BrowserFilter = ContoAnalitico_BrowserFilter;
            ContoAnaliticoCdcRicavo.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdcRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdcRicavo.BrowserStart = UIUtility.BrowserStartPDCA;
            ContoAnaliticoCdcRicavo.BrowserFilter = ContoAnalitico_BrowserFilter;

            CentroDiCostoLavEst.ViewName = "CentriCosto";
            SottocentroLavEst.ViewName = "SottoCentriDiCosto";
            // The sub-center browser depends on the chosen center; see
            // SottocentroLavEst_BrowserFilter.
            SottocentroLavEst.BrowserFilter = SottocentroLavEst_BrowserFilter;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // The hidden list is cleared on every load, so a section hidden for the previous
            // record does not stay hidden when the article type differs.
            DynamicContainers.HiddenContainers.Clear();
            // Service articles hide "Interne" and keep the external cost-center section, where the
            // sub-center stays locked until a center is set. Any other article type hides
            // "Esterne".
            if (Entity.TipologiaArticolo == TipoArticolo.Servizio)
            {
                DynamicContainers.HiddenContainers.Add("Interne");
                SottocentroLavEst.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCostoLavEst);
            }
            else
            {
                DynamicContainers.HiddenContainers.Add("Esterne");
            }
            // The Fluida section appears only for Fluida activities, and its flag stays editable
            // there until an IdFluida exists. For other activities the flag is always locked.
            if (Entity.TipoAttivitaFluida == TipoAttivitaFluida.Fluida)
            {
                DynamicContainers.HiddenContainers.Remove("Fluida");
                FlagFluida.IsReadOnly = !string.IsNullOrWhiteSpace(Entity.IdFluida);
            }
            else
            {
                DynamicContainers.HiddenContainers.Add("Fluida");
                FlagFluida.IsReadOnly = true;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "CentroDiCostoLavEst")
            {
                OnDataChanged_CentroDiCostoLavEst();
            }
        }

        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaDataFineValidita)
            {
                // The pattern joins the two named parameters below with OR. The browser then lists
                // accounts whose FineValidita is on or after the application date, or is null. An
                // account that expired before the application date is left out. Without
                // AbilitaDataFineValidita no filter is added.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "ANAPianoConti", DataType.Date, Operator.Equal, null));
            }
        }

        private void SottocentroLavEst_BrowserFilter(BrowserFilterArg arg)
        {
            // Limits sub-centers to the center-matrix rows of the selected center. When no center
            // is set, the control is already read-only.
            arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto", DataType.String, Operator.Equal, Entity.CentroDiCostoLavEst));
        }

        private void OnDataChanged_CentroDiCostoLavEst()
        {
            // Locks the sub-center whenever the center is emptied, mirroring the rule applied on
            // load for service articles.
            SottocentroLavEst.IsReadOnly = string.IsNullOrWhiteSpace(Entity.CentroDiCostoLavEst);
            if (!string.IsNullOrWhiteSpace(Entity.CentroDiCostoLavEst))
            {
                var cdc = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCostoLavEst);
                // The previous sub-center is always replaced. It becomes the center's default, or
                // empty when the center has none or the center itself was cleared.
                if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
                    Entity.SottocentroLavEst = cdc.SottoCentroDefault;
                else
                    Entity.SottocentroLavEst = string.Empty;
            }
            else
                Entity.SottocentroLavEst = string.Empty;
        }
    }
}
