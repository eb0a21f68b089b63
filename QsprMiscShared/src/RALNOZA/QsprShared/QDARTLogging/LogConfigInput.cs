/*
 * Supplies the values that log path templates are filled with: the machine name, the log type
 * given at construction, the current date and time, and run values looked up by key. A key gives a
 * value only when the given hashtable holds it with a non-null entry. The value itself is then
 * read through the global variable manager, so the table only decides whether the lookup happens.
 */
using System;
using System.Collections;


using System.IO;
using RALNOZA.GlobalVariableManager;


namespace RALNOZA.QsprShared.QDARTLogging
{
    public class LogConfigInput
    {       
        //GlobalVars
        Hashtable globalVars;
        private string logType = "";

        public LogConfigInput(Hashtable globals, string log_type)
        {
            globalVars = globals;
            logType = log_type;
        }

        public string PCNAME
        {
            get { return System.Environment.MachineName; }
        }

        public string TREENAME
        {
            get
            {
                // A missing TREEFILENAME gives "", which stays "" here; otherwise the folder and
                // extension are dropped.
                string tree = GetValue("TREEFILENAME");
                tree = Path.GetFileNameWithoutExtension(tree);

                return tree;
            }
        }

        public string LOG_TYPE
        {
            get
            {
                return logType;
            }
        }

        public string SN
        {
            get
            {
                return GetValue("SN");
            }
        }

        public string TECHNOLOGIES
        {
            get
            {
                return GetValue("TECHNOLOGIES");
            }
        }

        public string DUT_INDEX
        {
            get
            {
                return GetValue("DUT_INDEX");
            }
        }

        public string DATE
        {
            get
            {
                return DateTime.Now.ToString("yyyy_MM_dd");
            }
        }

        public string DATE_TIME
        {
            get
            {
                // The clock is read on each get, so DATE and DATE_TIME used for one path can come
                // from different instants.
                return DateTime.Now.ToString("yyyy_MM_dd-HH_mm_ss_fff");
            }
        }

        private string GetValue(string key)
        {
            string value = "";

            if (globalVars.ContainsKey(key) && globalVars[key] != null)
                QTMGlobalVariable.GetGlobalVariable(key, out value);

            return value;
        }
    }
}
