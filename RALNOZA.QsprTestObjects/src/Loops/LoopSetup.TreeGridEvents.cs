using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QTMDotNetKernelInterface;

namespace RALNOZA.QsprTestObjects.Loops
{
    public partial class LoopSetup : Form
    {
        #region Events

        private void btnRemove_Click(object sender, EventArgs e)
        {
            DialogResult res = QsprShared.Dialogs.AppMessageDialog.Show("Delete All Loops?", "QSPR - Message " +
                                            "Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
            // Cancel leaves the loops, grid and tree exactly as they are.
            if (res == DialogResult.OK)
            {
                Reset();
            }
        }

        /// <summary>
        /// The scenario is cleared before the grid. The tree font update requires at least two root
        /// nodes in treeTest.
        /// </summary>
        private void Reset()
        {
            loopScenario.Clear();
            ResetTextBoxes();
            txtLoopName.Text = "";
            currentCol = null;
            radioSSS.Checked = true;
            ResetDisabledNodes(null);
            UpdateFontForCurrentSequence(treeTest.Nodes[1], null);
            dataGridLoop.Columns.Clear();
            dataGridLoop.Rows.Clear();
        }

        /// <summary>
        /// This restores the header to its fixed colour and black text, and clears currentCol so
        /// later code sees no highlighted column.
        /// </summary>
        private void ResetColumnHeader()
        {
            if (currentCol != null)
            {
                currentCol.HeaderCell.Style.BackColor = Color.FromArgb(233,
                    242, 199);
                currentCol.HeaderCell.Style.ForeColor = Color.Black;
                currentCol = null;
            }
        }

        private void btnTutorial_Click(object sender, EventArgs e)
        {
            try
            {
                btnTutorial.Enabled = false;
                System.Diagnostics.Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = TUTORIAL_FILENAME;
                p.EnableRaisingEvents = true;
                // Exited is raised only when EnableRaisingEvents is set. It re-enables the button,
                // so only one tutorial viewer is started at a time.
                p.Exited += new EventHandler(p_Exited);
                p.Start();
            }
            catch (Exception ex)
            {
                QsprShared.Trace.TraceMessage.Write(this.ToString(),
                    "btnTutorial_Click " + ex.Message,
                    QsprShared.Trace.TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Exited arrives on a worker thread. The handler re-invokes itself on the UI thread before
        /// touching the button, and exceptions from that call are swallowed.
        /// </summary>
        void p_Exited(object sender, EventArgs e)
        {
            try
            {
                if (btnTutorial.InvokeRequired)
                {
                    ExitTutorialDelegate del = new ExitTutorialDelegate(p_Exited);
                    this.Invoke(del, new object[] { sender, e });
                }
                else
                {
                    btnTutorial.Enabled = true;
                }
            }
            catch
            {
            }
        }

        #region Trace Node Events.

        List<TreeNode> GetSelectedNodes(TreeNodeCollection nodes = null)
        {
            if (nodes == null)
                nodes = treeTest.Nodes;
            List<TreeNode> selected = new List<TreeNode>();
            // The walk is depth-first and visits the children of a disabled node too. A checked
            // child under a disabled or unchecked parent is still returned.
            foreach (TreeNode node in nodes)
            {
                if (node.Checked == true && !_disabledNodes.Contains(node))
                    selected.Add(node);
                if (node.Nodes.Count > 0)
                    selected.AddRange(GetSelectedNodes(node.Nodes));
            }
            return selected;
        }

        private void treeTest_AfterSelect(object sender, TreeViewEventArgs e)
        {
            try
            {
                TreeNode selNode = treeTest.SelectedNode;
                UpdateParamListWithSelectedTest(selNode);
                txtLoopName.Text = "";
            }
            catch 
            {
            }

        }

        private void treeTest_AfterCheck(object sender, TreeViewEventArgs e)
        {
            try
            {
                // Generating permutations needs at least two checked, enabled nodes anywhere in
                // the tree.
                if (GetSelectedNodes(null).Count > 1)
                {
                    btnGenPermutations.Enabled = true;
                }
                else
                {
                    btnGenPermutations.Enabled = false;
                }
            }

            catch
            {
            }

        }

        private void UpdateParamListWithSelectedTest(TreeNode node)
        {
            ultraButtonEditGV.Visible = false;
            // Selecting the GV_LIST node loads the GV list and turns off apply-to-all-tests before
            // the parameter list is rebuilt from that node's test.
            if (string.Compare(node.Text, GV_LIST) == 0)
            {
                btnApplyAllTests.Enabled = false;
                ultraButtonEditGV.Visible = true;
                LoadGV();
                treeParam.Refresh();
            }
            treeParam.SelectedNode = null;
            treeParam.Nodes.Clear();
            // Every test node's Tag is expected to hold a BaseTest. A null parameter collection
            // leaves the parameter tree empty.
            BaseTest bt = (BaseTest)node.Tag;
            ParameterCollection paramColl = bt.Properties.Parameters;
            if (paramColl != null)
            {
                TreeNode myNode;
                foreach (ParameterCls param in paramColl)
                {
                    myNode = treeParam.Nodes.Add(param.Name);
                    myNode.Tag = param;
                    {
                        // Image 3 marks input parameters and image 4 marks every other type.
                        if (param.Type == QTMInterface.IOType.INPUT)
                        {
                            myNode.ImageIndex = 3;
                            myNode.SelectedImageIndex = 3;
                        }
                        else
                        {
                            myNode.ImageIndex = 4;
                            myNode.SelectedImageIndex = 4;
                        }
                    }
                }
                treeParam.Refresh();
            }
        }

        private void treeTest_KeyUp(object sender, KeyEventArgs e)
        {
            // The flag is cleared only once Control is no longer held, so releasing another key
            // while holding Control keeps it set.
            if (!e.Control)
            {
                ctrlPressed = false;
            }
        }

        private void treeTest_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Control)
            {
                ctrlPressed = true;
            }
        }

        private void treeTest_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            // Disabled nodes cannot change their check state. This keeps them out of
            // GetSelectedNodes even if the user clicks them.
            if (_disabledNodes.Contains(e.Node))
            {
                e.Cancel = true;
            }
        }

        private void treeTest_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            try
            {
                // A linked test whose link is currently active cannot be selected.
                if (((BaseTest)e.Node.Tag).Properties.LinkNode)
                {
                    if (((BaseTest)e.Node.Tag).Properties.IsLinkActive == true
                        && ((BaseTest)e.Node.Tag).Properties.IsLinkActive != null)
                    {
                        e.Cancel = true;
                    }
                }
                // In sequence mode no test node can be selected, whatever its link state.
                if (radioSequence.Checked)
                {
                    e.Cancel = true;
                }
            }
            catch
            { }
        }

