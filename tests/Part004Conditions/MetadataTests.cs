/*
 * Builds a tree of two scripts and opens B's metadata editor through the property's own UI type
 * editor. It drives that dialog to add a parameter item bound to A's output X and an item bound to
 * a global variable. It then runs the tree and checks that B reports both values as scenario info.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QsprTestObjects.Metadata;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Conditions
{
    [Collection("Part004Conditions UI")]
    public class MetadataTests
    {
        [Fact]
        public void MetadataDialogEditsTheItems_AndTheRunSendsThemAsScenarioInfo()
        {
            // The GUID suffix gives a variable name that no other test sets, so selecting it in
            // the dialog's list is unambiguous.
            string mode = "MODE_" + Guid.NewGuid().ToString("N");
            QTMGlobalVariable.SetGlobalVariable(mode, "fast");
            var run = new TreeRun();
            var root = new RootTest("Unit");
            // A prints ".X.4", so its output X is 4 when the run reaches B; this is where "Volt=4"
            // comes from later.
            var a = run.Script("A", "echo .X.4", "X:Out:0:0:10");
            var b = run.Script("B", "echo run");
            root.Add(a); root.Add(b);
            object result = null;

            // The editor receives the current value "False"; pressing OK makes it return the new
            // value checked below.
            Ui.Drive<MetadataDialog>(() => result = new EditorHost(b.Properties, "MetadataEnabled").Edit("False"), dlg =>
            {
                var tree = Ui.Find<TreeView>(dlg, "treeParameters");
                // The first root node's "A.sh" child lists A's parameters; its first child is X,
                // the only parameter A has.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "A.sh").Nodes[0];
                Ui.Find<TextBox>(dlg, "txtName").Text = "Volt";
                Ui.Click(dlg, "btnAddParameter");
                Ui.Find<TextBox>(dlg, "txtName").Text = "volt";        // a name in use is refused
                Ui.Click(dlg, "btnAddParameter");
                var gvs = Ui.Find<ListBox>(dlg, "listGlobalVariables");
                gvs.SelectedItem = mode;
                Ui.Find<TextBox>(dlg, "txtName").Text = "Mode";
                Ui.Click(dlg, "btnAddGlobalVariable");
                Ui.Click(dlg, "btnOK");
            });

            Assert.Equal("True", result);
            var items = b.Properties.Metadata.Items;
            // Only two items exist, because the second add with "volt" was turned down.
            Assert.Equal(new[] { "Volt", "Mode" }, items.Select(i => i.Name));
            Assert.Equal(a.Index, items[0].TestIndex);
            Assert.Equal("X", items[0].SourceName);
            Assert.Equal(MetadataItem.MetadataType.GlobalVariable, items[1].Type);

            run.Run(root);

            var info = run.Messages.Where(m => m.Key == TestMsgType.AddScenarioInfo && m.Value.TestIndex == b.Index)
                .Select(m => (structLoopValues)m.Value.Object).ToList();
            Assert.Equal(new[] { "Volt=4", "Mode=fast" }, info.Select(v => v.sLoopName + "=" + v.sLoopValue));
            // Exactly two RemoveScenarioInfo messages are expected across the whole run, one for
            // each item.
            Assert.Equal(2, run.Messages.Count(m => m.Key == TestMsgType.RemoveScenarioInfo));
        }
    }
}
