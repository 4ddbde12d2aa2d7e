/*
 * UI contract opened with the current and the available column entities, exposing a resulting
 * Columns list.
 */
using Pellarex.EstroAF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.Designer
{
    public interface IUIColumnsEditor
    {
        List<UIColumnEditorEntity> Columns { get; }

        void Open(List<UIColumnEditorEntity> columns, List<UIColumnEditorEntity> availableCD);
    }
}