        private void treeTest_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (userEdited == true)
                {
                    DialogResult res = QsprShared.Dialogs.AppMessageDialog.Show("Do you want to lose the currently edited loop condition", "QSPR - Message " +
                                                "Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning);
                    // Cancel keeps the edited condition and skips the reset below. userEdited is
                    // cleared only when the user accepts losing the edit.
                    if (res == DialogResult.Cancel)
                    {
                        return;
                    }
                    userEdited = false;
                }
                ResetButtonColors();
                ResetTextBoxes();
            }
            catch (Exception ex)
            {
                QsprShared.Trace.TraceMessage.Write(this.ToString(),
                            "treeTest_MouseDown " + ex.Message,
                            QsprShared.Trace.TraceMessageType.Error);
            }
        }

        #endregion


        private void treeParam_AfterSelect(object sender, TreeViewEventArgs e)
        {
            
            try
            {
                ParameterCls param = (ParameterCls)e.Node.Tag;
                
                // The loop name is overwritten only when it is empty, has not been user-edited, or
                // still equals the name this handler set on the previous selection. A name the
                // user typed is kept across parameter clicks.
                if (txtLoopName.Text.Trim().Length == 0 || userEdited == false 
                    || previoiuslySelectedLoopName == txtLoopName.Text)
                {
                    txtLoopName.Text = param.Name.Trim();
                    textList.Text = "";
                    textSSS.Text = "";
                    txtFilename.Text = "";
                    cmbFileColumnName.Items.Clear();
                    chkListFromFile.Checked = false;
                    chkFileNameFromGV.Checked = false;
                }

                // Input parameters get a single change button. All other types get separate upper-
                // and lower-limit buttons.
                if (param.Type == QTMInterface.IOType.INPUT)
                {
                    btnInputChange.Visible = true;
                    btnULChange.Visible =
                    btnLLChange.Visible = false;
                }
                else
                {
                    btnInputChange.Visible = false;
                    btnULChange.Visible =
                    btnLLChange.Visible = true;
                }

                txt2DArrayIndex.Visible = false;
                if (param.IsParamDataTable())
                {
                    lblIndex.Visible = true;
                    txt2DArrayIndex.Visible = true;
                }
                else if (param.NoOfElements > 1)
                {
                    // The old binding is dropped before the list is rebuilt. For NoOfElements = 3
                    // the list becomes "All", 0, 1, 2.
                    cmParamterIndex.DataSource = null;
                    ArrayList index = new ArrayList();
                    index.Add("All");
                    cmParamterIndex.Visible = true;
                    lblIndex.Visible = true;
                    for (int i = 0; i < param.NoOfElements; i++)
                    {
                        index.Add(i);
                    }
                    cmParamterIndex.DataSource = index;
                    cmParamterIndex.Text = "All";
                }
                else
                {
                    lblIndex.Visible = false;
                    cmParamterIndex.Visible = false;
                    cmParamterIndex.DataSource = null;
                }
                // This is set after the comparison above, so the comparison always checks against
                // the name from the previous selection.
                previoiuslySelectedLoopName = param.Name.Trim();
            }
            catch (Exception ex)
            {
                QsprShared.Trace.TraceMessage.Write(this.ToString(),
                            "treeParam_AfterSelect " + ex.Message,
                            QsprShared.Trace.TraceMessageType.Error);
            }
        }
                
