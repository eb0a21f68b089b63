/*
 * Drives the pre- and post-condition editor dialogs through their named controls and checks the
 * condition objects they store on a test's properties. One case then runs the tree to see the
 * branch taken. Each dialog fact builds a small tree of scripts and joins its root to the run's
 * scheduler. Inside Ui.Drive it opens the property editor with EditorHost.Edit and clicks through
 * the dialog. The last fact checks the formula builder's expression syntax without opening any
 * dialog.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Conditions
{
    /// <summary>
    /// This class shares a collection with EditorTests, so xUnit runs their UI tests one after
    /// another, never at the same time.
    /// </summary>
    [Collection("Part004Conditions UI")]
    public class DialogTests
    {
        [Fact]
        public void PreConditionDialogEditsAConditionOnAnEarlierTestsResult()
        {
            var run = new TreeRun();
            var root = new RootTest("Unit");
            var first = run.Script("First", "echo run");
            var second = run.Script("Second", "echo run");
            root.Add(first); root.Add(second);
            root.Scheduler = run.Scheduler;
            object result = null;

            // The first action opens the editor starting from "False" and keeps its return value.
            // The second action works the PreConditionDialog it is given.
            Ui.Drive<PreConditionDialog>(() => result = new EditorHost(second.Properties, "PreConditionEnabled").Edit("False"), dlg =>
            {
                Ui.Click(dlg, "btnNewCondition");
                var tree = Ui.Find<TreeView>(dlg, "ultraTreeView");
                // The test nodes sit under the tree's first node, shown by script name with ".sh",
                // as in "First.sh".
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "First.sh");
                Ui.Find<RadioButton>(dlg, "radioButtonPassed").Checked = true;
                Ui.Click(dlg, "btnSaveCondition");
                Ui.Click(dlg, "btnOK");
            });

            // With one condition saved, the editor returns "True". The condition is named C1, and
            // that name alone becomes the expression.
            Assert.Equal("True", result);
            var mgr = second.Properties.PreCondition;
            Assert.Equal("C1", mgr.Expression);
            var condition = (TestPreCondition)mgr.Conditions.Single();
            Assert.Equal(ConditionType.TestResult, condition.TestConditionType);
            // The Passed radio button is stored as TestResult.Passed. The condition points to
            // First by its index, not by its name.
            Assert.Equal(TestResult.Passed, condition.Result);
            Assert.Equal(first.Index, condition.TestIndex);
            Assert.Equal("Result of First.sh is Passed", condition.ConditionString);
        }

        [Fact]
        public void PostConditionDialogSetsABranchByNameOnAGlobalVariable_AndTheRunBranches()
        {
            // A fresh name each run keeps this variable apart from the other global variables in
            // the same process.
            string mode = "MODE_" + Guid.NewGuid().ToString("N");
            QTMGlobalVariable.SetGlobalVariable(mode, "fast");
            var run = new TreeRun();
            var root = new RootTest("Unit");
            var a = run.Script("A", "echo run");
            var b = run.Script("B", "echo run");
            var c = run.Script("C", "echo run");
            root.Add(a); root.Add(b); root.Add(c);
            root.Scheduler = run.Scheduler;
            object result = null;

            Ui.Drive<PostConditionDialog>(() => result = new EditorHost(a.Properties, "PostConditionAction").Edit("None"), dlg =>
            {
                Ui.Click(dlg, "btnNewCondition");
                Ui.Find<ComboBox>(dlg, "cmbSelection").SelectedValue = "GlobalVariables";
                var gvTree = Ui.Find<TreeView>(dlg, "ultraTreeGV");
                // The variable's node is looked up by its name as the key.
                gvTree.SelectedNode = gvTree.Nodes[mode];
                // The compare value is "FAST" while the variable holds "fast". The run below is
                // still expected to branch.
                Ui.Find<TextBox>(dlg, "txtGlobalValue").Text = "FAST";
                Ui.Click(dlg, "btnSaveCondition");
                Ui.Find<ComboBox>(dlg, "ultraComboPostCondition").SelectedValue = "Branch";
                Ui.Find<CheckBox>(dlg, "chkBoxBranchByName").Checked = true;
                // Branching by name uses the target's shown name, C.sh.
                Ui.Find<TextBox>(dlg, "txtBoxBranchTestName").Text = "C.sh";
                Ui.Click(dlg, "btnOk");
            });

            Assert.Equal("Branch", result);
            var mgr = a.Properties.PostCondition;
            Assert.True(mgr.BranchByTestName);
            Assert.Equal("C.sh", mgr.BranchOnTestName);
            Assert.Equal(mode + " = FAST", mgr.Conditions.Single().ConditionString);

            run.Run(root);

            // B is skipped because A branches straight to C.
            Assert.Equal(new[] { "A", "C" }, run.Ran);
        }

        [Fact]
        public void PickingTheCompareToVariableKeepsTheConditionsOwnVariable()
        {
            // Two fresh variables: one that the condition is about, and one to compare it against.
            string power = "PWR_" + Guid.NewGuid().ToString("N"), other = "ERR_" + Guid.NewGuid().ToString("N");
            QTMGlobalVariable.SetGlobalVariable(power, "1");
            QTMGlobalVariable.SetGlobalVariable(other, "2");
            var run = new TreeRun();
            var root = new RootTest("Unit");
            var test = run.Script("Test", "echo run");
            root.Add(test);
            root.Scheduler = run.Scheduler;

            Ui.Drive<PreConditionDialog>(() => new EditorHost(test.Properties, "PreConditionEnabled").Edit("False"), dlg =>
            {
                Ui.Click(dlg, "btnNewCondition");
                Ui.Find<ComboBox>(dlg, "cmbSelection").SelectedValue = "GlobalVariables";
                var gvTree = Ui.Find<TreeView>(dlg, "ultraTreeGV");
                gvTree.SelectedNode = gvTree.Nodes[power];
                Ui.Find<RadioButton>(dlg, "radioGlobalToGlobal").Checked = true;
                // The variable picker is answered once it shows.
                var pick = new Timer { Interval = 100 };
                // The timer ticks on the UI thread and is started before the click, so it can
                // answer the picker while the click is still waiting on it. Stop comes first, so
                // only one picker is answered. Setting DialogResult to OK closes a form shown with
                // ShowDialog. OpenForms is copied with ToArray because closing a form changes that
                // collection.
                pick.Tick += (s, e) =>
                {
                    foreach (var picker in Application.OpenForms.OfType<QTMGlobalVariablesDialog>().ToArray())
                    {
                        pick.Stop();
                        picker.CurrentSelection = other;
                        picker.DialogResult = DialogResult.OK;
                    }
                };
                pick.Start();
                Ui.Click(dlg, "btnGlobalToGlobal");
                // Picking the compare-to variable must not move the selection in the variable tree
                // away from power.
                Assert.Equal(power, gvTree.SelectedNode.Text);
                Ui.Click(dlg, "btnSaveCondition");
                Ui.Click(dlg, "btnOK");
            });

            // The stored condition compares power with the picked variable, written as "power =
            // other".
            Assert.Equal(power + " = " + other, test.Properties.PreCondition.Conditions.Single().ConditionString);
        }

        [Fact]
        public void FormulaBuilderAcceptsOnlyWellFormedExpressionsOverItsConditions()
        {
            // The builder is used on its own, with two conditions named C1 and C2.
            var builder = new FormulaBuilderUC();
            builder.AddCondition(new TestPostCondition { Name = "C1" });
            builder.AddCondition(new TestPostCondition { Name = "C2" });
            // Condition names and operators are accepted in any case, and NOT may be repeated.
            foreach (string good in new[] { "C1", "c1 and not (C2 OR C1)", "NOT NOT C2" })
            {
                builder.Expression = good;
                Assert.True(builder.CheckSyntax(false), good);
            }
            // Each of these must be rejected: empty text, a dangling or leading operator, an
            // unclosed bracket, two names with no operator between them, and C3, which names no
            // condition.
            foreach (string bad in new[] { "", "C1 AND", "(C1 OR C2", "C1 C2", "C1 OR C3", "AND C1" })
            {
                builder.Expression = bad;
                Assert.False(builder.CheckSyntax(false), bad);
            }
        }
    }
}
