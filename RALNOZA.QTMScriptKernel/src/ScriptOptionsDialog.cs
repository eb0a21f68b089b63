/*
 * Dialog that edits a script's parameters as rows of an eight-column grid. The constructor stores
 * the caller's parameters object and builds the columns, and the Load handler turns that object
 * into rows through ParameterHandler.CreateParameters. Ok runs every committed row through
 * CheckRowResult and builds a Parameter from each Valid row. It then replaces the stored object
 * with ParameterHandler.GetParameterObject of that list and closes with DialogResult.OK, after
 * which the caller reads the Parameters property. Copy and Paste move rows through the clipboard
 * as text, with cells joined by "|" and each row ended by "^", and all cell access goes by the
 * column names set in InitializeGrid.
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;

namespace RALNOZA.QTMScriptKernel
{
	public class ScriptOptionsDialog : System.Windows.Forms.Form
	{
		private const string NAME = "Name";
		private const string VALUE = "Value";
		private const string LOWER_LIMIT = "Lower Limit";
		private const string UPPER_LIMIT = "Upper Limit";
		private const string DATA_TYPE = "Data Type";
		private const string IO_TYPE = "IO Type";
		private const string UNIT = "Unit";
		private const string DESCRIPTION = "Description";

    /// <summary>
    /// CheckRowResult writes this into an output's Value cell when that value does not parse as the
    /// row's data type. It is public, so it can be read from outside the dialog.
    /// </summary>
    public const string DEFAULT_OUTPUT_VALUE = "-99999";
    private const string INPUT = "Input";
    private const string OUTPUT = "Output";

    private const string INT = "int";
    private const string DOUBLE = "double";
    private const string STRING = "string";

    /// <summary>
    /// Separators of the clipboard text used by Copy and Paste. A row with name Speed, lower limit
    /// 0, value 10, upper limit 100, Input, int, unit rpm and no description is copied as
    /// "Speed|0|10|100|Input|int|rpm|^".
    /// </summary>
    private const string ROW_SEPARATOR = "^";
    private const string ROW_ITEM_SEPARATOR = "|";

	    /// <summary>
	    /// Item lists for the two combo box columns. Element 0 of each is the default for new and
	    /// empty cells, so reordering them changes those defaults.
	    /// </summary>
	    private string[] IOTypes = new string[]{INPUT, OUTPUT};
	    private string[] DataTypes = new string[]{INT, DOUBLE, STRING};
	
		private object parameters = null;
		private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.DataGridView paramGrid;
		private System.Windows.Forms.Button btnDeleteRow;
		private System.Windows.Forms.Button btnInsertRow;
		private System.Windows.Forms.Button btnPasteOptions;
		private System.Windows.Forms.Button btnCopyOptions;

		public ScriptOptionsDialog(object parameters)
		{
			this.parameters = parameters;
			InitializeComponent();
			// InitializeGrid must run after InitializeComponent, which creates paramGrid; rows are
			// filled later, in the Load handler.
			InitializeGrid();
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{			
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
      this.panelBottom = new System.Windows.Forms.Panel();
      this.btnPasteOptions = new System.Windows.Forms.Button();
      this.btnCopyOptions = new System.Windows.Forms.Button();
      this.btnDeleteRow = new System.Windows.Forms.Button();
      this.btnInsertRow = new System.Windows.Forms.Button();
      this.btnCancel = new System.Windows.Forms.Button();
      this.btnOk = new System.Windows.Forms.Button();
      this.paramGrid = new System.Windows.Forms.DataGridView();
      this.panelBottom.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.paramGrid)).BeginInit();
      this.SuspendLayout();
      // 
      // panelBottom
      // 
      this.panelBottom.Controls.Add(this.btnPasteOptions);
      this.panelBottom.Controls.Add(this.btnCopyOptions);
      this.panelBottom.Controls.Add(this.btnDeleteRow);
      this.panelBottom.Controls.Add(this.btnInsertRow);
      this.panelBottom.Controls.Add(this.btnCancel);
      this.panelBottom.Controls.Add(this.btnOk);
      this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panelBottom.Location = new System.Drawing.Point(0, 438);
      this.panelBottom.Name = "panelBottom";
      this.panelBottom.Size = new System.Drawing.Size(864, 40);
      this.panelBottom.TabIndex = 0;
      // 
      // btnPasteOptions
      // 
      this.btnPasteOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnPasteOptions.Location = new System.Drawing.Point(320, 8);
      this.btnPasteOptions.Name = "btnPasteOptions";
      this.btnPasteOptions.Size = new System.Drawing.Size(86, 23);
      this.btnPasteOptions.TabIndex = 5;
      this.btnPasteOptions.Text = "Paste Options";
      this.btnPasteOptions.Click += new System.EventHandler(this.btnPasteOptions_Click);
      // 
      // btnCopyOptions
      // 
      this.btnCopyOptions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCopyOptions.Location = new System.Drawing.Point(210, 8);
      this.btnCopyOptions.Name = "btnCopyOptions";
      this.btnCopyOptions.Size = new System.Drawing.Size(86, 23);
      this.btnCopyOptions.TabIndex = 4;
      this.btnCopyOptions.Text = "Copy Options";
      this.btnCopyOptions.Click += new System.EventHandler(this.btnCopyOptions_Click);
      // 
      // btnDeleteRow
      // 
      this.btnDeleteRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnDeleteRow.Location = new System.Drawing.Point(111, 8);
      this.btnDeleteRow.Name = "btnDeleteRow";
      this.btnDeleteRow.Size = new System.Drawing.Size(75, 23);
      this.btnDeleteRow.TabIndex = 3;
      this.btnDeleteRow.Text = "Delete Row";
      this.btnDeleteRow.Click += new System.EventHandler(this.btnDeleteRow_Click);
      // 
      // btnInsertRow
      // 
      this.btnInsertRow.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnInsertRow.Location = new System.Drawing.Point(12, 8);
      this.btnInsertRow.Name = "btnInsertRow";
      this.btnInsertRow.Size = new System.Drawing.Size(75, 23);
      this.btnInsertRow.TabIndex = 2;
      this.btnInsertRow.Text = "Insert Row";
      this.btnInsertRow.Click += new System.EventHandler(this.btnInsertRow_Click);
      // 
      // btnCancel
      // 
      this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      this.btnCancel.Location = new System.Drawing.Point(680, 8);
      this.btnCancel.Name = "btnCancel";
      this.btnCancel.Size = new System.Drawing.Size(75, 23);
      this.btnCancel.TabIndex = 1;
      this.btnCancel.Text = "Cancel";
      // 
      // btnOk
      // 
      this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOk.Location = new System.Drawing.Point(768, 8);
      this.btnOk.Name = "btnOk";
      this.btnOk.Size = new System.Drawing.Size(75, 23);
      this.btnOk.TabIndex = 0;
      this.btnOk.Text = "Ok";
      this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
      // 
      // paramGrid
      // 
      this.paramGrid.Cursor = System.Windows.Forms.Cursors.Default;
      this.paramGrid.Dock = System.Windows.Forms.DockStyle.Fill;
      this.paramGrid.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.paramGrid.Location = new System.Drawing.Point(0, 0);
      this.paramGrid.Name = "paramGrid";
      this.paramGrid.Size = new System.Drawing.Size(864, 438);
      this.paramGrid.TabIndex = 2;
      this.paramGrid.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.paramGrid_CellClick);
      this.paramGrid.CurrentCellChanged += new System.EventHandler(this.paramGrid_CurrentCellChanged);
      this.paramGrid.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.paramGrid_DataError);
      this.paramGrid.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.paramGrid_RowsAdded);
      // 
      // ScriptOptionsDialog
      // 
      this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
      this.ClientSize = new System.Drawing.Size(864, 478);
      this.Controls.Add(this.paramGrid);
      this.Controls.Add(this.panelBottom);
      this.Name = "ScriptOptionsDialog";
      this.ShowIcon = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "ScriptOptionsDialog";
      this.Load += new System.EventHandler(this.ScriptOptionsDialog_Load);
      this.panelBottom.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.paramGrid)).EndInit();
      this.ResumeLayout(false);

		}
		#endregion

		#region Private Methods
		private void paramGrid_CellClick(object sender, System.Windows.Forms.DataGridViewCellEventArgs e)
		{
			// Opens the clicked cell for editing on the first click; the argument true selects its
			// current contents.
			paramGrid.BeginEdit(true);
		}

		/// <summary>
		/// Left empty so the grid does not show its default error dialog, for example when a loaded
		/// IO Type or Data Type is not one of its combo box items.
		/// </summary>
		private void paramGrid_DataError(object sender, System.Windows.Forms.DataGridViewDataErrorEventArgs e)
		{
		
		}

		private void paramGrid_CurrentCellChanged(object sender, System.EventArgs e)
		{
			paramGrid.Update();
		}

		/// <summary>
		/// Fills every cell of a new row. The first IO and data types ("Input", "int") are the
		/// defaults.
		/// </summary>
		private void paramGrid_RowsAdded(object sender, System.Windows.Forms.DataGridViewRowsAddedEventArgs e)
		{
			paramGrid.Rows[e.RowIndex].Cells[IO_TYPE].Value = IOTypes[0];
			paramGrid.Rows[e.RowIndex].Cells[DATA_TYPE].Value = DataTypes[0];
			paramGrid.Rows[e.RowIndex].Cells[NAME].Value = "";
			paramGrid.Rows[e.RowIndex].Cells[LOWER_LIMIT].Value = "";
			paramGrid.Rows[e.RowIndex].Cells[UPPER_LIMIT].Value = "";
			paramGrid.Rows[e.RowIndex].Cells[VALUE].Value = "";
			paramGrid.Rows[e.RowIndex].Cells[UNIT].Value = "";
			paramGrid.Rows[e.RowIndex].Cells[DESCRIPTION].Value = "";

		}

		/// <summary>
		/// Columns are added in this order, and Copy writes and Paste reads cells by the same
		/// positions: Name, Lower Limit, Value, Upper Limit, IO Type, Data Type, Unit, Description.
		/// Any exception while building them is swallowed.
		/// </summary>
		private void InitializeGrid()
		{
			try
			{
						
				DataGridViewTextBoxColumn NameCol = new DataGridViewTextBoxColumn();
				NameCol.Name = NAME;

				DataGridViewTextBoxColumn LowerLimitCol = new DataGridViewTextBoxColumn();
				LowerLimitCol.Name = LOWER_LIMIT;
		
				DataGridViewTextBoxColumn ValueCol = new DataGridViewTextBoxColumn();
				ValueCol.Name = VALUE;
                 

				DataGridViewTextBoxColumn UpperLimitCol = new DataGridViewTextBoxColumn();
				UpperLimitCol.Name = UPPER_LIMIT;
                

                DataGridViewComboBoxColumn IOTypeCol = new DataGridViewComboBoxColumn();
                IOTypeCol.Name = IO_TYPE;
                // Binding the string arrays makes their elements the choices offered in these
                // columns.
                IOTypeCol.DataSource = IOTypes;

				DataGridViewComboBoxColumn DataTypeCol = new DataGridViewComboBoxColumn();
                DataTypeCol.Name = DATA_TYPE;
                DataTypeCol.DataSource = DataTypes;

				DataGridViewTextBoxColumn UnitCol = new DataGridViewTextBoxColumn();
				UnitCol.Name = UNIT;
				                 
				DataGridViewTextBoxColumn DescriptionCol = new DataGridViewTextBoxColumn();
				DescriptionCol.Name = DESCRIPTION;
				
				paramGrid.Columns.AddRange(
					new DataGridViewColumn[] {NameCol,
												LowerLimitCol, 
												ValueCol,
												UpperLimitCol,
												IOTypeCol,
												DataTypeCol,
												UnitCol,
												DescriptionCol});
			}
			catch
			{}

		}

		private void ScriptOptionsDialog_Load(object sender, System.EventArgs e)
		{
			try
			{
				LoadParameters();
			}
			catch
			{}
		}

		private void LoadParameters()
		{
			ArrayList parameterList = new ArrayList();
			// The out argument replaces the list created above. The foreach below casts each of
			// its elements to Parameter.
			ParameterHandler.CreateParameters(parameters, out parameterList);
			int iRow;
			DataGridViewRow gridRow;
            foreach (Parameter aParam in parameterList)
            {
                // Rows.Add raises RowsAdded, which writes default values that the assignments
                // below then overwrite.
                iRow = paramGrid.Rows.Add();

                gridRow = paramGrid.Rows[iRow];

                gridRow.Cells[NAME].Value = aParam.Name;
                gridRow.Cells[LOWER_LIMIT].Value = aParam.LowerLimit;
                gridRow.Cells[VALUE].Value = aParam.Value;
                gridRow.Cells[UPPER_LIMIT].Value = aParam.UpperLimit;
                gridRow.Cells[IO_TYPE].Value = aParam.IOType;
                // Lower-cased so it can match the "int", "double" and "string" combo box items.
                gridRow.Cells[DATA_TYPE].Value = aParam.DataType.ToLower();
                gridRow.Cells[UNIT].Value = aParam.UnitOfMeasure;
                gridRow.Cells[DESCRIPTION].Value = aParam.Description;
		    }
	    }

		/// <summary>
		/// Rows are checked top to bottom, and a Cancel from any row returns at once without
		/// building the new parameters object or closing the dialog, so the grid can be corrected.
		/// Rows answered Ignore are left out, and an exception inside one row skips only that row.
		/// An exception outside the loop leaves the dialog open with its parameters unchanged.
		/// </summary>
		private void btnOk_Click(object sender, System.EventArgs e)
		{
            try
            {
                ArrayList arrayParams = new ArrayList();
                RowResult rowResult;
                string strName;
                string strLowerLimit;
                string strValue;
                string strUpperLimit;
                string strIOType;
                string strDataType;
                Parameter parameter;
                foreach (DataGridViewRow aRow in paramGrid.Rows)
                {
                    try
                    {
                        // The grid's blank placeholder row for new entries is never turned into a
                        // parameter.
                        if (aRow.IsNewRow) continue;
                        rowResult = CheckRowResult(aRow);
                        switch (rowResult)
                        {
                            case RowResult.Valid:
                                strName = aRow.Cells[NAME].Value.ToString().Trim();
                                strLowerLimit = aRow.Cells[LOWER_LIMIT].Value.ToString().Trim();
                                // The value is kept untrimmed, unlike the other text cells, which
                                // matches how CheckRowResult reads it.
                                strValue = aRow.Cells[VALUE].Value.ToString();
                                strUpperLimit = aRow.Cells[UPPER_LIMIT].Value.ToString().Trim();
                                strIOType = aRow.Cells[IO_TYPE].Value.ToString();
                                strDataType = aRow.Cells[DATA_TYPE].Value.ToString();

                                parameter = new Parameter();
                                parameter.Name = strName;
                                parameter.LowerLimit = strLowerLimit;
                                parameter.Value = strValue;
                                parameter.UpperLimit = strUpperLimit;
                                parameter.IOType = strIOType;
                                parameter.DataType = strDataType;
                                parameter.UnitOfMeasure = aRow.Cells[UNIT].Value.ToString().Trim();
                                parameter.Description = aRow.Cells[DESCRIPTION].Value.ToString().Trim();
                                parameter.DisplayHint = 0;
                                parameter.NumberOfElements = 1;
                                arrayParams.Add(parameter);
                                break;
                            case RowResult.Cancel:
                                return;
                        }
                    }
                    catch
                    { }
                }

                // Reached only when no row returned Cancel; if every row was ignored, an empty
                // list is passed.
                parameters = ParameterHandler.GetParameterObject(arrayParams); 
    	
                // Setting DialogResult on a modal form closes it. Cancel needs no handler because
                // its button's DialogResult is set in InitializeComponent.
                this.DialogResult = DialogResult.OK;
            }
            catch
            { }
        }

		/// <summary>
		/// Checks one row and may change it in place: empty cells take the new row's defaults,
		/// invalid input limits are cleared, and an invalid output value is replaced with
		/// DEFAULT_OUTPUT_VALUE. A Yes answer in a dialog
		/// means Ignore, No means Cancel. Any exception counts as Valid.
		/// </summary>
		private RowResult CheckRowResult(DataGridViewRow row)
		{
			try
			{
				// Null cells get the same values that RowsAdded writes, so the ToString calls
				// below cannot hit null. For example, a row whose Unit was never set gets "".
				foreach (DataGridViewCell cell in row.Cells)
					if (cell.Value == null)
						cell.Value = cell.OwningColumn.Name == IO_TYPE ? IOTypes[0] : cell.OwningColumn.Name == DATA_TYPE ? DataTypes[0] : "";
				// An empty or whitespace-only name is rejected before the IO type is looked at.
				string Name = row.Cells[NAME].Value.ToString().Trim();
				if (Name.Length == 0)
				{
					DialogResult result;

					result = MessageBox.Show(this, "Parameter name cannot be empty.\nDo you want to ignore the parameter?", 
						"QTM - Message Center",
						MessageBoxButtons.YesNo ,
						MessageBoxIcon.Exclamation );

					if (result == DialogResult.Yes)
						return RowResult.Ignore;

					return RowResult.Cancel;
				}
				string LowerLimit = row.Cells[LOWER_LIMIT].Value.ToString().Trim();
			
				string Value = row.Cells[VALUE].Value.ToString();
				string UpperLimit = row.Cells[UPPER_LIMIT].Value.ToString().Trim();

				string IOType = row.Cells[IO_TYPE].Value.ToString();
				string DataType = row.Cells[DATA_TYPE].Value.ToString();

				string Unit = row.Cells[UNIT].Value.ToString().Trim();
				string Description = row.Cells[DESCRIPTION].Value.ToString().Trim();

				// An IO type other than Input or Output matches neither case, so the row gets no
				// checks and counts as Valid.
				switch(IOType)
				{
					case INPUT:
						if (Value.Length == 0)
						{
							DialogResult result;

							result = MessageBox.Show(this, Name + "'s value cannot be empty.\nDo you want to ignore the parameter?", 
								"QTM - Message Center",
								MessageBoxButtons.YesNo ,
								MessageBoxIcon.Exclamation );

							if (result == DialogResult.Yes)
								return RowResult.Ignore;

							return RowResult.Cancel;
						}
						// For the string data type IsDataValid always returns true, so any
						// non-empty string value passes.
						if (!IsDataValid(Value, DataType))
						{
							DialogResult result;

							result = MessageBox.Show(this, Name + "'s value not valid according to the data type.\nDo you want to ignore the parameter?", 
								"QTM - Message Center",
								MessageBoxButtons.YesNo ,
								MessageBoxIcon.Exclamation );


							if (result == DialogResult.Yes)
								return RowResult.Ignore;

							return RowResult.Cancel;

						}
						// Limits are optional for inputs. A limit that does not parse is blanked
						// instead of rejecting the row, and an empty limit fails to parse and
						// stays empty.
						bool LowerLimitValid = IsDataValid(LowerLimit, DataType);
						if (!LowerLimitValid)
							row.Cells[LOWER_LIMIT].Value = "";

						bool UpperLimitValid = IsDataValid(UpperLimit, DataType);
						if (!UpperLimitValid)
							row.Cells[UPPER_LIMIT].Value = "";

						paramGrid.Update();

						break;

					case OUTPUT:
						// Output rows of data type string skip all checks.
						if (DataType != STRING)
						{
							// If either limit is empty, Yes returns Valid at once, so the limits
							// and the value are not parsed and an unparseable value is not
							// replaced. The else-if covers No, the only other answer a YesNo box
							// offers.
							if (LowerLimit.Length == 0 || UpperLimit.Length == 0)
							{
								DialogResult result;

								result = MessageBox.Show(this, Name + "'s limit empty.\nDo you want to continue?", 
									"QTM - Message Center",
									MessageBoxButtons.YesNo ,
									MessageBoxIcon.Exclamation );

								if (result == DialogResult.Yes)
									return RowResult.Valid;
								else if (result == DialogResult.No)
									return RowResult.Cancel;
							}
					
							bool lowerValid = IsDataValid(LowerLimit, DataType);
							bool upperValid = IsDataValid(UpperLimit, DataType);

							if (!lowerValid || !upperValid)
							{
								DialogResult result;

								result = MessageBox.Show(this, Name + "'s limits not valid according to the data type.\nDo you want to ignore the parameter?", 
									"QTM - Message Center",
									MessageBoxButtons.YesNo ,
									MessageBoxIcon.Exclamation );


								if (result == DialogResult.Yes)
									return RowResult.Ignore;

								return RowResult.Cancel;

							}
						

							// Example: a double output with limits "0" and "5" and value "abc"
							// keeps its row, and its value becomes "-99999".
							bool ValueValid = IsDataValid(Value, DataType);
							if (!ValueValid)
							{
								row.Cells[VALUE].Value = DEFAULT_OUTPUT_VALUE;
								paramGrid.Update();
							}
						}
						break;

				}
			}
			catch
			{}
			return RowResult.Valid;

		}

		/// <summary>
		/// Returns whether strValue parses as dType. int uses the current culture and double the
		/// invariant culture, so "1.5" passes for double but fails for int. Null or empty input
		/// fails for both, and any other type, including string, always passes.
		/// </summary>
		private bool IsDataValid(string strValue, string dType)
		{
			try
			{
				switch (dType)
				{
					case INT:
						int.Parse(strValue);
						break;
					case DOUBLE:
						double.Parse(strValue, CultureInfo.InvariantCulture);
						break;
				}
			}
			catch
			{
				return false;
			}
			return true;
		}
		#endregion
		#region Public Interface
		/// <summary>
		/// Holds the constructor's object until Ok succeeds, and after that the object built from
		/// the grid.
		/// </summary>
		public object Parameters
		{
			get
			{
				return parameters;
			}
		}
		#endregion

		/// <summary>
		/// Inserts an empty row only when exactly one row is selected; the new row gets the default
		/// IO and data types and becomes the current, selected row.
		/// </summary>
		private void btnInsertRow_Click(object sender, System.EventArgs e)
		{
			try
			{
				if (paramGrid.SelectedRows.Count == 1)
				{
					int count = 0;
					// The position is the current row's index, so the new row lands just above the
					// current row.
					count = paramGrid.Rows.IndexOf(paramGrid.CurrentRow);
					paramGrid.Rows.Insert(count, new DataGridViewRow());
					paramGrid.Rows[count].Cells[IO_TYPE].Value = IOTypes[0];
					paramGrid.Rows[count].Cells[DATA_TYPE].Value = DataTypes[0];
					paramGrid.CurrentCell = paramGrid.Rows[count].Cells[0];
					paramGrid.CurrentRow.Selected = true;
				}
				else if (paramGrid.SelectedRows.Count > 1)
				{
					MessageBox.Show("Insertion is done when only 1 row is selected!", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
				else
				{
					MessageBox.Show("Select a row!", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
				}
			}
			catch(Exception ex)
			{
				MessageBox.Show("ERROR: " + ex.Message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void btnDeleteRow_Click(object sender, System.EventArgs e)
		{
			// The row count shown in the confirmation is read before anything is removed. Any
			// exception during removal is shown in a message box and stops the remaining removals.
			if(paramGrid.SelectedRows.Count >= 1)
			{
				if (paramGrid.Rows.Count > 0)
				{
					DialogResult result;
					int noRows = paramGrid.SelectedRows.Count;
					string deleteMsg="";

					if(noRows>1)
						deleteMsg = noRows+" rows will be deleted";
					else if(noRows==1)
						deleteMsg = "1 row will be deleted";
					
					result = MessageBox.Show(this, deleteMsg, "QSPR - Confirm Row Deletion", MessageBoxButtons.OKCancel ,MessageBoxIcon.Warning );
					if (result == DialogResult.OK)
					{
						try
						{						
							foreach(DataGridViewRow row in paramGrid.SelectedRows)
							{
								paramGrid.Rows.Remove(row);
							}
						}
						catch(Exception ex)
						{
							MessageBox.Show("ERROR: " + ex.Message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error);
						}
					}
				}
			}
			else
			{
				MessageBox.Show("Select a row!", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}	
		}

		private void btnCopyOptions_Click(object sender, System.EventArgs e)
		{
			string copyString = "";

			// With nothing selected, the first row is selected and copied, so Copy has a row to
			// copy whenever the grid has any rows.
			if (paramGrid.SelectedRows.Count == 0 && paramGrid.Rows.Count > 0)
				paramGrid.Rows[0].Selected = true;

			foreach (DataGridViewRow row in paramGrid.SelectedRows)
			{
				List<string> rowValue = new List<string>();
				// Null cells are written as empty text, so every row yields one item per column,
				// in column order.
				foreach (DataGridViewCell cell in row.Cells)
				{
					string cellValue = "";
					if (cell.Value != null)
						cellValue = cell.Value.ToString();

					rowValue.Add(cellValue);
				}
				copyString += String.Join(ROW_ITEM_SEPARATOR, rowValue.ToArray());
				copyString += ROW_SEPARATOR;
			}

			// Nothing is put on the clipboard when no row was copied.
			if (!String.IsNullOrEmpty(copyString))
				Clipboard.SetText(copyString);
		
		}

		private void btnPasteOptions_Click(object sender, System.EventArgs e)
		{
			string copiedString = Clipboard.GetText();

			// Each "^"-ended chunk is one row; RemoveEmptyEntries drops the empty piece after the
			// last "^".
			string[] copiedRows = copiedString.Split(ROW_SEPARATOR.ToCharArray(),StringSplitOptions.RemoveEmptyEntries);

			foreach (string copiedRow in copiedRows)
			{
				string[] copiedCells = copiedRow.Split(ROW_ITEM_SEPARATOR.ToCharArray());
				// Chunks with fewer than eight items are skipped, and items after the eighth are
				// ignored. Pasted rows are appended at the end and are not validated until Ok.
				if (copiedCells.Length < 8)
					continue;
				int iRow = paramGrid.Rows.Add();

				DataGridViewRow gridRow = paramGrid.Rows[iRow];

				gridRow.Cells[NAME].Value =						copiedCells[0];
				gridRow.Cells[LOWER_LIMIT].Value =				copiedCells[1];
				gridRow.Cells[VALUE].Value =					copiedCells[2];
				gridRow.Cells[UPPER_LIMIT].Value =				copiedCells[3];
				gridRow.Cells[IO_TYPE].Value =					copiedCells[4];
				gridRow.Cells[DATA_TYPE].Value =				copiedCells[5];
				gridRow.Cells[UNIT].Value =						copiedCells[6];
				gridRow.Cells[DESCRIPTION].Value =				copiedCells[7];
			}
			paramGrid.Refresh();
		}

		private static string ObjectToString(object obj)
		{
			return obj.ToString();
		}
	}
}
