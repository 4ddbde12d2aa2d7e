// Stand-in for the DevExpress WPF scheduler (assembly DevExpress.Xpf.Scheduling, namespace
// DevExpress.Xpf.Scheduling), which no package registry serves. Only the members the project
// calls are here, written from those calls; the scheduler draws nothing.

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows.Controls;
using DevExpress.Mvvm;

namespace DevExpress.Xpf.Scheduling
{
    /// <summary>
    /// Scheduler control. It offers one view of each ViewType, shows the active one from Start,
    /// and works out the visible intervals: a day, a (work) week starting on the culture's first
    /// day of the week, or the whole weeks that cover Start's month.
    /// </summary>
    public class SchedulerControl : Control
    {
        private ViewType mActiveViewType = ViewType.Day;
        private DateTime mStart = DateTime.Today;

        public SchedulerControl()
        {
            SelectedAppointments = new ObservableCollection<AppointmentItem>();
            Views = new ObservableCollection<SchedulerViewBase>
            {
                new DayView(), new WorkWeekView(), new WeekView(), new MonthView(), new TimelineView(), new AgendaView(), new ListView()
            };
            VisibleIntervals = new List<DateTimeRange>();
            UpdateVisibleIntervals();
        }

        public bool AllowAppointmentDrag { get; set; }

        public bool AllowAppointmentResize { get; set; }

        public bool AllowAppointmentCopy { get; set; }

        public bool AllowAppointmentDelete { get; set; }

        public bool AllowInplaceEditor { get; set; }

        public bool AllowAppointmentMultiSelect { get; set; }

        public bool AllowCellMultiSelect { get; set; }

        public DataSource DataSource { get; set; }

        public ObservableCollection<AppointmentItem> SelectedAppointments { get; private set; }

        public ObservableCollection<SchedulerViewBase> Views { get; private set; }

        public IReadOnlyList<DateTimeRange> VisibleIntervals { get; private set; }

        public event EventHandler<AppointmentWindowShowingEventArgs> AppointmentWindowShowing;

        public event EventHandler<AppointmentRemovingEventArgs> AppointmentRemoving;

        public event EventHandler VisibleIntervalsChanged;

        public ViewType ActiveViewType
        {
            get { return mActiveViewType; }
            set
            {
                mActiveViewType = value;
                UpdateVisibleIntervals();
            }
        }

        public DateTime Start
        {
            get { return mStart; }
            set
            {
                mStart = value;
                UpdateVisibleIntervals();
            }
        }

        /// <summary>
        /// Asks the handlers before opening the edit window of an appointment; true when none
        /// cancelled.
        /// </summary>
        public bool ShowAppointmentWindow(AppointmentItem appointment)
        {
            AppointmentWindowShowingEventArgs args = new AppointmentWindowShowingEventArgs(appointment);
            AppointmentWindowShowing?.Invoke(this, args);
            return !args.Cancel;
        }

        /// <summary>
        /// Asks the handlers before deleting the selected appointments; true when none cancelled.
        /// </summary>
        public bool RemoveSelectedAppointments()
        {
            if (!AllowAppointmentDelete || SelectedAppointments.Count == 0)
            {
                return false;
            }
            AppointmentRemovingEventArgs args = new AppointmentRemovingEventArgs(new List<AppointmentItem>(SelectedAppointments));
            AppointmentRemoving?.Invoke(this, args);
            if (!args.Cancel)
            {
                SelectedAppointments.Clear();
            }
            return !args.Cancel;
        }

        private void UpdateVisibleIntervals()
        {
            DateTime day = mStart.Date;
            DayOfWeek firstDay = CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
            DateTime weekStart = day.AddDays(-(((int)day.DayOfWeek - (int)firstDay + 7) % 7));
            List<DateTimeRange> intervals = new List<DateTimeRange>();
            switch (mActiveViewType)
            {
                case ViewType.WorkWeek:
                    for (int i = 0; i < 7; i++)
                    {
                        DateTime d = weekStart.AddDays(i);
                        if (d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday)
                        {
                            intervals.Add(new DateTimeRange(d, d.AddDays(1)));
                        }
                    }
                    break;
                case ViewType.Week:
                    for (int i = 0; i < 7; i++)
                    {
                        intervals.Add(new DateTimeRange(weekStart.AddDays(i), weekStart.AddDays(i + 1)));
                    }
                    break;
                case ViewType.Month:
                    DateTime monthStart = new DateTime(day.Year, day.Month, 1);
                    DateTime first = monthStart.AddDays(-(((int)monthStart.DayOfWeek - (int)firstDay + 7) % 7));
                    DateTime monthEnd = monthStart.AddMonths(1);
                    for (DateTime w = first; w < monthEnd; w = w.AddDays(7))
                    {
                        intervals.Add(new DateTimeRange(w, w.AddDays(7)));
                    }
                    break;
                default:
                    intervals.Add(new DateTimeRange(day, day.AddDays(1)));
                    break;
            }
            VisibleIntervals = intervals;
            VisibleIntervalsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
