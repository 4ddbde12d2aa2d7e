/*
 * Contract for a view name editor that opens with no arguments, exposes a ViewNameEntity and has a
 * settable double-click selection flag.
 */
namespace Pellarex.EstroAF.Designer
{
    public interface IUIViewNameEditor
    {
        ViewNameEntity View { get; }

        bool SelectOnDoubleClick { get; set; }

        void Open();
    }
}
