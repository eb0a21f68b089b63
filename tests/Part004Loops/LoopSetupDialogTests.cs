using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Tests.DotNet;
using Xunit;

namespace Tests.Part004Loops
{
    /// <summary>
    /// The Loop Setup dialog, opened on a folder and driven through its own controls (under Xvfb).
    /// </summary>
    public class LoopSetupDialogTests
    {
        static readonly string Bin = Path.GetDirectoryName(new Uri(typeof(LoopSetupDialogTests).Assembly.CodeBase).LocalPath);

        class Dialog
        {
            public readonly LoopSetup Form;
            public readonly FolderTest Folder = new FolderTest("Loop");
            public readonly RootTest Root = new RootTest("Unit");

            public Dialog()
            {
                TraceMessage.TraceDirectory = Path.GetTempPath();
                GlobalStatus.SuppressAllMessagesMode = true;
                string dll = Path.Combine(Bin, "SampleTests.dll");
                var measure = new DotNetTest(dll, "SampleTests.SampleTest.Measure", null);
                measure.Properties.Parameters.Add(new ParameterCls { Name = "voltage", DataType = DataType.DOUBLE, Type = IOType.INPUT, Value = "5" });
                measure.Properties.Parameters.Add(new ParameterCls { Name = "table", DataType = DataType.DataTable, Type = IOType.INPUT, Value = "" });
                var check = new DotNetTest(dll, "SampleTests.SampleTest.Check", null);
                check.Properties.Parameters.Add(new ParameterCls { Name = "value", DataType = DataType.INT, Type = IOType.INPUT, Value = "1" });
                Folder.Add(measure);
                Folder.Add(check);
                Root.Add(Folder);
                Root.Scheduler = new Scheduler();
                Root.CreateParent(null);
                Form = new LoopSetup { LoopFolder = Folder };
                Form.Show();
                Application.DoEvents();
            }

            public T Get<T>(string name) => (T)typeof(LoopSetup).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);

            public void Select(string test, string param)
            {
                var tree = Get<TreeView>("treeTest");
                tree.SelectedNode = Find(tree.Nodes, test);
                var pt = Get<TreeView>("treeParam");
                pt.SelectedNode = pt.Nodes.Cast<TreeNode>().First(n => n.Text == param);
            }

            static TreeNode Find(TreeNodeCollection nodes, string text)
            {
                foreach (TreeNode n in nodes)
                {
                    if (n.Text == text) return n;
                    var f = Find(n.Nodes, text);
                    if (f != null) return f;
                }
                return null;
            }
        }

        static string Log() => TraceMessage.SuppressedMsgLogFile == null ? "" : ReadShared(TraceMessage.SuppressedMsgLogFile);
        static string ReadShared(string f) { using (var r = new StreamReader(new FileStream(f, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))) return r.ReadToEnd(); }
        static void Dump(string what, LoopScenarioValues s)
        {
            Console.Error.WriteLine(what + ": " + (s == null ? "null" : string.Join(" | ", s.LoopConditions.Cast<LoopCondition>().Select(l => l.LoopName + " " + l.LoopType + " " + l.LoopOnType + " " + l.TestName + "/" + l.ParamName + " [" + l.LoopValuesAsString + "] det=" + l.LoopDetails + " 2d=" + l.Array2DIndex))
                + " rows=" + s.ConditionCheckAsString + " dontrun=" + s.DontRunConditionAsString + " cond=" + (s.Condition == null ? "none" : s.Condition.Expression + "/" + s.Condition.Enabled + "/" + s.Condition.Conditions.Count)));
        }
        void Add(Dialog d, string radio, string box, string text, string name)
        {
            d.Get<RadioButton>(radio).Checked = true;
            if (box != null) d.Get<Control>(box).Text = text;
            d.Get<TextBox>("txtLoopName").Text = name;
            d.Get<Button>("btnInputChange").PerformClick();
        }

        [Fact]
        public void Explore()
        {
            var d = new Dialog();
            d.Select("Measure", "voltage");
            Add(d, "radioSSS", "textSSS", "1,3,1", "");
            Console.Error.WriteLine("empty name log: " + Log().Contains("Loop name cannot be empty."));
            Add(d, "radioSSS", "textSSS", "1,3,0", "Volt");
            Console.Error.WriteLine("step0 log: " + Log());
            Dump("after refusals", d.Get<LoopScenarioValues>("loopScenario"));
            Add(d, "radioSSS", "textSSS", "1,3,1", "Volt");
            d.Select("Check", "value");
            Add(d, "radioList", "textList", "1,0,1", "Val");
            d.Select("Measure", "table");
            d.Get<TextBox>("txt2DArrayIndex").Text = "x";
            Add(d, "radioList", "textList", "1,2,3", "Tab");
            Dump("in dialog", d.Get<LoopScenarioValues>("loopScenario"));
            var grid = d.Get<DataGridView>("dataGridLoop");
            grid.Rows[1].Cells[2].Value = "Skip=1";
            grid.CurrentCell = grid.Rows[0].Cells[5];
            Console.Error.WriteLine("currentCol=" + d.Get<DataGridViewColumn>("currentCol")?.Name);
            var item = d.Get<ToolStripMenuItem>("applyToAllTestsToolStripMenuItem");
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(d.Get<ContextMenuStrip>("contextMenuStrip1"), new object[] { new ToolStripItemClickedEventArgs(item) });
            Dump("after apply all", d.Get<LoopScenarioValues>("loopScenario"));
            d.Get<Button>("btnOK").PerformClick();
            Application.DoEvents();
            Dump("stored", d.Folder.FolderProperties.Scenarios);
            Console.Error.WriteLine("visible after OK: " + d.Form.Visible);
            Console.Error.WriteLine("log: " + Log());
        }

