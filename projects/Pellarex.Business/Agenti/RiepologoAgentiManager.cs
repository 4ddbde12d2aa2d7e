/*
 * Prepares an agent-summary report form: OnInit creates the report command and binds the Agente
 * field to the AnagraficaAgenti view, starting its browser with UIUtility.BrowserStartAnagrafiche.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    public class RiepologoAgentiManager : UIManagerBase
    {
        public RiepologoAgentiManager() 
        {
        }

        public CodeControlDescriptor Agente { get; protected set; } 

        protected ReportCommand mServerCommand;

        public RiepilogoAgentiEntity Entity
        {
            get { return mEntity as RiepilogoAgentiEntity; }
        }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Agente.ViewName = "AnagraficaAgenti";
            Agente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }
    }
}
