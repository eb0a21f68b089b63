using System;
using System.Collections;
using System.Collections.Generic;

using RALNOZA.QsprShared.Config;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QTMInterface;
using RALNOZA.GlobalVariableManager;

namespace RALNOZA.QsprShared.GlobalData
{

    /// <summary>
    /// Holds run state for one scheduler. Run flags live as bits in an int status word; a second
    /// word is used while the secondary queue runs, so both queues can keep their own flags.
    /// </summary>
    public class GlobalStatus
    {
        /// <summary>
        /// Bit word for the main queue, using the StatusFlags values. SavingTree always reads and
        /// writes this word, even while the secondary queue runs.
        /// </summary>
        public int GLOBAL_STATUS;
        /// <summary>
        /// Bit word used instead of GLOBAL_STATUS while SecondaryQueueRunning is true.
        /// </summary>
        public int SECONDARY_STATUS;

        /// <summary>
        /// Indicating if the processing of test result/messages is done
        /// </summary>
        public bool ProcessingTestDone // to make sure queues are read and processed
        {
            get { return processingTestDone; }
            set { processingTestDone = value; }
        }

        /// <summary>
        /// Indicating if a dynamic retry is in progress
        /// </summary>
        public bool InDynamicRetry
        {
            get { return inDynamicRetry; }
            set { inDynamicRetry = value; }
        }

        /// <summary>
        /// Indicating if the dynamic retry is in effect
        /// </summary>
        public bool ApplyDynamicRetry
        {
            get { return applyDynamicRetry; }
            set { applyDynamicRetry = value; }
        }

        /// <summary>
        /// Contains the total count of test cases selected for execution
        /// </summary>
        public int TotalSelectedTestCases
        {
            get { return totalSelectedTestCases; }
            set { totalSelectedTestCases = value; }
        }

        /// <summary>
        /// Total count of tests selected for execution
        /// </summary>
        public int TotalSelectedTests
        {
            get { return totalSelectedTests; }
            set { totalSelectedTests = value; }
        }

        /// <summary>
        /// Contains the count of total failed tests
        /// </summary>
        public int FailedTests
        {
            get { return failedTests; }
            set { failedTests = value; }
        }

        /// <summary>
        /// Contains the count of consecutive total failed tests
        /// </summary>
        public int ConsectiveFailedTests
        {
            get { return consectiveFailedTests; }
            set { consectiveFailedTests = value; }
        }

        /// <summary>
        /// Contains information if the True if test suite is bailed out
        /// </summary>
        public bool BailedOut
        {
            get { return bailedOut; }
            set { bailedOut = value; }
        }

        /// <summary>
        /// Contains information of bail limit for total failed test cases based on fixed Number
        /// </summary>
        public double BailOutLogicFixedNumber
        {
            get { return bailOutLogicFixedNumber; }
            set { bailOutLogicFixedNumber = value; }
        }

        /// <summary>
        /// Contains information of total failed test cases based on fixed percentage
        /// </summary>
        public double BailOutLogicFixedPercentage
        {
            get { return bailOutLogicFixedPercentage; }
            set { bailOutLogicFixedPercentage = value; }
        }

        /// <summary>
        /// Contains information of bail limit for consecutive failed test cases without successful test execution between them based on fixed Number
        /// </summary>
        public double BailOutLogicFixedNumberConsective
        {
            get { return bailOutLogicFixedNumberConsective; }
            set { bailOutLogicFixedNumberConsective = value; }
        }

        /// <summary>
        /// Contains information of bail limit for consecutive failed test cases without successful test execution between them based on fixed percentage
        /// </summary>
        public double BailOutLogicFixedPercentageConsective
        {
            get { return bailOutLogicFixedPercentageConsective; }
            set { bailOutLogicFixedPercentageConsective = value; }
        }

        /// <summary>
        /// Contains the current bail out logic selection
        /// </summary>
        public BailOutLogicSelection BailOutLogic
        {
            get { return bailOutLogic; }
            set { bailOutLogic = value; }
        }

        /// <summary>
        /// Contains if the test need to be skipped if an existing issue marked as showstopper
        /// </summary>
        public bool SkipTCOnOpenIR
        {
            get { return skipTCOnOpenIR; }
            set { skipTCOnOpenIR = value; }
        }

        /// <summary>
        /// Contains if the test need to be skipped if an existing issue marked as setupIssueShowStopper
        /// </summary>
        public bool SkipTCOnOpenSetupIssues
        {
            get { return skipTCOnOpenSetupIssues; }
            set { skipTCOnOpenSetupIssues = value; }
        }

        /// <summary>
        /// Contains if the test need to be skipped if an existing issue marked is marked as automationIssueShowStopper
        /// </summary>
        public bool SkipTCOnOpenAutomationIssues
        {
            get { return skipTCOnOpenAutomationIssues; }
            set { skipTCOnOpenAutomationIssues = value; }
        }

