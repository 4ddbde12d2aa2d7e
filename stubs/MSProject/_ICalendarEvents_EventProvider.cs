// Stand-in for the event half of _ICalendarEvents_EventProvider of the MS Project calendar control's
// type library (PJCALLib): part 146 holds its add_/remove_ methods but lacks the events of
// _ICalendarEvents_Event that the class declares it implements and the ReleaseSinks its Dispose calls.
#pragma warning disable 1591

namespace PJCALLib
{
    /// <summary>
    /// The events of _ICalendarEvents_Event, attached and detached through the add_ and remove_
    /// methods of the provider, and the release of every advised sink.
    /// </summary>
    internal sealed partial class _ICalendarEvents_EventProvider
    {
        event global::PJCALLib._ICalendarEvents_OnDateChangedEventHandler global::PJCALLib._ICalendarEvents_Event.OnDateChanged
        {
            add { this.add_OnDateChanged(value); }
            remove { this.remove_OnDateChanged(value); }
        }

        event global::PJCALLib._ICalendarEvents_OnTabOrEnterClickedEventHandler global::PJCALLib._ICalendarEvents_Event.OnTabOrEnterClicked
        {
            add { this.add_OnTabOrEnterClicked(value); }
            remove { this.remove_OnTabOrEnterClicked(value); }
        }

        /// <summary>
        /// Unadvises every sink and releases the connection point, so the next add runs Init
        /// again. Without a connection point there is nothing to release.
        /// </summary>
        private void ReleaseSinks()
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint != null))
                {
                    foreach (global::PJCALLib._ICalendarEvents_SinkHelper tmp0_sh in this.m_aEventSinkHelpers)
                    {
                        this.m_ConnectionPoint.Unadvise(tmp0_sh.m_dwCookie);
                    }
                    global::System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                    this.m_ConnectionPoint = null;
                    this.m_aEventSinkHelpers = null;
                }
            }
        }
    }
}

#pragma warning restore 1591
