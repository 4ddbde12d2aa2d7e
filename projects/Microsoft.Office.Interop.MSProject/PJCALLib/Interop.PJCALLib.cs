#pragma warning disable 1591

namespace PJCALLib
{
    /// <summary>
    /// Sink object that the connection point calls back; each instance carries exactly one handler,
    /// set by the add method that created it, so its other method finds a null field and does
    /// nothing.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(((short)(global::System.Runtime.InteropServices.TypeLibTypeFlags.FHidden)))]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    public sealed class _ICalendarEvents_SinkHelper : _ICalendarEvents
    {
        /// <summary>
        /// Filled only by add_OnDateChanged and compared with Equals by remove_OnDateChanged to
        /// find the sink to drop.
        /// </summary>
        public global::PJCALLib._ICalendarEvents_OnDateChangedEventHandler m_OnDateChangedDelegate;

        public global::PJCALLib._ICalendarEvents_OnTabOrEnterClickedEventHandler m_OnTabOrEnterClickedDelegate;

        /// <summary>
        /// Cookie returned by Advise for this sink; Unadvise needs it to detach exactly this sink
        /// and no other.
        /// </summary>
        public int m_dwCookie;

        /// <summary>
        /// Invoked through the connection point when the control raises the date-changed
        /// notification.
        /// </summary>
        public void OnDateChanged()
        {
            global::PJCALLib._ICalendarEvents_OnDateChangedEventHandler handler;
            // Reading the field into a local first means the null check and the call see the same
            // delegate, even if the field is cleared in between.
            handler = this.m_OnDateChangedDelegate;
            if ((handler != null))
            {
                handler();
            }
        }

        public void OnTabOrEnterClicked()
        {
            global::PJCALLib._ICalendarEvents_OnTabOrEnterClickedEventHandler handler;
            handler = this.m_OnTabOrEnterClickedDelegate;
            if ((handler != null))
            {
                handler();
            }
        }

        #region _ICalendarEvents_SinkHelper Constructor
        /// <summary>
        /// Internal, so only code in this assembly, such as the provider's add methods, creates
        /// sinks; they fill in the cookie and delegate right after Advise.
        /// </summary>
        internal _ICalendarEvents_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_OnDateChangedDelegate = null;
            this.m_OnTabOrEnterClickedDelegate = null;
        }
        #endregion
    }

    internal sealed partial class _ICalendarEvents_EventProvider : global::PJCALLib._ICalendarEvents_Event, global::System.IDisposable
    {
        /// <summary>
        /// Taken from the runtime-callable wrapper in the constructor; the cast there fails if the
        /// object does not support connection points.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// One entry per added handler. It is null before the first add and again after the last
        /// remove, which the remove methods check before looking through it.
        /// </summary>
        private global::System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Null until the first add, and set back to null once the last sink is removed, which
        /// makes the next add call Init again.
        /// </summary>
        private global::System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Called under the lock from either add method when no connection point is held; it also
        /// replaces the sink list with a fresh empty one.
        /// </summary>
        private void Init()
        {
            global::System.Runtime.InteropServices.ComTypes.IConnectionPoint tmp0_iface;
            tmp0_iface = null;
            global::System.Guid tmp1_iid;
            // The sixteen bytes form the interface ID used to ask the container for the matching
            // connection point.
            tmp1_iid = new global::System.Guid(new byte[] {
                        133,
                        29,
                        204,
                        199,
                        121,
                        203,
                        77,
                        72,
                        159,
                        97,
                        10,
                        231,
                        24,
                        4,
                        227,
                        200});
            // If the container has no connection point for that ID, the out value is left null and
            // the following Advise call will fail.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmp1_iid, out tmp0_iface);
            this.m_ConnectionPoint = ((global::System.Runtime.InteropServices.ComTypes.IConnectionPoint)(tmp0_iface));
            this.m_aEventSinkHelpers = new global::System.Collections.ArrayList();
        }

        #region _ICalendarEvents_Event Members

        /// <summary>
        /// Each call adds a separate sink, even for a handler already added, so adding the same
        /// delegate twice leads to two callbacks per event.
        /// </summary>
        public void add_OnDateChanged(global::PJCALLib._ICalendarEvents_OnDateChangedEventHandler h)
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                global::PJCALLib._ICalendarEvents_SinkHelper tmp0_sh;
                tmp0_sh = new global::PJCALLib._ICalendarEvents_SinkHelper();
                int tmp2_cookie;
                tmp2_cookie = 0;
                // The sink is registered before the delegate is stored; an event fired in that
                // window reaches a sink whose field is still null and is ignored.
                this.m_ConnectionPoint.Advise(tmp0_sh, out tmp2_cookie);
                tmp0_sh.m_dwCookie = tmp2_cookie;
                tmp0_sh.m_OnDateChangedDelegate = h;
                m_aEventSinkHelpers.Add(tmp0_sh);
            }
        }

        /// <summary>
        /// Removes at most one sink per call, the first whose delegate equals h; if no sink
        /// matches, nothing changes.
        /// </summary>
        public void remove_OnDateChanged(global::PJCALLib._ICalendarEvents_OnDateChangedEventHandler h)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int tmp0_count;
                    // The count is read once before the loop, which is safe only because the loop
                    // exits right after the single RemoveAt.
                    tmp0_count = this.m_aEventSinkHelpers.Count;
                    int tmp1_index;
                    tmp1_index = 0;
                    if ((0 < tmp0_count))
                    {
                        do
                        {
                            global::PJCALLib._ICalendarEvents_SinkHelper tmp2_sh;
                            tmp2_sh = ((global::PJCALLib._ICalendarEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp1_index]));
                            // Sinks made for the other event have a null field here and are
                            // skipped, so removing a handler never detaches the other event's
                            // handlers.
                            if (((tmp2_sh.m_OnDateChangedDelegate != null)
                                        && tmp2_sh.m_OnDateChangedDelegate.Equals(h)))
                            {
                                // The entry is taken from the list before Unadvise, so if Unadvise
                                // throws, the sink is already gone from the list.
                                this.m_aEventSinkHelpers.RemoveAt(tmp1_index);
                                this.m_ConnectionPoint.Unadvise(tmp2_sh.m_dwCookie);
                                // More than one sink before removal means others remain, so the
                                // connection point stays held; with exactly one, the connection
                                // point is released and both fields are reset.
                                if ((tmp0_count > 1))
                                {
                                    break;
                                }
                                // Releasing the wrapper reference means the container must hand
                                // out the connection point again through Init on the next add.
                                global::System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            tmp1_index++;
                        }
                        while((tmp1_index < tmp0_count));
                    }
                }
            }
        }

        /// <summary>
        /// Same steps as add_OnDateChanged, except the handler goes into the sink's tab-or-enter
        /// field.
        /// </summary>
        public void add_OnTabOrEnterClicked(global::PJCALLib._ICalendarEvents_OnTabOrEnterClickedEventHandler h)
        {
            lock (this)
            {
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                global::PJCALLib._ICalendarEvents_SinkHelper tmp0_sh;
                tmp0_sh = new global::PJCALLib._ICalendarEvents_SinkHelper();
                int tmp2_cookie;
                tmp2_cookie = 0;
                this.m_ConnectionPoint.Advise(tmp0_sh, out tmp2_cookie);
                tmp0_sh.m_dwCookie = tmp2_cookie;
                tmp0_sh.m_OnTabOrEnterClickedDelegate = h;
                m_aEventSinkHelpers.Add(tmp0_sh);
            }
        }

        /// <summary>
        /// Same steps as remove_OnDateChanged, but it matches on the tab-or-enter field; both kinds
        /// of sink share one list and one connection point.
        /// </summary>
        public void remove_OnTabOrEnterClicked(global::PJCALLib._ICalendarEvents_OnTabOrEnterClickedEventHandler h)
        {
            lock (this)
            {
                if ((this.m_aEventSinkHelpers != null))
                {
                    int tmp0_count;
                    tmp0_count = this.m_aEventSinkHelpers.Count;
                    int tmp1_index;
                    tmp1_index = 0;
                    if ((0 < tmp0_count))
                    {
                        do
                        {
                            global::PJCALLib._ICalendarEvents_SinkHelper tmp2_sh;
                            tmp2_sh = ((global::PJCALLib._ICalendarEvents_SinkHelper)(this.m_aEventSinkHelpers[tmp1_index]));
                            if (((tmp2_sh.m_OnTabOrEnterClickedDelegate != null)
                                        && tmp2_sh.m_OnTabOrEnterClickedDelegate.Equals(h)))
                            {
                                this.m_aEventSinkHelpers.RemoveAt(tmp1_index);
                                this.m_ConnectionPoint.Unadvise(tmp2_sh.m_dwCookie);
                                if ((tmp0_count > 1))
                                {
                                    break;
                                }
                                global::System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                                break;
                            }
                            tmp1_index++;
                        }
                        while((tmp1_index < tmp0_count));
                    }
                }
            }
        }

        #endregion

        #region _ICalendarEvents_EventProvider Constructor

        /// <summary>
        /// Only stores the container; no connection point is looked up until the first add.
        /// </summary>
        public _ICalendarEvents_EventProvider(object rcw)
        {
            this.m_ConnectionPointContainer = ((global::System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(rcw));
        }
        #endregion

        /// <summary>
        /// ReleaseSinks is called first, then the finalizer is suppressed so cleanup does not run a
        /// second time.
        /// </summary>
        public void Dispose()
        {
            this.ReleaseSinks();
            global::System.GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Control interface with calls bound by DispId; the runtime marshals each call to the COM
    /// object.
    /// </summary>
    [global::System.Runtime.InteropServices.TypeLibType(((short)(4160)))]
    [global::System.Runtime.InteropServices.Guid("0A96729D-395D-11D3-A0E9-00C04F72F311")]
    [global::System.Runtime.InteropServices.ComImport()]
    public interface IPjCalendar
    {
        /// <summary>
        /// Both parameters are passed by value; bAllowBlankValues is an int flag that defaults to 0
        /// when left out.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        void Init([global::System.Runtime.InteropServices.In] int LCID, [global::System.Runtime.InteropServices.In] int bAllowBlankValues = 0);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(7)]
        void SetFocusOnCal();
    }

    /// <summary>
    /// Runtime-implemented class, so every extern member goes to the COM object;
    /// ComSourceInterfaces names _ICalendarEvents as the source of its two events.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("03660567-F7F2-4E2B-A13C-C6607A726AF5")]
    [global::System.Runtime.InteropServices.ClassInterface(global::System.Runtime.InteropServices.ClassInterfaceType.None)]
    [global::System.Runtime.InteropServices.TypeLibType(((short)(2)))]
    [global::System.Runtime.InteropServices.ComSourceInterfaces("PJCALLib._ICalendarEvents\0\0")]
    [global::System.Runtime.InteropServices.ComImport()]
    public class PjCalendarClass : IPjCalendar, PjCalendar, _ICalendarEvents_Event
    {
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        public virtual extern void Init([global::System.Runtime.InteropServices.In] int LCID, [global::System.Runtime.InteropServices.In] int bAllowBlankValues = 0);

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(7)]
        public virtual extern void SetFocusOnCal();

        /// <summary>
        /// Both events are backed by the connection point for the source interface named in
        /// ComSourceInterfaces.
        /// </summary>
        public virtual extern event global::PJCALLib._ICalendarEvents_OnDateChangedEventHandler OnDateChanged;

        public virtual extern event global::PJCALLib._ICalendarEvents_OnTabOrEnterClickedEventHandler OnTabOrEnterClicked;
    }


    /// <summary>
    /// Dispatch-only outgoing interface, so the control calls sinks by DispId 1 and 2 through
    /// IDispatch rather than through a vtable.
    /// </summary>
    [global::System.Runtime.InteropServices.Guid("C7CC1D85-CB79-484D-9F61-0AE71804E3C8")]
    [global::System.Runtime.InteropServices.TypeLibType(((short)(4096)))]
    [global::System.Runtime.InteropServices.InterfaceType((short)2)]
    [global::System.Runtime.InteropServices.ComImport()]
    public interface _ICalendarEvents
    {
        /// <summary>
        /// PreserveSig leaves the call's result as it is, without turning it into an exception.
        /// </summary>
        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(1)]
        void OnDateChanged();

        [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.PreserveSig | global::System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [global::System.Runtime.InteropServices.DispId(2)]
        void OnTabOrEnterClicked();
    }

    /// <summary>
    /// Hidden from COM; these delegates exist only on the .NET side and are what the sink helper
    /// invokes.
    /// </summary>
    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICalendarEvents_OnDateChangedEventHandler();

    [global::System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICalendarEvents_OnTabOrEnterClickedEventHandler();
}

#pragma warning restore 1591
