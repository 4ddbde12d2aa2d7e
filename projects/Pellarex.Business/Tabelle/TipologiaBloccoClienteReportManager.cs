/*
 * Specialises the blocking-type report for customers by binding the inherited Codici picker to
 * TipologieBloccoClienti.
 */
namespace Pellarex.Tabelle
{
    public class TipologiaBloccoClienteReportManager : TipologiaBloccoReportManager
    {
        public TipologiaBloccoClienteReportManager()
        {
        }

        public override void OnInit()
        {
            // The base call must come first because it creates the report command.
            base.OnInit();
            this.Codici.ViewName = "TipologieBloccoClienti";
        }
    }
}
