/*
 * Runs a folder holding Measure and Check under each loop type and checks the order of test runs
 * and the value each one saw. Tree builds a fresh scheduler and tree, and its ToHost delegate
 * records, on every TestDone, the parameter value the test holds at that moment, so Runs shows
 * what each iteration set. Loop makes a LoopCondition, Set adds loops to the folder's scenario
 * table with one ticked row per value of the first loop, and Run hands the tree to Hosting.Run.
 * Reopen replaces Root with an XML round-tripped copy, after which Folder, Measure and Check refer
 * to the new tree.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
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
using Tests.Part004;
using Xunit;

namespace Tests.Part004Loops
{
    /// <summary>
    /// Folder loops run by the scheduler (ScheduleTests -> FolderTest -> Scheduler.LoopTest) over the sample .NET tests.
    /// </summary>
    [Collection("Part004Loops")]
    public class LoopTests
    {
        static readonly string SampleDll = Hosting.SampleDll;

        /// <summary>
        /// Root / folder "Loop" / Measure(voltage), Check(value). Each test run is recorded as "M" + voltage, or
        /// "C" + value (+ "F" when it failed), read from the test when its result reaches the host.
        /// </summary>
        class Tree
        {
            /// <summary>
            /// Each Tree owns its own scheduler; only the .NET kernel is initialized for it.
            /// </summary>
            public readonly Scheduler Scheduler = new Scheduler();
            public RootTest Root = new RootTest("Unit");
            /// <summary>
            /// These read through Root on every access, so after Reopen they point into the
            /// reloaded tree.
            /// </summary>
            public FolderTest Folder => (FolderTest)Root.TestList[0];
            public BaseTest Measure => Folder.TestList[0];
            public BaseTest Check => Folder.TestList[1];
            public readonly List<string> Runs = new List<string>();
            /// <summary>
            /// Every message type in arrival order, used to count scenario-done and skipped-row
            /// messages.
            /// </summary>
            public readonly List<TestMsgType> Messages = new List<TestMsgType>();

            public Tree()
            {
                Hosting.Start(Scheduler, ToHost);
                var folder = new FolderTest("Loop");
                folder.Add(new DotNetTest(SampleDll, "SampleTests.SampleTest.Measure", Hosting.KernelParameters("SampleTests.SampleTest.Measure")));
                folder.Add(new DotNetTest(SampleDll, "SampleTests.SampleTest.Check", Hosting.KernelParameters("SampleTests.SampleTest.Check")));
                Root.Add(folder);
                // Check passes with a value of 1, so a loop must set 0 to make it fail.
                Check.Properties.Parameters.GetParameter("value").Value = "1";
                Scheduler.KernelMgr.InitializeDotNetKernel(Scheduler.TestMsgBroadCaster);
            }

            void ToHost(TestMsgType type, TestMessage m)
            {
                // One lock covers both lists, so a message type and its run entry are added
                // together.
                lock (Runs)
                {
                    Messages.Add(type);
                    if (type == TestMsgType.TestDone && m.Message == "Measure")
                        Runs.Add("M" + Measure.Properties.Parameters.GetParamValue("voltage"));
                    if (type == TestMsgType.TestDone && m.Message == "Check")
                        Runs.Add("C" + Check.Properties.Parameters.GetParamValue("value") + (m.Result == TestResult.Pass ? "" : "F"));
                    if (type == TestMsgType.TestDone && m.Message == "Sum")
                        Runs.Add("S" + Folder.TestList[2].Properties.Parameters.GetParamValue("values"));
                }
            }

            public LoopCondition Loop(string name, LoopTypes type, BaseTest test, string param, string value)
            {
                // Count and time loops pass no test, which leaves TestName and TestIndex null.
                var loop = new LoopCondition { LoopName = name, LoopType = type, TestName = test?.Properties.TestName, TestIndex = test?.Index, ParamName = param };
                // Set relies on LoopValues being filled from this text, as in "4,7" giving two
                // rows.
                loop.OriginalValue = value;
                return loop;
            }

            /// <summary>Gives the folder these loops, one ticked row per value of the first, and runs the tree.</summary>
            public bool Run(params LoopCondition[] loops)
            {
                Set(loops);
                return Run();
            }

            public void Set(params LoopCondition[] loops)
            {
                // An existing table, such as one already holding a break condition, is reused
                // rather than replaced.
                var scenarios = Folder.FolderProperties.Scenarios ?? new LoopScenarioValues();
                // The same index is passed by reference through every AddLoopCondition call,
                // starting at -1.
                int index = -1;
                foreach (var loop in loops)
                    scenarios.AddLoopCondition(loop, ref index);
                // Rows follow the first loop's values only: each one is ticked, with an empty
                // description and an empty don't-run condition.
                foreach (var value in loops[0].LoopValues)
                {
                    scenarios.ConditionCheck.Add(true);
                    scenarios.Descriptions.Add("");
                    scenarios.DontRunCondition.Add("");
                }
                Folder.FolderProperties.Scenarios = scenarios;
            }

            public bool Run()
            {
                return Hosting.Run(Scheduler, Root, ToHost);
            }

            /// <summary>Saves the tree and opens it again, as the program does with a tree file.</summary>
            public void Reopen()
            {
                var serializer = new XmlSerializer(typeof(RootTest));
                var text = new StringWriter();
                serializer.Serialize(text, Root);
                // Root now holds the deserialized copy; the old tree is no longer run.
                Root = (RootTest)serializer.Deserialize(new StringReader(text.ToString()));
            }
        }

        [Fact]
        public void StartStopStep_OnAnInputParameter_RunsOnceWithEachValue()
        {
            var tree = new Tree();
            tree.Run(tree.Loop("Volt", LoopTypes.STARTSTOPSTEP, tree.Measure, "voltage", "3,1,1"));
            // Start 3, stop 1, step 1 counts down through 3, 2 and 1, with Check run after each
            // Measure.
            Assert.Equal(new[] { "M3", "C1", "M2", "C1", "M1", "C1" }, tree.Runs);

            // Three tenths pass 0.3 by a rounding error; the stop value still runs.
            tree = new Tree();
            tree.Run(tree.Loop("Volt", LoopTypes.STARTSTOPSTEP, tree.Measure, "voltage", "0,0.3,0.1"));
            Assert.Equal(new[] { "M0", "C1", "M0.1", "C1", "M0.2", "C1", "M0.3", "C1" }, tree.Runs);
        }

        [Fact]
        public void List_OnOneElementOfAnArray_SetsThatElement_ThoughTheValueHoldsFewer()
        {
            var tree = new Tree();
            tree.Folder.Add(new DotNetTest(SampleDll, "SampleTests.SampleTest.Sum", Hosting.KernelParameters("SampleTests.SampleTest.Sum")));
            var sum = tree.Folder.TestList[2];
            sum.Properties.Parameters.GetParameter("values").Value = "1,2";
            var loop = tree.Loop("Third", LoopTypes.LIST, sum, "values", "5,6");
            // ArrayIndex 2 is the third element; "1,2" has only two, and the loop extends it to
            // "1,2,5" and then "1,2,6".
            loop.ArrayIndex = 2;
            tree.Run(loop);
            // Measure keeps its default voltage of 5, since no loop sets it here.
            Assert.Equal(new[] { "M5", "C1", "S1,2,5", "M5", "C1", "S1,2,6" }, tree.Runs);
        }

        [Fact]
        public void Lists_OnTwoTests_SetBothParametersPerRow()
        {
            var tree = new Tree();
            tree.Run(tree.Loop("Volt", LoopTypes.LIST, tree.Measure, "voltage", "4,7"),
                     tree.Loop("Val", LoopTypes.LIST, tree.Check, "value", "1,0"));
            // Rows pair the two loops' values: voltage 4 with value 1, then voltage 7 with value
            // 0, where Check fails.
            Assert.Equal(new[] { "M4", "C1", "M7", "C0F" }, tree.Runs);
            // One scenario-done message arrives per row.
            Assert.Equal(2, tree.Messages.Count(m => m == TestMsgType.TST_LoopOnScenarioDone));
        }

        [Fact]
        public void Count_RunsTheFolderThatManyTimes()
        {
            var tree = new Tree();
            // A count loop with the value 3 runs the whole folder three times without changing any
            // parameter.
            tree.Run(tree.Loop("Times", LoopTypes.BYCOUNT, null, null, "3"));
            Assert.Equal(new[] { "M5", "C1", "M5", "C1", "M5", "C1" }, tree.Runs);
        }

        [Fact]
        public void Time_RunsUntilTheDurationHasPassed()
        {
            var tree = new Tree();
            var loop = tree.Loop("Secs", LoopTypes.BYTIME, null, null, "1");
            // LoopDetails gives the time unit for the duration of 1.
            loop.LoopDetails = "Seconds";
            var start = DateTime.Now;
            tree.Run(loop);
            Assert.True(DateTime.Now - start >= TimeSpan.FromSeconds(1));
            // Each pass adds one Measure entry and one Check entry, so the count is even; at least
            // four entries means at least two passes.
            Assert.True(tree.Runs.Count >= 4 && tree.Runs.Count % 2 == 0);
        }

        [Fact]
        public void ListFromCsvFile_ReadsTheColumnBesideTheTreeAtLoopStart()
        {
            var tree = new Tree();
            string dir = Path.Combine(Path.GetTempPath(), "part004loops_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The file has a header row, a blank line and three data rows; the Volt column yields
            // 2, 8 and 9, and the blank line gives no run.
            File.WriteAllText(Path.Combine(dir, "volts.csv"), "Name,Volt\n\na,2\nb,8\nc,9\n");
            // The CSV file name is resolved beside the tree file named here.
            tree.Scheduler.GlobalStatus.TreeName = Path.Combine(dir, "tree.xtt");
            var loop = tree.Loop("Volt", LoopTypes.LIST, tree.Measure, "voltage", "1");
            // LoopDetails holds the separator name, the file and the column, joined by
            // LOOP_DETAILS_SEP.
            loop.LoopDetails = "Comma" + LoopCondition.LOOP_DETAILS_SEP + "volts.csv" + LoopCondition.LOOP_DETAILS_SEP + "Volt";
            // With values refreshed at loop start, the file's three values replace the single
            // placeholder value 1.
            tree.Folder.FolderProperties.RefreshLoopValuesAtLoopStart = true;
            tree.Run(loop);
            Assert.Equal(new[] { "M2", "C1", "M8", "C1", "M9", "C1" }, tree.Runs);
        }

        [Fact]
        public void Sequence_OverTwoTests_RunsThemInEachOrder()
        {
            var tree = new Tree();
            // TestName joins the two names with "_;_" and TestIndex joins their indexes with a
            // comma; each value in LoopValuesAsString is an order of positions, so 0_1 runs
            // Measure then Check and 1_0 runs Check then Measure.
            var loop = new LoopCondition { LoopName = "Sequence", LoopType = LoopTypes.BYSEQUENCE, TestName = "Measure_;_Check",
                TestIndex = tree.Measure.Index + "," + tree.Check.Index, LoopValuesAsString = "0_1,1_0" };
            tree.Run(loop);
            Assert.Equal(new[] { "M5", "C1", "C1", "M5" }, tree.Runs);
        }

        [Fact]
        public void BreakCondition_StopsTheLoop_AndDontRunRowsAreSkipped_InAReopenedTree()
        {
            var tree = new Tree();
            var breakOnFail = new ConditionMgr("C1");
            // C1 is met when Check's result is TRFail, and this manager serves as the break
            // condition for the rows.
            breakOnFail.AddCondition(new ScenarioCondition("C1", ConditionType.TestResult, TestResult.TRFail, tree.Check.Index, tree.Root));
            // The table is set before Set, which reuses it and keeps the condition.
            tree.Folder.FolderProperties.Scenarios = new LoopScenarioValues { Condition = breakOnFail };
            tree.Set(tree.Loop("Volt", LoopTypes.LIST, tree.Measure, "voltage", "1,2,3,4,5"),
                     tree.Loop("Val", LoopTypes.LIST, tree.Check, "value", "1,1,1,0,1"));
            // The run uses the reloaded copy, so the break condition, the loops and the rows must
            // all survive XML.
            tree.Reopen();
            tree.Run();
            // Row 4 sets value 0, Check fails, the break condition holds, and row 5 never runs.
            Assert.Equal(new[] { "M1", "C1", "M2", "C1", "M3", "C1", "M4", "C0F" }, tree.Runs);

            var rows = tree.Folder.FolderProperties.Scenarios;
            // With the break disabled, the failing row 4 no longer stops the loop.
            rows.Condition.Enabled = false;
            // Terms joined by "|": the row is skipped when any of them holds, the first as well.
            rows.DontRunCondition[1] = "SkipRow=1|SkipRow=2|SkipRow=3";
            // Traced: row 1 runs, row 2 is skipped because SkipRow is 1, row 3 is unticked and
            // left out, and rows 4 and 5 run.
            rows.ConditionCheck[2] = false;
            // Sets the global variable that the don't-run terms compare against.
            tree.Scheduler.Env.GlobalVariable.SetGlobalVariable("SkipRow", "1");
            tree.Runs.Clear();
            tree.Run();
            Assert.Equal(new[] { "M1", "C1", "M4", "C0F", "M5", "C1" }, tree.Runs);
            // Only row 2 counts as skipped; the unticked row 3 sends no skipped message.
            Assert.Single(tree.Messages, m => m == TestMsgType.TST_LoopIterationSkipped);
        }
    }
}
