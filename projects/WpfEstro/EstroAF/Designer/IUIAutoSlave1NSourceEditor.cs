/*
 * UI contract that opens on a source name and exposes a SourceEntity.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIAutoSlave1NSourceEditor
    {
        ScriptAutoSlave1NEntity SourceEntity { get; }
        void Open(string source);
    }
}
