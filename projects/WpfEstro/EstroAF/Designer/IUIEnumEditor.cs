/*
 * UI contract that opens on an enum name and exposes an EnumEntity.
 */
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIEnumEditor
    {
        void Open(string enumName);

        EnumEntity EnumEntity { get; }
    }
}
