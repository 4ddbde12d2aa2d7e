using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is -1, so an unset field defaults to Costo 0, not Nessuno.
    /// </summary>
    public enum TipoRipartoAnalitico
    {
        Costo = 0,
        Ricavo = 1,
        Nessuno = -1,
        Varianti = 2,
        CostoRicavo = 3,
        Classe = 4,
        Percentuale = 5,
        PerImporto = 6,
        Acquisti = 7,
        Tutti = 8,
        PerUA = 9,
        PerUD = 10,
        NonUtilizzato = 11,
        Commessa = 12,
        SottoCommessa = 13,
        Volumi = 14,
        Valori = 15,
        Errato = 16,
        Attività = 17,
        Passività = 18,
        CDC = 19,
        PerCentro = 20,
        NonRipartibile = 21,
        RipartibilePerTrasferimento = 22,
        Generale = 23,
        Caricati = 24,
        Scaricati = 25,
        PerFaseDivisione = 26,
        DirettoCommessa = 27,
        StessaRipartizioneCommessa = 28,
        Centri = 29,
        Default = 30,
        CostoRitorno = 31,
        RicavoStorno = 32,
        Vendite = 33,
        Reale = 34,
        VB = 35,
        UnitaProduzione = 36,
        Testata = 37,
        Riga = 38,
        SelezioneNonAbilitata = 39,
        Intero = 40,
        TipoRipartizioneCosto = 41,
        TuttiRiparti = 42,
        AUTOMATICO = 43,
        MANUALE = 44,
    }
}
