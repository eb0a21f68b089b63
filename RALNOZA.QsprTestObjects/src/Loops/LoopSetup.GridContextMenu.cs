/*
 * Handles the loop grid's right-click menu and reads per-row data back out of the grid as lists.
 * The grid has four fixed leading columns: cell 1 is a run flag, cell 2 a don't-run condition and
 * cell 3 a description. Every later column N shows loopScenario.LoopConditions[N - 4]. Menu items
 * are dispatched by their text to row, column, clipboard and selection editors, which change the
 * grid and scenario together and mostly finish with UpdateScenarios. Copy and Cut fill the shared
 * clipBoard field with either row lists or one cell string, which Paste and PasteLast read back;
 * when IsExceedMaxLoopCount is true, the readers build their lists from the scenario instead of
 * the grid.
 */
using RALNOZA.QsprShared.Dialogs;
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;
using RALNOZA.QsprShared;
using RALNOZA.QsprShared.Trace;

namespace RALNOZA.QsprTestObjects.Loops
{
	public partial class LoopSetup : Form
	{
		/// <summary>
		/// Returns one bool per grid row, true where cell 1 reads "TRUE" in any letter case, so
		/// both a bool true and the string "true" count. Over the max loop count it returns one
		/// true for every loop value of every condition; for example, conditions with 3 and 2
		/// values give five trues. Any exception shows an error dialog and returns null, so callers
		/// must handle null.
		/// </summary>
		private System.Collections.ArrayList GetCheckedRows()
		{
			System.Collections.ArrayList results;
			try
			{
				results = new System.Collections.ArrayList();
				// Over the limit the list length follows the scenario's loop values, not the grid
				// rows.
				if (IsExceedMaxLoopCount(this.loopScenario))
				{
					foreach (LoopCondition aLoopCondition in this.loopScenario.LoopConditions)
					{
						if (aLoopCondition.LoopValues.Count > 0)
						{
							for (int i = 0; i < aLoopCondition.LoopValues.Count; i++)
							{
								results.Add(true);
							}
						}
					}
					
					return results;
				}

				foreach (DataGridViewRow rowNum in this.dataGridLoop.Rows)
				{
					if (rowNum.Cells[1].Value.ToString().ToUpper() == "TRUE")
					{
						results.Add(true);
					}
					else
					{
						results.Add(false);
					}
				}
			}
			catch (Exception ex)
			{
				var message = string.Concat("ERROR: ", ex.Message);
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
				return null;
			}
			return results;
		}

		/// <summary>
		/// Returns the cell 3 text of each grid row, and Convert.ToString turns a null cell into an
		/// empty string. Over the max loop count it returns one empty string per loop value across
		/// all conditions. On any exception it returns null after the error dialog.
		/// </summary>
		private System.Collections.ArrayList GetDescriptions()
		{
			System.Collections.ArrayList results;
			try
			{
				results = new System.Collections.ArrayList();
				if (IsExceedMaxLoopCount(this.loopScenario))
				{
					foreach (LoopCondition aLoopCondition in this.loopScenario.LoopConditions)
					{
						if (aLoopCondition.LoopValues.Count > 0)
						{
							for (int i = 0; i < aLoopCondition.LoopValues.Count; i++)
							{
								results.Add("");
							}
						}
					}

					return results;
				}

				foreach (DataGridViewRow rowNum in this.dataGridLoop.Rows)
					results.Add(Convert.ToString(rowNum.Cells[3].Value));
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - GetDescriptions ", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
				return null;
			}
			return results;
		}

		/// <summary>
		/// Returns the cell 2 text of each grid row. Over the max loop count it instead returns one
		/// empty string per loop value of every condition. It returns null after an error dialog if
		/// reading fails.
		/// </summary>
		private System.Collections.ArrayList GetDontRunCondition()
		{
			System.Collections.ArrayList results;
			try
			{
				results = new System.Collections.ArrayList();
				if (IsExceedMaxLoopCount(this.loopScenario))
				{
					foreach (LoopCondition aLoopCondition in this.loopScenario.LoopConditions)
					{
						if (aLoopCondition.LoopValues.Count > 0)
						{
							for (int i = 0; i < aLoopCondition.LoopValues.Count; i++)
							{
								results.Add("");
							}
						}
					}

					return results;
				}

				foreach (DataGridViewRow rowNum in this.dataGridLoop.Rows)
					results.Add(rowNum.Cells[2].Value.ToString());
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - GetDontRunCondition ", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
				return null;
			}
			return results;
		}

