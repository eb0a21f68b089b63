/*
 * Checks that a breakpoint on the second of two scripts pauses the run only at some access levels.
 * The host's answer to the pause either resumes the tree or stops it. Breaks runs the tree at one
 * level and returns the number of break messages for B.
 */
using System.Linq;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using RALNOZA.QTMSecurity;
using Xunit;

namespace Tests.Part004Conditions
{
    /// <summary>
    /// The access level is set through a static call, so the tests in this collection run one at a
    /// time.
    /// </summary>
    [CollectionDefinition("Part004Conditions access level", DisableParallelization = true)]
    public class AccessLevelCollection { }

    [Collection("Part004Conditions access level")]
    public class BreakPointTests
    {
        static int Breaks(AccessLevel level, bool stop = false)
        {
            var run = new TreeRun();
            var root = new RootTest("Unit");
            var a = run.Script("A", "echo run");
            var b = run.Script("B", "echo run");
            b.Properties.BreakPoint = BreakPointTypes.Enable;
            root.Add(a); root.Add(b);
            // The host resumes (or stops) the tree as soon as it is told of the break.
            run.OnMessage = (type, m) => { if (type == TestMsgType.BreakMessage) { run.Scheduler.GlobalStatus.Stop = stop; run.Scheduler.GlobalStatus.Pause = false; } };
            QSecurity.SetAccessLevel(level);
            try
            {
                run.Run(root);
            }
            finally
            {
                // The level goes back to Operator even if the run throws.
                QSecurity.SetAccessLevel(AccessLevel.Operator);
            }
            // When the host stops the tree, B never runs.
            Assert.Equal(stop ? new[] { "A" } : new[] { "A", "B" }, run.Ran);
            // Stopped at the break, B is reported skipped under its own index.
            Assert.Equal(stop, run.Messages.Any(m => m.Key == TestMsgType.TestSkipped && m.Value.TestIndex == b.Index));
            return run.Messages.Count(m => m.Key == TestMsgType.BreakMessage && m.Value.TestIndex == b.Index);
        }

        [Fact]
        public void BreakPointStopsTheTreeForEngineersAndTechniciansOnly()
        {
            // At Operator level there is no break, and B runs without a pause.
            Assert.Equal(0, Breaks(AccessLevel.Operator));
            Assert.Equal(1, Breaks(AccessLevel.Technician));
            Assert.Equal(1, Breaks(AccessLevel.Engineer));
            // Stopping at the break still counts exactly one break message.
            Assert.Equal(1, Breaks(AccessLevel.Engineer, true));
        }
    }
}
