/*
 * Specialises the shared delivered/received screen manager for the sales side, pointing its
 * counterpart and shipping-address lookups at customer data and adding an agent lookup.
 */
using Pellarex.EstroAF;
using Pellarex.Analitica;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.Factories;
using Pellarex;
using Pellarex.Common;
using Pellarex.Enum;

namespace Pellarex.Vendite
{
    public class ConsegnatoManager : Operativi.ConsegnatoRicevutoManager
    {        
        
        public ConsegnatoManager()
        { 
        }

        public ConsegnatoEntity Entity
        {
            get
            {
                return mEntity as ConsegnatoEntity;
            }
        }

        public CodeControlDescriptor Agente { get; protected set; }

        public override void OnInit()
        {
            // Base initialisation runs first, so the view names set below replace whatever it
            // assigned instead of being replaced by it; the agent lookup also reuses the browser
            // start routine of the registry lookups.
            base.OnInit();
            mServerCommand = CreateCommand<ReportCommand>();
            IdAnagrafica.ViewName = ViewNames.AnagraficaClienti;
            IndirizzoSpedizioneMerce.ViewName = ViewNames.AnagraficaIndirizziClienti;
            Agente.ViewName = ViewNames.AnagraficaAgenti;
            Agente.BrowserStart = Pellarex.Common.UIUtility.BrowserStartAnagrafiche;
        }
    }
}
