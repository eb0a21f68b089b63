using RALNOZA.QTMInterface;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: Rows and column headers written by a test to a named table window.
    /// </summary>
    public delegate void PrintDebugDelegate(string windowName, PrintMsgOptions isHeader, params string[] values);
}
