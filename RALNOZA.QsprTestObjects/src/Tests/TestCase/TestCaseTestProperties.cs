using System;
using System.ComponentModel;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.TestCase
{
    /// <summary>
    /// Properties of a test case: a folder of test steps with its test-plan identity (IDs, name),
    /// its approval state, its type and the change request that blocks it.
    /// </summary>
    public class TestCaseTestProperties : FolderTestProperties
    {
        public const string TESTCASE_PROPERTY = "TestCaseProperty";

        private long testCaseID = -1;
        private long testCaseMasterID = -1;
        private long displayID = -1;
        private string testCaseName = "";
        private string blockedCRNumber = "";
        private ApprovalStates status = ApprovalStates.Draft;
        private TestCaseTypes type = TestCaseTypes.AUTOMATED;

        public TestCaseTestProperties()
            : base()
        {
        }

        /// <summary>
        /// Database id of the test case version.
        /// </summary>
        [Category("Test Case"), ReadOnly(true), DefaultValue(-1L)]
        [Description("The Database ID for this test case.")]
        public long TestCaseID
        {
            get { return testCaseID; }
            set { testCaseID = value; }
        }

        /// <summary>
        /// Database id of the test case's master entry, the same for all its versions.
        /// </summary>
        [Category("Test Case"), ReadOnly(true), Browsable(false), DefaultValue(-1L)]
        [Description("The Database ID of the test case master entry.")]
        public Int64 TestCaseMasterID
        {
            get { return testCaseMasterID; }
            set { testCaseMasterID = value; }
        }

        /// <summary>
        /// Id shown to users.
        /// </summary>
        [Category("Test Case"), ReadOnly(true), DefaultValue(-1L)]
        [Description("The Display ID for this test case.")]
        public long DisplayID
        {
            get { return displayID; }
            set { displayID = value; }
        }

        [Category("Test Case"), ReadOnly(true), DefaultValue("")]
        [Description("The name of the test case.")]
        public string TestCaseName
        {
            get { return testCaseName; }
            set { testCaseName = value; }
        }

        /// <summary>
        /// Change request blocking the test case; a blocked test case is reported as BLOCKED.
        /// </summary>
        [Category("Test Case"), DefaultValue("")]
        [Description("The change request that blocks this test case.")]
        public string BlockedCRNumber
        {
            get { return blockedCRNumber; }
            set { blockedCRNumber = value; }
        }

        [Category("Test Case"), ReadOnly(true), DefaultValue(ApprovalStates.Draft)]
        [Description("The approval state of the test case.")]
        public ApprovalStates Status
        {
            get { return status; }
            set { status = value; }
        }

        [Category("Test Case"), ReadOnly(true), DefaultValue(TestCaseTypes.AUTOMATED)]
        [Description("Whether the test case runs automatically or manually.")]
        public TestCaseTypes Type
        {
            get { return type; }
            set { type = value; }
        }

        /// <summary>
        /// Clones the folder properties and the test case identity.
        /// </summary>
        public override TestProperties Clone()
        {
            TestCaseTestProperties newProp = new TestCaseTestProperties();
            Copy((FolderTestProperties)newProp);
            newProp.testCaseID = testCaseID;
            newProp.testCaseMasterID = testCaseMasterID;
            newProp.displayID = displayID;
            newProp.testCaseName = testCaseName;
            newProp.blockedCRNumber = blockedCRNumber;
            newProp.status = status;
            newProp.type = type;
            return newProp;
        }
    }
}
