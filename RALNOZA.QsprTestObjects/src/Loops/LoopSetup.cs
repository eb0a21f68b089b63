/*
 * Declares the state of a Windows Forms dialog for setting up loops. It holds constants for the
 * layout and header text of a loop grid, strings for conditions and boolean choices, references to
 * the dialog's controls, and flags that track edits. The constructor builds the controls through
 * InitializeComponent, and Dispose releases the components container. LoopFolder exposes the
 * folder test the dialog works on but keeps it out of XML serialization. ResetRegistrationBooleans
 * clears four change flags in one step.
 */
using RALNOZA.QsprTestObjects.Tests.Base;
using System;
using System.Collections;
using System.Data;
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace RALNOZA.QsprTestObjects.Loops
{
	/// <summary>
	/// Summary description for LoopSetup.
	/// </summary>
	public partial class LoopSetup : System.Windows.Forms.Form
	{
		#region Constants For File

		/// <summary>
		/// Public constants are compiled into the code that reads them, so other assemblies keep
		/// the old text until they are rebuilt.
		/// </summary>
		public const string GV_LIST = "Global Variables";
		#endregion

		#region Column Index Constants

		/// <summary>
		/// Fixed grid column positions: row ID, selection check, don't-run condition and
		/// description, then scenario columns from index 4 onward, so the third scenario column
		/// sits at 4 + 2 = 6. Changing one value moves every column that code reaches by these
		/// numbers.
		/// </summary>
		public const int ROW_ID_COLUMN_INDEX		= 0;
		public const int CHECK_COLUMN_INDEX			= 1;
		public const int DON_T_RUN_CONDITION_INDEX	= 2;
		public const int DESCRIPTION_COLUMN_INDEX	= 3;
		public const int SCENARIO_START_COLUMN_INDEX = 4;

		/// <summary>
		/// Declared without a value, so it is null until something assigns a column.
		/// </summary>
		private System.Windows.Forms.DataGridViewColumn currentCol;

		#endregion  Column Index Constants

		#region Column Retrieval Constants
		/// <summary>
		/// Both sentinels are negative, so neither can be mistaken for a real index, which starts
		/// at 0, and they differ from each other (-2 and -1).
		/// </summary>
		private const int NOT_ARRAY_PARAMETER	= -2;
		private const int SCENARIO_ON_ALL_INDEX	= -1;

		private const string VALUE = "Value";
		private const string INPUT = "INPUT";
		private const string UPPER_LIMIT = "UL";
		private const string LOWER_LIMIT = "LL";

		/// <summary>
		/// These hold the same strings as LOWER_LIMIT and UPPER_LIMIT, but changing one pair leaves
		/// the other unchanged.
		/// </summary>
		private const string SUFFIX_LL = "LL";
		private const string SUFFIX_UL = "UL";

		/// <summary>
		/// Public header texts for four of the fixed columns listed above.
		/// </summary>
		public const string SELECTION				= "Selection";
		public const string ROW_ID					= "Row ID";
		public const string DESCRIPTION				= "Description";

		public const string DONT_RUN_CONDITION		= "Don't Run Condition";

		private System.Windows.Forms.TreeNode testNode;
		private LoopScenarioValues loopScenario;
		
		/// <summary>
		/// Declared without a value, so it stays null until something assigns a list.
		/// </summary>
		private System.Collections.ArrayList clipBoard;

		private bool modified;
		private bool userEdited;

		private const string TUTORIAL_FILENAME = "\\\\files.example\\QTM\\Help\\Tutorial\\Looping.exe";

		private FolderTest loopFolder;
		public const string TEST_DESCRIPTION_NAME_SEPARATOR = ",";
		/// <summary>
		/// Comma-separated comparison operators. The two-character forms come before "=", "&lt;"
		/// and "&gt;", so a left-to-right match in this order tries "&lt;=" before "&lt;".
		/// </summary>
		public const string DONT_RUN_CONDITIONS		= "<=,=<,>=,=<,!=,=,<,>";
        public const string LOOP_FOREVER            = "Loop Forever";
        public const string ALL_TESTS               = "ALLTests";
        // Default choices of the boolean display hints, in constraint form (0 first, then 1).
        private const string FALSE_TRUE             = "False;True";
        private const string NO_YES                 = "No;Yes";
        private const string OFF_ON                 = "Off;On";
		#endregion Column Retrieval Constants
		#region MainForm Controls
		private System.Windows.Forms.TextBox txtColumnName;
		private System.Windows.Forms.TextBox textSSS;
		private System.Windows.Forms.TextBox textList;
		private System.Windows.Forms.Button btnUpdateList;
		private System.Windows.Forms.TextBox txtLoopName;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Button btnTutorial;
		private System.Windows.Forms.Button btnInputChange;
		private System.Windows.Forms.Button btnULChange;
		private System.Windows.Forms.Button btnLLChange;
        #endregion
		#region Other Controls
		private System.Windows.Forms.ComboBox cmParamterIndex;
		private System.Windows.Forms.TreeView treeParam;
		private System.Windows.Forms.TreeView treeTest;
        private System.Windows.Forms.ComboBox cmbLoopCount;
		private System.Windows.Forms.Button btnBreakCondition;
		private System.Windows.Forms.PictureBox pictureBoxBreak;
		#endregion

		private bool bColumnNameChangeUser;
		private bool warningShownForListFromFile;
		private System.Windows.Forms.NumericUpDown numericUpDownTime;
		private System.Windows.Forms.RadioButton radioTime;
		private System.Windows.Forms.TextBox txtFilename;
		private System.Windows.Forms.CheckBox chkListFromFile;
		private System.Windows.Forms.Button btnLoadFile;
		private System.Windows.Forms.Label lblFileName;
		private System.Windows.Forms.Label lblFileColumnName;
		private System.Windows.Forms.ComboBox cmbFileColumnName;
		private System.Windows.Forms.CheckBox chkIgnoreIntermediateResults;
		private System.Windows.Forms.TextBox txt2DArrayIndex;
		private System.Windows.Forms.ToolTip toolTip1;
		/// <summary>
		/// No access modifier is given, so this field is private by default.
		/// </summary>
		LoopCondition currLoopCond ;
		private CheckBox chkFileNameFromGV;
		private Button ultraButtonEditGV;
		/// <summary>
		/// A public field rather than a property, starting as false.
		/// </summary>
		public bool singleTestSelected;
		private Button btnApplyAllTests;
		private Label labelAllTests;
        private Label labelLoopOptions;
		private CheckBox chkLoopTimeFromGV;
		private Button btnSelectTimeGV;
		private CheckBox chkLoopCountFromGV;
		private Button btnSelectCountGV;
		private CheckBox chkBoxSuppressWarnings;
		private GroupBox groupBoxFileType;
		private RadioButton radioButton2;
		private RadioButton radioButton1;
		private GroupBox groupBoxHoursMinutes;
		private RadioButton radioButton5;
		private RadioButton radioButton4;
		private RadioButton radioButton3;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem moveRightToolStripMenuItem;
		private ToolStripMenuItem moveLeftToolStripMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private ToolStripMenuItem addRowToolStripMenuItem;
		private ToolStripMenuItem deleteRowToolStripMenuItem;
		private ToolStripMenuItem insertRowToolStripMenuItem;
		private ToolStripMenuItem deleteColumnToolStripMenuItem;
		private ToolStripMenuItem changeLoopNameToolStripMenuItem;
		private ToolStripMenuItem applyToAllTestsToolStripMenuItem;
		private ToolStripMenuItem cutToolStripMenuItem;
		private ToolStripMenuItem copyToolStripMenuItem;
		private ToolStripMenuItem pasteToolStripMenuItem;
		private ToolStripMenuItem pasteLastToolStripMenuItem;
		private ToolStripMenuItem selectionToolStripMenuItem;
		private ToolStripMenuItem selectAllToolStripMenuItem;
		private ToolStripMenuItem deselectAllToolStripMenuItem;
		private ToolStripMenuItem removeLoopSetupToolStripMenuItem;
		private bool cancelPressed;
		private string oldColumnName = "";
		/// <summary>
		/// Created with the form, so code can add nodes to it without a null check.
		/// </summary>
		private List<TreeNode> _disabledNodes = new List<TreeNode>();

        /// <summary>
        /// Created in a field initializer, which runs before the constructor body and so before
        /// InitializeComponent.
        /// </summary>
        private TextBox timeTxt = new TextBox();
        /// <summary>
        /// Starts as an empty string rather than null, so comparisons against it need no null
        /// check.
        /// </summary>
        private string previoiuslySelectedLoopName = string.Empty;
        private bool ctrlPressed;
        private bool okPressed;
		private DataGridView dataGridLoop;
		private RadioButton radioSequence;
		private Button btnGenPermutations;
      
		
		/// <summary>
		/// Sets all four change flags below back to false at once. Call it before tracking a new
		/// round of changes so that earlier edits do not carry over.
		/// </summary>
		private void ResetRegistrationBooleans()
		{
            LoopSelectionChanged	= false;
            LoopRowDeleted			= false;
            LoopValueChanged		= false;
            LoopChanged				= false;
		}

		private bool LoopSelectionChanged;
		private bool LoopRowDeleted;
		private bool LoopValueChanged;
		private bool LoopChanged;
		private Panel panelLoopvalue;
		private RadioButton radioSSS;
		private Label label3;
		private RadioButton radioList;
		private RadioButton radioCount;
		private ImageList imageListSmall;
		private Splitter splitter1;
		private Panel panelButtons;
		private Panel panelChangeButtons;
		private Label label5;
		private Panel panelChangeColumnName;
		private Label lblNewColumnName;
		private Panel panel3;
		private Label lblIndex;
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#region Constructor &Destructor
		/// <summary>
		/// Control fields are null until InitializeComponent assigns them, so nothing may touch
		/// them before this call.
		/// </summary>
		public LoopSetup()
		{
			InitializeComponent();
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// The container is released only when disposing is true, which is an explicit Dispose
			// call and not the finalizer. base.Dispose runs in both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region GetLoopValues,DataTable Bulding
		/// <summary>
		/// XmlIgnore makes XmlSerializer skip this property. The getter and setter pass the
		/// reference through as given, with no null check.
		/// </summary>
		[XmlIgnore]
		public FolderTest LoopFolder
		{
			get { return this.loopFolder; }
			set { this.loopFolder = value; }

		}

		/// <summary>
		/// Image indexes 0 to 4, one for each node kind. Each value must stay distinct so the kinds
		/// can be told apart.
		/// </summary>
		private const int FOLDER_IMAGE = 0;
		private const int FOLDER_SELECTED_IMAGE = 1;
		private const int TEST_IMAGE = 2;
		private const int INPUT_PARAMETER_IMAGE = 3;
		private const int OUTPUT_PARAMETER_IMAGE = 4;
		
		#endregion
		/// <summary>
		/// Like the other control fields, these panels and splitters stay null until
		/// InitializeComponent assigns them.
		/// </summary>
		private System.Windows.Forms.Panel LoopSetup_Fill_Panel;
		private System.Windows.Forms.Panel panelSetup;
		private System.Windows.Forms.Panel panelTree;
		private System.Windows.Forms.Panel panelGrid;

		private System.Windows.Forms.Panel panelTwoTree;
		private System.Windows.Forms.Panel panelIndex;
		private System.Windows.Forms.HelpProvider helpProvider;
		private System.Windows.Forms.Splitter splitter2;

    }
}
