using System;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    /// <summary>
    /// Comparison operator of a condition. The member names are the Tags of the sign radio
    /// buttons in CreateConditionUC.
    /// </summary>
    public enum ConditionSign
    {
        Equals,
        NotEqual,
        LessThan,
        GreaterThan,
        GreaterThanEqual,
        LessThanEqual
    }
}
