/*
 * Lists families of import schemas as fixed ints. Because Nessuno is -1, Enum.GetValues, which
 * orders values by their unsigned size, returns Nessuno after every other member.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is -1, so the default is Listino; 11, 12 and 19 are unused, and Tutti is 20.
    /// </summary>
    public enum TipoFamigliaSchemaImportazioneFile
    {
        Nessuno = -1,

        Listino = 0,

        CicloAttivo = 1,

        CicloPassivo = 2,

        MovimentoDiMagazzino = 3,

        InventarioDiMagazzino = 4,

        Contabile = 5,

        AnagraficaLead = 6,

        BarCode = 7,

        Budget = 8,

        Consolidati = 9,

        Scontrino = 10,

        /// <summary>
        /// BudgetCdc jumps from 10 to 13. Casting 11 or 12 gives a value that Enum.IsDefined
        /// rejects and that ToString prints as a bare number.
        /// </summary>
        BudgetCdc = 13,

        CicloAttivoCopiaIncolla = 14,

        CicloPassivoCopiaIncolla = 15,

        MovimentoDiMagazzinoCopiaIncolla=16,

        SchemaBilancio = 17,

        PrelievoMateriali=18,

        /// <summary>
        /// Tutti is 20, just past the unnamed 19, and from here the members run without gaps up to
        /// Prodotti = 54.
        /// </summary>
        Tutti = 20,
        OrdiniNCP = 21,
        PackList = 22,
        CausaliMagazzino = 23,
        Documento = 24,
        XLSFormatoLibero = 25,
        InventarioXls = 26,
        InventarioTXT = 27,
        /// <summary>
        /// The member named Default is 28. It is not default(TipoFamigliaSchemaImportazioneFile),
        /// which is Listino = 0.
        /// </summary>
        Default = 28,
        LavorazioniPrevisionaliXls = 29,
        LavorazioniPrevisionaliXml = 30,
        DocumentiXls = 31,
        DocumentiXml = 32,
        TestoPiano = 33,
        TestoCliFor = 34,
        TestoMovimenti = 35,
        Magnetto = 36,
        Magnex = 37,
        Nossis = 38,
        MagnettoFileMagazzino = 39,
        MagnettoFileDocumenti = 40,
        ControlliAccessi = 41,
        Addebiti_Accrediti = 42,
        FilePerArticoli = 43,
        FilePerDettagli = 44,
        Ordine = 45,
        OrdineAcquisto = 46,
        Ristampe = 47,
        OrdineMargineAcquisto = 48,
        OrdineMargine = 49,
        SchemaImportazioneContabileAnalitico = 50,
        OrdineSaluteAcquisto = 51,
        OrdineSalute = 52,
        SchemaImportazioneContabileSintetico = 53,
        Prodotti = 54
    }
}
