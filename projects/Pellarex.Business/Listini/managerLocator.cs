/*
 * Groups one settable property per manager of the Listini area, so a single object can hand out
 * each of them. Nothing here creates or wires the managers, so each property stays null until some
 * other code assigns it.
 */
namespace Pellarex.Listini
{
    /// <summary>
    /// Plain auto-properties with public setters: a manager can be replaced or set back to null at
    /// any time, with no checks.
    /// </summary>
    public class ManagerLocator
    {
        public ArticoliListiniManager ArticoliListini { get; set; }
        public CategorieListiniManager CategorieListini { get; set; }
        public CategorieListiniReportManager CategorieListiniReport { get; set; }
        public ImportaListinoManager ImportaListino { get; set; }
        public ListinoManager Listino { get; set; }
        public ListinoQuantitaManager ListinoQuantita { get; set; }
        public ListinoReportManager ListinoReport { get; set; }
        public ListinoRigaInfoDettaglioManager ListinoRigaInfoDettaglio { get; set; }
        public PromozioneManager Promozione { get; set; }
        public VariazioneListiniManager VariazioneListini { get; set; }
        public ImportazioneListinoXlsManager ImportazioneListinoXls { get; set; }
        public SelezioneFileXlsListiniManager SelezioneFileXlsListini { get; set; }
        public DuplicaValiditaListinoManager DuplicaValiditaListino { get; set; }
        public ListinoXArticoloReportManager ListinoXArticoloReport { get; set; }
        public InvioMailListiniManager InvioMailListini { get; set; }

    }
}
