using System;

namespace RALNOZA.QTMDotNetKernelInterface
{
    /// <summary>
    /// Assembly-level settings of a test assembly, read by the kernel when it loads the assembly.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly)]
    public class QTMAssembly : Attribute
    {
        /// <summary>
        /// True when the host should hide the assembly's tests.
        /// </summary>
        public bool HideTests { get; set; }
    }
}
