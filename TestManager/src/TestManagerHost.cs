using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QTMApplication
{
    /// <summary>
    /// The test manager's engine: one Scheduler with its registry and kernels, the host delegates
    /// of the scheduler, the message broadcaster and the tree, and the open test tree (.xtt).
    /// </summary>
    public class TestManagerHost
    {
        public readonly Scheduler Scheduler = new Scheduler();
        private readonly MessageDelegate onMessage;
        private readonly ScenarioHandler scenarioHandler = new ScenarioHandler();
        private RootTest root;

        /// <summary>
        /// Creates the scheduler's registry, sets the host delegates and starts the kernels. The
        /// Hive kernel needs its COM server; when it cannot be created, the scheduler reports it
        /// through onMessage and the other kernels work on.
        /// </summary>
        public TestManagerHost(MessageDelegate onMessage, TextOutDelegate onTextOut)
        {
            this.onMessage = (msgType, message) =>
            {
                HandleLoopMessage(msgType, message);
                onMessage(msgType, message);
            };
            Scheduler.Registry = new QTMRegistry(Scheduler);
            Scheduler.QTMData.scenarioHandler = scenarioHandler;
            Scheduler.QTMData.messageQueue = new ArrayList();
            Scheduler.QTMData.UpdateGVForLinkTree = UpdateGlobalVariablesForLinkedTree;
            Scheduler.SetMessageDelegate(this.onMessage);
            Scheduler.TestMsgBroadCaster.SetMessageDelegate(this.onMessage);
            Scheduler.TestMsgBroadCaster.SetTextOutDelegate(onTextOut);
            Scheduler.KernelMgr.InitializeScriptKernel(Scheduler.TestMsgBroadCaster);
            Scheduler.KernelMgr.InitializeDotNetKernel(Scheduler.TestMsgBroadCaster);
            Scheduler.KernelMgr.InitializeLabVIEWKernel(Scheduler.TestMsgBroadCaster);
            Scheduler.KernelMgr.InitializeHiveKernel();
            SetRoot(new RootTest("Test Tree"));
        }

        public RootTest Root
        {
            get { return root; }
        }

        /// <summary>
        /// Path of the open tree file; empty for a new tree.
        /// </summary>
        public string TreeFileName
        {
            get { return Scheduler.GlobalStatus.TreeName ?? ""; }
        }

        /// <summary>
        /// Opens a tree file and loads the container of each test into its kernel. The tree's
        /// folder becomes the working directory, so the relative container paths in the tree are
        /// taken from there. Returns false when a container could not be loaded (the target has
        /// reported it).
        /// </summary>
        public bool Open(string fileName)
        {
            fileName = Path.GetFullPath(fileName);
            using (StreamReader reader = new StreamReader(fileName))
                SetRoot((RootTest)new XmlSerializer(typeof(RootTest)).Deserialize(reader));
            Directory.SetCurrentDirectory(Path.GetDirectoryName(fileName));
            Scheduler.GlobalStatus.TreeName = fileName;
            return Scheduler.Registry.LoadContainers(root);
        }

        public void Save(string fileName)
        {
            using (StreamWriter writer = new StreamWriter(fileName))
                new XmlSerializer(typeof(RootTest)).Serialize(writer, root);
            Scheduler.GlobalStatus.TreeName = Path.GetFullPath(fileName);
        }

        private void SetRoot(RootTest tree)
        {
            root = tree;
            root.Scheduler = Scheduler;
            root.SetMessageDelegate(onMessage);
            root.CreateParent(null);
            Scheduler.RootFolder = root;
            root.GetSetNumberOfTests();
        }

        /// <summary>
        /// At the start of a linked sub-tree the scheduler asks for its configuration: the folder's
        /// ConfigLocation file (relative to the tree's folder, the working directory) holds a list of
        /// TesterConfigurationInfo (name, value). Each becomes a global variable of the scheduler; the
        /// values they replace are handed back, and the scheduler puts them back at the sub-tree's end.
        /// </summary>
        private ArrayList UpdateGlobalVariablesForLinkedTree(string configLocation, out Dictionary<string, string> overwrittenConfigs)
        {
            overwrittenConfigs = new Dictionary<string, string>();
            if (string.IsNullOrEmpty(configLocation))
                return new ArrayList();
            TesterConfigurationInfo[] configs;
            using (StreamReader reader = new StreamReader(configLocation))
                configs = (TesterConfigurationInfo[])new XmlSerializer(typeof(TesterConfigurationInfo[])).Deserialize(reader);
            foreach (TesterConfigurationInfo config in configs)
            {
                string replaced;
                Scheduler.Env.GlobalVariable.GetGlobalVariable(config.Name, out replaced);
                overwrittenConfigs[config.Name] = replaced;
                Scheduler.Env.GlobalVariable.SetGlobalVariable(config.Name, config.Value);
            }
            return new ArrayList(configs);
        }

        /// <summary>
        /// The scheduler sends each loop value of an iteration (TST_LoopStructFinally) and the end
        /// of the iteration (TST_LoopOnScenarioDone); the scenario handler keeps from them the
        /// loop details that the don't-run conditions of inner loops are checked against.
        /// </summary>
        private void HandleLoopMessage(TestMsgType msgType, TestMessage message)
        {
            if (msgType == TestMsgType.TST_LoopStructFinally)
                scenarioHandler.ProcessMessage(TestMsgType.IM_LoopStart, message, root);
            else if (msgType == TestMsgType.TST_LoopOnScenarioDone)
                scenarioHandler.ProcessMessage(TestMsgType.IM_LoopEnd, message, root);
        }

        /// <summary>
        /// One line for a message of the engine: its type, the test, and for a finished test or
        /// unit the result and the output parameters.
        /// </summary>
        public static string Describe(TestMsgType msgType, TestMessage message)
        {
            StringBuilder line = new StringBuilder(msgType.ToString());
            line.Append(' ').Append(string.IsNullOrEmpty(message.TestPathInTree) ? message.Message : message.TestPathInTree);
            if (msgType == TestMsgType.TestDone || msgType == TestMsgType.TestIgnored || msgType == TestMsgType.TestEnd || msgType == TestMsgType.TST_End)
                line.Append(": ").Append(message.Result);
            if (msgType == TestMsgType.TestDone && message.Object is ArrayList)
            {
                foreach (object item in (ArrayList)message.Object)
                {
                    ParamValue output = item as ParamValue;
                    if (output != null)
                        line.Append(' ').Append(output.ParamName).Append('=').Append(output.Value == null ? "" : string.Join(",", output.Value.ToArray()));
                }
            }
            return line.ToString();
        }
    }
}
