/*
 * Designer editor component contract: settable settings, a read-only Title, and
 * SetIsEnableOnEditor by element name.
 */
using System;

namespace Pellarex.EstroAF.WPF.Core
{
    public interface IDesignerEditorComponent
    {
        DesignerEditorSettings Settings { get; set; }

        void SetIsEnableOnEditor(String name, Boolean disabled);

        string Title { get; }
    }
}
