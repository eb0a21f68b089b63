namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// Kind of message the scheduler sends to its host (TST_* for the tree, Test* for a single
    /// test), to the scenario handler (IM_*, SM_*) and in the host's message queue (MsgData).
    /// TEST_END_MSG is the queued form of TestDone, the message that carries a test's result.
    /// </summary>
    public enum TestMsgType
    {
        TST_Start,
        TST_End,
        TST_LinkedRootDone,
        TST_CleanStack,
        TST_StartLinkedTree,
        TST_EndLinkedTree,
        TST_DebugStart,
        TST_DebugEnd,
        TST_DebugMessage,
        TST_LoopStart,
        TST_LoopIterationSkipped,
        TST_LoopOnScenarioBegin,
        TST_LoopOnScenarioDone,
        TST_LoopStructFinally,
        TST_RetryStarts,
        TST_GoNoGoNotStarted,
        TST_SelectNode,
        TST_TREEPAUSE,
        TST_TREERESUME,
        TST_LOGGINGDONE,
        SetLoopStart,
        TestStart,
        TestEnd,
        TEST_END_MSG,
        TestDone = TEST_END_MSG,
        TestIgnored,
        TestAborted,
        TestSkipped,
        TestResultBegin,
        BreakMessage,
        AddScenarioInfo,
        RemoveScenarioInfo,
        Debug,
        JumpToLabel,
        ChangeGlobalVariableExt,
        IM_Init,
        IM_LoopStart,
        IM_LoopEnd,
        SM_AbortAllTasks,
        SM_Finish,
    }
}
