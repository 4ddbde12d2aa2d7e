/*
 * Holds one settable property for each reminder manager type. Nothing here creates or fills them.
 */
using Pellarex.EstroAF;

namespace Pellarex.Solleciti
{
    public class ManagerLocator
    {
        //moduli radice
        public CancellazioneSollecitiManager CancellazioneSolleciti { get; set; }
        public DettaglioScadenzeSollecitiManager DettaglioScadenzeSolleciti { get; set; }
        public ElencoSollecitiReportManager ElencoSollecitiReport { get; set; }
        public GenerazioneSollecitiDettaglioManager GenerazioneSollecitiDettaglio { get; set; }
        public GenerazioneSollecitiManager GenerazioneSolleciti { get; set; }
        public InvioMailSollecitiManager InvioMailSolleciti { get; set; }
        public LetteraSollecitoReportManager LetteraSollecitoReport { get; set; }
        public StampeSollecitiReportManager StampeSollecitiReport { get; set; }
        public TipologieSollecitiManager TipologieSolleciti { get; set; }
        public TipologieSollecitiReportManager TipologieSollecitiReport { get; set; }
    }
}
