/*
 * Builds the metadata list of one test from two sources: parameters of any test in the tree the
 * active test belongs to, and global variables. Load fills the parameter tree from
 * activeTest.Root, the sorted global variable list, and the item list from Metadata. Each add
 * button checks the selection, the trimmed name and duplicates, adds a MetadataItem to Metadata in
 * place, then rebuilds the rows through LoadItems; Remove takes the selected item out the same
 * way.
 */
using System;
using System.Windows.Forms;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Metadata
{
    /// <summary>
    /// Edits the metadata items of a test: each item names a test parameter (of any test in the
    /// tree, one element for arrays) or a global variable whose value is sent as scenario info
    /// while the test runs.
    /// </summary>
    public class MetadataDialog : Form
    {
        /// <summary>
        /// May be null; then the tree stays empty and global variable items get an empty TestIndex.
        /// </summary>
        private BaseTest activeTest;
        /// <summary>
        /// Every add and remove changes this object in place, so a caller that set Metadata already
        /// holds the edits however the dialog closes.
        /// </summary>
        private MetadataItems metadata = new MetadataItems();

        public MetadataDialog(BaseTest activeTest)
        {
            InitializeComponent();
            this.activeTest = activeTest;
        }

        /// <summary>
        /// The items edited; set before the dialog is shown, read after OK.
        /// </summary>
        public MetadataItems Metadata
        {
            get { return metadata; }
            // A null value becomes an empty list, so LoadItems and the Contains checks can use it
            // without null tests.
            set { metadata = value ?? new MetadataItems(); }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// OK and Cancel close the dialog through their DialogResult and have no Click handler of
        /// their own.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeParameters = new System.Windows.Forms.TreeView();
            this.listGlobalVariables = new System.Windows.Forms.ListBox();
            this.listItems = new System.Windows.Forms.ListView();
            this.colName = new System.Windows.Forms.ColumnHeader();
            this.colType = new System.Windows.Forms.ColumnHeader();
            this.colSource = new System.Windows.Forms.ColumnHeader();
            this.colIndex = new System.Windows.Forms.ColumnHeader();
            this.labelName = new System.Windows.Forms.Label();
            this.txtName = new System.Windows.Forms.TextBox();
            this.labelIndex = new System.Windows.Forms.Label();
            this.numArrayIndex = new System.Windows.Forms.NumericUpDown();
            this.btnAddParameter = new System.Windows.Forms.Button();
            this.btnAddGlobalVariable = new System.Windows.Forms.Button();
            this.btnRemove = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.numArrayIndex)).BeginInit();
            this.SuspendLayout();
            // 
            // treeParameters
            // 
            this.treeParameters.HideSelection = false;
            this.treeParameters.Location = new System.Drawing.Point(8, 8);
            this.treeParameters.Name = "treeParameters";
            this.treeParameters.Size = new System.Drawing.Size(260, 220);
            this.treeParameters.TabIndex = 0;
            // 
            // listGlobalVariables
            // 
            this.listGlobalVariables.Location = new System.Drawing.Point(8, 236);
            this.listGlobalVariables.Name = "listGlobalVariables";
            this.listGlobalVariables.Size = new System.Drawing.Size(260, 95);
            this.listGlobalVariables.Sorted = true;
            this.listGlobalVariables.TabIndex = 1;
            // 
            // listItems
            // 
            this.listItems.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] { this.colName, this.colType, this.colSource, this.colIndex });
            this.listItems.FullRowSelect = true;
            this.listItems.HideSelection = false;
            this.listItems.Location = new System.Drawing.Point(276, 8);
            this.listItems.MultiSelect = false;
            this.listItems.Name = "listItems";
            this.listItems.Size = new System.Drawing.Size(360, 260);
            this.listItems.TabIndex = 2;
            this.listItems.View = System.Windows.Forms.View.Details;
            this.colName.Text = "Name";
            this.colName.Width = 90;
            this.colType.Text = "Type";
            this.colType.Width = 90;
            this.colSource.Text = "Source";
            this.colSource.Width = 130;
            this.colIndex.Text = "Index";
            this.colIndex.Width = 45;
            // 
            // labelName, txtName, labelIndex, numArrayIndex
            // 
            this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(276, 279);
            this.labelName.Name = "labelName";
            this.labelName.Text = "Name:";
            this.txtName.Location = new System.Drawing.Point(320, 276);
            this.txtName.Name = "txtName";
            this.txtName.Size = new System.Drawing.Size(150, 20);
            this.txtName.TabIndex = 3;
            this.labelIndex.AutoSize = true;
            this.labelIndex.Location = new System.Drawing.Point(480, 279);
            this.labelIndex.Name = "labelIndex";
            this.labelIndex.Text = "Array index:";
            this.numArrayIndex.Location = new System.Drawing.Point(556, 276);
            this.numArrayIndex.Name = "numArrayIndex";
            this.numArrayIndex.Size = new System.Drawing.Size(80, 20);
            this.numArrayIndex.TabIndex = 4;
            // 
            // buttons
            // 
            this.btnAddParameter.Location = new System.Drawing.Point(276, 306);
            this.btnAddParameter.Name = "btnAddParameter";
            this.btnAddParameter.Size = new System.Drawing.Size(115, 23);
            this.btnAddParameter.TabIndex = 5;
            this.btnAddParameter.Text = "Add Parameter";
            this.btnAddParameter.Click += new System.EventHandler(this.btnAddParameter_Click);
            this.btnAddGlobalVariable.Location = new System.Drawing.Point(397, 306);
            this.btnAddGlobalVariable.Name = "btnAddGlobalVariable";
            this.btnAddGlobalVariable.Size = new System.Drawing.Size(130, 23);
            this.btnAddGlobalVariable.TabIndex = 6;
            this.btnAddGlobalVariable.Text = "Add Global Variable";
            this.btnAddGlobalVariable.Click += new System.EventHandler(this.btnAddGlobalVariable_Click);
            this.btnRemove.Location = new System.Drawing.Point(533, 306);
            this.btnRemove.Name = "btnRemove";
            this.btnRemove.Size = new System.Drawing.Size(103, 23);
            this.btnRemove.TabIndex = 7;
            this.btnRemove.Text = "Remove";
            this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(480, 342);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 8;
            this.btnOK.Text = "OK";
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(561, 342);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 9;
            this.btnCancel.Text = "Cancel";
            // 
            // MetadataDialog
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(644, 373);
            this.Controls.AddRange(new System.Windows.Forms.Control[] { this.treeParameters, this.listGlobalVariables, this.listItems, this.labelName, this.txtName,
                this.labelIndex, this.numArrayIndex, this.btnAddParameter, this.btnAddGlobalVariable, this.btnRemove, this.btnOK, this.btnCancel });
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MetadataDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QSPR Test Metadata";
            this.Load += new System.EventHandler(this.MetadataDialog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.numArrayIndex)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private TreeView treeParameters;
        private ListBox listGlobalVariables;
        private ListView listItems;
        private ColumnHeader colName;
        private ColumnHeader colType;
        private ColumnHeader colSource;
        private ColumnHeader colIndex;
        private Label labelName;
        private TextBox txtName;
        private Label labelIndex;
        private NumericUpDown numArrayIndex;
        private Button btnAddParameter;
        private Button btnAddGlobalVariable;
        private Button btnRemove;
        private Button btnOK;
        private Button btnCancel;

        #endregion

        private void MetadataDialog_Load(object sender, EventArgs e)
        {
            if (activeTest != null)
            {
                this.Text += " - " + activeTest.Properties.TestName;
                // The tree starts at Root, so parameters of every test under that root can be
                // picked, not only those of activeTest.
                if (activeTest.Root != null)
                    LoadTree(activeTest.Root, treeParameters.Nodes);
                treeParameters.ExpandAll();
            }
            foreach (string gvName in QTMGlobalVariable.SortedGVNames)
                listGlobalVariables.Items.Add(gvName);
            LoadItems();
        }

        // Each test gets a node; its parameters are child nodes tagged with the ParameterCls.
        private void LoadTree(BaseTest test, TreeNodeCollection nodes)
        {
            TreeNode testNode = nodes.Add(test.Properties.TestName);
            testNode.Tag = test;
            if (test.Properties.Parameters != null)
            {
                foreach (ParameterCls param in test.Properties.Parameters)
                    testNode.Nodes.Add(param.Name).Tag = param;
            }
            // Only a FolderTest has children; each child gets its own node under the folder's
            // node, so the tree mirrors the test nesting.
            if (test is FolderTest)
            {
                foreach (BaseTest child in ((FolderTest)test).TestList)
                    LoadTree(child, testNode.Nodes);
            }
        }

        private void LoadItems()
        {
            // Rows are rebuilt from Metadata after every change, so each row and the item in its
            // Tag stay in step.
            listItems.Items.Clear();
            foreach (MetadataItem item in metadata.Items)
            {
                // The Index cell is filled only for a test parameter with ArrayIndex 0 or more; a
                // scalar parameter (-1) and a global variable leave it empty.
                ListViewItem row = new ListViewItem(new string[] { item.Name, item.Type.ToString(), item.SourceName,
                    item.Type == MetadataItem.MetadataType.TestParameter && item.ArrayIndex >= 0 ? item.ArrayIndex.ToString() : "" });
                row.Tag = item;
                listItems.Items.Add(row);
            }
        }

        // The name entered must be filled and not used yet by another item.
        private bool IsNewNameValid()
        {
            string message = "";
            // Both checks use the trimmed text, the form the add handlers store as Name, so "A "
            // and "A" count as one name.
            if (txtName.Text.Trim().Length == 0)
                message = "Please enter a metadata name.";
            else if (metadata.ContainsName(txtName.Text.Trim()))
                message = "A metadata item named " + txtName.Text.Trim() + " already exists.";
            if (message != "")
            {
                AppMessageDialog.Show(this, message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                return false;
            }
            return true;
        }

        private void btnAddParameter_Click(object sender, EventArgs e)
        {
            TreeNode node = treeParameters.SelectedNode;
            // Test nodes carry a BaseTest tag, so only a parameter node passes; that also ensures
            // node.Parent exists and holds the owning test.
            if (node == null || !(node.Tag is ParameterCls))
            {
                AppMessageDialog.Show(this, "Please select a test parameter.", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                return;
            }
            if (!IsNewNameValid())
                return;

            ParameterCls param = (ParameterCls)node.Tag;
            BaseTest test = (BaseTest)node.Parent.Tag;
            // A single element parameter keeps the default index; an array names its element.
            int arrayIndex = (param.NoOfElements > 1 || param.IsDynamicArray) ? (int)numArrayIndex.Value : -1;
            // Duplicates are judged on name, test index and element together: with a four-element
            // array, elements 0 and 2 can both be items, but element 2 twice is refused.
            if (metadata.ContainsParameter(param.Name, test.Index, arrayIndex))
            {
                AppMessageDialog.Show(this, param.Name + " is already a metadata item.", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                return;
            }
            metadata.Items.Add(new MetadataItem()
            {
                Name = txtName.Text.Trim(),
                Type = MetadataItem.MetadataType.TestParameter,
                SourceName = param.Name,
                ArrayIndex = arrayIndex,
                TestIndex = test.Index
            });
            LoadItems();
        }

        private void btnAddGlobalVariable_Click(object sender, EventArgs e)
        {
            if (listGlobalVariables.SelectedItem == null)
            {
                AppMessageDialog.Show(this, "Please select a global variable.", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                return;
            }
            if (!IsNewNameValid())
                return;

            string gvName = listGlobalVariables.SelectedItem.ToString();
            // Checked by name alone, unlike parameters, which are also told apart by test and
            // element.
            if (metadata.ContainsGlobalVariable(gvName))
            {
                AppMessageDialog.Show(this, gvName + " is already a metadata item.", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                return;
            }
            // Stored under the active test's index, or an empty index when the dialog has no test.
            metadata.Items.Add(new MetadataItem()
            {
                Name = txtName.Text.Trim(),
                Type = MetadataItem.MetadataType.GlobalVariable,
                SourceName = gvName,
                TestIndex = activeTest != null ? activeTest.Index : ""
            });
            LoadItems();
        }

        private void btnRemove_Click(object sender, EventArgs e)
        {
            if (listItems.SelectedItems.Count == 0)
                return;
            // The row's Tag is the MetadataItem itself, so this removes that exact object;
            // MultiSelect is off, so at most one row is selected.
            metadata.Items.Remove((MetadataItem)listItems.SelectedItems[0].Tag);
            LoadItems();
        }
    }
}
