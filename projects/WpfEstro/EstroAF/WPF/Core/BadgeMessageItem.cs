namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// A message kept by the window's message badge, with the moment it was stored
    /// (Environment.TickCount); the history list shows the newest first.
    /// </summary>
    public class BadgeMessageItem
    {
        public MessageItem MessageItem { get; set; }

        public int Time { get; set; }
    }
}
