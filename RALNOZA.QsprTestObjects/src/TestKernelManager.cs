/*
 * Manages the script, .NET, LabVIEW and Hive test kernels for a scheduler. It creates each kernel,
 * wires its events to a message broadcaster, and forwards load, unload, property and shutdown
 * requests to it. The script, .NET and LabVIEW kernels report straight to the broadcaster, while
 * the Hive COM kernel reports to handlers here that translate message IDs and build result data
 * before broadcasting. Hive's numbered SUITE messages build per-data-set loop-condition strings,
 * which OnTestDone folds into the scheduler's global loop details and result matrix. The scheduler
 * field must be set before the .NET or Hive kernel is initialized, and LoadHiveTest creates the
 * Hive kernel if it is not already present.
 */
namespace RALNOZA.QsprTestObjects
{
    using System;

    using System.Collections;

    using System.Collections.Generic;

    using System.Linq;

    public class TestKernelManager
    {
        /// <summary>
        /// The kernel references stay null until their Initialize method runs. The Shutdown methods
        /// check for null before use, but the Load methods do not.
        /// </summary>
        internal RALNOZA.QTMScriptKernel.ScriptKernel scriptKernel;
        internal RALNOZA.QTMDotNetKernel.DotNetKernel dotNetKernel;
        internal RALNOZA.QTMLabViewKernel.LabViewKernel labVIEWKernel;
        /// <summary>
        /// Set only by CreateHiveKernel after all event subscriptions succeed. InitializeHiveKernel
        /// puts it back to null on failure, so LoadHiveTest tries to create it again on the next
        /// load.
        /// </summary>
        internal HIVECOMKERNELLib.HKernelClass HiveKernel;
        /// <summary>
        /// Must be assigned before InitializeDotNetKernel or InitializeHiveKernel runs, because
        /// both read scheduler.Env, and almost every Hive handler reads scheduler state.
        /// </summary>
        internal Scheduler scheduler;
        /// <summary>
        /// Cleared at the start of OnTestDone. While it is true,
        /// GlobalVariable_OnGlobalVariableChange stops recording changed names.
        /// </summary>
        internal bool HiveTestRunning;
        /// <summary>
        /// The delegates subscribed to the Hive kernel's events are kept in these fields, so they
        /// stay referenced for the manager's lifetime.
        /// </summary>
        private HIVECOMKERNELLib._IHKernelEvents_OnTextOutEventHandler eTextOutHandler;
        private HIVECOMKERNELLib._IHKernelEvents_TestDoneEventHandler eTestDoneHandler;
        private HIVECOMKERNELLib._IHKernelEvents_OnPrintMsgEventHandler ePrintMsgHandler;
        private HIVECOMKERNELLib._IHKernelEvents_OnTPLWindowMsgEventHandler eTPLWindowMsgHandler;
        private HIVECOMKERNELLib._IHKernelEvents_OnHTMLWindowMsgEventHandler eHTMLWindowMsgHandler;
        private HIVECOMKERNELLib._IHKernelEvents_SetSUITETestParamDetailsEventHandler eSUITETestParamDetailsHandler;
        private HIVECOMKERNELLib._IHKernelEvents_OnSetGlobalVariableEventHandler eSetGlobalVarHandler;

        /// <summary>
        /// Separates entries of the configured SUITE loop list, and LOOP_SEPARATOR splits each
        /// entry into name and selection flag, as in "Nostim_;_1".
        /// </summary>
        public const string LOOP_CONDITION_SEPARATOR = ",";
        public const string LOOP_SEPARATOR = "_;_";
        /// <summary>
        /// Loop-condition strings join a name and its value with "__" and join pairs with "_ _",
        /// for example "Temp__25_ _Volt__3".
        /// </summary>
        private const string LOOPVALUE_SEP = "__";
        private const string LOOPSCENARIO_SEP = "_ _";
        /// <summary>
        /// Joins an output parameter name to its data set's loop conditions, for example "Gain _
        /// Temp__25".
        /// </summary>
        private const string PARAM_LOOP_SEP = " _ ";

        private const string SEQ_WIN_NAME = "Sequence Window";

        /// <summary>
        /// Upper-cased, de-duplicated names of global variables changed while no Hive test was
        /// running. SendGlobalVarsToHive empties it each time it sends.
        /// </summary>
        List<string> gvChangedList = new List<string>();
        /// <summary>
        /// Output parameters reported by Hive for the current test. OnTestDone turns them into the
        /// result matrix, and StartNewSUITETest replaces the list.
        /// </summary>
        private List<paramDetails> currOutputParamDetails;

        /// <summary>
        /// ID of the data set Hive is reporting now. SUITE message 4 sets it, and it keys
        /// allRefIDConditions.
        /// </summary>
        private int currDataSetID;
        private string currTest;
        /// <summary>
        /// True until the first Hive print message has set up the sequence window's columns.
        /// </summary>
        private bool firstFilterMsg = true;
        /// <summary>
        /// Data set IDs referenced (message 5) by the current data set. Message 4 clears it, and
        /// OnTestDone uses it to merge their conditions into the global loop details.
        /// </summary>
        List<int> currRefIDs = new List<int>();
        string currInternalTest = "";
        private bool sendAllLoopConditions;
        private List<string> userSelectedLoopNamesCollection = new List<string>();
        /// <summary>
        /// The cumulative loop-condition string of the current data set, in the "name__value_
        /// _name__value" form. Message 4 resets it to empty.
        /// </summary>
        private string currentDataSetLoopCond;
        /// <summary>
        /// A copy of the loop conditions as they stood after the last accepted input condition. It
        /// is appended to output parameter names.
        /// </summary>
        private string currentDataSetLoopCondForParam;
        /// <summary>
        /// The latest cumulative loop-condition string of each data set, keyed by data set ID. Each
        /// update replaces the older entry.
        /// </summary>
        private Dictionary<int, string> allRefIDConditions = new Dictionary<int, string>();

        /// <summary>
        /// One output parameter reported by Hive. All values stay as the strings Hive sent them.
        /// </summary>
        public struct paramDetails
        {
            public int dataSetID;

            public string paramName;

            public string paramValue;

            public string units;

            public string minLimit;

            public string maxLimit;
        }

        public TestKernelManager()
        {
        }

        /// <summary>
        /// The script kernel reports only completion and text output, and both events go straight
        /// to the broadcaster.
        /// </summary>
        public void InitializeScriptKernel(TestMessageBroadCaster msgBroadCaster)
        {
            scriptKernel = new RALNOZA.QTMScriptKernel.ScriptKernel();
            scriptKernel.OnScriptDone += new RALNOZA.QTMScriptKernel.ScriptDoneEventHandler(msgBroadCaster.OnTestDone);
            scriptKernel.OnScriptTextOut += new RALNOZA.QTMScriptKernel.ScriptTextOutEventHandler(msgBroadCaster.OnTextOut);
        }

