/*
 * A collapsible list of widgets that users reorder by dragging. A plain List<IWidget> source is
 * copied into an ObservableCollection so items can be moved. Press and a drag of more than 10
 * pixels start a drag that carries the source index. DragEnter and DragLeave on each widget
 * container toggle IsDraggingTarget, which shows a translucent rectangle added to the container's
 * Grid when it loads. A drop moves the item and starts a one-second timer; when it fires,
 * positions are saved through the behaviour on the UI thread. The configuration toggle opens the
 * widget gallery.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Input;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.Core;
using System.ComponentModel;
using System.Collections.ObjectModel;
using System.Timers;
using System.Windows.Shapes;
using System.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    public class WidgetList : CollapsibleGenericListBox
    {
        /// <summary>
        /// -1 means no drag started from this list. OnDrop and DragEnter act only on data whose
        /// index matches this value, and it is reset after a drop lands on a widget.
        /// </summary>
        private int mIndexMoving = -1;

        ToggleButton mPartConfigurationButton;
        Image mPartBackgroundIcon;

        /// <summary>
        /// Shared by every drag-target rectangle; it is a clone of the panel brush made translucent
        /// in OnInitResources.
        /// </summary>
        protected Brush mDragAreaBackground;

        /// <summary>
        /// Besides storing the flag, SetIsDraggingTarget shows or hides the container's drag
        /// rectangle; AffectsRender triggers a redraw.
        /// </summary>
        public static readonly DependencyProperty IsDraggingTargetProperty;

        /// <summary>
        /// Created only outside the designer; the first move starts it and it stops itself when it
        /// fires.
        /// </summary>
        System.Timers.Timer mItemMovedTimer;

        static WidgetList()
        {
            IsDraggingTargetProperty = DependencyProperty.RegisterAttached("IsDraggingTarget", typeof(bool), typeof(WidgetList), new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.AffectsRender));

            // The coerce callback swaps a List<IWidget> source for an observable copy.
            ItemsControl.ItemsSourceProperty.AddOwner(typeof(WidgetList), new FrameworkPropertyMetadata(ItemsControl.ItemsSourceProperty.DefaultMetadata.DefaultValue, null, new CoerceValueCallback(ItemsSourcePropertyCorceValue)));
        }

        public WidgetList() 
            : base()
        {
            this.DefaultStyleKey = typeof(WidgetList);
            this.ListWidth = 200;
            // OnApplyTemplate later uses this MaxWidth as the list panel's width.
            this.MaxWidth = 200;
        }

        /// <summary>
        /// Null until OnApplyTemplate runs outside the designer, or when the base behaviour is not
        /// a WidgetViewBehaviour.
        /// </summary>
        private WidgetViewBehaviour Behaviour
        {
            get
            {
                return this.mBehaviour as WidgetViewBehaviour;
            }
        }

        /// <summary>
        /// The exact type must match, so a subclass of List&lt;IWidget&gt; or a List of a concrete
        /// widget type passes unchanged. After the copy, reorders change only the copy and later
        /// additions to the original list are not seen.
        /// </summary>
        private static object ItemsSourcePropertyCorceValue(DependencyObject d, object baseValue)
        {
            Type testType = typeof(List<IWidget>);

            if (baseValue != null && testType == baseValue.GetType())
            {
                return new ObservableCollection<IWidget>((List<IWidget>)(baseValue));
            }

            return baseValue;
        }

        public override void OnApplyTemplate()
        {
            // Outside the designer the template must provide PART_ConfigurationButton, because it
            // is used below without a null check.
            mPartConfigurationButton = Template.FindName("PART_ConfigurationButton", this) as ToggleButton;
            mPartBackgroundIcon = Template.FindName("PART_BackgroundIcon", this) as Image;

            base.OnApplyTemplate();
            
            if (!WpfUtility.IsDesignMode(this))
            {
                this.mBehaviour = new WidgetViewBehaviour();
                WpfUtility.InitCommandReceiver(this, this.mBehaviour);

                // It is reset before the handlers are attached, so this assignment cannot open the
                // gallery.
                mPartConfigurationButton.IsChecked = false;
                mPartConfigurationButton.Checked += new RoutedEventHandler(mPartConfigurationButton_CheckedOrUnchecked);
                mPartConfigurationButton.Unchecked += new RoutedEventHandler(mPartConfigurationButton_CheckedOrUnchecked);

                mPartListPanel.Width = this.MaxWidth;

                // System.Timers.Timer raises Elapsed on a thread-pool thread, which is why the
                // handler hops to the dispatcher.
                mItemMovedTimer = new System.Timers.Timer(1000);
                mItemMovedTimer.Elapsed += new ElapsedEventHandler(this.ItemMovedTimer_Elapsed);
            }
        }

        void ItemMovedTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Stopped first so that one start produces exactly one save.
            mItemMovedTimer.Stop();

            this.Dispatcher.SafeInvoke(() => { Behaviour.SaveWidgetPosition(); }, CancellationToken);
        }

        void mPartConfigurationButton_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            if (Behaviour == null)
            {
                return;
            }
            // Only a change to checked opens the gallery. The callback sets the button back to
            // unchecked, which re-enters this handler and does nothing.
            if (mPartConfigurationButton.IsChecked.HasValue)
            {
                if (mPartConfigurationButton.IsChecked.Value)
                {
                    Behaviour.ShowWidgetGallery(() => { mPartConfigurationButton.IsChecked = false; });
                }
            }
        }

        protected override void OnInitResources()
        {
            base.OnInitResources();

            mBackground = Brushes.Transparent;
            mBorderBrush = ControlTheme.ThemedResources.FontColorSelected;
            mForeground = ControlTheme.ThemedResources.FontColor;

            mDragAreaBackground = ControlTheme.ThemedResources.PanelBackground.CloneCurrentValue();
            // Opacity 0.2 is set on the clone, so the shared theme brush keeps its own opacity.
            mDragAreaBackground.Opacity = 0.2;
        }

        protected override void OnEnsureForeground()
        {
            base.OnEnsureForeground();

            ImageIconElement.SetIconBrush(this.mPartBackgroundIcon, ControlTheme.ThemedResources.IconColorAzureGray);
        }

        /// <summary>
        /// Removing a new delegate works because delegates for the same method and instance compare
        /// equal. The timer and button are released before the base disposal runs.
        /// </summary>
        protected override void OnDispose()
        {
            if (mItemMovedTimer != null)
            {
                mItemMovedTimer.Elapsed -= new ElapsedEventHandler(this.ItemMovedTimer_Elapsed);
                mItemMovedTimer.Stop();
                mItemMovedTimer.Dispose();
            }
            mItemMovedTimer = null;

            if (mPartConfigurationButton != null)
            {
                mPartConfigurationButton.Checked -= new RoutedEventHandler(mPartConfigurationButton_CheckedOrUnchecked);
                mPartConfigurationButton.Unchecked -= new RoutedEventHandler(mPartConfigurationButton_CheckedOrUnchecked);
            }
            mPartConfigurationButton = null;

            base.OnDispose();
        }

        /// <summary>
        /// Holds the last left-button press point; the drag threshold is measured from it.
        /// </summary>
        Point? mMouseDownPoint;

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseLeftButtonDown(e);
            mMouseDownPoint = e.GetPosition(this);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);

            if (e.LeftButton == MouseButtonState.Pressed && mMouseDownPoint.HasValue)
            {
                var mouseMovement = e.GetPosition(this) - mMouseDownPoint.Value;

                // Either axis alone counts: a movement of (8, 11) starts a drag because 11 > 10,
                // while (10, 10) does not.
                if (Math.Abs(mouseMovement.X) > 10 || Math.Abs(mouseMovement.Y) > 10)
                {
                    ContentControl mouseOverContainer = GetWidgetItemUnderMouse(e.GetPosition(this));

                    if (mouseOverContainer != null)
                    {
                        // Drops are accepted only once a drag has started from this list.
                        this.AllowDrop = true;

                        int indexOfItem = this.ItemContainerGenerator.IndexFromContainer(mouseOverContainer);

                        DataObject data = new DataObject();
                        data.SetData("Integer", indexOfItem);

                        mIndexMoving = indexOfItem;

                        // DoDragDrop blocks until the drop completes or is cancelled, so OnDrop
                        // runs inside this call.
                        DragDrop.DoDragDrop(this, data, DragDropEffects.Move);
                    }
                }
            }
        }
        
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);

            if (e.Data.GetDataPresent("Integer"))
            {
                ObservableCollection<IWidget> newSource = this.ItemsSource as ObservableCollection<IWidget>;
                if (newSource != null)
                {
                    int dragIndex = Convert.ToInt32(e.Data.GetData("Integer"));

                    ContentControl containerUnderMouse = GetWidgetItemUnderMouse(e.GetPosition(this));

                    // Drops whose index differs from the one this list started are ignored, as are
                    // drops that do not land on a widget. In either case mIndexMoving and
                    // AllowDrop keep their values.
                    if (containerUnderMouse != null && dragIndex == mIndexMoving)
                    {
                        int dropIndex = this.ItemContainerGenerator.IndexFromContainer(containerUnderMouse);

                        // For [A, B, C] with drag 0 and drop 2, Move removes A and inserts it at
                        // index 2, giving [B, C, A].
                        if (dragIndex >= 0 && dropIndex >= 0 && dragIndex != dropIndex)
                        {
                            // A drop ends the drag without a DragLeave, so the highlight on the
                            // target is cleared here.
                            WidgetList.SetIsDraggingTarget(containerUnderMouse, false);
                            newSource.Move(dragIndex, dropIndex);
                            mItemMovedTimer.Start();
                        }
                        this.mIndexMoving = -1;
                        this.AllowDrop = false;
                    }
                }
            }

            // Marked handled whether or not anything moved.
            e.Handled = true;
        }

        private ContentControl GetWidgetItemUnderMouse(Point mouseCoordinate)
        {
            FrameworkElement uiElement = this.InputHitTest(mouseCoordinate) as FrameworkElement;
            if (uiElement != null)
            {
                // Walks up from the hit element to the first ContentControl that implements
                // IWidget, meaning the item container itself. If nothing is hit, the result is
                // null.
                return uiElement.GetVisualParent<ContentControl>(a => a is IWidget);
            }
            return null;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            base.PrepareContainerForItemOverride(element, item);

            var tb = element as FrameworkElement;

            // Only containers that are themselves IWidget get the drag and load handlers.
            if (element is IWidget && tb != null)
            {
                tb.Loaded += new RoutedEventHandler(this.IWidget_Loaded);
                tb.DragEnter += new DragEventHandler(this.IWidget_DragEnter);
                tb.DragLeave += new DragEventHandler(this.IWidget_DragLeave);
            }
        }

        protected override void ClearContainerForItemOverride(DependencyObject element, object item)
        {
            var tb = element as FrameworkElement;

            if (element is IWidget && tb != null)
            {
                tb.Loaded -= new RoutedEventHandler(this.IWidget_Loaded);
                tb.DragEnter -= new DragEventHandler(this.IWidget_DragEnter);
                tb.DragLeave -= new DragEventHandler(this.IWidget_DragLeave);
            }
            
            base.ClearContainerForItemOverride(element, item);
        }

        void IWidget_DragLeave(object sender, DragEventArgs e)
        {
            WidgetList.SetIsDraggingTarget((ContentControl)sender, false);
        }

        void IWidget_DragEnter(object sender, DragEventArgs e)
        {
            ContentControl senderContentControl = (ContentControl)sender;
            if (e.Data.GetDataPresent("Integer") && this.mIndexMoving >= 0)
            {
                int targetIndex = this.ItemContainerGenerator.IndexFromContainer(senderContentControl);
                if (targetIndex >= 0 && targetIndex != mIndexMoving)
                {
                    WidgetList.SetIsDraggingTarget(senderContentControl, true);
                }
            }
        }

        void IWidget_Loaded(object sender, RoutedEventArgs e)
        {
            (sender as FrameworkElement).Loaded -= new RoutedEventHandler(this.IWidget_Loaded);

            // Uses the first Grid in the container's visual tree; if it has no Grid, no highlight
            // is added.
            Grid container = (sender as FrameworkElement).FindVisualChild<Grid>();
            if (container != null)
            {
                Rectangle newDragArea = new Rectangle()
                {
                    Name = "IsDraggingTarget",
                    HorizontalAlignment = HorizontalAlignment.Stretch,
                    VerticalAlignment = VerticalAlignment.Stretch,
                    Fill = this.mDragAreaBackground,
                    Margin = new Thickness(5, 0, 5, 0),
                    Visibility = System.Windows.Visibility.Collapsed,
                };
                // A Grid without definitions has one implicit cell, so no span is needed in that
                // case.
                if (container.ColumnDefinitions.Count > 0)
                {
                    Grid.SetColumnSpan(newDragArea, container.ColumnDefinitions.Count);
                }
                if (container.RowDefinitions.Count > 0)
                {
                    Grid.SetRowSpan(newDragArea, container.RowDefinitions.Count);
                }

                // Added last, so with equal ZIndex it draws above the existing children.
                container.Children.Add(newDragArea);
            }
        }

        public static void SetIsDraggingTarget(UIElement element, bool value)
        {
            element.SetValue(WidgetList.IsDraggingTargetProperty, value);

            // The rectangle is found by the name given in IWidget_Loaded; if the container never
            // loaded, only the property is set.
            Rectangle toShow = element.FindVisualChild<Rectangle>(a => a.Name == "IsDraggingTarget");
            if (toShow != null)
            {
                toShow.Visibility = value ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            }
        }

        public static bool GetIsDraggingTarget(UIElement element)
        {
            return (bool)element.GetValue(WidgetList.IsDraggingTargetProperty);
        }

        protected override void OnIsExpandedChanged()
        {
            base.OnIsExpandedChanged();

            // Requires the template part, since the button is used without a null check;
            // collapsing the list hides both the button and the panel.
            mPartConfigurationButton.Visibility = this.IsExpanded ? Visibility.Visible : Visibility.Collapsed;
            mPartListPanel.Visibility = this.IsExpanded ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
