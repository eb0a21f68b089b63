/*
 * Serializable data holder that pairs a SuiteValueType with three names: a test, a parameter and a
 * global variable.
 */
using System;

namespace QsprMiscShared.Config
{
    [Serializable]
    public class SuiteParamGV
    {
        public SuiteValueType Type { get; set; }
        public string TestName { get; set; }
        public string ParameterName { get; set; }
        public string GlobalVariableName { get; set; }
    }
}
