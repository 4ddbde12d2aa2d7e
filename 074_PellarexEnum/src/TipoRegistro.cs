namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; values 1 to 8 are contiguous, with the RegIvaAlMargine kinds at 6 to 8.
    /// </summary>
    public enum TipoRegistro
    {
        Nessuno = 0,

        Acquisti = 1,

        Vendite = 2,

        Corrispettivi = 3,

        Giornale = 4,

        RiepilogoRegIva = 5,

        RegIvaAlMargine = 6,

        RegIvaAlMargineGlobaleAcq = 7,

        RegIvaAlMargineGlobaleVen = 8,
        RiepilogoRegistroIvaAlMargine = 9,
        Esterno = 10,
        IVA = 11,
        TUTTI = 12,
        COMPLETO = 13,
        VenditeCorrispettivi = 14,
        RegistroGenerale = 15,
        Commerciale = 16,
        Fatture = 17,
        BeniAmmortizzabili = 18,
        ElettronicoAcquisti = 19,
        ElettronicoVendite = 20,
        Credito = 21,
        Cliente = 22,
        Fornitore = 23,
        Debito = 24,
        Scadenzario = 25,
        MovimentoMagazzino = 26,
        Documento = 27,
        CentriDiCosto = 28,
        Commesse = 29,
        AcquistiContoTerzi = 30,
        NonStampabile = 31,
        Riepilogativo = 32,
        No = 33,
        Operativo = 34,
        Cassa = 35,
        DocumentiClienti = 36,
        Entrambi = 37,
        Autofatture = 38,
        VentilazioneIVAInCessionedelPeriodo = 39,
        Unico = 40,
        VentilazioneInAcquistidelPeriodo = 41,
        ContabilitaGenerale = 42,
        GestionePartite = 43,
        IVAClienti = 44,
        LibroInventari = 45,
        Fatturato = 46,
        LiquidazioneIvaDefinitiva = 47,
        LiquidazioneIva = 48,
        CorrispettiviFattureDifferite = 49,
        CorrispettiviRegGiornSplit = 50,
        CorrispettiviRegGiorn = 51,
        RegConIvaMist = 52,
        RegPerSlavi = 53,
        CorrispettiviPeriodici = 54,
        SchedeCaricoBuoniAcconto = 55,
        PLafond = 56,
        SchedeCaricoBuoniCarburante = 57,
        Storno = 58,
        MerceFornitaInAutobus = 59,
        Sospensione = 60,
        SospensioneAnalitico = 61,
        TimeSheet = 62,
        DocumentiGestionali = 63,
        FornitoreFattura = 64,
        ContoTerzi = 65,
        Omaggio = 66,
        ACQUISTICORRISPETTIVI = 67,
        ACQUISTISIMPLEAVVISO = 68,
        VENDITESIMPLEAVVISO = 69,
        VenditaPerCassa = 70,
        prestazione = 71,
        Documenti = 72,
        Chiusura = 73,
        Manuale = 74,
        Effettivo = 75,
        Chiuso = 76
    }
}