        private void tree_BeforeCollapse(object sender, TreeViewCancelEventArgs e)
        {
            // Only image 1 is swapped back to 0 on collapse. Nodes with other images, such as the
            // parameter images 3 and 4, are left alone.
            switch (e.Node.ImageIndex)
            {
                case 1:
                    e.Node.ImageIndex = 0;
                    e.Node.SelectedImageIndex = 0;
                    break;
                default:
                    break;
            }
        }

        private void tree_BeforeExpand(object sender, TreeViewCancelEventArgs e)
        {
            // Only image 0 is swapped to 1 on expand; every other image index is left as is.
            switch (e.Node.ImageIndex)
            {
                case 0:
                    e.Node.ImageIndex = 1;
                    e.Node.SelectedImageIndex = 1;
                    break;
                default:
                    break;
            }
        }

        #region DataGrid events
  
        private void treeParam_MouseDown(object sender, MouseEventArgs e)
        {
            // While txtColumnName is shown, a click in the parameter tree keeps the button colours
            // and the column highlight.
            if (txtColumnName.Visible == true)
            {
                return;
            }
            ResetButtonColors();
            ResetColumnHeader();

        }

        private void dataGridLoop_CellClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (dataGridLoop.Columns[e.ColumnIndex].ReadOnly == false)
                {
                    // Edit starts on the first click instead of a second one, and the cell text is
                    // selected so typing replaces it.
                    dataGridLoop.BeginEdit(true);
                }
            }
            catch (Exception ex)
            {
                QsprShared.Trace.TraceMessage.Write(this.ToString(), "ultraGridInput_ClickCellButton " +
                                        ex.Message, QsprShared.Trace.TraceMessageType.Error);
            }
        }

        private void dataGridLoop_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                // Toggling the row check box does not count as a change to the loop itself.
                if (dataGridLoop.CurrentCell.OwningColumn.HeaderText != SELECTION)
                    LoopChanged = true;
                // A text cell left null would reach the commit and the scenario update as null, so
                // it is turned into an empty string first.
                if (dataGridLoop.CurrentCell is DataGridViewTextBoxCell 
                    && dataGridLoop.CurrentCell.Value == null)
                {
                    dataGridLoop.CurrentCell.Value = "";
                }
                // Committing on the dirty event pushes check-box and text changes into the cell
                // value at once, so UpdateScenarioAtIndex sees the new value rather than the
                // pre-edit one.
                dataGridLoop.CommitEdit(DataGridViewDataErrorContexts.Commit);
                if (dataGridLoop.CurrentCell != null)
                {
                    UpdateScenarioAtIndex(dataGridLoop.CurrentCell.ColumnIndex);
                }
            }
            catch (Exception ex)
            {
                QsprShared.Dialogs.AppMessageDialog.Show(this, ex.Message, "QSPR - Message " +
                         "Center", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void dataGridLoop_ColumnAdded(object sender, DataGridViewColumnEventArgs e)
        {
            // With sorting off, a header click selects the column instead of reordering rows. Rows
            // therefore stay in the order the scenario holds them.
            e.Column.SortMode = DataGridViewColumnSortMode.NotSortable;
            // Only the first three columns get fixed widths. Column 0 is right-aligned; column 3
            // and the loop columns keep the default width.
            switch (e.Column.Index)
            {
                case 0:
                    e.Column.Width = 50;
                    e.Column.DefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleRight;
                    break;
                case 1:
                    e.Column.Width = 55;
                    break;
                case 2:
                    e.Column.Width = 120;
                    break;
            }
        }

        private void dataGridLoop_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            for (int i = e.RowIndex; i < e.RowIndex + e.RowCount; i++)
            {
                // New rows start with column 1 checked and columns 2 and 3 empty. Loop columns are
                // filled only when null, so values already placed in inserted or pasted rows are
                // kept.
                dataGridLoop.Rows[i].Cells[1].Value = true;
                dataGridLoop.Rows[i].Cells[2].Value = "";
                dataGridLoop.Rows[i].Cells[3].Value = "";
                for (int j = 4; j < dataGridLoop.Columns.Count; j++)
                {
                    if (dataGridLoop.Rows[i].Cells[j].Value == null)
                    {
                        dataGridLoop.Rows[i].Cells[j].Value = "";
                    }
                }
            }
        }

        private void dataGridLoop_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
         {
            try
            {
                // Column 1 is the per-row check box. Editing it only flags a selection change and
                // is allowed even in sequence mode. All other columns are read-only while sequence
                // mode is on.
                if (e.ColumnIndex == 1)
                {
                    LoopSelectionChanged = true;
                }
                else if (radioSequence.Checked)
                {
                    e.Cancel = true;
                    return;
                }

                DataGridViewCell currentCell = dataGridLoop.CurrentCell;
                if (currentCell.Value == null)
                {
                    currentCell.Value = "";
                }
                // Validation runs only when the cell already holds text, and only for columns 4
                // and up. A parse failure throws into the catch below, which posts the message and
                // cancels the edit.
                if (currentCell.Value.ToString() != "")
                {
                    string colName = currentCell.OwningColumn.HeaderText;
                    int colIndex = dataGridLoop.Columns[colName].Index;
                    if (colIndex >= 4)
                    {
                        // Loop-condition columns start at index 4, so the condition for column c
                        // is LoopConditions[c - 4]; column 4 maps to condition 0.
                        LoopCondition cond = (LoopCondition)loopScenario.LoopConditions[colIndex - 4];
                        bool validationRequired = true;
                        if (cond.LoopType == LoopTypes.BYCOUNT)
                        {
                            // A by-count loop may hold the LOOP_FOREVER marker instead of a
                            // number, so that value skips parsing.
                            if (currentCell.Value.ToString() == LOOP_FOREVER)
                            {
                                validationRequired = false;
                            }
                        }
                        if (validationRequired)
                        {
                            switch (cond.DataType)
                            {
                                case QTMInterface.DataType.DT_DOUBLE:
                                    {
                                        // Doubles are parsed with the invariant culture, so "1.5"
                                        // passes and "1,5" throws. The integer cases below use the
                                        // current culture.
                                        double.Parse(currentCell.Value.ToString(), System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    break;
                                case QTMInterface.DataType.DT_INT:
                                    {
                                        Int32.Parse(currentCell.Value.ToString());
                                    }
                                    break;
                                case QTMInterface.DataType.DT_HEX:
                                    {
                                        // HexNumber accepts bare hex digits such as "1F" and
                                        // rejects a "0x" prefix.
                                        Int32.Parse(currentCell.Value.ToString(), System.Globalization.NumberStyles.HexNumber);
                                    }
                                    break;
                                case QTMInterface.DataType.DT_SHORT:
                                    {
                                        // Int16 and Byte parsing also enforce range: "40000" fails
                                        // for DT_SHORT, and "256" or "-1" fails for DT_BYTE.
                                        Int16.Parse(currentCell.Value.ToString());
                                    }
                                    break;
                                case QTMInterface.DataType.DT_BYTE:
                                    {
                                        Byte.Parse(currentCell.Value.ToString());
                                    }
                                    break;
                            }
                        }
                        LoopValueChanged = true;
                    }
                }
                modified = true;
            }
            catch (Exception p_ex)
            {
                // The failure goes to the scheduler's debug message rather than a dialog, and the
                // edit is cancelled.
                LoopFolder.Root.Scheduler.SetDebugMessage(p_ex.Message, Scheduler.SoundLevel.INFO);
                e.Cancel = true;
            }
        }

        private void dataGridLoop_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                dataGridLoop.Update();
            }
            catch (Exception ex)
            {
                QsprShared.Dialogs.AppMessageDialog.Show(this, ex.Message, "QSPR - Message " +
                         "Center", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void dataGridLoop_DataError(object sender, DataGridViewDataErrorEventArgs e)
        {

        }

        private void dataGridLoop_ColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // A header click on a loop column moves the current cell to row 0 of that column. That
            // raises CurrentCellChanged, which highlights the column. This needs at least one row.
            if (dataGridLoop.Rows.Count > 0
                && (dataGridLoop.CurrentCell == null || dataGridLoop.CurrentCell.ColumnIndex != e.ColumnIndex)
                && e.ColumnIndex >= 4)
            {
                dataGridLoop.CurrentCell = dataGridLoop.Rows[0].Cells[e.ColumnIndex];
            }
        }

        private void dataGridLoop_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // While txtColumnName is shown, or the grid has no rows, mouse clicks leave menus
                // and highlighting untouched.
                if (txtColumnName.Visible == true
                    || dataGridLoop.Rows == null
                    || dataGridLoop.Rows.Count == 0)
                {
                    return;
                }
                DataGridViewColumnHeaderCell headerCell = null;
                // The hit test tells header clicks apart from cell clicks. When no header was hit,
                // the current cell's column stands in as the target.
                DataGridView.HitTestInfo hitTest = dataGridLoop.HitTest(e.X, e.Y);
                if (hitTest.Type == DataGridViewHitTestType.ColumnHeader)
                {
                    headerCell = dataGridLoop.Columns[hitTest.ColumnIndex].HeaderCell;
                    if (dataGridLoop.CurrentCell.ColumnIndex != hitTest.ColumnIndex
                        && hitTest.ColumnIndex >= 4)
                    {
                        dataGridLoop.CurrentCell = dataGridLoop.Rows[0].Cells[hitTest.ColumnIndex];
                    }
                }
                if (headerCell == null)
                {
                    headerCell = dataGridLoop.CurrentCell.OwningColumn.HeaderCell;
                    DataGridViewCell cell = dataGridLoop.CurrentCell;
                    if (cell != null)
                    {
                        headerCell = cell.OwningColumn.HeaderCell;
                    }
                }
                if (e.Button != MouseButtons.Right)
                {
                    if (headerCell != null)
                    {
                        selectionToolStripMenuItem.Enabled = false;
                        deselectAllToolStripMenuItem.Enabled = false;
                        selectionToolStripMenuItem.Visible = false;
                        btnApplyAllTests.Enabled = false;
                        if (headerCell.ColumnIndex == 1)
                        {
                            if (dataGridLoop.Rows.Count > 0)
                            {

                                selectionToolStripMenuItem.Visible = true;
                                dataGridLoop.Update();
                                // The selection menu depends on how many rows are checked. For
                                // example, with 3 rows, 0 checked enables select, 3 checked
                                // enables deselect, and 1 or 2 enable both.
                                ArrayList checkCells = GetCheckedRows();
                                int totalCount = 0;
                                foreach (bool item in checkCells)
                                {
                                    if (item)
                                    {
                                        totalCount++;
                                    }
                                }
                                if (totalCount == 0)
                                {
                                    selectionToolStripMenuItem.Enabled = true;
                                }
                                else if (totalCount == dataGridLoop.Rows.Count)
                                {
                                    deselectAllToolStripMenuItem.Enabled = true;
                                }
                                else
                                {
                                    selectionToolStripMenuItem.Enabled = true;
                                    deselectAllToolStripMenuItem.Enabled = true;
                                }
                            }
                        }
                        else if (headerCell.ColumnIndex != 3 &&
                                 headerCell.ColumnIndex != 2 &&
                                 headerCell.ColumnIndex != 0)
                        {
                            if (currentCol != null)
                            {
                                currentCol.HeaderCell.Style.BackColor = dataGridLoop.ColumnHeadersDefaultCellStyle.BackColor;
                                currentCol.HeaderCell.Style.ForeColor = dataGridLoop.ColumnHeadersDefaultCellStyle.ForeColor;
                            }
                            if (loopScenario.Count > 0)
                            {
                                // Apply-to-all is offered only when the first loop condition is
                                // LIST or STARTSTOPSTEP.
                                if (((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.LIST
                                    || ((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.STARTSTOPSTEP)
                                {
                                    btnApplyAllTests.Enabled = true;
                                }
                            }
                            currentCol = headerCell.OwningColumn;
                            currentCol.HeaderCell.Style.BackColor = dataGridLoop.ColumnHeadersDefaultCellStyle.SelectionBackColor;
                            currentCol.HeaderCell.Style.ForeColor = dataGridLoop.ColumnHeadersDefaultCellStyle.SelectionForeColor;
                            ColumnChanged(currentCol.Name, currentCol.Index);
                        }
                    }

                }
                else if(e.Button == MouseButtons.Right)
                {
                    CopyType type = CopyType.None;
                    // The first clipboard entry sets the paste mode: an ArrayList means whole rows
                    // were copied, and a string means a single cell. Paste is enabled only for row
                    // copies.
                    if (clipBoard != null && clipBoard.Count > 0)
                    {
                        object parsedObj = clipBoard[0];
                        if (parsedObj is ArrayList)
                            type = CopyType.Row;
                        else if (parsedObj is string)
                            type = CopyType.Cell;

                    }

                    // Insert needs exactly one selected row; with several selected only delete,
                    // cut and copy stay available.
                    if (dataGridLoop.SelectedRows.Count > 1)
                    {
                        deleteRowToolStripMenuItem.Enabled = true;
                        insertRowToolStripMenuItem.Enabled = false;
                        cutToolStripMenuItem.Enabled = true;
                        copyToolStripMenuItem.Enabled = true;
                        if (type == CopyType.Row)
                        {
                            pasteToolStripMenuItem.Enabled = true;
                            pasteLastToolStripMenuItem.Enabled = true;
                        }
                        else
                        {
                            pasteToolStripMenuItem.Enabled = false;
                            pasteLastToolStripMenuItem.Enabled = false;
                        }
                    }
                    else if (dataGridLoop.SelectedRows.Count == 1)
                    {
                        insertRowToolStripMenuItem.Enabled = true;
                        deleteRowToolStripMenuItem.Enabled = true;
                        cutToolStripMenuItem.Enabled = true;
                        copyToolStripMenuItem.Enabled = true;
                        if (type == CopyType.Row)
                        {
                            pasteToolStripMenuItem.Enabled = true;
                            pasteLastToolStripMenuItem.Enabled = true;
                        }
                        else
                        {
                            pasteToolStripMenuItem.Enabled = false;
                            pasteLastToolStripMenuItem.Enabled = false;
                        }
                    }
                    else
                    {
                        insertRowToolStripMenuItem.Enabled = false;
                        deleteRowToolStripMenuItem.Enabled = false;
                        cutToolStripMenuItem.Enabled = false;
                        copyToolStripMenuItem.Enabled = false;
                        pasteToolStripMenuItem.Enabled = false;
                        pasteLastToolStripMenuItem.Enabled = false;
                    }

                    if (headerCell != null)
                    {
                        if (currentCol != null && headerCell.ColumnIndex >= 4)
                        {
                            if (loopScenario.Count > 0)
                            {
                                if (((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.LIST
                                    || ((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.STARTSTOPSTEP)
                                {
                                    btnApplyAllTests.Enabled = true;
                                }
                            }
                            deleteColumnToolStripMenuItem.Enabled = true;
                            changeLoopNameToolStripMenuItem.Enabled = true;
                            applyToAllTestsToolStripMenuItem.Enabled = true;
                            moveLeftToolStripMenuItem.Enabled = true;
                            moveRightToolStripMenuItem.Enabled = true;
                            btnApplyAllTests.Enabled = true;
                            // Column 4 is the first loop column, so it cannot move left. The last
                            // column cannot move right, and with a single loop column both moves
                            // are off. For example, with 5 columns, column 4 is also the last.
                            if (headerCell.ColumnIndex == 4)
                            {
                                moveLeftToolStripMenuItem.Enabled = false;
                                if (headerCell.ColumnIndex == dataGridLoop.Columns.Count - 1)
                                {
                                    moveRightToolStripMenuItem.Enabled = false;
                                }
                            }
                            else if (headerCell.ColumnIndex == dataGridLoop.Columns.Count - 1)
                            {
                                moveRightToolStripMenuItem.Enabled = false;
                            }
                            // Conditions on the GV list cannot be applied to all tests.
                            if (string.Compare(currLoopCond.TestName, GV_LIST) == 0)
                            {
                                applyToAllTestsToolStripMenuItem.Enabled = false;
                                btnApplyAllTests.Enabled = false;
                            }
                        }
                        else
                        {
                            if (headerCell.ColumnIndex == 1 && dataGridLoop.Rows.Count > 0)
                            {
                                selectionToolStripMenuItem.Visible = true;
                                selectionToolStripMenuItem.Enabled = true;
                                dataGridLoop.Update();
                                ArrayList checkCells = GetCheckedRows();
                                int totalCount = 0;
                                foreach (bool item in checkCells)
                                {
                                    if (item)
                                    {
                                        totalCount++;
                                    }
                                }
                                if (totalCount == 0)
                                {
                                    selectAllToolStripMenuItem.Enabled = true;
                                    deselectAllToolStripMenuItem.Enabled = false;
                                }
                                else if (totalCount == dataGridLoop.Rows.Count)
                                {
                                    selectAllToolStripMenuItem.Enabled = false;
                                    deselectAllToolStripMenuItem.Enabled = true;
                                }
                                else
                                {
                                    selectionToolStripMenuItem.Enabled = true;
                                    selectAllToolStripMenuItem.Enabled = true;
                                    deselectAllToolStripMenuItem.Enabled = true;
                                }
                            }
                            deleteColumnToolStripMenuItem.Enabled = false;
                            changeLoopNameToolStripMenuItem.Enabled = false;
                            applyToAllTestsToolStripMenuItem.Enabled = false;
                            moveLeftToolStripMenuItem.Enabled = false;
                            moveRightToolStripMenuItem.Enabled = false;
                            btnApplyAllTests.Enabled = false;
                        }
                    }
                    else
                    {
                        deleteColumnToolStripMenuItem.Enabled = false;
                        changeLoopNameToolStripMenuItem.Enabled = false;
                        applyToAllTestsToolStripMenuItem.Enabled = false;
                        moveLeftToolStripMenuItem.Enabled = false;
                        moveRightToolStripMenuItem.Enabled = false;
                        btnApplyAllTests.Enabled = false;
                    }
                    if (dataGridLoop.Rows.Count > 0)
                    {
                        addRowToolStripMenuItem.Enabled = true;
                        removeLoopSetupToolStripMenuItem.Enabled = true;
                    }
                    else
                    {
                        addRowToolStripMenuItem.Enabled = false;
                        removeLoopSetupToolStripMenuItem.Enabled = false;
                    }
                }
                dataGridLoop.Update();
            }
            catch (Exception ex)
            {
                QsprShared.Dialogs.AppMessageDialog.Show(this, ex.Message, "QSPR - Message " +
                    "Center", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void dataGridLoop_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGridLoop.CurrentCell == null)
                {
                    return;
                }
                // The four fixed columns never become the highlighted current column. Only
                // loop-condition columns drive ColumnChanged and the drop-down cell.
                if (dataGridLoop.CurrentCell.OwningColumn.Name != SELECTION
                    && dataGridLoop.CurrentCell.OwningColumn.Name != DESCRIPTION
                    && dataGridLoop.CurrentCell.OwningColumn.Name != DONT_RUN_CONDITION
                    && dataGridLoop.CurrentCell.OwningColumn.Name != ROW_ID)
                {

                    if (currentCol != null)
                    {
                        currentCol.HeaderCell.Style.BackColor = dataGridLoop.ColumnHeadersDefaultCellStyle.BackColor;
                        currentCol.HeaderCell.Style.ForeColor = dataGridLoop.ColumnHeadersDefaultCellStyle.ForeColor;
                        dataGridLoop.EnableHeadersVisualStyles = true;
                    }
                    // Header BackColor and ForeColor set through the cell style only show when
                    // EnableHeadersVisualStyles is false. With visual styles on, the system theme
                    // draws the header.
                    dataGridLoop.EnableHeadersVisualStyles = false;
                    currentCol = dataGridLoop.CurrentCell.OwningColumn;
                    currentCol.HeaderCell.Style.BackColor = dataGridLoop.ColumnHeadersDefaultCellStyle.SelectionBackColor;
                    currentCol.HeaderCell.Style.ForeColor = dataGridLoop.ColumnHeadersDefaultCellStyle.SelectionForeColor;
                    // Apply-to-all and the drop-down editor depend only on the type of the first
                    // loop condition, LIST or STARTSTOPSTEP.
                    bool isSSSSelected = ((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.LIST
                        || ((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.STARTSTOPSTEP;
                    if (loopScenario.Count > 0 && currentCol.Index >= 4)
                    {
                        if (isSSSSelected)
                        {
                            btnApplyAllTests.Enabled = true;
                        }
                    }

                    ColumnChanged(currentCol.Name, currentCol.Index);
                    if (isSSSSelected)
                        CreateDropDownCell(dataGridLoop.CurrentCell);
                }
                
                dataGridLoop.Update();
            }
            catch (Exception ex)
            {
                QsprShared.Dialogs.AppMessageDialog.Show(this, ex.Message, "QSPR - Message " +
                    "Center", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        private void CreateDropDownCell(DataGridViewCell currentCell, string testIndex, string paramName)
        {
            try
            {
                // Drop-down editors apply only to loop-condition columns, not to the four fixed
                // columns.
                if (currentCell.ColumnIndex >= 4)
                {
                    BaseTest test = loopFolder.FindTest(testIndex);
                    ParameterCls param = test.Properties.Parameters.GetParameter(paramName);
                    CreateDropDownCell(param, currentCell);
                }
            }
            catch
            {
            }
        }

        private void CreateDropDownCell(DataGridViewCell currentCell)
        {
            try
            {
                if (currentCell.ColumnIndex >= 4)
                {
                    // The parameter is looked up by the selected parameter node's text in the
                    // selected test. With no parameter node selected, nothing happens.
                    BaseTest test = (BaseTest)treeTest.SelectedNode.Tag;
                    if (treeParam.SelectedNode != null)
                    {
                        ParameterCls param = test.Properties.Parameters.GetParameter(treeParam.SelectedNode.Text);
                        CreateDropDownCell(param, currentCell);
                    }
                }
            }
            catch
            {
            }
        }

        public bool CreateDropDownCell(ParameterCls param, DataGridViewCell cell)
        {
            try
            {
                #region DisplayHints

                if (cell != null)
                {
                    HandleDisplayHints(cell, param);
                }
                #endregion

                return true;
            }
            catch (Exception ex)
            {
                // On failure the error is traced and false is returned, so callers can tell that
                // the cell kept its previous editor.
                QsprShared.Trace.TraceMessage.Write("RALNOZA.QTMApplication.TTDParamView", "CreateDropDownCell " +
                                        ex.Message, QsprShared.Trace.TraceMessageType.Error);
                return false;
            }
        }

        private string GetDefaultValue(ParameterCls tParam)
        {
            // Constraints are ';'-separated, and the first entry is taken as the default. For
            // example, "5;1;10" gives "5".
            string[] constr = tParam.Constraints.Trim().Split(';');
            return constr[0];
        }

        private void HandleDisplayHints(DataGridViewCell currentCell, ParameterCls tParam)
        {
            string[] constr = tParam.Constraints.Trim().Split(';');
            
            // Flag order decides the outcome. ReadOnly wins outright, and Checkbox_DataType is
            // tested before the plain CheckBox flag. Among the label flags YesNo beats OnOff,
            // which beats YesNoSpecial.
            if ((tParam.DisplayHint & (ushort)DisplayHints.ReadOnly) == (ushort)DisplayHints.ReadOnly)
            {
                return;
            }

            if ((tParam.DisplayHint & (ushort)DisplayHints.Checkbox_DataType) == (ushort)DisplayHints.Checkbox_DataType)
            {
                ApplyDisplayHint(currentCell, GetConstraints(constr, FALSE_TRUE), tParam.IsNullable, true, tParam.DataType);
            }
            else if ((tParam.DisplayHint & (ushort)DisplayHints.CheckBox) == (ushort)DisplayHints.CheckBox)
            {
                string datatype = FALSE_TRUE;
                if ((tParam.DisplayHint & (ushort)DisplayHints.YesNoCheckBox) == (ushort)DisplayHints.YesNoCheckBox)
                {
                    datatype = NO_YES;
                }
                else if ((tParam.DisplayHint & (ushort)DisplayHints.OnOffCheckBox) == (ushort)DisplayHints.OnOffCheckBox)
                {
                    datatype = OFF_ON;
                }
                else if ((tParam.DisplayHint & (ushort)DisplayHints.YesNoSpecialCheckBox) == (ushort)DisplayHints.YesNoSpecialCheckBox)
                {
                    datatype = NO_YES;
                }

                ApplyDisplayHint(currentCell, GetConstraints(constr, datatype), tParam.IsNullable, true, tParam.DataType);
            }
            else if ((tParam.DisplayHint & (ushort)DisplayHints.Button) != (ushort)DisplayHints.Button)
            {
                if ((tParam.DisplayHint & (ushort)DisplayHints.SerObj_Button) == (ushort)DisplayHints.SerObj_Button)
                {
                    return;
                }
                if ((tParam.DisplayHint & (ushort)DisplayHints.YesNoCheckBox) == (ushort)DisplayHints.YesNoCheckBox)
                {
                    ApplyDisplayHint(currentCell, GetConstraints(constr, NO_YES), tParam.IsNullable, true, tParam.DataType);
                }
                else if ((tParam.DisplayHint & (ushort)DisplayHints.OnOffCheckBox) == (ushort)DisplayHints.OnOffCheckBox)
                {
                    ApplyDisplayHint(currentCell, GetConstraints(constr, OFF_ON), tParam.IsNullable, true, tParam.DataType);
                }
                else if ((tParam.DisplayHint & (ushort)DisplayHints.YesNoSpecialCheckBox) == (ushort)DisplayHints.YesNoSpecialCheckBox)
                {
                    // Unlike the other label variants, YesNoSpecial in this branch passes the raw
                    // trimmed constraint string and not a label pair from GetConstraints.
                    ApplyDisplayHint(currentCell, tParam.Constraints.Trim(), tParam.IsNullable, false, tParam.DataType);
                }
                else if ((tParam.DisplayHint & (ushort)DisplayHints.ComboBox) == (ushort)DisplayHints.ComboBox)
                {
                    ApplyDisplayHint(currentCell, tParam.Constraints.Trim(), tParam.IsNullable, true, tParam.DataType);
                }
                else if ((tParam.DisplayHint & (ushort)DisplayHints.Normal_Text) == (ushort)DisplayHints.Normal_Text)
                {
                    // Normal_Text only changes the cell for boolean parameters;
                    // ApplyDataTypeDisplayHint ignores every other data type.
                    ApplyDataTypeDisplayHint(currentCell, FALSE_TRUE, tParam.DataType, tParam.IsNullable);
                }
            }
        }

        /// <summary>
        /// Only DT_BOOLEAN has a mapping here. Other types leave the cell unchanged, and any
        /// exception is swallowed so the cell keeps its current editor.
        /// </summary>
        private void ApplyDataTypeDisplayHint(DataGridViewCell cell, string constraints, QTMInterface.DataType dType, bool isNullable)
        {
            try
            {
                switch (dType)
                {
                    case QTMInterface.DataType.DT_BOOLEAN:
                        {
                            ApplyDisplayHint(cell, constraints, isNullable, false, dType);
                            break;
                        }
                }
            }
            catch
            { }
        }

        #endregion

        #endregion
    }
}
