namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Id dei messaggi di basso livello passati a MessageItem/TextItem.
    /// </summary>
    public static class LowMessages
    {
        /// <summary>
        /// Messaggio generico senza id proprio: lo stesso -1 che gli altri chiamanti passano
        /// direttamente.
        /// </summary>
        public const int GenericMessage = -1;
    }
}
