using System.Diagnostics;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: Text written by a test to a named text window.
    /// </summary>
    public delegate void TextOutDelegate(string windowName, string text, TraceLevel level, bool noEndOfLine);
}
