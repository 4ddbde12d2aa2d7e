namespace Pellarex.Enum
{
    /// <summary>
    /// NonIndicato is 0, so an unset plafond period reads as NonIndicato.
    /// </summary>
    public enum TipoElaborazionePlafond
    {
        NonIndicato = 0,

        Mensile = 1,

        Annuale = 2,
    }
}