        /// <summary>
        /// scheduler must already be set, because the kernel is built from scheduler.Env. Every
        /// .NET kernel event is routed directly to the matching broadcaster handler, and the
        /// current AppDomain is added to the kernel's domain list.
        /// </summary>
        public void InitializeDotNetKernel(TestMessageBroadCaster msgBroadCaster)
        {
            dotNetKernel = new RALNOZA.QTMDotNetKernel.DotNetKernel(scheduler.Env);
            dotNetKernel.OnTestDone += new RALNOZA.QTMDotNetKernel.TestDoneEventHandler(msgBroadCaster.OnTestDone);
            dotNetKernel.OnTextOut += new RALNOZA.QTMDotNetKernel.TextOutEventHandler(msgBroadCaster.OnTextOut);
            dotNetKernel.OnPrintDebug += new RALNOZA.QTMDotNetKernel.PrintDebugEventHandler(msgBroadCaster.OnPrintMessages);
            dotNetKernel.OnSaveDebugMsg += new RALNOZA.QTMDotNetKernel.SaveDebugMsgEventHandler(msgBroadCaster.OnSaveDebugMsg);
            dotNetKernel.OnClearDebugMsg += new RALNOZA.QTMDotNetKernel.ClearDebugMsgEventHandler(msgBroadCaster.OnClearDebugMsg);
            dotNetKernel.OnSaveAllDebugMsg += new RALNOZA.QTMDotNetKernel.SaveAllDebugMsgEventHandler(msgBroadCaster.OnSaveAllDebugMsg);
            dotNetKernel.OnClearAllDebugMsg += new RALNOZA.QTMDotNetKernel.ClearAllDebugMsgEventHandler(msgBroadCaster.OnClearAllDebugMsg);
            dotNetKernel.OnTPL2WindowMsg += new RALNOZA.QTMDotNetKernel.TPL2WindowEventHandler(msgBroadCaster.OnTPL2Window);
            dotNetKernel.OnHTMLWindowMsg += new RALNOZA.QTMDotNetKernel.HTMLWindowEventHandler(msgBroadCaster.OnHTMLWindow);
            dotNetKernel.OnGenericMsg += new RALNOZA.QTMDotNetKernel.GenericMsgEventHandler(msgBroadCaster.OnGenericMsg);
            dotNetKernel.OnGenericParamMsg += new RALNOZA.QTMDotNetKernel.GenericParamMsgEventHandler(msgBroadCaster.OnGenericParamMsg);
            dotNetKernel.OnCustomMsg += new RALNOZA.QTMDotNetKernel.CustomMsgEventHandler(msgBroadCaster.OnCustomMsg);
            dotNetKernel.OnSetDebugWindowInFocusMsg += new RALNOZA.QTMDotNetKernel.SetDebugWindowInFocusEventHandler(msgBroadCaster.OnSetDebugWindowInFocusMsg);
            dotNetKernel.OnRemoveDebugWindowMsg += new RALNOZA.QTMDotNetKernel.RemoveDebugWindowEventHandler(msgBroadCaster.OnRemoveDebugWindowMsg);
            dotNetKernel.domainList.Add(System.AppDomain.CurrentDomain);
        }

        /// <summary>
        /// Only the VI-done event is wired, mapped to the broadcaster's test-done handler.
        /// </summary>
        public void InitializeLabVIEWKernel(TestMessageBroadCaster msgBroadCaster)
        {
            labVIEWKernel = new RALNOZA.QTMLabViewKernel.LabViewKernel();
            labVIEWKernel.OnVIDone += new RALNOZA.QTMLabViewKernel.VIDoneEventHandler(msgBroadCaster.OnTestDone);
        }

        /// <summary>
        /// Creates the Hive COM kernel and subscribes its events to this manager's handlers. It is
        /// called on first Hive use, so a tree without Hive tests never touches COM. A kernel that
        /// cannot be created (no COM server, or no COM at all as under Mono) is reported to the host
        /// and false is returned.
        /// </summary>
        public bool InitializeHiveKernel()
        {
            try
            {
                CreateHiveKernel();
                // The shared flag is set only after creation succeeds. HandleHiveTestToolsClick,
                // IsSafeToExit, SetTreeName and EnableSUITEOutParams check it before calling the
                // kernel.
                RALNOZA.QsprShared.GlobalData.QTMData.Kernels.HiveKernel = true;
                return true;
            }
            catch (System.Exception ex)
            {
                // Clearing the field makes the next LoadHiveTest try to create the kernel again
                // rather than use a half-built one.
                HiveKernel = null;
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "InitializeHiveKernel " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
                scheduler.SetDebugMessage("The Hive kernel could not be created: " + ex.Message, Scheduler.SoundLevel.None);
                return false;
            }
        }

        // Kept apart from InitializeHiveKernel, so a COM type that cannot even be loaded fails
        // inside its try.
        private void CreateHiveKernel()
        {
            // The kernel is held in a local and published to HiveKernel only after every handler
            // is attached. If a subscription throws, the field stays null.
            HIVECOMKERNELLib.HKernelClass kernel = new HIVECOMKERNELLib.HKernelClass();
            eTestDoneHandler = new HIVECOMKERNELLib._IHKernelEvents_TestDoneEventHandler(this.OnTestDone);
            eTextOutHandler = new HIVECOMKERNELLib._IHKernelEvents_OnTextOutEventHandler(this.OnTextOut);
            ePrintMsgHandler = new HIVECOMKERNELLib._IHKernelEvents_OnPrintMsgEventHandler(this.OnPrintMsg);
            eTPLWindowMsgHandler = new HIVECOMKERNELLib._IHKernelEvents_OnTPLWindowMsgEventHandler(this.OnTPL2WindowMsg);
            eHTMLWindowMsgHandler = new HIVECOMKERNELLib._IHKernelEvents_OnHTMLWindowMsgEventHandler(this.OnHTMLWindowMsg);
            eSUITETestParamDetailsHandler = new HIVECOMKERNELLib._IHKernelEvents_SetSUITETestParamDetailsEventHandler(this.OnSUITETestParamDetailsMsg);
            eSetGlobalVarHandler = new HIVECOMKERNELLib._IHKernelEvents_OnSetGlobalVariableEventHandler(this.OnSetGlobalVariable);
            kernel.TestDone += eTestDoneHandler;
            kernel.OnTextOut += eTextOutHandler;
            kernel.OnPrintMsg += ePrintMsgHandler;
            kernel.OnTPLWindowMsg += eTPLWindowMsgHandler;
            kernel.OnHTMLWindowMsg += eHTMLWindowMsgHandler;
            kernel.SetSUITETestParamDetails += eSUITETestParamDetailsHandler;
            kernel.OnSetGlobalVariable += eSetGlobalVarHandler;
            HiveKernel = kernel;
            // Global variables set outside Hive are collected and sent before the next Hive test.
            scheduler.Env.GlobalVariable.OnGlobalVariableChange += this.GlobalVariable_OnGlobalVariableChange;
            // Resets the per-test SUITE state and reads the loop selection from configuration, so
            // the first Hive test starts clean. UpdateSUITELoopConditions catches its own errors.
            StartNewSUITETest();
            UpdateSUITELoopConditions();
        }

        /// <summary>
        /// Fills listOfTests through the script kernel and reports success without checking a
        /// result.
        /// </summary>
        public bool LoadScriptTest(string testDLL, ref string listOfTests)
        {
            scriptKernel.LoadTestDLL(testDLL, ref listOfTests);
            return true;
        }

