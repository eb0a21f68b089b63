using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QsprShared;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using Keys = System.Windows.Forms.Keys;

namespace RALNOZA.QsprTestObjects.Loops
{
    /// <summary>
    /// Summary description for LoopSetup.
    /// </summary>
    public partial class LoopSetup : Form
    {
        private void LoopSetup_Shown(object sender, EventArgs e)
        {

            // Only count and time loops take the first condition's name into the name box.
            if (loopScenario.LoopConditions.Count > 0) 
            {
                LoopTypes loopType = (loopScenario.LoopConditions[0] as LoopCondition).LoopType;
                if (loopType == LoopTypes.BYCOUNT || loopType == LoopTypes.BYTIME)
                {
                    txtLoopName.Text = (loopScenario.LoopConditions[0] as LoopCondition).LoopName;
                }
            }
        }

        private void ScenarioSetup()
        {
            try
            {
                // Conditions are appended in list order, so condition n lands in grid column n +
                // 4.
                for (int i = 0; i < loopScenario.LoopConditions.Count; i++)
                {
                    LoopCondition loop = (LoopCondition)loopScenario.LoopConditions[i];
                    AppendColumn(loop, loop.LoopValues);
                }

                CheckGridRows(loopScenario.ConditionCheck);
                AddDescription(loopScenario.Descriptions);
                AddDontRunCondition(loopScenario.DontRunCondition);
                // Numbering runs last so it covers every row added while appending columns.
                AddRowID();
            }
            catch (Exception ex)
            {
                AppMessageDialog.Show("ERROR : " + ex.Message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Warning);
            }
            // Runs even when setup failed, so the grid repaints whatever was filled in.
            Refresh();
        }

        private void AddRowID()
        {
            try
            {
                int i = 0;
                foreach (DataGridViewRow row in dataGridLoop.Rows)
                {
                    // Row numbers start at 1, and any failure is silently ignored.
                    i++;
                    row.Cells[0].Value = i.ToString();
                }
            }
            catch
            {
            }
        }

