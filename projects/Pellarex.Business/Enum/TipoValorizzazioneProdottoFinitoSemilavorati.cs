using System;

namespace Pellarex.Enum
{
    /// <summary>
    /// Values 1 to 4 match TipoValorizzazioneMateriePrime but not TipoValoreAcquisto or
    /// TipoValorizzazioneMagazzino, so convert by name. Value 7 is not defined. From 5 upward, each
    /// CostiGenerici variant is one above its base, e.g. TotaleComponentiFasi 8 and
    /// TotaleComponentiFasiCostiGenerici 9.
    /// </summary>
    public enum TipoValorizzazioneProdottoFinitoSemilavorati
    {
        Nessuno = 0,

        /// <summary>
        /// Valorizzazione a costo standard
        /// </summary>
        CostoStandard = 1,

        /// <summary>
        /// Valorizzazione a costo medio
        /// </summary>
        CostoMedio = 2,

        /// <summary>
        /// Valorizzazione a costo acquisto
        /// </summary>
        CostoAcquisto = 3,

        /// <summary>
        /// Valorizzazione all'ultimo costo
        /// </summary>
        UltimoCosto = 4,

        /// <summary>
        /// Valorizzazione del totale componenti dell prodotto finito o semilavorato
        /// </summary>
        TotaleComponenti = 5,

        /// <summary>
        /// Valorizzazione del totale componenti dell prodotto finito o semilavorato
        /// con aggiunta dei costi generici della distinta base
        /// </summary>
        TotaleComponentiCostiGenerici = 6,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// </summary>
        TotaleComponentiFasi = 8,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// con aggiunta dei costi generici della distinta base
        /// </summary>
        TotaleComponentiFasiCostiGenerici = 9,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// </summary>
        TotaleComponentiFasiInterne = 10,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// con aggiunta dei costi generici della distinta base
        /// </summary>
        TotaleComponentiFasiInterneCostiGenerici = 11,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// </summary>
        TotaleComponentiFasiEsterne = 12,

        /// <summary>
        /// Valorizzazione delle fasi del prodotto finito o semilavorato
        /// con aggiunta dei costi generici della distinta base
        /// </summary>
        TotaleComponentiFasiEsterneCostiGenerici = 13,
        DefinitoDiDistinta = 14,
        DefinitoDistintaElementi = 15,
        DefinitoDistintaStruttura = 16,
        UltimoCaricoDistintaBase = 17,
        PrezzoDistintaBaseFissata = 18,
        PrezzoDistintaBarCode = 19,
        PrezzoDistintaPreventivi = 20,
        PrezzoDistintaSerie = 21,
        CostoEffettivoCalcolato = 22,
        CostoForzato = 23,
        FasceParametriche = 24,
        FasceParametricheValoreForzato = 25,
        CostoPreimpostato = 26,
        ListinoAcquisti = 27,
        CostoSemilavoratoStandard = 28,
        CostoSemilavoratoStandardConfigurazione = 29,
        CostoProdottoFinitoStandard = 30,
        CostoProdottoFinitoStandardConfigurazione = 31,
        StandardMM_StandardCL_StandardLav_StandardSpecifici = 32,
        StandardMM_StandardCL_StandardLav_StandardSpecificiConfigurazione = 33,
        StandardMM_StandardSpecifici = 34,
        StandardMM_StandardSpecificiConfigurazione = 35,
        PrezzoOrdine = 36,
        CostoDA00DellaDittaEsterna = 37,
        UltimoCostoAcquisto = 38,
        CostoOrdine = 39,
        Esplosione = 40,
        NessunCalcoloVeloce = 41,
        CostoInternoUltimoCosto = 42,
        CostoInternoUltimoCostoMedioArticolo = 43,
        CostoDistinta = 44,
        CostoDistintaArticolo = 45,
        TotaleCosti = 46,
        RiportaProduzione = 47,
        RiportaStampante = 48,
        RipartisciProduzione = 49,
        ProduzioneLibera = 50,
        RiportaLavorazioniGeneriche = 51,
        RipariscElementiIndirettiLavorazioni = 52,
        RipariscElementiIndiretti = 53,
        SemilavoratiDallaDistintaBase = 54,
        SemilavoratiDalRifornimento = 55,
        SemilavoratiDistintaBaseCostiAggiuntivi = 56,
        SemilavoratiDistintaBaseFasi = 57,
        TutteLeRigheRifornimentoEaggiuntivi = 58,
        SemilavoratiDallaCostiAggiuntivi = 59,
        SemilavoratiDaRigheRifornimentoEfasi = 60,
        SemilavoratiDaCostiAggiuntiviEfasi = 61,
        CostoFasi = 62,
        PrezzoArticolo = 63,
        CostoUltimoAcquisto = 64,
        CostoUltimoMovimento = 65,
        PrezzoUltimaVendita = 66,
        CostoMateriali = 67,
        CostoLavorazioni = 68,
        CostoFIFO = 69,
        CostoLIFO = 70,
        UltimoCostoMP = 71,
        UltimoCostoMedio = 72,
        CarichiAMuDiEsercizio = 73,
        CarichiAMuDiEsercizioPrec = 74,
        CarichiAMuPeriodoEsercizio = 75,
        CarichiAMuPeriodoEsercizioPrec = 76,
        CalcolatoRicorsivoIntegrale = 77,
        CalcolatoRicorsivoMateriali = 78,
        LeggiFase = 79,
        A_Costo = 80,
        CostoPonderatoLottiAttuale = 81,
        ValoreDistintaBaseProgressivo = 82,
        CostoPonderatoValore = 83,
        CostoPonderatoValorePredefinito = 84,
        CostoPonderatoQuantita = 85,
        CostoPonderatoQuantitaPredefinito = 86,
        PercentualePonderata = 87,
        PercentualePonderataProgressivo = 88,
        RipartoDaOrdineLavorazioneMerce = 89,
        RipartoDaDocumentoMerce = 90,
        UsoNoneDistinta = 91,
        UsoAnagrafica = 92,
        UsoFIFO = 93,
        UsoUltimoCarico = 94,
        UsaMediaUltimiCarichi = 95,
        UsaMediaMensile = 96,
        UsaDistintaBase = 97,
        ValorizzazioneSpecifica = 98,
        UsaCostoStandard = 99,
        UsaPrezzoAcquisto = 100,
        UsaDistintaBaseNeutra = 101,
        Calcolato = 102,
        DaGruppo = 103,
        DocumentoOrdineCliente = 104,
        DocumentoOrdineFornitore = 105,
        MultiVarianti = 106,
        Costo = 107,
        DelPadre = 108,
        Xls = 109,
        OrdineDistinta = 110,
        Materiale = 111,
        Physical = 112,
        Reale = 113,
        PartelListIngMac = 114,
        NotaCredito = 115,
        External = 116,
        Fixed = 117,
    }
}
