/*
 * Disposable source of script card menu items: Read returns the list, and Update takes one item
 * and returns a ResultEntity.
 */
using Pellarex.EstroAF.Designer;
using System;
using System.Collections.Generic;

namespace Pellarex.EstroAF.WPF.Designer
{
    public interface IScriptCardEditor : IDisposable
    {
        List<ScriptCardMenuItemEntity> Read();
        ResultEntity Update(ScriptCardMenuItemEntity item);
    }
}
