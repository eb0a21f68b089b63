/*
 * Property-grid editor that opens the modal LoopSetup dialog for a test's loop scenarios. It finds
 * the owning test through a TestProperties or LinkedFolderPropView instance and warns when a retry
 * count is set. Because the dialog works on a folder, a non-folder test is wrapped in a temporary
 * FolderTest, and on OK the scenarios are copied back to it. The string returned, Loop Setup or No
 * loop setup, becomes the property's value in place of the scenario.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using RALNOZA.QsprTestObjects.Utility;
using RALNOZA.QsprShared.Dialogs;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    class LoopSetupUITypeEditor : UITypeEditor
    {
        public LoopSetupUITypeEditor()
        {
        }

        public override UITypeEditorEditStyle GetEditStyle(System.ComponentModel.ITypeDescriptorContext context)
        {
            return UITypeEditorEditStyle.Modal;
        }
        public override Object EditValue
                   (ITypeDescriptorContext context, IServiceProvider provider, Object value)
        {
            IWindowsFormsEditorService editorService =
                (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));
            if (editorService == null)
                return null;

            BaseTest test = null;


            if (context.Instance is TestProperties)
            {
                TestProperties cTestProp = (TestProperties)context.Instance;
                test = cTestProp.Owner;
            }

            else if (context.Instance is Parameters.LinkedFolderPropView)
            {
                Parameters.LinkedFolderPropView lPropView = (Parameters.LinkedFolderPropView)context.Instance;
                test = lPropView.Owner;
            }
            else
            {
                return null;
            }
            // Answering No keeps the retry count and returns without opening the dialog.
            if (test.Properties.RetryCount != 0)
            {
                if (AppMessageDialog.Show("Retry count is set for this test. Opening Loop Setup will reset the retry count, but it will be available as Loop setup. \n  Do You want to continue? ", "Loop Setup"
                    , MessageBoxButtons.YesNo, DialogResult.Yes, MessageDialogType.Question) == DialogResult.No)
                {
                    return "Loop Setup";
                }
            }

            FolderTest folder;
            // Parent is captured before anything else and reassigned after the dialog, undoing any
            // reparenting AddDummyTest does, whichever button was pressed.
            FolderTest parent = test.Parent;

            bool wasDummy = false;
            if (test is FolderTest)
            {
                folder = (FolderTest)test;
            }
            else
            {
                wasDummy = true;
                folder = new FolderTest("TempFolder");
                folder.AddDummyTest(test);
                // The temporary folder starts from the test's scenarios, and the retry count is
                // cleared before the dialog, so it stays zero even if the dialog is cancelled.
                folder.Properties.Scenarios = test.Properties.Scenarios;
                test.Properties.RetryCount = 0;
            }

            Loops.LoopSetup loopSetup = new Loops.LoopSetup();
            loopSetup.LoopFolder = folder;
            if (loopSetup.ShowDialog() == DialogResult.OK)
            {
                if (wasDummy)
                {
                    test.Properties.Scenarios = folder.Properties.Scenarios;
                }
            }
            test.Parent = parent;
            // For a wrapped test this checks the temporary folder's scenarios, not the test's own.
            if (folder.Properties.Scenarios != null)
            {
                return "Loop Setup";
            }
            else
            {
                return "No loop setup";
            }
        }
    }
}
