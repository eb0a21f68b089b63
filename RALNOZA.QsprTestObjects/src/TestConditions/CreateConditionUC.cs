/*
 * Provides a WinForms control for editing one test condition. A condition can compare a test
 * parameter, check a test result for pass or fail, or compare a global variable. The type combo
 * decides which of three panels is shown and docked. The Condition setter copies a BaseCondition
 * into the controls and clears the fields the chosen type does not use. After that, every control
 * event writes its change straight into the shared condition field. Callers should set
 * ParameterType, then Parameters, then Condition, because the setter finds parameter nodes by name
 * in the tree that has already been filled. The global-variable tree is filled from
 * QTMGlobalVariable by LoadGV.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QTMInterface;

namespace RALNOZA.QsprTestObjects.TestConditions
{
	public class CreateConditionUC : System.Windows.Forms.UserControl
	{
		public CreateConditionUC()
		{
			InitializeComponent();

			// Each key must match a ConditionType member name, because
			// cmbSelection_SelectedValueChanged parses the selected key with Enum.Parse; the
			// values are only display text.
			string[] pTypeKeys = { "TestParameters", "TestResult", "GlobalVariables" };
			string[] pTypeValues = { "Test Parameters", "Test Result", "Global Variables" };

			IList<KeyValuePair<string, string>> pTypes = pTypeKeys.Zip(pTypeValues, (k, v) => new KeyValuePair<string, string>(k, v)).ToList();
			// Assigning the DataSource raises SelectedValueChanged while condition is still null;
			// that handler shows a panel before it touches condition, and its catch absorbs the
			// rest.
			this.cmbSelection.DataSource =  pTypes;
			this.cmbSelection.SelectedValue = "TestResult";

			// Fills the global-variable tree now, so a Condition set later can find its variable
			// by name.
			LoadGV();
		}

		#region Control Methods, Events

		//Dispose pattern as per microsoft
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Lays out the controls. Each sign radio's Tag is a ConditionSign member name and each
		/// pass/fail Tag is a TestResult member name; GetSelectedRBValue, SetSelectedRBValue and
		/// the sign switches depend on these strings matching exactly.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			ComponentResourceManager resources = new ComponentResourceManager(typeof(CreateConditionUC));
			this.panelTop = new System.Windows.Forms.Panel();
			this.txtName = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.cmbSelection = new System.Windows.Forms.ComboBox();
			this.panelParameter = new System.Windows.Forms.Panel();
			this.treeParameter = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.panelCondition = new System.Windows.Forms.Panel();
			this.groupBoxParam = new System.Windows.Forms.GroupBox();
			this.radioButtonGreaterThanEq = new System.Windows.Forms.RadioButton();
			this.radioButtonGreater = new System.Windows.Forms.RadioButton();
			this.radioButtonLessThanEq = new System.Windows.Forms.RadioButton();
			this.radioButtonLessThan = new System.Windows.Forms.RadioButton();
			this.radioButtonNotEqual = new System.Windows.Forms.RadioButton();
			this.radioButtonEquals = new System.Windows.Forms.RadioButton();
			this.radioParamToUL = new System.Windows.Forms.RadioButton();
			this.radioParamToLL = new System.Windows.Forms.RadioButton();
			this.txtParamToGlobal = new System.Windows.Forms.TextBox();
			this.btnParamToGlobal = new System.Windows.Forms.Button();
			this.radioParamToGlobal = new System.Windows.Forms.RadioButton();
			this.txtParameterValue = new System.Windows.Forms.TextBox();
			this.radioParamToValue = new System.Windows.Forms.RadioButton();
			this.labelIndex = new System.Windows.Forms.Label();
			this.ultraComboIndex = new System.Windows.Forms.ComboBox();
			this.panelResult = new System.Windows.Forms.Panel();
			this.groupBoxPassFail = new System.Windows.Forms.GroupBox();
			this.radioButtonFailed = new System.Windows.Forms.RadioButton();
			this.radioButtonPassed = new System.Windows.Forms.RadioButton();
			this.panelGV = new System.Windows.Forms.Panel();
			this.panelGVRight = new System.Windows.Forms.Panel();
			this.groupBoxGV = new System.Windows.Forms.GroupBox();
			this.radioButtonGreaterEqGV = new System.Windows.Forms.RadioButton();
			this.radioButtonGreaterGV = new System.Windows.Forms.RadioButton();
			this.radioButtonLessThanEqGV = new System.Windows.Forms.RadioButton();
			this.radioButtonLessThanGV = new System.Windows.Forms.RadioButton();
			this.radioButtonNotEqualGV = new System.Windows.Forms.RadioButton();
			this.radioButtonEqualsGV = new System.Windows.Forms.RadioButton();
			this.txtGlobalToGlobal = new System.Windows.Forms.TextBox();
			this.btnGlobalToGlobal = new System.Windows.Forms.Button();
			this.radioGlobalToGlobal = new System.Windows.Forms.RadioButton();
			this.radioGlobalToValue = new System.Windows.Forms.RadioButton();
			this.txtGlobalValue = new System.Windows.Forms.TextBox();
			this.ultraTreeGV = new System.Windows.Forms.TreeView();
			this.panelTop.SuspendLayout();
			this.panelParameter.SuspendLayout();
			this.panelCondition.SuspendLayout();
			this.groupBoxParam.SuspendLayout();
			this.panelResult.SuspendLayout();
			this.groupBoxPassFail.SuspendLayout();
			this.panelGV.SuspendLayout();
			this.panelGVRight.SuspendLayout();
			this.groupBoxGV.SuspendLayout();
			this.SuspendLayout();
			// 
			// panelTop
			// 
			this.panelTop.Controls.Add(this.txtName);
			this.panelTop.Controls.Add(this.label4);
			this.panelTop.Controls.Add(this.label1);
			this.panelTop.Controls.Add(this.cmbSelection);
			this.panelTop.Dock = System.Windows.Forms.DockStyle.Top;
			this.panelTop.Location = new System.Drawing.Point(0, 0);
			this.panelTop.Name = "panelTop";
			this.panelTop.Size = new System.Drawing.Size(456, 32);
			this.panelTop.TabIndex = 0;
			// 
			// txtName
			// 
			this.txtName.Location = new System.Drawing.Point(49, 6);
			this.txtName.Name = "txtName";
			this.txtName.Size = new System.Drawing.Size(187, 20);
			this.txtName.TabIndex = 3;
			this.txtName.TextChanged += new System.EventHandler(this.txtName_TextChanged);
			//
			// label4
			//
			this.label4.Location = new System.Drawing.Point(3, 6);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(40, 21);
			this.label4.TabIndex = 2;
			this.label4.Text = "Name:";
			this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label1
			// 
			this.label1.Location = new System.Drawing.Point(242, 6);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 21);
			this.label1.TabIndex = 0;
			this.label1.Text = "Type:";
			this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// cmbSelection
			// 
			this.cmbSelection.DisplayMember = "Value";
			this.cmbSelection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbSelection.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.cmbSelection.Location = new System.Drawing.Point(283, 6);
			this.cmbSelection.Name = "cmbSelection";
			this.cmbSelection.Size = new System.Drawing.Size(168, 21);
			this.cmbSelection.TabIndex = 1;
			this.cmbSelection.ValueMember = "Key";
			this.cmbSelection.SelectedValueChanged += new System.EventHandler(this.cmbSelection_SelectedValueChanged);
			// 
			// panelParameter
			// 
			this.panelParameter.Controls.Add(this.treeParameter);
			this.panelParameter.Controls.Add(this.panelCondition);
			this.panelParameter.Controls.Add(this.labelIndex);
			this.panelParameter.Controls.Add(this.ultraComboIndex);
			this.panelParameter.Location = new System.Drawing.Point(0, 445);
			this.panelParameter.Name = "panelParameter";
			this.panelParameter.Padding = new System.Windows.Forms.Padding(5);
			this.panelParameter.Size = new System.Drawing.Size(456, 192);
			this.panelParameter.TabIndex = 1;
			this.panelParameter.Visible = false;
			// 
			// treeParameter
			// 
			this.treeParameter.HideSelection = false;
			this.treeParameter.ImageIndex = 0;
			this.treeParameter.ImageList = this.imageList;
			this.treeParameter.Location = new System.Drawing.Point(5, 5);
			this.treeParameter.Name = "treeParameter";
			this.treeParameter.SelectedImageIndex = 0;
			this.treeParameter.ShowRootLines = false;
			this.treeParameter.Size = new System.Drawing.Size(258, 157);
			this.treeParameter.TabIndex = 0;
			this.treeParameter.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeParameter_AfterSelect);
			//
			// imageList
			//
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "In.bmp");
			this.imageList.Images.SetKeyName(1, "Out.bmp");
			// 
			// panelCondition
			// 
			this.panelCondition.Controls.Add(this.groupBoxParam);
			this.panelCondition.Controls.Add(this.radioParamToUL);
			this.panelCondition.Controls.Add(this.radioParamToLL);
			this.panelCondition.Controls.Add(this.txtParamToGlobal);
			this.panelCondition.Controls.Add(this.btnParamToGlobal);
			this.panelCondition.Controls.Add(this.radioParamToGlobal);
			this.panelCondition.Controls.Add(this.txtParameterValue);
			this.panelCondition.Controls.Add(this.radioParamToValue);
			this.panelCondition.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelCondition.Location = new System.Drawing.Point(267, 5);
			this.panelCondition.Name = "panelCondition";
			this.panelCondition.Size = new System.Drawing.Size(184, 182);
			this.panelCondition.TabIndex = 1;
			// 
			// groupBoxParam
			// 
			this.groupBoxParam.Controls.Add(this.radioButtonGreaterThanEq);
			this.groupBoxParam.Controls.Add(this.radioButtonGreater);
			this.groupBoxParam.Controls.Add(this.radioButtonLessThanEq);
			this.groupBoxParam.Controls.Add(this.radioButtonLessThan);
			this.groupBoxParam.Controls.Add(this.radioButtonNotEqual);
			this.groupBoxParam.Controls.Add(this.radioButtonEquals);
			this.groupBoxParam.Location = new System.Drawing.Point(10, 1);
			this.groupBoxParam.Margin = new System.Windows.Forms.Padding(0);
			this.groupBoxParam.Name = "groupBoxParam";
			this.groupBoxParam.Size = new System.Drawing.Size(162, 116);
			this.groupBoxParam.TabIndex = 11;
			this.groupBoxParam.TabStop = false;
			// 
			// radioButtonEquals
			// 
			this.radioButtonEquals.AutoSize = true;
			this.radioButtonEquals.Checked = true;
			this.radioButtonEquals.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonEquals.Location = new System.Drawing.Point(6, 10);
			this.radioButtonEquals.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonEquals.Name = "radioButtonEquals";
			this.radioButtonEquals.Size = new System.Drawing.Size(75, 17);
			this.radioButtonEquals.TabIndex = 0;
			this.radioButtonEquals.TabStop = true;
			this.radioButtonEquals.Tag = "Equals";
			this.radioButtonEquals.Text = "=  (Equals)";
			this.radioButtonEquals.UseVisualStyleBackColor = true;
			this.radioButtonEquals.CheckedChanged += new System.EventHandler(optionSetConditions_ValueChanged);
			//
			// radioButtonNotEqual
			//
			this.radioButtonNotEqual.AutoSize = true;
			this.radioButtonNotEqual.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonNotEqual.Location = new System.Drawing.Point(6, 27);
			this.radioButtonNotEqual.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonNotEqual.Name = "radioButtonNotEqual";
			this.radioButtonNotEqual.Size = new System.Drawing.Size(93, 17);
			this.radioButtonNotEqual.TabIndex = 1;
			this.radioButtonNotEqual.TabStop = true;
			this.radioButtonNotEqual.Tag = "NotEqual";
			this.radioButtonNotEqual.Text = "!=  (Not Equal)";
			this.radioButtonNotEqual.UseVisualStyleBackColor = true;
			this.radioButtonNotEqual.CheckedChanged += new System.EventHandler(optionSetConditions_ValueChanged);
			//
			// radioButtonLessThan
			//
			this.radioButtonLessThan.AutoSize = true;
			this.radioButtonLessThan.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonLessThan.Location = new System.Drawing.Point(6, 44);
			this.radioButtonLessThan.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonLessThan.Name = "radioButtonLessThan";
			this.radioButtonLessThan.Size = new System.Drawing.Size(93, 17);
			this.radioButtonLessThan.TabIndex = 2;
			this.radioButtonLessThan.TabStop = true;
			this.radioButtonLessThan.Tag = "LessThan";
			this.radioButtonLessThan.Text = "<  (Less Than)";
			this.radioButtonLessThan.UseVisualStyleBackColor = true;
			this.radioButtonLessThan.CheckedChanged += new System.EventHandler(optionSetConditions_ValueChanged);
			//
			// radioButtonLessThanEq
			//
			this.radioButtonLessThanEq.AutoSize = true;
			this.radioButtonLessThanEq.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonLessThanEq.Location = new System.Drawing.Point(6, 61);
			this.radioButtonLessThanEq.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonLessThanEq.Name = "radioButtonLessThanEq";
			this.radioButtonLessThanEq.Size = new System.Drawing.Size(129, 17);
			this.radioButtonLessThanEq.TabIndex = 3;
			this.radioButtonLessThanEq.TabStop = true;
			this.radioButtonLessThanEq.Tag = "LessThanEqual";
			this.radioButtonLessThanEq.Text = "<=  (Less Than Equal)";
			this.radioButtonLessThanEq.UseVisualStyleBackColor = true;
			this.radioButtonLessThanEq.CheckedChanged += new System.EventHandler(optionSetConditions_ValueChanged);
			//
			// radioButtonGreater
			//
			this.radioButtonGreater.AutoSize = true;
			this.radioButtonGreater.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonGreater.Location = new System.Drawing.Point(6, 78);
			this.radioButtonGreater.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonGreater.Name = "radioButtonGreater";
			this.radioButtonGreater.Size = new System.Drawing.Size(106, 17);
			this.radioButtonGreater.TabIndex = 4;
			this.radioButtonGreater.TabStop = true;
			this.radioButtonGreater.Tag = "GreaterThan";
			this.radioButtonGreater.Text = ">  (Greater Than)";
			this.radioButtonGreater.UseVisualStyleBackColor = true;
			this.radioButtonGreater.CheckedChanged += new System.EventHandler(optionSetConditions_ValueChanged);
			//
			// radioButtonGreaterThanEq
			//
			this.radioButtonGreaterThanEq.AutoSize = true;
			this.radioButtonGreaterThanEq.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonGreaterThanEq.Location = new System.Drawing.Point(6, 95);
			this.radioButtonGreaterThanEq.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonGreaterThanEq.Name = "radioButtonGreaterThanEq";
			this.radioButtonGreaterThanEq.Size = new System.Drawing.Size(142, 17);
			this.radioButtonGreaterThanEq.TabIndex = 5;
			this.radioButtonGreaterThanEq.TabStop = true;
			this.radioButtonGreaterThanEq.Tag = "GreaterThanEqual";
			this.radioButtonGreaterThanEq.Text = ">=  (Greater Than Equal)";
			this.radioButtonGreaterThanEq.UseVisualStyleBackColor = true;
			this.radioButtonGreaterThanEq.CheckedChanged += new System.EventHandler(optionSetConditions_ValueChanged);
			// 
			// radioParamToUL
			// 
			this.radioParamToUL.AutoSize = true;
			this.radioParamToUL.Location = new System.Drawing.Point(94, 163);
			this.radioParamToUL.Name = "radioParamToUL";
			this.radioParamToUL.Size = new System.Drawing.Size(78, 17);
			this.radioParamToUL.TabIndex = 13;
			this.radioParamToUL.TabStop = true;
			this.radioParamToUL.Text = "Upper Limit";
			this.radioParamToUL.UseVisualStyleBackColor = true;
			this.radioParamToUL.CheckedChanged += new System.EventHandler(radiosParamCompareType_CheckedChanged);
			// 
			// radioParamToLL
			// 
			this.radioParamToLL.AutoSize = true;
			this.radioParamToLL.Location = new System.Drawing.Point(10, 163);
			this.radioParamToLL.Name = "radioParamToLL";
			this.radioParamToLL.Size = new System.Drawing.Size(78, 17);
			this.radioParamToLL.TabIndex = 12;
			this.radioParamToLL.TabStop = true;
			this.radioParamToLL.Text = "Lower Limit";
			this.radioParamToLL.UseVisualStyleBackColor = true;
			this.radioParamToLL.CheckedChanged += new System.EventHandler(radiosParamCompareType_CheckedChanged);
			// 
			// txtParamToGlobal
			// 
			this.txtParamToGlobal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.txtParamToGlobal.BackColor = System.Drawing.SystemColors.Control;
			this.txtParamToGlobal.Enabled = false;
			this.txtParamToGlobal.Location = new System.Drawing.Point(68, 141);
			this.txtParamToGlobal.Name = "txtParamToGlobal";
			this.txtParamToGlobal.ReadOnly = true;
			this.txtParamToGlobal.Size = new System.Drawing.Size(86, 20);
			this.txtParamToGlobal.TabIndex = 11;
			this.txtParamToGlobal.TextChanged += new System.EventHandler(this.txtParamToGlobal_TextChanged);
			// 
			// btnParamToGlobal
			// 
			this.btnParamToGlobal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnParamToGlobal.Enabled = false;
			this.btnParamToGlobal.Location = new System.Drawing.Point(156, 140);
			this.btnParamToGlobal.Name = "btnParamToGlobal";
			this.btnParamToGlobal.Size = new System.Drawing.Size(25, 22);
			this.btnParamToGlobal.TabIndex = 10;
			this.btnParamToGlobal.Text = "..";
			this.btnParamToGlobal.UseVisualStyleBackColor = true;
			this.btnParamToGlobal.Click += new System.EventHandler(this.btnParamToGlobal_Click);
			// 
			// radioParamToGlobal
			// 
			this.radioParamToGlobal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.radioParamToGlobal.AutoSize = true;
			this.radioParamToGlobal.Location = new System.Drawing.Point(10, 142);
			this.radioParamToGlobal.Name = "radioParamToGlobal";
			this.radioParamToGlobal.Size = new System.Drawing.Size(58, 17);
			this.radioParamToGlobal.TabIndex = 10;
			this.radioParamToGlobal.Text = "Global:";
			this.radioParamToGlobal.UseVisualStyleBackColor = true;
			this.radioParamToGlobal.CheckedChanged += new System.EventHandler(this.radiosParamCompareType_CheckedChanged);
			// 
			// txtParameterValue
			// 
			this.txtParameterValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.txtParameterValue.Location = new System.Drawing.Point(68, 119);
			this.txtParameterValue.Name = "txtParameterValue";
			this.txtParameterValue.Size = new System.Drawing.Size(113, 20);
			this.txtParameterValue.TabIndex = 4;
			this.txtParameterValue.TextChanged += new System.EventHandler(this.txtParameterValue_TextChanged);
			// 
			// radioParamToValue
			// 
			this.radioParamToValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.radioParamToValue.AutoSize = true;
			this.radioParamToValue.Checked = true;
			this.radioParamToValue.Location = new System.Drawing.Point(10, 120);
			this.radioParamToValue.Name = "radioParamToValue";
			this.radioParamToValue.Size = new System.Drawing.Size(55, 17);
			this.radioParamToValue.TabIndex = 9;
			this.radioParamToValue.TabStop = true;
			this.radioParamToValue.Text = "Value:";
			this.radioParamToValue.UseVisualStyleBackColor = true;
			this.radioParamToValue.CheckedChanged += new System.EventHandler(this.radiosParamCompareType_CheckedChanged);
			// 
			// labelIndex
			// 
			this.labelIndex.Location = new System.Drawing.Point(137, 168);
			this.labelIndex.Name = "labelIndex";
			this.labelIndex.Size = new System.Drawing.Size(40, 16);
			this.labelIndex.TabIndex = 0;
			this.labelIndex.Text = "Index:";
			this.labelIndex.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// ultraComboIndex
			// 
			this.ultraComboIndex.DisplayMember = "Key";
			this.ultraComboIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.ultraComboIndex.Enabled = false;
			this.ultraComboIndex.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ultraComboIndex.Location = new System.Drawing.Point(183, 166);
			this.ultraComboIndex.Name = "ultraComboIndex";
			this.ultraComboIndex.Size = new System.Drawing.Size(80, 21);
			this.ultraComboIndex.TabIndex = 1;
			this.ultraComboIndex.ValueMember = "Value";
			this.ultraComboIndex.SelectedValueChanged += new System.EventHandler(this.ultraComboIndex_SelectedValueChanged);
			// 
			// panelResult
			// 
			this.panelResult.Controls.Add(this.groupBoxPassFail);
			this.panelResult.Location = new System.Drawing.Point(0, 54);
			this.panelResult.Name = "panelResult";
			this.panelResult.Padding = new System.Windows.Forms.Padding(40);
			this.panelResult.Size = new System.Drawing.Size(456, 160);
			this.panelResult.TabIndex = 2;
			this.panelResult.Visible = false;
			// 
			// groupBoxPassFail
			// 
			this.groupBoxPassFail.Controls.Add(this.radioButtonFailed);
			this.groupBoxPassFail.Controls.Add(this.radioButtonPassed);
			this.groupBoxPassFail.ForeColor = System.Drawing.SystemColors.ControlText;
			this.groupBoxPassFail.Location = new System.Drawing.Point(192, 43);
			this.groupBoxPassFail.Name = "groupBoxPassFail";
			this.groupBoxPassFail.Size = new System.Drawing.Size(85, 84);
			this.groupBoxPassFail.TabIndex = 1;
			this.groupBoxPassFail.TabStop = false;
			// 
			// radioButtonFailed
			// 
			this.radioButtonFailed.AutoSize = true;
			this.radioButtonFailed.Checked = true;
			this.radioButtonFailed.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonFailed.Location = new System.Drawing.Point(6, 55);
			this.radioButtonFailed.Name = "radioButtonFailed";
			this.radioButtonFailed.Size = new System.Drawing.Size(59, 19);
			this.radioButtonFailed.TabIndex = 1;
			this.radioButtonFailed.TabStop = true;
			this.radioButtonFailed.Tag = "Failed";
			this.radioButtonFailed.Text = "Failed";
			this.radioButtonFailed.UseVisualStyleBackColor = true;
			this.radioButtonFailed.CheckedChanged += new System.EventHandler(this.optionSetPassFail_ValueChanged);
			// 
			// radioButtonPassed
			// 
			this.radioButtonPassed.AutoSize = true;
			this.radioButtonPassed.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonPassed.Location = new System.Drawing.Point(6, 19);
			this.radioButtonPassed.Name = "radioButtonPassed";
			this.radioButtonPassed.Size = new System.Drawing.Size(66, 19);
			this.radioButtonPassed.TabIndex = 0;
			this.radioButtonPassed.TabStop = true;
			this.radioButtonPassed.Tag = "Passed";
			this.radioButtonPassed.Text = "Passed";
			this.radioButtonPassed.UseVisualStyleBackColor = true;
			this.radioButtonPassed.CheckedChanged += new System.EventHandler(this.optionSetPassFail_ValueChanged);
			// 
			// panelGV
			// 
			this.panelGV.Controls.Add(this.panelGVRight);
			this.panelGV.Controls.Add(this.ultraTreeGV);
			this.panelGV.Location = new System.Drawing.Point(0, 238);
			this.panelGV.Name = "panelGV";
			this.panelGV.Padding = new System.Windows.Forms.Padding(5);
			this.panelGV.Size = new System.Drawing.Size(456, 192);
			this.panelGV.TabIndex = 3;
			// 
			// panelGVRight
			// 
			this.panelGVRight.Controls.Add(this.groupBoxGV);
			this.panelGVRight.Controls.Add(this.txtGlobalToGlobal);
			this.panelGVRight.Controls.Add(this.btnGlobalToGlobal);
			this.panelGVRight.Controls.Add(this.radioGlobalToGlobal);
			this.panelGVRight.Controls.Add(this.radioGlobalToValue);
			this.panelGVRight.Controls.Add(this.txtGlobalValue);
			this.panelGVRight.Dock = System.Windows.Forms.DockStyle.Right;
			this.panelGVRight.Location = new System.Drawing.Point(263, 5);
			this.panelGVRight.Name = "panelGVRight";
			this.panelGVRight.Size = new System.Drawing.Size(188, 182);
			this.panelGVRight.TabIndex = 5;
			// 
			// groupBoxGV
			// 
			this.groupBoxGV.Controls.Add(this.radioButtonGreaterEqGV);
			this.groupBoxGV.Controls.Add(this.radioButtonGreaterGV);
			this.groupBoxGV.Controls.Add(this.radioButtonLessThanEqGV);
			this.groupBoxGV.Controls.Add(this.radioButtonLessThanGV);
			this.groupBoxGV.Controls.Add(this.radioButtonNotEqualGV);
			this.groupBoxGV.Controls.Add(this.radioButtonEqualsGV);
			this.groupBoxGV.Location = new System.Drawing.Point(14, 11);
			this.groupBoxGV.Margin = new System.Windows.Forms.Padding(0);
			this.groupBoxGV.Name = "groupBoxGV";
			this.groupBoxGV.Size = new System.Drawing.Size(162, 116);
			this.groupBoxGV.TabIndex = 12;
			this.groupBoxGV.TabStop = false;
			// 
			// radioButtonEqualsGV
			// 
			this.radioButtonEqualsGV.AutoSize = true;
			this.radioButtonEqualsGV.Checked = true;
			this.radioButtonEqualsGV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonEqualsGV.Location = new System.Drawing.Point(6, 10);
			this.radioButtonEqualsGV.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonEqualsGV.Name = "radioButtonEqualsGV";
			this.radioButtonEqualsGV.Size = new System.Drawing.Size(75, 17);
			this.radioButtonEqualsGV.TabIndex = 0;
			this.radioButtonEqualsGV.TabStop = true;
			this.radioButtonEqualsGV.Tag = "Equals";
			this.radioButtonEqualsGV.Text = "=  (Equals)";
			this.radioButtonEqualsGV.UseVisualStyleBackColor = true;
			this.radioButtonEqualsGV.CheckedChanged += new System.EventHandler(optionSetGVSign_ValueChanged);
			// 
			// radioButtonNotEqualGV
			// 
			this.radioButtonNotEqualGV.AutoSize = true;
			this.radioButtonNotEqualGV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonNotEqualGV.Location = new System.Drawing.Point(6, 27);
			this.radioButtonNotEqualGV.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonNotEqualGV.Name = "radioButtonNotEqualGV";
			this.radioButtonNotEqualGV.Size = new System.Drawing.Size(93, 17);
			this.radioButtonNotEqualGV.TabIndex = 1;
			this.radioButtonNotEqualGV.TabStop = true;
			this.radioButtonNotEqualGV.Tag = "NotEqual";
			this.radioButtonNotEqualGV.Text = "!=  (Not Equal)";
			this.radioButtonNotEqualGV.UseVisualStyleBackColor = true;
			this.radioButtonNotEqualGV.CheckedChanged += new System.EventHandler(optionSetGVSign_ValueChanged);
			// 
			// radioButtonLessThanGV
			// 
			this.radioButtonLessThanGV.AutoSize = true;
			this.radioButtonLessThanGV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonLessThanGV.Location = new System.Drawing.Point(6, 44);
			this.radioButtonLessThanGV.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonLessThanGV.Name = "radioButtonLessThanGV";
			this.radioButtonLessThanGV.Size = new System.Drawing.Size(93, 17);
			this.radioButtonLessThanGV.TabIndex = 2;
			this.radioButtonLessThanGV.TabStop = true;
			this.radioButtonLessThanGV.Tag = "LessThan";
			this.radioButtonLessThanGV.Text = "<  (Less Than)";
			this.radioButtonLessThanGV.UseVisualStyleBackColor = true;
			this.radioButtonLessThanGV.CheckedChanged += new System.EventHandler(optionSetGVSign_ValueChanged);
			// 
			// radioButtonLessThanEqGV
			// 
			this.radioButtonLessThanEqGV.AutoSize = true;
			this.radioButtonLessThanEqGV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonLessThanEqGV.Location = new System.Drawing.Point(6, 61);
			this.radioButtonLessThanEqGV.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonLessThanEqGV.Name = "radioButtonLessThanEqGV";
			this.radioButtonLessThanEqGV.Size = new System.Drawing.Size(129, 17);
			this.radioButtonLessThanEqGV.TabIndex = 3;
			this.radioButtonLessThanEqGV.TabStop = true;
			this.radioButtonLessThanEqGV.Tag = "LessThanEqual";
			this.radioButtonLessThanEqGV.Text = "<=  (Less Than Equal)";
			this.radioButtonLessThanEqGV.UseVisualStyleBackColor = true;
			this.radioButtonLessThanEqGV.CheckedChanged += new System.EventHandler(optionSetGVSign_ValueChanged);
			// 
			// radioButtonGreaterGV
			// 
			this.radioButtonGreaterGV.AutoSize = true;
			this.radioButtonGreaterGV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonGreaterGV.Location = new System.Drawing.Point(6, 78);
			this.radioButtonGreaterGV.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonGreaterGV.Name = "radioButtonGreaterGV";
			this.radioButtonGreaterGV.Size = new System.Drawing.Size(106, 17);
			this.radioButtonGreaterGV.TabIndex = 4;
			this.radioButtonGreaterGV.TabStop = true;
			this.radioButtonGreaterGV.Tag = "GreaterThan";
			this.radioButtonGreaterGV.Text = ">  (Greater Than)";
			this.radioButtonGreaterGV.UseVisualStyleBackColor = true;
			this.radioButtonGreaterGV.CheckedChanged += new System.EventHandler(optionSetGVSign_ValueChanged);
			// 
			// radioButtonGreaterEqGV
			// 
			this.radioButtonGreaterEqGV.AutoSize = true;
			this.radioButtonGreaterEqGV.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.radioButtonGreaterEqGV.Location = new System.Drawing.Point(6, 95);
			this.radioButtonGreaterEqGV.Margin = new System.Windows.Forms.Padding(0);
			this.radioButtonGreaterEqGV.Name = "radioButtonGreaterEqGV";
			this.radioButtonGreaterEqGV.Size = new System.Drawing.Size(142, 17);
			this.radioButtonGreaterEqGV.TabIndex = 5;
			this.radioButtonGreaterEqGV.TabStop = true;
			this.radioButtonGreaterEqGV.Tag = "GreaterThanEqual";
			this.radioButtonGreaterEqGV.Text = ">=  (Greater Than Equal)";
			this.radioButtonGreaterEqGV.UseVisualStyleBackColor = true;
			this.radioButtonGreaterEqGV.CheckedChanged += new System.EventHandler(optionSetGVSign_ValueChanged);
			// 
			// txtGlobalToGlobal
			// 
			this.txtGlobalToGlobal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.txtGlobalToGlobal.BackColor = System.Drawing.SystemColors.Control;
			this.txtGlobalToGlobal.Enabled = false;
			this.txtGlobalToGlobal.Location = new System.Drawing.Point(72, 162);
			this.txtGlobalToGlobal.Name = "txtGlobalToGlobal";
			this.txtGlobalToGlobal.ReadOnly = true;
			this.txtGlobalToGlobal.Size = new System.Drawing.Size(86, 20);
			this.txtGlobalToGlobal.TabIndex = 10;
			this.txtGlobalToGlobal.TextChanged += new System.EventHandler(this.txtGlobalToGlobal_TextChanged);
			// 
			// btnGlobalToGlobal
			// 
			this.btnGlobalToGlobal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnGlobalToGlobal.Enabled = false;
			this.btnGlobalToGlobal.Location = new System.Drawing.Point(160, 160);
			this.btnGlobalToGlobal.Name = "btnGlobalToGlobal";
			this.btnGlobalToGlobal.Size = new System.Drawing.Size(25, 22);
			this.btnGlobalToGlobal.TabIndex = 9;
			this.btnGlobalToGlobal.Text = "..";
			this.btnGlobalToGlobal.UseVisualStyleBackColor = true;
			this.btnGlobalToGlobal.Click += new System.EventHandler(this.btnGlobalToGlobal_Click);
			// 
			// radioGlobalToGlobal
			// 
			this.radioGlobalToGlobal.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.radioGlobalToGlobal.AutoSize = true;
			this.radioGlobalToGlobal.Location = new System.Drawing.Point(14, 163);
			this.radioGlobalToGlobal.Name = "radioGlobalToGlobal";
			this.radioGlobalToGlobal.Size = new System.Drawing.Size(58, 17);
			this.radioGlobalToGlobal.TabIndex = 7;
			this.radioGlobalToGlobal.Text = "Global:";
			this.radioGlobalToGlobal.UseVisualStyleBackColor = true;
			// 
			// radioGlobalToValue
			// 
			this.radioGlobalToValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.radioGlobalToValue.AutoSize = true;
			this.radioGlobalToValue.Checked = true;
			this.radioGlobalToValue.Location = new System.Drawing.Point(14, 140);
			this.radioGlobalToValue.Name = "radioGlobalToValue";
			this.radioGlobalToValue.Size = new System.Drawing.Size(55, 17);
			this.radioGlobalToValue.TabIndex = 6;
			this.radioGlobalToValue.TabStop = true;
			this.radioGlobalToValue.Text = "Value:";
			this.radioGlobalToValue.UseVisualStyleBackColor = true;
			this.radioGlobalToValue.CheckedChanged += new System.EventHandler(this.radioGlobalToValue_CheckedChanged);
			// 
			// txtGlobalValue
			// 
			this.txtGlobalValue.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.txtGlobalValue.Location = new System.Drawing.Point(72, 139);
			this.txtGlobalValue.Name = "txtGlobalValue";
			this.txtGlobalValue.Size = new System.Drawing.Size(113, 20);
			this.txtGlobalValue.TabIndex = 5;
			this.txtGlobalValue.TextChanged += new System.EventHandler(this.txtGlobalValue_TextChanged);
			// 
			// ultraTreeGV
			// 
			this.ultraTreeGV.Dock = System.Windows.Forms.DockStyle.Left;
			this.ultraTreeGV.HideSelection = false;
			this.ultraTreeGV.ImageIndex = 0;
			this.ultraTreeGV.ImageList = this.imageList;
			this.ultraTreeGV.Location = new System.Drawing.Point(5, 5);
			this.ultraTreeGV.Name = "ultraTreeGV";
			this.ultraTreeGV.SelectedImageIndex = 0;
			this.ultraTreeGV.ShowRootLines = false;
			this.ultraTreeGV.Size = new System.Drawing.Size(258, 182);
			this.ultraTreeGV.TabIndex = 4;
			this.ultraTreeGV.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.ultraTreeGV_AfterSelect);
			// 
			// CreateConditionUC
			// 
			this.BackColor = System.Drawing.Color.White;
			this.Controls.Add(this.panelGV);
			this.Controls.Add(this.panelParameter);
			this.Controls.Add(this.panelResult);
			this.Controls.Add(this.panelTop);
			this.Name = "CreateConditionUC";
			this.Size = new System.Drawing.Size(456, 669);
			this.panelTop.ResumeLayout(false);
			this.panelTop.PerformLayout();
			this.panelParameter.ResumeLayout(false);
			this.panelCondition.ResumeLayout(false);
			this.panelCondition.PerformLayout();
			this.groupBoxParam.ResumeLayout(false);
			this.groupBoxParam.PerformLayout();
			this.panelResult.ResumeLayout(false);
			this.groupBoxPassFail.ResumeLayout(false);
			this.groupBoxPassFail.PerformLayout();
			this.panelGV.ResumeLayout(false);
			this.panelGVRight.ResumeLayout(false);
			this.panelGVRight.PerformLayout();
			this.groupBoxGV.ResumeLayout(false);
			this.groupBoxGV.PerformLayout();
			this.ResumeLayout(false);

		}
		
		/// <summary>
		/// Stores the chosen element index: -2 for Any, -1 for All, or 0 and up. A selected value
		/// that is not a boxed int makes the cast throw, and the catch leaves ParameterIndex as it
		/// was.
		/// </summary>
		private void ultraComboIndex_SelectedValueChanged(object sender, EventArgs e)
		{
			try
			{
				this.condition.ParameterIndex = (int)this.ultraComboIndex.SelectedValue;
			}
			catch
			{
			}

		}


		/// <summary>
		/// Write-only; each assignment rebuilds the parameter tree from scratch using the current
		/// parameterType, so ParameterType must be set first.
		/// </summary>
		[Browsable(false)]
		public ParameterCollection Parameters
		{
			set
			{
				try
				{
					this.treeParameter.Nodes.Clear();
					// Disabled until a parameter with more than one element is selected in
					// treeParameter_AfterSelect.
					this.ultraComboIndex.Enabled = false;

					// A null collection leaves the tree empty.
					if (value == null) return;

					foreach (ParameterCls pcls in value)
					{
						TreeNode node;
						switch (this.parameterType)
						{
							case ConditionParameterType.Input:
								if (pcls.IsInput)
								{
									// The node key is the parameter name; the Condition setter
									// later finds the node with Nodes[ParameterName].
									node = this.treeParameter.Nodes.Add(pcls.Name, pcls.Name);
									node.Tag = pcls;
									node.ImageIndex = 0;
									node.SelectedImageIndex = 0;
								}
								break;
							case ConditionParameterType.Output:
								if (pcls.IsOutput)
								{
									node = this.treeParameter.Nodes.Add(pcls.Name, pcls.Name);
									node.Tag = pcls;
									node.ImageIndex = 1;
									node.SelectedImageIndex = 1;
								}
								break;
							// With Both, every parameter is listed; one that is both input and
							// output gets the input image, because IsInput is tested first.
							case ConditionParameterType.Both:
								node = this.treeParameter.Nodes.Add(pcls.Name, pcls.Name);
								node.Tag = pcls;
								if (pcls.IsInput)
								{
									node.ImageIndex = 0;
									node.SelectedImageIndex = 0;
								}
								else
								{
									node.ImageIndex = 1;
									node.SelectedImageIndex = 1;
								}
								break;

						}
					}
				}
				catch
				{
				}
			}
		}


		/// <summary>
		/// Returns null when no node is selected, because the null SelectedNode throws inside the
		/// try; it also returns null when the tag is not a ParameterCls.
		/// </summary>
		public ParameterCls GetSelectedParameter()
		{
			try
			{
				ParameterCls pclsSelected = (ParameterCls)this.treeParameter.SelectedNode.Tag;
				return pclsSelected;

			}
			catch
			{
			}

			return null;
		}

		/// <summary>
		/// Write-only; it only affects the next Parameters assignment, and does not refilter a tree
		/// that is already filled.
		/// </summary>
		public ConditionParameterType ParameterType
		{
			set { this.parameterType = value; }
		}

		#endregion

		
		/// <summary>
		/// Index of the input image in imageList; the tree code uses the literal 0 for the same
		/// slot.
		/// </summary>
		public const int INPUT_IMAGE = 0;

		/// <summary>
		/// Index of the output image in imageList; the tree code uses the literal 1 for the same
		/// slot.
		/// </summary>
		public const int OUTPUT_IMAGE = 1;
		private Panel panelTop;
		private Panel panelCondition;
		private ImageList imageList;
		private Panel panelParameter;
		private Panel panelResult;
		private ComboBox cmbSelection;
		private Label label1;
		private TreeView treeParameter;
		/// <summary>
		/// Output is the default, so only output parameters are listed unless ParameterType is set.
		/// </summary>
		private ConditionParameterType parameterType = ConditionParameterType.Output;

		private IContainer components;
		private Label labelIndex;
		/// <summary>
		/// The single target that every event handler writes into; the Condition setter swaps it
		/// while loading.
		/// </summary>
		private BaseCondition condition;
		private Panel panelGV;
		private TreeView ultraTreeGV;
		private Panel panelGVRight;
		private Label label4;
		private TextBox txtName;
		private RadioButton radioParamToGlobal;
		private TextBox txtParameterValue;
		private RadioButton radioParamToValue;
		private RadioButton radioGlobalToGlobal;
		private RadioButton radioGlobalToValue;
		private TextBox txtGlobalValue;
		private Button btnParamToGlobal;
		private Button btnGlobalToGlobal;
		private TextBox txtParamToGlobal;
		private TextBox txtGlobalToGlobal;
		private RadioButton radioParamToUL;
		private RadioButton radioParamToLL;
		private ComboBox ultraComboIndex;
		private GroupBox groupBoxPassFail;
		private RadioButton radioButtonFailed;
		private RadioButton radioButtonPassed;
		private GroupBox groupBoxParam;
		private RadioButton radioButtonGreaterThanEq;
		private RadioButton radioButtonGreater;
		private RadioButton radioButtonLessThanEq;
		private RadioButton radioButtonLessThan;
		private RadioButton radioButtonNotEqual;
		private RadioButton radioButtonEquals;
		private GroupBox groupBoxGV;
		private RadioButton radioButtonGreaterEqGV;
		private RadioButton radioButtonGreaterGV;
		private RadioButton radioButtonLessThanEqGV;
		private RadioButton radioButtonLessThanGV;
		private RadioButton radioButtonNotEqualGV;
		private RadioButton radioButtonEqualsGV;
		
		
		
		#region Condition to UC, UC to Condition

		//Get/Set 
		[Browsable(false)]
		public BaseCondition Condition
		{
			//Select process to be done
			get
			{
				return this.condition;
			}
			// While loading, condition points at a throwaway BaseCondition, so the handlers fired
			// by the control changes below write there and not into value. Resets for fields this
			// type does not use are written onto value directly. value becomes the live condition
			// only at the end.
			set
			{
				if (value != null)
				{
					condition = new BaseCondition();

					//Set Name
					txtName.Text = value.Name;

					// Each branch selects its panel, loads its own fields, and clears the other
					// two groups on both the controls and value, so stale data from another type
					// is not kept.
					switch (value.TestConditionType)
					{
						case ConditionType.TestParameters:

							//Set ConditionType
							this.cmbSelection.SelectedValue = ConditionType.TestParameters.ToString();

							//Set ParameterName - will check the null value
							TreeNode objNode = this.treeParameter.Nodes[value.ParameterName];
							// Selecting the node raises AfterSelect, which rebuilds the index list
							// and selects Any (-2). The stored index is applied only after this
							// step, so it is not overwritten. If the name is not in the tree, the
							// lookup gives no node and the selection is cleared.
							this.treeParameter.SelectedNode = objNode;

							//Set Index
							this.ultraComboIndex.SelectedValue = value.ParameterIndex;

							//Set Parameter Sign
							this.SetSelectedRBValue(this.groupBoxParam, value.ParameterSign.ToString());

							// Checking one radio raises radiosParamCompareType_CheckedChanged,
							// which writes into the throwaway condition. LowerLimit and UpperLimit
							// carry no text.
							CompareType compareType = value.CompareToType;
							switch (compareType)
							{
								case CompareType.Constant:
									//Set Parameter value
									txtParameterValue.Text = value.ParameterValue;
									this.radioParamToValue.Checked = true;
									break;
								case CompareType.GlobalVariable:
									txtParamToGlobal.Text = value.GVToCompareName;
									this.radioParamToGlobal.Checked = true;
									break;
								case CompareType.LowerLimit:
									this.radioParamToLL.Checked = true;
									break;
								case CompareType.UpperLimit:
									this.radioParamToUL.Checked = true;
									break;
							}

							//Reset GV to default
							this.ultraTreeGV.SelectedNode = null;
							// From here on the GV, parameter and result fields are written onto
							// value itself, because the handlers only reach the throwaway
							// condition.
							value.GlobalVariableName = "";
							this.SetSelectedRBValue(this.groupBoxGV, ConditionSign.Equals.ToString());
							value.GlobalVariableSign = ConditionSign.Equals;
							txtGlobalValue.Text = "";
							txtGlobalToGlobal.Text = "";
							radioGlobalToValue.Checked = true;
							value.GlobalVariableValue = "";

							//Set Results
							this.SetSelectedRBValue(this.groupBoxPassFail, TestResult.Failed.ToString());
							value.Result = TestResult.Failed;

							break;
						// A name that is not in the tree is registered with QTMGlobalVariable with
						// an empty value, and the tree is then reloaded, so the saved variable can
						// still be selected.
						case ConditionType.GlobalVariables:
							//Set ConditionType
							this.cmbSelection.SelectedValue = ConditionType.GlobalVariables.ToString();
							//Set GV
							try
							{
								TreeNode nodeGV = this.ultraTreeGV.Nodes[value.GlobalVariableName];
								this.ultraTreeGV.SelectedNode = nodeGV;
							}
							catch
							{
								// An empty name creates nothing, and the tree is left with no
								// selection.
								if (value.GlobalVariableName.Length>0)
								{
									//create a new GV named xxButItIsNotInGVManager
									QTMGlobalVariable.SetGlobalVariable(value.GlobalVariableName, "");

									//now Reload
									LoadGV();

									//searC for name now
									TreeNode nodeGV = this.ultraTreeGV.Nodes[value.GlobalVariableName];
									this.ultraTreeGV.SelectedNode = nodeGV;
								}
							}

							//Set Global Variable type
							this.SetSelectedRBValue(this.groupBoxGV, value.GlobalVariableSign.ToString());
							// Only Constant and GlobalVariable apply to global variables; any
							// other stored compare type leaves the radios as they are.
							switch (value.CompareToType)
							{
								case CompareType.Constant:
									//Set GV value
									this.txtGlobalValue.Text = value.GlobalVariableValue;
									this.radioGlobalToValue.Checked = true;
									break;
								case CompareType.GlobalVariable:
									this.txtGlobalToGlobal.Text = value.GVToCompareName;
									this.radioGlobalToGlobal.Checked = true;
									break;
							}


							//Reset TestParameter to default
							this.treeParameter.SelectedNode = null;
							value.ParameterName = "";
							this.SetSelectedRBValue(this.groupBoxParam, ConditionSign.Equals.ToString());
							value.ParameterSign = ConditionSign.Equals;
							txtParameterValue.Text = "";
							txtParamToGlobal.Text = "";
							radioParamToValue.Checked = true;
							value.ParameterValue = "";

							this.ultraComboIndex.Enabled = false;
							// "" is not among the int values the index list holds, so no index
							// item stays selected.
							this.ultraComboIndex.SelectedValue = "";

							//Reset Results to default
							this.SetSelectedRBValue(this.groupBoxPassFail, TestResult.Failed.ToString());
							value.Result = TestResult.Failed;

							break;
						// The stored pass/fail value is kept. The compare type is forced to
						// Constant and GVToCompareName is cleared, because a result check compares
						// against neither.
						case ConditionType.TestResult:
							//Set ConditionType
							this.cmbSelection.SelectedValue = ConditionType.TestResult.ToString();
							//Set Results
							this.SetSelectedRBValue(this.groupBoxPassFail, value.Result.ToString());


							//Reset GV to default
							this.ultraTreeGV.SelectedNode = null;
							value.GlobalVariableName = "";
							this.SetSelectedRBValue(this.groupBoxGV, ConditionSign.Equals.ToString());
							value.GlobalVariableSign = ConditionSign.Equals;
							txtGlobalValue.Text = "";
							txtGlobalToGlobal.Text = "";
							radioGlobalToValue.Checked = true;
							value.GlobalVariableValue = "";


							//Reset TestParameter to default
							this.treeParameter.SelectedNode = null;
							value.ParameterName = "";
							this.SetSelectedRBValue(this.groupBoxParam, ConditionSign.Equals.ToString());
							value.ParameterSign = ConditionSign.Equals;
							txtParameterValue.Text = "";
							txtParamToGlobal.Text = "";
							radioParamToValue.Checked = true;
							value.ParameterValue = "";
							value.GVToCompareName = "";
							value.CompareToType = CompareType.Constant;

							this.ultraComboIndex.Enabled = false;
							this.ultraComboIndex.SelectedValue = "";

							break;
							
						// None is turned into a TestResult condition with every other field at its
						// default; value itself is changed, so the caller's object now has
						// TestResult as its type.
						case ConditionType.None: // reset all to default
							//Set ConditionType

							this.cmbSelection.SelectedValue = ConditionType.TestResult.ToString();
							value.TestConditionType = ConditionType.TestResult;

							//Reset GV to default
							this.ultraTreeGV.SelectedNode = null;
							value.GlobalVariableName = "";
							this.SetSelectedRBValue(this.groupBoxGV, ConditionSign.Equals.ToString());
							value.GlobalVariableSign = ConditionSign.Equals;
							txtGlobalValue.Text = "";
							txtGlobalToGlobal.Text = "";
							radioGlobalToValue.Checked = true;
							value.GlobalVariableValue = "";

							//Reset TestParameter to default
							this.treeParameter.SelectedNode = null;
							value.ParameterName = "";
							this.SetSelectedRBValue(this.groupBoxParam, ConditionSign.Equals.ToString());
							value.ParameterSign = ConditionSign.Equals;
							txtParameterValue.Text = "";
							txtParamToGlobal.Text = "";
							radioParamToValue.Checked = true;
							value.ParameterValue = "";

							this.ultraComboIndex.Enabled = false;
							this.ultraComboIndex.SelectedValue = "";

							//Reset Results to default
							this.SetSelectedRBValue(this.groupBoxPassFail, TestResult.Failed.ToString());
							value.Result = TestResult.Failed;
							value.GVToCompareName = "";
							value.CompareToType = CompareType.Constant;

							this.ultraComboIndex.Enabled = false;
							this.ultraComboIndex.SelectedValue = "";
							
							break;							
					}
					
				}
				
				// A null value is stored as well, which leaves the handlers with no condition to
				// write into.
				this.condition = value;
			}

		}
		
		
		//Selection - UC Change
		private void cmbSelection_SelectedValueChanged(object sender, EventArgs e)
		{
			// All three panels are hidden and undocked first, so exactly one panel is shown and
			// fills the control.
			try
			{
				this.panelParameter.Dock = DockStyle.None;
				this.panelResult.Dock = DockStyle.None;
				this.panelGV.Dock = DockStyle.None;
				this.panelParameter.Visible = false;
				this.panelResult.Visible = false;
				this.panelGV.Visible = false;

				//Select Process
				ConditionType conditionType = ConditionType.TestParameters;
				// Works because the combo keys are ConditionType member names. A parse failure, or
				// a null condition, is absorbed by the catch after the panels are hidden.
				conditionType = (ConditionType)Enum.Parse(conditionType.GetType(), this.cmbSelection.SelectedValue.ToString());

				//Show Select panel
				switch (conditionType)
				{
					case ConditionType.TestParameters:
						this.panelParameter.Visible = true;
						this.panelParameter.Dock = DockStyle.Fill;
						// The compare type is derived again from the radios of the panel being
						// shown. For example, switching to GlobalVariables with
						// radioGlobalToGlobal checked sets GlobalVariable and copies
						// txtGlobalToGlobal.Text into GVToCompareName.
						this.condition.TestConditionType = conditionType;
						if (this.radioParamToValue.Checked == true)
						{
							this.condition.CompareToType = CompareType.Constant;
						}
						else if(this.radioParamToGlobal.Checked == true)
						{
							this.condition.CompareToType = CompareType.GlobalVariable;
							this.condition.GVToCompareName = this.txtParamToGlobal.Text;
						}
						else if(this.radioParamToLL.Checked ==true)
						{
							this.condition.CompareToType = CompareType.LowerLimit;
						}
						else   // Upper Limit
						{
							this.condition.CompareToType = CompareType.UpperLimit;
						}
						break;
					case ConditionType.TestResult:
						this.panelResult.Visible = true;
						this.panelResult.Dock = DockStyle.Fill;
						this.condition.TestConditionType = conditionType;


						break;
					case ConditionType.GlobalVariables:
						this.panelGV.Visible = true;
						this.panelGV.Dock = DockStyle.Fill;
						this.condition.TestConditionType = conditionType;
						if (this.radioGlobalToValue.Checked == true)
						{
							this.condition.CompareToType = CompareType.Constant;
						}
						else
						{
							this.condition.CompareToType = CompareType.GlobalVariable;
							this.condition.GVToCompareName = this.txtGlobalToGlobal.Text;
						}

						break;
						
				}
			}
			catch
			{
			}
		}

		
		
		/// <summary>
		/// Same steps as cmbSelection_SelectedValueChanged; keep the two in step if either changes.
		/// </summary>
		private void cmbSelection_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				this.panelParameter.Dock = DockStyle.None;
				this.panelResult.Dock = DockStyle.None;
				this.panelGV.Dock = DockStyle.None;
				this.panelParameter.Visible = false;
				this.panelResult.Visible = false;
				this.panelGV.Visible = false;
				//Select Process
				ConditionType conditionType = ConditionType.TestParameters;
				conditionType = (ConditionType) Enum.Parse(conditionType.GetType(), this.cmbSelection.SelectedValue.ToString());
				//Show Select panel
				switch (conditionType)
				{
					case ConditionType.TestParameters:
						this.panelParameter.Visible = true;
						this.panelParameter.Dock = DockStyle.Fill;
						this.condition.TestConditionType = conditionType;
						if (this.radioParamToValue.Checked == true)
						{
							this.condition.CompareToType = CompareType.Constant;
						}
						else if(this.radioParamToGlobal.Checked == true)
						{
							this.condition.CompareToType = CompareType.GlobalVariable;
							this.condition.GVToCompareName = this.txtParamToGlobal.Text;
						}
						else if(this.radioParamToLL.Checked ==true)
						{
							this.condition.CompareToType = CompareType.LowerLimit;
						}
						else   // Upper Limit
						{
							this.condition.CompareToType = CompareType.UpperLimit;
						}
						break;
					case ConditionType.TestResult:
						this.panelResult.Visible = true;
						this.panelResult.Dock = DockStyle.Fill;
						this.condition.TestConditionType = conditionType;
						break;
					case ConditionType.GlobalVariables:
						this.panelGV.Visible = true;
						this.panelGV.Dock = DockStyle.Fill;
						this.condition.TestConditionType = conditionType;
						if (this.radioGlobalToValue.Checked == true)
						{
							this.condition.CompareToType = CompareType.Constant;
						}
						else
						{
							this.condition.CompareToType = CompareType.GlobalVariable;
							this.condition.GVToCompareName = this.txtGlobalToGlobal.Text;
						}
						break;
				}
			}
			catch
			{
			}
		}

		
		
		//Parameter to condition
		private void treeParameter_AfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				// The node tag is the ParameterCls stored by the Parameters setter.
				ParameterCls pclsSelected = (ParameterCls)e.Node.Tag;
				condition.ParameterName = pclsSelected.Name;

				if (pclsSelected.NoOfElements > 1)
				{
					this.labelIndex.Enabled = true;
					this.ultraComboIndex.Enabled = true;
					
					
					// Setting DataSource to null first lets ValueMember and DisplayMember be set
					// again before the new list is bound.
					this.ultraComboIndex.DataSource = null;
					this.ultraComboIndex.ValueMember = "Value";
					this.ultraComboIndex.DisplayMember = "Key";

					// Example: NoOfElements of 3 gives Any (-2), All (-1), 0, 1 and 2; Any is then
					// selected, which writes -2 into ParameterIndex.
					var pValues = new Dictionary<string, int>();
					pValues.Add("Any", -2);
					pValues.Add("All", -1);

					for (int i = 0; i< pclsSelected.NoOfElements; i++)
					{
						pValues.Add(i.ToString(), i);
					}

					this.ultraComboIndex.DataSource = pValues.ToList();
					this.ultraComboIndex.SelectedValue = (int)-2;
				}
				else
				{
					// -3 is not among the values the list holds; for a single-element parameter
					// the index combo is disabled.
					this.ultraComboIndex.SelectedValue = (int)-3;
					this.ultraComboIndex.Enabled = false;
					this.labelIndex.Enabled = false;
				}

				// Only output parameters can be compared with their limits. For an input
				// parameter, a checked limit radio is moved back to Value before the limit radios
				// are disabled, so the compare type does not stay on a limit.
				if (pclsSelected.IsOutput)
				{
					this.radioParamToLL.Enabled = true;
					this.radioParamToUL.Enabled = true;
				}
				else
				{
					if (this.radioParamToLL.Checked || this.radioParamToUL.Checked)
					{
						this.radioParamToValue.Checked = true;
					}
					this.radioParamToLL.Enabled = false;
					this.radioParamToUL.Enabled = false;
				}
			}
			catch
			{
			}
		}
		
		#endregion


		#region CreateCondition UC Events-Radio GroupBoxes involved in building condition

		/// <summary>
		/// Returns the Tag of the first checked radio in the group. With none checked, ctrl is null
		/// and the call throws; the handlers that call this catch it.
		/// </summary>
		private string GetSelectedRBValue(GroupBox groupBox)
		{
			var ctrl = groupBox.Controls
				.OfType<RadioButton>()
				.FirstOrDefault(n => n.Checked);
			return ctrl.Tag.ToString();
		}

		/// <summary>
		/// RBText must equal one radio's Tag, otherwise ctrl is null and this throws. Checking a
		/// radio unchecks its siblings and raises their CheckedChanged handlers.
		/// </summary>
		private void SetSelectedRBValue(GroupBox groupBox, string RBText)
		{
			var ctrl= groupBox.Controls
				.OfType<RadioButton>()
				.FirstOrDefault(n => n.Tag.ToString()==RBText);
			ctrl.Checked = true;
		}

		/// <summary>
		/// Runs for both the radio that is checked and the one that is unchecked. It re-reads the
		/// group each time, so after the last call ParameterSign matches the checked radio.
		/// </summary>
		private void optionSetConditions_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				string sign = GetSelectedRBValue(this.groupBoxParam);

				switch (sign)
				{
					case "Equals":
						condition.ParameterSign = ConditionSign.Equals;
						break;
					case "NotEqual":
						condition.ParameterSign = ConditionSign.NotEqual;
						break;
					case "GreaterThan":
						condition.ParameterSign = ConditionSign.GreaterThan;
						break;
					case "GreaterThanEqual":
						condition.ParameterSign = ConditionSign.GreaterThanEqual;
						break;
					case "LessThan":
						condition.ParameterSign = ConditionSign.LessThan;
						break;
					case "LessThanEqual":
						condition.ParameterSign = ConditionSign.LessThanEqual;
						break;
				}

			}
			catch
			{
			}
		}

		/// <summary>
		/// Runs for both Passed and Failed on a change; each call reads whichever radio is checked
		/// at that moment.
		/// </summary>
		private void optionSetPassFail_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				string result = GetSelectedRBValue(this.groupBoxPassFail);
				switch (result)
				{
					case "Passed":
						condition.Result = TestResult.Passed;
						break;
					case "Failed":
						condition.Result = TestResult.Failed;
						break;
				}
			}
			catch
			{
			}
		}


		//Global Variables
		private void ultraTreeGV_AfterSelect(object sender, TreeViewEventArgs e)
		{
			try
			{
				// Uses the node text, which LoadGV sets equal to the node key.
				condition.GlobalVariableName = e.Node.Text;
			}
			catch
			{
			}
		}


		/// <summary>
		/// Same mapping as optionSetConditions_ValueChanged, but it writes GlobalVariableSign.
		/// </summary>
		private void optionSetGVSign_ValueChanged(object sender, EventArgs e)
		{
			try
			{
				string sign = GetSelectedRBValue(this.groupBoxGV);

				switch (sign)
				{
					case "Equals":
						condition.GlobalVariableSign = ConditionSign.Equals;
						break;
					case "NotEqual":
						condition.GlobalVariableSign = ConditionSign.NotEqual;
						break;
					case "GreaterThan":
						condition.GlobalVariableSign = ConditionSign.GreaterThan;
						break;
					case "GreaterThanEqual":
						condition.GlobalVariableSign = ConditionSign.GreaterThanEqual;
						break;
					case "LessThan":
						condition.GlobalVariableSign = ConditionSign.LessThan;
						break;
					case "LessThanEqual":
						condition.GlobalVariableSign = ConditionSign.LessThanEqual;
						break;
				}

			}
			catch
			{
			}
		}

		/// <summary>
		/// Wired only to radioGlobalToValue. Checking radioGlobalToGlobal unchecks this radio, so
		/// this one handler covers both transitions.
		/// </summary>
		private void radioGlobalToValue_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioGlobalToValue.Checked == true)
			{
				this.txtGlobalValue.Enabled = true;

				this.btnGlobalToGlobal.Enabled = false;
				this.txtGlobalToGlobal.Enabled = false;
				this.txtGlobalToGlobal.BackColor = SystemColors.Control;

				condition.CompareToType = CompareType.Constant;
				condition.GlobalVariableValue = this.txtGlobalValue.Text;
			}
			else if (this.radioGlobalToGlobal.Checked == true)
			{
				this.txtGlobalValue.Enabled = false;

				this.btnGlobalToGlobal.Enabled = true;
				this.txtGlobalToGlobal.Enabled = true;
				this.txtGlobalToGlobal.BackColor = SystemColors.Window;

				condition.CompareToType = CompareType.GlobalVariable;
				// GVToCompareName is shared with the parameter panel's global text box, so
				// whichever box wrote last decides its value.
				condition.GVToCompareName = this.txtGlobalToGlobal.Text;
			}
			else  //both are unchecked so set it to default value
			{
				this.txtGlobalValue.Enabled = true;

				this.btnGlobalToGlobal.Enabled = false;
				this.txtGlobalToGlobal.Enabled = false;
				this.txtGlobalToGlobal.BackColor = SystemColors.Control;

				condition.CompareToType = CompareType.Constant;
				condition.GlobalVariableValue = this.txtGlobalValue.Text;

				// If neither radio is checked, Value is checked again; this runs the handler again
				// through its first branch.
				this.radioGlobalToValue.Checked = true;
			}

		}


		/// <summary>
		/// Wired to all four compare radios; each change fires it for the radio being unchecked and
		/// for the one being checked, and the radio found checked decides the state.
		/// </summary>
		private void radiosParamCompareType_CheckedChanged(object sender, EventArgs e)
		{
			if (this.radioParamToValue.Checked == true)
			{
				this.txtParameterValue.Enabled = true;
				this.btnParamToGlobal.Enabled = false;
				this.txtParamToGlobal.Enabled = false;
				this.txtParamToGlobal.BackColor = SystemColors.Control;

				condition.CompareToType = CompareType.Constant;
				condition.ParameterValue = this.txtParameterValue.Text;
			}
			else if (this.radioParamToGlobal.Checked == true)
			{
				this.txtParameterValue.Enabled = false;
				this.btnParamToGlobal.Enabled = true;
				this.txtParamToGlobal.Enabled = true;
				this.txtParamToGlobal.BackColor = SystemColors.Window;


				condition.CompareToType = CompareType.GlobalVariable;
				condition.GVToCompareName = this.txtParamToGlobal.Text;
			}
			else if (this.radioParamToLL.Checked == true)
			{
				this.txtParameterValue.Enabled = false;
				this.btnParamToGlobal.Enabled = false;
				this.txtParamToGlobal.Enabled = false;
				this.txtParamToGlobal.BackColor = SystemColors.Control;

				condition.CompareToType = CompareType.LowerLimit;
			}
			else if (this.radioParamToUL.Checked == true)
			{
				this.txtParameterValue.Enabled = false;
				this.btnParamToGlobal.Enabled = false;
				this.txtParamToGlobal.Enabled = false;
				this.txtParamToGlobal.BackColor = SystemColors.Control;

				condition.CompareToType = CompareType.UpperLimit;

			}
			else  //both are unchecked so set it to default value
			{
				this.txtParameterValue.Enabled = true;
				this.btnParamToGlobal.Enabled = false;
				this.txtParamToGlobal.Enabled = false;
				this.txtParamToGlobal.BackColor = SystemColors.Control;

				condition.CompareToType = CompareType.Constant;
				condition.ParameterValue = this.txtParameterValue.Text;

				this.radioParamToValue.Checked = true;
			}

		}

		private void btnGlobalToGlobal_Click(object sender, EventArgs e)
		{
			QTMGlobalVariablesDialog frm = new QTMGlobalVariablesDialog();

			// An empty box leaves the dialog's CurrentSelection unset.
			if (txtGlobalToGlobal.Text != "")
			{
				frm.CurrentSelection = txtGlobalToGlobal.Text;
			}


			if (frm.ShowDialog() == DialogResult.OK)
			{
				txtGlobalToGlobal.Text = frm.CurrentSelection;
				// On OK, the tree is reloaded so it reflects the global-variable store after the
				// dialog closes.
				LoadGV();
			}
		}

		private void btnParamToGlobal_Click(object sender, EventArgs e)
		{
			QTMGlobalVariablesDialog frm = new QTMGlobalVariablesDialog();

			if (txtParamToGlobal.Text != "")
			{
				frm.CurrentSelection = txtParamToGlobal.Text;
			}

			if (frm.ShowDialog() == DialogResult.OK)
			{
				txtParamToGlobal.Text = frm.CurrentSelection;
				// Setting the text raises txtParamToGlobal_TextChanged, which copies the name into
				// GVToCompareName.
				LoadGV();
			}


		}

		/// <summary>
		/// This and the following text handlers have no try, so condition must be non-null by the
		/// time the user edits.
		/// </summary>
		private void txtGlobalValue_TextChanged(object sender, EventArgs e)
		{
			condition.GlobalVariableValue = this.txtGlobalValue.Text;
		}

		private void txtGlobalToGlobal_TextChanged(object sender, EventArgs e)
		{
			condition.GVToCompareName = this.txtGlobalToGlobal.Text;
		}

		private void txtParameterValue_TextChanged(object sender, EventArgs e)
		{
			condition.ParameterValue = this.txtParameterValue.Text;
		}

		private void txtParamToGlobal_TextChanged(object sender, EventArgs e)
		{
			condition.GVToCompareName = this.txtParamToGlobal.Text;
		}

		private void txtName_TextChanged(object sender, EventArgs e)
		{
			// The name is stored trimmed, so "  A1 " becomes "A1".
			condition.Name = this.txtName.Text.Trim();
		}

		/// <summary>
		/// Called from the constructor, the Condition setter and both dialog buttons; any failure
		/// is absorbed by the catch, which can leave the tree only partly filled.
		/// </summary>
		public void LoadGV()
		{
			try
			{

				// Key and text are both the variable name: Condition looks nodes up by key and
				// ultraTreeGV_AfterSelect reads the text. The selected variable stays selected;
				// the selection is dropped before clearing, which would otherwise select (under
				// Mono) each following node in turn and so change the condition's variable.
				string selected = this.ultraTreeGV.SelectedNode == null ? null : this.ultraTreeGV.SelectedNode.Name;
				this.ultraTreeGV.SelectedNode = null;
				this.ultraTreeGV.Nodes.Clear();
				// Nodes follow the order of SortedGVNames.
				foreach (string gvName in QTMGlobalVariable.SortedGVNames)
				{
					this.ultraTreeGV.Nodes.Add(gvName, gvName);
				}
				if (selected != null)
				{
					// If the variable is gone after the reload, the lookup gives no node and
					// nothing stays selected. Otherwise AfterSelect writes the same name back into
					// the condition.
					this.ultraTreeGV.SelectedNode = this.ultraTreeGV.Nodes[selected];
				}
			}
			catch {}
		}



		#endregion
	}
}