        /// <summary>
        /// Contains information of api base to get the list of existing issues from JIRA
        /// </summary>
        public string SkipTCOnIssuesAPIBase
        {
            get { return skipTCOnIssuesAPIBase; }
            set { skipTCOnIssuesAPIBase = value; }
        }

        /// <summary>
        /// Contains the number of days within which an open or resolved bug causes test cases to be skipped. This information to be used when skipTCOnOpenIR / skipTCOnOpenSetupIssues / skipTCOnOpenAutomationIssues any one is checked.
        /// </summary>
        public int NumberOfDaysToLookUpIssues
        {
            get { return numberOfDaysToLookUpIssues; }
            set { numberOfDaysToLookUpIssues = value; }
        }

        /// <summary>
        /// Flag to check if the UI is loaded fully, this is false if the UI is loaded using QCPROXY
        /// </summary>
        public bool ApplicationLoaded
        {
            get { return applicationLoaded; }
            set { applicationLoaded = value; }
        }




        /// <summary>
        /// To indicate all the test completed and unit testing completed.
        /// </summary>
        public bool EndOfUnitTestingHandled { set; get; }

        /// <summary>
        /// To get the scheulerid for globalstatus
        /// </summary>
        public string SchedulerID { set; get; }

        /// <summary>
        /// To supress the messages from specific test 
        /// </summary>
        public bool TestMsgHold
        {
            get { return testMsgHold; }
            set { testMsgHold = value; }
        }

        /// <summary>
        /// To set and unset setup test mode
        /// </summary>
        public bool SetupTestMode
        {
            get { return setupTestMode; }
            set
            {
                setupTestMode = value;
                // Entering setup test mode starts the setup result at PASSED. Leaving the mode
                // keeps whatever result was last set.
                if (setupTestMode)
                {
                    setupTestStatus = TestResult.TEST_RESULT_PASSED;
                }
            }
        }

        /// <summary>
        /// To set setup test result
        /// </summary>
        public TestResult SetupTestStatus
        {
            get { return setupTestStatus; }
            set { setupTestStatus = value; }
        }




        /// <summary>
        /// To identify if debug mode is on or of. If in this mode the result of 
        /// individsual tests are not collected and stored in the database
        /// </summary>
        public bool IsDebugMode
        {
            get { return isDebugMode; }
            set { isDebugMode = value; }
        }

        /// <summary>
        /// To get the interactive test status in the terms of passed/failed/awaiting feedback
        /// Note: it is different from Internal and External test pass/fail status
        /// </summary>
        public ExecutionStatus InteractiveStatus
        {
            get
            {
                return interactiveStatus;
            }
            set
            {
                interactiveStatus = value;
            }
        }

        /// <summary>
        /// To get the interactive mode flag
        /// This flag will be true when unit testing is initiated.
        /// </summary>
        public bool IsInteractiveMode
        {
            get { return isInteractiveMode; }
            set { isInteractiveMode = value; }
        }

        /// <summary>
        /// To get the internal test status
        /// Note: It is different from Interactive and external test pass/fail status
        /// 
        /// Note: PLS DO NOT USE THIS PROPERTY IF YOU ARE DEVELOPING ANYTHING IN INTERACTIVE MODE
        /// ALWAYS RUN (INTERACTIVE TEST EXEC STATE, NOT TESTRUNNING) TO TRUE.
        /// THIS WILL AVOID DEADLOCK OF INTERACTIVE MODE.
        /// </summary>
        public TestStatus InternalRunTestStatus
        {
            get { return internalRunTestStatus; }
            set { internalRunTestStatus = value; }
        }


        /// <summary>
        /// To get the external test status
        /// Note: It is different from Interactive and internal test pass/fail status
        /// </summary>
        public TestStatus ExternalRunTestStatus
        {
            get { return externalRunTestStatus; }
            set { externalRunTestStatus = value; }
        }

        /// <summary>
        /// To get the feature config info for manual sequence executer.
        /// </summary>
        public CurrentTestInfo NextTestInfo
        {
            get { return nextTestInfo; }
            set { nextTestInfo = value; }
        }


        /// <summary>
        /// Returns all the status information in one line
        /// </summary>
        public int Status
        {
            // Returns only the main-queue word. Flags set while the secondary queue runs are not
            // seen here.
            get { return this.GLOBAL_STATUS; }
        }

        /// <summary>
        /// Every flag accessor except SavingTree goes through this property. Switching
        /// SecondaryQueueRunning therefore swaps which set of flags Stop, Pause, Abort and the
        /// others see.
        /// </summary>
        private int CURRENT_STATUS
        {
            set
            {
                if (SecondaryQueueRunning)
                {
                    this.SECONDARY_STATUS = value;
                }
                else
                {
                    this.GLOBAL_STATUS = value;
                }

            }
            get
            {
                if (SecondaryQueueRunning)
                {
                    return this.SECONDARY_STATUS;
                }
                else
                {
                    return this.GLOBAL_STATUS;
                }
            }
        }

