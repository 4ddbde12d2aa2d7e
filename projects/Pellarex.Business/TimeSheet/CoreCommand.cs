namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Comandi delle stampe del timesheet.
    /// </summary>
    public static class CoreCommand
    {
        /// <summary>
        /// Nomi delle azioni di anteprima e stampa.
        /// </summary>
        public static class CommandAction
        {
            public const string Preview = "Preview";

            public const string Print = "Print";
        }
    }
}
