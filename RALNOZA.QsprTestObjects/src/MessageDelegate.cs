using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Host delegate: The message sink of the scheduler, the broadcaster and the tree: every test-run message (TestStart, TestDone, TST_Start, ...).
    /// </summary>
    public delegate void MessageDelegate(TestMsgType msgType, TestMessage message);
}
