/*
 * Prepares an agent-commission report form: OnInit creates the report command and binds the Agente
 * field to the AnagraficaAgenti view, starting its browser with UIUtility.BrowserStartAnagrafiche.
 */
using Pellarex.Common;
using Pellarex.EstroAF;


namespace Pellarex.Agenti
{
    public class ProvvigioniAgenteManager : UIManagerBase
    {
        public ProvvigioniAgenteManager() 
        {
        }

        protected ReportCommand mServerCommand;

        public ProvvigioniAgenteEntity Entity
        {
            get { return mEntity as ProvvigioniAgenteEntity; }
        }

        public CodeControlDescriptor Agente { get; protected set; }


        public override void OnInit()
        {
            mServerCommand = CreateCommand<ReportCommand>();

            Agente.ViewName = "AnagraficaAgenti";
            Agente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }
    }
}
