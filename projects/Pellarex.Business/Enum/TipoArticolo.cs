namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of an article of MAGAnagraficaArticoli; the SQL reads 0 as goods, 1 as services, 2 as
    /// assets, 4 as internal workings (the phases) and 5 as working categories; Nessuno (-1) is no
    /// kind.
    /// </summary>
    public enum TipoArticolo
    {
        Nessuno = -1,

        Articolo = 0,

        Servizio = 1,

        Cespite = 2,

        LavorazioneEsterna = 3,

        LavorazioneInterna = 4,

        Lavorazione = 5,

        Costo = 6,

        Variante = 7,

        VariantePadre = 8,

        Kit = 9,

        KitPadre = 10,

        Semplice = 11,

        Semilavorato = 12,

        ProdottoFinito = 13,

        Fantasma = 14,

        Prodotto = 15,

        ProdottoVariazione = 16,

        Imposta = 17,

        Bollo = 18,

        Abbuoni = 19,

        Pedaggio_autostradale = 20,

        Imballo_reso = 21,

        Manodopera = 22,

        MACCHINARIO = 23,

        ParteRicambio = 24,

        Recupero = 25,

        LavorazioneAcquisto = 26,

        LavorazioneVendita = 27,

        InputModificaFasiOutput = 28,

        Assemblaggio = 29,

        Sottofase = 30,

        Combo = 31,

        Timbratura = 32,

        Macro = 33,

        ConScorta = 34,

        Descrittivo = 35,

        SpeseAccessorie = 36,

        SpesaAcquisto = 37,

        SpesaVendita = 38,

        Sconto = 39,

        MaterialeVendita = 40,

        Operativo = 41,
    }
}
