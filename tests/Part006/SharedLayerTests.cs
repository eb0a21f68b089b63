/*
 * These tests exercise the shared layer: message suppression and its log, the exception dialog's
 * text, GlobalStatus run flags and events, feature-config loading, log-path templates,
 * tree-registration callbacks and the round trip of workspace settings. Several tests change
 * static state, such as the suppression switches, the trace folder and the feature-config folders.
 * They put it back in finally blocks, and the collection runs them one at a time. Settings that
 * are kept in private fields are read or set by reflection. Temporary folders come from TempDir,
 * and only the log-config test deletes its folder.
 */
using System;
using System.Collections;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using System.Xml.Serialization;
using Microsoft.CSharp;
using QsprMiscShared.Config;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QsprShared.Config;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.QDARTLogging;
using RALNOZA.QsprShared.Trace;
using Xunit;

namespace Tests.Part006
{
    // These jobs share process-wide switches (message suppression, trace files), so they run
    // one after another and apart from the other parts' tests.
    [CollectionDefinition("Part006 shared layer", DisableParallelization = true)]
    public class SharedLayerCollection
    {
    }

    /// <summary>
    /// Joining the collection defined above makes xUnit run these tests one after another and not
    /// alongside other collections.
    /// </summary>
    [Collection("Part006 shared layer")]
    public class SharedLayerTests
    {
        private static string TempDir(string name)
        {
            // The GUID in "N" format, 32 hex digits, makes each folder name unique between tests
            // and runs.
            string dir = Path.Combine(Path.GetTempPath(), "Part006_" + name + "_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        [Fact]
        public void SuppressedMessageIsLoggedAndReturnsCallersDefault()
        {
            // A fresh trace folder means that the suppressed-message log read below holds only
            // this test's entries.
            TraceMessage.TraceDirectory = TempDir("trace");
            GlobalStatus.SuppressAllMessagesMode = true;
            DialogResult result;
            try
            {
                // With suppression on, the dialog is not shown and the caller's default, No, comes
                // back as the result.
                result = AppMessageDialog.Show("Delete all loops?", "QSPR - Message Center",
                    MessageBoxButtons.YesNo, DialogResult.No, MessageDialogType.Warning);
                // An exception box is not shown either (the call would block until closed).
                new ExceptionDialog(new Exception("kernel crashed")).Show();
            }
            finally
            {
                // The switch is cleared in finally, so a throwing call cannot leave later tests
                // with messages suppressed.
                GlobalStatus.SuppressAllMessagesMode = false;
            }

            Assert.Equal(DialogResult.No, result);
            // Warnings and exceptions are logged under separate headings, and a warning records
            // the action taken.
            string log = File.ReadAllText(TraceMessage.SuppressedMsgLogFile);
            Assert.Contains("Heading=\"Suppressed Warning Messages.\"", log);
            Assert.Contains("Delete all loops?; Action taken:No", log);
            Assert.Contains("Heading=\"Suppressed Exception Messages.\">System.Exception: kernel crashed", log);
        }

        [Fact]
        public void ExceptionDialogShowsMessageAndInnerDetails()
        {
            Exception inner;
            try { throw new InvalidOperationException("inner cause"); }
            catch (Exception e) { inner = e; }
            // The dialog's Show blocks until the box is closed, so it runs on a separate thread.
            Thread shower = new Thread(() => new ExceptionDialog(new Exception("outer failure", inner)).Show());
            shower.Start();

            Form box = null;
            // The loop polls up to 200 times 50 ms, that is 10 seconds, for a form with the
            // dialog's caption.
            for (int i = 0; i < 200 && box == null; i++)
            {
                Thread.Sleep(50);
                box = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Text == "QSPR - Message Center");
            }
            Assert.NotNull(box);
            // The message text is kept in a private field, which is read by reflection before the
            // box is closed.
            string text = (string)box.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(box);
            // Invoke closes the box on the thread that created it.
            box.Invoke((MethodInvoker)box.Close);
            Assert.True(shower.Join(10000));

            // The text begins with the outer message, followed by the inner exception's message
            // and its stack trace, each after a heading line.
            Assert.StartsWith("outer failure" + Environment.NewLine, text);
            Assert.Contains("InnerException:" + Environment.NewLine + "inner cause", text);
            Assert.Contains("StackTrace:" + Environment.NewLine + inner.StackTrace, text);
        }

        [Fact]
        public void GlobalStatusRunFlagsAndEvents()
        {
            GlobalStatus status = new GlobalStatus();
            // A unique scheduler ID keeps this status's entries in the global tables, which are
            // keyed by that ID, apart from other runs.
            status.SchedulerID = "Part006-" + Guid.NewGuid();
            List<GlobalStatus.RunningStateChanged> events = new List<GlobalStatus.RunningStateChanged>();
            status.RunningStatusChangedEvent += s => events.Add(s);

            status.TestRunning = true;
            // Setting Abort also sets Stop, and events fire in the order TestRunning, Stop, Abort.
            status.Abort = true;
            Assert.True(status.Stop);
            Assert.Equal(new[] { GlobalStatus.RunningStateChanged.TestRunning, GlobalStatus.RunningStateChanged.Stop,
                GlobalStatus.RunningStateChanged.Abort }, events.ToArray());
            Assert.True(GlobalInformation.TestRunningById[status.SchedulerID]);
            string abortValue;
            // The abort flag is mirrored into the QSPR_ABORT global variable as the string "True".
            Assert.True(QTMGlobalVariable.GetGlobalVariable("QSPR_ABORT", out abortValue, status.SchedulerID));
            Assert.Equal("True", abortValue);

            // The secondary queue keeps flags of its own; the main queue's come back after it.
            status.SecondaryQueueRunning = true;
            // While the secondary queue runs, Stop reads that queue's own flag, which is false.
            Assert.False(status.Stop);
            status.SecondaryQueueRunning = false;
            Assert.True(status.Stop && status.Abort);

            // Reset clears all three flags and writes "False" back to QSPR_ABORT.
            status.Reset();
            Assert.False(status.Stop || status.Abort || status.TestRunning);
            QTMGlobalVariable.GetGlobalVariable("QSPR_ABORT", out abortValue, status.SchedulerID);
            Assert.Equal("False", abortValue);
        }

        [Fact]
        public void QTMDataLoadsFeatureConfigBesideTheProgram()
        {
            // A program beside which 006's shipped Feature.config lies prints what QTMData loaded.
            string dir = TempDir("program");
            // QsprMiscShared.dll and Feature.config are copied from the test folder so that they
            // lie beside the compiled program.
            foreach (string name in new[] { "QsprMiscShared.dll", "Feature.config" })
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, name), Path.Combine(dir, name));
            CompilerParameters options = new CompilerParameters(
                new[] { "System.dll", "System.Windows.Forms.dll", Path.Combine(dir, "QsprMiscShared.dll") },
                Path.Combine(dir, "Program.exe"));
            // GenerateExecutable makes an .exe whose entry point is the Main in the source.
            options.GenerateExecutable = true;
            CompilerResults compiled = new CSharpCodeProvider().CompileAssemblyFromSource(options,
                "class Program { static void Main() { var fc = RALNOZA.QsprShared.GlobalData.QTMData.FeatureConfigInfo;" +
                " System.Console.Write(fc.LogDirectory + \"|\" + fc.TraceMsgDirectory + \"|\" + fc.EnableSaveAsQSPR2); } }");
            Assert.Empty(compiled.Errors);

