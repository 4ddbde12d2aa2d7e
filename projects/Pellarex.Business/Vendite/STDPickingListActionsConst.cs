namespace Pellarex.Vendite
{
    /// <summary>
    /// Names of the context-menu actions of the picking list wizard.
    /// </summary>
    public static class STDPickingListActionsConst
    {
        public const string CM_STAMPA_PICKING = "CMStampaPicking";
        public const string CM_DETTAGLI_MOVIMENTAZIONE = "CMDettagliMovimentazione";
    }
}
