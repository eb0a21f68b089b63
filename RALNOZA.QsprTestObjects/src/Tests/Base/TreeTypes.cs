namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// Kind of test tree: a production (GoNoGo) tree, a design-verification tree, or a test plan.
    /// </summary>
    public enum TreeTypes
    {
        GoNoGo,
        DVT,
        TestPlan
    }
}
