/*
 * Prepares the form of a commission-report print. OnInit creates the report command and binds the
 * agent field to its view. Entity.StampaDaMenu decides on load whether the options can be edited,
 * and choosing letter format locks and clears the one-report-per-page option.
 */
using Pellarex.Common;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;

namespace Pellarex.Agenti
{
    public class RapportiProvvigioniManager : UIManagerBase
    {
        public RapportiProvvigioniManager() 
        {
        }

        protected ReportCommand mServerCommand;

        public RapportiProvvigioniEntity Entity
        {
            get { return mEntity as RapportiProvvigioniEntity; }
        }

        public ControlDescriptor StampaUnRapportoPerPagina { get; protected set; }
        public CodeControlDescriptor IdAnagrafica { get; protected set; }
        public ControlDescriptor StampaDaMenu { get; protected set; }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            IdAnagrafica.ViewName = "AnagraficaAgenti";
            IdAnagrafica.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }

        
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();

            // When the entity's StampaDaMenu is false, the menu flag, the one-report-per-page
            // option and the agent field all become read-only.
            StampaDaMenu.IsReadOnly = !Entity.StampaDaMenu;
            StampaUnRapportoPerPagina.IsReadOnly = !Entity.StampaDaMenu;
            IdAnagrafica.IsReadOnly = !Entity.StampaDaMenu;
        }

        protected override void OnDataChanged(DataChangedEventArgs e)
        {
            base.OnDataChanged(e);

            if (e.Property == "StampaInFormatoLettera")
            {
                // Read-only status simply mirrors StampaInFormatoLettera, so turning letter format
                // off makes the option editable again. Turning it on also forces the value to
                // false.
                StampaUnRapportoPerPagina.IsReadOnly = Entity.StampaInFormatoLettera;
                if (StampaUnRapportoPerPagina.IsReadOnly)
                {
                    Entity.StampaUnRapportoPerPagina = false;
                }
            }
        }
    }
}
