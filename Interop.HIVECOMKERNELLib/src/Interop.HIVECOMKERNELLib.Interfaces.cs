/*
 * Declares the managed views of a COM component's two interfaces, plus delegates that mirror its
 * outgoing calls. Managed code calls out through IHKernel, whose strings travel as BSTRs and whose
 * object parameters travel as VARIANTs. Calls back in arrive through _IHKernelEvents by dispatch
 * ID only. Each of the seven delegates repeats, parameter for parameter, the _IHKernelEvents
 * method of the same suffix. No member has a body: the runtime forwards every call to the COM
 * object behind the reference.
 */
namespace HIVECOMKERNELLib
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Flagged dual, so each method can be reached both by vtable slot and through IDispatch. With
    /// ComImport the vtable slot follows declaration order, so moving, adding or removing a member
    /// shifts every later slot and sends calls to the wrong native method; the DispId values cover
    /// only the late-bound path.
    /// </summary>
    [ComImport, Guid("2019F18F-0A93-4FBD-9A01-E8923D4D9092"), TypeLibType((TypeLibTypeFlags.FDispatchable | TypeLibTypeFlags.FDual))]
    public interface IHKernel
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void LoadTestDLL([MarshalAs(UnmanagedType.BStr)] string DLLName, [MarshalAs(UnmanagedType.BStr)] ref string ListOfTests);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void RunTest([MarshalAs(UnmanagedType.BStr)] string strTestName, [MarshalAs(UnmanagedType.Struct)] ref object arrayParam, [MarshalAs(UnmanagedType.Struct)] ref object TestDetails);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void GetAllParamInfo([MarshalAs(UnmanagedType.BStr)] string strTestName, [MarshalAs(UnmanagedType.Struct)] ref object arrayParam);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void GetResultsParamInfo([MarshalAs(UnmanagedType.Struct)] ref object arrayParam);
        [DispId(5), MethodImpl(MethodImplOptions.InternalCall)]
        void UnloadTestDLL([MarshalAs(UnmanagedType.BStr)] string DLLName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(6)]
        void SetTreeName([MarshalAs(UnmanagedType.BStr)] string TestTreeName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(7)]
        void StopTest();
        [DispId(8), MethodImpl(MethodImplOptions.InternalCall)]
        void LoadTestDLLEx([MarshalAs(UnmanagedType.BStr)] string DLLName, [MarshalAs(UnmanagedType.BStr)] ref string ListOfTests, [MarshalAs(UnmanagedType.BStr)] ref string ListOfTestsToBeShown);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(9)]
        void GetTestDescription([MarshalAs(UnmanagedType.BStr)] string TestName, [MarshalAs(UnmanagedType.BStr)] ref string TestDesc);
        [DispId(10), MethodImpl(MethodImplOptions.InternalCall)]
        void SendGlobalVariable([MarshalAs(UnmanagedType.BStr)] string gvName, [MarshalAs(UnmanagedType.BStr)] string gvValue);
        [DispId(11), MethodImpl(MethodImplOptions.InternalCall)]
        void SendGlobalVariables([MarshalAs(UnmanagedType.Struct)] ref object gvNames, [MarshalAs(UnmanagedType.Struct)] ref object gvValues, int size);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(12)]
        void IsInAutomation(int IsInAutomation);
        [DispId(13), MethodImpl(MethodImplOptions.InternalCall)]
        void TraceLogs(int enableTrace);
        [DispId(14), MethodImpl(MethodImplOptions.InternalCall)]
        void EnableSUITEOutParam(int enable);
        [DispId(15), MethodImpl(MethodImplOptions.InternalCall)]
        void NotifyEventListeners([MarshalAs(UnmanagedType.BStr)] string eventName);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(0x10)]
        void IsSafeToExit(ref int isSafeToExitFlag);
        [DispId(0x11), MethodImpl(MethodImplOptions.InternalCall)]
        void GetTestProperties([MarshalAs(UnmanagedType.BStr)] string strTestName, [MarshalAs(UnmanagedType.Struct)] ref object arrayProperties);
    }

    /// <summary>
    /// Declared IDispatch-only, so callers reach these methods solely through Invoke with the
    /// DispId. Unlike IHKernel, member order here sets no slot, but changing a DispId breaks the
    /// match with the caller.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("4F7EC0D2-7DFC-4B94-B629-4EFE8B571C96"), TypeLibType(TypeLibTypeFlags.FDispatchable)]
    public interface _IHKernelEvents
    {
        [MethodImpl(MethodImplOptions.InternalCall), DispId(1)]
        void TestDone([MarshalAs(UnmanagedType.BStr)] string TestName, int TestResult);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(2)]
        void OnTextOut([MarshalAs(UnmanagedType.BStr)] string WindowCaption, [MarshalAs(UnmanagedType.BStr)] string logText);
        [DispId(3), MethodImpl(MethodImplOptions.InternalCall)]
        void OnPrintMsg([MarshalAs(UnmanagedType.BStr)] string WindowCaption, [MarshalAs(UnmanagedType.BStr)] string sTime, [MarshalAs(UnmanagedType.BStr)] string Filter, [MarshalAs(UnmanagedType.BStr)] string logText);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(4)]
        void OnTPLWindowMsg(int MsgID, [MarshalAs(UnmanagedType.BStr)] string WindowCaption, [MarshalAs(UnmanagedType.BStr)] string param1, [MarshalAs(UnmanagedType.BStr)] string param2, [MarshalAs(UnmanagedType.BStr)] string param3, [MarshalAs(UnmanagedType.BStr)] string param4);
        [MethodImpl(MethodImplOptions.InternalCall), DispId(5)]
        void OnHTMLWindowMsg(int MsgID, [MarshalAs(UnmanagedType.BStr)] string WindowCaption, [MarshalAs(UnmanagedType.BStr)] string TextStr);
        /// <summary>
        /// Takes seven arguments in the order given. Value and both limits arrive as strings, not
        /// numbers, so any numeric use needs parsing.
        /// </summary>
        [DispId(6), MethodImpl(MethodImplOptions.InternalCall)]
        void SetSUITETestParamDetails(int DataInfo, int ID, [MarshalAs(UnmanagedType.BStr)] string ParamName, [MarshalAs(UnmanagedType.BStr)] string Value, [MarshalAs(UnmanagedType.BStr)] string Units, [MarshalAs(UnmanagedType.BStr)] string MinLimit, [MarshalAs(UnmanagedType.BStr)] string MaxLimit);
        [DispId(7), MethodImpl(MethodImplOptions.InternalCall)]
        void OnSetGlobalVariable([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Value);
    }

    /// <summary>
    /// ComVisible(false) keeps this delegate out of what is exported to COM, and the same holds for
    /// each delegate below. Its parameters and BSTR markings match OnHTMLWindowMsg exactly, which a
    /// change to either side must keep.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IHKernelEvents_OnHTMLWindowMsgEventHandler(int MsgID, [MarshalAs(UnmanagedType.BStr)] string WindowCaption, [MarshalAs(UnmanagedType.BStr)] string TextStr);

    [ComVisible(false)]
    public delegate void _IHKernelEvents_OnPrintMsgEventHandler([MarshalAs(UnmanagedType.BStr)] string WindowCaption, [MarshalAs(UnmanagedType.BStr)] string sTime, [MarshalAs(UnmanagedType.BStr)] string Filter, [MarshalAs(UnmanagedType.BStr)] string logText);

    [ComVisible(false)]
    public delegate void _IHKernelEvents_OnSetGlobalVariableEventHandler([MarshalAs(UnmanagedType.BStr)] string Name, [MarshalAs(UnmanagedType.BStr)] string Value);

    [ComVisible(false)]
    public delegate void _IHKernelEvents_OnTPLWindowMsgEventHandler(int MsgID, [MarshalAs(UnmanagedType.BStr)] string WindowCaption, [MarshalAs(UnmanagedType.BStr)] string param1, [MarshalAs(UnmanagedType.BStr)] string param2, [MarshalAs(UnmanagedType.BStr)] string param3, [MarshalAs(UnmanagedType.BStr)] string param4);

    [ComVisible(false)]
    public delegate void _IHKernelEvents_OnTextOutEventHandler([MarshalAs(UnmanagedType.BStr)] string WindowCaption, [MarshalAs(UnmanagedType.BStr)] string logText);

    [ComVisible(false)]
    public delegate void _IHKernelEvents_SetSUITETestParamDetailsEventHandler(int DataInfo, int ID, [MarshalAs(UnmanagedType.BStr)] string ParamName, [MarshalAs(UnmanagedType.BStr)] string Value, [MarshalAs(UnmanagedType.BStr)] string Units, [MarshalAs(UnmanagedType.BStr)] string MinLimit, [MarshalAs(UnmanagedType.BStr)] string MaxLimit);

    /// <summary>
    /// Last of the seven handler types; it pairs with TestDone, taking the name as a BSTR and the
    /// result as an int.
    /// </summary>
    [ComVisible(false)]
    public delegate void _IHKernelEvents_TestDoneEventHandler([MarshalAs(UnmanagedType.BStr)] string TestName, int TestResult);
}
