namespace Pellarex.Enum
{
    /// <summary>
    /// Column names of the AltriDati fields read through nameof; the values are not stored.
    /// </summary>
    public enum AnagraficaDatiFields
    {
        FineValidita = 0,

        CassaCorrispettivi = 1,

        ConsumatoreFinale = 2,

        Infragruppo = 3,
    }
}
