namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: Brings a named debug window to the front.
    /// </summary>
    public delegate void SetDebugWindowInFocusDelegate(string debugWindowName);
}
