/*
 * Ribbon tab that carries a close command and disposes its header element and template when it is
 * disposed.
 */
using System;
using System.Windows.Input;

namespace Pellarex.EstroAF.WPF.Core
{
    public class RibbonTab :System.Windows.Controls.Ribbon.RibbonTab, IDisposable
    {
        public ICommand CloseCommand { get; set; }

        internal RibbonTabHeader UIHeaderElement { get;  set; }

        public void Dispose()
        {
            if (UIHeaderElement != null)
                UIHeaderElement.Dispose();
            UIHeaderElement = null;
            Template = null;
        }
    }

  
}
