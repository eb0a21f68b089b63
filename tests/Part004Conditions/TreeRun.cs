/*
 * Copies /bin/sh into a fresh temp directory and uses it as the verb of each script test. It
 * registers Record with the scheduler through Hosting.Start and then starts the script kernel.
 * Script writes a script file and its parameter table, and Run hands a root to Hosting.Run with
 * the same recorder. Messages may arrive on other threads while a test reads them, so Record, Ran
 * and Done all lock the shared Messages list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Tests.Script;
using RALNOZA.QTMInterface;
using Tests.Part004;
using Xunit;

namespace Tests.Part004Conditions
{
    /// <summary>
    /// A scheduler with its registry, script kernel and host delegates that records every message,
    /// and script tests (sh scripts writing ".NAME.VALUE" output lines) to build trees from.
    /// </summary>
    class TreeRun
    {
        public readonly Scheduler Scheduler = new Scheduler();
        public readonly List<KeyValuePair<TestMsgType, TestMessage>> Messages = new List<KeyValuePair<TestMsgType, TestMessage>>();
        public Action<TestMsgType, TestMessage> OnMessage;
        /// <summary>
        /// A GUID per instance keeps the scripts of separate runs in separate directories.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "part004c_" + Guid.NewGuid().ToString("N"));
        readonly string shell;

        public TreeRun()
        {
            Directory.CreateDirectory(dir);
            shell = Path.Combine(dir, "sh.exe");
            File.Copy("/bin/sh", shell);
            Hosting.Start(Scheduler, Record);
            Scheduler.KernelMgr.InitializeScriptKernel(Scheduler.TestMsgBroadCaster);
        }

        void Record(TestMsgType type, TestMessage m)
        {
            lock (Messages) Messages.Add(new KeyValuePair<TestMsgType, TestMessage>(type, m));
            OnMessage?.Invoke(type, m);
        }

        /// <summary>
        /// A script test NAME.sh running BODY; parameters are "name:In|Out:value:LL:UL" (Double).
        /// </summary>
        public ScriptTest Script(string name, string body, params string[] parameters)
        {
            string script = Path.Combine(dir, name + ".sh");
            // The appended "exit 0" makes every script end with success, whatever its body's last
            // command returns.
            File.WriteAllText(script, body + "\nexit 0\n");
            object table = null;
            if (parameters.Length > 0)
            {
                // The table has twelve rows and one column per parameter. "X:Out:0:0:10" becomes
                // {"X","Double",1,"0","Output","10","0","","","",0,true}, with the upper limit in
                // row 5 and the lower limit in row 6.
                var rows = new object[12, parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    string[] p = parameters[i].Split(':');
                    object[] column = { p[0], "Double", 1, p[2], p[1] == "Out" ? "Output" : "Input", p[4], p[3], "", "", "", 0, true };
                    for (int r = 0; r < 12; r++)
                        rows[r, i] = column[r];
                }
                table = rows;
            }
            // The table stays null when no parameters are given.
            return new ScriptTest(script, table) { Verb = shell };
        }

        public bool Run(RootTest root)
        {
            return Hosting.Run(Scheduler, root, Record);
        }

        /// <summary>Names of the tests reported done, in order.</summary>
        public List<string> Ran
        {
            // A TestDone message holds the script file name, such as "A.sh", which is reduced to
            // "A".
            get { lock (Messages) return Messages.Where(m => m.Key == TestMsgType.TestDone).Select(m => Path.GetFileNameWithoutExtension(m.Value.Message)).ToList(); }
        }

        public TestMessage Done(string name)
        {
            // Single throws if that test reported done zero times or more than once.
            lock (Messages) return Messages.Single(m => m.Key == TestMsgType.TestDone && m.Value.Message == name + ".sh").Value;
        }
    }
}
