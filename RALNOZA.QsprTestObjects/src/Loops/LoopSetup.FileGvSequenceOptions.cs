/*
 * Handles the loop setup form's list-file, global-variable and sequence-loop options. Button and
 * checkbox handlers let the user pick a CSV or tab-delimited file, or a global variable name, for
 * the list file, the loop count and the loop time. Many of them set userEdited, which the closing
 * check reads to warn about unsaved changes. A sequence loop runs from the permutation button
 * through validation of the checked test nodes, then adds or replaces a BYSEQUENCE loop condition
 * in loopScenario and the grid. Finally it marks the chosen nodes red and bold in _disabledNodes
 * and locks the parameter tree until ResetDisabledNodes releases them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Data;
using System.IO.Compression;

using RALNOZA.GlobalVariableManager;
using RALNOZA.QSPR;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprTestObjects.Tests.Base;
using QsprMiscShared.Utilities;

namespace RALNOZA.QsprTestObjects.Loops
{
    /// <summary>
    /// Loop Setup Form
    /// </summary>
    public partial class LoopSetup : Form
    {
        #region Variable declarations

        /// <summary>
        /// Set Loop Delegate
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public delegate void ExitTutorialDelegate(object sender, EventArgs e);

        #endregion

        #region Events

        #endregion

        #region Control event methods

        /// <summary>
        /// This method brings up the break/condition dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnBreakCondition_Click(object sender, EventArgs e)
        {
            try
            {
                ScenarioConditionDialog dialog = new ScenarioConditionDialog();
                // The dialog gets the loop folder first and is then seeded with a clone of any
                // existing condition, so edits are made on that copy and only reach loopScenario
                // when OK is pressed.
                dialog.LoopFolder = loopFolder;
                if (loopScenario.Condition != null)
                {
                    dialog.ScenarioConditionMgr = loopScenario.Condition.Clone();
                }
                if (dialog.ShowDialog(WpfToWin32Window.GetCurrentWin32Window()) == DialogResult.OK)
                {
                    // After OK the returned manager is stored whether or not it is valid. Only the
                    // break icon depends on IsValid, so an invalid condition is kept but shown
                    // without the icon.
                    loopScenario.Condition = dialog.ScenarioConditionMgr;
                    if (loopScenario.Condition.IsValid)
                    {
                        pictureBoxBreak.Visible = true;
                    }
                    else
                    {
                        pictureBoxBreak.Visible = false;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Get the Text value of the checked radioButton wihin groupbox
        /// </summary>
        /// <param name="groupBox"></param>
        /// <returns> string value of the RadioButton checked </returns>
        private string GetSelectedRBValue(GroupBox groupBox)
        {
            // Returns the Text of the first checked radio button in the group. Callers compare it
            // with "Tab" to choose the tab delimiter or the tab file filter.
            RadioButton RB = groupBox.Controls.OfType<RadioButton>().FirstOrDefault(n => n.Checked);
            return RB.Text;
        }
        /// <summary>
        /// Set the RB in groupbox to checked
        /// </summary>
        /// <param name="groupBox"></param>
        /// <param name="RBText"></param>
        private void SetSelectedRBValue(GroupBox groupBox, string RBText)
        {
            // Matches by exact Text, so RBText must equal the radio button caption character for
            // character.
            RadioButton RB = groupBox.Controls.OfType<RadioButton>().FirstOrDefault(n => n.Text == RBText);
            RB.Checked = true;
        }
        /// <summary>
        /// This method is used to browse the system for files to use, or to
        /// show a global variable dialog if the chkFileNameFromGV box is checked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnLoadFile_Click(object sender, EventArgs e)
        {
            try
            {
                // With the GV box checked, the text box holds a global variable name rather than a
                // path, so the variable picker replaces the file browser.
                if (chkFileNameFromGV.Checked)
                {
                    //show GV Browse Dialog
                    string temp = txtFilename.Text;
                    txtFilename.Text = ShowGVDialog(txtFilename.Text);
                    // The previous text is compared with the result. A cancelled picker returns
                    // the old text unchanged and so does not mark the form as edited.
                    if (temp != txtFilename.Text)
                    {
                        userEdited = true;
                    }
                }
                else
                {
                    OpenFileDialog dialog = new OpenFileDialog();
                    dialog.Filter = "CSV (Comma delimited) (*.csv)|*.csv|Text (Tab delimited)(*.txt)|*.txt|All files (*.*)|*.*";
                    // FilterIndex is 1-based. 1 selects the CSV entry of the filter string and 2
                    // the tab-delimited text entry, following the file-type radio group.
                    dialog.FilterIndex = 1;
                    if (GetSelectedRBValue(groupBoxFileType) == "Tab")
                    {
                        dialog.FilterIndex = 2;
                    }
                    if (dialog.ShowDialog() == DialogResult.OK)
                    {
                        txtFilename.Text = dialog.FileName;
                        userEdited = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// This method loads the global variable dialog if the chkLoopCountFromGV is checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectCountGV_Click(object sender, EventArgs e)
        {
            // The button acts only while the count comes from a global variable. The combo then
            // holds the variable name, and a change is detected by comparing the text before and
            // after the picker.
            if (chkLoopCountFromGV.Checked)
            {
                string temp = cmbLoopCount.Text;
                cmbLoopCount.Text = ShowGVDialog(cmbLoopCount.Text);
                if (cmbLoopCount.Text != temp)
                {
                    userEdited = true;
                }
            }
        }

        /// <summary>
        /// Loads global variable dialog
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSelectTimeGV_Click(object sender, EventArgs e)
        {
            // Same pattern as the count button: timeTxt holds the variable name and userEdited is
            // set only when the picker returned a different name.
            if (chkLoopTimeFromGV.Checked)
            {
                string temp = timeTxt.Text;
                timeTxt.Text = ShowGVDialog(timeTxt.Text);
                if (timeTxt.Text != temp)
                {
                    userEdited = true;
                }
            }
        }

        /// <summary>
        /// Loads Global variable dialog and uses the selected global variable as current selection
        /// </summary>
        /// <param name="currentSelection">The previous selection</param>
        /// <returns>the selected Global Variable Name</returns>
        private string ShowGVDialog(string currentSelection)
        {
            // The picker is opened with the caller's current text as its selection. OK returns the
            // picked name; any other result returns currentSelection unchanged, which is what lets
            // callers detect a change by plain string comparison.
            QTMGlobalVariablesDialog showGV = new QTMGlobalVariablesDialog();
            try
            {
                // Setting the associated name has its own try block, so an exception from that
                // setter is ignored and the dialog is still shown.
                showGV.AssociatedObjectName = "Getting global variable";
            }
            catch
            {
            }
            showGV.CurrentSelection = currentSelection;

            if (showGV.ShowDialog() == DialogResult.OK)
                return showGV.CurrentSelection;

            return currentSelection;
        }

        /// <summary>
        /// This method is used to enable the file selection controls on the form when the checkbox
        /// chkListFromFile is checked.  Also enables the GV checkbox for the user to show a Global Variable.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkListFromFile_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The file controls are enabled only when the box is both checked and enabled. A
                // checked but disabled box therefore still leaves them greyed out.
                if (chkListFromFile.Checked && chkListFromFile.Enabled)
                {
                    groupBoxFileType.Enabled = true;
                    btnLoadFile.Enabled = true;
                    txtFilename.Enabled = true;
                    cmbFileColumnName.Enabled = true;
                    chkFileNameFromGV.Enabled = true;
                }
                else
                {
                    groupBoxFileType.Enabled = false;
                    btnLoadFile.Enabled = false;
                    txtFilename.Enabled = false;
                    cmbFileColumnName.Enabled = false;
                    chkFileNameFromGV.Enabled = false;
                }
                // Toggling in either direction counts as an edit.
                userEdited = true;
            }
            catch
            {
            }
        }
        /// <summary>
        /// This method is used to ensure the input file has a column matching a column
        /// in the grid to use for the loop.  This method ensures that the input file directly
        /// matches the file name and column name specified by the user.  Otherwise, it displays
        /// a warning.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFileColumnName_DropDown(object sender, EventArgs e)
        {
            // Runs just before the dropdown opens. It reads the header row of the chosen file and
            // rebuilds the column list only when that header differs from the items already
            // present.
            try
            {
                // The current items are keyed by their text for lookup. Duplicate item texts
                // collapse into one key, which lowers Count in the length comparison below.
                Hashtable columns = new Hashtable();

                //add columns to hashtable
                for (int i = 0; i < cmbFileColumnName.Items.Count; i++)
                {
                    columns[(string)cmbFileColumnName.Items[i]] = (string)cmbFileColumnName.Items[i];
                }

                string filename = txtFilename.Text.Trim();
                // In GV mode the text is a variable name. Its value must exist, be non-empty and
                // name an existing file; otherwise an error is shown and the method returns with
                // the dropdown items left as they were.
                if (chkFileNameFromGV.Checked)
                {
                    string fileName;
                    bool gvExists = QTMGlobalVariable.GetGlobalVariable(filename, out fileName);
 
                    if (gvExists && !string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                    {
                        filename = fileName;
                    }
                    else
                    {
                        AppMessageDialog.Show(string.Format("Global Variable: {0} used for the CSV file name doesn't exist or the value is invalid.  \nPlease add or update this global variable with a valid CSV file name.", filename.Trim()), "QSPR - Loop Error", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK);
                        return;
                    }
                }
                if (filename.Length > 0)
                {
                    // The path is made absolute using the scheduler's tree name before the
                    // existence check. A missing file clears the dropdown so no stale columns
                    // remain selectable.
                    filename = PathUtils.ConvertToAbsolute(LoopFolder.Root.Scheduler.GlobalStatus.TreeName, filename);
                    if (!File.Exists(filename))
                    {
                        AppMessageDialog.Show("File " + filename + " not found.", "QSPR - Loop Error",
                                  MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK);
                        cmbFileColumnName.Items.Clear();
                        return;
                    }
                    // Only the first returned row is used below, as the header line of column
                    // names.
                    ArrayList fileRows = LoopCondition.GetRowsFromFile(filename, LoopFolder.Root.Scheduler.GlobalStatus.TreeName);

                    char delimiter = ',';
                    // The delimiter follows the file-type radio group, not the file extension. A
                    // tab file read with "Comma" selected therefore yields a single column.
                    if (GetSelectedRBValue(groupBoxFileType) == "Tab")
                    {
                        delimiter = '\t';
                    }
                    string[] fileColumns = ((string)fileRows[0]).Split(delimiter);
                    //check to ensure that all elements in the array are equal
                    bool changeContents = false;
                    // Example: items {A, B} with header "A,B,C" give 3 against 2 and force a
                    // rebuild. Header "B, A" has equal length and each trimmed name is found, so
                    // the items stay as they are, in their old order.
                    if (fileColumns.Length != columns.Count)
                    {
                        changeContents = true;
                    }
                    if (!changeContents)
                    {
                        foreach (string fileColumn in fileColumns)
                        {
                            if (!columns.ContainsKey(fileColumn.Trim()))
                            {
                                changeContents = true;
                            }
                        }
                    }

                    if (changeContents)
                    {
                        // The list is rebuilt in the file's column order, with each name trimmed
                        // so that it matches the trimmed lookup above.
                        cmbFileColumnName.Items.Clear();
                        //add columns to the dropdown
                        foreach (string fileColumn in fileColumns)
                        {
                            cmbFileColumnName.Items.Add(fileColumn.Trim());
                        }
                    }
                }
                else if (filename.Length == 0)
                {
                    // This branch is reached only outside GV mode. In GV mode an unresolved name
                    // returns earlier, and a resolved one is an existing file path that is never
                    // empty.
                    AppMessageDialog.Show("File Name cannot be empty.", "QSPR - Loop Error",
                                  MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK);
                    cmbFileColumnName.Items.Clear();
                    return;
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Form level control event to indicate the form has been modified.
        /// Prompt for the user to save/cancel changes made based on this variable being true.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtFilename_MouseDown(object sender, MouseEventArgs e)
        {
            // Any mouse press in the box marks the form as edited, even if the text is never
            // changed.
            userEdited = true;
        }
        /// <summary>
        /// method to set the changed variable on Loop Setup dialog.  This is Dropdown name of the column to use when passing
        /// an input file for the loop.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFileColumnName_TextChanged(object sender, EventArgs e)
        {
            userEdited = true;
        }
        /// <summary>
        /// Method to set the changed variable on on Loop Setup dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void radioFileType_ValueChanged(object sender, EventArgs e)
        {
            userEdited = true;
        }
        /// <summary>
        /// method to set changed variable on Loop Setup dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbFileColumnName_SelectedIndexChanged(object sender, EventArgs e)
        {
            userEdited = true;
        }
        /// <summary>
        /// Method to set changed variable on Loop Setup dialog.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkIgnoreIntermediateResults_CheckedChanged(object sender, EventArgs e)
        {
            userEdited = true;
        }
        /// <summary>
        /// Load Global Variable dialog from GV button on form
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ultraButtonEditGV_Click(object sender, EventArgs e)
        {
            QTMGlobalVariablesDialog dialog = new QTMGlobalVariablesDialog();

            // The parameter tree is rebuilt after OK only when the GV_LIST node is selected in the
            // test tree, so the shown variables follow the dialog's result.
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                if (treeTest.SelectedNode != null && string.Compare(treeTest.SelectedNode.Text, GV_LIST) == 0)
                {
                    // The selected parameter text is captured before the rebuild so it can be
                    // highlighted again afterwards.
                    string params_selected = "";
                    if (treeParam.SelectedNode != null)
                    {
                        params_selected = treeParam.SelectedNode.Text;
                    }

                    UpdateParamListWithSelectedTest(treeTest.Nodes[0]);

                    // An active grid column takes precedence, and ColumnChanged restores the view
                    // for that column. Only when no column is active is the saved parameter
                    // re-highlighted.
                    if (currentCol != null)
                    {
                        ColumnChanged(currentCol.Name, currentCol.Index);
                    }
                    else if (!string.IsNullOrEmpty(params_selected))
                    {
                        HighlightGV(treeTest.Nodes[0], params_selected);
                    }
                }
            }
        }
        #endregion

        #region helper methods
        /// <summary>
        /// method to allow users to select csv files as well as global variables on form.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkFileNameFromGV_CheckedChanged(object sender, EventArgs e)
        {
            // The label only reflects whether the text box means a file path or a variable name.
            // This toggle does not set userEdited.
            if (chkFileNameFromGV.Checked)
            {
                lblFileName.Text = "File/GV Name";
            }
            else
            {
                lblFileName.Text = "File Name";
            }
        }
        /// <summary>
        /// add loop to each checked test.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnApplyAllTests_Click(object sender, EventArgs e)
        {
            ApplyForAllTests();
        }

        #region Overloaded methods

        #endregion

        /// <summary>
        /// determine if the user can left the dialog.
        /// </summary>
        /// <returns></returns>
        private bool IsOKToCloseDialog()
        {
            // The prompt appears only when modified or userEdited is set. OK allows the close and
            // discards changes; Cancel keeps the dialog open.
            if (modified || userEdited)
            {
                DialogResult result = AppMessageDialog.Show("All unsaved information will be lost", "Warning",
                                                            MessageBoxButtons.OKCancel, MessageBoxIcon.Warning,
                                                            DialogResult.OK, MessageDialogType.Modal);
                if (result == DialogResult.OK)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return true;
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Form closing event for the dialog. 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LoopSetup_FormClosing(object sender, FormClosingEventArgs e)
        {
            // When neither okPressed nor cancelPressed is set, the close goes through
            // IsOKToCloseDialog, and declining the prompt cancels it.
            if (!okPressed && !cancelPressed && !IsOKToCloseDialog())
            {
                e.Cancel = true;
            }
        }
        /// <summary>
        /// Enables the global variable selection for the loop count when checked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkLoopCountFromGV_CheckedChanged(object sender, EventArgs e)
        {
            // While the count comes from a global variable, the combo is locked so that its text
            // is changed only through the picker button; unchecking reverses both controls.
            if (chkLoopCountFromGV.Checked)
            {
                cmbLoopCount.Enabled = false;
                btnSelectCountGV.Enabled = true;
            }
            else
            {
                cmbLoopCount.Enabled = true;
                btnSelectCountGV.Enabled = false;
            }
            userEdited = true;
        }

        private void chkLoopTimeFromGV_CheckedChanged(object sender, EventArgs e)
        {
            if (chkLoopTimeFromGV.Checked)
            {
                // timeTxt is placed on panelLoopvalue only while needed, overlaying
                // numericUpDownTime at the same size and location. The Contains checks keep it
                // from being added twice or removed when it is absent.
                if (!panelLoopvalue.Controls.Contains(timeTxt))
                {
                    panelLoopvalue.Controls.Add(timeTxt);
                }
                numericUpDownTime.Visible = false;
                timeTxt.Size = numericUpDownTime.Size;
                timeTxt.Location = numericUpDownTime.Location;
                // timeTxt is disabled, so the variable name can only be set through
                // btnSelectTimeGV.
                timeTxt.Enabled = false;
                timeTxt.Visible = true;
                btnSelectTimeGV.Enabled = true; 
            }
            else
            {
                if (panelLoopvalue.Controls.Contains(timeTxt))
                {
                    panelLoopvalue.Controls.Remove(timeTxt);
                }
                numericUpDownTime.Visible = true;
                timeTxt.Visible = false;
                btnSelectTimeGV.Enabled = false;
            }
            userEdited = true;
        }

        /// <summary>
        /// Unlike the other toggles, this one sets modified as well as userEdited.
        /// </summary>
        private void chkBoxSuppressWarnings_CheckedChanged(object sender, EventArgs e)
        {
            userEdited = true;
            modified = true;
        }
        #endregion

        #region event helepers
        #endregion
        #region Sequence Loop
        private void btnGenPermutations_Click(object sender, EventArgs e)
        {
            CreateSequenceLoopIfValid();
        }
        #endregion
        #region Multi-Test setup buttons
        /// <summary>
        /// When called off the UI thread, the method queues itself with BeginInvoke and returns at
        /// once. The styling below therefore always runs on the thread that owns treeTest.
        /// </summary>
        private void DisableSelectedNodes()
        {
            if (InvokeRequired)
            {
                MethodInvoker del = null;
                del = delegate()
                {
                    DisableSelectedNodes();
                };
                BeginInvoke(del);
                return;
            }

            var checkedNodes = GetSelectedNodes();

            foreach (var node in checkedNodes)
            {
                // A null NodeFont means the node uses the tree font, so that font is copied first;
                // the Font(prototype, style) constructor needs a non-null prototype.
                if (node.NodeFont == null) node.NodeFont = treeTest.Font;
                node.ForeColor = Color.Red;
                node.NodeFont = new Font(node.NodeFont, FontStyle.Bold);
                node.Text = node.Text;
                // Nodes are remembered so that ResetDisabledNodes can restore their colour and
                // font later.
                _disabledNodes.Add(node);
            }

            treeTest.Refresh();
        }
        /// <summary>
        /// With indexList null, every disabled node is restored. Otherwise only nodes whose
        /// BaseTest.Index appears in the list are restored, and the rest stay marked.
        /// </summary>
        private void ResetDisabledNodes(string[] indexList = null)
        {
            if (InvokeRequired)
            {
                MethodInvoker del = null;
                del = delegate()
                {
                    ResetDisabledNodes(indexList);
                };
                BeginInvoke(del);
                return;
            }

            // Restored nodes are collected first and removed afterwards, because _disabledNodes
            // cannot be changed while the foreach is enumerating it.
            var nodesToRemove = new ArrayList();

            foreach (TreeNode node in _disabledNodes)
            {
                if (indexList != null && !indexList.Contains(((BaseTest)node.Tag).Index)) continue;
                node.ForeColor = Color.Black;
                // NodeFont is read without a null check. DisableSelectedNodes sets it on every
                // node it stores, so each node in the list has one.
                if (node.NodeFont.Bold)
                {
                    node.NodeFont = new Font(node.NodeFont, FontStyle.Regular);
                }

                nodesToRemove.Add(node);
            }

            _disabledNodes.RemoveAll(node => nodesToRemove.Contains(node));

            // The parameter tree and the Apply All button come back only when no marked node is
            // left, undoing what CreateSequenceLoopIfValid locked.
            if (_disabledNodes.Count == 0)
            {
                treeParam.Enabled = true;
                btnApplyAllTests.Visible = true;
            }
        }

        private void moveToToolStripMenuItem_Click(object sender, EventArgs e)
        {

        }

        private void ClearCheckedNodes()
        {
            var selectedNodes = GetSelectedNodes();
            foreach (var node in selectedNodes)
            {
                node.Checked = false;
            }
        }

        private void radioSequence_CheckedChanged(object sender, EventArgs e)
        {
            // Sequence mode turns on tree checkboxes for picking tests, removes the GV node and
            // disables the input, limit and break-condition buttons. Leaving it hides the
            // checkboxes, shows the intermediate-results option and reloads the GV list.
            if (radioSequence.Checked)
            {
                txtLoopName.Text = "Sequence";
                btnGenPermutations.Enabled = true;
                treeTest.CheckBoxes = true;
                treeTest.ExpandAll();
                chkIgnoreIntermediateResults.Visible = false;
                btnInputChange.Enabled = false;
                btnULChange.Enabled = false;
                btnLLChange.Enabled = false;
                RemoveGvNode();
                btnBreakCondition.Enabled = false;
                btnGenPermutations.Enabled = false;
            }
            else
            {
                btnGenPermutations.Enabled = false;
                treeTest.CheckBoxes = false;
                treeTest.ExpandAll();
                chkIgnoreIntermediateResults.Visible = true;
                LoadGV();
                btnBreakCondition.Enabled = true;
            }
        }

        private void CreateSequenceLoopIfValid()
        {
            // Only the type of the first existing condition is checked. A scenario that already
            // starts with a non-sequence loop refuses a sequence loop.
            if (loopScenario.LoopConditions.Count > 0 && (loopScenario.LoopConditions[0] as LoopCondition).LoopType != LoopTypes.BYSEQUENCE)
            {
                AppMessageDialog.Show(@"Another loop type has been selected, you cannot mix loop types.", @"Error setting loop", MessageBoxButtons.OK, DialogResult.OK);
                return;
            }
            var checkedNodes = GetSelectedNodes();
            // The number of checked tests must be between 2 and 6 inclusive before the selection
            // is checked for consecutive siblings.
            if (checkedNodes.Count < 2)
            {
                AppMessageDialog.Show(@"The number of selected tests must be greater than 1 for sequence loops.", @"Error setting loop", MessageBoxButtons.OK, DialogResult.OK);
                return;
            }
            else if (checkedNodes.Count > 6)
            {
                AppMessageDialog.Show(@"Maximum test selection has been exceeded. The number of selected tests must not exceed 6 for sequence loops.", @"Error setting loop", MessageBoxButtons.OK, DialogResult.OK);
                return;
            }

            if (!IsValidSequenceSelection(checkedNodes))
            {
                AppMessageDialog.Show(@"Invalid test selections made. Only consecutive tests under the same parent folder can be selected.", @"Error setting loop", MessageBoxButtons.OK, DialogResult.OK);
                return;
            }

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                LoopCondition cond = new LoopCondition();
                bool isValid = true;
                int columnIndex = -1;
                var permutationCount = 1;
                var checkedNodesSequence = GetSelectedNodes();

                //Generate IndexList arguments in permutation to have all possible permutation instead of default order
                var indexList = Enumerable.Range(0, checkedNodesSequence.Count).ToArray();
                // Permutations are taken over positions 0 to n-1 rather than over the nodes. Each
                // value therefore refers to a position in the TestName and TestIndex order built
                // below.
                var permutations = indexList.Permute();
                permutationCount = permutations.Count();

                //Setup the loop scenario/table to support the variable number of permutations
                foreach (LoopCondition loopCondition in loopScenario.LoopConditions)
                {
                    // The row count becomes the larger of the permutation count and the longest
                    // existing loop, so the new column covers every row. Example: 6 permutations
                    // and an existing loop with 10 values give 10 rows.
                    if (loopCondition.LoopValues.Count > permutationCount)
                        permutationCount = loopCondition.LoopValues.Count;
                }

                cond.LoopType = LoopTypes.BYSEQUENCE;
                cond.LoopName = ScenarioHandler.GetUniqueLoopName(loopScenario, "Sequence");
                LoopScenarioValues newLoopScenario = new LoopScenarioValues();
                newLoopScenario.LoopConditions.Add(cond);

                //Create loop condition metadata
                string[] names = checkedNodesSequence.Select(node => node.Text).ToArray();
                // TestIndex keeps each test's BaseTest.Index joined by commas, in the same order
                // as the names, so position k in a permutation maps to the k-th entry of both.
                string[] indices = checkedNodesSequence.Select(node => ((BaseTest)node.Tag).Index).ToArray();
                cond.TestName = string.Join(ScenarioHandler.SEQUENCE_TESTNAME_SEP, names); //Separator "_;_" because in one of the test-name for the Delta Report, there is a '-'         
                cond.TestIndex = string.Join(",", indices);

                //Populate values
                for (int i = 0; i < permutationCount; i++)
                {
                    // Each permutation becomes one value with its positions joined by "_", and
                    // values are joined by ",". Example: if Permute yields [0,1] then [1,0] and 4
                    // rows are needed, the string becomes "0_1,1_0,," with empty values for rows 3
                    // and 4.
                    if (i < permutations.Count())
                    {
                        var permutation = permutations.ToArray()[i];
                        var valsArr = permutation.ToArray();
                        if (i == 0)
                            cond.LoopValuesAsString = string.Join("_", valsArr);
                        else
                            cond.LoopValuesAsString += "," + string.Join("_", valsArr);
                    }
                    else
                    {
                        cond.LoopValuesAsString += ",";
                    }
                }
                // AddLoopCondition reports through columnIndex. A false result with -1 means the
                // loop name already exists; any other index means an existing column with this
                // name is replaced.
                if (isValid && loopScenario.AddLoopCondition(cond, ref columnIndex))
                {
                    AppendColumn(cond, cond.LoopValues);
                    try
                    {
                        dataGridLoop.Update();
                    }
                    catch (Exception ex)
                    {
                        AppMessageDialog.Show(this, ex.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.NonModal);
                    }
                    // After appending, the first row of the last grid column, which is the new
                    // loop column, becomes the current cell.
                    dataGridLoop.CurrentCell = dataGridLoop.Rows[0].Cells[dataGridLoop.Columns.Count - 1];
                }
                else
                {
                    if (columnIndex == -1)
                    {
                        AppMessageDialog.Show("Loop name Already exists", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Modal);
                        return;
                    }
                    int dataGridIndex = dataGridLoop.Columns[cond.LoopName].Index;
                    // A grid index minus 4 gives the condition's slot in LoopConditions, so loop
                    // columns are expected to start at grid column 4.
                    loopScenario.LoopConditions[dataGridIndex - 4] = cond;
                    UpdateLoopColumn(cond, cond.LoopValues);
                    dataGridLoop.Update();
                    if (currentCol != null)
                    {
                        // The previously current column header returns to its normal colours
                        // before the replaced column is shown in black and white as the new
                        // current column.
                        currentCol.HeaderCell.Style.BackColor = Color.FromArgb(233, 242, 199);
                        currentCol.HeaderCell.Style.ForeColor = Color.Black;
                    }

                    currentCol = dataGridLoop.Rows[0].Cells[dataGridIndex].OwningColumn;
                    currentCol.HeaderCell.Style.BackColor = Color.Black;
                    currentCol.HeaderCell.Style.ForeColor = Color.White;
                    ColumnChanged(cond.LoopName, dataGridIndex);
                }
                // Both the add and replace paths end here: row IDs are refreshed, the loop is
                // marked changed, and the chosen tests are locked in the tree until they are
                // reset.
                AddRowID();
                LoopChanged = true;
                warningShownForListFromFile = false;
                DisableSelectedNodes();
                btnGenPermutations.Enabled = false;
                treeParam.Enabled = false;
                RemoveGvNode();
                btnApplyAllTests.Visible = false;
            }
            catch (Exception ex)
            {
                // Exceptions are written to the trace only, and the wait cursor is restored in
                // finally on every path.
                QsprShared.Trace.TraceMessage.Write(this.ToString(), "CreateSequenceLoopIfValid " + ex.Message, QsprShared.Trace.TraceMessageType.Error);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// The checked nodes must share the first node's parent, and each node's PrevNode must be
        /// the checked node before it, so together they form an unbroken run of siblings. Example:
        /// with siblings A, B, C and D, checking B and C passes, while checking B and D fails
        /// because D's PrevNode is C.
        /// </summary>
        private bool IsValidSequenceSelection(List<TreeNode> checkedNodes)
        {
            TreeNode parentNode = checkedNodes[0].Parent;
            TreeNode previousNode = null;

            foreach (TreeNode node in checkedNodes)
            {
                if (node.Parent != parentNode)
                    return false;
                if (previousNode != null && node.PrevNode != previousNode)
                    return false;
                previousNode = node;
            }
            return true;
        }

        #endregion
    }
}
