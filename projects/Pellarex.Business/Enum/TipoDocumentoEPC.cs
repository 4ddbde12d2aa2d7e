namespace Pellarex.Enum
{
    /// <summary>
    /// Ledger document types the analytic balance hides from its document-type choice (value in the
    /// order the code first names it: no stored number found).
    /// </summary>
    public enum TipoDocumentoEPC
    {
        ImportazioneMassivaPartitario = 0,
    }
}
