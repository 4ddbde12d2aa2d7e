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
        CostoMagazzinoStandard = 37,
        CostoMagazzinoMedio = 38,
        CostoDA00DellaDittaEsterna = 39,
        UltimoCostoAcquisto = 40,
        CostoOrdine = 41,
        Esplosione = 42,
        ComponentiFasiPrev = 43,
        ComponentiFasiPrevNoFasiConsuntive = 44,
        ComponentiFasiPrevNoFasiEsterne = 45,
        ComponentiFasiConsCost = 46,
        ComponentiFasiConsCostNoFasiConsuntive = 47,
        ComponentiFasiConsCostNoFasiEsterne = 48,
        UltimoPrezzo = 49,
        PrezzoMedio = 50,
        PrezzoStandard = 51,
        PrezzoListino = 52,
        NonAttivo = 53,
        NessunCalcoloVeloce = 54,
        CostoInternoUltimoCosto = 55,
        CostoInternoUltimoCostoMedioArticolo = 56,
        CostoDistinta = 57,
        CostoDistintaArticolo = 58,
        TotaleCosti = 59,
        RiportaProduzione = 60,
        RiportaStampante = 61,
        RipartisciProduzione = 62,
        ProduzioneLibera = 63,
        RiportaLavorazioniGeneriche = 64,
        RipariscElementiIndirettiLavorazioni = 65,
        RipariscElementiIndiretti = 66,
        SemilavoratiDallaDistintaBase = 67,
        SemilavoratiDalRifornimento = 68,
        SemilavoratiDistintaBaseCostiAggiuntivi = 69,
        SemilavoratiDistintaBaseFasi = 70,
        TutteLeRigheRifornimentoEaggiuntivi = 71,
        SemilavoratiDallaCostiAggiuntivi = 72,
        SemilavoratiDaRigheRifornimentoEfasi = 73,
        SemilavoratiDaCostiAggiuntiviEfasi = 74,
        CostoFasi = 75,
        PrezzoArticolo = 76,
        CostoUltimoAcquisto = 77,
        CostoUltimoMovimento = 78,
        PrezzoUltimaVendita = 79,
        CostoMateriali = 80,
        CostoLavorazioni = 81,
        CostoFIFO = 82,
        CostoLIFO = 83,
        UltimoCostoMP = 84,
        UltimoCostoMedio = 85,
        CarichiAMuDiEsercizio = 86,
        CarichiAMuDiEsercizioPrec = 87,
        CarichiAMuPeriodoEsercizio = 88,
        CarichiAMuPeriodoEsercizioPrec = 89,
        CalcolatoRicorsivoIntegrale = 90,
        CalcolatoRicorsivoMateriali = 91,
        NonCalcolare = 92,
        LeggiFase = 93,
        A_Costo = 94,
    }
}
