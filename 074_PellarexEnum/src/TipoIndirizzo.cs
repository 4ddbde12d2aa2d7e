namespace Pellarex.Enum
{
    /// <summary>
    /// SedeAmministrativa is 0, so an unset address type reads as SedeAmministrativa.
    /// </summary>
    public enum TipoIndirizzo
    {
        SedeAmministrativa = 0,

        SpedizioneMerce = 1,

        Riba = 2,

        Solleciti = 3,

        EstrattoConto = 4,

        UbicazioneProdotto = 5,
        DESTINAZIONE = 6,
        Principale = 7,
        SedeLegale = 8,
        IndDestinazioneFatture = 9,
        IndLegale = 10,
        IndUHCantiere = 11,
        IndScadenzaEffetti = 12,
        IndProdIniziativaSor = 13,
        ControparteFatturazione = 14,
        Banca = 15,
        Fatturazione = 16,
        SpedizioneFatturato = 17,
        Fornitori = 18,
        PuntoDiConsegnaMerce = 19,
        Secondario = 20,
        Consegna = 21,

    }
}
