using System;
using RALNOZA.QTMDotNetKernelInterface;
using RALNOZA.QTMDotNetKernelInterface.Environment;

[assembly: QTMAssembly(HideTests = true)]

namespace SampleTests
{
    /// <summary>
    /// Every public method is a test, except Setup. Result: the return value's text, failed when it
    /// reads "False".
    /// </summary>
    [QTMTestClass]
    [Serializable]
    public class SampleTest : QSPRTest
    {
        public SampleTest(QSPREnvironment env) : base(env)
        {
        }

        [QTMParameter(Description = "Gain applied by Measure", DefaultValue = "1")]
        public int Gain { get; set; } = 1;

        /// <summary>doubled = 2 * voltage; returns Gain * voltage; writes "Measure VOLTAGE" to window "Sample".</summary>
        [QTMTest(Description = "Measures a voltage", ErrorCode = "E100", CanAddToTestPlan = true)]
        [QTMParameter(ArgumentName = "voltage", DefaultValue = "5", LowerLimit = "0", UpperLimit = "10", UnitOfMeasure = "V")]
        [QTMParameter(ArgumentName = "ReturnValue", LowerLimit = "0", UpperLimit = "20", UnitOfMeasure = "V")]
        public double Measure(double voltage, out double doubled)
        {
            Env.DebugMessage.Write("Sample", "Measure " + voltage);
            doubled = 2 * voltage;
            return Gain * voltage;
        }

        /// <summary>Passes for a positive value, fails otherwise.</summary>
        public bool Check(int value)
        {
            return value > 0;
        }

        public enum Range : byte { Low = 1, High = 2 }

        /// <summary>Passes for High.</summary>
        public bool Pick(Range range)
        {
            return range == Range.High;
        }

        /// <summary>Returns the sum of its three values.</summary>
        [QTMParameter(ArgumentName = "values", NumberOfElements = 3, DefaultValue = "1,2,3")]
        public double Sum(double[] values)
        {
            double sum = 0;
            foreach (double value in values)
                sum += value;
            return sum;
        }

        /// <summary>Returns its text, which the kernel reads as the result.</summary>
        public string Verdict(string text)
        {
            return text;
        }

        /// <summary>Always throws InvalidOperationException("Sample failure").</summary>
        public void Throw()
        {
            throw new InvalidOperationException("Sample failure");
        }

        /// <summary>Not a test.</summary>
        [QTMTest(IsQTMTest = false)]
        public void Setup()
        {
        }
    }
}
