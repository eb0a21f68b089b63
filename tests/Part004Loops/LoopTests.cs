using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Tests.DotNet;
using RALNOZA.QTMDotNetKernel;
using RALNOZA.QTMDotNetKernelInterface.Environment;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Loops
{
    /// <summary>
    /// Folder loops run by the scheduler (Scheduler.LoopTest) over the sample .NET tests.
    /// </summary>
    public class LoopTests
    {
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(LoopTests).Assembly.CodeBase).LocalPath);
        static readonly string SampleDll = Path.Combine(Bin, "SampleTests.dll");

        /// <summary>A tree: root, folder "Loop" holding Measure(voltage) and Check(value); each run of a test is recorded with its input.</summary>
        class Tree
        {
            public readonly Scheduler Scheduler = new Scheduler();
            public readonly RootTest Root = new RootTest("Unit");
            public readonly FolderTest Folder = new FolderTest("Loop");
            public readonly DotNetTest Measure, Check;
            public readonly List<string> Runs = new List<string>();
            public readonly List<TestMsgType> Messages = new List<TestMsgType>();

            public Tree()
            {
                TraceMessage.TraceDirectory = Path.GetTempPath();
                GlobalStatus.SuppressAllMessagesMode = true;
                Measure = new DotNetTest(SampleDll, "SampleTests.SampleTest.Measure", KernelParameters("SampleTests.SampleTest.Measure"));
                Check = new DotNetTest(SampleDll, "SampleTests.SampleTest.Check", KernelParameters("SampleTests.SampleTest.Check"));
                Check.Properties.Parameters.GetParameter("value").Value = "1";
                Folder.Add(Measure);
                Folder.Add(Check);
                Root.Add(Folder);
                MessageDelegate toHost = (type, m) =>
                {
                    lock (Runs)
                    {
                        Messages.Add(type); Console.Error.WriteLine("MSG " + type + " " + m.Message + " " + m.Result);
                        if (type == TestMsgType.TestDone && m.Message == "Measure")
                            Runs.Add("M" + Measure.Properties.Parameters.GetParamValue("voltage"));
                        if (type == TestMsgType.TestDone && m.Message == "Check")
                            Runs.Add("C" + Check.Properties.Parameters.GetParamValue("value") + (m.Result == TestResult.Pass ? "" : "F"));
                    }
                };
                Scheduler.QTMData.WConfig.EnableSound = false;
                Scheduler.Registry = new QTMRegistry(Scheduler);
                Scheduler.SetMessageDelegate(toHost);
                Scheduler.TestMsgBroadCaster.SetMessageDelegate(toHost);
                Scheduler.KernelMgr.InitializeDotNetKernel(Scheduler.TestMsgBroadCaster);
                Root.Scheduler = Scheduler;
                Root.SetMessageDelegate(toHost);
            }

            public LoopCondition Loop(string name, LoopTypes type, BaseTest test, string param, string value)
            {
                var loop = new LoopCondition { LoopName = name, LoopType = type, TestName = test?.Properties.TestName, TestIndex = test?.Index, ParamName = param };
                loop.OriginalValue = value;
                return loop;
            }

            /// <summary>Sets the folder's loops, one selected row per value of the first loop, and runs the tree.</summary>
            public bool Run(params LoopCondition[] loops)
            {
                var scenarios = new LoopScenarioValues();
                int index = -1;
                foreach (var loop in loops)
                    scenarios.AddLoopCondition(loop, ref index);
                foreach (var value in loops[0].LoopValues)
                {
                    scenarios.ConditionCheck.Add(true);
                    scenarios.Descriptions.Add("");
                    scenarios.DontRunCondition.Add("");
                }
                if (Folder.FolderProperties.Scenarios != null)
                    scenarios.Condition = Folder.FolderProperties.Scenarios.Condition;
                Folder.FolderProperties.Scenarios = scenarios;
                Root.CreateParent(null);
                Scheduler.RootFolder = Root;
                Root.GetSetNumberOfTests();
                Assert.True(Scheduler.Registry.LoadContainers(Root));
                return Scheduler.ScheduleTests(Root, Scheduler.TestingType.GoNoGo);
            }
        }

        static object KernelParameters(string testName)
        {
            var kernel = new DotNetKernel(new QSPREnvironment(Guid.NewGuid().ToString()));
            string list = "";
            bool hide = false;
            Assert.True(kernel.LoadTestDLL(SampleDll, ref list, false, ref hide));
            object all = null;
            kernel.GetAllParamInfo(SampleDll, testName, ref all);
            return ((object[])all)[0];
        }

        [Fact]
        public void StartStopStep_OnAnInputParameter_RunsOnceWithEachValue()
        {
            var tree = new Tree();
            tree.Run(tree.Loop("Volt", LoopTypes.STARTSTOPSTEP, tree.Measure, "voltage", "3,1,1"));
            Assert.Equal(new[] { "M3", "C1", "M2", "C1", "M1", "C1" }, tree.Runs);
        }

        [Fact]
        public void Lists_OnTwoTests_SetBothParametersPerRow()
        {
            var tree = new Tree();
            tree.Run(tree.Loop("Volt", LoopTypes.LIST, tree.Measure, "voltage", "4,7"),
                     tree.Loop("Val", LoopTypes.LIST, tree.Check, "value", "1,0"));
            Assert.Equal(new[] { "M4", "C1", "M7", "C0F" }, tree.Runs);
            Assert.Equal(2, tree.Messages.Count(m => m == TestMsgType.TST_LoopOnScenarioDone));
        }

        [Fact]
        public void Count_RunsTheFolderThatManyTimes()
        {
            var tree = new Tree();
            tree.Run(tree.Loop("Times", LoopTypes.BYCOUNT, null, null, "3"));
            Assert.Equal(new[] { "M5", "C1", "M5", "C1", "M5", "C1" }, tree.Runs);
        }

        [Fact]
        public void Time_RunsUntilTheDurationHasPassed()
        {
            var tree = new Tree();
            var loop = tree.Loop("Secs", LoopTypes.BYTIME, null, null, "1");
            loop.LoopDetails = "Seconds";
            var start = DateTime.Now;
            tree.Run(loop);
            Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(1));
            Assert.True(tree.Runs.Count >= 4 && tree.Runs.Count % 2 == 0);
        }

        [Fact]
        public void ListFromCsvFile_ReadsTheColumnBesideTheTreeAtLoopStart()
        {
            var tree = new Tree();
            string dir = Path.Combine(Path.GetTempPath(), "part004loops_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "volts.csv"), "Name,Volt\n\na,2\nb,8\nc,9\n");
            tree.Scheduler.GlobalStatus.TreeName = Path.Combine(dir, "tree.xtt");
            var loop = tree.Loop("Volt", LoopTypes.LIST, tree.Measure, "voltage", "1");
            loop.LoopDetails = "Comma" + LoopCondition.LOOP_DETAILS_SEP + "volts.csv" + LoopCondition.LOOP_DETAILS_SEP + "Volt";
            tree.Folder.FolderProperties.RefreshLoopValuesAtLoopStart = true;
            tree.Run(loop);
            Assert.Equal(new[] { "M2", "C1", "M8", "C1", "M9", "C1" }, tree.Runs);
        }

        [Fact]
        public void Sequence_OverTwoTests_RunsThemInEachOrder()
        {
            var tree = new Tree();
            var loop = new LoopCondition { LoopName = "Sequence", LoopType = LoopTypes.BYSEQUENCE, TestName = "Measure_;_Check",
                TestIndex = tree.Measure.Index + "," + tree.Check.Index, LoopValuesAsString = "0_1,1_0" };
            tree.Run(loop);
            Assert.Equal(new[] { "M5", "C1", "C1", "M5" }, tree.Runs);
        }

        [Fact]
        public void BreakCondition_StopsTheLoop_AndDontRunRowsAreSkipped()
        {
            var tree = new Tree();
            var breakOnFail = new ConditionMgr("C1");
            breakOnFail.AddCondition(new ScenarioCondition("C1", ConditionType.TestResult, TestResult.TRFail, tree.Check.Index, tree.Root));
            tree.Folder.FolderProperties.Scenarios = new LoopScenarioValues { Condition = breakOnFail };
            tree.Run(tree.Loop("Volt", LoopTypes.LIST, tree.Measure, "voltage", "1,2,3,4,5"),
                     tree.Loop("Val", LoopTypes.LIST, tree.Check, "value", "1,1,1,0,1"));
            Assert.Equal(new[] { "M1", "C1", "M2", "C1", "M3", "C1", "M4", "C0F" }, tree.Runs);

            tree.Runs.Clear();
            tree.Folder.FolderProperties.Scenarios.Condition = null;
            tree.Scheduler.Env.GlobalVariable.SetGlobalVariable("SkipRow", "1");
            var rows = tree.Folder.FolderProperties.Scenarios;
            rows.DontRunCondition[1] = "SkipRow=1";
            rows.ConditionCheck[2] = false;
            tree.Scheduler.ScheduleTests(tree.Root, Scheduler.TestingType.GoNoGo);
            Assert.Equal(new[] { "M1", "C1", "M4", "C0F", "M5", "C1" }, tree.Runs);
            Assert.Single(tree.Messages, m => m == TestMsgType.TST_LoopIterationSkipped);
        }
    }
}