        /// <summary>
        /// This flag indicates that normal execution is running whether its fore ground & background execution
        /// or secondary quue is running
        /// </summary>
        private bool secondaryQueueRunning = false;
        /// <summary>
        /// Both branches store the value and raise the event. Only clearing the flag also writes
        /// true into TestRunningById for this scheduler, so SchedulerID must be set before it is
        /// cleared.
        /// </summary>
        public bool SecondaryQueueRunning
        {
            set
            {
                if (value)
                {
                    secondaryQueueRunning = value;
                    OnRunningStateChanged(RunningStateChanged.SecondaryQueueRunning);
                }
                else
                {
                    secondaryQueueRunning = value;
                    OnRunningStateChanged(RunningStateChanged.SecondaryQueueRunning);
                    GlobalInformation.TestRunningById[this.SchedulerID] = true;
                }
            }
            get
            {
                return secondaryQueueRunning;
            }
        }

        /// <summary>
        /// List of plugins
        /// </summary>
        public ArrayList PluginList
        {
            set
            {
                pluginList = value;
            }
            get
            {
                return pluginList;
            }
        }

        /// <summary>
        /// To get the global test result, whose output will be Go or No-Go
        /// </summary>
        public TestResult GlobalTestResult
        {
            get { return globalTestResult; }
            set
            {
                globalTestResult = value;
                // Every assignment is also published as the GONOGO_RESULT shared variable for this
                // scheduler, whether or not the value changed.
                QTMGlobalVariable.SetGlobalVariable("GONOGO_RESULT", globalTestResult.ToString(), this.SchedulerID);
            }
        }


        /// <summary>
        /// If this flag is ON, then process plugins.
        /// </summary>
        public bool ProcessTestResultsPlugIns
        {
            get { return processTestResultsPlugIns; }
            set
            {
                processTestResultsPlugIns = value;
            }
        }

        #region Node Status
        /// <summary>
        /// To get the test tree node status
        /// Available node selection: Default, Branch, Sequence, Test, Comment, Empty
        /// </summary>
        public TestTreeSelectedNode TestTreeNodeStatus
        {
            get
            {
                return tNodeStatus;
            }
            set
            {
                // The toolbar callback runs before the value is stored. If the callback throws,
                // the exception is traced and swallowed, and the old node status stays in place.
                try
                {
                    TraceMessage.Write("RALNOZA.QTMApplication.GlobalStatus", "TestTreeNodeStatus", TraceMessageType.Trace);
                    if (QTMData.UpdateToolBar != null)
                    {
                        QTMData.UpdateToolBar(value);
                    }
                    tNodeStatus = value;
                }
                catch (Exception exc)
                {
                    TraceMessage.Write("RALNOZA.QTMApplication.GlobalStatus", "TestTreeNodeStatus " + exc.Message, TraceMessageType.Exception);
                }
            }
        }

        /// <summary>
        /// To get the registry node status
        /// Available node selection: RegistryEmpty, LastUpdatedValutRNode,CustomRNode
        /// </summary>
        public RegistrySelectedNode RegistryNodeStatus
        {
            get
            {
                return rNodeStatus;
            }
            set
            {
                // Same order as TestTreeNodeStatus: if the toolbar callback throws, the new value
                // is not stored.
                try
                {
                    TraceMessage.Write("RALNOZA.QTMApplication.GlobalStatus", "RegistrySelectedNode", TraceMessageType.Trace);
                    if (QTMData.UpdateToolBar != null)
                    {
                        QTMData.UpdateToolBar(value);
                    }
                    rNodeStatus = value;
                }
                catch (Exception exc)
                {
                    TraceMessage.Write("RALNOZA.QTMApplication.GlobalStatus", "RegistrySelectedNode " + exc.Message, TraceMessageType.Exception);
                }
            }
        }

        /// <summary>
        /// To store test tree node selection
        /// </summary>
        private TestTreeSelectedNode tNodeStatus = TestTreeSelectedNode.Empty;

        /// <summary>
        /// To store registry tree node selection
        /// </summary>
        private RegistrySelectedNode rNodeStatus = RegistrySelectedNode.Empty;
        #endregion


        /// <summary>
        /// To reset all the status info to default
        /// </summary>
        public void Reset()
        {
            // Zeroes every bit of the active word at once. If the main queue is active, this
            // includes SAVING_TREE, and no TreeSavingStatusChangedEvent is raised for it.
            CURRENT_STATUS = 0;
            QTMGlobalVariable.SetGlobalVariable("QSPR_STOP", false.ToString(), this.SchedulerID);
            QTMGlobalVariable.SetGlobalVariable("QSPR_ABORT", false.ToString(), this.SchedulerID);
            QTMGlobalVariable.SetGlobalVariable("QTM_ABORT", false.ToString(), this.SchedulerID);
            QTMGlobalVariable.SetGlobalVariable("QTM_STOP", false.ToString(), this.SchedulerID);
            // After the zeroing above Pause is already false, so this raises no Pause event. Stop
            // below still raises its event and rewrites the stop variables, because its setter
            // always does.
            Pause = false;
            Stop = false;
            TestCaseRunning = false;
            // The failed-test list is kept while the secondary queue runs, so a secondary reset
            // does not wipe the main run's failures.
            if (!SecondaryQueueRunning)
            {
                ListOfFailedTests = "";
            }
        }

