namespace RestClientExecutables
{
    /// <summary>
    /// Names two entity kinds, Card and Report, numbered 0 and 1.
    /// </summary>
    public enum TipoEntita
    {
        Card,
        Report,
    }
}
