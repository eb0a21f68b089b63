/*
 * Raises EventSignaled once when a handle is signaled. Each Reset starts a background thread that
 * waits on that handle or on the abort event. The handler runs on that thread. After a signal,
 * Reset must be called again to wait again. An abort instead sets AbortCompleteEvent.
 */
using System;
using System.Threading;

namespace RALNOZA.QSPR.Threading
{
    public class EventOnSignal<TEventArgs> : AbortableObject
        where TEventArgs : EventArgs
    {
        private TEventArgs args;
        private EventWaitHandle waitHandle;
        private bool waiting = false;

        public EventOnSignal(EventWaitHandle signalWaitHandle, TEventArgs argsToPass)
        {
            args = argsToPass;
            waitHandle = signalWaitHandle;
            Reset();
        }

        public void Reset()
        {
            Reset(args);
        }

        public void Reset(TEventArgs newArgs)
        {
            // When a thread is already waiting, only the args change, and the waiting thread reads
            // them when it raises the event.
            args = newArgs;
            if (!waiting)
            {
                ResetAbort();
                Thread thread = new Thread(WaitForSignal);
                thread.IsBackground = true;
                thread.Start();
            }
        }

        protected void WaitForSignal()
        {
            waiting = true;
            // If both handles are set, WaitAny returns the lowest index, so the signal wins over
            // an abort.
            int whichEvent = WaitHandle.WaitAny(new WaitHandle[] { waitHandle, AbortEvent });
            waiting = false;
            if (whichEvent == 0)
            {
                if (EventSignaled != null)
                {
                    EventSignaled(this, args);
                }
            }
            else if (whichEvent == 1)
            {
                AbortCompleteEvent.Set();
            }
        }

        public event EventHandler<TEventArgs> EventSignaled;
    }
}
