/*
 * Wraps a DispatcherTimer so that each tick raises the public Elapsed delegate with this wrapper
 * as sender. Interval passes straight through to the inner timer, and each Start records a
 * time-based id exposed as StartId.
 */
using System;
using System.Windows.Threading;

namespace Pellarex.EstroAF.WPF
{
    public class ESCodeTimer
    {
        public ESCodeTimer()
        {
            mTimer = new DispatcherTimer();
            mTimer.Tick += mTimer_Tick;
        }

        private void mTimer_Tick(object sender, EventArgs e)
        {
            if (Elapsed != null)
            {
                Elapsed(this, e);
            }
        }

        private DispatcherTimer mTimer;

        private string mId;

        public string StartId
        {
            get { return mId; }
        }

        public EventHandler<EventArgs> Elapsed;

        public TimeSpan Interval
        {
            get { return mTimer.Interval; }
            set { mTimer.Interval = value; }
        }

        public void Start()
        {
            // Local time down to ten-thousandths of a second; Stop leaves it as is, and only the
            // next Start replaces it.
            mId = DateTime.Now.ToString("yyyyMMddHHmmssffff");
            mTimer.Start();
        }
        public void Stop()
        {
            mTimer.Stop();
        }
    }
}
