using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// Property-grid editor of TestProperties.BranchOnError: opens BranchTreeDialog on the test and
    /// returns the chosen target as "name;index;byName", the form the property's setter reads.
    /// </summary>
    public class BranchTreeUITypeEditor : UITypeEditor
    {
        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            TestProperties properties = (context == null) ? null : context.Instance as TestProperties;
            if (properties == null || properties.Owner == null)
                return value;

            BranchTreeDialog dialog = new BranchTreeDialog(properties.Owner);
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                return dialog.SelectedNodeName + ";" + dialog.SelectedNodeIndex + ";" + dialog.BranchByTestName;
            }
            return value;
        }
    }
}
