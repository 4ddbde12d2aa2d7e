namespace Pellarex.Enum
{
    /// <summary>
    /// Row types of the prepaid documents, as values of the row-type combo: the two prepaid details are
    /// 5 and 7, the rows the card hides outside prepaid documents.
    /// </summary>
    public enum RigaDocumentoPrepagati
    {
        DettaglioServizioInPrepagato = 5,

        DettaglioCorrispettiviSuPrepagato = 7,

        DettaglioUtilizzoConsulenza = 8,
    }
}
