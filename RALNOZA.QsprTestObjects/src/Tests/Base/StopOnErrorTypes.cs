namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// What the scheduler does after a test fails. Ordered by severity, None lowest: a folder keeps
    /// the most severe value of its children (the code compares with &gt;).
    /// </summary>
    public enum StopOnErrorTypes
    {
        None,
        PauseTestTree,
        SkipTheFolder,
        SkipToNextLoopIteration,
        SkipToFirstTestAfterTheLoop,
        SkipToNextCategory,
        SkipToNextUnit,
        CompleteStop,
        CompleteStopNoRetry,
        IgnoreSession
    }
}
