/*
 * Holds two manual-reset events for cooperative cancellation. Abort sets the abort event, and a
 * worker that sees it sets the completion event. AbortAndWait sets the abort event, then blocks
 * until completion, a global shutdown or the timeout. Abort also runs on process exit, on unload
 * of a non-default domain, and on Dispose.
 */
using System;
using System.Threading;


namespace RALNOZA.QSPR.Threading
{
    public class AbortableObject : DisposableObject
    {
        private ManualResetEvent abortEvent = new ManualResetEvent(false);

        public ManualResetEvent AbortEvent
        {
            get { return abortEvent; }
        }


        private ManualResetEvent abortCompleteEvent = new ManualResetEvent(false);

        public ManualResetEvent AbortCompleteEvent
        {
            get { return abortCompleteEvent; }
        }


        public bool IsAbortSignaled
        {
            // Zero timeout, so this polls the event without blocking.
            get { return AbortEvent.WaitOne(0, false); }
        }

        public bool IsAbortCompleteSignaled
        {
            get { return AbortCompleteEvent.WaitOne(0, false); }
        }

        public AbortableObject()
        {
            try
            {
                // Exceptions from subscribing are swallowed, and the object is then built without
                // these automatic aborts.
                AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);
                if (!AppDomain.CurrentDomain.IsDefaultAppDomain())
                {
                    AppDomain.CurrentDomain.DomainUnload += new EventHandler(CurrentDomain_DomainUnload);
                }
            }
            catch
            {
            }

        }


        void CurrentDomain_DomainUnload(object sender, EventArgs e)
        {
            Abort();
        }

        void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            Abort();
        }

        /// <summary>
        /// Signals the abort event.
        /// </summary>
        public virtual void Abort()
        {
            AbortEvent.Set();
        }

        public virtual void AbortAndWait(int millisecondsTimeout)
        {
            AbortEvent.Set();

            // The result of WaitAny is discarded, so the caller cannot tell whether the wait ended
            // by completion, by shutdown or by timeout.
            WaitHandle.WaitAny(new WaitHandle[] { Shutdown.WaitHandle, AbortCompleteEvent }, millisecondsTimeout, false);
        }


        /// <summary>
        /// Should be invoked before the abort is initiated. 
        /// </summary>
        public virtual void ResetAbort()
        {
            // Both events are manual-reset and stay set, so they must be cleared before the next
            // AbortAndWait can wait for a new completion.
            AbortCompleteEvent.Reset();
            AbortEvent.Reset();
        }

        bool alreadyDisposed = false;

        protected override void Dispose(bool isDisposing)
        {
            if (!alreadyDisposed)
            {
                if (isDisposing)
                {
                    // A new delegate for the same method and target compares equal, so this
                    // removes the handler added in the constructor.
                    AppDomain.CurrentDomain.ProcessExit -= new EventHandler(CurrentDomain_ProcessExit);
                    if (!AppDomain.CurrentDomain.IsDefaultAppDomain())
                    {
                        AppDomain.CurrentDomain.DomainUnload -= new EventHandler(CurrentDomain_DomainUnload);
                    }
                    
                    Abort();
                    // The flag is set only on the disposing path, while base.Dispose runs on every
                    // call.
                    alreadyDisposed = true;
                }
            }

            base.Dispose(isDisposing);
        }
    }

    public class EventOnAnySignal
    {
    }
}
