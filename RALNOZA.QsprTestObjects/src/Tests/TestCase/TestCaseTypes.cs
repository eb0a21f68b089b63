namespace RALNOZA.QsprTestObjects.Tests.TestCase
{
    /// <summary>
    /// How a test case is run: by the tree, or manually by an operator.
    /// </summary>
    public enum TestCaseTypes
    {
        AUTOMATED,
        MANUAL
    }
}
