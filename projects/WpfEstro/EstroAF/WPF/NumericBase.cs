/*
 * Numeric text box that keeps a boxed numeric DataValue dependency property in step with a
 * NumericBehaviour object, which owns parsing, formatting, range limits and the displayed text.
 * Typed keys, Delete, Backspace, cut and paste are forwarded to the behaviour. The behaviour's
 * PropertyChanged events write DataValue and Text back onto the control, and Text is coerced to
 * the behaviour's text, so it cannot be set on its own. Before an edit, the caret, value and text
 * are pushed onto a short undo list that Undo pops from the end. Inside an ESGrid host, edits
 * first go through HostBeforeDataEdit and run only if it lets them proceed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.ControlBehaviours;
using Pellarex.EstroAF.WPF.Core;
using System.Collections.Generic;

namespace Pellarex.EstroAF.WPF
{
    public class NumericBase : TextboxBase
    {
        /// <summary>
        /// One undo snapshot holding the caret index, DataValue and Text, captured by
        /// RegisterOperation and restored by Undo.
        /// </summary>
        internal struct xControlState
        {
            public int position;
            public System.ValueType value;
            public string text;
        };

        /// <summary>
        /// True only while SetText runs with raiseOnTextChange false; SetText resets it after
        /// SetDataValueProperty returns.
        /// </summary>
        protected bool mSkipTextChanged;

        /// <summary>
        /// Gates the RegisterOperation calls in SetText and in the behaviour's DataValue handler.
        /// The constructor, Undo, OnTextInput and HandleSpecialKey set it false, so those paths add
        /// no second snapshot.
        /// </summary>
        internal bool mCanRegisterOp = true;
        /// <summary>
        /// Capacity of mStateColletion: when it already holds this many snapshots, the oldest is
        /// dropped before a new one is added.
        /// </summary>
        internal int MAX_UNDO_OP = 3;
        /// <summary>
        /// Undo snapshots, oldest first; RegisterOperation appends at the end and Undo reads and
        /// removes from the end.
        /// </summary>
        internal LinkedList<xControlState> mStateColletion;

        public static readonly DependencyProperty DataValueProperty;
        /// <summary>
        /// Key that EnsureFormatInfo looks up in mContainerSettings.FormatInfoList.
        /// </summary>
        private string mFormatInfoName = "Valuta";
        private FormatInfo mFormatInfo;

        /// <summary>
        /// Boxed limits copied into the behaviour by OnMinValueChanged and OnMaxValueChanged; they
        /// start as the full decimal range.
        /// </summary>
        private System.ValueType mMinValue = decimal.MinValue;
        private System.ValueType mMaxValue = decimal.MaxValue;

        /// <summary>
        /// Registers DataValue as a two-way object property defaulting to decimal zero. Text and
        /// TextWrapping get coercion callbacks that always return the behaviour's text and NoWrap.
        /// </summary>
        static NumericBase()
        {
            DataValueProperty = DependencyProperty.Register("DataValue", typeof(object), typeof(NumericBase),
                new FrameworkPropertyMetadata(decimal.Zero, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnDataValuePropertyChanged, OnDataValuePropertyCoerce));
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(NumericBase), new FrameworkPropertyMetadata(typeof(NumericBase)));
            // With OnTextCoerce, any value written to Text is replaced by mBehaviour.Text, so the
            // text changes only through the behaviour.
            TextBox.TextProperty.OverrideMetadata(typeof(NumericBase), new FrameworkPropertyMetadata(string.Empty, null, OnTextCoerce));
            TextBox.TextWrappingProperty.OverrideMetadata(typeof(NumericBase), new FrameworkPropertyMetadata(TextWrapping.NoWrap, null, TextWrappingPropertyCoerce));
        }

        /// <summary>
        /// mBehaviour is read at the end of this body, so it must already be set before this
        /// constructor body runs.
        /// </summary>
        internal NumericBase()
        {
            mPropertyName = DataValueProperty;
            mConverter = new ValueTypeConverter();

            mStateColletion = new LinkedList<xControlState>();
            mCanRegisterOp = false;
            TextAlignment = TextAlignment.Right;
            TextWrapping = TextWrapping.NoWrap;
            MinLines = 1;
            MaxLines = 1;
            AcceptsReturn = false;
            AcceptsTab = false;
            // Coercion replaces whatever is passed, so this makes the initial Text the behaviour's
            // text.
            SetValue(TextProperty, mBehaviour.Text);

            // Clipboard and undo commands are wired only at run time, not in the designer.
            // Shift+Insert is added as a second paste gesture.
            if (!WpfUtility.IsDesignMode(this))
            {
                CommandBindings.Add(new CommandBinding(ApplicationCommands.Copy, OnExecutedCommand, OnCanExecuteCommand));
                CommandBindings.Add(new CommandBinding(ApplicationCommands.Cut, OnExecutedCommand, OnCanExecuteCommand));
                CommandBindings.Add(new CommandBinding(ApplicationCommands.Paste, OnExecutedCommand, OnCanExecuteCommand));
                CommandBindings.Add(new CommandBinding(ApplicationCommands.Undo, OnExecutedCommand, OnCanExecuteCommand));

                InputBindings.Add(new InputBinding(ApplicationCommands.Paste, new KeyGesture(Key.Insert, ModifierKeys.Shift)));
            }
        }

        /// <summary>
        /// Boxed numeric value in DataValueProperty; setting it goes through
        /// OnDataValuePropertyCoerce and then OnDataValuePropertyChanged.
        /// </summary>
        public System.ValueType DataValue
        {
            get { return (System.ValueType)GetValue(DataValueProperty); }
            set { SetValue(DataValueProperty, value); }
        }

        /// <summary>
        /// Chooses a case by the runtime type's name. Null and unlisted types pass through
        /// unchanged. Each listed case converts to the value's own type, so a boxed Int32 comes
        /// back as an Int32 with the same value.
        /// </summary>
        private static object OnDataValuePropertyCoerce(DependencyObject d, object value)
        {
            if (value == null)
                return value;
            var type = value.GetType();
            switch (type.Name)
            {
                case "Int16":
                    return Convert.ToInt16(value);
                case "Int32":
                    return Convert.ToInt32(value);
                case "Int64":
                    return Convert.ToInt64(value);
                case "Decimal":
                    return Convert.ToDecimal(value);
                case "Double":
                    return Convert.ToDouble(value);
                case "Single":
                    return Convert.ToSingle(value);
                case "Boolean":
                    return Convert.ToBoolean(value);
                case "DataTime":
                    return Convert.ToDateTime(value);
                case "String":
                    return Convert.ToString(value);
            }
            return value;
        }

        /// <summary>
        /// Null or empty is replaced by GetDefautFormatInfoName(), and setting the current name is
        /// a no-op. Changing the name alone does not reload the format; SetFormatInfoFromScript
        /// calls EnsureFormatInfo afterwards.
        /// </summary>
        public string FormatInfoName
        {
            get { return mFormatInfoName; }
            set
            {
                if (mFormatInfoName == value)
                    return;
                string str;
                if (string.IsNullOrEmpty(value))
                    str = GetDefautFormatInfoName();
                else
                    str = value;
                if (str != mFormatInfoName)
                    mFormatInfoName = str;
            }
        }

        /// <summary>
        /// Name used when FormatInfoName is set to null or empty; subclasses may override it.
        /// </summary>
        protected virtual string GetDefautFormatInfoName()
        {
            return "Valuta";
        }

        /// <summary>
        /// The setter forwards a new FormatInfo to the behaviour only at run time and only when a
        /// behaviour exists. Assigning the same reference does nothing.
        /// </summary>
        public FormatInfo FormatInfo
        {
            get
            {
                return mFormatInfo;
            }
            internal set
            {
                if (mFormatInfo != value)
                {
                    mFormatInfo = value;
                    if (Behaviour != null && !WpfUtility.IsDesignMode(this))
                        Behaviour.SetFormatInfo(value);
                }
            }
        }
        /// <summary>
        /// Once the template is applied, resolves a format by name when none is set; otherwise it
        /// sends the stored format to the behaviour again.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (this.FormatInfo == null)
                this.EnsureFormatInfo();
            else if (!WpfUtility.IsDesignMode(this))
                this.Behaviour.SetFormatInfo(this.FormatInfo);
        }

        /// <summary>
        /// Looks the format up by FormatInfoName in the container settings and hands it straight to
        /// the behaviour, without storing it in mFormatInfo. It returns quietly in the designer, or
        /// when the name is empty, the settings are null or there is no behaviour.
        /// </summary>
        private void EnsureFormatInfo()
        {
            if (string.IsNullOrEmpty(this.FormatInfoName) || WpfUtility.IsDesignMode(this) || mContainerSettings == null || this.Behaviour == null)
                return;
            var formatInfo = mContainerSettings.FormatInfoList[this.FormatInfoName];
            this.Behaviour.SetFormatInfo(formatInfo);
        }

        /// <summary>
        /// The base behaviour seen as a NumericBehaviour, or null if it is some other type.
        /// </summary>
        protected Pellarex.EstroAF.ControlBehaviours.NumericBehaviour Behaviour
        {
            get { return mBehaviour as Pellarex.EstroAF.ControlBehaviours.NumericBehaviour; }
        }

        /// <summary>
        /// The setter runs OnMinValueChanging first, then stores and forwards the result only if it
        /// differs. != on ValueType compares boxed references, so an equal but newly boxed value
        /// still counts as a change; OnMinValueChanged then compares by Equals.
        /// </summary>
        internal ValueType MinValue
        {
            get { return mMinValue; }
            set
            {
                ValueType validValue = OnMinValueChanging(value);

                if (mMinValue != validValue)
                {
                    mMinValue = validValue;
                    OnMinValueChanged();
                }
            }
        }

        /// <summary>
        /// At run time, copies the limit into the behaviour when it is non-null and not already
        /// equal by value.
        /// </summary>
        private void OnMinValueChanged()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                var behaviour = (Pellarex.EstroAF.ControlBehaviours.NumericBehaviour)mBehaviour;
                if (mMinValue != null && !mMinValue.Equals(behaviour.MinValue))
                {
                    behaviour.MinValue = mMinValue;
                }
            }
        }

        /// <summary>
        /// Same flow as MinValue, through OnMaxValueChanging and OnMaxValueChanged.
        /// </summary>
        internal ValueType MaxValue
        {
            get { return mMaxValue; }
            set
            {
                ValueType validValue = OnMaxValueChanging(value);

                if (mMaxValue != validValue)
                {
                    mMaxValue = validValue;
                    OnMaxValueChanged();
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to adjust a new minimum before it is stored; the base returns it
        /// unchanged.
        /// </summary>
        protected virtual ValueType OnMinValueChanging(ValueType value)
        {
            return value;
        }

        protected virtual ValueType OnMaxValueChanging(ValueType value)
        {
            return value;
        }

        private void OnMaxValueChanged()
        {
            if (!WpfUtility.IsDesignMode(this))
            {
                var behaviour = (Pellarex.EstroAF.ControlBehaviours.NumericBehaviour)mBehaviour;
                if (mMaxValue != null && !mMaxValue.Equals(behaviour.MaxValue))
                {
                    behaviour.MaxValue = mMaxValue;
                }
            }
        }

        /// <summary>
        /// Reads and writes the behaviour's DataValue directly. An ArgumentOutOfRangeException from
        /// the setter does not propagate; its inner exception's message is shown with
        /// SetErrorMessage instead.
        /// </summary>
        protected ValueType mBehaviourDataValue
        {
            get { return ((Pellarex.EstroAF.ControlBehaviours.NumericBehaviour)mBehaviour).DataValue; }
            set
            {
                try
                {
                    ((Pellarex.EstroAF.ControlBehaviours.NumericBehaviour)mBehaviour).DataValue = value;
                }
                catch (ArgumentOutOfRangeException ex)
                {
                    SetErrorMessage(ex.InnerException.Message, true);
                }
            }
        }

        /// <summary>
        /// Forces single-line display whatever value is assigned.
        /// </summary>
        private static object TextWrappingPropertyCoerce(DependencyObject dep, object value)
        {
            return TextWrapping.NoWrap;
        }

        private static object OnTextCoerce(DependencyObject dep, object value)
        {
            return ((NumericBase)dep).mBehaviour.Text;
        }

        /// <summary>
        /// After the descriptor is ensured, copies its limits and applies the format names held in
        /// its script variables. The column format name is applied second, so when both are set it
        /// wins.
        /// </summary>
        protected override void OnEnsureControlDescriptor()
        {
            base.OnEnsureControlDescriptor();
            var numericControlDescriptor = ControlDescriptor as NumericControlDescriptor;
            if (numericControlDescriptor != null)
            {
                MinValue = numericControlDescriptor.MinValue;
                MaxValue = numericControlDescriptor.MaxValue;

                SetFormatInfoFromScript("Script@FormatInfoName");
                SetFormatInfoFromScript("Script@ColumnFormatInfoName");
            }
        }

        /// <summary>
        /// Reads a script variable from the descriptor through ITrustedSetterDescriptor. If it is a
        /// string naming a different format, stores the name and reloads the format.
        /// </summary>
        void SetFormatInfoFromScript(string scriptVariableName)
        {
            var formatInfoName = ((ITrustedSetterDescriptor)ControlDescriptor)?.Get(scriptVariableName) as string;
            if (formatInfoName != null && FormatInfoName != formatInfoName)
            {
                FormatInfoName = formatInfoName;
                this.EnsureFormatInfo();
            }
        }

        /// <summary>
        /// Keeps the limits and format in step with later descriptor property changes; other
        /// property names are ignored.
        /// </summary>
        protected override void OnControlDescriptorValueChangedCore(PropertyChangedEventArgs e)
        {
            var numericControlDescriptor = base.ControlDescriptor as NumericControlDescriptor;
            if (numericControlDescriptor != null)
            {
                switch (e.PropertyName)
                {
                    case "MinValue":
                        MinValue = numericControlDescriptor.MinValue;
                        break;
                    case "MaxValue":
                        MaxValue = numericControlDescriptor.MaxValue;
                        break;
                    case "Script@FormatInfoName":
                        SetFormatInfoFromScript("Script@FormatInfoName");
                        break;
                    case "Script@ColumnFormatInfoName":
                        SetFormatInfoFromScript("Script@ColumnFormatInfoName");
                        break;
                }
            }
        }

        /// <summary>
        /// Routes to the matching handler by comparing the command's name with each of the four
        /// bound commands.
        /// </summary>
        private void OnExecutedCommand(Object sender, ExecutedRoutedEventArgs e)
        {
            var command = e.Command as RoutedUICommand;
            if (command.Name == ApplicationCommands.Copy.Name)
                this.OnCopyCommand();
            if (command.Name == ApplicationCommands.Cut.Name)
                this.OnCutCommand();
            if (command.Name == ApplicationCommands.Paste.Name)
                this.OnPasteCommand();
            if (command.Name == ApplicationCommands.Undo.Name)
                this.OnUndoCommand();
        }

        private void OnCopyCommand()
        {
            SafeClipboard.SetText(this.SelectedText);
        }

        /// <summary>
        /// Nothing is cut when the selection is empty. In an ESGrid host the grid is asked first,
        /// and the cut runs later on the dispatcher only if the callback reports proceed.
        /// </summary>
        private void OnCutCommand()
        {
            if (this.SelectedText.Length == 0)
                return;
            if (Hosted && HostParent is ESGrid)
            {
                this.HostBeforeDataEdit(proceed =>
                {
                    if (proceed)
                        this.Dispatcher.SafeInvoke(() => this.OnCutCommandCore(), CancellationToken);
                });
            }
            else
                this.OnCutCommandCore();
        }

        /// <summary>
        /// Copies the selection, then removes it by sending DEL to the behaviour with the caret and
        /// selection length. The caret is put back and the selection cleared afterwards.
        /// </summary>
        private void OnCutCommandCore()
        {
            SafeClipboard.SetText(this.SelectedText);
            var actualCaretPosition = this.CaretIndex;
            this.mBehaviour.ReactToSpecialKey(SpecialKey.DEL, this.CaretIndex, this.SelectionLength, this.Text);
            this.CaretIndex = actualCaretPosition;
            this.SelectionLength = 0;
        }

        /// <summary>
        /// Builds the resulting text by replacing the selection with the clipboard text, or
        /// inserting it at the caret. For example, text "12" with the caret at 2 and clipboard "5"
        /// gives "125", which the behaviour then checks. Nothing happens when the box is read-only,
        /// disabled or the clipboard has no text.
        /// </summary>
        private void OnPasteCommand()
        {
            if (!Clipboard.ContainsText() || this.IsReadOnly || !this.IsEnabled)
                return;
            var actualSelectionStart = CaretIndex;
            var text = SafeClipboard.GetText();
            var actualText = string.Empty;
            if (this.SelectedText.Length > 0)
                actualText = this.Text.Remove(this.SelectionStart, this.SelectionLength).Insert(this.SelectionStart, text);
            else
                actualText = this.Text.Insert(this.CaretIndex, text);
            // An empty result, such as empty text plus an empty clipboard string, leaves nothing
            // to paste.
            if (string.IsNullOrEmpty(actualText))
                return;
            if (Hosted && HostParent is ESGrid)
            {
                this.HostBeforeDataEdit(proceed =>
                {
                    if (proceed)
                        this.Dispatcher.SafeInvoke(() => this.SetValueAndPlaceCaret(actualSelectionStart, actualText), CancellationToken);
                });
            }
            else
                this.SetValueAndPlaceCaret(actualSelectionStart, actualText);
        }

        /// <summary>
        /// DataValue is set only when CheckValue accepts the text; otherwise the value stays as it
        /// was. The caret then goes to the end of the text, or back to the original position if the
        /// text is empty.
        /// </summary>
        private void SetValueAndPlaceCaret(int actualSelectionStart, string actualText)
        {
            ValueType value;
            if (((Pellarex.EstroAF.ControlBehaviours.NumericBehaviour)this.mBehaviour).CheckValue(actualText, out value))
                this.SetValue(NumericBase.DataValueProperty, value);
            if (!string.IsNullOrEmpty(this.Text))
                this.CaretIndex = this.Text.Length;
            else
                this.CaretIndex = actualSelectionStart;
        }

        /// <summary>
        /// All four bound commands are enabled only while the box is enabled and not read-only.
        /// </summary>
        private void OnCanExecuteCommand(Object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = IsEnabled && !IsReadOnly;
        }

        private void OnUndoCommand()
        {
            Undo();
        }

        /// <summary>
        /// A new non-null value goes to the behaviour only when it differs from the behaviour's own
        /// value. This check ends the round trip with NumericBehaviour_PropertyChanged. With
        /// keyboard focus, SetLastDataValue runs first. Text is refreshed from the behaviour on
        /// every change.
        /// </summary>
        internal static void OnDataValuePropertyChanged(DependencyObject depObject, DependencyPropertyChangedEventArgs e)
        {
            var numericBase = (NumericBase)depObject;
            var behaviour = numericBase.mBehaviour as Pellarex.EstroAF.ControlBehaviours.NumericBehaviour;
            if (e.NewValue != null && behaviour != null && !behaviour.IsEqual((ValueType)e.NewValue))
            {
                if (WpfUtility.HasKeyboardFocus(numericBase))
                    numericBase.SetLastDataValue();
                behaviour.DataValue = (ValueType)e.NewValue;
            }
            depObject.SetValue(TextBox.TextProperty, ((NumericBase)depObject).mBehaviour.Text);
        }

        /// <summary>
        /// Creates the NumericBehaviour. Its FormatText and PropertyChanged events are subscribed
        /// only at run time and are unsubscribed in Dispose.
        /// </summary>
        protected override void InitBehaviour()
        {
            mBehaviour = new Pellarex.EstroAF.ControlBehaviours.NumericBehaviour();

            if (!WpfUtility.IsDesignMode(this))
            {
                mBehaviour.FormatText += FormatText;
                mBehaviour.PropertyChanged += NumericBehaviour_PropertyChanged;
            }
        }

        /// <summary>
        /// Marshals onto the control's dispatcher with SafeInvoke, then copies the behaviour's
        /// DataValue or Text onto the dependency properties.
        /// </summary>
        protected void NumericBehaviour_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherExt.SafeInvoke(Dispatcher, () =>
            {
                switch (e.PropertyName)
                {
                    case "DataValue":
                        if (this.mCanRegisterOp)
                            this.RegisterOperation();
                        // Notes whether the whole text was selected before Text is replaced, so a
                        // fully selected value is selected again afterwards.
                        bool hasSelectionAll = SelectionLength == Text.Length;
                        SetValue(DataValueProperty, ((Pellarex.EstroAF.ControlBehaviours.NumericBehaviour)mBehaviour).DataValue);
                        SetValue(TextProperty, mBehaviour.Text);
                        if (hasSelectionAll)
                            SelectAll();
                        break;
                    case "Text":
                        SetValue(TextProperty, mBehaviour.Text);
                        break;
                }
            }, CancellationToken);
        }

        /// <summary>
        /// Takes an undo snapshot if allowed, then writes the behaviour's value back to DataValue.
        /// With raiseOnTextChange false, mSkipTextChanged stays true for the length of that write.
        /// </summary>
        protected virtual void SetText(bool raiseOnTextChange)
        {
            if (this.mCanRegisterOp)
                this.RegisterOperation();
            if (!raiseOnTextChange)
                this.mSkipTextChanged = true;

            this.SetDataValueProperty(this.mBehaviourDataValue);
            this.mSkipTextChanged = false;
        }

        /// <summary>
        /// Captures caret, DataValue and Text as one snapshot. At MAX_UNDO_OP entries the oldest is
        /// dropped, so after four edits only the last three can be undone.
        /// </summary>
        internal void RegisterOperation()
        {
            xControlState state = new xControlState();
            state.position = CaretIndex;
            state.value = this.GetDataValueProperty();
            state.text = (string)GetValue(TextProperty);
            if (mStateColletion.Count == MAX_UNDO_OP)
                mStateColletion.RemoveFirst();
            mStateColletion.AddLast(state);
        }

        /// <summary>
        /// Reads DataValue through the dispatcher's SafeInvoke with the control's cancellation
        /// token.
        /// </summary>
        internal virtual ValueType GetDataValueProperty()
        {
            return this.Dispatcher.SafeInvoke(() => (ValueType)GetValue(DataValueProperty), CancellationToken);
        }

        /// <summary>
        /// Restores the newest snapshot's value, and its caret if that still fits, then removes the
        /// snapshot. mCanRegisterOp is cleared first so the restore is not recorded as a new
        /// snapshot. An empty list does nothing.
        /// </summary>
        internal virtual void Undo()
        {
            if (mStateColletion.Count > 0)
            {
                xControlState state = mStateColletion.Last.Value;
                mCanRegisterOp = false;
                this.SetDataValueProperty(state.value);
                string currentValue = (string)GetValue(TextProperty);
                // The caret is restored only when it lies strictly inside the current text; for
                // example, position 3 with text "12" leaves the caret where it is.
                if (state.position < currentValue.Length)
                    CaretIndex = state.position;
                mStateColletion.RemoveLast();
            }
        }

        internal virtual void SetDataValueProperty(ValueType value)
        {
            SetValue(DataValueProperty, value);
        }

        /// <summary>
        /// Each typed character is snapshotted and handed to the behaviour with the caret,
        /// selection length and current text. The event is marked handled so the base text box does
        /// not insert it. MaxLength 0 means no limit; once the limit is reached, input is dropped.
        /// </summary>
        protected override void OnTextInput(TextCompositionEventArgs e)
        {
            if (IsEnabled && !IsReadOnly)
            {
                if (e.Text.Length > 0)
                {
                    if (MaxLength == 0 || Text.Length < MaxLength)
                    {
                        RegisterOperation();
                        mCanRegisterOp = false;
                        int position = CaretIndex;
                        int selectionLength = SelectionLength;
                        string text = Text;
                        // Only the first character of the composition is used.
                        char key = e.Text.ToCharArray()[0];
                        if (key != '\t' && !AcceptsTab)
                        {
                            mBehaviour.ReactToKey(key, position, selectionLength, text);
                            e.Handled = true;
                            base.OnTextInput(e);
                            e.Handled = true;
                            mSkipLastChar = false;
                            DataValueHasChanged = true;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Space and Return are swallowed. Delete and Backspace go to HandleSpecialKey, after
        /// HostBeforeDataEdit when hosted in an ESGrid. In that case the key is marked handled at
        /// once, because the edit may run later on the dispatcher.
        /// </summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (!IsReadOnly)
            {
                switch (e.Key)
                {
                    case Key.Space:
                    case Key.Return:
                        {
                            e.Handled = true;
                            break;
                        }

                    case Key.Delete:
                    case Key.Back:
                        {
                            if (Hosted && HostParent is ESGrid)
                            {
                                this.HostBeforeDataEdit(proceed =>
                                {
                                    if (proceed)
                                        this.Dispatcher.SafeInvoke(() => this.HandleSpecialKey(e), CancellationToken);
                                });
                                e.Handled = true;
                            }
                            else
                                this.HandleSpecialKey(e);
                            break;
                        }
                   
                }
            }

            base.OnPreviewKeyDown(e);
        }

        /// <summary>
        /// Backspace with no selection becomes a one-character range ending at the caret. For
        /// example, caret 4 gives start 3 and length 1, so both keys reach the behaviour as a range
        /// to delete.
        /// </summary>
        private void HandleSpecialKey(KeyEventArgs e)
        {

            SpecialKey specialKey;
            var selectionStart = CaretIndex;
            var selectionLength = SelectionLength;

            switch (e.Key)
            {
                case Key.Back:
                    {
                        specialKey = SpecialKey.BACKSPACE;
                        if (selectionLength == 0)
                        {
                            selectionStart = selectionStart - 1;
                            selectionLength = selectionLength + 1;
                        }
                        DataValueHasChanged = true;
                        break;
                    }

                case Key.Delete:
                    {
                        specialKey = SpecialKey.DEL;
                        DataValueHasChanged = true;
                        break;
                    }
                default:
                    {
                        specialKey = SpecialKey.NONE;
                        break;
                    }
            }

            RegisterOperation();
            mCanRegisterOp = false;
            string currentValue = (string)GetValue(TextProperty);
            // Nothing is sent when the start equals the text length, such as Delete with the caret
            // at the end. After a Backspace, mSkipLastChar is set true.
            if (selectionStart != currentValue.Length)
            {
                if (IsEnabled && !IsReadOnly)
                {
                    mSkipLastChar = false;
                    mBehaviour.ReactToSpecialKey(specialKey, selectionStart, selectionLength, currentValue);
                    e.Handled = true;
                    SelectionLength = 0;
                    if (specialKey == SpecialKey.BACKSPACE)
                        mSkipLastChar = true;
                }
            }
        }

        /// <summary>
        /// Writes the saved mLastValue back to DataValue with IsRestoringValue held true, then
        /// moves the caret to the end.
        /// </summary>
        protected override void RestoreLastValue()
        {
            this.IsRestoringValue = true;
            this.DataValue = (ValueType)this.mLastValue;
            this.CaretIndex = this.Text.Length;
            this.IsRestoringValue = false;
        }

        protected override object GetDataValue()
        {
            return GetValue(DataValueProperty);
        }

        /// <summary>
        /// Adds FormatInfoName to the base's design properties.
        /// </summary>
        protected override List<string> OnGetDesignProperties()
        {
            var properties = base.OnGetDesignProperties();
            properties.Add("FormatInfoName");
            return properties;
        }

        /// <summary>
        /// Detaches the behaviour events, then removes this control's Executed and CanExecute
        /// handlers from each command binding. Finally it clears FormatInfo and the binding
        /// collection.
        /// </summary>
        protected override void Dispose()
        {
            if (mBehaviour != null)
            {
                mBehaviour.FormatText -= FormatText;
                mBehaviour.PropertyChanged -= NumericBehaviour_PropertyChanged;
            }

            base.Dispose();

            foreach (var item in this.CommandBindings)
            {
                var cmd = item as CommandBinding;
                cmd.Executed -= OnExecutedCommand;
                cmd.CanExecute -= OnCanExecuteCommand;
            }
            if (this.FormatInfo != null)
                this.FormatInfo = null;

            this.CommandBindings.Clear();
        }
    }
}
