using System;

namespace RALNOZA.QTMDotNetKernelInterface.Environment
{
    /// <summary>
    /// Base of a test class that needs the environment: the kernel builds it with the
    /// scheduler's environment. Serializable, so that a serializable test class can be handed
    /// to the domain of an exclusively loaded assembly (the environment goes by reference).
    /// </summary>
    [Serializable]
    public class QSPRTest
    {
        public QSPRTest(QSPREnvironment env)
        {
            Env = env;
        }

        /// <summary>
        /// Protected, so that it is not offered as a test parameter.
        /// </summary>
        protected QSPREnvironment Env { get; }
    }
}
