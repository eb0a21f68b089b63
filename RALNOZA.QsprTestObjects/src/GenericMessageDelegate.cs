using RALNOZA.QTMInterface;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: A generic test message for the result plugins.
    /// </summary>
    public delegate void GenericMessageDelegate(string messageType, GenericTestData data, byte pluginTypes, string pluginNames);
}
