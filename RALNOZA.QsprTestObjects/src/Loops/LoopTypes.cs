using System;

namespace RALNOZA.QsprTestObjects.Loops
{
    /// <summary>
    /// How a loop condition produces its values: a list, a start/stop/step range, a count, a
    /// duration, or the orderings of a sequence of tests.
    /// </summary>
    public enum LoopTypes
    {
        LIST,
        STARTSTOPSTEP,
        BYCOUNT,
        BYTIME,
        BYSEQUENCE
    }
}
