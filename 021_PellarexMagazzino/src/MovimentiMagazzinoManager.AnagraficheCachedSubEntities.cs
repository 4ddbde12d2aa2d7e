namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager
    {
        /// <summary>
        /// Nomi delle entità chieste al server con GetEntity dal movimento. Ogni costante vale il proprio nome.
        /// </summary>
        public static class AnagraficheCachedSubEntities
        {
            public const string EsplosioneDistintaBaseMagazzino = "EsplosioneDistintaBaseMagazzino";
            public const string EsportazioneTemplateXls = "EsportazioneTemplateXls";
            public const string ImportazioneXlsMovimentoMagazzino = "ImportazioneXlsMovimentoMagazzino";
            public const string StampaEtichetteBarCodeDocumenti = "StampaEtichetteBarCodeDocumenti";
        }
    }
}
