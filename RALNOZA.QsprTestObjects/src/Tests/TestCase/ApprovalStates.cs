namespace RALNOZA.QsprTestObjects.Tests.TestCase
{
    /// <summary>
    /// Approval state of a test case; a test plan holding a draft test case is not approved.
    /// </summary>
    public enum ApprovalStates
    {
        Draft,
        Approved
    }
}
