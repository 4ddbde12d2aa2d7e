/*
 * ESDate is a date entry box built on NumericBase that keeps a DateBehaviour in step with the
 * DataValue dependency property and adds a calendar popup taken from its template. Changes to
 * DataValue pass through DataDateValueCoerceValueCb and DataDateValuePropertyChangedCb into the
 * behaviour, and the behaviour's "Text" notifications flow back into the TextBox text. A null date
 * becomes DBHelper.NullDateValue. IsDropDownOpen drives the popup: its coerce callback refuses to
 * open when the control is disabled or read-only and defers opening until Loaded, while its
 * changed callback captures the mouse, seeds the calendar and moves focus. Mouse and keyboard
 * overrides close the popup or commit a picked date, using the parts looked up in OnApplyTemplate.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows.Input;
using static Pellarex.EstroAF.WPF.Core.ControlTheme;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Windows.Threading;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Design.Converter;
using System.Threading;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Rappresenta un controllo dove inserire e visualizzare delle date. <para>
    /// In base alla sua configurazione può avere la limitazione di poter immettere solo una parte della data
    /// stessa. Ad esempio si può limitare solo l'anno o giorno/mese o solo il mese o altro ancora.<para>
    /// E' possibile anche limitare i valori immettibili individuando quindi un valore minimo ed uno massimo </para>
    /// <para>E' possibile associare la proprietà DataValue a qualsiasi oggetto purchè sia un DateTime.Ad esempio un VO,-
    ///  un DataRow/dt.datarow del Dataset</para>
    /// <para>Per la visualizzazione dei valori viene utilizzato il provider di proprietà FormatInfo che va settato direttamente 
    /// sul controllo via codice o xaml. Il valore va individuato tra i provider attualmente registrati su QueryProviders.</para>
    /// </summary>
    public class ESDate : NumericBase
    {
        /// <summary>
        /// Toggles the popup. It is created in the static constructor with Alt+Down and Alt+Up
        /// gestures, and each instance binds it to ExecuteOpenCalendar at runtime.
        /// </summary>
        public static RoutedUICommand OpenCalendar;

        static ESDate()
        {
            // Defaults to false, and every assignment passes through IsDropDownOpenCoerce before
            // IsDropDownOpenChanged sees it.
            IsDropDownOpenProperty = DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(ESDate), new FrameworkPropertyMetadata(false, IsDropDownOpenChanged, IsDropDownOpenCoerce));
            var _with1 = typeof(ESDate);
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(_with1, new FrameworkPropertyMetadata(_with1));
            InputGestureCollection _DropDownGestures = new InputGestureCollection();

            _DropDownGestures.Add(new KeyGesture(Key.Down, ModifierKeys.Alt));
            _DropDownGestures.Add(new KeyGesture(Key.Up, ModifierKeys.Alt));

            OpenCalendar = new RoutedUICommand("open calendar", "OpenCalendar", _with1, _DropDownGestures);

            // For this type DataValue defaults to the null date and binds two-way by default, so
            // bound DateTime sources receive every edit without setting Mode.
            var metadata = new FrameworkPropertyMetadata(DBHelper.NullDateValue,
                                                        FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                        DataDateValuePropertyChangedCb,
                                                        DataDateValueCoerceValueCb);
            DataValueProperty.OverrideMetadata(_with1, metadata);
        }

        public static readonly DependencyProperty IsDropDownOpenProperty;

        public ESDate() : base()
        {
            TextAlignment = System.Windows.TextAlignment.Left;

            mConverter = new DateTimeValueConverter();
            mPropertyName = DataValueProperty;

            // For dates this is an empty string, because GetDefautFormatInfoName is overridden
            // below.
            FormatInfoName = GetDefautFormatInfoName();

            // The command binding is added only at runtime, so the designer never opens the popup
            // through the gestures.
            if (!WpfUtility.IsDesignMode(this))
            {
                CommandBindings.Add(new System.Windows.Input.CommandBinding(OpenCalendar, ExecuteOpenCalendar));
            }
        }

        /// <summary>
        /// Casts DataValue to DateTime inside Dispatcher.SafeInvoke with the control's
        /// CancellationToken. The coerce callback turns null into NullDateValue, so a null
        /// assignment still gives a DateTime here.
        /// </summary>
        public DateTime DateTimeValue
        {
            get
            {
                return Dispatcher.SafeInvoke(() => (DateTime)DataValue, CancellationToken);
            }
            set
            {
                Dispatcher.SafeInvoke(() =>
                {
                    DataValue = value;
                }, CancellationToken);
            }
        }

        /// <summary>
        /// Backing delegate for IsDrowDownOpenChanged. It is raised at the end of every run of
        /// IsDropDownOpenChanged, whether the popup opened or closed.
        /// </summary>
        private event EventHandler mIsDrowDownOpenChanged;


        public event EventHandler IsDrowDownOpenChanged
        {
            add
            {
                mIsDrowDownOpenChanged += value;
            }
            remove
            {
                mIsDrowDownOpenChanged -= value;
            }
        }

        private void OnIsDropDownOpenChanged()
        {
            if (mIsDrowDownOpenChanged != null)
            {
                mIsDrowDownOpenChanged(this, new EventArgs());
            }
        }

        public bool IsDropDownOpen
        {
            get
            {
                return (bool)GetValue(IsDropDownOpenProperty);
            }
            set
            {
                SetValue(IsDropDownOpenProperty, value);
            }
        }

        /// <summary>
        /// The popup opens only when the new value is true and the control is enabled, editable and
        /// not in design mode; every other case closes it and releases capture. SubTree capture
        /// sends clicks outside the control to it with OriginalSource equal to the control, and
        /// OnPreviewMouseDown uses that to close the popup. The calendar is seeded before the popup
        /// opens, and the focus move is queued last so that it runs against the open popup.
        /// </summary>
        private static void IsDropDownOpenChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var _with3 = (ESDate)d;

            if ((bool)e.NewValue && _with3.IsEnabled && !_with3.IsReadOnly && !WpfUtility.IsDesignMode(_with3))
            {
                //aggancio qui l'evento del mouse perchè devo controllare che sia stato cliccato
                // al di fuori della datarectangle
                Mouse.Capture(_with3, CaptureMode.SubTree);
                _with3.Focus();
                _with3.SetCurrentDateOnCalendar();

                _with3.mPartPopup.IsOpen = true;
                _with3.SetFocusOnCalendar();
            }
            else
            {
                Mouse.Capture(null);
                _with3.mPartPopup.IsOpen = false;
            }
            _with3.OnIsDropDownOpenChanged();
        }

        /// <summary>
        /// Before Loaded, a true value is stored as the local value but coerced to false, and
        /// OpenOnLoad is hooked. After loading, CoerceValue re-runs this with the same true local
        /// value and now returns true. For example, IsDropDownOpen="True" in XAML stays false until
        /// Loaded and then opens the popup.
        /// </summary>
        private static object IsDropDownOpenCoerce(DependencyObject d, object value)
        {
            var _this = (ESDate)d;

            if ((bool)value && _this.IsEnabled && !_this.IsReadOnly)
            {
                if (!_this.IsLoaded && !WpfUtility.IsDesignMode(_this))
                {
                    //Popup is disabled until style is loaded
                    _this.Loaded += _this.OpenOnLoad;
                    return false;
                }
                else
                {
                    return value;
                }
            }
            return false;
        }

        private void OpenOnLoad(object sender, RoutedEventArgs e)
        {
            CoerceValue(IsDropDownOpenProperty);
            // Unhooks itself so that the deferred coercion runs once per Loaded event.
            Loaded -= this.OpenOnLoad;
        }


        /// <summary>
        /// Exposes the base limit as a DateTime. When the base holds no DateTime it reads as
        /// DateTime.MinValue, so an unset limit acts as no lower bound.
        /// </summary>
        [TypeConverter(typeof(DateValueConverter))]
        public new DateTime MinValue
        {
            get
            {
                if (base.MinValue is DateTime)
                {
                    return Convert.ToDateTime(base.MinValue);
                }
                return DateTime.MinValue;
            }
            set
            {
                base.MinValue = value;
            }
        }

        /// <summary>
        /// As for MinValue, an unset or non-DateTime base value reads as DateTime.MaxValue, meaning
        /// no upper bound.
        /// </summary>
        [TypeConverter(typeof(DateValueConverter))]
        public new DateTime MaxValue
        {
            get
            {
                if (base.MaxValue is DateTime)
                {
                    return Convert.ToDateTime(base.MaxValue);
                }
                return DateTime.MaxValue;
            }

            set
            {
                base.MaxValue = value;
            }
        }


        protected override void InitBehaviour()
        {
            mBehaviour = new DateBehaviour();
            // The handlers are attached only at runtime, so in the designer the behaviour never
            // formats text or pushes changes back.
            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour.FormatText += this.FormatText;
                mBehaviour.PropertyChanged += DateBehaviour_PropertyChanged;
            }
        }

        protected void DateBehaviour_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // se ricevo una notifica di cambio valore di DataValue, aggiorno la proprietà DataValue del controllo
            NumericBehaviour_PropertyChanged(sender, e);

            if (e.PropertyName == "Text")
            {
                // Writing TextProperty can move the caret. The old index is restored only while it
                // still falls inside the new text: caret 5 with new text "01/02/2024" (length 10)
                // is kept, but with an empty text it is left where WPF put it.
                var oldCaretIndex = CaretIndex;
                SetValue(TextProperty, mBehaviour.Text);
                if (oldCaretIndex < mBehaviour.Text.Length)
                {
                    CaretIndex = oldCaretIndex;
                }
            }
        }

        protected override void ValidateData(Action<bool> callback)
        {
            // With no behaviour, the callback is never invoked.
            if (mBehaviour == null)
            {
                return;
            }
            // Nothing has been edited since the last validation, so the value counts as valid
            // without parsing.
            if (!DataValueHasChanged)
            {
                callback(true);
                return;
            }

            var txt = (string)GetValue(TextBox.TextProperty);
            ((DateBehaviour)mBehaviour).Validate(txt, (isValid) =>
            {
                // The default message is used only when no error text is already set, so a more
                // specific message stays. The flag is cleared before the callback so the next call
                // takes the shortcut above.
                if (!isValid && string.IsNullOrEmpty(ErrorMessage))
                {
                    SetErrorMessage(((DateBehaviour)mBehaviour).DefaultErrorMessage, true);
                }
                DataValueHasChanged = false;
                callback.Invoke(isValid);
            });
        }

        /// <summary>
        /// Casts mBehaviour to DateBehaviour, which InitBehaviour creates, and reads or writes its
        /// DataValue.
        /// </summary>
        protected DateTime mBehaviourDataValue
        {
            get
            {
                return ((DateBehaviour)mBehaviour).DataValue;
            }
            set
            {
                ((DateBehaviour)mBehaviour).DataValue = value;
            }
        }

        private static void DataDateValuePropertyChangedCb(DependencyObject depObject, DependencyPropertyChangedEventArgs e)
        {
            var tb = (ESDate)depObject;
            // The value is copied into the behaviour only when it differs (IsEqual), so a value
            // that came from the behaviour is not pushed back. DataValueHasChanged marks it for
            // the next ValidateData.
            if (e.NewValue != null && !((DateBehaviour)tb.mBehaviour).IsEqual((DateTime)e.NewValue))
            {
                tb.mBehaviourDataValue = (DateTime)e.NewValue;
                tb.DataValueHasChanged = true;
            }
            if ((string)tb.GetValue(TextBox.TextProperty) != tb.mBehaviour.Text)
            {
                // A null date shows DateBehaviour.DefaultText instead of the behaviour's own text.
                if (tb.mBehaviourDataValue == DBHelper.NullDateValue)
                {
                    depObject.SetValue(TextBox.TextProperty, DateBehaviour.DefaultText);
                }
                else
                {
                    depObject.SetValue(TextBox.TextProperty, tb.mBehaviour.Text);
                }
            }
        }

        private static object DataDateValueCoerceValueCb(DependencyObject depObject, object value)
        {
            // Null becomes the null date, so DataValue always holds a DateTime for the casts in
            // DateTimeValue and the changed callback.
            if (value == null)
            {
                return DBHelper.NullDateValue;
            }
            return value;
        }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            base.OnPreviewMouseDown(e);
            // While the popup has SubTree capture, a click outside arrives with the control itself
            // as OriginalSource. It closes the popup and is swallowed.
            if (Mouse.Captured == this && e.OriginalSource == this)
            {
                if (IsDropDownOpen)
                {
                    IsDropDownOpen = false;
                }
                e.Handled = true;
                return;
            }
            var d = e.OriginalSource as FrameworkElement;
            // Calendar day buttons carry their date as DataContext. A click on a date not in
            // BlackoutDates goes through RegisterOperation, assigns the date, closes the popup and
            // takes focus back. A click on a blacked-out date falls through unhandled.
            if (d != null && d.DataContext != null && d.DataContext is DateTime)
            {
                if (!mPartCalendar.BlackoutDates.Contains((DateTime)d.DataContext))
                {
                    RegisterOperation();
                    DataValue = (DateTime)d.DataContext;

                    IsDropDownOpen = false;
                    if (!IsKeyboardFocused)
                    {
                        Focus();
                    }
                    e.Handled = true;
                }
            }
            else if (Keyboard.FocusedElement != null && Keyboard.FocusedElement is ESDate)
            {
                if (!IsFocused)
                {
                    Focus();
                }
                if (mPartCalendar.IsVisible)
                {
                    mPartCalendar.Focus();
                }
            }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // While the popup is open, any key not yet handled other than the arrows and Return
            // closes it and returns focus to the text. The arrows and Return are left to the
            // calendar's navigation and to the commit below.
            if (e.Key != Key.Up && e.Key != Key.Right && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Return && !e.Handled && IsDropDownOpen)
            {
                IsDropDownOpen = false;
                Focus();
            }
            else
            {
                if (!IsReadOnly && !IsDropDownOpen)
                {
                    // Ctrl+Space opens the popup, but only when the control is editable and the
                    // popup is closed.
                    if (e.Key == Key.Space && (Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
                    {
                        IsDropDownOpen = true;
                        e.Handled = true;
                        return;
                    }
                }

                if ((e.Key == Key.Return || e.Key == Key.Tab) && IsDropDownOpen)
                {
                    // The calendar selection is written to DateTimeValue only when it differs from
                    // the current value, so an unchanged date causes no DataValue change
                    // notification.
                    if (mPartCalendar.SelectedDate != null)
                    {
                        var currDate = mPartCalendar.SelectedDate.Value;
                        if (currDate != DateTimeValue)
                        {
                            DateTimeValue = currDate;
                        }
                    }
                    IsDropDownOpen = false;
                    e.Handled = true;

                    this.Focus();
                }

                if (e.Key == Key.Escape && IsDropDownOpen)
                {
                    IsDropDownOpen = false;
                    e.Handled = true;
                    this.Focus();
                }
            }

            // The base handler runs for every key, including ones marked handled above.
            base.OnPreviewKeyDown(e);
        }

        protected override void RestoreLastValue()
        {
            try
            {
                var behaviour = mBehaviour as DateBehaviour;
                if (behaviour == null)
                    return;
                // mLastValue is restored with IsRestoringValue set during the assignment. A stored
                // default date also clears DataText, so the field shows empty instead of the
                // default date.
                if (mLastValue != null)
                {
                    IsRestoringValue = true;
                    SetValue(DataValueProperty, (DateTime)mLastValue);
                    if (DBHelper.IsDefaultValues((DateTime)mLastValue))
                    {
                        behaviour.DataText = string.Empty;
                    }
                    IsRestoringValue = false;
                }
                else
                {
                    // With no stored value the control resets to the null date and empty text.
                    SetValue(DataValueProperty, DBHelper.NullDateValue);
                    behaviour.DataText = string.Empty;
                }
            }
            catch (Exception caught)
            {
                // Records the state of the behaviour and of the last value on the exception
                // through AddDebugData. The bare throw rethrows it with its stack trace.
                StringBuilder sb = new StringBuilder();
                sb.AppendLine("mBehaviour: " + (mBehaviour == null ? "null" : "!= null"));
                sb.AppendLine("mLastValue: " + (mLastValue == null ? "null" : Convert.ToString(mLastValue)));
                caught.AddDebugData(sb.ToString());
                throw;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // The popup's content lives in its own visual tree, so both the control and the popup
            // must have lost keyboard focus before the popup closes.
            if (!IsKeyboardFocusWithin && mPartPopup != null && !mPartPopup.IsKeyboardFocusWithin && IsDropDownOpen)
            {
                IsDropDownOpen = false;
            }
        }

        private void ExecuteOpenCalendar(object sender, ExecutedRoutedEventArgs e)
        {
            var c = sender as ESDate;

            // The checks read this control's IsEnabled and IsReadOnly, while the toggle applies to
            // the sender.
            if (c != null && IsEnabled && !IsReadOnly)
            {
                c.IsDropDownOpen = !(c.IsDropDownOpen);
            }
        }

        private void SetCurrentDateOnCalendar()
        {
            if (mPartCalendar != null)
            {
                DateTime currentDate = DateTime.Now;

                // DataValue is used only when it is not a DBHelper default; otherwise the calendar
                // opens on today's date.
                if (!DBHelper.IsDefaultValues(DataValue))
                {
                    currentDate = (DateTime)DataValue;
                }

                mPartCalendar.SelectedDate = currentDate;
                mPartCalendar.DisplayDate = currentDate;
            }
        }

        private void SetFocusOnCalendar()
        {
            if (mPartCalendar != null)
            {
                // Queued at Send priority after the popup has opened, and it does nothing if focus
                // has already left the control.
                Dispatcher.SafeBeginInvoke((Action)(() =>
                {
                    if (this.IsKeyboardFocusWithin)
                    {
                        // Pending text is validated first so that DateTimeValue reflects what was
                        // typed. The isvalid result is not used here: a value above the null date
                        // is shown, and anything else shows today.
                        ValidateData((isvalid) =>
                        {
                            if (DateTimeValue > DBHelper.NullDateValue)
                            {
                                var calDate = mPartCalendar.SelectedDate;
                                if (calDate == null || calDate != DateTimeValue)
                                {
                                    mPartCalendar.DisplayDate = DateTimeValue;
                                    mPartCalendar.SelectedDate = DateTimeValue;
                                }
                            }
                            else
                            {
                                mPartCalendar.DisplayDate = DateTime.Now;
                                mPartCalendar.SelectedDate = DateTime.Now;
                            }
                            mPartCalendar.Focus();

                            // In month view, the day button whose DataContext date matches the
                            // selection gets focus, so arrow keys start from the selected day.
                            // PART_MonthView is the grid that holds the day buttons.
                            if (mPartCalendar.DisplayMode == CalendarMode.Month)
                            {
                                Grid xMonthView = WpfUtility.FindVisualChild<Grid>(mPartCalendar, (obj) => obj.Name == "PART_MonthView");
                                if (xMonthView != null)
                                {
                                    CalendarDayButton xFocusDay = WpfUtility.FindVisualChild<CalendarDayButton>(xMonthView, (calBtn) => (mPartCalendar.SelectedDate.Value.Date - (DateTime)calBtn.DataContext).Days == 0);
                                    if (xFocusDay != null)
                                    {
                                        xFocusDay.Focus();
                                    }
                                }
                            }
                        });
                    }
                }),
                                    DispatcherPriority.Send, CancellationToken);
            }
        }

        internal override void Undo()
        {
            // Replays the most recent recorded state. mCanRegisterOp is cleared first so that
            // TryInputText does not record the replay as a new state, and the caret is restored
            // only if it still falls inside the resulting text.
            if (mStateColletion.Count > 0)
            {
                var xRestoreState = mStateColletion.Last.Value;
                mCanRegisterOp = false;
                ((DateBehaviour)mBehaviour).TryInputText(xRestoreState.text);

                var currTxt = (string)GetValue(TextBox.TextProperty);
                if (xRestoreState.position <= currTxt.Length)
                {
                    CaretIndex = xRestoreState.position;
                }
                mStateColletion.RemoveLast();
            }
        }

        /// <summary>
        /// Normalises limits to DateTime. A DateTime passes through unchanged, and any other value
        /// type goes through Convert.ToDateTime.
        /// </summary>
        private ValueType OnMinOrMaxValueChanging(ValueType value)
        {
            if (value is DateTime)
            {
                return value;
            }
            return Convert.ToDateTime(value);
        }

        protected override ValueType OnMinValueChanging(ValueType value)
        {
            return OnMinOrMaxValueChanging(value);
        }
        protected override ValueType OnMaxValueChanging(ValueType value)
        {
            return OnMinOrMaxValueChanging(value);
        }

        protected override string GetDefautFormatInfoName()
        {
            return string.Empty;
        }

        protected override void OnEnsureControlDescriptor()
        {
            // Only a DateControlDescriptor supplies date limits; any other descriptor leaves
            // MinValue and MaxValue as they are.
            var _descriptor = this.ControlDescriptor as DateControlDescriptor;
            if (_descriptor != null)
            {
                this.MinValue = _descriptor.MinValue;
                this.MaxValue = _descriptor.MaxValue;
            }
        }

        protected override void OnControlDescriptorValueChangedCore(PropertyChangedEventArgs e)
        {
            // Runs on the dispatcher, and only the MinValue and MaxValue property names update the
            // control; other names are ignored.
            base.Dispatcher.SafeInvoke(() =>
            {
                var _descriptor = this.ControlDescriptor as DateControlDescriptor;
                if (_descriptor != null)
                {
                    switch (e.PropertyName)
                    {
                        case "MinValue":
                            this.MinValue = _descriptor.MinValue;
                            return;
                        case "MaxValue":
                            this.MaxValue = _descriptor.MaxValue;
                            return;
                    }
                }
            }, CancellationToken);
        }

        protected override void Dispose()
        {
            // The base is disposed first. Then the behaviour and toggle-button handlers are
            // detached and the template part references are dropped.
            base.Dispose();
            if (mBehaviour != null)
            {
                mBehaviour.PropertyChanged -= NumericBehaviour_PropertyChanged;
                ((IDisposable)mBehaviour).Dispose();
                mBehaviour = null;
            }

            if (mPartToggleButton != null)
            {
                mPartToggleButton.PreviewMouseLeftButtonDown -= mPartToggleButton_PreviewMouseLeftButtonDown;

                mPartToggleButton.DisposeIfPossible();
            }

            mPartToggleButton = null;
            mPartPopup = null;
        }

        /// <summary>
        /// Template parts. They stay null until OnApplyTemplate, and the code below tests for null
        /// before using them.
        /// </summary>
        Calendar mPartCalendar;
        System.Windows.Controls.Primitives.Popup mPartPopup;
        System.Windows.Controls.Primitives.ToggleButton mPartToggleButton;

        public override void OnApplyTemplate()
        {
            // The parts are looked up before base.OnApplyTemplate runs.
            mPartPopup = this.Template.FindName("PART_Popup", this) as System.Windows.Controls.Primitives.Popup;
            mPartToggleButton = this.Template.FindName("PART_ToggleButton", this) as System.Windows.Controls.Primitives.ToggleButton;
            mPartCalendar = this.Template.FindName("PART_Calendar", this) as Calendar;

            base.OnApplyTemplate();

            // The calendar styles and the toggle hook are applied only at runtime. At design time
            // the template's own calendar styling is kept.
            if (!WpfUtility.IsDesignMode(this))
            {
                mPartCalendar.Style = this.SafeFindResource<Style>("ESDate.CalendarStyle");
                mPartCalendar.CalendarButtonStyle = this.SafeFindResource<Style>("ESDate.CalendarButtonStyle");
                mPartCalendar.CalendarDayButtonStyle = this.SafeFindResource<Style>("ESDate.CalendarDayButtonStyle");

                mPartToggleButton.PreviewMouseLeftButtonDown += mPartToggleButton_PreviewMouseLeftButtonDown;
            }

            // Called here because the calendar now exists and needs the brushes that
            // OnEnsureVisualState applies.
            OnEnsureVisualState();
        }

        protected override void OnEnsureVisualState()
        {
            base.OnEnsureVisualState();
            if (!WpfUtility.IsDesignMode(this))
            {
                if (mPartCalendar is not null)
                {
                    // Brushes set explicitly in XAML win over themed ones, except that a hosted
                    // control always gets the themed background.
                    mPartCalendar.Background = mXamlBackground ?? ThemedResources.ControlBackground;
                    mPartCalendar.BorderBrush = mXamlBorderBrush ?? ThemedResources.ControlBorder;
                    if (Hosted)
                    {
                        mPartCalendar.Background = ThemedResources.ControlBackground;
                    }
                }
            }
            else
            {
                if (mPartCalendar is not null)
                {
                    // In the designer the calendar falls back to fixed white and gray brushes when
                    // XAML sets none.
                    mPartCalendar.Background = mXamlBackground ?? Brushes.White;
                    mPartCalendar.BorderBrush = mXamlBorderBrush ?? Brushes.Gray;
                }
            }
        }

        protected override void OnEnsureForeground()
        {
            base.OnEnsureForeground();
            if (WpfUtility.IsDesignMode(this))
            {
                if (mPartCalendar is not null)
                {
                    // The calendar uses the XAML foreground if one is set, otherwise Black in the
                    // designer and the themed font colour at runtime.
                    mPartCalendar.Foreground = mXamlForeground ?? Brushes.Black;
                }
            }
            else
            {
                if (mPartCalendar is not null)
                {
                    mPartCalendar.Foreground = mXamlForeground ?? ThemedResources.FontColor;
                }
            }
        }

       
        /// <summary>
        /// Se IsOpen è true e clicco il mouse, il popup si richiude perchè haappena persoil focus.
        /// Se intercetto il click che arriva al togglebutton mi accorgo se il popup era aperto o no
        /// e posso quindi decidere se aprilro o no:
        /// es:
        /// se sono aperto decido come richiuderlo
        /// se sono chiuso decido come aprirlo.^
        /// Per perodere il foco non mi serve annullare l'evento.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        /// <remarks></remarks>
        private void mPartToggleButton_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Swallowing the click keeps the toggle button from changing state on a read-only or
            // disabled control.
            if (IsReadOnly || !IsEnabled)
            {
                e.Handled = true;
                return;
            }

            if (IsDropDownOpen)
            {
                IsDropDownOpen = false;
                return;
            }
            // A hosted control asks its host first and opens the popup only if the host agrees, on
            // the dispatcher. The click is marked handled so the toggle button does not flip on
            // its own.
            if (Hosted)
            {
                HostBeforeDataEdit((proceed) =>
                {
                    Dispatcher.SafeInvoke(() =>
                    {
                        IsDropDownOpen = proceed;
                        this.Focus();
                    }, CancellationToken);
                });
                e.Handled = true;
            }
            else
            {
                IsDropDownOpen = true;
            }
        }
    }
}
