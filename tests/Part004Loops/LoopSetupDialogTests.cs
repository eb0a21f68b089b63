/*
 * Builds a root holding a folder "Loop" with two .NET tests and opens LoopSetup on it, either
 * non-modally or as a modal dialog. The tests reach the form's private controls by reflection and
 * fill and click them, then check the LoopScenarioValues stored on the folder. Dialogs that open
 * modally from it are filled by WinForms timers that fire inside their modal loops. Message boxes
 * are suppressed, so their texts are read back from the suppressed-messages log.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml.Serialization;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Tests.DotNet;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Loops
{
    /// <summary>
    /// Loop tests rely on suppressed message boxes (a global switch another part's tests turn off), so they run alone.
    /// </summary>
    [CollectionDefinition("Part004Loops", DisableParallelization = true)]
    public class Part004LoopsCollection
    {
    }

    /// <summary>
    /// The Loop Setup dialog opened on a folder (Measure: voltage, table; Check: value) and driven through its own controls.
    /// Messages are suppressed, so the dialog's texts are read from the suppressed-messages log.
    /// </summary>
    [Collection("Part004Loops")]
    public class LoopSetupDialogTests
    {
        readonly RootTest root = new RootTest("Unit");
        readonly FolderTest folder = new FolderTest("Loop");
        LoopSetup form;

        public LoopSetupDialogTests()
        {
            // Puts the suppressed-messages log in the temp directory, where SuppressedMessages
            // reads it.
            TraceMessage.TraceDirectory = Path.GetTempPath();
            GlobalStatus.SuppressAllMessagesMode = true;
            var measure = new DotNetTest("SampleTests.dll", "SampleTests.SampleTest.Measure", null);
            measure.Properties.Parameters.Add(new ParameterCls { Name = "voltage", DataType = DataType.DOUBLE, Type = IOType.INPUT, Value = "5" });
            measure.Properties.Parameters.Add(new ParameterCls { Name = "table", DataType = DataType.DataTable, Type = IOType.INPUT, Value = "" });
            var check = new DotNetTest("SampleTests.dll", "SampleTests.SampleTest.Check", null);
            check.Properties.Parameters.Add(new ParameterCls { Name = "value", DataType = DataType.INT, Type = IOType.INPUT, Value = "1" });
            folder.Add(measure);
            folder.Add(check);
            root.Add(folder);
            // The dialog reads global variables from this scheduler's environment, as the
            // LoopCountFromGV test shows.
            root.Scheduler = new Scheduler();
            root.CreateParent(null);
        }

        void Open()
        {
            // Show is non-modal, so it returns at once and the test drives the controls on this
            // same thread.
            form = new LoopSetup { LoopFolder = folder };
            form.Show();
        }

        /// <summary>
        /// GetField returns null for a name the type lacks, so a wrong field name ends in a
        /// NullReferenceException.
        /// </summary>
        static T Field<T>(object owner, string name) => (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        T Get<T>(string name) => Field<T>(form, name);
        LoopScenarioValues Edited => Get<LoopScenarioValues>("loopScenario");
        LoopScenarioValues Stored => folder.FolderProperties.Scenarios;

        /// <summary>
        /// Depth-first search that returns the first node with the exact text, or null if none has
        /// it.
        /// </summary>
        static TreeNode Node(TreeNodeCollection nodes, string text) =>
            nodes.Cast<TreeNode>().Select(n => n.Text == text ? n : Node(n.Nodes, text)).FirstOrDefault(n => n != null);

        /// <summary>Selects the test and parameter, fills the value box of the loop type and presses INPUT.</summary>
        void Add(string test, string param, string radio, string box, string text, string name)
        {
            Select(test, param);
            Add(radio, box, text, name);
        }

        void Select(string test, string param)
        {
            Get<TreeView>("treeTest").SelectedNode = Node(Get<TreeView>("treeTest").Nodes, test);
            Get<TreeView>("treeParam").SelectedNode = Node(Get<TreeView>("treeParam").Nodes, param);
        }

        void Add(string radio, string box, string text, string name)
        {
            Get<RadioButton>(radio).Checked = true;
            Get<Control>(box).Text = text;
            Get<TextBox>("txtLoopName").Text = name;
            Get<Button>("btnInputChange").PerformClick();
        }

        void Ok()
        {
            Get<Button>("btnOK").PerformClick();
            // A hidden form confirms that OK accepted the entries.
            Assert.False(form.Visible);
        }

        static string SuppressedMessages()
        {
            // No log file exists until a message has been suppressed, so an empty string stands
            // for no messages.
            if (TraceMessage.SuppressedMsgLogFile == null) return "";
            // FileShare.ReadWrite lets the file be read while the trace writer still holds it
            // open.
            using (var reader = new StreamReader(new FileStream(TraceMessage.SuppressedMsgLogFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                return reader.ReadToEnd();
        }

        [Fact]
        public void LoopsBreakConditionAndDontRunRow_AreStoredOnOk_AndKeptWithTheTree()
        {
            Open();
            // A start,stop,step of "1,3,1" gives 1,2,3, as the assertions expect.
            Add("Measure", "voltage", "radioSSS", "textSSS", "1,3,1", "Volt");
            // Both loops have three values, so the grid has three rows.
            Add("Check", "value", "radioList", "textList", "1,0,1", "Val");
            var grid = Get<DataGridView>("dataGridLoop");
            // Only the middle row gets a don't-run condition, which is stored as ",Volt=2,".
            grid.Rows[1].Cells[LoopSetup.DON_T_RUN_CONDITION_INDEX].Value = "Volt=2";
            grid.CurrentCell = grid.Rows[0].Cells[5];
            var menu = Get<ContextMenuStrip>("contextMenuStrip1");
            // OnItemClicked is protected; invoking it raises ItemClicked as a real click would.
            // The assertions expect Val's test name to become ALL_TESTS as a result.
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(Get<ToolStripMenuItem>("applyToAllTestsToolStripMenuItem")) });
            // The break condition dialog is modal: a timer fills it in once it is open.
            var timer = new Timer { Interval = 100 };
            // The tick runs on this thread inside the modal loop, and it stops at the first tick
            // that finds the dialog, so the dialog is filled only once.
            timer.Tick += (o, e) =>
            {
                var dialog = Application.OpenForms.OfType<ScenarioConditionDialog>().FirstOrDefault();
                if (dialog == null) return;
                timer.Stop();
                try
                {
                    // The steps add a condition "Result of Check is Failed", save it, make it
                    // active and confirm.
                    Field<Button>(dialog, "btnNewCondition").PerformClick();
                    var tests = Field<TreeView>(dialog, "ultraTreeView");
                    tests.SelectedNode = Node(tests.Nodes, "Check");
                    var condition = Field<Control>(dialog, "createCondition");
                    Field<ComboBox>(condition, "cmbSelection").SelectedValue = "TestResult";
                    Field<RadioButton>(condition, "radioButtonFailed").Checked = true;
                    Field<Button>(dialog, "btnSaveCondition").PerformClick();
                    Field<CheckBox>(dialog, "chkConditionActive").Checked = true;
                    Field<Button>(dialog, "btnOK").PerformClick();
                }
                finally
                {
                    // The dialog is closed if a step threw, so the modal call returns and the test
                    // can end.
                    if (dialog.Visible)
                        dialog.Close();
                }
            };
            timer.Start();
            // PerformClick returns only after the modal break-condition dialog has closed.
            Get<Button>("btnBreakCondition").PerformClick();
            Ok();

            var serializer = new XmlSerializer(typeof(RootTest));
            var text = new StringWriter();
            serializer.Serialize(text, root);
            // The same checks run on the stored scenarios and on a copy that has been through XML.
            var loops = ((FolderTest)((RootTest)serializer.Deserialize(new StringReader(text.ToString()))).TestList[0]).FolderProperties.Scenarios;
            foreach (var scenarios in new[] { Stored, loops })
            {
                var volt = (LoopCondition)scenarios.LoopConditions[0];
                var val = (LoopCondition)scenarios.LoopConditions[1];
                Assert.Equal(new object[] { "Volt", LoopTypes.STARTSTOPSTEP, "Measure", "voltage", "1,2,3" }, new object[] { volt.LoopName, volt.LoopType, volt.TestName, volt.ParamName, volt.LoopValuesAsString });
                Assert.Equal(new object[] { "Val", LoopTypes.LIST, LoopSetup.ALL_TESTS, "value", "1,0,1" }, new object[] { val.LoopName, val.LoopType, val.TestName, val.ParamName, val.LoopValuesAsString });
                Assert.Equal("True,True,True", scenarios.ConditionCheckAsString);
                Assert.Equal(",Volt=2,", scenarios.DontRunConditionAsString);
                Assert.True(scenarios.Condition.Enabled);
                Assert.Equal("C1", scenarios.Condition.Expression);
                Assert.Equal(ConditionType.TestResult, scenarios.Condition.Conditions.Single().TestConditionType);
            }
            Assert.Equal("Result of Check is Failed", Stored.Condition.Conditions.Single().ConditionString);
        }

        [Theory]
        [InlineData("btnOK", DialogResult.OK, 0)]
        [InlineData("btnCancel", DialogResult.Cancel, 1)]
        public void OkOrCancelOnTheModalDialogWithChanges_WarnsOfUnsavedInformationOnlyOnCancel_Once(string button, DialogResult result, int warnings)
        {
            // Controls are driven from Shown, because ShowDialog blocks until a button closes the
            // form.
            form = new LoopSetup { LoopFolder = folder };
            form.Shown += (s, e) =>
            {
                Add("Measure", "voltage", "radioSSS", "textSSS", "1,3,1", "Volt");
                Get<Button>(button).PerformClick();
            };
            // Only log text written after this snapshot is counted, so earlier tests' messages do
            // not count.
            string before = SuppressedMessages();

            Assert.Equal(result, form.ShowDialog());
            Assert.Equal(warnings, Regex.Matches(SuppressedMessages().Substring(before.Length), "All unsaved information will be lost").Count);
        }

        [Fact]
        public void LoopCountFromGV_PicksAVariableOfTheScheduler()
        {
            root.Scheduler.Env.GlobalVariable.SetGlobalVariable("LoopTimes", "3");
            Open();
            Get<CheckBox>("chkLoopCountFromGV").Checked = true;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (o, e) =>
            {
                var dialog = Application.OpenForms.OfType<QTMGlobalVariablesDialog>().FirstOrDefault();
                if (dialog == null) return;
                timer.Stop();
                Field<ListBox>(dialog, "listGlobalVariables").SelectedItem = "LoopTimes";
                Field<Button>(dialog, "btnOk").PerformClick();
            };
            timer.Start();
            // This opens the variable dialog modally; the timer selects LoopTimes and confirms.
            Get<Button>("btnSelectCountGV").PerformClick();
            Assert.Equal("LoopTimes", Get<ComboBox>("cmbLoopCount").Text);
        }

        [Fact]
        public void EmptyName_StepOfZero_AndBad2DIndex_AreRefusedWithTheDialogsMessages()
        {
            Open();
            // The attempt is refused because the name is empty; the next is refused for a step of
            // 0.
            Add("Measure", "voltage", "radioSSS", "textSSS", "1,3,1", "");
            Add("Measure", "voltage", "radioSSS", "textSSS", "1,3,0", "Volt");
            // "x" is not a row,col index, so adding the DataTable parameter is refused.
            Get<TextBox>("txt2DArrayIndex").Text = "x";
            Add("Measure", "table", "radioList", "textList", "1,2", "Table");

            // None of the three attempts stored a loop.
            Assert.Equal(0, Edited.Count);
            string log = SuppressedMessages();
            Assert.Contains("Loop name cannot be empty.", log);
            Assert.Contains("Step Cannot be Zero(0)", log);
            Assert.Contains("Array index should be in the format row,col", log);
        }

        [Fact]
        public void CountTimeFileAndSequenceLoops_AreStored()
        {
            Open();
            Get<RadioButton>("radioCount").Checked = true;
            Get<ComboBox>("cmbLoopCount").Text = "4";
            Get<TextBox>("txtLoopName").Text = "Times";
            // OK alone stores a count loop; INPUT is never pressed.
            Ok();
            Assert.Equal("4", ((LoopCondition)Stored.LoopConditions.Cast<LoopCondition>().Single(l => l.LoopType == LoopTypes.BYCOUNT)).OriginalValue);

            // Clearing the stored scenarios lets each later Open start empty, so Single finds the
            // one new loop.
            folder.FolderProperties.Scenarios = null;
            Open();
            Get<RadioButton>("radioTime").Checked = true;
            Get<NumericUpDown>("numericUpDownTime").Value = 2;
            // The assertion expects this choice to store "Seconds" as LoopDetails.
            Get<RadioButton>("radioButton5").Checked = true;
            Get<TextBox>("txtLoopName").Text = "Secs";
            Ok();
            var time = Stored.LoopConditions.Cast<LoopCondition>().Single();
            Assert.Equal(new[] { "BYTIME", "2", "Seconds" }, new[] { time.LoopType.ToString(), time.OriginalValue, time.LoopDetails });

            folder.FolderProperties.Scenarios = null;
            string dir = Path.Combine(Path.GetTempPath(), "part004loops_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            File.WriteAllText(Path.Combine(dir, "volts.csv"), "Name,Volt\na,2\nb,8\n");
            // The relative name "volts.csv" is expected to resolve next to this tree file.
            root.Scheduler.GlobalStatus.TreeName = Path.Combine(dir, "tree.xtt");
            Open();
            Select("Measure", "voltage");
            Get<RadioButton>("radioList").Checked = true;
            Get<CheckBox>("chkListFromFile").Checked = true;
            Get<TextBox>("txtFilename").Text = "volts.csv";
            var columns = Get<ComboBox>("cmbFileColumnName");
            // OnDropDown is protected; raising it lets the column "Volt" be selected.
            typeof(ComboBox).GetMethod("OnDropDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(columns, new object[] { EventArgs.Empty });
            columns.SelectedItem = "Volt";
            // The list box stays empty because the values come from the file's Volt column: 2 and
            // 8.
            Add("radioList", "textList", "", "Volt");
            Ok();
            var file = Stored.LoopConditions.Cast<LoopCondition>().Single();
            Assert.Equal(new[] { "2,8", "Comma@#$%volts.csv@#$%Volt@#$%False" }, new[] { file.LoopValuesAsString, file.LoopDetails });

            folder.FolderProperties.Scenarios = null;
            Open();
            Get<RadioButton>("radioSequence").Checked = true;
            Node(Get<TreeView>("treeTest").Nodes, "Measure").Checked = true;
            Node(Get<TreeView>("treeTest").Nodes, "Check").Checked = true;
            // With both tests checked, permutation yields the two orders "0_1" and "1_0".
            Get<Button>("btnGenPermutations").PerformClick();
            Ok();
            var sequence = Stored.LoopConditions.Cast<LoopCondition>().Single();
            Assert.Equal(new[] { "BYSEQUENCE", "Measure_;_Check", "0_1,1_0" }, new[] { sequence.LoopType.ToString(), sequence.TestName, sequence.LoopValuesAsString });
        }
    }
}
