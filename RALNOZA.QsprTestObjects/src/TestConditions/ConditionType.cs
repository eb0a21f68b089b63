using System;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    /// <summary>
    /// What a condition is checked against: a test's parameters, a test's result or the global
    /// variables. CreateConditionUC parses the member names from its combo keys.
    /// </summary>
    public enum ConditionType
    {
        None,
        TestParameters,
        TestResult,
        GlobalVariables
    }
}
