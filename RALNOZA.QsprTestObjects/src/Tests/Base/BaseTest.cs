using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using RALNOZA.QTMInterface;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprTestObjects.Tests.TestCase;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// Base of every node of the test tree. A plain BaseTest is a leaf: it registers itself in
    /// Scheduler.ListOfTestsRunning under the name its kernel reports back, hands its run to the
    /// target named in its properties, and returns at once; TestMessageBroadCaster.OnTestDone
    /// completes the run. The leaf subclasses (DotNetTest, ScriptTest, ...) only say how their
    /// kernel is called; FolderTest overrides the tree members.
    /// </summary>
    [Serializable]
    public class BaseTest
    {
        public const string TEST = "Test";

        #region Members

        protected string name = "";
        protected string index = "";
        [NonSerialized]
        protected RootTest root;
        [NonSerialized]
        protected FolderTest parent;
        [NonSerialized]
        protected TestRuntimeAttributes runtimeAttributes = new TestRuntimeAttributes();
        /// <summary>
        /// Properties of a leaf. FolderTest and its subclasses keep their own properties object.
        /// </summary>
        protected TestProperties properties = new TestProperties();
        /// <summary>
        /// Set when a prerequisite folder before this test failed; CanTestRun then fails the test.
        /// </summary>
        internal bool preRequisiteFailed;

        [NonSerialized]
        private TestUserInterfaceProperties testUserInterfaceProperties;
        [NonSerialized]
        private MessageDelegate messageDelegate;
        private string nodeType = TEST;
        private string containerName = "";
        private bool treeSaving;

        #endregion

        #region ctor (s)

        public BaseTest()
        {
            index = Guid.NewGuid().ToString();
            properties.TestIndexCopy = index;
        }

        public BaseTest(string name)
            : this()
        {
            this.name = name;
            properties.TestName = name;
            properties.RealName = name;
        }

        #endregion

        #region Tree members

        /// <summary>
        /// Properties of this node. The getter sets the owner on every read, so the properties
        /// always point back at this node, also after deserialisation.
        /// </summary>
        [XmlIgnore]
        public virtual TestProperties Properties
        {
            get
            {
                properties.Owner = this;
                return properties;
            }
            set
            {
                properties = value;
                properties.Owner = this;
            }
        }

        /// <summary>
        /// The properties of a leaf as written to XML (element TestProperties); folders write their
        /// own (FolderProperties, RootProperties), so for them this is null and not written.
        /// </summary>
        [XmlElement("TestProperties"), Browsable(false)]
        public TestProperties LeafProperties
        {
            get { return (this is FolderTest) ? null : Properties; }
            set
            {
                if (value != null)
                    Properties = value;
            }
        }

        [XmlIgnore, Browsable(false)]
        public TestRuntimeAttributes RuntimeAttributes
        {
            get
            {
                if (runtimeAttributes == null)
                    runtimeAttributes = new TestRuntimeAttributes();
                return runtimeAttributes;
            }
            set { runtimeAttributes = value; }
        }

        /// <summary>
        /// View-model of the node. Created on first use, so a tree that is only loaded and saved
        /// never creates it.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public TestUserInterfaceProperties TestUserInterfaceProperties
        {
            get
            {
                if (testUserInterfaceProperties == null)
                    testUserInterfaceProperties = new TestUserInterfaceProperties(this);
                return testUserInterfaceProperties;
            }
        }

        /// <summary>
        /// The folder holding this node. Setting it also gives the node the folder's root, so a
        /// folder built at run time (a loop's TempFolder) reaches the scheduler.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public FolderTest Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                if (value != null && value.Root != null)
                {
                    this.Root = value.Root;
                }
            }
        }

        [XmlIgnore, Browsable(false)]
        public virtual RootTest Root
        {
            get { return root; }
            set
            {
                root = value;
                // Conditions evaluate global variables and tests through their root; conditions
                // attached after the node joined the tree get it here too (Scheduler.RootFolder
                // sets every node's parent again).
                TestProperties props = this.Properties;
                if ((props.Scenarios != null) && (props.Scenarios.Count > 0) && (props.Scenarios.Condition != null))
                {
                    foreach (BaseCondition cnd in props.Scenarios.Condition.Conditions)
                        cnd.root = root;
                }
                if ((props.PreCondition != null) && (props.PreCondition.Conditions != null))
                {
                    foreach (BaseCondition cnd in props.PreCondition.Conditions)
                        cnd.root = root;
                }
                if ((props.PostCondition != null) && (props.PostCondition.Conditions != null))
                {
                    foreach (BaseCondition cnd in props.PostCondition.Conditions)
                        cnd.root = root;
                }
            }
        }

        /// <summary>
        /// Unique index of the node (a GUID when created). It is also kept as the properties'
        /// TestIndexCopy, which loops use to find the test again.
        /// </summary>
        public virtual string Index
        {
            get { return index; }
            set
            {
                index = value;
                Properties.TestIndexCopy = value;
            }
        }

        /// <summary>
        /// The index the node had before a loop copied it; the node's own index when not copied.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public string OriginalIndex
        {
            get
            {
                string copy = Properties.TestIndexCopy;
                return string.IsNullOrEmpty(copy) ? index : copy;
            }
        }

        /// <summary>
        /// Test names from the top of the tree down to this node, joined with
        /// TestMessageBroadCaster.TEST_PATH_SEPARATOR; for example "Root.Folder 1.Test A".
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public string TestPath
        {
            get
            {
                if (parent == null)
                    return Properties.TestName;
                return parent.TestPath + TestMessageBroadCaster.TEST_PATH_SEPARATOR + Properties.TestName;
            }
        }

        /// <summary>
        /// As TestPath, joined with TestMessageBroadCaster.UNIQUE_PATH_SEPARATOR: "Root|Folder 1|Test A".
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public string UniqueTestPathWithoutIndex
        {
            get
            {
                if (parent == null)
                    return Properties.TestName;
                return parent.UniqueTestPathWithoutIndex + TestMessageBroadCaster.UNIQUE_PATH_SEPARATOR + Properties.TestName;
            }
        }

        [XmlIgnore, Browsable(false)]
        public string RealName
        {
            get { return Properties.RealName; }
        }

        [XmlAttribute("NodeType"), Browsable(false)]
        public virtual string NodeType
        {
            get { return nodeType; }
            set { nodeType = value; }
        }

        /// <summary>
        /// Path of the test container (DLL, script, VI) that holds this test; empty for folders.
        /// </summary>
        [DefaultValue(""), Browsable(false)]
        public string ContainerName
        {
            get { return containerName; }
            set { containerName = (value == null) ? "" : value; }
        }

        /// <summary>
        /// The kind of container this test is loaded from; null for nodes without a container.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public virtual QTMTestTypes? ContainerType
        {
            get { return null; }
        }

        [XmlIgnore, Browsable(false)]
        public virtual bool TreeSaving
        {
            get { return treeSaving; }
            set { treeSaving = value; }
        }

        /// <summary>
        /// Host delegate for the messages this node sends. A node without its own delegate uses
        /// its parent's, and at the top the root's, so setting it on the root (SetMessageDelegate)
        /// reaches every node of the tree, including folders built at run time.
        /// </summary>
        protected internal MessageDelegate msgDelegate
        {
            get
            {
                if (messageDelegate != null)
                    return messageDelegate;
                if (parent != null)
                    return parent.msgDelegate;
                RootTest rootTest = this.Root;
                if (rootTest != null && rootTest != this)
                    return rootTest.msgDelegate;
                return null;
            }
            set { messageDelegate = value; }
        }

        /// <summary>
        /// Used by the host to receive the messages of this node and of every node below it.
        /// </summary>
        public void SetMessageDelegate(MessageDelegate handler)
        {
            TraceMessage.Write(ToString(), "SetMessageDelegate", TraceMessageType.Debug);
            msgDelegate = handler;
        }

        /// <summary>
        /// Result of the last run of this node, taken from its runtime attributes.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public TestResult CurrentResult
        {
            get
            {
                if (RuntimeAttributes.Exception)
                    return TestResult.ERROR;
                if (RuntimeAttributes.Failed)
                    return TestResult.FAIL;
                if (RuntimeAttributes.Skipped)
                    return TestResult.SKIPPED;
                return TestResult.PASS;
            }
        }

        /// <summary>
        /// The test case this node belongs to: itself for a test case, else the nearest test case
        /// above it, else null.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public TestCaseTest TestCase
        {
            get
            {
                for (BaseTest node = this; node != null; node = node.Parent)
                {
                    if (node is TestCaseTest)
                        return (TestCaseTest)node;
                }
                return null;
            }
        }

        /// <summary>
        /// A step of a test case; steps are checked and unchecked with their test case only.
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public bool IsTestStep
        {
            get { return parent is TestCaseTest; }
        }

        #endregion

        #region Run

        /// <summary>
        /// Name under which the test waits in Scheduler.ListOfTestsRunning; the kernel reports the
        /// test done under this name. A description name (set for library setup/teardown steps)
        /// replaces the test name, as in FolderTest.TreeAborted.
        /// </summary>
        protected virtual string RunningTestName
        {
            get
            {
                string key = Properties.TestName;
                if (Properties.DescriptionName.Trim() != "")
                    key = Properties.DescriptionName.Trim();
                return key.Trim();
            }
        }

        /// <summary>
        /// Starts the leaf: sends TestStart, registers it as running and hands the run to its
        /// target. Returns at once; the kernel's done event ends the run through
        /// TestMessageBroadCaster.OnTestDone. A run that cannot be started is reported there as an
        /// exception, so the folder never waits for it.
        /// </summary>
        public virtual bool StartTest()
        {
            TraceMessage.Write(ToString(), "ENTER: BaseTest.StartTest(" + Properties.TestName + ")", TraceMessageType.Verbose);
            Scheduler scheduler = Root.Scheduler;
            string key = RunningTestName;

            this.UpdateLoopIterations();
            SendTestStart(scheduler);

            scheduler.mutTest.WaitOne();
            try
            {
                scheduler.ListOfTestsRunning[key] = this;
            }
            finally
            {
                scheduler.mutTest.ReleaseMutex();
            }

            try
            {
                object objParameters = Properties.Parameters.GetParameterObject(scheduler);
                object objProperties = GetRunProperties(key);
                QTMTarget target = scheduler.Registry.GetTarget(Properties.TargetName);
                target.RunTest(this, ContainerName, ref objParameters, ref objProperties);
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "StartTest " + Properties.TestName + " " + exc.Message, TraceMessageType.Error);
                RuntimeAttributes.TestRan = true;
                scheduler.TestMsgBroadCaster.OnTestDone(key, (int)TestResult.Abort, exc);
                return false;
            }
            TraceMessage.Write(ToString(), "EXIT: BaseTest.StartTest(" + Properties.TestName + ")", TraceMessageType.Verbose);
            return true;
        }

        private void SendTestStart(Scheduler scheduler)
        {
            MessageDelegate host = msgDelegate;
            if (host == null)
                return;
            TestMessage eMessage = new TestMessage();
            eMessage.Message = Properties.TestName;
            eMessage.NodeRID = Properties.NodeRID;
            eMessage.Object = null;
            eMessage.Result = TestResult.PASS;
            eMessage.TestIndex = Index;
            eMessage.TestPathInTree = TestPath;
            eMessage.RealName = Properties.RealName;
            string strSN = "";
            scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out strSN);
            eMessage.SerialNumber = strSN;
            eMessage.CurrentLoopIteration = RuntimeAttributes.CurrentLoopIteration;
            eMessage.MaxLoopIteration = RuntimeAttributes.MaxLoopIteration;
            host(TestMsgType.TestStart, eMessage);
        }

        /// <summary>
        /// The properties object handed to the kernel with the run; its first entry is the name the
        /// kernel reports the test done under.
        /// </summary>
        protected virtual object GetRunProperties(string runningName)
        {
            return new object[] { runningName, Properties.TargetName };
        }

        /// <summary>
        /// Runs the test on its kernel. Called by the target (QTMThisPCTarget.RunTest).
        /// </summary>
        public virtual void RunQTMTest(string testName, string containerName, ref object objParameters, ref object objProperties)
        {
            throw new InvalidOperationException("The test " + Properties.TestName + " has no kernel to run it.");
        }

        /// <summary>
        /// Stops this test through its target.
        /// </summary>
        public void StopTest()
        {
            TraceMessage.Write(ToString(), "StopTest " + Properties.TestName, TraceMessageType.Verbose);
            Root.Scheduler.Registry.GetTarget(Properties.TargetName).StopTest(this);
        }

        /// <summary>
        /// Stops the running test on its kernel (called by the target). A loop running this test
        /// stops at its next iteration.
        /// </summary>
        public virtual void StopQTMTest()
        {
            RuntimeAttributes.StopLoop = true;
        }

        /// <summary>
        /// Registers a test that an outside runner runs in interactive mode, so that the result
        /// the folder then reports through TestMessageBroadCaster.OnTestDone finds the test.
        /// </summary>
        public void RunTestInteractive(string testName, ref object inputVal)
        {
            Scheduler scheduler = Root.Scheduler;
            scheduler.mutTest.WaitOne();
            try
            {
                scheduler.ListOfTestsRunning[testName.Trim()] = this;
            }
            finally
            {
                scheduler.mutTest.ReleaseMutex();
            }
            RuntimeAttributes.TestStartTime = DateTime.Now;
        }

        /// <summary>
        /// The test's parameters as result information (input format of ParameterCollection).
        /// </summary>
        public virtual void GetResultsParamInfo(ref object obj)
        {
            obj = Properties.Parameters.GetParameterObjectInputFormat();
        }

        /// <summary>
        /// All parameters the container declares for the test; without a kernel these are the
        /// test's own parameters.
        /// </summary>
        public virtual void GetAllParamInfo(string realName, string containerName, ref object obj)
        {
            obj = Properties.Parameters.GetParameterObjectInputFormat();
        }

        /// <summary>
        /// Builds a parameter collection from what GetAllParamInfo returned.
        /// </summary>
        protected virtual ParameterCollection CreateParameterCollection(object obj)
        {
            return new ParameterCollection(obj);
        }

        /// <summary>
        /// Output parameters a test added at run time (QSPREnvironment.QTMInfo), in the input format
        /// that ParameterCollection.UpdateParameters reads.
        /// </summary>
        public object GetDynamicOutputParametersObjectArray()
        {
            ArrayList list = Root.Scheduler.Env.QTMInfo.GetAdditionalOutputParamaters();
            object[,] param = new object[15, list.Count];
            int i = 0;
            foreach (ParamValue p in list)
            {
                param[0, i] = p.ParamName;
                param[1, i] = "String";
                param[2, i] = (p.Value != null) ? p.Value.Count : p.NumElements;
                param[3, i] = (p.Value != null) ? string.Join(",", ToStrings(p.Value)) : "";
                param[4, i] = p.IOType.ToString();
                param[5, i] = (p.UL != null) ? string.Join(",", ToStrings(p.UL)) : "";
                param[6, i] = (p.LL != null) ? string.Join(",", ToStrings(p.LL)) : "";
                param[7, i] = p.Constraint == null ? "" : p.Constraint;
                param[8, i] = p.Unit == null ? "" : p.Unit;
                param[9, i] = p.Desc == null ? "" : p.Desc;
                param[10, i] = (int)p.DispHint;
                param[11, i] = true;
                param[12, i] = true;
                param[13, i] = false;
                param[14, i] = "";
                i++;
            }
            return param;
        }

        private static string[] ToStrings(ArrayList values)
        {
            string[] strings = new string[values.Count];
            for (int i = 0; i < values.Count; i++)
                strings[i] = (values[i] == null) ? "" : values[i].ToString();
            return strings;
        }

        /// <summary>
        /// Puts the test's start and stop times on its result message; the stop time is the one
        /// the message carries, or now.
        /// </summary>
        public void SetTestStartAndStopTimes(ref TestMessage tMessage)
        {
            RuntimeAttributes.TestStopTime = tMessage.TestStopTime.HasValue ? tMessage.TestStopTime.Value : DateTime.Now;
            tMessage.TestStartTime = RuntimeAttributes.TestStartTime;
            tMessage.TestStopTime = RuntimeAttributes.TestStopTime;
        }

        /// <summary>
        /// Decides whether this leaf runs, and reports a leaf that does not run (skipped, or failed
        /// by its prerequisite).
        /// </summary>
        public virtual bool CanTestRun(TestRuntimeAttributes folderAttributes)
        {
            TraceMessage.Write(ToString(), "ENTER: BaseTest.CanTestRun(" + Properties.TestName + ")", TraceMessageType.Verbose);
            bool test = false;
            bool precondFailed = false;
            try
            {
                Scheduler scheduler = Root.Scheduler;
                if (scheduler.IsInRerunMode && !ShouldRerun())
                    return false;

                if (this.preRequisiteFailed)
                {
                    if (Properties.CheckStateTest != CheckState.Unchecked)
                    {
                        TestMessage eMessage = CreateSkipMessage(TestMsgType.TestAborted, TestResult.FAIL);
                        eMessage.ResultDetails.ErrDescription = "Prerequisite Tests Failed.";
                        SendMessage(TestMsgType.TestResultBegin, eMessage);
                        scheduler.AddFailedTest(this);
                    }
                    return false;
                }

                if (Properties.MustRunTest)
                {
                    Properties.CheckStateTest = CheckState.Checked;
                    scheduler.AddMustRunOnRerunTest(this);
                    return true;
                }

                if (Properties.CheckStateTest == CheckState.Checked || Properties.CheckStateTest == CheckState.Indeterminate)
                {
                    bool alwaysPerformMustRunTests = GetRootTest().RootProperties.AlwaysPerformMustRunTests;
                    bool abortFolder = (parent != null) && parent.AbortFolder;
                    if ((scheduler.GlobalStatus.Stop || abortFolder) && !(Properties.TreeMustRun && alwaysPerformMustRunTests))
                    {
                        test = false;
                    }
                    else if (folderAttributes.StopOnError > StopOnErrorTypes.None && !(folderAttributes.PostConditionAction == PostConditionActions.RestartTestTreeWithoutMustRuns))
                    {
                        // A stop in force lets through only the tests that must run anyway.
                        test = Properties.TreeMustRun
                            || (Properties.FolderMustRun && folderAttributes.Failed)
                            || (folderAttributes.StopOnError == StopOnErrorTypes.PauseTestTree)
                            || ParentHasRetry(this);
                    }
                    else if (folderAttributes.PostConditionAction == PostConditionActions.RestartTestTreeWithoutMustRuns)
                    {
                        test = false;
                    }
                    else if (SkipsTests(folderAttributes.PostConditionAction))
                    {
                        // A post condition that skips the rest of the folder, loop iteration or tree
                        // lets through only the tests that must run anyway.
                        test = Properties.TreeMustRun;
                    }
                    else if (Properties.ToolTest)
                    {
                        test = RuntimeAttributes.RightClickTest || folderAttributes.RightClickTest;
                    }
                    else
                    {
                        test = true;
                    }
                }
                else if (folderAttributes.RightClickTest)
                {
                    // An unchecked test runs when its folder is run from the context menu.
                    test = true;
                }

                if (test && scheduler.GlobalStatus.BranchOnError)
                {
                    // While branching on error, the tests before the branch target are skipped; the
                    // target itself runs (PreRunSteps then ends the branch).
                    string target = scheduler.GlobalStatus.BranchOnTestIndex.Trim();
                    test = (Index.Trim() == target) || (OriginalIndex.Trim() == target);
                }

                if (test && Properties.PreCondition != null && Properties.PreCondition.Enabled)
                {
                    // A met precondition skips the test.
                    if (Properties.PreCondition.IsConditionMet(Properties.Parameters, TestResult.PASS))
                    {
                        test = false;
                        precondFailed = true;
                    }
                }

                if (!test)
                {
                    bool logSkipped = GetRootTest().RootProperties.LogSkippedResults
                        && (precondFailed || Properties.CheckStateTest == CheckState.Unchecked);
                    if (logSkipped)
                    {
                        TestMessage eMessage = CreateSkipMessage(TestMsgType.TestResultBegin, TestResult.SKIPPED);
                        if (Properties.CheckStateTest == CheckState.Unchecked)
                            eMessage.ResultDetails.ErrDescription = "UnChecked";
                        SendMessage(TestMsgType.TestResultBegin, eMessage);
                    }
                    else
                    {
                        SendMessage(TestMsgType.TestSkipped, CreateSkipMessage(TestMsgType.TestSkipped, TestResult.PASS));
                    }
                }

                if (test && Properties.TreeMustRun && Properties.CheckStateTest == CheckState.Checked)
                {
                    scheduler.AddMustRunOnRerunTest(this);
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "CanTestRun " + Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
            TraceMessage.Write(ToString(), "EXIT: BaseTest.CanTestRun(" + Properties.TestName + ") returning " + test, TraceMessageType.Verbose);
            return test;
        }

        /// <summary>
        /// Post-condition actions after which the remaining tests of the folder do not run.
        /// </summary>
        private static bool SkipsTests(PostConditionActions action)
        {
            switch (action)
            {
                case PostConditionActions.SkipTheFolder:
                case PostConditionActions.SkipToNextLoopIteration:
                case PostConditionActions.SkipToFirstTestAfterTheLoop:
                case PostConditionActions.SkipToNextCategory:
                case PostConditionActions.CompleteStop:
                case PostConditionActions.CompleteStopNoRetry:
                case PostConditionActions.IgnoreSession:
                case PostConditionActions.RestartTestTree:
                    return true;
                default:
                    return false;
            }
        }

        private TestMessage CreateSkipMessage(TestMsgType msgType, TestResult result)
        {
            ArrayList infoList = new ArrayList();
            MsgData msgInfo = new MsgData();
            msgInfo.msgType = msgType;
            msgInfo.TestFullPath = TestPath;
            msgInfo.TestIndex = Index;
            infoList.Add(msgInfo);
            TestMessage eMessage = new TestMessage();
            eMessage.Message = Properties.TestName;
            eMessage.NodeRID = Properties.NodeRID;
            eMessage.Object = infoList;
            eMessage.Result = result;
            eMessage.TestIndex = Index;
            eMessage.TestPathInTree = TestPath;
            string strSN = "";
            Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out strSN);
            eMessage.SerialNumber = strSN;
            TestCaseTest testCase = TestCase;
            eMessage.TestCaseID = -1;
            if (testCase != null)
                eMessage.TestCaseRefID = testCase.TestCaseProperties.TestCaseID;
            RuntimeAttributes.TestStartTime = DateTime.Now;
            RuntimeAttributes.TestStopTime = DateTime.Now;
            return eMessage;
        }

        private void SendMessage(TestMsgType msgType, TestMessage eMessage)
        {
            MessageDelegate host = msgDelegate;
            if (host != null)
                host(msgType, eMessage);
        }

        /// <summary>
        /// In rerun mode a node runs again when the previous pass recorded it (failed, must-run or
        /// prerequisite) or, for a folder, recorded a test below it as failed.
        /// </summary>
        public bool ShouldRerun()
        {
            Scheduler scheduler = Root.Scheduler;
            if (!scheduler.IsInRerunMode)
                return true;
            if (scheduler.GetFailedTests().Contains(this) || scheduler.GetMustRunTests().Contains(this) || scheduler.GetPreRequisiteTest().Contains(this))
                return true;
            FolderTest folder = this as FolderTest;
            return (folder != null) && scheduler.ContainsFailedTests(folder);
        }

        /// <summary>
        /// Number of runs of the retry loop on a node (its RetryCount; for the TempFolder that
        /// wraps a test at run time, the wrapped test's), 0 when the node has no retry.
        /// </summary>
        private static int GetRetryCount(BaseTest node)
        {
            if (node.Properties.RetryCount > 0)
                return node.Properties.RetryCount;
            FolderTest folder = node as FolderTest;
            if (folder != null && folder.FolderProperties.FolderForTestLoop && folder.TestList.Count > 0)
                return folder.TestList[0].Properties.RetryCount;
            return 0;
        }

        /// <summary>
        /// True when a folder above the test retries it.
        /// </summary>
        public bool ParentHasRetry(BaseTest test)
        {
            for (FolderTest folder = test.Parent; folder != null; folder = folder.Parent)
            {
                if (GetRetryCount(folder) > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// True while a retry loop of a folder above this node has runs left, so a failure here can
        /// still be retried. The run of the retry is counted by the starts of the folder's child on
        /// the path to this node (RuntimeAttributes.CurrentLoopIteration): with RetryCount 3 the
        /// third start is the last run.
        /// </summary>
        public bool IsInRetry()
        {
            BaseTest child = this;
            for (FolderTest folder = this.Parent; folder != null; child = folder, folder = folder.Parent)
            {
                int retries = GetRetryCount(folder);
                if (retries > 0)
                {
                    int started = child.RuntimeAttributes.CurrentLoopIteration ?? 0;
                    if (started > 0 && ((started - 1) % retries) + 1 < retries)
                        return true;
                }
            }
            return false;
        }

        #endregion

        #region Tree handling

        /// <summary>
        /// The root of the tree holding this node (the top of its parents), else its Root.
        /// </summary>
        public RootTest GetRootTest()
        {
            BaseTest node = this;
            while (node.Parent != null)
                node = node.Parent;
            if (node is RootTest)
                return (RootTest)node;
            return Root;
        }

        /// <summary>
        /// The folder above this node whose index is testIndex (a loop that links to this test).
        /// </summary>
        public FolderTest FindLoopParent(string testIndex)
        {
            for (FolderTest folder = this.Parent; folder != null; folder = folder.Parent)
            {
                if (folder.Index == testIndex)
                    return folder;
            }
            return null;
        }

        /// <summary>
        /// The link root folder above this node.
        /// </summary>
        [Obsolete("Use the link root folder of the tree instead.")]
        public FolderTest GetLinkRootFolder()
        {
            for (FolderTest folder = this.Parent; folder != null; folder = folder.Parent)
            {
                if (folder.FolderProperties.LinkRoot)
                    return folder;
            }
            return null;
        }

        public virtual BaseTest Clone()
        {
            BaseTest cloned = (BaseTest)Activator.CreateInstance(this.GetType());
            cloned.name = this.name;
            cloned.index = this.index;
            cloned.Properties = this.Properties.Clone();
            Copy(cloned);
            return cloned;
        }

        /// <summary>
        /// Copies the node state that is not in the properties (root, container, message
        /// delegate) to target.
        /// </summary>
        protected void Copy(BaseTest target)
        {
            target.root = this.root;
            target.containerName = this.containerName;
            target.nodeType = this.nodeType;
            target.messageDelegate = this.messageDelegate;
        }

        /// <summary>
        /// Resets the node's run state.
        /// </summary>
        public virtual void Clear()
        {
            RuntimeAttributes.Reset();
            RuntimeAttributes.ResetLoopStateInfo();
        }

        public virtual void Add(BaseTest baseTest)
        {
            throw new InvalidOperationException("The test " + Properties.TestName + " cannot hold other tests.");
        }

        public virtual void Insert(BaseTest baseTest, int index)
        {
            throw new InvalidOperationException("The test " + Properties.TestName + " cannot hold other tests.");
        }

        public virtual void Remove(BaseTest baseTest)
        {
            throw new InvalidOperationException("The test " + Properties.TestName + " holds no tests.");
        }

        public virtual void CreateParent(FolderTest pTest)
        {
            Parent = pTest;
        }

        /// <summary>
        /// A leaf counts as one test.
        /// </summary>
        public virtual int GetSetNumberOfTests()
        {
            Properties.NumberOfTests = 1;
            return 1;
        }

        /// <summary>
        /// Only test cases are counted, so a leaf adds nothing.
        /// </summary>
        public virtual void GetSelectedTestCasesCount(ref int count)
        {
            if (this is TestCaseTest && Properties.CheckStateTest != CheckState.Unchecked)
                count = count + 1;
        }

        public virtual void GetSelectedTestCount(ref int count)
        {
            if (Properties.CheckStateTest != CheckState.Unchecked)
                count = count + 1;
        }

        public virtual void GetSelectedTests(ref ArrayList testNames, ref ArrayList nodeNames)
        {
            if (Properties.CheckStateTest != CheckState.Unchecked)
            {
                testNames.Add(Properties.TestName);
                nodeNames.Add(Properties.RealName);
            }
        }

        /// <summary>
        /// Queues the leaf for the run: adds its entry to list and counts 1; an unchecked leaf is
        /// not queued.
        /// </summary>
        public virtual int QueueTestCount(int depth, ArrayList list)
        {
            if (Properties.CheckStateTest == CheckState.Unchecked)
                return 0;
            MsgData msg = new MsgData();
            msg.msgType = TestMsgType.TestStart;
            msg.TestFullPath = TestPath;
            msg.TestIndex = Index;
            msg.TestName = RealName;
            msg.TestPathInTree = TestPath;
            list.Add(msg);
            return 1;
        }

        public virtual void RemoveRegistrationInformation()
        {
            Properties.NodeRID = -1;
            Properties.Parameters.RemoveRegistrationInformation();
        }

        /// <summary>
        /// Re-reads the test's parameters from its container and keeps the values, limits and
        /// links of the current ones. A test whose container cannot give them is added to
        /// failedList.
        /// </summary>
        public virtual bool SyncParameters(ArrayList failedList, bool includeDescription = false)
        {
            try
            {
                object obj = null;
                QTMTarget target = Root.Scheduler.Registry.GetTarget(Properties.TargetName);
                target.GetAllParamInfo(this, Properties.RealName, ContainerName, ref obj);
                ParameterCollection fresh = (obj == null) ? null : CreateParameterCollection(obj);
                if (fresh == null)
                {
                    failedList.Add(Properties.TestName);
                    return false;
                }
                fresh.SyncParameters(Properties.Parameters, includeDescription);
                Properties.Parameters = fresh;
                return true;
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "SyncParameters " + Properties.TestName + " " + exc.Message, TraceMessageType.Error);
                failedList.Add(Properties.TestName);
                return false;
            }
        }

        public virtual bool ResetRetryCount()
        {
            if (Properties.RetryCount != 0)
                Properties.RetryCount = 0;
            return true;
        }

        public virtual bool ResetComment()
        {
            Properties.Comment = "";
            return true;
        }

        public virtual void OnPropChanged(PropertyValueChangedEventArgs e)
        {
            try
            {
                Properties.OnPropChanged(e);
                if (Properties.TestName != name)
                    name = Properties.TestName;
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "OnPropChanged " + Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
        }

        public virtual void RemoveLoopLinkTest(string strIndex)
        {
            Properties.RemoveLoopLink(strIndex);
        }

        /// <summary>
        /// Counts the starts of this node in the run: the first start sets the current iteration
        /// to 1 and the maximum to the parent's maximum times this node's own loop count; each
        /// later start adds one.
        /// </summary>
        public virtual void UpdateLoopIterations()
        {
            try
            {
                if (RuntimeAttributes.CurrentLoopIteration == null)
                {
                    RuntimeAttributes.CurrentLoopIteration = 1;
                    int val = 1;
                    if (Properties.Scenarios != null && Properties.Scenarios.LoopConditions.Count > 0)
                    {
                        LoopCondition condition = (LoopCondition)Properties.Scenarios.LoopConditions[0];
                        if (condition.LoopType == LoopTypes.BYCOUNT)
                        {
                            if (!Int32.TryParse(condition.LoopValuesAsString, out val))
                                val = 1;
                        }
                        else if (condition.LoopType != LoopTypes.BYTIME)
                        {
                            val = condition.LoopValues.Count;
                        }
                    }
                    if (Parent != null && Parent.RuntimeAttributes.MaxLoopIteration != null)
                        RuntimeAttributes.MaxLoopIteration = Parent.RuntimeAttributes.MaxLoopIteration * val;
                    else
                        RuntimeAttributes.MaxLoopIteration = val;
                }
                else
                {
                    RuntimeAttributes.CurrentLoopIteration = RuntimeAttributes.CurrentLoopIteration + 1;
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "UpdateLoopIterations " + Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Refreshes the values of the test's own loops from their global variables.
        /// </summary>
        public bool UpdateLoopValues()
        {
            if (Properties.Scenarios == null)
                return true;
            try
            {
                foreach (LoopCondition condition in Properties.Scenarios.LoopConditions)
                {
                    string error = "";
                    if (!condition.UpdateLoopValues(Root, out error, Root.Scheduler.GlobalStatus.TreeName))
                    {
                        TraceMessage.Write(ToString(), "UpdateLoopValues " + Properties.TestName + " " + error, TraceMessageType.Error);
                        return false;
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "UpdateLoopValues " + Properties.TestName + " " + exc.Message, TraceMessageType.Error);
                return false;
            }
        }

        /// <summary>
        /// Writes the node to the trace, indented by its depth.
        /// </summary>
        public virtual void Display(int indent)
        {
            TraceMessage.Write(ToString(), new string(' ', indent) + Properties.TestName + " (" + Properties.RealName + ")", TraceMessageType.Verbose);
        }

        /// <summary>
        /// A single test is a valid test case; FolderTest checks its steps.
        /// </summary>
        public virtual bool IsValidTestCase()
        {
            return !(this is FolderTest);
        }

        #endregion
    }
}
