namespace RALNOZA.QsprTestObjects.TestConditions
{
    partial class PreConditionDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PreConditionDialog));
            this.ultraTreeView = new System.Windows.Forms.TreeView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.label1 = new System.Windows.Forms.Label();
            this.chkConditionActive = new System.Windows.Forms.CheckBox();
            this.btnCancel = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.btnDeleteAllConditions = new System.Windows.Forms.Button();
            this.btnSaveCondition = new System.Windows.Forms.Button();
            this.btnDeleteCondition = new System.Windows.Forms.Button();
            this.btnNewCondition = new System.Windows.Forms.Button();
            this.radioMet = new System.Windows.Forms.RadioButton();
            this.radioNotMet = new System.Windows.Forms.RadioButton();
            this.btnOK = new System.Windows.Forms.Button();
            this.formulaBuilderUC1 = new FormulaBuilderUC();
            this.createCondition = new CreateConditionUC();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // ultraTreeView
            // 
            this.ultraTreeView.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.ultraTreeView.Enabled = false;
            this.ultraTreeView.HideSelection = false;
            this.ultraTreeView.ImageIndex = 0;
            this.ultraTreeView.ImageList = this.imageList;
            this.ultraTreeView.Location = new System.Drawing.Point(8, 8);
            this.ultraTreeView.Name = "ultraTreeView";
            this.ultraTreeView.SelectedImageIndex = 0;
            this.ultraTreeView.Size = new System.Drawing.Size(472, 192);
            this.ultraTreeView.TabIndex = 6;
            this.ultraTreeView.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.ultraTreeView_DrawNode);
            this.ultraTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ultraTreeView_AfterSelect);
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "folder-closed.png");
            this.imageList.Images.SetKeyName(1, "folder-open.png");
            this.imageList.Images.SetKeyName(2, "Root.png");
            this.imageList.Images.SetKeyName(3, "TestTreeTest.png");
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.label1.Location = new System.Drawing.Point(5, 708);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(152, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Test will only run if condition is:";
            // 
            // chkConditionActive
            // 
            this.chkConditionActive.AutoSize = true;
            this.chkConditionActive.Checked = true;
            this.chkConditionActive.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chkConditionActive.Location = new System.Drawing.Point(8, 728);
            this.chkConditionActive.Name = "chkConditionActive";
            this.chkConditionActive.Size = new System.Drawing.Size(103, 17);
            this.chkConditionActive.TabIndex = 4;
            this.chkConditionActive.Text = "Condition Active";
            this.chkConditionActive.UseVisualStyleBackColor = true;
            this.chkConditionActive.CheckedChanged += new System.EventHandler(this.chkConditionActive_CheckedChanged);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(324, 712);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.formulaBuilderUC1);
            this.groupBox2.Location = new System.Drawing.Point(8, 487);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(472, 215);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Formula Editor";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.btnDeleteAllConditions);
            this.groupBox1.Controls.Add(this.btnSaveCondition);
            this.groupBox1.Controls.Add(this.btnDeleteCondition);
            this.groupBox1.Controls.Add(this.btnNewCondition);
            this.groupBox1.Controls.Add(this.createCondition);
            this.groupBox1.Location = new System.Drawing.Point(8, 206);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(472, 275);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Condition Editor";
            // 
            // btnDeleteAllConditions
            // 
            this.btnDeleteAllConditions.Location = new System.Drawing.Point(210, 247);
            this.btnDeleteAllConditions.Name = "btnDeleteAllConditions";
            this.btnDeleteAllConditions.Size = new System.Drawing.Size(123, 23);
            this.btnDeleteAllConditions.TabIndex = 4;
            this.btnDeleteAllConditions.Text = "Delete All Conditions";
            this.btnDeleteAllConditions.UseVisualStyleBackColor = true;
            this.btnDeleteAllConditions.Click += new System.EventHandler(this.btnDeleteAllConditions_Click);
            // 
            // btnSaveCondition
            // 
            this.btnSaveCondition.Enabled = false;
            this.btnSaveCondition.Location = new System.Drawing.Point(370, 247);
            this.btnSaveCondition.Name = "btnSaveCondition";
            this.btnSaveCondition.Size = new System.Drawing.Size(96, 23);
            this.btnSaveCondition.TabIndex = 3;
            this.btnSaveCondition.Text = "Save Condition";
            this.btnSaveCondition.UseVisualStyleBackColor = true;
            this.btnSaveCondition.Click += new System.EventHandler(this.btnSaveCondition_Click);
            // 
            // btnDeleteCondition
            // 
            this.btnDeleteCondition.Enabled = false;
            this.btnDeleteCondition.Location = new System.Drawing.Point(108, 247);
            this.btnDeleteCondition.Name = "btnDeleteCondition";
            this.btnDeleteCondition.Size = new System.Drawing.Size(96, 23);
            this.btnDeleteCondition.TabIndex = 2;
            this.btnDeleteCondition.Text = "Delete Condition";
            this.btnDeleteCondition.UseVisualStyleBackColor = true;
            this.btnDeleteCondition.Click += new System.EventHandler(this.btnDeleteCondition_Click);
            // 
            // btnNewCondition
            // 
            this.btnNewCondition.Location = new System.Drawing.Point(7, 247);
            this.btnNewCondition.Name = "btnNewCondition";
            this.btnNewCondition.Size = new System.Drawing.Size(96, 23);
            this.btnNewCondition.TabIndex = 1;
            this.btnNewCondition.Text = "New Condition";
            this.btnNewCondition.UseVisualStyleBackColor = true;
            this.btnNewCondition.Click += new System.EventHandler(this.btnNewCondition_Click);
            // 
            // radioMet
            // 
            this.radioMet.AutoSize = true;
            this.radioMet.Location = new System.Drawing.Point(167, 706);
            this.radioMet.Name = "radioMet";
            this.radioMet.Size = new System.Drawing.Size(42, 17);
            this.radioMet.TabIndex = 5;
            this.radioMet.TabStop = true;
            this.radioMet.Text = "met";
            this.radioMet.UseVisualStyleBackColor = true;
            // 
            // radioNotMet
            // 
            this.radioNotMet.AutoSize = true;
            this.radioNotMet.Checked = true;
            this.radioNotMet.Location = new System.Drawing.Point(211, 706);
            this.radioNotMet.Name = "radioNotMet";
            this.radioNotMet.Size = new System.Drawing.Size(60, 17);
            this.radioNotMet.TabIndex = 6;
            this.radioNotMet.TabStop = true;
            this.radioNotMet.Text = "not met";
            this.radioNotMet.UseVisualStyleBackColor = true;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(405, 712);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 7;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // formulaBuilderUC1
            // 
            this.formulaBuilderUC1.BackColor = System.Drawing.SystemColors.Window;
            this.formulaBuilderUC1.Expression = "";
            this.formulaBuilderUC1.Location = new System.Drawing.Point(7, 15);
            this.formulaBuilderUC1.Name = "formulaBuilderUC1";
            this.formulaBuilderUC1.Size = new System.Drawing.Size(459, 194);
            this.formulaBuilderUC1.TabIndex = 0;
            // 
            // createCondition
            // 
            this.createCondition.BackColor = System.Drawing.Color.White;
            this.createCondition.Condition = null;
            this.createCondition.Enabled = false;
            this.createCondition.Location = new System.Drawing.Point(4, 11);
            this.createCondition.Name = "createCondition";
            this.createCondition.Size = new System.Drawing.Size(464, 230);
            this.createCondition.TabIndex = 0;
            // 
            // PreConditionDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoScroll = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(504, 745);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.chkConditionActive);
            this.Controls.Add(this.radioNotMet);
            this.Controls.Add(this.radioMet);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.ultraTreeView);
            this.Controls.Add(this.groupBox1);
            this.MaximumSize = new System.Drawing.Size(520, 784);
            this.MinimumSize = new System.Drawing.Size(496, 100);
            this.Name = "PreConditionDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QSPR Test Pre Condition";
            this.Load += new System.EventHandler(this.PreConditionDialog_Load);
            this.groupBox2.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TreeView ultraTreeView;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Button btnCancel;
        private CreateConditionUC createCondition;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkConditionActive;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnSaveCondition;
        private System.Windows.Forms.Button btnDeleteCondition;
        private System.Windows.Forms.Button btnNewCondition;
        private FormulaBuilderUC formulaBuilderUC1;
        private System.Windows.Forms.RadioButton radioNotMet;
        private System.Windows.Forms.RadioButton radioMet;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnDeleteAllConditions;
    }
}
