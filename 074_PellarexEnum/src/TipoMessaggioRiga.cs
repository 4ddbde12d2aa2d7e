namespace Pellarex.Enum
{
    /// <summary>
    /// Kind of message set on document rows (DocumentoOperativoManager.RicalcolaRigheDistintaBase marks rows
    /// in error when a bill-of-materials explosion gives no rows).
    /// </summary>
    public enum TipoMessaggioRiga
    {
        Errore = 0,
    }
}
