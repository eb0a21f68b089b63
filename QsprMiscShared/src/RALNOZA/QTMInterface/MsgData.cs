namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// Test-case identity carried with a queued message.
    /// </summary>
    public struct MsgTestCaseInfo
    {
        public long TestCaseID;
        public string TestCaseName;
        public long TestCaseRefID;
    }

    /// <summary>
    /// One entry of a message list or of the host's message queue (QTMData.messageQueue): which
    /// test, which kind of message and, for TEST_END_MSG, its result. A value type, so a copy
    /// added to a list keeps the values it had when added.
    /// </summary>
    public struct MsgData
    {
        public TestMsgType msgType;
        public string TestFullPath;
        public string TestIndex;
        public string TestName;
        public string TestPathInTree;
        public string SerialNumber;
        public string BlockedCRNumber;
        public MsgTestCaseInfo TestCaseInfo;
        public TestResult Result;
    }
}