        /// <summary>
        /// Holds the branch on test index, these indexes will be compared with the result 
        /// event at run time and accordingly test sequence is built. 
        /// </summary>
        private string branchOnTestIndex = "";

        /// <summary>
        /// drawpath and clicknode function call need this flag. We dont want to screen the node is selected or 
        /// store the result of execution for an individual test
        /// </summary>
        public bool RightClick
        {
            get
            {
                if ((CURRENT_STATUS & (byte)StatusFlags.RIGHT_CLICK) == (byte)StatusFlags.RIGHT_CLICK)
                    return true;
                else
                    return false;
            }
            set
            {
                // ~(byte)flag is computed as an int, so for 0x01 the mask is -2 (all bits set
                // except bit 0). Only this bit is cleared, and any higher bits of the int word are
                // kept.
                if (value == true)
                    CURRENT_STATUS |= (byte)StatusFlags.RIGHT_CLICK;
                else
                    CURRENT_STATUS &= ~(byte)StatusFlags.RIGHT_CLICK;
            }
        }

        /// <summary>
        /// Indicates if a stop has been requested for the scheduler
        /// </summary>
        public bool Stop
        {
            get
            {
                if ((CURRENT_STATUS & (byte)StatusFlags.STOP) == (byte)StatusFlags.STOP)
                    return true;
                else
                    return false;
            }
            set
            {
                TraceMessage.Write("RALNOZA.QTMApplication.GlobalStatus", "STOP", TraceMessageType.Trace);
                if (value == true)
                {
                    // XOR toggles the bit, so it is applied only when the state actually differs.
                    // Without that check, setting true twice would clear the flag.
                    if (Stop == false)
                        CURRENT_STATUS ^= (byte)StatusFlags.STOP;
                    // Both the QSPR and QTM stop variables are written on every set, and the Stop
                    // event is raised even when the value is unchanged.
                    QTMGlobalVariable.SetGlobalVariable("QSPR_STOP", true.ToString(), this.SchedulerID);
                    QTMGlobalVariable.SetGlobalVariable("QTM_STOP", true.ToString(), this.SchedulerID);
                }
                else if (value == false)
                {
                    if (Stop == true)
                        CURRENT_STATUS ^= (byte)StatusFlags.STOP;
                    QTMGlobalVariable.SetGlobalVariable("QSPR_STOP", false.ToString(), this.SchedulerID);
                    QTMGlobalVariable.SetGlobalVariable("QTM_STOP", false.ToString(), this.SchedulerID);
                }
                OnRunningStateChanged(RunningStateChanged.Stop);
            }
        }


        /// <summary>
        /// Pause changes only the status bit, not any shared variable. The event is raised only
        /// when the state really changes.
        /// </summary>
        public bool Pause
        {
            get
            {
                if ((CURRENT_STATUS & (byte)StatusFlags.PAUSE) == (byte)StatusFlags.PAUSE)
                    return true;
                else
                    return false;
            }
            set
            {
                TraceMessage.Write("RALNOZA.QTMApplication.GlobalStatus", "Pause", TraceMessageType.Trace);
                if (value == true)
                {
                    if (Pause == false)
                    {
                        CURRENT_STATUS ^= (byte)StatusFlags.PAUSE;
                        OnRunningStateChanged(RunningStateChanged.Pause); // Broadcast that the execution state has changed.
                    }
                }
                else if (Pause == true)
                {
                    CURRENT_STATUS ^= (byte)StatusFlags.PAUSE;
                    OnRunningStateChanged(RunningStateChanged.Pause); // Broadcast that the execution state has changed.
                }
            }
        }

        public bool Abort
        {
            get
            {
                if ((CURRENT_STATUS & (byte)StatusFlags.ABORT) == (byte)StatusFlags.ABORT)
                    return true;
                else
                    return false;

            }
            set
            {
                if (value == true)
                {
                    if (Abort == false)
                        CURRENT_STATUS ^= (byte)StatusFlags.ABORT;
                    QTMGlobalVariable.SetGlobalVariable("QSPR_ABORT", true.ToString(), this.SchedulerID);
                    QTMGlobalVariable.SetGlobalVariable("QTM_ABORT", true.ToString(), this.SchedulerID);
                    // Aborting always also requests a stop. Clearing Abort does not clear Stop.
                    Stop = true;
                }
                else if (value == false)
                {
                    if (Abort == true)
                        CURRENT_STATUS ^= (byte)StatusFlags.ABORT;
                    QTMGlobalVariable.SetGlobalVariable("QSPR_ABORT", false.ToString(), this.SchedulerID);
                    QTMGlobalVariable.SetGlobalVariable("QTM_ABORT", false.ToString(), this.SchedulerID);
                }
                // Raised after the nested Stop event, so listeners see Stop first and then Abort.
                OnRunningStateChanged(RunningStateChanged.Abort);
            }
        }

