/*
 * Exercises utility classes of the QSPR library: command-line switch parsing, path resolution,
 * permutations, a fixed-size byte ring, wait helpers and regex group extraction. Each fact builds
 * its inputs inline and asserts on the returned values, and no fact shares state with another.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RALNOZA.QSPR;
using RALNOZA.QSPR.Collections;
using RALNOZA.QSPR.Text.CommandLineParser;
using RALNOZA.QSPR.Text.RegularExpressions;
using RALNOZA.QSPR.Threading;
using Xunit;

namespace Tests.Part003
{
    public class UtilsTests
    {
        [Fact]
        public void CommandLineParserMapsSwitchesOfProgramArguments()
        {
            // Switches are expected lower-cased and without the dash. "-V" has no value, so it
            // maps to "True". "-f a b" joins its values with a space into "a b". The repeated "-x"
            // collects "1" and "2" into an ArrayList in the order given.
            var map = new CommandLineParser().ParseCommandLineArgument(new[] { "-V", "-f", "a", "b", "-x", "1", "-x", "2" });

            Assert.Equal("True", map["v"]);
            Assert.Equal("a b", map["f"]);
            Assert.Equal(new ArrayList { "1", "2" }, (ArrayList)map["x"]);
        }

        [Fact]
        public void ConvertToAbsoluteResolvesAgainstTheFolderOfAFile()
        {
            string dir = Path.GetTempPath();
            // "sub/../data.csv" is resolved against the folder that holds tree.xtt, not the file
            // itself, and collapses to data.csv in that folder.
            string result = PathUtils.ConvertToAbsolute(Path.Combine(dir, "tree.xtt"), Path.Combine("sub", "..", "data.csv"));

            // Backslashes are turned into the platform separator so the comparison holds whichever
            // separator the result uses.
            Assert.Equal(Path.Combine(dir, "data.csv"), result.Replace('\\', Path.DirectorySeparatorChar));
            // A rooted second argument is expected back unchanged.
            Assert.Equal("/rooted/x.csv", PathUtils.ConvertToAbsolute(Path.Combine(dir, "tree.xtt"), "/rooted/x.csv"));
        }

        [Fact]
        public void PermuteGivesEveryOrdering()
        {
            var orderings = new[] { 0, 1, 2 }.Permute().Select(p => string.Join("_", p)).ToList();

            // The orderings are sorted first, so the check covers the set of all 3! = 6 orderings
            // and not the order in which Permute yields them.
            Assert.Equal(new[] { "0_1_2", "0_2_1", "1_0_2", "1_2_0", "2_0_1", "2_1_0" }, orderings.OrderBy(s => s));
        }

        [Fact]
        public void CircularByteQueueDropsOldestWhenFull()
        {
            var queue = new CircularByteQueue(3);
            byte[] data = { 1, 2, 3 };
            // All three slots are filled and the call reports true. The fourth byte then returns
            // false, yet the read below shows it was stored in place of the oldest byte, 1.
            Assert.True(queue.EnqueueBytes(ref data, 3));
            Assert.False(queue.EnqueueByte(4));

            byte[] read = new byte[5];
            // Asking for 5 bytes gives back only the 3 held, and the last two array slots stay 0.
            // The queue is then empty, so DequeueByte returns false.
            Assert.Equal(3, queue.DequeueBytes(ref read, 5));
            Assert.Equal(new byte[] { 2, 3, 4, 0, 0 }, read);
            byte single = 0;
            Assert.False(queue.DequeueByte(ref single));
        }

        [Fact]
        public void SignalTimeoutAndAbortEndTheWaits()
        {
            using (var timeout = new TimeoutEvent(50))
            {
                Assert.True(timeout.WaitHandle.WaitOne(5000));
            }

            var signal = new ManualResetEvent(false);
            var fired = new ManualResetEvent(false);
            // EventSignaled is raised once the wait handle is set. The fired event carries that
            // back to this thread with a bounded wait.
            var onSignal = new EventOnSignal<EventArgs>(signal, EventArgs.Empty);
            onSignal.EventSignaled += (s, e) => fired.Set();
            signal.Set();
            Assert.True(fired.WaitOne(5000));

            // This handle is never set, so only an abort ends its wait. AbortAndWait is expected
            // to leave IsAbortCompleteSignaled set, and ResetAbort clears IsAbortSignaled.
            var never = new EventOnSignal<EventArgs>(new ManualResetEvent(false), EventArgs.Empty);
            never.AbortAndWait(5000);
            Assert.True(never.IsAbortCompleteSignaled);
            never.ResetAbort();
            Assert.False(never.IsAbortSignaled);
            onSignal.Dispose();
            never.Dispose();
        }

        [Fact]
        public void RegexUtilityCopiesNamedAndNumberedGroups()
        {
            var values = new Dictionary<string, string>();

            // The match need not start the input, since "Death Date:" contains "Date:". The named
            // group is stored under its name.
            Assert.True(RegexUtility.ExtractParameters(@"Date: (?<Date>\d+-\w+-\d+)", "Death Date: 26-Dec-2012", values));
            Assert.Equal("26-Dec-2012", values["Date"]);
            // A group named by a number is stored under the key "7".
            Assert.True(RegexUtility.ExtractParameters(@"SN(?<7>\d+)", "unit SN4711", values));
            Assert.Equal("4711", values["7"]);
            // No match returns false.
            Assert.False(RegexUtility.ExtractParameters(@"Date: (?<Date>\d+)", "no date", values));
        }
    }
}
