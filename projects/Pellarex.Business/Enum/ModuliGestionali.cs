namespace Pellarex.Enum
{
    /// <summary>
    /// Moduli gestionali soggetti a licenza, checked with LicenseHelper.IsEnabled. Each value is
    /// the module's 1-based position in the licence module string (ModuleInfo, built by
    /// LicenseReader.GetModuleInfo from each Module's Pos, 100 positions), read by
    /// IUserContext.IsModuleActive. LicenseHelper maps every member name to its value once, so
    /// names and values must both be unique (no aliases): a module that callers spell in another
    /// way is the member below that means it. Positions from 90 up belong to the framework
    /// (EstroModules and functionalities such as 92, 95, 97, 98) and are not used here.
    /// </summary>
    public enum ModuliGestionali
    {
        Contabilita = 1,
        ContabilitaPlus = 2,
        PrimeNoteProvvisorie = 3,
        RateiRisconti = 4,
        Cespiti = 5,
        Scadenze = 6,
        AutorizzazioneScadenze = 7,
        Effetti = 8,
        RelazioniBancarie = 9,
        Tesoreria = 10,
        CashFlow = 11,
        Intrastat = 12,
        FiscalitaAgevolata = 13,
        IvaMargine = 14,
        Percipienti = 15,
        GestioneParcelle = 16,
        Infragruppo = 17,
        MultiAzienda = 18,
        ModuloTemplateContabile = 19,
        Analitica = 20,
        CentriDiCosto = 21,
        AnaliticaCommesse = 22,
        Commesse = 23,
        BudgetEconomico = 24,
        CostiPrevisionali = 25,
        ControlloDiGestione = 26,
        ElasticCube = 27,
        PowerBI = 28,
        Magazzino = 29,
        DistintaBase = 30,
        Produzione = 31,
        Terzisti = 32,
        Logistica = 33,
        PackingList = 34,
        Trasporti = 35,
        AnagraficheDestini = 36,
        Conai = 37,
        Vendite = 38,
        OrdiniCliente = 39,
        Acquisti = 40,
        Agenti = 41,
        Provvigioni = 42,
        Contratti = 43,
        Servizi = 44,
        Multiorder = 45,
        ScontrinoFiscale = 46,
        Qualita = 47,
        RapportoDiCollaudo = 48,
        CRM = 49,
        Opportunita = 50,
        TimeSheet = 51,
        ConservazioneSostitutiva = 52,
        GestioneFascicoliDigitali = 53,
        SignBook = 54,
        FatturazioneElettronica = 55,
        GestioneAutorizzazioni = 56,
        ModuloStoricizzazioneAnagrafiche = 57,
        Fluida = 58,
        Cantieri = 59,
        Fido = 60,
        /// <summary>
        /// Gestione documentale: classi documentali, allegati DMS dei documenti e delle mail,
        /// pratiche SignBook senza DMS embedded.
        /// </summary>
        GestioneDocumentale = 61,
        /// <summary>
        /// Bilanci riclassificati: nuove riclassificazioni e abbinamento dei conti alle righe di bilancio.
        /// </summary>
        BilanciRiclassificati = 62,
        /// <summary>
        /// Rettifiche di compilazione: with the analysis tables, the piano dei conti's "not in analysis" flag.
        /// </summary>
        RettificheDiCompilazione = 63,
        /// <summary>
        /// The second consultation module beside Servizi (consultancy usage rows of sales documents).
        /// </summary>
        GestioneConsultivoFatturazioneEvreTec = 64,
        /// <summary>
        /// Centri di ricavo, beside CentriDiCosto (the company's analytic parameters at login).
        /// </summary>
        CentriRicavo = 65,
        /// <summary>
        /// Beside Terzisti, allows the external-work row type in documents.
        /// </summary>
        Luogo = 66,
    }
}
