using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF.Core
{
    /// <summary>
    /// Settings that build the controls of a list's behaviour.
    /// </summary>
    public static class BehaviourSettings
    {
        /// <summary>
        /// Builds the control that a row's detail area shows.
        /// </summary>
        public class Builder
        {
            /// <summary>
            /// The detail content inside a Border as wide as the list's viewport, when the list
            /// has one. A content that is not a UIElement gives null.
            /// </summary>
            public object GetControl(ListViewBase list, DetailConfiguration configuration)
            {
                UIElement content = configuration.Content as UIElement;
                if (content == null)
                {
                    return null;
                }

                Border border = new Border() { Child = content };
                Size viewPort = list.GetViewportSize();
                if (viewPort != Size.Empty)
                {
                    border.Width = viewPort.Width;
                }
                return border;
            }
        }
    }
}
