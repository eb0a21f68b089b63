namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: A generic parameter message (test start, loop condition, output parameter, result) for the result plugins.
    /// </summary>
    public delegate void GenericParamMessageDelegate(string messageType, string id, string name, string value, string units, string lowerLimit, string upperLimit, byte pluginTypes, string pluginNames);
}
