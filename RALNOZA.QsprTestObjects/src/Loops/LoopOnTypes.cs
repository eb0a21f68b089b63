using System;

namespace RALNOZA.QsprTestObjects.Loops
{
    /// <summary>
    /// What a loop condition sets on its parameter: the input value, the upper limit or the lower
    /// limit.
    /// </summary>
    public enum LoopOnTypes
    {
        INPUTPARAM,
        UL,
        LL
    }
}
