using RALNOZA.QTMInterface;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: A command to a named TPL2 window.
    /// </summary>
    public delegate void Tpl2WindowDelegate(string windowName, Tpl2Command command, Tpl2Info values);
}
