namespace Pellarex.Analitica
{
    /// <summary>
    /// Names of the actions the analytic file-selection windows receive and send to their engines.
    /// </summary>
    public static class ActionAF
    {
        public const string Ok = "Ok";
    }
}
