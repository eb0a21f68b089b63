using System.Windows.Forms;

namespace QsprMiscShared.Utilities
{
    /// <summary>
    /// Gives the program's main window as the owner of the dialogs that property-grid editors
    /// open: the active form, else the first open form; null (no owner) when no form is open.
    /// </summary>
    public static class WpfToWin32Window
    {
        public static IWin32Window GetCurrentWin32Window()
        {
            if (Form.ActiveForm != null)
                return Form.ActiveForm;
            if (Application.OpenForms.Count > 0)
                return Application.OpenForms[0];
            return null;
        }
    }
}