        /// <summary>
        /// Creates the Hive kernel on first use. If creation fails, an exception is thrown into the
        /// local catch, which shows an error dialog and returns false.
        /// </summary>
        public bool LoadHiveTest(string testDLL, ref string ListOfTests, ref bool HideTests)
        {
            HideTests = false;
            try
            {
                if (HiveKernel == null && !InitializeHiveKernel())
                    throw new System.InvalidOperationException(testDLL + ": the Hive kernel could not be created");
                // LoadTestDLLEx fills tests with a second list. If it comes back empty, the tests
                // are flagged hidden and ListOfTests keeps what the kernel wrote into it.
                // Otherwise the second list replaces ListOfTests.
                string tests = "";
                HiveKernel.LoadTestDLLEx(testDLL, ref ListOfTests, ref tests);
                if (tests.Length == 0)
                    HideTests = true;
                else
                    ListOfTests = tests;
                return true;
            }          
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show("Error Loading Hive Dll " + ex.Message, System.Windows.Forms.DialogResult.OK, RALNOZA.QsprShared.Dialogs.MessageDialogType.Error);
                return false;
            }
        }

        /// <summary>
        /// Forwards to the LabVIEW kernel and always reports success.
        /// </summary>
        public bool LoadLabViewTest(string testDLL, ref string ListOfTests)
        {
            labVIEWKernel.LoadTestDLL(testDLL, ref ListOfTests);
            return true;
        }

        public bool LoadDotNetTest(string testDLL, ref string listOfTests, ref bool hideTests)
        {
            // The incoming list is copied first because LoadTestDLL overwrites listOfTests through
            // ref, and ParseTestList needs the old list to filter against.
            string tempListOfTests = listOfTests;
            if (!dotNetKernel.LoadTestDLL(testDLL, ref listOfTests, false, ref hideTests))
                return false;

            // ParseTestList runs only after a successful load. A failed load returns false and
            // leaves whatever the kernel wrote into listOfTests.
            ParseTestList(tempListOfTests, ref listOfTests);
            return true;
        }

        public bool UnloadLabViewTest(string testDLL)
        {
            labVIEWKernel.UnloadTestDLL(testDLL);
            return true;
        }

        public bool UnloadScriptTest(string testDLL)
        {
            return true;
        }

        /// <summary>
        /// Returns the .NET kernel's own unload result, passing false as its second argument.
        /// </summary>
        public bool UnloadDotNetTest(string testDLL)
        {
            if (dotNetKernel.UnLoadTestDLL(testDLL, false))
                return true;
            return false;
        }

