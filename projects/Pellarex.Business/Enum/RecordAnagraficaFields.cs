namespace Pellarex.Enum
{
    /// <summary>
    /// Column names of the registry record (cash registers, services); the code only takes their
    /// names (nameof), the values are not stored.
    /// </summary>
    public enum RecordAnagraficaFields
    {
        ServizioTrasferta = 0,

        ContributoRAEE = 1,

        RagioneSociale = 2,

        CodDivisa = 3,

        Cliente = 4,

        CassaCorrispettivi = 5,
    }
}
