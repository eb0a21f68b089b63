namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// Whether the tree pauses before running the test.
    /// </summary>
    public enum BreakPointTypes
    {
        None,
        Enable
    }
}
