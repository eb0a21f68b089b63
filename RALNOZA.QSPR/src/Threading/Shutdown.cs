/*
 * Process-wide shutdown flag. A static instance subscribes to process exit and domain unload,
 * which set a manual-reset event that nothing here clears. Code can poll IsSignaled or wait on
 * WaitHandle, as AbortableObject.AbortAndWait does.
 */
using System;
using System.Threading;

namespace RALNOZA.QSPR.Threading
{
    public class Shutdown
    {
        /// <summary>
        /// Static fields initialize in textual order, so this constructor runs before waitHandle is
        /// assigned; it only subscribes handlers and never reads the handle.
        /// </summary>
        private static Shutdown singleton = new Shutdown();
        private Shutdown()
        {
            AppDomain.CurrentDomain.ProcessExit += new EventHandler(CurrentDomain_ProcessExit);
            if (!AppDomain.CurrentDomain.IsDefaultAppDomain())
            {
                AppDomain.CurrentDomain.DomainUnload += new EventHandler(CurrentDomain_DomainUnload);
            }
        }


        void CurrentDomain_DomainUnload(object sender, EventArgs e)
        {
            SignalShutdown();
        }

        void CurrentDomain_ProcessExit(object sender, EventArgs e)
        {
            SignalShutdown();
        }

        private static EventWaitHandle waitHandle = new System.Threading.ManualResetEvent(false);

        public static EventWaitHandle WaitHandle
        {
            get { return Shutdown.waitHandle; }
        }

        public static bool IsSignaled
        {
            get { return waitHandle.WaitOne(0, false); }
        }

        public static void SignalShutdown()
        {
            WaitHandle.Set();
        }
    }
}
