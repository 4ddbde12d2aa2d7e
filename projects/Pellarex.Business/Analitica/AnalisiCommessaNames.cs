namespace Pellarex.Analitica
{
    /// <summary>
    /// Nomi delle proprietà delle analisi per commessa, come le danno le loro notifiche di modifica.
    /// </summary>
    public static class AnalisiCommessaNames
    {
        public const string Commessa = "Commessa";
    }
}
