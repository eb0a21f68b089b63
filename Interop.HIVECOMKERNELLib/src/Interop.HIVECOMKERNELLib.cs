/*
 * Exposes a COM kernel object to managed code and relays the events it raises to managed
 * delegates. HKernelClass declares each kernel operation as an extern method that the runtime
 * forwards to the COM object, matched by dispatch ID, with strings marshalled as BSTRs and object
 * parameters as VARIANTs. When the kernel raises an event on a _IHKernelEvents_SinkHelper
 * instance, the matching method calls the delegate held in the corresponding field. A new sink
 * helper has no delegates and a zero cookie, so any event that arrives before a delegate is
 * assigned is ignored.
 */
using System.Runtime.InteropServices;

namespace HIVECOMKERNELLib
{
    // _IHKernelEvents_SinkHelper
    [ClassInterface(ClassInterfaceType.None)]
    [TypeLibType(TypeLibTypeFlags.FHidden)]
    // ..Events sink helper
    public sealed class _IHKernelEvents_SinkHelper : _IHKernelEvents
    {
        // ..class variables
        #region Sink helper class variables

        public _IHKernelEvents_TestDoneEventHandler
                                                 m_TestDoneDelegate;
        /// <summary>
        /// Each delegate field is public and starts out null, so a subscriber is wired up by
        /// assigning the field directly; one field holds the handler for one event.
        /// </summary>
        public _IHKernelEvents_OnTextOutEventHandler
                                                 m_OnTextOutDelegate;
        public _IHKernelEvents_OnPrintMsgEventHandler
                                                 m_OnPrintMsgDelegate;
        public _IHKernelEvents_OnTPLWindowMsgEventHandler
                                                 m_OnTPLWindowMsgDelegate;
        public _IHKernelEvents_OnHTMLWindowMsgEventHandler
                                                 m_OnHTMLWindowMsgDelegate;
        /// <summary>
        /// The handler stored here receives all seven values of the SetSUITETestParamDetails event
        /// in the order they arrive.
        /// </summary>
        public _IHKernelEvents_SetSUITETestParamDetailsEventHandler
                                                 
                                                 m_SetSUITETestParamDetailsDelegate;
        public _IHKernelEvents_OnSetGlobalVariableEventHandler
                                                 m_OnSetGlobalVariableDelegate;
        
        /// <summary>
        /// Set to zero by the constructor and not otherwise read or changed by this class, so any
        /// other value must be assigned from outside.
        /// </summary>
        public int                                        m_dwCookie;     
      #endregion// Sink helper class variables
        // ..class methods
        #region Sink helper class methods
        
        
       public void TestDone ( string a, int b )
        {
            // A subscriber is optional. If the field is null, the event does nothing and the call
            // returns normally.
            if( m_TestDoneDelegate != null ) m_TestDoneDelegate(a, b);
        }        
       public void OnTextOut ( string a, string b )
        {
            // Both strings are passed on unchanged and in the same order. The same pass-through
            // rule holds for every forwarding method below.
            if( m_OnTextOutDelegate != null ) m_OnTextOutDelegate(a, b);
        }        
       public void OnPrintMsg ( string a, string b, string c, string d )
        {
            // Four strings are forwarded positionally, so a handler must take them in exactly this
            // order.
            if( m_OnPrintMsgDelegate != null ) m_OnPrintMsgDelegate(a, b, c, d);
        }        
       public void OnTPLWindowMsg ( int a, string b, string c, string d, string e, string f )
        {
            // The leading int comes before the five strings, matching the handler's parameter
            // list.
            if( m_OnTPLWindowMsgDelegate != null ) m_OnTPLWindowMsgDelegate(a, b, c, d, e, f);
        }        
       public void OnHTMLWindowMsg ( int a, string b, string c )
        {
            // This is the only event whose int is followed by just two strings.
            if( m_OnHTMLWindowMsgDelegate != null ) m_OnHTMLWindowMsgDelegate(a, b, c);
        }        
       public void SetSUITETestParamDetails ( int a, int b, string c, string d, 
            string e, string f, string g )
        {
            // This event has the longest argument list: two ints and five strings, forwarded in
            // that order.
            if( m_SetSUITETestParamDetailsDelegate != null ) 
                m_SetSUITETestParamDetailsDelegate(a, b, c, d, e, f, g);
        }        
       public void OnSetGlobalVariable ( string a, string b )
        {
            // This is the last forwarding method. Like the others, it does nothing when no handler
            // has been assigned.
            if( m_OnSetGlobalVariableDelegate != null ) m_OnSetGlobalVariableDelegate(a, b);
        }        
     #endregion // Sink helper class methods
       // ..constructors
       #region Sink helper constructor

        internal _IHKernelEvents_SinkHelper ()
        {
          // These assignments repeat the fields' default values. Because the constructor is
          // internal, only code in this assembly can create a sink.
          m_dwCookie = 0;
          m_TestDoneDelegate = null;
          m_OnTextOutDelegate = null;
          m_OnPrintMsgDelegate = null;
          m_OnTPLWindowMsgDelegate = null;
          m_OnHTMLWindowMsgDelegate = null;
          m_SetSUITETestParamDetailsDelegate = null;
          m_OnSetGlobalVariableDelegate = null;
        }
      #endregion // Sink helper constructor
    }    
    #region HKernelClass class

