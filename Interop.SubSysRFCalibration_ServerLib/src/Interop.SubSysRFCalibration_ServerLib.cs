namespace SubSysRFCalibration_ServerLib
{
    using System;
    using System.Runtime.InteropServices;
    using System.Runtime.InteropServices.ComTypes;
    using System.Collections;

    internal sealed partial class _ICommonSuiteServerEvents_EventProvider : _ICommonSuiteServerEvents_Event, System.IDisposable
    {
        /// <summary>
        /// Container given to the constructor. It is kept so the connection point can be looked up
        /// again after the last listener leaves. All five events share the single connection point
        /// and sink list below.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPointContainer m_ConnectionPointContainer;

        /// <summary>
        /// One helper per add call across all events. It is null before the first add and after the
        /// last remove.
        /// </summary>
        private System.Collections.ArrayList m_aEventSinkHelpers;

        /// <summary>
        /// Set by Init and cleared by the last remove together with the sink list.
        /// </summary>
        private System.Runtime.InteropServices.ComTypes.IConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs only under the lock and only while the connection point is null. It replaces the
        /// sink list, so it must not run while sinks are still listed.
        /// </summary>
        private void Init()
        {
            System.Runtime.InteropServices.ComTypes.IConnectionPoint tempConnectionPoint = null;
            // Interface ID of the outgoing event interface. It must match a connection point of
            // the server or the lookup below fails.
            System.Guid tmpGuid = new System.Guid(new byte[] { 
                    249, 
                    77, 
                    38, 
                    138, 
                    246, 
                    198, 
                    190, 
                    75, 
                    176, 
                    66, 
                    100, 
                    6, 
                    32, 
                    139, 
                    34, 
                    191});
            // Find the right connection point for this event
            this.m_ConnectionPointContainer.FindConnectionPoint(ref tmpGuid, out tempConnectionPoint);
            // Assigned only after FindConnectionPoint returns, so if the lookup throws, the field
            // stays null and the next add tries Init again.
            this.m_ConnectionPoint = tempConnectionPoint;
            // Create the list of sinks
            this.m_aEventSinkHelpers = new System.Collections.ArrayList();
        }

        /// <summary>
        /// Every call creates its own sink helper and Advise cookie, even for a handler that was
        /// already added.
        /// </summary>
        public void add_ReceiveMessageDebug(_ICommonSuiteServerEvents_ReceiveMessageDebugEventHandler handler)
        {
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            int cookie;
            // Monitor.Enter sets lockTaken only once the lock is held, so the finally block never
            // calls Exit on a monitor this thread does not own.
            bool lockTaken = false;
            try
            {
                // Lock to make sure that only one thread try to advise
                //   the connection point at any one time
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If it is the first sink to the list
                //   we have to initialize the connection point
                if ((this.m_ConnectionPoint == null))
                {
                    // The first add, or the first one after the last remove, looks up the
                    // connection point and creates the sink list.
                    this.Init();
                }
                // Create a sink helper
                sinkHelper = new _ICommonSuiteServerEvents_SinkHelper();
                // Advise the connection point container of our sink interface
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // Put the cookie in the sink helper
                sinkHelper.m_dwCookie = cookie;
                // Add the sink helper to the sink helper list
                sinkHelper.m_ReceiveMessageDebugDelegate = handler;
                // The helper is listed only after Advise returned a cookie. If Advise throws,
                // nothing is added and there is no cookie to unadvise.
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        public void remove_ReceiveMessageDebug(_ICommonSuiteServerEvents_ReceiveMessageDebugEventHandler handler)
        {
            int index;
            int count;
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            bool lockTaken = false;
            try
            {
                // Lock to make sure other don't modify 
                //   the list while we are using it
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If we have a sink list
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Look for the sink to remove
                    count = this.m_aEventSinkHelpers.Count;
                    // The loop bound is the count before removal, which only holds because the
                    // loop breaks right after RemoveAt. A handler added twice holds two sinks and
                    // two cookies, and each remove call drops only the first match.
                    for (index = 0; (index < count); index = (index + 1))
                    {
                        // Each sink helper carries the delegate of just one event, and the others
                        // stay null, so the null check skips helpers for other events. A null or
                        // unknown handler matches nothing, and the call returns without effect.
                        sinkHelper = ((_ICommonSuiteServerEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // If it is the one to remove
                        if (((sinkHelper.m_ReceiveMessageDebugDelegate != null) 
                                    && sinkHelper.m_ReceiveMessageDebugDelegate.Equals(handler)))
                        {
                            // Remove it from the list
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            // count was read before RemoveAt, so 1 here means the list is now
                            // empty. The shared connection point is released only when no sink of
                            // any of the five events remains. Example: one Debug and one Log
                            // handler give a count of 2, so removing the Debug one keeps the
                            // connection open for Log.
                            if ((count == 1))
                            {
                                // Release so the container won't leak it
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                // Set the Connection point and the list to nothing
                                this.m_ConnectionPoint = null;
                                // With both fields null, the next add of any event sees a null
                                // connection point and runs Init again, which looks up the
                                // connection point anew and starts an empty list.
                                this.m_aEventSinkHelpers = null;
                            }
                            // We are done!!!
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Release the lock
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same scheme as add_ReceiveMessageDebug. The sink carries only the Log delegate.
        /// </summary>
        public void add_ReceiveMessageLog(_ICommonSuiteServerEvents_ReceiveMessageLogEventHandler handler)
        {
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            int cookie;
            bool lockTaken = false;
            try
            {
                // Lock to make sure that only one thread try to advise
                //   the connection point at any one time
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If it is the first sink to the list
                //   we have to initialize the connection point
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // Create a sink helper
                sinkHelper = new _ICommonSuiteServerEvents_SinkHelper();
                // Advise the connection point container of our sink interface
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // Put the cookie in the sink helper
                sinkHelper.m_dwCookie = cookie;
                // Add the sink helper to the sink helper list
                sinkHelper.m_ReceiveMessageLogDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches only sinks whose Log delegate equals the handler. Releasing on the last sink
        /// works as in remove_ReceiveMessageDebug.
        /// </summary>
        public void remove_ReceiveMessageLog(_ICommonSuiteServerEvents_ReceiveMessageLogEventHandler handler)
        {
            int index;
            int count;
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            bool lockTaken = false;
            try
            {
                // Lock to make sure other don't modify 
                //   the list while we are using it
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If we have a sink list
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Look for the sink to remove
                    count = this.m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1))
                    {
                        sinkHelper = ((_ICommonSuiteServerEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // If it is the one to remove
                        if (((sinkHelper.m_ReceiveMessageLogDelegate != null) 
                                    && sinkHelper.m_ReceiveMessageLogDelegate.Equals(handler)))
                        {
                            // Remove it from the list
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1))
                            {
                                // Release so the container won't leak it
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                // Set the Connection point and the list to nothing
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // We are done!!!
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Release the lock
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same scheme as add_ReceiveMessageDebug. The sink carries only the Error delegate.
        /// </summary>
        public void add_ReceiveMessageError(_ICommonSuiteServerEvents_ReceiveMessageErrorEventHandler handler)
        {
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            int cookie;
            bool lockTaken = false;
            try
            {
                // Lock to make sure that only one thread try to advise
                //   the connection point at any one time
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If it is the first sink to the list
                //   we have to initialize the connection point
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // Create a sink helper
                sinkHelper = new _ICommonSuiteServerEvents_SinkHelper();
                // Advise the connection point container of our sink interface
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // Put the cookie in the sink helper
                sinkHelper.m_dwCookie = cookie;
                // Add the sink helper to the sink helper list
                sinkHelper.m_ReceiveMessageErrorDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches only sinks whose Error delegate equals the handler. Releasing on the last sink
        /// works as in remove_ReceiveMessageDebug.
        /// </summary>
        public void remove_ReceiveMessageError(_ICommonSuiteServerEvents_ReceiveMessageErrorEventHandler handler)
        {
            int index;
            int count;
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            bool lockTaken = false;
            try
            {
                // Lock to make sure other don't modify 
                //   the list while we are using it
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If we have a sink list
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Look for the sink to remove
                    count = this.m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1))
                    {
                        sinkHelper = ((_ICommonSuiteServerEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // If it is the one to remove
                        if (((sinkHelper.m_ReceiveMessageErrorDelegate != null) 
                                    && sinkHelper.m_ReceiveMessageErrorDelegate.Equals(handler)))
                        {
                            // Remove it from the list
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1))
                            {
                                // Release so the container won't leak it
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                // Set the Connection point and the list to nothing
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // We are done!!!
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Release the lock
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same scheme as add_ReceiveMessageDebug. The sink carries only the TPL3 delegate.
        /// </summary>
        public void add_ReceiveMessageTPL3(_ICommonSuiteServerEvents_ReceiveMessageTPL3EventHandler handler)
        {
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            int cookie;
            bool lockTaken = false;
            try
            {
                // Lock to make sure that only one thread try to advise
                //   the connection point at any one time
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If it is the first sink to the list
                //   we have to initialize the connection point
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // Create a sink helper
                sinkHelper = new _ICommonSuiteServerEvents_SinkHelper();
                // Advise the connection point container of our sink interface
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // Put the cookie in the sink helper
                sinkHelper.m_dwCookie = cookie;
                // Add the sink helper to the sink helper list
                sinkHelper.m_ReceiveMessageTPL3Delegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches only sinks whose TPL3 delegate equals the handler. Releasing on the last sink
        /// works as in remove_ReceiveMessageDebug.
        /// </summary>
        public void remove_ReceiveMessageTPL3(_ICommonSuiteServerEvents_ReceiveMessageTPL3EventHandler handler)
        {
            int index;
            int count;
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            bool lockTaken = false;
            try
            {
                // Lock to make sure other don't modify 
                //   the list while we are using it
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If we have a sink list
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Look for the sink to remove
                    count = this.m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1))
                    {
                        sinkHelper = ((_ICommonSuiteServerEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // If it is the one to remove
                        if (((sinkHelper.m_ReceiveMessageTPL3Delegate != null) 
                                    && sinkHelper.m_ReceiveMessageTPL3Delegate.Equals(handler)))
                        {
                            // Remove it from the list
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1))
                            {
                                // Release so the container won't leak it
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                // Set the Connection point and the list to nothing
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // We are done!!!
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Release the lock
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Same scheme as add_ReceiveMessageDebug. The sink carries only the HTML delegate.
        /// </summary>
        public void add_ReceiveMessageHTML(_ICommonSuiteServerEvents_ReceiveMessageHTMLEventHandler handler)
        {
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            int cookie;
            bool lockTaken = false;
            try
            {
                // Lock to make sure that only one thread try to advise
                //   the connection point at any one time
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If it is the first sink to the list
                //   we have to initialize the connection point
                if ((this.m_ConnectionPoint == null))
                {
                    this.Init();
                }
                // Create a sink helper
                sinkHelper = new _ICommonSuiteServerEvents_SinkHelper();
                // Advise the connection point container of our sink interface
                this.m_ConnectionPoint.Advise(sinkHelper, out cookie);
                // Put the cookie in the sink helper
                sinkHelper.m_dwCookie = cookie;
                // Add the sink helper to the sink helper list
                sinkHelper.m_ReceiveMessageHTMLDelegate = handler;
                this.m_aEventSinkHelpers.Add(sinkHelper);
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        /// <summary>
        /// Matches only sinks whose HTML delegate equals the handler. Releasing on the last sink
        /// works as in remove_ReceiveMessageDebug.
        /// </summary>
        public void remove_ReceiveMessageHTML(_ICommonSuiteServerEvents_ReceiveMessageHTMLEventHandler handler)
        {
            int index;
            int count;
            _ICommonSuiteServerEvents_SinkHelper sinkHelper;
            bool lockTaken = false;
            try
            {
                // Lock to make sure other don't modify 
                //   the list while we are using it
                System.Threading.Monitor.Enter(this, ref lockTaken);
                // If we have a sink list
                if ((this.m_aEventSinkHelpers != null))
                {
                    // Look for the sink to remove
                    count = this.m_aEventSinkHelpers.Count;
                    for (index = 0; (index < count); index = (index + 1))
                    {
                        sinkHelper = ((_ICommonSuiteServerEvents_SinkHelper)(this.m_aEventSinkHelpers[index]));
                        // If it is the one to remove
                        if (((sinkHelper.m_ReceiveMessageHTMLDelegate != null) 
                                    && sinkHelper.m_ReceiveMessageHTMLDelegate.Equals(handler)))
                        {
                            // Remove it from the list
                            this.m_aEventSinkHelpers.RemoveAt(index);
                            // Unadvise
                            this.m_ConnectionPoint.Unadvise(sinkHelper.m_dwCookie);
                            if ((count == 1))
                            {
                                // Release so the container won't leak it
                                System.Runtime.InteropServices.Marshal.ReleaseComObject(this.m_ConnectionPoint);
                                // Set the Connection point and the list to nothing
                                this.m_ConnectionPoint = null;
                                this.m_aEventSinkHelpers = null;
                            }
                            // We are done!!!
                            break;
                        }
                    }
                }
            }
            finally
            {
                // Release the lock
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(this);
                }
            }
        }

        public _ICommonSuiteServerEvents_EventProvider(object connectionPointContainer)
        {
            // A non-null object that lacks IConnectionPointContainer throws InvalidCastException
            // here. A null one passes and fails only at the first add, when Init uses it.
            this.m_ConnectionPointContainer = ((System.Runtime.InteropServices.ComTypes.IConnectionPointContainer)(connectionPointContainer));
        }

        public void Dispose()
        {
            // If Cleanup throws, SuppressFinalize is skipped and the object stays registered for
            // finalization.
            this.Cleanup();
            System.GC.SuppressFinalize(this);
        }
    }
}
