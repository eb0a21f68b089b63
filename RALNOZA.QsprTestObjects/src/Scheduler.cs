/*
 * Schedules and runs trees of folder tests, either as a full unit run or as a chain of queued
 * debug runs, and reports each stage through one message delegate. ScheduleTests resets runtime
 * state, queues the folder and hands off to RunUnitTests or RunDebugTests, which wrap each run in
 * start and end messages built from global variables and tester configuration. Failed, must-run
 * and prerequisite tests are recorded per rerun iteration, and the iteration counter lives in an
 * environment global variable, so one pass's failures decide whether the next pass runs. Linked
 * trees push the global variables they overwrite onto a stack and restore them at their end.
 * LoopTest repeats a loop folder by count, time or scenario rows and decides after each iteration
 * whether to stop. SetMessageDelegate must be called before tests run, because several paths
 * invoke the delegate without a null check.
 */
namespace RALNOZA.QsprTestObjects
{
    using RALNOZA.QsprShared.Dialogs;
    using RALNOZA.QsprShared.GlobalData;
    using RALNOZA.QsprShared.Trace;
    using RALNOZA.QsprShared.Utilities;
    using RALNOZA.QsprTestObjects;
    using RALNOZA.QsprTestObjects.Loops;
    using RALNOZA.QsprTestObjects.Parameters;
    using RALNOZA.QsprTestObjects.Registry;
    using RALNOZA.QsprTestObjects.Tests.Base;
    using RALNOZA.QsprTestObjects.Tests.TestCase;
    using RALNOZA.QTMInterface;
    using RALNOZA.QTMScriptKernel;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using System.Xml.Serialization;
    using RALNOZA.QTMDotNetKernelInterface.Environment;
    
    /// <summary>
    /// Holds all run state for one test tree session: the two queues, the rerun bookkeeping, the
    /// linked-tree snapshot stack and the message delegate. The broadcaster and kernel manager it
    /// creates each get a back reference to it.
    /// </summary>
    public class Scheduler
    {
        /// <summary>
        /// The numeric value of each member indexes soundFiles in SetDebugMessage: CRITICAL is 0,
        /// INFO 1 and TESTFAIL 2. None is 3 and has no entry, but SetDebugMessage never plays a
        /// sound for None.
        /// </summary>
        public enum SoundLevel
        {
            CRITICAL,
            INFO,
            TESTFAIL,
            None
        }
        /// <summary>
        /// ScheduleTests handles only GoNoGo and Debug; SetupTest falls to the default case, which
        /// queues nothing and returns false.
        /// </summary>
        public enum TestingType
        {
            GoNoGo,
            Debug,
            SetupTest
        }

        /// <summary>
        /// Receives every outgoing test message and is set through SetMessageDelegate. Some senders
        /// check it for null and skip sending, while others call it directly and throw
        /// NullReferenceException when it is unset.
        /// </summary>
        internal MessageDelegate msgDelegate;
        /// <summary>
        /// Carries StopOnError from one debug folder to the next within a chain of RunDebugTests
        /// calls. Only CompleteStop, CompleteStopNoRetry and IgnoreSession are copied into the next
        /// folder, and the value goes back to None once the active queue is empty.
        /// </summary>
        private StopOnErrorTypes stopOnError;
        /// <summary>
        /// Copied from the root's runtime attributes after each unit pass in RunUnitTests, and
        /// cleared to None by ResetGlobals and ResetGlobalsForLinks.
        /// </summary>
        public PostConditionActions postConditionAction;
        /// <summary>
        /// Created once in the constructor; its string form is given to GlobalStatus, QTMData and
        /// the environment, so all three carry the same identifier.
        /// </summary>
        private Guid SchedulerID;
        private TestMessageBroadCaster testMsgBroadCaster;
        private TestKernelManager kernelMgr;
        public RALNOZA.QTMDotNetKernelInterface.Environment.QSPREnvironment Env;
        /// <summary>
        /// Indexed by the numeric value of SoundLevel, so the array needs one entry for each of
        /// CRITICAL, INFO and TESTFAIL, in that order. All three entries name the same file.
        /// </summary>
        public static string[] soundFiles =
        {
            "Notify.wav",
            "Notify.wav",
            "Notify.wav"
        };
        
        //For Play Sound Windows API
        public const int SND_ASYNC = 0x0001;
        /// <summary>
        /// SND_FILENAME makes PlaySound treat its first argument as a file path. SND_ASYNC makes
        /// the call return at once while the sound plays, so SetDebugMessage does not wait for the
        /// sound to finish.
        /// </summary>
        public const int SND_FILENAME = 0x00020000;
        /// <summary>
        /// Win32 PlaySound from winmm.dll. hMod is passed as IntPtr.Zero because the sound is read
        /// from a file, not from a module resource.
        /// </summary>
        [DllImport("winmm.dll", SetLastError = true)]
        public static extern Boolean PlaySound(String pszSound, IntPtr hMod, int sf);
        
        /// <summary>
        /// XmlIgnore keeps this mutex out of XML serialization of the scheduler; it is created
        /// without initial ownership.
        /// </summary>
        [XmlIgnore]
        public Mutex mutTest = new Mutex(false);
        
        /// <summary>
        /// Also excluded from XML serialization.
        /// </summary>
        [XmlIgnore]
        public Hashtable ListOfTestsRunning = new Hashtable();
        
        /// <summary>
        /// RunUnitTests always dequeues from this queue. QueueTests and RunDebugTests use
        /// secondaryQueue instead while GlobalStatus.SecondaryQueueRunning is set.
        /// </summary>
        private Queue testQueue= new Queue();
        private Queue secondaryQueue = new Queue();
        /// <summary>
        /// Name and value of the loop iteration that started the current linked tree.
        /// HandleEachLoopCondition sets both just before StartOfLinkedTesting,
        /// AddExtraLinkedTreeConfigs turns them into a tester configuration entry, and the finally
        /// block of EndOfLinkedTesting clears them.
        /// </summary>
        private string linkedLoopName = "";
        private string linkedLoopValue = "";
        /// <summary>
        /// Invoked at the start of every rerun pass in RunUnitTests; the constructor assigns a
        /// reset of the root's runtime states.
        /// </summary>
        public Action RerunStarted;

        /// <summary>
        /// Tester configuration entries for the linked tree being run. The list is replaced at each
        /// linked start, extended by AddExtraLinkedTreeConfigs, merged into the end message and
        /// cleared in EndOfLinkedTesting.
        /// </summary>
        private ArrayList linkedTreeTesterConfigs = new ArrayList();
        /// <summary>
        /// Each StartOfLinkedTesting pushes the global variable values that the linked tree's
        /// configuration overwrote, and EndOfLinkedTesting pops them and writes them back, so
        /// nested linked trees restore in reverse order of starting. ResetGlobals empties it at
        /// every unit start.
        /// </summary>
        Stack<object> gvInfoStack = new Stack<object>();

        /// <summary>
        /// QTM Global status.
        /// </summary>
        public GlobalStatus GlobalStatus = new GlobalStatus();

        /// <summary>
        /// QTM Data
        /// </summary>
        public QTMData QTMData = new QTMData();

        /// <summary>
        /// The scheduler constructor
        /// </summary>
        public Scheduler()
        {
            // The ID is created first because GlobalStatus, QTMData and the environment below all
            // take its string form.
            SchedulerID = Guid.NewGuid();

            this.GlobalStatus.SchedulerID = this.SchedulerID.ToString();
            this.QTMData.SchedulerID = this.SchedulerID.ToString();
            // Saving-state changes on GlobalStatus are copied onto RootFolder.TreeSaving by the
            // handler below, which reads RootFolder and so relies on a root having been assigned.
            this.GlobalStatus.TreeSavingStatusChangedEvent += GlobalStatus_TreeSavingStatusChangedEvent;

            // The broadcaster and kernel manager each get a back reference to this scheduler right
            // after construction.
            testMsgBroadCaster = new TestMessageBroadCaster();
            testMsgBroadCaster.Scheduler = this;

            kernelMgr = new TestKernelManager();
            kernelMgr.scheduler = this;
            // The environment object holds the global variables used throughout this class,
            // including the rerun counters and SN.
            this.Env = new RALNOZA.QTMDotNetKernelInterface.Environment.QSPREnvironment(this.SchedulerID.ToString());
            // The lambda reads this.RootFolder when it is invoked, not when it is created, so each
            // rerun resets whichever root is current at that time.
            RerunStarted = () => { Scheduler.ResetRuntimeStates(this.RootFolder); } ;
        }

        public string LinkedLoopName
        {
            get { return linkedLoopName; }
        }

        public string LinkedLoopValue
        {
            get { return linkedLoopValue; }
        }

        public TestMessageBroadCaster TestMsgBroadCaster
        {
            get { return testMsgBroadCaster; }
        }

        public TestKernelManager KernelMgr
        {
            get { return kernelMgr; }
        }

        /// <summary>
        /// Forwards the saving flag from GlobalStatus to the current root test.
        /// </summary>
        private void GlobalStatus_TreeSavingStatusChangedEvent(bool saving)
        {
            RootFolder.TreeSaving = saving;
        }

        /// <summary>
        /// QTM Registry.
        /// </summary>
        public QTMRegistry Registry
        {
            // The registry is stored untyped on QTMData. The explicit cast throws
            // InvalidCastException if anything other than a QTMRegistry was stored there.
            get { return (QTMRegistry)this.QTMData.theRegistry; }
            set { this.QTMData.theRegistry = value; }
        }

        /// <summary>
        /// The root folder of tests.
        /// </summary>
        public RootTest RootFolder
        {
            get
            {
                // The root is kept on GlobalStatus rather than in a field, so anything holding the
                // same GlobalStatus sees the same tree.
                return (RootTest)this.GlobalStatus.RootTest;
            }
            // Storing a non-null root also rebuilds the Root and Parent links through the whole
            // tree. A null root is stored without a walk.
            set
            {
                this.GlobalStatus.RootTest = value;
                if (value != null)
                {
                    InitializeParent(value);
                }
            }
        }

        /// <summary>
        /// Recursive walk that sets Root on every folder and Parent on every child. Root is read
        /// from GlobalStatus.RootTest, so the RootFolder setter stores the root before calling
        /// this. The as-cast yields null if that object is not a RootTest.
        /// </summary>
        private void InitializeParent(FolderTest folderTest)
        {
            folderTest.Root = this.GlobalStatus.RootTest as RootTest;
            foreach (BaseTest testNode in folderTest.TestList)
            {
                testNode.Parent = folderTest;
                if (testNode is FolderTest)
                {
                    InitializeParent((FolderTest)testNode);
                }
            }
        }

        /// <summary>
        /// Run Tests
        /// </summary>
        public bool RunUnitTests(bool rerun = false)
        {
            // Runs the queued root once, or, with rerun set, runs it again only if an earlier
            // non-rerun call recorded failures. Without rerun: TotalReruns and the iteration are
            // both 0, so the first check passes because the scheduler is not in rerun mode. One
            // pass runs, the iteration becomes 1, ShouldRerun fails because 1 > 0, and the final
            // decrement leaves 0. With rerun: the total is 1 and the iteration is 1. The pass runs
            // only if iteration 0 has failed tests; the iteration then becomes 2, the loop ends,
            // and the decrement leaves 1.
            bool ReturnCode = true;
            if (rerun)
            {
                TotalReruns = 1;
                CurrentRerunIteration  = 1;
            }
            else
            {
                TotalReruns = 0;
                CurrentRerunIteration = 0;
            }
            
            try
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "RunUnitTests", TraceMessageType.QSPRTraceDebug);
                // The per-iteration stacks are rebuilt only for a fresh run. A rerun keeps them
                // because its decision reads the failures recorded at iteration 0 by the earlier
                // run, so a rerun depends on an earlier call having created the dictionaries.
                if (!rerun)
                {
                    _failedTestStack = new Dictionary<int, List<BaseTest>>();
                    _mustRunOnRerunTestStack = new Dictionary<int, List<BaseTest>>();
                    _preRequisiteTestStack = new Dictionary<int, List<BaseTest>>();

                }
                
                // Dequeue throws InvalidOperationException on an empty queue, and the cast throws
                // if the queued folder is not a RootTest. In both cases the outer catch logs the
                // error and the method returns true.
                RootFolder = (RootTest)TestQueue.Dequeue();
                if (RootFolder != null)
                {
                    // Read as !IsInRerunMode || (ShouldRerun && !GlobalStatus.Stop), because &&
                    // binds tighter than ||. The first pass of a non-rerun call always runs; later
                    // passes need recorded failures and no stop request.
                    while (!IsInRerunMode || ShouldRerun && !GlobalStatus.Stop)
                    {
                        

                        try
                        {
                            // Re-arms the once-per-pass guard in EndOfUnitTesting so that this
                            // pass sends its own end message.
                            this.GlobalStatus.EndOfUnitTestingHandled = false;
                            // On a rerun pass the runtime states are reset here, and
                            // StartOfUnitTesting resets them again through ResetGlobals.
                            if (IsInRerunMode)
                                RerunStarted.Invoke();
                            // RootName must be set before StartOfUnitTesting sends the start
                            // message. QSPR_STOP_ON_ERROR is emptied so no value from an earlier
                            // pass carries over.
                            SetCommonGlobalVariables(this.RootFolder);
                            ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("QSPR_STOP_ON_ERROR", string.Empty);
                            StartOfUnitTesting(this.RootFolder);
                            RootFolder.StartTest();
                            // Kept on the scheduler so the post-condition action chosen during the
                            // pass is still available after the pass. ResetGlobals clears it at
                            // the next start.
                            postConditionAction = RootFolder.RuntimeAttributes.PostConditionAction;
                            // Only the last pass's result is returned; the results of earlier
                            // passes are overwritten.
                            ReturnCode = EndOfUnitTesting(false);
                        }
                        catch (Exception Ex)
                        {
                            TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "RunUnitTests " + Ex.Message, TraceMessageType.QSPRTraceError);
                        }

                        // The counter advances even when the pass threw, so the loop condition
                        // always moves on and an exception cannot make the same iteration run
                        // again.
                        CurrentRerunIteration += 1;
                    }
                    // The loop leaves the counter one past the last pass it attempted. Stepping
                    // back leaves it at the last iteration, which later Add and Get calls treat as
                    // the current one.
                    CurrentRerunIteration -= 1;
                }
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "RunUnitTests " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Puts the stored iteration back to 0. StartOfDebugTesting calls this before each debug
        /// folder, so debug failures are filed under iteration 0.
        /// </summary>
        internal void ResetRerun()
        {
            this.CurrentRerunIteration = 0;
        }

