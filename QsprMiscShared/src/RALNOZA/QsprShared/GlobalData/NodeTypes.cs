namespace RALNOZA.QsprShared.GlobalData
{
    /// <summary>
    /// Kind of node selected in the test tree (GlobalStatus.TestTreeNodeStatus).
    /// </summary>
    public enum TestTreeSelectedNode
    {
        Default,
        Branch,
        Sequence,
        Test,
        Comment,
        Empty,
    }

    /// <summary>
    /// Kind of node selected in the registry view (GlobalStatus.RegistryNodeStatus).
    /// </summary>
    public enum RegistrySelectedNode
    {
        RegistryEmpty,
        LastUpdatedValutRNode,
        CustomRNode,
        Empty,
    }

    /// <summary>
    /// Tree type names GlobalStatus publishes in the TreeType global variable; the same names
    /// as the test objects' tree types.
    /// </summary>
    public enum TreeTypes
    {
        TestPlan,
        DVT,
    }
}
