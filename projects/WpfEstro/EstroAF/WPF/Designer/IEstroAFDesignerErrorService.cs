/*
 * Shows a warning TextItem attached to a FrameworkElement and closes the one for that element if
 * it is visible.
 */
using System.Windows;

namespace Pellarex.EstroAF.WPF.Designer
{
    public interface IEstroAFDesignerErrorService
    {
        void ShowWarning(FrameworkElement attachTo, TextItem textItem);

        void CloseIfVisibile(FrameworkElement attached);
    }
}