		/// <summary>
		/// Returns the values of grid column colIndex as strings, reading a null cell as an empty
		/// string. Over the max loop count colIndex is not used: the result is every condition's
		/// loop values flattened in condition order, so values {1,2} and {A} give "1","2","A".
		/// Returns null after an error dialog on any exception.
		/// </summary>
		private System.Collections.ArrayList GetColumnValues(int colIndex)
		{
			System.Collections.ArrayList results;
			try
			{
				results = new System.Collections.ArrayList();
				if (IsExceedMaxLoopCount(this.loopScenario))
				{
					foreach (LoopCondition aLoopCondition in this.loopScenario.LoopConditions)
					{
						if (aLoopCondition.LoopValues.Count > 0)
						{
							for (int i = 0; i < aLoopCondition.LoopValues.Count; i++)
							{
								results.Add(aLoopCondition.LoopValues[i].ToString());
							}
						}
					}
					
					return results;
				}

				foreach (DataGridViewRow aRow in this.dataGridLoop.Rows)
				{
					var value = aRow.Cells[colIndex].Value;
					if (value == null)
					{
						results.Add("");
					}
					else
					{
						results.Add(value.ToString());
					}
				}
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
				return null;
			}
			return results;
		}

		/// <summary>
		/// Dispatches a menu click by the item's displayed text, so captions must match these
		/// strings exactly, case included; unmatched text does nothing. Exceptions that reach here
		/// are written to the trace log rather than shown, though most handlers catch and show
		/// their own errors first.
		/// </summary>
		private void contextMenuStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
		{
			try
			{
				switch (e.ClickedItem.Text)
				{
					case "Add Row":
						{
							AddRow();
							return;
						}
					case "Delete Row":
						{
							DeleteRow();
							return;
						}
					case "Insert Row":
						{
							InsertRow();
							return;
						}
					case "Delete Column":
						{
							DeleteColumn();
							return;
						}
					case "Move Left":
						{
							MoveLeft();
							return;
						}
					case "Move Right":
						{
							MoveRight();
							return;
						}
					case "Change Loop Name":
						{
							ChangeLoopName();
							return;
						}
					case "Remove Loop Setup":
						{
							RemoveLoopSetup();
							return;
						}
					case "Cut":
						{
							Cut();
							return;
						}
					case "Copy":
						{
							Copy();
							return;
						}
					case "Paste":
						{
							Paste();
							return;
						}
					case "Paste Last":
						{
							PasteLast();
							return;
						}
					case "Select All":
						{
							SelectAll();
							return;
						}
					case "Deselect All":
						{
							DeselectAll();
							return;
						}
					case "Apply For All Tests":
						{
							ApplyForAllTests();
							return;
						}
					default:
						{
							return;
						}
				}
			}
			catch (Exception ex)
			{
				TraceMessage.Write(this.ToString(), "contextMenu_ToolClick " + ex.Message, TraceMessageType.Error);
			}
		}
	
