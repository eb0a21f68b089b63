/*
 * Sets a manual-reset event once after a delay, using a one-shot timer whose period is
 * Timeout.Infinite. The event stays set after the timer fires.
 */
using System;
using System.Threading;

namespace RALNOZA.QSPR.Threading
{
    public class TimeoutEvent : IDisposable
    {
        private ManualResetEvent waitHandle = new ManualResetEvent(false);
        private Timer timeoutTimer;

        public ManualResetEvent WaitHandle
        {
            get { return waitHandle; }
        }

        protected Timer TimeoutTimer
        {
            get { return timeoutTimer; }
        }

        public TimeoutEvent(int timeoutMilliseconds)
        {
            // A due time of 0 fires at once, and Timeout.Infinite never fires.
            timeoutTimer =
                new Timer((o) => { WaitHandle.Set(); },
                    null,
                    timeoutMilliseconds,
                    Timeout.Infinite);
        }

        public void Dispose()
        {
            // Disposing before the due time means the event is never set.
            TimeoutTimer.Dispose();
        }
    }
}
