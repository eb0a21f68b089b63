/*
 * Opens property editors through EditorHost and drives the dialogs they show: the branch-on-error
 * tree picker and the file and folder pickers. Ui.Drive hands over only the picker's window. Field
 * and Picker reach, by reflection on private fields, the dialog object behind that window and then
 * its controls.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RALNOZA.QsprTestObjects.Tests.Base;
using Xunit;

namespace Tests.Part004Conditions
{
    [Collection("Part004Conditions UI")]
    public class EditorTests
    {
        /// <summary>
        /// GetField with NonPublic finds a private field only on the type that declares it. The
        /// loop therefore walks from the runtime type up through every base type.
        /// MissingFieldException is thrown when none of them has the field.
        /// </summary>
        static object Field(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
                if (f != null) return f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        /// <summary>The WinForms dialog behind a file or folder picker, seen from its window.</summary>
        static object Picker(Form form)
        {
            return Field(form, "owner");
        }

        [Fact]
        public void BranchTreeEditorSetsTheBranchOnErrorTarget()
        {
            var run = new TreeRun();
            var root = new RootTest("Unit");
            var a = run.Script("A", "echo run");
            var b = run.Script("B", "echo run");
            root.Add(a); root.Add(b);
            var host = new EditorHost(a.Properties, "BranchOnError");
            object result = null;

            Ui.Drive<BranchTreeDialog>(() => result = host.Edit(""), dlg =>
            {
                var tree = Ui.Find<TreeView>(dlg, "ultraTreeTTDView");
                // B is listed under the tree's first node as B.sh.
                tree.SelectedNode = tree.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "B.sh");
                Ui.Click(dlg, "btnOk");
            });
            // The returned value is written through the property's descriptor. BranchOnErrorIndex
            // is expected to follow from the chosen name.
            host.PropertyDescriptor.SetValue(a.Properties, result);

            Assert.Equal("B.sh", a.Properties.BranchOnError);
            Assert.Equal(b.Index, a.Properties.BranchOnErrorIndex);
        }

        [Fact]
        public void OpenFileEditorSetsTheChosenFile()
        {
            // A unique file is created before the dialog opens, so the chosen file exists.
            string file = Path.Combine(Path.GetTempPath(), "tester_" + Guid.NewGuid().ToString("N") + ".xml");
            File.WriteAllText(file, "<config/>");
            var root = new RootTest("Unit");
            var host = new EditorHost(root.RootProperties, "ConfigFileName");
            object result = null;

            Ui.Drive<Form>(() => result = host.Edit(file), form =>
            {
                // The file name is typed into the picker's name box, and its open button is
                // pressed.
                var picker = Picker(form);
                ((ComboBox)Field(picker, "fileNameComboBox")).Text = file;
                ((Button)Field(picker, "openSaveButton")).PerformClick();
            });

            Assert.Equal(file, result);
        }

        /// <summary>A string property edited with the folder picker.</summary>
        class Holder
        {
            /// <summary>
            /// The Editor attribute binds the folder editor to Folder, so EditorHost opens a folder
            /// picker for it.
            /// </summary>
            [Editor(typeof(OpenDirectoryUITypeEditor), typeof(UITypeEditor))]
            public string Folder { get; set; }
        }

        [Fact]
        public void OpenDirectoryEditorSetsTheChosenFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "dir_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            // The starting value is the folder itself. Pressing OK without a change is expected to
            // give back that same folder.
            var holder = new Holder { Folder = dir };
            var host = new EditorHost(holder, "Folder");
            object result = null;

            Ui.Drive<Form>(() => result = host.Edit(holder.Folder), form =>
            {
                var picker = Picker(form);
                ((Button)Field(picker, "okButton")).PerformClick();
            });

            Assert.Equal(dir, result);
        }
    }
}
