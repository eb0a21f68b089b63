using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using System.Text.RegularExpressions;

using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprShared.Dialogs;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    /// <summary>
    /// Summary description for PostConditionDialog.
    /// </summary>
    public class PostConditionDialog : Form
    {
        private const int FOLDER_IMAGE = 1;
        private const int FOLDER_SELECTED_IMAGE = 2;
        private const int SCENARIO_IMAGE = 1;
        private const int TEST_IMAGE = 3;
        private const int ROOT_IMAGE = 0;
        private const int SCENARIO_SELECTED_IMAGE = 2;

        private Button btnOk;
        private Label label1;
        private ComboBox ultraComboPostCondition;
        private Button btnCancel;
        private TreeView ultraTreeView;
        private CreateConditionUC createCondition;
        private System.ComponentModel.IContainer components;
        private BaseCondition conditionSelected;
        private BaseCondition conditionToModify;
        private bool ignoreSelectionChange;
        private bool conditionSelectedIsNew;
        private ConditionMgr postConditionMgr = new ConditionMgr();
        private bool currentNodeFound;
        Hashtable nodeCollection = new Hashtable();
        private string CurrentNodeIndex = string.Empty; //refers to current test actually where the post condition is defined
        private BaseTest CurrentTest;
        private string dialogTypeStr = "Post Condition";
        private bool ignoreSelection;
        private ImageList imageList;
        private FormulaBuilderUC formulaBuilderUC1;
        private Button btnSaveCondition;
        private GroupBox groupBox1;
        private Button btnNewCondition;
        private GroupBox groupBox2;
        private Button btnDeleteCondition;
        private Label label2;
        private RadioButton radioMet;
        private RadioButton radioNotMet;
        private Button btnDeleteAllConditions;
        private ToolTip toolTip1;
        private TextBox txtBoxBranchTestName;
        private Label labelBranchWarning;
        private CheckBox chkBoxBranchByName;
        private CheckBox chkConditionActive;

        public PostConditionDialog(BaseTest currentTest)
        {
            //
            // Required for Windows Form Designer support
            //
            this.InitializeComponent();
            Dictionary<string, string> actionDictionary = new Dictionary<string, string>()
            {
                {"SkipTheFolder", "Skip The Folder"},
                {"SkipToNextLoopIteration", "Skip To Next Loop Iteration"},
                {"SkipToFirstTestAfterTheLoop", "Skip To First Test After The Loop"},
                {"SkipToNextCategory", "Skip To Next Category"},
                {"CompleteStop", "Complete Stop"},
                {"CompleteStopNoRetry", "Complete Stop NoRetry"},
                {"IgnoreSession", "Ignore Session"},
                {"RestartTestTree", "Restart Test Tree"},
                {"RestartTestTreeWithoutMustRuns", "Restart Test Tree Without Must Runs"},
                {"Branch", "Branch"},
                {"PauseTestTree", "Pause Test Tree"},
                {"None", "None"},
            };

            List<KeyValuePair<string, string>> myList = actionDictionary.ToList();

            this.ultraComboPostCondition.DataSource = myList;
            this.ultraComboPostCondition.SelectedValue = "None";

            this.formulaBuilderUC1.AddGridSelectionChangeHandler(new EventHandler(this.conditionGrid_SelectionChange));

            CurrentNodeIndex = currentTest.Index;
            CurrentTest = currentTest;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PostConditionDialog));
            this.btnOk = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.ultraComboPostCondition = new System.Windows.Forms.ComboBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.ultraTreeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.btnSaveCondition = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnDeleteAllConditions = new System.Windows.Forms.Button();
            this.btnDeleteCondition = new System.Windows.Forms.Button();
            this.btnNewCondition = new System.Windows.Forms.Button();
            this.createCondition = new RALNOZA.QsprTestObjects.TestConditions.CreateConditionUC();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.formulaBuilderUC1 = new RALNOZA.QsprTestObjects.TestConditions.FormulaBuilderUC();
            this.label2 = new System.Windows.Forms.Label();
            this.radioMet = new System.Windows.Forms.RadioButton();
            this.radioNotMet = new System.Windows.Forms.RadioButton();
            this.chkConditionActive = new System.Windows.Forms.CheckBox();
            this.txtBoxBranchTestName = new System.Windows.Forms.TextBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.chkBoxBranchByName = new System.Windows.Forms.CheckBox();
            this.labelBranchWarning = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOk
            // 
            this.btnOk.BackColor = System.Drawing.Color.White;
            this.btnOk.Location = new System.Drawing.Point(401, 522);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 3;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // label1
            // 
            this.label1.Location = new System.Drawing.Point(9, 522);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(76, 23);
            this.label1.TabIndex = 1;
            this.label1.Text = "Select Action:";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // ultraComboPostCondition
            // 
            this.ultraComboPostCondition.DisplayMember = "Value";
            this.ultraComboPostCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ultraComboPostCondition.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ultraComboPostCondition.Location = new System.Drawing.Point(91, 524);
            this.ultraComboPostCondition.Name = "ultraComboPostCondition";
            this.ultraComboPostCondition.Size = new System.Drawing.Size(204, 21);
            this.ultraComboPostCondition.TabIndex = 2;
            this.ultraComboPostCondition.ValueMember = "Key";
            this.ultraComboPostCondition.SelectedValueChanged += new System.EventHandler(this.ultraComboPostCondition_ValueChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.Color.White;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(320, 522);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // ultraTreeView
            // 
            this.ultraTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.ultraTreeView.HideSelection = false;
            this.ultraTreeView.ImageIndex = 0;
            this.ultraTreeView.ImageList = this.imageList;
            this.ultraTreeView.Location = new System.Drawing.Point(6, 550);
            this.ultraTreeView.Name = "ultraTreeView";
            this.ultraTreeView.SelectedImageIndex = 0;
            this.ultraTreeView.Size = new System.Drawing.Size(470, 114);
            this.ultraTreeView.TabIndex = 6;
            this.ultraTreeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.ultraTreeView_DrawNode);
            this.ultraTreeView.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.ultraTreeView_BeforeSelect);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "Root.png");
            this.imageList.Images.SetKeyName(1, "folder-closed.png");
            this.imageList.Images.SetKeyName(2, "folder-open.png");
            this.imageList.Images.SetKeyName(3, "TestTreeTest.png");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            // 
            // btnSaveCondition
            // 
            this.btnSaveCondition.Enabled = false;
            this.btnSaveCondition.Location = new System.Drawing.Point(367, 241);
            this.btnSaveCondition.Name = "btnSaveCondition";
            this.btnSaveCondition.Size = new System.Drawing.Size(99, 23);
            this.btnSaveCondition.TabIndex = 8;
            this.btnSaveCondition.Text = "Save Condition";
            this.btnSaveCondition.UseVisualStyleBackColor = true;
            this.btnSaveCondition.Click += new System.EventHandler(this.btnSaveCondition_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnDeleteAllConditions);
            this.groupBox1.Controls.Add(this.btnDeleteCondition);
            this.groupBox1.Controls.Add(this.btnNewCondition);
            this.groupBox1.Controls.Add(this.createCondition);
            this.groupBox1.Controls.Add(this.btnSaveCondition);
            this.groupBox1.Location = new System.Drawing.Point(4, 1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(472, 270);
            this.groupBox1.TabIndex = 9;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Condition Editor";
            // 
            // btnDeleteAllConditions
            // 
            this.btnDeleteAllConditions.Location = new System.Drawing.Point(218, 241);
            this.btnDeleteAllConditions.Name = "btnDeleteAllConditions";
            this.btnDeleteAllConditions.Size = new System.Drawing.Size(123, 23);
            this.btnDeleteAllConditions.TabIndex = 11;
            this.btnDeleteAllConditions.Text = "Delete All Conditions";
            this.btnDeleteAllConditions.UseVisualStyleBackColor = true;
            this.btnDeleteAllConditions.Click += new System.EventHandler(this.btnDeleteAllConditions_Click);
            // 
            // btnDeleteCondition
            // 
            this.btnDeleteCondition.Enabled = false;
            this.btnDeleteCondition.Location = new System.Drawing.Point(114, 241);
            this.btnDeleteCondition.Name = "btnDeleteCondition";
            this.btnDeleteCondition.Size = new System.Drawing.Size(98, 23);
            this.btnDeleteCondition.TabIndex = 10;
            this.btnDeleteCondition.Text = "Delete Condition";
            this.btnDeleteCondition.UseVisualStyleBackColor = true;
            this.btnDeleteCondition.Click += new System.EventHandler(this.btnDeleteCondition_Click);
            // 
            // btnNewCondition
            // 
            this.btnNewCondition.Location = new System.Drawing.Point(10, 241);
            this.btnNewCondition.Name = "btnNewCondition";
            this.btnNewCondition.Size = new System.Drawing.Size(98, 23);
            this.btnNewCondition.TabIndex = 9;
            this.btnNewCondition.Text = "New Condition";
            this.btnNewCondition.UseVisualStyleBackColor = true;
            this.btnNewCondition.Click += new System.EventHandler(this.btnNewCondition_Click);
            // 
            // createCondition
            // 
            this.createCondition.BackColor = System.Drawing.Color.White;
            this.createCondition.Condition = null;
            this.createCondition.Enabled = false;
            this.createCondition.Location = new System.Drawing.Point(6, 14);
            this.createCondition.Name = "createCondition";
            this.createCondition.Size = new System.Drawing.Size(460, 226);
            this.createCondition.TabIndex = 5;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.formulaBuilderUC1);
            this.groupBox2.Location = new System.Drawing.Point(4, 277);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(472, 222);
            this.groupBox2.TabIndex = 10;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Formula Editor";
            // 
            // formulaBuilderUC1
            // 
            this.formulaBuilderUC1.BackColor = System.Drawing.SystemColors.Window;
            this.formulaBuilderUC1.Expression = "";
            this.formulaBuilderUC1.Location = new System.Drawing.Point(6, 17);
            this.formulaBuilderUC1.Name = "formulaBuilderUC1";
            this.formulaBuilderUC1.Size = new System.Drawing.Size(460, 199);
            this.formulaBuilderUC1.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 505);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(166, 13);
            this.label2.TabIndex = 11;
            this.label2.Text = "Action will be taken if condition is:";
            // 
            // radioMet
            // 
            this.radioMet.AutoSize = true;
            this.radioMet.Checked = true;
            this.radioMet.Location = new System.Drawing.Point(181, 503);
            this.radioMet.Name = "radioMet";
            this.radioMet.Size = new System.Drawing.Size(42, 17);
            this.radioMet.TabIndex = 12;
            this.radioMet.TabStop = true;
            this.radioMet.Text = "met";
            this.radioMet.UseVisualStyleBackColor = true;
            // 
            // radioNotMet
            // 
            this.radioNotMet.AutoSize = true;
            this.radioNotMet.Location = new System.Drawing.Point(229, 503);
            this.radioNotMet.Name = "radioNotMet";
            this.radioNotMet.Size = new System.Drawing.Size(60, 17);
            this.radioNotMet.TabIndex = 13;
            this.radioNotMet.Text = "not met";
            this.radioNotMet.UseVisualStyleBackColor = true;
            // 
            // chkConditionActive
            // 
            this.chkConditionActive.AutoSize = true;
            this.chkConditionActive.Checked = true;
            this.chkConditionActive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkConditionActive.Location = new System.Drawing.Point(6, 712);
            this.chkConditionActive.Name = "chkConditionActive";
            this.chkConditionActive.Size = new System.Drawing.Size(103, 17);
            this.chkConditionActive.TabIndex = 8;
            this.chkConditionActive.Text = "Condition Active";
            this.chkConditionActive.UseVisualStyleBackColor = true;
            this.chkConditionActive.CheckedChanged += new System.EventHandler(this.chkConditionActive_CheckedChanged);
            // 
            // txtBoxBranchTestName
            // 
            this.txtBoxBranchTestName.Location = new System.Drawing.Point(151, 671);
            this.txtBoxBranchTestName.Name = "txtBoxBranchTestName";
            this.txtBoxBranchTestName.Size = new System.Drawing.Size(162, 20);
            this.txtBoxBranchTestName.TabIndex = 15;
            this.toolTip1.SetToolTip(this.txtBoxBranchTestName, "Enter a testname to branch to.\r\nThis will branch to the next test that matches th" +
                    "is name."); this.txtBoxBranchTestName.LostFocus += new System.EventHandler(this.txtBoxBranchTestName_LostFocus);
            // 
            // toolTip1
            // 
            this.toolTip1.AutomaticDelay = 200;
            this.toolTip1.AutoPopDelay = 5000;
            this.toolTip1.InitialDelay = 200;
            this.toolTip1.ReshowDelay = 40;
            // 
            // chkBoxBranchByName
            // 
            this.chkBoxBranchByName.AutoSize = true;
            this.chkBoxBranchByName.Location = new System.Drawing.Point(14, 673);
            this.chkBoxBranchByName.Name = "chkBoxBranchByName";
            this.chkBoxBranchByName.Size = new System.Drawing.Size(131, 17);
            this.chkBoxBranchByName.TabIndex = 17;
            this.chkBoxBranchByName.Text = "Branch To TestName:";
            this.toolTip1.SetToolTip(this.chkBoxBranchByName, "Branch to the next test that matches the name entered.");
            this.chkBoxBranchByName.UseVisualStyleBackColor = true;
            this.chkBoxBranchByName.CheckedChanged += new System.EventHandler(this.chkBoxBranchByName_CheckedChanged);
            // 
            // labelBranchWarning
            // 
            this.labelBranchWarning.AutoSize = true;
            this.labelBranchWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelBranchWarning.ForeColor = System.Drawing.Color.Red;
            this.labelBranchWarning.Location = new System.Drawing.Point(127, 696);
            this.labelBranchWarning.Name = "labelBranchWarning";
            this.labelBranchWarning.Size = new System.Drawing.Size(359, 13);
            this.labelBranchWarning.TabIndex = 16;
            this.labelBranchWarning.Text = "Warning: No matching test names found after the current test!";
            this.labelBranchWarning.Visible = false;
            // 
            // PostConditionDialog
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.AutoScroll = true;
            this.AutoScrollMargin = new System.Drawing.Size(0, 3);
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(494, 733);
            this.Controls.Add(this.chkBoxBranchByName);
            this.Controls.Add(this.labelBranchWarning);
            this.Controls.Add(this.txtBoxBranchTestName);
            this.Controls.Add(this.chkConditionActive);
            this.Controls.Add(this.radioNotMet);
            this.Controls.Add(this.radioMet);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.ultraTreeView);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.ultraComboPostCondition);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnOk);
            this.MaximumSize = new System.Drawing.Size(510, 772);
            this.MinimumSize = new System.Drawing.Size(489, 100);
            this.Name = "PostConditionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QSPR Test Post Condition";
            this.Load += new System.EventHandler(this.PostConditionDialog_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private void txtBoxBranchTestName_LostFocus(object sender, EventArgs e)
        {
            UpdateBranchWarningVisibility();
        }

        private void UpdateBranchWarningVisibility()
        {
            BaseTest foundTest = this.CurrentTest.Root.FindTestFromTestName(txtBoxBranchTestName.Text, false, this.CurrentTest.Index);
            if (foundTest == null)
            {
                labelBranchWarning.Visible = true;
            }
            else
            {
                labelBranchWarning.Visible = false;
            }
        }

        public ConditionMgr PostConditionMgr
        {
            get { return postConditionMgr; }
            set { postConditionMgr = value; }
        }

        public ParameterCollection Parameters
        {
            set
            {
                createCondition.Parameters = value;
            }
        }

        private void PostConditionDialog_Load(object sender, EventArgs e)
        {
            try
            {
                if (postConditionMgr == null)
                {
                    postConditionMgr = new ConditionMgr();
                }
                foreach (BaseCondition condition in postConditionMgr.Conditions)
                {
                    formulaBuilderUC1.AddCondition(condition);
                }
                formulaBuilderUC1.Expression = postConditionMgr.Expression;

                this.chkConditionActive.Checked = postConditionMgr.Enabled;
                this.radioNotMet.Checked = postConditionMgr.NegateResult;

                this.ultraComboPostCondition.SelectedValue = postConditionMgr.Action.ToString();

                RootTest root = this.CurrentTest.Root;
                TreeNode node = this.ultraTreeView.Nodes.Add("", root.Properties.TestName);
                node.Tag = root;
                node.ForeColor = System.Drawing.Color.Red;
                this.nodeCollection.Add(root.Index, node);
                this.LoadTree(root, node);//load the treeview with all the tests of the test tree
                this.ResetTestTree(node);//configure the images etc
                this.ultraTreeView.Nodes[0].Expand();

                if (postConditionMgr.Action == PostConditionActions.Branch)
                {
                    if (!postConditionMgr.BranchByTestName && this.nodeCollection.ContainsKey(postConditionMgr.BranchTestIndex))
                    {
                        TreeNode destNode = this.nodeCollection[postConditionMgr.BranchTestIndex] as TreeNode;
                        this.ultraTreeView.SelectedNode = destNode;
                        destNode.EnsureVisible();
                    }
                    else if (postConditionMgr.BranchByTestName)
                    {
                        chkBoxBranchByName.Checked = true;
                        txtBoxBranchTestName.Text = postConditionMgr.BranchOnTestName;

                        UpdateBranchWarningVisibility();
                    }
                    else
                    {
                        AppMessageDialog.Show(this, "Branch Post Condition test not found.", "QSPR - Message Center", MessageBoxButtons.OK,
                                              MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.ErrorDialog);
                    }
                }

            }
            catch
            {
            }
        }

        /// <summary>
        /// Recursive method to load the tree view with the tests of the folder
        /// </summary>
        private void LoadTree(FolderTest folder, TreeNode parentNode)
        {
            try
            {
                TreeNode testNode;
                //go through the tests for the folder
                foreach (BaseTest test in folder.TestList)
                {
                    testNode = parentNode.Nodes.Add("", test.Properties.TestName);
                    testNode.Tag = test;
                    this.nodeCollection.Add(test.Index, testNode);
                    if (this.CurrentNodeIndex == test.Index)
                    {
                        testNode.ForeColor = System.Drawing.Color.Red;
                        this.currentNodeFound = true;
                    }
                    if (!this.currentNodeFound)
                    {
                        testNode.ForeColor = System.Drawing.Color.Red;
                    }
                    if (test is FolderTest folderTest)
                    {
                        this.LoadTree(folderTest, testNode);
                    }

                    if (test is FolderTest)
                    {
                        FolderTest folderTest2 = test as FolderTest;
                        if (folderTest2.FolderProperties.Expanded)
                        {
                            testNode.Expand();
                        }
                    }
                }
            }
            catch
            {
            }
        }

        private void ResetTestTree(TreeNode ParentNode)
        {
            if (ParentNode.Nodes.Count > 0)
            {
                BaseTest testNode = (BaseTest)ParentNode.Tag;
                if (testNode is RootTest)
                {
                    ParentNode.ImageIndex = ROOT_IMAGE;
                    ParentNode.SelectedImageIndex = ROOT_IMAGE;
                }
                else
                {
                    if (((FolderTest)testNode).FolderProperties.Scenarios != null)
                    {
                        if (((FolderTest)testNode).FolderProperties.Scenarios.Count > 0)
                        {
                            ParentNode.ImageIndex = SCENARIO_IMAGE;
                            ParentNode.SelectedImageIndex = SCENARIO_SELECTED_IMAGE;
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

            foreach (TreeNode childNode in ParentNode.Nodes)
            {
                if (childNode.Nodes.Count > 0)
                {
                    BaseTest testNode = (BaseTest)childNode.Tag;
                    if (((FolderTest)testNode).FolderProperties.Scenarios != null)
                    {
                        if (((FolderTest)testNode).FolderProperties.Scenarios.Count > 0)
                        {
                            childNode.ImageIndex = SCENARIO_IMAGE;
                            childNode.SelectedImageIndex = SCENARIO_SELECTED_IMAGE;
                        }
                        else
                        {
                            childNode.ImageIndex = FOLDER_IMAGE;
                            childNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                        }
                    }
                    else
                    {
                        childNode.ImageIndex = FOLDER_IMAGE;
                        childNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                    }
                    if(testNode.Properties.LinkNode)
                    {
                        if(testNode.Properties.IsLinkActive == false || testNode.Properties.IsLinkActive == null)
                        {
                            childNode.ForeColor = System.Drawing.Color.Red;
                        }
                    }
                    this.ResetTestTree(childNode);
                }
                else
                {
                    BaseTest testNode = (BaseTest)childNode.Tag;
                    if (testNode is FolderTest)
                    {
                        childNode.ImageIndex = FOLDER_IMAGE;
                        childNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
                    }
                    else
                    {
                        childNode.ImageIndex = TEST_IMAGE;
                        childNode.SelectedImageIndex = TEST_IMAGE;
                    }
                    if (testNode.Properties.LinkNode)
                    {
                        if (testNode.Properties.IsLinkActive == false || testNode.Properties.IsLinkActive == null)
                        {
                            childNode.ForeColor = System.Drawing.Color.Red;
                        }
                    }
                }
            }
        }

        private void chkConditionActive_CheckedChanged(object sender, EventArgs e)
        {
            if (chkConditionActive.Checked)
            {
                radioMet.Enabled = true;
                radioNotMet.Enabled = true;
                label1.ForeColor = SystemColors.ControlText;
            }
            else
            {
                label1.ForeColor = SystemColors.ControlDarkDark;
            }
        }

        private void btnOk_Click(object sender, EventArgs e)
        {
            DialogResult response;
            if (HasConditionChanged())
            {
                response = AppMessageDialog.Show(conditionSelected.Name + " has changed. Do you want to save?", "QSPR - Message Center", MessageBoxButtons.YesNoCancel,
                                    MessageBoxIcon.Exclamation, DialogResult.Yes, MessageDialogType.InfoDialog);
                if (response == DialogResult.Yes)
                {
                    conditionSelectedIsNew = true;
                    if (!SaveCondition())
                    {
                        return;
                    }
                }
                else if (response == DialogResult.Cancel)
                {
                    return;
                }
            }


            PostConditionActions action = new PostConditionActions();
            action = (PostConditionActions)Enum.Parse(action.GetType(), this.ultraComboPostCondition.SelectedValue.ToString());
            if (action == PostConditionActions.None)
            {
                if (AppMessageDialog.Show("There is no action selected for this Post Condition.", "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, DialogResult.OK, MessageDialogType.InfoDialog) == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
            }

            if (!this.chkConditionActive.Checked)
            {
                response = AppMessageDialog.Show(this, dialogTypeStr + " is not enabled. Do you want to enable it?", "QSPR - Message Center",
                                                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Exclamation, DialogResult.No, MessageDialogType.InfoDialog);
                if (response == DialogResult.Yes)
                {
                    this.chkConditionActive.Checked = true;
                }
                else if (response == DialogResult.Cancel)
                {
                    return;
                }
            }

            if (action == PostConditionActions.Branch)
            {
                if (!chkBoxBranchByName.Checked)
                {
                    if (this.ultraTreeView.SelectedNode == null)
                    {
                        AppMessageDialog.Show(this, "Test should be selected from the tree view for Branch Post Condition.", "QSPR - Message Center", MessageBoxButtons.OK,
                                                MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.ErrorDialog);
                        return;
                    }
                    if (this.ultraTreeView.SelectedNode == this.ultraTreeView.Nodes[0])
                    {
                        AppMessageDialog.Show(this, "The tree node to branch to must be after the current test for Branch Post Condition.", "QSPR - Message Center", MessageBoxButtons.OK,
                                                MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.ErrorDialog);
                        return;
                    }
                }
                else
                {
                    if (string.IsNullOrWhiteSpace(txtBoxBranchTestName.Text))
                    {
                        AppMessageDialog.Show(this, "TestName entered cannot be blank for Branch Post Condition.", "QSPR - Message Center", MessageBoxButtons.OK,
                                                MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.ErrorDialog);
                        return;
                    }
                }
            }

            if (formulaBuilderUC1.Expression.Trim().Length == 0 && formulaBuilderUC1.NumberOfConditions == 1 && action != PostConditionActions.None && chkConditionActive.Checked)
            {
                if (AppMessageDialog.Show("Default expression will be used: " + formulaBuilderUC1.GetCondition(0).Name, "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, DialogResult.OK, MessageDialogType.InfoDialog) == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
                formulaBuilderUC1.Expression = formulaBuilderUC1.GetCondition(0).Name;
            }


            if ((formulaBuilderUC1.Expression.Trim().Length == 0 && action == PostConditionActions.None && !chkConditionActive.Checked) == true
                    || formulaBuilderUC1.CheckSyntax(false))
            {
                this.postConditionMgr = new ConditionMgr(this.formulaBuilderUC1.Expression);
                this.postConditionMgr.Enabled = this.chkConditionActive.Checked;
                for (int i = 0; i < formulaBuilderUC1.NumberOfConditions; i++)
                {
                    this.postConditionMgr.AddCondition(formulaBuilderUC1.GetCondition(i));
                }
                this.postConditionMgr.NegateResult = this.radioNotMet.Checked;
                this.postConditionMgr.Action = action;

                if (action == PostConditionActions.Branch)
                {
                    if (!chkBoxBranchByName.Checked && this.ultraTreeView.SelectedNode != null)
                    {
                        BaseTest selectedTest = this.ultraTreeView.SelectedNode.Tag as BaseTest;
                        if (selectedTest != null)
                        {
                            this.postConditionMgr.BranchTestIndex = selectedTest.Index;
                            this.postConditionMgr.BranchOnTestName = selectedTest.Properties.TestName;
                        }
                    }
                    else if (chkBoxBranchByName.Checked && !string.IsNullOrWhiteSpace(txtBoxBranchTestName.Text))
                    {
                        this.postConditionMgr.BranchOnTestName = txtBoxBranchTestName.Text;
                        postConditionMgr.BranchByTestName = true;
                    }
                }
            }
            else
            {
                return;
            }

            this.DialogResult = DialogResult.OK;
            this.CurrentTest.Root.Scheduler.GlobalStatus.RegistrationStatus.ParameterAttributeChanged = true;
            this.Close();
        }

        private void ultraTreeView_BeforeSelect(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            if (ignoreSelection)
            {
                return;
            }

            if (e.Node.ForeColor == Color.Red)
            {
                this.ignoreSelection = true;
                e.Cancel = true;
                this.ultraTreeView.SelectedNode = null;
                AppMessageDialog.Show(this, "Tests below currently selected test can be selected for Branching.", "QSPR - Message Center", MessageBoxButtons.OK,
                                        MessageBoxIcon.Information, DialogResult.OK, default(MessageDialogType));
                this.ignoreSelection = false;
            }
        }

        private void ultraTreeView_DrawNode(object sender, System.Windows.Forms.DrawTreeNodeEventArgs e)
        {
            if (e.Node == null)
            {
                return;
            }

            if ((e.Node.IsSelected == true) && (ultraTreeView.Focused == false))
            {
                Font nodeFont = e.Node.NodeFont;
                if (nodeFont == null)
                {
                    nodeFont = ultraTreeView.Font;
                }

                e.Graphics.FillRectangle(SystemBrushes.Highlight, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, nodeFont, e.Bounds, SystemColors.HighlightText, TextFormatFlags.Default);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        private void ultraComboPostCondition_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                bool enable = false;

                if (ultraComboPostCondition.SelectedValue.ToString() == PostConditionActions.Branch.ToString())
                {
                    enable = true;
                }

                ultraTreeView.Enabled = enable;
                chkBoxBranchByName.Enabled = enable;

                if (enable && chkBoxBranchByName.Checked)
                {
                    txtBoxBranchTestName.Enabled = true;
                }
                else
                {
                    txtBoxBranchTestName.Enabled = false;
                }
            }
            catch
            {
            }

        }




        private void conditionGrid_SelectionChange(object sender, EventArgs e)
        {
            if (!ignoreSelectionChange)
            {
                ignoreSelectionChange = true;
                if (HasConditionChanged())
                {
                    DialogResult response;
                    response = AppMessageDialog.Show(conditionSelected.Name + " has changed. Do you want to save?", "QSPR - Message Center", MessageBoxButtons.YesNoCancel,
                                MessageBoxIcon.Exclamation, DialogResult.Yes, MessageDialogType.InfoDialog);
                    if (response == DialogResult.Yes)
                    {
                        conditionSelectedIsNew = true;
                        if (!SaveCondition())
                        {
                            formulaBuilderUC1.HighlightedCondition = conditionSelected;
                            ignoreSelectionChange = false;
                            return;
                        }
                    }
                    else if (response == DialogResult.Cancel)
                    {
                        formulaBuilderUC1.HighlightedCondition = conditionSelected;
                        ignoreSelectionChange = false;
                        return;
                    }
                }
                if (formulaBuilderUC1.SelectedCondition != null)
                {
                    btnDeleteCondition.Enabled = true;
                    btnSaveCondition.Enabled = true;
                    createCondition.Enabled = true;
                    conditionSelected = formulaBuilderUC1.SelectedCondition;
                    conditionToModify = conditionSelected.Clone();
                    createCondition.Condition = conditionToModify;
                    conditionSelectedIsNew = false;
                }

                ignoreSelectionChange = false;
            }
        }

        private void btnNewCondition_Click(object sender, EventArgs e)
        {
            ignoreSelectionChange = true;
            DialogResult response;
            if (HasConditionChanged())
            {
                response = AppMessageDialog.Show(conditionSelected.Name + " has changed. Do you want to save?", "QSPR - Message Center", MessageBoxButtons.YesNoCancel,
                            MessageBoxIcon.Exclamation, DialogResult.Yes, MessageDialogType.InfoDialog);
                if (response == DialogResult.Yes)
                {
                    conditionSelectedIsNew = true;
                    if (!SaveCondition())
                    {
                        ignoreSelectionChange = false;
                        return;
                    }
                }
                else if (response == DialogResult.Cancel)
                {
                    ignoreSelectionChange = false;
                    return;
                }
            }
            TestPostCondition newCondition = new TestPostCondition();
            newCondition.root = CurrentTest.Root;
            if (conditionSelected != null)
            {
                conditionSelected.Copy(newCondition);
            }
            else
            {
                newCondition.TestConditionType = ConditionType.TestResult;
                newCondition.Result = TestResult.Pass;
            }
            int index = 1;
            for (; formulaBuilderUC1.GetCondition("C" + index) != null; index++)
            {
            }
            newCondition.Name = "C" + index;
            btnDeleteCondition.Enabled = true;
            btnSaveCondition.Enabled = true;
            createCondition.Enabled = true;
            conditionSelected = newCondition;
            conditionToModify = newCondition.Clone();
            formulaBuilderUC1.AddCondition(newCondition);
            formulaBuilderUC1.HighlightedCondition = newCondition;
            createCondition.Condition = conditionToModify;
            ignoreSelectionChange = false;
            conditionSelectedIsNew = true;
        }

        private void btnSaveCondition_Click(object sender, EventArgs e)
        {
            SaveCondition();
        }

        private void btnDeleteCondition_Click(object sender, EventArgs e)
        {
            ignoreSelectionChange = true;
            if (AppMessageDialog.Show("Are you sure you want to delete " + conditionSelected.Name + "?", "Delete Condition", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, DialogResult.Yes, MessageDialogType.InfoDialog) == DialogResult.Yes)
            {
                formulaBuilderUC1.RemoveCondition(conditionSelected);
                formulaBuilderUC1.HighlightedCondition = null;
                conditionSelected = null;
                conditionToModify = null;

                btnDeleteCondition.Enabled = false;
                btnSaveCondition.Enabled = false;
                createCondition.Enabled = false;
            }
            ignoreSelectionChange = false;
        }

        private void btnDeleteAllConditions_Click(object sender, EventArgs e)
        {
            ignoreSelectionChange = true;
            if (AppMessageDialog.Show("Are you sure you want to delete all conditions?", "Delete Condition", MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, DialogResult.Yes, MessageDialogType.InfoDialog) == DialogResult.Yes)
            {
                formulaBuilderUC1.RemoveAllConditions();
                formulaBuilderUC1.HighlightedCondition = null;
                conditionSelected = null;
                conditionToModify = null;

                btnDeleteCondition.Enabled = false;
                btnSaveCondition.Enabled = false;
                createCondition.Enabled = false;
            }
            ignoreSelectionChange = false;
        }

        private bool HasConditionChanged()
        {
            if (conditionSelected == null)
            {
                return false;
            }
            return !conditionSelected.Equals(conditionToModify);
        }

        private bool SaveCondition()
        {
            Regex regex = new Regex("[^a-zA-Z0-9_]");
            if (!conditionSelectedIsNew && AppMessageDialog.Show("Do you want to overwrite condition " + conditionSelected.Name + "?", "QSPR - Message Center", MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.Yes, MessageDialogType.InfoDialog) == DialogResult.No)
            {
                return false;
            }
            string message = "";
            if (conditionToModify.Name.Length == 0)
            {
                message = "Please enter a condition name.";
            }
            else if (regex.IsMatch(conditionToModify.Name))
            {
                message = "Condition names can only contain alphanumeric characters and underscores.\n" +
                    "Spaces, tabs, and special characters are not allowed.";
            }
            else
            {
                BaseCondition condition;
                for (int i = 0; i < formulaBuilderUC1.NumberOfConditions; i++)
                {
                    condition = formulaBuilderUC1.GetCondition(i);
                    if (!condition.Equals(conditionSelected) && condition.Name.Equals(conditionToModify.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        message = "A condition with name " + conditionToModify.Name + " already exists.";
                    }
                }
            }

            if (message != "")
            {
                AppMessageDialog.Show(this, message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.ErrorDialog);
                return false;
            }

            switch (conditionToModify.TestConditionType)
            {
                case ConditionType.TestParameters:
                    message = "";
                    if (conditionToModify.ParameterName.Trim().Length == 0)
                    {
                        message += "Parameter selection is required. ";
                    }
                    ParameterCls parameterCls = createCondition.GetSelectedParameter();
                    if (parameterCls != null)
                    {
                        if (conditionToModify.CompareToType == CompareType.Value && parameterCls.IsValueValid(conditionToModify.ParameterValue) == false)
                        {
                            message += "Parameter value is not valid. ";
                        }
                        else if (conditionToModify.CompareToType == CompareType.Value && conditionToModify.ParameterValue.Length == 0)
                        {
                            DialogResult response = AppMessageDialog.Show(this, "Parameter Value is Empty String. Do you want to continue?",
                                                                          "QSPR - Message Center", MessageBoxButtons.YesNo,
                                                                          MessageBoxIcon.Exclamation, DialogResult.Yes, MessageDialogType.InfoDialog);

                            if (response == DialogResult.No)
                            {
                                return false;
                            }
                        }
                        else if (conditionToModify.CompareToType == CompareType.GlobalVariable
                            && conditionToModify.GVToCompareName == "")
                        {
                            message += "A global variable to compare to is not selected. ";
                        }
                    }
                    if (message != "")
                    {
                        AppMessageDialog.Show(this, message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.ErrorDialog);
                        return false;
                    }
                    conditionSelected.Name = conditionToModify.Name;
                    conditionSelected.TestConditionType = conditionToModify.TestConditionType;
                    conditionSelected.ParameterName = conditionToModify.ParameterName;
                    conditionSelected.ParameterIndex = conditionToModify.ParameterIndex;
                    conditionSelected.ParameterSign = conditionToModify.ParameterSign;
                    conditionSelected.ParameterValue = conditionToModify.ParameterValue;
                    conditionSelected.GVToCompareName = conditionToModify.GVToCompareName;
                    conditionSelected.CompareToType = conditionToModify.CompareToType;
                    formulaBuilderUC1.UpdateConditionStrings();
                    break;
                case ConditionType.TestResult:
                    conditionSelected.Name = conditionToModify.Name;
                    conditionSelected.TestConditionType = conditionToModify.TestConditionType;
                    conditionSelected.Result = conditionToModify.Result;
                    formulaBuilderUC1.UpdateConditionStrings();
                    break;
                case ConditionType.GlobalVariables:
                    message = "";
                    if (conditionToModify.GlobalVariableName.Trim().Length == 0)
                    {
                        message += "Global variable selection is required.";
                    }
                    if (conditionToModify.CompareToType == CompareType.Value && conditionToModify.GlobalVariableValue.Length == 0)
                    {
                        DialogResult response = AppMessageDialog.Show(this, "Global variable value is Empty String. Do you want to continue?",
                                                                      "QSPR - Message Center",
                                                                      MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation,
                                                                      DialogResult.Yes, MessageDialogType.InfoDialog);
                        if (response == DialogResult.No)
                        {
                            return false;
                        }
                    }
                    else if (conditionToModify.CompareToType == CompareType.GlobalVariable
                        && conditionToModify.GVToCompareName == "")
                    {
                        message += "A global variable to compare to is not selected.";
                    }
                    else if (conditionToModify.CompareToType == CompareType.LowerLimit || conditionToModify.CompareToType == CompareType.UpperLimit)
                    {
                        message += "Condition type error. ";
                    }
                    if (message != "")
                    {
                        AppMessageDialog.Show(this, message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.ErrorDialog);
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
            }

            conditionSelectedIsNew = false;
            return true;
        }

        private void chkBoxBranchByName_CheckedChanged(object sender, EventArgs e)
        {
            if (chkBoxBranchByName.Checked)
            {
                this.ultraTreeView.SelectedNode = null;
                this.ultraTreeView.Enabled = false;
                txtBoxBranchTestName.Enabled = true;
            }
            else
            {
                this.ultraTreeView.Enabled = true;
                txtBoxBranchTestName.Enabled = false;
                txtBoxBranchTestName.Text = "";
            }
        }


    }
}
