namespace Pellarex.Enum
{
    /// <summary>
    /// Production kind of an article (MAGAnagraficaArticoli.TipoArticoloProduzione). The SQL reads 0
    /// as an article outside production (NoProduzione). ProdottoFinito, Semilavorato and MateriaPrima
    /// follow as 1, 2, 3, the numbers Semilavorato and MateriaPrima have in TipoRigaLegameDistintaBase;
    /// the other members follow the order first met.
    /// </summary>
    public enum TipoArticoloProduzione
    {
        NoProduzione = 0,

        ProdottoFinito = 1,

        Semilavorato = 2,

        MateriaPrima = 3,

        FasePadre = 4,

        PF_Raggruppamento = 5,

        PF_Standard = 6,

        Produzione = 7,

        StandardEQL = 8,

        Prodotto = 9,

        DistintaBaseAggregata = 10,

        ConfigurazioneProduzione = 11,

        ArticoloDaAcquistareInProduzione = 12,

        ArticoloDaFornitore = 13,

        ArticoloInTerzistaEsterno = 14,

        PhantomSottoConto = 15,

        Principale = 16,

        Interno = 17,

        Fase = 18,

        InputModifica = 19,

        ProdottoFinitoENoConfigurazioneNoMateriale = 20,

        Articolo = 21,

        MerceDiViaggio = 22,

        DistintaBaseReale = 23,

        Variante = 24,

        da_produrre = 25,
    }
}
