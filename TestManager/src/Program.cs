using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using RALNOZA.QSPR.Text.CommandLineParser;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;
using RALNOZA.QTMSecurity;

namespace RALNOZA.QTMApplication
{
    /// <summary>
    /// TestManager.exe [TREE.xtt] opens the main window; TestManager.exe TREE.xtt -run runs the
    /// tree as a production run, prints the engine's messages and exits 0 on pass, 1 on fail.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static int Main(string[] args)
        {
            Dictionary<string, object> switches = new CommandLineParser().ParseCommandLineArgument(args);
            string treeFile = (args.Length > 0 && !args[0].StartsWith("-")) ? args[0] : null;
            // The access level from the security settings: breakpoints break for an engineer or technician.
            QSecurity.SetAccessLevel();
            if (switches.ContainsKey("run"))
                return RunTree(treeFile);

            Application.EnableVisualStyles();
            Application.Run(new MainForm(treeFile));
            return 0;
        }

        private static int RunTree(string treeFile)
        {
            // Nobody answers a dialog in this run: message boxes are written to the suppressed-messages
            // log, which is closed when the mode is turned off on each way out.
            GlobalStatus.SuppressAllMessagesMode = true;
            TestManagerHost host = new TestManagerHost(
                (msgType, message) => Console.WriteLine(TestManagerHost.Describe(msgType, message)),
                (windowName, text, level, noEndOfLine) =>
                {
                    if (text.Trim().Length > 0)
                        Console.WriteLine(windowName + ": " + text.TrimEnd());
                });
            try
            {
                if (!host.Open(treeFile))
                    Console.WriteLine("Not every test container could be loaded; see " + TraceMessage.SuppressedMsgLogFile);
            }
            catch (Exception e)
            {
                Console.WriteLine("Cannot open " + treeFile + ": " + e.Message + (e.InnerException == null ? "" : " " + e.InnerException.Message));
                host.Scheduler.Registry.CloseKernels();
                GlobalStatus.SuppressAllMessagesMode = false;
                return 1;
            }
            // A breakpoint or a pausing post-condition pauses the run; it goes on when a line is read
            // from standard input, and at once at its end, so a run without input never waits.
            host.Scheduler.GlobalStatus.RunningStatusChangedEvent += state =>
            {
                if (state == GlobalStatus.RunningStateChanged.Pause && host.Scheduler.GlobalStatus.Pause)
                {
                    Console.WriteLine("Paused: press Enter to resume");
                    ThreadPool.QueueUserWorkItem(unused =>
                    {
                        Console.ReadLine();
                        host.Scheduler.GlobalStatus.Pause = false;
                    });
                }
            };

            bool passed = host.Scheduler.ScheduleTests(host.Root, Scheduler.TestingType.GoNoGo);
            host.Scheduler.Registry.CloseKernels();
            GlobalStatus.SuppressAllMessagesMode = false;
            Console.WriteLine(passed ? "PASS" : "FAIL");
            return passed ? 0 : 1;
        }
    }
}
