/*
 * Specializes the mail-sending wizard for reminders. After the base init it points the extra
 * lookups at their views. When date validity is enabled, it limits the area-manager agent lookup
 * to agents still valid on the application date. It filters the template browser by an item name
 * chosen from IdTemplate and gates phase navigation on the wizard state and the negative outcome.
 */
using System;
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Solleciti
{
    public class InvioMailSollecitiManager : InvioMailManager
    {
        /// <summary>
        /// Hides the base Entity with the reminder type; it casts the same mEntity.
        /// </summary>
        public new InvioMailSollecitiEntity Entity
        {
            get { return (InvioMailSollecitiEntity)mEntity; }
        }

        public InvioMailSollecitiManager()
        { }

        #region PropertyForm

        public CodeControlDescriptor TipoSollecito { get; protected set; }

        public CodeControlDescriptor IdAgenteCapoArea { get; protected set; }

        public ModalControlDescriptor FincatoDefault { get; protected set; }

        #endregion

        public override void OnInit()
        {
            // Base init runs first. The ViewName assignments below then apply to IdAnagrafica and
            // CategoriaControparte, which this class inherits.
            base.OnInit();

            TipoSollecito.ViewName = StdViewNames.TipologieSolleciti;
            IdAnagrafica.ViewName = StdViewNames.AnagraficaClienti;
            CategoriaControparte.ViewName = StdViewNames.CategorieClienti;
            IdAgenteCapoArea.BrowserStart = UIUtility.BrowserStartAnagrafiche;
            IdAgenteCapoArea.BrowserFilter = IdAgenteCapoArea_BrowserFilter;
            IdAgenteCapoArea.ViewName = StdViewNames.AnagraficaAgenti;

            FincatoDefault.IsReadOnly = true;
        }

        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }

        protected override bool OnAllowAction(string action)
        {
            // PreviousPhase is blocked only in Esito. LastPhase is blocked in Esito, and in
            // ListaControllo it is allowed only when EsitoNegativo is null or empty. NextPhase
            // follows the ListaControllo rule. Everything else returns true without consulting the
            // base.
            switch (action)
            {
                case StdUIActionViewCommandStrings.PreviousPhase:
                    return Entity.CurrentState != InvioMailViewCommandStatesStrings.Esito;
                case StdUIActionViewCommandStrings.LastPhase:
                    switch (Entity.CurrentState)
                    {
                        case InvioMailViewCommandStatesStrings.Esito:
                            return false;
                        case InvioMailViewCommandStatesStrings.ListaControllo:
                            return Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty;
                    }
                    break;
                case StdUIActionViewCommandStrings.NextPhase:
                    if (Entity.CurrentState == InvioMailViewCommandStatesStrings.ListaControllo)
                        return Entity.EsitoNegativo == null || Entity.EsitoNegativo.Master.IsEmpty;
                    break;
            }
            return true;
        }



        private void IdAgenteCapoArea_BrowserFilter(BrowserFilterArg arg)
        {
            // ForceWherePattern ORs the two filters by name. An agent passes when FineValidita is
            // on or after the application date or is null, so open-ended agents stay listed. With
            // date validity off, no filter is added.
            if (Entity.AbilitaGestioneDateValidita)
            {
                arg.Filters.ForceWherePattern = "(FineValidita OR FineValiditaNulla)";
                arg.Filters.Add(new DataParameter("FineValidita", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.GreatEqual, UserContext.Current.DataApplicazione));
                arg.Filters.Add(new DataParameter("FineValiditaNulla", "FineValidita", "STDAnagraficaAgenti", DataType.Date, Operator.Equal, null));
            }
        }

        protected override void IdTemplate_BrowserFilter(BrowserFilterArg arg)
        {
            string Template = "";
            // IdTemplate 0 or 1 selects the Root item name, and any other id selects the letter
            // report name. The browser then shows only templates whose ItemName matches.
            if (Entity.IdTemplate == 0 || Entity.IdTemplate == 1)
            {
                Template = StdReportNames.Root;
            }
            else
            {
                Template = StdReportNames.RptLetteraSollecito;
            }
            arg.Filters.Add(new DataParameter(SysMailTemplateViewColumnsStrings.ItemName, "ItemName", StdViewNames.SysMailTemplateView, DataType.String, Operator.Equal, Template));
        }
    }
}