        #region Keep Track of Tests

        /// <summary>
        /// Stored as a string in the environment global variable RERUN_CURRENT_ITERATION rather
        /// than in a field, so anything reading that variable sees the same count. A missing or
        /// non-numeric value reads as 0. Every write is also sent to the event log, and any
        /// exception from that logging is swallowed so it cannot interrupt a run.
        /// </summary>
        private int CurrentRerunIteration
        {
            get
            {
                string sCurrentValue = string.Empty;
                Env.GlobalVariable.GetGlobalVariable("RERUN_CURRENT_ITERATION", out sCurrentValue);
                int OutValue;
                if (!int.TryParse(sCurrentValue, out OutValue))
                    return 0;
                else
                    return OutValue;
            }
            set
            {
                Env.GlobalVariable.SetGlobalVariable("RERUN_CURRENT_ITERATION", value.ToString());
                try { QTMUtility.WriteToEventLog("CurrentRerunIteration", "Value Was rest to : " + value.ToString()); }
                catch { }
            }
        }

        /// <summary>
        /// Number of rerun passes allowed, held in RERUN_TOTAL_COUNT the same way. RunUnitTests
        /// sets it to 1 for a rerun and to 0 otherwise, and a value that cannot be parsed reads as
        /// 0.
        /// </summary>
        private int TotalReruns
        {
            get
            {
                string sCurrentValue = string.Empty;
                Env.GlobalVariable.GetGlobalVariable("RERUN_TOTAL_COUNT", out sCurrentValue);
                int OutValue;
                if (!int.TryParse(sCurrentValue, out OutValue))
                    return 0;
                else
                    return OutValue;
            }
            set
            {
                Env.GlobalVariable.SetGlobalVariable("RERUN_TOTAL_COUNT", value.ToString());
            }
        }

        /// <summary>
        /// True while the current iteration has not passed TotalReruns and the previous iteration
        /// recorded at least one failed test.
        /// </summary>
        private bool ShouldRerun
        {
            get
            {
                return (CurrentRerunIteration <= TotalReruns) && this.GetFailedTests().Count > 0;
            }

        }
        /// <summary>
        /// Any iteration above 0 counts as rerun mode; RunUnitTests with rerun set starts at
        /// iteration 1.
        /// </summary>
        public bool IsInRerunMode
        {
            get
            {
                return this.CurrentRerunIteration > 0;
            }
        }

        /// <summary>
        /// Keyed by rerun iteration. The Add methods file tests under the current iteration and the
        /// Get methods read the previous one, so the failures recorded during pass N are what pass
        /// N+1 sees. At iteration 0 the Get methods look up key -1 and return an empty list.
        /// </summary>
        private Dictionary<int, List<BaseTest>> _failedTestStack { get; set; }
        private Dictionary<int, List<BaseTest>> _mustRunOnRerunTestStack { get; set; }
        private Dictionary<int, List<BaseTest>> _preRequisiteTestStack { get; set; }
        
        #region Stack Add
        /// <summary>
        /// Records a failed test under the current iteration. When the test belongs to a test case,
        /// the whole case is marked: the case is added, then each of its children by recursion. For
        /// child c1 of case T: T is added; the recursion for c1 finds T present and adds only c1;
        /// c2 is handled the same way; finally c1 is skipped as already present. The Contains check
        /// before recursing is what stops the recursion, because every child reports the same test
        /// case.
        /// </summary>
        public void AddFailedTest(BaseTest test)
        {
            // Created lazily so that tests can be recorded even if no run has built the dictionary
            // yet.
            if (_failedTestStack == null)
                _failedTestStack = new Dictionary<int, List<BaseTest>>();
            if (!_failedTestStack.ContainsKey(this.CurrentRerunIteration))
            {
                _failedTestStack.Add(this.CurrentRerunIteration, new List<BaseTest>());
            }
            var CurrentStack = _failedTestStack[this.CurrentRerunIteration];

            if (test.TestCase != null)
            {
                if (!CurrentStack.Contains(test.TestCase))
                {
                    CurrentStack.Add(test.TestCase);
                    foreach (BaseTest subTest in test.TestCase.TestList)
                    {
                        this.AddFailedTest(subTest);
                    }
                }
            }
            if (!CurrentStack.Contains(test))
            {
                CurrentStack.Add(test);
            }

        }
        /// <summary>
        /// Same pattern as AddFailedTest, for tests that must run again on a rerun: a test inside a
        /// test case pulls in the whole case.
        /// </summary>
        public void AddMustRunOnRerunTest(BaseTest test)
        {
            if (_mustRunOnRerunTestStack == null)
                _mustRunOnRerunTestStack = new Dictionary<int, List<BaseTest>>();
            if (!_mustRunOnRerunTestStack.ContainsKey(this.CurrentRerunIteration))
            {
                _mustRunOnRerunTestStack.Add(this.CurrentRerunIteration, new List<BaseTest>());
            }
            var CurrentStack = _mustRunOnRerunTestStack[this.CurrentRerunIteration];

            if (test.TestCase != null)
            {
                if (!CurrentStack.Contains(test.TestCase))
                {
                    CurrentStack.Add(test.TestCase);
                    foreach (BaseTest subTest in test.TestCase.TestList)
                    {
                        this.AddMustRunOnRerunTest(subTest);
                    }
                }
            }
            if (!CurrentStack.Contains(test))
            {
                CurrentStack.Add(test);
            }

        }
        /// <summary>
        /// Like AddFailedTest, but a folder outside any test case also pulls in every descendant,
        /// recursively, so a prerequisite folder is recorded with its whole subtree.
        /// </summary>
        public void AddPreRequisiteTest(BaseTest test)
        {
            if (_preRequisiteTestStack == null)
                _preRequisiteTestStack = new Dictionary<int, List<BaseTest>>();
            if (!_preRequisiteTestStack.ContainsKey(this.CurrentRerunIteration))
            {
                _preRequisiteTestStack.Add(this.CurrentRerunIteration, new List<BaseTest>());
            }
            var CurrentStack = _preRequisiteTestStack[this.CurrentRerunIteration];

            if (test.TestCase != null)
            {
                if (!CurrentStack.Contains(test.TestCase))
                {
                    CurrentStack.Add(test.TestCase);
                    foreach (BaseTest subTest in test.TestCase.TestList)
                    {
                        this.AddPreRequisiteTest(subTest);
                    }
                }
            }
            else if (test is FolderTest && !CurrentStack.Contains(test))
            {
                // The folder is added before the recursion, so the Contains test on the else-if
                // keeps the same folder from being walked twice.
                CurrentStack.Add(test);
                foreach (BaseTest subTest in (test as FolderTest).TestList)
                {
                    this.AddPreRequisiteTest(subTest);
                }
            }
            // The test itself is added once, after any case or folder expansion.
            if (!CurrentStack.Contains(test))
            {
                CurrentStack.Add(test);
            }

        }

        #endregion

