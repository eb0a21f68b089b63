/*
 * Keeps the loop-setup dialog's grid and its loop scenario in step. The first four grid columns
 * are fixed: column 1 is the enable check, 2 the don't-run condition and 3 the description. Each
 * column from index 4 onward maps to the loop condition at column index minus 4. ApplyDisplayHint
 * and ShowDropDown turn cell display hints into drop-down columns. Grid edits flow back into the
 * scenario through UpdateScenarioAtIndex for one column or UpdateScenarios for all columns. Key
 * and value-change handlers set userEdited, and the rename handlers share bColumnNameChangeUser to
 * skip the leave prompt. btnOK_Click validates the input and confirms type changes and pending
 * edits. It then rebuilds the scenario from the grid, stores it on the loop folder and raises the
 * registration-status flags before closing.
 */
#region Imports

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprShared.Utilities;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;

#endregion

namespace RALNOZA.QsprTestObjects.Loops
{
    /// <summary>
    /// Class defines the GUI for Defining Loops
    /// </summary>
    public partial class LoopSetup : Form
    {
        #region Private Methods

        /// <summary>
        /// This method checks the DisplayHints and applies to a particular celll.
        /// This method will be called every time a curCell in DataGridView is entered. 
        /// </summary>
        /// <param name="cell"></param>
        private void ApplyDisplayHint(DataGridViewCell cell, string constraints, bool isNullable, bool enumType, QTMInterface.DataType dType)
        {
            // Any exception while building the drop-down is traced rather than shown, so entering
            // a cell never raises an error dialog from here.
            try
            {
                // A nullable parameter gets a trailing ';', so the non-enum split in ShowDropDown
                // yields one extra empty entry, which becomes a blank choice; e.g. "Low;High"
                // becomes "Low;High;" and lists Low, High and an empty item.
                if (isNullable)
                {
                    ShowDropDown(cell, constraints.Trim() + ";", enumType, dType);
                }
                else
                {
                    ShowDropDown(cell, constraints.Trim(), enumType, dType);
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Write(ex.Source, "ApplyDisplayHint " + ex.Message, TraceMessageType.Error);
            }
        }

        /// <summary>
        /// With two or more hint parts, only the first two are trimmed and joined with ';', e.g. {"
        /// Signed", "Unsigned "} gives "Signed;Unsigned". With one part or none, the caller's
        /// default is returned unchanged.
        /// </summary>
        private string GetConstraints(string[] hints, string defaultConstraints)
        {
            if (hints.Length > 1)
            {
                return hints[0].Trim() + ";" + hints[1].Trim();
            }
            else
            {
                return defaultConstraints;
            }
        }

        /// <summary>
        /// Highlight and Show DropDown for the given DataGridViewCell
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="constraints"></param>
        /// <param name="enumType"></param>
        private void ShowDropDown(DataGridViewCell cell, string constraints, bool enumType, QTMInterface.DataType dType)
        {
            try
            {
                // Items are separated by ';'. An empty string still splits into one empty entry,
                // so the Length check below does not filter out empty constraints.
                string[] constraintList = constraints.Trim().Split(new char[] { ';' });
                // A null cell value throws here; the catch below traces it and the cell is left as
                // it was.
                string value = cell.Value.ToString();
                
                DataGridView dataGrid = cell.DataGridView;
                int columnIndex = cell.ColumnIndex;
                int rowIndex = cell.RowIndex;
                // For enum columns this becomes the numeric value of the matching item and is
                // written back to the cell; it stays 0 when no item matches.
                int selectedIndex = 0;

                if (constraintList.Length > 0)
                {
                    DataGridViewComboBoxCell ddCell = new DataGridViewComboBoxCell();
                    List<KeyValuePair<string, string>> ddItemValues = new List<KeyValuePair<string, string>>();
                    if (enumType)
                    {
                        ArrayList itemValues, values;
                        // CreateNameValueList fills parallel name and value lists from the
                        // constraints; if it returns false, ddItemValues stays empty.
                        if (ParameterCollection.CreateNameValueList(constraints, out itemValues, out values))
                        {
                            // When every constraint has both parts, the shown text is "value
                            // name" with two spaces, otherwise just the name. The stored pair
                            // value is the value part in both cases.
                            bool allConstaintsHaveItemValuePair = QTMUtility.IsAllConstraintsHaveTwoParts(constraints);

                            for(int i=0;i<itemValues.Count;i++)    
                            {
                                string key = allConstaintsHaveItemValuePair ? string.Format("{0}  {1}", values[i].ToString(), itemValues[i].ToString()) : itemValues[i].ToString(); // Key
                                string dlValue =values[i].ToString(); // value

                                ddItemValues.Add(new KeyValuePair<string, string>(key, dlValue));

                                // The cell's current text is compared with each item's value
                                // string, and the match is unboxed to int, which needs values[i]
                                // to hold a boxed int.
                                if (value == values[i].ToString())
                                    selectedIndex = (int)values[i];
                            }
                        }
                    }
                    else
                    {
                        /* EnumType is not working for i.e. SweepMask has DisplayHints:Signed,Unsigned|Signed,Unsigned
                         in this case only two items are needed in ddItemValues. System was trying to setup twice like Signed, Unsigned, Signed 
                         and Unsigned. Hence handled as below*/
                        for (int i = 0; i < constraintList.Length; i++)
                        {
                            // Each ';'-separated entry is trimmed and used as both text and value,
                            // so the cell stores exactly the visible text.
                            ddItemValues.Add(new KeyValuePair<string, string>(constraintList[i].Trim(), constraintList[i].Trim() ));
                        }
                    }

                    // Bool parameters keep at most two real choices: a third entry is dropped and
                    // an empty entry is appended at the end. The cell text is normalised to
                    // "True", "False" or "" so it can match the list entries.
                    if (dType == QTMInterface.DataType.Bool)
                    {
                        if (ddItemValues.Count > 2)
                        {
                            ddItemValues.Remove(ddItemValues[2]);
                            ddItemValues.Add(new KeyValuePair<string, string>("", ""));
                        }
                        
                        bool result = false;
                        if (bool.TryParse(value, out result))
                        {
                            value = result.ToString();
                        }
                        else
                        {
                            value = "";
                        }
                    }

                    /* To decide whether we need to add a new DataGridViewComboBoxColumn in place 
                     *  DataGridViewTextBoxColumn*/
                    if (!(dataGrid.Columns[columnIndex] is DataGridViewComboBoxColumn))
                    {
                        // The column is swapped only while it is not yet a combo column: a combo
                        // column with the same name is built at the same index and bound to this
                        // call's list. Once the column is a combo column, its existing DataSource
                        // stays and later lists are not applied.
                        DataGridViewComboBoxColumn comboBoxColumn = new DataGridViewComboBoxColumn();
                        comboBoxColumn.Name = cell.OwningColumn.Name;
                        comboBoxColumn.DataSource = ddItemValues;
                        comboBoxColumn.DisplayMember = "Key";
                        comboBoxColumn.ValueMember = VALUE;   // Setting value member to KeyValue Pair value because lookup with key is not working.
                        // Inserting first shifts the old column to columnIndex + 1, which is why
                        // that index is the one removed.
                        dataGrid.Columns.Insert(columnIndex, comboBoxColumn);
                        dataGrid.Columns.RemoveAt(columnIndex + 1); // Remove the prev columns to avoid duplicate columns for the same name
                    }

                    // Enum cells store the matched numeric value as text so it lines up with the
                    // pair values; other cells store the possibly normalised text.
                    if (enumType)
                    {
                        dataGrid[columnIndex, rowIndex].Value =selectedIndex.ToString();
                    }
                    else
                    {
                        dataGrid[columnIndex, rowIndex].Value = value;
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors here are traced under a fixed source name rather than ex.Source.
                TraceMessage.Write("RALNOZA.QTMApplication.TTDParamView", "ShowDropDown " + ex.Message, TraceMessageType.Error);
            }
        }
        
        /// <summary>
        /// Clears the placeholder text on a click so the user starts with an empty box; any other
        /// text is left alone.
        /// </summary>
        private void radioSSS_MouseDown(object sender, MouseEventArgs e)
        {
            if (textSSS.Text == "Comma Delimited Value")
            {
                textSSS.Text = "";
            }
        }

        /// <summary>
        /// Same placeholder clearing for the list box.
        /// </summary>
        private void radioList_MouseDown(object sender, MouseEventArgs e)
        {
            if (textList.Text == "Comma Delimited Value")
            {
                textList.Text = "";
            }
        }

        /// <summary>
        /// Same placeholder clearing for the loop count, with its own placeholder text.
        /// </summary>
        private void radioCount_MouseDown(object sender, MouseEventArgs e)
        {
            if (cmbLoopCount.Text == "Integer Value")
            {
                cmbLoopCount.Text = "";
            }
        }

        /// <summary>
        /// Adding a column marks the scenario and loop as changed and clears userEdited before
        /// ProcessScenarioInput applies the input, so btnOK_Click does not ask about those edits.
        /// </summary>
        private void btnAddCol_Click(object sender, EventArgs e)
        {
            modified = true;    //scenario is modified.
            userEdited = false;
            LoopChanged = true;
            ProcessScenarioInput(sender);
        }

        /// <summary>
        /// Cehcks for the Invalid conditions s below in the dont run condition text box.
        /// <=,=<,>=,=<,!=,=,<,>
        /// </summary>
        /// <returns></returns>
        private bool IsDontRunConditionValid()
        {
            string value;
            string[] arrInvalidStrings;
            int textIndex;
            // Loop through each row in the Dont Run Condition to check for the invalid values 
            foreach (DataGridViewRow row in dataGridLoop.Rows)
            {
                // Column 2 holds the don't-run condition; a null cell counts as blank, and blank
                // rows are always accepted.
                value = string.Empty;
                if (row.Cells[2].Value != null)
                    value = row.Cells[2].Value.ToString();

                // A value passes if any of the comma-separated tokens appears anywhere in it; e.g.
                // with "=" among the tokens, "Vdd=1.2" passes and "Vdd 1.2" fails. The first
                // non-blank row without any token makes the whole check fail.
                arrInvalidStrings = DONT_RUN_CONDITIONS.Split(new char[] { ',' });
                textIndex = -1;
                foreach (string sInvalidString in arrInvalidStrings)
                {
                    textIndex = value.IndexOf(sInvalidString);
                    if (textIndex != -1)
                    {
                        break;
                    }
                }

                // textIndex keeps the result of the last token tried, so -1 here means no token
                // was found in this row.
                if (textIndex == -1 && value.Trim() != string.Empty)
                    return false;
            }
            return true;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // okPressed is reset first, so any early return below leaves the dialog open and
            // reports it as not accepted.
            okPressed = false;
            // The checks run in a fixed order: don't-run syntax, retry-loop confirmation,
            // loop-type mixing, then pending edits. Each refusal returns before anything is
            // written to the folder.
            if (!IsDontRunConditionValid())
            {
                AppMessageDialog.Show("Invalid Don't run condition.", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Four);
                return;
            }

            // A positive RetryCount marks a retry loop. Continuing sets it to 0 before the
            // scenario is saved; declining leaves the dialog open.
            if (LoopFolder.Properties.RetryCount > 0)
            {
                DialogResult dialogResult = AppMessageDialog.Show("This loop is a retry loop.\nIf you want to modify the number of retries, enter the count into the RetryCount property of the selected test.\n\nIf you continue, it will remove the RetryCount.\nAre you sure you want to proceed?", "QSPR - Message Center", MessageBoxButtons.YesNo, MessageBoxIcon.Error, DialogResult.Yes, MessageDialogType.Four);
                if (dialogResult == DialogResult.Yes)
                {
                    LoopFolder.Properties.RetryCount = 0;
                }
                else
                {
                    return;
                }
            }

            if (dataGridLoop.Rows.Count > 0)
            {
                // The first condition's type stands for the whole scenario, so this needs at least
                // one condition whenever the grid has rows.
                LoopTypes oOldLoopType = ((LoopCondition)loopScenario.LoopConditions[0]).LoopType;
                string previousLoopType = "";
                string selectedLoopType = "";
                bool bShowMsg = false;
                // Maps the stored type to the label shown in the warning; any other type leaves
                // the label empty.
                switch (oOldLoopType)
                {
                    case LoopTypes.BYCOUNT:
                        {
                            previousLoopType = "By Count";
                            break;
                        }
                    case LoopTypes.BYTIME:
                        {
                            previousLoopType = "By Time";
                            break;
                        }
                    case LoopTypes.BYSEQUENCE:
                        {
                            previousLoopType = "By Sequence";
                            break;
                        }
                    case LoopTypes.LIST:
                        {
                            previousLoopType = "List";
                            break;
                        }
                    case LoopTypes.STARTSTOPSTEP:
                        {
                            previousLoopType = "Start,Stop,Step";
                            break;
                        }
                    default:
                        break;
                }

                // Only a change of loop type triggers the warning. Start,Stop,Step and List are
                // treated as one family, so switching between those two is not reported.
                if (radioCount.Checked && oOldLoopType != LoopTypes.BYCOUNT)
                {
                    selectedLoopType = "By Count";
                    bShowMsg = true;
                }
                else if (radioTime.Checked && oOldLoopType != LoopTypes.BYTIME)
                {
                    selectedLoopType = "By Time";
                    bShowMsg = true;
                }
                else if (radioSequence.Checked && oOldLoopType != LoopTypes.BYSEQUENCE)
                {
                    selectedLoopType = "By Sequence";
                    bShowMsg = true;
                }
                else if (radioSSS.Checked || radioList.Checked)
                {
                    if ((oOldLoopType != LoopTypes.STARTSTOPSTEP) && (oOldLoopType != LoopTypes.LIST))
                    {
                        if( radioSSS.Checked )
                            selectedLoopType = "Start,Stop,Step";
                        else
                            selectedLoopType = "List";
                        bShowMsg = true;
                    }
                }

                if (bShowMsg)
                {
                    // OK continues the save and clears userEdited so the pending-edit prompt below
                    // is skipped; Cancel returns to the dialog.
                    DialogResult dlgResult = AppMessageDialog.Show(
                        "The previous loop type cannot be mixed with the newly selected loop type.\n" +
                        "    Previous type:   " + previousLoopType + "\n" +
                        "    Selected type:   " + selectedLoopType + "\n\n" +
                        "Do you want to ignore the changes?",
                        "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, DialogResult.Cancel, MessageDialogType.Two);
                    userEdited = false;
                    if (dlgResult == DialogResult.Cancel)
                    {
                        return;
                    }
                }
            }
            // userEdited is set by the key and value-change handlers on the loop inputs. The hint
            // text differs only for By Count loops, and continuing clears the flag before the
            // scenario is rebuilt from the grid.
            if (userEdited && dataGridLoop.Rows.Count != 0)
            {
                DialogResult result;

                if (((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.BYCOUNT)
                {
                    result = AppMessageDialog.Show("Do you want to lose the currently edited loop condition?\n\nHint (Cancel to edit):\n   *Change Loop value by editing in the grid.\n   *Change Loop name by right clicking the grid column", "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, DialogResult.Cancel, MessageDialogType.Two);
                }
                else
                {
                    result = AppMessageDialog.Show("Do you want to lose the currently edited loop condition?", "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, DialogResult.Cancel, MessageDialogType.Two);
                }

                if (result == DialogResult.Cancel)
                {
                    return;
                }
                userEdited = false;
            }

            // An empty grid means every loop was removed: the scenario is cleared and
            // CheckForSingleLoop can still stop the save. Otherwise trailing empty rows are
            // offered for removal before UpdateScenarios reads the grid.
            if (dataGridLoop.Rows.Count == 0)
            {
                loopScenario.Clear();
                if (!CheckForSingleLoop())
                {
                    return;
                }

                LoopChanged = true;
                UpdateScenarios();
            }
            else
            {
                ClearBottomEmptyRows();
                UpdateScenarios();
            }

            // The folder gets loopScenario.Clone(), and an empty scenario is stored as null rather
            // than as an empty object.
            if (loopScenario.Count != 0)
            {
                LoopFolder.FolderProperties.Scenarios = loopScenario.Clone();
            }                
            else
            {
                LoopFolder.FolderProperties.Scenarios = null;
            }

            // The dialog's change flags are only set on the shared registration status here, never
            // reset, so flags already raised elsewhere stay raised.
            TreeRegistrationStatus status = LoopFolder.Root.Scheduler.GlobalStatus.RegistrationStatus;
            if (LoopChanged)
            {
                status.LoopChanged = true;
            }
            if (LoopRowDeleted)
            {
                status.LoopRowDeleted = true;
            }
            if (LoopValueChanged)
            {
                status.LoopValueChanged = true;
            }
            if (LoopSelectionChanged)
            {
                status.LoopSelectionChanged = true;
            }

            // okPressed and DialogResult are set only after every check has passed and the folder
            // has been updated.
            okPressed = true;
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// this function is used to check whether the old loop count is less than new loop count or greater. If less due to program updates (like new test have been added)
        /// enter those many number of lists...
        /// </summary>
        private bool CheckUpdateDescription()
        {
            // Pads or trims each row's comma-separated description list in column 3 to one entry
            // per test in the folder. E.g. with 3 tests "a,b" becomes "a,b," and with 2 tests
            // "a,b,c" becomes "a,b". Blank descriptions are left as they are, and the method
            // always returns true.
            int numNewTests = LoopFolder.TestList.Count;
            //Check for old loops  and update with corrseponding.
            foreach (System.Windows.Forms.DataGridViewRow row in dataGridLoop.Rows)
            {
                string desc = Convert.ToString(row.Cells[3].Value);
                if (desc.Trim() != "")
                {
                    // Splits on ',' only, so a comma inside one description counts as two entries.
                    string[] lstDescs = desc.Trim().Split(",".ToCharArray()[0]);
                    int numOldTests = lstDescs.Length;
                    if (numOldTests != numNewTests)
                    {
                        string[] newDescs = new string[numNewTests];
                        for (int iDesc = 0; iDesc < numNewTests; iDesc++)
                        {
                            //If we have less tests then add blank desc 
                            if (iDesc >= numOldTests)
                            {
                                newDescs[iDesc] = "";
                            }
                            else
                            {
                                newDescs[iDesc] = lstDescs[iDesc];
                            }
                        }
                        string descStr = "";
                        // Appends the last entry after the loop so the joined string has no
                        // trailing separator.
                        for (int iDesc = 0; iDesc < numNewTests - 1; iDesc++)
                        {
                            descStr += newDescs[iDesc] + ",";
                        }
                        descStr += newDescs[numNewTests - 1]; // avoid comma for last
                        row.Cells[3].Value = descStr;
                    }
                }

            }
            return true;
        }

        /// <summary>
        /// When the name editor loses focus while bColumnNameChangeUser is false, the user is
        /// warned the rename is dropped: Yes hides the editor, No puts focus back in it. Code that
        /// hides the editor itself raises the flag first so this prompt is skipped.
        /// </summary>
        private void txtColumnName_Leave(object sender, EventArgs e)
        {
            if (bColumnNameChangeUser == false)
            {
                DialogResult reponse = AppMessageDialog.Show("Loop name will not change. Do you want to continue?.", "QSPR - Loop Setup", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Two);

                if (reponse == DialogResult.Yes)
                {
                    lblNewColumnName.Visible = false;
                    txtColumnName.Visible = false;
                }
                else
                {
                    txtColumnName.Focus();
                }
            }
        }

        private void txtColumnName_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                // A name containing '_' splits into more than one part and is refused before
                // UpdateColumnName runs; the editor stays open.
                string[] check = txtColumnName.Text.Trim().Split(new char[]{'_'});
                if (check.Length > 1)
                {
                    AppMessageDialog.Show("Loop name cannot have UNDERSCORE '_'", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Four);
                    return;
                }
                UpdateColumnName();
            }
            else if (e.KeyCode == Keys.Escape)
            {
                // The flag is raised while hiding so the Leave handler does not prompt, then
                // lowered again for the next rename.
                bColumnNameChangeUser = true;
                lblNewColumnName.Visible = false;
                txtColumnName.Visible = false;
                bColumnNameChangeUser = false;
            }
        }

        private void textList_KeyDown(object sender, KeyEventArgs e)
        {
            // This handler and the ones below only mark loop inputs as edited; btnOK_Click reads
            // userEdited to ask before discarding those edits.
            userEdited = true;
        }

        private void cmbLoopCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            userEdited = true;
        }

        private void numericUpDownTime_ValueChanged(object sender, EventArgs e)
        {
            userEdited = true;
        }

        private void radioHoursMinutes_ValueChanged(object sender, EventArgs e)
        {
            // Only a By Time scenario is updated, and only its first condition. LoopDetails
            // becomes the selected radio value alone, or the radio value, separator, "True",
            // separator and trimmed time text when chkLoopTimeFromGV is checked and the time text
            // is not blank.
            if ((loopScenario.LoopConditions != null) && (loopScenario.LoopConditions.Count > 0) && (((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.BYTIME))
            {
                if (chkLoopTimeFromGV.Checked && !string.IsNullOrWhiteSpace(timeTxt.Text))
                {
                    ((LoopCondition)loopScenario.LoopConditions[0]).LoopDetails = GetSelectedRBValue(groupBoxHoursMinutes) + LoopCondition.LOOP_DETAILS_SEP + chkLoopTimeFromGV.Checked.ToString() + LoopCondition.LOOP_DETAILS_SEP + timeTxt.Text.Trim();
                }
                else
                {
                    ((LoopCondition)loopScenario.LoopConditions[0]).LoopDetails = GetSelectedRBValue(groupBoxHoursMinutes);
                }
            }
        }

        private void cmbLoopCount_KeyDown(object sender, KeyEventArgs e)
        {
            userEdited = true;
        }

        private void textSSS_KeyDown(object sender, KeyEventArgs e)
        {
            userEdited = true;
        }

        private void txtLoopName_KeyDown(object sender, KeyEventArgs e)
        {
            userEdited = true;
        }

        /// <summary>
        /// update the dataGridLoop
        /// </summary>
        /// <param name="loop"></param>
        /// <param name="loopValues"></param>
        private void UpdateLoopColumn(LoopCondition loop, ArrayList loopValues)
        {
            // The condition's name is captured first and used as the grid column name for every
            // cell access below.
            string prevLoopName = loop.LoopName;
            try
            {
                // When the scenario exceeds the maximum loop count, the grid is reduced to one
                // hidden, enabled row holding the condition's OriginalValue instead of the
                // expanded values, and nothing else is filled.
                if (IsExceedMaxLoopCount(loopScenario))
                {
                    dataGridLoop.Rows.Clear();
                    int rowIndex = dataGridLoop.Rows.Add();
                    DataGridViewRow row = dataGridLoop.Rows[rowIndex];
                    row.Cells[1].Value = true;
                    row.Cells[prevLoopName].Value = loop.OriginalValue;
                    if( dataGridLoop.Rows.Count > 0 )
                    {
                        dataGridLoop.Rows[0].Cells[prevLoopName].Selected = true;
                        dataGridLoop.Rows[0].Visible = false;
                    }
                    return;
                }
                else
                {
                    if (dataGridLoop != null && dataGridLoop.Rows.Count > 0)
                        dataGridLoop.Rows[0].Visible = true;
                }

                // Adds enabled rows (column 1 set to true) until there is one row per loop value;
                // rows beyond that count are kept.
                if (dataGridLoop.Rows.Count < loopValues.Count)
                {
                    int currentRowCount = dataGridLoop.Rows.Count;
                    for (int i = 0; i < loopValues.Count - currentRowCount; i++)
                    {
                        // add empty rows for the new iteration
                        int rowIndex = dataGridLoop.Rows.Add();
                        DataGridViewRow row = dataGridLoop.Rows[rowIndex];
                        row.Cells[1].Value = true;
                    }
                }

                // first empty all the values and restore it
                for (int i = 0; i < dataGridLoop.Rows.Count; i++)
                {
                    // Every row of this column is blanked first, so rows past the new value count
                    // do not keep old values. A failure on one row is traced and the loop goes on.
                    try
                    {
                        dataGridLoop.Rows[i].Cells[prevLoopName].Value = string.Empty;
                    }
                    catch(Exception ex)
                    {
                        TraceMessage.Write(this.ToString(), "UpdateLoopColumn 1: " + ex.Message, TraceMessageType.Error);
                    }
                }

                // The drop-down decision uses the first condition's type for every column. A blank
                // value leaves its cell empty and without a drop-down.
                bool isListType = ((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.LIST ||
                    ((LoopCondition)loopScenario.LoopConditions[0]).LoopType == LoopTypes.STARTSTOPSTEP;
                // fill the loop values
                for (int iRows = 0; iRows < loopValues.Count; iRows++)
                {
                    try
                    {
                        if (loopValues[iRows].ToString().Trim() != "")
                        {
                            dataGridLoop.Rows[iRows].Cells[prevLoopName].Value = loopValues[iRows];
                            if (isListType)
                            {
                                CreateDropDownCell(dataGridLoop.Rows[iRows].Cells[prevLoopName]);
                            }
                        }
                    }
                    catch(Exception ex)
                    {
                        TraceMessage.Write(this.ToString(), "UpdateLoopColumn 2: " + ex.Message, TraceMessageType.Error);
                    }
                }

                // Add RowSerial procedure
                try
                {
                    // AddRowID runs after rows may have been added; its errors are shown as a
                    // message instead of ending the update.
                    AddRowID();
                    dataGridLoop.Update();
                }
                catch (Exception ex)
                {
                    AppMessageDialog.Show(this, ex.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Six);
                }
            }
            catch (Exception ex)
            {
                AppMessageDialog.Show(ex.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Six);
            }
        }

        /// <summary>
        /// Check for the uniqueness in the Loop name without considering case sensitivity
        /// </summary>
        /// <param name="loopName"></param>
        /// <returns></returns>
        private bool CheckLoopName(string loopName)
        {
            // Compares trimmed, upper-cased names against every condition, e.g. " vddUL" matches
            // "VddUL". On a match the user is told and false is returned; otherwise the result is
            // true.
            int iNumLoops = loopScenario.LoopConditions.Count;

            for (int iLoop = 0; iLoop < iNumLoops; iLoop++)
            {
                if (((LoopCondition)loopScenario.LoopConditions[iLoop]).LoopName.Trim().ToUpper() == loopName.Trim().ToUpper())
                {
                    AppMessageDialog.Show("Loop Name : " + loopName + " already exists!", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Two);

                    return false;
                }
            }

            return true;
        }
        
        private void UpdateColumnName()
        {
            try
            {
                modified = true;
                LoopChanged = true;

                // Keeps the UL/LL suffix of the old name. Any UL or LL typed at the end, in any
                // case, is removed, and the old column's suffix, checked case-sensitively, is
                // appended. E.g. old "VddUL" and typed "vccll" give "vccUL"; old "Freq" and typed
                // "FreqUL" give "Freq".
                string colNewName = txtColumnName.Text.Trim();
                if (colNewName.ToUpper().EndsWith("UL") || colNewName.ToUpper().EndsWith("LL"))
                {
                    colNewName = colNewName.Substring(0, colNewName.Length - 2); // remove UL / LL
                }
                if (oldColumnName.EndsWith("UL"))
                {
                    colNewName = colNewName + "UL";
                }
                if (oldColumnName.EndsWith("LL"))
                {
                    colNewName = colNewName + "LL";
                }

                // Runs only while the editor is shown. A name that is empty or only a suffix
                // closes the editor without renaming.
                if (txtColumnName.Visible)
                {
                    if (colNewName.Trim() == "" || colNewName.Trim() == "UL" || colNewName.Trim() == "LL")
                    {
                        bColumnNameChangeUser = true;
                        lblNewColumnName.Visible = false;
                        txtColumnName.Visible = false;
                        bColumnNameChangeUser = false;
                    }
                    else
                    {
                        if (oldColumnName != colNewName)
                        {
                            //make sure it is unique!
                            if (CheckLoopName(colNewName))
                            {
                                try
                                {
                                    dataGridLoop.Update();
                                }
                                catch (Exception ex)
                                {
                                    AppMessageDialog.Show(this, ex.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Six);
                                }

                                int index;
                                try
                                {
                                    // If the old column cannot be found, the lookup throws; the
                                    // error is traced and the rename stops with the editor still
                                    // open.
                                    index = dataGridLoop.Columns[oldColumnName].Index;
                                }
                                catch (Exception ex)
                                {
                                    TraceMessage.Write(this.ToString(), "UpdateColumnName " + ex.Message, TraceMessageType.Error);
                                    return;
                                }
                                // Only loop columns, index 4 and up, map to a condition at index -
                                // 4. The condition, column name, header text and loop-name box are
                                // updated together, and the name box shows the name without its
                                // UL/LL suffix.
                                if (index >= 4)
                                {
                                    ((LoopCondition)loopScenario.LoopConditions[index - 4]).LoopName = colNewName;
                                    string updatedName = ((LoopCondition)loopScenario.LoopConditions[index - 4]).LoopName;
                                    dataGridLoop.Columns[index].Name = updatedName;
                                    currentCol.HeaderText = updatedName;
                                    if (updatedName.EndsWith("UL") || updatedName.EndsWith("LL"))
                                    {
                                        txtLoopName.Text = updatedName.Substring(0, updatedName.Length - 2);
                                    }
                                    else
                                    {
                                        txtLoopName.Text = updatedName;
                                    }
                                    // Drop-downs are rebuilt after the rename, then the first
                                    // row's cell in the renamed column is selected by its new
                                    // name.
                                    CreateDropDownAllCells(); // Create Drop Downs for the list values
                                    if (dataGridLoop.Rows.Count > 0)
                                    {
                                        dataGridLoop.Rows[0].Cells[updatedName].Selected = true;
                                    }
                                }

                                // Hides the name editor without the user-change prompt, so Enter or Esc does not rename again.
                                bColumnNameChangeUser = true;
                                lblNewColumnName.Visible = false;
                                txtColumnName.Visible = false;
                                bColumnNameChangeUser = false;
                            }
                            else
                            {
                                // A duplicate name puts the old name back in the box and keeps the
                                // editor open for another try.
                                txtColumnName.Text = oldColumnName;
                                txtColumnName.Focus();
                            }
                        }
                        else
                        {
                            // The name did not change, so the editor is just closed.
                            bColumnNameChangeUser = true;
                            lblNewColumnName.Visible = false;
                            txtColumnName.Visible = false;
                            bColumnNameChangeUser = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                TraceMessage.Write(this.ToString(), "UpdateColumnName " + ex.Message, TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Check for the bottom empty rows in datagridview and
        /// remove them if user selects yes from Yes, No dialogbox.
        /// </summary>
        /// <returns>True = If there Empty rows to delete, False = No Empty rows found</returns>
        private bool ClearBottomEmptyRows()
        {
            // A single row is never offered for removal, and the method reports true.
            int rowCount = dataGridLoop.Rows.Count;
            if (rowCount == 1)
            {
                return true;
            }

            ArrayList iBottomEmptyRows = new ArrayList();
            bool bNonEmptyRowFound = false;
            // Scans upward from the last row, checking only loop columns from index 4. The scan
            // stops at the first row with a non-blank loop cell, so only a trailing run of empty
            // rows is collected; e.g. with rows 0 to 4 and rows 3 and 4 empty, the list is 4, 3.
            for (int iRow = rowCount - 1; iRow >= 0; iRow--)
            {
                // skip the rowid and enable columns, no need to check the status
                for (int iCol = 4; iCol < dataGridLoop.Rows[iRow].Cells.Count; iCol++)
                {
                    DataGridViewCell cell = dataGridLoop.Rows[iRow].Cells[iCol];
                    if (cell.Value != null && cell.Value.ToString().Trim() != "")
                    {
                        bNonEmptyRowFound = true;
                    }
                }
                if (bNonEmptyRowFound)
                {
                    break;
                }
                iBottomEmptyRows.Add(iRow);
            }

            if (iBottomEmptyRows.Count > 0)
            {
                if (AppMessageDialog.Show("Do you want to clear bottom empty rows?", "Clear Bottom Empty Rows", MessageBoxButtons.YesNo, DialogResult.Yes, MessageDialogType.One) == DialogResult.Yes)
                {
                    // Indexes were collected from the bottom up, so removing them in that order
                    // does not shift the ones still to be removed.
                    foreach (int iRow in iBottomEmptyRows)
                    {
                        dataGridLoop.Rows.RemoveAt(iRow);
                    }
                }
            }

            // The result says whether trailing empty rows were found, whether or not the user
            // agreed to remove them.
            if (iBottomEmptyRows.Count > 0)
                return true;
            else
                return false;
        }

        private void UpdateScenarios()
        {
            try
            {
                // Each condition reads the grid column at its index + 4. List conditions always
                // take the column values. By Count and By Time take them only when the column
                // holds exactly one non-blank value, together with the ignore-intermediate-results
                // box; otherwise they keep their stored values.
                for (int index = 0; index < loopScenario.LoopConditions.Count; index++)
                {
                    if (((LoopCondition)loopScenario.LoopConditions[index]).LoopType == LoopTypes.LIST)
                    {
                        ((LoopCondition)loopScenario.LoopConditions[index]).LoopValues = GetColumnValues(index + 4);
                        ((LoopCondition)loopScenario.LoopConditions[index]).OriginalValue = GetString(GetColumnValues(index + 4));
                    }
                    else if (((LoopCondition)loopScenario.LoopConditions[index]).LoopType == LoopTypes.BYCOUNT)
                    {
                        ArrayList arrLoopValues = GetColumnValues(index + 4);
                        if (arrLoopValues.Count == 1 && arrLoopValues[0].ToString().Trim() != "")
                        {
                            ((LoopCondition)loopScenario.LoopConditions[index]).LoopValues = GetColumnValues(index + 4);
                            ((LoopCondition)loopScenario.LoopConditions[index]).OriginalValue = GetString(GetColumnValues(index + 4));
                            ((LoopCondition)loopScenario.LoopConditions[index]).IgnoreIntermediateResults = chkIgnoreIntermediateResults.Checked;
                        }
                    }
                    else if (((LoopCondition)loopScenario.LoopConditions[index]).LoopType == LoopTypes.BYTIME)
                    {
                        ArrayList arrLoopValues = GetColumnValues(index + 4);
                        if (arrLoopValues.Count == 1 && arrLoopValues[0].ToString().Trim() != "")
                        {
                            ((LoopCondition)loopScenario.LoopConditions[index]).LoopValues = GetColumnValues(index + 4);
                            ((LoopCondition)loopScenario.LoopConditions[index]).OriginalValue = GetString(GetColumnValues(index + 4));
                            ((LoopCondition)loopScenario.LoopConditions[index]).IgnoreIntermediateResults = chkIgnoreIntermediateResults.Checked;
                        }
                    }
                    else if (((LoopCondition)loopScenario.LoopConditions[index]).LoopType == LoopTypes.STARTSTOPSTEP)
                    {
                        // When CompareStartStepStopValues returns false for the column, the
                        // condition becomes a List holding the grid values, with
                        // IgnoreIntermediateResults cleared.
                        if (!CompareStartStepStopValues(index + 4))
                        {
                            ((LoopCondition)loopScenario.LoopConditions[index]).LoopType = LoopTypes.LIST;
                            ((LoopCondition)loopScenario.LoopConditions[index]).LoopValues = GetColumnValues(index + 4);
                            ((LoopCondition)loopScenario.LoopConditions[index]).OriginalValue = GetString(GetColumnValues(index + 4));
                            ((LoopCondition)loopScenario.LoopConditions[index]).IgnoreIntermediateResults = false;
                        }
                    }
                }
                // Row-level data (enable checks, descriptions, don't-run conditions) and the
                // suppress-warnings box are copied after the per-condition loop. ColumnChanged is
                // then called with the current column's header and index, if a column is current.
                loopScenario.ConditionCheck = GetCheckedRows();
                loopScenario.Descriptions = GetDescriptions();
                loopScenario.DontRunCondition = GetDontRunCondition();
                loopScenario.SuppressWarnings = chkBoxSuppressWarnings.Checked;
                AddRowID();

                if (currentCol != null)
                {
                    ColumnChanged(currentCol.HeaderText, currentCol.Index);
                }
            }
            catch (Exception ex)
            {
                AppMessageDialog.Show("ERROR: " + ex.Message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Six);
            }
        }

        private void UpdateScenarioAtIndex(int iCol)
        {
            try
            {
                // Columns 0 to 3 are fixed row columns with no condition behind them, so they are
                // ignored.
                if (iCol < 4)
                {
                    return;
                }
                if (((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopType == LoopTypes.LIST)
                {
                    ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopValues = GetColumnValues(iCol);
                    ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).OriginalValue = GetString(GetColumnValues(iCol));

                    // A List condition with non-empty LoopDetails gets a warning after a grid
                    // edit; warningShownForListFromFile keeps it to once.
                    if (((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopDetails.Trim().Length > 0 && !warningShownForListFromFile)
                    {
                        AppMessageDialog.Show("                Loop values not same as the source file.\nSource file values will be used after a Refresh or tree is Opened again.",
                            "QSPR - Loop Warning", MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.OK, MessageDialogType.One);
                        warningShownForListFromFile = true;
                    }
                }
                else if (((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopType == LoopTypes.BYCOUNT)
                {
                    ArrayList arrLoopValues = GetColumnValues(iCol);
                    if (arrLoopValues.Count == 1 && arrLoopValues[0].ToString().Trim() != "")
                    {
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopValues = GetColumnValues(iCol);
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).OriginalValue = GetString(GetColumnValues(iCol));
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).IgnoreIntermediateResults = chkIgnoreIntermediateResults.Checked;
                    }
                }
                else if (((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopType == LoopTypes.STARTSTOPSTEP)
                {
                    // As in UpdateScenarios, a Start,Stop,Step condition whose column fails
                    // CompareStartStepStopValues turns into a List, but here
                    // IgnoreIntermediateResults is left as it was.
                    if (!CompareStartStepStopValues(iCol))
                    {
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopType = LoopTypes.LIST;
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopValues = GetColumnValues(iCol);
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).OriginalValue = GetString(GetColumnValues(iCol));
                    }
                }
                else if (((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopType == LoopTypes.BYTIME)
                {
                    // By Time also rebuilds LoopDetails from the hours/minutes selection. The
                    // checkbox flag and time text are added whenever chkLoopTimeFromGV is checked,
                    // even if the time text is blank.
                    ArrayList arrLoopValues = GetColumnValues(iCol);
                    if (arrLoopValues.Count == 1 && arrLoopValues[0].ToString().Trim() != "")
                    {
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopValues = GetColumnValues(iCol);
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).OriginalValue = GetString(GetColumnValues(iCol));
                        if (chkLoopTimeFromGV.Checked)
                        {
                            ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopDetails = GetSelectedRBValue(groupBoxHoursMinutes) + LoopCondition.LOOP_DETAILS_SEP + chkLoopTimeFromGV.Checked.ToString() + LoopCondition.LOOP_DETAILS_SEP + timeTxt.Text.Trim();
                        }
                        else
                        {
                            ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).LoopDetails = GetSelectedRBValue(groupBoxHoursMinutes);
                        }
                        ((LoopCondition)loopScenario.LoopConditions[iCol - 4]).IgnoreIntermediateResults = chkIgnoreIntermediateResults.Checked;
                    }
                }

                // ColumnChanged is called for the current column after the condition is updated,
                // if a column is current.
                if (currentCol != null)
                {
                    ColumnChanged(currentCol.HeaderText, currentCol.Index);
                }
            }
            catch (Exception ex)
            {
                AppMessageDialog.Show("ERROR: " + ex.Message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Six);
            }
        }
        #endregion
    }
}
