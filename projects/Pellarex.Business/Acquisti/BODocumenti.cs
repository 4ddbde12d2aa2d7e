namespace Pellarex.Acquisti
{
    /// <summary>
    /// Fixed numbers of the document business objects. The movement detail of a row is its
    /// detail 1 (NrDettaglio = 1), the one the linked-document evasion reads and re-keys.
    /// </summary>
    public static class BODocumenti
    {
        public const int NrDettaglioMovimentazione = 1;
    }
}
