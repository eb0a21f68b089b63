namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// Result of a test, a folder or a whole run. The parts name the same results in several
    /// spellings; each spelling of one result has the same value.
    /// The raw numbers are the codes the kernels send to TestMessageBroadCaster.OnTestDone:
    /// 0 failed, 1 passed, 2 exception (ScriptKernel iException, DotNetKernel EXCEPTION, the
    /// faked external result of FolderTest.PostRunSteps) and 7 skipped (FakePass, DotNetKernel
    /// SKIP, FolderTest.PostRunSteps). Any other positive code counts as passed there.
    /// Members are kept in value order: ToString of a value gives the name the binary search of
    /// Enum lands on first, which is "Failed", "Passed", "Abort" and "FakePass" with this
    /// layout (CreateConditionUC matches "Passed"/"Failed" against its radio tags).
    /// </summary>
    public enum TestResult
    {
        FAIL = 0,
        Fail = 0,
        FAILED = 0,
        TEST_RESULT_FAILED = 0,
        TRFail = 0,
        Failed = 0,
        PASS = 1,
        Pass = 1,
        Passed = 1,
        PASSED = 1,
        TEST_RESULT_PASSED = 1,
        Abort = 2,
        ABORT = 2,
        ERROR = 2,
        EXCEPTION = 2,
        TEST_RESULT_EXCEPTION = 2,
        WARNING = 3,
        IGNORE = 4,
        HOLD = 5,
        BLOCKED = 6,
        FakePass = 7,
        SKIP = 7,
        SKIPPED = 7,
        DONT_CARE = 8,
    }
}
