/*
 * Splits a list of UI containers into the one described as "Principale", whose XAML becomes the
 * main content, and the remaining containers.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.WPF.Core
{
    public static class WindowSDKHelper
    {
        /// <summary>
        /// Returns null for a null or empty list; otherwise wraps the first Principale container's
        /// parsed XAML in a top-aligned grid at least minHeight tall. A non-empty list is expected
        /// to contain a Principale container.
        /// </summary>
        public static UIElement ExtractMainContent(System.Collections.Generic.List<UIContainer> uIContainers, double minHeight = 120d)
        {
            if (uIContainers?.Count > 0)
            {
                UIContainer firstPanel = uIContainers.FirstOrDefault(a => a.Description == "Principale");
                return new Grid
                {
                    VerticalAlignment = VerticalAlignment.Top,
                    MinHeight = minHeight,
                    Children = {
                        DefineMainContent(firstPanel)
                    }
                };
            }
            return null;
        }

        /// <summary>
        /// Counterpart of ExtractMainContent that drops every Principale container, so [Principale,
        /// A, B] yields [A, B]; a null or empty list gives a new empty list.
        /// </summary>
        public static System.Collections.Generic.List<UIContainer> FilterUIContainerForContent(System.Collections.Generic.List<UIContainer> uIContainers)
        {
            if (uIContainers?.Count > 0)
            {
                return uIContainers.Where(a => a.Description != "Principale").ToList();
            }
            return new System.Collections.Generic.List<UIContainer>();
        }

        /// <summary>
        /// The XAML root must be a UIElement; a Panel root is stretched horizontally and aligned to
        /// the top, while other roots are returned unchanged.
        /// </summary>
        private static UIElement DefineMainContent(UIContainer firstPanel)
        {
            UIElement uiElem = (UIElement)XamlReader.Parse(firstPanel.Xaml);
            if (uiElem is Panel panel)
            {
                panel.HorizontalAlignment = HorizontalAlignment.Stretch;
                panel.VerticalAlignment = VerticalAlignment.Top;
            }

            return uiElem;
        }
    }
}
