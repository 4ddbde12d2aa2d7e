/*
 * Asks the user for a lower and an upper bound for a filter. On first load it creates two input
 * controls whose type matches the runtime type of Definition (decimal, integer, double, date or
 * time). They are pre-filled from FirstValue and SecondValue and then given focus. OK validates
 * the lower bound and then the upper bound in nested callbacks, writing the results back to
 * FirstValue and SecondValue. For date definitions it also requires a real date and widens the
 * range to cover whole days. Definition and ParentContainer must be set before load and before any
 * click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Effects;
using Pellarex.EstroAF.Core;
using Pellarex.EstroAF.WPF.Core;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF.UserControls
{
    public partial class BetweenFilterRequest : UserControl, IDialogControl, IDisposable
    {
        public BetweenFilterRequest()
        {
            InitializeComponent();
            // In the designer no controls are created, because the Loaded handler is only attached
            // at runtime.
            if (!WpfUtility.IsDesignMode(this))
            {
                this.Loaded += BetweenFilterRequest_Loaded;
            }
        }

        /// <summary>
        /// On input this is the initial lower bound, cast to ValueType. After a successful OK it
        /// holds the validated lower bound, and after Cancel it is null.
        /// </summary>
        public object FirstValue { get; set; }

        public object SecondValue { get; set; }

        public AbstractDefinition Definition { get; set; }

        /// <summary>
        /// Set only by InitControlsForRequest. Both fields stay null when Definition matches none
        /// of the handled types.
        /// </summary>
        private IControlBinding mControlFrom;

        private IControlBinding mControlTo;

        public IResult ParentContainer { get; set; }

        public TextItem Caption
        {
            get
            {
                return new TextItem("Inserire un intervallo di valori");
            }
        }

        private void BetweenFilterRequest_Loaded(object sender, RoutedEventArgs e)
        {
            // Detaching the handler first makes sure the input controls are built only once, even
            // if the control is loaded again.
            this.Loaded -= BetweenFilterRequest_Loaded;
            this.InitControlsForRequest();
            // Focus goes to the lower-bound control, or to the upper-bound control if no
            // lower-bound control exists.
            Control firstControl = ((mControlFrom as Control) ?? (mControlTo as Control));
            if (firstControl != null)
            {
                firstControl.Focus();
            }
        }

        /// <summary>
        /// Each type test is a separate if, not an else-if. If Definition matched more than one
        /// type, the last matching block would decide the controls. With no match, nothing is added
        /// and OK has no effect.
        /// </summary>
        private void InitControlsForRequest()
        {
            IControlBinding fromControl = null;
            IControlBinding toControl = null;

            var decimalDef = this.Definition as DecimalDefinition;
            if (decimalDef != null)
            {
                // The (ValueType) cast lets null through unchanged, but any non-null value that is
                // not a value type throws InvalidCastException.
                fromControl = new ESDecimal()
                {
                    FormatInfoName = decimalDef.FormatInfoName,
                    DataValue = (ValueType)this.FirstValue
                };
                toControl = new ESDecimal()
                {
                    FormatInfoName = decimalDef.FormatInfoName,
                    DataValue = (ValueType)this.SecondValue
                };
            }

            var intDef = this.Definition as IntegerDefinition;
            if (intDef != null)
            {
                fromControl = new ESInteger()
                {
                    FormatInfoName = intDef.FormatInfoName,
                    DataValue = (ValueType)this.FirstValue
                };
                toControl = new ESInteger()
                {
                    FormatInfoName = intDef.FormatInfoName,
                    DataValue = (ValueType)this.SecondValue
                };
            }

            DoubleDefinition doubleDef = this.Definition as DoubleDefinition;
            if (doubleDef != null)
            {
                fromControl = new ESDouble()
                {
                    FormatInfoName = doubleDef.FormatInfoName,
                    DataValue = (ValueType)this.FirstValue
                };
                toControl = new ESDouble()
                {
                    FormatInfoName = doubleDef.FormatInfoName,
                    DataValue = (ValueType)this.SecondValue
                };
            }

            var dateDef = this.Definition as DateDefinition;
            if (dateDef != null)
            {
                fromControl = new ESDate()
                {
                    FormatInfoName = dateDef.FormatInfoName,
                    DataValue = (ValueType)this.FirstValue
                };
                toControl = new ESDate()
                {
                    FormatInfoName = dateDef.FormatInfoName,
                    DataValue = (ValueType)this.SecondValue
                };
            }

            var timeDef = this.Definition as TimeDefinition;
            if (timeDef != null)
            {
                // Time controls are configured through TimeInputFormat, whereas the other types
                // use FormatInfoName.
                fromControl = new ESTime()
                {
                    TimeInputFormat = timeDef.TimeInputFormat,
                    DataValue = (ValueType)this.FirstValue
                };

                toControl = new ESTime()
                {
                    TimeInputFormat = timeDef.TimeInputFormat,
                    DataValue = (ValueType)this.SecondValue
                };
            }
            // Each control is labelled, added to limitStack in order (lower bound first) and
            // remembered for validation and Dispose.
            if (fromControl != null)
            {
                fromControl.Description = new TextItem("Da").Text;
                limitStack.Children.Add(fromControl as UIElement);
                mControlFrom = fromControl;
            }
            if (toControl != null)
            {
                toControl.Description = new TextItem("A").Text;
                limitStack.Children.Add(toControl as UIElement);
                mControlTo = toControl;
            }
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (sender == OkButton)
            {
                // Without a lower-bound control the OK click does nothing at all, and ChildResult
                // is never set.
                if (mControlFrom != null)
                {
                    mControlFrom.Validate((valid) =>
                    {
                        if (valid)
                        {
                            // The value is read through the dependency property that the control
                            // exposes as DataPropertyName, not through DataValue.
                            FirstValue = (mControlFrom as Control).GetValue(mControlFrom.DataPropertyName);
                            if (Definition is DateDefinition)
                            {
                                // A date that is missing or equal to DBHelper.NullDateValue is
                                // rejected. An error message is shown, focus is moved back at
                                // Input priority, and the early return leaves ChildResult unset so
                                // nothing is confirmed.
                                if (FirstValue == null || ((DateTime)FirstValue) == DBHelper.NullDateValue)
                                {
                                    mControlFrom.ErrorMessage = new TextItem("Definire un valore").Text;
                                    this.Dispatcher.SafeInvoke(() =>
                                    {
                                        (mControlFrom as Control).Focus();
                                    }, DispatcherPriority.Input);
                                    return;
                                }
                                // Removes the time of day, so a lower bound of 14:30 becomes 00:00
                                // on the same day.
                                FirstValue = ((DateTime)FirstValue).Date;
                            }
                            if (mControlTo != null)
                            {
                                // The upper bound is validated only after the lower bound has
                                // passed, so at most one error is shown per click.
                                mControlTo.Validate((valid2) =>
                                {
                                    if (valid2)
                                    {
                                        SecondValue = (mControlTo as Control).GetValue(mControlTo.DataPropertyName);
                                        if (Definition is DateDefinition)
                                        {
                                            if (SecondValue == null || ((DateTime)SecondValue) == DBHelper.NullDateValue)
                                            {
                                                mControlTo.ErrorMessage = new TextItem("Definire un valore").Text;
                                                this.Dispatcher.SafeInvoke(() =>
                                                {
                                                    (mControlTo as Control).Focus();
                                                }, DispatcherPriority.Input);
                                                return;
                                            }
                                            // Moves the upper bound to the last second of its day,
                                            // so a value of 09:00 on day D becomes 23:59:59 on day
                                            // D and the whole end day is included.
                                            SecondValue = ((DateTime)SecondValue).Date.AddDays(1).AddSeconds(-1);
                                        }
                                        // Confirmation happens only when both bounds are valid. No
                                        // check is made that the lower bound is at or below the
                                        // upper bound.
                                        ParentContainer.ChildResult = true;
                                    }
                                });
                            }
                            else
                            {
                                // When only a lower-bound control exists, confirming the lower
                                // bound alone is enough.
                                ParentContainer.ChildResult = true;
                            }
                        }
                    });
                }
            }
            if (sender == CancelButton)
            {
                // Cancel also reports true to the parent. A caller tells it apart from OK only by
                // both values being null.
                FirstValue = null;
                SecondValue = null;
                ParentContainer.ChildResult = true;
            }
        }

        public void Dispose()
        {
            this.ParentContainer = null;
            this.FirstValue = null;
            this.Definition = null;
            if (mControlFrom != null)
            {
                // The created input controls are disposed here because this control owns them.
                mControlFrom.Dispose();
            }
            mControlFrom = null;
            if (mControlTo != null)
            {
                mControlTo.Dispose();
            }
            mControlTo = null;
            BindingOperations.ClearAllBindings(this);
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            this.Template = null;
        }
    }
}
