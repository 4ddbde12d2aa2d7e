namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of calendar activity of the activity manager; no code names a value.
    /// </summary>
    public enum TipoAttivita
    {
    }
}
