namespace Pellarex.Fido
{
    /// <summary>
    /// Nomi delle viste usate nei filtri dei browser del fido.
    /// </summary>
    public static class ViewsItemName
    {
        public const string STDAnagraficaClienti = "STDAnagraficaClienti";
    }
}