            // On Mono the program is started through the mono command with its path quoted;
            // otherwise the .exe is started directly.
            bool mono = Type.GetType("Mono.Runtime") != null;
            ProcessStartInfo start = new ProcessStartInfo(mono ? "mono" : options.OutputAssembly, mono ? "\"" + options.OutputAssembly + "\"" : "");
            // Redirecting standard output requires UseShellExecute to be false.
            start.UseShellExecute = false;
            start.RedirectStandardOutput = true;
            using (Process program = Process.Start(start))
            {
                // Output is read to the end before WaitForExit, so a full pipe cannot block the
                // child process.
                string output = program.StandardOutput.ReadToEnd();
                program.WaitForExit();
                // The shipped file holds folders relative to the program instead of the C:\ defaults.
                Assert.Equal(@"TestLog\|TraceLogs\|True", output);
            }
        }

        [Fact]
        public void LoggingConfigurationsBuildsFolderAndFileFromTemplate()
        {
            // The class reads its fixed Windows folder (C:\Talvavan\QDART\LogConfig); Mono cannot
            // resolve that relative drive path for File.Exists, so the test points it at a folder.
            string dir = TempDir("logconfig");
            LoggingConfigurations config = new LoggingConfigurations();
            // The folder is held in the private logFilePath field, which is overwritten by
            // reflection.
            typeof(LoggingConfigurations).GetField("logFilePath", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(config, dir);
            string file = Path.Combine(dir, "QDART_Logging_Configuration.xml");
            // The templates use tokens: the folder becomes %TREENAME%_%SN% under Logs, and the
            // file becomes %PCNAME%_%SN%_%DUT_ID%.log.
            File.WriteAllText(file,
                "<LogConfig><LogSettings><UseGlobalSettings>true</UseGlobalSettings>" +
                "<FolderSettings><BaseFolder>Logs</BaseFolder><FolderNameTemplate>%TREENAME%_%SN%</FolderNameTemplate>" +
                "<CreateFolderForEachLogFlag>true</CreateFolderForEachLogFlag></FolderSettings>" +
                "<LogFlags><LogFlag name=\"Debug\" value=\"false\" /><LogFlag name=\"Trace\" value=\"true\" /></LogFlags>" +
                "<FileNameSettings><FileNameTemplate>%PCNAME%_%SN%_%DUT_ID%.log</FileNameTemplate></FileNameSettings>" +
                "</LogSettings></LogConfig>");
            try
            {
                QTMGlobalVariable.SetGlobalVariable("TREEFILENAME", "/trees/Main.xtt");
                QTMGlobalVariable.SetGlobalVariable("SN", "SN123");
                // The caller's table names which globals are filled in; its empty values are
                // replaced from the global variables set above.
                Hashtable globals = new Hashtable { { "TREEFILENAME", "" }, { "SN", "" } };

                Assert.True(config.UseGlobalConfiguration());
                // For example, TREEFILENAME /trees/Main.xtt gives the tree name Main and SN gives
                // SN123, so the folder is Logs/Main_SN123. Because a folder is made for each log,
                // the log type Trace is added under it.
                string path = config.GetLogFilePath(new LogConfigInput(globals, "Trace"));

                // DUT_INDEX is not in the caller's table, so its token is emptied.
                Assert.Equal(Path.Combine("Logs", "Main_SN123", "Trace", Environment.MachineName + "_SN123_.log"), path);
            }
            finally
            {
                // The folder is deleted recursively even when an assertion fails.
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void TreeRegistrationStatusCallsBackOnEachChange()
        {
            TreeRegistrationStatus status = new TreeRegistrationStatus();
            int calls = 0;
            status.RegistrationChanged = () => calls++;

            // Each change of a flag calls RegistrationChanged once.
            status.LoopValueChanged = true;
            Assert.Equal(1, calls);
            Assert.True(status.LoopValueChanged);

            status.Reset();
            // Reset makes 13 further callbacks, so 14 in all.
            Assert.Equal(14, calls);
            Assert.False(status.LoopValueChanged);
        }

        [Fact]
        public void WorkspaceConfigSettingsSurviveSavingAsTheRunReadsThem()
        {
            // The constructor creates the log and config folders beside the program (the test
            // host here), so they are pointed at a temporary folder for this test.
            FeatureConfig features = QTMData.FeatureConfigInfo;
            // The original folders are saved and put back in finally, since FeatureConfigInfo is
            // shared by every test in the process.
            string logDirectory = features.LogDirectory, configDirectory = features.ConfigDirectory;
            // The chained assignment points both folders at the same new temporary folder.
            features.LogDirectory = features.ConfigDirectory = TempDir("workspace");
            try
            {
                WorkspaceConfig config = new WorkspaceConfig();
                config.LastUsedSerialNumber = "SN9";
                config.EnableSound = false;
                config.EnableSuiteGV = true;
                config.SuiteParamGVs.Add(new SuiteParamGV { Type = SuiteValueType.Output, TestName = "Suite1", ParameterName = "Gain", GlobalVariableName = "GAIN_GV" });
                config.SuppressWarnings = true;

                XmlSerializer serializer = new XmlSerializer(typeof(WorkspaceConfig));
                StringWriter saved = new StringWriter();
                serializer.Serialize(saved, config);
                // Clearing the switch before deserializing shows that loading the setting, not
                // saving it, turns it on.
                AppMessageDialog.SuppressWarnings = false;
                WorkspaceConfig loaded = (WorkspaceConfig)serializer.Deserialize(new StringReader(saved.ToString()));

                Assert.Equal("SN9", loaded.LastUsedSerialNumber);
                Assert.False(loaded.EnableSound);
                Assert.True(loaded.EnableSuiteGV);
                // Assert.Single also returns the one element, which is then checked.
                SuiteParamGV map = Assert.Single(loaded.SuiteParamGVs);
                Assert.Equal(SuiteValueType.Output, map.Type);
                Assert.Equal("GAIN_GV", map.GlobalVariableName);
                // Loading the setting switches the dialogs' suppression on again.
                Assert.True(AppMessageDialog.SuppressWarnings);
            }
            finally
            {
                // The switch is cleared again so that later tests start with warnings shown.
                AppMessageDialog.SuppressWarnings = false;
                features.LogDirectory = logDirectory;
                features.ConfigDirectory = configDirectory;
            }
        }
    }
}
