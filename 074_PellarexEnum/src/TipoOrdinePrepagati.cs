namespace Pellarex.Enum
{
    /// <summary>
    /// Ordinario is 0, so an unset order type reads as Ordinario.
    /// </summary>
    public enum TipoOrdinePrepagati
    {
        Ordinario = 0,

        Prepagato = 1,

        Saldo = 2,

        Accorpato = 3,
    }
}
