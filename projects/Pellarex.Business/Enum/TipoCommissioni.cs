namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of bank commissions of a SEPA row; only the unset value is named by the code.
    /// </summary>
    public enum TipoCommissioni
    {
        Unset = 0,
    }
}
