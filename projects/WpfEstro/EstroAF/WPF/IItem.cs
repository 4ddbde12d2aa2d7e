/*
 * Contract for a named item with a script-editor flag and close and abort operations.
 */
namespace Pellarex.EstroAF.WPF
{
    public interface IItem
    {
        void Close();

        void Abort();

        string ItemName { get; set; }

        bool OpenScriptEditor { get; set; }
    }
}
