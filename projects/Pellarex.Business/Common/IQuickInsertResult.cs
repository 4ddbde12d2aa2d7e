namespace Pellarex.Common
{
    /// <summary>
    /// Interfaccia per il ritorno di valori per il comando di QuickInsert
    /// </summary>
    public interface IQuickInsertResult
    {
        /// <summary>
        /// Typed as object, so a key of any type can be returned.
        /// </summary>
        object PkValue { get; set; }
        string EditValue { get; set; }
        string LabelValue { get; set; }
    }
}
