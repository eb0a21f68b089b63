namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Markers sent in the plugin-type byte of a generic parameter message. The value sits above
    /// the three plugin-type bits (7 means all plugins), so a host can tell a marker from a plugin
    /// selection.
    /// </summary>
    public enum ResultMarkerTypes
    {
        SeperateChartMarker = 8
    }
}
