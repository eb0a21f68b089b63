using System;
using RALNOZA.GlobalVariableManager;

namespace RALNOZA.QTMDotNetKernelInterface.Environment
{
    /// <summary>
    /// A global variable (Name, Value) as the host adds it straight into the store's table.
    /// </summary>
    [Serializable]
    public class GVData : GlobalVariableData
    {
    }
}