        private void AppendColumn(LoopCondition loop, ArrayList loopValues)
        {

            string columnName = loop.LoopName;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                int numRows = dataGridLoop.Rows.Count;
                // The first column added fixes four leading columns: row number (0), selection
                // check box (1), don't-run condition (2) and description (3). Loop columns start
                // at index 4, which CompareStartStepStopValues and the Cells[4] selections rely
                // on.
                if (dataGridLoop.Columns.Count == 0)
                {
                    DataGridViewTextBoxColumn rowIndex = new DataGridViewTextBoxColumn();
                    rowIndex.Name = ROW_ID;
                    rowIndex.ReadOnly = true;
                    dataGridLoop.Columns.Add(rowIndex);

                    DataGridViewCheckBoxColumn ColumnSelect = new DataGridViewCheckBoxColumn(false);
                    ColumnSelect.Name = SELECTION;
                    dataGridLoop.Columns.Add(ColumnSelect);

                    DataGridViewTextBoxColumn checkColumn = new DataGridViewTextBoxColumn();
                    checkColumn.Name = DONT_RUN_CONDITION;
                    dataGridLoop.Columns.Add(checkColumn);

                    DataGridViewTextBoxColumn desciptionColumn = new DataGridViewTextBoxColumn();
                    desciptionColumn.Name = DESCRIPTION;
                    dataGridLoop.Columns.Add(desciptionColumn);
                }

                DataGridViewTextBoxColumn column = new DataGridViewTextBoxColumn();
                column.Name = columnName;
                dataGridLoop.Columns.Add(column);

                //In case of MaxLoopCount is exceeded
                if (IsExceedMaxLoopCount(loopScenario))
                {
                    int index = dataGridLoop.Rows.Add();
                    DataGridViewRow row = dataGridLoop.Rows[index];
                    row.Cells[1].Value = true;
                    row.Cells[columnName].Value = loop.OriginalValue;
                    // Cell 4 is the first loop column.
                    dataGridLoop.Rows[0].Cells[4].Selected = true;
                    dataGridLoop.Rows[0].Visible = true;
                    return;
                }

                if (dataGridLoop != null && dataGridLoop.Rows.Count > 0)
                {
                    dataGridLoop.Rows[0].Visible = true;
                }

                if (dataGridLoop.Rows.Count < loopValues.Count)
                {
                    // i holds the row count from before any rows are added, so exactly the
                    // shortfall is added; 3 rows and 5 values add 2 rows.
                    for (int i = dataGridLoop.Rows.Count, k = 0; k < loopValues.Count - i; k++)
                    {
                        int index = dataGridLoop.Rows.Add();
                        DataGridViewRow row = dataGridLoop.Rows[index];
                        // New rows start selected and with an empty cell in this column.
                        row.Cells[1].Value = true;
                        row.Cells[columnName].Value = "";
                    }
                }

                for (int i = 0; i < loopValues.Count; i++)
                {
                    // A failing value is traced and the remaining values are still filled.
                    try
                    {
                        // Blank values are skipped, so the cell keeps whatever it already holds.
                        if (loopValues[i].ToString().Trim() != "")
                        {
                            //Displaying the correct test name
                            if(loop.LoopType == LoopTypes.BYSEQUENCE)
                                dataGridLoop.Rows[i].Cells[columnName].Value = loop.GetDisplayString(LoopFolder.Root, loopValues[i].ToString());
                            else
                            {
                                dataGridLoop.Rows[i].Cells[columnName].Value = loopValues[i];
                                CreateDropDownCell(dataGridLoop.Rows[i].Cells[columnName], loop.TestIndex, loop.ParamName);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        TraceMessage.Write(this.ToString(), "AppendColumn " + ex.Message);
                    }
                }

                try
                {
                    dataGridLoop.Update();
                }
                catch (Exception e)
                {
                    AppMessageDialog.Show("ERROR: " + e.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Warning);
                }

                clipBoard = null;
                LoopChanged = true;
            }
            catch (Exception ex)
            {
                AppMessageDialog.Show(ex.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Warning);
            }
            // Set again outside the try so the flag holds even when filling the column threw part
            // way.
            LoopChanged = true;
            // Restored outside the try so a failure does not leave the wait cursor showing.
            Cursor.Current = Cursors.Default;
        }
        private void LoopSetup_Load(object sender, EventArgs e)
        {
            if (LoopFolder == null)
            {
                //Added to prevent null reference exception
                AppMessageDialog.Show("Loop Folder not selected!", 
                    "QSPR - Message Center",
                    MessageBoxButtons.OK, 
                    MessageBoxIcon.Information, 
                    DialogResult.OK, 
                    MessageDialogType.Exclamation);
                Close();
                return;
            }
            // Folders that are active link nodes cannot be set up as loops.
            if (loopFolder.Properties.LinkNode && loopFolder.Properties.IsLinkActive == true)
            {
                AppMessageDialog.Show("Loop Setup not valid for link nodes.", "QSPR - Message Center", 
                    MessageBoxButtons.OK, MessageBoxIcon.Information, 
                    DialogResult.OK, MessageDialogType.Exclamation);
                Close();
                return;
            }

            // The global variable node is inserted at index 0 before the test node is added, so
            // the test node follows it.
            LoadGV();
            testNode = treeTest.Nodes.Add(LoopFolder.Properties.TestName);
            testNode.Tag = LoopFolder;
            LoadTree(LoopFolder, testNode);
            treeTest.ExpandAll();

            // With no saved scenarios the form starts on start/step/stop with an empty scenario.
            if (LoopFolder.FolderProperties.Scenarios == null || LoopFolder.FolderProperties.Scenarios.Count == 0)
            {
                radioSSS.Checked = true;
                loopScenario = new LoopScenarioValues();
            }
            else
            {
                // Edits are made on the cloned scenario, not on the folder's own object.
                loopScenario = LoopFolder.FolderProperties.Scenarios.Clone();
                ScenarioSetup();
                if (dataGridLoop.Rows != null && dataGridLoop.Rows.Count > 0)
                {
                    dataGridLoop.CurrentCell = dataGridLoop.Rows[0].Cells[4];
                }
            }

            if (loopScenario.Condition != null)
            {
                // A condition that exists but is not valid leaves the icon's visibility unchanged.
                if (loopScenario.Condition.IsValid)
                {
                    pictureBoxBreak.Visible = true;
                }
            }
            else
                pictureBoxBreak.Visible = false;

            ResetTestTree(testNode);

            UpdateTreeForSequenceLoops();

            ResetRegistrationBooleans();
            chkBoxSuppressWarnings.Checked = loopScenario.SuppressWarnings;
            if(singleTestSelected)
            {
                radioSequence.Enabled = false;
            }
            // Cleared last so the form opens unmodified whatever the loading steps set.
            modified = false;
            userEdited = false;
        }

        private void RemoveGvNode()
        {
            // Assumes the tree has at least one root node.
            if (treeTest.Nodes[0].Text == GV_LIST)
            {
                treeTest.Nodes.RemoveAt(0);
            }
        }

        /// <summary>
        /// Updates the tree view for the sequence loop to show the previously used sequence test
        /// </summary>
        private void UpdateTreeForSequenceLoops()
        {
            // Only sequence loops, judged by the first condition, get this tree treatment.
            if (loopScenario == null || loopScenario.LoopConditions == null || loopScenario.LoopConditions.Count <= 0
                || ((LoopCondition)loopScenario.LoopConditions[0]).LoopType != LoopTypes.BYSEQUENCE)
                return;

            treeParam.Enabled = false;
            // Sequence loops select tests rather than parameters, so the global variable node and
            // parameter tree are taken out of use.
            RemoveGvNode();
            btnApplyAllTests.Visible = false;

            List<string> testIndexList = new List<string>();
            foreach (LoopCondition loopCond in loopScenario.LoopConditions)
            {
                // TestIndex holds a comma-separated list of test indexes; all conditions' lists
                // are merged.
                string[] testIndexes = loopCond.TestIndex.Split(',');
                testIndexList.AddRange(testIndexes);
            }

            foreach (TreeNode node in treeTest.Nodes)
            {
                SelectNodesFromList(node, testIndexList);
            }
            DisableSelectedNodes();
        }

        private void SelectNodesFromList(TreeNode node, List<String> testIndexList)
        {
            // Every node's Tag must be a BaseTest, and recursion goes only into FolderTest nodes.
            if (testIndexList.Contains((node.Tag as BaseTest).Index))
                node.Checked = true;

            if (node.Tag is FolderTest)
                foreach (TreeNode childNode in node.Nodes)
                    SelectNodesFromList(childNode, testIndexList);
        }

        private void LoadGV()
        {
            try
            {
                ParameterCollection paramCollection = new ParameterCollection();
                treeParam.Nodes.Clear();
                string[] globalVariables = QTMGlobalVariable.SortedGVNames;
                foreach (string globalVar in globalVariables)
                {
                    treeParam.Nodes.Add(globalVar);
                    ParameterCls param = new ParameterCls();
                    // Every global variable is offered as a DOUBLE input parameter.
                    param.DataType = DataType.DOUBLE;
                    param.Name = globalVar;
                    param.Type = IOType.INPUT;
                    paramCollection.Add(param);
                }

                // An existing global variable node at index 0 is reused with fresh parameters;
                // otherwise a new folder node is inserted at the top.
                if (treeTest.Nodes.Count > 1 && string.Compare(treeTest.Nodes[0].Text, GV_LIST) == 0)
                {
                    TreeNode gvNode = treeTest.Nodes[0];
                    ((FolderTest)gvNode.Tag).Properties.Parameters = paramCollection;
                }
                else
                {
                    FolderTest gvFolder = new FolderTest();
                    gvFolder.Properties.TestName = GV_LIST;
                    gvFolder.Properties.Parameters = paramCollection;
                    TreeNode gvNode = treeTest.Nodes.Insert(0, GV_LIST);
                    gvNode.Tag = gvFolder;
                }
            }
            catch (Exception e)
            {
                TraceMessage.Write(this.ToString(), "LoadGV failed " + e.Message);
            }
        }

        private void LoadTree(FolderTest loopFolder, TreeNode parentNode)
        {
            // A failure stops only the remaining siblings at this level; a parent call carries on
            // with its own list.
            try
            {
                foreach (BaseTest baseTest in loopFolder.TestList)
                {
                    TreeNode node = parentNode.Nodes.Add("", baseTest.Properties.TestName);
                    node.Tag = baseTest;

                    if (baseTest is FolderTest)
                    {
                        LoadTree((FolderTest)baseTest, node);
                    }
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Write(this.ToString(), "LoadTree " + ex.Message);
            }
        }

        private bool HighlightTest(TreeNode nodeParent, string TestIndex, string ParamName)
        {
            try
            {
                // Depth-first search below nodeParent (not nodeParent itself); the first index
                // match wins.
                foreach (TreeNode node in nodeParent.Nodes)
                {
                    if (((BaseTest)node.Tag).Index == TestIndex)
                    {
                        treeTest.SelectedNode = node;
                        foreach (TreeNode param in treeParam.Nodes)
                        {
                            if (param.Text == ParamName)
                            {
                                treeParam.SelectedNode = param;
                                break;
                            }
                        }
                        // Returns true once the test is found, even if no parameter of that name
                        // exists.
                        return true;
                    }
                    else if (node.Nodes.Count > 0)
                    {
                        if (HighlightTest(node, TestIndex, ParamName))
                            return true;
                    }
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Write(this.ToString(), "HighLightTest " + ex.Message);
            }
            return false;
        }

        private bool HighlightGV(TreeNode nodeParent, string gvName)
        {
            try
            {
                // Returns true whether or not the name is found; false only when an exception is
                // thrown.
                treeTest.SelectedNode = nodeParent;
                foreach (TreeNode param in treeParam.Nodes)
                {
                    if (param.Text == gvName)
                    {
                        treeParam.SelectedNode = param;
                        break;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                TraceMessage.Write(this.ToString(), "HighlightGV " + ex.Message);
                return false;
            }
        }

        private void radioCount_CheckedChanged(object sender, EventArgs e)
        {
            if (radioCount.Checked == true)
            {
                chkLoopCountFromGV.Enabled = true;
                btnInputChange.Enabled = false;
                btnULChange.Enabled = false;
                btnLLChange.Enabled = false;
                cmbLoopCount.Enabled = true;
                btnUpdateList.Enabled = false;
                numericUpDownTime.Enabled = false;
                groupBoxHoursMinutes.Enabled = false;
                chkIgnoreIntermediateResults.Visible = true;
                // The GV picker for the count is enabled only while both the radio and its check
                // box are checked.
                if (chkLoopCountFromGV.Checked)
                {
                    btnSelectCountGV.Enabled = true;
                }
            }
            else
            {
                btnSelectCountGV.Enabled = false;
                chkLoopCountFromGV.Enabled = false;
                btnInputChange.Enabled = true;
                btnULChange.Enabled = true;
                btnLLChange.Enabled = true;
                cmbLoopCount.Enabled = false;
                chkIgnoreIntermediateResults.Visible = false;
            }
        }

        private void radioTime_CheckedChanged(object sender, EventArgs e)
        {
            if (radioTime.Checked == true)
            {
                chkLoopTimeFromGV.Enabled = true;
                numericUpDownTime.Enabled = true;
                groupBoxHoursMinutes.Enabled = true;
                btnInputChange.Enabled = false;
                btnULChange.Enabled = false;
                btnLLChange.Enabled = false;
                cmbLoopCount.Enabled = false;
                btnUpdateList.Enabled = false;
                cmbLoopCount.Enabled = false;
                chkIgnoreIntermediateResults.Visible = true;
                if (chkLoopTimeFromGV.Checked)
                {
                    btnSelectTimeGV.Enabled = true;
                }
            }
            else
            {
                btnSelectTimeGV.Enabled = false;
                chkLoopTimeFromGV.Enabled = false;
                btnInputChange.Enabled = true;
                btnULChange.Enabled = true;
                btnLLChange.Enabled = true;
                cmbLoopCount.Enabled = false;
                numericUpDownTime.Enabled = false;
                groupBoxHoursMinutes.Enabled = false;
                chkIgnoreIntermediateResults.Visible = false;
            }
        }

        private void radioTime_MouseDown(object sender, MouseEventArgs e)
        {
        }

        private void radioSSS_CheckedChanged(object sender, EventArgs e)
        {
            if (radioSSS.Checked == true)
            {
                textSSS.Enabled = true;
                btnUpdateList.Enabled = true;
            }
            else
            {
                textSSS.Enabled = false;
                btnUpdateList.Enabled = false;
            }
        }

        private void radioList_CheckedChanged(object sender, EventArgs e)
        {
            if (radioList.Checked == true)
            {
                textList.Enabled = true;
                chkListFromFile.Enabled = true;
                // Called directly so the controls that depend on the check box follow its new
                // enabled state.
                chkListFromFile_CheckedChanged(this, EventArgs.Empty);
                btnUpdateList.Enabled = false;
            }
            else
            {
                textList.Enabled = false;
                chkListFromFile.Enabled = false;
                chkListFromFile_CheckedChanged(this, EventArgs.Empty);
            }
        }

        private void ResetTestTree(TreeNode ParentNode)
        {
            bool expanded = ParentNode.IsExpanded;
            // Image index 1 is used when the parent is expanded, 0 when collapsed, and 2 for
            // non-folder tests. Children take the parent's expanded state, not their own.
            if (ParentNode.Nodes.Count > 0)
            {
                ParentNode.ImageIndex = expanded ? 1 : 0;
                ParentNode.SelectedImageIndex = expanded ? 1 : 0;
            }
            foreach (TreeNode node in ParentNode.Nodes)
            {

                if (node.Nodes.Count > 0)
                {                    

                    BaseTest objTest = (BaseTest)node.Tag;
                    node.ImageIndex = expanded ? 1 : 0;
                    node.SelectedImageIndex = expanded ? 1 : 0;
                    if (objTest.Properties.LinkNode)
                    {
                        // Link nodes whose link is not active are shown in red.
                        if (objTest.Properties.IsLinkActive != true)
                            node.ForeColor = Color.Red;
                    }
                    ResetTestTree(node);


                }
                else
                {
                    BaseTest objTest = (BaseTest)node.Tag;
                    if (objTest is FolderTest)
                    {
                        node.ImageIndex = expanded ? 1 : 0;
                        node.SelectedImageIndex = expanded ? 1 : 0;
                    }
                    else
                    {
                        node.ImageIndex = 2;
                        node.SelectedImageIndex = 2;
                    }
                    if (objTest.Properties.LinkNode == true)
                    {
                        if (objTest.Properties.IsLinkActive != true)
                        {
                            node.ForeColor = Color.Red;
                        }
                    }
                }
            }
            treeTest.Refresh();
        }

        private bool CheckForSingleLoop()
        {

            // Count and time loops are processed as if the Input button had been pressed, using a
            // temporary button whose text is INPUT. Other loop types pass unchecked.
            if ((radioCount.Checked == true) || (radioTime.Checked == true))
            {
                Button button = new Button();
                button.Text = INPUT;
                userEdited = false;

                if (!ProcessScenarioInput(button))
                    return false;
            }
            return true;
        }

        public bool CompareStartStepStopValues(int column)
        {
            // When the maximum loop count is exceeded, the values are treated as unchanged.
            if (IsExceedMaxLoopCount(loopScenario))
            {
                return true;
            }
            else
            {
                // Grid column index minus the four leading columns gives the condition index.
                ArrayList oldValue = ((LoopCondition)loopScenario.LoopConditions[column - 4]).LoopValues;
                ArrayList newValue = GetColumnValues(column);
                int count = oldValue.Count;
                if (count > newValue.Count)
                {
                    count = newValue.Count;
                }
                // Shared positions must match as strings. Extra new values must all be blank, and
                // a shorter new list counts as changed. For example, old [1,2,3] against new
                // [1,2,3,"",""] gives true, and against new [1,2] gives false.
                for (int i = 0; i < count; i++)
                {
                    if (!(oldValue[i].ToString().Equals(newValue[i].ToString())))
                    {
                        return false;
                    }
                }
                if (count == oldValue.Count)
                {
                    for (int i = oldValue.Count; i < newValue.Count; i++)
                    {
                        if (!(newValue[i].ToString().Trim().Equals("")))
                        {
                            return false;
                        }
                    }
                }
                else if (oldValue.Count > newValue.Count)
                {
                    return false;
                }
            }
            return true;
        }

        public string GetString(ArrayList list)
        {
            // Joins the items with commas, so ["1","2","3"] gives "1,2,3" and an empty list gives
            // "". Every item must be a string, or the cast throws.
            string value = "";
            if (list.Count > 0)
            {
                value = (string)list[0];
            }

            for(int i = 1; i < list.Count; i++)               
            {
	            value = value + "," + (string) list[i];
            }
            return value;
        }
    }
}
