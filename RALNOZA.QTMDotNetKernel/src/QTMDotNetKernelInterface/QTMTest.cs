using System;

namespace RALNOZA.QTMDotNetKernelInterface
{
    /// <summary>
    /// Marks a method as a test (or, with IsQTMTest = false, takes it out of a test class) and
    /// gives its description, error code and test-plan flags.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class QTMTest : Attribute
    {
        public bool IsQTMTest { get; set; } = true;
        public string Description { get; set; } = "";
        public string ErrorCode { get; set; } = "";
        public bool CanAddToTestPlan { get; set; }
        public bool IsSetupTest { get; set; }
        public bool IsTearDownTest { get; set; }
        public bool IsManual { get; set; }
    }
}
