/*
 * Prepares an agent-directory report form: OnInit creates the report command and binds the Agente
 * field to the AnagraficaAgenti view, starting its browser with UIUtility.BrowserStartAnagrafiche.
 */
using Pellarex.Common;
using Pellarex.EstroAF;

namespace Pellarex.Agenti
{
    public class RubricaAgentiManager : UIManagerBase
    {
        public RubricaAgentiManager() 
        {
        }

        protected ReportCommand mServerCommand;

        public RubricaAgentiEntity Entity
        {
            get { return mEntity as RubricaAgentiEntity; }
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
