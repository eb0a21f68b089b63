using System;
using System.Drawing;
using System.Windows.Forms;

namespace RALNOZA.QTMDotNetKernel.Dialogs
{
	/// <summary>
	/// Tells what the icons of the test selection dialog stand for, in the order of its image
	/// list.
	/// </summary>
	public class Legends : System.Windows.Forms.Form
	{
		public Legends()
		{
			Label legend = new Label();
			legend.Dock = DockStyle.Fill;
			legend.Padding = new Padding(10);
			legend.Text = "Icons of the test selection:\n\nAssembly\nClass\nMethod\nNamespace\nProperty\nArgument\n\n" +
				"A checked argument cannot be unchecked; properties can be checked and unchecked.";
			Button btnOk = new Button();
			btnOk.Text = "Ok";
			btnOk.DialogResult = DialogResult.OK;
			btnOk.Dock = DockStyle.Bottom;
			this.Controls.Add(legend);
			this.Controls.Add(btnOk);
			this.AcceptButton = btnOk;
			this.ClientSize = new Size(320, 220);
			this.StartPosition = FormStartPosition.CenterParent;
			this.Text = "QSPR .Net Test Selection - Legends";
		}
	}
}
