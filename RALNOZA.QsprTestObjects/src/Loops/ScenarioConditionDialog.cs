/*
 * Runs a modal editor for a loop's break conditions, built from the loop's FolderTest and a
 * ConditionMgr that the caller supplies. On Load, the manager's conditions fill the formula
 * builder grid and the loop's tests fill a tree. Each edit happens on a clone (conditionToModify)
 * of the grid's selected condition (conditionSelected), and SaveCondition copies the clone's
 * fields back by condition type. Grid selection changes, New, and OK first run
 * ValidateSelectedConditions, so unsaved or invalid edits are settled before moving on. OK
 * replaces ScenarioConditionMgr with a new manager, so the caller reads that property after a
 * DialogResult of OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Collections;

using RALNOZA.QsprTestObjects.Parameters;

using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprShared.Dialogs;

namespace RALNOZA.QsprTestObjects.Loops
{
	public partial class ScenarioConditionDialog : Form
	{
		/// <summary>
		/// Maps each test's Index to its tree node so that LoadCondition can select the node named
		/// by a condition's TestIndex.
		/// </summary>
		private Hashtable nodeCollection = new Hashtable();
        /// <summary>
        /// Holds the conditions handed in before the dialog is shown, and the manager rebuilt by
        /// OK.
        /// </summary>
        private ConditionMgr scenarioConditionMgr = new ConditionMgr();
	    /// <summary>
	    /// These are indexes into the designer's imageList: 0 is the open folder, 1 the closed
	    /// folder and 2 a test. So a folder looks closed when unselected and open when selected.
	    /// </summary>
	    private const Int32 FOLDER_IMAGE = 1;
        private const Int32 FOLDER_SELECTED_IMAGE = 0;
		private const Int32 SCENARIO_IMAGE = 1;
		private const Int32 TEST_IMAGE = 2;
        private const Int32 SCENARIO_SELECTED_IMAGE = 0;
    	/// <summary>
    	/// When false, ultraTreeView_AfterSelect keeps the condition's ParameterName. LoadCondition
    	/// sets it false while it selects a node in code.
    	/// </summary>
    	public bool resetParamNameOnTreeChange = true;
        private FolderTest loopFolder;
    	/// <summary>
    	/// This is the object held in the formula builder grid. It only changes when SaveCondition
    	/// copies fields into it.
    	/// </summary>
    	private ScenarioCondition conditionSelected;
    	/// <summary>
    	/// This is the working clone that createCondition edits. HasConditionChanged compares it
    	/// with conditionSelected.
    	/// </summary>
    	private ScenarioCondition conditionToModify;
	    /// <summary>
	    /// When true, conditionGrid_SelectionChange does nothing. It is set around code that
	    /// changes the grid itself, so those changes don't start validation prompts.
	    /// </summary>
	    public bool ignoreSelectionChange;
	    /// <summary>
	    /// When true, SaveCondition skips its overwrite prompt. It is set for freshly created
	    /// conditions and when the user has already agreed to save.
	    /// </summary>
	    private bool conditionSelectedIsNew;

		public ScenarioConditionDialog()
		{
			InitializeComponent();

            createCondition.ParameterType = ConditionParameterType.Both;

		    // Hooks the grid's selection change, so picking a condition in the formula builder
		    // goes through validation first.
		    formulaBuilderUC1.AddGridSelectionChangeHandler(conditionGrid_SelectionChange);
		}

		/// <summary>
		/// Must be set before the dialog loads, because LoadTreeView and btnNewCondition_Click use
		/// loopFolder. Each set appends " - " and the test name to the title again. A null value is
		/// stored but throws at the title line, and the empty catch swallows that.
		/// </summary>
		public FolderTest LoopFolder
		{
			set
			{
				try
				{
                    loopFolder = value;
					this.Text = this.Text + " - " + value.Properties.TestName;
				}
				catch{}			
			}
		}

        /// <summary>
        /// Set this before showing the dialog. After OK, the getter returns the new manager built
        /// in btnOK_Click.
        /// </summary>
        public ConditionMgr ScenarioConditionMgr
        {
            get
            {
                return scenarioConditionMgr;
            }
            set
            {
                scenarioConditionMgr = value;
            }
        }

		private void ScenarioCondition_Load( object sender, EventArgs e )
		{
			try
			{
                // A null manager is treated as an empty one, so the loop below has conditions to
                // read.
                if (scenarioConditionMgr == null)
                {
                    scenarioConditionMgr = new ConditionMgr();
                }

			    // Adding conditions and setting the expression can change the grid's selection.
			    // The flag keeps those changes from reaching conditionGrid_SelectionChange.
			    ignoreSelectionChange = true;

                foreach (BaseCondition condition in scenarioConditionMgr.Conditions)
                {
                    formulaBuilderUC1.AddCondition(condition);
                }

                conditionSelected = formulaBuilderUC1.SelectedCondition as ScenarioCondition;
                if (conditionSelected != null)
                {
                    // Edits go to a clone, so the grid's condition stays as it was until the user
                    // saves.
                    conditionToModify = conditionSelected.Clone() as ScenarioCondition;
                }

				// Setting Checked raises chkConditionActive_CheckedChanged, which enables or grays
				// the met/not met options to match.
				chkConditionActive.Checked = scenarioConditionMgr.Enabled;
                radioNotMet.Checked = scenarioConditionMgr.NegateResult;

                formulaBuilderUC1.Expression = scenarioConditionMgr.Expression;

                ignoreSelectionChange = false;

                // The tree must exist before LoadCondition, which looks up nodes in
                // nodeCollection.
                LoadTreeView();
                LoadCondition();
			}
			catch{}
		}

        private void LoadTreeView()
        {
            try
            {
                // The loop folder itself is the root node, keyed by its own Index, so conditions
                // can also point at the loop folder.
                TreeNode rootNode = ultraTreeView.Nodes.Add("", loopFolder.Properties.TestName);
                rootNode.Tag = loopFolder;
                // Hashtable.Add throws on a repeated Index. The empty catch then stops building
                // the tree at that point.
                nodeCollection.Add(loopFolder.Index, rootNode);

                LoadTree(loopFolder, rootNode);

                ResetTestTree(rootNode);
                ultraTreeView.ExpandAll();
            }
            catch
            {
            }
        }

        private void LoadCondition()
        {
            try
            {
                // With no condition to edit, the editor controls keep their disabled designer
                // state.
                if (conditionToModify == null)
                {
                    return;
                }

                ultraTreeView.Enabled = true;
                createCondition.Enabled = true;
                btnDeleteCondition.Enabled = true;
                btnSaveCondition.Enabled = true;

                // An empty TestIndex means no test is chosen yet, so the parameter list is
                // cleared.
                if (conditionToModify.TestIndex == "")
                {
                    createCondition.Parameters = null;
                }

                // Global-variable conditions don't refer to a test. For the other types, a node is
                // only selected when the condition's TestIndex is in the tree.
                if (conditionToModify.TestConditionType != ConditionType.GlobalVariables && conditionToModify.TestIndex != "" && nodeCollection.ContainsKey(conditionToModify.TestIndex))
                {
                    TreeNode node = (TreeNode)nodeCollection[conditionToModify.TestIndex];

                    // Selecting the node in code raises AfterSelect. Turning the reset off keeps
                    // the saved parameter name instead of blanking it.
                    resetParamNameOnTreeChange = false;
                    ultraTreeView.SelectedNode = node;
                    resetParamNameOnTreeChange = true;

                    node.EnsureVisible();
                }
                else
                {
                    ultraTreeView.SelectedNode = null;
                }

                // Handing over the clone means createCondition's edits land in conditionToModify,
                // not in the grid's condition.
                createCondition.Condition = conditionToModify;
            }
            catch
            {
            }
        }

		/// <summary>
		/// Adds a node for each test in the folder, tags it with the test and records it by Index.
		/// It recurses into nested folders, so the whole subtree ends up in nodeCollection.
		/// </summary>
		private void LoadTree(FolderTest folder, TreeNode parentNode)
		{
            try
            {
                foreach (BaseTest test in folder.TestList)
                {
                    TreeNode node = parentNode.Nodes.Add("", test.Properties.TestName);
                    node.Tag = test;
                    // A repeated Index throws here. Because each recursive call has its own catch,
                    // only the rest of that folder is skipped.
                    nodeCollection.Add(test.Index, node);

                    if (test is FolderTest)
                    {
                        LoadTree((FolderTest)test, node);
                    }
                }
            }
            catch
            {
            }
		}

		/// <summary>
		/// Sets folder and test images over the subtree and colors link nodes red. Only nodes with
		/// children are treated as folders and recursed into. A childless node gets the folder
		/// image only if its tag is a FolderTest.
		/// </summary>
		private void ResetTestTree(TreeNode ParentNode)
		{
			if(ParentNode.Nodes.Count > 0)
			{
			    // A node with children is assumed to be tagged with a FolderTest. Any other tag
			    // makes this cast throw.
			    FolderTest fol = (FolderTest)((BaseTest)ParentNode.Tag);
				if(fol.FolderProperties.Scenarios != null)
				{
					if(fol.FolderProperties.Scenarios.Count > 0)
					{
                        ParentNode.ImageIndex = FOLDER_IMAGE;
						ParentNode.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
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
			foreach(TreeNode node in ParentNode.Nodes)
			{
				if(node.Nodes.Count > 0)
				{
                    FolderTest fol = (FolderTest)((BaseTest)node.Tag);

					if(fol.FolderProperties.Scenarios != null)
					{
						if(fol.FolderProperties.Scenarios.Count > 0)
						{
                            node.ImageIndex = FOLDER_IMAGE;
							node.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
						}			
						else
						{
                            node.ImageIndex = FOLDER_IMAGE;
                            node.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
						}				
					}
					else
					{
                        node.ImageIndex = FOLDER_IMAGE;
                        node.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
					}

					if( fol.Properties.LinkNode )
					{
						// GetValueOrDefault returns false for null, so a link whose IsLinkActive
						// is false or unset is shown in red.
						if( !fol.Properties.IsLinkActive.GetValueOrDefault() || !fol.Properties.IsLinkActive.HasValue )
						{
							node.ForeColor = Color.Red;
						}
					}

					ResetTestTree(node);
				}
				else
				{
					BaseTest t = (BaseTest)node.Tag;
					if(t is FolderTest)
					{
                        node.ImageIndex = FOLDER_IMAGE;
                        node.SelectedImageIndex = FOLDER_SELECTED_IMAGE;
					}
					else
					{
                        node.ImageIndex = TEST_IMAGE;
						node.SelectedImageIndex = TEST_IMAGE;
					}

					if( t.Properties.LinkNode )
					{
						if( !t.Properties.IsLinkActive.GetValueOrDefault() || !t.Properties.IsLinkActive.HasValue )
						{
							node.ForeColor = Color.Red;
						}
					}
				}
			}
		}

		private void ultraTreeView_AfterSelect( object sender, TreeViewEventArgs e )
		{
			try
			{
                // Runs both when the user clicks a node and when LoadCondition sets SelectedNode.
                // If no condition is being edited, the null conditionToModify throws and the empty
                // catch ignores it.
                BaseTest test = (BaseTest)ultraTreeView.SelectedNode.Tag;
                createCondition.Parameters = test.Properties.Parameters;
                conditionToModify.TestIndex = test.Index;

				if (resetParamNameOnTreeChange)
				{
                    // A user-made change of test blanks the parameter name, so a name picked for
                    // the previous test is not kept.
                    conditionToModify.ParameterName = "";
				}
			}
			catch {}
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
                radioMet.Enabled = false;
                radioNotMet.Enabled = false;

                label1.ForeColor = SystemColors.ControlDarkDark;
            }
        }

	    private void conditionGrid_SelectionChange(object sender, EventArgs e)
	    {
	        // Changes made by this dialog's own code, and re-entry from the highlight set below,
	        // stop here.
	        if (ignoreSelectionChange)
	        {
	            return;
	        }

            ignoreSelectionChange = true;

	        // If the pending edit is invalid or the user cancels, the highlight goes back to the
	        // condition still being edited.
	        if (!ValidateSelectedConditions())
	        {
	            formulaBuilderUC1.HighlightedCondition = conditionSelected;
                ignoreSelectionChange = false;

	            return;
	        }

	        if (formulaBuilderUC1.SelectedCondition != null)
	        {
	            ScenarioCondition cond = formulaBuilderUC1.SelectedCondition as ScenarioCondition;
	            conditionSelected = cond;
                // The newly picked grid condition becomes the target, and a fresh clone of it
                // becomes the working copy.
                conditionToModify = cond.Clone() as ScenarioCondition;

	            LoadCondition();
	        }

	        // A condition picked from the grid is an existing one, so its next save asks before
	        // overwriting.
	        conditionSelectedIsNew = false;
            ignoreSelectionChange = false;
	    }
        
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (!ValidateSelectedConditions())
                {
                    return;
                }

                // Yes enables the condition, No closes with it disabled, and Cancel keeps the
                // dialog open.
                if (!chkConditionActive.Checked)
                {
                    DialogResult result = AppMessageDialog.Show(this, "Break condition is not enabled. Do you want to enable it?", "QSPR - Message Center",
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, DialogResult.No, MessageDialogType.Default);
                    if (result == DialogResult.Yes)
                    {
                        chkConditionActive.Checked = true;
                    }
                    else if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                }

                // With one condition and no expression, that condition's name becomes the
                // expression. For example, a single condition C1 gives the expression "C1".
                if (formulaBuilderUC1.Expression.Trim().Length == 0 && formulaBuilderUC1.NumberOfConditions == 1 && chkConditionActive.Checked)
                {
                    if (AppMessageDialog.Show("Default expression will be used: " + formulaBuilderUC1.GetCondition(0).Name, "QSPR - Message Center",
                        MessageBoxButtons.OKCancel, MessageBoxIcon.Warning, DialogResult.OK, MessageDialogType.Default) == DialogResult.Cancel)
                    {
                        return;
                    }

                    formulaBuilderUC1.Expression = formulaBuilderUC1.GetCondition(0).Name;
                }

                // This parses as (empty expression and inactive) or syntax check passed. An
                // inactive condition with an empty expression is accepted without a syntax check,
                // while any non-empty expression must pass CheckSyntax.
                if (formulaBuilderUC1.Expression.Trim().Length == 0 && !chkConditionActive.Checked ||
                    formulaBuilderUC1.CheckSyntax(false))
                {
                    // A new manager is built rather than the supplied one being changed. On
                    // Cancel, the property still returns the manager that was passed in.
                    scenarioConditionMgr = new ConditionMgr(formulaBuilderUC1.Expression);
                    scenarioConditionMgr.Enabled = chkConditionActive.Checked;
                    scenarioConditionMgr.NegateResult = radioNotMet.Checked;

                    // Conditions are copied in grid order, one AddCondition call per grid entry.
                    for (int i = 0; i < formulaBuilderUC1.NumberOfConditions; i++)
                    {
                        scenarioConditionMgr.AddCondition(formulaBuilderUC1.GetCondition(i));
                    }
                }
                else
                {
                    return;
                }

                DialogResult = DialogResult.OK;
                Close();
            }
            catch
            {
            }
        }

        private void btnNewCondition_Click(object sender, EventArgs e)
        {
            // Validation may show dialogs and change the grid. The flag keeps those changes from
            // re-entering the selection handler.
            ignoreSelectionChange = true;

            if (!ValidateSelectedConditions())
            {
                ignoreSelectionChange = false;

                return;
            }

            ScenarioCondition condition = new ScenarioCondition();
            // The new condition gets the loop folder's Root before Copy and before it is added to
            // the grid.
            condition.root = loopFolder.Root;

            if (conditionSelected != null)
            {
                // Copy on the selected condition runs before the name is set, so the generated
                // name below is the one that stays.
                conditionSelected.Copy(condition);
            }

            // Picks the lowest unused "C" number. With C1 and C3 present, i stops at 2 and gives
            // C2. With C1 and C2 present, it gives C3.
            Int32 i = 1;
            while (formulaBuilderUC1.GetCondition("C" + i) != null)
            {
                i++;
            }
            
            condition.Name = "C" + i;

            conditionSelected = condition;
            conditionToModify = condition.Clone() as ScenarioCondition;

            // The condition joins the grid right away, before any save. The clone made above is
            // what the editor changes.
            formulaBuilderUC1.AddCondition(condition);
            formulaBuilderUC1.HighlightedCondition = condition;

            LoadCondition();

            // This is set after LoadCondition so that the first save of this condition skips the
            // overwrite prompt.
            conditionSelectedIsNew = true;

            ignoreSelectionChange = false;
        }

        private void btnDeleteCondition_Click(object sender, EventArgs e)
        {
            ignoreSelectionChange = true;

            if (AppMessageDialog.Show("Are you sure you want to delete " + conditionSelected.Name + "?", "Delete Condition", MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Default) == DialogResult.Yes)
            {
                formulaBuilderUC1.RemoveCondition(conditionSelected);
                // A blank BaseCondition is passed as the highlight after removal, in place of the
                // removed one.
                formulaBuilderUC1.HighlightedCondition = new BaseCondition();
                conditionSelected = null;
                conditionToModify = null;

                // With no condition selected, the editor controls go back to their disabled state
                // until New or a grid pick calls LoadCondition again.
                btnDeleteCondition.Enabled = false;
                btnSaveCondition.Enabled = false;
                createCondition.Enabled = false;
                ultraTreeView.Enabled = false;
            }

            ignoreSelectionChange = false;
        }

        private void btnDeleteAllConditions_Click(object sender, EventArgs e)
        {
            ignoreSelectionChange = true;

            if (AppMessageDialog.Show("Are you sure you want to delete all conditions?", "Delete Condition", MessageBoxButtons.YesNo,
                MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Default) == DialogResult.Yes)
            {
                formulaBuilderUC1.RemoveAllConditions();
                formulaBuilderUC1.HighlightedCondition = new BaseCondition();
                conditionSelected = null;
                conditionToModify = null;

                btnDeleteCondition.Enabled = false;
                btnSaveCondition.Enabled = false;
                createCondition.Enabled = false;
                ultraTreeView.Enabled = false;
            }

            ignoreSelectionChange = false;
        }

	    private void btnSaveCondition_Click(object sender, EventArgs e)
	    {
	        SaveCondition();
	    }

	    /// <summary>
	    /// Reports whether the working clone differs from the grid's condition, using the
	    /// condition's own Equals. It returns false when nothing is selected.
	    /// </summary>
	    private bool HasConditionChanged()
	    {
	        if (conditionSelected == null)
	        {
	            return false;
	        }

	        return !conditionSelected.Equals(conditionToModify);
	    }

	    /// <summary>
	    /// Decides whether the caller may move on. It returns false when the working copy is
	    /// invalid, when the user cancels, when a save fails, or when the user discards edits to a
	    /// condition that is itself invalid.
	    /// </summary>
	    private bool ValidateSelectedConditions()
	    {
	        if (conditionToModify != null && !conditionToModify.IsValid)
	        {
                // The message uses the grid condition's name, which can differ from an unsaved
                // name typed into the clone.
                AppMessageDialog.Show("Condition " + conditionSelected.Name + " is not valid. Please edit.", "QSPR - Message Center",
                    MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.OK, MessageDialogType.Error);

	            return false;
	        }

	        if (HasConditionChanged())
	        {
	            DialogResult result = AppMessageDialog.Show(conditionSelected.Name + " has changed. Do you want to save?", "QSPR - Message Center",
                    MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Default);

	            if (result == DialogResult.Yes)
	            {
	                // The user has just agreed to save, so the overwrite question in SaveCondition
	                // is skipped.
	                conditionSelectedIsNew = true;

	                if (!SaveCondition())
	                {
	                    return false;
	                }
	            }
	            else
	            {
	                if (result == DialogResult.Cancel)
	                {
	                    return false;
	                }
	                // On No, the edits are dropped, but the grid's stored condition must still be
	                // valid for the caller to go on.
	                if (conditionSelected != null && !conditionSelected.IsValid)
	                {
	                    AppMessageDialog.Show("Condition " + conditionSelected.Name + " is not valid. Please edit.", "QSPR - Message Center",
	                                          MessageBoxButtons.OK, MessageBoxIcon.Warning, DialogResult.OK, MessageDialogType.Error);

	                    return false;
	                }
	            }
	        }

	        return true;
	    }

	    /// <summary>
	    /// Checks the working copy and, if it passes, copies its fields into the grid's condition,
	    /// then refreshes the formula builder's text. It returns false, changing nothing, on a
	    /// declined overwrite or any failed check.
	    /// </summary>
	    private bool SaveCondition()
	    {
	        String testIndex;
	        String error = "";

            // Check that only allowable characters are in condition name
            Regex reg = new Regex("[^a-zA-Z0-9_]");

	        // Only existing conditions get the overwrite prompt. New ones, and saves already
	        // confirmed in ValidateSelectedConditions, skip it.
	        if (!conditionSelectedIsNew)
	        {
	            DialogResult result = AppMessageDialog.Show("Do you want to overwrite condition " + conditionSelected.Name + "?", "QSPR - Message Center",
	                MessageBoxButtons.YesNo, MessageBoxIcon.Question, DialogResult.Yes, MessageDialogType.Default);

	            if (result == DialogResult.No)
	            {
	                return false;
	            }
	        }

	        // Condition name validation
	        if (conditionToModify.Name.Length == 0)
	        {
	            error = "Please enter a condition name.";
	        }
	        else if (reg.IsMatch(conditionToModify.Name))
	        {
	            error = "Condition names can only contain alphanumeric characters and underscores.\n" +
	                    "Spaces, tabs, and special characters are not allowed.";
	        }
	        else
	        {
	            // Names must be unique without regard to case, so "c1" clashes with an existing
	            // "C1". The grid's own condition is skipped so that renaming it to itself is
	            // allowed.
	            for (int i = 0; i < formulaBuilderUC1.NumberOfConditions; i++)
	            {
	                BaseCondition con = formulaBuilderUC1.GetCondition(i);
	                if (!con.Equals(conditionSelected) && con.Name.Equals(conditionToModify.Name, StringComparison.OrdinalIgnoreCase))
	                {
	                    error = "A condition with name " + conditionToModify.Name + " already exists.";
	                }
	            }
	        }

            if (error != "")
            {
                AppMessageDialog.Show(this, error, "QSPR - Message Center",
                    MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);

                return false;
            }

	        switch (conditionToModify.TestConditionType)
	        {
	            case ConditionType.TestParameters:

                    if (ultraTreeView.SelectedNode == null)
                    {
                        AppMessageDialog.Show(this, "Please select a test node.", "QSPR - Message Center",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Default);

                        return false;
                    }

                    // The test comes from the selected tree node, not from the clone's TestIndex.
                    testIndex = ((BaseTest)ultraTreeView.SelectedNode.Tag).Index;

                    error = "";
                    // Messages add up so that several problems show in one dialog. For example, an
                    // empty parameter with an invalid value gives "Parameter selection is
                    // required. Parameter value is not valid. ".
                    if (conditionToModify.ParameterName.Trim().Length == 0)
                    {
                        error += "Parameter selection is required. ";
                    }

                    ParameterCls selectedParam = createCondition.GetSelectedParameter();

                    if (selectedParam != null)
                    {
                        // The value check comes first, so the empty-string question is only
                        // reached when IsValueValid accepts the empty value.
                        if (conditionToModify.CompareToType == CompareType.Value &&
                            !selectedParam.IsValueValid(conditionToModify.ParameterValue))
                        {
                            error += "Parameter value is not valid. ";
                        }
                        else if (conditionToModify.CompareToType == CompareType.Value &&
                                 conditionToModify.ParameterValue.Length == 0)
                        {
                            DialogResult result = AppMessageDialog.Show(this, "Parameter Value is Empty String. Do you want to continue?", "QSPR - Message Center",
                                MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Default);
                            if (result == DialogResult.No)
                            {
                                return false;
                            }
                        }
                        else if (conditionToModify.CompareToType == CompareType.GlobalVariable &&
                                 conditionToModify.GVToCompareName == "")
                        {
                            error += "A global variable to compare to is not selected. ";
                        }
                    }

                    if (error != "")
                    {
                        AppMessageDialog.Show(this, error, "QSPR - Message Center",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);

                        return false;
                    }

                    // Only the fields used by parameter conditions are copied, together with the
                    // name and type.
                    conditionSelected.Name = conditionToModify.Name;
                    conditionSelected.TestConditionType = conditionToModify.TestConditionType;
                    conditionSelected.ParameterName = conditionToModify.ParameterName;
                    conditionSelected.ParameterIndex = conditionToModify.ParameterIndex;
                    conditionSelected.ParameterSign = conditionToModify.ParameterSign;
                    conditionSelected.ParameterValue = conditionToModify.ParameterValue;
                    conditionSelected.TestIndex = testIndex;
                    conditionSelected.GVToCompareName = conditionToModify.GVToCompareName;
                    conditionSelected.CompareToType = conditionToModify.CompareToType;

                    formulaBuilderUC1.UpdateConditionStrings();

	                break;
	            case ConditionType.TestResult:

                    if (ultraTreeView.SelectedNode == null)
                    {
                        AppMessageDialog.Show(this, "Please select a test node.", "QSPR - Message Center",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Default);

                        return false;
                    }

                    testIndex = ((BaseTest)ultraTreeView.SelectedNode.Tag).Index;

                    // A result condition needs only the name, type, expected Result and test.
                    conditionSelected.Name = conditionToModify.Name;
                    conditionSelected.TestConditionType = conditionToModify.TestConditionType;
                    conditionSelected.Result = conditionToModify.Result;
                    conditionSelected.TestIndex = testIndex;

                    formulaBuilderUC1.UpdateConditionStrings();
	                break;
	            // Global-variable conditions need no tree node. Their checks cover the variable
	            // name and the compare target.
	            case ConditionType.GlobalVariables:

                    error = "";
                    if (conditionToModify.GlobalVariableName.Trim().Length == 0)
                    {
                        error += "Global variable selection is required. ";
                    }

                    if (conditionToModify.CompareToType == CompareType.Value && conditionToModify.GlobalVariableValue.Length == 0)
                    {
                        DialogResult result = AppMessageDialog.Show(this, "Global variable value is Empty String. Do you want to continue?", "QSPR - Message Center",
                            MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Default);
                        if (result == DialogResult.No)
                        {
                            return false;
                        }
                    }
                    else if (conditionToModify.CompareToType == CompareType.GlobalVariable &&
                             conditionToModify.GVToCompareName == "")
                    {
                        error += "A global variable to which to compare is not selected. ";
                    }
                    else if (conditionToModify.CompareToType == CompareType.LowerLimit ||
                             conditionToModify.CompareToType == CompareType.UpperLimit)
                    {
                        error += "Condition type error. ";
                    }

                    if (error != "")
                    {
                        AppMessageDialog.Show(this, error, "QSPR - Message Center",
                            MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);

                        return false;
                    }

                    conditionSelected.Name = conditionToModify.Name;
                    conditionSelected.TestConditionType = conditionToModify.TestConditionType;
                    conditionSelected.GlobalVariableName = conditionToModify.GlobalVariableName;
                    conditionSelected.GlobalVariableSign = conditionToModify.GlobalVariableSign;
                    conditionSelected.GlobalVariableValue = conditionToModify.GlobalVariableValue;
                    conditionSelected.GVToCompareName = conditionToModify.GVToCompareName;
                    conditionSelected.CompareToType = conditionToModify.CompareToType;

                    // Refreshes the text the formula builder shows for its conditions after the
                    // copy.
                    formulaBuilderUC1.UpdateConditionStrings();

                    break;
	        }

	        // After a save, the condition counts as existing, so the next save asks before
	        // overwriting.
	        conditionSelectedIsNew = false;

	        return true;
	    }
	}
}
