using System;

namespace RALNOZA.QTMDotNetKernelInterface.Evaluation
{
    /// <summary>
    /// The evaluation plug-in types a message is sent to, as a bit mask (sent as a byte).
    /// </summary>
    [Flags]
    public enum EvaluationPluginTypes : byte
    {
        All = 7
    }
}
