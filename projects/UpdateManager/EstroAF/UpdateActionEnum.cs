namespace Pellarex.EstroAF {
    /// <summary>
    /// What UpdateManager.DoActionAsync runs next. Each step sets the action that follows it.
    /// </summary>
    public enum UpdateActionEnum {
        /// <summary>
        /// Nessuna azione indicata (default di ExecutionMode quando mancano /UPDATE e /RESTART).
        /// </summary>
        None = 0,
        /// <summary>
        /// Aggiornamento: lettura delle aziende e della fix disponibile.
        /// </summary>
        Update,
        /// <summary>
        /// Ripresa dell'aggiornamento dopo il riavvio con il nuovo UpdateManager.
        /// </summary>
        Restart,
        /// <summary>
        /// Richiesta all'utente di selezionare le aziende da aggiornare.
        /// </summary>
        SelectDBSources,
        /// <summary>
        /// Download (se necessario) e installazione della fix.
        /// </summary>
        Execute,
        /// <summary>
        /// Nulla da fare: l'elaborazione è terminata.
        /// </summary>
        Noop,
        /// <summary>
        /// Ricerca del backup della fix precedente.
        /// </summary>
        LoadRollbackFixData,
        /// <summary>
        /// Ripristino della fix precedente dal backup.
        /// </summary>
        RollbackLastFix
    }
}
