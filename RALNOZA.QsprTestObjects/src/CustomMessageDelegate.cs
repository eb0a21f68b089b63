namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: A custom message for the result plugins.
    /// </summary>
    public delegate void CustomMessageDelegate(object messageData, byte pluginTypes, string pluginNames);
}
