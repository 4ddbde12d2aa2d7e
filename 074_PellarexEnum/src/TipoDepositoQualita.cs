namespace Pellarex.Enum
{
    /// <summary>
    /// Operativo is 0, so an unset TipoDepositoQualita reads as Operativo.
    /// </summary>
    public enum TipoDepositoQualita
    {
        Operativo = 0,

        Transito = 1,

        Qualita = 2,
        Nessuna = 3,
        Scarti = 4,
        Accettazione = 5,
        Difettosita = 6,
        ZonaInCarico = 7,
        NonQualita = 8,
        SbloccaInQuarantena = 9,
        ConsegnaPerCollaudo = 10,
        Collaudo = 11,
        Quarantena = 12,
    }
}
