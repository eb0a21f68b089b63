/*
 * Exercises DotNetKernel directly on the sample assembly: listing its tests, running one and
 * reading the parameter block it returns, reading parameter metadata from attributes, driving the
 * options dialog with a timer, and forwarding debug text to kernel events. LoadedKernel makes a
 * kernel on a fresh environment and loads the assembly; Inputs builds the host's object[,] input
 * block; Run subscribes to OnTestDone, calls RunTest and blocks until that event arrives; Columns
 * turns a returned object[19,N] block into a lookup by parameter name. The exclusive-mode test
 * instead starts a separate host program and checks the lines it prints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RALNOZA.QTMDotNetKernel;
using RALNOZA.QTMDotNetKernel.Dialogs;
using RALNOZA.QTMDotNetKernelInterface.Environment;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part007
{
    /// <summary>
    /// The .NET kernel on the sample test assembly (tests/SampleTests).
    /// </summary>
    public class DotNetKernelTests
    {
        /// <summary>
        /// The sample assembly is expected beside this test assembly.
        /// </summary>
        static readonly string SampleDll = Path.Combine(
            Path.GetDirectoryName(new Uri(typeof(DotNetKernelTests).Assembly.CodeBase).LocalPath), "SampleTests.dll");
        const string Measure = "SampleTests.SampleTest.Measure";

        static DotNetKernel LoadedKernel()
        {
            // A fresh GUID names each environment, so every loaded kernel stands on its own.
            var kernel = new DotNetKernel(new QSPREnvironment(Guid.NewGuid().ToString()));
            string list = "";
            bool hide = false;
            Assert.True(kernel.LoadTestDLL(SampleDll, ref list, false, ref hide));
            return kernel;
        }

        // One row per parameter as the host sends it: name, value, LL, UL, count, IO, unit, desc, type, checked.
        static object[,] Inputs(params string[][] rows)
        {
            // Ten columns per parameter row, in the order listed above.
            var p = new object[rows.Length, 10];
            for (int i = 0; i < rows.Length; i++)
            {
                // Each input row is name, value, direction, type, as in { "voltage", "4", "Input",
                // "Double" }; limits, unit and description are left empty, the count is 1 and the
                // parameter is checked.
                object[] r = { rows[i][0], rows[i][1], "", "", 1, rows[i][2], "", "", rows[i][3], true };
                for (int c = 0; c < 10; c++) p[i, c] = r[c];
            }
            return p;
        }

        static Tuple<int, object> Run(DotNetKernel kernel, string test, object[,] inputs)
        {
            // The handler sets this event, and Run waits up to 20 seconds for it.
            var done = new ManualResetEvent(false);
            Tuple<int, object> result = null;
            string doneName = null;
            kernel.OnTestDone += (name, iResult, parameters) =>
            {
                doneName = name;
                result = Tuple.Create(iResult, parameters);
                done.Set();
            };
            object p = inputs;
            // The first property, "my test", is the name OnTestDone reports back, as asserted
            // below.
            object props = new object[] { "my test", "This PC", "False", false };
            // Parameters and properties are passed by reference as the host passes them.
            kernel.RunTest(SampleDll, test, ref p, ref props);
            Assert.True(done.WaitOne(20000));
            Assert.Equal("my test", doneName);
            // Item1 is the integer result; Item2 is the parameter block, or the exception when the
            // result is EXCEPTION.
            return result;
        }

        // Values of an object[19,N] parameter block by name (row 18), row 3 = value.
        static Dictionary<string, object[]> Columns(object block)
        {
            // One column per parameter, its name in row 18; all 19 rows of each column are copied.
            var a = (object[,])block;
            var d = new Dictionary<string, object[]>();
            for (int c = 0; c < a.GetLength(1); c++)
                d[(string)a[18, c]] = Enumerable.Range(0, 19).Select(r => a[r, c]).ToArray();
            return d;
        }

        [Fact]
        public void LoadTestDLLListsTestsThenNonTestsAndHideTests()
        {
            var kernel = new DotNetKernel(new QSPREnvironment("s1"));
            string list = "";
            bool hide = false;

            Assert.True(kernel.LoadTestDLL(SampleDll, ref list, false, ref hide));

            // TEST_SEP splits the list into two parts: first the test methods, then the other
            // methods such as Setup.
            string[] parts = list.Split(DotNetKernel.TEST_SEP);
            Assert.Equal(2, parts.Length);
            var tests = parts[0].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            // Sorted before comparing, since only the set of tests is asserted, not its order.
            Assert.Equal(new[] { "Check", "Measure", "Pick", "Sum", "Throw", "Verdict" }.Select(m => "SampleTests.SampleTest." + m), tests.OrderBy(t => t));
            Assert.Contains("SampleTests.SampleTest.Setup", parts[1].Split(','));
            Assert.True(hide);
        }

        [Fact]
        public void RunTestBringsOutputsReturnValueAndPass()
        {
            // A voltage of 4 gives doubled 8; ReturnValue 4 and Gain 1 come back though the host
            // sent neither.
            var r = Run(LoadedKernel(), Measure, Inputs(new[] { "voltage", "4", "Input", "Double" }, new[] { "doubled", "", "Output", "Double" }));

            Assert.Equal((int)TestResult.PASS, r.Item1);
            var cols = Columns(r.Item2);
            Assert.Equal("8", cols["doubled"][3]);
            Assert.Equal("4", cols["ReturnValue"][3]);
            Assert.Equal("1", cols["Gain"][3]);
        }

        [Fact]
        public void FailingReturnGivesFail()
        {
            var r = Run(LoadedKernel(), "SampleTests.SampleTest.Check", Inputs(new[] { "value", "0", "Input", "Int" }));

            Assert.Equal((int)TestResult.FAIL, r.Item1);
        }

        [Fact]
        public void ResultTextFailedGivesFailThoughTheFailPatternDoesNotMatch()
        {
            // The text FAILED makes the result a fail by itself.
            var r = Run(LoadedKernel(), "SampleTests.SampleTest.Verdict", Inputs(new[] { "text", "FAILED", "Input", "String" }));

            Assert.Equal((int)TestResult.FAIL, r.Item1);
        }

        [Fact]
        public void ThrowingTestGivesExceptionWithItsException()
        {
            var r = Run(LoadedKernel(), "SampleTests.SampleTest.Throw", Inputs());

            Assert.Equal((int)TestResult.EXCEPTION, r.Item1);
            // The kernel's exception wraps the exception the test threw as its InnerException.
            var inner = Assert.IsType<InvalidOperationException>(((Exception)r.Item2).InnerException);
            Assert.Equal("Sample failure", inner.Message);

            // An argument that cannot be read is an exception too, not a run with a default value.
            // The result carries the parse error itself, for an argument and for an input property.
            foreach (var input in new[] { new[] { "voltage", "four", "Input", "Double" }, new[] { "Gain", "abc", "Input", "Int" } })
            {
                var unread = Run(LoadedKernel(), Measure, Inputs(input));
                Assert.Equal((int)TestResult.EXCEPTION, unread.Item1);
                Assert.IsType<FormatException>(unread.Item2);
            }
        }

        [Fact]
        public void ExclusiveModeLoadsAndRunsTheTestInADomainOfItsOwn()
        {
            // The kernel makes a domain per assembly only from the default AppDomain, which dotnet test
            // does not give (and there the default domain's base is the SDK's test host folder):
            // the small host program SampleHost does what a program does.
            string host = Path.Combine(Path.GetDirectoryName(SampleDll), "SampleHost.exe");
            // SampleHost runs under mono with the assembly path, the test name and one input given
            // as name=value.
            var start = new ProcessStartInfo("mono", "\"" + host + "\" \"" + SampleDll + "\" " + Measure + " voltage=3")
            { UseShellExecute = false, RedirectStandardOutput = true };
            string[] lines;
            using (var p = Process.Start(start))
            {
                // Lines are trimmed so line-ending characters do not affect the comparisons.
                lines = p.StandardOutput.ReadToEnd().Split('\n').Select(l => l.Trim()).ToArray();
                p.WaitForExit();
            }

            // The first two lines must come in this order: the domain made for the assembly, then
            // the result.
            Assert.Equal(new[] { "DOMAIN " + SampleDll, "RESULT 1" }, lines.Take(2));
            Assert.Contains("PARAM doubled=6", lines);
            Assert.Contains("UNLOADED True", lines);
        }

        [Fact]
        public void ParamInfoDescriptionAndErrorCodeComeFromTheAttributes()
        {
            var kernel = LoadedKernel();
            object info = null;

            // info comes back as an object[] holding the argument block at index 0 and the custom
            // property block at index 1.
            kernel.GetAllParamInfo(SampleDll, Measure, ref info);

            var all = (object[])info;
            var args = (object[,])all[0];
            // Arguments keep their declared order: voltage, then doubled.
            Assert.Equal(new object[] { "voltage", "doubled" }, new[] { args[18, 0], args[18, 1] });
            var voltage = Columns(args)["voltage"];
            // Rows 3, 5, 6 and 7 of voltage, all taken from its attributes.
            Assert.Equal(new object[] { "5", "10", "0", "V" }, new[] { voltage[3], voltage[5], voltage[6], voltage[7] });
            var custom = Columns(all[1]);
            Assert.Equal("Gain applied by Measure", custom["Gain"][8]);
            Assert.Equal("20", custom["ReturnValue"][5]);
            Assert.Equal("Measures a voltage", kernel.GetTestDescription(SampleDll, Measure));
            Assert.Equal("E100", kernel.GetTestErrorCode(SampleDll, Measure));
            Assert.True(kernel.GetTestCaseProperties(SampleDll, Measure).canAddToTestPlan);
            // A method without an error-code attribute gives an empty string.
            Assert.Equal("", kernel.GetTestErrorCode(SampleDll, "SampleTests.SampleTest.Nothing"));

            // An enum argument whose underlying type is byte offers its names and values.
            object pick = null;
            kernel.GetAllParamInfo(SampleDll, "SampleTests.SampleTest.Pick", ref pick);
            // Row 9 lists each enum name with its value as Name=value, joined by semicolons.
            Assert.Equal("Low=1;High=2", Columns(((object[])pick)[0])["range"][9]);
        }

        [Fact]
        public void OptionsDialogReturnsTheChosenMethods()
        {
            var kernel = new DotNetKernel(new QSPREnvironment("s2"));
            var chosen = new Hashtable();
            Exception failure = null;
            // Options blocks while its dialog is open, so this timer, started beforehand, works
            // the form from its Tick every 200 ms until the form appears.
            var timer = new System.Windows.Forms.Timer { Interval = 200 };
            timer.Tick += (s, e) =>
            {
                var form = Application.OpenForms.OfType<DotNetTestSelectionUI>().FirstOrDefault();
                if (form == null) return;
                timer.Stop();
                try
                {
                    var classes = (TreeView)form.Controls.Find("treeClasses", true)[0];
                    var tests = (TreeView)form.Controls.Find("treeTests", true)[0];
                    // Adding the non-test method Setup to the tests, as a double-click, a drop or "Add Method" does.
                    var setup = classes.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "SampleTests.SampleTest")
                        .Nodes["SampleTests.SampleTest.Setup"];
                    // The private AddNewTest is called by reflection with the Setup node, as the
                    // UI would call it.
                    typeof(DotNetTestSelectionUI).GetMethod("AddNewTest", System.Reflection.BindingFlags.NonPublic |
                        System.Reflection.BindingFlags.Instance).Invoke(form, new object[] { setup });
                    // Unchecking the property Gain (checked by its attribute) of Measure.
                    tests.SelectedNode = tests.Nodes[Measure];
                    var inputs = (TreeView)form.Controls.Find("treeInputProperties", true)[0];
                    inputs.Nodes.Cast<TreeNode>().Single(n => n.Text == "Gain").Checked = false;
                    ((Button)form.Controls.Find("btnOk", true)[0]).PerformClick();
                }
                catch (Exception ex)
                {
                    // An exception inside Tick is kept and asserted only after Options returns.
                    failure = ex;
                }
                finally
                {
                    // The form is closed in every case, so Options always returns.
                    form.Close();
                }
            };
            timer.Start();

            bool ok = kernel.Options(SampleDll, ref chosen, false);

            Assert.Null(failure);
            Assert.True(ok);
            // Setup now appears among the chosen methods next to the six tests.
            Assert.Equal(new[] { "Check", "Measure", "Pick", "Setup", "Sum", "Throw", "Verdict" }.Select(m => "SampleTests.SampleTest." + m),
                chosen.Keys.Cast<string>().OrderBy(k => k));
            // Row 12 of Gain holds its checked flag, now false.
            Assert.Equal(false, Columns(chosen[Measure])["Gain"][12]);
        }

        [Fact]
        public void DebugMessagesOfATestReachTheKernelEvents()
        {
            var env = new QSPREnvironment("s3");
            var kernel = new DotNetKernel(env);
            string list = "";
            bool hide = false;
            kernel.LoadTestDLL(SampleDll, ref list, false, ref hide);
            var texts = new List<string>();
            // Each line of text is recorded as window:text.
            kernel.OnTextOut += (window, text, level) => { lock (texts) texts.Add(window + ":" + text); };
            string cleared = null;
            kernel.OnClearDebugMsg += window => cleared = window;

            Run(kernel, Measure, Inputs(new[] { "voltage", "2", "Input", "Double" }));
            // Clearing through the environment must raise the kernel's OnClearDebugMsg with the
            // window name.
            env.DebugMessage.ClearDebugMsg("Sample");

            // Measure writes its voltage to the window Sample, so a voltage of 2 gives "Measure
            // 2".
            Assert.Contains("Sample:Measure 2", texts);
            Assert.Equal("Sample", cleared);
        }
    }
}
