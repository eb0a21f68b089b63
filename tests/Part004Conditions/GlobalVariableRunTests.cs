/*
 * Runs trees whose tests share global variables. The first fact compiles a small .NET test
 * assembly at run time and passes a value from one of its tests to a later one. The second runs a
 * linked folder: a host callback swaps a variable in for the linked tree, and the fact checks that
 * the old value is back afterwards. Tests are built from parameter info that a separate
 * DotNetKernel reads from the assembly. The tree itself runs on the scheduler of a TreeRun.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Tests.DotNet;
using RALNOZA.QTMDotNetKernel;
using RALNOZA.QTMDotNetKernelInterface.Environment;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Conditions
{
    public class GlobalVariableRunTests
    {
        // A user test assembly whose Put writes a global variable through its environment and whose Take reads it.
        const string Source = @"
using RALNOZA.QTMDotNetKernelInterface;
using RALNOZA.QTMDotNetKernelInterface.Environment;
namespace Gv {
  [QTMTestClass] [System.Serializable]
  public class GvTest : QSPRTest {
    public GvTest(QSPREnvironment env) : base(env) { }
    public bool Put(string value) { Env.GlobalVariable.SetGlobalVariable(""SHARED"", value); return true; }
    public bool Take(out string value) { Env.GlobalVariable.GetGlobalVariable(""SHARED"", out value); return true; }
  }
}";

        static string CompileTests()
        {
            // This is the folder of the running test assembly, where the kernel DLL is looked up
            // as the single reference.
            string bin = Path.GetDirectoryName(new Uri(typeof(GlobalVariableRunTests).Assembly.CodeBase).LocalPath);
            // The output goes to a uniquely named DLL in the temp folder, so repeated runs never
            // reuse a file.
            var options = new CompilerParameters(new[] { Path.Combine(bin, "RALNOZA.QTMDotNetKernel.dll") },
                Path.Combine(Path.GetTempPath(), "GvTests_" + Guid.NewGuid().ToString("N") + ".dll"));
            var result = new Microsoft.CSharp.CSharpCodeProvider().CompileAssemblyFromSource(options, Source);
            // Only errors fail the compile check; warnings are ignored.
            Assert.Empty(result.Errors.Cast<CompilerError>().Where(e => !e.IsWarning));
            return options.OutputAssembly;
        }

        /// <summary>
        /// A throwaway kernel loads the DLL just to read the method's parameter info, which
        /// DotNetTest takes along with the fully qualified name Gv.GvTest plus the method.
        /// </summary>
        static DotNetTest Test(string dll, string method)
        {
            var kernel = new DotNetKernel(new QSPREnvironment(Guid.NewGuid().ToString()));
            string list = "";
            bool hide = false;
            Assert.True(kernel.LoadTestDLL(dll, ref list, false, ref hide));
            object all = null;
            kernel.GetAllParamInfo(dll, "Gv.GvTest." + method, ref all);
            return new DotNetTest(dll, "Gv.GvTest." + method, ((object[])all)[0]);
        }

        [Fact]
        public void ValueSetByOneTestIsReadByALaterTest()
        {
            string dll = CompileTests();
            var run = new TreeRun();
            // The scheduler's own .NET kernel must be started, sending to its broadcaster, before
            // the tree's .NET tests can run.
            run.Scheduler.KernelMgr.InitializeDotNetKernel(run.Scheduler.TestMsgBroadCaster);
            var root = new RootTest("Unit");
            var put = Test(dll, "Put");
            // Put's input is set to "blue" before the run.
            put.Properties.Parameters.GetParameter("value").Value = "blue";
            var take = Test(dll, "Take");
            root.Add(put);
            root.Add(take);

            Assert.True(run.Run(root));

            // Take's out parameter is read back after the run and must hold what Put wrote.
            Assert.Equal("blue", take.Properties.Parameters.GetParamValue("value"));
        }

        [Fact]
        public void LinkedSubTreeRunsWithItsGlobalVariablesSwappedInAndBack()
        {
            var run = new TreeRun();
            var gv = run.Scheduler.Env.GlobalVariable;
            gv.SetGlobalVariable("STATION", "1");
            string configSeen = null;
            // The host reads the linked tree's configuration, sets it and hands back what it replaced.
            run.Scheduler.QTMData.UpdateGVForLinkTree = (string config, out Dictionary<string, string> replaced) =>
            {
                configSeen = config;
                string old;
                gv.GetGlobalVariable("STATION", out old);
                replaced = new Dictionary<string, string> { { "STATION", old } };
                gv.SetGlobalVariable("STATION", "2");
                return new ArrayList();
            };
            var root = new RootTest("Unit");
            var linked = new FolderTest("Linked");
            linked.FolderProperties.LinkRoot = true;
            linked.FolderProperties.ConfigLocation = "linked.config";
            // The script echoes its first argument after ".OUT.", and the test expects that value
            // to land in OUT.
            var inner = run.Script("Inner", "echo .OUT.$1", "In:In:0:0:0", "OUT:Out:0:0:10");
            // In takes its value from STATION, so inside the linked tree it sees 2.
            inner.Properties.Parameters.GetParameter("In").GlobalVariableName = "STATION";
            linked.Add(inner);
            root.Add(linked);

            Assert.True(run.Run(root));

            Assert.Equal("linked.config", configSeen);
            // OUT equal to 2 shows the swap was in effect while Inner ran. STATION is back to 1
            // afterwards, restored from the replaced map.
            Assert.Equal("2", inner.Properties.Parameters.GetParamValue("OUT"));
            string station;
            gv.GetGlobalVariable("STATION", out station);
            Assert.Equal("1", station);
            // The linked tree's start and end are each reported to the host.
            Assert.Contains(run.Messages, m => m.Key == TestMsgType.TST_StartLinkedTree);
            Assert.Contains(run.Messages, m => m.Key == TestMsgType.TST_EndLinkedTree);
        }
    }
}
