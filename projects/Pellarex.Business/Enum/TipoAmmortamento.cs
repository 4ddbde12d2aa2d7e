namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of a depreciation quota row and of the depreciation simulation; Nessuno (0) is no
    /// depreciation.
    /// </summary>
    public enum TipoAmmortamento
    {
        Nessuno = 0,

        Civilistico = 1,

        Copiato = 2,

        AmmortamentoSospeso = 3,

        TuttiICespiti = 4,

        AmmortamentoAEsaurimento = 5,

        Integrale = 6,

        Ordinario = 7,

        FineVitaUtile = 8,

        CostoStorico = 9,

        Amministrativo = 10,

        PuroSenzaCostoStorico = 11,

        PuroPartireDalCostoStorico = 12,

        Manuale = 13,

        NonCalcolareQA = 14,

        CompleteDeducible = 15,

        Pregresso = 16,
    }
}
