using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.Script
{
    /// <summary>
    /// A script or program run as a process by the script kernel (ScriptKernel.RunTest). Its input
    /// parameters are the arguments; ".NAME.VALUE" lines on its output set output parameters, and
    /// its exit code gives the result. The container is the script file.
    /// </summary>
    [Serializable]
    public class ScriptTest : BaseTest
    {
        private bool redirectStandardOutput = true;
        private bool createNoWindow = true;
        private bool useShellExecute;
        private bool exitAfterStart;
        private string verb = "";
        private string workingDirectory = "";
        private string debugWindowName = "Script Log";

        public ScriptTest()
            : base()
        {
        }

        /// <summary>
        /// Creates the test of a script file.
        /// </summary>
        /// <param name="scriptFullName">Path of the script or program</param>
        /// <param name="parameters">Its parameters in ParameterCollection's input format, or null</param>
        public ScriptTest(string scriptFullName, object parameters)
            : base(Path.GetFileName(scriptFullName))
        {
            ContainerName = scriptFullName;
            if (parameters != null)
                Properties.Parameters = new ParameterCollection(parameters);
        }

        /// <summary>
        /// Reads the script's output (needed for output parameters) and error output.
        /// </summary>
        [DefaultValue(true)]
        public bool RedirectStandardOutput
        {
            get { return redirectStandardOutput; }
            set { redirectStandardOutput = value; }
        }

        [DefaultValue(true)]
        public bool CreateNoWindow
        {
            get { return createNoWindow; }
            set { createNoWindow = value; }
        }

        [DefaultValue(false)]
        public bool UseShellExecute
        {
            get { return useShellExecute; }
            set { useShellExecute = value; }
        }

        /// <summary>
        /// The test passes once the process has started, without waiting for its exit.
        /// </summary>
        [DefaultValue(false)]
        public bool ExitAfterStart
        {
            get { return exitAfterStart; }
            set { exitAfterStart = value; }
        }

        /// <summary>
        /// Verb of the start, or the program (a name containing ".exe") that runs the script.
        /// </summary>
        [DefaultValue("")]
        public string Verb
        {
            get { return verb; }
            set { verb = value; }
        }

        [DefaultValue("")]
        public string WorkingDirectory
        {
            get { return workingDirectory; }
            set { workingDirectory = value; }
        }

        /// <summary>
        /// Text window that receives the script's output.
        /// </summary>
        [DefaultValue("Script Log")]
        public string DebugWindowName
        {
            get { return debugWindowName; }
            set { debugWindowName = value; }
        }

        [XmlIgnore, Browsable(false)]
        public override QTMTestTypes? ContainerType
        {
            get { return QTMTestTypes.ScriptTest; }
        }

        /// <summary>
        /// The kernel's nine properties, in its order: descriptive name (reported back on done),
        /// target, redirect, no window, shell execute, verb, working directory, window, exit after
        /// start.
        /// </summary>
        protected override object GetRunProperties(string runningName)
        {
            return new object[] { runningName, Properties.TargetName, redirectStandardOutput, createNoWindow,
                useShellExecute, verb, workingDirectory, debugWindowName, exitAfterStart };
        }

        public override void RunQTMTest(string testName, string containerName, ref object objParameters, ref object objProperties)
        {
            Root.Scheduler.KernelMgr.scriptKernel.RunTest(containerName, ref objParameters, ref objProperties);
        }

        /// <summary>
        /// Ends the script's process.
        /// </summary>
        public override void StopQTMTest()
        {
            base.StopQTMTest();
            Root.Scheduler.KernelMgr.scriptKernel.CloseKernel();
        }
    }
}
