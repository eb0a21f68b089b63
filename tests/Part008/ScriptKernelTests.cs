/*
 * These tests cover ScriptKernel, which runs a script through the program named in its properties,
 * and ScriptOptionsDialog, which edits parameter rows. Parameters go in with one row per parameter
 * and come back with one column per parameter: row 0 holds the name and row 3 the value. The
 * kernel reports text lines and the script's end through events raised on another thread, so the
 * tests collect them under locks or with wait handles. A copy of /bin/sh named sh.exe stands in as
 * the program that runs each script.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using RALNOZA.QTMScriptKernel;
using Xunit;

namespace Tests.Part008
{
    public class ScriptKernelTests
    {
        static string NewDir()
        {
            // Each test gets its own uniquely named folder.
            string dir = Path.Combine(Path.GetTempPath(), "part008_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        // Rows as the host sends them: name, value, min, max, elements, IO type, unit, description, data type.
        static object[,] Params()
        {
            // A and B are the inputs 3 and 4; Sum and Prod are outputs with limits 0 to 100.
            return new object[,] {
                { "A", "3", "", "", "1", "Input", "", "", "int" },
                { "B", "4", "", "", "1", "Input", "", "", "int" },
                { "Sum", "", "0", "100", "1", "Output", "", "", "int" },
                { "Prod", "", "0", "100", "1", "Output", "", "", "int" } };
        }

        [Fact]
        public void LoadTestDLL_ListsTheScriptAsOneTest()
        {
            string list = "";
            // The script file does not exist, yet the list still receives its file name followed
            // by a comma.
            Assert.True(new ScriptKernel().LoadTestDLL(Path.Combine(NewDir(), "t1.sh"), ref list));
            Assert.Equal("t1.sh,", list);
        }

        [Fact]
        public void RunTest_RunsScriptThroughNamedProgram_AndReportsOutputs()
        {
            // A folder name with a space stays one argument.
            string dir = Path.Combine(NewDir(), "my scripts");
            Directory.CreateDirectory(dir);
            string script = Path.Combine(dir, "calc.sh");
            // With A=3 and B=4 the script prints "hello 3 4", then ".SUM.7" and ".prod.12". Those
            // output names differ in case from Sum and Prod but still fill them.
            File.WriteAllText(script, "echo \"hello $1 $2\"\necho \".SUM.$(($1+$2))\"\necho \".prod.$(($1*$2))\"\nexit 0\n");
            // The verb names the program (".EXE"); the script path becomes its first argument.
            string shell = Path.Combine(dir, "sh.exe");
            // Copied under a name ending in .exe, the file passes as the program; the script path
            // becomes its first argument.
            File.Copy("/bin/sh", shell);

            var kernel = new ScriptKernel();
            var texts = new List<string>();
            string doneName = null; int doneResult = -100; object doneParams = null;
            var done = new ManualResetEvent(false);
            kernel.OnScriptTextOut += (w, t) => { lock (texts) texts.Add(w + ":" + t); };
            kernel.OnScriptDone += (n, r, p) => { doneName = n; doneResult = r; doneParams = p; done.Set(); };

            object parameters = Params();
            // Item 0, "Calc", comes back as the ended test's name, item 5 is the program, item 6
            // the folder, and item 7 prefixes each text line.
            object properties = new object[] { "Calc", "", "true", "true", "false", shell, dir, "Script Log", "false" };
            Assert.True(kernel.RunTest(script, ref parameters, ref properties));
            Assert.True(done.WaitOne(20000));

            Assert.Equal("Calc", doneName);
            Assert.Equal(ScriptKernel.iPassed, doneResult);
            var outParams = (object[,])doneParams;
            // The result has 12 rows and 4 columns, one column for each of the four parameters.
            Assert.Equal(12, outParams.GetLength(0));
            Assert.Equal(4, outParams.GetLength(1));
            Assert.Equal("Sum", outParams[0, 2]);
            // Column 2 is Sum with the value 7, and column 3 is Prod with the value 12.
            Assert.Equal("7", outParams[3, 2]);
            Assert.Equal("12", outParams[3, 3]);
            // Text lines reach the event ending in "\r\n".
            Assert.Contains(texts, t => t.StartsWith("Script Log:hello 3 4\r\n"));
            // Output lines starting with a dot are taken as results and are not passed on as text.
            Assert.DoesNotContain(texts, t => t.Contains(".SUM."));
        }

        [Fact]
        public void ScriptStoppedOnItsTimeOut_IsNotReportedAsTheNextTestsEnd()
        {
            string dir = NewDir();
            string shell = Path.Combine(dir, "sh.exe");
            File.Copy("/bin/sh", shell);
            string nap = Path.Combine(dir, "nap.sh"), emit = Path.Combine(dir, "emit.sh");
            // nap sleeps for A seconds, 3 here, before printing; emit prints at once.
            File.WriteAllText(nap, "sleep $1\necho \".Sum.$1\"\n");
            File.WriteAllText(emit, "echo \".Sum.$1\"\n");

            var kernel = new ScriptKernel();
            var ends = new List<string>();
            var ended = new ManualResetEvent(false);
            // [3, 2] is the value of parameter column 2, which is Sum in both parameter sets.
            kernel.OnScriptDone += (n, r, p) => { lock (ends) ends.Add(n + "=" + ((object[,])p)[3, 2]); ended.Set(); };
            object parameters = Params(), properties = new object[] { "Nap", "", "true", "true", "false", shell, dir, "Log", "false" };
            kernel.RunTest(nap, ref parameters, ref properties);
            Thread.Sleep(1000);
            // The kernel is closed after 1 second, while nap is still inside its 3-second sleep.
            kernel.CloseKernel();
            // The next script starts while the stopped one's process still ends (its sleep holds the output).
            Thread.Sleep(200);
            // A=21, so emit prints ".Sum.21".
            parameters = new object[,] { { "A", "21", "", "", "1", "Input", "", "", "int" }, { "B", "", "", "", "1", "Input", "", "", "int" },
                { "Sum", "", "", "", "1", "Output", "", "", "int" } };
            properties = new object[] { "Emit", "", "true", "true", "false", shell, dir, "Log", "false" };
            kernel.RunTest(emit, ref parameters, ref properties);
            Assert.True(ended.WaitOne(1500));
            // The extra 2 seconds pass the end of nap's sleep, so a late report from it would show
            // in ends.
            Thread.Sleep(2000);

            Assert.Equal(new[] { "Emit=21" }, ends);
        }

        [Fact]
        public void RunTest_MissingScript_CannotStart()
        {
            object parameters = Params();
            object properties = new object[] { "Calc", "", "true", "true", "false", "", "", "Script Log", "false" };
            // Assert.Throws needs the exact type Exception, not a subclass.
            var ex = Assert.Throws<Exception>(() =>
                new ScriptKernel().RunTest(Path.Combine(NewDir(), "none.sh"), ref parameters, ref properties));
            Assert.Equal("Test couldn't be started", ex.Message);
        }

        [Fact]
        public void ScriptOptionsDialog_ReturnsEditedParametersOnOk()
        {
            // The private grid and OK button are read by reflection. The Shown handler edits the
            // grid and clicks OK, so ShowDialog returns without a user.
            var dialog = new ScriptOptionsDialog(Params());
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var grid = (DataGridView)typeof(ScriptOptionsDialog).GetField("paramGrid", flags).GetValue(dialog);
            var ok = (Button)typeof(ScriptOptionsDialog).GetField("btnOk", flags).GetValue(dialog);
            dialog.Shown += (s, e) => { grid.Rows[1].Cells["Value"].Value = "9"; ok.PerformClick(); };

            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            var result = (object[,])dialog.Parameters;
            Assert.Equal(4, result.GetLength(1));
            // Column 1 is B. Row 0 holds its name, row 3 the value 9 set in the grid, and row 4 of
            // Sum's column reads Output.
            Assert.Equal("B", result[0, 1]);
            Assert.Equal("9", result[3, 1]);
            Assert.Equal("Output", result[4, 3]);
        }

        [Fact]
        public void ScriptOptionsDialog_RowTypedIntoTheNewRow_TakesTheDefaultTypes()
        {
            // With null the grid starts empty, so row 0 is the new-row line.
            var dialog = new ScriptOptionsDialog(null);
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var grid = (DataGridView)typeof(ScriptOptionsDialog).GetField("paramGrid", flags).GetValue(dialog);
            var ok = (Button)typeof(ScriptOptionsDialog).GetField("btnOk", flags).GetValue(dialog);
            dialog.Shown += (s, e) =>
            {
                // Each entry names a cell and the text to put in it. BeginEdit and EndEdit commit
                // the text through the editing control, as typing would.
                foreach (var typed in new[] { "Name=Text", "Value=5" })
                {
                    grid.CurrentCell = grid.Rows[0].Cells[typed.Split('=')[0]];
                    grid.BeginEdit(true);
                    grid.EditingControl.Text = typed.Split('=')[1];
                    grid.EndEdit();
                }
                ok.PerformClick();
            };

            Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            var result = (object[,])dialog.Parameters;
            // Only the name and value were typed; the type defaults to int and the IO type
            // defaults to Input.
            Assert.Equal(new object[] { "Text", "int", "5", "Input" }, new[] { result[0, 0], result[1, 0], result[3, 0], result[4, 0] });
        }
    }
}
