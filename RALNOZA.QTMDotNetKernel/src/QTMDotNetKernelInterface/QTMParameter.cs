using System;

namespace RALNOZA.QTMDotNetKernelInterface
{
    /// <summary>
    /// Describes one parameter of a test. On a method, ArgumentName names the argument
    /// ("ReturnValue" for the return value, "xREF" for the input half of "ref x"); on a property
    /// it describes that property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property, AllowMultiple = true)]
    public class QTMParameter : Attribute
    {
        public string ArgumentName { get; set; } = "";
        public string DefaultValue { get; set; } = "";
        public string LowerLimit { get; set; } = "";
        public string UpperLimit { get; set; } = "";
        public string UnitOfMeasure { get; set; } = "";
        public string Description { get; set; } = "";
        /// <summary>Element count, read for array parameters only.</summary>
        public int NumberOfElements { get; set; } = 1;
        public DisplayHints DisplayHint { get; set; } = DisplayHints.None;
        public string Constraints { get; set; } = "";
        public string ParentName { get; set; } = "";
        public string DisplayName { get; set; } = "";
        public bool IsEditableInTestPlan { get; set; }
        public bool CanEditResultValue { get; set; }
    }
}
