using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// A class which holds information use when simulating a test run.
    /// </summary>
    internal class SimulationData
    {
        /// <summary>
        /// Test to execute in simulation mode.
        /// </summary>
        public BaseTest Test;
        /// <summary>
        /// Timer for simulation execution time.
        /// </summary>
        public System.Threading.Timer timer;
    }  
}
