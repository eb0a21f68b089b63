using System;
using System.Collections;
using RALNOZA.GlobalVariableManager;

namespace RALNOZA.QTMDotNetKernelInterface.Environment
{
    /// <summary>
    /// One scheduler's view of the program's global-variable store (QTMGlobalVariable): every
    /// call goes to the store under this scheduler's id.
    /// </summary>
    public class QSPRGlobalVariable : MarshalByRefObject
    {
        private const string ERROR_CODE = "ERRORCODE";
        private const string TECHNOLOGIES = "TECHNOLOGIES";

        private string schedulerID;

        /// <summary>
        /// Raised after a global variable is set through this object.
        /// </summary>
        public event GlobalVariableChangeEventHandler OnGlobalVariableChange;

        public QSPRGlobalVariable(string schedulerId)
        {
            schedulerID = schedulerId;
        }

        public bool GetGlobalVariable(string name, out string value)
        {
            return QTMGlobalVariable.GetGlobalVariable(name, out value, schedulerID);
        }

        public void SetGlobalVariable(string name, string value)
        {
            QTMGlobalVariable.SetGlobalVariable(name, value, schedulerID);
            OnGlobalVariableChange?.Invoke(this, new GlobalVariableEventArgs(name));
        }

        public bool GetGlobalVariableObject(string name, out object value)
        {
            return QTMGlobalVariable.GetGlobalVariableObject(name, out value, schedulerID);
        }

        public void SetGlobalVariableObject(string name, object value)
        {
            QTMGlobalVariable.SetGlobalVariableObject(name, value, schedulerID);
            OnGlobalVariableChange?.Invoke(this, new GlobalVariableEventArgs(name));
        }

        public bool Contains(string name)
        {
            return QTMGlobalVariable.Contains(name, schedulerID);
        }

        /// <summary>
        /// A copy of the global variables this scheduler sees, keyed by name.
        /// </summary>
        public Hashtable GVariables
        {
            get { return QTMGlobalVariable.GetGVariablesById(schedulerID); }
        }

        /// <summary>
        /// The error code of the run, kept in the global variable ERRORCODE ("" when not set).
        /// </summary>
        public string GetErrorCode()
        {
            string errorCode;
            return GetGlobalVariable(ERROR_CODE, out errorCode) && errorCode != null ? errorCode : "";
        }

        public void SetErrorCode(string errorCode)
        {
            SetGlobalVariable(ERROR_CODE, errorCode);
        }

        public void ResetErrorCode()
        {
            SetGlobalVariable(ERROR_CODE, "");
        }

        /// <summary>
        /// Empties the global variable TECHNOLOGIES that the tests of a run fill in.
        /// </summary>
        public void ResetTechnologies()
        {
            SetGlobalVariable(TECHNOLOGIES, "");
        }

        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
