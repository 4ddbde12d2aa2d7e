/*
 * Enumerates action styles; Empty is hidden from editor completion but keeps value 4.
 */
namespace Pellarex.EstroAF.WPF
{
    public enum ActionViewStyle
    {
        Save,
        SetAndSave,
        Execute,
        Delete,
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        Empty = 4,
        OnlyRefresh = 5
    }
}
