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

        BudgetCdc = 13,

        CicloAttivoCopiaIncolla = 14,

        CicloPassivoCopiaIncolla = 15,

        MovimentoDiMagazzinoCopiaIncolla=16,

        SchemaBilancio = 17,

        PrelievoMateriali=18,

        Tutti = 20
    }
}
