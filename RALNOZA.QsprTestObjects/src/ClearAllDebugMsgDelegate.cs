namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: Clears every debug window.
    /// </summary>
    public delegate void ClearAllDebugMsgDelegate();
}