        /// <summary>
        /// Delegate/Event indicating that Saving status has been changed
        /// </summary>
        /// <param name="saving">If true, saving has begun; otherwise, saving has ended</param>
        public delegate void TreeSavingStatusChanged(bool saving);
        /// <summary>
        /// Raised when the tree saving status changes between saving and not saving
        /// </summary>
        public event TreeSavingStatusChanged TreeSavingStatusChangedEvent;

        /// <summary>
        /// Raises the TreeSavingStatusChangedEvent event
        /// </summary>
        /// <param name="saving">If true, saving has begun; otherwise, saving has ended</param>
        private void OnTreeSavingStateChanged(bool saving)
        {
            if (TreeSavingStatusChangedEvent != null)
            {
                TreeSavingStatusChangedEvent(saving);
            }
        }

        /// <summary>
        /// Contains information if tests are being saved to database
        /// </summary>
        public bool SavingTree
        {
            get
            {
                // Reads GLOBAL_STATUS directly rather than CURRENT_STATUS, so the saving state is
                // shared by both queues.
                if ((GLOBAL_STATUS & (byte)StatusFlags.SAVING_TREE) == (byte)StatusFlags.SAVING_TREE)
                    return true;
                else
                    return false;
            }
            set
            {
                // The event is raised only on a real change, so listeners get exactly one
                // notification per begin and per end of saving.
                if (value != SavingTree)
                {
                    GLOBAL_STATUS ^= (byte)StatusFlags.SAVING_TREE;
                    OnTreeSavingStateChanged(value);
                }
            }
        }

        /// <summary>
        /// Contains information if the test suite needs to branch on 
        /// error. If the flag is false, after an error test suite should continue 
        /// pointing to the next test to be executed. If the flag is true then the 
        /// reader needs to check the branchToTestIndex for the address of the test/sequence 
        /// the next test to be executed.
        /// </summary>
        public bool BranchOnError
        {
            get
            {
                if ((CURRENT_STATUS & (byte)StatusFlags.BRANCH_ON_ERROR) == (byte)StatusFlags.BRANCH_ON_ERROR)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                {
                    if (BranchOnError == false)
                        CURRENT_STATUS ^= (byte)StatusFlags.BRANCH_ON_ERROR;
                }
                else if (BranchOnError == true)
                {
                    // Turning branch-on-error off also clears the branch target. Turning it on
                    // leaves BranchOnTestIndex unchanged, so the target can be set before or
                    // after.
                    CURRENT_STATUS ^= (byte)StatusFlags.BRANCH_ON_ERROR;
                    this.BranchOnTestIndex = "";
                }
            }
        }

        /// <summary>
        /// If the DVT mode is true then set the tree type to be DVT so all the scenarios
        /// are executed in DVT mode
        /// </summary>
        public bool DVTMode
        {
            get { return dvtMode; }
            set
            {
                dvtMode = value;
                // Only switching DVT on writes TreeType. Switching it off leaves the shared
                // TreeType variable as it was.
                if (value)
                {
                    QTMGlobalVariable.SetGlobalVariable("TreeType", TreeTypes.DVT.ToString(), this.SchedulerID);
                }
            }
        }

        /// <summary>
        /// To store the DVT mode status
        /// </summary>
        private bool dvtMode = false;

        /// <summary>
        /// To get the simulator mode status
        /// True: Launch qTM in simulator mode 
        /// False: Launch qTM in normal mode
        /// </summary>
        public bool SimulatorMode
        {
            get { return simulatorMode; }
            set
            {
                simulatorMode = value;
                GlobalInformation.SetGlobalVariable("SimulationMode", value);
            }
        }

        /// <summary>
        /// To store the simulator mode status
        /// </summary>
        private bool simulatorMode = false;


        /// <summary>
        /// If this is true then test suite will stop the moment a failure event is received
        /// </summary>
        public bool StopOnFirstTestFailure
        {
            // Always false in debug mode, whatever was stored.
            get { return !IsDebugMode && stopOnFirstTestFailure; }
            set
            {
                // Stop-on-failure and pause-on-failure exclude each other: enabling one clears the
                // other. Disabling one leaves the other untouched.
                if (value == true)
                {
                    if (pauseOnTestFailure == true)
                    {
                        pauseOnTestFailure = false;
                    }
                }
                stopOnFirstTestFailure = value;
            }
        }

