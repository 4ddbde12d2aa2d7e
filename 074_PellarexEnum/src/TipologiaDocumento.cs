using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// The numbers are stored with each document, so they must never be renumbered. Sales types sit
    /// at 1 to 7 and purchase types at 11 to 18.
    /// </summary>
    public enum TipologiaDocumento
    {
        Nessuno = 0,
        OffertaDiVendita = 1,
        OrdineDaCliente = 2,
        DDTEmesso = 3,
        FatturaEmessa = 4,
        NotaDiCreditoEmessa = 5,
        RicevutaFiscale = 6,
        DDTEmessoAFornitore = 7,
        OrdineAFornitore = 11,
        DDTRicevuto = 12,
        FatturaRicevuta = 13,
        NotaDiCreditoRicevuta = 14,
        DDTRicevutoDaCliente = 15,
        RichiestaDiAcquisto = 16,
        OrdineLavorazione = 17,
        RichiestaDiOffertaFornitore = 18,
        Preventivo = 20,
        PrimaNotaDefinitiva = 21,
        PrimaNotaProvvisoria = 22,
        PrimaNotaRettifica = 26,
        DistintaAnticipi = 27,
        /// <summary>
        /// DistintaAnticipi 27 is declared above 23, 24 and 25; Enum.GetValues still returns
        /// members sorted by value.
        /// </summary>
        DistintaIncassi = 23,
        DistintaPagamenti = 24,
        DistintaEffetti = 25,
        MovimentoDiMagazzino = 31,
        Scontrini = 32,
        /// <summary>
        /// Documento di Rilevazione Inventario
        /// </summary>
        InventarioDiMagazzino = 33,
        Sollecito = 34,
        /// <summary>
        /// Documento per aggiobamento giacenza iniziale per avviamento di nuova
        /// versione/localizzazione MB
        /// </summary>
        SituazioneInizialeDepositi = 35,
        MovimentoCDC = 41,
        MovimentoCommessa = 42,
        /// <summary>
        /// Provisional types are their definitive type plus 50: FatturaEmessa 4 becomes 54, and
        /// FatturaRicevuta 13 becomes 63.
        /// </summary>
        FatturaEmessaProvvisoria = 54,
        NotaDiCreditoEmessaProvvisoria = 55,
        RicevutaFiscaleProvvisoria = 56,
        FatturaRicevutaProvvisoria = 63,
        NotaDiCreditoRicevutaProvvisoria = 64,
        NotaSpese = 71,
        Trasferta = 72,
        TimeSheet = 73,
        PackingList = 74,
        RapportoCollaudo = 75,
        SegnalazioneDifetti = 76,
        MovimentoCespite = 81,
        MRP = 91,
        OrdineProduzione = 93,
        AvanzamentoFeedBack= 94,
        DistintaBase = 95,
        Mps = 96,
        RapportoIntervento = 97,
        Contratto = 98,
        Segnalazione = 99,
        ConguaglioKM = 100,
        GestioneStanziamento = 101,
        ResoVendite = 102,
        ResoAcquisti = 103,

        /// <summary>
        /// Values 1000 to 1009 are ten extension slots, well above the built-in types.
        /// </summary>
        ExtensionDocument1 = 1000,
        ExtensionDocument2 = 1001,
        ExtensionDocument3 = 1002,
        ExtensionDocument4 = 1003,
        ExtensionDocument5 = 1004,
        ExtensionDocument6 = 1005,
        ExtensionDocument7 = 1006,
        ExtensionDocument8 = 1007,
        ExtensionDocument9 = 1008,
        ExtensionDocument10 = 1009,

        /// <summary>
        /// Invoice and note kinds that callers tell apart from FatturaEmessa and from each other; no
        /// stored number names them, so they follow the highest built-in value.
        /// </summary>
        FatturaAccompagnatoria = 104,
        FatturaImmediata = 105,
        FatturaDifferita = 106,
        FatturaProforma = 107,
        NotaDiDebito = 108,
        Autofattura = 109,

        /// <summary>
        /// Received receipts and the purchase and cost documents that the purchase and operative
        /// managers list beside FatturaRicevuta, NotaDiCreditoRicevuta and OrdineAFornitore.
        /// </summary>
        RicevutaFiscaleRicevuta = 110,
        ORDINE_DI_ACQUISTO = 111,
        Fattura_di_costo = 112,
        Nota_di_credito_costo = 113,
        Fattura_ricevuta_di_vendita = 114,
        Nota_di_credito_ricevuta_di_vendita = 115,
    }
}
