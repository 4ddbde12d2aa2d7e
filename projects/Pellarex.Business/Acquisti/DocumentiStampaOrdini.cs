namespace Pellarex.Acquisti
{
    /// <summary>
    /// Values of the document-state filter of the supplier order reports (StatoDocumento, an
    /// int). StampeOrdiniFornitoriEngine keeps open documents for 0, fulfilled ones for 1 and
    /// adds no condition for TuttiDocumenti.
    /// </summary>
    public static class DocumentiStampaOrdini
    {
        public const int TuttiDocumenti = 2;
    }
}
