/*
 * Builds a report window's content from an AutoReportConfig during initialization. It then sizes
 * the window from the config, falling back to 600 by 400, and widens it so the widest child
 * element fits.
 */
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
	public class WindowAutoReport : WindowReportBase, IAutoWindow
	{

        static WindowAutoReport()
        {
            // These calls give the window 400 by 600 as its default height and width. The
            // config-based sizing in OnInitialized can override them.
            HeightProperty.AddOwner(typeof(WindowAutoReport), new FrameworkPropertyMetadata(400.0));
            WidthProperty.AddOwner(typeof(WindowAutoReport), new FrameworkPropertyMetadata(600.0));
        }


        /// <summary>
        /// Constructor.
        /// </summary>
        public WindowAutoReport()
        {
            mBindingActionDelegate = WindowUtility.AutoEntityBindingActionRoutine;

        }


        protected override void OnInitialized(System.EventArgs e)
        {

            // The content, base initialization and sizing all run only when Config is an
            // AutoReportConfig.
            AutoReportConfig reportConfig = Config as AutoReportConfig;

            if (reportConfig != null)
            {
                UIContainer contentWindow = reportConfig.UIMainContainer;
                System.Windows.Controls.Panel uiGrid = WindowUtility.LoadUIExtension(contentWindow, mUIManager);
                this.Content = uiGrid;

                
                base.OnInitialized(e);

               
                // An unset (NaN) width is turned into 0 so the width comparison below works on a
                // number.
                if (Double.IsNaN(Width))
                {
                    Width = 0;
                }

                
                 // A config width of 0 or less means no size is configured, so the 600 by 400
                 // fallback is used.
                 if (reportConfig.Width > 0)
                {
                    Width = reportConfig.Width;
                    Height = reportConfig.Height;
                }
                else
                {
                    Width = 600;
                    Height = 400;
                }


                //--> Adjust the width to fit content
                if (uiGrid.Children.Count > 0)
                {
                   
                  double maxWidth = uiGrid.Children.OfType<FrameworkElement>().Max(a => a.Width);

                    // The 16 plus 4 adds 20 pixels of margin. For example, with a widest child of
                    // 700, 720 is greater than 600, so Width and MinWidth both become 720.
                    if (maxWidth + 16+4 > Width)
                    {
                        Width = maxWidth + 16+4;
                        MinWidth = Width;

                    }
                }
            }
        }

       

    }

}
