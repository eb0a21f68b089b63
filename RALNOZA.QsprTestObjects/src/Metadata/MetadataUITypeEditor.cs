/*
 * Lets a property grid edit a test's metadata in a modal MetadataDialog. GetEditStyle requests a
 * modal editor, and EditValue opens the dialog on a clone of the owning test's metadata. On OK the
 * dialog's metadata replaces the test's, and the string "True" or "False" reports whether any
 * metadata is now set; otherwise the base editor's result is returned.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using RALNOZA.QsprTestObjects.Tests.Base;
using QsprMiscShared.Utilities;

namespace RALNOZA.QsprTestObjects.Metadata
{
    /// <summary>
    /// Metadata custom variable UITypeEditor
    /// </summary>
    public class MetadataUITypeEditor : UITypeEditor
    {

        /// <summary>
        /// Returns the ModalForm editor style
        /// </summary>
        /// <param name="context"></param>
        /// <returns></returns>
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        /// <summary>
        /// Overriding the UITypeEditor EditValue method to display
        /// the MetadataCustomVariableDialog form.
        /// </summary>
        /// <param name="context"></param>
        /// <param name="provider"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Without the Windows Forms editor service the dialog cannot be hosted, so null is
            // returned.
            IWindowsFormsEditorService editorService = (IWindowsFormsEditorService)
                            provider.GetService(typeof(IWindowsFormsEditorService));

            if (editorService == null)
                return null;

            // context.Instance is cast to TestProperties, and its Owner supplies the test whose
            // metadata is edited.
            TestProperties testProperties = (TestProperties)context.Instance;
            BaseTest activeTest = testProperties.Owner;

            MetadataDialog metadataDlg = new MetadataDialog(activeTest);

            if (activeTest != null)
            {
                if (activeTest.Properties.Metadata != null)
                {
                    metadataDlg.Metadata = activeTest.Properties.Metadata.Clone();
                }

                if (metadataDlg.ShowDialog(WpfToWin32Window.GetCurrentWin32Window()) == DialogResult.OK)
                {
                    activeTest.Properties.Metadata = metadataDlg.Metadata;
                    if (activeTest.Properties.Metadata != null)
                        return "True";
                    return "False";
                }
            }

            // A cancelled dialog or a missing owner falls through to the base editor, which
            // returns value unchanged.
            return base.EditValue(context, provider, value);
        }
    }
}
