/*
 * These tests run MITAVIKIntegration.DoWork for a single DUT and then read the results back from
 * the MainForm's controls. Each DUT is set up from the example station's settings file through
 * Program.ReadSettings and Program.SetUp. Run starts DoWork on a thread of its own and turns the
 * status list into "group step result" strings. Pane reads the text of a named output window for
 * DUT 1. Two tests run DoWork directly, and two click the form's execute button and pump Windows
 * Forms messages until the run ends. Each path saves the current directory first and puts it back
 * afterwards, so a run that changes it does not affect later tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using EvdaTra;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;
using Xunit;

namespace Tests.Part005
{
    /// <summary>
    /// The station (005): MITAVIKIntegration.DoWork runs a tree step by step, each step in the
    /// scheduler or in the native test-manager stand-in (libSuiteTestManager.so beside the tests).
    /// </summary>
    public class StationTests
    {
        /// <summary>
        /// CodeBase is a file URI, so it is turned into a local path before the folder of the test
        /// assembly is taken.
        /// </summary>
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(StationTests).Assembly.CodeBase).LocalPath);
        /// <summary>
        /// Goes three folders up from Bin, then into examples/station: a Bin of
        /// /repo/tests/bin/Debug gives /repo/examples/station.
        /// </summary>
        static readonly string StationFolder = Path.GetFullPath(Path.Combine(Bin, "..", "..", "..", "examples", "station"));

        /// <summary>
        /// Runs DoWork for DUT 1 as the program sets it up from the settings file (tree replaced
        /// by xtt when given); returns the status rows "INTERFACE TEST RESULT" and the window.
        /// </summary>
        static string[] Run(string xtt, out MainForm form)
        {
            // The directory is put back before the assertion at the end, so even a run that times
            // out leaves it restored.
            string cwd = Directory.GetCurrentDirectory();
            MITAVIKIntegration dut = new MITAVIKIntegration();
            form = new MainForm(new[] { dut });
            CysaZa_Integration_Setting settings = Program.ReadSettings(Path.Combine(StationFolder, Program.DEFAULT_SETTINGS_FILE));
            // A null xtt keeps the tree named in the settings file.
            settings.XTT = xtt ?? settings.XTT;
            Program.SetUp(dut, 1, settings, StationFolder, form);
            Thread worker = new Thread(dut.DoWork);
            worker.Start();
            // Join returns false if DoWork is still running after 60 seconds; the thread is then
            // left running.
            bool ended = worker.Join(TimeSpan.FromSeconds(60));
            Directory.SetCurrentDirectory(cwd);
            Assert.True(ended, "DoWork did not end");
            // Find searches child controls recursively and the first match is taken; the name is
            // "status" followed by the DUT number 1.
            ListView status = (ListView)form.Controls.Find("status1", true)[0];
            // Each row joins sub-items 0, 1 and 3 and skips column 2, giving for example "RFCAL RF
            // calibration PASSED".
            return status.Items.Cast<ListViewItem>().Select(i => i.SubItems[0].Text + " " + i.SubItems[1].Text + " " + i.SubItems[3].Text).ToArray();
        }

        static string Pane(MainForm form, MainForm.TargetWindow window)
        {
            // The window's control name is the enum name followed by "_1", for example KERNEL_1.
            return form.Controls.Find(window + "_1", true)[0].Text;
        }

        [Fact]
        public void DoWorkRunsTheExampleTreeThroughSchedulerAndTestManager()
        {
            MainForm form;
            string[] rows = Run(null, out form);

            Assert.Equal(new[] { "QSPR MeasurePower PASSED", "QSPR CheckSerialNumber PASSED", "RFCAL RF calibration PASSED",
                "MM Multimode Rx level PASSED", "QSEQ Start QSEQ session PASSED", "QSPR Example.sh PASSED" }, rows);
            Assert.Contains("Tree completed with result: PASSED", Pane(form, MainForm.TargetWindow.KERNEL));
            Assert.Contains("Power at 3.7 V: 1.85 W", Pane(form, MainForm.TargetWindow.DEBUG));
            // The stand-in's HTML result of each step goes to the window of the application that ran it.
            Assert.Contains("RF calibration", Pane(form, MainForm.TargetWindow.RFCAL_HTML));
            // The calibration window holds only the calibration step's HTML, not that of the
            // multimode step.
            Assert.DoesNotContain("Multimode", Pane(form, MainForm.TargetWindow.RFCAL_HTML));
            Assert.Contains("Multimode Rx level", Pane(form, MainForm.TargetWindow.RFVERIFY_HTML));
        }

        [Fact]
        public void AStepFailedInTheTestManagerFailsTheTree()
        {
            RootTest root = new RootTest("Failing");
            // Both steps have Tx Power limits of 20 to 25: the value 26 is above the upper limit,
            // so RF calibration fails, while 22 is within the limits, so Multimode passes.
            foreach (string[] step in new[] { new[] { "RF calibration", "SubSysRFCal_NET.dll", "26" }, new[] { "Multimode", "SubSysMultiMode_NET.dll", "22" } })
            {
                BaseTest test = new BaseTest(step[0]) { ContainerName = step[1] };
                test.Properties.Parameters.Add(new ParameterCls { Name = "Tx Power", Value = step[2], LowerLimit = "20", UpperLimit = "25" });
                root.Add(test);
            }
            // A GUID in "N" format makes the temporary tree's name unique for each run.
            string xtt = Path.Combine(Path.GetTempPath(), "Part005_" + Guid.NewGuid().ToString("N") + ".xtt");
            // The using block closes the writer, so the tree file is complete before Run reads it.
            using (StreamWriter writer = new StreamWriter(xtt))
                new XmlSerializer(typeof(RootTest)).Serialize(writer, root);

            MainForm form;
            string[] rows = Run(xtt, out form);
            File.Delete(xtt);

            // The failed first step makes the tree FAILED, but the second step still runs and
            // passes.
            Assert.Equal(new[] { "RFCAL RF calibration FAILED", "MM Multimode PASSED" }, rows);
            Assert.Contains("Tree completed with result: FAILED", Pane(form, MainForm.TargetWindow.KERNEL));
        }

        [Fact]
        public void ADutWhoseRunEndsInAnError_CanBeExecutedAgain_AndRunAllWaitsForIt()
        {
            string cwd = Directory.GetCurrentDirectory();
            MITAVIKIntegration dut = new MITAVIKIntegration();
            MainForm form = new MainForm(new[] { dut });
            CysaZa_Integration_Setting settings = Program.ReadSettings(Path.Combine(StationFolder, Program.DEFAULT_SETTINGS_FILE));
            // This tree file is never created, so the run ends in an error.
            settings.XTT = Path.Combine(Path.GetTempPath(), "Part005_missing.xtt");
            Program.SetUp(dut, 1, settings, StationFolder, form);
            // The form is shown so that PerformClick, which needs a visible and selectable button,
            // really clicks.
            form.Show();
            Button execute = (Button)form.Controls.Find("execute1", true)[0];
            // "Run all" is searched only among the form's direct controls, not recursively.
            Button runAll = form.Controls.OfType<Button>().Single(b => b.Text == "Run all");
            execute.PerformClick();
            // While DUT 1 runs, "Run all" is disabled.
            Assert.False(runAll.Enabled);
            // The run's error is shown in a message box on the DUT's thread: it is closed there.
            DateTime end = DateTime.Now.AddSeconds(30);
            // The loop polls for up to 30 seconds; DoEvents lets the form handle the messages that
            // re-enable its buttons.
            while (!execute.Enabled && DateTime.Now < end)
            {
                Application.DoEvents();
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray())
                    box.BeginInvoke((MethodInvoker)box.Close);
                Thread.Sleep(100);
            }
            Directory.SetCurrentDirectory(cwd);
            Assert.True(execute.Enabled);
            Assert.True(runAll.Enabled);
            // After the failed run the DUT's state label reads "Stopped".
            Assert.Equal("Stopped", form.Controls.Find("state1", true)[0].Text);
        }

        [Fact]
        public void ClosingTheWindowWhileADutRuns_StopsTheRunAfterItsStep_AndDropsWhatItStillWrites()
        {
            string cwd = Directory.GetCurrentDirectory();
            MITAVIKIntegration dut = new MITAVIKIntegration();
            MainForm form = new MainForm(new[] { dut });
            // The tree named in the settings file is run unchanged.
            Program.SetUp(dut, 1, Program.ReadSettings(Path.Combine(StationFolder, Program.DEFAULT_SETTINGS_FILE)), StationFolder, form);
            form.Show();
            ((Button)form.Controls.Find("execute1", true)[0]).PerformClick();
            DateTime end = DateTime.Now.AddSeconds(30);
            // "Running [" in the kernel pane shows that a step has started, so the window is
            // closed during a run.
            while (!Pane(form, MainForm.TargetWindow.KERNEL).Contains("Running [") && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            form.Close();
            // The run clears its abort when it stops on it; a write to the closed window would end it in an exception.
            while (dut.m_Abort && DateTime.Now < end)
                Thread.Sleep(100);
            Directory.SetCurrentDirectory(cwd);
            // m_Abort being false shows that the run reached its abort check and cleared the flag.
            Assert.False(dut.m_Abort);
        }
    }
}
