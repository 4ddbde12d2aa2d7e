/*
 * Letter report manager: the parent's init creates the report command and the customer lookup,
 * then the agent lookup is pointed at the agents view.
 */
using Pellarex.EstroAF;
using Pellarex.Common;

namespace Pellarex.Solleciti
{
    public class LetteraSollecitoReportManager : StampeSollecitiReportManager
    {
        public LetteraSollecitoReportEntity Entity
        {
            get { return (LetteraSollecitoReportEntity)mEntity; }
        }

        public LetteraSollecitoReportManager()
        { }

        public CodeControlDescriptor IdAgente { get; protected set; }
        
        public override void OnInit()
        {
            // The base must run first so the report command and IdAnagrafica are set up.
            base.OnInit();

            //Utilizzo la logica di default uguale su tutti i moduli
            IdAgente.ViewName = StdViewNames.AnagraficaAgenti;
            IdAgente.BrowserStart = UIUtility.BrowserStartAnagrafiche;
        }
    }
}
