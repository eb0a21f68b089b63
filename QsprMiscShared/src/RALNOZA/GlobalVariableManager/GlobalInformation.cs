using System.Collections.Concurrent;
using RALNOZA.QsprShared.GlobalData;

namespace RALNOZA.GlobalVariableManager
{
    /// <summary>
    /// Process-wide run information: whether each scheduler has a test running, and global
    /// variables read and written as objects.
    /// </summary>
    public static class GlobalInformation
    {
        /// <summary>
        /// True while the scheduler with this id has a test running (kept by GlobalStatus).
        /// </summary>
        public static readonly ConcurrentDictionary<string, bool> TestRunningById = new ConcurrentDictionary<string, bool>();

        public static void SetGlobalVariable(string name, object value)
        {
            QTMGlobalVariable.SetGlobalVariableObject(name, value);
        }

        /// <summary>
        /// The variable's object (or text) value; null when no such variable exists.
        /// </summary>
        public static object GetGlobalVariable(string name)
        {
            object value;
            QTMGlobalVariable.GetGlobalVariableObject(name, out value);
            return value;
        }

        /// <summary>
        /// Publishes GlobalStatus.AutomationMode as the AutomationMode global variable.
        /// </summary>
        public static void SetAutomationModeFlag()
        {
            SetGlobalVariable("AutomationMode", GlobalStatus.AutomationMode);
        }
    }
}
