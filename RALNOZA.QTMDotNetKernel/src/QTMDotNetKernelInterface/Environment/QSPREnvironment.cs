using System;

namespace RALNOZA.QTMDotNetKernelInterface.Environment
{
    /// <summary>
    /// What a scheduler offers the tests it runs: its global variables, its message windows and
    /// the current test's info. The kernel builds QSPRTest classes with it.
    /// </summary>
    public class QSPREnvironment : MarshalByRefObject
    {
        private string schedulerID;
        private QSPRGlobalVariable globalVariable;
        private QSPRDebugMessage debugMessage = new QSPRDebugMessage();
        private QSPRTestInfo qtmInfo;

        public QSPREnvironment(string schedulerId)
        {
            schedulerID = schedulerId;
            globalVariable = new QSPRGlobalVariable(schedulerId);
            qtmInfo = new QSPRTestInfo(this);
        }

        public string SchedulerID
        {
            get { return schedulerID; }
        }

        public QSPRGlobalVariable GlobalVariable
        {
            get { return globalVariable; }
            set { globalVariable = value; }
        }

        public QSPRDebugMessage DebugMessage
        {
            get { return debugMessage; }
        }

        public QSPRTestInfo QTMInfo
        {
            get { return qtmInfo; }
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
