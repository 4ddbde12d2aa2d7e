/*
 * A WPF text editor control, derived from TextboxBase, that keeps a string DataValue dependency
 * property and the TextBox Text in step. Both values pass through the TextBehaviour held in
 * mBehaviour, which can apply an editing mask. The mask comes from the Mask property or from a
 * TextControlDescriptor, and switching it on or off reaches the behaviour through the Mask setter
 * and the UseMask property-change handler. Inside an ESGrid host, clipboard, undo and some edit
 * keys are held back until HostBeforeDataEdit lets them through. Once the template is applied, the
 * control sets up hosted margins, the e-mail button, rows and multiline mode from the current
 * property values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Core;
using ScrollViewer = System.Windows.Controls.ScrollViewer;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Editor per campi testuali su WPF.
    /// </summary>
    /// <example>
    /// <![CDATA[ <ete:EsText Grid.Row="0" Grid.Column="1" DataValue="{Binding Entity.Cap}" /> ]]>
    /// </example>
    public class ESText : TextboxBase
    {
        /// <summary>
        /// Optional template part PART_OpenMailComposer. OnApplyTemplate looks it up, EnsureType
        /// enables it only for a valid e-mail value, and Dispose removes its Click handler.
        /// </summary>
        private InnerToggleButton mPartOpenMailComposer;

        /// <summary>
        /// Values above 1 make EnsureRows enlarge Height and turn on wrapping. Values of 1 or less
        /// leave the layout alone. It is read only from OnApplyTemplate.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int Rows { get; set; } = 1;
        private string mMask = string.Empty;
        /// <summary>
        /// Cleared just before a hosted Back, Delete or Space is replayed, so the replayed key
        /// skips the host check. The else branch in OnPreviewKeyDown sets it back to true.
        /// </summary>
        private bool mCheckOnPreviewKeyDownForHosted = true;
        /// <summary>
        /// Set only by EnableMultiline. Once it is true, EnsureMultiline applies the multiline
        /// settings.
        /// </summary>
        private bool mIsMultiline = false;

        public ESText()
        {
            UseMask = false;

            mPropertyName = DataValueProperty;

            var wNotifier = this as INotifyPropertyChanged;
            // The handler is not attached at design time. Dispose detaches it.
            if (!WpfUtility.IsDesignMode(this) && wNotifier != null)
            {
                wNotifier.PropertyChanged += notifier_PropertyChanged;
            }
        }

        static ESText()
        {
            // Two-way by default, so a binding such as DataValue="{Binding Entity.Cap}" writes
            // edits back without Mode=TwoWay.
            DataValueProperty = DependencyProperty.Register("DataValue", typeof(string), typeof(ESText), new FrameworkPropertyMetadata((object)null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnDataValueChanged));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(ESText), new FrameworkPropertyMetadata(typeof(ESText)));

            // Default minimum width of 50 device-independent units for this type.
            MinWidthProperty.OverrideMetadata(typeof(ESText), new FrameworkPropertyMetadata(50.0));

            // A Text change is copied into DataValue, and a DataValue change writes Text through
            // UpdateBehaviourDataText. The two callbacks feed each other. WPF raises no callback
            // for a set that leaves the value unchanged, so the exchange stops there.
            TextBox.TextProperty.OverrideMetadata(typeof(ESText), new FrameworkPropertyMetadata(string.Empty, OnTextPropertyChanged));
        }

        public TextType TextType { get; set; }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool OverrideVerticalAlignment { get; set; }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESText wESText = d as ESText;
            // The cast is not checked, because this callback is registered only for ESText. A Text
            // value that the behaviour has already masked becomes the new DataValue.
            wESText.SetValue(DataValueProperty, e.NewValue);
        }

        protected override void OnEnsureControlDescriptor()
        {
            base.OnEnsureControlDescriptor();

            // Only a TextControlDescriptor supplies a mask. Copying it through the Mask setter
            // also updates the behaviour, and other descriptor types leave Mask as it is.
            TextControlDescriptor wTextControlDescriptor = this.ControlDescriptor as TextControlDescriptor;
            if (wTextControlDescriptor != null)
            {
                this.Mask = wTextControlDescriptor.Mask;
            }
        }

        protected override void OnControlDescriptorValueChangedCore(PropertyChangedEventArgs e)
        {
            // Runs through SafeInvoke on the control's Dispatcher with its CancellationToken. Only
            // a change named "Mask" is acted on.
            DispatcherExt.SafeInvoke(this.Dispatcher, () =>
       {
           TextControlDescriptor wTextControlDescriptor = this.ControlDescriptor as TextControlDescriptor;
           if (wTextControlDescriptor != null)
           {
               if (e.PropertyName == "Mask")
               {
                   this.Mask = wTextControlDescriptor.Mask;
               }
           }
       }, CancellationToken);
        }

        private void notifier_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UseMask")
            {
                // Only the switch to false is copied to the behaviour here. The true case is set
                // by the Mask setter after it assigns UserMask.
                if (!this.UseMask)
                {
                    TextBehaviour mBehaviour = this.mBehaviour as TextBehaviour;
                    if (mBehaviour != null)
                    {
                        mBehaviour.UseMask = this.UseMask;
                    }
                }
            }
        }

        protected override void OnEnsureTextWrapping()
        {
            // When OverrideVerticalAlignment is set, top alignment replaces the base wrapping
            // setup entirely.
            if (this.OverrideVerticalAlignment)
            {
                this.VerticalAlignment = VerticalAlignment.Top;
            }
            else
            {
                base.OnEnsureTextWrapping();
            }
        }

        /// <summary>
        /// Maschera di editing: 
        /// - L -> lettera.
        /// - l -> lettera/numero.
        /// - f -> numero con virgola e segno.
        /// - 9 -> numero con virgola senza segno.
        /// - F -> numero se segno.
        /// - 9 -> numero senza segno.
        /// - D -> cifra decimale.
        /// - d -> cifra decimale o spazio.
        /// </summary>
        public string Mask
        {
            get { return this.mMask; }
            set
            {
                // Assigning the same mask again does nothing. A non-empty mask sets UserMask and
                // turns the control's UseMask on. A null or empty mask turns masking off in the
                // behaviour only. mBehaviour must already be a TextBehaviour, because the cast
                // result is used without a check.
                if (this.mMask != value)
                {
                    this.mMask = value;
                    TextBehaviour mBehaviour = this.mBehaviour as TextBehaviour;
                    if (!string.IsNullOrEmpty(this.mMask))
                    {
                        mBehaviour.UserMask = this.mMask;
                        this.UseMask = true;
                    }
                    else
                    {
                        mBehaviour.UseMask = false;
                    }
                }
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            TextBehaviour mBehaviour = this.mBehaviour as TextBehaviour;
            // Under an active mask, Space is sent to the behaviour as a character at the current
            // selection and marked handled. The exception is an unmodified Space in an ESGrid host
            // that is still waiting for the host check, which goes to the hosted branch below
            // first.
            if (mBehaviour != null && e.Key == Key.Space && mBehaviour.UseMask && !string.IsNullOrEmpty(mBehaviour.UserMask)
                && !(this.Hosted && this.HostParent is ESGrid && this.mCheckOnPreviewKeyDownForHosted && Keyboard.Modifiers == ModifierKeys.None))
            {
                this.mBehaviour.ReactToKey(' ', this.SelectionStart, this.SelectionLength, this.Text);
                e.Handled = true;
            }
            // Inside an ESGrid host, these commands are swallowed and run again on the dispatcher
            // only when the HostBeforeDataEdit callback reports proceed as true.
            if (this.Hosted && this.HostParent is ESGrid)
            {
                //Ctrl+V or shift+insert
                if (((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control) && e.Key == Key.V || ((Keyboard.Modifiers & ModifierKeys.Shift) == ModifierKeys.Shift) && e.Key == Key.Insert)
                {
                    this.HostBeforeDataEdit((proceed) => { if (proceed) { DispatcherExt.SafeInvoke(this.Dispatcher, () => { ApplicationCommands.Paste.Execute(null, this); }, CancellationToken); } });
                    e.Handled = true;
                    return;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.X)
                {
                    this.HostBeforeDataEdit((proceed) => { if (proceed) { DispatcherExt.SafeInvoke(this.Dispatcher, () => { ApplicationCommands.Cut.Execute(null, this); }, CancellationToken); } });
                    e.Handled = true;
                    return;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.Z)
                {
                    this.HostBeforeDataEdit((proceed) => { if (proceed) { DispatcherExt.SafeInvoke(this.Dispatcher, () => { ApplicationCommands.Undo.Execute(null, this); }, CancellationToken); } });
                    e.Handled = true;
                    return;
                }
                else if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control && e.Key == Key.Y)
                {
                    this.HostBeforeDataEdit((proceed) => { if (proceed) { DispatcherExt.SafeInvoke(this.Dispatcher, () => { ApplicationCommands.Redo.Execute(null, this); }, CancellationToken); } });
                    e.Handled = true;
                    return;
                }
                else if (this.mCheckOnPreviewKeyDownForHosted && Keyboard.Modifiers == ModifierKeys.None)
                {
                    if (e.Key == Key.Back || e.Key == Key.Delete || e.Key == Key.Space)
                    {
                        this.HostBeforeDataEdit((proceed) =>
                        {
                            if (proceed)
                            {
                                this.mCheckOnPreviewKeyDownForHosted = false;
                                DispatcherExt.SafeInvoke(this.Dispatcher, () => { this.SimulateKeyPress(e.KeyboardDevice, e.InputSource, e.Key); }, CancellationToken);
                            }
                        });
                        e.Handled = true;
                        return;
                    }
                }
                else
                {
                    // Any other key, including a replayed one, turns the host check back on.
                    this.mCheckOnPreviewKeyDownForHosted = true;
                }
            }
            // A Space handled by the mask above still arrives here, with Handled already true.
            base.OnPreviewKeyDown(e);
        }

        public string DataValue
        {
            get { return (string)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        public static readonly DependencyProperty DataValueProperty;

        private static void OnDataValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ESText wESText = d as ESText;
            // While the base class is restoring a value, the existing error message is kept.
            if (!wESText.IsRestoringValue)
            {
                wESText.ErrorMessage = string.Empty;
            }
            if (WpfUtility.HasKeyboardFocus(wESText))
            {
                wESText.SetLastDataValue();
            }
            // Convert.ToString turns a null value into an empty string before it reaches the
            // behaviour and mLastValue.
            wESText.UpdateBehaviourDataText((Convert.ToString(e.NewValue)));
            // mLastValue follows the incoming value only while mDataValueHasChanged is false.
            if (!wESText.mDataValueHasChanged)
            {
                wESText.mLastValue = Convert.ToString(e.NewValue);
            }

            wESText.EnsureType();
        }

        private void EnsureType()
        {
            // Applies only to TextType.Email when the button exists. The button is enabled for a
            // non-empty value that EntityHelper.CheckEMail accepts, and drawn at half opacity
            // while disabled.
            if (this.TextType == TextType.Email && this.mPartOpenMailComposer != null)
            {
                this.mPartOpenMailComposer.IsEnabled = !string.IsNullOrEmpty(this.DataValue) && EntityHelper.CheckEMail(this.DataValue);
                this.mPartOpenMailComposer.Opacity = this.mPartOpenMailComposer.IsEnabled ? 1 : 0.5;
            }
        }

        protected virtual void UpdateBehaviourDataText(string newValue)
        {
            // With masking on and a value that differs from the behaviour's Text, the raw value
            // goes into DataText first and Text shows the behaviour's resulting Text. Otherwise
            // Text gets the raw value and DataText is set afterwards. Both paths need mBehaviour
            // to be a TextBehaviour.
            if (newValue != this.mBehaviour.Text && this.UseMask)
            {
                ((TextBehaviour)this.mBehaviour).DataText = newValue;
                this.SetValue(TextBox.TextProperty, ((TextBehaviour)this.mBehaviour).Text);
            }
            else
            {
                this.SetValue(TextBox.TextProperty, newValue);
                ((TextBehaviour)this.mBehaviour).DataText = newValue;
            }
        }

        protected override void Dispose()
        {
            // The Click handler is detached before the part reference is dropped.
            if (this.mPartOpenMailComposer != null)
            {
                this.mPartOpenMailComposer.Click -= this.OnPartOpenMailComposer_Click;
            }
            this.mPartOpenMailComposer = null;
            base.Dispose();

            var wNotifier = this as INotifyPropertyChanged;
            if (wNotifier != null)
            {
                wNotifier.PropertyChanged -= notifier_PropertyChanged;
            }
        }

        protected override void OnCheckBindingProperties()
        {
            base.OnCheckBindingProperties();
            // A non-empty Mask adds a warning to mErrors, with Description as the message
            // argument.
            if (!string.IsNullOrEmpty(this.Mask))
            {
                this.mErrors.Add(new MessageItem("Controllo '{0}' ha sia la proprietà Mask che ControlDescriptor assegnate", -1, MessageType.Warning, this.Description));
            }
        }

        /// <summary>
        /// Applica il template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // The part is looked up before base.OnApplyTemplate runs. It is shown and wired only
            // outside design mode and for the Email type.
            this.mPartOpenMailComposer = this.Template.FindName("PART_OpenMailComposer", this) as InnerToggleButton;
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this) && this.mPartOpenMailComposer != null && this.TextType == TextType.Email)
            {
                this.mPartOpenMailComposer.Visibility = Visibility.Visible;
                this.mPartOpenMailComposer.Click += this.OnPartOpenMailComposer_Click;
            }
            // These steps run after the template parts exist, because they adjust those parts and
            // read the current Rows, TextType and multiline flag.
            this.EnsureMarginForHostedMode();
            this.EnsureType();
            this.EnsureRows();
            this.EnsureMultiline();
        }

        private void OnPartOpenMailComposer_Click(object sender, RoutedEventArgs e)
        {
            TextBehaviour wBehaviour = this.mBehaviour as TextBehaviour;
            if (wBehaviour != null)
            {
                wBehaviour.OpenMailComposer(this.DataValue);
            }
        }

        protected override void OnHostedParentChanged()
        {
            base.OnHostedParentChanged();
            this.EnsureMarginForHostedMode();
        }

        private void EnsureMarginForHostedMode()
        {
            // A hosted control gets a one-unit margin on its content host. The same step runs
            // again when the host parent changes.
            if (this.Hosted && this.mPartContentHost != null)
            {
                this.mPartContentHost.Margin = new Thickness(1, 1, 1, 1);
            }
        }

        private void EnsureRows()
        {
            if (this.Rows <= 1)
            {
                return;
            }
            // Example: with ContentHeight 20 and Rows 3, the result is 20 × (3 + 1) + 5 = 85, so a
            // Height of 30 grows to 85, while a larger Height is kept.
            double wContentHeight = ControlTheme.ThemedResources.ContentHeight * (this.Rows + 1) + 5;
            this.Height = Math.Max(wContentHeight, this.Height);
            this.TextWrapping = TextWrapping.Wrap;
        }

        internal void EnableMultiline()
        {
            // Sets the flag and applies it at once. OnApplyTemplate applies it again later.
            this.mIsMultiline = true;
            this.EnsureMultiline();
        }

        private void EnsureMultiline()
        {
            if (!this.mIsMultiline)
            {
                return;
            }
            // Multiline mode accepts Enter, turns masking off, stretches the parts, and caps
            // MaxHeight at three content heights. The scrollbar is set to Auto only when the
            // control is not hosted.
            this.AcceptsReturn = true;
            this.UseMask = false;
            if (this.mPartBorder != null)
            {
                this.mPartBorder.VerticalAlignment = VerticalAlignment.Stretch;
            }
            if (this.mPartContentHost != null)
            {
                this.mPartContentHost.VerticalAlignment = VerticalAlignment.Stretch;
            }
            if (!this.Hosted)
            {
                ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Auto);
            }
            this.MaxHeight = ControlTheme.ThemedResources.ContentHeight * 3;
        }

        protected override void OnRenderSizeChanged(SizeChangedInfo sizeInfo)
        {
            base.OnRenderSizeChanged(sizeInfo);
            if (this.mPartContentHost == null)
            {
                return;
            }
            // Outside design mode, the vertical scrollbar is Auto only while the content host is
            // taller than one ContentHeight, and Hidden otherwise. Each resize replaces the
            // setting made in EnsureMultiline.
            if (!WpfUtility.IsDesignMode(this))
            {
                if (this.mPartContentHost.ActualHeight > ControlTheme.ThemedResources.ContentHeight)
                {
                    ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Auto);
                }
                else
                {
                    ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Hidden);
                }
            }
            else
            {
                ScrollViewer.SetVerticalScrollBarVisibility(this, ScrollBarVisibility.Auto);
            }
        }

        protected override List<string> OnGetDesignProperties()
        {
            // Adds Mask and Rows to the design property list from the base class.
            List<string> wProperties = base.OnGetDesignProperties();
            wProperties.Add("Mask");
            wProperties.Add("Rows");
            return wProperties;
        }
    }
}
