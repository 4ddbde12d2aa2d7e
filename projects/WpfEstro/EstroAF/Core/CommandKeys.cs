namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Chiavi dei comandi che i controlli inviano al loro IUICommandReceiver (UICommand.Key).
    /// </summary>
    public static class CommandKeys
    {
        /// <summary>
        /// Il controllo chiede se un'azione è consentita.
        /// </summary>
        public const string CtrlQueryAllowAction = "CtrlQueryAllowAction";
        /// <summary>
        /// Il controllo chiede se un'azione è eseguibile.
        /// </summary>
        public const string CtrlCanExecuteAction = "CtrlCanExecuteAction";
        /// <summary>
        /// Il controllo chiede l'esecuzione di un'azione.
        /// </summary>
        public const string CtrlExecuteAction = "CtrlExecuteAction";
        /// <summary>
        /// Una griglia chiede l'esecuzione di un'azione.
        /// </summary>
        public const string CtrlExecuteActionGrid = "CtrlExecuteActionGrid";
    }
}
