/*
 * Edits a set of named conditions, and the boolean expression that combines them, for one test,
 * either as a run precondition or as a data-logging condition. On load, the conditions of the
 * supplied ConditionMgr go into the formula builder, a test tree is built from the test's root
 * down to the test itself, and the builder's selected condition is cloned into a working copy
 * shown in the condition editor. Edits change only the working copy; SaveCondition validates it
 * and copies its fields back onto the selected condition. Every action that moves the selection
 * first runs ValidateSelectedConditions, which saves or discards pending edits. OK checks the
 * expression and replaces PreConditionMgr with a new manager, so set PreConditionMgr and
 * DialogType before showing the dialog and read PreConditionMgr back after an OK result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprShared.Dialogs;

using System.Text.RegularExpressions;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    public partial class PreConditionDialog : Form
    {
        /// <summary>
        /// Chosen through the DialogType setter, which changes the title, label text, icon and the
        /// wording of message titles.
        /// </summary>
        public enum PreConditionDialogType
        {
            TestPreCondition,
            LoggingCondition
        }
 
        /// <summary>
        /// Indices into imageList, whose designer keys are 0 "folder-closed.png", 1
        /// "folder-open.png", 2 "Root.png" and 3 "TestTreeTest.png".
        /// </summary>
        private const int FOLDER_IMAGE = 0;
        private const int FOLDER_SELECTED_IMAGE = 1;
        private const int SCENARIO_IMAGE = 0;
        private const int TEST_IMAGE = 3;
        private const int ROOT_IMAGE = 2;
        private const int SCENARIO_SELECTED_IMAGE = 1;

        /// <summary>
        /// Maps each test's Index to its TreeNode so LoadCondition can select the node a condition
        /// points to; only tests that LoadTree added are present.
        /// </summary>
        private Hashtable nodeCollection = new Hashtable();
        /// <summary>
        /// Set once LoadTree reaches the current test. As a field it stops the loops at every
        /// recursion level, and it is never reset, so the tree can be loaded only once per dialog.
        /// </summary>
        private bool currentNodeFound = false;
        private BaseTest currentSelectedTest;
        private string currentSelectedIndex = "";
        /// <summary>
        /// The condition object held by the formula builder. conditionToModify is a clone of it
        /// that the editor changes, and SaveCondition copies the clone's fields back onto this one;
        /// both are null when nothing is selected.
        /// </summary>
        private TestPreCondition conditionSelected = null;
        private TestPreCondition conditionToModify = null;
        /// <summary>
        /// Raised while code itself changes the builder's conditions or selection, so
        /// conditionGrid_SelectionChange ignores the events those changes raise instead of
        /// validating and reloading in the middle of them.
        /// </summary>
        bool ignoreConditionSelectionChange = false;
        /// <summary>
        /// When true, SaveCondition skips its overwrite question. It is raised for a condition just
        /// created, or after the user agreed to save in ValidateSelectedConditions, and cleared
        /// after a save or a grid selection change.
        /// </summary>
        bool conditionSelectedIsNew = false; // must default to false
        /// <summary>
        /// Replaced rather than modified when OK succeeds, so a caller holding the old reference
        /// will not see the result.
        /// </summary>
        private ConditionMgr preConditionMgr = new ConditionMgr();
        /// <summary>
        /// When true, AfterSelect clears the working copy's ParameterName.
        /// </summary>
        private bool resetParamNameOnTreeChange = true; // false while selecting from tree when a condition is loaded

        /// <summary>
        /// Used in message titles and prompts, and compared with "Logging Condition" in LoadTree to
        /// decide whether the test name is appended to the title.
        /// </summary>
        private string dialogTypeStr = "Pre Condition";

        /// <summary>
        /// currentTest must not be null: its Index is read here, and its Root is later used to
        /// build the tree and to flag the change on OK.
        /// </summary>
        public PreConditionDialog(BaseTest currentTest)
        {
            InitializeComponent();
            
            currentSelectedTest = currentTest;
            currentSelectedIndex = currentTest.Index;
            this.createCondition.ParameterType = ConditionParameterType.Both;

            // Routes the builder's grid selection changes to conditionGrid_SelectionChange, which
            // loads the chosen condition into the editor.
            this.formulaBuilderUC1.AddGridSelectionChangeHandler((new System.EventHandler(this.conditionGrid_SelectionChange)));
        }

        /// <summary>
        /// A null value set here is replaced by an empty manager when the dialog loads.
        /// </summary>
        public ConditionMgr PreConditionMgr
        {
            get
            {
                return preConditionMgr;
            }
            set
            {
                preConditionMgr = value;
            }
        }

        /// <summary>
        /// Set this before the dialog is shown, because LoadTree reads dialogTypeStr when it adds
        /// the test name to the title.
        /// </summary>
        public PreConditionDialogType DialogType
        {
            set
            {
                // Loaded here only to fetch the icon for each dialog type.
                ComponentResourceManager resources = new ComponentResourceManager(typeof(PreConditionDialog));

                switch (value)
                {
                    case PreConditionDialogType.TestPreCondition:
                        this.Text = "QSPR Test Pre Condition";
                        this.label1.Text = "Test will only run if condition is:";
                        // The radios move 37 pixels relative to where they currently are, so each
                        // assignment adds to the shift. From the designer X of 167, radioMet ends
                        // at 130 after TestPreCondition and at 204 after LoggingCondition.
                        this.radioMet.Location = new System.Drawing.Point(this.radioMet.Location.X - 37, this.radioMet.Location.Y);
                        this.radioNotMet.Location = new System.Drawing.Point(this.radioNotMet.Location.X - 37, this.radioNotMet.Location.Y);
                        this.Icon = (Icon)resources.GetObject("$this.Icon");

                        dialogTypeStr = "Pre Condition";
                        break;
                    case PreConditionDialogType.LoggingCondition:
                        this.Text = "Data Logging Condition";
                        this.label1.Text = "Parameter will be logged if condition is:";
                        this.radioMet.Location = new System.Drawing.Point(this.radioMet.Location.X + 37, this.radioMet.Location.Y);
                        this.radioNotMet.Location = new System.Drawing.Point(this.radioNotMet.Location.X + 37, this.radioNotMet.Location.Y);
                        this.Icon = (Icon)resources.GetObject("$this.WarningIcon");

                        dialogTypeStr = "Logging Condition";
                        break;
                }
            }
        }

        /// <summary>
        /// Any exception during loading is swallowed, leaving the dialog in whatever state it
        /// reached.
        /// </summary>
        private void PreConditionDialog_Load(object sender, EventArgs e)
        {
            try
            {
                if(preConditionMgr == null)
                    preConditionMgr = new ConditionMgr();

                // The guard stays on while the builder is filled, so selection events raised
                // during filling do not run validation before a working copy exists.
                ignoreConditionSelectionChange = true;
                foreach (BaseCondition condition in preConditionMgr.Conditions)
                {
                    formulaBuilderUC1.AddCondition(condition);
                }
                // Whatever the builder reports as selected after filling becomes the condition
                // being edited; with no conditions both fields stay null and the editor stays
                // disabled.
                this.conditionSelected = formulaBuilderUC1.SelectedCondition as TestPreCondition;
                if (conditionSelected != null)
                    this.conditionToModify = conditionSelected.Clone() as TestPreCondition;
                this.chkConditionActive.Checked = preConditionMgr.Enabled;
                // The "met" radio is stored as NegateResult, and btnOK_Click writes
                // radioMet.Checked back the same way. When it is false, the designer's checked
                // "not met" radio stays checked.
                this.radioMet.Checked = preConditionMgr.NegateResult;
                this.formulaBuilderUC1.Expression = preConditionMgr.Expression;
                ignoreConditionSelectionChange = false;
                // The tree must exist before LoadCondition runs, because LoadCondition looks up
                // the condition's test in nodeCollection.
                this.LoadTreeView();
                this.LoadCondition();
            }
            catch { }
        }
        
        /// <summary>
        /// Builds the tree from the root of the current test's hierarchy; the root is keyed in
        /// nodeCollection like any other test.
        /// </summary>
        private void LoadTreeView()
        {
            try
            {
                RootTest rootTest = currentSelectedTest.Root;
                TreeNode ultraTreeNode = ultraTreeView.Nodes.Add("", rootTest.Properties.TestName);
                ultraTreeNode.Tag = rootTest;
                nodeCollection.Add(rootTest.Index, ultraTreeNode);
                this.LoadTree(rootTest, ultraTreeNode);
                this.ResetTestTree(ultraTreeNode);
                // ExpandAll runs after LoadTree's per-folder Expand calls, so every node ends up
                // expanded whatever FolderProperties.Expanded holds.
                ultraTreeView.ExpandAll();
            }
            catch { }
        }

        /// <summary>
        /// Shows conditionToModify in the editor and enables the tree and the editing buttons; with
        /// no working copy it returns and leaves them as they are.
        /// </summary>
        private void LoadCondition()
        {
            try
            {
                if (conditionToModify == null)
                {
                    // could still be null if user clicks Cancel before New Condition or Save Condition
                    return;
                }

                ultraTreeView.Enabled = true;
                createCondition.Enabled = true;
                btnDeleteCondition.Enabled = true;
                btnSaveCondition.Enabled = true;

                // An empty TestIndex means no test has been chosen yet, so the editor's parameter
                // list is cleared.
                if (conditionToModify.TestIndex == "")
                    createCondition.Parameters = null; // new condition created
                
                // A node is selected only for non-global conditions whose test is in the tree. A
                // test LoadTree did not add, such as one after the current test, leaves the tree
                // with no selection.
                if (conditionToModify.TestConditionType != ConditionType.GlobalVariables && conditionToModify.TestIndex != "" && nodeCollection.ContainsKey(conditionToModify.TestIndex))
                {
                    TreeNode node = (TreeNode)nodeCollection[conditionToModify.TestIndex];
                    // The flag is lowered around the selection so that AfterSelect keeps the
                    // stored ParameterName while it still fills the parameter list and writes
                    // TestIndex.
                    resetParamNameOnTreeChange = false;
                    ultraTreeView.SelectedNode = node;
                    resetParamNameOnTreeChange = true;
                    node.EnsureVisible();
                }
                else
                {
                    ultraTreeView.SelectedNode = null; // null is fine for ultraTreeView when it is disabled
                }

                // Assigned after the tree selection, so the editor binds to a working copy that
                // already has the TestIndex AfterSelect wrote.
                createCondition.Condition = conditionToModify;
            }
            catch { }
        }

        /// <summary>
        /// Adds each child of the folder depth-first and stops after the current test. For a root
        /// holding A, folder B (with B1 and B2) and C, with B1 current, the tree gets A, B and B1,
        /// while B2 and C are left out.
        /// </summary>
        private void LoadTree(FolderTest folder, TreeNode parentNode)
        {
            try
            {
                TreeNode ultraNode;
                FolderTest fTest;

                foreach (BaseTest test in folder.TestList)
                {
                    if (currentNodeFound)
                        break;

                    ultraNode = parentNode.Nodes.Add("", test.Properties.TestName);
                    ultraNode.Tag = test;
                    // Index values must be unique: Hashtable.Add throws on a repeated key, and
                    // this level's catch ends the loop over this folder while the parent's loop
                    // continues.
                    nodeCollection.Add(test.Index, ultraNode);

                    if (currentSelectedIndex == test.Index) //Check if it is the current test
                    {
                        currentNodeFound = true;
                        // Appends the test name to the title for precondition dialogs only.
                        if (dialogTypeStr != "Logging Condition")
                        {
                            // for logging conditions, creates too long a title
                            this.Text += " - " + test.Properties.TestName;
                        }
                    }

                    // Checked again after the node is added, so the current test itself is
                    // included but never recursed into.
                    if (currentNodeFound)
                        break;

                    if (test is FolderTest)
                    {
                        this.LoadTree((FolderTest)test, ultraNode);
                    }

                    // Expands folders marked as expanded, including a folder whose recursion found
                    // the current test, before the next iteration breaks.
                    if (test is FolderTest)
                    {
                        fTest = test as FolderTest;
                        if (fTest.FolderProperties.Expanded)
                            ultraNode.Expand();
                    }

                }
            }
            catch { }
        }

        /// <summary>
        /// Assigns node images and link colors recursively. Only FolderTest nodes get children in
        /// LoadTree, so any node with children is cast to FolderTest. The root gets ROOT_IMAGE only
        /// when it has children; otherwise it keeps the tree's default ImageIndex 0.
        /// </summary>
        private void ResetTestTree(TreeNode ParentNode)
        {
            if (ParentNode.Nodes.Count > 0)
            {
                BaseTest parent = (BaseTest)ParentNode.Tag;
                if (parent is RootTest)
                {
                    ParentNode.ImageIndex = ROOT_IMAGE;
                    ParentNode.SelectedImageIndex = ROOT_IMAGE;
                }
                else
                {
                    if (((FolderTest)parent).FolderProperties.Scenarios != null)
                    {
                        if (((FolderTest)parent).FolderProperties.Scenarios.Count > 0)
                        {
                            ParentNode.ImageIndex = FOLDER_IMAGE;
                            ParentNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                        }
                        else
                        {
                            ParentNode.ImageIndex = FOLDER_IMAGE;
                            ParentNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                        }
                    }
                    else
                    {
                        ParentNode.ImageIndex = FOLDER_IMAGE;
                        ParentNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                    }
                }
            }

            foreach (TreeNode folderNode in ParentNode.Nodes)
            {
                if (folderNode.Nodes.Count > 0)
                {
                    BaseTest folder = (BaseTest)folderNode.Tag;
                    // The cast is valid because only folders have child nodes.
                    if (((FolderTest)folder).FolderProperties.Scenarios != null)
                    {
                        if (((FolderTest)folder).FolderProperties.Scenarios.Count > 0)
                        {
                            folderNode.ImageIndex = FOLDER_IMAGE;
                            folderNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                        }
                        else
                        {
                            folderNode.ImageIndex = FOLDER_IMAGE;
                            folderNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                        }
                    }
                    else
                    {
                        folderNode.ImageIndex = FOLDER_IMAGE;
                        folderNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                    }

                    // Link nodes whose IsLinkActive is false or has no value are drawn red. For
                    // example, null gives GetValueOrDefault false, so the node is red; true makes
                    // both tests false, so the color is unchanged.
                    if (folder.Properties.LinkNode)
                    {
                        if (!folder.Properties.IsLinkActive.GetValueOrDefault() || !folder.Properties.IsLinkActive.HasValue)
                        {
                            folderNode.ForeColor = Color.Red;
                        }
                    }
                    // Recurses so deeper folders and their leaves are styled the same way.
                    ResetTestTree(folderNode);
                }
                else
                {
                    // A leaf may still be an empty folder, which gets the folder image rather than
                    // the test image.
                    BaseTest test = (BaseTest)folderNode.Tag;

                    if (test is FolderTest)
                    {
                        folderNode.ImageIndex = FOLDER_IMAGE;
                        folderNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                    }
                    else
                    {
                        folderNode.ImageIndex = TEST_IMAGE;
                        folderNode.SelectedImageIndex = TEST_IMAGE;
                    }

                    if (test.Properties.LinkNode)
                    {
                        if (!test.Properties.IsLinkActive.GetValueOrDefault() || !test.Properties.IsLinkActive.HasValue)
                        {
                            folderNode.ForeColor = Color.Red;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the editor's parameter list from the selected test and points the working copy at
        /// that test.
        /// </summary>
        private void ultraTreeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                BaseTest test = (BaseTest)ultraTreeView.SelectedNode.Tag;
                createCondition.Parameters = test.Properties.Parameters;
                conditionToModify.TestIndex = test.Index;
                // A test picked by hand clears ParameterName, because the old name came from the
                // previous test's parameter list.
                if (resetParamNameOnTreeChange)
                    conditionToModify.ParameterName = "";
            }
            catch { }
        }

        /// <summary>
        /// With OwnerDrawText, draws the selected node in system highlight colors even when the
        /// tree lacks focus, so the chosen test stays marked while the user works in the editor.
        /// All other nodes use default drawing.
        /// </summary>
        private void ultraTreeView_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (e.Node == null)
                return;

            if (e.Node.IsSelected && !ultraTreeView.Focused)
            {
                Font nodeFont = e.Node.NodeFont ?? ultraTreeView.Font;
                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont,
                    e.Bounds, SystemColors.HighlightText, TextFormatFlags.Default);
            }
            else
                e.DrawDefault = true;
        }

        /// <summary>
        /// While the condition is inactive, the met/not met radios are disabled and the label
        /// dimmed; the radios keep their state and are still saved on OK.
        /// </summary>
        private void chkConditionActive_CheckedChanged(object sender, EventArgs e)
        {
            if (chkConditionActive.Checked)
            {
                this.radioMet.Enabled = true;
                this.radioNotMet.Enabled = true;
                this.label1.ForeColor = SystemColors.ControlText;
            }
            else
            {
                this.radioMet.Enabled = false;
                this.radioNotMet.Enabled = false;
                this.label1.ForeColor = SystemColors.ControlDarkDark;
            }
        }

        /// <summary>
        /// Pending edits are resolved first; Cancel or a failed save keeps the dialog open.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (!ValidateSelectedConditions())
                return;

            // Yes enables the condition, No keeps it disabled and continues, and Cancel stays in
            // the dialog.
            if (!chkConditionActive.Checked)
            {
                DialogResult d = AppMessageDialog.Show(this, dialogTypeStr + " is not enabled. Do you want to enable it?", "QSPR - Message Center", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, DialogResult.No, MessageDialogType.Mixed);
                if (d == DialogResult.Yes)
                {
                    this.chkConditionActive.Checked = true;                    
                }
                else if (d == DialogResult.Cancel)
                {
                    return;
                }
            }

            // With a single active condition and a blank expression, the condition's name is
            // offered as the expression: a lone C1 makes the expression "C1".
            if (formulaBuilderUC1.Expression.Trim().Length == 0 && formulaBuilderUC1.NumberOfConditions == 1 && chkConditionActive.Checked)
            {
                DialogResult d = AppMessageDialog.Show("Default expression will be used: " + formulaBuilderUC1.GetCondition(0).Name, "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, DialogResult.OK, MessageDialogType.Mixed);
                if (d == DialogResult.Cancel)
                    return;
                formulaBuilderUC1.Expression = formulaBuilderUC1.GetCondition(0).Name;
            }


            // check expression syntax
            if ((formulaBuilderUC1.Expression.Trim().Length == 0 && !chkConditionActive.Checked) || formulaBuilderUC1.CheckSyntax(false))
            {
                // A blank expression passes only when the condition is inactive; otherwise
                // CheckSyntax(false) must accept it. The new manager receives the builder's
                // conditions in index order from 0 to NumberOfConditions - 1.
                preConditionMgr = new ConditionMgr(formulaBuilderUC1.Expression);
                preConditionMgr.Enabled = chkConditionActive.Checked;
                preConditionMgr.NegateResult = radioMet.Checked;

                for (int i = 0; i < formulaBuilderUC1.NumberOfConditions; i++)
                {
                    preConditionMgr.AddCondition(formulaBuilderUC1.GetCondition(i));
                }
            }
            else
                return;

            this.DialogResult = DialogResult.OK;
            // Flags a parameter attribute change on the registration status reached through the
            // current test's root scheduler.
            this.currentSelectedTest.Root.Scheduler.GlobalStatus.RegistrationStatus.ParameterAttributeChanged = true;
            this.Close();
        }

        /// <summary>
        /// Runs only when code is not already changing the selection, and keeps the guard raised
        /// until it finishes.
        /// </summary>
        private void conditionGrid_SelectionChange(object sender, EventArgs e)
        {
            if (!ignoreConditionSelectionChange)
            {
                ignoreConditionSelectionChange = true;
                if (!ValidateSelectedConditions())
                {
                    // On failed validation the highlight returns to the previous condition; the
                    // guard is still set, so a selection event raised by this reset is ignored.
                    formulaBuilderUC1.HighlightedCondition = conditionSelected;
                    ignoreConditionSelectionChange = false;
                    return;
                }

                if (formulaBuilderUC1.SelectedCondition != null)
                {
                    conditionSelected = formulaBuilderUC1.SelectedCondition as TestPreCondition;
                    // A fresh clone replaces any edits the user chose not to save.
                    conditionToModify = conditionSelected.Clone() as TestPreCondition;
                    LoadCondition();
                }
                // A condition picked from the grid already exists, so its next save asks before
                // overwriting.
                conditionSelectedIsNew = false;
                ignoreConditionSelectionChange = false;
            }
        }

        /// <summary>
        /// Pending edits are resolved first, with the guard raised so adding and highlighting the
        /// new condition does not trigger a reload.
        /// </summary>
        private void btnNewCondition_Click(object sender, EventArgs e)
        {
            ignoreConditionSelectionChange = true;
            if (!ValidateSelectedConditions())
            {
                ignoreConditionSelectionChange = false;
                return;
            }

            TestPreCondition condition = new TestPreCondition();
            condition.root = currentSelectedTest.Root;
            // Copy runs before naming, so the generated name below is the one the new condition
            // keeps.
            if(conditionSelected != null)
                conditionSelected.Copy(condition);
            // Picks the lowest unused name "C"+i, which relies on GetCondition returning null for
            // an unknown name. With C1, C2 and C4 present, the loop stops at i = 3 and the name is
            // C3.
            int i = 1;
            while (formulaBuilderUC1.GetCondition("C" + i) != null)
            {
                i++;
            }
            condition.Name = "C" + i;
            conditionSelected = condition;
            conditionToModify = condition.Clone() as TestPreCondition;
            formulaBuilderUC1.AddCondition(condition);
            formulaBuilderUC1.HighlightedCondition = condition;
            LoadCondition();

            ignoreConditionSelectionChange = false;
            // Set after LoadCondition, so the first save of the new condition skips the overwrite
            // question.
            conditionSelectedIsNew = true;
        }

        /// <summary>
        /// Unlike selection changes, deletion does not call ValidateSelectedConditions, so pending
        /// edits to the deleted condition are dropped. The button is enabled only by LoadCondition,
        /// after a working copy exists.
        /// </summary>
        private void btnDeleteCondition_Click(object sender, EventArgs e)
        {
            ignoreConditionSelectionChange = true;

            if (AppMessageDialog.Show("Are you sure you want to delete " + conditionSelected.Name + "?", "Delete Condition", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Mixed) == DialogResult.Yes)
            {
                formulaBuilderUC1.RemoveCondition(conditionSelected);
                formulaBuilderUC1.HighlightedCondition = new BaseCondition();
                conditionSelected = null;
                conditionToModify = null;
                btnDeleteCondition.Enabled = false;
                btnSaveCondition.Enabled = false;
                createCondition.Enabled = false;
                ultraTreeView.Enabled = false;
            }
            ignoreConditionSelectionChange = false;
        }

        /// <summary>
        /// This button is enabled from the start, even with no conditions. On Yes the editor
        /// returns to the disabled state it has when nothing is selected.
        /// </summary>
        private void btnDeleteAllConditions_Click(object sender, EventArgs e)
        {
            ignoreConditionSelectionChange = true;

            if (AppMessageDialog.Show("Are you sure you want to delete all conditions?", "Delete Condition", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Mixed) == DialogResult.Yes)
            {
                formulaBuilderUC1.RemoveAllConditions();
                formulaBuilderUC1.HighlightedCondition = new BaseCondition();
                conditionSelected = null;
                conditionToModify = null;
                btnDeleteCondition.Enabled = false;
                btnSaveCondition.Enabled = false;
                createCondition.Enabled = false;
                ultraTreeView.Enabled = false;
            }
            ignoreConditionSelectionChange = false;
        }

        private void btnSaveCondition_Click(object sender, EventArgs e)
        {
            SaveCondition();
        }

        /// <summary>
        /// False with nothing selected; otherwise true when the working copy does not Equal the
        /// selected condition.
        /// </summary>
        private bool HasConditionChanged()
        {
            if(conditionSelected == null)
                return false;
            return !conditionSelected.Equals(conditionToModify);
            
        }

        /// <summary>
        /// Returns true when the selection may move on: nothing changed, the changes were saved, or
        /// the user discarded them and the stored condition is valid.
        /// </summary>
        private bool ValidateSelectedConditions()
        {
            // Validate current condition, if any
            if (conditionToModify != null && !conditionToModify.IsValid)
            {
                // The working copy is checked first, so an invalid edit blocks the action before
                // any save question.
                AppMessageDialog.Show("Condition " + conditionSelected.Name + " is not valid. Please edit.", "QSPR - Message Center - " + dialogTypeStr, MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.OK, MessageDialogType.Error);
                return false;
            }
            if (HasConditionChanged())
            {
                DialogResult dialogResult = AppMessageDialog.Show(conditionSelected.Name + " has changed. Do you want to save?", "QSPR - Message Center", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Mixed);
                if (dialogResult == DialogResult.Yes)
                {
                    // The user has just agreed to save, so the flag is raised to skip
                    // SaveCondition's separate overwrite question.
                    conditionSelectedIsNew = true;
                    if (!SaveCondition())
                        return false;
                }
                else if (dialogResult == DialogResult.Cancel)
                {
                    return false;
                }
                else
                {
                    // With No the edits are not saved, yet the stored condition must itself be
                    // valid to continue.
                    if (conditionSelected != null && !conditionSelected.IsValid)
                    {
                        AppMessageDialog.Show("Condition " + conditionSelected.Name + " is not valid. Please edit.", "QSPR - Message Center " + dialogTypeStr, MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.OK, MessageDialogType.Error);
                        return false;
                    }
                }
            }
            return true;
        }

        // Saves the condition
        private bool SaveCondition()
        {
            // Returns true only when the working copy passes every check for its type and its
            // fields have been copied onto conditionSelected.
            string testIndex;
            string message = "";
            // Matches any character other than letters, digits and underscore: "Temp_1" passes,
            // while "Temp 1" or "T-1" fails.
            Regex rx = new Regex(@"[^a-zA-Z0-9_]");

            // An existing condition asks before overwriting; No cancels the save.
            if (!conditionSelectedIsNew)
            {
                if (AppMessageDialog.Show("Do you want to overwrite condition " + conditionSelected.Name + "?", "QSPR - Message Center", MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.Yes, MessageDialogType.Mixed) == DialogResult.No)
                    return false;
            }

            if (conditionToModify.Name.Length == 0)
                message = "Please enter a condition name.";
            else if(rx.IsMatch(conditionToModify.Name))
                message = "Condition names can only contain alphanumeric characters and underscores.\nSpaces, tabs, and special characters are not allowed.";
            else
            {
                BaseCondition condition;
                for (int i = 0; i < formulaBuilderUC1.NumberOfConditions; i++ )
                {
                    condition = formulaBuilderUC1.GetCondition(i);
                    // Names are compared ignoring case, skipping the selected condition itself:
                    // renaming C2 to "c1" while C1 exists fails, but keeping "C2" on C2 passes.
                    if (!condition.Equals(conditionSelected) && condition.Name.Equals(conditionToModify.Name, StringComparison.OrdinalIgnoreCase))
                        message = "A condition with name " + conditionToModify.Name + " already exists.";
                }
            }
            if (message != "")
            {
                AppMessageDialog.Show(this, message, "QSPR - Message Center " + dialogTypeStr, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                return false;
            }

            // Each type copies only its own fields onto conditionSelected, so fields used by other
            // types keep their earlier values.
            switch (conditionToModify.TestConditionType)
            {
                case ConditionType.TestParameters:
                    if (ultraTreeView.SelectedNode == null)
                    {
                        AppMessageDialog.Show(this, "Please select a test node.", "QSPR - Message Center " + dialogTypeStr, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Warning);
                        return false;
                    }
                    // TestIndex comes from the tree's current selection, which AfterSelect also
                    // writes into the working copy.
                    testIndex = ((BaseTest)ultraTreeView.SelectedNode.Tag).Index;

                    message = "";
                    if(conditionToModify.ParameterName.Trim().Length == 0)
                    {
                        message += "Parameter selection is required. ";
                    }
                    // The value checks run only when the editor reports a selected parameter.
                    RALNOZA.QsprTestObjects.Parameters.ParameterCls p = createCondition.GetSelectedParameter();
                    if(p != null )
                    {
                        // Because of the else-if chain, the empty-value question is reached only
                        // when IsValueValid accepts the empty string.
                        if(conditionToModify.CompareToType == CompareType.ToValue && !(p.IsValueValid(conditionToModify.ParameterValue)) )
                        {
                            message+="Parameter value is not valid. ";
                        }
                        else if(conditionToModify.CompareToType == CompareType.ToValue && conditionToModify.ParameterValue.Length == 0)
                        {
                            DialogResult d = AppMessageDialog.Show(this, "Parameter Value is Empty String. Do you want to continue?", "QSPR - Message Center", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Mixed);
                            if (d == DialogResult.No)
                                return false;
                        }
                        else if (conditionToModify.CompareToType == CompareType.GlobalVariable && conditionToModify.GVToCompareName == "")
                        {
                            message += "A global variable to compare to is not selected. ";
                        }
                    }
                    if(message != "")
                    {
                        AppMessageDialog.Show(this, message, "QSPR - Message Center " + dialogTypeStr, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                        return false;
                    }

                    conditionSelected.Name = conditionToModify.Name;
                    conditionSelected.TestConditionType = conditionToModify.TestConditionType;
                    conditionSelected.ParameterName = conditionToModify.ParameterName;
                    conditionSelected.ParameterIndex = conditionToModify.ParameterIndex;
                    conditionSelected.ParameterSign = conditionToModify.ParameterSign;
                    conditionSelected.ParameterValue = conditionToModify.ParameterValue;
                    conditionSelected.TestIndex = testIndex;
                    conditionSelected.GVToCompareName = conditionToModify.GVToCompareName;
                    conditionSelected.CompareToType = conditionToModify.CompareToType;
                    // Refreshes the builder's displayed condition text after the fields change.
                    formulaBuilderUC1.UpdateConditionStrings();
                    break;
                // A test-result condition needs only a selected node; it copies the name, type,
                // Result and TestIndex.
                case ConditionType.TestResult:
                    if (ultraTreeView.SelectedNode == null)
                    {
                        AppMessageDialog.Show(this, "Please select a test node.", "QSPR - Message Center " + dialogTypeStr, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Mixed);
                        return false;
                    }
                    testIndex = ((BaseTest)ultraTreeView.SelectedNode.Tag).Index;

                    conditionSelected.Name = conditionToModify.Name;
                    conditionSelected.TestConditionType = conditionToModify.TestConditionType;
                    conditionSelected.Result = conditionToModify.Result;
                    conditionSelected.TestIndex = testIndex;
                    formulaBuilderUC1.UpdateConditionStrings();
                    break;
                case ConditionType.GlobalVariables:
                    message = "";
                    if (conditionToModify.GlobalVariableName.Trim().Length == 0)
                    {
                        message += "Global variable selection is required.";
                    }
                    // The empty-value question comes before collected errors are shown, so with no
                    // variable selected the user may answer Yes and still get the selection error.
                    if (conditionToModify.CompareToType == CompareType.ToValue && conditionToModify.GlobalVariableValue.Length == 0)
                    {
                        DialogResult d = AppMessageDialog.Show(this, "Global variable value is Empty String. Do you want to continue?", "QSPR - Message Center", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Mixed);
                        if (d == DialogResult.No)
                            return false;
                    }
                    else if(conditionToModify.CompareToType == CompareType.GlobalVariable && conditionToModify.GVToCompareName == "")
                    {
                        message += "A global variable to compare to is not selected. ";
                    }
                    else if (conditionToModify.CompareToType == CompareType.LowerLimit || conditionToModify.CompareToType == CompareType.UpperLimit)
                    {
                        message += "Condition type error. ";
                    }
                    if (message != "")
                    {
                        AppMessageDialog.Show(this, message, "QSPR - Message Center " + dialogTypeStr, MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                        return false;
                    }

                    conditionSelected.Name = conditionToModify.Name;
                    conditionSelected.TestConditionType = conditionToModify.TestConditionType;
                    conditionSelected.GlobalVariableName = conditionToModify.GlobalVariableName;
                    conditionSelected.GlobalVariableSign = conditionToModify.GlobalVariableSign;
                    conditionSelected.GlobalVariableValue = conditionToModify.GlobalVariableValue;
                    conditionSelected.GVToCompareName = conditionToModify.GVToCompareName;
                    conditionSelected.CompareToType = conditionToModify.CompareToType;
                    formulaBuilderUC1.UpdateConditionStrings();
                    break;
                // Any other condition type is not saved.
                default:
                    return false;
            }

            // Later saves of this condition ask before overwriting.
            conditionSelectedIsNew = false;
            return true;
        }
    }
}
