using System;
using RALNOZA.QTMDotNetKernelInterface;
using RALNOZA.QTMDotNetKernelInterface.Environment;

namespace ExampleTests
{
    /// <summary>
    /// Example tests of examples/Example.xtt. Every public method is a test; a test returning
    /// False fails.
    /// </summary>
    [QTMTestClass]
    [Serializable]
    public class PowerSupply : QSPRTest
    {
        public PowerSupply(QSPREnvironment env) : base(env)
        {
        }

        /// <summary>power = voltage * 0.5 A; passes up to 10 W. Writes the power to window "Example".</summary>
        [QTMTest(Description = "Measures the power drawn at a voltage")]
        [QTMParameter(ArgumentName = "voltage", DefaultValue = "5", UnitOfMeasure = "V")]
        [QTMParameter(ArgumentName = "power", LowerLimit = "0", UpperLimit = "10", UnitOfMeasure = "W")]
        public bool MeasurePower(double voltage, out double power)
        {
            power = voltage * 0.5;
            Env.DebugMessage.Write("Example", "Power at " + voltage + " V: " + power + " W");
            return power <= 10;
        }

        /// <summary>Passes when the serial number is not empty.</summary>
        [QTMTest(Description = "Checks the serial number")]
        [QTMParameter(ArgumentName = "serialNumber", DefaultValue = "SN0001")]
        public bool CheckSerialNumber(string serialNumber)
        {
            return serialNumber.Length > 0;
        }
    }
}
