/*
 * Sets the given event when disposed, so a using block signals it on exit, including exit by an
 * exception; the handle itself is not disposed.
 */
using System;
using System.Threading;

namespace RALNOZA.QSPR.Threading
{
    public class AutoSignalEvent : IDisposable
    {
        EventWaitHandle handle;

        public AutoSignalEvent(EventWaitHandle eventWaitHandle)
        {
            handle = eventWaitHandle;
        }

        public void Dispose()
        {
            handle.Set();
        }
    }
}
