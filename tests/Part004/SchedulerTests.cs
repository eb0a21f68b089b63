/*
 * Runs small test trees through the scheduler and checks what reaches the host, the values written
 * back into the tree and the scheduler's global status. Each test builds a tree of root, folders
 * and tests, then makes a Host, which wires a fresh Scheduler and its kernels to a delegate that
 * records every message in arrival order. After the run, tests look up results by message type and
 * by the test or folder name carried in Message. Further tests cover rerunning failed tests,
 * syncing edited values back into the tree, a script test, XML round-tripping of every node type,
 * and the report given when the Hive kernel cannot be created.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Tests.DotNet;
using RALNOZA.QsprTestObjects.Tests.Hive;
using RALNOZA.QsprTestObjects.Tests.LabVIEW;
using RALNOZA.QsprTestObjects.Tests.Script;
using RALNOZA.QsprTestObjects.Tests.TestCase;
using RALNOZA.QTMDotNetKernel;
using RALNOZA.QTMDotNetKernelInterface.Environment;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004
{
    /// <summary>
    /// The test tree run by 004's scheduler, set going as a program does it.
    /// </summary>
    public class SchedulerTests
    {
        /// <summary>
        /// Folder of this test assembly, found by turning its CodeBase URI into a local path.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(SchedulerTests).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// Every test here points at the same sample assembly that Hosting uses.
        /// </summary>
        static readonly string SampleDll = Hosting.SampleDll;

        /// <summary>
        /// A scheduler with its registry, kernels and host delegates, recording every message.
        /// </summary>
        class Host
        {
            /// <summary>
            /// Each Host owns its own scheduler, so no state is shared between tests.
            /// </summary>
            public readonly Scheduler Scheduler = new Scheduler();
            /// <summary>
            /// Pairs of message type and message, in the order the scheduler delivered them; tests
            /// clear it between runs to look at one run alone.
            /// </summary>
            public readonly List<KeyValuePair<TestMsgType, TestMessage>> Messages = new List<KeyValuePair<TestMsgType, TestMessage>>();

            public Host()
            {
                // Hosting.Start receives the same ToHost delegate that Run passes later. The
                // kernels are initialized after it, each with the scheduler's own
                // TestMsgBroadCaster; the Hive kernel is left out and is initialized only by the
                // test that checks its failure.
                Hosting.Start(Scheduler, ToHost);
                Scheduler.KernelMgr.InitializeDotNetKernel(Scheduler.TestMsgBroadCaster);
                Scheduler.KernelMgr.InitializeScriptKernel(Scheduler.TestMsgBroadCaster);
                Scheduler.KernelMgr.InitializeLabVIEWKernel(Scheduler.TestMsgBroadCaster);
            }

            void ToHost(TestMsgType type, TestMessage m)
            {
                // Adds are made under a lock on the list itself.
                lock (Messages) Messages.Add(new KeyValuePair<TestMsgType, TestMessage>(type, m));
            }

            public bool Run(RootTest root)
            {
                // The returned bool is the run's overall verdict: true when the whole tree passed,
                // false once any test failed.
                return Hosting.Run(Scheduler, root, ToHost);
            }

            public TestMessage Done(string testName)
            {
                // Single throws unless exactly one TestDone message carries this name, so a test
                // that runs twice in one run cannot be looked up this way.
                return Messages.Single(m => m.Key == TestMsgType.TestDone && m.Value.Message == testName).Value;
            }
        }

        [Fact]
        public void GoNoGo_FolderOfTwoDotNetTests_ReportsEachResultToTheHost()
        {
            var root = new RootTest("Unit");
            var folder = new FolderTest("Group 1");
            var measure = new DotNetTest(SampleDll, "SampleTests.SampleTest.Measure", Hosting.KernelParameters("SampleTests.SampleTest.Measure"));
            // A voltage of 3 makes Measure write 6 into its output doubled, which is read back
            // from the tree after the run.
            measure.Properties.Parameters.GetParameter("voltage").Value = "3";
            var check = new DotNetTest(SampleDll, "SampleTests.SampleTest.Check", Hosting.KernelParameters("SampleTests.SampleTest.Check"));
            // A value of 0 makes Check fail, which in turn fails the folder, the run and the
            // global result.
            check.Properties.Parameters.GetParameter("value").Value = "0";
            folder.Add(measure);
            folder.Add(check);
            root.Add(folder);
            var host = new Host();

            bool pass = host.Run(root);

            Assert.False(pass);
            Assert.Equal(TestResult.Pass, host.Done("Measure").Result);
            Assert.Equal("6", measure.Properties.Parameters.GetParamValue("doubled"));
            Assert.Equal(TestResult.Fail, host.Done("Check").Result);
            Assert.Equal(TestResult.Fail, host.Scheduler.GlobalStatus.GlobalTestResult);
            Assert.Contains(host.Messages, m => m.Key == TestMsgType.TST_Start);
            // The folder's end message carries the folder name and the folder's failed result.
            Assert.Contains(host.Messages, m => m.Key == TestMsgType.TestEnd && m.Value.Message == "Group 1" && m.Value.Result == TestResult.FAIL);
            Assert.Contains(host.Messages, m => m.Key == TestMsgType.TST_End && m.Value.Result == TestResult.Fail);
            // Once Run returns, the scheduler no longer lists any test as running.
            Assert.Empty(host.Scheduler.ListOfTestsRunning);
        }

        [Fact]
        public void SyncTests_KeepsTheTreesValues_AndItsDescriptionsWhenAsked()
        {
            // Both settings are tried on fresh trees: the edited value survives either way, while
            // the description survives only when SyncDescriptions is true and otherwise comes back
            // empty.
            foreach (bool syncDescriptions in new[] { false, true })
            {
                var root = new RootTest("Unit");
                var folder = new FolderTest("Group 1");
                var measure = new DotNetTest(SampleDll, "SampleTests.SampleTest.Measure", Hosting.KernelParameters("SampleTests.SampleTest.Measure"));
                folder.Add(measure);
                root.Add(folder);
                var host = new Host();
                host.Run(root);
                // The edits are made after a run, straight on the tree's test objects.
                measure.Properties.Parameters.GetParameter("voltage").Value = "7";
                measure.Properties.Parameters.GetParameter("voltage").Description = "edited";
                host.Scheduler.QTMData.WConfig.SyncDescriptions = syncDescriptions;

                host.Scheduler.SyncTests(root);

                var voltage = measure.Properties.Parameters.GetParameter("voltage");
                Assert.Equal("7", voltage.Value);
                Assert.Equal(syncDescriptions ? "edited" : "", voltage.Description);
            }
        }

        [Fact]
        public void RerunFailed_RunsOnlyTheFailedTest_AndADebugRunAfterItRunsEveryTest()
        {
            var root = new RootTest("Unit");
            var folder = new FolderTest("Group 1");
            folder.Add(new DotNetTest(SampleDll, "SampleTests.SampleTest.Measure", Hosting.KernelParameters("SampleTests.SampleTest.Measure")));
            var check = new DotNetTest(SampleDll, "SampleTests.SampleTest.Check", Hosting.KernelParameters("SampleTests.SampleTest.Check"));
            check.Properties.Parameters.GetParameter("value").Value = "0";
            folder.Add(check);
            root.Add(folder);
            var host = new Host();
            Assert.False(host.Run(root));
            // Names from TestDone messages in arrival order, which shows both which tests ran and
            // in what order.
            Func<string[]> done = () => host.Messages.Where(m => m.Key == TestMsgType.TestDone).Select(m => m.Value.Message).ToArray();

            // Cleared before each scheduling so done sees only that run.
            host.Messages.Clear();
            // With the third argument true, only the test that failed before runs again, so
            // Measure is left out.
            host.Scheduler.ScheduleTests(root, Scheduler.TestingType.GoNoGo, true);
            Assert.Equal(new[] { "Check" }, done());

            host.Messages.Clear();
            // A Debug run of the folder runs every test in it again, in tree order.
            host.Scheduler.ScheduleTests(folder, Scheduler.TestingType.Debug);
            Assert.Equal(new[] { "Measure", "Check" }, done());
        }

        [Fact]
        public void GoNoGo_ScriptTestInTree_RunsTheScriptAndTakesItsOutput()
        {
            string dir = Path.Combine(Path.GetTempPath(), "part004_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string script = Path.Combine(dir, "twice.sh");
            // The script prints ".TWICE." followed by twice its first argument; for the input 21
            // that is ".TWICE.42", and 42 becomes the value of the output TWICE.
            File.WriteAllText(script, "echo \".TWICE.$(($1*2))\"\nexit 0\n");
            string shell = Path.Combine(dir, "sh.exe");
            // A copy of /bin/sh named sh.exe, placed beside the script, is used as the Verb that
            // runs it.
            File.Copy("/bin/sh", shell);
            // Twelve rows with one column per parameter: row 0 holds the names A and TWICE, row 1
            // the types, row 2 the counts, row 3 the values (21 for A), row 4 the directions; the
            // remaining rows hold the other fields of each parameter.
            object parameters = new object[,] {
                { "A", "TWICE" }, { "Int", "Int" }, { 1, 1 }, { "21", "" }, { "Input", "Output" }, { "", "100" }, { "", "0" },
                { "", "" }, { "", "" }, { "", "" }, { 0, 0 }, { true, true } };
            var test = new ScriptTest(script, parameters) { Verb = shell };
            var root = new RootTest("Unit");
            root.Add(test);
            var host = new Host();

            Assert.True(host.Run(root));

            Assert.Equal(TestResult.Pass, host.Done("twice.sh").Result);
            Assert.Equal("42", test.Properties.Parameters.GetParamValue("TWICE"));
        }

        [Fact]
        public void TreeWithEveryNodeType_RoundTripsThroughXmlSerializer()
        {
            var root = new RootTest("Plan");
            var folder = new FolderTest("Folder");
            var testCase = new TestCaseTest("Case 7");
            testCase.TestCaseProperties.TestCaseID = 7;
            // A test case holding a script test with no parameters, so a nested container is
            // serialized too.
            testCase.Add(new ScriptTest("/tmp/step.sh", null) { Verb = "sh.exe" });
            folder.Add(testCase);
            folder.Add(new DotNetTest("Sample.dll", "N.C.Measure", null) { FailString = "FAIL" });
            folder.Add(new DotNetTestEx("Sample.dll", "N.C.Check", null));
            folder.Add(new LabVIEWTest("/tmp/echo.vi", null));
            folder.Add(new HiveTest("Hive.dll", "HiveTest1"));
            folder.Add(new BaseTest("Plain"));
            root.Add(folder);
            // The serializer is built for RootTest alone, yet every nested node must come back as
            // its own type, as checked below.
            var serializer = new XmlSerializer(typeof(RootTest));
            var text = new StringWriter();
            serializer.Serialize(text, root);

            var loaded = (RootTest)serializer.Deserialize(new StringReader(text.ToString()));

            var loadedFolder = (FolderTest)loaded.TestList.Single();
            Assert.Equal(new[] { typeof(TestCaseTest), typeof(DotNetTest), typeof(DotNetTestEx), typeof(LabVIEWTest), typeof(HiveTest), typeof(BaseTest) },
                loadedFolder.TestList.Select(t => t.GetType()));
            var loadedCase = (TestCaseTest)loadedFolder.TestList[0];
            Assert.Equal(7, loadedCase.TestCaseProperties.TestCaseID);
            Assert.Equal("sh.exe", ((ScriptTest)loadedCase.TestList.Single()).Verb);
            Assert.Equal("FAIL", ((DotNetTest)loadedFolder.TestList[1]).FailString);
            Assert.Equal("N.C.Measure", loadedFolder.TestList[1].Properties.RealName);
            // The HiveTest keeps its Index through the round trip.
            Assert.Equal(folder.TestList[4].Index, loadedFolder.TestList[4].Index);
            var again = new StringWriter();
            serializer.Serialize(again, loaded);
            // Serializing the loaded tree again gives identical text, so nothing that is written
            // out is lost on reading.
            Assert.Equal(text.ToString(), again.ToString());
        }

        [Fact]
        public void HiveKernel_WithoutCom_IsReportedAndNotCreated_AndItsContainersAreReported()
        {
            var host = new Host();

            // With no COM available, creating the Hive kernel returns false and sends a debug
            // message to the host instead of throwing.
            Assert.False(host.Scheduler.KernelMgr.InitializeHiveKernel());

            Assert.Contains(host.Messages, m => m.Key == TestMsgType.TST_DebugMessage && m.Value.Message.StartsWith("The Hive kernel could not be created"));

            // A Hive container is then refused and reported like a container of another kernel.
            string list = "";
            // list and hide are ref arguments, as for LoadTestDLL.
            bool hide = false;
            Assert.False(host.Scheduler.KernelMgr.LoadHiveTest(SampleDll, ref list, ref hide));
            // The refusal is written to the suppressed-message log file, with the container's path
            // in front of the reason.
            Assert.Contains(SampleDll + ": the Hive kernel could not be created", File.ReadAllText(TraceMessage.SuppressedMsgLogFile));
        }
    }
}
