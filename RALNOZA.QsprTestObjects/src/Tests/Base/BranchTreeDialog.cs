/*
 * Shows a modal dialog where the user picks where the current test branches to, either by
 * selecting a node in a tree of the whole test hierarchy or by typing a test name. On Load,
 * LoadTrees walks the root test depth-first through ConstructTTDTree and paints crimson every test
 * up to and including the current one, plus active link nodes. BeforeSelect then refuses any
 * crimson node. The checkbox switches between tree mode and name mode, enabling one input and
 * disabling the other. OK leaves the choice in SelectedNodeIndex, SelectedNodeName and
 * BranchByTestName for the caller to read after the dialog closes.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using RALNOZA.QsprShared.Trace;
using System.Runtime.Serialization.Formatters.Binary;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
  public class BranchTreeDialog : Form
  {
    #region data members
    /// <summary>
    /// Indices into imageListOffice2003Small, whose keys are 0 folder-closed, 1 Root and 2
    /// TestTreeTest, so loop nodes reuse the folder image.
    /// </summary>
    const int FOLDER_IMAGE = 0;
    const int LOOP_IMAGE = 0;
    const int ROOT_IMAGE = 1;
    const int TEST_IMAGE = 2;

    RootTest root = new RootTest("Root");
    string currentNodeIndex = "";
    string selectedNodeName = "";
    string selectedNodeIndex = "";
    bool branchByTestName = false;
    /// <summary>
    /// Turns true once ConstructTTDTree reaches the test whose Index equals currentNodeIndex in
    /// depth-first order, and is not reset here.
    /// </summary>
    bool currentNodeFound = false;

    BaseTest currentTest;

    private System.ComponentModel.IContainer components;
    private ImageList imageListOffice2003Small;
    private Panel panelBottom;
    private TreeView ultraTreeTTDView;
    private Button btnOk;
    private Panel panelTop;
    private TextBox txtBoxBranchTestName;
    private CheckBox chkBoxBranchOnTestName;
    private Label labelBranchWarning;
    private Button btnCancel;

    #endregion data members

    #region properties

    /// <summary>
    /// Write-only; the constructor already takes root from currentTest.Root, so setting this before
    /// Load changes which tree LoadTrees builds.
    /// </summary>
    public RootTest Root
    {
      set { root = value; }
    }

    public string SelectedNodeName
    {
      get { return selectedNodeName; }
      set { selectedNodeName = value; }
    }

    public string SelectedNodeIndex
    {
      get { return selectedNodeIndex; }
      set { selectedNodeIndex = value; }
    }

    public bool BranchByTestName
    {
      get { return branchByTestName; }
      set { branchByTestName = value; }
    }

    #endregion properties

    #region constructor

    /// <summary>
    /// currentTest must not be null, because its Index and Root are read at once.
    /// </summary>
    public BranchTreeDialog(BaseTest currentTest)
    {
      InitializeComponent();
      this.currentTest = currentTest;
      currentNodeIndex = currentTest.Index;

      root = this.currentTest.Root;
    }

    #endregion constructor

    #region designer

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BranchTreeDialog));
      this.imageListOffice2003Small = new ImageList(this.components);
      this.panelBottom = new Panel();
      this.btnCancel = new Button();
      this.btnOk = new Button();
      this.ultraTreeTTDView = new TreeView();
      this.panelTop = new Panel();
      this.chkBoxBranchOnTestName = new CheckBox();
      this.txtBoxBranchTestName = new TextBox();
      this.labelBranchWarning = new Label();
      this.panelBottom.SuspendLayout();
      this.panelTop.SuspendLayout();
      this.SuspendLayout();
      // 
      // imageListOffice2003Small
      // 
      this.imageListOffice2003Small.ImageStream = ((ImageListStreamer)(resources.GetObject("imageListOffice2003Small.ImageStream")));
      this.imageListOffice2003Small.TransparentColor = System.Drawing.Color.Transparent;
      this.imageListOffice2003Small.Images.SetKeyName(0, "folder-closed.png");
      this.imageListOffice2003Small.Images.SetKeyName(1, "Root.png");
      this.imageListOffice2003Small.Images.SetKeyName(2, "TestTreeTest.png");
      // 
      // panelBottom
      // 
      this.panelBottom.Controls.Add(this.btnCancel);
      this.panelBottom.Controls.Add(this.btnOk);
      this.panelBottom.Dock = DockStyle.Bottom;
      this.panelBottom.Location = new System.Drawing.Point(0, 382);
      this.panelBottom.Name = "panelBottom";
      this.panelBottom.Size = new System.Drawing.Size(600, 32);
      this.panelBottom.TabIndex = 3;
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnCancel.DialogResult = DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(424, 4);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 0;
      this.btnCancel.Text = "Cancel";
      this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
      // 
      // btnOk
      // 
      this.btnOk.Anchor = AnchorStyles.Top | AnchorStyles.Right;
      this.btnOk.DialogResult = DialogResult.OK;
      this.btnOk.Location = new System.Drawing.Point(512, 4);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 1;
      this.btnOk.Text = "Ok";
      this.btnOk.Click += new EventHandler(this.btnOk_Click);
      // 
      // ultraTreeTTDView
      // 
      this.ultraTreeTTDView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
      this.ultraTreeTTDView.BackColor = System.Drawing.Color.White;
      this.ultraTreeTTDView.Enabled = false;
      this.ultraTreeTTDView.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.ultraTreeTTDView.ForeColor = System.Drawing.Color.Black;
      this.ultraTreeTTDView.HideSelection = false;
      this.ultraTreeTTDView.ImageIndex = 0;
      this.ultraTreeTTDView.ImageList = this.imageListOffice2003Small;
      this.ultraTreeTTDView.Indent = 22;
      this.ultraTreeTTDView.Location = new System.Drawing.Point(0, 56);
      this.ultraTreeTTDView.Margin = new Padding(0);
      this.ultraTreeTTDView.Name = "ultraTreeTTDView";
      this.ultraTreeTTDView.PathSeparator = ".";
      this.ultraTreeTTDView.SelectedImageIndex = 0;
      this.ultraTreeTTDView.Size = new System.Drawing.Size(600, 326);
      this.ultraTreeTTDView.TabIndex = 0;
      this.ultraTreeTTDView.BeforeSelect += new TreeViewCancelEventHandler(this.ultraTreeTTDView_BeforeSelect);
      // 
      // panelTop
      // 
      this.panelTop.Controls.Add(this.labelBranchWarning);
      this.panelTop.Controls.Add(this.txtBoxBranchTestName);
      this.panelTop.Controls.Add(this.chkBoxBranchOnTestName);
      this.panelTop.Dock = DockStyle.Top;
      this.panelTop.Location = new System.Drawing.Point(0, 0);
      this.panelTop.Margin = new Padding(0);
      this.panelTop.Name = "panelTop";
      this.panelTop.Size = new System.Drawing.Size(600, 56);
      this.panelTop.TabIndex = 4;
      // 
      // chkBoxBranchOnTestName
      // 
      this.chkBoxBranchOnTestName.AutoSize = true;
      this.chkBoxBranchOnTestName.Location = new System.Drawing.Point(12, 10);
      this.chkBoxBranchOnTestName.Name = "chkBoxBranchOnTestName";
      this.chkBoxBranchOnTestName.Size = new System.Drawing.Size(133, 17);
      this.chkBoxBranchOnTestName.TabIndex = 0;
      this.chkBoxBranchOnTestName.Text = "Branch on TestName: ";
      this.chkBoxBranchOnTestName.UseVisualStyleBackColor = true;
      this.chkBoxBranchOnTestName.CheckedChanged += new EventHandler(this.chkBoxBranchOnTestName_CheckedChanged);
      // 
      // txtBoxBranchTestName
      // 
      this.txtBoxBranchTestName.Enabled = false;
      this.txtBoxBranchTestName.Location = new System.Drawing.Point(151, 7);
      this.txtBoxBranchTestName.Name = "txtBoxBranchTestName";
      this.txtBoxBranchTestName.Size = new System.Drawing.Size(157, 20);
      this.txtBoxBranchTestName.TabIndex = 1;
      // 
      // labelBranchWarning
      // 
      this.labelBranchWarning.AutoSize = true;
      this.labelBranchWarning.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.labelBranchWarning.ForeColor = System.Drawing.Color.Red;
      this.labelBranchWarning.Location = new System.Drawing.Point(148, 30);
      this.labelBranchWarning.Name = "labelBranchWarning";
      this.labelBranchWarning.Size = new System.Drawing.Size(359, 13);
      this.labelBranchWarning.TabIndex = 17;
      this.labelBranchWarning.Text = "Warning: No matching test names found after the current test!";
      this.labelBranchWarning.Visible = false;
      // 
      // BranchTreeDialog
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(600, 414);
      this.Controls.Add(this.panelTop);
      this.Controls.Add(this.ultraTreeTTDView);
      this.Controls.Add(this.panelBottom);
      this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
      this.Name = "BranchTreeDialog";
      this.ShowIcon = false;
      this.StartPosition = FormStartPosition.CenterScreen;
      this.Text = "Branch Test Dialog";
      this.Load += new EventHandler(this.BranchTreeDialog_Load);
      this.panelBottom.ResumeLayout(false);
      this.panelTop.ResumeLayout(false);
      this.panelTop.PerformLayout();
      this.ResumeLayout(false);
    }

    #endregion designer

    #region form events

    private void BranchTreeDialog_Load(object sender, EventArgs e)
    {
      LoadTrees();

      if (currentTest.Properties.BranchOnErrorByName)
      {
        // The name is filled in before Checked is set because the CheckedChanged handler checks
        // the warning against this text.
        this.txtBoxBranchTestName.Text = currentTest.Properties.BranchOnErrorName;
        chkBoxBranchOnTestName.Checked = true;

        txtBoxBranchTestName.Enabled = true;
        ultraTreeTTDView.Enabled = false;
      }
      else
      {
        txtBoxBranchTestName.Enabled = false;
        ultraTreeTTDView.Enabled = true;
      }
    }

    #endregion form events

    #region form methods

    public void LoadTrees()
    {
      TraceMessage.Write(this.ToString(), "LoadTrees", TraceMessageType.Information);

      try
      {
        TreeNode uNode = new TreeNode("Root");

        // Suppresses redraws while the recursive walk adds nodes.
        ultraTreeTTDView.BeginUpdate();

        uNode.Text = root.Properties.TestName;
        uNode.Tag = root;
        uNode.ImageIndex = ROOT_IMAGE;
        ultraTreeTTDView.Nodes.Add(uNode);

        ConstructTTDTree(uNode, root);

        ultraTreeTTDView.EndUpdate();
        ultraTreeTTDView.ExpandAll();
        // Marking the root node crimson makes BeforeSelect refuse it, so OK never reads a root
        // tag.
        uNode.ForeColor = System.Drawing.Color.Crimson;
      }
      catch (Exception ex)
      {
        TraceMessage.Write(this.ToString(), "LoadTrees " + ex.Message, TraceMessageType.Error);
      }
    }

    /// <summary>
    /// Depth-first search of pNode's descendants, not pNode itself, for the first node whose
    /// BaseTest tag has an Index equal to the trimmed nodeIndex, or null if none matches.
    /// </summary>
    private TreeNode GetSelectedNode(TreeNode pNode, string nodeIndex)
    {
      foreach (TreeNode uNode in pNode.Nodes)
      {
        if (uNode.Tag is BaseTest && ((BaseTest)uNode.Tag).Index == nodeIndex.Trim())
          return uNode;
        else
        {
          if (uNode.Nodes.Count > 0)
          {
            TreeNode childNode = GetSelectedNode(uNode, nodeIndex.Trim());
            if (childNode != null)
              return childNode;
          }
        }
      }
      return null;
    }

    private void ConstructTTDTree(TreeNode Parent, FolderTest folderTest)
    {
      try
      {
        foreach (BaseTest bt in folderTest.TestList)
        {
          TreeNode uNode = Parent.Nodes.Add(bt.Properties.TestName);
          uNode.Tag = bt;
          // Tests prior to and unable to branch to
          if (!currentNodeFound || (bt.Properties.LinkNode && bt.Properties.IsLinkActive == true))
          {
            uNode.ForeColor = System.Drawing.Color.Crimson;
          }
          if (bt.Index == currentNodeIndex)
            currentNodeFound = true;
          if (bt is FolderTest)
          {
            if (((FolderTest)bt).FolderProperties.Scenarios != null)
            {
              if (((FolderTest)bt).FolderProperties.Scenarios.Count > 0)
              {
                uNode.ImageIndex = FOLDER_IMAGE;
                uNode.SelectedImageIndex = FOLDER_IMAGE;
              }
            }
            else
            {
              uNode.ImageIndex = FOLDER_IMAGE;
              uNode.SelectedImageIndex = FOLDER_IMAGE;
            }
            ConstructTTDTree(uNode, (FolderTest)bt);
          }
          else
          {
            uNode.ImageIndex = TEST_IMAGE;
            uNode.SelectedImageIndex = TEST_IMAGE;
          }
        }
      }
      catch (Exception ex)
      {
        // An exception ends the walk of this folder's remaining tests, but nodes already added
        // stay in the tree.
        TraceMessage.Write(this.ToString(), "ConstructTTDTree " + ex.Message, TraceMessageType.Error);
      }
    }

    #endregion form methods

    #region button click events

    private void btnOk_Click(object sender, EventArgs e)
    {
      // If using testName then close dialog
      if (chkBoxBranchOnTestName.Checked && !string.IsNullOrWhiteSpace(txtBoxBranchTestName.Text))
      {
          branchByTestName = true;
          selectedNodeName = txtBoxBranchTestName.Text;
      }
      else
      {
        // Validate that a node has been selected
        if (ultraTreeTTDView.SelectedNode != null)
        {
          // The cast relies on every selectable node carrying a BaseTest tag.
          selectedNodeIndex = ((BaseTest)ultraTreeTTDView.SelectedNode.Tag).Index;
          selectedNodeName = ((BaseTest)ultraTreeTTDView.SelectedNode.Tag).Properties.TestName;
        }
        else
        {
            // No node so cancel OK button press
            DialogResult = DialogResult.Cancel;
        }
      }

      Close();
    }

    private void btnCancel_Click(object sender, EventArgs e)
    {
      Close();
    }

    #endregion

    private void ultraTreeTTDView_BeforeSelect(object sender, TreeViewCancelEventArgs e)
    {
      // Colour is the only marker of unreachable nodes, so any change to the crimson marking
      // elsewhere must be matched here.
      if (e.Node.ForeColor == System.Drawing.Color.Crimson)
        e.Cancel = true;
    }

    private void chkBoxBranchOnTestName_CheckedChanged(object sender, EventArgs e)
    {
      if (chkBoxBranchOnTestName.Checked)
      {
        txtBoxBranchTestName.Enabled = true;
        // Clears any earlier tree choice so that OK in name mode cannot fall back to it.
        ultraTreeTTDView.SelectedNode = null;
        ultraTreeTTDView.Enabled = false;

        UpdateBranchWarningVisibility();
      }
      else
      {
        txtBoxBranchTestName.Text = "";
        txtBoxBranchTestName.Enabled = false;
        ultraTreeTTDView.Enabled = true;

        labelBranchWarning.Visible = false;
      }
    }

    private void UpdateBranchWarningVisibility()
    {
      // The warning is evaluated only when the box becomes checked, so later edits to the text do
      // not update it. A null result means no match was found, and the warning is shown.
      BaseTest testFound = currentTest.Root.FindTestFromTestName(txtBoxBranchTestName.Text, false, currentTest.Index);
      if (testFound == null)
      {
        labelBranchWarning.Visible = true;
      }
      else
      {
        labelBranchWarning.Visible = false;
      }
    }
  }
}