        /// <summary>
        /// The DLL is unloaded only when forceUnload is true. Any error is traced and the method
        /// still returns true.
        /// </summary>
        public bool UnloadHiveTest(string testDLL, bool forceUnload = false)
        {
            try
            {
                if (forceUnload)
                {
                    HiveKernel.UnloadTestDLL(testDLL);
                }
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "UnloadTestDLL " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
            return true;
        }

        /// <summary>
        /// Each Shutdown method checks its kernel for null, so calling one for a kernel that was
        /// never initialized does nothing.
        /// </summary>
        public void ShutdownLabVIEWKernel()
        {
            if (labVIEWKernel != null)
                labVIEWKernel.CloseKernel();
        }

        public void ShutdownDotNetKernel()
        {
            if (dotNetKernel != null)
                dotNetKernel.Shutdown();
        }

        public void ShutdownHiveKernel()
        {

        }

        public void ShutdownScriptKernel()
        {

        }

        /// <summary>
        /// Rebuilds listOfTests as the part before '§' followed by each entry of oldTestList that
        /// also appears in the comma-separated part after '§', kept in oldTestList order and each
        /// ending with a comma. For example, old "A,B,C" and returned "X,§B,C" give "X,B,C,".
        /// </summary>
        protected void ParseTestList(string oldTestList, ref string listOfTests)
        {
            try
            {
                // The kernel returns "kept§documented"; ss[1] throws when there is no '§', and the
                // empty catch then leaves listOfTests as the part before '§' or unchanged.
                string[] ss = listOfTests.Split('§');
                listOfTests = ss[0];
                string docTests = ss[1];
                Hashtable htET = new Hashtable();
                string[] testsInDoc = docTests.Split(',');
                foreach (string test in testsInDoc)
                {
                    // The set keys are the raw entries, not trimmed ones, so " B" and "B" count as
                    // different tests. Blank entries and repeats are skipped.
                    if ((test.Trim().Length > 0) && (!htET.Contains(test)))
                        htET.Add(test, test);
                }

                string[] tests = oldTestList.Split(',');
                foreach (string test in tests)
                {
                    if ((test.Trim().Length > 0) && (htET.Contains(test)))
                        listOfTests += test + ",";
                }
            }
            catch
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Clears the output list, data set ID and test names. The loop-condition strings and the
        /// reference-ID map are left as they are.
        /// </summary>
        internal void StartNewSUITETest()
        {
            currOutputParamDetails = new List<paramDetails>();
            currDataSetID = 0;
            currTest = "";
            currInternalTest = "";
        }

        /// <summary>
        /// Reads which SUITE input conditions are reported: all of them when SendAllInputConditions
        /// is set, otherwise only the names in ListOfSUITELoop. If WConfig is null, the previous
        /// send-all flag is kept and the name list is left empty.
        /// </summary>
        public void UpdateSUITELoopConditions()
        {
            try
            {
                if (scheduler.QTMData.WConfig != null)
                {
                    this.sendAllLoopConditions = scheduler.QTMData.WConfig.SendAllInputConditions;
                }

                userSelectedLoopNamesCollection = new List<string>();
                if (scheduler.QTMData.WConfig != null && !string.IsNullOrEmpty(scheduler.QTMData.WConfig.ListOfSUITELoop))
                {
                    //listOfSUITELoop in entire QSPR is in the format like var1_;_0,Nostim_;_1,Struct_;_1,
                    string listOfLoopVar = scheduler.QTMData.WConfig.ListOfSUITELoop;
                    // Each entry is either "name_;_flag" or a bare name. For example,
                    // "var1_;_0,Nostim_;_1,Struct" selects Nostim and Struct. var1 is left out
                    // because its flag is "0".
                    foreach (string s in listOfLoopVar.Split(new string[] { LOOP_CONDITION_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (s.Contains(LOOP_SEPARATOR))
                        {
                            string[] loopData = s.Split(new string[] { LOOP_SEPARATOR }, StringSplitOptions.RemoveEmptyEntries);

                            // Only a flag of exactly "1" selects a name. An entry with a separator
                            // but nothing after it has no loopData[1], and the catch below reports
                            // that.
                            if (loopData[1] == "1")
                            {
                                userSelectedLoopNamesCollection.Add(loopData[0]);
                            }
                        }
                        else
                        {
                            userSelectedLoopNamesCollection.Add(s);
                        }
                    }
                }
            }
            catch(System.Exception ex)
            {
                RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show("Not able to load SUITE loop conditions. " + ex.Message);
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "UpdateSUITELoopConditions " + ex.Message , RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Records a changed global variable name, upper-cased, once only, and only while no Hive
        /// test runs. Changes made during a Hive test are not recorded here.
        /// </summary>
        private void GlobalVariable_OnGlobalVariableChange(object sender, RALNOZA.QTMDotNetKernelInterface.GlobalVariableEventArgs e)
        {
            try
            {
                if ((e.GVName != null) && (!HiveTestRunning))
                {
                    if (!gvChangedList.Contains(e.GVName.ToUpper()))
                        gvChangedList.Add(e.GVName.ToUpper());
                }
            }
            catch
            {
                // Do nothing.
            }
        }

        /// <summary>
        /// Runs when Hive finishes a test. It builds the result data and merges the data set loop
        /// conditions into the scheduler's global loop details while holding scheduler.mutTest. The
        /// mutex is released before the broadcast, so broadcaster handlers run outside it.
        /// </summary>
        public void OnTestDone(string strTestName, int iTestResult)
        {
            HiveTestRunning = false;
            scheduler.mutTest.WaitOne();
            RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "OnTestDone " + strTestName, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
            // Starts as the test name. GetResultsParamInfo replaces it through ref, and a SUITE
            // output matrix replaces that in turn. If anything throws, the last value set is
            // broadcast.
            object paramsDetails = strTestName;

            try
            {
                HiveKernel.GetResultsParamInfo(ref paramsDetails);

                if (currOutputParamDetails.Count > 0)
                {
                    try
                    {
                        // The matrix has 15 rows and one column per output parameter. Rows hold
                        // the name, value type, a count of 1, value, direction, max, min, units
                        // and fixed defaults. The max limit comes before the min.
                        object[,] param = new object[15, currOutputParamDetails.Count];

                        RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - Count", currOutputParamDetails.Count.ToString(), RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                        int loopVar = 0;
                        foreach (var item in currOutputParamDetails)
                        {
                            param[0, loopVar] = item.paramName;
                            double dVal;
                            // A value is typed "Double" when it parses as a double under the
                            // current culture, for example "3.5". Anything else, such as "PASS",
                            // is typed "String". The value itself is stored unchanged as text.
                            if (double.TryParse(item.paramValue, out dVal))
                                param[1, loopVar] = "Double";
                            else
                                param[1, loopVar] = "String";

                            param[2, loopVar] = 1;
                            param[3, loopVar] = item.paramValue;
                            param[4, loopVar] = "Output";
                            param[5, loopVar] = item.maxLimit;
                            param[6, loopVar] = item.minLimit;
                            param[7, loopVar] = item.units;

                            param[8, loopVar] = "";
                            param[9, loopVar] = "";
                            param[10, loopVar] = 0;
                            param[11, loopVar] = true;
                            param[12, loopVar] = true;
                            param[13, loopVar] = false;
                            param[14, loopVar] = "";

                            RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - setparam", item.paramName, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                            loopVar = loopVar + 1;
                        }

                        paramsDetails = param;
                    }
                    catch
                    {
                    }
                }

                //Update Global Loop Details
                if (this.currRefIDs != null && this.currRefIDs.Count > 0)
                {
                    foreach (int refID in currRefIDs)
                    {
                        if (allRefIDConditions.ContainsKey(refID))
                        {
                            if (scheduler.GlobalStatus.LoopDetailsComplete.Length > 0)
                            {
                                if (!scheduler.GlobalStatus.LoopDetailsComplete.Contains(allRefIDConditions[refID]))
                                {
                                    scheduler.GlobalStatus.LoopDetailsComplete = scheduler.GlobalStatus.LoopDetailsComplete + (LOOPSCENARIO_SEP) +
                                        allRefIDConditions[refID];
                                    RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - updateGlobalLoop", scheduler.GlobalStatus.LoopDetailsComplete, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                                }
                                else
                                {
                                    RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - updateGlobalLoop Not updated ", "", RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                                }
                            }
                            else
                            {
                                scheduler.GlobalStatus.LoopDetailsComplete = scheduler.GlobalStatus.LoopDetailsComplete + (allRefIDConditions[refID]);
                                RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - updateGlobalLoop", scheduler.GlobalStatus.LoopDetailsComplete, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                            }
                        }
                    }

                    // Rebuilds LoopDetailsComplete without repeats. "A__1_ _B__2_ _A__1" becomes
                    // "A__1_ _B__2". The check is substring containment, so "A__10_ _A__1" becomes
                    // "A__10".
                    if (scheduler.GlobalStatus.LoopDetailsComplete.Length > 0 && scheduler.GlobalStatus.LoopDetailsComplete.Contains(LOOPSCENARIO_SEP))
                    {
                        string[] vars = scheduler.GlobalStatus.LoopDetailsComplete.Split(new string[] { LOOPSCENARIO_SEP }, StringSplitOptions.RemoveEmptyEntries);
                        scheduler.GlobalStatus.LoopDetailsComplete = "";
                        foreach (string s in vars)
                        {
                            if (!scheduler.GlobalStatus.LoopDetailsComplete.Contains(s))
                            {
                                if (scheduler.GlobalStatus.LoopDetailsComplete.Length > 0)
                                {
                                    scheduler.GlobalStatus.LoopDetailsComplete = scheduler.GlobalStatus.LoopDetailsComplete + LOOPSCENARIO_SEP;
                                }
                                scheduler.GlobalStatus.LoopDetailsComplete = scheduler.GlobalStatus.LoopDetailsComplete + s;
                            }
                        }
                        RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - after updateGlobalLoop", scheduler.GlobalStatus.LoopDetailsComplete, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Released in finally, so the mutex is freed even when the kernel call or the
                // merge throws.
                scheduler.mutTest.ReleaseMutex();
            }

            scheduler.TestMsgBroadCaster.OnTestDone(strTestName, iTestResult, paramsDetails);
        }

        /// <summary>
        /// Hive text output is always forwarded at error trace level, with true as the last
        /// argument.
        /// </summary>
        public void OnTextOut(string windowName, string windowText)
        {
            scheduler.TestMsgBroadCaster.OnTextOut(windowName, windowText, System.Diagnostics.TraceLevel.Error, true);
        }

        public enum HTMLMessages {
            HIVE_ON_HTML_NAVIGATE = 34804,
            HIVE_ON_HTML_REFRESH = 34805
        }

        /// <summary>
        /// Only the navigate and refresh IDs are turned into broadcaster commands. Every other
        /// message ID is ignored.
        /// </summary>
        public void OnHTMLWindowMsg(int MsgID, string windowCaption, string textStr)
        {
            switch ((HTMLMessages)MsgID)
            {
                case HTMLMessages.HIVE_ON_HTML_NAVIGATE:
                    scheduler.TestMsgBroadCaster.OnHTMLWindow(windowCaption, RALNOZA.QTMInterface.HTMLCommand.Navigate, textStr);
                    break;
                case TestKernelManager.HTMLMessages.HIVE_ON_HTML_REFRESH:
                    scheduler.TestMsgBroadCaster.OnHTMLWindow(windowCaption, RALNOZA.QTMInterface.HTMLCommand.Refresh, textStr);
                    break;
                default:
                    break;
            }
        }

        public enum TPLMessages {
            HIVE_ON_FILTER_WINDOW_SET_FILTER = 34817,
            HIVE_ON_FILTER_WINDOW_PRINT_MSG = 34818,
            HIVE_ON_FILTER_WINDOW_PRINT_MSG_TIMESTAMP = 34819,
            HIVE_ON_FILTER_WINDOW_RESET_TIMER = 34820,
            HIVE_ON_FILTER_WINDOW_CLEAR = 34821,
            HIVE_ON_FILTER_WINDOW_SAVE_TPL = 34822,
            HIVE_ON_FILTER_WINDOW_STOP = 34823,
            HIVE_ON_FILTER_WINDOW_RESUME = 34824,
            HIVE_ON_FILTER_WINDOW_ENABLE_FILTER = 34825,
            HIVE_ON_FILTER_WINDOW_ENABLE_ALL_FILTERS = 34826,
            HIVE_ON_FILTER_WINDOW_DISABLE_ALL_FILTERS = 34827,
            HIVE_ON_FILTER_WINDOW_BK_COLOR = 34828,
            HIVE_ON_FILTER_WINDOW_ENABLE_GRIDLINE = 34829,
            HIVE_ON_FILTER_WINDOW_REFRESH = 34830,
            HIVE_ON_TPL2_START_TEST = 34831,
            HIVE_ON_TPL2_STOP_TEST = 34832,
            HIVE_ON_TPL2_START_CONTEXT = 34833,
            HIVE_ON_TPL2_STOP_CONTEXT = 34834,
            HIVE_ON_TPL2_SAVE = 34835,
            HIVE_ON_TTD_PROCESS_UPDATE_TO_XAPP = 34836,
            HIVE_ON_TTD_GONOGO_DONE_TO_XAPP = 34837,
            HIVE_ON_TTD_STOP_TO_XAPP = 34838,
            HIVE_FROM_TPL2_TREE_TO_LIST = 34839,
            HIVE_FROM_TPL2_LIST_TO_TREE = 34840,
            HIVE_ON_FACADE_QUERY_TREE_NODE_NOTE = 34841,
            HIVE_ON_TPL2_CLEAR = 34842
        }

        /// <summary>
        /// Maps Hive's numeric filter-window and TPL2 messages onto Tpl2Info fields and
        /// Tpl2Commands. The meaning of param1 to param4 changes with the message ID. Only eight
        /// IDs produce a broadcast, and the rest fall through silently.
        /// </summary>
        public void OnTPL2WindowMsg(int MsgID, string windowCaption, string param1, string param2, string param3, string param4)
        {
            RALNOZA.QTMInterface.Tpl2Info tpl2Info = new RALNOZA.QTMInterface.Tpl2Info();
            try
            {
                // Casting an ID that is not in TPLMessages still works, and its ToString gives the
                // number, so unknown messages are traced too.
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "OnTPL2WindowMsg-Debug " + ((TPLMessages)MsgID).ToString() + " " + param1, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                switch ((TPLMessages)MsgID)
                {
                    case TPLMessages.HIVE_ON_FILTER_WINDOW_SET_FILTER:
                        tpl2Info.FilterValue = param1;
                        scheduler.TestMsgBroadCaster.OnTPL2Window(windowCaption, RALNOZA.QTMInterface.Tpl2Command.Tpl2_New_Filter, tpl2Info);
                        break;
                    // Only the timestamped print message is forwarded. The plain print-message ID
                    // goes to the default branch.
                    case TPLMessages.HIVE_ON_FILTER_WINDOW_PRINT_MSG_TIMESTAMP:
                        tpl2Info.FilterValue = param1;
                        tpl2Info.Message = param2;
                        // Time strings are converted by the shared utility, and a conversion that
                        // throws is caught below and only traced.
                        tpl2Info.SystemTime = RALNOZA.QsprShared.Utilities.QTMUtility.GetDateFromString(param3);
                        scheduler.TestMsgBroadCaster.OnTPL2Window(windowCaption, RALNOZA.QTMInterface.Tpl2Command.Dout_Message, tpl2Info);
                        break;
                    case TPLMessages.HIVE_ON_TPL2_START_TEST:
                        tpl2Info.TestName = param1;
                        tpl2Info.SystemTime = RALNOZA.QsprShared.Utilities.QTMUtility.GetDateFromString(param2);
                        scheduler.TestMsgBroadCaster.OnTPL2Window(windowCaption, RALNOZA.QTMInterface.Tpl2Command.Start_Test, tpl2Info);
                        break;
                    case TPLMessages.HIVE_ON_TPL2_STOP_TEST:
                        tpl2Info.SystemTime = RALNOZA.QsprShared.Utilities.QTMUtility.GetDateFromString(param1);
                        scheduler.TestMsgBroadCaster.OnTPL2Window(windowCaption, RALNOZA.QTMInterface.Tpl2Command.Stop_Test, tpl2Info);
                        break;
                    case TPLMessages.HIVE_ON_TPL2_START_CONTEXT:
                        tpl2Info.ContextName = param1;
                        tpl2Info.ContextType = param2;
                        tpl2Info.SystemTime = RALNOZA.QsprShared.Utilities.QTMUtility.GetDateFromString(param3);
                        scheduler.TestMsgBroadCaster.OnTPL2Window(windowCaption, RALNOZA.QTMInterface.Tpl2Command.Start_Context, tpl2Info);
                        break;
                    case TPLMessages.HIVE_ON_TPL2_STOP_CONTEXT:
                        tpl2Info.SystemTime = RALNOZA.QsprShared.Utilities.QTMUtility.GetDateFromString(param1);
                        scheduler.TestMsgBroadCaster.OnTPL2Window(windowCaption, RALNOZA.QTMInterface.Tpl2Command.Stop_Context, tpl2Info);
                        break;
                    case TPLMessages.HIVE_ON_TPL2_SAVE:
                        tpl2Info.SaveFileName = param1;
                        scheduler.TestMsgBroadCaster.OnTPL2Window(windowCaption, RALNOZA.QTMInterface.Tpl2Command.Save_File, tpl2Info);
                        break;
                    case TPLMessages.HIVE_ON_TPL2_CLEAR:
                        scheduler.TestMsgBroadCaster.OnTPL2Window(windowCaption, RALNOZA.QTMInterface.Tpl2Command.Clear, tpl2Info);
                        break;
                    default:
                        break;
                }
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "OnTPL2WindowMsg " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Before the first print message, the sequence window is set up with Time, Filter and Text
        /// columns. Every message, the first included, then adds one row.
        /// </summary>
        public void OnPrintMsg(string windowName, string strTime, string strFilter, string logText)
        {
            RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "OnPrintMsg-Debug " + strTime + " " + strFilter + " " + logText, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
            if (this.firstFilterMsg)
            {
                scheduler.TestMsgBroadCaster.OnPrintMessages(SEQ_WIN_NAME, RALNOZA.QTMInterface.PrintMsgOptions.InitMsg, new string[] { "Time" });
                scheduler.TestMsgBroadCaster.OnPrintMessages(SEQ_WIN_NAME, RALNOZA.QTMInterface.PrintMsgOptions.NewCol, new string[] { "Time", "Filter", "Text" });
                this.firstFilterMsg = false;
            }
            scheduler.TestMsgBroadCaster.OnPrintMessages(SEQ_WIN_NAME, RALNOZA.QTMInterface.PrintMsgOptions.NewRow, new string[] { strTime, strFilter, logText });
        }

        /// <summary>
        /// When a test jumps to a label or changes global variables externally, the changed-name
        /// list is dropped and every global variable is sent to Hive. Other message types do
        /// nothing.
        /// </summary>
        public void OnTestMessage(RALNOZA.QTMInterface.TestMsgType msgType)
        {
            try
            {
                switch (msgType)
                {
                    case RALNOZA.QTMInterface.TestMsgType.JumpToLabel:
                    case RALNOZA.QTMInterface.TestMsgType.ChangeGlobalVariableExt:
                        // Here the test has set global variables
                        // So we send the updates to Hive
                        // We send ALL global variables to Hive since otherwise Hive variables might get out of date.
                        gvChangedList.Clear();
                        SendGlobalVarsToHive(true);
                        break;
                    default:
                        //Do Nothing
                        break;
                }
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "OnMessageFromScripter " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Hive-side assignments go into the shared environment. They do not reach gvChangedList
        /// when a Hive test is running.
        /// </summary>
        public void OnSetGlobalVariable(string name, string value)
        {
            scheduler.Env.GlobalVariable.SetGlobalVariable(name, value);
        }

        /// <summary>
        /// With sendAll, every variable in the environment is sent. Otherwise only the names in
        /// gvChangedList are sent. Values are read one by one, and a null value is sent as an empty
        /// string so both arrays keep the same length.
        /// </summary>
        internal void SendGlobalVarsToHive(bool sendAll = true)
        {
            List<string> nameList = new List<string>(); // Create a list of global variable names, ALL if sendAll is true else the changed names only
            List<string> valueList = new List<string>(); // Create a list of global variable values, ALL if sendAll is true else the changed names only

            if (sendAll)
            {
                // Send ALL global variables since they might be out of date
                nameList.AddRange(scheduler.Env.GlobalVariable.GVariables.Keys.Cast<string>());
            }
            else
            {
                // Send the global variables that has been changed
                nameList.AddRange(gvChangedList);
            }

            string varValue;

            foreach (string varName in nameList)
            {
                scheduler.Env.GlobalVariable.GetGlobalVariable(varName, out varValue);
                if (varValue == null)
                    varValue = "";
                valueList.Add(varValue);
            }

            // The list is cleared even when no Hive kernel exists, so changes made before the
            // kernel is created are not sent later.
            gvChangedList.Clear();
            if (HiveKernel != null)
            {
                // The arrays are boxed into objects so they can be passed by ref to the COM
                // method, along with their shared length.
                object names = nameList.ToArray();
                object values = valueList.ToArray();
                HiveKernel.SendGlobalVariables(ref names, ref values, nameList.Count);
            }
        }

        /// <summary>
        /// When SUITE-to-global mapping is enabled, a reported input or output parameter is copied
        /// into the global variable that configuration maps it to.
        /// </summary>
        public void SaveSuiteParamToGV(string name, string value, bool isOutputParam)
        {
            if (scheduler.QTMData.WConfig.EnableSuiteGV)
            {
                List<QsprMiscShared.Config.SuiteParamGV> selectedOption = new List<QsprMiscShared.Config.SuiteParamGV>();
                if (isOutputParam)
                    selectedOption = scheduler.QTMData.WConfig.SuiteParamGVs.Where(x => x.Type == QsprMiscShared.Config.SuiteValueType.Output && x.ParameterName == name).ToList();
                else
                    selectedOption = scheduler.QTMData.WConfig.SuiteParamGVs.Where(x => x.Type == QsprMiscShared.Config.SuiteValueType.Input && x.ParameterName == name).ToList();


                if (selectedOption.Count > 0)
                {
                    // The first entry in configuration order whose TestName is "ANY" or the
                    // current test wins. An "ANY" entry listed earlier therefore takes priority
                    // over a test-specific one.
                    var finalInfo = selectedOption.Where(x => x.TestName == "ANY" || x.TestName == this.currTest).FirstOrDefault();

                    if (finalInfo != null)
                        scheduler.Env.GlobalVariable.SetGlobalVariable(finalInfo.GlobalVariableName, value);
                }
            }
        }

        /// <summary>
        /// Option to enable or disable sending input list and output test result (disabled by default).
        /// </summary>
        /// <param name="dataInfo">Type of the message.</param>
        /// <param name="id">Id of the data input list</param>
        /// <param name="testOrParamName">test name or parameter name.</param>
        /// <param name="value">Value for the message.</param>
        /// <param name="units">unit of the value.</param>
        /// <param name="minLimit">minimum limit for the value.</param>
        /// <param name="maxLimit">maximum limit for the vlaue.</param>
        public void OnSUITETestParamDetailsMsg(int dataInfo, int id, string testOrParamName, string value, string units, string minLimit, string maxLimit)
        {
            // Nothing is processed or broadcast unless EnableSUITEOutParam is set in
            // configuration. dataInfo selects the step: 1 test start, 2 input condition, 3 output
            // parameter, 4 new data set, 5 reference ID, 7 result end.
            if (scheduler.QTMData.WConfig.EnableSUITEOutParam)
            {
                switch (dataInfo)
                {
                    case 1: //test start
                        {
                            currTest = testOrParamName;
                            // A null value becomes an empty internal name, which message 4 sends
                            // again when it restarts the test for a new data set.
                            if (value != null)
                                currInternalTest = value;
                            else
                                currInternalTest = "";

                            scheduler.TestMsgBroadCaster.genericParamMsgDelegate("StartTest", id.ToString(), currTest, value, "", "", "", (int)RALNOZA.QsprTestObjects.ResultMarkerTypes.SeperateChartMarker, "");
                        }
                        break;
                    case 2: //inputconditions
                        try
                        {
                            // An input condition is used only when all conditions are sent or its
                            // trimmed name is one of the configured loop names.
                            if (sendAllLoopConditions || userSelectedLoopNamesCollection.Contains(testOrParamName.Trim()))
                            {
                                // The condition is skipped when the scheduler's global loop
                                // details already contain that variable as "name__" at the start
                                // or after "_ _". For example, with "Temp__25_ _Volt__3", an input
                                // named "Volt" is skipped.
                                if (!scheduler.GlobalStatus.LoopDetailsComplete.StartsWith(testOrParamName.Trim() + (LOOPVALUE_SEP)) &&
                                    !scheduler.GlobalStatus.LoopDetailsComplete.Contains(LOOPSCENARIO_SEP + testOrParamName.Trim() + (LOOPVALUE_SEP)))
                                {
                                    // Pairs are joined with "_ _". An empty string, followed by
                                    // Temp=25 and then Volt=3, gives "Temp__25" and then
                                    // "Temp__25_ _Volt__3".
                                    if (currentDataSetLoopCond.Length > 1)
                                    {
                                        currentDataSetLoopCond = currentDataSetLoopCond + (LOOPSCENARIO_SEP);
                                    }
                                    currentDataSetLoopCond = currentDataSetLoopCond + testOrParamName.Trim() + (LOOPVALUE_SEP) + value.ToString();

                                    // The map entry for the data set is replaced so that it always
                                    // holds the full string built so far.
                                    if (allRefIDConditions.ContainsKey(currDataSetID))
                                    {
                                        allRefIDConditions.Remove(currDataSetID);
                                    }
                                    allRefIDConditions.Add(currDataSetID, currentDataSetLoopCond);
                                    currentDataSetLoopCondForParam = currentDataSetLoopCond;
                                    RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - includ ed - id & input", currDataSetID.ToString() + " " + testOrParamName, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);

                                    scheduler.TestMsgBroadCaster.genericParamMsgDelegate("StartLoop", id.ToString(), testOrParamName, value, "", "", "", (int)RALNOZA.QsprTestObjects.ResultMarkerTypes.SeperateChartMarker, "");
                                    SaveSuiteParamToGV(testOrParamName, value, false);
                                }
                                else
                                {
                                    RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - not included-Same as QSPR Global loop - id & input", currDataSetID.ToString() + " " + testOrParamName, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                                }
                            }
                            else
                            {
                                RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - not included - id & input", currDataSetID.ToString() + " " + testOrParamName, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                            }
                        }
                        catch(System.Exception ex)
                        {
                            RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData -input param exception", ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                        }

                        break;
                    case 3: //outputparams
                        paramDetails pDetails = new paramDetails();
                        pDetails.dataSetID = currDataSetID;
                        pDetails.paramName = (testOrParamName);
                        // Output names get the data set's loop conditions added to them. "Gain"
                        // under "Temp__25" becomes "Gain _ Temp__25", so the same parameter stays
                        // apart across loop iterations.
                        if (currentDataSetLoopCondForParam.Length > 1)
                        {
                            pDetails.paramName = pDetails.paramName + (PARAM_LOOP_SEP) + currentDataSetLoopCondForParam;
                        }
                        pDetails.paramValue = (value);
                        pDetails.units = (units);
                        pDetails.maxLimit = (maxLimit);
                        pDetails.minLimit = (minLimit);
                        currOutputParamDetails.Add(pDetails);
                        RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - Out", testOrParamName, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);

                        scheduler.TestMsgBroadCaster.genericParamMsgDelegate("OutputParam", id.ToString(), testOrParamName, value, units, minLimit, maxLimit, (int)RALNOZA.QsprTestObjects.ResultMarkerTypes.SeperateChartMarker, "");
                        SaveSuiteParamToGV(testOrParamName, value, true);
                        break;
                    case 4: //new data set
                        // When the previous data set had loop conditions, its result is closed
                        // with TestResult "1" and the test is restarted with ID "0" before
                        // switching to the new data set.
                        if (!String.IsNullOrEmpty(currentDataSetLoopCond))
                        {
                            scheduler.TestMsgBroadCaster.genericParamMsgDelegate("TestResult", "1", "", "", "", "", "", (int)RALNOZA.QsprTestObjects.ResultMarkerTypes.SeperateChartMarker, "");
                            scheduler.TestMsgBroadCaster.genericParamMsgDelegate("StartTest", "0", currTest, currInternalTest, "", "", "", (int)RALNOZA.QsprTestObjects.ResultMarkerTypes.SeperateChartMarker, "");
                        }
                        // The new data set starts with empty condition strings and no referenced
                        // IDs. Its map entry is created by the next input condition or reference
                        // ID.
                        currDataSetID = id;
                        currentDataSetLoopCond = "";
                        this.currentDataSetLoopCondForParam = "";
                        this.currRefIDs.Clear();
                        RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - id ", id.ToString(), RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                        break;
                    case 5: //Ref ID
                        RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - Ref id ", id.ToString(), RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                        try
                        {
                            // The referenced ID is recorded once, and OnTestDone later merges its
                            // conditions into the global loop details.
                            if (!this.currRefIDs.Contains(id))
                                currRefIDs.Add(id);

                            // When the referenced data set has conditions, each of its
                            // "name__value" pairs whose name is not yet in the current string is
                            // appended, and StartLoop is broadcast for it. For example, current
                            // "Temp__25" and referenced "Temp__20_ _Volt__3" give "Temp__25_
                            // _Volt__3".
                            if (this.allRefIDConditions.ContainsKey(id))
                            {
                                string refConditions = this.allRefIDConditions[id];
                                if (currentDataSetLoopCond.Length > 1)
                                {
                                    currentDataSetLoopCond = currentDataSetLoopCond + LOOPSCENARIO_SEP;
                                }
                                // The current data set's old entry is removed before the merge,
                                // because the merged string is added under the same ID below.
                                this.allRefIDConditions.Remove(this.currDataSetID);
                                string[] vars = refConditions.Split(new string[] { LOOPSCENARIO_SEP }, StringSplitOptions.None);
                                List<string> tempCondList = new List<string>();
                                foreach (string v in vars)
                                {
                                    string[] loopVar = v.Split(new string[] { LOOPVALUE_SEP }, StringSplitOptions.None);
                                    string newLoopInput = loopVar[0];
                                    if (!currentDataSetLoopCond.StartsWith(newLoopInput + (LOOPVALUE_SEP)) &&
                                        !currentDataSetLoopCond.Contains(LOOPSCENARIO_SEP + newLoopInput + (LOOPVALUE_SEP)))
                                    {
                                        // tempCondList stops a pair that is repeated inside the
                                        // referenced string from being appended twice. It also
                                        // tells the loop whether a "_ _" separator is needed
                                        // before the next appended pair.
                                        if (!tempCondList.Contains(v))
                                        {
                                            if (tempCondList.Count > 0)
                                            {
                                                currentDataSetLoopCond = currentDataSetLoopCond + LOOPSCENARIO_SEP;
                                            }
                                            tempCondList.Add(v);
                                            scheduler.TestMsgBroadCaster.genericParamMsgDelegate("StartLoop", id.ToString(), loopVar[0], loopVar[1], "", "", "", (int)RALNOZA.QsprTestObjects.ResultMarkerTypes.SeperateChartMarker, "");
                                            currentDataSetLoopCond = currentDataSetLoopCond + v;
                                        }                                        
                                    }
                                }
                            }
                            // The current data set's string is stored whether or not the
                            // referenced ID had conditions. Errors here, including a duplicate
                            // key, are caught and only traced.
                            this.allRefIDConditions.Add(currDataSetID, currentDataSetLoopCond);
                        }
                        catch(System.Exception ex)
                        {
                            RALNOZA.QsprShared.Trace.TraceMessage.Write("SUITEData - Ref id Exception ", ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
                        }
                        break;
                    case 6:
                        break;
                    // Ends the current result, passing the ID Hive sent.
                    case 7: //Testresult End
                        scheduler.TestMsgBroadCaster.genericParamMsgDelegate("TestResult", id.ToString(), "", "", "", "", "", (int)RALNOZA.QsprTestObjects.ResultMarkerTypes.SeperateChartMarker, "");
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Reads the Hive test's name/value attribute matrix, where row 0 holds names and row 1
        /// values, and maps two known attributes onto TestProperties. Any failure is traced and the
        /// properties filled so far are returned.
        /// </summary>
        public RALNOZA.QsprTestObjects.Tests.Base.TestProperties GetHiveTestProperties(string testName)
        {
            RALNOZA.QsprTestObjects.Tests.Base.TestProperties properties = new RALNOZA.QsprTestObjects.Tests.Base.TestProperties();
            try
            {
                object objRet = null;
                HiveKernel.GetTestProperties(testName, ref objRet);
                object[,] attr = (object[,])objRet;
                for (int i = 0; i < attr.GetLength(1); i++)
                {
                    // A bad column is traced and skipped, so one unexpected attribute type does
                    // not stop the others from being read.
                    try
                    {
                        string str = (string)attr[0, i];
                        switch (str)
                        {
                            case "Bookkeeping":
                                // Bookkeeping is true only for the exact string "1".
                                properties.BookKeeping = ((string)attr[1, i] == "1") ? true : false;
                                break;
                            case "Skip run sequence":
                                // SkipWhenLinked is true only for that exact option text. Any
                                // other value sets it to false.
                                properties.SkipWhenLinked = ((string)attr[1, i] == "Linked to another document") ? true : false;
                                break;
                            default:
                                break;
                        }
                    }
                    catch (System.Exception ex)
                    {
                        RALNOZA.QsprShared.Trace.TraceMessage.Write("GetTestProperties for item " + i, ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
                    }
                }

                properties.Description = GetHiveTestDescription(testName);
                return properties;
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("GetTestProperties", ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
            return properties;
        }

        /// <summary>
        /// Returns the kernel's description, or an empty string when the kernel reports the literal
        /// "(null)" or the call fails.
        /// </summary>
        public string GetHiveTestDescription(string testName)
        {
            string strDescription = "";
            try
            {
                HiveKernel.GetTestDescription(testName, ref strDescription);
                if (strDescription == "(null)")
                {
                    strDescription = "";
                }

                return strDescription;
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("GetTestDescription", ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
            return "";
        }

        /// <summary>
        /// Only the "Exit" key is passed to the Hive kernel, and only after the kernel has been
        /// created. Every other key is ignored.
        /// </summary>
        public void HandleHiveTestToolsClick(string key)
        {
            if (RALNOZA.QsprShared.GlobalData.QTMData.Kernels.HiveKernel == true)
            {
                switch (key)
                {
                    case "Exit":
                        {
                            HiveKernel.NotifyEventListeners(key);
                            break;
                        }
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Asks Hive whether exiting is allowed, treating any non-zero answer as yes. Without a
        /// Hive kernel, or when the call fails, the answer is true, so Hive never blocks exit
        /// because of an error.
        /// </summary>
        public bool IsSafeToExit
        {
            get 
            {
                try
                {
                    if (RALNOZA.QsprShared.GlobalData.QTMData.Kernels.HiveKernel == true)
                    {
                        int bSafe = 1;
                        HiveKernel.IsSafeToExit(ref bSafe);
                        return (bSafe != 0) ? true : false;
                    }
                }
                catch (System.Exception ex)
                {
                    RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "IsInAutomation " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
                }
                return true;
            }
        }

        /// <summary>
        /// Unlike the methods nearby, this does not check the kernel flag. Without a kernel the
        /// call throws and is only traced.
        /// </summary>
        public void IsInAutomation(bool isInAutomation)
        {
            try
            {
                HiveKernel.IsInAutomation(isInAutomation ? 1 : 0);
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "IsInAutomation " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
        }

        public void SetGlobalVariable(string Name, string Value)
        {
            
        }

        public void SetGlobalVariable(string Name, int Value)
        {
            
        }

        /// <summary>
        /// Passes the tree name to Hive only after the kernel has been created, and errors are only
        /// traced.
        /// </summary>
        public void SetTreeName(string TreeName)
        {
            RALNOZA.QsprShared.Trace.TraceMessage.Write("HiveTest", "SetTreeName", RALNOZA.QsprShared.Trace.TraceMessageType.Debug);
            try
            {
                if (RALNOZA.QsprShared.GlobalData.QTMData.Kernels.HiveKernel == true)
                {
                    HiveKernel.SetTreeName(TreeName);
                }
            }
            catch(System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "SetTreeName " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
        }

        /// <summary>
        /// The bool becomes 1 or 0 for the COM call, and the call is made only after the Hive
        /// kernel has been created.
        /// </summary>
        public void EnableSUITEOutParams(bool enable)
        {
            try
            {
                if (RALNOZA.QsprShared.GlobalData.QTMData.Kernels.HiveKernel == true)
                {
                    HiveKernel.EnableSUITEOutParam(enable?1:0);
                }
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "EnableSUITEOutParams " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Called without the kernel flag check, so with no kernel the exception is only traced.
        /// </summary>
        public void SetTracingForHiveKernel(bool enableTracing)
        {
            try
            {
                HiveKernel.TraceLogs(enableTracing ? 1 : 0);
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.HiveTest", "SetTracingForHiveKernel " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Gets Test Description for QSPR User Test from RALNOZA.QTMDotNetKernel
        /// </summary>
        /// <param name="assemblyName">absolute path of the QsprUser dotnet dll</param>
        /// <param name="testName">name of the TestClass</param>
        /// <returns>A string cotianing Test Description for the given test.</returns>
        public string GetDotNetTestDescription(string assemblyName, string testName)
        {
            {
                // Forwards to the .NET kernel without a catch, so its exceptions reach the caller.
                return dotNetKernel.GetTestDescription(assemblyName, testName);
            }
        }

        /// <summary>
        /// GetTestProperties for QSPR User Test from RALNOZA.QTMDotNetKernel
        /// </summary>
        /// <param name="assemblyName">absolute path of the QsprUser dotnet dll</param>
        /// <param name="testName">name of the TestClass</param>
        /// <returns>Test Properties from the Test Class contained in the dotnet dll</returns>
        public RALNOZA.QsprTestObjects.Tests.Base.TestProperties GetDotNetTestProperties(string assemblyName, string testName)
        {
            // Fills the error code, description and test-case flags from the .NET kernel. Any
            // failure is traced and default properties are returned, not the partly filled ones.
            try
            {
                RALNOZA.QsprTestObjects.Tests.Base.TestProperties properties = new RALNOZA.QsprTestObjects.Tests.Base.TestProperties();

                {
                    properties.TestErrorCode = dotNetKernel.GetTestErrorCode(assemblyName, testName);
                    properties.Description = dotNetKernel.GetTestDescription(assemblyName, testName);
                    RALNOZA.QTMDotNetKernel.DotNetKernel.TestCaseProperties testCaseProperties = dotNetKernel.GetTestCaseProperties(assemblyName, testName);
                    properties.CanAddToTestPlan = testCaseProperties.canAddToTestPlan;
                    properties.IsSetupTestStep = testCaseProperties.isSetupTest;
                    properties.IsTearDownTestStep = testCaseProperties.isTearDownTest;
                    properties.IsManual = testCaseProperties.isManual;
                }

                return properties;
            }
            catch (System.Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("DotNetTests.cs", "GetTestProperties failed, " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }

            return new RALNOZA.QsprTestObjects.Tests.Base.TestProperties();
        }

        /// <summary>
        /// The two Options calls differ only in the final flag: false here and true in
        /// DotNetExOptions. The kernel fills listOfTestParameter through ref.
        /// </summary>
        public bool DotNetOptions(string assemblyName, ref Hashtable listOfTestParameter)
        {
            return dotNetKernel.Options(assemblyName, ref listOfTestParameter, false);
        }

        public bool DotNetExOptions(string assemblyName, ref Hashtable listOfTestParameter)
        {
            return dotNetKernel.Options(assemblyName, ref listOfTestParameter, true);
        }
    }
}
