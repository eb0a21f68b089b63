/*
 * Supplies the modal property-grid editor for a test's precondition. It finds the owning test from
 * the selected grid object and opens a precondition dialog on a clone of that test's current
 * precondition. On OK it writes the result back to the test, and the grid gets the text "True" or
 * "False" telling whether a precondition is now set.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using RALNOZA.QsprTestObjects.TestConditions;
using QsprMiscShared.Utilities;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    public class PreConditionUITypeEditor : UITypeEditor
    {
        public PreConditionUITypeEditor()
        {
        }

        /// <summary>
        /// Modal makes the property grid show an ellipsis button whose click calls EditValue.
        /// </summary>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            IWindowsFormsEditorService edSvc = (IWindowsFormsEditorService)
                provider.GetService(typeof(IWindowsFormsEditorService));

            // Without the Windows Forms editor service no dialog can be shown, so the grid
            // receives null.
            if (edSvc == null)
            {
                return null;
            }

            Tests.Base.BaseTest target = null;

            // Only these two grid objects lead to a test; for any other instance the edit is
            // abandoned with null.
            if (context.Instance is Tests.Base.TestProperties)
            {
                Tests.Base.TestProperties owner = (Tests.Base.TestProperties)context.Instance;
                target = owner.Owner;
            }
            else if (context.Instance is Parameters.LinkedFolderPropView)
            {
                Parameters.LinkedFolderPropView owner = (Parameters.LinkedFolderPropView)context.Instance;
                target = owner.Owner;
            }
            else
            {
                return null;
            }

            PreConditionDialog PreConditionDlg = new PreConditionDialog(target);

            if (target != null)
            {
                if (target.Properties.PreCondition != null)
                {
                    // The dialog works on a clone, so cancelling leaves the test's existing
                    // precondition untouched.
                    PreConditionDlg.PreConditionMgr = target.Properties.PreCondition.Clone();
                }

                if (PreConditionDlg.ShowDialog(WpfToWin32Window.GetCurrentWin32Window()) == DialogResult.OK)
                {
                    target.Properties.PreCondition = PreConditionDlg.PreConditionMgr;                    

                    if (target.Properties.PreCondition != null)
                    {
                        return "True";
                    }
                    else
                    {
                        return "False";
                    }
                }
            }
            // Reached when the owner has no test or the dialog was cancelled; the base editor
            // returns the value unchanged.
            return base.EditValue(context, provider, value);
        }

    }
}
