/*
 * A log sink that can be switched off, writes messages at a LogLevel, and can be cleared and
 * shown.
 */
namespace Pellarex.EstroAF
{
    public interface ILogHelper
    {
        bool Enable { get; set; }

        void Write(string message);
        void Write(string message, LogLevel level);
        void Clear();
        void Show();
    }
}
