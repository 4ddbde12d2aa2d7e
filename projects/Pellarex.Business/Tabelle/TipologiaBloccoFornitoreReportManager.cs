/*
 * Specialises the blocking-type report for suppliers, binding the inherited Codici picker to
 * TipologieBloccoFornitori after the base has created the report command.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.EstroAF;

    public class TipologiaBloccoFornitoreReportManager : TipologiaBloccoReportManager
    {
        public TipologiaBloccoFornitoreReportManager()
        {
        }

        public override void OnInit()
        {
            base.OnInit();
            this.Codici.ViewName = "TipologieBloccoFornitori";
        }

        /// <summary>
        /// Only forwards to the base load handling.
        /// </summary>
        protected override void OnDataLoaded()
        {
            base.OnDataLoaded();
        }
    }
}
