/*
 * Shows the user's reminders in a scheduler whose day, week and month views are driven by three
 * toggle buttons, previous/next/today buttons and two month calendars, the second kept one month
 * after the first. Template parts are fetched and wired in OnApplyTemplate, while the navigator
 * command and its container settings are obtained only once the control has loaded; both must
 * exist before any reminder is opened, created, deleted or refreshed. Reminders is bound to the
 * scheduler through a data source that is rebuilt whenever the property is replaced. Every edit
 * goes through the navigator command, after which the whole list is reloaded and reassigned. Two
 * flags stop calendar and scheduler updates from echoing back into each other.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using DevExpress.Mvvm;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Scheduling;
using Pellarex.EstroAF.Core;
using CancellationToken = System.Threading.CancellationToken;
using Calendar = System.Windows.Controls.Calendar;


namespace Pellarex.EstroAF.WPF
{
    /// <summary>
    /// Outside design mode every template part is used without a null check, so the template must
    /// supply the scheduler, both calendars, the three buttons, the title and the three view
    /// toggles.
    /// </summary>
    public class ReminderList : Control, IWeakEventListener
    {
        #region Dependency Properties
        /// <summary>
        /// Only replacing the collection, not adding to it, calls OnRemindersChanged to rebuild the
        /// scheduler data source. RefreshRemindersAndBadge relies on this by assigning a new
        /// collection each time.
        /// </summary>
        public static readonly DependencyProperty RemindersProperty =
            DependencyProperty.Register("Reminders", typeof(ObservableCollection<UserReminder>), typeof(ReminderList), 
                new PropertyMetadata(null, OnRemindersChanged));
        #endregion Dependency Properties

        #region Fields
        SchedulerControl mScheduler;
        Calendar mCalendar;
        Calendar mCalendarNext;
        ButtonBase mPrevBtn;
        ButtonBase mNextBtn;
        ButtonBase mTodayBtn;
        TextBlock mTitle;
        ToggleButton mMonthView;
        ToggleButton mWeekView;
        ToggleButton mDayView;
        /// <summary>
        /// Set while the code itself changes calendar display dates or selections, so the calendar
        /// handlers ignore the events this raises.
        /// </summary>
        bool mIsChangingSelection;
        /// <summary>
        /// Set while the scheduler start is being taken from a calendar, so SelectDaysOnCalendar
        /// leaves the calendars' display months where the user put them.
        /// </summary>
        bool mIsChangingDateFromCalendar;
        /// <summary>
        /// True while an existing reminder is open; further appointment-window requests are ignored
        /// until the ShowReminder callback clears it.
        /// </summary>
        bool mIsShowingReminder;
        /// <summary>
        /// Assigned only in ReminderList_Loaded and null before that, as is mContainerSettings.
        /// </summary>
        NavigatorCommand mNavigatorCommand;
        ContainerSettings mContainerSettings;
        #endregion Fields

        #region Public Interface
        public ReminderList()
        {
            DefaultStyleKey = typeof(ReminderList);

            // At this point there is no template and mScheduler is still null, so
            // OnRemindersChanged skips the binding; OnApplyTemplate performs it later.
            Reminders = new ObservableCollection<UserReminder>();
        }

        /// <summary>
        /// Has no default value; Remove and RefreshRemindersAndBadge dereference it, so the host
        /// must set it first.
        /// </summary>
        public DialogHelper DialogHelper { get; set; }

        /// <summary>
        /// Only usable after ReminderList_Loaded, because mContainerSettings is assigned there.
        /// </summary>
        CancellationToken CancellationToken { get { return mContainerSettings.CancellationToken; } }

        public ObservableCollection<UserReminder> Reminders
        {
            get { return (ObservableCollection<UserReminder>) GetValue(RemindersProperty); }
            set { SetValue(RemindersProperty, value); }
        }

        static void OnRemindersChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ReminderList reminderList = (ReminderList)d;
            // Before the template is applied there is no scheduler to bind.
            if (reminderList.mScheduler != null)
            {
                reminderList.InitializeSchedulerParameters();
            }
        }

        public UserReminder SelectedReminder
        {
            get
            {
                // Only the first selected appointment counts, and multi-select is disabled in
                // OnApplyTemplate. Its Id is converted to int and matched against reminder IDs.
                // The result is null when nothing is selected or no reminder matches.
                return Dispatcher.SafeInvoke(() =>
                {
                    if (mScheduler != null && mScheduler.SelectedAppointments != null && mScheduler.SelectedAppointments.Count > 0)
                    {
                        AppointmentItem selApp = mScheduler.SelectedAppointments[0];

                        return (from a in Reminders
                                where a.ID == Convert.ToInt32(selApp.Id)
                                select a).FirstOrDefault();
                    }
                    return null;
                });
            }
        }

        event EventHandler mSelectedReminderChanged;
        /// <summary>
        /// Raised with empty arguments on every change to the scheduler's selected appointments;
        /// read SelectedReminder to get the new value.
        /// </summary>
        public event EventHandler SelectedReminderChanged
        {
            add { mSelectedReminderChanged += value;}
            remove { mSelectedReminderChanged -= value;}
        }
        #endregion Public Interface

        #region Initialization
        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (!WpfUtility.IsDesignMode(this))
            {
                //La creazione del conainer dei parametri è
                //effettuata tardi perché il Navigator non è
                //ancora caricato
                Loaded += ReminderList_Loaded;
            }
        }

        void ReminderList_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control re-enters the visual tree; detaching here
            // ensures the navigator command is created only once.
            Loaded -= ReminderList_Loaded;

            // Searches the whole visual tree of the containing window for the navigator, and the
            // command and settings come from it.
            UCNavigator navigator = WpfUtility.FindVisualChild<UCNavigator>(Window.GetWindow(this));
            mNavigatorCommand = NavigatorCommand.Create(navigator);
            mContainerSettings = mNavigatorCommand.GetContainerSettings();
        }

        public override void OnApplyTemplate()
        {
            // Parts are resolved with "as", so a missing or mistyped part becomes null.
            mScheduler = Template.FindName("PART_Scheduler", this) as SchedulerControl;
            mCalendar = Template.FindName("PART_Calendar", this) as Calendar;
            mCalendarNext = Template.FindName("PART_CalendarNext", this) as Calendar;


            mPrevBtn = Template.FindName("PART_PrevBtn", this) as ButtonBase;
            mNextBtn = Template.FindName("PART_NextBtn", this) as ButtonBase;
            mTodayBtn = Template.FindName("PART_TodayBtn", this) as ButtonBase;

            mTitle = Template.FindName("PART_Title", this) as TextBlock;

            mMonthView = Template.FindName("PART_MonthView", this) as ToggleButton;
            mWeekView = Template.FindName("PART_WeekView", this) as ToggleButton;
            mDayView = Template.FindName("PART_DayView", this) as ToggleButton;
            base.OnApplyTemplate();

            if (!WpfUtility.IsDesignMode(this))
            {
                InitializeSchedulerParameters();
                // Drag, resize and copy are off. Delete stays on but is intercepted by
                // Scheduler_AppointmentRemoving, which asks for confirmation and cancels the
                // scheduler's own removal.
                mScheduler.AllowAppointmentDrag = false;
                mScheduler.AllowAppointmentResize = false;
                mScheduler.AllowAppointmentCopy = false;
                mScheduler.AllowAppointmentDelete = true;
                //NOTA Data la natura asincrona del meccanismo di aggiornamento del testo, è
                //sconsigliabile abilitare inplace editor, pena continue segnalazioni di eccezioni non gestite
                mScheduler.AllowInplaceEditor = false;
                //Perché comunque sembra sollevare eccezioni durante lo spostamento dell'orario dell'appuntamento
                mScheduler.AllowAppointmentMultiSelect = false;
                mScheduler.AllowCellMultiSelect = false;
                mScheduler.AppointmentWindowShowing += Scheduler_AppointmentWindowShowing;
				mScheduler.AppointmentRemoving += Scheduler_AppointmentRemoving;

                // Subscribes to the collection instance the scheduler exposes at this moment.
                mScheduler.SelectedAppointments.CollectionChanged += SelectedAppointments_CollectionChanged;

                // Hide all controls except the desired view.
                mScheduler.Views.Remove(mScheduler.Views.Single(v => v is AgendaView));
                // Each Single call throws unless the scheduler holds exactly one view of that
                // type.
                mScheduler.Views.Remove(mScheduler.Views.Single(v => v is TimelineView));
                mScheduler.Views.Remove(mScheduler.Views.Single(v => v is DevExpress.Xpf.Scheduling.ListView));
                mScheduler.Views.Remove(mScheduler.Views.Single(v => v is WorkWeekView));

                mTodayBtn.Click += TodayBtn_Click;
                mPrevBtn.Click += PrevBtn_Click;
                mNextBtn.Click += NextBtn_Click;

                mMonthView.Checked += MonthView_Checked;
                mWeekView.Checked += WeekView_Checked;
                mDayView.Checked += DayView_Checked;

                // These handlers are attached before Start and the view type are set below, so a
                // change of visible interval caused by those assignments already fills the title
                // and calendars.
                mScheduler.VisibleIntervalsChanged += Scheduler_VisibleIntervalsChanged;
                mCalendar.DisplayDateChanged += Calendar_DisplayDateChanged;
                mCalendar.SelectedDatesChanged += Calendar_SelectedDatesChanged;
                mCalendarNext.SelectedDatesChanged += CalendarNext_SelectedDatesChanged;

                // Set the default view.
                mScheduler.ActiveViewType = DevExpress.Xpf.Scheduling.ViewType.Week;
                // The initial state is a week view starting today; EnsureCalendarView checks the
                // matching toggle when the visible intervals change.
                mScheduler.Start = DateTime.Today;

                AssignThemedResources();
                // Registered through the weak event pattern, so the theme singleton does not keep
                // this control alive; ReceiveWeakEvent reapplies the resources.
                ThemeChangedEventManager.AddListener(NavigatorTheme.Instance, this);
            }
        }

        void SelectedAppointments_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnSelectedUserReminderChanged();
        }

        void OnSelectedUserReminderChanged()
        {
            mSelectedReminderChanged?.Invoke(this, new EventArgs());
        }

        /// <summary>
        /// The removal is always cancelled. Instead, the first appointment's reminder is passed to
        /// Remove, which confirms with the user and deletes it through the navigator command.
        /// </summary>
        void Scheduler_AppointmentRemoving(object sender, AppointmentRemovingEventArgs e)
        {
            int reminderId;
            AppointmentItem selApp = e.Appointments.FirstOrDefault();
            if (selApp != null)
            {
                var id = selApp.Id;
                // Only int ids are handled; any other id type, or an id not in Reminders, removes
                // nothing.
                if (id is int)
                {
                    reminderId = (int)id;
                    UserReminder toRemind = Reminders.FirstOrDefault(a => a.ID == reminderId);
                    if (toRemind != null)
                    {
                        Remove(toRemind);
                    }
                }
            }

            // The scheduler never removes the item itself; the list changes only when
            // RefreshRemindersAndBadge reassigns Reminders.
            e.Cancel = true;
        }
        #endregion Initialization

        #region Gestione Tema
        /// <summary>
        /// The title font is four points above the navigator's themed size. The scheduler gets the
        /// black theme only when the navigator theme is named Dark, and the colorful one otherwise.
        /// </summary>
        void AssignThemedResources()
        {
            mTitle.FontSize = NavigatorTheme.ThemedResources.FontSize + 4;

            Theme theme = Theme.Office2019Colorful;
            if (NavigatorTheme.Instance.ThemeName == "Dark")
            {
                theme = Theme.Office2019Black;
            }
            ThemeManager.SetTheme(mScheduler, theme);
        }
        #endregion Gestione Tema

        #region Calendar and scheduler synchronization
        /// <summary>
        /// Picking a day on the second calendar shows the previous month on the first calendar and
        /// starts the scheduler on that day; for example, 10 March shows February. Both flags keep
        /// the first calendar's DisplayDateChanged from firing back and stop SelectDaysOnCalendar
        /// from moving the display months.
        /// </summary>
        void CalendarNext_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (!mIsChangingSelection && e.AddedItems.Count > 0)
            {
                DateTime selectedDate = (DateTime)e.AddedItems[0];

                mIsChangingDateFromCalendar = true;
                mIsChangingSelection = true;
                mCalendar.DisplayDate = selectedDate.AddMonths(-1);
                mScheduler.Start = selectedDate;

                mIsChangingSelection = false;
                mIsChangingDateFromCalendar = false;
            }
        }


        /// <summary>
        /// Browsing the first calendar to another month moves the scheduler start to the new
        /// display date.
        /// </summary>
        void Calendar_DisplayDateChanged(object sender, CalendarDateChangedEventArgs e)
        {
            if (!mIsChangingSelection)
            {
                var calendar = (Calendar)sender;
                SetDateFromCalendarToScheduler(calendar.DisplayDate);
            }
        }

        /// <summary>
        /// Ignored during programmatic selection and when the selection has emptied. Month and week
        /// views use the first selected date, and day view uses the single selected date.
        /// </summary>
        void Calendar_SelectedDatesChanged(object sender, SelectionChangedEventArgs e)
        {
            if (mIsChangingSelection || mCalendar.SelectedDates.Count == 0)
            {
                return;
            }

            if (mMonthView.IsChecked.Value || mWeekView.IsChecked.Value)
            {                
                SetDateFromCalendarToScheduler(mCalendar.SelectedDates[0]);
                return;
            }

            if (mDayView.IsChecked.Value)
            {
                SetDateFromCalendarToScheduler(mCalendar.SelectedDate.Value);
                return;
            }
        }

        /// <summary>
        /// Starts the scheduler on the day and keeps the second calendar a month ahead; for
        /// example, 15 May makes it show June. The flag stops the resulting SelectDaysOnCalendar
        /// from overwriting the first calendar's display date.
        /// </summary>
        void SetDateFromCalendarToScheduler(DateTime calendarDay)
        {
            mIsChangingDateFromCalendar = true;
            mScheduler.Start = calendarDay;
            mCalendarNext.DisplayDate = calendarDay.AddMonths(1);
            mIsChangingDateFromCalendar = false;
        }


        /// <summary>
        /// Runs after every change of visible range, whether it came from buttons, calendars or
        /// toggles. The toggles are synced first because SetTitle and SelectDaysOnCalendar both
        /// branch on their states.
        /// </summary>
        void Scheduler_VisibleIntervalsChanged(object sender, EventArgs e)
        {
            EnsureCalendarView();
            SetTitle(mScheduler.Start);
            SelectDaysOnCalendar();
        }

        /// <summary>
        /// Mirrors the scheduler's visible days onto both calendars, with mIsChangingSelection set
        /// throughout so these changes do not feed back into the scheduler.
        /// </summary>
        void SelectDaysOnCalendar()
        {
            mIsChangingSelection = true;

            if (!mIsChangingDateFromCalendar)
            {
                mCalendar.DisplayDate = mScheduler.Start;
                mCalendarNext.DisplayDate = mScheduler.Start.AddMonths(1);
            }

            if (mMonthView.IsChecked.Value)
            {
                mCalendar.SelectionMode = CalendarSelectionMode.MultipleRange;
                mCalendarNext.SelectionMode = CalendarSelectionMode.MultipleRange;
                SelectDaysOnCalendarsCore();
            }

            if (mWeekView.IsChecked.Value)
            {
                mCalendar.SelectionMode = CalendarSelectionMode.MultipleRange;
                mCalendarNext.SelectionMode = CalendarSelectionMode.MultipleRange;
                SelectDaysOnCalendarsCore();
            }

            // Day view selects only the start day on the first calendar and clears the second.
            if (mDayView.IsChecked.Value)
            {
                mCalendar.SelectionMode = CalendarSelectionMode.SingleDate;
                mCalendarNext.SelectionMode = CalendarSelectionMode.SingleDate;                
                mCalendar.SelectedDate = mScheduler.Start;
                mCalendarNext.SelectedDate = null;
            }

            mIsChangingSelection = false;
        }


        /// <summary>
        /// Adds each day from the start of the first visible interval up to, but not including, the
        /// end of the last one. For example, an interval from Monday the 3rd to Monday the 10th at
        /// midnight adds the 3rd through the 9th.
        /// </summary>
        void SelectDaysOnCalendarsCore()
        {
            mCalendar.SelectedDates.Clear();
            mCalendarNext.SelectedDates.Clear();
            for (var day = mScheduler.VisibleIntervals.First().Start; day < mScheduler.VisibleIntervals.Last().End; day = day.AddDays(1))
            {
                mCalendar.SelectedDates.Add(day);
                mCalendarNext.SelectedDates.Add(day);
            }
        }
        #endregion Calendar and scheduler synchronization

        #region Gestione View multiple
        /// <summary>
        /// Uses DateTime.Now, so the start carries the current time of day rather than midnight.
        /// </summary>
        void TodayBtn_Click(object sender, RoutedEventArgs e) => mScheduler.Start = DateTime.Now;
        /// <summary>
        /// The toggles only switch the view; unchecking the other toggles is left to
        /// EnsureCalendarView once the visible intervals change.
        /// </summary>
        void DayView_Checked(object sender, RoutedEventArgs e) => mScheduler.ActiveViewType = DevExpress.Xpf.Scheduling.ViewType.Day;
        void WeekView_Checked(object sender, RoutedEventArgs e) => mScheduler.ActiveViewType = DevExpress.Xpf.Scheduling.ViewType.Week;
        void MonthView_Checked(object sender, RoutedEventArgs e) => mScheduler.ActiveViewType = DevExpress.Xpf.Scheduling.ViewType.Month;

        /// <summary>
        /// Checks exactly one toggle to match the active view; a null view type or any other view
        /// leaves the toggles unchanged.
        /// </summary>
        void EnsureCalendarView()
        {
            DevExpress.Xpf.Scheduling.ViewType? vt = mScheduler.ActiveViewType;
            if (vt != null)
            {
                switch (vt.Value)
                {
                    case DevExpress.Xpf.Scheduling.ViewType.Day:
                        mDayView.IsChecked = true;
                        mWeekView.IsChecked = false;
                        mMonthView.IsChecked = false;
                        break;
                    case DevExpress.Xpf.Scheduling.ViewType.Week:
                        mDayView.IsChecked = false;
                        mWeekView.IsChecked = true;
                        mMonthView.IsChecked = false;
                        break;
                    case DevExpress.Xpf.Scheduling.ViewType.Month:
                        mDayView.IsChecked = false;
                        mWeekView.IsChecked = false;
                        mMonthView.IsChecked = true;
                        break;
                }
            }
        }


        /// <summary>
        /// All names come from the current UI culture. Month view shows the month name, week view
        /// shows day numbers and the month of date, and day view shows the day and month.
        /// </summary>
        void SetTitle(DateTime date)
        {
            CultureInfo ci = CultureInfo.CurrentUICulture;
            if (mMonthView.IsChecked.Value)
            {
                mTitle.Text = ci.DateTimeFormat.GetMonthName(date.Month) ?? "";
            }

            if (mWeekView.IsChecked.Value)
            {
                // Steps back to the culture's first weekday; with Monday first and date a Thursday
                // the 12th, (4 - 1 + 7) % 7 = 3, so firstDay is the 9th.
                DateTime firstDay = date.AddDays(-1*(((int)date.DayOfWeek-(int)ci.DateTimeFormat.FirstDayOfWeek+7)%7));
                mTitle.Text = string.Format("{0} - {1} {2}", firstDay.Day, firstDay.AddDays(7).Day, ci.DateTimeFormat.GetMonthName(date.Month));
            }

            if (mDayView.IsChecked.Value)
            {
                mTitle.Text = string.Format("{0} {1}", date.Day, ci.DateTimeFormat.GetMonthName(date.Month));
            }
        }


        /// <summary>
        /// Steps the start by one unit of the active view: a month, seven days or one day. This
        /// relies on only one toggle being checked, which EnsureCalendarView maintains.
        /// </summary>
        void NextBtn_Click(object sender, RoutedEventArgs e)
        {
            if (mMonthView.IsChecked.Value)
            {
                mScheduler.Start = mScheduler.Start.AddMonths(1);
            }
            if (mWeekView.IsChecked.Value)
            {
                mScheduler.Start = mScheduler.Start.AddDays(7);
            }
            if (mDayView.IsChecked.Value)
            {
                mScheduler.Start = mScheduler.Start.AddDays(1);
            }
        }

        /// <summary>
        /// Same steps as NextBtn_Click, taken backwards.
        /// </summary>
        void PrevBtn_Click(object sender, RoutedEventArgs e)
        {
            if (mMonthView.IsChecked.Value)
            {
                mScheduler.Start = mScheduler.Start.AddMonths(-1);
            }
            if (mWeekView.IsChecked.Value)
            {
                mScheduler.Start = mScheduler.Start.AddDays(-7);
            }
            if (mDayView.IsChecked.Value)
            {
                mScheduler.Start = mScheduler.Start.AddDays(-1);
            }
        }
        #endregion Gestione View multiple

        #region Gestione eventi visualizzazione promemoria
        void Scheduler_AppointmentWindowShowing(object sender, AppointmentWindowShowingEventArgs e)
        {
            // The scheduler's own appointment window never opens; the navigator command shows its
            // reminder dialogs instead.
            e.Cancel = true;

            if (mIsShowingReminder)
            {
                return;
            }

            //Se non c'è un Id, è un nuovo Promemoria, altrimenti mostro quello che c'è già
            if (e.Appointment.Id == null || Convert.ToInt32(e.Appointment.Id) == 0)
            {
                // A new reminder starts at the appointment's start time, and the list is reloaded
                // when the callback runs.
                mNavigatorCommand.NewReminder(e.Appointment.Start, newItem =>
                {
                    RefreshRemindersAndBadge();
                });
            }
            else
            {
                // Set before the dialog opens and cleared only in its callback.
                mIsShowingReminder = true;

                //Carico il record
                int reminderId = (int)e.Appointment.Id;
                // The matching reminder is serialized and deserialized, and the result, not the
                // entry in Reminders, is shown with its state reset to Unchanged. If no reminder
                // has this id, FirstOrDefault yields null.
                var dataContractSerializer = SerializeHelper.DataContractSerialize(Reminders.FirstOrDefault(a => a.ID == reminderId), false);
                var reminder = (UserReminder)SerializeHelper.DataContractDeserialize(dataContractSerializer);
                reminder.State = EntityState.Unchanged;

                mNavigatorCommand.ShowReminder(reminder, () =>
                {
                    mIsShowingReminder = false;
                    RefreshRemindersAndBadge();
                });
            }
        }

        /// <summary>
        /// Only a Yes answer marks the reminder Deleted and sends it through UpdateReminder. The
        /// busy indicator stays up until the callback hides it and reloads the list.
        /// </summary>
        public void Remove(UserReminder reminder)
        {
            DialogHelper.ShowMessage(new TextItem("Vuoi cancellare il promemoria '{0}' ?", -1, reminder.Subject),
                UserMessageButton.YesNo, MessageBoxImage.Question,
                (UserMessageResult r) => 
                {
                    if (r == UserMessageResult.Yes)
                    {
                        reminder.State = EntityState.Deleted;
                        DialogHelper.ShowBusyIndicator(true, true);
                        mNavigatorCommand.UpdateReminder(reminder, () =>
                        {
                            DialogHelper.HideBusyIndicator(true);
                            RefreshRemindersAndBadge();
                        });
                    }
                });
        }

        /// <summary>
        /// Opens a new reminder at the current time and reloads the list when its callback runs.
        /// </summary>
        public void NewReminder()
        {
            mNavigatorCommand.NewReminder(DateTime.Now, newItem =>
            {
                RefreshRemindersAndBadge();
            });
        }
        /// <summary>
        /// Asks the navigator to reread reminders and notifications. Afterwards, on the dispatcher
        /// with the container's cancellation token, it replaces Reminders with a new collection,
        /// which rebinds the scheduler, and hides the busy indicator.
        /// </summary>
        void RefreshRemindersAndBadge()
        {
            DialogHelper.ShowBusyIndicator(true, true);

            mNavigatorCommand.ForceReadRemindersAndNotifications(() =>
            {
                Dispatcher.SafeInvoke(() =>
                {
                    var reminders = mNavigatorCommand.GetReminders();
                    Reminders = new ObservableCollection<UserReminder>(reminders);
                    DialogHelper.HideBusyIndicator(true);
                }, CancellationToken);
            });
        }
        #endregion Gestione eventi visualizzazione promemoria

        #region InitializeSchedulerParameters
        /// <summary>
        /// ReminderAt is mapped to both start and end, so each reminder is a zero-length
        /// appointment at its time. ID becomes the appointment Id that selection, deletion and the
        /// window handler match against Reminders. A fresh data source is pointed at the current
        /// collection on each call.
        /// </summary>
        void InitializeSchedulerParameters()
        {
            DataSource datasource = new DataSource()
            {
                AppointmentMappings = new AppointmentMappings()
            };
            datasource.AppointmentMappings.Start = "ReminderAt";
            datasource.AppointmentMappings.End = "ReminderAt";
            datasource.AppointmentMappings.Subject = "Subject";            
            datasource.AppointmentMappings.Description = "ReminderText";
            datasource.AppointmentMappings.Id = "ID";

            datasource.AppointmentsSource = Reminders;

            mScheduler.DataSource = datasource;
        }        
        #endregion InitializeSchedulerParameters

        #region IWeakEventListener
        /// <summary>
        /// Reacts only to theme-change events, reapplying the themed resources on the dispatcher.
        /// </summary>
        bool IWeakEventListener.ReceiveWeakEvent(Type managerType, object sender, EventArgs e)
        {
            if (managerType == typeof(ThemeChangedEventManager))
            {
                Dispatcher.SafeInvoke(AssignThemedResources, CancellationToken);
            }
            return true;
        }
        #endregion IWeakEventListener
    }
}
