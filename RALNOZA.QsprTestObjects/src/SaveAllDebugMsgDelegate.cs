namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: Saves every debug window.
    /// </summary>
    public delegate void SaveAllDebugMsgDelegate(bool appendText);
}
