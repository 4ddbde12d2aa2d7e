/*
 * Builds a card window's content from an AutoCardConfig and sizes the window from it. When Config
 * is an AutoCardConfig, the panel made from its main UI container by WindowUtility.LoadUIExtension
 * goes into a top-aligned grid that becomes the window content. The window size is set before and
 * after base.OnApplyTemplate. Without such a config, only the base template is applied.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Windows;
using System.Windows.Controls;
using System.Linq;

namespace Pellarex.EstroAF.WPF
{

    /// <summary>
    /// The Card Window which is generated automatically from its configuration
    /// </summary>
    public class WindowAutoCard : WindowCardBase, IAutoWindow
    {

        /// <summary>
        /// Constructor
        /// </summary>
        public WindowAutoCard()
        {
            // Entity binding for this window goes through the shared automatic binding routine in
            // WindowUtility.
            mBindingActionDelegate = WindowUtility.AutoEntityBindingActionRoutine;
        }


        protected override void OnInitialized(System.EventArgs e)
        {
            base.OnInitialized(e);
        }

        /// <summary>
        /// Override OnApplyTemplate
        /// </summary>
        public override void OnApplyTemplate()
        {
            AutoCardConfig cardConfig = Config as AutoCardConfig;

            // A missing or differently typed config leaves the content as it is.
            if (cardConfig != null)
            {
                Grid mainGrid = new Grid();
                mainGrid.VerticalAlignment = VerticalAlignment.Top;
                // The 120 minimum keeps the grid from collapsing while the extension panel has
                // little content.
                mainGrid.MinHeight = 120;

                UIContainer uiGridContainer = cardConfig.UIMainContainer;
                System.Windows.Controls.Panel uiGrid = WindowUtility.LoadUIExtension(uiGridContainer, mUIManager);
                mainGrid.Children.Add(uiGrid);
                this.Content = mainGrid;
            }

            System.Collections.Generic.List<UIGridContainer> uiGridContainers = GetExtensionUIGridAutoContainers();
            if (cardConfig == null)
            {
                base.OnApplyTemplate();
                return;
            }
            // These sizes apply only while base.OnApplyTemplate runs. With no extension grid
            // containers, a config width of 0 or less leaves the current size untouched. With
            // containers, the height is held at 30.
            if (uiGridContainers.Count() == 0)
            {
                if (cardConfig.Width > 0)
                {
                    Width = cardConfig.Width;
                    Height = cardConfig.Height;
                }

            }
            else
            {
                Width = cardConfig.Width;
                Height = 30;
            }

            base.OnApplyTemplate();

            // After the base template is applied, the width is fixed to the config width and
            // becomes the minimum width. Height and MinHeight end at the config height, because
            // the count is never negative.
            Width = cardConfig.Width;
            Height = 50;
            MinWidth = Width;


            if (uiGridContainers.Count() >= 0)
            {
                Height = cardConfig.Height;
                MinHeight = cardConfig.Height;
            }


        }



    }
}
