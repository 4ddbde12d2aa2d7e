/*
 * Bare button that only selects its own default style. Dispose clears its bindings, handlers,
 * command, content and template so it drops those references.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
namespace Pellarex.EstroAF.WPF.Core
{
    public class SystemMenuButton : ButtonBase, IDisposable
    {
        public SystemMenuButton()
        {
            DefaultStyleKey = typeof(SystemMenuButton);
        }
        public void Dispose()
        {
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            Command = null;
            Content = null;
            Template = null;
        }
    }
}