		/// <summary>
		/// Sets the run flag in cell 1 of every row to true. EndEdit first commits any cell being
		/// edited, so the loop writes over committed values rather than an open editor.
		/// </summary>
		private void SelectAll()
		{
			try
			{
				dataGridLoop.EndEdit();
				foreach (DataGridViewRow r in dataGridLoop.Rows)
				{
					r.Cells[1].Value = true;
				}
				dataGridLoop.Update();
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
		}

		/// <summary>
		/// Sets the run flag in cell 1 of every row to false, after committing any open cell edit.
		/// </summary>
		private void DeselectAll()
		{
			try
			{
				dataGridLoop.EndEdit();
				foreach (DataGridViewRow r in dataGridLoop.Rows)
				{
					r.Cells[1].Value = false;
				}
				dataGridLoop.Update();
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
		}

		/// <summary>
		/// With whole rows selected, copies them and then deletes them through DeleteRow, which
		/// asks for confirmation; if the user cancels, the rows stay but the clipboard still holds
		/// the copy. With exactly one cell selected, copies it and blanks that cell. Any other
		/// selection does nothing.
		/// </summary>
		private void Cut()
		{
			try
			{
				if (this.dataGridLoop.SelectedRows.Count > 0)
				{
					this.Copy();
					this.DeleteRow();
				}
				else if (this.dataGridLoop.SelectedCells.Count == 1)
				{
					this.Copy();
					this.dataGridLoop.SelectedCells[0].Value = "";
				}
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
		}

		/// <summary>
		/// Fills clipBoard with either one ArrayList of cell strings per selected row, or a single
		/// cell string; Paste tells the two apart by the type of the first element. Other
		/// selections, such as several loose cells, leave the earlier clipboard in place.
		/// </summary>
		private void Copy()
		{
			try
			{
				if (this.dataGridLoop.SelectedRows.Count > 0)
				{
					this.clipBoard = new System.Collections.ArrayList();

					// Sorting by row index keeps copied rows in on-screen order, since
					// SelectedRows follows the order of selection rather than grid order.
					var sortRow = from DataGridViewRow row in this.dataGridLoop.SelectedRows
					              orderby row.Index
					              select row;

					foreach (DataGridViewRow selectedRow in sortRow)
					{
						System.Collections.ArrayList rowItems = new System.Collections.ArrayList();
						foreach (DataGridViewCell selectedCell in selectedRow.Cells)
						{
							rowItems.Add(selectedCell.Value.ToString());
						}
						clipBoard.Add(rowItems);
					}
				}
				else if (this.dataGridLoop.SelectedCells.Count == 1)
				{
					this.clipBoard = new System.Collections.ArrayList();
					this.clipBoard.Add(this.dataGridLoop.SelectedCells[0].Value.ToString());
				}
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
		}

		/// <summary>
		/// Writes clipBoard into the grid: a cell string goes into every selected cell, while row
		/// lists are inserted above the current row. Rows are pasted only when exactly one row is
		/// selected and the first loop condition is not BYCOUNT. modified is set before any check
		/// and UpdateScenarios runs after the catch, so both happen even when nothing is pasted or
		/// an error occurs.
		/// </summary>
		private void Paste()
		{
			this.modified = true;
			try
			{
				if (this.clipBoard == null)
				{
					return;
				}
				// The clipboard type comes from its first element only: an ArrayList means copied
				// rows, a string means one copied cell. An empty clipboard stays None and pastes
				// nothing.
				CopyType copyType = CopyType.None;
				if (this.clipBoard.Count > 0)
				{
					object copy = this.clipBoard[0];
					if (copy is System.Collections.ArrayList)
					{
						copyType = CopyType.Row;
					}
					else if (copy is string)
					{
						copyType = CopyType.Cell;
					}
				}
				if (copyType != CopyType.Row)
				{
					if (copyType == CopyType.Cell)
					{
						foreach (DataGridViewCell selectedCell in this.dataGridLoop.SelectedCells)
						{
							selectedCell.Value = this.clipBoard[0].ToString();
						}
						this.dataGridLoop.Update();
					}
				}
				else if (this.dataGridLoop.SelectedRows.Count != 1)
				{
					// Zero selected rows is ignored silently; only more than one selected row gets
					// a message.
					if (this.dataGridLoop.SelectedRows.Count > 1)
					{
						AppMessageDialog.Show("Paste can only be done with 1 row selected.", "QSPR - Message Center",
						                      MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
						                      DialogResult.OK, MessageDialogType.Information);
					}
				}
				else if (((LoopCondition) this.loopScenario.LoopConditions[0]).LoopType != LoopTypes.BYCOUNT)
				{
					// Inserts clipBoard.Count blank rows at the current row, then fills them cell
					// by cell from column 0. For example, current row 2 with three copied rows
					// fills rows 2 to 4 and pushes the old row 2 down to row 5.
					int currentRow = this.dataGridLoop.Rows.IndexOf(this.dataGridLoop.CurrentRow);
					this.dataGridLoop.ClearSelection();
					this.dataGridLoop.Rows.Insert(currentRow, this.clipBoard.Count);
					int j = 0;
					for (int i = currentRow; i < (currentRow + this.clipBoard.Count); i++)
					{
						DataGridViewRow aRow = this.dataGridLoop.Rows[i];
						System.Collections.ArrayList aRowValue = (System.Collections.ArrayList) this.clipBoard[j];
						int colIndex = 0;
						foreach (string aStr in aRowValue)
						{
							aRow.Cells[colIndex].Value = aStr;
							colIndex++;
						}
						j++;
					}
					// The new rows need their loop columns turned into drop-down cells like the
					// rest, so all cells are rebuilt before the first pasted row is selected.
					this.CreateDropDownAllCells();
					this.dataGridLoop.CurrentCell = this.dataGridLoop.Rows[currentRow].Cells[0];
					this.dataGridLoop.Rows[currentRow].Selected = true;
					this.LoopChanged = true;
				}
				else
				{
					AppMessageDialog.Show("Paste is not a valid operation!\nRemove BY COUNT Loop",
					                      "QSPR - Message Center", MessageBoxButtons.OK,
					                      MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Alert);
				}
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
			this.UpdateScenarios();
		}

		/// <summary>
		/// Appends every clipboard entry as a new row at the end of the grid, filling cells from
		/// column 0, then selects the last row. It needs exactly one selected row, a non-null
		/// clipboard and a first loop condition other than BYCOUNT; with no selected row or a null
		/// clipboard it does nothing. Like Paste, it sets modified and calls UpdateScenarios
		/// regardless of the outcome.
		/// </summary>
		private void PasteLast()
		{
			this.modified = true;
			try
			{
				if (this.dataGridLoop.SelectedRows.Count != 1)
				{
					if (this.dataGridLoop.SelectedRows.Count > 1)
					{
						AppMessageDialog.Show("Paste can only be done with 1 row selected.", "QSPR - Message Center",
						                      MessageBoxButtons.OK, MessageBoxIcon.Asterisk,
						                      DialogResult.OK, MessageDialogType.Information);
					}
				}
				else if (this.clipBoard != null)
				{
					if (((LoopCondition)this.loopScenario.LoopConditions[0]).LoopType != LoopTypes.BYCOUNT)
					{
						foreach (object copy in this.clipBoard)
						{
							int row = this.dataGridLoop.Rows.Add();
							DataGridViewRow aRow = this.dataGridLoop.Rows[row];
							int colIndex = 0;
							// Each clipboard entry is cast to an ArrayList, so this path expects a
							// row clipboard.
							foreach (string aStr in (System.Collections.ArrayList)copy)
							{
								aRow.Cells[colIndex].Value = aStr;
								colIndex++;
							}
						}
						this.CreateDropDownAllCells();
						this.dataGridLoop.Update();
						this.dataGridLoop.Rows[this.dataGridLoop.Rows.Count - 1].Selected = true;
						this.LoopChanged = true;
					}
					else
					{
						AppMessageDialog.Show("Paste is not a valid operation!\nRemove BY COUNT Loop",
						                      "QSPR - Message Center", MessageBoxButtons.OK,
						                      MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Information);
					}
				}
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
			this.UpdateScenarios();
		}

		/// <summary>
		/// After a Yes in the confirmation dialog, calls Reset and flags LoopChanged; No leaves
		/// everything unchanged.
		/// </summary>
		private void RemoveLoopSetup()
		{
			DialogResult result = AppMessageDialog.Show("Loops will be deleted.\nDo you want to continue?", "QSPR - Loop Setup",
			                                            MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation, DialogResult.Yes,
			                                            MessageDialogType.Information);
			if (result == DialogResult.Yes)
			{
				this.Reset();
				this.LoopChanged = true;
			}
		}

		/// <summary>
		/// Appends one row with its run flag in cell 1 set to true. It refuses with a message when
		/// the scenario already exceeds the max loop count (checked before modified is set), when
		/// the grid has one column or fewer, or when the first loop condition is BYCOUNT.
		/// UpdateScenarios runs in every case except the max-count refusal and an exception.
		/// </summary>
		private void AddRow()
		{
			if (IsExceedMaxLoopCount(this.loopScenario))
			{
				AppMessageDialog.Show("Loop already exceed max loop conditions, please edit loop conditions from above fields.",
				                      "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Error);
				return;
			}

			this.modified = true;
			try
			{
				if (this.dataGridLoop.Columns.Count > 1)
				{
					if (((LoopCondition) this.loopScenario.LoopConditions[0]).LoopType == LoopTypes.BYCOUNT)
					{
						AppMessageDialog.Show("Adding Loop row is not a valid operation!\nRemove BY COUNT Loop for Adding more Loop rows",
						                      "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK,
						                      MessageDialogType.Information);
					}
					else
					{
						int row = this.dataGridLoop.Rows.Add();
						DataGridViewRow aRow = this.dataGridLoop.Rows[row];
						aRow.Cells[1].Value = true;
						this.LoopChanged = true;
					}
				}
				else
				{
						AppMessageDialog.Show("No Columns Present for adding Loop rows",
						                      "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK,
						                      MessageDialogType.Information);
					
				}
				this.UpdateScenarios();
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
		}

		/// <summary>
		/// Asks for confirmation and removes the selected rows. The message names the count, so 3
		/// selected rows gives "3 rows will be deleted", while none selected leaves it empty. When
		/// the last row goes, Reset is called. UpdateScenarios runs even when the user cancels or
		/// the grid is empty.
		/// </summary>
		private void DeleteRow()
		{
			this.modified = true;
			int seltedRowCnt;
			if (this.dataGridLoop.Rows.Count > 0)
			{
				string msgStr = "";
				seltedRowCnt = this.dataGridLoop.SelectedRows.Count;
				if (seltedRowCnt > 1)
				{
					msgStr = string.Concat(seltedRowCnt.ToString(), " rows will be deleted");
				}
				else if (seltedRowCnt == 1)
				{
					msgStr = "1 row will be deleted";
				}
				var dlgResult = AppMessageDialog.Show(this, msgStr, "QSPR - Confirm Row Deletion", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, DialogResult.OK, MessageDialogType.Information);
				if (dlgResult == DialogResult.OK)
				{
					try
					{
						foreach (DataGridViewRow aRow in this.dataGridLoop.SelectedRows)
						{
							this.dataGridLoop.Rows.RemoveAt(aRow.Index);
						}
						// LoopRowDeleted records a row removal, separately from the LoopChanged
						// flag set by the other editors.
						this.LoopRowDeleted = true;
						if (this.dataGridLoop.Rows.Count == 0)
						{
							this.Reset();
						}
					}
					catch (Exception ex)
					{
						var message = string.Concat("ERROR: ", ex.Message);
						AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
						                      MessageDialogType.Exception);
					}
				}
			}
			this.UpdateScenarios();
		}

		/// <summary>
		/// Inserts a blank row above the single selected row and selects it, unless the first loop
		/// condition is BYCOUNT. Zero selected rows does nothing; more than one gets a message.
		/// Afterwards it rebuilds the drop-down cells and selects the cell in the remembered
		/// currentCol of row rowToInsert, which stays 0 when BYCOUNT blocked the insert.
		/// </summary>
		private void InsertRow()
		{
			this.modified = true;
			try
			{
				if (this.dataGridLoop.SelectedRows.Count != 1)
				{
					if (this.dataGridLoop.SelectedRows.Count > 1)
					{
						AppMessageDialog.Show("Insertion is done when only 1 row is selected!", "QSPR - Loop Setup",
						                      MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK,
						                      MessageDialogType.Information);
					}
				}
				else
				{
					// currentCol stays -1 when no column has been picked.
					int currentCol = -1;
					int rowToInsert = 0;
					if (this.currentCol != null)
					{
						currentCol = this.currentCol.Index;
					}
					if (((LoopCondition)this.loopScenario.LoopConditions[0]).LoopType != LoopTypes.BYCOUNT)
					{
						rowToInsert = this.dataGridLoop.SelectedRows[0].Index;
						this.dataGridLoop.Rows.Insert(rowToInsert, new DataGridViewRow());
						this.dataGridLoop.Rows[rowToInsert].Selected = true;
						this.LoopChanged = true;
					}
					else
					{
						AppMessageDialog.Show("Adding Loop row not a valid operation!\nRemove BY COUNT Loop for Adding more rows",
						                      "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK,
						                      MessageDialogType.Error);
					}
					this.CreateDropDownAllCells();
					this.dataGridLoop.Rows[rowToInsert].Cells[currentCol].Selected = true;
				}
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
			this.UpdateScenarios();
		}

		/// <summary>
		/// Turns every cell in a loop column into a drop-down for its condition's TestIndex and
		/// ParamName. Cells in the four fixed columns give a negative index and are skipped; a cell
		/// in column 6, for example, uses LoopConditions[2]. Exceptions are swallowed, so a failure
		/// leaves the remaining cells as they were.
		/// </summary>
		private void CreateDropDownAllCells()
		{
			try
			{
				foreach (DataGridViewRow aRow in this.dataGridLoop.Rows)
				{
					foreach (DataGridViewCell aCell in aRow.Cells)
					{
						int colIndex = aCell.ColumnIndex - 4;
						if (colIndex > -1)
						{
							LoopCondition aLoopCondition = (LoopCondition) this.loopScenario.LoopConditions[colIndex];
							this.CreateDropDownCell(aCell, aLoopCondition.TestIndex, aLoopCondition.ParamName);
						}
					}
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// After confirmation, deletes the loop column held in currentCol together with its
		/// scenario condition at cIndex - 4, then refreshes the text boxes and scenarios. A wait
		/// cursor is shown for the whole operation and restored after the catch.
		/// </summary>
		private void DeleteColumn()
		{
			System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
			this.modified = true;
			try
			{
				if (this.currentCol != null)
				{
					DialogResult dlgResult = AppMessageDialog.Show(this, this.currentCol.HeaderText + " Loop will be DELETED",
					                                               "Confirm Column Deletion", MessageBoxButtons.OKCancel,
					                                               MessageBoxIcon.Exclamation, DialogResult.OK,
					                                               MessageDialogType.Information);
					if (dlgResult == DialogResult.OK)
					{
						int cIndex = this.currentCol.Index;
						this.dataGridLoop.Columns.RemoveAt(cIndex);
						if (cIndex != -1)
						{
							// For BYSEQUENCE loops, the removed condition's TestIndex is split on
							// commas, so "3,5" becomes {"3","5"}. Those entries are passed to
							// ResetDisabledNodes before the condition is deleted.
							if (((LoopCondition)this.loopScenario.LoopConditions[0]).LoopType == LoopTypes.BYSEQUENCE)
							{
								string testLenNodes = ((LoopCondition)this.loopScenario.LoopConditions[cIndex - 4]).TestIndex;
								string[] disablenodes = testLenNodes.Split(new char[] { ',' });
								ResetDisabledNodes(disablenodes);
							}
							this.loopScenario.DeleteLoopCondition(cIndex - 4);
							this.ResetTextBoxes();
						}
					}
				}
				// Only the four fixed columns left means no loop column remains, so the setup is
				// reset.
				if (this.dataGridLoop.Columns.Count == 4)
				{
					this.Reset();
				}
				this.currentCol = null;
				this.UpdateScenarios();
				// Selects cell 0 and the first loop-column cell in row 0, so a selection remains
				// after the column set changes.
				if (this.dataGridLoop.Rows.Count > 0)
				{
					this.dataGridLoop.Rows[0].Cells[0].Selected = true;
					this.dataGridLoop.Rows[0].Cells[4].Selected = true;
				}
				// A row clipboard holds values by column position, which no longer line up once a
				// column is removed, so it is dropped. A single-cell clipboard is kept.
				if (this.clipBoard != null && this.clipBoard.Count > 0 && this.clipBoard[0] is System.Collections.ArrayList)
				{
					this.clipBoard = null;
				}
				this.LoopChanged = true;
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Moves the current column's condition one place left in the scenario, then rebuilds the
		/// grid from the column to its left onward. Index must be above 4, so the first loop column
		/// never moves into the fixed columns. For example, column 6 moves condition 2 to position
		/// 1, columns 5 and up are rebuilt, and column 5 becomes currentCol. A row clipboard is
		/// dropped because column positions change.
		/// </summary>
		private void MoveLeft()
		{
			Cursor.Current = Cursors.WaitCursor;
			this.modified = true;
			try
			{
				if (this.currentCol != null && this.currentCol.Index > 4)
				{
					int cIndex = this.currentCol.Index;
					if (cIndex != -1)
					{
						this.loopScenario.MoveConditionLeft(cIndex - 4);
						this.UpdateGridFromIndex(cIndex - 1);
						this.ResetTextBoxes();
					}
					this.dataGridLoop.Rows[0].Cells[cIndex - 1].Selected = true;
					this.currentCol = this.dataGridLoop.Rows[0].Cells[cIndex - 1].OwningColumn;
					if (this.clipBoard != null && this.clipBoard.Count > 0 && this.clipBoard[0] is System.Collections.ArrayList)
					{
						this.clipBoard = null;
					}
					this.LoopChanged = true;
				}
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Move left", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Moves the current column's condition one place right in the scenario and rebuilds
		/// columns from cIndex onward, since both that column and the one to its right change. The
		/// selection and currentCol then follow to cIndex + 1. A row clipboard is dropped because
		/// column positions change.
		/// </summary>
		private void MoveRight()
		{
			Cursor.Current = Cursors.WaitCursor;
			this.modified = true;
			try
			{
				if (this.currentCol != null)
				{
					int cIndex = this.currentCol.Index;
					if (cIndex != -1)
					{
						this.loopScenario.MoveConditionRight(cIndex - 4);
						this.UpdateGridFromIndex(cIndex);
						this.ResetTextBoxes();
					}
					this.dataGridLoop.Rows[0].Cells[cIndex + 1].Selected = true;
					this.currentCol = this.dataGridLoop.Rows[0].Cells[cIndex + 1].OwningColumn;
					if (this.clipBoard != null && this.clipBoard.Count > 0 && this.clipBoard[0] is System.Collections.ArrayList)
					{
						this.clipBoard = null;
					}
					this.LoopChanged = true;
				}
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Move right", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
			Cursor.Current = Cursors.Default;
		}

		/// <summary>
		/// Removes every grid column at position Index and beyond, then re-appends one column per
		/// scenario condition from Index - 4 to the end, with its loop values, and calls AddRowID.
		/// For example, Index 5 with four conditions removes columns 5 and up and appends
		/// conditions 1 to 3. Returns false after an error dialog if any step throws.
		/// </summary>
		private bool UpdateGridFromIndex(int Index)
		{
			bool thisResult;
			try
			{
				while (this.dataGridLoop.Columns.Count > Index)
				{
					this.dataGridLoop.Columns.RemoveAt(Index);
				}
				for (int i = Index - 4; i < this.loopScenario.Count; i++)
				{
					LoopCondition lp = (LoopCondition)this.loopScenario.LoopConditions[i];
					this.AppendColumn(lp, lp.LoopValues);
				}
				this.AddRowID();
				thisResult = true;
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - UpdateGridFromIndex", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
				thisResult = false;
			}
			return thisResult;
		}

		/// <summary>
		/// Shows the rename label and textbox for the current loop column and fills the textbox
		/// with its condition's LoopName minus a trailing "UL" or "LL", so "VddUL" shows as "Vdd".
		/// The full name is kept in oldColumnName. With only the four fixed columns it shows a
		/// message instead. userEdited is cleared after the textbox is filled, whether or not a
		/// column exists.
		/// </summary>
		private void ChangeLoopName()
		{
			try
			{
				this.modified = true;
				if (this.dataGridLoop.Columns.Count > 4)
				{
					this.lblNewColumnName.Visible = true;
					this.txtColumnName.Visible = true;
					this.txtColumnName.Focus();
					string columnName = ((LoopCondition)this.loopScenario.LoopConditions[this.currentCol.Index - 4]).LoopName;
					if (columnName.EndsWith("UL") || columnName.EndsWith("LL"))
					{
						this.txtColumnName.Text = columnName.Substring(0, columnName.Length - 2);
					}
					else
					{
						this.txtColumnName.Text = columnName;
					}
					this.oldColumnName = columnName;
				}
				else
				{
					AppMessageDialog.Show("No Columns Present!", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK,
					                      MessageDialogType.Warning);
				}
				this.userEdited = false;
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
		}

		/// <summary>
		/// Sets the TestName of the condition under currentCol to ALL_TESTS and confirms with a
		/// message; with no loop columns it shows a warning instead. As in ChangeLoopName,
		/// userEdited is cleared at the end.
		/// </summary>
		private void ApplyForAllTests()
		{
			try
			{
				this.modified = true;
				if (this.dataGridLoop.Columns.Count > 4)
				{
					((LoopCondition)this.loopScenario.LoopConditions[this.currentCol.Index - 4]).TestName = ALL_TESTS;
					AppMessageDialog.Show("This loop has been updated for all tests. ", "QSPR - Loop Setup", MessageBoxButtons.OK,
					                      MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Warning);
				}
				else
				{
					AppMessageDialog.Show("No Columns Present!", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK,
					                      MessageDialogType.Warning);
				}
				this.userEdited = false;
			}
			catch (Exception ex)
			{
				string message = "ERROR: " + ex.Message;
				AppMessageDialog.Show(message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK,
				                      MessageDialogType.Exception);
			}
		}
	}
}
