/*
 * Hosts a caller-supplied UserControl inside a dialog frame and reports an OK or Cancel outcome to
 * the parent container. When the control loads, the presenter takes its size constraints from the
 * hosted content. OK first runs validation through WindowUtility and records OK only if that
 * validation passes. Cancel records the outcome straight away. ParentContainer and UserContent
 * must both be set before the control is loaded and before any button is clicked.
 */
using Pellarex.EstroAF;
using Pellarex.EstroAF.WPF.Core;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Effects;

namespace Pellarex.EstroAF.WPF.UserControls
{
    [DesignerVisibility(DesignerVisibility.Never)]
    public partial class ActionViewSaveAndSetDialog : UserControl, IUserMessageControl, IDialogControl, IDisposable
    {
        /// <summary>
        /// Defaults to null, but the Loaded handler reads sizes from this content without a null
        /// check, so it must be assigned before the control loads.
        /// </summary>
        public static readonly DependencyProperty UserContentProperty = DependencyProperty.Register("UserContent", typeof(UserControl), typeof(ActionViewSaveAndSetDialog), new UIPropertyMetadata(null));

        public ActionViewSaveAndSetDialog()
        {
            InitializeComponent();
            // Result stays None until one of the two button handlers sets it.
            this.Result = UserMessageResult.None;
        }

        public UserControl UserContent
        {
            get
            {
                return (UserControl)GetValue(UserContentProperty);
            }
            set
            {
                SetValue(UserContentProperty, value);
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // The Loaded handler is attached here and never detached, so the size copy and the
            // focus on Cancel run again on every load.
            this.Loaded += new RoutedEventHandler(ActionViewSaveAndSetDialog_Loaded);
        }

        private void ActionViewSaveAndSetDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // The presenter copies each size constraint from the content as it is. For example,
            // content with Width 400 and MaxHeight 600 gives a presenter with the same values, and
            // an unset (NaN) Width stays NaN.
            this.DialogContentPresenter.MinWidth = this.UserContent.MinWidth;
            this.DialogContentPresenter.MinHeight = this.UserContent.MinHeight;
            this.DialogContentPresenter.Width = this.UserContent.Width;
            this.DialogContentPresenter.Height = this.UserContent.Height;
            this.DialogContentPresenter.MaxWidth = this.UserContent.MaxWidth;
            this.DialogContentPresenter.MaxHeight = this.UserContent.MaxHeight;
            // Initial keyboard focus goes to Cancel, not OK.
            this.BtnCancel.Focus();
        }

        public TextItem Caption
        {
            get
            {
                return new TextItem("Definizione dati");
            }
        }

        public IResult ParentContainer
        {
            get;
            set;
        }

        private void BtnOK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The callback receives the validation outcome. When it is false, neither Result
                // nor ChildResult changes.
                WindowUtility.ValidateCurrentControl(this, (valid) =>
                {
                    if (valid)
                    {
                        this.Result = UserMessageResult.OK;
                        // ChildResult true tells the parent container that the dialog was
                        // confirmed.
                        ParentContainer.ChildResult = true;
                    }
                });
            }
            catch (Exception ex)
            {
                ((WindowBase)Window.GetWindow(this)).ShowUserMessage(ex, null, DialogWindowMode.NestedOrExternal);
            }
        }

        private void BtnCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Result = UserMessageResult.Cancel;
            // Cancel always reports false to the parent and skips validation.
            ParentContainer.ChildResult = false;
        }

        #region IUserMessageControl

        public UserMessageResult Result { get; set; }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Removes event handlers, then bindings and command bindings, then drops the template,
            // so the control no longer holds references to the things it was wired to.
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);
            this.CommandBindings.Clear();
            this.Template = null;
        }

        #endregion
    }
}