        #region Stack Get
        /// <summary>
        /// True if the folder, or any test below it, is in the previous iteration's failed list.
        /// Subfolders are searched recursively and the search stops at the first match. At
        /// iteration 0 the failed list is empty, so the answer is always false.
        /// </summary>
        public bool ContainsFailedTests(FolderTest folder)
        {
            bool retVal = false;
            if (this.GetFailedTests().Contains(folder))
            {
                retVal = true;
            }
            else
            {
                foreach (BaseTest bT in folder.TestList)
                {
                    if (bT is FolderTest && this.ContainsFailedTests(bT as FolderTest))
                    {
                        retVal = true;
                        break;
                    }
                    else
                    {
                        if (this.GetFailedTests().Contains(bT))
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            return retVal;
        }

        /// <summary>
        /// Returns the stored list itself, not a copy, when the previous iteration has one, so
        /// changes a caller makes alter the record. Otherwise returns a new empty list.
        /// </summary>
        public List<BaseTest> GetFailedTests()
        {
            if (_failedTestStack.ContainsKey(CurrentRerunIteration - 1))
            {
                return _failedTestStack[CurrentRerunIteration - 1];
            }
            else
                return new List<BaseTest>();
        }
        /// <summary>
        /// Previous iteration's prerequisite list, returned by reference, or a new empty list.
        /// </summary>
        public List<BaseTest> GetPreRequisiteTest()
        {
            if (_preRequisiteTestStack.ContainsKey(CurrentRerunIteration - 1))
            {
                return _preRequisiteTestStack[CurrentRerunIteration - 1];
            }
            else
                return new List<BaseTest>();
        }
        /// <summary>
        /// Previous iteration's must-run list, returned by reference like GetFailedTests, or a new
        /// empty list.
        /// </summary>
        public List<BaseTest> GetMustRunTests()
        {
            if (_mustRunOnRerunTestStack.ContainsKey(CurrentRerunIteration - 1))
            {
                return _mustRunOnRerunTestStack[CurrentRerunIteration - 1];
            }
            else
                return new List<BaseTest>();
        }
        #endregion

        #endregion

        /// <summary>
        /// Reset the Global Variables
        /// </summary>
        /// <param name="RootFolder">The Root tree Folder</param>
        public void ResetGlobals(RootTest RootFolder)
        {
            // Prepares for a fresh unit run: the result goes back to PASS, the error code and
            // technologies are cleared, runtime and loop states are reset across the tree, the
            // post-condition action is cleared and the linked-tree snapshot stack is emptied.
            this.GlobalStatus.GlobalTestResult = TestResult.PASS;
            Env.GlobalVariable.ResetErrorCode();
            Env.GlobalVariable.ResetTechnologies();
            ResetRuntimeStates(RootFolder);
            ResetLoopRuntimeStates(RootFolder);
            this.postConditionAction = PostConditionActions.None;
            gvInfoStack.Clear();
        }

        /// <summary>
        /// Applies the same resets as ResetGlobals to a linked subtree, but leaves gvInfoStack
        /// alone, because it still holds the values that started linked trees have to restore.
        /// </summary>
        public void ResetGlobalsForLinks(FolderTest LinkedFolder)
        {
            this.GlobalStatus.GlobalTestResult = TestResult.PASS;
            Env.GlobalVariable.ResetErrorCode();
            Env.GlobalVariable.ResetTechnologies();
            ResetRuntimeStates(LinkedFolder);
            ResetLoopRuntimeStates(LinkedFolder);
            this.postConditionAction = PostConditionActions.None;
        }

        /// <summary>
        /// Points the kernel manager at a linked tree's file and sets RootName to that tree's name.
        /// The link root is the folder itself when it is marked LinkRoot, or the root found from
        /// its first child when that child is a link node. Any other folder leaves both unchanged,
        /// and errors are only logged.
        /// </summary>
        private void PrepareForLinkStart(BaseTest test)
        {
            try
            {
                FolderTest ftset = null;
                if (test is FolderTest && (test as FolderTest).FolderProperties.LinkRoot)
                {
                    ftset = test as FolderTest;
                }
                else if (test is FolderTest && (test as FolderTest).TestList.Count > 0 && (test as FolderTest).TestList[0].Properties.LinkNode)
                {
#pragma warning disable 612,618
                    ftset = (test as FolderTest).TestList[0].GetLinkRootFolder();
#pragma warning restore 612,618
                }
                if (ftset != null)
                {

                    this.KernelMgr.SetTreeName(ftset.FolderProperties.LinkLocation);
                    ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("RootName", ftset.Properties.TestName);

                }
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("Scheduler", "PrepareForLinkStart failed, " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }

        /// <summary>
        /// Sets the RootName global variable. A root uses its own name; a non-empty folder uses the
        /// name of the root reached from its first child. An empty folder or any other test leaves
        /// the variable unchanged. Errors are logged and not rethrown.
        /// </summary>
        private void SetCommonGlobalVariables(BaseTest test)
        {
            try
            {
                if (test is RootTest)
                {
                    ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("RootName", test.Properties.TestName);
                }
                else if (test is FolderTest && (test as FolderTest).TestList.Count > 0)
                {
                    BaseTest btest = (test as FolderTest).TestList[0];
                    RootTest rt = btest.GetRootTest();
                    ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("RootName", rt.Properties.TestName);
                }
            }
            catch (Exception ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("Scheduler", "SetCommonGlobalVariables failed, " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.QSPRTraceError);
            }
        }

        /// <summary>
        /// Undoes PrepareForLinkStart: RootName goes back to the enclosing root's name and the
        /// kernel manager goes back to GlobalStatus.TreeName.
        /// </summary>
        private void ResetAtLinkEnd(BaseTest test)
        {
            try
            {
                SetCommonGlobalVariables(test);

                this.KernelMgr.SetTreeName(this.GlobalStatus.TreeName);
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("Scheduler", "PrepareForLinkStart failed, " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }

        /// <summary>
        /// Announces the start of a linked tree, and the order of steps matters. The kernel and
        /// RootName are switched first and the serial number is read. The linked tree's
        /// configuration then overwrites global variables, and the values it replaced are pushed
        /// for EndOfLinkedTesting to restore. Errors are only logged, so a failure here does not
        /// stop the loop that called it.
        /// </summary>
        public void StartOfLinkedTesting(FolderTest LinkedFolder)
        {
            RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "StartOfLinkedTesting", RALNOZA.QsprShared.Trace.TraceMessageType.QSPRTraceDebug);
            try
            {
                this.PrepareForLinkStart(LinkedFolder);

                string serialNumber = "";
                Env.GlobalVariable.GetGlobalVariable("SN", out serialNumber);

                Dictionary<string, string> orginalGVVal = null;
                // Replaces linkedTreeTesterConfigs with the configurations returned for this
                // linked tree; the out dictionary holds the global variable values as they were
                // before the overwrite.
                linkedTreeTesterConfigs = this.QTMData.UpdateGlobalVbleForLinkedTree(LinkedFolder.FolderProperties.ConfigLocation, out orginalGVVal);

                // Pushed whatever its contents, so each start that reaches this line adds exactly
                // one entry for the matching end to pop.
                gvInfoStack.Push(orginalGVVal);

                RALNOZA.QTMInterface.PhoneStart startData = new RALNOZA.QTMInterface.PhoneStart();
                startData.count = LinkedFolder.QueueTestCount(0, new ArrayList());
                // configInfo is assigned before AddExtraLinkedTreeConfigs appends the loop, tree
                // file, TreeType/Server/Database and site entries to the same
                // linkedTreeTesterConfigs list.
                startData.configInfo = this.linkedTreeTesterConfigs;
                AddExtraLinkedTreeConfigs(LinkedFolder);
                RALNOZA.QsprTestObjects.Tests.Base.TestMessage tm = new RALNOZA.QsprTestObjects.Tests.Base.TestMessage();

                // The folder name and SaveAsNewSession are joined with "_;_". A folder named Radio
                // whose setting renders as True gives "Radio_;_True".
                tm.Message = string.Format("{0}_;_{1}",LinkedFolder.Properties.TestName,LinkedFolder.FolderProperties.SaveAsNewSession);
                tm.NodeRID = LinkedFolder.FolderProperties.LinkTreeID;
                tm.Object = startData;
                tm.Result = RALNOZA.QTMInterface.TestResult.PASS;
                tm.TestIndex = LinkedFolder.Index;
                tm.SerialNumber = serialNumber;
                tm.IsLinkedRoot = LinkedFolder.FolderProperties.LinkRoot;
                this.msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_StartLinkedTree, tm);
            }
                
            catch(Exception Ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "StartOfLinkedTesting " + Ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.QSPRTraceError);
            }

        }

        /// <summary>
        /// Announces the end of a linked tree and restores what its start changed. The end message
        /// gets the merged tester configuration before the linked list is cleared, and then the
        /// newest gvInfoStack entry is written back to the global variables. The finally block
        /// clears the linked loop name and value and switches RootName and the kernel tree back,
        /// even if sending failed. The method always returns true.
        /// </summary>
        public bool EndOfLinkedTesting(FolderTest LinkedFolder, TestResult Result)
        {
            bool ReturnCode = true;
            RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "EndOfLinkedTesting", RALNOZA.QsprShared.Trace.TraceMessageType.QSPRTraceDebug);
            try
            {
                RALNOZA.QTMInterface.UnitEndData endData = new RALNOZA.QTMInterface.UnitEndData();
                string serialNumber = "";
                Env.GlobalVariable.GetGlobalVariable("SN", out serialNumber);
                endData.SerialNumber = serialNumber;
                // Built before the Clear below, because GetLinkedEndTesterConfigs reads
                // linkedTreeTesterConfigs.
                endData.TesterConfiguration = this.GetLinkedEndTesterConfigs(LinkedFolder);
                TestMessage tm = new TestMessage();
                
                tm.Message = string.Format("{0}_;_{1}", LinkedFolder.Properties.TestName, LinkedFolder.FolderProperties.SaveAsNewSession);

                tm.NodeRID = LinkedFolder.FolderProperties.LinkTreeID;
                tm.Object = endData;
                tm.Result = Result;
                tm.TestIndex = LinkedFolder.Index;
                tm.SerialNumber = serialNumber;
                tm.ErrorCode = Env.GlobalVariable.GetErrorCode();
                tm.IsLinkedRoot = LinkedFolder.FolderProperties.LinkRoot;
                this.msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_EndLinkedTree, tm);
                this.linkedTreeTesterConfigs.Clear();

                // When the stack is empty nothing is restored, so an end without a matching start
                // does not throw here.
                if (gvInfoStack.Count > 0)
                {
                    Dictionary<string, string> orginalGVVal = gvInfoStack.Pop() as Dictionary<string, string>;
                    foreach (var initialGVVal in orginalGVVal)
                    {

                        ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable(initialGVVal.Key, initialGVVal.Value);
                    }

                }
            }
            catch (Exception Ex)
            {
                RALNOZA.QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "EndOfLinkedTesting " + Ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.QSPRTraceError);
            }
            finally
            {
                this.linkedLoopName = "";
                this.linkedLoopValue = "";
                ResetAtLinkEnd(LinkedFolder);
            }
            return ReturnCode;
        }

        /// <summary>
        /// Appends to linkedTreeTesterConfigs: a loop entry when either linked loop field is set,
        /// and the linked tree file name. It also copies the TreeType, Server and Database entries
        /// from the main configuration list, iterating a ToArray snapshot. When LinkTreeStringID is
        /// "-1" it adds three site entries that are kept out of test results.
        /// </summary>
        private void AddExtraLinkedTreeConfigs(FolderTest LinkedFolder)
        {
            RALNOZA.QTMInterface.TesterConfigurationInfo item;
            if (!string.IsNullOrEmpty(linkedLoopName) || !string.IsNullOrEmpty(linkedLoopValue))
            {
                item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
                item.Name = linkedLoopName;
                item.Value = linkedLoopValue;
                item.IncludeInTestResults = true;
                this.linkedTreeTesterConfigs.Add(item);
            }

            item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
            item.Name = "TreeFileName";
            item.Value = LinkedFolder.FolderProperties.LinkLocation;
            item.IncludeInTestResults = true;
            this.linkedTreeTesterConfigs.Add(item);

            foreach (RALNOZA.QTMInterface.TesterConfigurationInfo tci in this.QTMData.TesterConfigurationList.ToArray())
            {
                if (tci.Name == "TreeType"
                    || tci.Name == "Server"
                    || tci.Name == "Database"
                    )
                {
                    this.linkedTreeTesterConfigs.Add(tci);
                }
            }

            if (LinkedFolder.FolderProperties.LinkTreeStringID == "-1")
            {
                item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
                item.IncludeInTestResults = false;
                item.Name = "SiteTreeID";
                item.Value = LinkedFolder.FolderProperties.LinkSiteTreeID;
                this.linkedTreeTesterConfigs.Add(item);

                item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
                item.IncludeInTestResults = false;
                item.Name = "SiteKey";
                item.Value = LinkedFolder.FolderProperties.LinkSiteKey;
                this.linkedTreeTesterConfigs.Add(item);

                item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
                item.IncludeInTestResults = false;
                item.Name = "RegisteredMachine";
                item.Value = LinkedFolder.FolderProperties.LinkRegisteredMachine;
                this.linkedTreeTesterConfigs.Add(item);
            }
        }

        /// <summary>
        /// Builds the end-of-link configuration, keyed by name. TreeFileName, and the site entries
        /// when LinkTreeStringID is "-1", are stored first. The linked entries and then the main
        /// list are scanned, and the first entry of each name that is marked for test results wins,
        /// so a linked entry hides a main entry of the same name. Each chosen entry takes its
        /// current global variable value when one exists, written onto the entry object itself.
        /// Errors are logged and the partial table is returned.
        /// </summary>
        private Hashtable GetLinkedEndTesterConfigs(FolderTest LinkedFolder)
        {
            Hashtable ret = new Hashtable();
            try
            {
                ArrayList tciList = new ArrayList(this.linkedTreeTesterConfigs);
                tciList.AddRange(this.QTMData.TesterConfigurationList);
                RALNOZA.QTMInterface.TesterConfigurationInfo item;
                item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
                item.Name = "TreeFileName";
                item.Value = LinkedFolder.FolderProperties.LinkLocation;
                item.IncludeInTestResults = true;
                ret[item.Name] = item;

                if (LinkedFolder.FolderProperties.LinkTreeStringID == "-1")
                {
                    item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
                    item.IncludeInTestResults = false;
                    item.Name = "SiteTreeID";
                    item.Value = LinkedFolder.FolderProperties.LinkSiteTreeID;
                    ret[item.Name] = item;

                    item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
                    item.IncludeInTestResults = false;
                    item.Name = "SiteKey";
                    item.Value = LinkedFolder.FolderProperties.LinkSiteKey;
                    ret[item.Name] = item;

                    item = new RALNOZA.QTMInterface.TesterConfigurationInfo();
                    item.IncludeInTestResults = false;
                    item.Name = "RegisteredMachine";
                    item.Value = LinkedFolder.FolderProperties.LinkRegisteredMachine;
                    ret[item.Name] = item;

                }

                string tciVal;
                foreach (RALNOZA.QTMInterface.TesterConfigurationInfo tci in tciList)
                {
                    
                    // The four fixed names are skipped here so that the scanned lists cannot
                    // replace the entries built above.
                    if (tci.IncludeInTestResults  
                        && !ret.ContainsKey(tci.Name)
                        && tci.Name != "TreeFileName"
                        && tci.Name != "SiteTreeID"
                        && tci.Name != "SiteKey"
                        && tci.Name != "RegisteredMachine")
                    {
                        tciVal = "";
                        if (Env.GlobalVariable.GetGlobalVariable(tci.Name, out tciVal))
                        {
                            tci.Value = tciVal;
                        }
                        ret[tci.Name] = tci;

                    }
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "GetLinkedEndTesterConfigs " + ex.Message + ex.InnerException, TraceMessageType.QSPRTraceError);
            }
            return ret;
        }

        /// <summary>
        /// Start of Unit Testing,i.e., the execution of the RootFolder tests.
        /// </summary>
        /// <param name="RootFolder"></param>
        private void StartOfUnitTesting(RootTest RootFolder)
        {
            //This resets the run time attributes of the Tests (TestUserInterface Class object)
            TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "StartOfUnitTesting", TraceMessageType.QSPRTraceDebug);
            // Resets globals and marks the run as started. It then publishes SN, unit index 0,
            // GONOGO_RUNNING True and COMBINED_SUITE_LOG as "1" or "0", refreshes the global
            // variables and stores the selected test names. The start message uses the test plan's
            // version ID, display ID and name when the root has TestPlanProperties, and the root's
            // test name otherwise. Errors are logged, and in that case no start message is sent.
            try
            {
                ResetGlobals(RootFolder);
                GlobalStatus.TestRunning = true;
                //Setting some common stuffs with the Registry
                ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("SN", QTMData.WConfig.LastUsedSerialNumber);
                ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("CURRENT_UNIT_INDEX", "0");
                ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("GONOGO_RUNNING", "True");
                ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("COMBINED_SUITE_LOG", QTMData.WConfig.EnableSUITEOutParam ? "1" : "0");

                QTMData.UpdateGlobalVble(false, null);

                ArrayList TestsNames = new ArrayList();
                ArrayList RealTestNames = new ArrayList();
                // Both lists are filled by reference and then stored whole in the registry as
                // global variables.
                RootFolder.GetSelectedTests(ref TestsNames, ref RealTestNames);

                ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("SelectedTestNames", TestsNames);
                ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("SelectedRealTestNames", RealTestNames);
                RALNOZA.QTMInterface.PhoneStart startData = new RALNOZA.QTMInterface.PhoneStart();
                startData.count = RootFolder.QueueTestCount(0, new ArrayList());
                startData.configInfo = QTMData.TesterConfigurationList;
                TestMessage tm = new TestMessage();
                tm.Message = QTMData.WConfig.LastUsedSerialNumber;
                tm.NodeRID = RootFolder.Properties.NodeRID;
                tm.Object = startData;
                tm.Result = RALNOZA.QTMInterface.TestResult.PASS;
                tm.TestIndex = RootFolder.Index;
                // A root without TestPlanProperties is cast with as to RootTestProperties. If it
                // is neither type, the null dereference throws, the catch logs it and no start
                // message goes out.
                if (RootFolder.Properties is RALNOZA.QsprTestObjects.Tests.Base.TestPlanProperties)
                {
                    tm.TestCaseID = (RootFolder.Properties as TestPlanProperties).TestPlanVersionID;
                    tm.DisplayID = (RootFolder.Properties as TestPlanProperties).ID;
                    tm.TestCaseName = (RootFolder.Properties as TestPlanProperties).TestPlanName;
                    tm.IsApprovedTestPlan = this.GetIsApprovedTestPlan();
                    tm.TestPlanVersion = this.GetTestPlanVersion();
                }
                else
                {
                    tm.TestCaseName = (RootFolder.Properties as RootTestProperties).TestName;
                }

                this.msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_Start, tm);

            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "StartOfUnitTesting " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }

        /// <summary>
        /// Finishes one unit pass. The EndOfUnitTestingHandled flag makes repeated calls in the
        /// same pass return true without doing anything, and RunUnitTests clears it at the start of
        /// each pass. Steps: mark testing stopped, reset the root's interface runtime attributes,
        /// set GONOGO_RUNNING False, turn a stop into ABORT, derive TreeType, send TST_End, save
        /// the serial number back to the configuration and clear DVT mode. ReturnCode is true only
        /// for PASS.
        /// </summary>
        public bool EndOfUnitTesting(bool sentFromCleanup)
        {
            if (this.GlobalStatus.EndOfUnitTestingHandled)
                return true;
            this.GlobalStatus.EndOfUnitTestingHandled = true;
            bool ReturnCode = true;
            TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "EndOfUnitTesting", TraceMessageType.QSPRTraceDebug);
            try
            {
                GlobalStatus.TestRunning = false;
                GlobalStatus.TestCaseRunning = false;
                RootFolder.TestUserInterfaceProperties.ResetRunTimeAttributes(false);

                ((QTMRegistry)QTMData.theRegistry).SetGlobalVariable("GONOGO_RUNNING", "False");

                // A stop request overrides whatever result the tree reached: a TST_CleanStack
                // message with ABORT is sent and the global result becomes ABORT, so ReturnCode
                // below is false.
                if (GlobalStatus.Stop)
                {
                    //abort started, so result will be aborted.
                    if(this.msgDelegate !=null)
                    {
                        this.msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_CleanStack, new TestMessage() { Result = RALNOZA.QTMInterface.TestResult.ABORT});
                    }
                    this.GlobalStatus.GlobalTestResult = RALNOZA.QTMInterface.TestResult.ABORT;
                }

