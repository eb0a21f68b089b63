/*
 * Picks a global variable name: the constructor fills the list from
 * QTMGlobalVariable.SortedGVNames, choosing a list entry copies its text into the text box, and
 * CurrentSelection reads that text box, trimmed. A typed name need not be in the list.
 * Double-clicking an entry closes the dialog with OK, as the OK button does.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RALNOZA.GlobalVariableManager;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Picks a global variable: lists the known global variables; the name can also be typed, for
    /// a variable that a test sets later. CurrentSelection holds the chosen name.
    /// </summary>
    public class QTMGlobalVariablesDialog : Form
    {
        private ListBox listGlobalVariables;
        private TextBox txtName;
        private Label labelAssociated;
        private Button btnOk;
        private Button btnCancel;

        public QTMGlobalVariablesDialog()
        {
            InitializeComponent();
            // Must run after InitializeComponent, which creates the list box being filled.
            LoadGlobalVariables();
        }

        /// <summary>
        /// The chosen global variable name.
        /// </summary>
        public string CurrentSelection
        {
            get { return txtName.Text.Trim(); }
            set
            {
                txtName.Text = (value == null) ? "" : value.Trim();
                // FindStringExact ignores case, and the selection fires SelectedIndexChanged, so
                // the list's spelling replaces the typed one: setting "gv1" with an entry "GV1"
                // leaves "GV1" in the text box.
                int i = listGlobalVariables.FindStringExact(txtName.Text);
                if (i >= 0)
                    listGlobalVariables.SelectedIndex = i;
            }
        }

        /// <summary>
        /// What the variable is chosen for, shown above the list.
        /// </summary>
        public string AssociatedObjectName
        {
            get { return labelAssociated.Text; }
            set { labelAssociated.Text = value; }
        }

        private void LoadGlobalVariables()
        {
            listGlobalVariables.Items.AddRange(QTMGlobalVariable.SortedGVNames);
        }

        private void InitializeComponent()
        {
            this.labelAssociated = new Label();
            this.listGlobalVariables = new ListBox();
            this.txtName = new TextBox();
            this.btnOk = new Button();
            this.btnCancel = new Button();
            this.SuspendLayout();

            this.labelAssociated.Location = new Point(12, 9);
            this.labelAssociated.Size = new Size(296, 18);
            this.labelAssociated.Text = "Global variables";

            this.listGlobalVariables.Location = new Point(12, 30);
            this.listGlobalVariables.Size = new Size(296, 212);
            this.listGlobalVariables.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listGlobalVariables.SelectedIndexChanged += new EventHandler(this.listGlobalVariables_SelectedIndexChanged);
            this.listGlobalVariables.DoubleClick += new EventHandler(this.listGlobalVariables_DoubleClick);

            this.txtName.Location = new Point(12, 250);
            this.txtName.Size = new Size(296, 20);
            this.txtName.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;

            this.btnOk.Location = new Point(152, 280);
            this.btnOk.Size = new Size(75, 23);
            this.btnOk.Text = "OK";
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.btnCancel.Location = new Point(233, 280);
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.Text = "Cancel";
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;

            this.AcceptButton = this.btnOk;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(320, 315);
            this.Controls.Add(this.labelAssociated);
            this.Controls.Add(this.listGlobalVariables);
            this.Controls.Add(this.txtName);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Global Variables";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void listGlobalVariables_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (listGlobalVariables.SelectedItem != null)
                txtName.Text = listGlobalVariables.SelectedItem.ToString();
        }

        private void listGlobalVariables_DoubleClick(object sender, EventArgs e)
        {
            // A double click with no entry selected leaves the dialog open.
            if (listGlobalVariables.SelectedItem != null)
            {
                DialogResult = DialogResult.OK;
                Close();
            }
        }
    }
}
