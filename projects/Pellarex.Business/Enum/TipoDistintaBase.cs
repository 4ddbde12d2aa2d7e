/*
 * Enumerates bill of materials kinds as int constants from 0 to 52 with no gaps, so every value in
 * that range has a name.
 */
namespace Pellarex.Enum
{
    /// <summary>
    /// Nessuno is 0; DistintaBaseNeutra = 4 is the highest DistintaBase kind.
    /// </summary>
    public enum TipoDistintaBase
    {
        Nessuno = 0,

        DistintaBase = 1,

        DistintaBaseKit = 2,

        DistintaBaseBundle = 3,

        DistintaBaseNeutra = 4,
        /// <summary>
        /// Values from SchedaLeggera on each follow the one above by one. A new member given a
        /// number already used in 0 to 52 would still compile, but it would alias the existing
        /// member: equality could not tell them apart, and ToString could return either name.
        /// </summary>
        SchedaLeggera = 5,
        SchedaPesata = 6,
        RevMultipla = 7,
        Codifica = 8,
        PrevisioniVendita = 9,
        TRev = 10,
        SemilavoratoCiclo = 11,
        ProdottoEVC = 12,
        LavorazioneEsterna = 13,
        KitMagazzinoPadre = 14,
        KitRicavoPadre = 15,
        GeneraleDiTerzista = 16,
        OrdineDiLavoro = 17,
        Prototipo = 18,
        FormulaOffFase = 19,
        Variante = 20,
        Padre = 21,
        PadreComponente = 22,
        Composta = 23,
        Documento = 24,
        ORIGINALE = 25,
        Semilavorato = 26,
        Virtuale = 27,
        MonoLivello = 28,
        StandardASemilavorato = 29,
        PersonalizzabileAKit = 30,
        BundleAListinoScontiConGestioneCompletezza = 31,
        Prodotto = 32,
        /// <summary>
        /// DistintaBaseArticoliAbbinati = 33 and DistintaBaseConBaseVariante = 36 also carry the
        /// DistintaBase prefix. They lie far above the first four kinds, so a numeric range test
        /// over 1 to 4 does not cover them.
        /// </summary>
        DistintaBaseArticoliAbbinati = 33,
        SemilavoratoContoTerzi = 34,
        SemilavoratoRilavorazione = 35,
        DistintaBaseConBaseVariante = 36,
        Configurabile = 37,
        Montaggio = 38,
        VenditaConsegna = 39,
        Lavorazione = 40,
        TipoT = 41,
        TipoC = 42,
        PF_SL_MP_PK = 43,
        Setup = 44,
        Artificiale = 45,
        VarianteDistintaBase = 46,
        Tecnica = 47,
        Richiesta = 48,
        ComponenteKit = 49,
        ComponenteBundle = 50,
        ConfigurazioneCliente = 51,
        ConfigurazioneLavorazione = 52,
    }
}
