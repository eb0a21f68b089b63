/*
 * A dialog form that lets the user choose which methods of one loaded test assembly become tests,
 * and which parameters of each test are checked. The constructor builds a source tree of assembly,
 * classes and methods, and copies methods already marked Selected into a flat tests tree. Further
 * methods are added by double-click, drag and drop or the context menu. Selecting a test rebuilds
 * the input and output parameter trees and splits its key into namespace, class and method in the
 * status bar. Every choice is written at once into the TestMethod.Selected and
 * TestParameter.CheckedState objects held in node Tags, and nodes in both trees are matched by the
 * key "class full name.method name".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

using System.Reflection;
using RALNOZA.QTMDotNetKernel.Registry;
using RALNOZA.QTMDotNetKernelInterface;

namespace RALNOZA.QTMDotNetKernel.Dialogs
{
	/// <summary>
	/// Apart from the tree nodes themselves, the form holds no selection state: node Tags point at
	/// the TestAssembly, TestClass, TestMethod and TestParameter objects, and each edit goes
	/// straight to them.
	/// </summary>
	public class DotNetTestSelectionUI : System.Windows.Forms.Form
	{
        #region Constants
        /// <summary>
        /// Indices into imageList; the legend labels in panelBottom use the same numbers (Assembly
        /// 0, Class 1, Method 2, Namespace 3, Property 4, Argument 5), so reordering the images
        /// changes icons and legend together.
        /// </summary>
        internal const int IMG_ASSEMBLY = 0;
        internal const int IMG_CLASS = 1;
        internal const int IMG_METHOD = 2;
        internal const int IMG_NAMESPACE = 3;
        internal const int IMG_PROPERTY = 4;
        internal const int IMG_ARGUMENTS = 5;
        #endregion

		#region Panels
        private System.Windows.Forms.Panel panelTests;
        private System.Windows.Forms.Panel panelTestTop;
        private System.Windows.Forms.Label lblTests;
        private System.Windows.Forms.Panel panelParameters;
        private System.Windows.Forms.Panel panelInputParam;
        private System.Windows.Forms.Label lblInputParam;
        private System.Windows.Forms.Panel panelMain;
		private System.Windows.Forms.Splitter splitter1;
		private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Panel panelBottom;
		private System.Windows.Forms.Button btnOk;
		private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Panel panelClasses;
        private System.Windows.Forms.Panel panelClassesTop;
        private System.Windows.Forms.Label lblTestClasses;
        private System.Windows.Forms.Splitter splitter3;
        private System.Windows.Forms.Panel panelOutputParam;
        private System.Windows.Forms.Label lblOutputParameters;
        #endregion

		#region Others
        /// <summary>
        /// Source tree with the assembly file as root, its classes below it and each class's
        /// methods below those; method nodes carry the same key that treeTests uses.
        /// </summary>
        private System.Windows.Forms.TreeView treeClasses;
        private System.Windows.Forms.ImageList imageList;
        /// <summary>
        /// Check-box tree rebuilt by CreateParameterTrees for every parameter whose IOType is not
        /// "Input"; each node's Checked mirrors its TestParameter.CheckedState.
        /// </summary>
        private System.Windows.Forms.TreeView treeOutputProperties;
        /// <summary>
        /// Flat list of chosen tests, one node per TestMethod, keyed like the method node in
        /// treeClasses so a duplicate can be found by key.
        /// </summary>
        private System.Windows.Forms.TreeView treeTests;
		/// <summary>
		/// Check-box tree for parameters whose IOType is "Input", rebuilt whenever a test is
		/// selected.
		/// </summary>
		private System.Windows.Forms.TreeView treeInputProperties;
        /// <summary>
        /// One ToolTip shared by treeTests and both parameter trees; its Active flag covers all
        /// three, so whichever MouseMove handler ran last decides whether tips show.
        /// </summary>
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.StatusBar statusBar;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.StatusBarPanel ultraStatusPanel1;
        private System.Windows.Forms.StatusBarPanel ultraStatusPanel2;
        private System.Windows.Forms.StatusBarPanel ultraStatusPanel3;
		#endregion

        /// <summary>
        /// Status bar panels that SetStatus looks up by these Name values ("Namespace", "Class",
        /// "Method").
        /// </summary>
        private System.Windows.Forms.StatusBarPanel Namespace;
        private System.Windows.Forms.StatusBarPanel Class;
        private System.Windows.Forms.StatusBarPanel Method;

        private System.Windows.Forms.ContextMenuStrip contextMenuTestClass;
        private System.Windows.Forms.ToolStripMenuItem addAllMethodMenuItem;
        private System.Windows.Forms.ToolStripMenuItem addMethodMenuItem;
        private System.Windows.Forms.ContextMenuStrip contextMenuTests;
        private System.Windows.Forms.ToolStripMenuItem deleteMenuItem;
        private System.Windows.Forms.ToolStripMenuItem resetParamSelectMenuItem;
        private System.ComponentModel.IContainer components;

        #region Constructors

        public DotNetTestSelectionUI(TestAssembly testAssembly)
		{
			
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
            this.treeClasses.Sort();
            // The legend labels depend on the image order in imageList.
            this.Namespace.Icon = System.Drawing.Icon.FromHandle(((Bitmap)this.imageList.Images[IMG_NAMESPACE]).GetHicon());  
            this.Class.Icon = System.Drawing.Icon.FromHandle(((Bitmap)this.imageList.Images[IMG_CLASS]).GetHicon());  
            this.Method.Icon = System.Drawing.Icon.FromHandle(((Bitmap)this.imageList.Images[IMG_METHOD]).GetHicon());  

            // Loading runs after InitializeComponent because LoadAssembly may call AddNewTest,
            // which needs treeTests and the image list to exist.
            this.LoadAssembly(testAssembly);
		}
	
		#endregion

		#region Methods

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only an explicit dispose releases the components container, which owns the image
			// list, the tool tip and both context menus created with it in InitializeComponent.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DotNetTestSelectionUI));
            this.Namespace = new System.Windows.Forms.StatusBarPanel();
            this.Class = new System.Windows.Forms.StatusBarPanel();
            this.Method = new System.Windows.Forms.StatusBarPanel();
            this.panelMain = new System.Windows.Forms.Panel();
            this.panelClasses = new System.Windows.Forms.Panel();
            this.treeClasses = new System.Windows.Forms.TreeView();
            this.contextMenuTestClass = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addAllMethodMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.addMethodMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.panelClassesTop = new System.Windows.Forms.Panel();
            this.lblTestClasses = new System.Windows.Forms.Label();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.panelTests = new System.Windows.Forms.Panel();
            this.treeTests = new System.Windows.Forms.TreeView();
            this.contextMenuTests = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.deleteMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.resetParamSelectMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panelTestTop = new System.Windows.Forms.Panel();
            this.lblTests = new System.Windows.Forms.Label();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.panelParameters = new System.Windows.Forms.Panel();
            this.panelOutputParam = new System.Windows.Forms.Panel();
            this.treeOutputProperties = new System.Windows.Forms.TreeView();
            this.lblOutputParameters = new System.Windows.Forms.Label();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.panelInputParam = new System.Windows.Forms.Panel();
            this.treeInputProperties = new System.Windows.Forms.TreeView();
            this.lblInputParam = new System.Windows.Forms.Label();
            this.panelBottom = new System.Windows.Forms.Panel();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.statusBar = new System.Windows.Forms.StatusBar();
            this.btnOk = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.Namespace)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Class)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.Method)).BeginInit();
            this.panelMain.SuspendLayout();
            this.panelClasses.SuspendLayout();
            this.contextMenuTestClass.SuspendLayout();
            this.panelClassesTop.SuspendLayout();
            this.panelTests.SuspendLayout();
            this.contextMenuTests.SuspendLayout();
            this.panelTestTop.SuspendLayout();
            this.panelParameters.SuspendLayout();
            this.panelOutputParam.SuspendLayout();
            this.panelInputParam.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // Namespace
            // 
            this.Namespace.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.Namespace.Name = "Namespace";
            this.Namespace.Width = 285;
            // 
            // Class
            // 
            this.Class.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.Class.Name = "Class";
            this.Class.Width = 285;
            // 
            // Method
            // 
            this.Method.AutoSize = System.Windows.Forms.StatusBarPanelAutoSize.Spring;
            this.Method.Name = "Method";
            this.Method.Width = 285;
            // 
            // panelMain
            // 
            this.panelMain.BackColor = System.Drawing.SystemColors.ControlLight;
            this.panelMain.Controls.Add(this.panelClasses);
            this.panelMain.Controls.Add(this.splitter1);
            this.panelMain.Controls.Add(this.panelTests);
            this.panelMain.Controls.Add(this.splitter2);
            this.panelMain.Controls.Add(this.panelParameters);
            this.panelMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelMain.Location = new System.Drawing.Point(0, 0);
            this.panelMain.Name = "panelMain";
            this.panelMain.Padding = new System.Windows.Forms.Padding(5);
            this.panelMain.Size = new System.Drawing.Size(872, 587);
            this.panelMain.TabIndex = 0;
            // 
            // panelClasses
            // 
            this.panelClasses.Controls.Add(this.treeClasses);
            this.panelClasses.Controls.Add(this.panelClassesTop);
            this.panelClasses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelClasses.Location = new System.Drawing.Point(5, 5);
            this.panelClasses.Name = "panelClasses";
            this.panelClasses.Size = new System.Drawing.Size(288, 577);
            this.panelClasses.TabIndex = 0;
            // 
            // treeClasses
            // 
            this.treeClasses.AllowDrop = true;
            this.treeClasses.ContextMenuStrip = this.contextMenuTestClass;
            this.treeClasses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeClasses.ImageIndex = 0;
            this.treeClasses.ImageList = this.imageList;
            this.treeClasses.Location = new System.Drawing.Point(0, 16);
            this.treeClasses.Name = "treeClasses";
            this.treeClasses.PathSeparator = ".";
            this.treeClasses.SelectedImageIndex = 0;
            this.treeClasses.ShowRootLines = false;
            this.treeClasses.Size = new System.Drawing.Size(288, 561);
            this.treeClasses.TabIndex = 0;
            this.treeClasses.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeClasses_ItemDrag);
            this.treeClasses.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeClasses_AfterSelect);
            this.treeClasses.DragOver += new System.Windows.Forms.DragEventHandler(this.treeClasses_DragOver);
            this.treeClasses.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeClasses_MouseDown);
            // 
            // contextMenuTestClass
            // 
            this.contextMenuTestClass.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addAllMethodMenuItem,
            this.addMethodMenuItem});
            this.contextMenuTestClass.Name = "contextMenuTestClass";
            this.contextMenuTestClass.Size = new System.Drawing.Size(164, 48);
            this.contextMenuTestClass.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenu_ItemClicked);
            // 
            // addAllMethodMenuItem
            // 
            this.addAllMethodMenuItem.Name = "addAllMethodMenuItem";
            this.addAllMethodMenuItem.Size = new System.Drawing.Size(163, 22);
            this.addAllMethodMenuItem.Text = "&Add All Methods";
            // 
            // addMethodMenuItem
            // 
            this.addMethodMenuItem.Name = "addMethodMenuItem";
            this.addMethodMenuItem.Size = new System.Drawing.Size(163, 22);
            this.addMethodMenuItem.Text = "Add &Method";
            // 
            // imageList
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "");
            this.imageList.Images.SetKeyName(1, "");
            this.imageList.Images.SetKeyName(2, "");
            this.imageList.Images.SetKeyName(3, "");
            this.imageList.Images.SetKeyName(4, "");
            this.imageList.Images.SetKeyName(5, "");
            // 
            // panelClassesTop
            // 
            this.panelClassesTop.Controls.Add(this.lblTestClasses);
            this.panelClassesTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelClassesTop.Location = new System.Drawing.Point(0, 0);
            this.panelClassesTop.Name = "panelClassesTop";
            this.panelClassesTop.Size = new System.Drawing.Size(288, 16);
            this.panelClassesTop.TabIndex = 0;
            // 
            // lblTestClasses
            // 
            this.lblTestClasses.BackColor = System.Drawing.Color.RoyalBlue;
            this.lblTestClasses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTestClasses.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTestClasses.ForeColor = System.Drawing.Color.White;
            this.lblTestClasses.Location = new System.Drawing.Point(0, 0);
            this.lblTestClasses.Name = "lblTestClasses";
            this.lblTestClasses.Size = new System.Drawing.Size(288, 16);
            this.lblTestClasses.TabIndex = 0;
            this.lblTestClasses.Text = "Test Classes";
            this.lblTestClasses.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // splitter1
            // 
            this.splitter1.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter1.Location = new System.Drawing.Point(293, 5);
            this.splitter1.Name = "splitter1";
            this.splitter1.Size = new System.Drawing.Size(3, 577);
            this.splitter1.TabIndex = 0;
            this.splitter1.TabStop = false;
            // 
            // panelTests
            // 
            this.panelTests.Controls.Add(this.treeTests);
            this.panelTests.Controls.Add(this.panelTestTop);
            this.panelTests.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelTests.Location = new System.Drawing.Point(296, 5);
            this.panelTests.Name = "panelTests";
            this.panelTests.Size = new System.Drawing.Size(304, 577);
            this.panelTests.TabIndex = 1;
            // 
            // treeTests
            // 
            this.treeTests.AllowDrop = true;
            this.treeTests.ContextMenuStrip = this.contextMenuTests;
            this.treeTests.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeTests.HideSelection = false;
            this.treeTests.ImageIndex = 0;
            this.treeTests.ImageList = this.imageList;
            this.treeTests.Location = new System.Drawing.Point(0, 16);
            this.treeTests.Name = "treeTests";
            this.treeTests.SelectedImageIndex = 0;
            this.treeTests.Size = new System.Drawing.Size(304, 561);
            this.treeTests.TabIndex = 0;
            this.treeTests.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeTests_AfterSelect);
            this.treeTests.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeTests_DragDrop);
            this.treeTests.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeTests_DragEnter);
            this.treeTests.DragOver += new System.Windows.Forms.DragEventHandler(this.treeTests_DragOver);
            this.treeTests.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeTests_MouseDown);
            this.treeTests.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeTests_MouseMove);
            // 
            // contextMenuTests
            // 
            this.contextMenuTests.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.deleteMenuItem,
            this.resetParamSelectMenuItem});
            this.contextMenuTests.Name = "contextMenuTestClass";
            this.contextMenuTests.Size = new System.Drawing.Size(211, 48);
            this.contextMenuTests.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenu_ItemClicked);
            // 
            // deleteMenuItem
            // 
            this.deleteMenuItem.Name = "deleteMenuItem";
            this.deleteMenuItem.ShortcutKeys = System.Windows.Forms.Keys.Delete;
            this.deleteMenuItem.Size = new System.Drawing.Size(210, 22);
            this.deleteMenuItem.Text = "&Delete";
            // 
            // resetParamSelectMenuItem
            // 
            this.resetParamSelectMenuItem.Name = "resetParamSelectMenuItem";
            this.resetParamSelectMenuItem.Size = new System.Drawing.Size(210, 22);
            this.resetParamSelectMenuItem.Text = "&Reset Parameter Selection";
            // 
            // panelTestTop
            // 
            this.panelTestTop.Controls.Add(this.lblTests);
            this.panelTestTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTestTop.Location = new System.Drawing.Point(0, 0);
            this.panelTestTop.Name = "panelTestTop";
            this.panelTestTop.Size = new System.Drawing.Size(304, 16);
            this.panelTestTop.TabIndex = 0;
            // 
            // lblTests
            // 
            this.lblTests.BackColor = System.Drawing.Color.RoyalBlue;
            this.lblTests.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblTests.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblTests.ForeColor = System.Drawing.Color.White;
            this.lblTests.Location = new System.Drawing.Point(0, 0);
            this.lblTests.Name = "lblTests";
            this.lblTests.Size = new System.Drawing.Size(304, 16);
            this.lblTests.TabIndex = 0;
            this.lblTests.Text = "Tests";
            this.lblTests.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // splitter2
            // 
            this.splitter2.Dock = System.Windows.Forms.DockStyle.Right;
            this.splitter2.Location = new System.Drawing.Point(600, 5);
            this.splitter2.Name = "splitter2";
            this.splitter2.Size = new System.Drawing.Size(3, 577);
            this.splitter2.TabIndex = 2;
            this.splitter2.TabStop = false;
            // 
            // panelParameters
            // 
            this.panelParameters.Controls.Add(this.panelOutputParam);
            this.panelParameters.Controls.Add(this.splitter3);
            this.panelParameters.Controls.Add(this.panelInputParam);
            this.panelParameters.Dock = System.Windows.Forms.DockStyle.Right;
            this.panelParameters.Location = new System.Drawing.Point(603, 5);
            this.panelParameters.Name = "panelParameters";
            this.panelParameters.Size = new System.Drawing.Size(264, 577);
            this.panelParameters.TabIndex = 3;
            // 
            // panelOutputParam
            // 
            this.panelOutputParam.Controls.Add(this.treeOutputProperties);
            this.panelOutputParam.Controls.Add(this.lblOutputParameters);
            this.panelOutputParam.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelOutputParam.Location = new System.Drawing.Point(0, 299);
            this.panelOutputParam.Name = "panelOutputParam";
            this.panelOutputParam.Size = new System.Drawing.Size(264, 278);
            this.panelOutputParam.TabIndex = 2;
            // 
            // treeOutputProperties
            // 
            this.treeOutputProperties.AllowDrop = true;
            this.treeOutputProperties.CheckBoxes = true;
            this.treeOutputProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeOutputProperties.ImageIndex = 0;
            this.treeOutputProperties.ImageList = this.imageList;
            this.treeOutputProperties.Location = new System.Drawing.Point(0, 16);
            this.treeOutputProperties.Name = "treeOutputProperties";
            this.treeOutputProperties.SelectedImageIndex = 0;
            this.treeOutputProperties.Size = new System.Drawing.Size(264, 262);
            this.treeOutputProperties.TabIndex = 0;
            this.treeOutputProperties.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeOutputProperties_BeforeCheck);
            this.treeOutputProperties.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeOutputProperties_AfterCheck);
            this.treeOutputProperties.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.treeOutputProperties_KeyPress);
            this.treeOutputProperties.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeOutputProperties_MouseMove);
            // 
            // lblOutputParameters
            // 
            this.lblOutputParameters.BackColor = System.Drawing.Color.RoyalBlue;
            this.lblOutputParameters.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblOutputParameters.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblOutputParameters.ForeColor = System.Drawing.Color.White;
            this.lblOutputParameters.Location = new System.Drawing.Point(0, 0);
            this.lblOutputParameters.Name = "lblOutputParameters";
            this.lblOutputParameters.Size = new System.Drawing.Size(264, 16);
            this.lblOutputParameters.TabIndex = 1;
            this.lblOutputParameters.Text = "Output Parameters";
            this.lblOutputParameters.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // splitter3
            // 
            this.splitter3.Dock = System.Windows.Forms.DockStyle.Top;
            this.splitter3.Location = new System.Drawing.Point(0, 296);
            this.splitter3.Name = "splitter3";
            this.splitter3.Size = new System.Drawing.Size(264, 3);
            this.splitter3.TabIndex = 1;
            this.splitter3.TabStop = false;
            // 
            // panelInputParam
            // 
            this.panelInputParam.Controls.Add(this.treeInputProperties);
            this.panelInputParam.Controls.Add(this.lblInputParam);
            this.panelInputParam.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelInputParam.Location = new System.Drawing.Point(0, 0);
            this.panelInputParam.Name = "panelInputParam";
            this.panelInputParam.Size = new System.Drawing.Size(264, 296);
            this.panelInputParam.TabIndex = 0;
            // 
            // treeInputProperties
            // 
            this.treeInputProperties.AllowDrop = true;
            this.treeInputProperties.CheckBoxes = true;
            this.treeInputProperties.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeInputProperties.ImageIndex = 0;
            this.treeInputProperties.ImageList = this.imageList;
            this.treeInputProperties.Location = new System.Drawing.Point(0, 16);
            this.treeInputProperties.Name = "treeInputProperties";
            this.treeInputProperties.SelectedImageIndex = 0;
            this.treeInputProperties.Size = new System.Drawing.Size(264, 280);
            this.treeInputProperties.TabIndex = 0;
            this.treeInputProperties.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeInputProperties_BeforeCheck);
            this.treeInputProperties.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeInputProperties_AfterCheck);
            this.treeInputProperties.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.treeInputProperties_KeyPress);
            this.treeInputProperties.MouseMove += new System.Windows.Forms.MouseEventHandler(this.treeInputProperties_MouseMove);
            // 
            // lblInputParam
            // 
            this.lblInputParam.BackColor = System.Drawing.Color.RoyalBlue;
            this.lblInputParam.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblInputParam.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblInputParam.ForeColor = System.Drawing.Color.White;
            this.lblInputParam.Location = new System.Drawing.Point(0, 0);
            this.lblInputParam.Name = "lblInputParam";
            this.lblInputParam.Size = new System.Drawing.Size(264, 16);
            this.lblInputParam.TabIndex = 1;
            this.lblInputParam.Text = "Input Parameters";
            this.lblInputParam.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.Color.White;
            this.panelBottom.Controls.Add(this.label5);
            this.panelBottom.Controls.Add(this.label4);
            this.panelBottom.Controls.Add(this.label6);
            this.panelBottom.Controls.Add(this.label2);
            this.panelBottom.Controls.Add(this.label3);
            this.panelBottom.Controls.Add(this.label1);
            this.panelBottom.Controls.Add(this.btnCancel);
            this.panelBottom.Controls.Add(this.statusBar);
            this.panelBottom.Controls.Add(this.btnOk);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 587);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(872, 59);
            this.panelBottom.TabIndex = 1;
            // 
            // label5
            // 
            this.label5.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label5.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label5.ImageIndex = 4;
            this.label5.ImageList = this.imageList;
            this.label5.Location = new System.Drawing.Point(427, 3);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(112, 23);
            this.label5.TabIndex = 14;
            this.label5.Text = "Property Parameter";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label4
            // 
            this.label4.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label4.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label4.ImageIndex = 5;
            this.label4.ImageList = this.imageList;
            this.label4.Location = new System.Drawing.Point(298, 3);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(120, 23);
            this.label4.TabIndex = 13;
            this.label4.Text = "Argument Parameter";
            this.label4.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label6
            // 
            this.label6.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label6.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label6.ImageIndex = 2;
            this.label6.ImageList = this.imageList;
            this.label6.Location = new System.Drawing.Point(230, 3);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(59, 23);
            this.label6.TabIndex = 12;
            this.label6.Text = "Method";
            this.label6.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label2
            // 
            this.label2.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label2.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label2.ImageIndex = 1;
            this.label2.ImageList = this.imageList;
            this.label2.Location = new System.Drawing.Point(170, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(51, 23);
            this.label2.TabIndex = 10;
            this.label2.Text = "Class";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label3
            // 
            this.label3.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label3.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label3.ImageIndex = 0;
            this.label3.ImageList = this.imageList;
            this.label3.Location = new System.Drawing.Point(92, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(69, 23);
            this.label3.TabIndex = 9;
            this.label3.Text = "Assembly";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.Color.RoyalBlue;
            this.label1.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.label1.ImageIndex = 3;
            this.label1.ImageList = this.imageList;
            this.label1.Location = new System.Drawing.Point(2, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(81, 23);
            this.label1.TabIndex = 7;
            this.label1.Text = "Namespace";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(688, 5);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // statusBar
            // 
            this.statusBar.Location = new System.Drawing.Point(0, 36);
            this.statusBar.Name = "statusBar";
            this.statusBar.Panels.AddRange(new System.Windows.Forms.StatusBarPanel[] {
            this.Namespace,
            this.Class,
            this.Method});
            this.statusBar.ShowPanels = true;
            this.statusBar.Size = new System.Drawing.Size(872, 23);
            this.statusBar.TabIndex = 2;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(776, 5);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 0;
            this.btnOk.Text = "Ok";
            this.btnOk.UseVisualStyleBackColor = true;
            this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
            // 
            // DotNetTestSelectionUI
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.BackColor = System.Drawing.Color.White;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(872, 646);
            this.Controls.Add(this.panelMain);
            this.Controls.Add(this.panelBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "DotNetTestSelectionUI";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "QSPR .Net Test Selection";
            ((System.ComponentModel.ISupportInitialize)(this.Namespace)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Class)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.Method)).EndInit();
            this.panelMain.ResumeLayout(false);
            this.panelClasses.ResumeLayout(false);
            this.contextMenuTestClass.ResumeLayout(false);
            this.panelClassesTop.ResumeLayout(false);
            this.panelTests.ResumeLayout(false);
            this.contextMenuTests.ResumeLayout(false);
            this.panelTestTop.ResumeLayout(false);
            this.panelParameters.ResumeLayout(false);
            this.panelOutputParam.ResumeLayout(false);
            this.panelInputParam.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.ResumeLayout(false);

		}
		#endregion

        /// <summary>
        /// Builds treeClasses from the assembly. Classes follow the order of Classes.Values and
        /// methods the order of Methods.Values, and every method node gets the key later used to
        /// match tests. Methods already marked Selected go straight into treeTests.
        /// </summary>
        private void LoadAssembly(TestAssembly testAssembly)
        {
            // If a step fails partway, the nodes added so far remain and the empty catch drops the
            // error.
            try
            {
                // The title gets the full Name, including any directory; the root node below shows
                // only the file part, e.g. dir\Suite.dll gives "Suite.dll".
                this.Text = this.Text + " - " + testAssembly.Name;
                FileInfo finfo = new FileInfo(testAssembly.Name);
                TreeNode tnode = treeClasses.Nodes.Add(finfo.Name);
                tnode.ImageIndex = 0;
				tnode.SelectedImageIndex = 0;
                tnode.Expand();
                tnode.Tag = testAssembly;

                foreach (TestClass testClass in testAssembly.Classes.Values)
                {
                    TreeNode ttnode = tnode.Nodes.Add(testClass.FullName);
                    ttnode.ImageIndex = IMG_CLASS;
                    ttnode.SelectedImageIndex = IMG_CLASS;
                    ttnode.Tag = testClass;

                    foreach (TestMethod testMethod in testClass.Methods.Values)
                    {
                        // The key joins the class full name and the method name, e.g.
                        // Demo.Tests.Calc and Add give "Demo.Tests.Calc.Add", while the node shows
                        // only "Add"; AddNewTest and SetStatus rely on exactly this form.
                        TreeNode tttnode = ttnode.Nodes.Add(testMethod.Parent.FullName + "." + testMethod.Name, testMethod.Name);
                        tttnode.ImageIndex = IMG_METHOD;
                        tttnode.SelectedImageIndex = IMG_METHOD;
                        tttnode.Tag = testMethod;
                        // AddNewTest sets Selected to true again here, which leaves it unchanged.
                        if (testMethod.Selected)
                        {
                            this.AddNewTest(tttnode);
                        }
                    }
                }
            }
            catch
            {
            }
        }

		/// <summary>
		/// Shows only the context-menu entry that fits the selected node: Add All Methods for the
		/// assembly root and class nodes, Add Method for a method node. A node with no Tag leaves
		/// the menu as it was, and both entries start visible.
		/// </summary>
		private void treeClasses_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
		{
            try
            {
                if (e.Node.Tag != null)
                {

                    if (e.Node.Tag is TestAssembly)
                    {
                        this.addAllMethodMenuItem.Enabled = true;
                        this.addAllMethodMenuItem.Visible = true;
                        this.addMethodMenuItem.Enabled = false;
                        this.addMethodMenuItem.Visible = false;
                    }
                    else if (e.Node.Tag is TestClass)
                    {
                        this.addAllMethodMenuItem.Enabled = true;
                        this.addAllMethodMenuItem.Visible = true;
                        this.addMethodMenuItem.Enabled = false;
                        this.addMethodMenuItem.Visible = false;
                    }
                    else if (e.Node.Tag is TestMethod)
                    {
                        this.addAllMethodMenuItem.Enabled = false;
                        this.addAllMethodMenuItem.Visible = false;
                        this.addMethodMenuItem.Enabled = true;
                        this.addMethodMenuItem.Visible = true;
                    }
                }
            }
            catch
            {
            }
		}

        /// <summary>
        /// Adds the selected treeClasses node as a test when it is a method; any other selection
        /// does nothing.
        /// </summary>
        private void AddSingleMethod()
        {
            try
            {
                if (this.treeClasses.SelectedNode != null && this.treeClasses.SelectedNode.Tag is TestMethod)
                {
                    this.AddNewTest(this.treeClasses.SelectedNode);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// For the assembly root it walks each class node, and for a class node only that class.
        /// Each method goes through AddNewTest, which skips methods already present, so running
        /// this twice adds nothing new.
        /// </summary>
        private void AddAllMethods()
        {
            try
            {
                if (this.treeClasses.SelectedNode != null)
                {
                    if (this.treeClasses.SelectedNode.Tag is TestAssembly)
                    {
                        foreach (TreeNode treeClass in this.treeClasses.SelectedNode.Nodes)
                        {
                            AddMethod(treeClass);
                        }
                    }
                    else if (this.treeClasses.SelectedNode.Tag is TestClass)
                    {
                        AddMethod(this.treeClasses.SelectedNode);
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Passes every child of the class node to AddNewTest, which adds nothing for children that
        /// are not TestMethod nodes or are already in treeTests.
        /// </summary>
        private void AddMethod(TreeNode testClassNode)
        {
            try
            {
                foreach (TreeNode tnode in testClassNode.Nodes)
                {
                    this.AddNewTest(tnode);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Only method nodes start a drag; the TreeNode itself is the drag data, which
        /// treeTests_DragDrop reads back by type and hands to AddNewTest.
        /// </summary>
        private void treeClasses_ItemDrag(object sender, ItemDragEventArgs e)
        {
            try
            {
                TreeNode tnode = e.Item as TreeNode;
                if (tnode != null && tnode.Tag is TestMethod)
                {
                    this.DoDragDrop(e.Item, DragDropEffects.Copy);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// treeClasses has no DragDrop handler, so this only sets the feedback while dragging over
        /// it and a drop there adds nothing.
        /// </summary>
        private void treeClasses_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Selects the node under the pointer for any mouse button, so a right-click picks the node
        /// and AfterSelect sets the menu entries before the context menu opens. A double-click also
        /// adds the node as a test; for a method already present AddNewTest returns null and
        /// treeTests keeps its current selection.
        /// </summary>
        private void treeClasses_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                Point p = new Point(e.X, e.Y);
                TreeNode tnode = this.treeClasses.GetNodeAt(p);
                if (tnode != null)
                {
                    this.treeClasses.SelectedNode = tnode;
                    if (e.Clicks == 2)
                    {
                        TreeNode t = this.AddNewTest(tnode);
                        if (t != null)
                        {
                            this.treeTests.SelectedNode = null;
                            this.treeTests.SelectedNode = t;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Every drag entering treeTests is offered Copy, the effect ItemDrag allows; DragDrop then
        /// decides whether the data is a method.
        /// </summary>
        private void treeTests_DragEnter(object sender, System.Windows.Forms.DragEventArgs e)
        {
            e.Effect = DragDropEffects.Copy;
        }

        /// <summary>
        /// Left empty, so the effect chosen in DragEnter stays in force while the drag moves over
        /// the tree.
        /// </summary>
        private void treeTests_DragOver(object sender, System.Windows.Forms.DragEventArgs e)
        {
        }

        /// <summary>
        /// A payload without a TreeNode yields null, and AddNewTest turns that into a null result;
        /// in every case focus then moves to treeTests.
        /// </summary>
        private void treeTests_DragDrop(object sender, System.Windows.Forms.DragEventArgs e)
        {
            try
            {
                TreeNode tnode = (TreeNode) e.Data.GetData(typeof(TreeNode));
                TreeNode t = this.AddNewTest(tnode);
                if (t != null)
                {
                    // Selecting the new node raises AfterSelect, which fills the parameter trees
                    // and the status bar for it.
                    this.treeTests.SelectedNode = null;
                    this.treeTests.SelectedNode = t;
                }
                this.treeTests.Focus();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Node.Name is the key, not the displayed method name, so the status bar gets the full
        /// dotted path. Unlike most handlers here, a failure is written to the console rather than
        /// silently dropped.
        /// </summary>
        private void treeTests_AfterSelect(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            try
            {
                this.treeInputProperties.Nodes.Clear();
                this.treeOutputProperties.Nodes.Clear();

                this.CreateParameterTrees(e.Node);
                this.SetStatus(e.Node.Name);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
        }

        /// <summary>
        /// A parameter with IOType exactly "Input" goes to the input tree and any other value to
        /// the output tree; a Position of -1 gets the property icon and any other value the
        /// argument icon. Setting Checked from code raises the check events with action Unknown, so
        /// BeforeCheck's keyboard cancel does not apply here.
        /// </summary>
        private void CreateParameterTrees(TreeNode node)
        {
            try
            {
                this.treeInputProperties.Nodes.Clear();
                this.treeOutputProperties.Nodes.Clear();

                // treeTests only ever holds nodes tagged with a TestMethod; any other tag throws
                // here, and the empty catch leaves both trees empty.
                TestMethod testMethod = (TestMethod) node.Tag;
                TreeNode t;
                foreach (TestParameter testParam in testMethod.Parameters.Values)
                {
                    if (testParam.IOType == "Input")
                    {
                        t = this.treeInputProperties.Nodes.Add("", testParam.Name);
                    }
                    else
                    {
                        t = this.treeOutputProperties.Nodes.Add("", testParam.Name);
                    }
                    if (testParam.Position == -1)
                    {
                        t.ImageIndex = IMG_PROPERTY;
                        t.SelectedImageIndex = IMG_PROPERTY;
                    }
                    else
                    {
                        t.ImageIndex = IMG_ARGUMENTS;
                        t.SelectedImageIndex = IMG_ARGUMENTS;
                    }
                    t.Tag = testParam;
                    t.Checked = (testParam.CheckedState == CheckState.Checked);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Right-clicking a node that is not yet selected selects it first, so Delete and Reset
        /// from the context menu act on the node under the pointer.
        /// </summary>
        private void treeTests_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                Point p = new Point(e.X, e.Y);
                TreeNode tnode = this.treeTests.GetNodeAt(p);
                if (tnode != null && e.Button == MouseButtons.Right && !tnode.IsSelected)
                {
                    this.treeTests.SelectedNode = null;
                    this.treeTests.SelectedNode = tnode;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Over a method node the tooltip shows the full key, since the node text holds only the
        /// method name; the text is replaced only when it differs, and elsewhere the shared tooltip
        /// is switched off.
        /// </summary>
        private void treeTests_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                TreeNode tnode = this.treeTests.GetNodeAt(e.X, e.Y);
                if (tnode != null && tnode.Tag != null && tnode.Tag is TestMethod)
                {
                    if (this.toolTip.GetToolTip(treeTests) != tnode.Name)
                    {
                        this.toolTip.SetToolTip(treeTests, tnode.Name);
                    }
                    this.toolTip.Active = true;
                }
                else
                {
                    this.toolTip.Active = false;
                }
            }
            catch
            {
            }
        }

		#region Event Handling Methods
        /// <summary>
        /// Adds a TestMethod node to treeTests and returns the new node. It returns null when the
        /// node is null or not a method, or when a node with the same key already exists; Selected
        /// is set to true even in that duplicate case. After each addition the whole tree is
        /// re-sorted.
        /// </summary>
        private TreeNode AddNewTest(TreeNode node)
        {
			TreeNode tnode = null;
            try
            {
                if (node.Tag != null && node.Tag is TestMethod)
                {
                    TestMethod testMethod = (TestMethod) node.Tag;
                    testMethod.Selected = true;
                    // The duplicate check goes by key, e.g. dropping "Demo.Tests.Calc.Add" a
                    // second time finds the existing node and skips the add.
                    tnode = treeTests.Nodes[testMethod.Parent.FullName + "." + testMethod.Name];
                    if (tnode == null)
                    {
                        tnode = treeTests.Nodes.Add(testMethod.Parent.FullName + "." + testMethod.Name, testMethod.Name);
                        tnode.ImageIndex = IMG_METHOD;
                        tnode.SelectedImageIndex = IMG_METHOD;
                        tnode.Tag = testMethod;

                        this.treeTests.Sort();

                        return tnode;
                    }
                }
            }
            catch
            {
            }
			return null;
        }

        /// <summary>
        /// Clears the three panels, then fills them only when the key has at least three
        /// dot-separated parts. Example: "A.B.Calc.Add" (length 12) gives method "Add", class
        /// "Calc" and a namespace of length 12 - 4 - 3 - 2 = 3, i.e. "A.B". "Calc.Add" or the empty
        /// string leaves all three blank.
        /// </summary>
        private void SetStatus(string fullName)
        {
            try
            {
                statusBar.Panels["Namespace"].Text = "";
                statusBar.Panels["Class"].Text = "";
                statusBar.Panels["Method"].Text = "";

                string[] parts = fullName.Split(new char[] { '.' });

                if (parts.Length > 2)
                {
                    string methodName = parts[parts.Length - 1];
                    string className = parts[parts.Length - 2];
                    // Subtracting 2 removes the two dots before the class and method names, so
                    // inner dots of the namespace stay intact.
                    string nameSpace = fullName.Substring(0, fullName.Length - className.Length  - methodName.Length - 2);

                    statusBar.Panels["Namespace"].Text = nameSpace;
                    statusBar.Panels["Class"].Text = className;
                    statusBar.Panels["Method"].Text = methodName;
                }
            }
            catch
            {
            }
        }

        private void treeInputProperties_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            try
            {
                // A checked argument (Position other than -1) cannot be unchecked. Properties
                // toggle freely, and an unchecked argument may still be checked.
                // The space key is applied once, by the KeyPress handler.
                e.Cancel = (e.Action == TreeViewAction.ByKeyboard);
                if (e.Node.Checked)
                {
                    TestParameter testParameter = (TestParameter) e.Node.Tag;
                    if (testParameter.Position != -1)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Writes the node's new state back to its TestParameter, always as Checked or Unchecked;
        /// it only runs for changes that BeforeCheck let through.
        /// </summary>
        private void treeInputProperties_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            try
            {
                TestParameter testParameter = (TestParameter) e.Node.Tag;

                testParameter.CheckedState = ((e.Node.Checked) ? CheckState.Checked : CheckState.Unchecked);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Space toggles the selected parameter from code, so BeforeCheck sees action Unknown
        /// instead of ByKeyboard and only the argument rule can stop it. With no selected node the
        /// access throws and the empty catch ignores the key.
        /// </summary>
        private void treeInputProperties_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == ' ')
                {
                    if (this.treeInputProperties.SelectedNode.Checked)
                    {
                        this.treeInputProperties.SelectedNode.Checked = false;
                    }
                    else
                    {
                        this.treeInputProperties.SelectedNode.Checked = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Builds a multi-line tooltip. Name, property or argument kind and data type always
        /// appear; value, description, unit of measure, display hint and constraints appear only
        /// when set. The text is replaced only when it differs from the current tip, and off a
        /// parameter node the shared tooltip is deactivated.
        /// </summary>
        private void treeInputProperties_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            TreeNode tnode = this.treeInputProperties.GetNodeAt(e.X, e.Y);
            if (tnode != null && tnode.Tag != null && tnode.Tag is TestParameter)
            {
                TestParameter testParam = (TestParameter) tnode.Tag;
                string tooltip = "Name: " + testParam.Name;
                if (testParam.Position == -1)
                {
                    tooltip = tooltip + "\nParameter Type: Property"; 
                }
                else
                {
                    tooltip = tooltip + "\nParameter Type: Argument";
                }
                // Value, Description, UnitOfMeasure and Constraints are read with Length, so they
                // are expected to be non-null strings; an empty string just omits its line.
                if (testParam.Value.Length > 0)
                {
                    tooltip = tooltip + "\nValue: " + testParam.Value;
                }
                tooltip = tooltip + "\nData Type: " + testParam.DataType;
                if (testParam.Description.Length > 0)
                {
                    tooltip = tooltip + "\nDescription: " + testParam.Description;
                }
                if (testParam.UnitOfMeasure.Length > 0)
                {
                    tooltip = tooltip + "\nUnit of Measure: " + testParam.UnitOfMeasure;
                }
                if (testParam.DisplayHint != DisplayHints.None)
                {
                    tooltip = tooltip + "\nDisplay Hint: " + testParam.DisplayHint.ToString();
                }
                if (testParam.Constraints.Length > 0)
                {
                    tooltip = tooltip + "\nConstraints: " + testParam.Constraints;
                }
                if (this.toolTip.GetToolTip(this.treeInputProperties) != tooltip)
                {
                    this.toolTip.SetToolTip(this.treeInputProperties, tooltip);
                }
                this.toolTip.Active = true;
            }
            else
            {
                this.toolTip.Active = false;
            }
        }

        /// <summary>
        /// For output parameters a checked argument cannot be cleared either: a node with Position
        /// 0 stays checked, while a property (Position -1) toggles both ways. Keyboard-driven
        /// changes are cancelled so treeOutputProperties_KeyPress applies the space key exactly
        /// once.
        /// </summary>
        private void treeOutputProperties_BeforeCheck(object sender, System.Windows.Forms.TreeViewCancelEventArgs e)
        {
            try
            {
                e.Cancel = (e.Action == TreeViewAction.ByKeyboard);
                if (e.Node.Checked)
                {
                    TestParameter testParameter = (TestParameter) e.Node.Tag;
                    if (testParameter.Position != -1)
                    {
                        e.Cancel = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the output parameter's CheckedState in step with its check box, mapping to Checked
        /// or Unchecked only.
        /// </summary>
        private void treeOutputProperties_AfterCheck(object sender, System.Windows.Forms.TreeViewEventArgs e)
        {
            try
            {
                TestParameter testParameter = (TestParameter) e.Node.Tag;

                testParameter.CheckedState = ((e.Node.Checked) ? CheckState.Checked : CheckState.Unchecked);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Space toggle for the output tree; the change still passes through
        /// treeOutputProperties_BeforeCheck with action Unknown.
        /// </summary>
        private void treeOutputProperties_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
        {
            try
            {
                if (e.KeyChar == ' ')
                {
                    if (this.treeOutputProperties.SelectedNode.Checked)
                    {
                        this.treeOutputProperties.SelectedNode.Checked = false;
                    }
                    else
                    {
                        this.treeOutputProperties.SelectedNode.Checked = true;
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The output tooltip shows lower and upper limits, each only when non-empty, in place of
        /// the value; the other lines follow the same rules as the input tooltip.
        /// </summary>
        private void treeOutputProperties_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                TreeNode tnode = this.treeOutputProperties.GetNodeAt(e.X, e.Y);
                if (tnode != null && tnode.Tag != null && tnode.Tag is TestParameter)
                {
                    TestParameter testParam = (TestParameter)tnode.Tag;
                    string tooltip = "Name: " + testParam.Name;
                    if (testParam.Position == -1)
                    {
                        tooltip = tooltip + "\nParameter Type: Property";
                    }
                    else
                    {
                        tooltip = tooltip + "\nParameter Type: Argument";
                    }

                    if (testParam.LowerLimit.Length > 0)
                    {
                        tooltip = tooltip + "\nLower Limit: " + testParam.LowerLimit;
                    }
                    if (testParam.UpperLimit.Length > 0)
                    {
                        tooltip = tooltip + "\nUpper Limit: " + testParam.UpperLimit;
                    }
                    tooltip = tooltip + "\nData Type: " + testParam.DataType;
                    if (testParam.Description.Length > 0)
                    {
                        tooltip = tooltip + "\nDescription: " + testParam.Description;
                    }
                    if (testParam.UnitOfMeasure.Length > 0)
                    {
                        tooltip = tooltip + "\nUnit of Measure: " + testParam.UnitOfMeasure;
                    }
                    if (testParam.DisplayHint != DisplayHints.None)
                    {
                        tooltip = tooltip + "\nDisplay Hint: " + testParam.DisplayHint.ToString();
                    }
                    if (testParam.Constraints.Length > 0)
                    {
                        tooltip = tooltip + "\nConstraints: " + testParam.Constraints;
                    }
                    if (this.toolTip.GetToolTip(this.treeOutputProperties) != tooltip)
                    {
                        this.toolTip.SetToolTip(this.treeOutputProperties, tooltip);
                    }
                    this.toolTip.Active = true;
                }
                else
                {
                    this.toolTip.Active = false;
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// The DialogResult for each button (OK here, Cancel on btnCancel) is set in
        /// InitializeComponent, and Close only ends the form. Changes to Selected and CheckedState
        /// were already made on the objects as the user worked, and neither handler reverses them.
        /// </summary>
        private void btnOk_Click(object sender, System.EventArgs e)
		{
            this.Close();
		}

        private void btnCancel_Click(object sender, System.EventArgs e)
		{
            this.Close();
		}

        private void btnLegends_Click(object sender, System.EventArgs e)
		{
            Legends legendsForm = new Legends();
            legendsForm.ShowDialog(); 
      	}
        #endregion

        /// <summary>
        /// Both context menus share this handler; the clicked item, not the menu it belongs to,
        /// picks the action.
        /// </summary>
        private void contextMenu_ItemClicked(object sender, System.Windows.Forms.ToolStripItemClickedEventArgs e)
        {
            try
            {
                if (e.ClickedItem == this.deleteMenuItem)
                {
                    this.DeleteTest();
                }
                else if (e.ClickedItem == this.resetParamSelectMenuItem)
                {
                    this.ResetTest();
                }
                else if (e.ClickedItem == this.addAllMethodMenuItem)
                {
                    this.AddAllMethods();
                }
                else if (e.ClickedItem == this.addMethodMenuItem)
                {
                    this.AddSingleMethod();
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the selected test after a Yes/No prompt, and only while treeTests has focus. A
        /// method whose IsTestMethod is true stays, with a stop message; any other method has
        /// Selected cleared, its node removed, and the parameter trees and status bar emptied.
        /// Returns true whenever the prompt is answered Yes, and false for No, no focus, no
        /// selection or an exception.
        /// </summary>
        private bool DeleteTest()
        {
            try
            {
                if (!this.treeTests.Focused)
                {
                    return false;
                }
                if (this.treeTests.SelectedNode != null)
                {
                    string msg = "test";
                    if (this.treeTests.SelectedNode != null)
                    {
                        msg = "tests";
                    }
                    DialogResult dr = MessageBox.Show(this, "Do you want to delete the selected " + msg + "?", "QSPR - Message Center", MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
                    if (dr == DialogResult.No)
                    {
                        return false;
                    }

                    TestMethod tm = (TestMethod)this.treeTests.SelectedNode.Tag;
                    if (tm.IsTestMethod == false)
                    {
                        tm.Selected = false;
                        this.treeTests.Nodes.Remove(this.treeTests.SelectedNode);

                        this.treeInputProperties.Nodes.Clear();
                        this.treeOutputProperties.Nodes.Clear();
                        // An empty key splits into one part, so SetStatus leaves all three panels
                        // blank.
                        this.SetStatus("");
                    }
                    else
                    {
                        MessageBox.Show(this, tm.Name + " cannot be deleted.\n\nHint:\n* Method has custom attributes defined.", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    }
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Calls Reset on the selected TestMethod, then rebuilds the parameter trees from it so the
        /// check boxes show whatever CheckedState values Reset leaves. Like DeleteTest, it needs
        /// focus in treeTests and returns false otherwise.
        /// </summary>
        private bool ResetTest()
        {
            try
            {
                if (!this.treeTests.Focused)
                {
                    return false;
                }
                if (this.treeTests.SelectedNode != null)
                {
                    TestMethod testMethod = (TestMethod)this.treeTests.SelectedNode.Tag;
                    testMethod.Reset();
                    this.CreateParameterTrees(this.treeTests.SelectedNode);
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        #endregion
	}
}