        /// <summary>
        /// If this flag is set to true test suite will pause the moment 
        /// a failure event is received
        /// </summary>
        public bool PauseOnTestFailure
        {
            // Always false in debug mode, whatever was stored.
            get { return !IsDebugMode && pauseOnTestFailure; }
            set
            {
                if (value == true)
                {
                    if (stopOnFirstTestFailure == true)
                    {
                        stopOnFirstTestFailure = false;
                    }
                }
                pauseOnTestFailure = value;
            }
        }

        /// <summary>
        /// If this is true then the failed tests are shown
        /// </summary>
        public bool ShowFailedTests
        {
            get { return showFailedtests; }
            set
            {
                showFailedtests = value;
            }
        }


        #region QSPR Suppress Messages

        /// <summary>
        /// Suppresses all messages other than card details,
        /// errors, exceptions from qTM, Support Tools, Plug-ins
        /// Available from QSPR Version 1.3.4.0
        /// </summary>
        private static bool suppressMessagesMode = false;
        /// <summary>
        /// Static, so it applies to every GlobalStatus instance. Setting false always ends
        /// suppressed logging, even when suppression was already off.
        /// </summary>
        public static bool SuppressAllMessagesMode
        {
            get { return suppressMessagesMode; }
            set
            {
                if (value == false)
                {
                    TraceMessage.EndSuppressedMsgLogging();
                }
                suppressMessagesMode = value;
            }
        }

        #endregion

        /// <summary>
        /// Indicates if automation Mode is on or off. This flag enables automation mode 
        /// also may end up expanding a tree.
        /// </summary>
        private static bool automationMode = false;
        /// <summary>
        /// Static and shared by all schedulers. Every assignment calls SetAutomationModeFlag, even
        /// when the value is unchanged.
        /// </summary>
        public static bool AutomationMode
        {
            get { return automationMode; }
            set
            {
                automationMode = value;
                GlobalInformation.SetAutomationModeFlag();
            }
        }
        /// <summary>
        /// To enable/disable regex support on registry names/rnode names
        /// </summary>
        private static bool regexSupportEnabled = true;
        public static bool RegexSupportEnabled
        {
            get { return regexSupportEnabled; }
            set { regexSupportEnabled = value; }
        }

        #region Scheduler events for outagemanager
        /// <summary>
        /// Identifies which state changed in RunningStatusChangedEvent. Listeners read the new
        /// value back from this instance.
        /// </summary>
        public enum RunningStateChanged : int
        {
            TestRunning,
            SecondaryQueueRunning,
            Pause,
            Stop,
            Abort,
        }
        public delegate void RunningStatusChanged(RunningStateChanged state);

        public event RunningStatusChanged RunningStatusChangedEvent;

        /// <summary>
        /// Raises the RunningStatusChangedEvent event
        /// </summary>
        /// <param name="state">The running state that has changed</param>
        private void OnRunningStateChanged(RunningStateChanged state)
        {
            if (RunningStatusChangedEvent != null)
            {
                RunningStatusChangedEvent(state);
            }
        }

        /// <summary>
        /// Besides the status bit, keeps GlobalInformation.TestRunningById in step for this
        /// scheduler, so SchedulerID must be set before this is assigned.
        /// </summary>
        public bool TestRunning
        {
            get
            {
                if ((CURRENT_STATUS & (byte)StatusFlags.TEST_RUNNING) == (byte)StatusFlags.TEST_RUNNING)
                    return true;
                else
                    return false;
            }
            set
            {
                if (value == true)
                {
                    CURRENT_STATUS |= (byte)StatusFlags.TEST_RUNNING;
                    GlobalInformation.TestRunningById[this.SchedulerID] = true;
                }
                else
                {
                    CURRENT_STATUS &= ~(byte)StatusFlags.TEST_RUNNING;
                    GlobalInformation.TestRunningById[this.SchedulerID] = false;
                }
                OnRunningStateChanged(RunningStateChanged.TestRunning);
            }

        }

        #endregion
        public TreeRegistrationStatus RegistrationStatus
        {
            get
            {
                return registrationStatus;
            }
            set
            {
                registrationStatus = value;
            }
        }

        public string BranchOnTestIndex
        {
            get
            {
                return branchOnTestIndex;
            }
            set
            {
                branchOnTestIndex = value;
            }
        }

        private TreeRegistrationStatus registrationStatus = new TreeRegistrationStatus();

        public string CurrentNodeIndex
        {
            get
            {
                return currentNodeIndex;
            }
            set
            {
                currentNodeIndex = value;
            }
        }

        public object RootTest
        {
            set
            {
                root = value;
            }
            get
            {
                return root;
            }
        }

        private string currentNodeIndex = "";

        private string currentNodePath = "";

        public string TreeName { get; set; }

        public string CurrentNodePath
        {
            get
            {
                return currentNodePath;
            }
            set
            {
                currentNodePath = value;
            }
        }


        #region Machinecontrol: IR
        private string loopDetails = "";
        private string secondaryLoopDetails = "";

