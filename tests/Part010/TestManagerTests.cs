/*
 * Tests of the TestManager program that run it end to end. Most start the built executable under
 * mono in a separate process through RunTree, on a tree file, and then check the lines it prints
 * and its exit code. Two tests instead build MainForm in this process and click its menu items.
 * Some tests call QSecurity to change settings that the started program reads when it starts, so
 * what those runs report depends on those calls.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using RALNOZA.QTMApplication;
using RALNOZA.QTMSecurity;
using Xunit;

namespace Tests.Part010
{
    public class TestManagerTests
    {
        /// <summary>
        /// Every tree path below is built relative to this assembly's directory, so the example and
        /// test trees must sit at fixed places relative to the build output.
        /// </summary>
        static readonly string Exe = typeof(Program).Assembly.Location;

        // TestManager.exe TREE.xtt -run in its own process (it changes the working directory and the message mode),
        // with an empty standard input.
        static int RunTree(string tree, out string output)
        {
            // Both paths are quoted so that a path containing spaces stays one argument. Standard
            // input is redirected so that it can be closed at once.
            var start = new ProcessStartInfo("mono", "\"" + Exe + "\" \"" + tree + "\" -run") { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardInput = true };
            using (Process process = Process.Start(start))
            {
                // Closing standard input gives the child an end of input straight away. The pause
                // test relies on this to resume a paused run without anyone pressing Enter.
                process.StandardInput.Close();
                // Reading starts before the wait so the child cannot block on a full output pipe
                // while the test waits for it to exit.
                var read = process.StandardOutput.ReadToEndAsync();
                // A run that lasts longer than 120000 ms fails the test instead of hanging it.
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
            // The overall verdict, PASS or FAIL, is the last word the run prints.
            Assert.EndsWith("PASS", output.Trim());
        }

        [Fact]
        public void RunLoopInLoop_InnerDontRunRowNamingTheOuterLoopValue_SkipsOnlyThatOuterIteration()
        {
            // Loops.xtt: folder Outer (count 3) / folder Inner (count 1, don't-run row "Outer=2") / Example.sh.
            string tree = Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "..", "tests", "Part010", "Loops.xtt");
            Assert.Equal(0, RunTree(tree, out string output));
            // Splitting on '\n' and trimming removes any '\r'. The filter keeps only loop-end
            // markers, skipped iterations and test results, in the order they were printed.
            var steps = output.Split('\n').Select(l => l.Trim())
                .Where(l => l == "TST_LoopStructFinally Loops.Outer" || l.StartsWith("TST_LoopIterationSkipped") || l.StartsWith("TestDone"));
            // Each outer iteration prints TST_LoopStructFinally first. The Inner skip appears only
            // after the second marker, so the "Outer=2" row skips the second outer iteration and
            // no other.
            Assert.Equal(new[] { "TST_LoopStructFinally Loops.Outer", "TestDone Loops.Outer.Inner.Example.sh: Passed Length=5",
                "TST_LoopStructFinally Loops.Outer", "TST_LoopIterationSkipped Loops.Outer.Inner",
                "TST_LoopStructFinally Loops.Outer", "TestDone Loops.Outer.Inner.Example.sh: Passed Length=5" }, steps);
        }

        [Fact]
        public void RunWithSecurityDisabledInTheSettings_BreakpointPausesTheRun()
        {
            // The settings are saved beside this assembly, where the program (copied here) reads them at its start.
            QSecurity.EnableSecurity(false);
            // The finally block turns security back on even when an assertion fails, because the
            // setting persists for the tests that follow.
            try
            {
                Assert.Equal(0, RunTree(Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "Part010", "Pause.xtt"), out string output));
                // The BreakMessage shows that the pause at First turned into a break because
                // security was off.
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
            // With security on and an operator user, the pause does not break. The run prompts on
            // the console instead.
            Assert.DoesNotContain("BreakMessage", output);
            Assert.Contains("Paused: press Enter to resume", output);
            // Second still runs, because the closed standard input ends the pause.
            Assert.Contains("TestDone Pause.Second: Passed", output);
        }

        [Fact]
        public void ClosingTheWindowDuringAPause_EndsTheRunAndTheProgram()
        {
            // Pause.xtt: First pauses the run when it completes; the window is closed then.
            string cwd = Directory.GetCurrentDirectory();
            // The form takes the tree path. The working directory is saved before this and
            // restored after the run, because running the tree changes it.
            MainForm form = new MainForm(Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "Part010", "Pause.xtt"));
            // The private messages TextBox is read by reflection so the test can watch the run's
            // output.
            TextBox messages = (TextBox)typeof(MainForm).GetField("messages", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
            Timer timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // The handler polls every 100 ms and does nothing until the pause prompt has
                // appeared.
                if (!messages.Text.Contains("Paused:")) return;
                timer.Stop();
                // The form is closed while the run is paused.
                form.Close();
            };
            // When the form is shown, the test clicks the first entry of the third top-level menu
            // and then starts polling.
            form.Shown += (s, e) =>
            {
                ((ToolStripMenuItem)form.MainMenuStrip.Items[2]).DropDownItems[0].PerformClick();
                timer.Start();
            };

            // Application.Run blocks until the form has closed.
            Application.Run(form);
            Directory.SetCurrentDirectory(cwd);
            Assert.True(form.IsDisposed);
            // First finished before the close, and Second never started.
            Assert.Contains("TestDone Pause.First: Passed", messages.Text);
            Assert.DoesNotContain("TestStart Pause.Second", messages.Text);
        }

        [Fact]
        public void LogOutInWindowsGroupMode_EndsThePasswordLogin()
        {
            // Windows-group mode with a password; the user running the tests is in no engineer group.
            QSecurity.EnableSecurity(false);
            // Switching modes in this order sets the password "pw" and then returns to
            // Windows-group mode with security enabled.
            QSecurity.SwitchToWindowsGroupMode();
            QSecurity.SwitchToPasswordMode("pw", "pw");
            QSecurity.SwitchToWindowsGroupMode();
            QSecurity.EnableSecurity(true);
            // The password login raises the access level before the log-out is clicked.
            Assert.True(QSecurity.PasswordLogin("pw"));
            MainForm form = new MainForm(null);
            form.Show();
            ((ToolStripMenuItem)form.MainMenuStrip.Items[3]).DropDownItems[1].PerformClick();
            form.Close();
            // After logging out, the access level falls back to what the user's groups give, which
            // here is Operator.
            Assert.Equal(AccessLevel.Operator, QSecurity.UserAccessLevel);
        }

        [Fact]
        public void RunLinkedFolder_SwapsItsConfigurationIntoTheGlobalVariablesAndBack()
        {
            // LinkedTree.xtt: STATION=Main, folder linked with LinkedTree.config (STATION=Linked-station), then after it.
            string tree = Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "..", "examples", "LinkedTree.xtt");
            Assert.Equal(0, RunTree(tree, out string output));
            Assert.Contains("TST_StartLinkedTree", output);
            // Length=14 is the length of "Linked-station", so the test inside the link sees the
            // linked configuration.
            Assert.Contains("TestDone LinkedTree.Linked station.Inside link: Passed Length=14", output);
            // Length=4 is the length of "Main", so the tree's own value is back in place after the
            // link.
            Assert.Contains("TestDone LinkedTree.After link: Passed Length=4", output);
        }

        [Fact]
        public void RunFileThatIsNotATree_PrintsTheError_ExitsOne()
        {
            string file = Path.Combine(Path.GetDirectoryName(Exe), "..", "..", "..", "examples", "Example.sh");
            Assert.Equal(1, RunTree(file, out string output));
            // A shell script is not XML, so loading it fails with the XML parser's message.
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
            // The suppressed-messages log it names is closed at the end of the run.
            XDocument.Load(output.Split(new[] { "; see " }, StringSplitOptions.None)[1].Split('\n')[0].Trim());
            // The test whose container failed to load is reported as Abort, and the verdict
            // becomes FAIL.
            Assert.Contains("TestDone Example.Power supply.MeasurePower: Abort", output);
            Assert.EndsWith("FAIL", output.Trim());
        }
    }
}
