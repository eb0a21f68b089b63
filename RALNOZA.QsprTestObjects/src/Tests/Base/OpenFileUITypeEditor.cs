/*
 * Property-grid editor that opens an OpenFileDialog for a file-path property and returns the
 * chosen file name, or the unchanged value on cancel.
 */
using System;
using System.Drawing.Design;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// UI type editor which opens the file browser dialog.
    /// </summary>
    public class OpenFileUITypeEditor : UITypeEditor
    {
        /// <summary>
        /// The filter for test tree dialog
        /// </summary>
        private const string TEST_TREE_DIALOG_FILTER =
            "QSPR Compressed xtt files (*.cxtt)|*.cxtt|QSPR xtt files (*.xtt)|*.xtt|All files (*.*)|*.*";

        public OpenFileUITypeEditor()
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
            if (editorService == null)
                return null;

            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.CheckFileExists = true;
            // FilterIndex is 1-based, so the first pair of whichever filter is set is preselected.
            openFileDialog.FilterIndex = 1;
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Title = "Select the file for the property";
            // The initial directory and filter are set only when the current value is a string, so
            // a null value opens the dialog with no filter.
            if (value != null && value is string)
            {
                string stringValue = value.ToString();
                // A rooted path opens in its own directory, so C:\data\tree.cxtt starts in
                // C:\data. A relative path or an empty string starts in the process's current
                // directory.
                if (Path.IsPathRooted(stringValue))
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(stringValue);
                }
                else
                {
                    openFileDialog.InitialDirectory = Environment.CurrentDirectory;
                }
                // The filter is chosen by property name: LinkLocation gets the test tree filter,
                // any name containing Excel gets spreadsheet extensions, and everything else gets
                // the XML filter.
                if (context.PropertyDescriptor.Name == "LinkLocation")
                {
                    openFileDialog.Filter = TEST_TREE_DIALOG_FILTER;
                }
                else if(context.PropertyDescriptor.Name.Contains("Excel"))
                {
                    // Support for .xlsm files in DynamicLimit plugin
                    openFileDialog.Filter = "Dynamic Limit Files (*.xls;*.xlsx;*.xlsm)|*.xls;*.xlsx;*.xlsm";
                }
                else
                {
                    openFileDialog.Filter = "Xml files (*.Xml)|*.Xml|All files (*.*)|*.*";
                }
            }

            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.FileName;
            }

            return base.EditValue(context, provider, value);
        }
    }
}