    [ClassInterfaceAttribute(ClassInterfaceType.None)]
    [Guid("F7413577-F70D-4D2E-8B70-B0B1FEFC0860")]
    [TypeLibTypeAttribute(TypeLibTypeFlags.FCanCreate)]
    [ComSourceInterfaces("HIVECOMKERNELLib._IHKernelEvents\0\0")]
    [ComImport]
    public partial class HKernelClass : IHKernel, HKernel, _IHKernelEvents_Event
    {
        #region Public methods

        /// <summary>
        /// The method has no managed body. InternalCall tells the runtime to route the call to the
        /// COM object, where dispatch ID 1 selects the operation. ListOfTests is passed by
        /// reference, so the callee can replace the string.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000001)]
        public virtual extern void LoadTestDLL(
                        [MarshalAs(UnmanagedType.BStr)] string DLLName, 
                        [MarshalAs(UnmanagedType.BStr)] ref string ListOfTests);
        
        /// <summary>
        /// Both object parameters are VARIANTs passed by reference, so the callee can replace
        /// either one. Callers should read the values back after the call.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000002)]
        public virtual extern void RunTest(
                        [MarshalAs(UnmanagedType.BStr)] string strTestName, 
                        [MarshalAs(UnmanagedType.Struct)] ref object arrayParam, 
                        [MarshalAs(UnmanagedType.Struct)] ref object TestDetails);
        
        /// <summary>
        /// The test name is passed in, and arrayParam is a by-reference VARIANT that the callee can
        /// fill.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000003)]
        public virtual extern void GetAllParamInfo(
                        [MarshalAs(UnmanagedType.BStr)] string strTestName, 
                        [MarshalAs(UnmanagedType.Struct)] ref object arrayParam);
        
        /// <summary>
        /// This call takes no test name, only the by-reference VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000004)]
        public virtual extern void GetResultsParamInfo(
                        [MarshalAs(UnmanagedType.Struct)] ref object arrayParam);
        
        /// <summary>
        /// The DLL is named by string, just as in LoadTestDLL.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000005)]
        public virtual extern void UnloadTestDLL(
                        [MarshalAs(UnmanagedType.BStr)] string DLLName);
        
        /// <summary>
        /// The tree name is passed as a single BSTR, with nothing returned.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000006)]
        public virtual extern void SetTreeName(
                        [MarshalAs(UnmanagedType.BStr)] string TestTreeName);
        
        /// <summary>
        /// This call takes no arguments. Dispatch ID 7 alone identifies it.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000007)]
        public virtual extern void StopTest();
        
        /// <summary>
        /// This variant of LoadTestDLL adds a second by-reference string, so the callee can return
        /// two separate lists.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000008)]
        public virtual extern void LoadTestDLLEx(
                        [MarshalAs(UnmanagedType.BStr)] string DLLName, 
                        [MarshalAs(UnmanagedType.BStr)] ref string ListOfTests, 
                        [MarshalAs(UnmanagedType.BStr)] ref string ListOfTestsToBeShown);
        
        /// <summary>
        /// TestDesc is by reference, so the description comes back through the argument rather than
        /// as a return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000009)]
        public virtual extern void GetTestDescription(
                        [MarshalAs(UnmanagedType.BStr)] string TestName, 
                        [MarshalAs(UnmanagedType.BStr)] ref string TestDesc);
        
        /// <summary>
        /// A single name and value pair is passed as two BSTRs, which mirrors the
        /// OnSetGlobalVariable event.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x0000000A)]
        public virtual extern void SendGlobalVariable(
                        [MarshalAs(UnmanagedType.BStr)] string gvName, 
                        [MarshalAs(UnmanagedType.BStr)] string gvValue);
        
        /// <summary>
        /// The names and values travel as two by-reference VARIANTs. The size argument is a plain
        /// int passed beside them, and nothing here checks it against their contents.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x0000000B)]
        public virtual extern void SendGlobalVariables(
                        [MarshalAs(UnmanagedType.Struct)] ref object gvNames, 
                        [MarshalAs(UnmanagedType.Struct)] ref object gvValues, 
                        int size);
        
        /// <summary>
        /// The flag is marshalled as an int, not a bool. The parameter shares the method's name.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x0000000C)]
        public virtual extern void IsInAutomation(
                        int IsInAutomation);
        
        /// <summary>
        /// Tracing is switched by an int argument, passed the same way as in IsInAutomation.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x0000000D)]
        public virtual extern void TraceLogs(
                        int enableTrace);
        
        /// <summary>
        /// This is another int flag, passed by value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x0000000E)]
        public virtual extern void EnableSUITEOutParam(
                        int enable);
        
        /// <summary>
        /// Only the event name crosses the boundary, as a BSTR.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x0000000F)]
        public virtual extern void NotifyEventListeners(
                        [MarshalAs(UnmanagedType.BStr)] string eventName);

        /// <summary>
        /// The flag is passed by reference, so its result comes back in the caller's variable, not
        /// as a return value.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000010)]
        public virtual extern void IsSafeToExit(
            ref int isSafeToExitFlag);

        /// <summary>
        /// This method has the highest dispatch ID, 0x11, which is 17. The properties come back
        /// through the by-reference VARIANT.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImplAttribute(
            System.Runtime.CompilerServices.MethodImplOptions.InternalCall)]
        [DispId(0x00000011)]
        public virtual extern void GetTestProperties(
                        [MarshalAs(UnmanagedType.BStr)] string strTestName, 
                        [MarshalAs(UnmanagedType.Struct)] ref object arrayProperties);
        
        #endregion // Public methods
    }
    #endregion // HKernelClass class
}
