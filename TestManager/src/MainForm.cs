/*
 * Builds the main window: a menu, the test tree, two property grids for the selected test and its
 * parameters, and a message log. All engine work goes through one TestManagerHost, which is
 * created with OnMessage and OnTextOut as its callbacks. Those callbacks hop to the UI thread
 * themselves, append to the log and colour tree nodes. The running flag keeps runs from
 * overlapping and stops the tree from being opened or edited during a run. Closing during a run is
 * deferred through closeAfterRun until Run returns.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using RALNOZA.QTMInterface;
using RALNOZA.QTMScriptKernel;
using RALNOZA.QTMSecurity;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Tests.DotNet;
using RALNOZA.QsprTestObjects.Tests.Script;

namespace RALNOZA.QTMApplication
{
    /// <summary>
    /// Main window: the test tree, the selected node's properties and parameters, and the
    /// messages of the engine. The runs block in ScheduleTests, which pumps the window's messages;
    /// the kernels report from their own threads, so their messages are marshalled to the window.
    /// </summary>
    public class MainForm : Form
    {
        private TestManagerHost host;
        private TreeView treeView = new TreeView();
        private PropertyGrid propertyGrid = new PropertyGrid();
        private PropertyGrid parameterGrid = new PropertyGrid();
        private TextBox messages = new TextBox();
        /// <summary>
        /// Maps each test's Index to its tree node so that result messages can colour the right
        /// node; it is rebuilt on every ShowTree.
        /// </summary>
        private Dictionary<string, TreeNode> nodes = new Dictionary<string, TreeNode>();
        /// <summary>
        /// Set only while ScheduleTests is blocking inside Run. It guards Run, Open, the add-test
        /// menus and FormClosing.
        /// </summary>
        private bool running;
        /// <summary>
        /// Set when the user closes the window mid-run; Run closes the window once the run has
        /// returned.
        /// </summary>
        private bool closeAfterRun;

        public MainForm(string treeFile)
        {
            Text = "Test Manager";
            Size = new Size(1000, 700);
            treeView.Dock = DockStyle.Fill;
            treeView.HideSelection = false;
            treeView.AfterSelect += (s, e) => ShowProperties();
            propertyGrid.Dock = DockStyle.Fill;
            propertyGrid.PropertyValueChanged += OnPropertyValueChanged;
            parameterGrid.Dock = DockStyle.Fill;
            parameterGrid.ToolbarVisible = false;
            messages.Dock = DockStyle.Fill;
            messages.Multiline = true;
            messages.ReadOnly = true;
            messages.ScrollBars = ScrollBars.Both;

            SplitContainer grids = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            grids.Panel1.Controls.Add(propertyGrid);
            grids.Panel2.Controls.Add(parameterGrid);
            SplitContainer treeAndGrids = new SplitContainer { Dock = DockStyle.Fill };
            treeAndGrids.Panel1.Controls.Add(treeView);
            treeAndGrids.Panel2.Controls.Add(grids);
            SplitContainer main = new SplitContainer { Dock = DockStyle.Fill, Orientation = Orientation.Horizontal };
            main.Panel1.Controls.Add(treeAndGrids);
            main.Panel2.Controls.Add(messages);

            MenuStrip menu = new MenuStrip();
            menu.Items.Add(new ToolStripMenuItem("File", null,
                new ToolStripMenuItem("Open", null, (s, e) => OnOpen()),
                new ToolStripMenuItem("Save", null, (s, e) => OnSave())));
            menu.Items.Add(new ToolStripMenuItem("Tests", null,
                new ToolStripMenuItem("Add .NET tests", null, (s, e) => OnAddDotNetTests()),
                new ToolStripMenuItem("Add script test", null, (s, e) => OnAddScriptTest())));
            // A run starts once the menu has closed: ScheduleTests pumps the messages until the run
            // ends, and Stop must be reachable meanwhile.
            menu.Items.Add(new ToolStripMenuItem("Run", null,
                new ToolStripMenuItem("Run", null, (s, e) => BeginInvoke(new Action(() => Run(host.Root, Scheduler.TestingType.GoNoGo, false)))),
                new ToolStripMenuItem("Rerun failed", null, (s, e) => BeginInvoke(new Action(() => Run(host.Root, Scheduler.TestingType.GoNoGo, true)))),
                new ToolStripMenuItem("Run selected", null, (s, e) => BeginInvoke(new Action(() => Run(SelectedFolder, Scheduler.TestingType.Debug, false)))),
                new ToolStripMenuItem("Resume", null, (s, e) => host.Scheduler.GlobalStatus.Pause = false),
                new ToolStripMenuItem("Stop", null, (s, e) => Stop())));
            // Passes true when security is currently disabled and false when it is enabled, so
            // each click flips the setting.
            ToolStripMenuItem enableSecurity = new ToolStripMenuItem("Security enabled", null, (s, e) => QSecurity.EnableSecurity(QSecurity.IsSecurityDisabled));
            ToolStripMenuItem passwordMode = new ToolStripMenuItem("Password mode", null, (s, e) => OnPasswordMode());
            ToolStripMenuItem groupMode = new ToolStripMenuItem("Windows-group mode", null,
                (s, e) => { if (!QSecurity.SwitchToWindowsGroupMode()) Refuse("Only an engineer in password mode can switch to Windows-group mode."); });
            ToolStripMenuItem security = new ToolStripMenuItem("Security", null,
                new ToolStripMenuItem("Log in", null, (s, e) => OnLogin()),
                new ToolStripMenuItem("Log out", null, (s, e) => { if (QSecurity.IsPasswordMode) QSecurity.PasswordLogout(); else { QSecurity.Logout(); QSecurity.SetAccessLevel(); } }),
                new ToolStripMenuItem("Change password", null, (s, e) => OnChangePassword()),
                enableSecurity, passwordMode, groupMode);
            // The check marks are recomputed each time the menu opens, because the security state
            // can change through other menu items and events.
            security.DropDownOpening += (s, e) =>
            {
                enableSecurity.Checked = !QSecurity.IsSecurityDisabled;
                passwordMode.Checked = QSecurity.IsPasswordMode;
                groupMode.Checked = !QSecurity.IsPasswordMode;
            };
            menu.Items.Add(security);
            Controls.Add(main);
            Controls.Add(menu);
            MainMenuStrip = menu;
            // Splitter distances are applied on Load, once the form has its size; the values are
            // in pixels from the top or left.
            Load += (s, e) =>
            {
                main.SplitterDistance = 450;
                treeAndGrids.SplitterDistance = 400;
                grids.SplitterDistance = 250;
            };

            host = new TestManagerHost(OnMessage, OnTextOut);
            // Reports only a transition into Pause while Pause is still set, so a resume does not
            // print the hint.
            host.Scheduler.GlobalStatus.RunningStatusChangedEvent += state =>
            {
                if (state == GlobalStatus.RunningStateChanged.Pause && host.Scheduler.GlobalStatus.Pause)
                    OnTextOut("Run", "Paused: Run > Resume goes on, Run > Stop ends the run", TraceLevel.Info, false);
            };
            QSecurity.UserAccessLevelChanged += OnUserAccessLevelChanged;
            // QSecurity's event outlives the form, so the handler is removed on close to stop
            // calls into a disposed window.
            FormClosed += (s, e) => QSecurity.UserAccessLevelChanged -= OnUserAccessLevelChanged;
            // Closing the window during a run, paused or not, stops the run; the window closes, and
            // the program exits, once the run has ended.
            FormClosing += (s, e) => { if (running) { e.Cancel = closeAfterRun = true; Stop(); } };
            if (treeFile != null)
                Open(treeFile);
            ShowTree();
        }

        private BaseTest SelectedTest
        {
            // With nothing selected, the root stands in, so the grids and the add-test menus
            // always have a target.
            get { return treeView.SelectedNode == null ? host.Root : (BaseTest)treeView.SelectedNode.Tag; }
        }

        /// <summary>
        /// The selected folder, or the folder of the selected test.
        /// </summary>
        private FolderTest SelectedFolder
        {
            // A selected leaf test yields its Parent, so new tests are added beside it.
            get { return SelectedTest as FolderTest ?? SelectedTest.Parent; }
        }

        /// <summary>
        /// The title names the open tree and the user's access level.
        /// </summary>
        private void ShowTitle()
        {
            // For example, an unsaved tree shows "Test Manager -  [level]", because TreeFileName
            // is empty.
            Text = "Test Manager - " + host.TreeFileName + " [" + QSecurity.UserAccessLevel + "]";
        }

        private void OnUserAccessLevelChanged(object sender, UserAccessLevelChangedEventArgs e)
        {
            // Access-level changes may be raised off the UI thread; BeginInvoke defers the title
            // update to the window's thread.
            if (InvokeRequired)
                BeginInvoke(new Action(ShowTitle));
            else
                ShowTitle();
        }

        private void ShowTree()
        {
            ShowTitle();
            // Nodes and the index map are cleared together so no stale index keeps pointing at a
            // discarded node.
            treeView.Nodes.Clear();
            nodes.Clear();
            treeView.Nodes.Add(CreateNode(host.Root));
            treeView.ExpandAll();
            ShowProperties();
        }

        private TreeNode CreateNode(BaseTest test)
        {
            TreeNode node = new TreeNode(test.Properties.TestName) { Tag = test };
            // Tests sharing an Index overwrite one another here, so only the last node built gets
            // coloured.
            nodes[test.Index] = node;
            FolderTest folder = test as FolderTest;
            if (folder != null)
            {
                foreach (BaseTest child in folder.TestList)
                    node.Nodes.Add(CreateNode(child));
            }
            return node;
        }

        private void ShowProperties()
        {
            propertyGrid.SelectedObject = SelectedTest.Properties;
            parameterGrid.SelectedObject = SelectedTest.Properties.Parameters;
        }

        private void OnPropertyValueChanged(object sender, PropertyValueChangedEventArgs e)
        {
            // The test is told of the change first; the node's label is then re-read in case
            // TestName was the value edited.
            SelectedTest.OnPropChanged(e);
            if (treeView.SelectedNode != null)
                treeView.SelectedNode.Text = SelectedTest.Properties.TestName;
        }

        private void OnOpen()
        {
            OpenFileDialog dialog = new OpenFileDialog { Filter = "Test trees (*.xtt)|*.xtt|All files (*.*)|*.*" };
            // Short-circuit order: no dialog appears during a run, and the tree is redrawn only
            // when Open succeeded, so a bad file leaves the current view intact.
            if (!running && dialog.ShowDialog(this) == DialogResult.OK && Open(dialog.FileName))
                ShowTree();
        }

        /// <summary>
        /// Opens a tree file; a file that is not a tree is reported and the open tree stays.
        /// </summary>
        private bool Open(string fileName)
        {
            try
            {
                host.Open(fileName);
                return true;
            }
            catch (Exception e)
            {
                // Show is modeless, so the exception dialog does not block the main window.
                new ExceptionDialog(e).Show();
                return false;
            }
        }

        private void OnSave()
        {
            string fileName = host.TreeFileName;
            // A new tree has an empty TreeFileName and gets a Save dialog; an opened tree is
            // written back to its own path without asking.
            if (fileName.Length == 0)
            {
                SaveFileDialog dialog = new SaveFileDialog { Filter = "Test trees (*.xtt)|*.xtt" };
                if (dialog.ShowDialog(this) != DialogResult.OK)
                    return;
                fileName = dialog.FileName;
            }
            host.Save(fileName);
            // Redraws so the title shows the path the tree was saved under.
            ShowTree();
        }

        /// <summary>
        /// Picks test assemblies, lets the .NET kernel's selection dialog choose their tests and
        /// parameters, and adds the chosen tests to the selected folder.
        /// </summary>
        private void OnAddDotNetTests()
        {
            string[] assemblies;
            // Nothing happens during a run or when GetContainerNames returns false.
            if (running || !host.Scheduler.Registry.GetTarget(QTMRegistry.THIS_PC).GetContainerNames(QTMTestTypes.DotNetTest, out assemblies))
                return;
            foreach (string assembly in assemblies)
            {
                Hashtable selection = new Hashtable();
                // An assembly whose options dialog returns false is skipped and adds nothing.
                if (!host.Scheduler.KernelMgr.DotNetOptions(assembly, ref selection))
                    continue;
                foreach (DictionaryEntry test in selection)
                    SelectedFolder.Add(new DotNetTest(assembly, (string)test.Key, test.Value));
                string listOfTests = "";
                // The container is loaded into the registry so it is ready for a run; the returned
                // list of tests is not used here.
                host.Scheduler.Registry.LoadContainer(QTMTestTypes.DotNetTest, assembly, ref listOfTests);
            }
            // The root's test count is recomputed after adding, before the tree is redrawn.
            host.Root.GetSetNumberOfTests();
            ShowTree();
        }

        /// <summary>
        /// Picks a script, lets the script kernel's options dialog give its parameters, and adds it
        /// to the selected folder.
        /// </summary>
        private void OnAddScriptTest()
        {
            string[] scripts;
            if (running || !host.Scheduler.Registry.GetTarget(QTMRegistry.THIS_PC).GetContainerNames(QTMTestTypes.ScriptTest, out scripts))
                return;
            foreach (string script in scripts)
            {
                // Each picked script gets its own options dialog, and cancelling it skips only
                // that script.
                ScriptOptionsDialog options = new ScriptOptionsDialog(null);
                if (options.ShowDialog(this) != DialogResult.OK)
                    continue;
                SelectedFolder.Add(new ScriptTest(script, options.Parameters));
                string listOfTests = "";
                host.Scheduler.Registry.LoadContainer(QTMTestTypes.ScriptTest, script, ref listOfTests);
            }
            host.Root.GetSetNumberOfTests();
            ShowTree();
        }

        private void Run(FolderTest folder, Scheduler.TestingType testingType, bool rerun)
        {
            if (running)
                return;
            running = true;
            // Old result colours are reset before the run, so only this run's results show.
            foreach (TreeNode node in nodes.Values)
                node.ForeColor = treeView.ForeColor;
            try
            {
                // ScheduleTests blocks while pumping messages; the finally block clears running
                // even if it throws.
                bool passed = host.Scheduler.ScheduleTests(folder, testingType, rerun);
                messages.AppendText((passed ? "PASS" : "FAIL") + Environment.NewLine);
            }
            finally
            {
                running = false;
            }
            // The grids are redrawn so they show property values as they stand after the run.
            propertyGrid.Refresh();
            parameterGrid.Refresh();
            // A close that was refused during the run is carried out now that running is false.
            if (closeAfterRun)
                Close();
        }

        /// <summary>
        /// Stops the run; a paused run goes on to its end.
        /// </summary>
        private void Stop()
        {
            // Stop is set before Pause is cleared, so a paused run that is released already sees
            // the stop request.
            host.Scheduler.GlobalStatus.Stop = true;
            host.Scheduler.GlobalStatus.Pause = false;
        }

        /// <summary>
        /// The shortest password prompt: a hidden text box and OK. Returns null when it is closed.
        /// </summary>
        private string AskPassword(string caption)
        {
            TextBox password = new TextBox { Dock = DockStyle.Top, UseSystemPasswordChar = true };
            Button ok = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // The using block disposes the prompt, but the password text is read before that
            // happens. Closing the prompt without OK gives null.
            using (Form prompt = new Form { Text = caption, ClientSize = new Size(300, 50), AcceptButton = ok, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            {
                prompt.Controls.Add(password);
                prompt.Controls.Add(ok);
                return prompt.ShowDialog(this) == DialogResult.OK ? password.Text : null;
            }
        }

        private void Refuse(string text)
        {
            AppMessageDialog.Show(this, text, "Security", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void OnLogin()
        {
            string password = AskPassword("Password");
            // A null password means the prompt was cancelled, so there is no warning.
            if (password != null && !QSecurity.PasswordLogin(password))
                Refuse("Wrong password.");
        }

        private void OnChangePassword()
        {
            string oldPassword = AskPassword("Old password");
            // Cancelling any prompt makes every later value null, and the change is then never
            // attempted.
            string newPassword = oldPassword == null ? null : AskPassword("New password");
            string confirm = newPassword == null ? null : AskPassword("Confirm the new password");
            if (confirm != null && !QSecurity.ChangePassword(oldPassword, newPassword, confirm))
                Refuse("The password is not changed: it needs an engineer, the old password and the new one twice.");
        }

        private void OnPasswordMode()
        {
            string password = AskPassword("New password");
            // The switch is attempted only when both prompts were confirmed; a refusal by
            // QSecurity leads to the warning.
            string confirm = password == null ? null : AskPassword("Confirm the password");
            if (confirm != null && !QSecurity.SwitchToPasswordMode(password, confirm))
                Refuse("Only an engineer in Windows-group mode can switch to password mode, with the same password twice.");
        }

        private void OnMessage(TestMsgType msgType, TestMessage message)
        {
            if (InvokeRequired)
            {
                // Kernel threads arrive here; BeginInvoke queues the call to the UI thread without
                // making the kernel wait.
                BeginInvoke(new MessageDelegate(OnMessage), msgType, message);
                return;
            }
            messages.AppendText(TestManagerHost.Describe(msgType, message) + Environment.NewLine);
            TreeNode node;
            // Only TestDone and TestEnd messages for a known index colour a node: green for Pass,
            // red for any other result.
            if ((msgType == TestMsgType.TestDone || msgType == TestMsgType.TestEnd) && message.TestIndex != null && nodes.TryGetValue(message.TestIndex, out node))
                node.ForeColor = message.Result == TestResult.Pass ? Color.Green : Color.Red;
        }

        private void OnTextOut(string windowName, string text, TraceLevel level, bool noEndOfLine)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new TextOutDelegate(OnTextOut), windowName, text, level, noEndOfLine);
                return;
            }
            // Whitespace-only text is dropped. Level and noEndOfLine are ignored, so every text
            // gets its own line.
            if (text.Trim().Length > 0)
                messages.AppendText(windowName + ": " + text.TrimEnd() + Environment.NewLine);
        }
    }
}
