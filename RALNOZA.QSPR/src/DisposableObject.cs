using System;

namespace RALNOZA.QSPR
{
    /// <summary>
    /// Base of the disposable helpers: Dispose() and the finalizer both hand on to
    /// Dispose(bool), which derived classes override to free what they hold.
    /// </summary>
    public abstract class DisposableObject : IDisposable
    {
        ~DisposableObject()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// isDisposing is true from Dispose() and false from the finalizer. This base holds
        /// nothing of its own to free.
        /// </summary>
        protected virtual void Dispose(bool isDisposing)
        {
        }
    }
}
