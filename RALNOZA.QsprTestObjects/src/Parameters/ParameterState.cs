using System;

namespace RALNOZA.QsprTestObjects.Parameters
{
    /// <summary>
    /// State of a parameter announced through ParameterChangeEventArgs.
    /// </summary>
    public enum ParameterState
    {
        Unchanged,
        Changed
    }
}
