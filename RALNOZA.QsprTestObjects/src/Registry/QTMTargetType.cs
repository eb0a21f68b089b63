namespace RALNOZA.QsprTestObjects.Registry
{
    /// <summary>
    /// Kinds of execution target.
    /// </summary>
    public enum QTMTargetType
    {
        ThisPC
    }
}
