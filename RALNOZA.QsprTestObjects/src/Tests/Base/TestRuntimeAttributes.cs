using System;

using RALNOZA.QsprTestObjects.TestConditions;


namespace RALNOZA.QsprTestObjects.Tests.Base
{
	/// <summary>
	///		TestRuntimeAttributes will contain the attribute values that 		
	///		will be set to test properties object during execution.
	/// </summary>
	public class TestRuntimeAttributes
	{
		/// <summary>
		///	Did a test run in this folder 
		/// </summary>
		public bool TestRan
		{
			get
			{
				return testRan;
			}
			set
			{
				testRan = value;
			}
		}

		/// <summary>
		/// Whether this was queued by the user
		/// </summary>
		public bool RightClickTest
		{
			get
			{
				return rightClickTest;
			}
			set
			{
				rightClickTest = value;
			}
		}


		/// <summary>
		/// Test failed during execution 
		/// </summary>
		public bool Failed
		{
			get
			{
				return failed;
			}
			set
			{
				failed = value;
			}
		}


		/// <summary>
		/// Test caused some exception
		/// </summary>
		public bool Exception
		{
			get
			{
				return exception;
			}
			set
			{
				exception = value;
			}
		}


		/// <summary>
		/// Test was skipped
		/// </summary>
		public bool Skipped
		{
			get
			{
				return skipped;
			}
			set
			{
				skipped = value;
			}
		}

		/// <summary>
		/// Whether to stop testing if this test failed
		/// </summary>
		public StopOnErrorTypes StopOnError
		{
			get
			{
				return stopOnError;
			}
			set
			{
				stopOnError = value;
			}
		}


		/// <summary>
		/// Whether this was an UpTool test
		/// </summary>
		public bool Tool
		{
			get
			{
				return tool;
			}
			set
			{
				tool = value;
			}
		}


		/// <summary>
		/// What action to take for this test
		/// </summary>
		public PostConditionActions PostConditionAction
		{
			get
			{
				return postConditionAction;
			}
			set
			{
				postConditionAction = value;
			}
		}


		/// <summary>
		/// Whether to stop looping this test
		/// </summary>
		public bool StopLoop
		{
			get
			{
				return stopLoop;
			}
			set
			{
				stopLoop = value;
			}
		}


		/// <summary>
		/// What time_test start
		/// </summary>
		public DateTime TestStartTime
		{
			get
			{
				return testStartTime;
			}
			set
			{
				testStartTime = value;
			}
		}


		/// <summary>
		/// What time_test stop
		/// </summary>
		public DateTime TestStopTime { get; set; }

		/// <summary>
		/// Indicate if this test has passed once.  Required for tree stop on first test failure/lag fail
		/// </summary>
		public bool HasPassedOnce
		{
			get
			{
				return hasPassedOnce;
			}
			set
			{
				hasPassedOnce = value;
			}
		}

		/// <summary>
		/// Indicate if this test has failed once
		/// </summary>
		public bool HasFailedOnce
		{
			get
			{
				return hasFailedOnce;
			}
			set
			{
				hasFailedOnce = value;
			}
		}

		/// <summary>
		/// The current loop iteration
		/// </summary>
		public int? CurrentLoopIteration
		{
			get
			{
				return currentLoopIteration;
			}
			set
			{
				currentLoopIteration = value;
			}
		}

		/// <summary>
		/// The Max loop iteration for this test
		/// </summary>
		public int? MaxLoopIteration
		{
			get
			{
				return maxLoopIteration;
			}
			set
			{
				maxLoopIteration = value;
			}
		}

		private bool rightClickTest;
		private bool failed;
		private bool exception;
		private bool skipped;
		private StopOnErrorTypes stopOnError;
		private PostConditionActions postConditionAction;
		private bool testRan;
		private bool tool;
		private bool hasPassedOnce;
		private bool hasFailedOnce;
		private bool stopLoop;
		/// <summary>
		/// The start time defaults to construction time until the run sets it.
		/// </summary>
		private DateTime testStartTime = DateTime.Now;
		private int? currentLoopIteration;
		private int? maxLoopIteration;
		
		
		/// <summary>
		/// 
		/// Method to enable/disable the tests.
		///		Just reset some attributes
		/// </summary>
		public void Reset()
		{
			// Clears the per-run outcome flags; skipped, the start and stop times and the loop
			// state fields are kept, and ResetLoopStateInfo clears loop state.
			rightClickTest = false;
			failed = false;
			exception = false;
			tool = false;
			stopOnError = StopOnErrorTypes.None;
			postConditionAction = PostConditionActions.None;
			testRan = false;
			stopLoop = false;
		}

		/// <summary>
		/// Method to disable the loop state parameters
		/// </summary>
		public void ResetLoopStateInfo()
		{
			hasFailedOnce = false;
			hasPassedOnce = false;
			// Null means no loop is in progress, as opposed to a count of zero.
			currentLoopIteration = null;
			maxLoopIteration = null;
		}
	}
}
