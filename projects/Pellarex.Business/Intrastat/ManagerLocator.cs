/*
 * Groups the Intrastat screen managers as settable properties, one per manager, so a caller can
 * reach each of them through one object; it holds no logic.
 */
using Pellarex.EstroAF.Factories;

namespace Pellarex.Intrastat
{
    public class ManagerLocator
    {
        public GenerazioneFileIntrastatManager GenerazioneFileIntrastat { get; set; }
        public GestioneManualeIntrastatManager GestioneManualeIntrastat { get; set; }
        public IntrastatManager Intrastat { get; set; }
        public ListaElenchiIntrastatManager ListaElenchiIntrastat { get; set; }
        public StatoStampeIntrastatAcquistiManager StatoStampeIntrastatAcquisti { get; set; }
        public StatoStampeIntrastatCessioniManager StatoStampeIntrastatCessioni { get; set; }
        public StatoStampeIntrastatManager StatoStampeIntrastat { get; set; }
    }
}
