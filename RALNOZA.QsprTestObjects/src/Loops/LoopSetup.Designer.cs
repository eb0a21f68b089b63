namespace RALNOZA.QsprTestObjects.Loops
{
	partial class LoopSetup
	{

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LoopSetup));
			this.panelLoopvalue = new System.Windows.Forms.Panel();
			this.btnSelectCountGV = new System.Windows.Forms.Button();
			this.radioSequence = new System.Windows.Forms.RadioButton();
			this.btnGenPermutations = new System.Windows.Forms.Button();
			this.chkListFromFile = new System.Windows.Forms.CheckBox();
			this.groupBoxHoursMinutes = new System.Windows.Forms.GroupBox();
			this.radioButton5 = new System.Windows.Forms.RadioButton();
			this.radioButton4 = new System.Windows.Forms.RadioButton();
			this.radioButton3 = new System.Windows.Forms.RadioButton();
			this.groupBoxFileType = new System.Windows.Forms.GroupBox();
			this.radioButton2 = new System.Windows.Forms.RadioButton();
			this.radioButton1 = new System.Windows.Forms.RadioButton();
			this.chkLoopTimeFromGV = new System.Windows.Forms.CheckBox();
			this.btnSelectTimeGV = new System.Windows.Forms.Button();
			this.chkLoopCountFromGV = new System.Windows.Forms.CheckBox();
			this.chkFileNameFromGV = new System.Windows.Forms.CheckBox();
			this.chkIgnoreIntermediateResults = new System.Windows.Forms.CheckBox();
			this.cmbFileColumnName = new System.Windows.Forms.ComboBox();
			this.lblFileColumnName = new System.Windows.Forms.Label();
			this.lblFileName = new System.Windows.Forms.Label();
			this.btnLoadFile = new System.Windows.Forms.Button();
			this.txtFilename = new System.Windows.Forms.TextBox();
			this.numericUpDownTime = new System.Windows.Forms.NumericUpDown();
			this.radioTime = new System.Windows.Forms.RadioButton();
			this.cmbLoopCount = new System.Windows.Forms.ComboBox();
			this.txtLoopName = new System.Windows.Forms.TextBox();
			this.textList = new System.Windows.Forms.TextBox();
			this.radioCount = new System.Windows.Forms.RadioButton();
			this.radioList = new System.Windows.Forms.RadioButton();
			this.label3 = new System.Windows.Forms.Label();
			this.textSSS = new System.Windows.Forms.TextBox();
			this.btnUpdateList = new System.Windows.Forms.Button();
			this.radioSSS = new System.Windows.Forms.RadioButton();
			this.btnBreakCondition = new System.Windows.Forms.Button();
			this.imageListSmall = new System.Windows.Forms.ImageList(this.components);
			this.panelTwoTree = new System.Windows.Forms.Panel();
			this.treeParam = new System.Windows.Forms.TreeView();
			this.splitter1 = new System.Windows.Forms.Splitter();
			this.treeTest = new System.Windows.Forms.TreeView();
			this.panelButtons = new System.Windows.Forms.Panel();
			this.btnTutorial = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.moveRightToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.moveLeftToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.addRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.insertRowToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deleteColumnToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changeLoopNameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.applyToAllTestsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.pasteLastToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.selectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deselectAllToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.removeLoopSetupToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.panelChangeButtons = new System.Windows.Forms.Panel();
			this.btnLLChange = new System.Windows.Forms.Button();
			this.btnULChange = new System.Windows.Forms.Button();
			this.btnInputChange = new System.Windows.Forms.Button();
			this.label5 = new System.Windows.Forms.Label();
			this.panelChangeColumnName = new System.Windows.Forms.Panel();
			this.chkBoxSuppressWarnings = new System.Windows.Forms.CheckBox();
			this.btnApplyAllTests = new System.Windows.Forms.Button();
			this.ultraButtonEditGV = new System.Windows.Forms.Button();
			this.labelAllTests = new System.Windows.Forms.Label();
			this.pictureBoxBreak = new System.Windows.Forms.PictureBox();
			this.txtColumnName = new System.Windows.Forms.TextBox();
			this.lblNewColumnName = new System.Windows.Forms.Label();
			this.panelIndex = new System.Windows.Forms.Panel();
			this.txt2DArrayIndex = new System.Windows.Forms.TextBox();
			this.cmParamterIndex = new System.Windows.Forms.ComboBox();
			this.lblIndex = new System.Windows.Forms.Label();
			this.panel3 = new System.Windows.Forms.Panel();
			this.labelLoopOptions = new System.Windows.Forms.Label();
			this.panelSetup = new System.Windows.Forms.Panel();
			this.splitter2 = new System.Windows.Forms.Splitter();
			this.panelTree = new System.Windows.Forms.Panel();
			this.LoopSetup_Fill_Panel = new System.Windows.Forms.Panel();
			this.panelGrid = new System.Windows.Forms.Panel();
			this.dataGridLoop = new System.Windows.Forms.DataGridView();
			this.helpProvider = new System.Windows.Forms.HelpProvider();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.panelLoopvalue.SuspendLayout();
			this.groupBoxHoursMinutes.SuspendLayout();
			this.groupBoxFileType.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTime)).BeginInit();
			this.panelTwoTree.SuspendLayout();
			this.panelButtons.SuspendLayout();
			this.contextMenuStrip1.SuspendLayout();
			this.panelChangeButtons.SuspendLayout();
			this.panelChangeColumnName.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxBreak)).BeginInit();
			this.panelIndex.SuspendLayout();
			this.panel3.SuspendLayout();
			this.panelSetup.SuspendLayout();
			this.panelTree.SuspendLayout();
			this.LoopSetup_Fill_Panel.SuspendLayout();
			this.panelGrid.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridLoop)).BeginInit();
			this.SuspendLayout();
			// 
			// panelLoopvalue
			// 
			this.panelLoopvalue.Controls.Add(this.btnSelectCountGV);
			this.panelLoopvalue.Controls.Add(this.radioSequence);
			this.panelLoopvalue.Controls.Add(this.btnGenPermutations);
			this.panelLoopvalue.Controls.Add(this.chkListFromFile);
			this.panelLoopvalue.Controls.Add(this.groupBoxHoursMinutes);
			this.panelLoopvalue.Controls.Add(this.groupBoxFileType);
			this.panelLoopvalue.Controls.Add(this.chkLoopTimeFromGV);
			this.panelLoopvalue.Controls.Add(this.btnSelectTimeGV);
			this.panelLoopvalue.Controls.Add(this.chkLoopCountFromGV);
			this.panelLoopvalue.Controls.Add(this.chkFileNameFromGV);
			this.panelLoopvalue.Controls.Add(this.chkIgnoreIntermediateResults);
			this.panelLoopvalue.Controls.Add(this.cmbFileColumnName);
			this.panelLoopvalue.Controls.Add(this.lblFileColumnName);
			this.panelLoopvalue.Controls.Add(this.lblFileName);
			this.panelLoopvalue.Controls.Add(this.btnLoadFile);
			this.panelLoopvalue.Controls.Add(this.txtFilename);
			this.panelLoopvalue.Controls.Add(this.numericUpDownTime);
			this.panelLoopvalue.Controls.Add(this.radioTime);
			this.panelLoopvalue.Controls.Add(this.cmbLoopCount);
			this.panelLoopvalue.Controls.Add(this.txtLoopName);
			this.panelLoopvalue.Controls.Add(this.textList);
			this.panelLoopvalue.Controls.Add(this.radioCount);
			this.panelLoopvalue.Controls.Add(this.radioList);
			this.panelLoopvalue.Controls.Add(this.label3);
			this.panelLoopvalue.Controls.Add(this.textSSS);
			this.panelLoopvalue.Controls.Add(this.btnUpdateList);
			this.panelLoopvalue.Controls.Add(this.radioSSS);
			this.panelLoopvalue.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelLoopvalue.Location = new System.Drawing.Point(456, 0);
			this.panelLoopvalue.Name = "panelLoopvalue";
			this.panelLoopvalue.Size = new System.Drawing.Size(455, 272);
			this.panelLoopvalue.TabIndex = 1;
			// 
			// btnSelectCountGV
			// 
			this.btnSelectCountGV.Enabled = false;
			this.btnSelectCountGV.Location = new System.Drawing.Point(262, 190);
			this.btnSelectCountGV.Name = "btnSelectCountGV";
			this.btnSelectCountGV.Size = new System.Drawing.Size(21, 23);
			this.btnSelectCountGV.TabIndex = 21;
			this.btnSelectCountGV.Text = "..";
			this.btnSelectCountGV.UseVisualStyleBackColor = true;
			this.btnSelectCountGV.Click += new System.EventHandler(this.btnSelectCountGV_Click);
			// 
			// radioSequence
			// 
			this.radioSequence.ForeColor = System.Drawing.Color.RoyalBlue;
			this.radioSequence.Location = new System.Drawing.Point(17, 169);
			this.radioSequence.Name = "radioSequence";
			this.radioSequence.Size = new System.Drawing.Size(96, 21);
			this.radioSequence.TabIndex = 27;
			this.radioSequence.TabStop = true;
			this.radioSequence.Text = "By Sequence";
			this.radioSequence.CheckedChanged += new System.EventHandler(this.radioSequence_CheckedChanged);
			// 
			// btnGenPermutations
			// 
			this.btnGenPermutations.Enabled = false;
			this.btnGenPermutations.Location = new System.Drawing.Point(128, 165);
			this.btnGenPermutations.Name = "btnGenPermutations";
			this.btnGenPermutations.Size = new System.Drawing.Size(142, 25);
			this.btnGenPermutations.TabIndex = 21;
			this.btnGenPermutations.Text = "Generate Permutations";
			this.toolTip1.SetToolTip(this.btnGenPermutations, "Create a sequence loop by selecting a group of tests from the tree , then press G" +
					"enerate Permutations button");
			this.btnGenPermutations.UseVisualStyleBackColor = true;
			this.btnGenPermutations.Click += new System.EventHandler(this.btnGenPermutations_Click);
			// 
			// chkListFromFile
			// 
			this.chkListFromFile.AutoSize = true;
			this.chkListFromFile.Enabled = false;
			this.chkListFromFile.Location = new System.Drawing.Point(263, 57);
			this.chkListFromFile.Margin = new System.Windows.Forms.Padding(1);
			this.chkListFromFile.Name = "chkListFromFile";
			this.chkListFromFile.Size = new System.Drawing.Size(68, 17);
			this.chkListFromFile.TabIndex = 7;
			this.chkListFromFile.Text = "From File";
			this.chkListFromFile.UseVisualStyleBackColor = true;
			this.chkListFromFile.CheckedChanged += new System.EventHandler(this.chkListFromFile_CheckedChanged);
			// 
			// groupBoxHoursMinutes
			// 
			this.groupBoxHoursMinutes.Controls.Add(this.radioButton5);
			this.groupBoxHoursMinutes.Controls.Add(this.radioButton4);
			this.groupBoxHoursMinutes.Controls.Add(this.radioButton3);
			this.groupBoxHoursMinutes.Enabled = false;
			this.groupBoxHoursMinutes.Location = new System.Drawing.Point(262, 209);
			this.groupBoxHoursMinutes.Name = "groupBoxHoursMinutes";
			this.groupBoxHoursMinutes.Size = new System.Drawing.Size(74, 62);
			this.groupBoxHoursMinutes.TabIndex = 26;
			this.groupBoxHoursMinutes.TabStop = false;
			// 
			// radioButton5
			// 
			this.radioButton5.AutoSize = true;
			this.radioButton5.Location = new System.Drawing.Point(6, 39);
			this.radioButton5.Name = "radioButton5";
			this.radioButton5.Size = new System.Drawing.Size(67, 17);
			this.radioButton5.TabIndex = 2;
			this.radioButton5.TabStop = true;
			this.radioButton5.Text = "Seconds";
			this.radioButton5.UseVisualStyleBackColor = true;
			this.radioButton5.CheckedChanged += new System.EventHandler(this.radioHoursMinutes_ValueChanged);
			// 
			// radioButton4
			// 
			this.radioButton4.AutoSize = true;
			this.radioButton4.Location = new System.Drawing.Point(6, 24);
			this.radioButton4.Name = "radioButton4";
			this.radioButton4.Size = new System.Drawing.Size(62, 17);
			this.radioButton4.TabIndex = 1;
			this.radioButton4.TabStop = true;
			this.radioButton4.Text = "Minutes";
			this.radioButton4.UseVisualStyleBackColor = true;
			this.radioButton4.CheckedChanged += new System.EventHandler(this.radioHoursMinutes_ValueChanged);
			// 
			// radioButton3
			// 
			this.radioButton3.AutoSize = true;
			this.radioButton3.Checked = true;
			this.radioButton3.Location = new System.Drawing.Point(5, 7);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.Size = new System.Drawing.Size(53, 17);
			this.radioButton3.TabIndex = 0;
			this.radioButton3.TabStop = true;
			this.radioButton3.Text = "Hours";
			this.radioButton3.UseVisualStyleBackColor = true;
			this.radioButton3.CheckedChanged += new System.EventHandler(this.radioHoursMinutes_ValueChanged);
			// 
			// groupBoxFileType
			// 
			this.groupBoxFileType.Controls.Add(this.radioButton2);
			this.groupBoxFileType.Controls.Add(this.radioButton1);
			this.groupBoxFileType.Enabled = false;
			this.groupBoxFileType.Location = new System.Drawing.Point(263, 71);
			this.groupBoxFileType.Margin = new System.Windows.Forms.Padding(1);
			this.groupBoxFileType.Name = "groupBoxFileType";
			this.groupBoxFileType.Padding = new System.Windows.Forms.Padding(1);
			this.groupBoxFileType.Size = new System.Drawing.Size(68, 47);
			this.groupBoxFileType.TabIndex = 25;
			this.groupBoxFileType.TabStop = false;
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Checked = true;
			this.radioButton2.Location = new System.Drawing.Point(5, 26);
			this.radioButton2.Margin = new System.Windows.Forms.Padding(1);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size(60, 17);
			this.radioButton2.TabIndex = 26;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = "Comma";
			this.radioButton2.UseVisualStyleBackColor = true;
			this.radioButton2.CheckedChanged += new System.EventHandler(this.radioFileType_ValueChanged);
			// 
			// radioButton1
			// 
			this.radioButton1.AutoSize = true;
			this.radioButton1.Location = new System.Drawing.Point(5, 9);
			this.radioButton1.Margin = new System.Windows.Forms.Padding(1);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size(44, 17);
			this.radioButton1.TabIndex = 0;
			this.radioButton1.Text = "Tab";
			this.radioButton1.UseVisualStyleBackColor = true;
			this.radioButton1.CheckedChanged += new System.EventHandler(this.radioFileType_ValueChanged);
			// 
			// chkLoopTimeFromGV
			// 
			this.chkLoopTimeFromGV.AutoSize = true;
			this.chkLoopTimeFromGV.Enabled = false;
			this.chkLoopTimeFromGV.Location = new System.Drawing.Point(366, 222);
			this.chkLoopTimeFromGV.Name = "chkLoopTimeFromGV";
			this.chkLoopTimeFromGV.Size = new System.Drawing.Size(67, 17);
			this.chkLoopTimeFromGV.TabIndex = 24;
			this.chkLoopTimeFromGV.Text = "From GV";
			this.toolTip1.SetToolTip(this.chkLoopTimeFromGV, "Get loop duration from a global variable.");
			this.chkLoopTimeFromGV.UseVisualStyleBackColor = true;
			this.chkLoopTimeFromGV.CheckedChanged += new System.EventHandler(this.chkLoopTimeFromGV_CheckedChanged);
			// 
			// btnSelectTimeGV
			// 
			this.btnSelectTimeGV.Enabled = false;
			this.btnSelectTimeGV.Location = new System.Drawing.Point(339, 218);
			this.btnSelectTimeGV.Name = "btnSelectTimeGV";
			this.btnSelectTimeGV.Size = new System.Drawing.Size(21, 23);
			this.btnSelectTimeGV.TabIndex = 23;
			this.btnSelectTimeGV.Text = "..";
			this.btnSelectTimeGV.UseVisualStyleBackColor = true;
			this.btnSelectTimeGV.Click += new System.EventHandler(this.btnSelectTimeGV_Click);
			// 
			// chkLoopCountFromGV
			// 
			this.chkLoopCountFromGV.AutoSize = true;
			this.chkLoopCountFromGV.Enabled = false;
			this.chkLoopCountFromGV.Location = new System.Drawing.Point(289, 194);
			this.chkLoopCountFromGV.Name = "chkLoopCountFromGV";
			this.chkLoopCountFromGV.Size = new System.Drawing.Size(67, 17);
			this.chkLoopCountFromGV.TabIndex = 22;
			this.chkLoopCountFromGV.Text = "From GV";
			this.toolTip1.SetToolTip(this.chkLoopCountFromGV, "Get loop count from a global variable.");
			this.chkLoopCountFromGV.UseVisualStyleBackColor = true;
			this.chkLoopCountFromGV.CheckedChanged += new System.EventHandler(this.chkLoopCountFromGV_CheckedChanged);
			// 
			// chkFileNameFromGV
			// 
			this.chkFileNameFromGV.AutoSize = true;
			this.chkFileNameFromGV.Enabled = false;
			this.chkFileNameFromGV.Location = new System.Drawing.Point(288, 121);
			this.chkFileNameFromGV.Margin = new System.Windows.Forms.Padding(1);
			this.chkFileNameFromGV.Name = "chkFileNameFromGV";
			this.chkFileNameFromGV.Size = new System.Drawing.Size(67, 17);
			this.chkFileNameFromGV.TabIndex = 20;
			this.chkFileNameFromGV.Text = "From GV";
			this.toolTip1.SetToolTip(this.chkFileNameFromGV, "Get Filename from a global variable.");
			this.chkFileNameFromGV.UseVisualStyleBackColor = true;
			this.chkFileNameFromGV.CheckedChanged += new System.EventHandler(this.chkFileNameFromGV_CheckedChanged);
			// 
			// chkIgnoreIntermediateResults
			// 
			this.chkIgnoreIntermediateResults.AutoSize = true;
			this.chkIgnoreIntermediateResults.Location = new System.Drawing.Point(17, 239);
			this.chkIgnoreIntermediateResults.Name = "chkIgnoreIntermediateResults";
			this.chkIgnoreIntermediateResults.Size = new System.Drawing.Size(155, 17);
			this.chkIgnoreIntermediateResults.TabIndex = 19;
			this.chkIgnoreIntermediateResults.Text = "Ignore Intermediate Results";
			this.chkIgnoreIntermediateResults.UseVisualStyleBackColor = true;
			this.chkIgnoreIntermediateResults.Visible = false;
			this.chkIgnoreIntermediateResults.CheckedChanged += new System.EventHandler(this.chkIgnoreIntermediateResults_CheckedChanged);
			// 
			// cmbFileColumnName
			// 
			this.cmbFileColumnName.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbFileColumnName.Enabled = false;
			this.cmbFileColumnName.Location = new System.Drawing.Point(128, 141);
			this.cmbFileColumnName.Name = "cmbFileColumnName";
			this.cmbFileColumnName.Size = new System.Drawing.Size(128, 21);
			this.cmbFileColumnName.TabIndex = 13;
			this.cmbFileColumnName.DropDown += new System.EventHandler(this.cmbFileColumnName_DropDown);
			this.cmbFileColumnName.SelectedIndexChanged += new System.EventHandler(this.cmbFileColumnName_SelectedIndexChanged);
			this.cmbFileColumnName.TextChanged += new System.EventHandler(this.cmbFileColumnName_TextChanged);
			// 
			// lblFileColumnName
			// 
			this.lblFileColumnName.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lblFileColumnName.Location = new System.Drawing.Point(14, 145);
			this.lblFileColumnName.Name = "lblFileColumnName";
			this.lblFileColumnName.Size = new System.Drawing.Size(80, 16);
			this.lblFileColumnName.TabIndex = 12;
			this.lblFileColumnName.Text = "Column Name";
			// 
			// lblFileName
			// 
			this.lblFileName.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lblFileName.Location = new System.Drawing.Point(14, 118);
			this.lblFileName.Name = "lblFileName";
			this.lblFileName.Size = new System.Drawing.Size(80, 16);
			this.lblFileName.TabIndex = 9;
			this.lblFileName.Text = "File Name";
			// 
			// btnLoadFile
			// 
			this.btnLoadFile.Enabled = false;
			this.btnLoadFile.Location = new System.Drawing.Point(262, 117);
			this.btnLoadFile.Margin = new System.Windows.Forms.Padding(1);
			this.btnLoadFile.Name = "btnLoadFile";
			this.btnLoadFile.Size = new System.Drawing.Size(21, 23);
			this.btnLoadFile.TabIndex = 11;
			this.btnLoadFile.Text = "..";
			this.btnLoadFile.UseVisualStyleBackColor = true;
			this.btnLoadFile.Click += new System.EventHandler(this.btnLoadFile_Click);
			// 
			// txtFilename
			// 
			this.txtFilename.Enabled = false;
			this.txtFilename.Location = new System.Drawing.Point(128, 118);
			this.txtFilename.Margin = new System.Windows.Forms.Padding(1);
			this.txtFilename.Name = "txtFilename";
			this.txtFilename.Size = new System.Drawing.Size(128, 20);
			this.txtFilename.TabIndex = 10;
			this.txtFilename.MouseDown += new System.Windows.Forms.MouseEventHandler(this.txtFilename_MouseDown);
			// 
			// numericUpDownTime
			// 
			this.numericUpDownTime.Enabled = false;
			this.numericUpDownTime.Location = new System.Drawing.Point(129, 218);
			this.numericUpDownTime.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.numericUpDownTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownTime.Name = "numericUpDownTime";
			this.numericUpDownTime.Size = new System.Drawing.Size(127, 20);
			this.numericUpDownTime.TabIndex = 17;
			this.numericUpDownTime.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownTime.ValueChanged += new System.EventHandler(this.numericUpDownTime_ValueChanged);
			// 
			// radioTime
			// 
			this.radioTime.ForeColor = System.Drawing.Color.RoyalBlue;
			this.radioTime.Location = new System.Drawing.Point(17, 217);
			this.radioTime.Name = "radioTime";
			this.radioTime.Size = new System.Drawing.Size(96, 21);
			this.radioTime.TabIndex = 16;
			this.radioTime.TabStop = true;
			this.radioTime.Text = "By Time";
			this.radioTime.CheckedChanged += new System.EventHandler(this.radioTime_CheckedChanged);
			this.radioTime.MouseDown += new System.Windows.Forms.MouseEventHandler(this.radioTime_MouseDown);
			// 
			// cmbLoopCount
			// 
			this.cmbLoopCount.Enabled = false;
			this.cmbLoopCount.FormattingEnabled = true;
			this.cmbLoopCount.Items.AddRange(new object[] {
            LOOP_FOREVER});
			this.cmbLoopCount.Location = new System.Drawing.Point(128, 193);
			this.cmbLoopCount.Name = "cmbLoopCount";
			this.cmbLoopCount.Size = new System.Drawing.Size(128, 21);
			this.cmbLoopCount.TabIndex = 15;
			this.cmbLoopCount.SelectedIndexChanged += new System.EventHandler(this.cmbLoopCount_SelectedIndexChanged);
			this.cmbLoopCount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.cmbLoopCount_KeyDown);
			// 
			// txtLoopName
			// 
			this.txtLoopName.Location = new System.Drawing.Point(128, 4);
			this.txtLoopName.Name = "txtLoopName";
			this.txtLoopName.Size = new System.Drawing.Size(208, 20);
			this.txtLoopName.TabIndex = 1;
			this.txtLoopName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtLoopName_KeyDown);
			// 
			// textList
			// 
			this.textList.Enabled = false;
			this.textList.HideSelection = false;
			this.textList.Location = new System.Drawing.Point(128, 58);
			this.textList.Multiline = true;
			this.textList.Name = "textList";
			this.textList.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.textList.Size = new System.Drawing.Size(128, 49);
			this.textList.TabIndex = 6;
			this.textList.Text = "Comma Delimited Value";
			this.textList.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textList_KeyDown);
			// 
			// radioCount
			// 
			this.radioCount.ForeColor = System.Drawing.Color.RoyalBlue;
			this.radioCount.Location = new System.Drawing.Point(17, 193);
			this.radioCount.Name = "radioCount";
			this.radioCount.Size = new System.Drawing.Size(96, 21);
			this.radioCount.TabIndex = 14;
			this.radioCount.TabStop = true;
			this.radioCount.Text = "By Count";
			this.radioCount.CheckedChanged += new System.EventHandler(this.radioCount_CheckedChanged);
			this.radioCount.MouseDown += new System.Windows.Forms.MouseEventHandler(this.radioCount_MouseDown);
			// 
			// radioList
			// 
			this.radioList.ForeColor = System.Drawing.Color.RoyalBlue;
			this.radioList.Location = new System.Drawing.Point(17, 59);
			this.radioList.Name = "radioList";
			this.radioList.Size = new System.Drawing.Size(48, 21);
			this.radioList.TabIndex = 5;
			this.radioList.TabStop = true;
			this.radioList.Text = "List";
			this.radioList.CheckedChanged += new System.EventHandler(this.radioList_CheckedChanged);
			this.radioList.MouseDown += new System.Windows.Forms.MouseEventHandler(this.radioList_MouseDown);
			// 
			// label3
			// 
			this.label3.ForeColor = System.Drawing.Color.RoyalBlue;
			this.label3.Location = new System.Drawing.Point(14, 4);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(80, 16);
			this.label3.TabIndex = 0;
			this.label3.Text = "Loop Name";
			// 
			// textSSS
			// 
			this.textSSS.Enabled = false;
			this.textSSS.Location = new System.Drawing.Point(128, 28);
			this.textSSS.Name = "textSSS";
			this.textSSS.Size = new System.Drawing.Size(128, 20);
			this.textSSS.TabIndex = 3;
			this.textSSS.Text = "Comma Delimited Value";
			this.textSSS.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textSSS_KeyDown);
			// 
			// btnUpdateList
			// 
			this.btnUpdateList.Enabled = false;
			this.btnUpdateList.Location = new System.Drawing.Point(259, 28);
			this.btnUpdateList.Name = "btnUpdateList";
			this.btnUpdateList.Size = new System.Drawing.Size(73, 23);
			this.btnUpdateList.TabIndex = 4;
			this.btnUpdateList.Text = "Add To List";
			this.btnUpdateList.UseVisualStyleBackColor = true;
			this.btnUpdateList.Click += new System.EventHandler(this.btnUpdateList_Click);
			// 
			// radioSSS
			// 
			this.radioSSS.ForeColor = System.Drawing.Color.RoyalBlue;
			this.radioSSS.Location = new System.Drawing.Point(17, 28);
			this.radioSSS.Name = "radioSSS";
			this.radioSSS.Size = new System.Drawing.Size(112, 21);
			this.radioSSS.TabIndex = 2;
			this.radioSSS.TabStop = true;
			this.radioSSS.Text = "Start, Stop, Step";
			this.radioSSS.CheckedChanged += new System.EventHandler(this.radioSSS_CheckedChanged);
			this.radioSSS.MouseDown += new System.Windows.Forms.MouseEventHandler(this.radioSSS_MouseDown);
			// 
			// btnBreakCondition
			// 
			this.btnBreakCondition.Location = new System.Drawing.Point(202, 95);
			this.btnBreakCondition.Name = "btnBreakCondition";
			this.btnBreakCondition.Size = new System.Drawing.Size(154, 23);
			this.btnBreakCondition.TabIndex = 9;
			this.btnBreakCondition.Text = "Loop Break Condition";
			this.btnBreakCondition.UseVisualStyleBackColor = true;
			this.btnBreakCondition.Click += new System.EventHandler(this.btnBreakCondition_Click);
			// 
			// imageListSmall
			// 
			this.imageListSmall.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListSmall.ImageStream")));
			this.imageListSmall.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListSmall.Images.SetKeyName(0, "folder-closed.png");
			this.imageListSmall.Images.SetKeyName(1, "folder-open.png");
			this.imageListSmall.Images.SetKeyName(2, "test.png");
			this.imageListSmall.Images.SetKeyName(3, "");
			this.imageListSmall.Images.SetKeyName(4, "");
			// 
			// panelTwoTree
			// 
			this.panelTwoTree.Controls.Add(this.treeParam);
			this.panelTwoTree.Controls.Add(this.splitter1);
			this.panelTwoTree.Controls.Add(this.treeTest);
			this.panelTwoTree.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelTwoTree.Location = new System.Drawing.Point(2, 2);
			this.panelTwoTree.Name = "panelTwoTree";
			this.panelTwoTree.Size = new System.Drawing.Size(452, 268);
			this.panelTwoTree.TabIndex = 6;
			// 
			// treeParam
			// 
			this.treeParam.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeParam.HideSelection = false;
			this.treeParam.ImageIndex = 4;
			this.treeParam.ImageList = this.imageListSmall;
			this.treeParam.Location = new System.Drawing.Point(234, 0);
			this.treeParam.Name = "treeParam";
			this.treeParam.SelectedImageIndex = 4;
			this.treeParam.Size = new System.Drawing.Size(218, 268);
			this.treeParam.TabIndex = 1;
			this.treeParam.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeCollapse);
			this.treeParam.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeExpand);
			this.treeParam.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeParam_AfterSelect);
			this.treeParam.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeParam_MouseDown);
			// 
			// splitter1
			// 
			this.splitter1.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.splitter1.Location = new System.Drawing.Point(232, 0);
			this.splitter1.Name = "splitter1";
			this.splitter1.Size = new System.Drawing.Size(2, 268);
			this.splitter1.TabIndex = 6;
			this.splitter1.TabStop = false;
			// 
			// treeTest
			// 
			this.treeTest.Dock = System.Windows.Forms.DockStyle.Left;
			this.treeTest.HideSelection = false;
			this.treeTest.ImageIndex = 4;
			this.treeTest.ImageList = this.imageListSmall;
			this.treeTest.Location = new System.Drawing.Point(0, 0);
			this.treeTest.Name = "treeTest";
			this.treeTest.SelectedImageIndex = 4;
			this.treeTest.Size = new System.Drawing.Size(232, 268);
			this.treeTest.TabIndex = 0;
			this.treeTest.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeTest_BeforeCheck);
			this.treeTest.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeTest_AfterCheck);
			this.treeTest.BeforeCollapse += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeCollapse);
			this.treeTest.BeforeExpand += new System.Windows.Forms.TreeViewCancelEventHandler(this.tree_BeforeExpand);
			this.treeTest.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeTest_BeforeSelect);
			this.treeTest.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeTest_AfterSelect);
			this.treeTest.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeTest_KeyDown);
			this.treeTest.KeyUp += new System.Windows.Forms.KeyEventHandler(this.treeTest_KeyUp);
			this.treeTest.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeTest_MouseDown);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.btnTutorial);
			this.panelButtons.Controls.Add(this.btnRemove);
			this.panelButtons.Controls.Add(this.btnCancel);
			this.panelButtons.Controls.Add(this.btnOK);
			this.panelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelButtons.Location = new System.Drawing.Point(0, 580);
			this.panelButtons.Name = "panelButtons";
			this.panelButtons.Size = new System.Drawing.Size(911, 40);
			this.panelButtons.TabIndex = 0;
			// 
			// btnTutorial
			// 
			this.btnTutorial.Location = new System.Drawing.Point(651, 8);
			this.btnTutorial.Name = "btnTutorial";
			this.btnTutorial.Size = new System.Drawing.Size(128, 23);
			this.btnTutorial.TabIndex = 3;
			this.btnTutorial.Text = "Tutorial";
			this.btnTutorial.Visible = false;
			this.btnTutorial.Click += new System.EventHandler(this.btnTutorial_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(498, 8);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(128, 23);
			this.btnRemove.TabIndex = 2;
			this.btnRemove.Text = "&Remove Loop Setup";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(345, 8);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(128, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.Location = new System.Drawing.Point(192, 8);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(128, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&Ok";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.moveRightToolStripMenuItem,
            this.moveLeftToolStripMenuItem,
            this.toolStripSeparator1,
            this.addRowToolStripMenuItem,
            this.deleteRowToolStripMenuItem,
            this.insertRowToolStripMenuItem,
            this.deleteColumnToolStripMenuItem,
            this.changeLoopNameToolStripMenuItem,
            this.applyToAllTestsToolStripMenuItem,
            this.cutToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.pasteToolStripMenuItem,
            this.pasteLastToolStripMenuItem,
            this.selectionToolStripMenuItem,
            this.removeLoopSetupToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(181, 318);
			this.contextMenuStrip1.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
			// 
			// moveRightToolStripMenuItem
			// 
			this.moveRightToolStripMenuItem.Name = "moveRightToolStripMenuItem";
			this.moveRightToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.moveRightToolStripMenuItem.Text = "Move Right";
			this.moveRightToolStripMenuItem.Click += new System.EventHandler(this.moveToToolStripMenuItem_Click);
			// 
			// moveLeftToolStripMenuItem
			// 
			this.moveLeftToolStripMenuItem.Name = "moveLeftToolStripMenuItem";
			this.moveLeftToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.moveLeftToolStripMenuItem.Text = "Move Left";
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
			this.toolStripSeparator1.Size = new System.Drawing.Size(177, 6);
			// 
			// addRowToolStripMenuItem
			// 
			this.addRowToolStripMenuItem.Name = "addRowToolStripMenuItem";
			this.addRowToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.addRowToolStripMenuItem.Text = "Add Row";
			// 
			// deleteRowToolStripMenuItem
			// 
			this.deleteRowToolStripMenuItem.Name = "deleteRowToolStripMenuItem";
			this.deleteRowToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.deleteRowToolStripMenuItem.Text = "Delete Row";
			// 
			// insertRowToolStripMenuItem
			// 
			this.insertRowToolStripMenuItem.Name = "insertRowToolStripMenuItem";
			this.insertRowToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.insertRowToolStripMenuItem.Text = "Insert Row";
			// 
			// deleteColumnToolStripMenuItem
			// 
			this.deleteColumnToolStripMenuItem.Name = "deleteColumnToolStripMenuItem";
			this.deleteColumnToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.deleteColumnToolStripMenuItem.Text = "Delete Column";
			// 
			// changeLoopNameToolStripMenuItem
			// 
			this.changeLoopNameToolStripMenuItem.Name = "changeLoopNameToolStripMenuItem";
			this.changeLoopNameToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.changeLoopNameToolStripMenuItem.Text = "Change Loop Name";
			// 
			// applyToAllTestsToolStripMenuItem
			// 
			this.applyToAllTestsToolStripMenuItem.Name = "applyToAllTestsToolStripMenuItem";
			this.applyToAllTestsToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.applyToAllTestsToolStripMenuItem.Text = "Apply For All Tests";
			// 
			// cutToolStripMenuItem
			// 
			this.cutToolStripMenuItem.Name = "cutToolStripMenuItem";
			this.cutToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.cutToolStripMenuItem.Text = "Cut";
			// 
			// copyToolStripMenuItem
			// 
			this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
			this.copyToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.copyToolStripMenuItem.Text = "Copy";
			// 
			// pasteToolStripMenuItem
			// 
			this.pasteToolStripMenuItem.Name = "pasteToolStripMenuItem";
			this.pasteToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.pasteToolStripMenuItem.Text = "Paste";
			// 
			// pasteLastToolStripMenuItem
			// 
			this.pasteLastToolStripMenuItem.Name = "pasteLastToolStripMenuItem";
			this.pasteLastToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.pasteLastToolStripMenuItem.Text = "Paste Last";
			// 
			// selectionToolStripMenuItem
			// 
			this.selectionToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.selectAllToolStripMenuItem,
            this.deselectAllToolStripMenuItem});
			this.selectionToolStripMenuItem.Name = "selectionToolStripMenuItem";
			this.selectionToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.selectionToolStripMenuItem.Text = SELECTION;
			this.selectionToolStripMenuItem.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip1_ItemClicked);
			// 
			// selectAllToolStripMenuItem
			// 
			this.selectAllToolStripMenuItem.Name = "selectAllToolStripMenuItem";
			this.selectAllToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.selectAllToolStripMenuItem.Text = "Select All";
			// 
			// deselectAllToolStripMenuItem
			// 
			this.deselectAllToolStripMenuItem.Name = "deselectAllToolStripMenuItem";
			this.deselectAllToolStripMenuItem.Size = new System.Drawing.Size(135, 22);
			this.deselectAllToolStripMenuItem.Text = "Deselect All";
			// 
			// removeLoopSetupToolStripMenuItem
			// 
			this.removeLoopSetupToolStripMenuItem.Name = "removeLoopSetupToolStripMenuItem";
			this.removeLoopSetupToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.removeLoopSetupToolStripMenuItem.Text = "Remove Loop Setup";
			// 
			// panelChangeButtons
			// 
			this.panelChangeButtons.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.panelChangeButtons.Controls.Add(this.btnLLChange);
			this.panelChangeButtons.Controls.Add(this.btnULChange);
			this.panelChangeButtons.Controls.Add(this.btnInputChange);
			this.panelChangeButtons.Controls.Add(this.label5);
			this.panelChangeButtons.Location = new System.Drawing.Point(495, 1);
			this.panelChangeButtons.Name = "panelChangeButtons";
			this.panelChangeButtons.Size = new System.Drawing.Size(316, 87);
			this.panelChangeButtons.TabIndex = 0;
			// 
			// btnLLChange
			// 
			this.btnLLChange.Location = new System.Drawing.Point(119, 32);
			this.btnLLChange.Name = "btnLLChange";
			this.btnLLChange.Size = new System.Drawing.Size(75, 23);
			this.btnLLChange.TabIndex = 2;
			this.btnLLChange.Text = "LL";
			this.btnLLChange.UseVisualStyleBackColor = true;
			this.btnLLChange.Click += new System.EventHandler(this.btnAddCol_Click);
			// 
			// btnULChange
			// 
			this.btnULChange.Location = new System.Drawing.Point(211, 32);
			this.btnULChange.Name = "btnULChange";
			this.btnULChange.Size = new System.Drawing.Size(75, 23);
			this.btnULChange.TabIndex = 1;
			this.btnULChange.Text = "UL";
			this.btnULChange.UseVisualStyleBackColor = true;
			this.btnULChange.Click += new System.EventHandler(this.btnAddCol_Click);
			// 
			// btnInputChange
			// 
			this.btnInputChange.Location = new System.Drawing.Point(27, 32);
			this.btnInputChange.Name = "btnInputChange";
			this.btnInputChange.Size = new System.Drawing.Size(75, 23);
			this.btnInputChange.TabIndex = 0;
			this.btnInputChange.Text = "INPUT";
			this.btnInputChange.UseVisualStyleBackColor = true;
			this.btnInputChange.Click += new System.EventHandler(this.btnAddCol_Click);
			// 
			// label5
			// 
			this.label5.ForeColor = System.Drawing.Color.RoyalBlue;
			this.label5.Location = new System.Drawing.Point(4, 8);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(144, 16);
			this.label5.TabIndex = 3;
			this.label5.Text = "Use the Value as";
			// 
			// panelChangeColumnName
			// 
			this.panelChangeColumnName.Controls.Add(this.chkBoxSuppressWarnings);
			this.panelChangeColumnName.Controls.Add(this.btnApplyAllTests);
			this.panelChangeColumnName.Controls.Add(this.ultraButtonEditGV);
			this.panelChangeColumnName.Controls.Add(this.labelAllTests);
			this.panelChangeColumnName.Controls.Add(this.pictureBoxBreak);
			this.panelChangeColumnName.Controls.Add(this.btnBreakCondition);
			this.panelChangeColumnName.Controls.Add(this.txtColumnName);
			this.panelChangeColumnName.Controls.Add(this.lblNewColumnName);
			this.panelChangeColumnName.Controls.Add(this.panelIndex);
			this.panelChangeColumnName.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelChangeColumnName.Location = new System.Drawing.Point(0, 0);
			this.panelChangeColumnName.Name = "panelChangeColumnName";
			this.panelChangeColumnName.Size = new System.Drawing.Size(496, 136);
			this.panelChangeColumnName.TabIndex = 14;
			// 
			// chkBoxSuppressWarnings
			// 
			this.chkBoxSuppressWarnings.AutoSize = true;
			this.chkBoxSuppressWarnings.Location = new System.Drawing.Point(3, 7);
			this.chkBoxSuppressWarnings.Name = "chkBoxSuppressWarnings";
			this.chkBoxSuppressWarnings.Size = new System.Drawing.Size(214, 17);
			this.chkBoxSuppressWarnings.TabIndex = 20;
			this.chkBoxSuppressWarnings.Text = "Suppress warnings when tree is opened";
			this.chkBoxSuppressWarnings.UseVisualStyleBackColor = true;
			this.chkBoxSuppressWarnings.CheckedChanged += new System.EventHandler(this.chkBoxSuppressWarnings_CheckedChanged);
			// 
			// btnApplyAllTests
			// 
			this.btnApplyAllTests.Enabled = false;
			this.btnApplyAllTests.Location = new System.Drawing.Point(363, 95);
			this.btnApplyAllTests.Name = "btnApplyAllTests";
			this.btnApplyAllTests.Size = new System.Drawing.Size(128, 23);
			this.btnApplyAllTests.TabIndex = 4;
			this.btnApplyAllTests.Text = "&Apply For All Tests";
			this.toolTip1.SetToolTip(this.btnApplyAllTests, "Apply the loop conditions to all tests under the folder");
			this.btnApplyAllTests.UseVisualStyleBackColor = true;
			this.btnApplyAllTests.Click += new System.EventHandler(this.btnApplyAllTests_Click);
			// 
			// ultraButtonEditGV
			// 
			this.ultraButtonEditGV.Location = new System.Drawing.Point(254, 3);
			this.ultraButtonEditGV.Name = "ultraButtonEditGV";
			this.ultraButtonEditGV.Size = new System.Drawing.Size(154, 23);
			this.ultraButtonEditGV.TabIndex = 19;
			this.ultraButtonEditGV.Text = "Edit Global Variables";
			this.ultraButtonEditGV.UseVisualStyleBackColor = true;
			this.ultraButtonEditGV.Click += new System.EventHandler(this.ultraButtonEditGV_Click);
			// 
			// labelAllTests
			// 
			this.labelAllTests.Location = new System.Drawing.Point(6, 30);
			this.labelAllTests.Name = "labelAllTests";
			this.labelAllTests.Size = new System.Drawing.Size(485, 21);
			this.labelAllTests.TabIndex = 16;
			this.labelAllTests.Text = "ALLTEST";
			this.labelAllTests.Visible = false;
			// 
			// pictureBoxBreak
			// 
			this.pictureBoxBreak.Image = ((System.Drawing.Image)(resources.GetObject("pictureBoxBreak.Image")));
			this.pictureBoxBreak.Location = new System.Drawing.Point(185, 95);
			this.pictureBoxBreak.Name = "pictureBoxBreak";
			this.pictureBoxBreak.Size = new System.Drawing.Size(18, 21);
			this.pictureBoxBreak.TabIndex = 18;
			this.pictureBoxBreak.TabStop = false;
			this.pictureBoxBreak.Visible = false;
			// 
			// txtColumnName
			// 
			this.txtColumnName.Location = new System.Drawing.Point(2, 92);
			this.txtColumnName.Name = "txtColumnName";
			this.txtColumnName.Size = new System.Drawing.Size(177, 20);
			this.txtColumnName.TabIndex = 0;
			this.txtColumnName.Visible = false;
			this.txtColumnName.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtColumnName_KeyDown);
			this.txtColumnName.Leave += new System.EventHandler(this.txtColumnName_Leave);
			// 
			// lblNewColumnName
			// 
			this.lblNewColumnName.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lblNewColumnName.Location = new System.Drawing.Point(8, 68);
			this.lblNewColumnName.Name = "lblNewColumnName";
			this.lblNewColumnName.Size = new System.Drawing.Size(144, 16);
			this.lblNewColumnName.TabIndex = 4;
			this.lblNewColumnName.Text = "Update Column Name";
			this.lblNewColumnName.Visible = false;
			// 
			// panelIndex
			// 
			this.panelIndex.Controls.Add(this.txt2DArrayIndex);
			this.panelIndex.Controls.Add(this.cmParamterIndex);
			this.panelIndex.Controls.Add(this.lblIndex);
			this.panelIndex.Location = new System.Drawing.Point(240, 56);
			this.panelIndex.Name = "panelIndex";
			this.panelIndex.Size = new System.Drawing.Size(208, 32);
			this.panelIndex.TabIndex = 17;
			// 
			// txt2DArrayIndex
			// 
			this.txt2DArrayIndex.Location = new System.Drawing.Point(109, 6);
			this.txt2DArrayIndex.Name = "txt2DArrayIndex";
			this.txt2DArrayIndex.Size = new System.Drawing.Size(59, 20);
			this.txt2DArrayIndex.TabIndex = 17;
			this.txt2DArrayIndex.Text = "0,0";
			this.toolTip1.SetToolTip(this.txt2DArrayIndex, "Index starts from 0.");
			this.txt2DArrayIndex.Visible = false;
			// 
			// cmParamterIndex
			// 
			this.cmParamterIndex.Location = new System.Drawing.Point(38, 6);
			this.cmParamterIndex.Name = "cmParamterIndex";
			this.cmParamterIndex.Size = new System.Drawing.Size(65, 21);
			this.cmParamterIndex.TabIndex = 15;
			this.cmParamterIndex.Visible = false;
			// 
			// lblIndex
			// 
			this.lblIndex.ForeColor = System.Drawing.Color.RoyalBlue;
			this.lblIndex.Location = new System.Drawing.Point(4, 8);
			this.lblIndex.Name = "lblIndex";
			this.lblIndex.Size = new System.Drawing.Size(38, 16);
			this.lblIndex.TabIndex = 16;
			this.lblIndex.Text = "Index";
			this.lblIndex.Visible = false;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.labelLoopOptions);
			this.panel3.Controls.Add(this.panelChangeButtons);
			this.panel3.Controls.Add(this.panelChangeColumnName);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(0, 0);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(911, 136);
			this.panel3.TabIndex = 15;
			// 
			// labelLoopOptions
			// 
			this.labelLoopOptions.AutoSize = true;
			this.labelLoopOptions.Location = new System.Drawing.Point(497, 114);
			this.labelLoopOptions.Name = "labelLoopOptions";
			this.labelLoopOptions.Size = new System.Drawing.Size(309, 13);
			this.labelLoopOptions.TabIndex = 15;
			this.labelLoopOptions.Text = "For more options on loop conditions, right click the column name";
			// 
			// panelSetup
			// 
			this.panelSetup.AutoScroll = true;
			this.panelSetup.Controls.Add(this.splitter2);
			this.panelSetup.Controls.Add(this.panelLoopvalue);
			this.panelSetup.Controls.Add(this.panelTree);
			this.panelSetup.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelSetup.Location = new System.Drawing.Point(0, 0);
			this.panelSetup.Name = "panelSetup";
			this.panelSetup.Size = new System.Drawing.Size(911, 272);
			this.panelSetup.TabIndex = 16;
			// 
			// splitter2
			// 
			this.splitter2.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.splitter2.Location = new System.Drawing.Point(456, 0);
			this.splitter2.Name = "splitter2";
			this.splitter2.Size = new System.Drawing.Size(2, 272);
			this.splitter2.TabIndex = 1;
			this.splitter2.TabStop = false;
			// 
			// panelTree
			// 
			this.panelTree.Controls.Add(this.panelTwoTree);
			this.panelTree.Dock = System.Windows.Forms.DockStyle.Left;
			this.panelTree.Location = new System.Drawing.Point(0, 0);
			this.panelTree.Name = "panelTree";
			this.panelTree.Padding = new System.Windows.Forms.Padding(2);
			this.panelTree.Size = new System.Drawing.Size(456, 272);
			this.panelTree.TabIndex = 0;
			// 
			// LoopSetup_Fill_Panel
			// 
			this.LoopSetup_Fill_Panel.AutoScroll = true;
			this.LoopSetup_Fill_Panel.Controls.Add(this.panelGrid);
			this.LoopSetup_Fill_Panel.Controls.Add(this.panelSetup);
			this.LoopSetup_Fill_Panel.Cursor = System.Windows.Forms.Cursors.Default;
			this.LoopSetup_Fill_Panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.LoopSetup_Fill_Panel.Location = new System.Drawing.Point(0, 0);
			this.LoopSetup_Fill_Panel.Name = "LoopSetup_Fill_Panel";
			this.LoopSetup_Fill_Panel.Size = new System.Drawing.Size(911, 580);
			this.LoopSetup_Fill_Panel.TabIndex = 0;
			// 
			// panelGrid
			// 
			this.panelGrid.Controls.Add(this.dataGridLoop);
			this.panelGrid.Controls.Add(this.panel3);
			this.panelGrid.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panelGrid.Location = new System.Drawing.Point(0, 272);
			this.panelGrid.Name = "panelGrid";
			this.panelGrid.Size = new System.Drawing.Size(911, 308);
			this.panelGrid.TabIndex = 17;
			// 
			// dataGridLoop
			// 
			this.dataGridLoop.AllowUserToAddRows = false;
			this.dataGridLoop.AllowUserToDeleteRows = false;
			this.dataGridLoop.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridLoop.ContextMenuStrip = this.contextMenuStrip1;
			this.dataGridLoop.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dataGridLoop.Location = new System.Drawing.Point(0, 136);
			this.dataGridLoop.Name = "dataGridLoop";
			this.dataGridLoop.Size = new System.Drawing.Size(911, 172);
			this.dataGridLoop.TabIndex = 16;
			this.dataGridLoop.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridLoop_CellBeginEdit);
			this.dataGridLoop.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridLoop_CellClick);
			this.dataGridLoop.ColumnAdded += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridLoop_ColumnAdded);
			this.dataGridLoop.ColumnHeaderMouseClick += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridLoop_ColumnHeaderMouseClick);
			this.dataGridLoop.CurrentCellChanged += new System.EventHandler(this.dataGridLoop_CurrentCellChanged);
			this.dataGridLoop.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridLoop_CurrentCellDirtyStateChanged);
			this.dataGridLoop.DataError += new System.Windows.Forms.DataGridViewDataErrorEventHandler(this.dataGridLoop_DataError);
			this.dataGridLoop.RowsAdded += new System.Windows.Forms.DataGridViewRowsAddedEventHandler(this.dataGridLoop_RowsAdded);
			this.dataGridLoop.MouseDown += new System.Windows.Forms.MouseEventHandler(this.dataGridLoop_MouseDown);
			this.dataGridLoop.MouseUp += new System.Windows.Forms.MouseEventHandler(this.dataGridLoop_MouseUp);
			// 
			// helpProvider
			// 
			this.helpProvider.HelpNamespace = "\\\\helpserver.example\\QTMWeb\\Documents\\QSPRUsersManual.pdf";
			//
			// LoopSetup
			//
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.AutoScroll = true;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.BackColor = System.Drawing.SystemColors.ControlLightLight;
			this.ClientSize = new System.Drawing.Size(911, 620);
			this.Controls.Add(this.LoopSetup_Fill_Panel);
			this.Controls.Add(this.panelButtons);
			this.helpProvider.SetHelpKeyword(this, "Loops");
			this.helpProvider.SetHelpNavigator(this, System.Windows.Forms.HelpNavigator.Index);
			this.helpProvider.SetShowHelp(this, true);
			this.MinimumSize = new System.Drawing.Size(840, 600);
			this.Name = "LoopSetup";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "LoopSetup";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.LoopSetup_FormClosing);
			this.Load += new System.EventHandler(this.LoopSetup_Load);
			this.Shown += new System.EventHandler(this.LoopSetup_Shown);
			this.panelLoopvalue.ResumeLayout(false);
			this.panelLoopvalue.PerformLayout();
			this.groupBoxHoursMinutes.ResumeLayout(false);
			this.groupBoxHoursMinutes.PerformLayout();
			this.groupBoxFileType.ResumeLayout(false);
			this.groupBoxFileType.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numericUpDownTime)).EndInit();
			this.panelTwoTree.ResumeLayout(false);
			this.panelButtons.ResumeLayout(false);
			this.contextMenuStrip1.ResumeLayout(false);
			this.panelChangeButtons.ResumeLayout(false);
			this.panelChangeColumnName.ResumeLayout(false);
			this.panelChangeColumnName.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxBreak)).EndInit();
			this.panelIndex.ResumeLayout(false);
			this.panelIndex.PerformLayout();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.panelSetup.ResumeLayout(false);
			this.panelTree.ResumeLayout(false);
			this.LoopSetup_Fill_Panel.ResumeLayout(false);
			this.panelGrid.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridLoop)).EndInit();
			this.ResumeLayout(false);
		}
	}
}
