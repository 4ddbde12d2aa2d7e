/*
 * Configures the work-centre card. OnInit binds each lookup descriptor to its browse view, and for
 * some lookups also an account mask and a filter callback. The filter callbacks read the current
 * Entity each time they run, so the offered choices follow what the user has already entered. The
 * cost centre drives the sub-centre: OnDataLoaded and OnDataChanged keep the sub-centre control
 * read-only while no cost centre is set, and a change of cost centre overwrites Sottocentro with
 * that centre's default or an empty string.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using Pellarex.Common;
using Pellarex.Analitica;

namespace Pellarex.Tabelle
{
    /// <summary>
    /// Manager per la gestione dei CentriLavoroManager
    /// </summary>
    public class CentriLavoroManager : UIManagerBase
    {
        /// <summary>
        /// Entità gestita
        /// </summary>
        public CentriLavoroEntity Entity
        {
            // The as cast returns null instead of throwing when mEntity holds a different type.
            get { return mEntity as CentriLavoroEntity; }
        }

        #region Dichiarazione di proprietà
        /// <summary>
        /// Descrittore sotto centro di costo
        /// </summary>
        public CodeControlDescriptor SottocentroDiCosto { get; protected set; }

        /// <summary>
        /// Descrittore conto analitico
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCommessa { get; protected set; }

        /// <summary>
        /// Descrittore conto analitico
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCdc { get; protected set; }

        /// <summary>
        /// Descrittore conto analitico
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCommessaRicavo { get; protected set; }

        /// <summary>
        /// Descrittore conto analitico
        /// </summary>
        public CodeControlDescriptor ContoAnaliticoCdcRicavo { get; protected set; }

        /// <summary>
        /// Descrittore commessa
        /// </summary>
        public CodeControlDescriptor Commessa { get; protected set; }

        /// <summary>
        /// Descrittore Sotto commessa
        /// </summary>
        public CodeControlDescriptor SottoCommessa { get; protected set; }

        /// <summary>
        /// Descrittore Causale analitica
        /// </summary>
        public CodeControlDescriptor CausaleAnalitica { get; protected set; }

        /// <summary>
        /// Descrittore Livello ispezione
        /// </summary>
        public CodeControlDescriptor LivelloIspezione { get; protected set; }

        /// <summary>
        /// Descrittore Personale
        /// </summary>
        public CodeControlDescriptor Personale { get; protected set; }
        #endregion

        /// <summary>
        /// Server command created in OnInit; in this class it is used only for the cost-centre
        /// lookup in OnDataChanged_CentroDiCosto.
        /// </summary>
        protected CardCommand mServerCommand;
        public override void OnInit()
        {
            // The command supplies the AlbeTor that OnDataChanged_CentroDiCosto uses to read
            // the cost centre, so it must be created before any data change is handled.
            mServerCommand = CreateCommand<CardCommand>();

            #region Definizione dei Descrittori dei controlli
            // OnInit dereferences every descriptor, so all of them must already be assigned when
            // it runs; the sub-centre browser is narrowed to the current cost centre by
            // SottocentroDiCosto_BrowserFilter.
            SottocentroDiCosto.ViewName = "SottoCentriDiCosto";
            SottocentroDiCosto.BrowserFilter = new Action<BrowserFilterArg>(SottocentroDiCosto_BrowserFilter);

            // The four analytic-account lookups come in cost and revenue pairs: the Commessa pair
            // browses the commessa view and the Cdc pair the cost-centre view, and all four take
            // the user's analytic-account mask and share one validity-date filter.
            ContoAnaliticoCommessa.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessa.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessa.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            ContoAnaliticoCommessa.BrowserFilter = new Action<BrowserFilterArg>(ContoAnalitico_BrowserFilter);

            ContoAnaliticoCdc.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdc.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdc.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            ContoAnaliticoCdc.BrowserFilter = new Action<BrowserFilterArg>(ContoAnalitico_BrowserFilter);

            ContoAnaliticoCommessaRicavo.ViewName = "PianoContiAnaliticoSottCom";
            ContoAnaliticoCommessaRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCommessaRicavo.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            ContoAnaliticoCommessaRicavo.BrowserFilter = new Action<BrowserFilterArg>(ContoAnalitico_BrowserFilter);

            ContoAnaliticoCdcRicavo.ViewName = "PianoContiAnaliticoSottCdc";
            ContoAnaliticoCdcRicavo.Mask = CurrentUserContext.MaskContoAnalitica(UserContext.Current);
            ContoAnaliticoCdcRicavo.BrowserStart = new Action<BrowserStartArg>(UIUtility.BrowserStartPDCA);
            ContoAnaliticoCdcRicavo.BrowserFilter = new Action<BrowserFilterArg>(ContoAnalitico_BrowserFilter);

            LivelloIspezione.ViewName = "LivelloIspezione";

            Commessa.ViewName = "Commesse";
            Commessa.BrowserFilter = new Action<BrowserFilterArg>(Commessa_BrowserFilter);

            SottoCommessa.ViewName = "SottoCommesse";
            SottoCommessa.BrowserFilter = new Action<BrowserFilterArg>(SottoCommessa_BrowserFilter);

            CausaleAnalitica.ViewName = "CausaliAnaMovCommesse";

            Personale.ViewName = "Operai";
            Personale.BrowserFilter = new Action<BrowserFilterArg>(Personale_BrowserFilter);
            #endregion
        }

        /// <summary>
        /// Applies only the read-only rule on load and leaves Sottocentro untouched, so a stored
        /// sub-centre is not replaced by the cost centre's default.
        /// </summary>
        protected override void OnDataLoaded()
        {
            SottocentroDiCosto.IsReadOnly = String.IsNullOrWhiteSpace(Entity.CentroDiCosto);
        }

        /// <summary>
        /// Re-derives Sottocentro whenever the cost centre changes: a blank or whitespace code
        /// locks the control and clears Sottocentro; otherwise the centre is fetched and its
        /// SottoCentroDefault is copied, or an empty string if that default is blank. Example:
        /// choosing a centre whose default is blank still empties any sub-centre entered earlier.
        /// </summary>
        private void OnDataChanged_CentroDiCosto()
        {
            SottocentroDiCosto.IsReadOnly = String.IsNullOrWhiteSpace(Entity.CentroDiCosto);
            if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
            {
                CentroDiCosto cdc = AlbeTorAnalitica.GetCentroDiCosto(mServerCommand.AlbeTor, Entity.CentroDiCosto);
                if (!string.IsNullOrWhiteSpace(cdc.SottoCentroDefault))
                {
                    Entity.Sottocentro = cdc.SottoCentroDefault;
                }
                else
                {
                    Entity.Sottocentro = String.Empty;
                }
            }
            else
            {
                Entity.Sottocentro = String.Empty;
            }
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            // Base handling runs first; only a change to the CentroDiCosto property triggers the
            // sub-centre update here.
            base.OnDataChanged(e);
            if (e.Property == "CentroDiCosto")
            {
                OnDataChanged_CentroDiCosto();
            }            
        }

        /// <summary>
        /// Offers only operators whose Disattivo flag equals false.
        /// </summary>
        private void Personale_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.Add(new DataParameter("NotDisattivo", "Disattivo", "PRDOperai"
                , DataType.Boolean, Operator.Equal, false));
        }

        /// <summary>
        /// With a cost centre set, only sub-centres matched to that code are listed; with none, no
        /// filter is added, though the control is then read-only.
        /// </summary>
        private void SottocentroDiCosto_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.CentroDiCosto))
            {
                arg.Filters.Add(new DataParameter("CodCdc", "CodCdc", "ANAMatriceCentriCosto"
                    , DataType.String, Operator.Equal, Entity.CentroDiCosto));
            }
        }

        /// <summary>
        /// Shared by all four analytic-account lookups; adds nothing unless AbilitaDataFineValidita
        /// is set on the entity.
        /// </summary>
        private void ContoAnalitico_BrowserFilter(BrowserFilterArg arg)
        {
            if (Entity.AbilitaDataFineValidita)
            {
                // The pattern joins the two parameters by name with OR, so an account qualifies if
                // its FineValidita is on or after the application date or is null; for example, an
                // account ending the day before the application date is hidden, while one with no
                // end date is kept.
                arg.Filters.ForceWherePattern = "(DataFineValidita OR DataFineValiditaNulla)";
                arg.Filters.Add(new DataParameter("DataFineValidita", "FineValidita", "ANAPianoConti"
                    , DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("DataFineValiditaNulla", "FineValidita", "ANAPianoConti"
                    , DataType.Date, Operator.Equal, null));
            }
        }

        /// <summary>
        /// Always filters, offering only commesse whose TipoRiparto is Costi or Entrambi, the two
        /// parameters being joined by OR through the pattern.
        /// </summary>
        private void Commessa_BrowserFilter(BrowserFilterArg arg)
        {
            arg.Filters.ForceWherePattern = "(TipoRiparto OR TipoRipartoTutti)";
            arg.Filters.Add(new DataParameter("TipoRiparto", "TipoRiparto", "ANACommesse"
                , DataType.Int, Operator.Equal, Enum.TipoRipartoCdcCom.Costi));
            arg.Filters.Add(new DataParameter("TipoRipartoTutti", "TipoRiparto", "ANACommesse"
                , DataType.Int, Operator.Equal, Enum.TipoRipartoCdcCom.Entrambi));
        }

        /// <summary>
        /// Lists only sub-commesse matched to the entity's Commessa; with no Commessa set, this
        /// callback adds no filter.
        /// </summary>
        private void SottoCommessa_BrowserFilter(BrowserFilterArg arg)
        {
            if (!string.IsNullOrWhiteSpace(Entity.Commessa))
            {
                arg.Filters.Add(new DataParameter("CodCommessa", "CodCommessa", "ANAMatriceCommesse"
                    , DataType.String, Operator.Equal, Entity.Commessa));
            }
        }
    }
}
