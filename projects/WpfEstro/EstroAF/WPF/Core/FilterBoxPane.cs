/*
 * Shows a templated set of ToggleButtons for choosing the filter operator of one FilterBox. Init
 * sets the owning box and token. OnApplyTemplate finds four named panels, collapses them all and
 * shows the one matching the box's operator kind; InitButtons then wires handlers, labels and
 * colours on that panel's buttons. Checking a button makes its operator current and unchecks the
 * others, so the panel acts as a radio group. Clicking applies the operator to the box and asks
 * the parent ListViewBase to filter; Between first asks for two limits and Empty clears the value.
 * ResetSelectedFilter re-checks the button for the box's current operator with the Checked
 * handlers detached.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace Pellarex.EstroAF.WPF.Core
{
    public class FilterBoxPane : Control, INotifyPropertyChanged, IFilterPanel, IDisposable
    {
        /// <summary>
        /// Backing field of Operator; SetOperator writes it from a button's CommandParameter.
        /// </summary>
        private FilterOperator mOperator;

        /// <summary>
        /// Captured in OnInitialized over the nulls set by the constructor, so these are non-null
        /// only when the markup supplied a brush; null means the theme brushes are used.
        /// </summary>
        protected Brush mXamlBackground;
        protected Brush mXamlBorderBrush;

        /// <summary>
        /// The one panel of the four that suits the box's kind. It stays null until OnApplyTemplate
        /// runs outside design mode, and every button loop walks its children.
        /// </summary>
        protected Panel mWorkingPanel;

        protected Panel mPartNumericPanel;
        protected Panel mPartDatePanel;
        protected Panel mPartStringPanel;
        protected Panel mPartComboPanel;

        protected Rectangle mPartBackgroundRectangle;
        protected Path mBackgroundArrow;

        protected System.Windows.Controls.Primitives.ToggleButton mBtnDateBetween;

        private FilterBox mParentBox;

        /// <summary>
        /// Copied from the box in Init.
        /// </summary>
        protected CancellationToken mCancellationToken = CancellationToken.None;

        public FilterBoxPane()
        {
            // Clears both brushes so that, unless markup sets them, OnInitialized captures null
            // and the theme brushes apply.
            this.Background = null;
            this.BorderBrush = null;
        }

        internal FilterBox FilterBoxControl
        {
            get;
            set;
        }

        public FilterOperator Operator
        {
            get { return mOperator; }
            set { mOperator = value; }
        }

        /// <summary>
        /// Set by SetOperator; cleared by InitButtons for the initially checked button, by
        /// ResetSelectedFilter and by the adorner's HidePanel.
        /// </summary>
        public bool OperatorChanged
        {
            get;
            internal set;
        }

        /// <summary>
        /// Set when Empty is clicked or its button is unchecked; cleared by ResetSelectedFilter.
        /// </summary>
        public bool ResetToDefault
        {
            get;
            internal set;
        }

        protected override void OnInitialized(EventArgs e)
        {
            this.mXamlBackground = this.Background;
            this.mXamlBorderBrush = this.BorderBrush;

            base.OnInitialized(e);

            InitResources();
        }
        
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // FindName returns null for a missing part, and the non-design branch below uses the
            // four panels without checking them.
            mPartNumericPanel = Template.FindName("PART_NumericPanel", this) as Panel;
            mPartDatePanel = Template.FindName("PART_DatePanel", this) as Panel;
            mPartStringPanel = Template.FindName("PART_StringPanel", this) as Panel;
            mPartComboPanel = Template.FindName("PART_ComboPanel", this) as Panel;

            mPartBackgroundRectangle = Template.FindName("PART_BackgroundRectangle", this) as Rectangle;
            mBackgroundArrow = Template.FindName("BackgroundArrow", this) as Path;

            mBtnDateBetween = Template.FindName("btnBetween", this) as ToggleButton;

            // Choosing a panel needs mParentBox, which Init sets; design mode skips this step.
            if (!WpfUtility.IsDesignMode(this))
            {
                mPartNumericPanel.Visibility = Visibility.Collapsed;
                mPartDatePanel.Visibility = Visibility.Collapsed;
                mPartStringPanel.Visibility = Visibility.Collapsed;
                mPartComboPanel.Visibility = Visibility.Collapsed;

                // The checks run in order, so when several kinds are true the later one wins;
                // combo overrides all.
                if (mParentBox.IsNumericOperator)
                    mWorkingPanel = mPartNumericPanel;

                if (mParentBox.IsDateOperator)
                    mWorkingPanel = mPartDatePanel;

                if (mParentBox.IsStringOperator)
                    mWorkingPanel = mPartStringPanel;

                if (mParentBox.IsComboOperator)
                    mWorkingPanel = mPartComboPanel;

                mWorkingPanel.Visibility = Visibility.Visible;

                InitButtons();
            }

            EnsureVisualState();
        }

        private void InitButtons()
        {
            // Reset runs first so checked states match the box's operator; it also attaches
            // Checked, which the remove-then-add below keeps to one subscription.
            this.ResetSelectedFilter();

            ToggleButton btn = null;
            Shape shp = null;
            foreach (var child in mWorkingPanel.Children)
            {
                btn = child as ToggleButton;
                if (btn != null)
                {
                    btn.Checked -= btn_Checked;
                    btn.Checked += btn_Checked;
                    btn.Click += btn_Click;

                    // A button checked from the start sets the operator, but OperatorChanged is
                    // cleared because the user did not choose it.
                    if (btn.IsChecked.Value)
                    {
                        this.SetOperator(btn);
                        this.OperatorChanged = false;
                    }

                    var param = btn.CommandParameter;
                    if (param is FilterOperator)
                    {
                        var currentOp = (FilterOperator)param;
                        this.SetOperatorButtonToolTip(btn);

                        // Only the Empty button gets Unchecked, which undoes the read-only state
                        // that choosing Empty puts on the editor.
                        if (currentOp == FilterOperator.Empty)
                        {
                            btn.Unchecked -= btn_Unchecked;
                            btn.Unchecked += btn_Unchecked;
                        }
                    }


                    EnsureOperationButtonVisualState(btn);
                }

                shp = child as Shape;
                if (shp != null)
                {
                    shp.Stroke = Core.ControlTheme.ThemedResources.PanelForeground;
                }
            }
        }

        /// <summary>
        /// Runs when Empty is left, including when checking another button unchecks it: sets
        /// LastValue to a single space, flags ResetToDefault and makes the text editor editable
        /// again.
        /// </summary>
        private void btn_Unchecked(object sender, RoutedEventArgs e)
        {
            mParentBox.LastValue = " ";
            ResetToDefault = true;
            var textbase = mParentBox.EditingControl as TextboxBase;
            if (textbase != null)
                textbase.IsReadOnly = false;
        }

        /// <summary>
        /// Sets the label text; kind-specific operators are labelled only for their kind, so for
        /// another kind the content stays as it is. GreatEqual and LessEqual get different labels
        /// for numbers and dates.
        /// </summary>
        private void SetOperatorButtonToolTip(ToggleButton btn)
        {
            var param = (FilterOperator)btn.CommandParameter;

            switch (param)
            {
                case FilterOperator.Equal:
                    btn.Content = new TextItem("Uguale", -1).Text;
                    break;
                case FilterOperator.NotEqual:
                    btn.Content = new TextItem("Non uguale", -1).Text;
                    break;
                case FilterOperator.StartWith:
                    if (mParentBox.IsStringOperator)
                        btn.Content = new TextItem("Inizia con", -1).Text;
                    break;
                case FilterOperator.NotStartWith:
                    if (mParentBox.IsStringOperator)
                        btn.Content = new TextItem("Non inizia con", -1).Text;
                    break;
                case FilterOperator.Contains:
                    if (mParentBox.IsStringOperator)
                        btn.Content = new TextItem("Contiene", -1).Text;
                    break;
                case FilterOperator.NotContains:
                    if (mParentBox.IsStringOperator)
                        btn.Content = new TextItem("Non contiene", -1).Text;
                    break;
                case FilterOperator.GreatEqual:
                    if (mParentBox.IsNumericOperator)
                        btn.Content = new TextItem("Maggiore", -1).Text;
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Dopo", -1).Text;
                    break;
                case FilterOperator.LessEqual:
                    if (mParentBox.IsNumericOperator)
                        btn.Content = new TextItem("Minore", -1).Text;
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Prima", -1).Text;
                    break;
                case FilterOperator.Yesterday:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Ieri", -1).Text;
                    break;
                case FilterOperator.Today:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Oggi", -1).Text;
                    break;
                case FilterOperator.Tomorrow:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Domani", -1).Text;
                    break;
                case FilterOperator.PreviousWeek:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Settimana precedente", -1).Text;
                    break;
                case FilterOperator.ThisWeek:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Questa settimana", -1).Text;
                    break;
                case FilterOperator.NextWeek:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Prossima settimana", -1).Text;
                    break;
                case FilterOperator.PreviousMonth:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Mese precedente", -1).Text;
                    break;
                case FilterOperator.ThisMonth:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Questo mese", -1).Text;
                    break;
                case FilterOperator.NextMonth:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Mese successivo", -1).Text;
                    break;
                case FilterOperator.PreviousYear:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Anno precedente", -1).Text;
                    break;
                case FilterOperator.ThisYear:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Quest'anno", -1).Text;
                    break;
                case FilterOperator.NextYear:
                    if (mParentBox.IsDateOperator)
                        btn.Content = new TextItem("Prossimo anno", -1).Text;
                    break;

                case FilterOperator.Between:
                    btn.Content = new TextItem("Compreso", -1).Text;
                    break;

                case FilterOperator.Empty:
                    btn.Content = new TextItem("Vuoto", -1).Text;
                    break;

                default:
                    btn.Content = string.Empty;
                    break;
            }
        }

        /// <summary>
        /// Buttons whose parameter is not a FilterOperator leave the operator unchanged.
        /// </summary>
        private void SetOperator(ToggleButton btn)
        {
            if (btn != null)
            {
                var param = btn.CommandParameter;
                if (param is FilterOperator)
                {
                    var currOp = (FilterOperator)param;
                    this.mOperator = currOp;
                    this.OperatorChanged = true;
                }
            }
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = (ToggleButton)sender;
            // By the time Click is raised the toggle has already flipped, so this re-checks a
            // button that was already selected. Checked then sets mOperator to this button's
            // operator, which the switch below reads.
            btn.IsChecked = true;

            // Deferred so that Between can run it only after its limits are known.
            Action executeFilter = () =>
            {
                if (mParentBox != null)
                {
                    mParentBox.ApplyOperator(this.mOperator, true);
                    ((ListViewBase)mParentBox.ParentControl).ApplyFilterCore(mParentBox);
                }
            };

            switch (mOperator)
            {
                case FilterOperator.Between:
                    this.ShowBetweenPanel(executeFilter);
                    // The filter runs later from the limits callback, not here.
                    return;
                case FilterOperator.Empty:
                    // Empty makes the editor read-only, clears the value and filters at once.
                    var textbase = mParentBox.EditingControl as TextboxBase;
                    if (textbase != null)
                        textbase.IsReadOnly = true;
                    ResetToDefault = true;
                    mParentBox.Value = null;
                    executeFilter();
                    return;
            }

            executeFilter();
        }

        private void btn_Checked(object sender, RoutedEventArgs e)
        {
            ToggleButton btn = sender as ToggleButton;

            SetOperator(btn);
            // Unchecking the others can raise the Empty button's Unchecked handler.
            UncheckOther(btn);

            EnsureOperationButtonVisualState(btn);
        }

        private void ShowBetweenPanel(Action executeFilter)
        {
            if (this.FilterBoxControl != null)
            {
                this.FilterBoxControl.RequireLimits(t =>
                {
                    // Both limits are required; if either is null nothing is set and no filter
                    // runs.
                    if (t.Item1 != null && t.Item2 != null)
                    {
                        this.FilterBoxControl.Value = t.Item1;
                        this.FilterBoxControl.OtherValue = t.Item2;
                        executeFilter();
                    }
                });
            }
        }

        /// <summary>
        /// Checked buttons get the selected theme brushes; the others get the markup background or
        /// the theme panel background.
        /// </summary>
        private void EnsureOperationButtonVisualState(ToggleButton btn)
        {
            if (btn == null)
                return;

            if (btn.IsChecked != null && btn.IsChecked.Value)
            {
                btn.Background = Core.ControlTheme.ThemedResources.PanelBackgroundSelected;
                btn.Foreground = Core.ControlTheme.ThemedResources.PanelForegroundSelected;
            }
            else
            {
                btn.Background = mXamlBackground ?? Core.ControlTheme.ThemedResources.ListAdditionalPanelBackground;
                btn.Foreground = Core.ControlTheme.ThemedResources.PanelForeground;
            }
        }

        private void UncheckOther(ToggleButton btnChecked)
        {
            this.UncheckToggleInPanel(btnChecked, mWorkingPanel);
        }

        /// <summary>
        /// Unchecks every ToggleButton in the panel except the given one and restores its colours.
        /// </summary>
        private ToggleButton UncheckToggleInPanel(ToggleButton btnChecked, Panel panel)
        {
            ToggleButton ret = null;

            foreach (var child in panel.Children)
            {
                ret = child as ToggleButton;

                if (ret != null)
                {
                    if (ret != btnChecked)
                    {
                        ret.IsChecked = false;
                        EnsureOperationButtonVisualState(ret);
                    }
                }
            }

            return ret;
        }

        #region INotifyPropertyChanged Members
        public event PropertyChangedEventHandler PropertyChanged;

        private void RaiseNotifyPropertyChanged(string property)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(property));
        }
        #endregion

        /// <summary>
        /// Must run before the template is applied, since OnApplyTemplate and the button handlers
        /// dereference mParentBox.
        /// </summary>
        public void Init(FilterBox box)
        {
            mParentBox = box;

            this.mCancellationToken = box.CancellationToken;
        }

        private void EnsureVisualState()
        {
            // Before initialization the markup brushes have not been captured yet.
            if (!this.IsInitialized) return;

            if (this.mPartBackgroundRectangle != null)
            {
                mPartBackgroundRectangle.Fill = this.mXamlBackground ?? Core.ControlTheme.ThemedResources.PanelBackground;
                mPartBackgroundRectangle.Stroke = this.mXamlBorderBrush ?? Core.ControlTheme.ThemedResources.PanelBackground;
            }

            if (this.mBackgroundArrow != null)
            {
                mBackgroundArrow.Fill = this.mXamlBackground ?? Core.ControlTheme.ThemedResources.PanelBackground;
            }

            // Dims the pane to half opacity when disabled.
            this.Opacity = this.IsEnabled ? 1 : 0.5;
        }

        private void InitResources()
        {

        }
        /// <summary>
        /// Removes the buttons' Checked handlers, bindings and templates, then every handler in the
        /// tree, so the pane and its buttons can be released.
        /// </summary>
        public void Dispose()
        {
            if (mWorkingPanel != null)
            {
                DisposeButtons(mWorkingPanel.Children);
            }

            WpfUtility.VisualTreeRemoveAllEventHandlers(this);

            this.Template = null; //Vedi: http://stackoverflow.com/questions/297752/c-sharp-wpf-custom-controls-its-easy-to-leak-memory
        }

        private void DisposeButtons(UIElementCollection uiCollection)
        {
            ToggleButton btn = null;

            foreach (var child in uiCollection)
            {
                btn = child as ToggleButton;

                if (btn != null)
                {
                    btn.Checked -= btn_Checked;

                    BindingOperations.ClearAllBindings(btn);
                    btn.Template = null;
                }
            }
        }

        /// <summary>
        /// Checked and Empty's Unchecked handlers are detached while states are reset, so setting
        /// them does not change the operator, uncheck the other buttons or re-enable the editor.
        /// Every ToggleButton here must carry a FilterOperator CommandParameter, or the casts
        /// throw.
        /// </summary>
        internal void ResetSelectedFilter()
        {
            if (mWorkingPanel == null)
                return;

            this.OperatorChanged = false;
            this.ResetToDefault = false;

            ToggleButton btn = null;
            foreach (var child in mWorkingPanel.Children)
            {
                btn = child as ToggleButton;

                if (btn != null)
                {
                    btn.Checked -= btn_Checked;
                    if (mParentBox.IsStringOperator && (FilterOperator)btn.CommandParameter == FilterOperator.Empty)
                    {
                        btn.Unchecked -= btn_Unchecked;
                    }

                    // Example: in the string panel with the box's operator Contains, only Contains
                    // ends up checked. A combo panel compares against none of the kinds, so all
                    // its buttons end up unchecked.
                    btn.IsChecked = false;

                    if (mParentBox.IsNumericOperator && (FilterOperator)btn.CommandParameter == mParentBox.FilterOperator)
                        btn.IsChecked = true;

                    if (mParentBox.IsDateOperator && (FilterOperator)btn.CommandParameter == mParentBox.FilterOperator)
                        btn.IsChecked = true;

                    if (mParentBox.IsStringOperator && (FilterOperator)btn.CommandParameter == mParentBox.FilterOperator)
                        btn.IsChecked = true;

                    EnsureOperationButtonVisualState(btn);

                    btn.Checked += btn_Checked;
                    if (mParentBox.IsStringOperator && (FilterOperator)btn.CommandParameter == FilterOperator.Empty)
                    {
                        btn.Unchecked += btn_Unchecked;
                    }

                }
            }
        }

        /// <summary>
        /// Checks the button after the selected one in child order; Checked then updates the
        /// operator and unchecks the rest. There is no wrap: with the last button selected nothing
        /// happens, and no filter runs because Click is not raised.
        /// </summary>
        public void NextOperator()
        {
            if (mWorkingPanel != null)
            {
                var panelButtons = mWorkingPanel.Children.OfType<ToggleButton>().ToList();

                var selectedOp = panelButtons.FirstOrDefault(a => a.IsChecked.HasValue && a.IsChecked.Value);

                if (selectedOp != null)
                {
                    int idx = panelButtons.IndexOf(selectedOp);

                    if (idx < panelButtons.Count - 1)
                    {
                        panelButtons[idx + 1].IsChecked = true;
                    }
                }
            }
        }

        /// <summary>
        /// Mirror of NextOperator: moves one button back and stops at the first.
        /// </summary>
        public void PreviousOperator()
        {
            if (mWorkingPanel != null)
            {
                var panelButtons = mWorkingPanel.Children.OfType<ToggleButton>().ToList();

                var selectedOp = panelButtons.FirstOrDefault(a => a.IsChecked.HasValue && a.IsChecked.Value);

                if (selectedOp != null)
                {
                    int idx = panelButtons.IndexOf(selectedOp);

                    if (idx > 0)
                    {
                        panelButtons[idx - 1].IsChecked = true;
                    }
                }
            }
        }
    }
}
