using System;

namespace RALNOZA.QTMDotNetKernelInterface
{
    /// <summary>
    /// Names the global variable that was set.
    /// </summary>
    [Serializable]
    public class GlobalVariableEventArgs : EventArgs
    {
        public GlobalVariableEventArgs(string gvName)
        {
            GVName = gvName;
        }

        public string GVName { get; private set; }
    }
}
