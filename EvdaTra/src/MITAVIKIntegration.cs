/*
 * Runs a scheduler test tree one step at a time for a single device under test, and hands the
 * steps that belong to RF calibration or RF verification subsystems to a native suite test manager
 * instead of the scheduler. Initialize loads up to two applications into one shared native
 * interface, and RegisterCallBack routes native event messages to the UI. DoWork then drives the
 * tree: it waits until the tree is waiting, inspects the next step, and either lets the scheduler
 * run it or rebuilds it as a native test with its parameters, executes it and reports the outcome
 * back. Configuration arrives through public fields set before DoWork, and values such as serial
 * number, DUT index and timeouts are copied into both scheduler globals and native environment
 * variables. Native pass/fail results accumulate into status flags exposed to the tree as globals,
 * and the native test databases are cleared after each completed run and in the finalizer.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using System.Threading;
using System.IO;

namespace EvdaTra
{
    /// <summary>
    /// Each instance drives one device under test, identified by m_DUT_Index, while the native
    /// interface handle g_iSTM is static and so shared by every instance in the process.
    /// </summary>
    public class MITAVIKIntegration
    {
        #region Enums

        /// <summary>
        /// DoWork compares these numbers with the integers returned by the tree's
        /// GetExecutionStatus and passes Passed and Failed to SetNextTestResult, so the values must
        /// stay as they are: Unknown 0, Passed 1, Failed 2, Executing 4 and Waiting 5, since
        /// Waiting follows the explicit 4.
        /// </summary>
        public enum ExecutionStatus
        {
            Unknown = 0,
            Passed,
            Failed,
            Executing = 4,
            Waiting
        };

        /// <summary>
        /// NotSet through Exception take the values 0 to 3.
        /// </summary>
        public enum TestStatus
        {
            NotSet = 0,
            Passed,
            Failed,
            Exception
        }
        /// <summary>
        /// Selects the HTML window for type-5 event messages in EventHandler; DoWork sets it just
        /// before each native execution, so results sent during that test land in the matching
        /// window.
        /// </summary>
        public enum TestServerActivity
        {
            RFCAL = 0,
            RFVERIFY
        }
        #endregion

        #region Declarations

        //Members for Configurations.
        public MainForm ui;
        /// <summary>
        /// Passed as the Voltage Level parameter of the power-on test in PowerOff; native
        /// parameters are text, so it stays a string.
        /// </summary>
        public string Voltage = "3.7";
        /// <summary>
        /// Passed as the Current Limit parameter of the power-on test; the power-off test sends no
        /// current limit.
        /// </summary>
        public string CurrentLimit = "4.5";

        /// <summary>
        /// When true, DoWork neither adds nor executes native tests, so each test-server step is
        /// reported to the tree as passed without running.
        /// </summary>
        public bool SimulationMode = false;

        /// <summary>
        /// Holds the delegate that RegisterCallBack hands to native code; as a field it stays
        /// reachable for the garbage collector as long as this object does, which matters because
        /// native code may call it at any later time.
        /// </summary>
        private evt_handler m_evt_handler = null;
        /// <summary>
        /// Set by Initialize only when a non-empty RF calibration path names an existing file;
        /// PowerOff, DoWork's setup and cleanup, and the finalizer check it before using
        /// g_RFCAL_assemblyInfo.
        /// </summary>
        private bool m_bUseRFCAL = false;
        /// <summary>
        /// Same rule for the RF verification path, guarding use of g_RFVERIFY_assemblyInfo.
        /// </summary>
        private bool m_bUseRFVerify = false;
        /// <summary>
        /// Written by DoWork before each native execution and read by EventHandler when native code
        /// calls back.
        /// </summary>
        private TestServerActivity currentActivity;

        /// <summary>
        /// Sent to both applications as the SN environment variable at the start of every DoWork
        /// run.
        /// </summary>
        public String UUTID = "UUTID";
        /// <summary>
        /// DoWork clears it on entry and checks it only when the tree is waiting between steps, so
        /// a running step completes before the stop; after an abort the loop exits and the flag is
        /// reset.
        /// </summary>
        public bool m_Abort = false;
        
        /// <summary>
        /// Starts at 1 and is ANDed with each RFCal execution result, so it stays 1 only while
        /// every result has bit 0 set; DoWork exposes it as RFCAL_STATUS and does not reset it, so
        /// a 0 persists across later runs of the same instance.
        /// </summary>
        private int rfcal_test_status = 1;
        /// <summary>
        /// Same accumulation for RF verification and QSEQ steps, exposed as RFVERIFY_STATUS.
        /// </summary>
        private int rfverify_test_status = 1;
        /// <summary>
        /// Identifies this device in every UI call and is sent to the scheduler and both
        /// applications as DUT_INDEX; it also suffixes the ConfigDatabasePath key.
        /// </summary>
        public int m_DUT_Index = 1;

        //added to support QSPR+
        public bool IgnoreRFCalFailure = false;

        //Scheduler member variables.
        QC.QSPRSchedulerWrapper.QSPRScheduler scheduler;
        //this XTT will actually contains the calls to the modem test server
        public String XTT = "";
        /// <summary>
        /// Opened from XTT at the start of each DoWork run and stepped through interactively.
        /// </summary>
        private QC.QSPRSchedulerWrapper.QSPRTestTree tree;

        //STM member variables.
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct stm_assembly_info
        {
            /// <summary>
            /// The native layout is a 4-byte int followed by two 512-byte ANSI character buffers,
            /// since ArraySubType I1 marshals each char as one byte. Managed code never sets these
            /// fields: stm_create_application fills the struct through its ref parameter, and later
            /// calls pass it back by ref to select that application.
            /// </summary>
            private int index;
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = 512)]
            private char[] name;
            [MarshalAs(UnmanagedType.ByValArray, ArraySubType = UnmanagedType.I1, SizeConst = 512)]
            private char[] fileAndPath;
        }

        /// <summary>
        /// Returns the handle that every other stm_ call takes as iface; Initialize creates it once
        /// and the finalizer releases it.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr stm_create_suite_manager_interface();
        [DllImport("SuiteTestManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_release_suite_manager_interface(ref IntPtr iface);
        /// <summary>
        /// Returns 0 on failure, which makes Initialize stop; the name registered here is the one
        /// passed to stm_create_application right after.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int stm_add_reference_assembly(IntPtr iface, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string fileAndPath);
        /// <summary>
        /// Fills the assembly info through its ref parameter; that struct then selects the
        /// application in every later call. Returns 0 on failure.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern int stm_create_application(IntPtr iface, [MarshalAs(UnmanagedType.LPStr)] string name, ref stm_assembly_info info);
        /// <summary>
        /// Called from the finalizer after each application's test database is cleared.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_clear_assembly_tbl(IntPtr iface);

        /// <summary>
        /// Station, equipment and RF net-loss configuration entries, each scoped to one application
        /// through its assembly info.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_add_station_config_item(IntPtr iface, ref stm_assembly_info asmInfo, Int32 itemGroup, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string value);
        [DllImport("SuiteTestManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_clear_station_config(IntPtr iface, ref stm_assembly_info asmInfo);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_add_gpib_equip_config_item(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string identifier, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string pad, [MarshalAs(UnmanagedType.LPStr)] string sad, [MarshalAs(UnmanagedType.LPStr)] string options);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_add_visa_equip_config_item(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string identifier, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string address, [MarshalAs(UnmanagedType.LPStr)] string options);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_add_ip_equip_config_item(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string identifier, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string instrument, [MarshalAs(UnmanagedType.LPStr)] string address, [MarshalAs(UnmanagedType.LPStr)] string options);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_add_rs232_equip_config_item(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string identifier, [MarshalAs(UnmanagedType.LPStr)] string name, [MarshalAs(UnmanagedType.LPStr)] string type, [MarshalAs(UnmanagedType.LPStr)] string comport, [MarshalAs(UnmanagedType.LPStr)] string options);
        [DllImport("SuiteTestManager.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_clear_equip_config(IntPtr iface, ref stm_assembly_info asmInfo);

        /// <summary>
        /// Log requests return text through a ref string marshaled as an ANSI string.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_request_single_test_log(IntPtr iface, ref stm_assembly_info asmInfo, Int32 mode, [MarshalAs(UnmanagedType.LPStr)] ref string value);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_request_test_log_id(IntPtr iface, ref stm_assembly_info asmInfo, Int32 mode, Int32 testId, [MarshalAs(UnmanagedType.LPStr)] ref string value);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_request_test_log_name(IntPtr iface, ref stm_assembly_info asmInfo, Int32 mode, [MarshalAs(UnmanagedType.LPStr)] string testName, [MarshalAs(UnmanagedType.LPStr)] ref string value);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_request_complete_test_log(IntPtr iface, ref stm_assembly_info asmInfo, Int32 mode, [MarshalAs(UnmanagedType.LPStr)] ref string value);

        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_load_single_rf_net_loss(IntPtr iface, ref stm_assembly_info asmInfo, double freqMhz, double lossDb);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_load_multiple_rf_net_loss(IntPtr iface, ref stm_assembly_info asmInfo, Int32 path, double freqMhz, double lossDb);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_clear_rf_net_loss(IntPtr iface, ref stm_assembly_info asmInfo);

        /// <summary>
        /// DoWork passes RFCAL_XTT or RFVERIFY_XTT as the log file name of the matching
        /// application.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_set_log_filename(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string name);
        /// <summary>
        /// Per-application key/value store that DoWork and PowerOff use to pass the serial number,
        /// DUT index, timeouts, database path and sequence file path to native tests.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_set_environment_var(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string key, [MarshalAs(UnmanagedType.LPStr)] string value);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern IntPtr stm_get_environment_var(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string key);
        //
        // Registering the standard callback function is optional.
        // This will allow the DLL to fulfill its Systems Event interface requirement.
        //
        // Example:
        //	void CALLBACK cb_func(void* context, int type, char* msg);
        // stm_register_system_event_handler(iface, &asmInfo, cb_func);
        //
        [UnmanagedFunctionPointer(CallingConvention.Cdecl)]
        public delegate void evt_handler(System.IntPtr context, int type, [MarshalAs(UnmanagedType.LPStr)] string msg);

        /// <summary>
        /// The context pointer comes back unchanged as the callback's first argument;
        /// RegisterCallBack passes a GCHandle to this object so the static EventHandler can find
        /// its instance.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_register_system_event_handler(IntPtr iface, ref stm_assembly_info asmInfo, IntPtr context, [MarshalAs(UnmanagedType.FunctionPtr)]evt_handler functionCallback);

        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 stm_execute(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string testname, [MarshalAs(UnmanagedType.LPStr)] string realname, [MarshalAs(UnmanagedType.LPStr)] ref string arrParamKeys, Int32 keysCount, [MarshalAs(UnmanagedType.LPStr)] ref string arrParamValues, Int32 valuesCount);

        /// <summary>
        /// Drops the tests added with stm_add_test for that application; DoWork calls it after a
        /// completed run and the finalizer before release.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_clear_test_db(IntPtr iface, ref stm_assembly_info asmInfo);
        /// <summary>
        /// Returns the id that stm_add_parameter and stm_execute_test_id take for the new test;
        /// testName is the step name from the tree, realName is either the step's RealName or a
        /// fixed name such as RFCal_InitPowerSupply or QSEQStartQSEQSession.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 stm_add_test(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string testName, [MarshalAs(UnmanagedType.LPStr)] string realName);

        /// <summary>
        /// Every value is text; PowerOff passes empty strings for limits and mode, while DoWork
        /// copies all five from the tree step's parameters.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_add_parameter(IntPtr iface, ref stm_assembly_info asmInfo, Int32 testId, [MarshalAs(UnmanagedType.LPStr)] string parameterName, [MarshalAs(UnmanagedType.LPStr)] string parameterValue, [MarshalAs(UnmanagedType.LPStr)] string upperlimit, [MarshalAs(UnmanagedType.LPStr)] string lowerlimit, [MarshalAs(UnmanagedType.LPStr)] string paramMode);

        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern void stm_get_test_list(IntPtr iface, ref stm_assembly_info asmInfo, Int32 verbose, [MarshalAs(UnmanagedType.LPStr)] ref string arrTestList, ref Int32 count);

        /// <summary>
        /// DoWork treats a return of 1 as pass and any other value as fail; the raw value is also
        /// ANDed into the status flags.
        /// </summary>
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 stm_execute_test_id(IntPtr iface, ref stm_assembly_info asmInfo, Int32 testId);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 stm_execute_all(IntPtr iface, ref stm_assembly_info asmInfo);
        [DllImport("SuiteTestManager.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 stm_execute_test_name(IntPtr iface, ref stm_assembly_info asmInfo, [MarshalAs(UnmanagedType.LPStr)] string testName);

        /// <summary>
        /// Static, so one native interface serves all instances; Initialize creates it only while
        /// it is still IntPtr.Zero.
        /// </summary>
        static public IntPtr g_iSTM = IntPtr.Zero;
        /// <summary>
        /// Filled by stm_create_application in Initialize and then passed by ref to every call that
        /// targets the RF calibration application, so it must not be reassigned afterwards.
        /// </summary>
        stm_assembly_info g_RFCAL_assemblyInfo;
        /// <summary>
        /// Same for the RF verification application, registered under the name MM.
        /// </summary>
        stm_assembly_info g_RFVERIFY_assemblyInfo;

        //config parameters that are passed from UI to this class.
        public string COM_Port = "";
        /// <summary>
        /// Used only when non-empty and the file exists; DoWork then also sends it and the timing
        /// values to both applications.
        /// </summary>
        public string Multiplex_Manager_Config_File = "";
        /// <summary>
        /// Handed to stm_set_log_filename for the RF calibration application in DoWork.
        /// </summary>
        public string RFCAL_XTT = "";
        /// <summary>
        /// Handed to stm_set_log_filename for the RF verification application in DoWork.
        /// </summary>
        public string RFVERIFY_XTT = "";
        /// <summary>
        /// Sent as text to the scheduler's XTT_TIMEOUT global and, in multiplex mode, to both
        /// applications.
        /// </summary>
        public string XTT_TIMEOUT = "100";
        /// <summary>
        /// Sent only in multiplex mode, as the XTT_TIMEOUT_OFFSET environment variable.
        /// </summary>
        public string XTT_TIMEOUT_OFFSET = "5";
        /// <summary>
        /// Shared only when non-empty, under ConfigDatabasePath plus the DUT index, for example
        /// ConfigDatabasePath2 for DUT 2.
        /// </summary>
        public string DataBasePath = "";
        #endregion

        #region Functions

        /// <summary>
        /// Creates the scheduler and routes its debug output to the UI before any tree is opened;
        /// native setup waits for Initialize.
        /// </summary>
        public MITAVIKIntegration()
        {
            scheduler = new QC.QSPRSchedulerWrapper.QSPRScheduler();
            scheduler.OnDebugMessage += new QC.QSPRSchedulerWrapper.QSPRScheduler.OnDebugMessageEventHandler(scheduler_OnDebugMessage);
        }

        /// <summary>
        /// Routes by window name: Debug, Log and Error go to the matching UI window for this DUT,
        /// any other name is dropped, as is everything while ui is null; traceLevel and NoEndOfLine
        /// are ignored.
        /// </summary>
        private void scheduler_OnDebugMessage(string strWin, string strText, int traceLevel, Boolean NoEndOfLine)
        {
            if (strWin == "Debug" && ui != null)
            {
                //Add the text to our debug log.
                ui.WriteLine(m_DUT_Index, MainForm.TargetWindow.DEBUG, strText);
            }

            if (strWin == "Log" && ui != null)
            {
                //Remember that this is a subset of the information
                //sent to the Debug window and includes test start/stop
                //times etc.  Not something I would normally include in
                //the log.  We'll use this window for the XTT execution
                //log though.
                ui.WriteLine(m_DUT_Index, MainForm.TargetWindow.LOG, strText);
            }

            if (strWin == "Error" && ui != null)
            {
                //Add the text to our error log.
                ui.WriteLine(m_DUT_Index, MainForm.TargetWindow.ERROR, strText);
            }
        }
        /// <summary>
        /// Clears the test databases of the applications in use, then the assembly table, then
        /// releases the shared handle, which the release call takes by ref.
        /// </summary>
        ~MITAVIKIntegration()
        {
            if (m_bUseRFCAL)
                stm_clear_test_db(g_iSTM, ref g_RFCAL_assemblyInfo);
            if (m_bUseRFVerify)
                stm_clear_test_db(g_iSTM, ref g_RFVERIFY_assemblyInfo);
            stm_clear_assembly_tbl(g_iSTM);
            stm_release_suite_manager_interface(ref g_iSTM);
        }

        /// <summary>
        /// Must run before RegisterCallBack and DoWork. An empty or missing path leaves that
        /// application unused while the other can still be set up.
        /// </summary>
        public void Initialize(string RFCalPath, string RFVerifyPath)
        {
            // The length check comes first, so an empty path never reaches File.Exists; a null
            // path throws here.
            if (RFCalPath.Length > 0 && File.Exists(RFCalPath))
                m_bUseRFCAL = true;
            if (RFVerifyPath.Length > 0 && File.Exists(RFVerifyPath))
                m_bUseRFVerify = true;

            string strRFVerifyDLLPath = "";
            string strRFCalDLLPath = "";

            //append the two dll directories to system path.
            if (m_bUseRFCAL)
            {
                // Appends the assembly's directory to this process's PATH so the native loader can
                // find libraries beside it; earlier PATH entries still take precedence, and each
                // call appends again.
                strRFCalDLLPath = Path.GetDirectoryName(RFCalPath);
                System.Environment.SetEnvironmentVariable("PATH", System.Environment.GetEnvironmentVariable("PATH") + ";" + strRFCalDLLPath);
            }
            if (m_bUseRFVerify)
            {
                strRFVerifyDLLPath = Path.GetDirectoryName(RFVerifyPath);
                System.Environment.SetEnvironmentVariable("PATH", System.Environment.GetEnvironmentVariable("PATH") + ";" + strRFVerifyDLLPath);
            }

            // Reuses an interface already created by another instance.
            if (g_iSTM == IntPtr.Zero)
                g_iSTM = stm_create_suite_manager_interface();

            if (m_bUseRFCAL)
            {
                // Each failure returns at once, before later applications are added and before
                // m_evt_handler is assigned.
                if (stm_add_reference_assembly(g_iSTM, "RFCAL", RFCalPath) == 0)
                    return;
                if (stm_create_application(g_iSTM, "RFCAL", ref g_RFCAL_assemblyInfo) == 0)
                {
                    MessageBox.Show("Failed to create app!");
                    return;
                }
            }

            if (m_bUseRFVerify)
            {
                // The verification application is registered under the name MM, which differs from
                // its flag and field names.
                if (stm_add_reference_assembly(g_iSTM, "MM", RFVerifyPath) == 0)
                    return;
                if (stm_create_application(g_iSTM, "MM", ref g_RFVERIFY_assemblyInfo) == 0)
                    return;
            }

            // Assigned last, from the static EventHandler; RegisterCallBack hands this field to
            // native code.
            m_evt_handler = EventHandler;
        }

        /// <summary>
        /// Call after Initialize, since it needs the filled assembly infos and m_evt_handler.
        /// Registers the same handler and context with each application in use.
        /// </summary>
        public void RegisterCallBack()
        {
            // A normal GCHandle keeps this object alive and gives native code a pointer that stays
            // valid even if the collector moves the object.
            GCHandle gch = GCHandle.Alloc(this);
            IntPtr myIntPtr = GCHandle.ToIntPtr(gch);

            if (m_bUseRFVerify)
            {
                stm_register_system_event_handler(g_iSTM, ref g_RFVERIFY_assemblyInfo, myIntPtr, m_evt_handler);
            }
            if (m_bUseRFCAL)
            {
                stm_register_system_event_handler(g_iSTM, ref g_RFCAL_assemblyInfo, myIntPtr, m_evt_handler);
            }
        }

        /// <summary>
        /// Called from native code: it recovers the instance from the GCHandle passed as context
        /// and routes by message type, 1 to debug, 2 to log, 3 to error, 4 to TPL and 5 to HTML
        /// results; any other type is ignored.
        /// </summary>
        private static void EventHandler(System.IntPtr context, int type, string msg)
        {
            GCHandle gch = GCHandle.FromIntPtr(context);
            MITAVIKIntegration mitavik = (MITAVIKIntegration)gch.Target;
            switch (type)
            {
                case 1:
                    mitavik.ui.WriteLine(mitavik.m_DUT_Index, MainForm.TargetWindow.DEBUG, msg);
                    break;
                case 2:
                    mitavik.ui.WriteLine(mitavik.m_DUT_Index,MainForm.TargetWindow.LOG, msg);
                    break;
                case 3:
                    mitavik.ui.WriteLine(mitavik.m_DUT_Index,MainForm.TargetWindow.ERROR, msg);
                    break;
                case 4:
                    mitavik.ui.WriteLine(mitavik.m_DUT_Index, MainForm.TargetWindow.TPL, msg);
                    break;
                case 5:
                    // HTML results go to the RF calibration window when the last native execution
                    // started was an RFCal step, otherwise to the verification window, for example
                    // after a QSEQ step.
                    if (mitavik.currentActivity == TestServerActivity.RFCAL)
                        mitavik.ui.WriteLine(mitavik.m_DUT_Index, MainForm.TargetWindow.RFCAL_HTML, msg);
                    else
                        mitavik.ui.WriteLine(mitavik.m_DUT_Index, MainForm.TargetWindow.RFVERIFY_HTML, msg);
                    break;
            }
        }

        /// <summary>
        /// Runs a one-off RF calibration test named RFCal_InitPowerSupply: true turns the supply
        /// off with method 0 and voltage 0, false turns it on with method 1, Voltage, CurrentLimit
        /// and output state 1. Nothing runs unless RF calibration is in use.
        /// </summary>
        public void PowerOff(bool onOff)
        {
            if (m_bUseRFCAL)
            {
                //Application Reference and connfig data needs to be set on STM interface before this test executed.
                stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "DUT_INDEX", m_DUT_Index.ToString());

                //Add test
                int tid = 0;
                // Each call adds a new test to the RF calibration test database, where it stays
                // until DoWork or the finalizer clears that database.
                if (onOff) //power off
                {
                    tid = stm_add_test(g_iSTM, ref g_RFCAL_assemblyInfo, "Power off", "RFCal_InitPowerSupply");
                    stm_add_parameter(g_iSTM, ref g_RFCAL_assemblyInfo, tid, "Phone Poweroff Method", "0", "", "", "");
                    stm_add_parameter(g_iSTM, ref g_RFCAL_assemblyInfo, tid, "Voltage Level", "0", "", "", "");
                    //Execute by test ID.
                    stm_execute_test_id(g_iSTM, ref g_RFCAL_assemblyInfo, tid); 
                }
                else //power on
                {
                    tid = stm_add_test(g_iSTM, ref g_RFCAL_assemblyInfo, "Power on", "RFCal_InitPowerSupply");
                    stm_add_parameter(g_iSTM, ref g_RFCAL_assemblyInfo, tid, "Phone Poweroff Method", "1", "", "", "");
                    stm_add_parameter(g_iSTM, ref g_RFCAL_assemblyInfo, tid, "Voltage Level", Voltage, "", "", "");
                    stm_add_parameter(g_iSTM, ref g_RFCAL_assemblyInfo, tid, "Current Limit", CurrentLimit, "", "", "");
                    stm_add_parameter(g_iSTM, ref g_RFCAL_assemblyInfo, tid, "Output state", "1", "", "", "");

                    //Execute by test ID.
                    stm_execute_test_id(g_iSTM, ref g_RFCAL_assemblyInfo, tid);
                }
            }
            else
            {
                MessageBox.Show("Power supply can't be setup because RFCal Test Server is in use!");
            }
        }

        /// <summary>
        /// Lets the catch blocks below receive exceptions that signal corrupted process state, such
        /// as access violations raised inside native code, which .NET Framework otherwise does not
        /// deliver to managed catch blocks.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        public void DoWork()
        {
            try
            {
                // Cleared first so an abort request left from a previous run doesn't stop this one
                // at once.
                m_Abort = false;
                // Interactive mode lets this loop inspect each step before it runs and decide who
                // runs it, reporting the outcome back with SetNextTestResult.
                tree = scheduler.OpenXTT(XTT);
                tree.RunTreeInteractive();

                //Set the scheduler initial state.
                scheduler.SetGlobalVariable("RunByTestServer", "1");
                // Mirrors into scheduler globals the configuration that the native applications
                // receive through environment variables below.
                scheduler.SetGlobalVariable("DUT_INDEX", m_DUT_Index.ToString());
                scheduler.SetGlobalVariable("COMPORT_AT_START", COM_Port.ToString());
                scheduler.SetGlobalVariable("XTT_TIMEOUT", XTT_TIMEOUT);
                scheduler.SetGlobalVariable("MULTIPLEX_MANAGER_CONFIG_FILE", Multiplex_Manager_Config_File);
                scheduler.SetGlobalVariable("XTT_PATH_PASSED_TO_TEST_SERVER", XTT);

                ui.ClearTestStatusMessage(m_DUT_Index);
                ui.SetTestTime(m_DUT_Index,"");
                // Remembers which interface ran the last step for the status message; it starts as
                // RFCAL.
                MainForm.TestInterface currentInterface = MainForm.TestInterface.RFCAL;
                // elapsedTime is restarted per step and times the status message;
                // elapsedTimeGlobal runs for the whole tree and gives the total shown at the end.
                Stopwatch elapsedTime = Stopwatch.StartNew();
                Stopwatch elapsedTimeGlobal = Stopwatch.StartNew();

                // For DUT 2 this yields ConfigDatabasePath2.
                string pDBKey = "ConfigDatabasePath" + m_DUT_Index.ToString();

                //Share the value with STM interface
                if (m_bUseRFCAL)
                {
                    // The serial number is re-sent on every run, so a UUTID changed between runs
                    // reaches the applications.
                    stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "SN", this.UUTID);
                    if (!String.IsNullOrEmpty(DataBasePath))
                        stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, pDBKey, DataBasePath);
                }
                if (m_bUseRFVerify)
                {
                    stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, "SN", this.UUTID);
                    if (!String.IsNullOrEmpty(DataBasePath))
                        stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, pDBKey, DataBasePath);
                }
                
                //if there is a Multiplex_Manager_Config_File define, we need to switch to using Multiplex Manager.
                if (Multiplex_Manager_Config_File.Length > 0 && File.Exists(Multiplex_Manager_Config_File))
                {
                    // Multiplex mode repeats DUT_INDEX under a second key, Multi_DUT_Index, and
                    // adds the COM port and both timeout values; without an existing file none of
                    // these environment variables is set here.
                    if (m_bUseRFCAL)
                    {
                        stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "MULTIPLEX_MANAGER_CONFIG_FILE", Multiplex_Manager_Config_File);
                        stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "DUT_INDEX", m_DUT_Index.ToString());
                        stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "Multi_DUT_Index", m_DUT_Index.ToString());
                        stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "COMPORT_AT_START", COM_Port.ToString());
                        stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "XTT_TIMEOUT", XTT_TIMEOUT);
                        stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "XTT_TIMEOUT_OFFSET", XTT_TIMEOUT_OFFSET);
                        if (!String.IsNullOrEmpty(DataBasePath))
                            stm_set_environment_var(g_iSTM, ref g_RFCAL_assemblyInfo, "ConfigDatabasePath" + m_DUT_Index.ToString(), DataBasePath);
                    }
                    if (m_bUseRFVerify)
                    {
                        stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, "MULTIPLEX_MANAGER_CONFIG_FILE", Multiplex_Manager_Config_File);
                        stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, "DUT_INDEX", m_DUT_Index.ToString());
                        stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, "Multi_DUT_Index", m_DUT_Index.ToString());
                        stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, "COMPORT_AT_START", COM_Port.ToString());
                        stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, "XTT_TIMEOUT", XTT_TIMEOUT);
                        stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, "XTT_TIMEOUT_OFFSET", XTT_TIMEOUT_OFFSET);
                        if (!String.IsNullOrEmpty(DataBasePath))
                            stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo, "ConfigDatabasePath" + m_DUT_Index.ToString(), DataBasePath);
                    }

                }

                if (m_bUseRFCAL)
                {
                    stm_set_log_filename(g_iSTM, ref g_RFCAL_assemblyInfo, RFCAL_XTT);
                }
                if (m_bUseRFVerify)
                {
                    stm_set_log_filename(g_iSTM, ref g_RFVERIFY_assemblyInfo, RFVERIFY_XTT);
                }

                //QSEQ Subsystem only loads the primary sequence during LoadDeviceConfig() function, so we must inject the
                //new sequence during the scheduler. The FS should provide us with the name of the XML file to inject (the
                //following path) via a test server API. Currently, it's using a global variable that needs to be accessible
                //from the scheduler.
                string sQSEQ_Subsys = "QSEQ_DOTNETTest";
                // A step goes to the native test server when its DLLName contains any of these
                // three names; matching is by substring.
                string sTorlalioMode_Subsys = "SubSysMultiMode_NET.dll";   //1st one is for Torlalio's existing builds.
                string sTorlalioRFCal_Subsys = "SubSysRFCal_NET.dll";//Subsys for Calibration use.

                // Step through the tree.
                int test_result = tree.GetExecutionStatus();
                // Each pass handles at most one step; the loop exits when the tree reports Passed
                // or Failed, on abort, or when no next step exists and the tree has ended.
                while (test_result != (int)ExecutionStatus.Passed && test_result != (int)ExecutionStatus.Failed)
                {
                    // Polls every 10 ms until the scheduler is Waiting for the caller to act on
                    // the next step, or the tree has ended (after its last step it ends without
                    // passing through Waiting). There is no timeout.
                    while (test_result != (int)ExecutionStatus.Waiting && test_result != (int)ExecutionStatus.Passed && test_result != (int)ExecutionStatus.Failed)
                    {
                        System.Threading.Thread.Sleep(10);
                        test_result = tree.GetExecutionStatus();
                    }

                    // StopTest stops the tree without handling the waiting step.
                    if (m_Abort)
                    {
                        tree.StopTest();
                        break;
                    }

                    // Describes the waiting step without running it: its names, DLL and
                    // parameters.
                    QC.QSPRSchedulerWrapper.TestInfo info = tree.GetNextTestInfo();
                    // With no step info the run ends if the tree has finished; otherwise the loop
                    // re-reads the status and asks again.
                    if (info == null)
                    {
                        test_result = tree.GetExecutionStatus();

                        if (test_result == (int)ExecutionStatus.Passed || test_result == (int)ExecutionStatus.Failed)
                            break;
                    }
                    if (info != null)
                    {
                        // These three QSEQ steps go to the scheduler even though their DLL matches
                        // the QSEQ subsystem, because this RealName check comes before the DLLName
                        // check.
                        if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.LoadTestRecord") ||
                                    info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.CheckPhoneCommunication") ||
                                    info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.LoadDeviceConfig"))
                        {
                            // Copies the first parameter whose name contains
                            // outputSequenceFilePath into the verification application's
                            // environment, so native steps can read it under that key.
                            foreach (QC.QSPRSchedulerWrapper.IParameterInfo param in info.Parameters)
                            {
                                if (param.ParameterName.Contains("outputSequenceFilePath"))
                                {
                                    string outputPath = param.ParameterValue;
                                    stm_set_environment_var(g_iSTM, ref g_RFVERIFY_assemblyInfo,
                                        "outputSequenceFilePath", outputPath);
                                    break;
                                }
                            }

                            //Execute through QSPR interface.
                            ui.WriteLine(m_DUT_Index,MainForm.TargetWindow.KERNEL, "Running [" + info.TestName + "] via QSPR's Scheduler Interface.");
                            currentInterface = MainForm.TestInterface.QSPR;
                            // RunNextTest runs the step inside the scheduler and returns its
                            // result, which goes straight to the status message.
                            int result = tree.RunNextTest();
                            ui.WriteTestStatusMessage(currentInterface, m_DUT_Index, info.TestName,elapsedTime.ElapsedMilliseconds.ToString(), result);
                        }
                        else if (info.DLLName.Contains(sQSEQ_Subsys) ||
                                    info.DLLName.Contains(sTorlalioMode_Subsys) ||
                                            info.DLLName.Contains(sTorlalioRFCal_Subsys))
                        {
                            // Builds a native test matching the step, copies its parameters,
                            // executes it and reports the outcome to the tree in place of running
                            // the step there.
                            ui.WriteLine(m_DUT_Index,MainForm.TargetWindow.KERNEL, "Running [" + info.TestName + "] via Test Server Interface.");
                            int iTestID = 0;
                            // In simulation nothing is added, so iTestID stays 0.
                            if (!SimulationMode)
                            {
                                // QSEQ steps are mapped by RealName to fixed native names on the
                                // verification application; a QSEQ step matching none of them
                                // keeps iTestID 0.
                                if (info.DLLName.Contains(sQSEQ_Subsys))
                                {
                                    if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.SetUUTInfo"))
                                    {
                                        iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, "QSEQSetUUTInfo");
                                    }
                                    else if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.StartQSEQSession"))
                                    {
                                        iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, "QSEQStartQSEQSession");
                                    }
                                    else if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.StartDefaultQSEQSession"))
                                    {
                                        iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, "QSEQStartQSEQDefaultSession");
                                    }
                                    else if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.StopQSEQSession"))
                                    {
                                        iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, "QSEQStopQSEQSession");
                                    }
                                    else if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.ClearCumulatedSequence"))
                                    {
                                        iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, "QSEQClearCumulatedSequence");
                                    }
                                    else if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.LoadSequenceFromXMLCumulatively"))
                                    {
                                        iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, "QSEQLoadSequenceFromXMLCumulatively");
                                    }
                                    else if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.RunCumulatedSequence"))
                                    {
                                        iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, "QSEQRunCumulatedSequence");
                                    }
                                    else if (info.RealName.Contains("QSEQ_DOTNETTest.QSEQ_DOTNETTests.RunAllSequencesByTech"))
                                    {
                                        iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, "QSEQRunAllSequencesByTech");
                                    }
                                }
                                // Multi-mode steps keep their RealName and go to the verification
                                // application, while RFCal steps keep their RealName and go to the
                                // calibration application.
                                if (info.DLLName.Contains(sTorlalioMode_Subsys))
                                {
                                    iTestID = stm_add_test(g_iSTM, ref g_RFVERIFY_assemblyInfo, info.TestName, info.RealName);
                                }
                                if (info.DLLName.Contains(sTorlalioRFCal_Subsys))
                                {
                                    iTestID = stm_add_test(g_iSTM, ref g_RFCAL_assemblyInfo, info.TestName, info.RealName);
                                }


                                // Each parameter is copied with value, upper and lower limit and
                                // mode to the same application the test was added to.
                                for (int i = 0; i < info.Parameters.Length; i++)
                                {
                                    if (info.DLLName.Contains(sTorlalioMode_Subsys) || info.DLLName.Contains(sQSEQ_Subsys))
                                        stm_add_parameter(g_iSTM, ref g_RFVERIFY_assemblyInfo, iTestID,
                                            info.Parameters[i].ParameterName,
                                            info.Parameters[i].ParameterValue,
                                            info.Parameters[i].UpperLimit,
                                            info.Parameters[i].LowerLimit,
                                            info.Parameters[i].ParamMode);
                                    if (info.DLLName.Contains(sTorlalioRFCal_Subsys))
                                        stm_add_parameter(g_iSTM, ref g_RFCAL_assemblyInfo, iTestID,
                                            info.Parameters[i].ParameterName,
                                            info.Parameters[i].ParameterValue,
                                            info.Parameters[i].UpperLimit,
                                            info.Parameters[i].LowerLimit,
                                            info.Parameters[i].ParamMode);
                                }
                            }
                            // Starts at 1, so when simulation skips execution the step counts as
                            // passed.
                            int iScheduleTestStatus = 1;
                            try
                            {
                                elapsedTime = Stopwatch.StartNew();
                                if (!SimulationMode)
                                {
                                    if (info.DLLName.Contains(sTorlalioMode_Subsys) || info.DLLName.Contains(sQSEQ_Subsys))
                                    {
                                        // Records which application is running so HTML results
                                        // from the event callback (sent while the test runs) go
                                        // to the matching window.
                                        currentActivity = TestServerActivity.RFVERIFY;
                                        // The assignment stores the raw result in
                                        // iScheduleTestStatus, then ANDs it into the running flag.
                                        // Example: results 1, 0, 1 leave the flag at 1, 0, 0, so
                                        // RFVERIFY_STATUS reads 1, then 0, then 0.
                                        rfverify_test_status &= iScheduleTestStatus = stm_execute_test_id(g_iSTM, ref g_RFVERIFY_assemblyInfo, iTestID);
                                        scheduler.SetGlobalVariable("RFVERIFY_STATUS", this.rfverify_test_status.ToString());
                                        if (info.DLLName.Contains(sQSEQ_Subsys))
                                        {
                                            currentInterface = MainForm.TestInterface.QSEQ;
                                        }
                                        else
                                            currentInterface = MainForm.TestInterface.MM;
                                    }
                                    if (info.DLLName.Contains(sTorlalioRFCal_Subsys))
                                    {
                                        currentActivity = TestServerActivity.RFCAL;
                                        rfcal_test_status &= iScheduleTestStatus = stm_execute_test_id(g_iSTM, ref g_RFCAL_assemblyInfo, iTestID);
                                        // With IgnoreRFCalFailure the tree always sees
                                        // RFCAL_STATUS 1, while rfcal_test_status itself keeps
                                        // accumulating.
                                        if (IgnoreRFCalFailure)
                                        {
                                            scheduler.SetGlobalVariable("RFCAL_STATUS", "1");
                                        }
                                        else
                                        {
                                            scheduler.SetGlobalVariable("RFCAL_STATUS", this.rfcal_test_status.ToString());
                                        }
                                        currentInterface = MainForm.TestInterface.RFCAL;
                                    }
                                }
                            }
                            catch (System.Exception excpt)
                            {
                                // An exception counts as a failed native execution for both flags;
                                // the flags change here but the scheduler globals are not updated.
                                rfverify_test_status &= iScheduleTestStatus = 0;
                                rfcal_test_status &= iScheduleTestStatus = 0;
                                ui.WriteLine(m_DUT_Index,MainForm.TargetWindow.KERNEL, info.TestName + " Throws Exceptions " + excpt.Message);
                            }

                            // Only a result of exactly 1 passes; SetNextTestResult lets the tree
                            // move past the step without running it itself.
                            if (iScheduleTestStatus == 1)
                            {
                                ui.WriteTestStatusMessage(currentInterface, m_DUT_Index, info.TestName,
                                        elapsedTime.ElapsedMilliseconds.ToString(), (int)ExecutionStatus.Passed);
                                tree.SetNextTestResult((int)ExecutionStatus.Passed);
                            }
                            else
                            {
                                ui.WriteTestStatusMessage(currentInterface, m_DUT_Index, info.TestName,
                                        elapsedTime.ElapsedMilliseconds.ToString(), 0);
                                tree.SetNextTestResult((int)ExecutionStatus.Failed);
                            }
                        }
                        else
                        {
                            //Execute through QSPR interface.
                            elapsedTime = Stopwatch.StartNew();
                            // Steps from any other DLL run inside the scheduler and are timed from
                            // a fresh stopwatch.
                            ui.WriteLine(m_DUT_Index,MainForm.TargetWindow.KERNEL, "Running [" + info.TestName + "] via QSPR's Scheduler Interface.");
                            currentInterface = MainForm.TestInterface.QSPR;
                            int result = tree.RunNextTest();
                            ui.WriteTestStatusMessage(currentInterface, m_DUT_Index, info.TestName,elapsedTime.ElapsedMilliseconds.ToString(), result);
                        }
                    }

                    // Re-read after every step so the outer condition sees the tree's new state.
                    test_result = tree.GetExecutionStatus();
                }

                // Abort takes precedence over the tree's result in the final message, and the flag
                // is cleared for the next run.
                if (m_Abort)
                {
                    ui.WriteLine(m_DUT_Index, MainForm.TargetWindow.KERNEL, "Test Sequence Aborted");
                    m_Abort = false;
                }
                else if (test_result == (int)ExecutionStatus.Passed)
                    ui.WriteLine(m_DUT_Index, MainForm.TargetWindow.KERNEL, "Tree completed with result: PASSED");
                else
                    ui.WriteLine(m_DUT_Index, MainForm.TargetWindow.KERNEL, "Tree completed with result: FAILED");

                // Integer division truncates: 65432 ms shows as 65 seconds.
                long totalSeconds = elapsedTimeGlobal.ElapsedMilliseconds / 1000;
                ui.SetTestTime(m_DUT_Index,totalSeconds.ToString());
                // Switches this DUT's UI back to a stopped state with execution enabled again.
                ui.UpdateState(m_DUT_Index,MainForm.RunState.Stop);
                ui.EnableExecute(m_DUT_Index,MainForm.RunState.Run);
                // Clearing the test databases keeps native tests added in this run from remaining
                // in the next one.
                if (m_bUseRFCAL)
                    stm_clear_test_db(g_iSTM, ref g_RFCAL_assemblyInfo);
                if (m_bUseRFVerify)
                    stm_clear_test_db(g_iSTM, ref g_RFVERIFY_assemblyInfo);
                ui.RunNext(m_DUT_Index); //Goes on to the next DUT only during Run all.
            }
            catch (System.Exception e)
            {
                // Any exception, including corrupted-state ones, ends up here; the UI state
                // updates, database clearing and RunNext above are then skipped.
                MessageBox.Show("Exception: " + e.Message);
            }
        }
        #endregion

    }
}
