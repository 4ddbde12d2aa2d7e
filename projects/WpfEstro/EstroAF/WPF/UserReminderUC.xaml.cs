/*
 * An edit dialog for one UserReminder, taken from its DataContext. Saving checks a few rules, then
 * sends the reminder through NavigatorCommand.UpdateReminder. Result and
 * ParentContainer.ChildResult are only set once the update callback fires. The postpone choices
 * built by GetPostponeValues are shared with UserReminderExpiredUC.
 */
using Pellarex.EstroAF.CommandPattern;
using Pellarex.EstroAF.Core;
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for UserReminderUC.xaml
    /// </summary>
    public partial class UserReminderUC : UserControl, IDialogControl, IDisposable
    {
        /// <summary>
        /// PostponeTime in minutes, read when saving. The default of 0 means no shift.
        /// </summary>
        public static readonly DependencyProperty PostponeTimeProperty =
            DependencyProperty.Register("PostponeTime", typeof(int), typeof(UserReminderUC), new PropertyMetadata(0));

        /// <summary>
        /// Assigned in the Loaded handler, so saving relies on Loaded having run.
        /// </summary>
        private NavigatorCommand mNavigatorCommand;

        public TextItem Caption { get; } = new TextItem("Promemoria");

        public UserReminderUC() : base()
        {
            InitializeComponent();
        }

        public DialogHelper DialogHelper { get; set; }
        public IResult ParentContainer { get; set; }
        /// <summary>
        /// Set to Cancel on close, or to OK once the update callback has fired. It stays at its
        /// default until then.
        /// </summary>
        public UserMessageResult Result { get; private set; }

        public int PostponeTime
        {
            get
            {
                return (int)GetValue(PostponeTimeProperty);
            }
            set
            {
                SetValue(PostponeTimeProperty, value);
            }
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            cbxPostpone.ItemsSource = GetPostponeValues();
            ((IControlBinding)cbxPostpone).IsDataBindingInitialized = true;
            ((IControlBinding)ReceiverAutoComplete).IsDataBindingInitialized = true;
            if (!WpfUtility.IsDesignMode(this))
            {
                this.Loaded += UserReminderUC_Loaded;
            }
        }

        private void UserReminderUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed first so the helper is created only once.
            this.Loaded -= UserReminderUC_Loaded;
            mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
        }

        /// <summary>
        /// Values are minutes, from the blank 0 entry up to 1440 * 7 * 2 = 20160 (two weeks). A new
        /// collection is built on every call, so each ComboBox gets its own items.
        /// </summary>
        public static IEnumerable GetPostponeValues()
        {
            return new EnumCollection<ComboItem>()
            {
                new ComboItem(){Value = 0, Text = " "},
                new ComboItem(){Value = 5, Text = new TextItem("5 minuti").Text},
                new ComboItem(){Value = 10, Text = new TextItem("10 minuti").Text},
                new ComboItem(){Value = 15, Text = new TextItem("15 minuti").Text},
                new ComboItem(){Value = 30, Text = new TextItem("30 minuti").Text},
                new ComboItem(){Value = 60, Text = new TextItem("1 ora").Text},
                new ComboItem(){Value = 120, Text = new TextItem("2 ore").Text},
                new ComboItem(){Value = 240, Text = new TextItem("4 ore").Text},
                new ComboItem(){Value = 480, Text = new TextItem("8 ore").Text},
                new ComboItem(){Value = 720, Text = new TextItem("12 ore").Text},
                new ComboItem(){Value = 1440, Text = new TextItem("1 giorno").Text},
                new ComboItem(){Value = 1440 * 2, Text = new TextItem("2 giorni").Text},
                new ComboItem(){Value = 1440 * 3, Text = new TextItem("3 giorni").Text},
                new ComboItem(){Value = 1440 * 4, Text = new TextItem("4 giorni").Text},
                new ComboItem(){Value = 1440 * 7, Text = new TextItem("1 settimana").Text},
                new ComboItem(){Value = 1440 * 7 * 2, Text = new TextItem("2 settimane").Text},
            };
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Result = UserMessageResult.Cancel;
            // Closes the dialog with a false result and sends no update.
            ParentContainer.ChildResult = false;
        }

        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // Does nothing unless the DataContext is a UserReminder.
            if (this.DataContext is UserReminder reminder)
            {
                // A subject is required only for reminders in the Added state. Existing reminders
                // may be saved with an empty subject.
                if (reminder.State == EntityState.Added && string.IsNullOrEmpty(reminder.Subject))
                {
                    this.DialogHelper.ShowMessage(new TextItem("Inserire il titolo del promemoria"), null);
                    return;
                }
                if (PostponeTime > 0)
                {
                    // The shift is counted from the reminder's own due time, not from now. For
                    // example, 09:00 plus a PostponeTime of 30 gives 09:30.
                    reminder.ReminderAt = reminder.ReminderAt.AddMinutes(PostponeTime);
                }
                // The check runs after the shift. So 09:30 is rejected if the current time from
                // ClassExtensions.ToIt(DateTime.UtcNow) is already 10:00.
                if (reminder.ReminderAt < ClassExtensions.ToIt(DateTime.UtcNow))
                {
                    this.DialogHelper.ShowMessage(new TextItem("Non è possibile aggiornare un promemoria scaduto"), null);
                    return;
                }
                // The dialog closes only inside the callback. Unlike UserReminderExpiredUC, the
                // result is set there directly without going through the Dispatcher.
                mNavigatorCommand.UpdateReminder(reminder, () =>
                {
                    Result = UserMessageResult.OK;
                    ParentContainer.ChildResult = true;
                });
            }
        }

        /// <summary>
        /// Nothing is released here, unlike UserReminderExpiredUC.Dispose, which clears bindings
        /// and handlers.
        /// </summary>
        public void Dispose()
        {
        }

    }
}
