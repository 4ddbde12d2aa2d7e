namespace Pellarex.Enum
{
    /// <summary>
    /// Report filter on the kind of a production command; Undefined (0) applies no filter.
    /// </summary>
    public enum TipoComandoProduzioneReport
    {
        Undefined = 0,
    }
}
