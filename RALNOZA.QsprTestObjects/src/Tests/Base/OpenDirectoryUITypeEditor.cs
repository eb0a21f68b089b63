/*
 * Property-grid editor that picks a directory with a FolderBrowserDialog, starting at the current
 * value when it is a string naming an existing directory.
 */
using System;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms.Design;
using System.Windows.Forms;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    public class OpenDirectoryUITypeEditor : UITypeEditor
    {
        public OpenDirectoryUITypeEditor()
            : base()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue
            (System.ComponentModel.ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            // Check for our editor service.
            IWindowsFormsEditorService editorService =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            // Without the Windows Forms editor service the edit returns null.
            if (editorService == null)
                return null;

            // Initialize and create a new FolderBrowserDialog.
            FolderBrowserDialog openFileDialog = new FolderBrowserDialog();
            if (value != null && value is string)
            {
                string stringValue = value.ToString();
                if (Directory.Exists(stringValue))
                {
                    openFileDialog.SelectedPath = stringValue;
                }
            }

            // Show this dialog.
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.SelectedPath;
            }

            // On cancel, the base UITypeEditor.EditValue returns value, so the property stays as
            // it was.
            return base.EditValue(context, provider, value);
        }
    }
}
