namespace Pellarex.TimeSheet
{
    /// <summary>
    /// Nomi delle azioni delle videate del timesheet.
    /// </summary>
    public static class ActionCommandName
    {
        public const string Modify = "Modify";
    }
}
