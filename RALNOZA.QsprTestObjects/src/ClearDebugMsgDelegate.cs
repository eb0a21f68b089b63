namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: Clears a named debug window.
    /// </summary>
    public delegate void ClearDebugMsgDelegate(string windowName);
}
