using System;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    /// <summary>
    /// Which parameters CreateConditionUC lists in its parameter tree.
    /// </summary>
    public enum ConditionParameterType
    {
        Input,
        Output,
        Both
    }
}
