using System;
using System.Collections.Generic;
using System.Windows.Forms;

using RALNOZA.QsprShared.Dialogs;

namespace RALNOZA.QsprTestObjects.TestConditions
{
	/// <summary>
	/// Holds the conditions of a condition dialog in a grid (name and condition text) and the
	/// expression that combines them by name with AND, OR, NOT and parentheses. The grid rows
	/// carry the condition objects themselves, so edits made on a condition show after
	/// UpdateConditionStrings.
	/// </summary>
	public class FormulaBuilderUC : System.Windows.Forms.UserControl
	{
		public FormulaBuilderUC()
		{
			InitializeComponent();
		}

		#region Control Methods, Events

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.conditionGrid = new System.Windows.Forms.DataGridView();
			this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colCondition = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.label1 = new System.Windows.Forms.Label();
			this.txtExpression = new System.Windows.Forms.TextBox();
			this.btnAnd = new System.Windows.Forms.Button();
			this.btnOr = new System.Windows.Forms.Button();
			this.btnNot = new System.Windows.Forms.Button();
			this.btnOpenParen = new System.Windows.Forms.Button();
			this.btnCloseParen = new System.Windows.Forms.Button();
			this.btnCheckSyntax = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.conditionGrid)).BeginInit();
			this.SuspendLayout();
			//
			// conditionGrid
			//
			this.conditionGrid.AllowUserToAddRows = false;
			this.conditionGrid.AllowUserToDeleteRows = false;
			this.conditionGrid.AllowUserToResizeRows = false;
			this.conditionGrid.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.conditionGrid.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] { this.colName, this.colCondition });
			this.conditionGrid.Location = new System.Drawing.Point(0, 0);
			this.conditionGrid.MultiSelect = false;
			this.conditionGrid.Name = "conditionGrid";
			this.conditionGrid.ReadOnly = true;
			this.conditionGrid.RowHeadersVisible = false;
			this.conditionGrid.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
			this.conditionGrid.Size = new System.Drawing.Size(458, 120);
			this.conditionGrid.TabIndex = 0;
			this.conditionGrid.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.conditionGrid_CellDoubleClick);
			//
			// colName
			//
			this.colName.HeaderText = "Name";
			this.colName.Name = "colName";
			this.colName.Width = 80;
			//
			// colCondition
			//
			this.colCondition.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colCondition.HeaderText = "Condition";
			this.colCondition.Name = "colCondition";
			//
			// label1
			//
			this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(0, 127);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(61, 13);
			this.label1.Text = "Expression:";
			//
			// txtExpression
			//
			this.txtExpression.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
			this.txtExpression.Location = new System.Drawing.Point(66, 124);
			this.txtExpression.Name = "txtExpression";
			this.txtExpression.Size = new System.Drawing.Size(392, 20);
			this.txtExpression.TabIndex = 1;
			//
			// operator buttons
			//
			this.InitButton(this.btnAnd, "AND", 0, 2);
			this.InitButton(this.btnOr, "OR", 1, 3);
			this.InitButton(this.btnNot, "NOT", 2, 4);
			this.InitButton(this.btnOpenParen, "(", 3, 5);
			this.InitButton(this.btnCloseParen, ")", 4, 6);
			this.btnCheckSyntax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCheckSyntax.Location = new System.Drawing.Point(368, 150);
			this.btnCheckSyntax.Name = "btnCheckSyntax";
			this.btnCheckSyntax.Size = new System.Drawing.Size(90, 23);
			this.btnCheckSyntax.TabIndex = 7;
			this.btnCheckSyntax.Text = "Check Syntax";
			this.btnCheckSyntax.Click += new System.EventHandler(this.btnCheckSyntax_Click);
			//
			// FormulaBuilderUC
			//
			this.Controls.Add(this.conditionGrid);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.txtExpression);
			this.Controls.Add(this.btnAnd);
			this.Controls.Add(this.btnOr);
			this.Controls.Add(this.btnNot);
			this.Controls.Add(this.btnOpenParen);
			this.Controls.Add(this.btnCloseParen);
			this.Controls.Add(this.btnCheckSyntax);
			this.Name = "FormulaBuilderUC";
			this.Size = new System.Drawing.Size(458, 175);
			((System.ComponentModel.ISupportInitialize)(this.conditionGrid)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private void InitButton(Button button, string text, int position, int tabIndex)
		{
			button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			button.Location = new System.Drawing.Point(position * 50, 150);
			button.Name = "btn" + text;
			button.Size = new System.Drawing.Size(45, 23);
			button.TabIndex = tabIndex;
			button.Text = text;
			button.Click += new System.EventHandler(this.btnOperator_Click);
		}

		private System.ComponentModel.IContainer components = null;
		private DataGridView conditionGrid;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colCondition;
		private Label label1;
		private TextBox txtExpression;
		private Button btnAnd;
		private Button btnOr;
		private Button btnNot;
		private Button btnOpenParen;
		private Button btnCloseParen;
		private Button btnCheckSyntax;

		// The operator text is appended to the expression with a separating space.
		private void btnOperator_Click(object sender, EventArgs e)
		{
			AppendToExpression(((Button)sender).Text);
		}

		// A double click on a condition appends its name to the expression.
		private void conditionGrid_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.RowIndex >= 0)
				AppendToExpression(GetCondition(e.RowIndex).Name);
		}

		private void btnCheckSyntax_Click(object sender, EventArgs e)
		{
			CheckSyntax(true);
		}

		private void AppendToExpression(string text)
		{
			string expression = txtExpression.Text.TrimEnd();
			txtExpression.Text = expression.Length == 0 ? text : expression + " " + text;
		}

		#endregion

		#region Conditions and expression

		/// <summary>
		/// The expression combining the conditions by name.
		/// </summary>
		public string Expression
		{
			get { return txtExpression.Text; }
			set { txtExpression.Text = value ?? ""; }
		}

		public int NumberOfConditions
		{
			get { return conditionGrid.Rows.Count; }
		}

		/// <summary>
		/// The condition of the selected row, null when no row is selected.
		/// </summary>
		public BaseCondition SelectedCondition
		{
			get
			{
				if (conditionGrid.SelectedRows.Count == 0)
					return null;
				return conditionGrid.SelectedRows[0].Tag as BaseCondition;
			}
		}

		/// <summary>
		/// Selects the row holding this very condition object. A condition that is not in the
		/// grid, or null, leaves no row selected.
		/// </summary>
		public BaseCondition HighlightedCondition
		{
			set
			{
				conditionGrid.ClearSelection();
				foreach (DataGridViewRow row in conditionGrid.Rows)
				{
					if (value != null && ReferenceEquals(row.Tag, value))
					{
						row.Selected = true;
						conditionGrid.CurrentCell = row.Cells[0];
					}
				}
			}
		}

		public void AddGridSelectionChangeHandler(EventHandler handler)
		{
			conditionGrid.SelectionChanged += handler;
		}

		/// <summary>
		/// Adds a row for the condition. The first condition added to an unselected grid becomes
		/// the selected one.
		/// </summary>
		public void AddCondition(BaseCondition condition)
		{
			int index = conditionGrid.Rows.Add(condition.Name, GetConditionString(condition));
			conditionGrid.Rows[index].Tag = condition;
			if (conditionGrid.SelectedRows.Count == 0)
				conditionGrid.Rows[index].Selected = true;
		}

		public BaseCondition GetCondition(int index)
		{
			return (BaseCondition)conditionGrid.Rows[index].Tag;
		}

		/// <summary>
		/// Finds a condition by name, ignoring case as ConditionMgr does; null when absent.
		/// </summary>
		public BaseCondition GetCondition(string name)
		{
			foreach (DataGridViewRow row in conditionGrid.Rows)
			{
				BaseCondition condition = (BaseCondition)row.Tag;
				if (condition.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
					return condition;
			}
			return null;
		}

		public void RemoveCondition(BaseCondition condition)
		{
			foreach (DataGridViewRow row in conditionGrid.Rows)
			{
				if (ReferenceEquals(row.Tag, condition))
				{
					conditionGrid.Rows.Remove(row);
					break;
				}
			}
		}

		public void RemoveAllConditions()
		{
			conditionGrid.Rows.Clear();
		}

		/// <summary>
		/// Shows the current name and text of every condition again, after they were changed in
		/// place.
		/// </summary>
		public void UpdateConditionStrings()
		{
			foreach (DataGridViewRow row in conditionGrid.Rows)
			{
				BaseCondition condition = (BaseCondition)row.Tag;
				row.Cells[0].Value = condition.Name;
				row.Cells[1].Value = GetConditionString(condition);
			}
		}

		// The text of a precondition looks up its test in the tree; without one it stays empty.
		private static string GetConditionString(BaseCondition condition)
		{
			try
			{
				return condition.ConditionString;
			}
			catch
			{
				return "";
			}
		}

		/// <summary>
		/// Checks that the expression is a valid combination of the grid's condition names:
		/// NOT binds tighter than AND, AND tighter than OR, parentheses must match and every name
		/// must be a condition in the grid. A fault is shown to the user; a valid expression is
		/// reported too when showSuccessMessage is set.
		/// </summary>
		public bool CheckSyntax(bool showSuccessMessage)
		{
			tokens = Tokenize(Expression);
			position = 0;
			syntaxError = "";

			bool valid;
			if (tokens.Count == 0)
			{
				syntaxError = "The expression is empty.";
				valid = false;
			}
			else
			{
				valid = ParseOr();
				if (valid && position < tokens.Count)
				{
					syntaxError = "Unexpected '" + tokens[position] + "'.";
					valid = false;
				}
			}

			if (!valid)
				AppMessageDialog.Show("Expression syntax error: " + syntaxError, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
			else if (showSuccessMessage)
				AppMessageDialog.Show("Expression syntax is correct.", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Information, DialogResult.OK, MessageDialogType.Information);
			return valid;
		}

		private List<string> tokens;
		private int position;
		private string syntaxError;

		// Splits at spaces and parentheses as ConditionMgr does; each parenthesis is a token.
		private static List<string> Tokenize(string expression)
		{
			List<string> result = new List<string>();
			string word = "";
			foreach (char c in expression ?? "")
			{
				if (c == ' ' || c == '(' || c == ')')
				{
					if (word.Length > 0)
						result.Add(word);
					word = "";
					if (c != ' ')
						result.Add(c.ToString());
				}
				else
				{
					word += c;
				}
			}
			if (word.Length > 0)
				result.Add(word);
			return result;
		}

		private bool IsKeyword(string keyword)
		{
			return position < tokens.Count && tokens[position].Equals(keyword, StringComparison.OrdinalIgnoreCase);
		}

		private bool ParseOr()
		{
			if (!ParseAnd())
				return false;
			while (IsKeyword("OR"))
			{
				position++;
				if (!ParseAnd())
					return false;
			}
			return true;
		}

		private bool ParseAnd()
		{
			if (!ParseOperand())
				return false;
			while (IsKeyword("AND"))
			{
				position++;
				if (!ParseOperand())
					return false;
			}
			return true;
		}

		private bool ParseOperand()
		{
			if (position >= tokens.Count)
			{
				syntaxError = "A condition is missing at the end.";
				return false;
			}
			string token = tokens[position];
			if (IsKeyword("NOT"))
			{
				position++;
				return ParseOperand();
			}
			if (token == "(")
			{
				position++;
				if (!ParseOr())
					return false;
				if (position >= tokens.Count || tokens[position] != ")")
				{
					syntaxError = "A ')' is missing.";
					return false;
				}
				position++;
				return true;
			}
			if (token == ")" || IsKeyword("AND") || IsKeyword("OR"))
			{
				syntaxError = "Unexpected '" + token + "'.";
				return false;
			}
			if (GetCondition(token) == null)
			{
				syntaxError = "There is no condition named '" + token + "'.";
				return false;
			}
			position++;
			return true;
		}

		#endregion
	}
}