        [Fact]
        public void ExploreCountTimeFileSeq()
        {
            var d = new Dialog();
            d.Get<RadioButton>("radioCount").Checked = true;
            d.Get<ComboBox>("cmbLoopCount").Text = "4";
            d.Get<TextBox>("txtLoopName").Text = "Times";
            d.Get<Button>("btnOK").PerformClick();
            Application.DoEvents();
            Dump("count stored", d.Folder.FolderProperties.Scenarios);

            d = new Dialog();
            d.Get<RadioButton>("radioTime").Checked = true;
            d.Get<NumericUpDown>("numericUpDownTime").Value = 2;
            d.Get<RadioButton>("radioButton5").Checked = true;
            d.Get<TextBox>("txtLoopName").Text = "Secs";
            d.Get<Button>("btnOK").PerformClick();
            Application.DoEvents();
            Dump("time stored", d.Folder.FolderProperties.Scenarios);

            d = new Dialog();
            string dir = Path.Combine(Path.GetTempPath(), "part004loops_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "volts.csv"), "Name,Volt\na,2\nb,8\n");
            d.Root.Scheduler.GlobalStatus.TreeName = Path.Combine(dir, "tree.xtt");
            d.Select("Measure", "voltage");
            d.Get<RadioButton>("radioList").Checked = true;
            d.Get<CheckBox>("chkListFromFile").Checked = true;
            d.Get<TextBox>("txtFilename").Text = "volts.csv";
            var cols = d.Get<ComboBox>("cmbFileColumnName");
            typeof(ComboBox).GetMethod("OnDropDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(cols, new object[] { EventArgs.Empty });
            Console.Error.WriteLine("columns: " + string.Join(",", cols.Items.Cast<object>()));
            cols.SelectedItem = "Volt";
            d.Get<TextBox>("txtLoopName").Text = "Volt";
            d.Get<Button>("btnInputChange").PerformClick();
            d.Get<Button>("btnOK").PerformClick();
            Application.DoEvents();
            Dump("file stored", d.Folder.FolderProperties.Scenarios);

            d = new Dialog();
            d.Get<RadioButton>("radioSequence").Checked = true;
            var tree = d.Get<TreeView>("treeTest");
            foreach (TreeNode n in tree.Nodes.Cast<TreeNode>().SelectMany(n => n.Nodes.Cast<TreeNode>()))
                n.Checked = true;
            d.Get<Button>("btnGenPermutations").PerformClick();
            d.Get<Button>("btnOK").PerformClick();
            Application.DoEvents();
            Dump("sequence stored", d.Folder.FolderProperties.Scenarios);
            Console.Error.WriteLine("log: " + Log());
        }

        [Fact]
        public void ExploreBreak()
        {
            var d = new Dialog();
            d.Select("Check", "value");
            Add(d, "radioList", "textList", "1,0,1", "Val");
            var timer = new Timer { Interval = 200 };
            timer.Tick += (o, e) =>
            {
                var f = Application.OpenForms.OfType<ScenarioConditionDialog>().FirstOrDefault();
                if (f == null) return;
                timer.Stop();
                try
                {
                    T G<T>(object owner, string n) => (T)owner.GetType().GetField(n, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
                    G<Button>(f, "btnNewCondition").PerformClick();
                    var tv = G<TreeView>(f, "ultraTreeView");
                    TreeNode find(TreeNodeCollection ns) { foreach (TreeNode n in ns) { if (n.Text == "Check") return n; var r = find(n.Nodes); if (r != null) return r; } return null; }
                    tv.SelectedNode = find(tv.Nodes);
                    var uc = G<Control>(f, "createCondition");
                    G<ComboBox>(uc, "cmbSelection").SelectedValue = "TestResult";
                    G<RadioButton>(uc, "radioButtonFailed").Checked = true;
                    G<Button>(f, "btnSaveCondition").PerformClick();
                    G<CheckBox>(f, "chkConditionActive").Checked = true;
                    G<Button>(f, "btnOK").PerformClick();
                    Console.Error.WriteLine("break dialog result " + f.DialogResult);
                }
                catch (Exception ex) { Console.Error.WriteLine("drive: " + ex); f.Close(); }
            };
            timer.Start();
            d.Get<Button>("btnBreakCondition").PerformClick();
            Dump("with break", d.Get<LoopScenarioValues>("loopScenario"));
            var c = d.Get<LoopScenarioValues>("loopScenario").Condition;
            if (c != null) foreach (var x in c.Conditions) Console.Error.WriteLine(x.ConditionString + " valid=" + x.IsValid);
            d.Get<Button>("btnOK").PerformClick();
            Application.DoEvents();
            Dump("stored", d.Folder.FolderProperties.Scenarios);
            var xs = new System.Xml.Serialization.XmlSerializer(typeof(RootTest));
            var w = new StringWriter(); xs.Serialize(w, d.Root);
            var back = (RootTest)xs.Deserialize(new StringReader(w.ToString()));
            Dump("reloaded", ((FolderTest)back.TestList[0]).FolderProperties.Scenarios);
            Console.Error.WriteLine("log: " + Log());
        }
    }
}
