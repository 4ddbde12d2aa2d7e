/*
 * A dialog that lists reminders and lets the user postpone, dismiss or open the selected reminder,
 * or dismiss them all. Its command helper and container settings are only fetched in the Loaded
 * handler, so every button handler relies on Loaded having run first. Postpone, dismiss and
 * dismiss-all each wait for their command callback, then force a reload of reminders and
 * notifications. Only then do they close the dialog by setting ParentContainer.ChildResult to true
 * through the Dispatcher. Opening a reminder closes at once, and the close button sets the result
 * to false.
 */
using Pellarex.EstroAF.Core;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Interaction logic for UserReminderExpiredUC.xaml
    /// </summary>
    public partial class UserReminderExpiredUC : UserControl, IDialogControl, IDisposable
    {
        /// <summary>
        /// Assigned once in the Loaded handler and null before that.
        /// </summary>
        private NavigatorCommand mNavigatorCommand;
        /// <summary>
        /// Also assigned in the Loaded handler. It supplies the cancellation token passed to
        /// Dispatcher.SafeInvoke.
        /// </summary>
        private ContainerSettings mContainerSettings;

        public UserReminderExpiredUC() : base()
        {
            InitializeComponent();
        }

        public UINavigatorManager NavigatorManager { get; set; }
        public DialogHelper DialogHelper { get; set; }
        public UserReminder SelectedReminder { get; set; }
        public IResult ParentContainer { get; set; }
        /// <summary>
        /// A new TextItem is created on every read.
        /// </summary>
        public TextItem Caption => new TextItem("Reminder scaduti");

        /// <summary>
        /// Reads mContainerSettings, so it is only usable after the Loaded handler has run.
        /// </summary>
        private System.Threading.CancellationToken CancellationToken => mContainerSettings.CancellationToken;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            // Uses the same postpone choices as UserReminderUC, including the blank entry with
            // Value 0.
            cbxPostpone.ItemsSource = UserReminderUC.GetPostponeValues();
            // In the designer, the data-binding flags, themed foregrounds and Loaded hookup are
            // all skipped.
            if (!WpfUtility.IsDesignMode(this))
            {
                ((IControlBinding)cbxPostpone).IsDataBindingInitialized = true;
                ((IControlBinding)Reminders).IsDataBindingInitialized = true;
                TextElement.SetForeground(BtnDismissAll, NavigatorTheme.ThemedResources.FontColor);
                TextElement.SetForeground(BtnOpenReminder, NavigatorTheme.ThemedResources.FontColor);
                TextElement.SetForeground(BtnDismiss, NavigatorTheme.ThemedResources.FontColor);
                TextElement.SetForeground(BtnPostpone, NavigatorTheme.ThemedResources.FontColor);

                // The receiver is looked up on Loaded rather than here, since FindCommandReceiver
                // is given this control as its starting point.
                this.Loaded += UserReminderExpiredUC_Loaded;
            }
        }

        private void UserReminderExpiredUC_Loaded(object sender, RoutedEventArgs e)
        {
            // Unsubscribed first, so a later Loaded event does not rebuild the command helper or
            // refetch settings.
            this.Loaded -= UserReminderExpiredUC_Loaded;
            mNavigatorCommand = NavigatorCommand.Create(WpfUtility.FindCommandReceiver(this));
            mContainerSettings = mNavigatorCommand.GetContainerSettings();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            if (!WpfUtility.IsDesignMode(this))
            {
                // Subscribed before selecting index 0, so that first selection already runs
                // EnsureIsEnableOnButtons.
                Reminders.SelectionChanged += Reminders_SelectionChanged;
                if (Reminders.Items.Count > 0)
                {
                    Reminders.SelectedIndex = 0;
                    // EnsureIsEnableOnButtons below sets this again from the current selection.
                    BtnDismissAll.IsEnabled = true;
                }
                cbxPostpone.SelectionChanged += cbxPostpone_SelectionChanged;
            }
            // Also runs when the list is empty or in design mode, when no selection change fires.
            // With nothing selected, all four controls end up disabled.
            EnsureIsEnableOnButtons();
        }

        public void SetReminders(List<UserReminder> userReminders)
        {
            // Selecting the first item and the initial button states happen in OnApplyTemplate,
            // against whatever ItemsSource holds at that time.
            Reminders.ItemsSource = userReminders;
        }

        private void cbxPostpone_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection adds no items, so the postpone button then keeps its previous
            // state.
            if (e.AddedItems.Count > 0)
            {
                // The blank entry (Value 0) disables postponing, and any positive choice such as
                // 15 enables it.
                BtnPostpone.IsEnabled = ((ComboItem)cbxPostpone.SelectedItem).Value > 0;
            }
        }

        private void Reminders_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            EnsureIsEnableOnButtons();
        }

        /// <summary>
        /// The four controls are enabled together, based only on whether a reminder is selected.
        /// </summary>
        private void EnsureIsEnableOnButtons()
        {
            BtnDismissAll.IsEnabled = Reminders.SelectedItem != null;
            BtnDismiss.IsEnabled = Reminders.SelectedItem != null;
            BtnOpenReminder.IsEnabled = Reminders.SelectedItem != null;
            cbxPostpone.IsEnabled = Reminders.SelectedItem != null;
        }

        private void BtnPostpone_Click(object sender, RoutedEventArgs e)
        {
            if ((Reminders.SelectedItem as UserReminder) is UserReminder reminder)
            {
                // Counted from the current time, not from the old due time. For example, a
                // 15-minute choice made at 10:00 gives 10:15 that day.
                reminder.ReminderAt = ClassExtensions.ToIt(DateTime.UtcNow)
                                .AddMinutes(Convert.ToDouble(cbxPostpone.SelectedValue));
                // The reminder is marked Modified before it is sent for update.
                reminder.State = EntityState.Modified;
                // The timer is stopped before the update. The forced read after the update is the
                // only reload started here.
                mNavigatorCommand.StopRemindersAndNotificationsTimer();
                mNavigatorCommand.UpdateReminder(reminder, () =>
                {
                    mNavigatorCommand.ForceReadRemindersAndNotifications(() =>
                    {
                        // The close step is handed to the Dispatcher with the container's
                        // cancellation token, after both the update and the reload callbacks have
                        // fired.
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            ParentContainer.ChildResult = true;
                        }, CancellationToken);
                    });
                });
            }
        }

        private void BtnDismiss_Click(object sender, RoutedEventArgs e)
        {
            if ((Reminders.SelectedItem as UserReminder) is UserReminder reminder)
            {
                // The reminder is marked Deleted before being passed to DismissReminder.
                reminder.State = EntityState.Deleted;
                mNavigatorCommand.DismissReminder(reminder, () =>
                {
                    mNavigatorCommand.ForceReadRemindersAndNotifications(() =>
                    {
                        this.Dispatcher.SafeInvoke(() =>
                        {
                            ParentContainer.ChildResult = true;
                        }, CancellationToken);
                    });
                });
            }
        }

        private void BtnOpenReminder_Click(object sender, RoutedEventArgs e)
        {
            if ((Reminders.SelectedItem as UserReminder) is UserReminder reminder)
            {
                // No callback is given, so the dialog closes right away without waiting for the
                // reminder to be shown.
                mNavigatorCommand.ShowReminder(reminder, null);
                ParentContainer.ChildResult = true;
            }
        }

        private void BtnDismissAll_Click(object sender, RoutedEventArgs e)
        {
            // Acts on all reminders whatever is selected, and unlike postpone it does not stop the
            // timer first.
            mNavigatorCommand.DismissAllReminders(() =>
            {
                mNavigatorCommand.ForceReadRemindersAndNotifications(() =>
                {
                    this.Dispatcher.SafeInvoke(() =>
                    {
                        ParentContainer.ChildResult = true;
                    }, CancellationToken);
                });
            });
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // False marks the dialog as closed without an action, while the other buttons report
            // true.
            ParentContainer.ChildResult = false;
        }

        public void Dispose()
        {
            // Clears command bindings, strips event handlers across the visual tree, clears
            // bindings and drops Content, so the control is not meant for reuse afterwards.
            this.CommandBindings.Clear();
            WpfUtility.VisualTreeRemoveAllEventHandlers(this);
            BindingOperations.ClearAllBindings(this);
            this.CommandBindings.Clear();
            this.Content = null;
        }

    }
}
