using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using System.Xml.Serialization;
using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace QC.QSPRSchedulerWrapper
{
    /// <summary>
    /// A scheduler (RALNOZA.QsprTestObjects.Scheduler) with its registry and kernels, for a host
    /// that runs test trees step by step. The text the tests write and the start and end of each
    /// test come out through OnDebugMessage.
    /// </summary>
    public class QSPRScheduler
    {
        /// <summary>
        /// strWin is "Debug" (all text), "Log" (test starts and ends) or "Error".
        /// </summary>
        public delegate void OnDebugMessageEventHandler(string strWin, string strText, int traceLevel, bool NoEndOfLine);

        public event OnDebugMessageEventHandler OnDebugMessage;

        private readonly Scheduler scheduler;

        public QSPRScheduler()
        {
            scheduler = new Scheduler();
            scheduler.Registry = new QTMRegistry(scheduler);
            scheduler.QTMData.messageQueue = new ArrayList();
            scheduler.SetMessageDelegate(OnTestMessage);
            scheduler.TestMsgBroadCaster.SetMessageDelegate(OnTestMessage);
            scheduler.TestMsgBroadCaster.SetTextOutDelegate(OnTextOut);
            scheduler.KernelMgr.InitializeDotNetKernel(scheduler.TestMsgBroadCaster);
            scheduler.KernelMgr.InitializeScriptKernel(scheduler.TestMsgBroadCaster);
            scheduler.KernelMgr.InitializeLabVIEWKernel(scheduler.TestMsgBroadCaster);
        }

        /// <summary>
        /// Opens a test tree file (.xtt) for this scheduler and loads the containers of its tests.
        /// The tree's folder becomes the working directory, so the relative container paths in
        /// the tree are taken from there. A container that cannot be loaded is reported on the
        /// Error window.
        /// </summary>
        public QSPRTestTree OpenXTT(string fileName)
        {
            RootTest root;
            fileName = Path.GetFullPath(fileName);
            using (StreamReader reader = new StreamReader(fileName))
            {
                root = (RootTest)new XmlSerializer(typeof(RootTest)).Deserialize(reader);
            }
            root.Scheduler = scheduler;
            root.SetMessageDelegate(OnTestMessage);
            root.CreateParent(null);
            scheduler.RootFolder = root;
            root.GetSetNumberOfTests();
            Directory.SetCurrentDirectory(Path.GetDirectoryName(fileName));
            scheduler.GlobalStatus.TreeName = fileName;
            if (!scheduler.Registry.LoadContainers(root))
                RaiseDebugMessage("Error", "Not every test container of " + fileName + " could be loaded.", TraceLevel.Warning, false);
            return new QSPRTestTree(scheduler, root);
        }

        /// <summary>
        /// Sets a global variable of the scheduler and its kernels.
        /// </summary>
        public void SetGlobalVariable(string name, string value)
        {
            scheduler.Registry.SetGlobalVariable(name, value);
        }

        private void OnTextOut(string windowName, string text, TraceLevel level, bool noEndOfLine)
        {
            RaiseDebugMessage(windowName == "Error" || windowName == "Log" ? windowName : "Debug", text, level, noEndOfLine);
        }

        private void OnTestMessage(TestMsgType msgType, TestMessage message)
        {
            string time = DateTime.Now.ToString("HH:mm:ss.fff");
            switch (msgType)
            {
                case TestMsgType.TestStart:
                    RaiseDebugMessage("Log", time + " Start " + message.Message, TraceLevel.Info, false);
                    break;
                case TestMsgType.TestDone:
                case TestMsgType.TestIgnored:
                    RaiseDebugMessage("Log", time + " End " + message.Message + ": " + message.Result, TraceLevel.Info, false);
                    break;
                case TestMsgType.Debug:
                case TestMsgType.TST_DebugMessage:
                    RaiseDebugMessage("Debug", message.Message, TraceLevel.Info, false);
                    break;
            }
        }

        private void RaiseDebugMessage(string window, string text, TraceLevel level, bool noEndOfLine)
        {
            OnDebugMessageEventHandler handler = OnDebugMessage;
            if (handler != null)
                handler(window, text, (int)level, noEndOfLine);
            // The Log window holds a subset of what the Debug window shows.
            if (handler != null && window == "Log")
                handler("Debug", text, (int)level, noEndOfLine);
        }
    }
}