                TestResult r = GlobalStatus.GlobalTestResult;
                if (r != TestResult.PASS)
                    ReturnCode = false;

                // WARNING sets TreeType to IgnoreSession; otherwise DVT mode sets it to DVT.
                // WARNING takes precedence, so a warning run in DVT mode is still IgnoreSession.
                // Both writes happen before GenerateTestMessage, so the end message's tester
                // configuration includes them when TreeType is marked for test results.
                if (r == TestResult.WARNING)
                {
                    Env.GlobalVariable.SetGlobalVariable("TreeType", "IgnoreSession");
                }
                else if (GlobalStatus.DVTMode)
                    Env.GlobalVariable.SetGlobalVariable("TreeType", RALNOZA.QsprTestObjects.Tests.Base.TreeTypes.DVT.ToString());

                TestMessage tm = GenerateTestMessage(r);
                msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_End, tm);
                // Writes the SN global variable back so the next StartOfUnitTesting publishes it
                // again as LastUsedSerialNumber.
                QTMData.WConfig.LastUsedSerialNumber = this.GetSN();
                GlobalStatus.DVTMode = false;
                // OnTreeDone sends a second message, TST_LinkedRootDone; a call made from cleanup
                // skips it.
                if (!sentFromCleanup)
                    OnTreeDone();
                QTMUtility.WriteToEventLog("OnUnitEnd", "States has been reset. Test result is " + GlobalStatus.GlobalTestResult.ToString());
                
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "EndOfUnitTesting " + Ex, TraceMessageType.QSPRTraceError);
            }
            return ReturnCode;
        }

        /// <summary>
        /// the reason we need to do this is because the root test does not include the link stuff.
        /// so we have to trick the UI into believing we have ended a linked tree.  Its a thin line
        /// for now that if in memory changes to the tree have been committed, then the link tree
        /// node may not have the correct results.  The other more logical place would have been
        /// EndOfLinkedTesting, but at that point we have not commited the changes into memory.
        /// </summary>
        public void OnTreeDone()
        {
            TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "OnTreeDone", TraceMessageType.QSPRTraceDebug);
            RALNOZA.QTMInterface.TestResult r = GlobalStatus.GlobalTestResult;
            // A new message is generated here, so its tester configuration and error code are read
            // again at this moment.
            TestMessage tm = GenerateTestMessage(r);
            msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_LinkedRootDone, tm);
            TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "OnTreeDone message sent", TraceMessageType.QSPRTraceDebug);
        }

        /// <summary>
        /// Gets the serial number from the registry
        /// </summary>
        /// <returns></returns>
        private string GetSN()
        {
            string gtcSN = "";
            Env.GlobalVariable.GetGlobalVariable("SN", out gtcSN);
            return gtcSN;
        }

        /// <summary>
        /// Gets all global variables who are marked for inclusion in test results
        /// </summary>
        /// <returns></returns>
        public Hashtable GetTesterConfig()
        {
            // Every entry marked IncludeInTestResults is keyed by name, and its value is refreshed
            // from the global variable of the same name when that variable exists. A later entry
            // with a duplicate name replaces an earlier one. The refresh writes onto the entry
            // objects held in QTMData.TesterConfigurationList.
            Hashtable ret = new Hashtable();
            string tciVal;
            foreach (RALNOZA.QTMInterface.TesterConfigurationInfo tci in this.QTMData.TesterConfigurationList.ToArray())
            {
                if (tci.IncludeInTestResults)
                {
                    tciVal = "";
                    if (Env.GlobalVariable.GetGlobalVariable(tci.Name, out tciVal))
                    {
                        tci.Value = tciVal;
                    }
                    ret[tci.Name] = tci;
                }
            }

            string subErrorCode = "";
            Env.GlobalVariable.GetGlobalVariable("SUBERRORCODE", out subErrorCode);

            //do not print the subErrorCode is not set
            //SubErrorCode is not needed to reset its value after testing; 
            //Only prints subErrorCode when it is not empty and not 0 at the end of testing
            if (IsSubErrorSet(subErrorCode))
            {
                // For example, "" and "0" are left out, while "12" or a non-numeric value such as
                // "abc" is added and replaces any SUBERRORCODE entry gathered above.
                RALNOZA.QTMInterface.TesterConfigurationInfo item = new RALNOZA.QTMInterface.TesterConfigurationInfo("SUBERRORCODE",subErrorCode);
                item.AddToSessionData = true;
                item.IncludeInTestResults = true;
                item.Description = "Sub Error Code";

                if (ret.Contains("SUBERRORCODE"))
                {
                    ret["SUBERRORCODE"] = item;
                }
                else
                {
                    ret.Add("SUBERRORCODE", item);
                }

            }

            return ret;
        }

        /// <summary>
        /// Generates a test message to send to Quantum Flow
        /// </summary>
        /// <param name="Result"></param>
        /// <returns></returns>
        private TestMessage GenerateTestMessage(RALNOZA.QTMInterface.TestResult Result)
        {
            // Shared by TST_End and TST_LinkedRootDone. The message holds the serial number in
            // both Message and SerialNumber, end data with the tester configuration, the root's
            // NodeRID and index, the current error code, and the test plan's approval state and
            // version.
            RALNOZA.QTMInterface.UnitEndData endData = new RALNOZA.QTMInterface.UnitEndData();
            string serialNumber = this.GetSN();
            endData.SerialNumber = serialNumber;
            endData.TesterConfiguration = GetTesterConfig();

            return new TestMessage()
            {
                Message = serialNumber,
                NodeRID = RootFolder.Properties.NodeRID,
                Object = endData,
                Result = Result,
                TestIndex = RootFolder.Index,
                SerialNumber = serialNumber,
                ErrorCode = Env.GlobalVariable.GetErrorCode(),
                IsApprovedTestPlan = this.GetIsApprovedTestPlan(),
                TestPlanVersion = this.GetTestPlanVersion()
            };
        }

        /// <summary>
        /// True only for a TestPlanProperties root whose Status is exactly "Approved" (an ordinal,
        /// case-sensitive comparison) and whose tree has no draft test case anywhere.
        /// </summary>
        public bool GetIsApprovedTestPlan()
        {
            if (RootFolder == null)
            {
                return false;
            }
            else
            {
                var cTestPlanProperties = RootFolder.RootProperties;
                if (cTestPlanProperties is TestPlanProperties && (cTestPlanProperties as TestPlanProperties).Status == "Approved" && ! ContainsDraftTestCases(RootFolder))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Depth-first search that returns at the first TestCaseTest in Draft state. Folders are
        /// searched through their TestList, and any other node counts as not draft.
        /// </summary>
        public static bool ContainsDraftTestCases(BaseTest node)
        {
            if (node is TestCaseTest && (node as TestCaseTest).TestCaseProperties.Status == ApprovalStates.Draft)
                return true;
            if (node is FolderTest)
            {
                foreach (var bTest in (node as FolderTest).TestList)
                {
                    if (ContainsDraftTestCases(bTest)) //Depth-first search
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns 0 when there is no root or the root is not a test plan.
        /// </summary>
        public uint GetTestPlanVersion()
        {
            if (RootFolder == null)
            {
                return 0;
            }
            else
            {
                var cTestPlanProperties = RootFolder.RootProperties;
                if (cTestPlanProperties is TestPlanProperties)
                    return (cTestPlanProperties as TestPlanProperties).Version;
            }
            return 0;
        }

        /// <summary>
        /// Sets/Unsets SubErrorCode to TRUE
        /// To Add the SubErrorCode in Unit End Message
        ///    - Only log the SubERrorCode to TestResult table if it's non-zero
        ///    - Only log LastError to TestResult table if ErrorCode is non-zero      
        /// </summary>
        /// <param name="errorCode"></param>
        private static bool IsSubErrorSet(string errorCode)
        {
            // Examples: null, "" or spaces give false, and "0" gives false. "12" gives true, and a
            // non-numeric value such as "x" also gives true, because only a value that parses to
            // zero counts as unset.
            int errorCodeAsInt = 0;
            if (string.IsNullOrWhiteSpace(errorCode))
                return false;

            if(int.TryParse(errorCode, out errorCodeAsInt) && errorCodeAsInt == 0)
                return false;

            return true;
        }

        #region Debug Tests APIs

        /// <summary>
        /// Run Debug Tests
        /// </summary>
        private bool RunDebugTests()
        {
            // Runs one queued folder as a debug run, then calls itself for the next one, so a
            // queue of n folders nests n calls and their results are ANDed together. The secondary
            // queue is used while GlobalStatus.SecondaryQueueRunning is set. On the primary queue,
            // a run already in progress makes the method return true without dequeuing. Any
            // exception, including Dequeue on an empty queue, is logged and ends the chain with
            // the result reached at that level.
            bool ReturnCode = true;
            TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "RunDebugTests", TraceMessageType.QSPRTraceDebug);
            try
            {
                FolderTest dTestFolder;
                if (GlobalStatus.SecondaryQueueRunning)
                    dTestFolder = (FolderTest)SecondaryQueue.Dequeue();
                else
                {
                    if (GlobalStatus.TestRunning)
                        return ReturnCode;
                    dTestFolder =  (FolderTest)TestQueue.Dequeue();
                }

                // RootName and the linked tree are set before the start message, and
                // ResetAtLinkEnd undoes both after EndOfDebugTesting.
                SetCommonGlobalVariables(dTestFolder);
                PrepareForLinkStart(dTestFolder);
                StartOfDebugTesting(dTestFolder);
                dTestFolder.RuntimeAttributes.RightClickTest = true; //right click tests are ignoring the notification accumulation window.
                //when right clicking on some link tree, stop on error is changed,so need to save the current StopOnError value
                if (stopOnError == StopOnErrorTypes.CompleteStop || stopOnError == StopOnErrorTypes.CompleteStopNoRetry
                    || stopOnError == StopOnErrorTypes.IgnoreSession)
                {
                    // Only these three stop values from the previous debug folder override the new
                    // folder's setting; any other value leaves the folder's own StopOnError in
                    // place.
                    dTestFolder.RuntimeAttributes.StopOnError = stopOnError;
                }

                ReturnCode = dTestFolder.RunTestsOnce();
                EndOfDebugTesting();
                ResetAtLinkEnd(dTestFolder);
                //save the current value of StopOnError 
                stopOnError = dTestFolder.RuntimeAttributes.StopOnError;
                //run next debug test
                if (TestQueue.Count > 0 && !GlobalStatus.SecondaryQueueRunning)
                    ReturnCode &= RunDebugTests();
                else if (SecondaryQueue.Count > 0 && GlobalStatus.SecondaryQueueRunning)
                    ReturnCode &= RunDebugTests();
                else
                {
                    // The chain has emptied its queue, so the carried value is dropped before the
                    // next schedule.
                    stopOnError = StopOnErrorTypes.None;
                }
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "RunDebugTests " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
            return ReturnCode;
        }

        private void StartOfDebugTesting(FolderTest tests)
        {
            TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "StartOfDebugTesting", TraceMessageType.QSPRTraceDebug);
            try
            {
                // Marks the run as started, so a second RunDebugTests on the primary queue returns
                // early, and puts the rerun iteration back to 0.
                GlobalStatus.TestRunning = true;
                ResetRerun();
                // The message object is the test count boxed as object; NodeRID -1 and an empty
                // index tie the message to no single node.
                object count = tests.QueueTestCount(0, new ArrayList());
                TestMessage tm = new TestMessage();
                tm.Message = "";
                tm.NodeRID = -1;
                tm.Object = (object)count;
                tm.Result = TestResult.PASS;
                tm.TestIndex = "";
                if (this.msgDelegate != null)
                    msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_DebugStart, tm);
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "StartOfDebugTesting " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }

        private void EndOfDebugTesting()
        {
            TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "EndOfDebugTesting", TraceMessageType.QSPRTraceDebug);
            try
            {
                // Clears both running flags, which lets the next chained RunDebugTests dequeue
                // from the primary queue.
                GlobalStatus.TestRunning = false;
                GlobalStatus.TestCaseRunning = false;
                TestMessage tm = new TestMessage();
                tm.Message = "";
                tm.NodeRID = -1;
                tm.Object = null;
                tm.Result = TestResult.PASS;
                tm.TestIndex = "";
                if (this.msgDelegate != null)
                    msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_DebugEnd, tm);
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "EndOfDebugTesting " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }
        
        #endregion

        #region Scheduler APIs
        /// <summary>
        /// Test Scheduler.
        /// </summary>
        /// <param name="tests">Root Folder of Tests</param>
        /// <param name="tType">Type of testing to be schedules(Debug/GoNoGo)</param>
        /// <param name="rerun">Will the tests rerun automatically on fail?</param>
        /// <returns>Pass/Fail Test?</returns>
        public bool ScheduleTests(FolderTest tests, TestingType tType, bool rerun = false)
        {
            // Resets the folder's runtime and loop states before queuing. For Debug, only direct
            // children that are folders marked ToolTest get the Tool runtime flag; nested folders
            // are not visited. For GoNoGo in interactive mode, Pass or Fail is recorded as the
            // interactive status, based on the global result after the run.
            bool returnCode = false;
            InitializeTesting(tests);
            switch (tType)
            {
                case TestingType.Debug:
                {
                    // IsDebugMode is switched on only for primary-queue debug runs; a
                    // secondary-queue run leaves it as it was.
                    if (!GlobalStatus.SecondaryQueueRunning)
                        GlobalStatus.IsDebugMode = true;
                    
                    // We have to tell these test nodes that these are tool tests. This has to be done before we go ahed and 
                    // queue these tests and run them.
                    foreach (BaseTest test in tests.TestList)
                    {
                        if (test is FolderTest && test.Properties.ToolTest)
                        {
                            test.RuntimeAttributes.Tool = true;
                        }
                    }

                    QueueTests(tests);
                    returnCode = RunDebugTests();
                    break;
                }
                case TestingType.GoNoGo:
                {
                    GlobalStatus.IsDebugMode = false;
                    QueueTests(tests);
                    returnCode = RunUnitTests(rerun);
                    if (GlobalStatus.IsInteractiveMode)
                    {
                        // Any global result other than PASS, including WARNING or ABORT, records
                        // Fail.
                        if (GlobalStatus.GlobalTestResult == TestResult.PASS)
                        {
                            GlobalStatus.InteractiveStatus = GlobalStatus.ExecutionStatus.Pass;
                        }
                        else
                        {
                            GlobalStatus.InteractiveStatus = GlobalStatus.ExecutionStatus.Fail;
                        }
                    }

                    break;
                }
                default:
                {
                    break;
                }
            }
            return returnCode;
        }

        /// <summary>
        /// Enqueues tests to the queue
        /// </summary>
        /// <param name="tests"></param>
        public void QueueTests(FolderTest tests)
        {
            // The return value of the count call is discarded here; each start message computes
            // its count again when it is sent.
            if (GlobalStatus.SecondaryQueueRunning)
            {
                SecondaryQueue.Enqueue(tests);
                tests.QueueTestCount(0, new ArrayList());
            }
            else
            {
                TestQueue.Enqueue(tests);
                tests.QueueTestCount(0, new ArrayList());
            }
        }

        /// <summary>
        /// Resets the runtime attributes of the tests
        /// </summary>
        /// <param name="tests"></param>
        public static void ResetRuntimeStates(FolderTest tests)
        {

            //Reset Run Time Attributes
            try
            {
                // Resets the folder and then each child. A subfolder is handled by the recursion
                // first and then reset once more as a child. An exception stops the rest of this
                // folder's children, but each recursive call catches its own exceptions, so a
                // failing subfolder does not stop its siblings.
                tests.TestUserInterfaceProperties.ResetRunTimeAttributes(true);
                foreach (BaseTest test in tests.TestList)
                {
                    if (test is FolderTest)
                        ResetRuntimeStates(test as FolderTest);

                    test.TestUserInterfaceProperties.ResetRunTimeAttributes(true);
                }
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "ResetRuntimeStates : " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }

        public static void ResetLoopRuntimeStates(FolderTest tests)
        {

            //Reset Loop Run Time Attributes
            try
            {
                // Same walk as ResetRuntimeStates, clearing loop state information instead of
                // runtime attributes.
                tests.RuntimeAttributes.ResetLoopStateInfo();
                foreach (BaseTest test in tests.TestList)
                {
                    if (test is FolderTest)
                        ResetLoopRuntimeStates(test as FolderTest);
                    test.RuntimeAttributes.ResetLoopStateInfo();
                }
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "ResetLoopRuntimeStates : " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }

        /// <summary>
        /// Initializes testing parameters
        /// </summary>
        /// <param name="fTest"></param>
        private void InitializeTesting(FolderTest fTest)
        {
            try
            {
                // GlobalStatus is wiped only when nothing is queued and no test is running, so
                // scheduling during a run keeps the current status.
                ResetRuntimeStates(fTest);
                ResetLoopRuntimeStates(fTest);
                if (TestQueue.Count == 0 && !GlobalStatus.TestRunning)
                    GlobalStatus.Reset();
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "InitializeTesting : " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }

        /// <summary>
        /// Used for Registering the Test Communicator's SendMessage function as a Delegate
        /// </summary>
        /// <param name="handler"></param>
        public void SetMessageDelegate(MessageDelegate handler)
        {
            msgDelegate = handler;
        }

        public Queue TestQueue
        {
            get { return testQueue; }
            set { testQueue = value; }
        }

        public Queue SecondaryQueue
        {
            get { return secondaryQueue; }
            set { secondaryQueue = value; }
        }

        private void RunBranchOnErrorTest()
        {
            // Runs the test at GlobalStatus.BranchOnTestIndex on its own. The flag is cleared
            // first, then the found test is wrapped in a temporary folder and scheduled as a Debug
            // run. An index that finds no test does nothing beyond clearing the flag.
            RootTest rtest = (RootTest)this.GlobalStatus.RootTest;
            BaseTest test = rtest.FindTest(this.GlobalStatus.BranchOnTestIndex);
            this.GlobalStatus.BranchOnError = false;
            if (test != null)
            {
                FolderTest tempFolder = new FolderTest("DummyTest");
                tempFolder.Add(test);
                ScheduleTests(tempFolder, TestingType.Debug);
            }
            
            
        }
        
        public void SyncTests (FolderTest tests)
        {
            try 
            {
                // Progress is reported through debug messages with no sound. On failure, only the
                // first missing field is named in the dialog. Exceptions go to a debug message
                // with the INFO sound instead of a dialog.
                SetDebugMessage("Synchronizing the tests.......", SoundLevel.None);
                ArrayList missingFields = new ArrayList();
                if (!tests.SyncParameters(missingFields, QTMData.WConfig.SyncDescriptions) && missingFields.Count > 0)
                    AppMessageDialog.Show("Synchronize Failed for " + missingFields[0].ToString(), "QSPR - Message Center",MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.OKOnly);
                SetDebugMessage("Synchronizing Done.", SoundLevel.None);
            }
            catch (Exception Ex)
            {
                SetDebugMessage("Sync Test  " + Ex.Message, SoundLevel.INFO);
            }
        }
        
        #region Test Looping

        /// <summary>
        /// Take the Hashtable's of loop names and its values 
        /// and put it in to a linked list so that our test loops
        /// can be more accurate.  Hash table's are not guaranteed
        /// to be in the same order everytime.
        /// </summary>
        private static List<KeyValuePair<string, string>> TransformLoopValuesToLinkedList(Hashtable loopValues)
        {
            // Copies the Hashtable's entries into a list in the order its enumerator returns them,
            // which fixes that order for the loop. Keys and values are cast to string, so any
            // other type throws InvalidCastException.
            var LoopValuesWithOutForeach = new List<KeyValuePair<string, string>>(loopValues.Count);
            var hashtableEnumerator = loopValues.GetEnumerator();
            while (hashtableEnumerator.MoveNext())
            {
                LoopValuesWithOutForeach.Add(new KeyValuePair<string, string>((string)hashtableEnumerator.Key, (string)hashtableEnumerator.Value));
            }
            return LoopValuesWithOutForeach;
        }

        /// <summary>
        /// Repeats a loop folder in the mode set by its first loop condition: by count, by time, or
        /// once per checked scenario row. Each iteration checks the stop flags and the folder's
        /// check state, decides whether the row runs, skips it if its don't-run condition holds,
        /// applies the loop values and runs the folder. It then evaluates the loop's stop condition
        /// and post-conditions. Returns false on abort, stop or a failed value refresh. Otherwise
        /// returns the result of the last RunTestsOnce, or true if nothing ran.
        /// </summary>
        public bool LoopTest(FolderTest ParentFolder)
        {
            bool status = true;
            // A folder without scenarios is not a loop and counts as passed.
            if (ParentFolder.FolderProperties.Scenarios == null)
                return true;

            bool bLoopingOnScenario = false;
            try
            {
                // A failure while refreshing loop values ends the method with false before
                // anything runs.
                if (ParentFolder.FolderProperties.RefreshLoopValuesAtLoopStart)
                {
                    ParentFolder.UpdateLoopValues();
                }
            }
            catch (Exception)
            {
                return false;
            }

            try
            {
                bool loopByCount = false;
                bool loopByTime = false;
                bool loopBySequence = false;

                // Only the first loop condition decides the mode; the other conditions only supply
                // values in HandleEachLoopCondition. Any type other than count or time goes
                // through the row-by-row branch.
                LoopCondition initialLoop = (LoopCondition)ParentFolder.FolderProperties.Scenarios.LoopConditions[0];
                if (initialLoop != null)
                {

                    if (initialLoop.LoopType == LoopTypes.BYCOUNT)
                        loopByCount = true;

                    if (initialLoop.LoopType == LoopTypes.BYTIME)
                        loopByTime = true;
                    if (initialLoop.LoopType == LoopTypes.BYSEQUENCE)
                        loopBySequence = true;

                }
                // ConditionCheck holds one checkbox per row and Descriptions one description per
                // row; count and time loops use only index 0.
                ArrayList scenarios = ParentFolder.FolderProperties.Scenarios.ConditionCheck;
                ArrayList loopDesc = ParentFolder.FolderProperties.Scenarios.Descriptions;

                int currentLoopRowIndex = -1;
                DateTime startTime = DateTime.Now, endTime = DateTime.Now;
                string elapsedTime = "";

                if (loopByTime)
                {                
                    // The duration is parsed with the invariant culture, so "1.5" always means one
                    // and a half. The unit comes from the start of LoopDetails: "Hours",
                    // "Minutes", and seconds for anything else. For example, "1.5" with a Minutes
                    // prefix sets the end time 90 seconds after the start.
                    double loopTime = double.Parse(initialLoop.OriginalValue, CultureInfo.InvariantCulture);
                    if (initialLoop.LoopDetails.StartsWith("Hours"))
                    {
                        endTime = startTime.AddHours(loopTime);
                    }
                    else if (initialLoop.LoopDetails.StartsWith("Minutes"))
                    {
                        endTime = startTime.AddMinutes(loopTime);
                    }
                    else
                    {
                        endTime = startTime.AddSeconds(loopTime);
                    }
                }

                if (initialLoop.IgnoreIntermediateResults)
                {
                    TestMessage tMessage = new TestMessage();//reset the first run marker for message hold
                    tMessage.Message = "";
                    tMessage.NodeRID = -1;
                    tMessage.Object = null;
                    tMessage.Result = TestResult.PASS;
                    tMessage.TestIndex = "";
                    if (this.msgDelegate != null)
                        msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_LoopStart, tMessage);
                }
                // For count loops this flag marks the last iteration. For time loops it is set
                // when an iteration begins at or after the end time; that iteration runs as the
                // last one and the next pass exits.
                bool timeExpired = false;
                while (true)
                {

                    if (GlobalStatus.Abort || GlobalStatus.Stop)
                        return false;

                    // An unchecked folder still runs its first row, because the check applies only
                    // once currentLoopRowIndex is past -1; the loop ends on the next pass.
                    if(ParentFolder.Properties.CheckStateTest == eCheckStates.Unchecked && currentLoopRowIndex > -1)
                        break;

                    currentLoopRowIndex++;

                    
                    bool runSingleIteration = false;

                    if (loopByCount)
                    {
                        if (!(bool)scenarios[0])
                            break;

                        // LOOP_FOREVER wraps the row counter back to 0 just before int.MaxValue,
                        // so the increment never overflows.
                        if (initialLoop.OriginalValue == LoopSetup.LOOP_FOREVER)
                        {
                            if (currentLoopRowIndex == int.MaxValue - 1)
                                currentLoopRowIndex = 0;
                            runSingleIteration = true;
                        }
                        else
                        {
                            // For a count N, row N-1 is flagged as the last and row N ends the
                            // loop, so rows 0 to N-1 run. With N 3, rows 0, 1 and 2 run and row 2
                            // is the last. A non-numeric count makes int.Parse throw, and the
                            // exception reaches the outer catch.
                            if (currentLoopRowIndex == int.Parse(initialLoop.OriginalValue) - 1)
                            {
                                timeExpired = true;
                            }
                            if (currentLoopRowIndex == int.Parse(initialLoop.OriginalValue))
                                break;
                            runSingleIteration = true;

                        }
                    }
                    else if (loopByTime)
                    {                   
                        // scenarios[0] is the single checkbox for count and time loops; when it is
                        // unchecked the loop ends before any run.
                        if (!(bool)scenarios[0])
                            break;

                        if (currentLoopRowIndex == int.MaxValue - 1)
                            currentLoopRowIndex = 0;

                        DateTime now = DateTime.Now;
                        // Checked at the top of the pass: the iteration that first finds the end
                        // time reached still runs, flagged as last, and the loop exits only on the
                        // pass after it.
                        if (timeExpired)
                            break;//exit loop folder due to the loop time termination condition

                        TimeSpan diff = now - startTime;
                        // Days are folded into hours so that runs longer than a day keep counting.
                        // For example, 1 day 2 h 5 min 7 s gives "26", "05" and "07", joined as
                        // "260507".
                        int elapsedHour = diff.Days * 24 + diff.Hours;
                        elapsedTime = IntToStringForTime(elapsedHour) + IntToStringForTime(diff.Minutes) + IntToStringForTime(diff.Seconds);

                        runSingleIteration = true;

                    }
                    else
                    {
                        // Row-by-row loops end after the last scenario row. A row runs only when
                        // its checkbox is true, and unchecked rows are passed over without any
                        // message.
                        if (scenarios.Count == currentLoopRowIndex)
                            break;
                        runSingleIteration = (bool)scenarios[currentLoopRowIndex];
                    }

                    if (runSingleIteration)
                    {
                        //The scenario index is used in condition gv in "Stop On Condition" table
                        int scenarioIndex = currentLoopRowIndex;
                        // Count and time loops have a single row, so their don't-run condition is
                        // always at index 0 while currentLoopRowIndex keeps growing.
                        if(((LoopCondition)ParentFolder.FolderProperties.Scenarios.LoopConditions[0]).LoopType == LoopTypes.BYCOUNT
                            || ((LoopCondition)ParentFolder.FolderProperties.Scenarios.LoopConditions[0]).LoopType == LoopTypes.BYTIME)
                        {
                            scenarioIndex = 0;
                        }
                        // A row whose don't-run condition holds is reported as skipped, and the
                        // loop moves to the next row; the row counter has already advanced.
                        if (!CanScenarioRun(ParentFolder.FolderProperties.Scenarios.DontRunCondition[scenarioIndex].ToString()))
                        {
                            ArrayList FfList = new ArrayList();
                            MsgData mdnew = new MsgData();
                            mdnew.msgType = TestMsgType.TST_LoopIterationSkipped;
                            mdnew.TestFullPath = ParentFolder.TestPath;
                            mdnew.TestIndex = ParentFolder.Index;
                            FfList.Add(mdnew);
                            TestMessage tMessage = new TestMessage();
                            tMessage.Message = ParentFolder.TestPath;
                            tMessage.NodeRID = ParentFolder.Properties.NodeRID;
                            tMessage.Object = FfList;
                            tMessage.Result = TestResult.PASS;
                            tMessage.TestIndex = ParentFolder.Index;
                            this.msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_LoopIterationSkipped, tMessage);
                            continue;
                        }
                        bLoopingOnScenario = false; //this is a tracking bool value for later on
                        // Called with false, so the first condition processed is marked as not
                        // part of a scenario. The return value is true once any condition was
                        // processed.
                        bLoopingOnScenario = HandleEachLoopCondition(ParentFolder, bLoopingOnScenario, loopByCount, loopByTime, loopDesc, currentLoopRowIndex, elapsedTime);
                        if (initialLoop.IgnoreIntermediateResults)
                        {
                            TestMessage tMessage = new TestMessage();//reset the first run marker for message hold
                            tMessage.Message = "";
                            tMessage.NodeRID = -1;
                            tMessage.Object = null;
                            tMessage.Result = TestResult.PASS;
                            tMessage.TestIndex = "";
                            if (this.msgDelegate != null)
                                msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_LoopOnScenarioBegin, tMessage);
                        }
                        // special logic for loop by time
                        if (loopByTime && endTime.CompareTo(DateTime.Now) <= 0)
                            timeExpired = true;


                        // set this loop see if it is our last loop    
                        if (timeExpired && !ParentFolder.IsInRetry() && initialLoop.IgnoreIntermediateResults)
                        {
                            TestMessage tMessage = new TestMessage();//reset the first run marker for message hold
                            tMessage.Message = "";
                            tMessage.NodeRID = -1;
                            tMessage.Object = null;
                            tMessage.Result = TestResult.PASS;
                            tMessage.TestIndex = "";
                            if (this.msgDelegate != null)
                                msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_CleanStack, tMessage);
                        }


                        // A sequence loop runs a reordered clone in place of the folder. The
                        // original is held here and put back into ParentFolder after the run, so
                        // the rest of the iteration works on the original.
                        FolderTest SourceFolderForCopy = ParentFolder;

                        if (loopBySequence)
                        {
                            ParentFolder = ConstructNewLoopSequenceFolder(ParentFolder, currentLoopRowIndex);
                            ParentFolder.TestUserInterfaceProperties.ActualSequenceLoopFolder = SourceFolderForCopy;
                        }

                        // The result of this run becomes the method's return value if this turns
                        // out to be the last iteration.
                        status = ParentFolder.RunTestsOnce();

                        if (loopBySequence)
                        {
                            ParentFolder = SourceFolderForCopy;
                            ParentFolder.RuntimeAttributes = SourceFolderForCopy.RuntimeAttributes;
                            ParentFolder.FolderProperties.Failed = SourceFolderForCopy.FolderProperties.Failed;
                            ParentFolder.FolderProperties.Exception = SourceFolderForCopy.FolderProperties.Exception;
                            ParentFolder.FolderProperties.TestResult = SourceFolderForCopy.FolderProperties.TestResult;
                        }
                        // For a linked root, this closes the linked tree that
                        // HandleEachLoopCondition opened for this iteration, reporting ERROR for
                        // an exception, FAIL for a failure and PASS otherwise.
                        if(ParentFolder.FolderProperties.LinkRoot && ParentFolder != null)
                        {
                            TestResult res = TestResult.FAIL;
                            if (ParentFolder.FolderProperties.Exception)
                                res = TestResult.ERROR;
                            else if (ParentFolder.FolderProperties.Failed)
                                res = TestResult.FAIL;
                            else
                                res = TestResult.PASS;
                            this.EndOfLinkedTesting(ParentFolder, res);
                        }

                        TestMessage tm = new TestMessage();
                        tm.Message = "";
                        tm.NodeRID = -1;
                        tm.Object = null;
                        tm.Result = TestResult.PASS;
                        // An unchecked folder reports SKIP only when its root asks for skipped
                        // results to be logged.
                        if (ParentFolder.Properties.CheckStateTest == eCheckStates.Unchecked && ParentFolder.GetRootTest().RootProperties.LogSkippedResults)
                        {
                            tm.Result = TestResult.SKIP;
                        }
                        tm.TestIndex = "";
                        if (this.msgDelegate != null)
                            msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_LoopOnScenarioDone, tm);

                        //Because PT Finalize Tests resides in RTTA,
                        //in order to dump the data to result table as soon as possible, 
                        //we need to terminate XML logging in the scenario loop.
                        TraceMessage.EndXMLLogging();

                        //if failed because of either of these two conditions, then do the condition check
                        //either the post condition is met or root post condition is met
                        bool conditionMet = false;
                        if (ParentFolder.FolderProperties.Scenarios.Condition != null)
                        {
                            // Failed is saved here and restored after the condition check, so any
                            // temporary failure mark applies only while IsConditionMet runs.
                            bool previousSetting = ParentFolder.RuntimeAttributes.Failed;

                            if (!timeExpired && initialLoop.IgnoreIntermediateResults && !this.GlobalStatus.TestMsgHold)
                            {
                                TestMessage test_tm = new TestMessage();
                                test_tm.Message = "";
                                test_tm.NodeRID = -1;
                                test_tm.Object = null;
                                test_tm.Result = TestResult.PASS;
                                test_tm.TestIndex = "";
                                if (this.msgDelegate != null)
                                    msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_LoopStart, test_tm);
                            }

                            //we need to check if a failure message has been sent from QPST or not (this also means we have to check if we are actually holding messages)
                            //if we are holding messages, we should mark that we failed
                            if (this.GlobalStatus.TestMsgHold && previousSetting == false && this.QTMData.PeekForFailedMessageInQueue())
                                ParentFolder.RuntimeAttributes.Failed = true;

                            if (ParentFolder.FolderProperties.Scenarios.Condition.Enabled)
                            {
                                // IsConditionMet is given an empty parameter collection and a PASS
                                // result.
                                if (ParentFolder.FolderProperties.Scenarios.Condition.IsConditionMet(new ParameterCollection(), QTMInterface.TestResult.PASS))
                                    conditionMet = true;
                                else
                                    conditionMet = false;
                            }
                            else
                                conditionMet = false;

                            ParentFolder.RuntimeAttributes.Failed = previousSetting;
                        }

                        // While messages are held and the stop condition is not met, the loop goes
                        // straight to the next row without checking post-conditions.
                        if (!conditionMet && this.GlobalStatus.TestMsgHold)
                        {
                            continue; //we have no data, continue to the next condition
                        }
                        // Must-run folders stop only on their own stop condition. Other folders
                        // also stop when CheckForPostConditions finds a stop-on-error value or
                        // post-condition action that leaves the loop.
                        if (ParentFolder.IsMustRunFolder())
                        {
                            conditionMet = conditionMet;
                        }
                        else
                        {
                            conditionMet = conditionMet || CheckForPostConditions(ref ParentFolder);
                        }

                        if (conditionMet)
                            break;
                    }   
                }//while

                // For a folder built only to loop one test, the test's runtime result is handed to
                // the folder and then up to the folder's parent, and the test is re-parented to
                // that parent.
                if(ParentFolder.FolderProperties.FolderForTestLoop)
                {
                    BaseTest test = ParentFolder.TestList[0];
                    ParentFolder.HandleRunTimeAttributes(test);
                    test.Properties.Scenarios = ParentFolder.Properties.Scenarios;
                    test.Parent = ParentFolder.Parent;                
                    test.Parent.RuntimeAttributes.Failed = test.RuntimeAttributes.Failed;
                    test.Parent.HandleRunTimeAttributes(test);
                }

                //Skipped due to conditions value fails to met
                if (initialLoop.IgnoreIntermediateResults)
                {
                    if (!ParentFolder.IsInRetry()) //If in retry, running the retry folder will send the hold messages
                    {
                        TestMessage tMessage = new TestMessage();//reset the first run marker for message hold
                        tMessage.Message = "";
                        tMessage.NodeRID = -1;
                        tMessage.Object = null;
                        tMessage.Result = TestResult.PASS;
                        tMessage.TestIndex = "";
                        if (this.msgDelegate != null)
                            msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_CleanStack, tMessage);
                    }
                    else
                    {
                        TestMessage tMessage1 = new TestMessage();//reset the first run marker for message hold
                        tMessage1.Message = "";
                        tMessage1.NodeRID = -1;
                        tMessage1.Object = null;
                        tMessage1.Result = TestResult.PASS;
                        tMessage1.TestIndex = "";
                        if (this.msgDelegate != null)
                            msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_RetryStarts, tMessage1);
                    }
                }

            } 
            catch (Exception Ex)
            {
                SetDebugMessage("Error in Looping  " + Ex.Message, SoundLevel.INFO);
                AppMessageDialog.Show("Loop Test : " + Ex.Message, DialogResult.OK, MessageDialogType.Exception);
            }
            return status;
        }

        /// <summary>
        /// this fakes out the ui into allowing drag and drop, by forcing the sequence to the top of the list of test.
        /// it does this by taking a copy of the folder and removing everything but the loop index that is giving a green 
        /// check and adding it to a new loop folder.  this means it is happeing at runtime only, and thus will not give us the
        /// expecting feeling of sequence reorder.  we are forcing the folder to a specific loop test should be in the folder.
        /// although not the only way to do it, in the .net version of QSPR, this temporary implemnation was brought over.
        /// </summary>
        /// <param name="LoopedFolder"></param>
        /// <param name="loopRowIndex"></param>
        /// <returns></returns>
        private static FolderTest ConstructNewLoopSequenceFolder(FolderTest LoopedFolder, int loopRowIndex)
        {
            // Builds a runnable clone whose looped children follow the order in this row's value.
            // For each loop condition, TestIndex lists the looped children's indices and the row
            // value lists offsets separated by '_'. For example, TestIndex "1.1,1.2,1.3" with row
            // value "2_0_1" gives offsets 2, 0, 1 for SequenceChildNodes. A row beyond the listed
            // values throws IndexOutOfRangeException and a repeated LoopName throws
            // ArgumentException; both are caught in LoopTest.
            FolderTest temp = (FolderTest)LoopedFolder.Clone();
            temp.FolderProperties.FolderForTestLoop = true;

            temp.RuntimeAttributes = LoopedFolder.RuntimeAttributes;

            var testIndicesByLoopName = new Dictionary<string, List<string>>();
            var sequenceByLoopName = new Dictionary<string, List<string>>();

            foreach (LoopCondition lC in LoopedFolder.FolderProperties.Scenarios.LoopConditions)
            {
                var arraytestIndices = lC.TestIndex.Split(new string[] { "," }, StringSplitOptions.None);
                var listtestIndices = new List<string>(arraytestIndices);
                testIndicesByLoopName.Add(lC.LoopName, listtestIndices);

                var loopValues = lC.LoopValuesAsString.Split(',');
                var loopValue = loopValues[loopRowIndex];
                var loopSequence = loopValue.Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                var listSequence = new List<string>(loopSequence);
                sequenceByLoopName.Add(lC.LoopName, listSequence);
            }

            SequenceChildNodes(temp, testIndicesByLoopName, sequenceByLoopName);
            return temp;
        }

        /// <summary>
        /// Rebuilds the child list of each parent that holds a looped block. The children are
        /// copied to a snapshot, the parent's list is cleared once, and the snapshot is added back
        /// in order, with each looped block replaced by the children at the block's start position
        /// plus each offset. Example: children A, B, C, D with A to C looped and offsets 2, 0, 1.
        /// At i 0 it adds C, A, B and moves i to 2; the loop step takes i to 3 and D is added,
        /// giving C, A, B, D.
        /// </summary>
        private static void SequenceChildNodes(FolderTest sequenceFolder, Dictionary<string, List<string>> testIndicesByLoopName, Dictionary<string, List<string>> sequenceByLoopName)
        {
            var loopFolders = sequenceByLoopName.Keys.ToList();
            var foldersToSequence = new List<FolderTest>();
            foreach (var loopFolder in loopFolders)
            {
                var firstLoopIndex = testIndicesByLoopName[loopFolder][0];
                var testInsequenceFolder = sequenceFolder.FindTest(firstLoopIndex);
                if (testInsequenceFolder != null)
                {
                    var parentFolder = testInsequenceFolder.Parent;
                    var childNodes = parentFolder.TestList.ToList();
                    if (!foldersToSequence.Contains(parentFolder))
                    {
                        parentFolder.TestList.Clear();
                        foldersToSequence.Add(parentFolder);
                    }

                    for (int i = 0; i < childNodes.Count; i++)
                    {
                        string folderKey = "";
                        bool childFoundInLoopStructure = false;
                        foreach (var keyValuePair in testIndicesByLoopName)
                        {
                            if (keyValuePair.Value.Contains(childNodes[i].Index))
                            {
                                childFoundInLoopStructure = true;
                                folderKey = keyValuePair.Key;
                                break;
                            }
                        }
                        if (childFoundInLoopStructure)
                        {
                            var sequenceForFolder = sequenceByLoopName[folderKey];
                            if (sequenceForFolder.Count > 0)
                            {
                                for (int j = 0; j < sequenceForFolder.Count; j++)
                                {
                                    parentFolder.Add(childNodes[i + int.Parse(sequenceForFolder[j])]);
                                }
                                childFoundInLoopStructure = false;
                                i = i + sequenceForFolder.Count - 1;
                            }
                            else
                            {
                                var sizeOfLoopFolder = testIndicesByLoopName[folderKey].Count;
                                for (int j = 0; j < sizeOfLoopFolder; j++)
                                {
                                    parentFolder.Add(childNodes[i + j]);
                                }
                                i = i + sizeOfLoopFolder - 1;
                            }
                        }
                        else
                        {
                            parentFolder.Add(childNodes[i]);
                        }
                    }
                }
            }
            foldersToSequence.Clear();
            loopFolders.Clear();

            foldersToSequence = null;
            loopFolders = null;
        }

        /// <summary>
        /// This was moved to a distinct function, because we have each loop condition to handle here.  
        /// The previous code would have gone inline within our loop and thus created very larget or even multiple 
        /// smaller functions within our actual loop.  
        /// </summary>
        /// <param name="ParentFolder"></param>
        /// <param name="bLoopingOnScenario"></param>
        /// <param name="loopByCount"></param>
        /// <param name="loopByTime"></param>
        /// <param name="loopDesc"></param>
        /// <param name="scenarioIndex"></param>
        /// <param name="elapsedTime"></param>
        /// <returns></returns>
        private bool HandleEachLoopCondition(FolderTest ParentFolder, bool bLoopingOnScenario,bool loopByCount, bool loopByTime, ArrayList loopDesc, int scenarioIndex, string elapsedTime)
        {
            // Applies one row's loop values for each non-null loop condition and reports them. The
            // first condition processed gets bPartOfScenario false and later ones get true, and
            // the method returns true once any condition was processed. Value and sequence loops
            // take their value from LoopValues at the row index; count loops report the one-based
            // count and time loops the elapsed time. For a linked root, the reported name and
            // value are kept and the linked tree is started.
            RALNOZA.QTMInterface.structLoopValues loopStruct;

            foreach (LoopCondition loop in ParentFolder.FolderProperties.Scenarios.LoopConditions)
            {

                if (loop != null)
                {
                    loopStruct = new RALNOZA.QTMInterface.structLoopValues();
                    loopStruct.sLoopName = loop.LoopName;
                    loopStruct.bPartOfScenario = bLoopingOnScenario; //indicates we are into our second iteration of the loop

                    // Count and time loops have a single description at index 0. A missing or
                    // non-string description is logged and replaced by an empty string.
                    int descIdx = scenarioIndex;
                    if (loop.LoopType == LoopTypes.BYCOUNT
                        || loop.LoopType == LoopTypes.BYTIME)
                    {
                        descIdx = 0;
                    }
                    
                    try
                    {
                        loopStruct.sDesc = ((string)loopDesc[descIdx]).Trim();
                    }
                    catch (Exception ex)
                    {
                        TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "LoopTest " + ex.Message, TraceMessageType.QSPRTraceError);
                        loopStruct.sDesc = "";
                    }

                    bLoopingOnScenario = true; //as we need the second iteration to be true for our next test loop
                    loopStruct.iRowIndex = scenarioIndex;
                    loopStruct.ScenarioID = (int)loop.ScenarioID;

                    if (loop.LoopType != LoopTypes.BYCOUNT
                        && loop.LoopType != LoopTypes.BYTIME) 
                    {
                        try
                        {

                            string strLoopValue = "";
                            // A row past the end of LoopValues gives an empty value.
                            if (loop.LoopValues.Count > scenarioIndex)
                                strLoopValue = (string)loop.LoopValues[scenarioIndex];
                            
                            if (loop.TestName == LoopSetup.ALL_TESTS)
                            {
                                // ALL_TESTS writes the value into every test in the folder tree,
                                // but a blank value is applied only when the loop allows null.
                                // Otherwise the row leaves the parameters and sLoopValue unset.
                                if (strLoopValue.Trim().Length != 0 || loop.IsNullable || loop.DataType == DataType.Null)
                                {
                                    UpdateParamsFolder(ParentFolder, loop, strLoopValue);

                                    // The display value comes from the test FindTestWithParameter
                                    // returns; when no test is found, the raw value is reported.
                                    BaseTest test = ParentFolder.FindTestWithParameter(loop.ParamName);
                                    if (test != null)
                                        loopStruct.sLoopValue = GetConditionName(test, loop, strLoopValue);
                                    else
                                        loopStruct.sLoopValue = strLoopValue;
                                }
                            }
                            else if (string.Compare(loop.TestName,LoopSetup.GV_LIST) == 0)
                            {
                                loopStruct.sLoopValue = HandleGVLoop(scenarioIndex, loop);
                            }
                            else
                            {

                                ParentFolder.SetTestDescriptionName(((string)loopDesc[descIdx]).Trim());
                                BaseTest test = ParentFolder.FindTest(loop.TestIndex);

                                // A blank value on a parameter that does not allow null keeps the
                                // test's current value and only reports it; any other value is
                                // written to the test first.
                                if (strLoopValue.Trim().Length == 0 && !(loop.IsNullable || loop.DataType == DataType.Null))
                                {
                                    strLoopValue = GetLastParamValue(test, loop);
                                    loopStruct.sLoopValue = GetConditionName(test, loop, strLoopValue);
                                } //if the loop value is empty but the param is nullable
                                else
                                {
                                    UpdateParams(test, loop, strLoopValue);
                                    loopStruct.sLoopValue = GetConditionName(test, loop, strLoopValue);
                                }

                            }

                        }
                        catch (Exception ex)
                        {
                            SetDebugMessage("Error in setting param in Loop at row " + scenarioIndex + "  " + ex.Message,
                                SoundLevel.INFO);
                        }
                    }
                    else
                    {
                        ParentFolder.SetTestDescriptionName(((string)loopDesc[descIdx]).Trim());

                        if (loopByCount)
                        {
                            // Row 0 reports "1", so the reported count is one-based.
                            loopStruct.sLoopValue = (scenarioIndex + 1).ToString();
                        }
                        else if (loopByTime)
                        {
                            loopStruct.sLoopValue = elapsedTime;
                        }

                        if (ParentFolder.FolderProperties.LinkRoot)
                        {
                            loopStruct.isLinkedTree = true;
                        }
                        else
                        {
                            loopStruct.isLinkedTree = false;
                        }
                    }

                    // Nothing is reported once a stop has been requested, and in that case a
                    // linked root is not started either.
                    if (this.msgDelegate != null && !GlobalStatus.Stop)
                    {
                        TestMessage sendMsg = new TestMessage();
                        sendMsg.Message = ParentFolder.TestPath;
                        sendMsg.NodeRID = ParentFolder.Properties.NodeRID;
                        sendMsg.Object = loopStruct;
                        sendMsg.Result = TestResult.PASS;
                        sendMsg.TestIndex = ParentFolder.Index;

                        if (this.msgDelegate != null)
                            msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_LoopStructFinally, sendMsg);

                        if (ParentFolder.FolderProperties.LinkRoot && ParentFolder != null)
                        {
                            // Kept so AddExtraLinkedTreeConfigs can add the loop name and value to
                            // the linked tree's configuration; LoopTest ends this linked tree
                            // after RunTestsOnce.
                            this.linkedLoopName = loopStruct.sLoopName;
                            this.linkedLoopValue = loopStruct.sLoopValue;
                            this.StartOfLinkedTesting(ParentFolder);

                        }
                    }

                    // Only the first non-null condition of a by-count loop is processed.
                    if (loop.LoopType == LoopTypes.BYCOUNT)
                    {
                        break;
                    }
                }
            }
            return bLoopingOnScenario;
        }

        private string HandleGVLoop(int scenarioIndex, LoopCondition loop)
        {
            // A non-empty row value is written to the global variable named by ParamName and
            // returned. An empty or missing value leaves the variable unchanged and returns its
            // current value, or "" when it cannot be read. Errors go to a debug message and return
            // "".
            try
            {
                string strLoopValue = "";
                string gvValue = "";
                if (loop.LoopValues.Count > scenarioIndex)
                    strLoopValue = (string)loop.LoopValues[scenarioIndex];
                if (!string.IsNullOrEmpty(strLoopValue))
                {
                    Env.GlobalVariable.SetGlobalVariable(loop.ParamName,
                                                strLoopValue);
                    return strLoopValue;
                }
                else if (Env.GlobalVariable.GetGlobalVariable(loop.ParamName, out gvValue))
                    return gvValue;
            }
            catch (Exception ex)
            {
                SetDebugMessage("Error in setting param in Loop at row " + scenarioIndex + "  " + ex.Message,
                    SoundLevel.INFO);
            }
            return "";
        }

        /// <summary>
        /// Called when the scenario is done with the test loop.
        /// </summary>
        /// <param name="ParentFolder">The folder the loop was run from</param>
        /// <returns>boolean based on person completed the test loop</returns>
        private bool CheckForPostConditions(ref FolderTest ParentFolder)
        {
            // Decides after an iteration whether the loop ends, in four checks, each of which can
            // only set the answer to true. First the runtime StopOnError is read; for the two
            // loop-specific skips it is restored to the folder's configured value.
            // SkipToFirstTestAfterTheLoop and the unit-level stops end the loop, while
            // SkipToNextLoopIteration does not. Then the configured value, the branch, stop and
            // StopLoop flags, and the post-condition action are checked in turn.
            bool returnValue = false;
            StopOnErrorTypes stopOnError = ParentFolder.RuntimeAttributes.StopOnError;
            switch (stopOnError)
            {
                // SkipToNextLoopIteration keeps the loop going. The runtime value is put back only
                // when the configured value is SkipTheFolder or None; other configured values
                // leave it as it is.
                case StopOnErrorTypes.SkipToNextLoopIteration:
                    {
                        //Change the StopOnError for previously bounded structures, so it won't impact the Tests outside the folder
                        switch (ParentFolder.Properties.StopOnError)
                        {
                            case StopOnErrorTypes.SkipTheFolder:
                                {
                                    ParentFolder.RuntimeAttributes.StopOnError = StopOnErrorTypes.SkipTheFolder;
                                    break;
                                }
                            case StopOnErrorTypes.None:
                                {
                                    ParentFolder.RuntimeAttributes.StopOnError = StopOnErrorTypes.None;
                                    break;
                                }
                        }
                        break;
                    }
                // Same restore as above, with SkipToFirstTestAfterTheLoop also kept, and the loop
                // ends.
                case StopOnErrorTypes.SkipToFirstTestAfterTheLoop:
                    {
                        switch (ParentFolder.Properties.StopOnError)
                        {
                            case StopOnErrorTypes.SkipToFirstTestAfterTheLoop:
                                {
                                    ParentFolder.RuntimeAttributes.StopOnError = StopOnErrorTypes.SkipToFirstTestAfterTheLoop;
                                    break;
                                }
                            case StopOnErrorTypes.SkipTheFolder:
                                {
                                    ParentFolder.RuntimeAttributes.StopOnError = StopOnErrorTypes.SkipTheFolder;
                                    break;
                                }
                            case StopOnErrorTypes.None:
                                {
                                    ParentFolder.RuntimeAttributes.StopOnError = StopOnErrorTypes.None;
                                    break;
                                }
                        }
                        returnValue = true;
                        break;
                    }
                // These values end the loop and keep their runtime value untouched.
                case StopOnErrorTypes.SkipToNextCategory:
                case StopOnErrorTypes.SkipToNextUnit:
                case StopOnErrorTypes.CompleteStop:
                case StopOnErrorTypes.CompleteStopNoRetry:
                case StopOnErrorTypes.IgnoreSession:
                    {
                        //Leave the RunTimeAttributes to Scheduler
                        returnValue = true;
                        break;
                    }
                case StopOnErrorTypes.None:
                case StopOnErrorTypes.PauseTestTree:
                case StopOnErrorTypes.SkipTheFolder:
                default:
                    {
                        break;
                    }
            }
            //Change the postconditions to pervious structures
            switch (ParentFolder.Properties.StopOnError)
            {
                // The configured StopOnError is checked regardless of this iteration's runtime
                // value, and any of these four ends the loop.
                case StopOnErrorTypes.SkipTheFolder:
                case StopOnErrorTypes.SkipToNextLoopIteration:
                case StopOnErrorTypes.SkipToFirstTestAfterTheLoop:
                case StopOnErrorTypes.SkipToNextUnit:
                    {
                        returnValue = true;
                        break;
                    }
                default:
                    {
                        break;
                    };
            }
            // A pending branch-on-error, a stop request or the folder's StopLoop flag also ends
            // the loop.
            if (GlobalStatus.BranchOnError || GlobalStatus.Stop || ParentFolder.RuntimeAttributes.StopLoop)
            {
                returnValue = true;
            }
            switch (ParentFolder.RuntimeAttributes.PostConditionAction)
            {
                // Loop-level post-condition actions are used up here by setting them back to None.
                // SkipToNextLoopIteration keeps the loop going and SkipToFirstTestAfterTheLoop
                // ends it.
                case PostConditionActions.SkipToNextLoopIteration:
                    {
                        ParentFolder.RuntimeAttributes.PostConditionAction = PostConditionActions.None;
                        break;
                    }
                case PostConditionActions.SkipToFirstTestAfterTheLoop:
                    {
                        returnValue = true;
                        ParentFolder.RuntimeAttributes.PostConditionAction = PostConditionActions.None;
                        break;
                    }
                // Tree-level actions end the loop but stay set.
                case PostConditionActions.SkipToNextCategory:
                case PostConditionActions.CompleteStop:
                case PostConditionActions.CompleteStopNoRetry:
                case PostConditionActions.IgnoreSession:
                case PostConditionActions.RestartTestTree:
                    {
                        //Leave the RunTimeAttributes to Scheduler
                        returnValue = true;
                        break;
                    }
                case PostConditionActions.None:
                case PostConditionActions.PauseTestTree:
                case PostConditionActions.SkipTheFolder:
                default:
                    {
                        break;
                    }
            }

            return returnValue;
        }

        private static string IntToStringForTime(int num)
        {
            // Pads values below 10 with one leading zero: 7 gives "07" and 26 gives "26".
            try
            {
                if (num < 10)
                    return "0" + num.ToString();//(1,2, etc)

                return num.ToString();//(10,11, etc)
            }
            catch
            { }
            return "00";
        }

        private bool CanScenarioRun(string dontRunCondition)
        {
            // Evaluates a don't-run expression of terms joined by '&' and '|' from left to right,
            // and returns whether the scenario may run. Each term yields may-run, the negation of
            // its condition. By De Morgan, a '|' between conditions becomes AND between may-run
            // values and '&' becomes OR, which is why combineWithAnd is taken from
            // lastSeparatorWasOr. Example: "A=1 | B=2" with A at 1 and B at 3 gives false and then
            // true, which AND to false, so the row is skipped.
            bool canRun = false;
            int termCount = 0;
            bool currentStatus = false;
            bool combineWithAnd = false;
            bool lastSeparatorWasOr = false;
            while (dontRunCondition.Contains("&") || dontRunCondition.Contains("|"))
            {
                lastSeparatorWasOr = false;
                // Separators are found with IndexOf on '&' first, and on '|' only when no '&'
                // remains in the text.
                int index1 = dontRunCondition.IndexOf("&");
                if (index1 == -1)
                {
                    //it must bring an '|'
                    lastSeparatorWasOr = true;
                    index1 = dontRunCondition.IndexOf("|");
                }
                currentStatus = CanScenarioRunThisCondition(dontRunCondition.Substring(0, index1).Trim());
                // The first term's value is taken as it is; the combine marker applies only from
                // the second term on.
                if (termCount == 0)
                    canRun = currentStatus;
                else
                {
                    if (combineWithAnd)
                        canRun &= currentStatus;
                    else
                        canRun |= currentStatus;
                }
                termCount++;
                combineWithAnd = lastSeparatorWasOr;//set the marker for next operation
                dontRunCondition = dontRunCondition.Remove(0, index1 + 1).Trim();
            }

            // Evaluates the last term, or the whole text when there were no separators. With no
            // separators, canRun starts false and combineWithAnd is false, so the single term's
            // result is returned unchanged.
            currentStatus = CanScenarioRunThisCondition(dontRunCondition);

            if (combineWithAnd)
                canRun &= currentStatus;
            else
                canRun |= currentStatus;
            return canRun;
        }

        private bool CanScenarioRunThisCondition(string dontRunCondition)
        {
            // Returns false when one comparison such as "Temp>30" holds, meaning the row must not
            // run. Returns true otherwise, including for blank text, text without an operator, or
            // a value that cannot be found or parsed.
            if (dontRunCondition.Trim() == "")
                return true;
            // Operators are tried in this order and the first one found anywhere in the text wins.
            // The two-character forms are checked before "=", "<" and ">", so "x<=5" is not read
            // as "<".
            string o = "<=,=<,>=,=>,!=,=,<,>";
            var operators = o.Split(',');
            int oIndex = -1;
            string operatorType = "";
            foreach (string s in operators)
            {
                oIndex = dontRunCondition.IndexOf(s);
                if (oIndex != -1)
                {
                    operatorType = s.Trim();
                    break;
                }
            }
            if (oIndex == -1)
                return true;

            //got the operator type and index in dontRunCondtion

            string leftOperand = dontRunCondition.Substring(0, oIndex).Trim();
            string rightOperand = dontRunCondition.Substring(oIndex + operatorType.Length).Trim();
            // get the Global Variable associated with leftOperand,and also get the parameters in dontruncontdtion
            string detailsInDontRun = GlobalStatus.LoopDetails;
            // The left operand is first looked for in the loop details text. If it does not occur
            // there at all, it is read as a global variable instead.
            int indexInDetails = detailsInDontRun.IndexOf(leftOperand);
            string currentLoopValue = "";
            Double currentValue = -1;
            Double testValue = -1;
            if (indexInDetails == -1)
            {
                if (Env.GlobalVariable.GetGlobalVariable(leftOperand, out currentLoopValue))
                {
                    try
                    {
                        // double.Parse uses the current culture. A value that does not parse
                        // clears currentLoopValue, which makes the method return true.
                        currentValue = double.Parse(currentLoopValue);
                        testValue = double.Parse(rightOperand);
                    }
                    catch
                    {
                        currentLoopValue = "";
                    }
                }
            }

            if (indexInDetails > -1)
            {
                // The details text is split on the loop, scenario and value separators, and the
                // word after an exact name match is taken as its value. If the name occurs only
                // inside a longer word, no exact match is found and the method returns true. A
                // name in the last position has no following word, and the resulting exception
                // clears the value.
                string[] splitWords = detailsInDontRun.Split(new string[] { ScenarioHandler.LOOPS_SEP, ScenarioHandler.LOOPSCENARIO_SEP, ScenarioHandler.LOOPVALUE_SEP }, StringSplitOptions.RemoveEmptyEntries);
                for (int i = 0; i < splitWords.Length; i++)
                {
                    if (leftOperand == splitWords[i].Trim())
                    {
                        try
                        {
                            currentLoopValue = splitWords[i + 1];
                            currentValue = double.Parse(currentLoopValue);
                            testValue = double.Parse(rightOperand);
                        }
                        catch
                        {
                            currentLoopValue = "";
                        }
                    }
                }
            }
            if (currentLoopValue != "")
            {
                // Each case returns false when its comparison holds; the reversed forms state the
                // same test the other way round, so ">=" checks testValue <= currentValue.
                // Example: loop value 40 and "Temp>30" gives 30 < 40, so the method returns false
                // and the row is skipped.
                switch (operatorType)
                {
                    case "<=":
                    case "=<":
                        {
                            if (currentValue <= testValue)
                                return false;
                        }
                        break;
                    case ">=":
                    case "=>":
                        {
                            if (testValue <= currentValue)
                                return false;
                        }
                        break;
                    case "!=":
                        {
                            if (currentValue != testValue)
                                return false;
                        }
                        break;
                    case "=":
                        {
                            if (currentValue == testValue)
                                return false;
                        }
                        break;
                    case ">":
                        {
                            if (testValue < currentValue)
                                return false;
                        }
                        break;
                    case "<":
                        {
                            if (testValue > currentValue)
                                return false;
                        }
                        break;
                }
            }
            return true;
        }

        public static void UpdateParamsFolder(FolderTest ParentFolder, LoopCondition loop, string currentLoopValue)
        {
            // Walks the whole folder tree and applies the value to every non-folder test. An
            // exception for one child is swallowed, so the remaining children are still updated.
            foreach (BaseTest test in ParentFolder.TestList)
            {
                try
                {
                    if (test is FolderTest)
                    {
                        UpdateParamsFolder(test as FolderTest, loop, currentLoopValue);
                    }
                    else
                    {
                        UpdateParams(test, loop, currentLoopValue);
                    }
                }
                catch
                {}
            }
        }

        public static void UpdateParams(BaseTest test, LoopCondition loop, string currentLoopValue)
        {
            try
            {
                // The loop's LoopOnType chooses what changes: the input value (with up to two
                // array indices), the lower limit or the upper limit. Any other type changes
                // nothing.
                switch (loop.LoopOnType)
                {
                    case LoopOnTypes.INPUTPARAM:
                        test.Properties.Parameters.SetParamValue(loop.ParamName, currentLoopValue, loop.ArrayIndex, loop.Array2DIndex);
                        break;
                    case LoopOnTypes.LL:
                        test.Properties.Parameters.SetParamLowerLimit(loop.ParamName, currentLoopValue, loop.ArrayIndex);
                        break;
                    case LoopOnTypes.UL:
                        test.Properties.Parameters.SetParamUpperLimit(loop.ParamName, currentLoopValue, loop.ArrayIndex);
                        break;
                }
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "UpdateParams : " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
        }

        public static string GetLastParamValue(BaseTest test, LoopCondition loop)
        {
            string rv = "";
            try
            {
                // Reads back the same field that UpdateParams would write. Any other LoopOnType,
                // or an error, gives "".
                switch (loop.LoopOnType)
                {
                    case LoopOnTypes.INPUTPARAM:
                        rv = test.Properties.Parameters.GetParamValue(loop.ParamName);
                        break;
                    case LoopOnTypes.LL:
                        rv = test.Properties.Parameters.GetParamLL(loop.ParamName);
                        break;
                    case LoopOnTypes.UL:
                        rv = test.Properties.Parameters.GetParamUL(loop.ParamName);
                        break;
                }
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "GetLastParamValue : " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
            return rv;
        }

        public static string GetConditionName(BaseTest test, LoopCondition loop, string currentValue)
        {
            try
            {
                // The value is trimmed first, and returned trimmed but otherwise unchanged if the
                // lookup fails. Sequence loops ask the loop condition for a display string
                // relative to the test's root; other loops ask the parameter, and a missing
                // parameter leaves the raw value.
                currentValue = currentValue.Trim();
                if (loop.LoopType == LoopTypes.BYSEQUENCE)
                {
                    currentValue = loop.GetDisplayString(test.Root, currentValue);
                }
                else
                {
                    ParameterCls pcl = test.Properties.Parameters.GetParameter(loop.ParamName);
                    if (pcl != null)
                    {
                        currentValue = pcl.GetDisplayValue(currentValue);
                    }
                }
            }
            catch (Exception Ex)
            {
                TraceMessage.Write("RALNOZA.QTMApplication.Scheduler", "GetConditionName : " + Ex.Message, TraceMessageType.QSPRTraceError);
            }
            return currentValue;
        }
        #endregion

        #endregion

        #region Messaging

        /// <summary>
        /// Sets the debug message if a message delegate exists. Message will not be sent if string is empty.
        /// </summary>
        /// <param name="msg">Message to be sent</param>
        /// <param name="sound">Sound to be played</param>
        public void SetDebugMessage(string msg, SoundLevel sound)
        {
            // Does nothing without a delegate. Both branches send the same TST_DebugMessage; a
            // blank message only skips the sound. A sound plays when the level is not None and
            // sounds are enabled. Enum.Format with "d" gives the member's number, so INFO becomes
            // "1" and plays soundFiles[1].
            if (msgDelegate != null)
            {
                if (msg.Trim() == "")
                {
                    TestMessage tMessage = new TestMessage();
                    tMessage.Message = msg;
                    tMessage.NodeRID = -1;
                    tMessage.Object = null;
                    tMessage.Result = TestResult.PASS;
                    tMessage.TestIndex = "";
                    if (this.msgDelegate != null)
                        msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_DebugMessage, tMessage);
                }
                else
                {
                    TestMessage tMessage = new TestMessage();
                    tMessage.Message = msg;
                    tMessage.NodeRID = -1;
                    tMessage.Object = null;
                    tMessage.Result = TestResult.PASS;
                    tMessage.TestIndex = "";
                    if (this.msgDelegate != null)
                        msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_DebugMessage, tMessage);
                    if (sound != SoundLevel.None)
                    {
                        if (true == QTMData.WConfig.EnableSound)
                        {
                            int soundVal = int.Parse(Enum.Format(typeof(SoundLevel), sound, "d"));
                            PlaySound(soundFiles[soundVal], IntPtr.Zero, SND_FILENAME | SND_ASYNC);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Sends a message to TcpipComm when the Setup test message failed before tree version check
        /// </summary>
        public void SendGoNoGoDidNotStartMsg()
        {
            // Marks the setup test as failed and sends TST_GoNoGoNotStarted. The message carries
            // the SetupTest Message global variable, the last used serial number as its object,
            // and the current error code. The delegate is called without a null check.
            GlobalStatus.SetupTestStatus = TestResult.FAIL;
            TestMessage tMessage = new TestMessage();
            string message = "";
            Env.GlobalVariable.GetGlobalVariable("SetupTest Message", out message);
            tMessage.Message = message;
            tMessage.Object = QTMData.WConfig.LastUsedSerialNumber;
            tMessage.Result = TestResult.FAIL;
            tMessage.ErrorCode = Env.GlobalVariable.GetErrorCode();
            msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_GoNoGoNotStarted, tMessage);
        }
        
        public void SendMessage(RALNOZA.QTMInterface.TestMsgType testMsgType)
        {
            // Sends an empty message of the given type; the internal overload does nothing when no
            // delegate is set.
            this.SendMessage(testMsgType, new TestMessage());
        }

        internal void SendMessage(RALNOZA.QTMInterface.TestMsgType testMsgType, TestMessage tMessage)
        {
            if (this.msgDelegate != null)
                msgDelegate(testMsgType, tMessage);
        }

        public void SendNodeSelectMessage(TestMessage tMessage)
        {
            if (this.msgDelegate != null)
                msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_SelectNode, tMessage);
        }
        
        public void SendTreePauseResumeMsg(object obj)
        {
            if (msgDelegate != null)
            {
                // obj must be a boxed bool, or the unboxing cast throws. The cast only happens
                // when a delegate is set.
                bool IsPause = (bool) obj;
                TestMessage tMessage = new TestMessage();
                if (IsPause)
                {
                    msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_TREEPAUSE, tMessage);
                }
                else
                {
                    msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_TREERESUME, tMessage);
                }
            }
        }

        public void SendLogDoneMessage(TestResultPlugin trPlugin)
        {
            TestMessage tMessage = new TestMessage();
            // The plugin's caption is read before the delegate check, so a null plugin throws even
            // when no delegate is set.
            tMessage.Message = trPlugin.Caption;
            if (msgDelegate != null)
                msgDelegate(RALNOZA.QTMInterface.TestMsgType.TST_LOGGINGDONE, tMessage);
        }

        #endregion
    }
}
