/*
 * Models one serializable test condition and decides whether it holds. A condition compares one of
 * three things: a test parameter against a constant, a limit or a global variable; the current
 * test result against an expected one; or a global variable against a constant or another global
 * variable. IsConditionMet first checks IsValid, then dispatches on TestConditionType to private
 * helpers. Those helpers read parameter values from the passed collection and read global
 * variables through QTMGlobalVariable, using the scheduler id reached through root. Each helper
 * tries a numeric comparison first and falls back to a case-insensitive text comparison. Every
 * sign states how the parameter, or the first variable, stands against the value it is compared
 * with. Copy, Clone and Equals work over the same set of fields.
 */
using System;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;

using System.Linq;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    #region condition type
    /// <summary>
    /// XmlInclude registers the derived condition classes, so XmlSerializer can write and read them
    /// wherever a BaseCondition is declared.
    /// </summary>
    [Serializable]
    [XmlInclude(typeof(RALNOZA.QsprTestObjects.Loops.ScenarioCondition))]
    [XmlInclude(typeof(TestPreCondition))]
    [XmlInclude(typeof(TestPostCondition))]
    public class BaseCondition
    {
        /// <summary>
        /// ParameterIndex value for an array parameter: the condition is met when at least one
        /// element satisfies the comparison.
        /// </summary>
        public const int ANY_PARAM_INDEX = -2;
        /// <summary>
        /// ParameterIndex value for an array parameter: the condition is met only when every
        /// element satisfies the comparison.
        /// </summary>
        public const int ALL_PARAM_INDEX = -1;
        /// <summary>
        /// Default ParameterIndex. It is not a valid array position, so an array parameter
        /// evaluated with it falls into the indexed case of IsConditionMet and throws there.
        /// </summary>
        public const int NO_PARAM_INDEX = -3;
        /// <summary>
        /// With None, IsValid returns false, so a freshly built condition is never met until a type
        /// is set.
        /// </summary>
        protected ConditionType testConditionType = ConditionType.None;
        protected string baseConditionName = "";
        protected string parameterValue = "";
        /// <summary>
        /// Only read for parameters whose NoOfElements is not 1. Single-value parameters ignore it.
        /// </summary>
        protected int parameterIndex = NO_PARAM_INDEX;

        /// <summary>
        /// Name of the variable read by CompareGVToValue and CompareGVToGV. It is the left side of
        /// their comparisons.
        /// </summary>
        private string globalVariableName = "";
        /// <summary>
        /// Constant text that a GlobalVariables condition compares against when CompareToType is
        /// Constant.
        /// </summary>
        private string globalVariableValue = "";
        /// <summary>
        /// Sign used only by GlobalVariables conditions. TestParameters conditions use
        /// parameterSign instead.
        /// </summary>
        private ConditionSign globalVariableSign;
        protected ConditionSign parameterSign;
        protected string parameterName = "";
        /// <summary>
        /// Expected test result. A TestResult condition is met when the result passed to
        /// IsConditionMet equals it.
        /// </summary>
        protected TestResult result;
        /// <summary>
        /// Second variable name, shared by two cases: TestParameters conditions comparing against a
        /// variable, and GlobalVariables conditions in variable-to-variable mode.
        /// </summary>
        protected string gvToCompareName = "";
        /// <summary>
        /// For TestParameters, selects whether the reference is the constant, the parameter's lower
        /// or upper limit, or a global variable. For GlobalVariables, only Constant and
        /// GlobalVariable pass IsValid.
        /// </summary>
        protected CompareType compareToType;
        /// <summary>
        /// Excluded from both XML and binary serialization. After deserialization it must be set
        /// again before any global-variable comparison runs. Otherwise the Scheduler access throws,
        /// and IsConditionMet catches that and reports not met.
        /// </summary>
        [XmlIgnore]
        [NonSerialized]
        public RootTest root;
        public string Name { get { return baseConditionName; } set { baseConditionName = value; } }

        /// <summary>
        /// XmlSerializer omits the element when the value equals the empty default.
        /// </summary>
        [DefaultValue("")]
        public string GlobalVariableName { get { return globalVariableName; } set { globalVariableName = value; } }

        /// <summary>
        /// The getter trims, so Equals and CompareGVToValue see the constant without surrounding
        /// spaces, while the field keeps the raw text.
        /// </summary>
        [DefaultValue("")]
        public string GlobalVariableValue { get { return globalVariableValue.Trim(); } set { globalVariableValue = value; } }

        public ConditionSign GlobalVariableSign { get { return globalVariableSign; } set{globalVariableSign=value;} }

        public ConditionType TestConditionType { get { return testConditionType; } set { testConditionType = value; } }

        [DefaultValue("")]
        public string ParameterName { get { return parameterName; } set { parameterName = value; } }

        public ConditionSign ParameterSign { get { return parameterSign; } set{parameterSign=value;} }

        /// <summary>
        /// The getter trims. Because Copy and Clone go through this property, the copy stores the
        /// trimmed text.
        /// </summary>
        public String ParameterValue { get { return parameterValue.Trim(); } set { parameterValue = value; } }

        /// <summary>
        /// The getter trims, so a name made only of spaces reads as "" and fails the IsValid
        /// checks.
        /// </summary>
        [DefaultValue("")]
        public string GVToCompareName { get { return gvToCompareName.Trim(); } set { gvToCompareName = value; } }

        public CompareType CompareToType { get { return compareToType; } set { compareToType = value; } }

        /// <summary>
        /// Returns a fixed label for each condition type and an empty string for None. It is
        /// virtual so derived conditions can supply their own text.
        /// </summary>
        public virtual string ConditionString
        {
            get
            {
                StringBuilder conditionValue = new StringBuilder();
                switch (testConditionType)
                {
                    case ConditionType.GlobalVariables:
                        {
                            return "Global Variable Condition";
                        }
                    case ConditionType.TestParameters:
                        {
                            return "Test Parameters Condition";
                        }
                    case ConditionType.TestResult:
                        {
                            return "Test Result Condition";
                        }
                    default:
                        {
                            return "";
                        }
                }
            }
        }

        public TestResult Result { get { return this.result; } set { this.result = value; } }

        /// <summary>
        /// Checks that the fields required by the current type are filled; it never checks whether
        /// the named parameter or variable exists. A null name makes Trim throw, and the catch
        /// turns that into false, as does a type of None, which matches no case.
        /// </summary>
        public virtual bool IsValid
        {
            get
            {
                bool bRes = false;
                try
                {
                    switch (testConditionType)
                    {
                        //added check for parameter name
                        case ConditionType.TestParameters:
                            {
                                // A TestParameters condition needs a parameter name, and also a
                                // second variable name when it compares against a global variable.
                                // Constant, LowerLimit and UpperLimit need nothing more here.
                                if (parameterName.Trim().Length == 0)
                                {
                                    bRes = false;
                                }
                                else if (CompareToType == CompareType.GlobalVariable && GVToCompareName == "")
                                {
                                    bRes = false;
                                }
                                else
                                {
                                    bRes = true;
                                }
                                break;
                            }
                        // Always valid, because the comparison only needs the stored Result.
                        case ConditionType.TestResult:
                            {
                                bRes = true;
                                break;
                            }
                        //added check for global variable name and operator type
                        case ConditionType.GlobalVariables:
                            {
                                // A GlobalVariables condition needs a variable name, and
                                // CompareToType must be Constant or GlobalVariable. LowerLimit and
                                // UpperLimit exist only on parameters, so they are rejected here.
                                if (globalVariableName.Trim().Length == 0)
                                {
                                    bRes = false;
                                }
                                else if(CompareToType!=CompareType.Constant && CompareToType!=CompareType.GlobalVariable)
                                {
                                    // Rejecting other compare types here keeps IsConditionMet from
                                    // reaching its throwing default case for global variables.
                                    bRes = false;
                                }
                                else if (CompareToType == CompareType.GlobalVariable && GVToCompareName == "")
                                {
                                    bRes = false;
                                }
                                else
                                {
                                    bRes = true;
                                }
                                break;
                            }
                    }
                }
                catch { }
                // Anything that threw above is reported as invalid.
                return bRes;
            }
        }
        /// <summary>
        /// Holds ANY_PARAM_INDEX, ALL_PARAM_INDEX, NO_PARAM_INDEX or a zero-based element position.
        /// </summary>
        public int ParameterIndex { get { return parameterIndex; } set { parameterIndex = value; } }

        public BaseCondition() { }

        /// <summary>
        /// Returns false for an invalid condition. Otherwise it evaluates by type against the given
        /// parameter collection or test result. Exceptions are caught at the end, so the method
        /// returns whatever bRes held when the throw happened, which is false unless an earlier
        /// matching parameter had already set it.
        /// </summary>
        public virtual bool IsConditionMet(ParameterCollection parameters, TestResult tResult)
        {
            bool bRes = false;
            try
            {
                // The IsValid gate guarantees a parameter name and, for variable comparisons, a
                // second variable name before any lookup happens.
                if (IsValid)
                {
                    switch (TestConditionType)
                    {
                        case ConditionType.TestParameters:
                            {
                                // Names are matched after trimming both sides. If several
                                // parameters share the name, each is evaluated in turn. The
                                // single-value, ALL and indexed branches overwrite bRes, so the
                                // last match decides, while the ANY branch only ever sets it to
                                // true. With no match, the result stays false.
                                foreach (ParameterCls curParam in parameters)
                                {
                                    if (curParam.Name.Trim() == parameterName.Trim())
                                    {
                                        //Default case
                                        if (curParam.NoOfElements == 1)
                                        {
                                            // The single-value path passes index 0, which
                                            // CompareParamToValue ignores because it reads the
                                            // whole limit when NoOfElements is 1.
                                            if (CompareToType == CompareType.GlobalVariable)
                                            {
                                                bRes = CompareParamToGV(curParam.DataType, curParam.Value);
                                            }
                                            else
                                                bRes = CompareParamToValue(curParam, curParam.Value, 0);
                                        }
                                        //ARRAY CASE
                                        else
                                        {
                                            // Any element count other than 1, including 0, takes
                                            // this path. Example: Value "3,5,8" gives three
                                            // elements; an empty Value gives one empty element.
                                            // Elements are not trimmed here. The integer parsers
                                            // allow surrounding spaces, and the text comparison
                                            // trims.
                                            string[] values = curParam.Value.Split(',');
                                            switch (ParameterIndex)
                                            {
                                                // Stops at the first element that satisfies the
                                                // comparison. Example: Value "3,5,8", constant 5,
                                                // sign Equals: element 0 fails, element 1 matches,
                                                // and the loop ends with true.
                                                case ANY_PARAM_INDEX:
                                                    {
                                                        bool arrayConditionResult = false;
                                                        for (int i = 0; i < values.Length; ++i)
                                                        {
                                                            if (CompareToType == CompareType.GlobalVariable)
                                                            {
                                                                arrayConditionResult = CompareParamToGV(curParam.DataType, values[i]);
                                                            }
                                                            else
                                                                arrayConditionResult = CompareParamToValue(curParam, values[i], i);

                                                            if (arrayConditionResult)
                                                            {
                                                                bRes = true;
                                                                break;
                                                            }
                                                        }
                                                        break;
                                                    }
                                                // Each element is compared with its own position, so
                                                // limit comparisons read the matching entry of the
                                                // comma-separated limit list.
                                                case ALL_PARAM_INDEX:
                                                    {
                                                        // Stops at the first failing element. Example: Value
                                                        // "3,5,8", constant 4, sign GreaterThan: 3 fails at
                                                        // once and the result is false. If every element
                                                        // passes, bRes is true from the last one.
                                                        for (int i = 0; i < values.Length; ++i)
                                                        {
                                                            if (CompareToType == CompareType.GlobalVariable)
                                                            {
                                                                bRes = CompareParamToGV(curParam.DataType, values[i]);
                                                            }
                                                            else
                                                                bRes = CompareParamToValue(curParam, values[i], i);

                                                            if (bRes == false)
                                                                break;
                                                        }
                                                        break;
                                                    }
                                                // Example: index 1 on "3,5,8" compares "5" and, for
                                                // limits, the second limit entry. A negative index
                                                // such as NO_PARAM_INDEX, or one past the end,
                                                // throws IndexOutOfRangeException. The outer catch
                                                // takes it and bRes keeps its earlier value.
                                                default:
                                                    {
                                                        if (CompareToType == CompareType.GlobalVariable)
                                                        {
                                                            bRes = CompareParamToGV(curParam.DataType, values[ParameterIndex]);
                                                        }
                                                        else
                                                            bRes = CompareParamToValue(curParam, values[ParameterIndex], ParameterIndex);
                                                        break;
                                                    }
                                            }
                                        }
                                    }
                                }
                                break;
                            }
                        case ConditionType.TestResult:
                            {
                                // The expected result stored in Result must equal the one passed
                                // in. The parameter collection is not used here.
                                if (tResult == Result)
                                {
                                    bRes = true;
                                }
                                break;
                            }
                        case ConditionType.GlobalVariables:
                            {
                                // Both helpers read root.Scheduler.Env.SchedulerID outside their
                                // own error handling. A missing root therefore throws up to this
                                // method's catch and yields false.
                                switch (CompareToType)
                                {
                                    case CompareType.GlobalVariable:
                                        {
                                            bRes = CompareGVToGV();
                                            break;
                                        }
                                    case CompareType.Constant:
                                        {
                                            bRes = CompareGVToValue();
                                            break;
                                        }
                                    default:
                                        {
                                            throw new Exception("Invalid CompareType for ConditionType.GlobalVariables in BaseCondition.IsConditionMet.");
                                        }
                                }
                                break;
                            }
                    }
                }
            }
            catch
            {
            }
            // Reached normally and after a caught exception alike.
            return bRes;
        }

        /// <summary>
        /// Writes this condition's settings into the given instance and returns that same instance,
        /// so a derived class can fill its own object. root is not copied. ParameterValue passes
        /// through its trimming getter, while the global-variable fields are copied raw.
        /// </summary>
        public virtual BaseCondition Copy(BaseCondition bCondition)
        {
            bCondition.Name = Name;
            bCondition.TestConditionType = TestConditionType;
            bCondition.ParameterName = ParameterName;
            bCondition.ParameterValue = ParameterValue;
            bCondition.ParameterIndex = ParameterIndex;
            bCondition.ParameterSign = ParameterSign;
            bCondition.Result = Result;
            // Private fields of the target are set directly, which is allowed because the target
            // is also a BaseCondition.
            bCondition.globalVariableName = globalVariableName;
            bCondition.globalVariableSign = globalVariableSign;
            bCondition.globalVariableValue = globalVariableValue;
            bCondition.gvToCompareName = gvToCompareName;
            bCondition.compareToType = compareToType;
            return bCondition;
        }

        /// <summary>
        /// Always builds a plain BaseCondition, whatever the runtime type of this instance. Derived
        /// types that need their own fields must override it.
        /// </summary>
        public virtual BaseCondition Clone()
        {
            BaseCondition bCondition = new BaseCondition();
            // The copy shares the same root object rather than receiving a copy of it.
            bCondition.root = root;
            bCondition.Name = Name;
            bCondition.TestConditionType = TestConditionType;
            bCondition.ParameterName = ParameterName;
            bCondition.ParameterValue = ParameterValue;
            bCondition.ParameterIndex = ParameterIndex;
            bCondition.ParameterSign = ParameterSign;
            bCondition.Result = Result;
            bCondition.globalVariableName = globalVariableName;
            bCondition.globalVariableSign = globalVariableSign;
            bCondition.globalVariableValue = globalVariableValue;
            bCondition.gvToCompareName = gvToCompareName;
            bCondition.compareToType = compareToType;
            return bCondition;
        }

        /// <summary>
        /// Returns only the name, which is empty until Name is set.
        /// </summary>
        public override string ToString()
        {
            return baseConditionName;
        }

        /// <summary>
        /// Two conditions are equal when name and type match and the fields that matter for that
        /// type match. Fields that belong to other types are ignored. The trimming getters make
        /// surrounding spaces irrelevant for the constant and second-variable comparisons.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (!(obj is BaseCondition))
                return false;

            BaseCondition bCond = (BaseCondition)obj;
            // string.Equals(string) is an ordinal, case-sensitive comparison, so "Cond" and "cond"
            // differ.
            if (!bCond.Name.Equals(Name))
                return false;
            if (bCond.TestConditionType != TestConditionType)
                return false;

            switch (TestConditionType)
            {
                case ConditionType.GlobalVariables:
                    {
                        if (bCond.GlobalVariableName != GlobalVariableName)
                            return false;
                        if (bCond.GlobalVariableSign != GlobalVariableSign)
                            return false;
                        if (bCond.CompareToType != CompareToType)
                            return false;
                        // The constant only counts in Constant mode and the second variable name
                        // only in GlobalVariable mode. Two conditions that differ only in the
                        // unused one still compare equal.
                        if(CompareToType==CompareType.Constant)
                            if (bCond.GlobalVariableValue != GlobalVariableValue)
                                return false;
                        if (CompareToType == CompareType.GlobalVariable)
                            if (bCond.GVToCompareName != GVToCompareName)
                                return false;
                        break;
                    }
                case ConditionType.TestParameters:
                    {
                        // For parameters, the index, name, sign and compare type must all match.
                        // Limits are not stored on the condition, so LowerLimit and UpperLimit
                        // modes need nothing further.
                        if (bCond.ParameterIndex != ParameterIndex)
                            return false;
                        if (!bCond.ParameterName.Equals(ParameterName))
                            return false;
                        if (bCond.ParameterSign != ParameterSign)
                            return false;
                        if (bCond.CompareToType != CompareToType)
                            return false;
                        if (CompareToType == CompareType.Constant)
                            if (bCond.ParameterValue != ParameterValue)
                                return false;
                        if (CompareToType == CompareType.GlobalVariable)
                            if (bCond.GVToCompareName != GVToCompareName)
                                return false;
                        break;
                    }
                // Only the expected result is compared, so TestResult conditions with the same
                // name and result are equal even if their parameter fields differ.
                case ConditionType.TestResult:
                    {
                        if (bCond.Result != Result)
                            return false;
                        break;
                    }
            }
            return true;
        }


        /// <summary>
        /// Appends the operator text for a sign to the builder. A sign with no case here appends
        /// nothing.
        /// </summary>
        protected static void AppendSign(StringBuilder sb, ConditionSign sign)
        {
            switch (sign)
            {
                case ConditionSign.Equals:
                    {
                        sb.Append('=');
                        break;
                    }
                case ConditionSign.GreaterThan:
                    {
                        sb.Append('>');
                        break;
                    }
                case ConditionSign.GreaterThanEqual:
                    {
                        sb.Append(">=");
                        break;
                    }
                case ConditionSign.LessThan:
                    {
                        sb.Append('<');
                        break;
                    }
                case ConditionSign.LessThanEqual:
                    {
                        sb.Append("<=");
                        break;
                    }
                case ConditionSign.NotEqual:
                    {
                        sb.Append("!=");
                        break;
                    }
            }
        }

        /// <summary>
        /// Compares one parameter value against the constant or the lower or upper limit, using the
        /// parameter's data type. Parse failures of the actual value or the constant, and a
        /// GlobalVariable compare type, all throw. The catch turns those into false, with no text
        /// fallback.
        /// </summary>
        private bool CompareParamToValue(ParameterCls param, string paramValue, int index)
        {
            bool bRes = false;
            // When a limit does not parse as a number, or the data type is not numeric, this goes
            // false and the text comparison further down runs instead.
            bool compareAsNumber = true;
            DataType dType = param.DataType;
            string limitValue = "";
            try
            {
                // For an array parameter, the limit string is split by commas and the entry at the
                // element's position is used. Example: LowerLimit "1,2,3" with index 2 gives "3".
                // A limit list shorter than the index throws and gives false. In Constant mode,
                // limitValue stays empty.
                if (CompareToType == CompareType.LowerLimit)
                {
                    if (param.NoOfElements > 1)
                    {
                        limitValue = param.LowerLimit.Split(',')[index];
                    }
                    else
                    {
                        limitValue = param.LowerLimit;
                    }
                }
                if (CompareToType == CompareType.UpperLimit)
                {
                    if (param.NoOfElements > 1)
                    {
                        limitValue = param.UpperLimit.Split(',')[index];
                    }
                    else
                    {
                        limitValue = param.UpperLimit;
                    }
                }
                // INT and HEX share one path, and DOUBLE and LONG have their own. Every other data
                // type goes straight to the text comparison.
                switch (dType)
                {
                    case DataType.INT:
                    case DataType.HEX:
                        {
                            int iParamRealValue;
                            int iParamValue = 0;
                            // A HEX value is read as hex, like the constant and the limits below. If
                            // the actual value does not parse, the throw is caught and the result is
                            // false, with no fallback to text.
                            if (dType == DataType.HEX)
                                iParamRealValue = int.Parse(paramValue, System.Globalization.NumberStyles.HexNumber);
                            else
                                iParamRealValue = int.Parse(paramValue);
                            // The constant is parsed strictly and throws when it does not parse. A
                            // limit that does not parse switches to the text comparison instead.
                            switch (CompareToType)
                            {
                                case CompareType.Constant:
                                    {

                                        if (dType == DataType.HEX)
                                            iParamValue = int.Parse(ParameterValue, System.Globalization.NumberStyles.HexNumber);
                                        else
                                            iParamValue = int.Parse(ParameterValue);
                                        break;
                                    }
                                case CompareType.LowerLimit:
                                case CompareType.UpperLimit:
                                    {
                                        if (dType == DataType.HEX)
                                        {
                                            // NumberStyles.HexNumber accepts hex digits only,
                                            // without a 0x prefix. Example: "1F" parses to 31.
                                            if (!int.TryParse(limitValue, System.Globalization.NumberStyles.HexNumber, null, out iParamValue))
                                                compareAsNumber = false;
                                        }
                                        else
                                        {
                                            if (!int.TryParse(limitValue, out iParamValue))
                                                compareAsNumber = false;
                                        }
                                        break;
                                    }
                                case CompareType.GlobalVariable:
                                default:
                                    {
                                        throw new Exception("Invalid CompareType passed to BaseCondition.CompareParamToValue");

                                    }
                            }
                            // The reference value is on the left, so each sign reads as the actual
                            // value standing against the reference. Example: constant 10 and
                            // actual 7. LessThan tests 10 > 7 and is met; GreaterThan tests 10 < 7
                            // and is not.
                            if (compareAsNumber)
                            {
                                switch (ParameterSign)
                                {
                                    case ConditionSign.Equals:
                                        {
                                            if (iParamValue == iParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.NotEqual:
                                        {
                                            if (iParamValue != iParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.LessThan:
                                        {
                                            if (iParamValue > iParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.GreaterThan:
                                        {
                                            if (iParamValue < iParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.GreaterThanEqual:
                                        {
                                            if (iParamValue <= iParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.LessThanEqual:
                                        {
                                            if (iParamValue >= iParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                };
                            }
                            break;
                        }
                    // Both the actual value and a Constant reference must parse as doubles, or the
                    // method returns false.
                    case DataType.DOUBLE:
                        {
                            double dParamRealValue;
                            // The actual value and the constant are read with the invariant
                            // culture, so "1.5" always uses a dot. The limits are parsed with
                            // TryParse under the invariant culture as well.
                            dParamRealValue = double.Parse(paramValue, System.Globalization.CultureInfo.InvariantCulture);
                            double dParamValue = 0.0;

                            switch (CompareToType)
                            {
                                case CompareType.Constant:
                                    {
                                        dParamValue = double.Parse(ParameterValue, System.Globalization.CultureInfo.InvariantCulture);
                                        break;
                                    }
                                case CompareType.LowerLimit:
                                case CompareType.UpperLimit:
                                    {
                                        // The break on this line is a separate statement, so it
                                        // ends the case whether or not parsing failed.
                                        if (!double.TryParse(limitValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out dParamValue))
                                            compareAsNumber = false; break;
                                    }
                                case CompareType.GlobalVariable:
                                default:
                                    {
                                        throw new Exception("Invalid CompareType passed to BaseCondition.CompareParamToValue");
                                    }
                            }
                            
                            if (compareAsNumber)
                            {
                                switch (ParameterSign)
                                {
                                    case ConditionSign.Equals:
                                        {
                                            // Equality is exact after parsing. Example: "2.5" and
                                            // "2.50" match, but values differing in any digit do
                                            // not.
                                            if (dParamValue == dParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.NotEqual:
                                        {
                                            if (dParamValue != dParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.LessThan:
                                        {
                                            if (dParamValue > dParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.GreaterThan:
                                        {
                                            if (dParamValue < dParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.GreaterThanEqual:
                                        {
                                            if (dParamValue <= dParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.LessThanEqual:
                                        {
                                            if (dParamValue >= dParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                };
                            }
                            break;
                        }
                    // Same structure as the INT path, using 64-bit values. An out-of-range value
                    // makes long.Parse throw, which gives false.
                    case DataType.LONG:
                        {
                            long bParamRealValue;
                            // This data type is parsed as a long. A value that does not parse
                            // throws and is caught, giving false.
                            bParamRealValue = long.Parse(paramValue);
                            long bParamValue = 0;

                            switch (CompareToType)
                            {
                                case CompareType.Constant:
                                    {
                                        bParamValue = long.Parse(ParameterValue);
                                        break;
                                    }
                                case CompareType.LowerLimit:
                                case CompareType.UpperLimit:
                                    {
                                        // As in the DOUBLE path, the break on this line always
                                        // runs.
                                        if (!long.TryParse(limitValue,out bParamValue))
                                            compareAsNumber = false;break;
                                    }
                                case CompareType.GlobalVariable:
                                default:
                                    {
                                        throw new Exception("Invalid CompareType passed to BaseCondition.CompareParamToValue");
                                    }
                            }

                            if (compareAsNumber)
                            {
                                switch (ParameterSign)
                                {
                                    case ConditionSign.Equals:
                                        {
                                            if (bParamValue == bParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.NotEqual:
                                        {
                                            if (bParamValue != bParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.LessThan:
                                        {
                                            if (bParamValue > bParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.GreaterThan:
                                        {
                                            if (bParamValue < bParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.GreaterThanEqual:
                                        {
                                            if (bParamValue <= bParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                    case ConditionSign.LessThanEqual:
                                        {
                                            if (bParamValue >= bParamRealValue)
                                                bRes = true;
                                            break;
                                        }
                                };
                            }
                            break;
                        }
                    // Types other than INT, HEX, DOUBLE and LONG are always compared as text.
                    default:
                        {
                            compareAsNumber = false;
                            break;
                        }
                }
    
                // The text comparison is case-insensitive because both sides are upper-cased and
                // trimmed.
                if (!compareAsNumber)
                {
                    string strInput = paramValue.Trim().ToUpper();
                    string strCurVal="";

                    switch(CompareToType)
                    {
                        case CompareType.Constant:
                            {
                                strCurVal=ParameterValue.Trim().ToUpper();
                                break;
                            }
                        case CompareType.LowerLimit:
                        case CompareType.UpperLimit:
                            {
                                strCurVal = limitValue.Trim().ToUpper();
                                break;
                            }
                        // Text comparison with a global variable is handled by CompareParamToGV,
                        // so this mode reports not met.
                        case CompareType.GlobalVariable:
                        default:
                            {
                                bRes = false;
                                return bRes;
                            }
                    }
                    // The same order as the numeric code applies: the reference is on the left.
                    // string.CompareTo uses the current culture's ordering.
                    switch (ParameterSign)
                    {
                        case ConditionSign.Equals:
                            {
                                if (strCurVal == strInput)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.NotEqual:
                            {
                                if (strCurVal != strInput)
                                    bRes = true;
                                break;
                            }
                        // Example: constant "abd" and actual "abc". "ABD".CompareTo("ABC") is
                        // positive, so LessThan is met.
                        case ConditionSign.LessThan:
                            {
                                if (strCurVal.CompareTo(strInput) > 0)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.GreaterThan:
                            {
                                if (strCurVal.CompareTo(strInput) < 0)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.GreaterThanEqual:
                            {
                                if (strCurVal.CompareTo(strInput) <= 0)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.LessThanEqual:
                            {
                                if (strCurVal.CompareTo(strInput) >= 0)
                                    bRes = true;
                                break;
                            }
                    }
                }
            }
            catch
            {
            }
            return bRes;
        }

        /// <summary>
        /// Compares one parameter value with the global variable named by GVToCompareName. A
        /// missing variable gives false. When the variable reads as a number and the data type is
        /// numeric, the values are compared as numbers; otherwise they are compared as upper-cased
        /// text. Any parse failure of the parameter value throws and gives false.
        /// </summary>
        private bool CompareParamToGV(DataType dType, string paramValue)
        {
            bool bRes = false;
            bool compareAsNumber = true;

            try
            {
                string strGVValue;
                // The lookup is scoped by the scheduler id reached through root, so the same name
                // can hold different values for different schedulers.
                if (RALNOZA.GlobalVariableManager.QTMGlobalVariable.GetGlobalVariable(GVToCompareName, out strGVValue,root.Scheduler.Env.SchedulerID))
                {
                    //HANDLE NUMERIC VALUES
                    double gvVal;
                    // The variable is parsed with the invariant culture, like a DOUBLE parameter.
                    if (double.TryParse(strGVValue, System.Globalization.NumberStyles.Float | System.Globalization.NumberStyles.AllowThousands, System.Globalization.CultureInfo.InvariantCulture, out gvVal))
                    {
                        // The variable is a double for every data type, so integer parameters are
                        // widened to double for the comparison.
                        switch (dType)
                        {
                            case DataType.INT:
                            case DataType.HEX:
                                {
                                    // int.Parse reads decimal text. A value that does not parse
                                    // throws, and the catch returns false.
                                    int iVal = int.Parse(paramValue);
                                    switch (ParameterSign)
                                    {
                                        case ConditionSign.Equals:
                                            {
                                                if (gvVal == iVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.NotEqual:
                                            {
                                                if (gvVal != iVal)
                                                    bRes = true;
                                                break;
                                            }
                                        // The variable is the reference on the left, so LessThan
                                        // means the parameter is below the variable. Example:
                                        // variable 10 and parameter 7. The test 10 > 7 is met.
                                        case ConditionSign.LessThan:
                                            {
                                                if (gvVal > iVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.GreaterThan:
                                            {
                                                if (gvVal < iVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.GreaterThanEqual:
                                            {
                                                if (gvVal <= iVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.LessThanEqual:
                                            {
                                                if (gvVal >= iVal)
                                                    bRes = true;
                                                break;
                                            }
                                    };

                                    break;

                                }
                            case DataType.DOUBLE:
                                {
                                    // The parameter is read with the invariant culture, matching
                                    // the variable's parsing.
                                    double dPVal = double.Parse(paramValue, System.Globalization.CultureInfo.InvariantCulture);
                                    switch (ParameterSign)
                                    {
                                        case ConditionSign.Equals:
                                            {
                                                if (gvVal == dPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.NotEqual:
                                            {
                                                if (gvVal != dPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.LessThan:
                                            {

                                                if (gvVal > dPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.GreaterThan:
                                            {
                                                if (gvVal < dPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.GreaterThanEqual:
                                            {
                                                if (gvVal <= dPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.LessThanEqual:
                                            {
                                                if (gvVal >= dPVal)
                                                    bRes = true;
                                                break;
                                            }
                                    };

                                    break;
                                }
                            case DataType.LONG:
                                {
                                    // Parsed as a long; a value that does not parse throws and
                                    // gives false.
                                    long bPVal = long.Parse(paramValue);
                                    switch (ParameterSign)
                                    {
                                        case ConditionSign.Equals:
                                            {
                                                if (gvVal == bPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.NotEqual:
                                            {
                                                if (gvVal != bPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.LessThan:
                                            {
                                                if (gvVal > bPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.GreaterThan:
                                            {
                                                if (gvVal < bPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.GreaterThanEqual:
                                            {
                                                if (gvVal <= bPVal)
                                                    bRes = true;
                                                break;
                                            }
                                        case ConditionSign.LessThanEqual:
                                            {
                                                if (gvVal >= bPVal)
                                                    bRes = true;
                                                break;
                                            }
                                    };

                                    break;
                                }
                            // Other data types skip the numeric branch even when the variable is
                            // numeric.
                            default:
                                {
                                    compareAsNumber = false;
                                    break;
                                }

                        }
                    }
                    else
                    {
                        // A non-numeric variable forces a text comparison, even for a numeric
                        // parameter.
                        compareAsNumber = false;
                    }
                    // Both sides are upper-cased and trimmed. The variable stays on the left,
                    // keeping the same sign meaning as the numeric branch.
                    if (compareAsNumber == false)
                    {
                        string val;
                        val = paramValue.Trim().ToUpper();

                        switch (ParameterSign)
                        {
                            case ConditionSign.Equals:
                                {
                                    if (strGVValue.Trim().ToUpper() == val)
                                        bRes = true;
                                    break;
                                }
                            case ConditionSign.NotEqual:
                                {
                                    if (strGVValue.Trim().ToUpper() != val)
                                        bRes = true;
                                    break;
                                }
                            // Example: variable "abd" and parameter "abc". "ABD".CompareTo("ABC")
                            // is positive, so LessThan is met.
                            case ConditionSign.LessThan:
                                {
                                    if (strGVValue.Trim().ToUpper().CompareTo(val) > 0)
                                        bRes = true;
                                    break;
                                }
                            case ConditionSign.GreaterThan:
                                {
                                    if (strGVValue.Trim().ToUpper().CompareTo(val) < 0)
                                        bRes = true;
                                    break;
                                }
                            case ConditionSign.GreaterThanEqual:
                                {
                                    if (strGVValue.Trim().ToUpper().CompareTo(val) <= 0)
                                        bRes = true;
                                    break;
                                }
                            case ConditionSign.LessThanEqual:
                                {
                                    if (strGVValue.Trim().ToUpper().CompareTo(val) >= 0)
                                        bRes = true;
                                    break;
                                }

                        }
                    }
                }
            }
            catch
            {
            }
            return bRes;
        }

        /// <summary>
        /// Compares the variable named by GlobalVariableName with the constant in
        /// GlobalVariableValue. The comparison is numeric when both parse as doubles and text
        /// otherwise. A missing variable gives false. The lookup and the root access are outside
        /// any try, so their exceptions reach the caller.
        /// </summary>
        private bool CompareGVToValue()
        {
            bool bRes = false;

            string strGVValue;
            if (RALNOZA.GlobalVariableManager.QTMGlobalVariable.GetGlobalVariable(GlobalVariableName, out strGVValue,root.Scheduler.Env.SchedulerID))
            {
                double dVal = -1;
                double dPVal = -1;
                bool bGVCond = true;

                // double.Parse with a format provider uses Float with AllowThousands, so under the
                // invariant culture "1,000" reads as 1000. A failure on either side selects the
                // text comparison.
                try { dVal = double.Parse(strGVValue, System.Globalization.CultureInfo.InvariantCulture); }
                catch { bGVCond = false; }
                if (bGVCond)
                {
                    try { dPVal = double.Parse(GlobalVariableValue, System.Globalization.CultureInfo.InvariantCulture); }
                    catch { bGVCond = false; }
                }

                // The constant is on the left, so each sign reads as the variable against the
                // constant. Example: variable "10" and constant "9". GreaterThan tests 9 < 10 and
                // is met, whereas text ordering would put "10" before "9".
                if (bGVCond)
                {
                    switch (GlobalVariableSign)
                    {
                        case ConditionSign.Equals:
                            {
                                if (dPVal == dVal)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.NotEqual:
                            {
                                if (dPVal != dVal)
                                    bRes = true;
                                break;
                            }
                        // LessThan is met when the variable is below the constant, e.g. variable 3
                        // and constant 5.
                        case ConditionSign.LessThan:
                            {
                                if (dPVal > dVal)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.GreaterThan:
                            {
                                if (dPVal < dVal)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.GreaterThanEqual:
                            {
                                if (dPVal <= dVal)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.LessThanEqual:
                            {
                                if (dPVal >= dVal)
                                    bRes = true;
                                break;
                            }
                    }
                    return bRes;
                }

                // Reached only when one side is not numeric. Here the variable is on the left of
                // CompareTo, so LessThan tests directly for a negative result; this gives the same
                // meaning as the numeric branch.
                strGVValue = strGVValue.ToUpper().Trim();
                switch (GlobalVariableSign)
                {
                    case ConditionSign.Equals:
                        {
                            if (strGVValue.CompareTo(GlobalVariableValue.ToUpper().Trim()) == 0)
                                bRes = true;
                            break;
                        }
                    case ConditionSign.NotEqual:
                        {
                            if (strGVValue.CompareTo(GlobalVariableValue.ToUpper().Trim()) != 0)
                                bRes = true;
                            break;
                        }
                    // Example: variable "abc" and constant "abd". "ABC".CompareTo("ABD") is
                    // negative, so LessThan is met.
                    case ConditionSign.LessThan:
                        {
                            if (strGVValue.CompareTo(GlobalVariableValue.ToUpper().Trim()) < 0)
                                bRes = true;
                            break;
                        }
                    case ConditionSign.GreaterThan:
                        {
                            if (strGVValue.CompareTo(GlobalVariableValue.ToUpper().Trim()) > 0)
                                bRes = true;
                            break;
                        }
                    case ConditionSign.GreaterThanEqual:
                        {
                            if (strGVValue.CompareTo(GlobalVariableValue.ToUpper().Trim()) >= 0)
                                bRes = true;
                            break;
                        }
                    case ConditionSign.LessThanEqual:
                        {
                            if (strGVValue.CompareTo(GlobalVariableValue.ToUpper().Trim()) <= 0)
                                bRes = true;
                            break;
                        }

                }
            }

            return bRes;
        }
        /// <summary>
        /// Compares the variable named by GlobalVariableName with the variable named by
        /// GVToCompareName. Each sign reads as the first variable against the second. The
        /// comparison is numeric when both values parse and text otherwise, and false when either
        /// variable is missing.
        /// </summary>
        private bool CompareGVToGV()
        {
            bool bRes = false;

            string gvVal;
            string gvCompareVal;
            // The && stops after the first lookup when it fails, so the second variable is only
            // read when the first exists.
            if (RALNOZA.GlobalVariableManager.QTMGlobalVariable.GetGlobalVariable(GlobalVariableName, out gvVal,root.Scheduler.Env.SchedulerID)
                &&RALNOZA.GlobalVariableManager.QTMGlobalVariable.GetGlobalVariable(GVToCompareName, out gvCompareVal, root.Scheduler.Env.SchedulerID))
            {
                double dVal = -1;
                double dPVal = -1;
                bool bGVCond = true;

                // This TryParse overload uses the current culture's number format, unlike the
                // invariant-culture parsing in the other helpers. Both values must parse for the
                // numeric branch to run.
                if (!double.TryParse(gvVal, out dVal))
                    bGVCond = false;
                if (!double.TryParse(gvCompareVal, out dPVal))
                    bGVCond = false;

                if (bGVCond)
                {
                    switch (GlobalVariableSign)
                    {
                        case ConditionSign.Equals:
                            {
                                if (dPVal == dVal)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.NotEqual:
                            {
                                if (dPVal != dVal)
                                    bRes = true;
                                break;
                            }
                        // The second variable is on the left. Example: first 3 and second 5.
                        // LessThan tests 5 > 3 and is met.
                        case ConditionSign.LessThan:
                            {
                                if (dPVal > dVal)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.GreaterThan:
                            {
                                if (dPVal < dVal)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.GreaterThanEqual:
                            {
                                if (dPVal <= dVal)
                                    bRes = true;
                                break;
                            }
                        case ConditionSign.LessThanEqual:
                            {
                                if (dPVal >= dVal)
                                    bRes = true;
                                break;
                            }
                    }
                    return bRes;
                }

                // Both values are upper-cased and trimmed, so "abc " and "ABC" compare equal.
                gvVal = gvVal.ToUpper().Trim();
                gvCompareVal = gvCompareVal.ToUpper().Trim();
                switch (GlobalVariableSign)
                {
                    case ConditionSign.Equals:
                        {
                            if (gvVal.CompareTo(gvCompareVal) == 0)
                                bRes = true;
                            break;
                        }
                    case ConditionSign.NotEqual:
                        {
                            if (gvVal.CompareTo(gvCompareVal) != 0)
                                bRes = true;
                            break;
                        }
                    // With the first variable on the left of CompareTo, a negative result means it
                    // sorts before the second, matching the numeric LessThan.
                    case ConditionSign.LessThan:
                        {
                            if (gvVal.CompareTo(gvCompareVal) < 0)
                                bRes = true;
                            break;
                        }
                    case ConditionSign.GreaterThan:
                        {
                            if (gvVal.CompareTo(gvCompareVal) > 0)
                                bRes = true;
                            break;
                        }
                    case ConditionSign.GreaterThanEqual:
                        {
                            if (gvVal.CompareTo(gvCompareVal) >= 0)
                                bRes = true;
                            break;
                        }
                    case ConditionSign.LessThanEqual:
                        {
                            if (gvVal.CompareTo(gvCompareVal) <= 0)
                                bRes = true;
                            break;
                        }

                }
            }

            // Also reached, with false, when either variable is missing.
            return bRes;
        }
    }
    #endregion
}
