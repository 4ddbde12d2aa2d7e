/*
 * Dialog content that lists widget configurations and reports which ones the user picked. The host
 * sets Widgets and ParentContainer. OK copies the list's selection into SelectedWidgets and sets
 * the parent's ChildResult to true, while Cancel sets SelectedWidgets to null and ChildResult to
 * false. Dispose detaches the handlers and clears bindings, template and content.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Documents;
using Pellarex.EstroAF.WPF.Core;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF;

namespace Pellarex.EstroAF.WPF.Widget
{
    /// <summary>
    /// Interaction logic for WidgetGallery.xaml
    /// </summary>
    public partial class WidgetGallery : UserControl, IDialogControl, IDisposable
    {
        //Fields
        private IEnumerable<WidgetConfig> mSelectedWidgets;
        /// <summary>
        /// Pushed to the list's ItemsSource both when it changes and in OnInitialized.
        /// </summary>
        private IEnumerable<WidgetConfig> mWidgets;

        //Constructor
        public WidgetGallery()
        {
            InitializeComponent();
            
            // In the designer no handlers are attached, so clicks and the initial focus do nothing
            // there.
            if (!WpfUtility.IsDesignMode(this))
            {                
                this.OkButton.Click += new RoutedEventHandler(OkButton_Click);
                this.CancelButton.Click += new RoutedEventHandler(CancelButton_Click);
                this.Loaded += new RoutedEventHandler(WidgetGallery_Loaded);
            }
            // Starts as an empty list, but Cancel later sets it to null, so readers must allow for
            // null.
            mSelectedWidgets = new List<WidgetConfig>();

        }
        private void WidgetGallery_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs once: the handler removes itself before moving focus to the list.
            this.Loaded -= new RoutedEventHandler(WidgetGallery_Loaded);
            this.widgetList.Focus();
        }
        


        //Properties        
        public IEnumerable<WidgetConfig> SelectedWidgets
        {
            get { return mSelectedWidgets; }
        }

        public IResult ParentContainer { get; set; }        
        
        public TextItem Caption
        {
            get
            {
                return new TextItem("Widget disponibili", -1);
            }
        }

        public IEnumerable<WidgetConfig> Widgets 
        {
            get { return mWidgets; }
            set
            {
                // This is a reference comparison, so assigning the same collection again does not
                // rebind the list.
                if (mWidgets != value)
                {
                    mWidgets = value;
                    EnsureWidgets();
                }
            }
        }

        private System.Threading.CancellationToken CancellationToken
        {
            get
            {
                // Falls back to CancellationToken.None when the parent is not a WindowBase,
                // including when ParentContainer is null.
                WindowBase wb = ParentContainer as WindowBase;
                if (wb != null)
                {
                    return wb.CancellationToken;
                }
                return System.Threading.CancellationToken.None;
            }
        }

        //Event
        void CancelButton_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            this.mSelectedWidgets = null;
            // ParentContainer must be set before any click, because setting its ChildResult is how
            // the dialog reports its outcome.
            ParentContainer.ChildResult = false;
        }

        void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // OfType is deferred, so the selection is read when SelectedWidgets is enumerated, not
            // at the click. Items that are not a WidgetConfig are dropped.
            mSelectedWidgets = this.widgetList.SelectedItems.OfType<WidgetConfig>();
            ParentContainer.ChildResult = true;
        }

        //Method
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            EnsureWidgets();
            EnsureVisualState();
        }

        private void EnsureVisualState()
        {
            // Theme colors are read once at initialization and are not refreshed afterwards.
            this.Background = ControlTheme.ThemedResources.ApplicationBackground;
            this.Foreground = ControlTheme.ThemedResources.FontColor;
        }

        private void EnsureWidgets()
        {
            this.widgetList.ItemsSource = this.Widgets;
        }

        //Dispose
        public void Dispose()
        {
            // Removing the Loaded handler again is harmless if it has already run and removed
            // itself.
            this.Loaded -= new RoutedEventHandler(WidgetGallery_Loaded);
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);            
            widgetList.Dispose();
            this.OkButton.Click -= new RoutedEventHandler(OkButton_Click);
            this.CancelButton.Click -= new RoutedEventHandler(CancelButton_Click);
            this.Template = null;
            this.Content = null;
        }
    }
}
