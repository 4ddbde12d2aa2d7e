namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Tipi di operation state
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public enum DMSOperationState
    {
        /// <summary>
        /// Informazione confermata
        /// </summary>
        Committed = 0,
        /// <summary>
        /// Informazione non confermata
        /// </summary>
        Uncommitted = 1,
        /// <summary>
        /// Informazione da cancellare
        /// </summary>
        ToDelete = 2
    }
}
