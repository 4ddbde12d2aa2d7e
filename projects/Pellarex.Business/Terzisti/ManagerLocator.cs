namespace Pellarex.Terzisti
{
    /// <summary>
    /// Classe che espone tutti i manager del namespace
    /// </summary>
    public class ManagerLocator
    {

        /// <summary>
        /// OrdineDiLavorazione
        /// </summary>
        public OrdineDiLavorazioneManager OrdineDiLavorazione { get; set; }

        /// <summary>
        /// Riferimento al manager relativo a PrelievoMaterialiTerzista
        /// </summary>
        public PrelievoMaterialiTerzistaManager PrelievoMaterialiTerzista { get; set; }

        /// <summary>
        /// Riferimento al manager relativo a SituazioneContoLavoro
        /// </summary>
        public SituazioneContoLavoroManager SituazioneContoLavoro { get; set; }

        /// <summary>
        /// Riferimento al manager relativo a SituazioneOrdiniLavorazione
        /// </summary>
        public SituazioneOrdiniLavorazioneManager SituazioneOrdiniLavorazione { get; set; }

        /// <summary>
        /// Riferimento al manager relativo a GenerazioneDdtEmessiAFornitoreDaPackingList
        /// </summary>
        public GenerazioneDdtEmessiAFornitoreDaPackingListManager GenerazioneDdtEmessiAFornitoreDaPackingList { get; set; }

    }
}
