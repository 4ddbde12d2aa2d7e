/*
 * Runs mouse-driven drag and drop between two FrameworkElements through weak event subscriptions,
 * and defines WeakEventManager subclasses for single WPF events. DragAndDropHelper listens for
 * preview mouse down, up and move on the source, and for Drop on the consumer. A press records the
 * start point. A move past the system drag thresholds asks the source for the dragged context and
 * starts DoDragDrop. A drop fetches the data by the recorded type and passes it to the source's
 * EndDrag and then the consumer's Drop. Each manager attaches one handler per source in
 * StartListening, detaches it in StopListening, forwards events with DeliverEvent and exposes
 * static AddListener and RemoveListener over one instance per manager type.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Receives events through weak event managers, so the source and consumer hold no strong
    /// references to the helper. Dispose removes all four registrations.
    /// </summary>
    public class DragAndDropHelper : IWeakEventListener , IDisposable
    {
        #region プロパティ

        /// <summary>
        /// The element that items are dragged from.
        /// </summary>
        private IDragDropSource mSource;

        /// <summary>
        /// The element that receives dropped items.
        /// </summary>
        private IDragDropConsumer mConsumer;

        /// <summary>
        /// This is the type that is allowed to be dropped.
        /// </summary>
        private Type mDraggedType;

        /// <summary>
        /// This is the location that the mouse button was depressed at.
        /// </summary>
        private Point startPoint;

        /// <summary>
        /// Last mouse position seen during a move, in the same coordinate space as startPoint
        /// because both use GetPosition(null).
        /// </summary>
        private Point mouseCoord;

        /// <summary>
        /// Are we in the middle of a drag, if we are, then we want to make sure people
        /// don't destroy the item being dragged, so stop responding to events, until we're
        /// done.
        /// </summary>
        private bool IsDragging { get; set; }

        #endregion

        #region コントローラ

        /// <summary>
        /// Constructs the default drag and drop handler.
        /// </summary>
        public DragAndDropHelper(IDragDropSource source, IDragDropConsumer consumer)
        {
            // Checks the runtime type, because the interfaces alone do not guarantee a
            // FrameworkElement and the event managers below need one.
            if (!typeof(FrameworkElement).IsAssignableFrom(source.GetType()))
            {
                throw new ArgumentException("source must implement IDragDropSource and must be a FrameworkElement");
            }

            if (!typeof(FrameworkElement).IsAssignableFrom(consumer.GetType()))
            {
                throw new ArgumentException("consumer must implement IDragDropSource and must be a FrameworkElement");
            }
            // The constructor subscribes right away through PrepareElements, so Dispose is the
            // only place the subscriptions end.
            mSource = source;
            mConsumer = consumer;

            PrepareElements();
        }

        #endregion

        #region 公開メソッド

        /// <summary>
        /// Sets up event handlers to native code base events.
        /// </summary>
        public void PrepareElements()
        {
            // The casts succeed because the constructor accepted only FrameworkElement instances.
            // Press, release and move come from the source; drops come from the consumer.
            PreviewMouseLeftButtonDownEventManager.AddListener(this.mSource as FrameworkElement, this);
            PreviewMouseLeftButtonUpEventManager.AddListener(this.mSource as FrameworkElement, this);
            PreviewMouseMoveEventManager.AddListener(this.mSource as FrameworkElement, this);
            DropEventManager.AddListener(this.mConsumer as FrameworkElement, this);
        }

        public bool ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            // A new press starts a fresh gesture: it records the anchor point and discards any
            // remembered dragged type.
            if (managerType == typeof(PreviewMouseLeftButtonDownEventManager))
            {
                var ev = e as MouseButtonEventArgs;
                this.startPoint = ev.GetPosition(null);
                this.IsDragging = false;
                this.mDraggedType = null;
                return true;
            }

            // A release ends a drag in progress. A plain click without movement just returns.
            if (managerType == typeof(PreviewMouseLeftButtonUpEventManager))
            {
                if (this.IsDragging)
                {
                    this.IsDragging = false;
                    this.mDraggedType = null;
                }
                return true;
            }

            if (managerType == typeof(PreviewMouseMoveEventManager))
            {

                var ev = e as MouseEventArgs;
                this.mouseCoord = ev.GetPosition(null);
                // Distance from the press point to the current mouse position. If the horizontal
                // threshold is 4, a move from (100,100) to (103,100) gives |diff.X| = 3 and no
                // drag starts, while (104,100) starts one.
                Vector diff = this.startPoint - this.mouseCoord;
                if (this.IsDragging == false && ev.LeftButton == MouseButtonState.Pressed)
                {
                    if (Math.Abs(diff.X) >= SystemParameters.MinimumHorizontalDragDistance ||
                            Math.Abs(diff.Y) >= SystemParameters.MinimumVerticalDragDistance)
                    {
                        // The source decides what is being dragged from the element under the
                        // mouse; a null result means nothing there can be dragged.
                        var draggedContext = this.mSource.StartDrag(ev.Source as FrameworkElement);

                        if (draggedContext != null && this.IsDragging == false)
                        {
                            // The context's type is recorded because the Drop branch retrieves the
                            // data by this same type from the DataObject.
                            this.mDraggedType = draggedContext.DraggedContext.GetType();
                            var dataObj = new DataObject(draggedContext.DraggedContext);
                            this.IsDragging = true;
                            // IsDragging is set before DoDragDrop so move events raised during the
                            // drag do not start a second one. DoDragDrop returns only after the
                            // drop completes or is cancelled, and only the Move effect is offered.
                            DragDrop.DoDragDrop(draggedContext.DraggedObject, dataObj, DragDropEffects.Move);
                        }
                        return true;
                    }
                }
                return true;
            }
            if (managerType == typeof(DropEventManager))
            {
                var ev = e as DragEventArgs;
                // A drop without a drag started by this helper, such as data from elsewhere, is
                // ignored apart from clearing the drag flag.
                if (this.mDraggedType == null)
                {
                    this.IsDragging = false;
                    return true;
                }

                var data = (ev.Data as DataObject).GetData(mDraggedType);

                // State is cleared before the callbacks, so the helper is ready for the next
                // gesture even if EndDrag or Drop throws.
                this.IsDragging = false;
                this.startPoint = new Point();
                this.mDraggedType = null;

                // The source is told first, then the consumer receives the same data object.
                this.mSource.EndDrag(data);
                mConsumer.Drop(data);
                return true;
            }

            // Events from unknown managers are also reported as handled.
            return true;
        }


        public void Dispose()
        {

            // Removal uses the same elements and the same listener as PrepareElements, so each
            // registration finds its match.
            PreviewMouseLeftButtonDownEventManager.RemoveListener(this.mSource as FrameworkElement, this);
            PreviewMouseLeftButtonUpEventManager.RemoveListener(this.mSource as FrameworkElement, this);
            PreviewMouseMoveEventManager.RemoveListener(this.mSource as FrameworkElement, this);
            DropEventManager.RemoveListener(this.mConsumer as FrameworkElement, this);
            // Clearing the references ends the helper's use of the source and consumer; the
            // instance is not meant to handle events afterwards.
            mSource = null;
            mConsumer = null;
        }
        #endregion
    }

    /// <summary>
    /// Forwards GiveFeedback to weak listeners; AddListener and RemoveListener accept only
    /// FrameworkElement sources.
    /// </summary>
    public class GiveFeedbackEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            // Direct cast: a source that is not a FrameworkElement throws InvalidCastException
            // here, which the typed AddListener prevents.
            var logicalElement = (FrameworkElement)source;
            logicalElement.GiveFeedback += new GiveFeedbackEventHandler(GiveFeedbackEventManager_GiveFeedback);
        }

        protected override void StopListening(object source)
        {
            var logicalElement = (FrameworkElement)source;
            // Removing a newly created delegate works because delegates compare equal when target
            // and method match.
            logicalElement.GiveFeedback -= new GiveFeedbackEventHandler(GiveFeedbackEventManager_GiveFeedback);
        }

        // Event source will call this method.
        private void GiveFeedbackEventManager_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        public static void AddListener(FrameworkElement source, IWeakEventListener listener)
        {
            // WeakEventManager calls StartListening when the first listener for a source is added.
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(FrameworkElement source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static GiveFeedbackEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(GiveFeedbackEventManager);
                // GetCurrentManager returns the manager registered for this type, or null before
                // one exists.
                GiveFeedbackEventManager manager = (GiveFeedbackEventManager)GetCurrentManager(managerType);

                // at first use, create and register a new manager
                if (manager == null)
                {
                    manager = new GiveFeedbackEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }
    }

    /// <summary>
    /// Forwards LayoutUpdated to weak listeners. AddListener accepts any object, but StartListening
    /// dereferences it as a UIElement, so other sources fail with a NullReferenceException.
    /// </summary>
    public class LayoutUpdatedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            var uie = (source as UIElement);
            uie.LayoutUpdated += new EventHandler(SourceLayoutUpdated);
        }

        protected override void StopListening(object source)
        {
            var uie = (source as UIElement);
            uie.LayoutUpdated -= new EventHandler(SourceLayoutUpdated);
        }

        // Event source will call this method.
        private void SourceLayoutUpdated(object sender, EventArgs e)
        {
            DeliverEvent(sender, e);
        }

        /// <summary>
        /// Registering a listener here attaches the LayoutUpdated handler to the source on its
        /// first registration.
        /// </summary>
        public static void AddListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static LayoutUpdatedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(LayoutUpdatedEventManager);
                LayoutUpdatedEventManager manager = (LayoutUpdatedEventManager)GetCurrentManager(managerType);

                // at first use, create and register a new manager
                if (manager == null)
                {
                    manager = new LayoutUpdatedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }
    }

    /// <summary>
    /// Forwards the routed Loaded event to weak listeners; only FrameworkElement sources can be
    /// attached.
    /// </summary>
    public class LoadedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            var uie = (source as FrameworkElement);
            uie.Loaded += new RoutedEventHandler(SourceLoaded);
        }

        protected override void StopListening(object source)
        {
            var uie = (source as FrameworkElement);
            uie.Loaded -= new RoutedEventHandler(SourceLoaded);
        }

        // Event source will call this method.
        private void SourceLoaded(object sender, EventArgs e)
        {
            // The handler's EventArgs parameter accepts RoutedEventArgs, so the method can be
            // wrapped in a RoutedEventHandler.
            DeliverEvent(sender, e);
        }

        public static void AddListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static LoadedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(LoadedEventManager);
                // Uses an as-cast, so a manager of another type stored under this key would be
                // replaced instead of throwing.
                LoadedEventManager manager = GetCurrentManager(managerType) as LoadedEventManager;

                // at first use, create and register a new manager
                if (manager == null)
                {
                    manager = new LoadedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }
    }

    /// <summary>
    /// Forwards INotifyPropertyChanging notifications to weak listeners.
    /// </summary>
    public class PropertyChangingEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            // Sources that do not implement INotifyPropertyChanging are ignored silently instead
            // of throwing, unlike the other managers here.
            var notifier = source as System.ComponentModel.INotifyPropertyChanging;
            if (notifier != null)
            {
                notifier.PropertyChanging += new System.ComponentModel.PropertyChangingEventHandler(notifier_PropertyChanging);
            }
        }

        protected override void StopListening(object source)
        {
            var notifier = source as System.ComponentModel.INotifyPropertyChanging;
            if (notifier != null)
            {
                notifier.PropertyChanging -= new System.ComponentModel.PropertyChangingEventHandler(notifier_PropertyChanging);
            }
        }

        // Event source will call this method.
        private void notifier_PropertyChanging(object sender, System.ComponentModel.PropertyChangingEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        // Convenient wrappers ...
        public static void AddListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        // Get the event manager for the current thread.
        private static PropertyChangingEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(PropertyChangingEventManager);
                PropertyChangingEventManager manager = (PropertyChangingEventManager)GetCurrentManager(managerType);

                // at first use, create and register a new manager
                if (manager == null)
                {
                    manager = new PropertyChangingEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }
    }

    /// <summary>
    /// Forwards SelectionChanged from Selector-based controls, such as ListBox or ComboBox, to weak
    /// listeners; other sources fail when StartListening dereferences them.
    /// </summary>
    public class SelectionChangedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            var uie = (source as System.Windows.Controls.Primitives.Selector);
            uie.SelectionChanged += new SelectionChangedEventHandler(Selector_SelectionChanged);
        }

        protected override void StopListening(object source)
        {
            var uie = (source as System.Windows.Controls.Primitives.Selector);
            uie.SelectionChanged -= new SelectionChangedEventHandler(Selector_SelectionChanged);
        }

        // Event source will call this method.
        private void Selector_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The SelectionChangedEventArgs reach listeners unchanged, so they can read the added
            // and removed items.
            DeliverEvent(sender, e);
        }

        public static void AddListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static SelectionChangedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(SelectionChangedEventManager);
                SelectionChangedEventManager manager = (SelectionChangedEventManager)GetCurrentManager(managerType);

                // at first use, create and register a new manager
                if (manager == null)
                {
                    manager = new SelectionChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }
    }

    /// <summary>
    /// Forwards ItemContainerGenerator.StatusChanged to weak listeners. ConditionHelper uses it to
    /// wait until a list has generated its row containers.
    /// </summary>
    public class StatusChangedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            var uie = (source as System.Windows.Controls.ItemContainerGenerator);
            uie.StatusChanged += new EventHandler(ItemContainerGenerator_StatusChanged);
        }

        protected override void StopListening(object source)
        {
            var uie = (source as System.Windows.Controls.ItemContainerGenerator);
            uie.StatusChanged -= new EventHandler(ItemContainerGenerator_StatusChanged);
        }

        // Event source will call this method.
        private void ItemContainerGenerator_StatusChanged(object sender, EventArgs e)
        {
            // Listeners receive the generator as the sender and read its Status to decide whether
            // generation has finished.
            DeliverEvent(sender, e);
        }

        public static void AddListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(Object source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static StatusChangedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(StatusChangedEventManager);
                StatusChangedEventManager manager = (StatusChangedEventManager)GetCurrentManager(managerType);

                // at first use, create and register a new manager
                if (manager == null)
                {
                    manager = new StatusChangedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }
    }

    /// <summary>
    /// Forwards the routed Unchecked event from ToggleButton sources, such as CheckBox or
    /// RadioButton, to weak listeners.
    /// </summary>
    public class UncheckedEventManager : WeakEventManager
    {
        protected override void StartListening(object source)
        {
            var uie = (source as System.Windows.Controls.Primitives.ToggleButton);
            uie.Unchecked += new RoutedEventHandler(OnUnchecked);
        }

        protected override void StopListening(object source)
        {
            var uie = (source as System.Windows.Controls.Primitives.ToggleButton);
            uie.Unchecked -= new RoutedEventHandler(OnUnchecked);
        }

        // Event source will call this method.
        private void OnUnchecked(object sender, RoutedEventArgs e)
        {
            DeliverEvent(sender, e);
        }

        /// <summary>
        /// The ToggleButton parameter type keeps non-toggle sources from reaching StartListening,
        /// whose cast would otherwise yield null.
        /// </summary>
        public static void AddListener(System.Windows.Controls.Primitives.ToggleButton source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedAddListener(source, listener);
        }

        public static void RemoveListener(System.Windows.Controls.Primitives.ToggleButton source, IWeakEventListener listener)
        {
            CurrentManager.ProtectedRemoveListener(source, listener);
        }

        private static UncheckedEventManager CurrentManager
        {
            get
            {
                Type managerType = typeof(UncheckedEventManager);
                // Uses an as-cast like LoadedEventManager, so a null or mismatched entry leads to
                // a new manager being registered.
                var manager = (GetCurrentManager(managerType)) as UncheckedEventManager;

                // at first use, create and register a new manager
                if (manager == null)
                {
                    manager = new UncheckedEventManager();
                    SetCurrentManager(managerType, manager);
                }

                return manager;
            }
        }
    }
}
