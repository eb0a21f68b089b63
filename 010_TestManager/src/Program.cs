using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RALNOZA.QSPR.Text.CommandLineParser;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;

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
            if (switches.ContainsKey("run"))
                return RunTree(treeFile);

            Application.EnableVisualStyles();
            Application.Run(new MainForm(treeFile));
            return 0;
        }

        private static int RunTree(string treeFile)
        {
            // Nobody answers a dialog in this run: message boxes are written to the suppressed-messages log.
            GlobalStatus.SuppressAllMessagesMode = true;
            TestManagerHost host = new TestManagerHost(
                (msgType, message) => Console.WriteLine(TestManagerHost.Describe(msgType, message)),
                (windowName, text, level, noEndOfLine) =>
                {
                    if (text.Trim().Length > 0)
                        Console.WriteLine(windowName + ": " + text.TrimEnd());
                });
            if (!host.Open(treeFile))
                Console.WriteLine("Not every test container could be loaded; see " + TraceMessage.SuppressedMsgLogFile);

            bool passed = host.Scheduler.ScheduleTests(host.Root, Scheduler.TestingType.GoNoGo);
            host.Scheduler.Registry.CloseKernels();
            Console.WriteLine(passed ? "PASS" : "FAIL");
            return passed ? 0 : 1;
        }
    }
}
