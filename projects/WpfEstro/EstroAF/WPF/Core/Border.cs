/*
 * Decorates a WPF border with validation feedback. While ErrorMessage is non-empty, the border
 * brush is coerced to the error brush. When the owning control has focus, a MessageAdorner is
 * added to an adorner layer to show the text. The owning control is found on Loaded, and again on
 * each visual-state pass when Hosted: either the cell behind a CellEditAdorner or FilterBox, or
 * the nearest IControlBinding control. ShowError and HideError share the adorner, the visibility
 * flag and the parent window's move and resize subscriptions, so a window move or resize hides the
 * message, and Dispose detaches all of these.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Threading;
using System.Windows.Data;

namespace Pellarex.EstroAF.WPF.Core
{
    public class Border : System.Windows.Controls.Border, IDisposable
    {
        #region [	global field(s)	]

        /// <summary>
        /// Last brush set from outside whose string form differs from the error brush;
        /// EnsureVisualState restores it when the error clears. It starts transparent, matching the
        /// overridden default.
        /// </summary>
        private Brush mXamlBorderBrush = Brushes.Transparent;
        /// <summary>
        /// Created lazily by the first ShowError that finds an adorner layer; it is null before
        /// that and again after Dispose.
        /// </summary>
        private MessageAdorner mMessageLayer;
        /// <summary>
        /// Only assigned on Loaded when a parent control was found; its LocationChanged and
        /// SizeChanged events are hooked while the message shows.
        /// </summary>
        private Window mParentWindow;
        private Control mParentControl;
        /// <summary>
        /// Empty means no error; both the brush coercion and EnsureVisualState test it with
        /// IsNullOrEmpty.
        /// </summary>
        private string mErrorMessage = String.Empty;
        /// <summary>
        /// Set by ShowError and cleared by HideError; HideError does nothing while it is false.
        /// </summary>
        private bool mIsErrorVisible = false;

        #endregion

        public Brush ErrorBrush
        {
            get
            {
                // In design mode a fixed dark red is returned instead of the themed error brush.
                if (WpfUtility.IsDesignMode(this))
                {
                    return System.Windows.Media.Brushes.DarkRed;
                }
                return ControlTheme.ThemedResources.ControlErrorBrush;
            }
        }

        /// <summary>
        /// Checked by ShowError and HideError: once cancellation is requested, both return without
        /// changing anything. OnInitialized and Dispose reset it to None.
        /// </summary>
        internal CancellationToken CancellationToken
        {
            get;
            set;
        }

        static Border()
        {
            // Replaces the BorderBrush default with Transparent and adds a coerce callback. Any
            // incoming brush whose string form differs from the error brush is remembered as the
            // border's own brush, so applying the error brush never overwrites it. The effective
            // value is the incoming brush when there is no error message, and the error brush
            // otherwise.
            BorderBrushProperty.OverrideMetadata(typeof(Border), 
                                                 new FrameworkPropertyMetadata(System.Windows.Media.Brushes.Transparent, null, 
                                                 (DependencyObject d, object v) => 
                                                 {
                                                     Brush xamlBorderBrush = (Brush)v;
                                                     Border _this = (Border)d;

                                                     // Brushes are compared by ToString, not by
                                                     // reference, so a different instance with the same
                                                     // string form as the error brush is not remembered.
                                                     if(xamlBorderBrush != null && _this.ErrorBrush.ToString() != xamlBorderBrush.ToString())
                                                     {
                                                         _this.mXamlBorderBrush = xamlBorderBrush;
                                                     }

                                                     if (String.IsNullOrEmpty(_this.mErrorMessage))
                                                     {
                                                         return xamlBorderBrush;
                                                     }
                                                     return _this.ErrorBrush;
                                                 }));
        }

        public Border()
        {
        }

        /// <summary>
        /// When true, the border sits inside a cell or FilterBox. The parent control is then looked
        /// up through CellEditAdorner or FilterBox, and the adorner goes on the layer of
        /// GetRootElementForHostedControl instead of the border's own.
        /// </summary>
        public bool Hosted
        {
            get;
            set;
        }
        
        internal Control ParentControl
        {
            get
            {
                //	should be non-null when there is error message's visible

                return this.mParentControl;
            }
        }

        public bool IsErrorVisible
        {
            get
            {
                return mIsErrorVisible;
            }
        }

        public string ErrorMessage
        {
            get
            {
                return mErrorMessage;
            }
            set
            {
                // Only an actual change triggers work, and the visual update is handed to
                // Dispatcher.SafeBeginInvoke rather than run inline.
                if (mErrorMessage != value)
                {
                    mErrorMessage = value;
                    Dispatcher.SafeBeginInvoke(() =>
                    {
                        OnErrorMessageChanged();

                    });
                }
            }
        }

        private void OnErrorMessageChanged()
        {
            // Messages set before initialization update no visuals here, and OnInitialized does
            // not call EnsureVisualState.
            if (!this.IsInitialized)
            {
                return;
            }
            EnsureVisualState();
        }

        /// <summary>
        /// Drives both the brush and the popup from the current message. Empty: restore the
        /// remembered brush, or the themed border brush if that is null, and hide. Non-empty: apply
        /// the error brush, then show the message only when the parent control has focus or
        /// keyboard focus, or is a Cell that is focused or editing. Otherwise the popup is left as
        /// it is.
        /// </summary>
        internal void EnsureVisualState()
        {
            if (String.IsNullOrEmpty(this.ErrorMessage))
            {
                BorderBrush = mXamlBorderBrush ?? ControlTheme.ThemedResources.ControlBorder;
                HideError();
                return;
            }

            BorderBrush = ErrorBrush;

            // Hosted borders look the parent up again on every pass, not only on Loaded.
            if (Hosted)
            {
                GetParentControl();
            }

            if (ParentControl != null)
            {
                if (ParentControl.IsFocused || ParentControl.IsKeyboardFocused || ParentControl.IsKeyboardFocusWithin)
                {
                    ShowError();
                }
                else
                {
                    // An unfocused Cell still shows the message while it is editing.
                    Cell cell = ParentControl as Cell;

                    if (cell != null)
                    {
                        if (cell.IsFocused || cell.IsKeyboardFocused || cell.IsKeyboardFocusWithin || cell.IsEditing)
                        {
                            ShowError();
                        }
                    }
                }
                
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            CancellationToken = CancellationToken.None;
            // Captures the brush set in XAML before base initialization, so the first restore
            // returns to it.
            mXamlBorderBrush = BorderBrush;

            base.OnInitialized(e);

            // Parent lookup needs the visual tree, so it waits for Loaded. Design mode skips it,
            // leaving ParentControl null for non-hosted borders.
            if (!WpfUtility.IsDesignMode(this))
            {
                Loaded += Border_Loaded;
            }
        }

        private void Border_Loaded(object sender, RoutedEventArgs e)
        {
            // Unhooks itself first so the lookup runs only once.
            Loaded -= Border_Loaded;

            GetParentControl();
            // The window is only tracked when a parent control exists; without one, ShowError
            // skips the move and resize hooks.
            if (mParentControl != null)
            {
                mParentWindow = Window.GetWindow(this);
            }
        }

        private void GetParentControl()
        {
            if (Hosted)
            {
                //	if EditBound then parent-most control is CellEditAdorner, else it should be Cell itself.

                CellEditAdorner editAdorner = WpfUtility.GetVisualParent<CellEditAdorner>(this);
                if(editAdorner != null)
                {
                    mParentControl = editAdorner.mCell;
                }
                // Falls back to an enclosing FilterBox only if no cell was found. Because the
                // field is not reset first, an earlier parent stays when the cell lookup fails.
                if(mParentControl == null)
                {
                    mParentControl = WpfUtility.GetVisualParent<FilterBox>(this); //	parent of decorated border of FilterBox
                }
            }
            else
            {
                // Non-hosted borders take the nearest visual ancestor Control that implements
                // IControlBinding.
                mParentControl = WpfUtility.GetVisualParent<Control>(this, (DependencyObject element) =>
                {
                    return element is IControlBinding;
                });
            }
        }

        internal void ShowError()
        {
            // Requires enabled, visible, a non-empty message and no cancellation; otherwise
            // nothing changes.
            if (IsEnabled && !String.IsNullOrEmpty(ErrorMessage) && IsVisible)
            {
                if (!CancellationToken.IsCancellationRequested)
                {
                    if (mParentWindow != null)
                    {
                        // While shown, any move or resize of the window hides the message, since
                        // the adorner's offset was computed against the window's earlier layout.
                        mParentWindow.LocationChanged += ParentWindow_LocationChanged;

                        mParentWindow.SizeChanged += ParentWindow_SizeChanged;
                    }

                    if (mMessageLayer == null)
                    {
                        CreateMessageLayer();

                        // CreateMessageLayer leaves the field null, and disables the border, when
                        // no adorner layer exists. The hooks just added are then removed again.
                        if (mMessageLayer == null)
                        {
                            if (mParentWindow != null)
                            {
                                mParentWindow.LocationChanged -= ParentWindow_LocationChanged;
                                mParentWindow.SizeChanged -= ParentWindow_SizeChanged;
                            }
                            return;
                        }
                    }
                    else
                    {
                        // In hosted mode an existing adorner is moved from its current layer to
                        // the layer of the current root element.
                        if (Hosted)
                        {
                            AdornerLayer hostedRootLayer = AdornerLayer.GetAdornerLayer(GetRootElementForHostedControl());

                            if (hostedRootLayer != null)
                            {
                                AdornerLayer myLayer = mMessageLayer.Parent as AdornerLayer;

                                if (myLayer != null)
                                {
                                    myLayer.Remove(mMessageLayer);
                                }

                                hostedRootLayer.Add(mMessageLayer);
                            }
                        }
                    }

                    // The adorner builds and positions the panel; the flag is what lets HideError
                    // act later.
                    mMessageLayer.UpdateMessageVisibility(true);
                    mIsErrorVisible = true;
                }
            }
        }

        private void ParentWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            HideError();
        }

        private void ParentWindow_LocationChanged(object sender, EventArgs e)
        {
            HideError();
        }

        internal void HideError()
        {
            // Does nothing unless the message is flagged visible, so repeated calls change
            // nothing.
            if (IsEnabled && mIsErrorVisible && IsVisible)
            {
                if (!CancellationToken.IsCancellationRequested)
                {
                    if (mParentWindow != null)
                    {
                        mParentWindow.LocationChanged -= ParentWindow_LocationChanged;
                        mParentWindow.SizeChanged -= ParentWindow_SizeChanged;
                    }

                    if (mMessageLayer != null)
                    {
                        mMessageLayer.UpdateMessageVisibility(false);
                    }
                    mIsErrorVisible = false;

                    // Hosted adorners sit on the root's layer, so they are removed from there. The
                    // instance stays in mMessageLayer, and ShowError adds it back.
                    if (Hosted)
                    {
                        Visual rootVisual = GetRootElementForHostedControl();

                        if (rootVisual != null)
                        {
                            AdornerLayer hostedRootLayer = AdornerLayer.GetAdornerLayer(rootVisual);

                            if (hostedRootLayer != null)
                            {
                                hostedRootLayer.Remove(mMessageLayer);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a new MessageAdorner to the adorner layer of the hosted root or of the border
        /// itself. When no layer is found, it sets IsEnabled to false, so later ShowError and
        /// HideError calls stop at their IsEnabled check.
        /// </summary>
        private void CreateMessageLayer()
        {
            if (Hosted)
            {
                AdornerLayer ubound = AdornerLayer.GetAdornerLayer(GetRootElementForHostedControl());

                if (ubound != null)
                {
                    mMessageLayer = new MessageAdorner(this);
                    ubound.Add(mMessageLayer);
                }
                else
                {
                    IsEnabled = false;
                }
            }
            else
            {
                AdornerLayer ubound = AdornerLayer.GetAdornerLayer(this);

                if (ubound != null)
                {
                    mMessageLayer = new MessageAdorner(this);

                    ubound.Add(mMessageLayer);
                }
                else
                {
                    IsEnabled = false;
                }
            }
        }

        /// <summary>
        /// Picks the element whose adorner layer hosts the message. That is the FilterBox's own
        /// ParentControl, else the ItemsControl owning the ListBoxItem around the parent control,
        /// else the border itself.
        /// </summary>
        private Visual GetRootElementForHostedControl()
        {
            Visual parent = this;
            //	post-7.2 Cell filtering started to be put through FilterBox which is a ContentControl containing a Border.
            FilterBox filter = ParentControl as FilterBox;
            if (filter != null)
            {
                parent = filter.ParentControl;
            }
            else
            {
                System.Windows.Controls.ListBoxItem item = WpfUtility.GetVisualParent<System.Windows.Controls.ListBoxItem>(ParentControl);
                if (item != null)
                {
                    parent = ItemsControl.ItemsControlFromItemContainer(item);
                }
            }
            return parent;
        }

        #region [	IDisposable	]

        /// <summary>
        /// Detaches bindings, handlers and window hooks, then removes the adorner from the border's
        /// own adorner layer and disposes it. The token is reset so the border no longer reads as
        /// cancelled.
        /// </summary>
        public void Dispose()
        {
            //	clear bindings

            BindingOperations.ClearAllBindings(this);

            //	traverse all children, remove event

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            if (mParentWindow != null)
            {
                mParentWindow.LocationChanged -= ParentWindow_LocationChanged;
                mParentWindow.SizeChanged -= ParentWindow_SizeChanged;
                mParentWindow = null;
            }

            mParentControl = null;

            if (mMessageLayer != null)
            {
                AdornerLayer ubound = AdornerLayer.GetAdornerLayer(this);

                if (ubound != null)
                {
                    ubound.Remove(mMessageLayer);
                }

                mMessageLayer.Dispose();
                mMessageLayer = null;
            }

            Child = null;

            CancellationToken = CancellationToken.None;
        }

        #endregion
    }
}
