/*
 * Each test builds a small tree of scripts that exit 0. It gives a test a post-condition that is
 * met when that test passes and carries a chosen action. It then runs the tree and compares the
 * order of finished tests from TreeRun.Ran. Post attaches the condition and Tree lays out the
 * scripts, optionally putting the first ones in a folder F. A loop test adds a count loop to F, so
 * the skip action can be seen once per iteration.
 */
using System.Threading;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Conditions
{
    public class PostConditionRunTests
    {
        // Met when the test passes.
        static void Post(BaseTest test, PostConditionActions action)
        {
            // The constructor's argument becomes the expression, so "Passed" refers to the single
            // condition of that name added below.
            var mgr = new ConditionMgr("Passed") { Action = action };
            mgr.AddCondition(new TestPostCondition { Name = "Passed", TestConditionType = ConditionType.TestResult, Result = TestResult.Passed });
            test.Properties.PostCondition = mgr;
        }

        /// <summary>Root with scripts A..n (the first ones in a folder F when inFolder), then Z after.</summary>
        static RootTest Tree(TreeRun run, out BaseTest[] tests, int inFolder, params string[] names)
        {
            var root = new RootTest("Unit");
            var folder = new FolderTest("F");
            tests = new BaseTest[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                // Each script only echoes and exits 0, so every test that runs passes and triggers
                // its post-condition.
                tests[i] = run.Script(names[i], "echo run");
                (i < inFolder ? (FolderTest)folder : root).Add(tests[i]);
            }
            // F is inserted at position 0 after the direct children, so it runs before them. When
            // inFolder is 0 it is left out entirely.
            if (inFolder > 0)
                root.TestList.Insert(0, folder);
            return root;
        }

        [Fact]
        public void BranchGoesToTheChosenTest_ByIndexOrByName()
        {
            var run = new TreeRun();
            BaseTest[] t;
            var root = Tree(run, out t, 0, "A", "B", "C", "D", "E", "G");
            Post(t[0], PostConditionActions.Branch);
            // A branches by index to D, so B and C never run.
            t[0].Properties.PostCondition.BranchTestIndex = t[3].Index;
            Post(t[3], PostConditionActions.Branch);
            t[3].Properties.PostCondition.BranchByTestName = true;
            // Branching by name uses the script's file name, extension included.
            t[3].Properties.PostCondition.BranchOnTestName = "G.sh";

            run.Run(root);

            Assert.Equal(new[] { "A", "D", "G" }, run.Ran);
        }

        [Fact]
        public void PauseHoldsTheTreeUntilResumed()
        {
            var run = new TreeRun();
            BaseTest[] t;
            var root = Tree(run, out t, 0, "A", "B");
            Post(t[0], PostConditionActions.PauseTestTree);
            bool paused = false;
            // Run blocks this thread, so a second thread polls every 20 ms for the pause and then
            // clears it to resume.
            var resume = new Thread(() =>
            {
                while (!run.Scheduler.GlobalStatus.Pause) Thread.Sleep(20);
                // This records whether exactly A had finished at the moment of the pause.
                paused = run.Ran.Count == 1;
                run.Scheduler.GlobalStatus.Pause = false;
            });
            resume.Start();

            run.Run(root);

            Assert.True(paused);
            Assert.Equal(new[] { "A", "B" }, run.Ran);
        }

        [Fact]
        public void CompleteStopEndsTheRun_SkipTheFolderGoesOnAfterIt()
        {
            var run = new TreeRun();
            BaseTest[] t;
            var root = Tree(run, out t, 0, "A", "B");
            // B runs directly after A at the root, yet it never runs once the stop fires.
            Post(t[0], PostConditionActions.CompleteStopNoRetry);
            run.Run(root);
            Assert.Equal(new[] { "A" }, run.Ran);

            run = new TreeRun();
            // A and B sit in F and Z follows at the root. CompleteStop ends the run before Z as
            // well.
            root = Tree(run, out t, 2, "A", "B", "Z");
            Post(t[0], PostConditionActions.CompleteStop);
            run.Run(root);
            Assert.Equal(new[] { "A" }, run.Ran);

            run = new TreeRun();
            root = Tree(run, out t, 2, "A", "B", "Z");
            // Skipping the folder drops B, but the run continues with Z after F.
            Post(t[0], PostConditionActions.SkipTheFolder);
            run.Run(root);
            Assert.Equal(new[] { "A", "Z" }, run.Ran);
        }

        [Fact]
        public void SkipToNextLoopIterationLeavesTheRestOfEachIteration()
        {
            var run = new TreeRun();
            BaseTest[] t;
            var root = Tree(run, out t, 2, "A", "B", "Z");
            Post(t[0], PostConditionActions.SkipToNextLoopIteration);
            var folder = (FolderTest)root.TestList[0];
            var scenarios = new LoopScenarioValues();
            int index = -1;
            // A count loop with OriginalValue "2" gives F two iterations.
            var loop = new LoopCondition { LoopName = "Times", LoopType = LoopTypes.BYCOUNT };
            loop.OriginalValue = "2";
            scenarios.AddLoopCondition(loop, ref index);
            // The three lists are kept parallel, with one entry per loop value.
            foreach (var value in loop.LoopValues)
            {
                scenarios.ConditionCheck.Add(true);
                scenarios.Descriptions.Add("");
                scenarios.DontRunCondition.Add("");
            }
            folder.FolderProperties.Scenarios = scenarios;

            run.Run(root);

            // Each iteration runs A and then skips B; Z runs once after the loop.
            Assert.Equal(new[] { "A", "A", "Z" }, run.Ran);
        }
    }
}
