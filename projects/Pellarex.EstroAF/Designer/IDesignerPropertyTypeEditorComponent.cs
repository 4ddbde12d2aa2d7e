/*
 * Exposes a settable string key, ResolveComponentKey, for a property type editor.
 */
namespace Pellarex.EstroAF.Designer
{
    public interface IDesignerPropertyTypeEditorComponent
    {
        string ResolveComponentKey { get; set; }
    }
}
