namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Positions of the licence modules in the ModuleInfo flag string, as read by
    /// IUserContext.IsModuleActive.
    /// </summary>
    public static class ModuleType
    {
        /// <summary>
        /// Document management (DMS search and free documents).
        /// </summary>
        public const int DMS = 95;
    }
}
