using System;
using System.Collections;
using RALNOZA.QTMInterface;

namespace RALNOZA.QTMDotNetKernelInterface.Environment
{
    /// <summary>
    /// What the running test reports besides its parameters: the result details (global variable
    /// CurrentTestDetails, which the host clears after each test), output parameters added at run
    /// time (tests add ParamValue items to the list) and the error reason code.
    /// </summary>
    public class QSPRTestInfo : MarshalByRefObject
    {
        private const string CURRENT_TEST_DETAILS = "CurrentTestDetails";

        private QSPREnvironment environment;
        private ArrayList additionalOutputParameters = ArrayList.Synchronized(new ArrayList());
        private string currentErrorReasonCode = "";

        public QSPRTestInfo(QSPREnvironment environment)
        {
            this.environment = environment;
        }

        public TestResultDetails GetCurrentTestDetails()
        {
            object details;
            if (environment.GlobalVariable.GetGlobalVariableObject(CURRENT_TEST_DETAILS, out details) && details is TestResultDetails)
            {
                return (TestResultDetails)details;
            }
            return new TestResultDetails();
        }

        public ArrayList GetAdditionalOutputParamaters()
        {
            return additionalOutputParameters;
        }

        public string GetCurrentErrorReasonCode()
        {
            return currentErrorReasonCode;
        }

        public void SetCurrentErrorReasonCode(string reasonCode)
        {
            currentErrorReasonCode = reasonCode ?? "";
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
