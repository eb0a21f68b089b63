using RALNOZA.QTMInterface;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: A command to a named HTML window.
    /// </summary>
    public delegate void HTMLWindowDelegate(string windowName, HTMLCommand command, string text);
}
