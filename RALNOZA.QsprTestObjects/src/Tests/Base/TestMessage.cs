/*
 * Carries one test's reported outcome with its context, such as result, unit, timing and test plan
 * details, as a value type, so each assignment copies the whole record.
 */
using System;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    public struct TestMessage 
    {
        /// <summary>
        /// Message the test want to communicate
        /// </summary>
        public string Message;
        public string TestIndex;
        /// <summary>
        /// Pass, Fail, NR
        /// </summary>
        public QTMInterface.TestResult Result;
        /// <summary>
        /// object of this test
        /// </summary>
        public object Object;
        public long NodeRID;
        public bool DoNotSendToPlugins;
        /// <summary>
        /// Nullable so that an unset value can be told apart from an explicit true or false.
        /// </summary>
        public System.Nullable<bool> LimitsEnforced { get; set; }
        public long DisplayID { get; set; }
        public int UnitIndex;
        public string SerialNumber;
        public TimeSpan Duration;
        public string ErrorCode;
        public long TestCaseID;
        public long TestCaseRefID;
        public string BlockedCRNumber;
        public string TestCaseName;
        public bool IsLinkedRoot;
        public string TestPathInTree;
        public bool IsApprovedTestPlan;
        public uint TestPlanVersion;
        public RALNOZA.QTMInterface.TestResultDetails ResultDetails;
        public string RealName;
        public RALNOZA.QTMInterface.TestContainerInfo ContainerInfo;
        /// <summary>
        /// Both times stay null until assigned, and Duration is a separate field that is not
        /// computed from them.
        /// </summary>
        public DateTime? TestStartTime;
        public DateTime? TestStopTime;

        public int? CurrentLoopIteration;
        public int? MaxLoopIteration;
    }
}
