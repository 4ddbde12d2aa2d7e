namespace Pellarex.ProduzioneAvanzata
{
    /// <summary>
    /// Keys of the production-order browser of the production command dashboard; PF (finished
    /// product) is the key the browser opens on.
    /// </summary>
    public enum BrowserOrdineProduzioneFilterEnum
    {
        PF
    }
}
