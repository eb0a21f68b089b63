/*
 * Edits a test's post-condition from a property grid through a modal dialog. It gets the owning
 * test from the TestProperties being edited, hands the dialog a clone of its post-condition, and
 * on OK stores the dialog's result back on the owner and returns the action's name.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using RALNOZA.QsprTestObjects.Tests.Base;
using QsprMiscShared.Utilities;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    public class PostConditionUITypeEditor : UITypeEditor
    {
		#region Construction

        public PostConditionUITypeEditor()
        {
        }

		#endregion Construction

		#region Overrides

		/// <summary>
		/// Modal makes the grid show an ellipsis button that invokes EditValue.
		/// </summary>
		public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
		{
			return UITypeEditorEditStyle.Modal;
		}
		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
		{
			IWindowsFormsEditorService svc = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
			// Without the editor service no dialog can be shown, so null is returned.
			if (svc == null)
				return null;

			TestProperties testProps = (TestProperties)context.Instance;
			BaseTest owner = testProps.Owner;

            PostConditionDialog dlg = new PostConditionDialog(owner);

            if (owner != null)
			{
                dlg.Parameters = owner.Properties.Parameters;
                if (owner.Properties.PostCondition != null)
				{
                    // The dialog edits a clone, so cancelling leaves the owner's post-condition
                    // untouched.
                    dlg.PostConditionMgr = owner.Properties.PostCondition.Clone();
				}

                DialogResult result = dlg.ShowDialog(WpfToWin32Window.GetCurrentWin32Window());

                if (result == DialogResult.OK)
				{
                    owner.Properties.PostCondition = dlg.PostConditionMgr;
                    // A disabled post-condition reports None whatever action it stores.
                    if (!owner.Properties.PostCondition.Enabled)
					{
                        return PostConditionActions.None.ToString();
					}

                    return owner.Properties.PostCondition.Action.ToString();
				}
			}

			// Reached when there is no owner or the dialog was not confirmed; the base editor
			// returns the value unchanged.
			return base.EditValue(context, provider, value);
		}

		#endregion Overrides
	}
}
