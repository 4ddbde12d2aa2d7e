/*
 * Holds the action names the movement manager checks, as compile-time constants. Because they are
 * const, each value is copied into every assembly that reads it when that assembly is built. A
 * changed value therefore reaches a caller only after that caller is rebuilt.
 */
namespace Pellarex.Magazzino
{
    public partial class MovimentiMagazzinoManager
    {
        /// <summary>
        /// Nomi delle azioni personalizzate del movimento (menu e tasti) gestite dal manager. Ogni costante vale il proprio nome.
        /// </summary>
        public static class CustomActions
        {
            public const string CMDistintaBase = "CMDistintaBase";
            public const string CMEsplodi = "CMEsplodi";
            public const string CMEsplosioneDistintaBase = "CMEsplosioneDistintaBase";
            public const string CMExportTemplateXls = "CMExportTemplateXls";
            public const string CMGenerazioneCodiciArticolo = "CMGenerazioneCodiciArticolo";
            public const string CMImplodi = "CMImplodi";
            public const string CMImplodiDistintaBase = "CMImplodiDistintaBase";
            public const string CMImportXls = "CMImportXls";
            public const string CMInfoArticolo = "CMInfoArticolo";
            public const string CMQuantitaLotti = "CMQuantitaLotti";
            public const string CMRicalcolaTotali = "CMRicalcolaTotali";
            public const string CMStampaEtichetteBarCodeDocumenti = "CMStampaEtichetteBarCodeDocumenti";
            public const string CMStampaEtichetteBarCodeDocumentiRighe = "CMStampaEtichetteBarCodeDocumentiRighe";
            /// <summary>
            /// This is the only name here without a CM or SK prefix, and it still holds its own
            /// name unchanged.
            /// </summary>
            public const string MovimentoAnaliticoCom = "MovimentoAnaliticoCom";
            public const string SKEsplosioneDistintaBase = "SKEsplosioneDistintaBase";
        }
    }
}
