namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: Removes a named debug window.
    /// </summary>
    public delegate void RemoveDebugWindowDelegate(string debugWindowName);
}
