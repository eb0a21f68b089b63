namespace RALNOZA.QsprTestObjects {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.Threading;
    using CTDS.DM.DataStructures;
    using RALNOZA.QsprShared.Trace;
    using RALNOZA.QsprShared.Config;
    using RALNOZA.QsprShared.Utilities;
    using RALNOZA.QsprShared.Dialogs;
    using RALNOZA.QsprTestObjects.Registry;
    using RALNOZA.QsprTestObjects.Tests.Base;
    using RALNOZA.QsprTestObjects.Tests.DotNet;
    using RALNOZA.QsprTestObjects.Tests.Hive;
    using RALNOZA.QsprTestObjects.Tests.TestCase;
    using RALNOZA.QTMDotNetKernel;
    using RALNOZA.QTMInterface;
    using RALNOZA.QTMDotNetKernelInterface.Environment;
    using RALNOZA.QTMScriptKernel;

    /// <summary>
    /// Maintains the list of functions subscribed to the each broadcaster and calls them on receiving
    /// the appropriate message broadcast.
    /// Parses and broadcasts messages and ensures message broadcasting is thread safe
    /// </summary>
    public class TestMessageBroadCaster {

        public const int iPassed = 1;
        public const int iFailed = 0;
        public const int iException = -1;
        public const int iFakeResult = 2147483647;
        public const string TEST = "Test";

        public const string TEST_PATH_SEPARATOR = ".";      // path separator for tree names, test names, and variables
        public const string UNIQUE_PATH_SEPARATOR = "|";    // path separator for unique test tree IDs

        // Reference to the Scheduler object instance
        public Scheduler Scheduler;

        /* Pointer to the functions that need to be called */
        protected TextOutDelegate textOutDelegate;
        protected PrintDebugDelegate printDebugDelegate;
        protected GenericMessageDelegate genericMsgDelegate;
        internal GenericParamMessageDelegate genericParamMsgDelegate;
        protected CustomMessageDelegate customMsgDelegate;
        protected Tpl2WindowDelegate tpl2WindowDelegate;
        protected HTMLWindowDelegate htmlWindowDelegate;
        protected ClearDebugMsgDelegate clearDebugDelegate;
        protected SaveDebugMsgDelegate saveDebugDelegate;
        protected ClearAllDebugMsgDelegate clearAllDebugDelegate;
        protected SaveAllDebugMsgDelegate saveAllDebugDelegate;
        protected SetDebugWindowInFocusDelegate setDebugWindowInFocusDelegate;
        protected RemoveDebugWindowDelegate removeDebugWindowDelegate;
        internal MessageDelegate msgDelegate;

        public TestMessageBroadCaster() {
        }

        #region Script kernel to c#

        /// <summary>
        /// Normal Text Window with no linefeed
        /// </summary>
        /// <param name="windowName"></param>
        /// <param name="windowText"></param>
        public void OnTextOut(string windowName, string windowText) {
            OnTextOut(windowName, windowText, TraceLevel.Error, false);
        }

        public void OnTextOut(string windowName, string windowText, int NoEndOfLine) {
            OnTextOut(windowName, windowText, TraceLevel.Error, NoEndOfLine == 0 ? false : true);
        }

        public void OnTextOut(string windowName, string windowText, TraceLevel traceLevel) {
            if (textOutDelegate != null)
                textOutDelegate(windowName, windowText, traceLevel, false);
        }

        public void OnTextOut(string windowName, string windowText, TraceLevel traceLevel, bool NoEndOfLine) {
            if (textOutDelegate != null)
                textOutDelegate(windowName, windowText, traceLevel, NoEndOfLine);
        }

        /// <summary>
        /// Window where each row has two columns
        /// </summary>
        /// <param name="windowName"></param>
        /// <param name="IsHeader"></param>
        /// <param name="Values"></param>
        public void OnPrintMessages(string windowName, PrintMsgOptions IsHeader, params string[] Values) {
            if (printDebugDelegate != null)
                printDebugDelegate(windowName, IsHeader, Values);
        }

        public void OnGenericMsg(string messageType, GenericTestData data = null, Byte pluginTypes = 7, string pluginNames = "") {
            if (genericMsgDelegate != null)
                genericMsgDelegate(messageType, data, pluginTypes, pluginNames);
        }

        #region STIL Updates
        public void OnGenericParamMsg(string messageType, string id, string name = "", string value = "", string units = "", string lowerLimit = "", string upperLimit = "", Byte pluginTypes = 7, string pluginNames = "") {
            if (genericParamMsgDelegate != null) {
                genericParamMsgDelegate(messageType, id, name, value, units, lowerLimit, upperLimit, pluginTypes, pluginNames);
            }
        }
        #endregion

        public void OnCustomMsg(object messageData, Byte pluginTypes = 7, string pluginNames = "") {
            if (customMsgDelegate != null)
                customMsgDelegate(messageData, pluginTypes, pluginNames);
        }

        public void OnTPL2Window(string windowName, Tpl2Command command, Tpl2Info Values) {
            if (tpl2WindowDelegate != null) {
                tpl2WindowDelegate(windowName, command, Values);
            }
        }

        /// <summary>
        /// Control the output of a HTML window
        /// <list type="">
        /// <item> command - has to be one of them
        /// ******Setup :: Intepret input HTML text as file name and load it to html window using filename
        /// If html text is left blank, it generates a default test page with exit button. User has to click this
        /// button manually to to start next test.****** ( It should be made the other way around)
        /// ******Draw :: Ignores input text and clear the window. Load either the HTML file that is
        /// previously specified (using Setup) or the default one******
        /// ******Echo :: Send input HTML text to the window to be appended without line feed****** 
        /// ******Clear :: Ignores input text and clear the window******
        /// ******Show :: Ignores input text and send a command to html window to show itself*******
        /// ******Hide :: Ignores input text and send a command to html window to hide itself******
        /// </item>
        /// <item> txtStr - Text string to be interpreted according to the specified command</item>
        /// </list>
        /// </summary>
        /// <param name="windowName"></param>
        /// <param name="command"></param>
        /// <param name="txtStr"></param>
        public void OnHTMLWindow(string windowName, HTMLCommand command, string txtStr) {
            if (htmlWindowDelegate != null)
                htmlWindowDelegate(windowName, command, txtStr);
        }

        public void OnClearDebugMsg(string windowName) {
            if (clearDebugDelegate != null) {
                clearDebugDelegate(windowName);
            }
        }

        public void OnSaveDebugMsg(string windowName, bool appendText) {
            if (saveDebugDelegate != null) {
                saveDebugDelegate(windowName, appendText);
            }
        }

        public void OnClearAllDebugMsg() {
            if (clearAllDebugDelegate != null) {
                clearAllDebugDelegate();
            }
        }

        public void OnSaveAllDebugMsg(bool appendText) {
            if (saveAllDebugDelegate != null) {
                saveAllDebugDelegate(appendText);
            }
        }

        public void OnSetDebugWindowInFocusMsg(string debugWindowName) {
            if (setDebugWindowInFocusDelegate != null) {
                setDebugWindowInFocusDelegate(debugWindowName);
            }
        }

        public void OnRemoveDebugWindowMsg(string debugWindowName) {
            if (removeDebugWindowDelegate != null) {
                removeDebugWindowDelegate(debugWindowName);
            }
        }

        #endregion

        private void LogTestExceptionToEventLogs(string testName, object parameter) {
            try {
                Exception exception = (Exception)parameter;
                string message = string.Empty;
                message = message + "Exception has been thrown by the test." + Environment.NewLine;
                message = message + "Tree Name : " + this.Scheduler.GlobalStatus.TreeName + Environment.NewLine;
                message = message + "Test Name : " + testName + Environment.NewLine;
                message = message + "Exception Message : " + exception.Message + Environment.NewLine;
                message = message + "InnerException Message : " + (exception.InnerException != null ? exception.InnerException.Message : string.Empty) + Environment.NewLine;
                message = message + "Stack Trace : " + exception.StackTrace + Environment.NewLine;
                QTMUtility.WriteToEventLog("QSPR Test Level Exception", message);
            }
            catch {
            }
        }

        public void OnTestDone(string testName, int iResult, Object parameters) {
            TraceMessage.WriteAlways(ToString(), "ENTER: TestMessageBroadCaster.OnTestDone(" + testName + ")", TraceMessageType.Debug);

            // Set before the early Abort return and cleared either on that return or in the
            // finally block.
            Scheduler.GlobalStatus.ProcessingTestDone = true;

            // Get test end time
            var endTime = DateTime.Now;

            // Get the result details
            TraceMessage.WriteAlways(ToString(), "Getting current test result details for " + testName, TraceMessageType.Debug);
            // The details are read before the registry entry is cleared on the next line; they are
            // attached to the TestMessage later as ResultDetails.
            TestResultDetails details = Scheduler.Env.QTMInfo.GetCurrentTestDetails();

            // Clear the current result details
            ((QTMRegistry)Scheduler.QTMData.theRegistry).SetGlobalVariable("CurrentTestDetails", null);

            // This early return leaves the test in ListOfTestsRunning, where the folder's abort
            // handling reports it as aborted; no TestDone message is sent.
            if (Scheduler.GlobalStatus.Abort) {
                Scheduler.GlobalStatus.ProcessingTestDone = false;
                return;
            }

            // Lock here when accessing Scheduler.ListOfTestsRunning, so no one else can touch it
            Scheduler.mutTest.WaitOne();

            BaseTest currentTest = null;
            TestResult result = TestResult.Fail;

            try {
                if (iResult == (int)TestResult.Abort) // Get the exception info and re-show the window
                {
                    LogTestExceptionToEventLogs(testName, parameters);
                }

                // The key is the trimmed test name, which matches the removal in the finally
                // block. A missing entry leaves currentTest null and skips the whole result block.
                currentTest = (BaseTest)Scheduler.ListOfTestsRunning[testName.Trim()];
                if (currentTest != null) {
                    // With TreatExceptionAsError set, an exception is reported in the Error window
                    // and turned into an ordinary failure (iFailed). It then follows the failure
                    // path below instead of aborting the run.
                    if (iResult == (int)TestResult.Abort && currentTest.Properties.TreatExceptionAsError) {
                        string strError = "Exception was thrown by " + testName + ": ";

                        // Each cast of parameters to Exception sits in its own empty catch, so a
                        // non-Exception payload only loses the message text or the dialog.
                        if (parameters != null) {
                            try {
                                Exception objException = (Exception)parameters;

                                if (objException.InnerException != null)
                                    strError += objException.InnerException.Message;
                                else
                                    strError += objException.Message;
                            }
                            catch {

                            }
                        }
                        else
                            strError += "Unknown error";

                        OnTextOut("Error", strError, TraceLevel.Error);
                        iResult = iFailed;
                    }

                    // The values compared against here are the TestResult enum casts; iPassed,
                    // iFailed and iException are the raw codes the test returns.
                    if (iResult == (int)TestResult.Abort) {
                        result = TestResult.Abort;
                        currentTest.RuntimeAttributes.Exception = true;

                        if (parameters != null) {
                            try {
                                Exception e = (Exception)parameters;

                                ExceptionDialog d = new ExceptionDialog(e);
                                d.Show();
                            }
                            catch {

                            }
                        }
                        // The global result is forced to Abort no matter what it was before, and
                        // the finally block also sets GlobalStatus.Abort.
                        Scheduler.GlobalStatus.GlobalTestResult = TestResult.Abort;
                    }
                    else if (iResult == (int)TestResult.FakePass) {
                        result = TestResult.FakePass;
                        // A fake pass marks the test as skipped and sends TestIgnored instead of
                        // TestDone later. Parameters and limits are not updated.
                        currentTest.RuntimeAttributes.Skipped = true;
                    }
                    else {
                        TraceMessage.WriteAlways(ToString(), "Test passed, updating parameter info for " + testName, TraceMessageType.Debug);

                        // Update the output parameters that need not be given an output parameter name in the DAT file
                        // E.g. Slot and Site ids, these params should not be given an output name in
                        // the test to guarantee the section name in the DAT file for log parser
                        bool appendParameters = currentTest is HiveTest;
                        // HiveTest appends returned parameters instead of matching them by name.
                        // The same flag later suppresses dynamic output parameters for Hive.
                        currentTest.Properties.Parameters.UpdateParameters(parameters, appendParameters, null);

                        // Support exportable global variables
                        currentTest.Properties.Parameters.UpdateToGlobalVariables(Scheduler.RootFolder);

                        if (!appendParameters) // Don'temit any info for HIVE (test say passed but not really)
                        {
                            // Check if the Additional parameter exist
                            ArrayList aList = Scheduler.Env.QTMInfo.GetAdditionalOutputParamaters();
                            // If any additional output parameters exist, the dynamic outputs below
                            // are appended instead of merged.
                            if (aList.Count > 0) {
                                appendParameters = true;
                            }

                            Dictionary<string, ArrayList> chartingInfo = new Dictionary<string, ArrayList>();
                            foreach (ParamValue paramValue in aList) {
                                // Dictionary.Add throws on a duplicate ParamName. The outer catch
                                // then turns the whole test into an Abort.
                                chartingInfo.Add(paramValue.ParamName, paramValue.EnabledCharting);
                            }

                            currentTest.Properties.Parameters.UpdateParameters(currentTest.GetDynamicOutputParametersObjectArray(), appendParameters, chartingInfo);
                        }

                        // Update dynamic limits before we check the limits for any test
                        // Folder tests will be handled by each test inside the folder
                        if (!(currentTest is FolderTest)) {
                            // Dynamic limits must be refreshed before OutputParametersInLimits is
                            // read a few lines below, otherwise the check uses stale limits.
                            Scheduler.RootFolder.UpdateDynamicLimits(currentTest);
                        }

                        // Turn off the pass/fail line if check limits is selected and one of the parameters fail its limits
                        if (iResult > 0 && currentTest.Properties.TestResultBasedOnLimits &&
                            !currentTest.Properties.Parameters.OutputParametersInLimits) {
                            // Any positive result counts as a pass. Failing limits with
                            // TestResultBasedOnLimits set downgrades it to a fail.
                            iResult = iFailed;
                        }

                        if (iResult > 0) // Test passed
                        {
                            result = TestResult.Pass;
                            currentTest.RuntimeAttributes.HasPassedOnce = true;
                        }
                        else // Test failed
                        {
                            result = TestResult.Fail;
                            // Parameters are applied a second time on failure with the same append
                            // flag. In append mode this adds them again.
                            currentTest.Properties.Parameters.UpdateParameters(parameters, appendParameters, null);
                            Scheduler.SetDebugMessage(currentTest.Properties.TestName + " Failed ", Scheduler.SoundLevel.CRITICAL);
                            // BookKeeping tests are still recorded through AddFailedTest, but they
                            // do not change the global result, the failed flags or the
                            // stop-on-error setting.
                            if (!currentTest.Properties.BookKeeping) // Mark the test as failed, only if BookKeeping is false
                            {
                                // The global result only moves from Pass to Fail, so an earlier
                                // Abort is not overwritten. While TestMsgHold is set, the screen
                                // result is left alone.
                                if (Scheduler.GlobalStatus.TestMsgHold == false && Scheduler.GlobalStatus.GlobalTestResult == TestResult.Pass) {
                                    // Update the overall step result so that we show the failure on the screen
                                    Scheduler.GlobalStatus.GlobalTestResult = TestResult.Fail;
                                }

                                currentTest.RuntimeAttributes.Failed = true;
                                currentTest.RuntimeAttributes.HasFailedOnce = true;
                                currentTest.RuntimeAttributes.StopOnError = currentTest.Properties.StopOnError;

                                // The QSPR_STOP_ON_ERROR global variable is written only for the
                                // two complete-stop modes. Other modes leave any earlier value in
                                // place.
                                if (currentTest.RuntimeAttributes.StopOnError == StopOnErrorTypes.CompleteStop) {
                                    ((QTMRegistry)Scheduler.QTMData.theRegistry).SetGlobalVariable("QSPR_STOP_ON_ERROR", "CompleteStop");
                                }
                                else if (currentTest.RuntimeAttributes.StopOnError == StopOnErrorTypes.CompleteStopNoRetry) {
                                    ((QTMRegistry)Scheduler.QTMData.theRegistry).SetGlobalVariable("QSPR_STOP_ON_ERROR", "CompleteStopNoRetry");
                                }
                            }
                            Scheduler.AddFailedTest(currentTest);
                        }
                    }

                    // An empty description means no custom text was set for this pass. The test
                    // name is used instead, and the loop details are snapshotted.
                    if (currentTest.Properties.DescriptionName == "") {
                        Scheduler.GlobalStatus.LoopDetails = Scheduler.GlobalStatus.LoopDetailsComplete;
                        currentTest.Properties.DescriptionName = currentTest.Properties.TestName;
                    }

                    TraceMessage.WriteAlways(ToString(), "Creating TestMessage for " + testName, TraceMessageType.Debug);

                    TestMessage msgTestData = new TestMessage();

                    // Duration runs from the test's recorded start time to the endTime captured on
                    // entry, so time spent waiting for the mutex is included.
                    msgTestData.Duration = endTime - currentTest.RuntimeAttributes.TestStartTime;
                    msgTestData.Message = currentTest.Properties.DescriptionName;
                    msgTestData.NodeRID = currentTest.Properties.NodeRID;

                    // These are to fix issue of HIVE test continuously executing

                    if (currentTest is HiveTest)
                        msgTestData.Object = new ArrayList();
                    else
                        msgTestData.Object = currentTest.Properties.Parameters.GetParameterExportList(true, true, currentTest.Properties.IgnoreEmptyStringParameters);

                    // BookKeeping tests always report Pass and never an error code, whatever the
                    // real result was.
                    if (currentTest.Properties.BookKeeping) {
                        msgTestData.Result = TestResult.Pass;
                    }
                    else {
                        msgTestData.Result = result;
                        if (result != TestResult.Pass) {
                            msgTestData.ErrorCode = currentTest.Properties.TestErrorCode;
                        }
                    }

                    // Only a real Pass counts as true here; FakePass, Fail and Abort are all
                    // stored as false.
                    currentTest.Properties.TestResult = (result == TestResult.Pass);

                    msgTestData.TestIndex = currentTest.Index;
                    {

                        string strIndex = "";
                        Scheduler.Env.GlobalVariable.GetGlobalVariable("CURRENT_UNIT_INDEX", out strIndex);
                        {
                            int nIndex = 0;
                            // If CURRENT_UNIT_INDEX is missing or not numeric, TryParse leaves the
                            // unit index at 0.
                            int.TryParse(strIndex, out nIndex);
                            msgTestData.UnitIndex = nIndex;

                            string strSerialNumber = "";
                            Scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out strSerialNumber);
                            msgTestData.SerialNumber = strSerialNumber;

                            if (currentTest.Properties.DataLoggingOnlyOnFailure && result == TestResult.Pass) {
                                msgTestData.DoNotSendToPlugins = false;// okay, float it has been set to True, but simple send to plugin that result were PASSED!
                                msgTestData.Object = new System.Collections.ArrayList();
                            }

                            // Force the Test Case test to send
                            // to all plugins
                            if (currentTest.Parent is TestCaseTest) {
                                msgTestData.DoNotSendToPlugins = false;
                            }

                            // The test path and the values after it are set only when the registry
                            // and global-variable reads above succeed. Any throw lands in the
                            // outer catch as an Abort.
                            msgTestData.TestPathInTree = currentTest.TestPath;

                            // Temporarily use a negative value to indicate this is not really part of QTMDataLog test
                            // This is a bit of a hack, but is the easiest way to avoid confusions
                            msgTestData.TestCaseID = -1;


                            msgTestData.TestCaseRefID = Scheduler.RootFolder.GetTestCaseRefID(currentTest);

                            msgTestData.RealName = currentTest.Properties.RealName;
                            msgTestData.LimitsEnforced = currentTest.Properties.TestResultBasedOnLimits;

                            // Add information about the test container
                            {
                                {

                                    // Failing to find or read the module file only loses the
                                    // container info; the result is still sent.
                                    try {
                                        // Get the path of the shared library for a particular test case
                                        string moduleFilePath = ((QTMRegistry)Scheduler.QTMData.theRegistry).GetTestModulePath(currentTest);

                                        // Get version info from the shared library
                                        FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(moduleFilePath);

                                        msgTestData.ContainerInfo = new TestContainerInfo() {
                                            FileName = Path.GetFileName(moduleFilePath),
                                            Version = versionInfo.FileVersion,
                                        };
                                    }
                                    catch (Exception exception) {
                                        TraceMessage.Write("BaseTest.OnTestDone", "Exception caught when trying to get test container info:" + Environment.NewLine + exception.ToString(), TraceMessageType.Error);
                                    }

                                    msgTestData.ResultDetails = details;

                                    // Flag indicating whether the limits used in this test program are from an approved test plan
                                    msgTestData.IsApprovedTestPlan = Scheduler.GetIsApprovedTestPlan();

                                    msgTestData.TestStopTime = endTime;

                                    // Handle looping
                                    msgTestData.CurrentLoopIteration = currentTest.RuntimeAttributes.CurrentLoopIteration;
                                    msgTestData.MaxLoopIteration = currentTest.RuntimeAttributes.MaxLoopIteration;

                                    // Setting the start and stop time
                                    currentTest.SetTestStartAndStopTimes(ref msgTestData);


                                    // msgDelegate is not null-checked here. If it is unset, the
                                    // call throws and the outer catch turns the test into an
                                    // Abort.
                                    if (result == TestResult.FakePass) {
                                        msgDelegate(QTMInterface.TestMsgType.TestIgnored, msgTestData);
                                    }
                                    else {
                                        msgDelegate(QTMInterface.TestMsgType.TestDone, msgTestData);
                                    }

                                    // Once we have mailed the proper message, clear the desription so that we don't use it for the subsequent passes
                                    currentTest.Properties.DescriptionName = "";

                                    // Check for and mail out Post Condition
                                    TraceMessage.WriteAlways(ToString(), "Checking Post Condition for " + testName, TraceMessageType.Debug);

                                    // The condition is checked against the result that may already
                                    // have been downgraded by the limits check, so limit failures
                                    // can trigger post conditions.
                                    if (currentTest.Properties.PostCondition != null &&
                                        currentTest.Properties.PostConditionAction != PostConditionActions.None.ToString() &&
                                        currentTest.Properties.PostCondition.Enabled &&
                                        currentTest.Properties.PostCondition.IsConditionMet(currentTest.Properties.Parameters, result)) {
                                        // Allow Post Condition to occur even Test Messages on Hold (the "Check All" case), as the "Check All" failure case
                                        // actually used PostCondition actions to complete stop the test program in an "orderly" fashion, killing the "Check All" thread in processes
                                        if (!Scheduler.GlobalStatus.TestMsgHold ||
                                            currentTest.Properties.PostCondition.Action == PostConditionActions.CompleteStopNoRetry) {
                                            if (currentTest.Properties.PostCondition.Action == PostConditionActions.Branch) {
                                                this.Scheduler.GlobalStatus.BranchOnError = true;
                                                // The default target is the configured
                                                // BranchTestIndex. A by-name lookup replaces it only
                                                // when a matching test is found.
                                                string strPath = currentTest.Properties.PostCondition.BranchTestIndex.Trim();

                                                if (currentTest.Properties.PostCondition.BranchByTestName) {
                                                    // find test path by name
                                                    BaseTest foundTest = currentTest.Root.FindTestFromTestName(currentTest.Properties.PostCondition.BranchOnTestName, false, currentTest.Index);
                                                    if (foundTest != null) {
                                                        strPath = foundTest.Index;
                                                    }
                                                }
                                                this.Scheduler.GlobalStatus.BranchOnTestIndex = strPath;
                                            }
                                            else {
                                                // Set the failure action in the test if we're not branching
                                                currentTest.RuntimeAttributes.PostConditionAction = currentTest.Properties.PostCondition.Action;
                                            }

                                            // PauseTestTree pauses the tree and is also stored as
                                            // the test's PostConditionAction by the else branch
                                            // above.
                                            if (currentTest.Properties.PostCondition.Action == PostConditionActions.PauseTestTree) {
                                                this.Scheduler.GlobalStatus.Pause = true;
                                            }

                                            // Handle the case of Post Condition Action CompleteStopNoRetry
                                            // As the Action is explicit in this case, we do not want to
                                            // wait until for the step to complete to stop testing

                                            if (currentTest.Properties.PostCondition.Action == PostConditionActions.CompleteStopNoRetry) {
                                                // If we have a Check All operation in process,
                                                // signal to the operator that there is a stop condition

                                                if (Scheduler.GlobalStatus.TestMsgHold) {
                                                    // Clearing the hold ends any Check All in progress
                                                    // so the stop becomes visible to the operator.
                                                    Scheduler.GlobalStatus.TestMsgHold = false;
                                                }
                                                // Setting Abort here makes the finally block set
                                                // GlobalStatus.Abort, which stops the run at once
                                                // instead of waiting for the step to finish.
                                                result = TestResult.Abort;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                TraceMessage.WriteAlways(ToString(), "Calling CheckToBailOut for " + testName, TraceMessageType.Debug);
                // This reads currentTest even when the registry lookup returned null. That throws,
                // and the catch turns the test into an Abort.
                CheckToBailOut(currentTest);
                // Handle the pause test tree remote command
                if (currentTest.Properties.PauseTreeOnCompletion) {
                    this.Scheduler.GlobalStatus.Pause = true;
                }
            }

            catch {
                // Any exception while processing the result aborts the whole run through the
                // finally block.
                result = TestResult.Abort;
            }
            finally {
                // Important: ensure that we don't leave the registry
                // in a state that it checks the result of the last test through the dotnet ideas
                ((QTMRegistry)Scheduler.QTMData.theRegistry).SetGlobalVariable("CurrentTestDetails", null);

                if (result == TestResult.Abort) {
                    Scheduler.GlobalStatus.Abort = true;
                }
                // The entry is removed even on an exception, so a failed test never stays listed
                // as running.
                if (Scheduler.ListOfTestsRunning.ContainsKey(testName.Trim())) {
                    Scheduler.ListOfTestsRunning.Remove(testName.Trim());
                }

                // The mutex is released only after the running list is updated, so another thread
                // never sees a finished test still in the list.
                Scheduler.mutTest.ReleaseMutex();

                Scheduler.GlobalStatus.ProcessingTestDone = false;
                TraceMessage.WriteAlways(ToString(), "EXIT: TestMessageBroadCaster.OnTestDone(" + testName + ")", TraceMessageType.Debug);
            }
        }

        /// <summary>
        /// Check the total number of tests have been run and compare with user defined BailOut number.
        /// It will bail out if FailedTest > BailOut number
        /// </summary>
        private void CheckToBailOut(BaseTest currentTest) {
            // A bailout only happens when the counters reach their threshold. Any exception here
            // cancels it.
            bool bailOutNow = false;

            try {
                // count failures
                if (((currentTest.CurrentResult == TestResult.Fail) ||
                    (currentTest.CurrentResult == TestResult.Abort))) {
                    this.Scheduler.GlobalStatus.FailedTests++;
                    this.Scheduler.GlobalStatus.ConsectiveFailedTests++;
                }
                else if (currentTest.CurrentResult == TestResult.Pass) {
                    // Reset the consecutive fails
                    this.Scheduler.GlobalStatus.ConsectiveFailedTests = 0;
                }

                // Only these two logic modes are checked, but each configured threshold is tried
                // in turn. A threshold of zero or less disables that check.
                if ((this.Scheduler.GlobalStatus.BailOutLogic == BailOutLogicSelection.FixedNumber) ||
                    (this.Scheduler.GlobalStatus.BailOutLogic == BailOutLogicSelection.FixedTotalPercentage)) {
                    if ((this.Scheduler.GlobalStatus.BailOutLogicFixedNumber > 0) &&
                        (this.Scheduler.GlobalStatus.FailedTests >= this.Scheduler.GlobalStatus.BailOutLogicFixedNumber)) {
                        bailOutNow = true;
                    }
                    else if ((this.Scheduler.GlobalStatus.BailOutLogicFixedNumberConsective > 0) &&
                        (this.Scheduler.GlobalStatus.ConsectiveFailedTests >= this.Scheduler.GlobalStatus.BailOutLogicFixedNumberConsective)) {
                        bailOutNow = true;
                    }
                    else if (this.Scheduler.GlobalStatus.BailOutLogicFixedPercentage > 0 &&
                        Math.Round((this.Scheduler.GlobalStatus.BailOutLogicFixedPercentage * this.Scheduler.GlobalStatus.TotalSelectedTests / 100.00)) >= 1.00 &&
                        this.Scheduler.GlobalStatus.FailedTests >= Math.Round((this.Scheduler.GlobalStatus.BailOutLogicFixedPercentage * this.Scheduler.GlobalStatus.TotalSelectedTests / 100.00))) {
                        bailOutNow = true;
                    }
                    else if (this.Scheduler.GlobalStatus.BailOutLogicFixedPercentageConsective > 0 &&
                        Math.Round((this.Scheduler.GlobalStatus.BailOutLogicFixedPercentageConsective * this.Scheduler.GlobalStatus.TotalSelectedTests / 100.00)) >= 1.00 &&
                        this.Scheduler.GlobalStatus.ConsectiveFailedTests >= Math.Round((this.Scheduler.GlobalStatus.BailOutLogicFixedPercentageConsective * this.Scheduler.GlobalStatus.TotalSelectedTests / 100.00))) {
                        bailOutNow = true;
                    }
                }
            }
            catch {
                bailOutNow = false;
            }

            if (bailOutNow) {
                this.Scheduler.GlobalStatus.BailedOut = true;

                // SESSIONBAILEDOUT is set to the text "True". It is updated if it already exists
                // and added otherwise, which avoids a duplicate-key exception.
                GVData g = new GVData();
                g.Name = "SessionBailedOut".ToUpper();
                g.Value = this.Scheduler.GlobalStatus.BailedOut.ToString();
                if (RALNOZA.GlobalVariableManager.QTMGlobalVariable.GVariables.ContainsKey("SessionBailedOut".ToUpper())) {
                    RALNOZA.GlobalVariableManager.QTMGlobalVariable.SetGlobalVariable("SessionBailedOut".ToUpper(), g.Value);
                }
                else {
                    RALNOZA.GlobalVariableManager.QTMGlobalVariable.GVariables.Add("SessionBailedOut".ToUpper(), g);
                }

                // Bailing out reuses the Abort flag, so the scheduler stops the same way it does
                // for an aborted test.
                this.Scheduler.GlobalStatus.Abort = true;
            }
        }

        private static void GetInputParamInfoFromTestParameters(BaseTest test, out Dictionary<string, CTDS.DM.DataStructures.InputDataStructure.ParamInfo> inputParamInfos, out List<string> outputParamNames) {
            // Parameter names are matched by exact case. A duplicate input name makes Add throw.
            inputParamInfos = new Dictionary<string, CTDS.DM.DataStructures.InputDataStructure.ParamInfo>(StringComparer.Ordinal);
            outputParamNames = new List<string>();

            foreach (Parameters.ParameterCls param in test.Properties.Parameters) {
                // The result of GetIsArray is not used here.
                Parameters.ParameterCls.GetIsArray(param, test is DotNetTest, test.RealName, String.Empty);

                if (param.Type == IOType.Input) {
                    CTDS.DM.DataStructures.InputDataStructure.ParamInfo pInfo = new CTDS.DM.DataStructures.InputDataStructure.ParamInfo() {
                        StrVal = param.Value,
                        ParamUnit = param.Unit,
                    };

                    double dblVal = 0.0;
                    // A non-numeric value keeps Val at its default, and only StrVal holds the
                    // text.
                    if (double.TryParse(param.Value, out dblVal)) {
                        pInfo.Val = dblVal;
                    }

                    inputParamInfos.Add(param.Name, pInfo);
                }
                else if (param.Type == IOType.Output) {
                    outputParamNames.Add(param.Name);
                }
            }
        }


        #region Delegate Operations..
        public void SetTextOutDelegate(TextOutDelegate handler) {

            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetTextOutDelegate", TraceMessageType.Debug);

            try {
                this.textOutDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetTextOutDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetPrintDebugDelegate(PrintDebugDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetPrintDebugDelegate", TraceMessageType.Debug);

            try {
                this.printDebugDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetPrintDebugDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetOnGenericMessageDelegate(GenericMessageDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnGenericMessageDelegate", TraceMessageType.Debug);

            try {
                this.genericMsgDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnGenericMessageDelegate " + e.Message, TraceMessageType.Error);
            }

        }

        #region STIL Updates
        public void SetOnGenericParamMessageDelegate(GenericParamMessageDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnGenericParamMessageDelegate", TraceMessageType.Debug);

            try {
                this.genericParamMsgDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnGenericParamMessageDelegate " + e.Message, TraceMessageType.Error);
            }
        }
        #endregion

        public void SetOnCustomMessageDelegate(CustomMessageDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnCustomMessageDelegate", TraceMessageType.Debug);

            try {
                this.customMsgDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnCustomMessageDelegate " + e.Message, TraceMessageType.Error);
            }

        }
        public void SetOnTpl2WindowDelegate(Tpl2WindowDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnTpl2WindowDelegate", TraceMessageType.Debug);

            try {
                this.tpl2WindowDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnTpl2WindowDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetOnHTMLWindowDelegate(HTMLWindowDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnHTMLWindowDelegate", TraceMessageType.Debug);

            try {
                this.htmlWindowDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetOnHTMLWindowDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetClearDebugMessageDelegate(ClearDebugMsgDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetClearDebugDelegate", TraceMessageType.Debug);

            try {
                this.clearDebugDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetClearDebugDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetSaveDebugMessageDelegate(SaveDebugMsgDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetSaveDebugDelegate", TraceMessageType.Debug);

            try {
                this.saveDebugDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetSaveDebugDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetClearAllDebugDelegate(ClearAllDebugMsgDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetClearAllDebugDelegate", TraceMessageType.Debug);

            try {
                this.clearAllDebugDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetClearAllDebugDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetSaveAllDebugDelegate(SaveAllDebugMsgDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetSaveAllDebugDelegate", TraceMessageType.Debug);

            try {
                this.saveAllDebugDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetSaveAllDebugDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetDebugWindowInFocusDelegate(SetDebugWindowInFocusDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetDebugWindowInFocusDelegate", TraceMessageType.Debug);

            try {
                this.setDebugWindowInFocusDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetDebugWindowInFocusDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void RemoveDebugWindowDelegate(RemoveDebugWindowDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "RemoveDebugWindowDelegate", TraceMessageType.Debug);

            try {
                this.removeDebugWindowDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "RemoveDebugWindowDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        public void SetMessageDelegate(MessageDelegate handler) {
            TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetMessageDelegate", TraceMessageType.Debug);

            try {
                this.msgDelegate = handler;
            }
            catch (Exception e) {
                TraceMessage.Write("RALNOZA.QTMApp.BaseTest", "SetMessageDelegate " + e.Message, TraceMessageType.Error);
            }
        }

        #endregion

        internal void SetDebugMessage(string msg) {
            TraceMessage.Write(ToString(), "SetDebugMessage " + msg, TraceMessageType.Debug);
            try {
                // Debug messages are dropped silently until a message delegate has been set.
                if (msgDelegate != null) {
                    TestMessage msgTestData = new TestMessage();

                    msgTestData.Message = msg;
                    msgTestData.Object = null;
                    msgTestData.Result = TestResult.Pass;
                    msgDelegate(QTMInterface.TestMsgType.Debug, msgTestData);
                }
            }
            catch (Exception e) {
                TraceMessage.Write(ToString(), "SetDebugMessage " + msg + " " + e.Message, TraceMessageType.Error);
            }

        }
    }
}
