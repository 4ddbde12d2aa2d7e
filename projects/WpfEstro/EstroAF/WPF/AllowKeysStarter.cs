using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Attached ChildComponent: set on a panel, it places the component inside the panel
    /// (replacing the component set before), so a dialog can declare its main control as
    /// &lt;AllowKeysStarter.ChildComponent&gt; of its root panel.
    /// </summary>
    public static class AllowKeysStarter
    {
        public static readonly DependencyProperty ChildComponentProperty = DependencyProperty.RegisterAttached("ChildComponent", typeof(UIElement), typeof(AllowKeysStarter),
            new FrameworkPropertyMetadata(null, OnChildComponentChanged));

        public static UIElement GetChildComponent(DependencyObject obj)
        {
            return (UIElement)obj.GetValue(ChildComponentProperty);
        }

        public static void SetChildComponent(DependencyObject obj, UIElement value)
        {
            obj.SetValue(ChildComponentProperty, value);
        }

        private static void OnChildComponentChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is Panel panel)
            {
                if (e.OldValue is UIElement oldChild)
                    panel.Children.Remove(oldChild);
                if (e.NewValue is UIElement newChild)
                    panel.Children.Add(newChild);
            }
        }
    }
}
