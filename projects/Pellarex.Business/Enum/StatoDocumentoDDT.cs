namespace Pellarex.Enum
{
    /// <summary>
    /// Filter of the document lists on the invoicing state of transport documents; Tutti (0) applies
    /// none.
    /// </summary>
    public enum StatoDocumentoDDT
    {
        Tutti = 0,

        NonFatturato = 1,

        FatturazioneIncompleta = 2,

        Documento = 3,
    }
}
