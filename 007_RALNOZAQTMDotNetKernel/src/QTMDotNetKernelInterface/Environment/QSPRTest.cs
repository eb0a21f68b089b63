using System;

namespace RALNOZA.QTMDotNetKernelInterface.Environment
{
    /// <summary>
    /// Base of a test class that needs the environment: the kernel builds it with the
    /// scheduler's environment. A test object may be reached from another domain, so it is
    /// passed by reference.
    /// </summary>
    public class QSPRTest : MarshalByRefObject
    {
        public QSPRTest(QSPREnvironment env)
        {
            Env = env;
        }

        public QSPREnvironment Env { get; private set; }
    }
}
