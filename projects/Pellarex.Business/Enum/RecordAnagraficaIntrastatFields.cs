namespace Pellarex.Enum
{
    /// <summary>
    /// Field names of the Intrastat registry record; the code only takes their names (nameof).
    /// </summary>
    public enum RecordAnagraficaIntrastatFields
    {
        NonGenerareDatiIntrastat = 0,
    }
}
