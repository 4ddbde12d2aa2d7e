namespace Pellarex.Acquisti
{
    /// <summary>
    /// Document state a purchase report filters on, sent as an int: 0 is a document still in
    /// progress (open), 1 one that has been carried over into the next document (closed).
    /// </summary>
    public static class StatoDocumentoInfo
    {
        public enum Stato
        {
            InCorso = 0,
            Trasferito = 1
        }
    }
}
