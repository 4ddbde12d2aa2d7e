namespace Pellarex.Operativi
{
    /// <summary>
    /// Quantity formatter handed out by DocumentoOperativoEntity.TemporaryDisabledAnagraficaEdit.
    /// No caller reads any member of it yet, so it has none.
    /// </summary>
    public class DecimalFormatter
    {
    }
}
