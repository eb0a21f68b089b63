using System.Windows.Forms;
using RALNOZA.QsprTestObjects.TestConditions;

namespace RALNOZA.QsprTestObjects.Loops
{
	partial class ScenarioConditionDialog
	{	
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		    this.components = new System.ComponentModel.Container();
		    System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScenarioConditionDialog));
		    this.label1 = new System.Windows.Forms.Label();
		    this.btnOK = new System.Windows.Forms.Button();
		    this.btnCancel = new System.Windows.Forms.Button();
		    this.groupBox2 = new System.Windows.Forms.GroupBox();
		    this.formulaBuilderUC1 = new RALNOZA.QsprTestObjects.TestConditions.FormulaBuilderUC();
		    this.chkConditionActive = new System.Windows.Forms.CheckBox();
		    this.ultraTreeView = new System.Windows.Forms.TreeView();
		    this.imageList = new System.Windows.Forms.ImageList(this.components);
		    this.btnNewCondition = new System.Windows.Forms.Button();
		    this.btnDeleteCondition = new System.Windows.Forms.Button();
		    this.btnSaveCondition = new System.Windows.Forms.Button();
		    this.groupBox1 = new System.Windows.Forms.GroupBox();
		    this.createCondition = new RALNOZA.QsprTestObjects.TestConditions.CreateConditionUC();
		    this.radioMet = new System.Windows.Forms.RadioButton();
		    this.radioNotMet = new System.Windows.Forms.RadioButton();
		    this.btnDeleteAllConditions = new System.Windows.Forms.Button();
		    this.groupBox2.SuspendLayout();
		    this.groupBox1.SuspendLayout();
		    this.SuspendLayout();
		    // 
		    // label1
		    // 
		    this.label1.AutoSize = true;
		    this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		    this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
		    this.label1.Location = new System.Drawing.Point(5, 705);
		    this.label1.Name = "label1";
		    this.label1.Size = new System.Drawing.Size(185, 13);
		    this.label1.TabIndex = 0;
		    this.label1.Text = "Loop will break only if condition is:";
		    // 
		    // btnOK
		    // 
		    this.btnOK.Location = new System.Drawing.Point(407, 710);
		    this.btnOK.Name = "btnOK";
		    this.btnOK.Size = new System.Drawing.Size(75, 23);
		    this.btnOK.TabIndex = 2;
		    this.btnOK.Text = "Ok";
		    this.btnOK.UseVisualStyleBackColor = true;
		    this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
		    // 
		    // btnCancel
		    // 
		    this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
		    this.btnCancel.Location = new System.Drawing.Point(326, 710);
		    this.btnCancel.Name = "btnCancel";
		    this.btnCancel.Size = new System.Drawing.Size(75, 23);
		    this.btnCancel.TabIndex = 3;
		    this.btnCancel.Text = "Cancel";
		    this.btnCancel.UseVisualStyleBackColor = true;
		    // 
		    // groupBox2
		    // 
		    this.groupBox2.Controls.Add(this.formulaBuilderUC1);
		    this.groupBox2.Location = new System.Drawing.Point(8, 484);
		    this.groupBox2.Name = "groupBox2";
		    this.groupBox2.Size = new System.Drawing.Size(474, 216);
		    this.groupBox2.TabIndex = 1;
		    this.groupBox2.TabStop = false;
		    this.groupBox2.Text = "Formula Editor";
		    // 
		    // formulaBuilderUC1
		    // 
		    this.formulaBuilderUC1.BackColor = System.Drawing.SystemColors.Window;
		    this.formulaBuilderUC1.Expression = "";
		    this.formulaBuilderUC1.Location = new System.Drawing.Point(8, 15);
		    this.formulaBuilderUC1.Name = "formulaBuilderUC1";
		    this.formulaBuilderUC1.Size = new System.Drawing.Size(458, 195);
		    this.formulaBuilderUC1.TabIndex = 0;
		    // 
		    // chkConditionActive
		    // 
		    this.chkConditionActive.AutoSize = true;
		    this.chkConditionActive.Checked = true;
		    this.chkConditionActive.CheckState = System.Windows.Forms.CheckState.Checked;
		    this.chkConditionActive.Location = new System.Drawing.Point(8, 724);
		    this.chkConditionActive.Name = "chkConditionActive";
		    this.chkConditionActive.Size = new System.Drawing.Size(103, 17);
		    this.chkConditionActive.TabIndex = 5;
		    this.chkConditionActive.Text = "Condition Active";
		    this.chkConditionActive.UseVisualStyleBackColor = true;
		    this.chkConditionActive.CheckedChanged += new System.EventHandler(this.chkConditionActive_CheckedChanged);
		    // 
		    // ultraTreeView
		    // 
		    this.ultraTreeView.Enabled = false;
		    this.ultraTreeView.HideSelection = false;
		    this.ultraTreeView.ImageIndex = 0;
		    this.ultraTreeView.ImageList = this.imageList;
		    this.ultraTreeView.Location = new System.Drawing.Point(8, 7);
		    this.ultraTreeView.Name = "ultraTreeView";
		    this.ultraTreeView.SelectedImageIndex = 0;
		    this.ultraTreeView.Size = new System.Drawing.Size(474, 198);
		    this.ultraTreeView.TabIndex = 6;
		    this.ultraTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ultraTreeView_AfterSelect);
		    // 
		    // imageList
		    // 
		    this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
		    this.imageList.TransparentColor = System.Drawing.Color.Transparent;
		    this.imageList.Images.SetKeyName(0, "folder-open.png");
		    this.imageList.Images.SetKeyName(1, "folder-closed.png");
		    this.imageList.Images.SetKeyName(2, "TestTreeTest.png");
		    // 
		    // btnNewCondition
		    // 
		    this.btnNewCondition.Location = new System.Drawing.Point(9, 239);
		    this.btnNewCondition.Name = "btnNewCondition";
		    this.btnNewCondition.Size = new System.Drawing.Size(99, 23);
		    this.btnNewCondition.TabIndex = 1;
		    this.btnNewCondition.Text = "New Condition";
		    this.btnNewCondition.UseVisualStyleBackColor = true;
		    this.btnNewCondition.Click += new System.EventHandler(this.btnNewCondition_Click);
		    // 
		    // btnDeleteCondition
		    // 
		    this.btnDeleteCondition.Enabled = false;
		    this.btnDeleteCondition.Location = new System.Drawing.Point(114, 239);
		    this.btnDeleteCondition.Name = "btnDeleteCondition";
		    this.btnDeleteCondition.Size = new System.Drawing.Size(99, 23);
		    this.btnDeleteCondition.TabIndex = 2;
		    this.btnDeleteCondition.Text = "Delete Condition";
		    this.btnDeleteCondition.UseVisualStyleBackColor = true;
		    this.btnDeleteCondition.Click += new System.EventHandler(this.btnDeleteCondition_Click);
		    // 
		    // btnSaveCondition
		    // 
		    this.btnSaveCondition.Enabled = false;
		    this.btnSaveCondition.Location = new System.Drawing.Point(366, 239);
		    this.btnSaveCondition.Name = "btnSaveCondition";
		    this.btnSaveCondition.Size = new System.Drawing.Size(99, 23);
		    this.btnSaveCondition.TabIndex = 3;
		    this.btnSaveCondition.Text = "Save Condition";
		    this.btnSaveCondition.UseVisualStyleBackColor = true;
		    this.btnSaveCondition.Click += new System.EventHandler(this.btnSaveCondition_Click);
		    // 
		    // groupBox1
		    // 
		    this.groupBox1.Controls.Add(this.btnDeleteAllConditions);
		    this.groupBox1.Controls.Add(this.btnSaveCondition);
		    this.groupBox1.Controls.Add(this.btnDeleteCondition);
		    this.groupBox1.Controls.Add(this.btnNewCondition);
		    this.groupBox1.Controls.Add(this.createCondition);
		    this.groupBox1.Location = new System.Drawing.Point(8, 211);
		    this.groupBox1.Name = "groupBox1";
		    this.groupBox1.Size = new System.Drawing.Size(474, 269);
		    this.groupBox1.TabIndex = 0;
		    this.groupBox1.TabStop = false;
		    this.groupBox1.Text = "Condition Editor";
		    // 
		    // createCondition
		    // 
		    this.createCondition.BackColor = System.Drawing.Color.White;
		    this.createCondition.Condition = null;
		    this.createCondition.Enabled = false;
		    this.createCondition.Location = new System.Drawing.Point(2, 11);
		    this.createCondition.Name = "createCondition";
		    this.createCondition.Size = new System.Drawing.Size(468, 226);
		    this.createCondition.TabIndex = 0;
		    // 
		    // radioMet
		    // 
		    this.radioMet.AutoSize = true;
		    this.radioMet.Checked = true;
		    this.radioMet.Location = new System.Drawing.Point(193, 703);
		    this.radioMet.Name = "radioMet";
		    this.radioMet.Size = new System.Drawing.Size(42, 17);
		    this.radioMet.TabIndex = 7;
		    this.radioMet.TabStop = true;
		    this.radioMet.Text = "met";
		    this.radioMet.UseVisualStyleBackColor = true;
		    // 
		    // radioNotMet
		    // 
		    this.radioNotMet.AutoSize = true;
		    this.radioNotMet.Location = new System.Drawing.Point(238, 703);
		    this.radioNotMet.Name = "radioNotMet";
		    this.radioNotMet.Size = new System.Drawing.Size(60, 17);
		    this.radioNotMet.TabIndex = 8;
		    this.radioNotMet.Text = "not met";
		    this.radioNotMet.UseVisualStyleBackColor = true;
		    // 
		    // btnDeleteAllConditions
		    // 
		    this.btnDeleteAllConditions.Location = new System.Drawing.Point(219, 239);
		    this.btnDeleteAllConditions.Name = "btnDeleteAllConditions";
		    this.btnDeleteAllConditions.Size = new System.Drawing.Size(123, 23);
		    this.btnDeleteAllConditions.TabIndex = 5;
		    this.btnDeleteAllConditions.Text = "Delete All Conditions";
		    this.btnDeleteAllConditions.UseVisualStyleBackColor = true;
		    this.btnDeleteAllConditions.Click += new System.EventHandler(this.btnDeleteAllConditions_Click);
		    // 
		    // ScenarioConditionDialog
		    // 
		    this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		    this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		    this.AutoScroll = true;
		    this.AutoScrollMargin = new System.Drawing.Size(0, 3);
		    this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
		    this.BackColor = System.Drawing.Color.White;
		    this.ClientSize = new System.Drawing.Size(500, 746);
		    this.Controls.Add(this.radioNotMet);
		    this.Controls.Add(this.radioMet);
		    this.Controls.Add(this.btnCancel);
		    this.Controls.Add(this.btnOK);
		    this.Controls.Add(this.label1);
		    this.Controls.Add(this.groupBox2);
		    this.Controls.Add(this.chkConditionActive);
		    this.Controls.Add(this.ultraTreeView);
		    this.Controls.Add(this.groupBox1);
		    this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
		    this.MaximumSize = new System.Drawing.Size(518, 790);
		    this.MinimumSize = new System.Drawing.Size(498, 100);
		    this.Name = "LoopConditionDialog";
		    this.ShowIcon = false;
		    this.ShowInTaskbar = false;
		    this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
		    this.Text = "Loop Break Condition";
		    this.Load += new System.EventHandler(this.ScenarioCondition_Load);
		    this.groupBox2.ResumeLayout(false);
		    this.groupBox1.ResumeLayout(false);
		    this.ResumeLayout(false);
		    this.PerformLayout();

		}

		#endregion

		private Label label1;
		private Button btnOK;
		private Button btnCancel;
		private GroupBox groupBox2;
		private TreeView ultraTreeView;
        private CheckBox chkConditionActive;
        private FormulaBuilderUC formulaBuilderUC1;
        private ImageList imageList;
        private CreateConditionUC createCondition;
	    private Button btnNewCondition;
	    private Button btnDeleteCondition;
	    private Button btnSaveCondition;
	    private GroupBox groupBox1;
        private RadioButton radioMet;
        private RadioButton radioNotMet;
        private Button btnDeleteAllConditions;
	}
}
