using System;
using System.Collections;
using System.Data;

namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// Exported form of one test parameter: values and limits as lists (one item per element),
    /// a table value for DataTable parameters, and the parameter's attributes. Used to export
    /// parameters and to apply updates to them; a null field means "leave as it is".
    /// </summary>
    [Serializable]
    public class ParamValue
    {
        public string ParamName;
        public string RealName;
        public string ParentName;
        public DataType dataType;
        public IOType IOType;
        public int NumElements;
        public ArrayList Value;
        public ArrayList LL;
        public ArrayList UL;
        public DataTable DataTableValue;
        public string Unit;
        public string Desc;
        public string Constraint;
        public int DispHint;
        public bool UseRunTimeLimits;
        public string GvGetName;
        public string GvGetLowerLimit;
        public string GvGetUpperLimit;
        public string GvSetName;
        public ArrayList EnabledCharting;
        public ArrayList EnabledDataLogging;
        public int ParamRID;
        public ArrayList ParamArrayRIDs;
    }
}
