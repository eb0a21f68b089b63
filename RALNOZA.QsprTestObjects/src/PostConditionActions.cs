using System;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Action taken after a test when its post condition is met. The member names are the keys
    /// of the action combo in PostConditionDialog.
    /// </summary>
    public enum PostConditionActions
    {
        None,
        SkipTheFolder,
        SkipToNextLoopIteration,
        SkipToFirstTestAfterTheLoop,
        SkipToNextCategory,
        CompleteStop,
        CompleteStopNoRetry,
        IgnoreSession,
        RestartTestTree,
        RestartTestTreeWithoutMustRuns,
        Branch,
        PauseTestTree
    }
}
