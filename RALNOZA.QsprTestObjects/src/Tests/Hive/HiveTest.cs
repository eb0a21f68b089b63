using System;
using System.ComponentModel;
using System.Xml.Serialization;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.Hive
{
    /// <summary>
    /// A test of a Hive test DLL, run by the Hive COM kernel (HKernelClass.RunTest). The kernel
    /// reports the test done under the name it ran (the real name) through
    /// TestKernelManager.OnTestDone, which collects the SUITE output parameters first. The kernel
    /// is created on first use (TestKernelManager.InitializeHiveKernel), so a tree without Hive
    /// tests never touches COM.
    /// </summary>
    [Serializable]
    public class HiveTest : BaseTest
    {
        public HiveTest()
            : base()
        {
        }

        /// <summary>
        /// Creates the test of one test of a Hive DLL.
        /// </summary>
        /// <param name="dllName">Path of the Hive test DLL</param>
        /// <param name="testName">Name of the test in the DLL</param>
        public HiveTest(string dllName, string testName)
            : base(testName)
        {
            ContainerName = dllName;
        }

        [XmlIgnore, Browsable(false)]
        public override QTMTestTypes? ContainerType
        {
            get { return QTMTestTypes.HiveTest; }
        }

        /// <summary>
        /// Hive reports the test done under the name it was run by.
        /// </summary>
        protected override string RunningTestName
        {
            get { return Properties.RealName.Trim(); }
        }

        public override void RunQTMTest(string testName, string containerName, ref object objParameters, ref object objProperties)
        {
            TestKernelManager kernelMgr = Root.Scheduler.KernelMgr;
            if (kernelMgr.HiveKernel == null && !kernelMgr.InitializeHiveKernel())
                throw new InvalidOperationException("The Hive kernel is not available to run " + testName + ".");

            // Global variables changed since the last Hive test are sent before the run; the ones
            // Hive sets while it runs are not sent back.
            kernelMgr.SendGlobalVarsToHive(false);
            kernelMgr.StartNewSUITETest();
            kernelMgr.HiveTestRunning = true;
            kernelMgr.HiveKernel.RunTest(testName, ref objParameters, ref objProperties);
        }

        public override void StopQTMTest()
        {
            base.StopQTMTest();
            TestKernelManager kernelMgr = Root.Scheduler.KernelMgr;
            if (kernelMgr.HiveKernel != null)
                kernelMgr.HiveKernel.StopTest();
        }

        public override void GetResultsParamInfo(ref object obj)
        {
            TestKernelManager kernelMgr = Root.Scheduler.KernelMgr;
            if (kernelMgr.HiveKernel == null)
                base.GetResultsParamInfo(ref obj);
            else
                kernelMgr.HiveKernel.GetResultsParamInfo(ref obj);
        }

        public override void GetAllParamInfo(string realName, string containerName, ref object obj)
        {
            TestKernelManager kernelMgr = Root.Scheduler.KernelMgr;
            if (kernelMgr.HiveKernel == null && !kernelMgr.InitializeHiveKernel())
                throw new InvalidOperationException("The Hive kernel is not available for " + realName + ".");
            kernelMgr.HiveKernel.GetAllParamInfo(realName, ref obj);
        }
    }
}
