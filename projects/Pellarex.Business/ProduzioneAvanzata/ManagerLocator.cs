/*
 * Gathers one settable reference for each production UI manager, so all of them can be reached
 * from a single object that creates none of them.
 */
namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Every property stays null until the caller assigns it.
    /// </summary>
    public class ManagerLocator
    {
        public MRPManager MRP { get; set; }
        public EsportaGanttManager EsportaGantt { get; set; }
        public ImportaGanttManager ImportaGantt { get; set; }
        public EsportaGanttControlloAvanzamentoProduzioneManager EsportaGanttControlloAvanzamentoProduzione { get; set; }
        public ControlloAvanzamentoProduzioneManager ControlloAvanzamentoProduzione { get; set; }
        public PianoProduzioneManager PianoProduzione { get; set; }
        public ComandoProduzioneManager ComandoProduzione { get; set; }
        public ControlloAvanzamentoFasiManager ControlloAvanzamentoFasi { get; set; }
        public CruscottoComandiProduzioneManager CruscottoComandiProduzione { get; set; }
        public ConfigurazioneConnettoreProduzioneManager ConfigurazioneConnettoreProduzione { get; set; }
    }
}
