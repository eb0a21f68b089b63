using System.Linq;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using RALNOZA.QTMSecurity;
using Xunit;

namespace Tests.Part004Conditions
{
    [CollectionDefinition("Part004Conditions access level", DisableParallelization = true)]
    public class AccessLevelCollection { }

    [Collection("Part004Conditions access level")]
    public class BreakPointTests
    {
        static int Breaks(AccessLevel level)
        {
            var run = new TreeRun();
            var root = new RootTest("Unit");
            var a = run.Script("A", "echo run");
            var b = run.Script("B", "echo run");
            b.Properties.BreakPoint = BreakPointTypes.Enable;
            root.Add(a); root.Add(b);
            // The host resumes the tree as soon as it is told of the break.
            run.OnMessage = (type, m) => { if (type == TestMsgType.BreakMessage) run.Scheduler.GlobalStatus.Pause = false; };
            QSecurity.SetAccessLevel(level);
            try
            {
                run.Run(root);
            }
            finally
            {
                QSecurity.SetAccessLevel(AccessLevel.Operator);
            }
            Assert.Equal(new[] { "A", "B" }, run.Ran);
            return run.Messages.Count(m => m.Key == TestMsgType.BreakMessage && m.Value.TestIndex == b.Index);
        }

        [Fact]
        public void BreakPointStopsTheTreeForEngineersAndTechniciansOnly()
        {
            Assert.Equal(0, Breaks(AccessLevel.Operator));
            Assert.Equal(1, Breaks(AccessLevel.Technician));
            Assert.Equal(1, Breaks(AccessLevel.Engineer));
        }
    }
}
