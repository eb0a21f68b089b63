using System.Windows.Forms;

namespace QsprMiscShared.Utilities
{
    /// <summary>
    /// Finds the window a dialog opened from a property grid editor should belong to.
    /// </summary>
    public static class WpfToWin32Window
    {
        /// <summary>
        /// The active form, else the first open form; null when the program has no open form
        /// (the dialog then has no owner).
        /// </summary>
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