        private string loopDetailsComplete = "";
        private string secondaryLoopDetailsComplete = "";

        /// <summary>
        /// Kept separately for the main and the secondary queue. Which copy is read or written
        /// depends on SecondaryQueueRunning at the time of the call.
        /// </summary>
        public string LoopDetails
        {
            get
            {
                if (this.SecondaryQueueRunning)
                {
                    return secondaryLoopDetails;
                }
                else
                {
                    return loopDetails;
                }
            }
            set
            {
                if (this.SecondaryQueueRunning)
                {
                    secondaryLoopDetails = value;
                }
                else
                {
                    loopDetails = value;
                }

            }
        }

        /// <summary>
        /// Split per queue in the same way as LoopDetails.
        /// </summary>
        public string LoopDetailsComplete
        {
            get
            {
                if (this.SecondaryQueueRunning)
                {
                    return secondaryLoopDetailsComplete;
                }
                else
                {
                    return loopDetailsComplete;
                }
            }
            set
            {
                if (this.SecondaryQueueRunning)
                {
                    secondaryLoopDetailsComplete = value;
                }
                else
                {
                    loopDetailsComplete = value;
                }

            }
        }
        #endregion

        private TestResult globalTestResult = TestResult.TEST_RESULT_PASSED;

        /// <summary>
        /// List of plugins
        /// </summary>
        private ArrayList pluginList = new ArrayList();




        #region Automation mode - check test case done status
        /// <summary>
        /// Public mutable list. Reset does not clear it; only ListOfFailedTests is reset.
        /// </summary>
        public List<Int64> FailedTestCases = new List<Int64>();
        public string ListOfFailedTests
        {
            get
            {
                return listOfFailedTest;
            }
            set
            {
                listOfFailedTest = value;
            }
        }
        private string listOfFailedTest = "";
        #endregion

        #region Fields
        /// <summary>
        /// Status will be false by default as this will be made true only if
        /// global test result can store data as result event is bound.
        /// If TCL executor executes, bind to template result event to do it.
        /// </summary>
        private bool processTestResultsPlugIns = false;
        private bool applicationLoaded = false;
        private bool testMsgHold = false;
        private bool setupTestMode = false;
        private TestResult setupTestStatus = TestResult.TEST_RESULT_PASSED;
        private bool isDebugMode = false;
        private ExecutionStatus interactiveStatus = ExecutionStatus.Unknown;
        private bool isInteractiveMode = false;
        private TestStatus internalRunTestStatus = TestStatus.NotSet;
        private TestStatus externalRunTestStatus = TestStatus.NotSet;
        private CurrentTestInfo nextTestInfo;
        private bool stopOnFirstTestFailure = false;
        private bool pauseOnTestFailure = false;
        private bool showFailedtests = false;
        private object root;

        private bool applyDynamicRetry = false;
        private bool inDynamicRetry = false;
        private bool processingTestDone = false;

        private int totalSelectedTests = 0;
        private int failedTests = 0;
        private int consectiveFailedTests = 0;
        private int totalSelectedTestCases = 0;

        #region Automation mode
        private bool bailedOut = false;
        private bool skipTCOnOpenIR = false;
        private bool skipTCOnOpenSetupIssues = false;
        private bool skipTCOnOpenAutomationIssues = false;
        private string skipTCOnIssuesAPIBase = "http://issues.example:8777/api/TestCases/GetOpenIssues";
        private int numberOfDaysToLookUpIssues = 30;
        private double bailOutLogicFixedNumber = 0.0;
        private double bailOutLogicFixedPercentage = 0.0;
        private double bailOutLogicFixedNumberConsective = 0.0;
        private double bailOutLogicFixedPercentageConsective = 0.0;
        private BailOutLogicSelection bailOutLogic;
        #endregion

        public List<Int64> ConsectiveFailedTestCases = new List<Int64>();
        #endregion Fields

        #region Executor Status effecting global status
        private bool testCaseRunning = false;
        public bool TestCaseRunning
        {
            get
            {
                return testCaseRunning;
            }
            set
            {
                testCaseRunning = value;
            }
        }
        #endregion

        #region Status enums
        public enum ExecutionStatus : int
        {
            Unknown = 0,
            Passed = 1,
            Failed = 2,
            Executing = 4,
            AwaitingFeedback = 5,
            // Names the test objects use for the same states.
            Pass = Passed,
            Fail = Failed,
            Waiting = AwaitingFeedback,
        }

        /// <summary>
        /// Bit positions inside the int status words. GO_NO_GO has no accessor in this class.
        /// </summary>
        public enum StatusFlags : byte
        {
            RIGHT_CLICK = 0x01,
            STOP = 0x02,
            GO_NO_GO = 0x04,
            TEST_RUNNING = 0x08,
            BRANCH_ON_ERROR = 0x10,
            ABORT = 0x20,
            SAVING_TREE = 0x40,
            PAUSE = 0x80,
        }

