/*
 * An invisible marker element that notices when it is shown or hidden inside a grid column header.
 * It watches its own IsVisible through a property descriptor. When it becomes visible inside a
 * header whose list is in design mode, it hides the list's designer buttons and remembers that
 * list. When it is hidden again, it stops watching and, on a background dispatcher pass, shows the
 * designer buttons again for whichever column control is selected.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    public class GridDesignerDnD : UIElement
    {
        private ListViewBase mList;
        public GridDesignerDnD() : base()
        {
            // Subscribes to IsVisible on this element. The subscription is removed only on the
            // first hide that follows a successful show.
            DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(UIElement)).AddValueChanged(this, OnIsVisiblePropertyChanged);
        }
        private void OnIsVisiblePropertyChanged(object sender, EventArgs e)
        {
            // To reach the list, it walks from the template root up to the GridViewColumnHeader
            // that owns that template, then up the visual tree to the ListViewBase. Any missing
            // link ends the walk, and mList stays null.
            if (IsVisible)
            {
                var p = VisualParent as FrameworkElement;
                if (p is not null)
                {
                    var c = p.TemplatedParent as GridViewColumnHeader;
                    if (c is not null)
                    {
                        var l = WpfUtility.GetVisualParent<ListViewBase>(c);
                        if (l is not null)
                        {
                            if (l.IsDesignModeActive)
                            {
                                l.HideDesignerButtons();
                                mList = l;
                            }
                        }
                    }
                }
            }
            else
            {
                if (mList is not null)
                {
                    // After this line, later visibility changes are no longer observed.
                    DependencyPropertyDescriptor.FromProperty(UIElement.IsVisibleProperty, typeof(UIElement)).RemoveValueChanged(this, OnIsVisiblePropertyChanged);
                    // Runs at Background priority, so it runs after higher-priority dispatcher
                    // work such as layout. The lambda reads the field mList when it runs, and the
                    // list's CancellationToken is passed along.
                    this.Dispatcher.SafeBeginInvoke(new Action(() =>
                    {
                        var c = WpfUtility.FindVisualChild<GridViewColumnControl>(mList, (a) => a.IsSelected);
                        if (c is not null)
                        {
                            mList.ShowDesignerButtons(c);
                        }
                        mList = null;
                    }), DispatcherPriority.Background, mList.CancellationToken);
                }
            }
        }
    }
}
