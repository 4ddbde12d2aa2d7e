/*
 * Base cell for a widget row. It shows the row's label in a template TextBlock and is sized to the
 * owning view's label column. On template application it finds the owning view and row item,
 * registers with the item for disposal, and applies text, border brush and foreground. It follows
 * data context changes and PropertyChanged from the current context, refreshing the text when
 * Label changes. The data context refresh is queued on the dispatcher at background priority with
 * the view's cancellation token. Subclasses override EnsureText, EnsureForeground,
 * OnDataContextChanged and OnDispose, and mDisposed stops callbacks after disposal.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.Core
{
    public class WidgetRowLabelCell : Control, IDisposable
    {
        /// <summary>
        /// Set in OnApplyTemplate outside the designer; null before that and after Dispose.
        /// </summary>
        protected WidgetRowView mOwnerView;
        protected TextBlock mPartText;
        protected Border mPartBorder;
        /// <summary>
        /// Foreground captured in OnInitialized; null when nothing was set, because the constructor
        /// clears Foreground.
        /// </summary>
        protected Brush mXamlForeground;
        /// <summary>
        /// Set first in Dispose; the event handlers and EnsureAction check it to ignore late
        /// callbacks.
        /// </summary>
        protected bool mDisposed;
        public WidgetRowLabelCell()
        {
            this.DefaultStyleKey = typeof(WidgetRowLabelCell);
            this.Focusable = false;
            if (!WpfUtility.IsDesignMode(this))
            {
                this.MinHeight = ControlTheme.ThemedResources.ContentHeight;
                this.DataContextChanged += new DependencyPropertyChangedEventHandler(WidgetRowValueCell_DataContextChanged);
            }
            // Clearing the inherited foreground lets EnsureForeground tell whether a foreground
            // was set explicitly.
            this.Foreground = null;
        }
        /// <summary>
        /// The owning view's token. It is None before the view is found or after Dispose, so work
        /// queued then cannot be cancelled.
        /// </summary>
        private CancellationToken CancellationToken
        {
            get
            {
                if (this.mOwnerView == null)
                {
                    return CancellationToken.None;
                }
                return this.mOwnerView.CancellationToken;
            }
        }
        protected override void OnInitialized(EventArgs e)
        {
            // Taken before base initialisation, once the element's own property values are in
            // place.
            this.mXamlForeground = this.Foreground;
            base.OnInitialized(e);
            InitResources();
        }
        public override void OnApplyTemplate()
        {
            mPartText = Template.FindName("PART_Text", this) as TextBlock;
            mPartBorder = Template.FindName("PART_Border", this) as Border;
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // At runtime the cell must sit inside a WidgetRowView and a WidgetRowItem, because
                // both lookups are used without a null check.
                this.mOwnerView = WpfUtility.GetVisualParent<WidgetRowView>(this);
                // A NaN label width means the view has none yet, so the width is applied on the
                // view's first size change instead.
                if (double.IsNaN(mOwnerView.LabelWidth))
                {
                    mOwnerView.SizeChanged += new SizeChangedEventHandler(OwnerView_SizeChanged);
                }
                else
                {
                    this.Width = this.mOwnerView.LabelWidth;
                }

                // Registering makes the item's Dispose also dispose this cell.
                WpfUtility.GetVisualParent<WidgetRowItem>(this).RegisterCell(this);
            }
            // Text, border and foreground are applied in design mode too.
            this.EnsureText();
            this.EnsureVisualState();
            this.EnsureForeground();
        }

        private void OwnerView_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // One-shot handler: it unsubscribes on its first call. Removing a new delegate works
            // because delegates compare equal by target and method.
            this.mOwnerView.SizeChanged -= new SizeChangedEventHandler(OwnerView_SizeChanged);
            this.Width = this.mOwnerView.LabelWidth;
        }
        protected virtual void InitResources()
        {
            WpfUtility.InitFontProperties(this);
        }
        protected virtual void EnsureText()
        {
            var widgetRow = this.DataContext as WidgetRow;
            if (this.mPartText != null && widgetRow != null && widgetRow.Label != null)
            {
                this.mPartText.Text = widgetRow.Label.Text;
            }
        }
        private void EnsureVisualState()
        {
            if (this.mPartBorder != null)
            {
                this.mPartBorder.BorderBrush = ControlTheme.ThemedResources.ControlBorder;
            }
        }
        protected virtual void EnsureForeground()
        {
            if (this.mPartText != null)
            {
                // A foreground set in XAML wins; otherwise the themed alternative font colour is
                // used.
                this.mPartText.Foreground = this.mXamlForeground ?? ControlTheme.ThemedResources.FontColorAlternative;
            }
        }
        private void WidgetRowValueCell_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.mDisposed)
            {
                return;
            }
            // Moves the PropertyChanged subscription from the old context to the new one, so only
            // the current row notifies this cell.
            if (e.OldValue is INotifyPropertyChanged oldPropChanged)
            {
                oldPropChanged.PropertyChanged -= new PropertyChangedEventHandler(this.notifyPropertyChanged_PropertyChanged);
            }
            if (e.NewValue is INotifyPropertyChanged newPropChanged)
            {
                newPropChanged.PropertyChanged += new PropertyChangedEventHandler(this.notifyPropertyChanged_PropertyChanged);
            }
            // The refresh is deferred to background priority and skipped if the view's token is
            // cancelled.
            DispatcherExt.SafeBeginInvoke(this.Dispatcher, new Action(this.OnDataContextChanged), DispatcherPriority.Background, CancellationToken);
        }
        protected virtual void OnDataContextChanged()
        {
            this.EnsureText();
        }
        private void notifyPropertyChanged_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (this.mDisposed)
            {
                return;
            }
            switch (e.PropertyName)
            {
                // Only Label changes redraw; changes to any other property are ignored here.
                case "Label":
                    EnsureText();
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// Order: mark disposed, unhook events, drop the owner, run subclass cleanup, then clear
        /// bindings, handlers and the template. OnDispose therefore runs with mOwnerView already
        /// null.
        /// </summary>
        public void Dispose()
        {
            this.mDisposed = true;
            this.DataContextChanged -= new DependencyPropertyChangedEventHandler(WidgetRowValueCell_DataContextChanged);
            if (this.mOwnerView != null)
            {
                this.mOwnerView.SizeChanged -= new SizeChangedEventHandler(OwnerView_SizeChanged);
            }
            this.mOwnerView = null;
            this.OnDispose();
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
        /// <summary>
        /// Hook for subclass cleanup; empty here.
        /// </summary>
        protected virtual void OnDispose()
        {
        }
    }
}
