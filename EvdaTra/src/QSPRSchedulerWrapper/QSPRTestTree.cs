using System;
using System.Threading;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace QC.QSPRSchedulerWrapper
{
    /// <summary>
    /// A test tree opened by QSPRScheduler.OpenXTT, run step by step in the scheduler's interactive
    /// mode: before each test the tree pauses (GlobalStatus.Pause) with InteractiveStatus Waiting
    /// and the test in NextTestInfo; the caller then lets the scheduler run it (RunNextTest) or
    /// runs it elsewhere and hands back its result (SetNextTestResult, read by the folder from
    /// ExternalRunTestStatus).
    /// </summary>
    public class QSPRTestTree
    {
        private readonly Scheduler scheduler;
        private readonly RootTest root;
        private Thread runThread;

        internal QSPRTestTree(Scheduler scheduler, RootTest root)
        {
            this.scheduler = scheduler;
            this.root = root;
        }

        private GlobalStatus Status
        {
            get { return scheduler.GlobalStatus; }
        }

        /// <summary>
        /// True while the tree is paused before a test and waits for the caller.
        /// </summary>
        private bool IsWaitingForCaller
        {
            get
            {
                return Status.InteractiveStatus == GlobalStatus.ExecutionStatus.Waiting && Status.Pause
                    && Status.NextTestInfo != null;
            }
        }

        /// <summary>
        /// Starts a production run of the tree in interactive mode on a thread of its own and
        /// returns at once; the run pauses before its first test.
        /// </summary>
        public void RunTreeInteractive()
        {
            Status.IsInteractiveMode = true;
            Status.NextTestInfo = null;
            Status.ExternalRunTestStatus = GlobalStatus.TestStatus.NOT_RUN;
            Status.InteractiveStatus = GlobalStatus.ExecutionStatus.Executing;
            runThread = new Thread(Run);
            runThread.Name = "Tree " + root.Properties.TestName;
            runThread.IsBackground = true;
            runThread.SetApartmentState(ApartmentState.STA);
            runThread.Start();
        }

        private void Run()
        {
            bool passed = false;
            try
            {
                passed = scheduler.ScheduleTests(root, Scheduler.TestingType.GoNoGo);
            }
            catch (Exception e)
            {
                scheduler.TestMsgBroadCaster.OnTextOut("Error", "Tree run failed: " + e.Message);
            }
            // ScheduleTests ends an interactive run on Pass or Fail; a run cut short by an
            // exception ends on its result too, so a caller polling the status is not left waiting.
            if (Status.InteractiveStatus != GlobalStatus.ExecutionStatus.Passed
                && Status.InteractiveStatus != GlobalStatus.ExecutionStatus.Failed)
                Status.InteractiveStatus = passed ? GlobalStatus.ExecutionStatus.Passed : GlobalStatus.ExecutionStatus.Failed;
        }

        /// <summary>
        /// Unknown (0) before the run, Passed (1) or Failed (2) once it has ended, Executing (4)
        /// while it runs, Waiting (5) while it is paused before a test (see GetNextTestInfo).
        /// </summary>
        public int GetExecutionStatus()
        {
            GlobalStatus.ExecutionStatus status = Status.InteractiveStatus;
            if (status == GlobalStatus.ExecutionStatus.Waiting && !IsWaitingForCaller)
                return (int)GlobalStatus.ExecutionStatus.Executing;
            return (int)status;
        }

        /// <summary>
        /// The test the tree is paused before; null when it is not paused before a test.
        /// </summary>
        public TestInfo GetNextTestInfo()
        {
            if (!IsWaitingForCaller)
                return null;
            return new TestInfo(Status.NextTestInfo);
        }

        /// <summary>
        /// Lets the scheduler run the test the tree is paused before and returns when it is done:
        /// Passed (1) or Failed (2); Unknown (0) when the tree was not waiting or ended without
        /// running it.
        /// </summary>
        public int RunNextTest()
        {
            return Resume(GlobalStatus.TestStatus.NOT_RUN);
        }

        /// <summary>
        /// Gives the result of the test the tree is paused before, which the caller ran itself:
        /// Passed (1), Failed (2), anything else counts as an error. The tree records it for
        /// the test without running it and moves on.
        /// </summary>
        public void SetNextTestResult(int result)
        {
            if (result == (int)GlobalStatus.ExecutionStatus.Passed)
                Resume(GlobalStatus.TestStatus.PASS);
            else if (result == (int)GlobalStatus.ExecutionStatus.Failed)
                Resume(GlobalStatus.TestStatus.FAIL);
            else
                Resume(GlobalStatus.TestStatus.ERROR);
        }

        /// <summary>
        /// Stops the run: the tests left are skipped (those that must run still run, in the
        /// scheduler). Returns when the run has ended.
        /// </summary>
        public void StopTest()
        {
            Status.Stop = true;
            while (runThread != null && runThread.IsAlive)
            {
                if (IsWaitingForCaller)
                    Resume(GlobalStatus.TestStatus.NOT_RUN);
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Ends the pause before the next test with the given external result (NOT_RUN: the
        /// scheduler runs the test) and waits until the folder has the test's result.
        /// </summary>
        private int Resume(GlobalStatus.TestStatus externalResult)
        {
            if (!IsWaitingForCaller)
                return (int)GlobalStatus.ExecutionStatus.Unknown;
            Status.InternalRunTestStatus = GlobalStatus.TestStatus.NotSet;
            Status.ExternalRunTestStatus = externalResult;
            Status.NextTestInfo = null;
            Status.InteractiveStatus = GlobalStatus.ExecutionStatus.Executing;
            Status.Pause = false;
            while (Status.InternalRunTestStatus == GlobalStatus.TestStatus.NotSet && runThread.IsAlive && !IsWaitingForCaller)
                Thread.Sleep(10);
            switch (Status.InternalRunTestStatus)
            {
                case GlobalStatus.TestStatus.PASS:
                    return (int)GlobalStatus.ExecutionStatus.Passed;
                case GlobalStatus.TestStatus.FAIL:
                case GlobalStatus.TestStatus.ERROR:
                    return (int)GlobalStatus.ExecutionStatus.Failed;
                default:
                    return (int)GlobalStatus.ExecutionStatus.Unknown;
            }
        }
    }
}
