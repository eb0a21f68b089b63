using System;

namespace RALNOZA.QTMDotNetKernelInterface
{
    /// <summary>
    /// Marks a class whose public methods (property accessors aside) are all tests.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public class QTMTestClass : Attribute
    {
    }
}
