/*
 * Lets managed code subscribe to the kernel's COM events. A "+=" on an HKernel goes through
 * _IHKernelEvents_Event to an add accessor of _IHKernelEvents_EventProvider, which advises a new
 * sink helper on the kernel's connection point and stores the handler in it. A "-=" finds the
 * matching helper and unadvises it. The connection point and the list of helpers are shared by all
 * seven events and guarded by lock(this). Dispose or the finalizer unadvise whatever is still
 * listed.
 */
namespace HIVECOMKERNELLib
{
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;

    /// <summary>
    /// Coclass interface: "new HKernel()" creates HKernelClass; it offers the kernel's methods and
    /// its events.
    /// </summary>
    [ComImport, Guid("2019F18F-0A93-4FBD-9A01-E8923D4D9092"), CoClass(typeof(HKernelClass))]
    public interface HKernel : IHKernel, _IHKernelEvents_Event
    {
    }

    /// <summary>
    /// Managed event interface of _IHKernelEvents: "+=" on the kernel makes the runtime create
    /// _IHKernelEvents_EventProvider over the COM object and add the handler there.
    /// </summary>
    [ComEventInterface(typeof(_IHKernelEvents), typeof(_IHKernelEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _IHKernelEvents_Event
    {
        event _IHKernelEvents_TestDoneEventHandler TestDone;
        event _IHKernelEvents_OnTextOutEventHandler OnTextOut;
        event _IHKernelEvents_OnPrintMsgEventHandler OnPrintMsg;
        event _IHKernelEvents_OnTPLWindowMsgEventHandler OnTPLWindowMsg;
        event _IHKernelEvents_OnHTMLWindowMsgEventHandler OnHTMLWindowMsg;
        event _IHKernelEvents_SetSUITETestParamDetailsEventHandler SetSUITETestParamDetails;
        event _IHKernelEvents_OnSetGlobalVariableEventHandler OnSetGlobalVariable;
    }

    /// <summary>
    /// The coclass's events; like its methods they have no managed body and are routed by the
    /// runtime to _IHKernelEvents_EventProvider.
    /// </summary>
    public partial class HKernelClass
    {
        public virtual extern event _IHKernelEvents_TestDoneEventHandler TestDone;
        public virtual extern event _IHKernelEvents_OnTextOutEventHandler OnTextOut;
        public virtual extern event _IHKernelEvents_OnPrintMsgEventHandler OnPrintMsg;
        public virtual extern event _IHKernelEvents_OnTPLWindowMsgEventHandler OnTPLWindowMsg;
        public virtual extern event _IHKernelEvents_OnHTMLWindowMsgEventHandler OnHTMLWindowMsg;
        public virtual extern event _IHKernelEvents_SetSUITETestParamDetailsEventHandler SetSUITETestParamDetails;
        public virtual extern event _IHKernelEvents_OnSetGlobalVariableEventHandler OnSetGlobalVariable;
    }

    /// <summary>
    /// Connects handlers to the kernel's connection point for _IHKernelEvents. Every add advises
    /// its own sink helper, carrying only that handler; the connection point is looked up at the
    /// first add and released when the last sink of any event is removed.
    /// </summary>
    internal sealed class _IHKernelEvents_EventProvider : _IHKernelEvents_Event, System.IDisposable
    {
        /// <summary>
        /// The cast asks the COM object for IConnectionPointContainer and throws
        /// InvalidCastException if it lacks it.
        /// </summary>
        private IConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one helper per add, so a handler added twice is listed twice; null before the
        /// first add and after the last remove or Cleanup.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null also serves as the flag that tells Advise to run Init first.
        /// </summary>
        private IConnectionPoint m_ConnectionPoint;

        public _IHKernelEvents_EventProvider(object connectionPointContainer)
        {
            m_ConnectionPointContainer = (IConnectionPointContainer)connectionPointContainer;
        }

        /// <summary>
        /// Looks the connection point up by the GUID of the _IHKernelEvents source interface and
        /// creates the list, so both fields become non-null together.
        /// </summary>
        private void Init()
        {
            IConnectionPoint tempConnectionPoint;
            System.Guid tmpGuid = typeof(_IHKernelEvents).GUID;
            m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tempConnectionPoint);
            m_ConnectionPoint = tempConnectionPoint;
            m_aEventSinkHelpers = new ArrayList();
        }

        /// <summary>
        /// Each add gets a new helper and a new cookie, even for a handler already added. The
        /// cookie is stored before the helper is listed, so Unadvise can hand it back. If the
        /// connection point's Advise throws, nothing is listed.
        /// </summary>
        private void Advise(System.Action<_IHKernelEvents_SinkHelper> setDelegate)
        {
            // Adds, removes and Cleanup all lock this same object, so the two fields never change
            // under one another.
            lock (this)
            {
                if (m_ConnectionPoint == null)
                {
                    Init();
                }
                _IHKernelEvents_SinkHelper sinkHelper = new _IHKernelEvents_SinkHelper();
                int cookie;
                m_ConnectionPoint.Advise(sinkHelper, out cookie);
                sinkHelper.m_dwCookie = cookie;
                setDelegate(sinkHelper);
                m_aEventSinkHelpers.Add(sinkHelper);
            }
        }

        /// <summary>
        /// Removes only the first helper whose field for this event equals the handler, so a
        /// handler added twice needs two removes. Removing a handler that was never added, or
        /// removing after the list was cleared, does nothing.
        /// </summary>
        private void Unadvise(System.Func<_IHKernelEvents_SinkHelper, System.Delegate> getDelegate, System.Delegate handler)
        {
            lock (this)
            {
                if (m_aEventSinkHelpers == null)
                {
                    return;
                }
                for (int index = 0; index < m_aEventSinkHelpers.Count; index++)
                {
                    _IHKernelEvents_SinkHelper sinkHelper = (_IHKernelEvents_SinkHelper)m_aEventSinkHelpers[index];
                    // getDelegate reads this event's field, so a helper added for another event
                    // does not match here.
                    System.Delegate current = getDelegate(sinkHelper);
                    // Delegate equality compares target and method, so a new delegate to the same
                    // method on the same object matches the one added.
                    if (current != null && current.Equals(handler))
                    {
                        // The helper leaves the list before its cookie is unadvised. The loop
                        // breaks right after, so the shifted indexes are never read.
                        m_aEventSinkHelpers.RemoveAt(index);
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                        // The connection point is released only when no sink of any event is left.
                        // Both fields are then reset, so the next add runs Init again.
                        if (m_aEventSinkHelpers.Count == 0)
                        {
                            Marshal.ReleaseComObject(m_ConnectionPoint);
                            m_ConnectionPoint = null;
                            m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
        }

        public event _IHKernelEvents_TestDoneEventHandler TestDone
        {
            // The lambda writes the handler into this event's field of the new helper. The six
            // other events use the same pattern, each with its own field.
            add { Advise(s => s.m_TestDoneDelegate = value); }
            remove { Unadvise(s => s.m_TestDoneDelegate, value); }
        }

        public event _IHKernelEvents_OnTextOutEventHandler OnTextOut
        {
            add { Advise(s => s.m_OnTextOutDelegate = value); }
            remove { Unadvise(s => s.m_OnTextOutDelegate, value); }
        }

        public event _IHKernelEvents_OnPrintMsgEventHandler OnPrintMsg
        {
            add { Advise(s => s.m_OnPrintMsgDelegate = value); }
            remove { Unadvise(s => s.m_OnPrintMsgDelegate, value); }
        }

        public event _IHKernelEvents_OnTPLWindowMsgEventHandler OnTPLWindowMsg
        {
            add { Advise(s => s.m_OnTPLWindowMsgDelegate = value); }
            remove { Unadvise(s => s.m_OnTPLWindowMsgDelegate, value); }
        }

        public event _IHKernelEvents_OnHTMLWindowMsgEventHandler OnHTMLWindowMsg
        {
            add { Advise(s => s.m_OnHTMLWindowMsgDelegate = value); }
            remove { Unadvise(s => s.m_OnHTMLWindowMsgDelegate, value); }
        }

        public event _IHKernelEvents_SetSUITETestParamDetailsEventHandler SetSUITETestParamDetails
        {
            add { Advise(s => s.m_SetSUITETestParamDetailsDelegate = value); }
            remove { Unadvise(s => s.m_SetSUITETestParamDetailsDelegate, value); }
        }

        public event _IHKernelEvents_OnSetGlobalVariableEventHandler OnSetGlobalVariable
        {
            add { Advise(s => s.m_OnSetGlobalVariableDelegate = value); }
            remove { Unadvise(s => s.m_OnSetGlobalVariableDelegate, value); }
        }

        /// <summary>
        /// Runs only if Dispose did not suppress it, and takes the same lock as the accessors.
        /// </summary>
        ~_IHKernelEvents_EventProvider()
        {
            Cleanup();
        }

        public void Dispose()
        {
            Cleanup();
            // Finalization is suppressed after Cleanup, so the finalizer does not run it a second
            // time.
            System.GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Unadvises every sink still listed and releases the connection point.
        /// </summary>
        private void Cleanup()
        {
            lock (this)
            {
                try
                {
                    // Null when nothing was added or everything has been removed. The list is null
                    // then too, so there is nothing to unadvise.
                    if (m_ConnectionPoint == null)
                    {
                        return;
                    }
                    foreach (_IHKernelEvents_SinkHelper sinkHelper in m_aEventSinkHelpers)
                    {
                        m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                    }
                    // If an Unadvise above throws, the catch is reached before these lines and
                    // both fields keep their values.
                    Marshal.ReleaseComObject(m_ConnectionPoint);
                    m_ConnectionPoint = null;
                    m_aEventSinkHelpers = null;
                }
                catch (System.Exception)
                {
                    // The kernel may already be gone; there is nothing left to unadvise then.
                }
            }
        }
    }
}
