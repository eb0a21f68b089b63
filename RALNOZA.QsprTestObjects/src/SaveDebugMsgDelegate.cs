namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: Saves a named debug window.
    /// </summary>
    public delegate void SaveDebugMsgDelegate(string windowName, bool appendText);
}
