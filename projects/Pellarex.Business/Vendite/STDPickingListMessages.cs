namespace Pellarex.Vendite
{
    /// <summary>
    /// Messages of the picking list wizard, as the packing list wizard writes them.
    /// </summary>
    public static class STDPickingListMessages
    {
        public const string CAMPO_NON_EDITABILE_IN_QTA_NON_EVADIBILI = "Campo non editabile in quanto si sta utilizzanto l'opzione Solo Dettagli Evadibili";
    }
}
