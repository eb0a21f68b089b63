namespace SubSysRFCalibration_ServerLib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Outgoing (source) dispinterface of the RF calibration server; its IID is the one the event
    /// provider looks up. The server raises each event through IDispatch::Invoke by DispId. The
    /// type library is not in the tree: every event carries the message text, as the server's
    /// native message callback does for its five message kinds.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("8A264DF9-C6F6-4BBE-B042-6406208B22BF"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _ICommonSuiteServerEvents
    {
        [DispId(1)]
        void ReceiveMessageDebug([MarshalAs(UnmanagedType.BStr)] string Message);
        [DispId(2)]
        void ReceiveMessageLog([MarshalAs(UnmanagedType.BStr)] string Message);
        [DispId(3)]
        void ReceiveMessageError([MarshalAs(UnmanagedType.BStr)] string Message);
        [DispId(4)]
        void ReceiveMessageTPL3([MarshalAs(UnmanagedType.BStr)] string Message);
        [DispId(5)]
        void ReceiveMessageHTML([MarshalAs(UnmanagedType.BStr)] string Message);
    }

    [ComVisible(false)]
    public delegate void _ICommonSuiteServerEvents_ReceiveMessageDebugEventHandler([MarshalAs(UnmanagedType.BStr)] string Message);

    [ComVisible(false)]
    public delegate void _ICommonSuiteServerEvents_ReceiveMessageLogEventHandler([MarshalAs(UnmanagedType.BStr)] string Message);

    [ComVisible(false)]
    public delegate void _ICommonSuiteServerEvents_ReceiveMessageErrorEventHandler([MarshalAs(UnmanagedType.BStr)] string Message);

    [ComVisible(false)]
    public delegate void _ICommonSuiteServerEvents_ReceiveMessageTPL3EventHandler([MarshalAs(UnmanagedType.BStr)] string Message);

    [ComVisible(false)]
    public delegate void _ICommonSuiteServerEvents_ReceiveMessageHTMLEventHandler([MarshalAs(UnmanagedType.BStr)] string Message);

    /// <summary>
    /// Managed event interface of the source interface: "+=" on a server object cast to it makes
    /// the runtime create the event provider named below, with the server as its container.
    /// </summary>
    [ComEventInterface(typeof(_ICommonSuiteServerEvents), typeof(_ICommonSuiteServerEvents_EventProvider))]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    [ComVisible(false)]
    public interface _ICommonSuiteServerEvents_Event
    {
        event _ICommonSuiteServerEvents_ReceiveMessageDebugEventHandler ReceiveMessageDebug;
        event _ICommonSuiteServerEvents_ReceiveMessageLogEventHandler ReceiveMessageLog;
        event _ICommonSuiteServerEvents_ReceiveMessageErrorEventHandler ReceiveMessageError;
        event _ICommonSuiteServerEvents_ReceiveMessageTPL3EventHandler ReceiveMessageTPL3;
        event _ICommonSuiteServerEvents_ReceiveMessageHTMLEventHandler ReceiveMessageHTML;
    }

    /// <summary>
    /// Sink advised on the server's connection point; one per add call, carrying the delegate of
    /// just one event, the others null.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    public sealed class _ICommonSuiteServerEvents_SinkHelper : _ICommonSuiteServerEvents
    {
        public _ICommonSuiteServerEvents_ReceiveMessageDebugEventHandler m_ReceiveMessageDebugDelegate;
        public _ICommonSuiteServerEvents_ReceiveMessageLogEventHandler m_ReceiveMessageLogDelegate;
        public _ICommonSuiteServerEvents_ReceiveMessageErrorEventHandler m_ReceiveMessageErrorDelegate;
        public _ICommonSuiteServerEvents_ReceiveMessageTPL3EventHandler m_ReceiveMessageTPL3Delegate;
        public _ICommonSuiteServerEvents_ReceiveMessageHTMLEventHandler m_ReceiveMessageHTMLDelegate;
        public int m_dwCookie;

        internal _ICommonSuiteServerEvents_SinkHelper()
        {
            m_dwCookie = 0;
            m_ReceiveMessageDebugDelegate = null;
            m_ReceiveMessageLogDelegate = null;
            m_ReceiveMessageErrorDelegate = null;
            m_ReceiveMessageTPL3Delegate = null;
            m_ReceiveMessageHTMLDelegate = null;
        }

        public void ReceiveMessageDebug(string Message)
        {
            if (m_ReceiveMessageDebugDelegate != null) m_ReceiveMessageDebugDelegate(Message);
        }

        public void ReceiveMessageLog(string Message)
        {
            if (m_ReceiveMessageLogDelegate != null) m_ReceiveMessageLogDelegate(Message);
        }

        public void ReceiveMessageError(string Message)
        {
            if (m_ReceiveMessageErrorDelegate != null) m_ReceiveMessageErrorDelegate(Message);
        }

        public void ReceiveMessageTPL3(string Message)
        {
            if (m_ReceiveMessageTPL3Delegate != null) m_ReceiveMessageTPL3Delegate(Message);
        }

        public void ReceiveMessageHTML(string Message)
        {
            if (m_ReceiveMessageHTMLDelegate != null) m_ReceiveMessageHTMLDelegate(Message);
        }
    }

    /// <summary>
    /// Second half of the event provider: the event interface's accessors, which hand on to the
    /// add_/remove_ methods of the first half, and the clean-up run by Dispose or the finalizer.
    /// </summary>
    internal sealed partial class _ICommonSuiteServerEvents_EventProvider
    {
        event _ICommonSuiteServerEvents_ReceiveMessageDebugEventHandler _ICommonSuiteServerEvents_Event.ReceiveMessageDebug
        {
            add { add_ReceiveMessageDebug(value); }
            remove { remove_ReceiveMessageDebug(value); }
        }

        event _ICommonSuiteServerEvents_ReceiveMessageLogEventHandler _ICommonSuiteServerEvents_Event.ReceiveMessageLog
        {
            add { add_ReceiveMessageLog(value); }
            remove { remove_ReceiveMessageLog(value); }
        }

        event _ICommonSuiteServerEvents_ReceiveMessageErrorEventHandler _ICommonSuiteServerEvents_Event.ReceiveMessageError
        {
            add { add_ReceiveMessageError(value); }
            remove { remove_ReceiveMessageError(value); }
        }

        event _ICommonSuiteServerEvents_ReceiveMessageTPL3EventHandler _ICommonSuiteServerEvents_Event.ReceiveMessageTPL3
        {
            add { add_ReceiveMessageTPL3(value); }
            remove { remove_ReceiveMessageTPL3(value); }
        }

        event _ICommonSuiteServerEvents_ReceiveMessageHTMLEventHandler _ICommonSuiteServerEvents_Event.ReceiveMessageHTML
        {
            add { add_ReceiveMessageHTML(value); }
            remove { remove_ReceiveMessageHTML(value); }
        }

        ~_ICommonSuiteServerEvents_EventProvider()
        {
            this.Cleanup();
        }

        /// <summary>
        /// Unadvises every sink still listed and releases the connection point; afterwards the
        /// provider is as before the first add.
        /// </summary>
        private void Cleanup()
        {
            bool lockTaken = false;
            try
            {
                System.Threading.Monitor.Enter(this, ref lockTaken);
                if (this.m_ConnectionPoint == null)
                {
                    return;
                }
                foreach (_ICommonSuiteServerEvents_SinkHelper sinkHelper in this.m_aEventSinkHelpers)
                {
                    this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                }
                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                this.m_ConnectionPoint = null;
                this.m_aEventSinkHelpers = null;
            }
            catch (System.Exception)
            {
                // The server may already be gone; there is nothing left to unadvise then.
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }
    }
}
