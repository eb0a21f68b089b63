using System.Windows.Forms;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Check states of a tree node, as the CheckState values that TestProperties.CheckStateTest
    /// holds.
    /// </summary>
    public static class eCheckStates
    {
        public const CheckState Unchecked = CheckState.Unchecked;
        public const CheckState Checked = CheckState.Checked;
        public const CheckState Indeterminate = CheckState.Indeterminate;
    }
}
