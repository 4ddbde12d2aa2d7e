/*
 * UI contract opened with an optional format info string, null by default, exposing FormatInfo.
 */
namespace Pellarex.EstroAF.Designer
{
    public interface IUIFormatInfoEditor
    {
        string FormatInfo { get; }

        void Open(string formatInfo = null);
    }
}
