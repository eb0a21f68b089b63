using System.Diagnostics;
using System.IO;
using System.Linq;
using RALNOZA.QTMApplication;
using RALNOZA.QTMSecurity;
using Xunit;

namespace Tests.Part010
{
    public class TestManagerTests
    {
        static readonly string Exe = typeof(Program).Assembly.Location;

        // TestManager.exe TREE.xtt -run in its own process (it changes the working directory and the message mode),
        // with an empty standard input.
        static int RunTree(string tree, out string output)
        {
            var start = new ProcessStartInfo("mono", "\"" + Exe + "\" \"" + tree + "\" -run") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
            using (Process process = Process.Start(start))
            {
                process.StandardInput.Close();
                var read = process.StandardOutput.ReadToEndAsync();
                Assert.True(process.WaitForExit(120000));
                output = read.Result;
                return process.ExitCode;
            }
        }

        [Fact]
        public void RunExampleTree_PrintsEachResultAndOutputs_ExitsZero()
        {
            string tree = Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "..", "examples", "Example.xtt");
            Assert.Equal(0, RunTree(tree, out string output));
            Assert.Contains("TestDone Example.Power supply.MeasurePower: Passed power=2.5", output);
            Assert.Contains("TestDone Example.Power supply.CheckSerialNumber: Passed", output);
            Assert.Contains("TestDone Example.Example.sh: Passed Length=5", output);
            Assert.Contains("TestDone Example.Example.vi: Passed Echo=LabVIEW says hello", output);
            Assert.EndsWith("PASS", output.Trim());
        }

        [Fact]
        public void RunLoopInLoop_InnerDontRunRowNamingTheOuterLoopValue_SkipsOnlyThatOuterIteration()
        {
            // Loops.xtt: folder Outer (count 3) / folder Inner (count 1, don't-run row "Outer=2") / Example.sh.
            string tree = Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "..", "tests", "Part010", "Loops.xtt");
            Assert.Equal(0, RunTree(tree, out string output));
            var steps = output.Split('\n').Select(l => l.Trim())
                .Where(l => l == "TST_LoopStructFinally Loops.Outer" || l.StartsWith("TST_LoopIterationSkipped") || l.StartsWith("TestDone"));
            Assert.Equal(new[] { "TST_LoopStructFinally Loops.Outer", "TestDone Loops.Outer.Inner.Example.sh: Passed Length=5",
                "TST_LoopStructFinally Loops.Outer", "TST_LoopIterationSkipped Loops.Outer.Inner",
                "TST_LoopStructFinally Loops.Outer", "TestDone Loops.Outer.Inner.Example.sh: Passed Length=5" }, steps);
        }

        [Fact]
        public void RunWithSecurityDisabledInTheSettings_BreakpointPausesTheRun()
        {
            // The settings are saved beside this assembly, where the program (copied here) reads them at its start.
            QSecurity.EnableSecurity(false);
            try
            {
                Assert.Equal(0, RunTree(Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "Part010", "Pause.xtt"), out string output));
                Assert.Contains("BreakMessage Pause.First", output);
            }
            finally
            {
                QSecurity.EnableSecurity(true);
            }
        }

        [Fact]
        public void RunPausedByTestCompletion_GoesOnAtTheEndOfInput()
        {
            // Pause.xtt: First (PauseTreeOnCompletion), Second. The user running the tests is an operator: no break.
            Assert.Equal(0, RunTree(Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "Part010", "Pause.xtt"), out string output));
            Assert.DoesNotContain("BreakMessage", output);
            Assert.Contains("Paused: press Enter to resume", output);
            Assert.Contains("TestDone Pause.Second: Passed", output);
        }

        [Fact]
        public void RunLinkedFolder_SwapsItsConfigurationIntoTheGlobalVariablesAndBack()
        {
            // LinkedTree.xtt: STATION=Main, folder linked with LinkedTree.config (STATION=Linked-station), then after it.
            string tree = Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "..", "examples", "LinkedTree.xtt");
            Assert.Equal(0, RunTree(tree, out string output));
            Assert.Contains("TST_StartLinkedTree", output);
            Assert.Contains("TestDone LinkedTree.Linked station.Inside link: Passed Length=14", output);
            Assert.Contains("TestDone LinkedTree.After link: Passed Length=4", output);
        }

        [Fact]
        public void RunFileThatIsNotATree_PrintsTheError_ExitsOne()
        {
            string file = Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "..", "examples", "Example.sh");
            Assert.Equal(1, RunTree(file, out string output));
            Assert.Contains("Cannot open " + file + ": There is an error in XML document", output);
        }

        [Fact]
        public void RunTreeWhoseTestAssemblyIsMissing_ReportsIt_ExitsOne()
        {
            // The example tree away from examples/: its relative bin/ExampleTests.dll is not there.
            string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "part010_" + Path.GetRandomFileName())).FullName;
            string tree = Path.Combine(dir, "Example.xtt");
            File.Copy(Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "..", "examples", "Example.xtt"), tree);
            Assert.Equal(1, RunTree(tree, out string output));
            Assert.Contains("Not every test container could be loaded", output);
            Assert.Contains("TestDone Example.Power supply.MeasurePower: Abort", output);
            Assert.EndsWith("FAIL", output.Trim());
        }
    }
}