        public enum TestStatus : int
        {
            NotSet = 0,
            Passed = 1,
            Failed = 2,
            Exception = 3,
            // Names the test objects use for the same states.
            NOT_RUN = NotSet,
            PASS = Passed,
            FAIL = Failed,
            ERROR = Exception,
        }
        #endregion
    }

    /// <summary>
    /// Per-scheduler holder for the tester configuration, the message queue and references. The
    /// toolbar callback, feature config and kernels are static and shared.
    /// </summary>
    public class QTMData
    {
        public delegate void OnUpdateToolBar(object value);
        /// <summary>
        /// Static hook used by the node-status setters in GlobalStatus. While it is null, those
        /// setters only store the value.
        /// </summary>
        public static OnUpdateToolBar UpdateToolBar = null;

        private ArrayList testerConfigList = new ArrayList();
        public ArrayList TesterConfigurationList
        {
            get
            {
                return testerConfigList;
            }
            set
            {
                testerConfigList = value;
            }
        }

        /// <summary>
        /// Reference to the object theRegistry
        /// </summary>
        public object theRegistry
        {
            get;
            set;
        }

        /// <summary>
        /// Reference to theScenarioHandler
        /// </summary>
        public object scenarioHandler
        {
            get;
            set;
        }

        /// <summary>
        /// Reference to the Message Queue
        /// </summary>
        public ArrayList messageQueue
        {
            get;
            set;
        }
        /// <summary>
        /// To get the current scheduler id
        /// </summary>
        public string SchedulerID { get; set; }

        /// <summary>
        /// Lets see the queue for failed message: Mainly used for process time improvement task requirement
        /// </summary>
        public bool PeekForFailedMessageInQueue()
        {
            bool result;
            // Only TEST_END_MSG entries count. A FAILED or EXCEPTION result in any other message
            // type is ignored. An empty queue returns false.
            foreach (MsgData msgData in messageQueue)
            {
                if (msgData.msgType == TestMsgType.TEST_END_MSG)
                {
                    if (msgData.Result == TestResult.TEST_RESULT_FAILED || msgData.Result == TestResult.TEST_RESULT_EXCEPTION)
                    {
                        result = true;
                        return result;
                    }
                }
            }
            return false;
        }


        public static SupportedKernels Kernels;
        /// <summary>
        /// Feature configuration info for embedded interface supported or not
        /// </summary>
        private static FeatureConfig fc = new FeatureConfig(true);

        public static FeatureConfig FeatureConfigInfo
        {
            get
            {
                // If it was set to null, it is rebuilt with the parameterless constructor. The
                // initial instance uses the constructor with true, so the two can differ.
                if (fc == null)
                {
                    fc = new FeatureConfig();
                }

                return QTMData.fc;
            }
            set
            {
                fc = value;
            }
        }
        private WorkspaceConfig wc = new WorkspaceConfig();
        public WorkspaceConfig WConfig
        {
            set
            {
                wc = value;
            }
            get
            {
                return wc;
            }
        }

        public static void DoEvents()
        {
            System.Windows.Forms.Application.DoEvents();
        }

        public delegate ArrayList UpdateGVForLinkedTree(string p, out Dictionary<string, string> overwrittenConfigs);
        public UpdateGVForLinkedTree UpdateGVForLinkTree;
        /// <summary>
        /// Returns null and sets overwriteConfigs to null when no delegate is attached.
        /// </summary>
        public ArrayList UpdateGlobalVbleForLinkedTree(string p, out Dictionary<string, string> overwriteConfigs)
        {
            ArrayList tempTesterConfigList = null;
            overwriteConfigs = null;
            if (UpdateGVForLinkTree != null) // only when it is set, this will get called, else it will not be called.
            {
                tempTesterConfigList = UpdateGVForLinkTree(p, out overwriteConfigs);
            }
            return tempTesterConfigList;
        }

        public void UpdateGlobalVble(bool GetFromTesterConfig, ArrayList testerConfigListFromPlugins)
        {
            try
            {
                if (GetFromTesterConfig)
                {
                    // When GetFromTesterConfig is true, the plugin list replaces the stored list,
                    // even if it is null.
                    TesterConfigurationList = testerConfigListFromPlugins;
                }

                if (TesterConfigurationList != null)
                {
                    // Iterates over a ToArray copy, so the stored list can change during the loop
                    // without breaking it. Every entry must be a TesterConfigurationInfo, or the
                    // cast throws.
                    foreach (TesterConfigurationInfo testerconfig in TesterConfigurationList.ToArray())
                    {
                        // If any write throws, the remaining entries are skipped. Entries written
                        // before the failure stay set, and the error is only traced.
                        QTMGlobalVariable.SetGlobalVariable(testerconfig.Name, testerconfig.Value, this.SchedulerID);
                    }
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.QTM", "UpdateGlobalVble " + exc.Message, TraceMessageType.Exception);
            }
        }
    }

}
