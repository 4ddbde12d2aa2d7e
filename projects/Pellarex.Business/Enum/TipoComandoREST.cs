namespace Pellarex.Enum
{
    /// <summary>
    /// HTTP command sent to the Tilby service for an article.
    /// </summary>
    public enum TipoComandoREST
    {
        Put = 0,

        Post = 1,
    }
}
