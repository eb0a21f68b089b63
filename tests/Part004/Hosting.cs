using System;
using System.IO;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMDotNetKernel;
using RALNOZA.QTMDotNetKernelInterface.Environment;
using Xunit;

namespace Tests.Part004
{
    /// <summary>
    /// Sets a scheduler going as a program does it (registry, host delegates, tree), for the
    /// tests that run trees.
    /// </summary>
    static class Hosting
    {
        public static readonly string SampleDll = Path.Combine(Path.GetDirectoryName(new Uri(typeof(Hosting).Assembly.CodeBase).LocalPath), "SampleTests.dll");

        /// <summary>The registry and the host delegates; the caller starts the kernels it needs.</summary>
        public static void Start(Scheduler scheduler, MessageDelegate toHost)
        {
            TraceMessage.TraceDirectory = Path.GetTempPath();
            GlobalStatus.SuppressAllMessagesMode = true;
            scheduler.Registry = new QTMRegistry(scheduler);
            scheduler.SetMessageDelegate(toHost);
            scheduler.TestMsgBroadCaster.SetMessageDelegate(toHost);
        }

        /// <summary>Joins the tree to the scheduler, loads its containers and runs it (GoNoGo).</summary>
        public static bool Run(Scheduler scheduler, RootTest root, MessageDelegate toHost)
        {
            root.Scheduler = scheduler;
            root.SetMessageDelegate(toHost);
            root.CreateParent(null);
            scheduler.RootFolder = root;
            root.GetSetNumberOfTests();
            Assert.True(scheduler.Registry.LoadContainers(root));
            return scheduler.ScheduleTests(root, Scheduler.TestingType.GoNoGo);
        }

        /// <summary>The parameters the .NET kernel declares for a sample test method's arguments.</summary>
        public static object KernelParameters(string testName)
        {
            var kernel = new DotNetKernel(new QSPREnvironment(Guid.NewGuid().ToString()));
            string list = "";
            bool hide = false;
            Assert.True(kernel.LoadTestDLL(SampleDll, ref list, false, ref hide));
            object all = null;
            kernel.GetAllParamInfo(SampleDll, testName, ref all);
            return ((object[])all)[0];
        }
    }
}
