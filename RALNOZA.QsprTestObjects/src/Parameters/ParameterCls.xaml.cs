/*
 * Holds one test parameter as strings: name, value, comma-separated per-element limits, data type,
 * direction, and per-element logging, charting and record-id lists. It converts that state for
 * display, validation and export. The main constructor sizes the three per-element lists to the
 * element count. The list setters and the ...AsString properties rebuild or fill those lists
 * against NoOfElements, so the count must be set before them. GetParamValue splits Value, maps
 * each element through GetDisplayValue and packs everything into a ParamValue. IsValueValid and
 * ParameterValueInLimits check text against the data type and limits, and the Value getter returns
 * placeholders for output parameters whenever SavingTree is set.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.Data;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.TestConditions;

namespace RALNOZA.QsprTestObjects.Parameters
{
    /// <summary>
    /// Binary serialization goes through ISerializable, so only what GetObjectData writes and the
    /// protected constructor reads survives it; the XmlIgnore attributes on fields and properties
    /// only affect XmlSerializer.
    /// </summary>
    [Serializable]
    public class ParameterCls : ISerializable
    {
        #region Constants
        /// <summary>
        /// default output for an integer parameter
        /// </summary>
        public const string DEFAULT_OUTPUT_VALUE = "-99999";
        /// <summary>
        /// default upperlimit for an integer parameter
        /// </summary>
        public const string DEFAULT_UPPER_LIMIT = "99999";
        /// <summary>
        /// default lowerlimit for an integer parameter
        /// </summary>
        public const string DEFAULT_LOWER_LIMIT = "-99999";
        /// <summary>
        /// Marker _"_ placed around any array element that contains a comma, so
        /// SplitStringArrayParameter can tell an embedded comma from an element separator; every
        /// occurrence is removed from each element after splitting.
        /// </summary>
        public const string STRING_ARRAY_SEPARATOR = "_\"_";
        #endregion

        #region Fields
        /// <summary>
        /// When true, the placeholder that Value returns during SavingTree is empty per element
        /// instead of DEFAULT_OUTPUT_VALUE.
        /// </summary>
        private bool isNullable;
        private string parentName = "";

        private string paramName;
        /// <summary>
        /// Matched alongside paramName by ParameterCollection.Find and FindAll, so a parameter
        /// stays findable under this name after Name changes.
        /// </summary>
        private string realName;
        /// <summary>
        /// Raw value text; arrays hold their elements joined by commas, and string arrays use the
        /// SplitStringArrayParameter format.
        /// </summary>
        private string paramValue;
        /// <summary>
        /// Starts as DEFAULT_OUTPUT_VALUE and is changed only through OriginalValue; Clone and Copy
        /// do not carry it over.
        /// </summary>
        private string originalValue = DEFAULT_OUTPUT_VALUE;
        /// <summary>
        /// Limit strings hold one comma-separated entry per element; an empty entry, or a missing
        /// one, disables that side of the check in ParameterValueInLimits.
        /// </summary>
        private string paramUL = "";
        private string paramLL = "";
        private string paramUOM = "";
        private DataType paramType;
        private IOType paramIOType;
        /// <summary>
        /// The main constructor never stores less than 1 here; the parameterless constructor leaves
        /// it at 0, and only the NoOfElements setter can store a smaller value.
        /// </summary>
        private int iNoOfElts;
        private bool isDynamicArray;
        /// <summary>
        /// One boxed bool per element. GetCheckState and the ...AsString getters cast each entry to
        /// bool, so no other type may be stored in this list.
        /// </summary>
        private ArrayList enableDataLogging = new ArrayList();
        private ArrayList enableCharting = new ArrayList();
        /// <summary>
        /// When this condition is enabled and met, GetParamValue exports every element with data
        /// logging turned off.
        /// </summary>
        private RALNOZA.QsprTestObjects.TestConditions.ConditionMgr loggingCondition;
        private string paramDesc = "";
        private string paramConstraint = "";
        /// <summary>
        /// Selects how values are mapped to and from display text in GetDisplayValue,
        /// GetStringValue and GetDisplayString, and whether enum names from Constraints count as
        /// numbers in IsValueValid and CheckInLimits.
        /// </summary>
        private int paramDispHint;
        private long paramRID = -1;
        /// <summary>
        /// Per-element record ids. The constructor fills one -1 per element, and
        /// ArrayParameterRIDsAsString uses -1 for blank entries.
        /// </summary>
        private ArrayList arrayParameterRIDs = new ArrayList();
        private bool bUseRunTimeLimits;
        /// <summary>
        /// Only consulted when DataType is DataTable; GetParamValue exports a copy of it, while
        /// Clone shares the same instance.
        /// </summary>
        private System.Data.DataTable paramDataTable;
        private bool selected = true;
        private bool isEditableInTestPlan;
		//added globalvariable property to ParameterCls
		private string globalVariableName = "";
        /// <summary>
        /// Exported by GetParamValue as GvSetName, while globalVariableName goes out as GvGetName
        /// and the LL/UL names as the limit names.
        /// </summary>
        private string globalVariableNameOther = "";
		private string globalVariableForLL = "";
		private string globalVariableForUL = "";
        /// <summary>
        /// While true, reading Value on an OUTPUT parameter returns placeholder text instead of
        /// paramValue; excluded from both serializers.
        /// </summary>
        [NonSerialized]
        [XmlIgnore]
        public bool SavingTree = false;
        /// <summary>
        /// Raw child array; the Children property wraps it in a cached ParameterCollection.
        /// </summary>
        [NonSerialized]
        //added so that parameter class can have child elements.
        public ParameterCls[] children;
        /// <summary>
        /// Cache for Children, rebuilt whenever its count stops matching the children array length.
        /// </summary>
        [NonSerialized]
        private ParameterCollection _childrenCollection;
        #endregion

        /// <summary>
        /// instiate a new parameter with no sync'ing to type or no of elements and no unit, desc or constraint
        /// Orignal constructor for compatibility. Should refactor to remove and propagate constructors with erroneous behavoir.
        /// </summary>
        /// <param name="str"></param>
        /// <param name="typ"></param>
        /// <param name="iElts"></param>
        /// <param name="val"></param>
        public ParameterCls(string str, DataType typ, int iElts, string val, IOType Type, string UL, string LL, string Unit, string Desc, string Constraint, int Hint, bool bUseRuntimeLimits)
            : this(str, typ, iElts, val, Type, UL, LL, Unit, Desc, Constraint, Hint, bUseRuntimeLimits, false, "", false)
        {
        }

        /// <summary>
        /// Decimal and Double limits pass through RemoveTrailingZeroes, while Float and every other
        /// type keep them verbatim. An element count below 1 is raised to 1 before NoOfElements is
        /// assigned, so this path never turns IsDynamicArray on by itself; only the isDynamicArray
        /// argument does. Each of the three per-element lists ends with exactly iElts entries.
        /// </summary>
        public ParameterCls(string str, DataType typ, int iElts, string val, IOType Type, string UL, string LL, string Unit, string Desc, string Constraint, int Hint, bool bUseRuntimeLimits, bool NULLABLE, string parentName, bool isDynamicArray, string realNameVal = "")
        {
            this.realName = realNameVal;            
            paramName = str;
            paramValue = val;
            paramType = typ;
            if ((paramType == DataType.Decimal) || (paramType == DataType.Double))
            {
                // RemoveTrailingZeroes sees the whole comma list, so only its last element is
                // trimmed: "1.500,2.00" becomes "1.500,2.0".
                paramUL = RemoveTrailingZeroes(UL);
                paramLL = RemoveTrailingZeroes(LL);
            }
            else
            {
                paramUL = UL;
                paramLL = LL;
            }
            IsDynamicArray = isDynamicArray;
            // Clamped here so the per-element lists below always get at least one entry.
            if (iElts < 1)
                iElts = 1;
            NoOfElements = iElts;
            paramUOM = Unit;
            paramIOType = Type;
            paramDesc = Desc;
            paramConstraint = Constraint;
            paramDispHint = Hint;
            bUseRunTimeLimits = bUseRuntimeLimits;
            this.IsNullable = NULLABLE;
            this.ParentName = parentName;

            // IsOutput reads paramIOType, so this must follow the assignment of Type above.
            // Outputs start with logging on; inputs and any other direction start with it off.
            if (IsOutput)
            {
                // Output parameters default to true
                for (int i = 0; i < iElts; i++)
                    this.enableDataLogging.Add(true);
            }
            else
            {
                // Input parameters default to false
                for (int i = 0; i < iElts; i++)
                    this.enableDataLogging.Add(false);
            }

            // Charting starts off and record ids start at -1 for every element, keeping all three
            // lists the same length.
            for (int i = 0; i < iElts; i++)
            {
                this.enableCharting.Add(false);
                this.arrayParameterRIDs.Add(-1);
            }
        }

        /// <summary>
        /// A non-DataTable parameter with more than one element is an array. With isDotNet set, a
        /// parameter with one element or fewer still counts when IsDynamicArray is set. The result
        /// depends only on param and isDotNet.
        /// </summary>
        public static bool GetIsArray(ParameterCls param, bool isDotNet, string realName, string containerName)
        {
            bool isArray = !param.IsParamDataTable() && param.NoOfElements > 1;

            if (!isArray && isDotNet)
            {
                isArray = param.IsDynamicArray;
            }
            return isArray;
        }

        /// <summary>
        /// Leaves NoOfElements at 0, IsDynamicArray false and every per-element list empty; Clone
        /// starts from this and assigns the rest.
        /// </summary>
        public ParameterCls() { }

        #region array operations
        /// <summary>
        /// Splitter states: 1 plain text, 2 after '_', 3 after '_"', 4 inside a quoted element, 5
        /// after '_' inside it, 6 after a closing '_"', 7 after the full closing marker, 8 cut
        /// point.
        /// </summary>
        private enum SearchState { state1, state2, state3, state4, state5, state6, state7, state8 }        

        /// <summary>
        /// Splits a string array parameter into its elements.
        /// </summary>
        /// <param name="paramString">parameter string to split</param>
        /// <returns>the split array</returns>   
        public static string[] SplitStringArrayParameter(string paramString)
        {

            // Every case except state8 ends with continue, which moves straight to the next
            // character. Control reaches the cutting code below the switch only while the machine
            // is in state8. A comma in states 1, 2, 3 or 7 selects state8, so the cut happens on
            // the character after that comma. Commas after an opening _"_ (states 4 to 6) are
            // never split points.
            ArrayList stringArray = new ArrayList();
            if ((paramString != null) && (paramString.Length > 0))
            {
                #region FINITE STAETE MACHINE
                bool done = false;
                // Cleared inside a quoted element and set again after its closing marker; it is
                // only read at the end, to decide whether a trailing comma adds an empty element.
                bool isNumber = true;
                string remainingParamString = paramString;
                ParameterCls.SearchState state = ParameterCls.SearchState.state1;
                // Example "a,b,c": the comma at index 1 selects state8. Index 2 then cuts "a,"
                // down to "a" and restarts on "b,c" with i reset. The same steps cut "b", and
                // reaching the last character adds "c".
                for (int i = 0; !done; i++)
                {
                    // check for last element if there are no more separators
                    if (i >= (remainingParamString.Length - 1)) // the -1 is due to either an null pointer or index out of bounds exception.
                    {
                        // Reaching the last character forces the cut state, so the tail is
                        // processed even when no comma precedes it.
                        state = ParameterCls.SearchState.state8;
                        done = true;
                    }

                    switch (state)
                    {
                        case ParameterCls.SearchState.state1: // search for end of element
                            if (remainingParamString[i] == '_')
                            {
                                state = ParameterCls.SearchState.state2;
                                continue;
                            }

                            if (remainingParamString[i] == ',')
                            {
                                state = ParameterCls.SearchState.state8;
                            }
                            continue;

                        case ParameterCls.SearchState.state2: // found _
                            if (remainingParamString[i] == '"')
                            {
                                //detected a string array item
                                state = ParameterCls.SearchState.state3;
                                continue;
                            }
                            else
                            {
                                if (remainingParamString[i] == ',')
                                {
                                    state = ParameterCls.SearchState.state8;
                                }
                                else
                                {
                                    state = ParameterCls.SearchState.state1;
                                }
                            }

                            continue;

                        case ParameterCls.SearchState.state3: // found _"
                            // Third character of the opening marker: only '_' completes it and
                            // enters quoted mode; anything else drops back to plain text, or to
                            // the cut state on a comma.
                            if (remainingParamString[i] == '_')
                            {
                                state = ParameterCls.SearchState.state4;
                                isNumber = false;
                                continue;
                            }

                            if (remainingParamString[i] == ',')
                            {
                                state = ParameterCls.SearchState.state8;
                            }
                            else
                            {
                                state = ParameterCls.SearchState.state1;
                            }
                            continue;

                        // Inside a quoted element every character, commas included, is content
                        // until a '_' may start the closing marker.
                        case ParameterCls.SearchState.state4: // print stuff in string array
                            if (remainingParamString[i] == '_')
                            {
                                state = ParameterCls.SearchState.state5;
                            }

                            continue;

                        case ParameterCls.SearchState.state5: // found _" end of string
                            if (remainingParamString[i] == '"')
                            {
                                // found end of string array item
                                state = ParameterCls.SearchState.state6;
                            }
                            else
                            {
                                state = ParameterCls.SearchState.state4;
                            }

                            continue;

                        // A '_' completes the closing marker; anything else means the '_"' was
                        // content, so quoted mode continues.
                        case ParameterCls.SearchState.state6: // found _"_
                            if (remainingParamString[i] == '_')
                            {
                                // found start of next element
                                state = ParameterCls.SearchState.state7;
                                isNumber = true;
                            }
                            else
                            {
                                state = ParameterCls.SearchState.state4;
                            }

                            continue;

                        // After a closing marker, characters are skipped until the comma that ends
                        // the element.
                        case ParameterCls.SearchState.state7: // found _"_ have found separator just keep looping
                            if (remainingParamString[i] == ',')
                            {
                                state = ParameterCls.SearchState.state8;
                            }

                            continue;

                        case ParameterCls.SearchState.state8: // split off first array element

                            break;
                    }

                    if (i < remainingParamString.Length)
                    {

                        // check for last element
                        if (i == (remainingParamString.Length - 1))
                        {
                            done = true;
                        }

                        // cut element if char before is the separator
                        if ((i != 0) && (remainingParamString[i - 1] == ','))
                        {
                            // Substring(0, i) still includes the separating comma, which Trim
                            // removes before all markers are deleted. Example "_"_a,b_"_,c" cuts
                            // "_"_a,b_"_," into "a,b" and leaves "c".
                            string element = remainingParamString.Substring(0, i).Trim(',').Replace(STRING_ARRAY_SEPARATOR, "");
                            stringArray.Add(element);
                            remainingParamString = remainingParamString.Substring(i);
                            // Set to -1 because the loop's i++ brings it to 0 on the shortened
                            // string.
                            i = -1;
                            state = ParameterCls.SearchState.state1;
                        }
                    }
                    else
                    {
                        done = true;
                    }

                    if (done)
                    {
                        // The remainder becomes the last element, and an empty remainder adds "".
                        // A trailing comma outside a quoted element adds both the trimmed text and
                        // an empty element, so "a," gives "a" and "".
                        if (remainingParamString.Length == 0)
                        {
                            stringArray.Add("");
                        }
                        else if (remainingParamString.EndsWith(",") && (isNumber != false))
                        {
                            stringArray.Add(remainingParamString.Trim(',').Replace(STRING_ARRAY_SEPARATOR, ""));
                            stringArray.Add("");
                        }
                        else
                        {
                            stringArray.Add(remainingParamString.Replace(STRING_ARRAY_SEPARATOR, ""));
                        }
                    }
                }// end of for next i loop
                #endregion
            }

            // Null or empty input still produces a one-element array holding "".
            if (stringArray.Count == 0)
            {
                stringArray.Add("");
            }

            string[] strArray = new string[stringArray.Count];
            for (int j = 0; j < stringArray.Count; j++)
            {
                strArray[j] = (string)stringArray[j];
            }

            return strArray;
        }

        /// <summary>
        /// converts a string array to a write able string for the registry
        /// </summary>
        /// <param name="strArray">string array</param>
        /// <returns>write able string</returns>
        /// <example>
        /// inputs array: "a","b and c", d"a"d_"_"", "", " "
        /// output string: _"_a,_"_b and c_"_,d"a"d_"_"_,,_"_ _"_
        /// </example>
        public static string ConvertStrArrayToParamString(string[] strArray)
        {
            // Only elements containing a comma are wrapped in the marker; the others are appended
            // verbatim, with single commas between elements. Example ["a,b", "c"] gives
            // "_"_a,b_"_,c", which SplitStringArrayParameter turns back into the same two
            // elements. An empty array gives "", and a null element throws on Contains.
            string retStr = "";
            for (int i = 0; i < strArray.Length; i++)
            {
                string elementStr = strArray[i];
                if (elementStr.Contains(","))
                {
                    retStr += STRING_ARRAY_SEPARATOR + elementStr + STRING_ARRAY_SEPARATOR;
                }
                else
                {
                    retStr += elementStr;
                }

                if (i < (strArray.Length - 1))
                {
                    retStr += ",";
                }
            }

            return retStr;

        }

        #endregion

        //Added to remove extra zeroes for float/ decimal limits
        public string RemoveTrailingZeroes(string value)
        {
            // Only text containing '.' is trimmed: "1.500" becomes "1.5", and "2.000" becomes "2."
            // and then "2.0", while "100" keeps its zeroes. With an exponent, both sides are
            // trimmed separately and the result is lower-case, so "1.50E+010" becomes "1.5e+010".
            // A null value throws on Length inside the try and is returned as null.
            try
            {
                if (value!= null && value.Contains("."))
                {
                    if (value.ToLower().Contains("e"))
                    {
                        string[] values = value.ToLower().Split('e');
                        values[0] = RemoveTrailingZeroes(values[0]);
                        values[1] = RemoveTrailingZeroes(values[1]);
                        value = values[0] + "e" + values[1];
                    }
                    else
                    {
                        //Replace any trailing zeroes for any float value
                        while ((value.Length > 0) && (value[value.Length - 1] == '0'))
                            value = value.Remove(value.Length - 1);
                    }
                }

                // Need a digit after decimal point
                if (value.Length > 0 && value.EndsWith("."))
                {
                    // Puts one zero back when every decimal digit was removed, so the text still
                    // reads as a decimal number.
                    value += "0";
                }
            }
            catch { /*ignore */ }

            return value;
        }

        /// <summary>
        /// Turns one stored element into the text shown for this DisplayHint; the value is trimmed
        /// first, and null becomes "". Hint 8 swaps a matching value for its name from Constraints.
        /// Hints 12288, 8192 and 4096 turn "1" into True, On or Yes, keep "", and turn any other
        /// text into False, Off or No. Hint 2 takes both labels from Constraints. Other hints, and
        /// any exception, return the text as converted so far.
        /// </summary>
        public string GetDisplayValue(string currentValue)
        {
            try
            {
                if (currentValue == null)
                    currentValue = "";
                currentValue = currentValue.Trim();
                switch (DisplayHint)
                {
                    case 8:
                        {
                            ArrayList nameList;
                            ArrayList valueList;
                            // The name and value lists are parallel: the first value equal to
                            // currentValue supplies the name at the same index, and with no match
                            // the value is kept.
                            if (ParameterCollection.CreateNameValueList(this.Constraints, out nameList, out valueList))
                            {
                                for (int j = 0; j < valueList.Count; j++)
                                {
                                    if (valueList[j].ToString() == currentValue)
                                    {
                                        currentValue = nameList[j].ToString();
                                        break;
                                    }
                                }
                            }
                        }
                        break;
                    case 12288:
                        {
                            if (currentValue == "1")
                            {
                                currentValue = "True";
                            }
                            else if (currentValue == "")
                            {
                                // Keep empty
                            }
                            else
                            {
                                currentValue = "False";
                            }
                        }
                        break;
                    case 2:
                        {
                            // Constraints "Off;On" shows "1" as "On" and everything else,
                            // including "", as "Off". With fewer than two labels, False and True
                            // are used instead.
                            string[] display = this.Constraints.Trim().Split(';');
                            if (display.Length < 2)
                            {
                                display = new string[2];
                                display[0] = "False";
                                display[1] = "True";
                            }

                            if (currentValue == "1")
                                currentValue = display[1].Trim();
                            else
                                currentValue = display[0].Trim();
                        }
                        break;
                    case 8192:
                        {
                            if (currentValue == "1")
                            {
                                currentValue = "On";
                            }
                            else if (currentValue == "")
                            {
                                // Keep empty
                            }
                            else
                            {
                                currentValue = "Off";
                            }
                        }
                        break;
                    case 4096:
                        {
                            if (currentValue == "1")
                            {
                                currentValue = "Yes";
                            }
                            else if (currentValue == "")
                            {
                                // Keep empty
                            }
                            else
                            {
                                currentValue = "No";
                            }
                        }
                        break;
                }
            }
            catch { }
            return currentValue;
        }

        /// <summary>
        /// Builds the export form of this parameter. Value is split per element and each element is
        /// mapped by GetDisplayValue, limits are split on commas without mapping, and the remaining
        /// settings are copied across. A null Value is replaced by "" on the parameter itself. Any
        /// exception is traced and returns false, leaving p only partly filled.
        /// </summary>
        public bool GetParamValue(ParameterCollection parameters, out ParamValue p) //throws ComponentException
        {
            p = new ParamValue();
            try
            {
                ArrayList finalValues = new ArrayList();
                string[] array = new string[] { "" };
                if (Value == null)
                    Value = "";

                // Non-string arrays use a plain comma split. String arrays and dynamic arrays go
                // through SplitStringArrayParameter, which means a dynamic single-element Int also
                // does. Only a single, non-dynamic value is taken whole.
                if ((DataType != DataType.String) && (NoOfElements > 1))
                {
                    array = Value.Split(',');
                }
                else
                {
                    if ((NoOfElements > 1) || IsDynamicArray)
                    {
                        array = SplitStringArrayParameter(Value); //Value.Split does not allow splitting when strings contain ",".
                    }
                    else
                    {
                        array[0] = Value;
                    }
                }
                
                foreach (string pval in array)
                {
                    finalValues.Add(GetDisplayValue(pval));
                }
                // finalValues is cleared and reused for the limits below, so each list given to p
                // has to be a separate copy.
                p.Value = (ArrayList)finalValues.Clone();

                // Add DataTable value if it exists
                if (IsParamDataTable() && (DataTableValue != null))
                {
                    // DataTable.Copy duplicates both schema and rows, so later edits to
                    // DataTableValue do not reach the exported value.
                    p.DataTableValue = DataTableValue.Copy();
                }
                else
                {
                    p.DataTableValue = null;
                }

                // Don't need to remove leading negative sign, if present
                array = LowerLimit.Split(',');

                finalValues.Clear();
                foreach (string pval in array)
                {
                    finalValues.Add(pval);
                }
                p.LL = (ArrayList)finalValues.Clone();


                // Don't need to remove leading negative sign, if present
                array = UpperLimit.Split(',');

                finalValues.Clear();
                foreach (string pval in array)
                {
                    finalValues.Add(pval);
                }
                p.UL = (ArrayList)finalValues.Clone();

                p.Desc = this.Description;
                p.DispHint = DisplayHint;
                p.GvGetName = GlobalVariableName;
                p.GvGetLowerLimit = GlobalVariableForLL;
                p.GvGetUpperLimit = GlobalVariableForUL;
                p.GvSetName = GlobalVariableNameOther;
                p.UseRunTimeLimits = UseRunTimeLimits;
                p.Unit = Unit;
                p.ParamName = Name;
                p.RealName = this.RealName;
                p.IOType = Type;
                p.NumElements = NoOfElements;
                p.dataType = DataType;
                p.EnabledCharting = this.EnableCharting;
                p.Constraint = this.Constraints;
                // An enabled logging condition that is met exports every element with logging off;
                // otherwise the parameter's EnableDataLogging list is passed through.
                if ((this.DataLoggingCondition != null)  && (this.DataLoggingCondition.Enabled)
                    && this.DataLoggingCondition.IsConditionMet(parameters, TestResult.DONT_CARE))
                {
                    ArrayList loggingEnabled = new ArrayList();
                    for (int i = 0; i < NoOfElements; i++)
                        loggingEnabled.Add(false);
                    p.EnabledDataLogging = loggingEnabled;
                }
                else
                {
                    p.EnabledDataLogging = this.EnableDataLogging;
                }
                p.ParentName = this.ParentName;
                p.ParamRID = (int)this.ParamRID;
                p.ParamArrayRIDs = this.ArrayParameterRIDs;
                return true;
            }
            catch (Exception ex)
            {
                TraceMessage.Write(ToString(), "GetParameterExportList " + ex.Message, TraceMessageType.ERROR);
            }
            return false;
        }

        /// <summary>
        /// Fills a fresh instance through the parameterless constructor. The three per-element
        /// lists are copied with ArrayList.Clone, and the logging condition through its own Clone,
        /// but DataTableValue refers to the same DataTable. NoOfElements goes through its setter,
        /// so a count below 1 turns IsDynamicArray on before that flag is copied over it. Fields
        /// not assigned here, such as OriginalValue and children, keep their defaults. Value is
        /// read through its getter, so SavingTree placeholders are copied while it is set.
        /// </summary>
        public ParameterCls Clone()
        {
            ParameterCls cloned = new ParameterCls();

            cloned.Type = this.Type;
            cloned.Unit = this.Unit;
            cloned.UpperLimit = this.UpperLimit;
            cloned.Value = this.Value;
            cloned.Name = this.Name;
            cloned.NoOfElements = this.NoOfElements;
            cloned.IsDynamicArray = this.IsDynamicArray;
            cloned.IsEditableInTestPlan = this.IsEditableInTestPlan;
            cloned.CanEditResultValue = this.CanEditResultValue;
            cloned.DataType = this.DataType;
            cloned.DataTableValue = this.DataTableValue;
            cloned.LowerLimit = this.LowerLimit;
            cloned.Description = this.Description;
            cloned.DisplayHint = this.DisplayHint;
            cloned.Constraints = this.Constraints;
            cloned.UseRunTimeLimits = this.UseRunTimeLimits;
            cloned.paramRID = this.paramRID;
            cloned.arrayParameterRIDs = (ArrayList)(this.arrayParameterRIDs.Clone());
            cloned.enableCharting = (ArrayList)(this.enableCharting.Clone());
            cloned.enableDataLogging = (ArrayList)(this.enableDataLogging.Clone());
            cloned.selected = this.selected;
            cloned.globalVariableName = this.globalVariableName;
            cloned.globalVariableNameOther = this.globalVariableNameOther;
            cloned.globalVariableForLL = this.globalVariableForLL;
            cloned.globalVariableForUL = this.globalVariableForUL;
            if (loggingCondition != null)
            {
                cloned.loggingCondition = loggingCondition.Clone();
            }
            cloned.IsNullable = this.IsNullable;
            cloned.RealName = this.RealName;
            cloned.ParentName = this.ParentName;
            return cloned;
        }

        /// <summary>
        /// Copies the value-side settings from param while keeping this parameter's name, types and
        /// element count. The bEnableCharting and bEnableDataLogging setters rebuild each list to
        /// this NoOfElements, with every entry equal to param's whole-list flag, so param's
        /// per-element choices are not carried over. The logging condition is replaced only when
        /// param has one.
        /// </summary>
        public void Copy(ParameterCls param)
        {
            Unit = param.Unit;
            UpperLimit = param.UpperLimit;
            Value = param.Value;
            DataTableValue = param.DataTableValue;
            LowerLimit = param.LowerLimit;
            Description = param.Description;
            bEnableCharting = param.bEnableCharting;
            bEnableDataLogging = param.bEnableDataLogging;
            selected = param.Selected;
            this.globalVariableName = param.GlobalVariableName;
            this.globalVariableNameOther = param.GlobalVariableNameOther;
            this.globalVariableForLL = param.GlobalVariableForLL;
            this.globalVariableForUL = param.GlobalVariableForUL;
            if (param.loggingCondition != null)
            {
                this.loggingCondition = param.loggingCondition.Clone();
            }
            this.RealName = param.RealName;
        }

        /// <summary>
        /// Counts true entries: none gives Unchecked, and so does an empty list; all gives Checked;
        /// a mix gives Indeterminate. Each entry must be a boxed bool, or the cast throws.
        /// </summary>
        public CheckState GetCheckState(ArrayList values)
        {
            int checkedCount = 0;

            for (int i = 0; i < values.Count; i++)
            {
                if ((bool)values[i] == true)
                    checkedCount++;
            }

            if (checkedCount == 0)
                return CheckState.Unchecked;
            else if (checkedCount == values.Count)
                return CheckState.Checked;

            // else something is checked
            return CheckState.Indeterminate;
        }

        /// <summary>
        /// Check is a value is valid for the given parameter.
        /// </summary>
        /// <param name="newParamValue">Value to check.</param>
        /// <returns>True if the value is suitable for the parameter, false otherwise.</returns>
        public bool IsValueValid(string newParamValue)
        {
            // A value is valid when it parses as DataType; any parameter with more than one
            // element is accepted without checks. HexInt takes bare hex digits, so "1F" passes but
            // "0x1F" does not. Boolean goes through GetStringValue first, so "on" passes under
            // hint 8192. String and DataTable accept anything, and every other type, Enum
            // included, only needs non-blank text. Any exception, such as a null value reaching
            // Trim, returns false.
            bool bIsValid = false;
            try
            {
                // HACK : all validity checks are bypassed for arrays
                if (NoOfElements > 1)
                {
                    bIsValid = true;
                }
                else
                {
                    double dValue;
                    bool isDisplayEnum = false;
                    // Hints 12288, 8192 and 4096 do not have the 8 bit set, so only hints that
                    // include it let Int and Double accept an enum name from Constraints.
                    if ((DisplayHint & 8) == 8)
                    {
                        isDisplayEnum = true;
                    }

                    // Try parsing value taking into account datatype
                    switch (DataType)
                    {
                        case DataType.Int:
                            {
                                int iValue;
                                if (Int32.TryParse(newParamValue, out iValue))
                                {
                                    bIsValid = true;
                                }
                                else if (isDisplayEnum && QsprUtility.GetParamEnumValueAsDouble(newParamValue, Constraints, out dValue))
                                {
                                    bIsValid = true;
                                }
                            }
                            break;
                        case DataType.HexInt:
                            {
                                int iValue;
                                if (Int32.TryParse(newParamValue, System.Globalization.NumberStyles.HexNumber, null, out iValue))
                                {
                                    bIsValid = true;
                                }
                            }
                            break;
                        case DataType.Byte:
                            {
                                byte byteValue;
                                if (byte.TryParse(newParamValue, out byteValue))
                                {
                                    bIsValid = true;
                                }
                            }
                            break;
                        case DataType.Double:
                            {
                                double dblValue;
                                if (double.TryParse(newParamValue, out dblValue))
                                {
                                    bIsValid = true;
                                }
                                else if (isDisplayEnum && QsprUtility.GetParamEnumValueAsDouble(newParamValue, Constraints, out dValue))
                                {
                                    bIsValid = true;
                                }
                            }
                            break;
                        case DataType.Boolean:
                            {
                                bool boolValue;
                                string sBool = GetStringValue(newParamValue);
                                if (Boolean.TryParse(sBool, out boolValue))
                                {
                                    bIsValid = true;
                                }
                            }
                            break;
                        case DataType.String:
                            {
                                bIsValid = true;
                            }
                            break;
                        case DataType.DataTable:
                            {
                                bIsValid = true;
                            }
                            break;
                        case DataType.Enum:
                        default:
                            {
                                // Check the datagrid text box has something in it
                                if (newParamValue.Trim().Length > 0)
                                {
                                    bIsValid = true;
                                }
                            }
                            break;
                    }
                }
            }
            catch { }

            return bIsValid;
        }

        /// <summary>
        /// Tests if the parameter is of type DataTable.
        /// </summary>
        /// <returns>True if the parameter is a DataTable.</returns>
        public bool IsParamDataTable()
        {
            return this.paramType == DataType.DataTable;
        }

        #region Properties
        /// <summary>
        /// Parameter name(Handle)
        /// </summary>
        [ReadOnly(true)]
        public string Name
        {
            get { return paramName; }
            set { paramName = value; }
        }
        /// <summary>
        /// The real name is the copy of the name variable at the parameter is created. 
        /// Used since Name will/can be change by the RMT depending of the platform.
        /// If you want to find a parameter use either:
        /// - RealName
        /// - Name
        /// </summary>
        public string RealName
        {
            get { return this.realName; }
            set { this.realName = value; }
        }
        /// <summary>
        /// Number of elements of a parameter array
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        public int NoOfElements
        {
            get { return iNoOfElts; }
            // A value below 1 turns IsDynamicArray on and is stored unchanged; a value of 1 or
            // more never turns it off. The per-element lists are not resized here.
            set 
            {
                if (value < 1)
                    IsDynamicArray = true;
                iNoOfElts = value; 
            }
        }
        /// <summary>
        /// Indicated if the parameter is a dynamic array meaning that it can have a variable number of elements
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsDynamicArray
        {
            get { return isDynamicArray; }
            set { isDynamicArray = value; }
        }

        /// <summary>
        /// Indicates if the parameter can have its value edited since  it cannot be overridden in the test plan. 
        /// Used in the multi-platform rendition.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsEditableInTestPlan
        {
            get { return isEditableInTestPlan; }
            set { isEditableInTestPlan = value; }
        }

        /// <summary>
        /// Indicates if the results can be edited since  it cannot be overridden in the test plan. 
        /// Used in the multi-platform rendition.
        /// </summary>
        [ReadOnly(true)]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool CanEditResultValue { get; set; }

        /// <summary>
        /// Parameter value
        /// </summary>
        public string Value
        {
            get 
            {
                // While SavingTree is set, OUTPUT parameters return placeholders instead of the
                // stored value. Three elements give "-99999,-99999,-99999", or ",," when nullable;
                // with NoOfElements 0 the result is one DEFAULT_OUTPUT_VALUE or "". GetParamValue,
                // Clone and ParameterValueInLimits read through this getter, so they see the
                // placeholders as well.
                if (SavingTree && paramIOType == IOType.OUTPUT)
                {
                    string ret = DEFAULT_OUTPUT_VALUE;
                    if (this.IsNullable)
                        ret = "";
                    for (int i = 0; i < NoOfElements; i++)
                    {
                        if (0 < i)
                            if (this.IsNullable)
                                ret += ",";
                            else
                                ret += "," + DEFAULT_OUTPUT_VALUE;
                    }
                    return ret;
                }
                else
                    return paramValue; 
            }
            set { paramValue = value; }
        }

        /// <summary>
        /// Original parameter value. Added in case output parameter value is over-ridden, user can set the origin value back in the UI
        /// </summary>
        [Category("Settings"), Browsable(false)]
        [XmlIgnore]
        public string OriginalValue
        {
            get { return originalValue; }
            set { originalValue = value; }
        }
        /// <summary>
        /// Parameter UOM Unit or measurement
        /// </summary>
        [DefaultValue("")]
        [ReadOnly(true)]
        public string Unit
        {
            get { return paramUOM; }
            set { paramUOM = value; }
        }
        /// <summary>
        /// Parameter UL Upper Limit
        /// </summary>
        [DefaultValue("")]
        [Browsable(false)]
        public string UpperLimit
        {
            get { return paramUL; }
            set { paramUL = value; }
        }
        /// <summary>
        /// parameter children
        /// </summary>
        [XmlIgnore]
        [Category("Children")]
        public ParameterCollection Children
        {
            get
            {
                // The cache is rebuilt only when it is missing or when its count differs from the
                // length of children, with a null array counting as 0. Assigning another array of
                // the same length therefore keeps returning the old collection. Items added to the
                // returned collection change its count, so the next read rebuilds it from children
                // and drops them.
                if (_childrenCollection == null || _childrenCollection.Count != (children == null ? 0 : children.Length))
                {
                    _childrenCollection = new ParameterCollection();
                    if (children != null)
                        _childrenCollection.AddRange(children);
                }
                return _childrenCollection;
            }
        }

        /// <summary>
        /// Parameter LL Lower Limit
        /// </summary>
        [DefaultValue("")]
        [Browsable(false)]
        public string LowerLimit
        {
            get { return paramLL; }
            set { paramLL = value; }
        }
        /// <summary>
        /// Data type name
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public DataType DataType
        {
            get { return paramType; }
            set { paramType = value; }
        }
        /// <summary>
        /// Data type as string
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [XmlIgnore]
        public string DataTypeAsString
        {
            get
            {
                // Enum and any other unlisted type fall to the default, lower-case "string",
                // whereas DataType.String gives "String".
                switch (paramType)
                {
                    case DataType.Int: return "int";
                    case DataType.HexInt: return "hex";
                    case DataType.Float: return "Single";
                    case DataType.Decimal: return "Decimal";
                    case DataType.Double: return "double";
                    case DataType.Boolean: return "Boolean";
                    case DataType.Byte: return "Byte";
                    case DataType.UInt32: return "UInt32";
                    case DataType.UInt16: return "UInt16";
                    case DataType.UInt64: return "UInt64";
                    case DataType.Int16: return "Int16";
                    case DataType.Int64: return "Int64";
                    case DataType.Char: return "Char";
                    case DataType.SByte: return "SByte";
                    case DataType.DataTable: return "DataTable";
                    case DataType.String: return "String";
                    default:
                        return "string";
                }
            }
        }

        /// <summary>
        /// Parameter io type In or OUT
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        public IOType Type
        {
            get { return paramIOType; }
            set { paramIOType = value; }
        }
        
        /// <summary>
        /// The name of the parent
        /// </summary>
        [Browsable(false)]
        [ReadOnly(true)]
        [DefaultValue("")]
        public string ParentName
        {
            get { return parentName; }
            set { parentName = value; }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        [DefaultValue(false)]
        public bool IsNullable
        {
            get { return isNullable; }
            set { isNullable = value; }
        }

        /// <summary>
        /// Attribute to store the DataTable for a parameter.
        /// </summary>
        [Browsable(false)]
        public DataTable DataTableValue
        {
            get { return paramDataTable; }
            set { paramDataTable = value; }
        }

        [Browsable(false)]
        [ReadOnly(true)]
        [XmlIgnore]
        public string IOTypeAsString
        {
            get
            {
                // Every direction other than OUTPUT reports "Input".
                if (paramIOType == IOType.OUTPUT)
                    return "Output";
                else
                    return "Input";
            }
        }

        /// <summary>
        /// property returns the state of the enable for datalogging checkbox os all its elements
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public CheckState chkEnableDataLogging
        {
            get
            {
                // Checked requires the number of true flags to equal NoOfElements, not the list
                // length; any other non-zero count gives Indeterminate.
                int checkedCount = 0;

                foreach (bool b in enableDataLogging)
                {
                    if (b == true)
                        checkedCount++;
                }

                if (checkedCount == 0)
                    return CheckState.Unchecked;
                else if (checkedCount == NoOfElements)
                    return CheckState.Checked;

                // else something is checked
                return CheckState.Indeterminate;

            }
        }

        /// <summary>
        /// property returns the state of the enable for charting checkbox os all its elements
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public CheckState chkEnableCharting
        {
            get
            {
                // Same counting rule as chkEnableDataLogging, applied to the charting flags.
                int checkedCount = 0;

                foreach (bool b in enableCharting)
                {
                    if (b == true)
                        checkedCount++;
                }

                if (checkedCount == 0)
                    return CheckState.Unchecked;
                else if (checkedCount == NoOfElements)
                    return CheckState.Checked;

                // else something is checked
                return CheckState.Indeterminate;

            }
        }

        /// <summary>
        /// If set to true it or then all elements datalogging flags in the parameter will here set to true
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public ArrayList EnableDataLogging
        {
            get { return enableDataLogging; }
            set 
            {
                // A list with exactly NoOfElements entries replaces the current one as that same
                // instance. A list of any other length is folded into the existing slots. All
                // true, or all false including an empty list, sets every slot to that flag, so
                // [true] on three elements gives [true, true, true]. A mixed list copies only the
                // first min(count, NoOfElements) flags and leaves the rest. Both folds write into
                // existing slots, so the current list must already hold NoOfElements entries.
                if (value.Count == this.NoOfElements)
                    enableDataLogging = value;
                else
                {
                    CheckState cs = GetCheckState(value);

                    if (cs != CheckState.Indeterminate)
                    {
                        for (int i = 0; i < NoOfElements; i++)
                            enableDataLogging[i] = (cs == CheckState.Checked);
                    }
                    else
                    {
                        int max = NoOfElements;
                        if (value.Count < NoOfElements)
                            max = value.Count;

                        for (int i = 0; i < max; i++)
                            enableDataLogging[i] = value[i];
                    }
                }
            }
        }

        /// <summary>
        /// Returns the coma separated list of all elements parameter for datalogging
        /// </summary>
        [Browsable(false)]

        public string EnableDataLoggingAsString
        {
            // Rebuilds the list from text. With exactly NoOfElements comma parts, "T" and "F" map
            // to true and false, blank parts to false, and other text goes to bool.Parse, so
            // "T,,true" on three elements gives [true, false, true]. A different part count gives
            // NoOfElements false flags. Text rejected by bool.Parse is traced and leaves only the
            // flags parsed before it.
            set
            {
                try
                {
                    string[] dataLoggingList = value.Split(',');
                    enableDataLogging.Clear();
                    if (dataLoggingList.Length == NoOfElements)
                    {
                        foreach (string s in dataLoggingList)
                        {
                            if (s.Trim() != "")
                            {
                                string tmpStr = s; ;
                                if (tmpStr == "T")
                                    tmpStr = "True";
                                else if (tmpStr == "F")
                                    tmpStr = "False";// else it is a true or false 
                                enableDataLogging.Add(bool.Parse(tmpStr));
                            }
                            else
                            {
                                enableDataLogging.Add(false);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < NoOfElements; i++)
                        {
                            enableDataLogging.Add(false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceMessage.Write(ToString(), "EnableDataLoggingAsString " + ex.Message, TraceMessageType.ERROR);
                }
            }
            get
            {
                // Writes one "T" or "F" per entry, joined by commas, for example "T,F,T"; an empty
                // list gives "". This is the format the setter reads back.
                string list = "";
                if (enableDataLogging.Count > 0)
                {
                    for (int i = 0; i < enableDataLogging.Count - 1; i++)
                        list += (((bool)enableDataLogging[i] == true) ? ("T") : ("F")) + ",";
                    list += (((bool)enableDataLogging[enableDataLogging.Count - 1] == true) ? ("T") : ("F"));
                }
                return list;
            }
        }

        /// <summary>
        /// Gets the condition to log to a datafile.
        /// </summary>
        [Browsable(false)]
        public QsprTestObjects.TestConditions.ConditionMgr DataLoggingCondition
        {
            get { return this.loggingCondition; }
            set { this.loggingCondition = value; }
        }

        /// <summary>
        /// If set to true it or then all elements charting flags in the parameter will here set to true
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public ArrayList EnableCharting
        {
            get { return enableCharting; }
            set 
            {
                // Same replace-or-fold rules as the EnableDataLogging setter, including the need
                // for an existing list of NoOfElements entries.
                if (value.Count == this.NoOfElements)
                    enableCharting = value;
                else
                {
                    CheckState cs = GetCheckState(value);

                    if (cs != CheckState.Indeterminate)
                    {
                        for (int i = 0; i < NoOfElements; i++)
                            enableCharting[i] = (cs == CheckState.Checked);
                    }
                    else
                    {
                        int max = NoOfElements;
                        if (value.Count < NoOfElements)
                            max = value.Count;

                        for (int i = 0; i < max; i++)
                            enableCharting[i] = value[i];
                    }
                }
            }
        }
        [Browsable(false)]
        public string EnableChartingAsString
        {
            set
            {
                try
                {
                    // Same parsing rules as EnableDataLoggingAsString, applied to the charting
                    // flags.
                    string[] chartingList = value.Split(',');
                    enableCharting.Clear();
                    if (chartingList.Length == NoOfElements)
                    {
                        foreach (string s in chartingList)
                        {
                            if (s.Trim() != "")
                            {
                                string tmpStr = s; ;
                                if (tmpStr == "T")
                                    tmpStr = "True";
                                else if (tmpStr == "F")
                                    tmpStr = "False";
                                // else it is a true or false
                                enableCharting.Add(bool.Parse(tmpStr));
                            }
                            else
                            {
                                enableCharting.Add(false);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < NoOfElements; i++)
                        {
                            enableCharting.Add(false);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceMessage.Write(ToString(), "EnableChartingAsString " + ex.Message, TraceMessageType.ERROR);
                }
            }
            get
            {
                string list = "";
                if (enableCharting.Count > 0)
                {
                    for (int i = 0; i < enableCharting.Count - 1; i++)
                        list += (((bool)enableCharting[i] == true) ? ("T") : ("F")) + ",";
                    list += (((bool)enableCharting[enableCharting.Count - 1] == true) ? ("T") : ("F"));
                }
                return list;
            }
        }

        /// <summary>
        /// If you set true, then all elements charting in the parameter will be set to true
        /// </summary>
        bool bCharting;
        [Browsable(false)]
        [XmlIgnore]
        public bool bEnableCharting
        {
            get { return bCharting; }
            set
            {
                // Rebuilds the charting list with every entry set to value: one entry per element,
                // or a single entry when NoOfElements is below 1. The getter returns this last
                // assigned flag rather than a summary of the list, so later per-element edits do
                // not change it.
                enableCharting.Clear();
                if (NoOfElements < 1)
                    enableCharting.Add(value);
                else
                {
                    for (int i = 0; i < NoOfElements; i++)
                        enableCharting.Add(value);
                }
                bCharting = value;
            }
        }

        bool bDataLogging;
        /// <summary>
        /// If we set true, then all elements dataLogging in the parameter will be set to true
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public bool bEnableDataLogging
        {
            get { return bDataLogging; }
            set
            {
                // Same rebuild as bEnableCharting, applied to the data logging list; the getter
                // likewise returns only the last assigned flag.
                enableDataLogging.Clear();
                if (NoOfElements < 1)
                    enableDataLogging.Add(value);
                else
                {
                    for (int i = 0; i < NoOfElements; i++)
                        enableDataLogging.Add(value);
                }
                bDataLogging = value;
            }
        }

        /// <summary>
        /// Use Run Time Limits
        /// </summary>
        [DefaultValue(true)]
        [Browsable(true)]
        [ReadOnly(true)]
        public bool UseRunTimeLimits
        {
            get { return bUseRunTimeLimits; }
            set { bUseRunTimeLimits = value; }
        }
        /// <summary>
        /// Parameter description
        /// </summary>
        [DefaultValue("")]
        public string Description
        {
            get { return paramDesc; }
            set { paramDesc = value; }
        }
        /// <summary>
        /// Constraints for parameter
        /// </summary>
        [Browsable(false)]
        [DefaultValue("")]
        public string Constraints
        {
            get { return paramConstraint; }
            set { paramConstraint = value; }
        }

        /// <summary>
        /// Display hint for UI appearance
        /// </summary>
        [Browsable(false)]
        [DefaultValue(0)]
        public int DisplayHint
        {
            get { return paramDispHint; }
            set { paramDispHint = value; }
        }

        /// <summary>
        /// The record id for that parameter. For debugging only
        /// </summary>
        [Browsable(false)]
        [DefaultValue(-1)]
        public long ParamRID
        {
            get { return (int)paramRID; }
            set { paramRID = value; }
        }

        /// <summary>
        /// array of array parameters ids for fast saving
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public ArrayList ArrayParameterRIDs
        {
            get { return arrayParameterRIDs; }
            set { arrayParameterRIDs = value; }
        }

        /// <summary>
        /// Comma separated list of the array parameter record ids
        /// </summary>
        [Browsable(false)]
        [DefaultValue("-1")]
        public string ArrayParameterRIDsAsString
        {
            set
            {
                try
                {
                    // With exactly NoOfElements parts, each non-blank part is parsed with
                    // int.Parse and blanks become -1, so "12,,14" gives [12, -1, 14]. Any other
                    // part count gives NoOfElements entries of -1. A part rejected by int.Parse is
                    // traced and leaves only the ids parsed before it.
                    string[] arrParameterRIDsList = value.Split(',');
                    arrayParameterRIDs.Clear();
                    if (arrParameterRIDsList.Length == NoOfElements)
                    {
                        foreach (string s in arrParameterRIDsList)
                        {
                            if (s.Trim() != "")
                            {
                                arrayParameterRIDs.Add(int.Parse(s));

                            }
                            else
                            {
                                arrayParameterRIDs.Add(-1);
                            }
                        }
                    }
                    else
                    {
                        for (int i = 0; i < NoOfElements; i++)
                        {
                            arrayParameterRIDs.Add(-1);
                        }
                    }
                }
                catch (Exception ex)
                {
                    TraceMessage.Write(ToString(), "EnableChartingAsString " + ex.Message, TraceMessageType.ERROR);
                }
            }
            get
            {
                // Joins the ids with commas, for example "12,-1,14"; an empty list gives "".
                string list = "";
                if (arrayParameterRIDs.Count > 0)
                {
                    // Don't need to remove leading negative sign, if present
                    for (int i = 0; i < arrayParameterRIDs.Count - 1; i++)
                        list += arrayParameterRIDs[i] + ",";
                    list += arrayParameterRIDs[arrayParameterRIDs.Count - 1];
                }
                return list;
            }
        }

        /// <summary>
        /// Used for result manager purposes only
        /// </summary>
        [Browsable(false)]
        [DefaultValue(true)]
        public bool Selected
        {
            get { return selected; }
            set { selected = value; }
        }

        /// <summary>
        /// is ParamType equals DriverInterface.PARAMTYPE_INPUT
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool IsInput
        {
            get
            {
                if (Type == IOType.INPUT)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// is ParamType equals DriverInterface.PARAMTYPE_OUTPUT
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool IsOutput
        {
            get
            {
                if (Type == IOType.OUTPUT)
                    return true;
                return false;
            }
        }

        /// <summary>
        /// name of the global variable associated with the input parameter (set: used for input parameters)
		/// displayed in the qsprui as GV Get
        /// </summary>    
        [DefaultValue("")]
        [DisplayName("GV Get")]
		public string GlobalVariableName 
        {
            get { return this.globalVariableName; }
            set { this.globalVariableName = value; }
        }

        /// <summary>
        /// name of the global variable associated with the input parameter (lowerlimit: used for input parameters)
        /// </summary>
        [DefaultValue("")]
        [Browsable(false)]
        public string GlobalVariableForLL
        {
            get { return this.globalVariableForLL; }
            set { this.globalVariableForLL = value; }
        }

        /// <summary>
        /// name of the global variable associated with the input parameter (upperlimit: used for input parameters)
        /// </summary>
        [DefaultValue("")]
        [Browsable(false)]
        public string GlobalVariableForUL
        {
            get { return this.globalVariableForUL; }
            set { this.globalVariableForUL = value; }
        }

        /// <summary>
        /// name of the global variable to set with the output parameter value (set: used for output parameters)
        /// </summary>
        [DefaultValue("")]
        [DisplayName("GV Set")]
        public string GlobalVariableNameOther
        {
            get { return this.globalVariableNameOther; }
            set { this.globalVariableNameOther = value; }
        }

        /// <summary>
        /// converting all hexadecimal LL or UL values 
        /// </summary>
        /// <param name="limits">string array which contains LL,value,UL as 3 elements</param>
        private void ConvertHexToInt(string[] limits)
        {
            // Rewrites entries in place. A "0x" prefix, in either case, is parsed as hex, so
            // "0x1A" becomes "26" and a bare "0x" becomes "0"; other entries are left alone.
            // Digits that int.Parse rejects throw to the caller.
            for (int i = 0; i < limits.Length; i++)
            {
                bool bHexValue = limits[i].ToUpper().StartsWith("0X");
                if (bHexValue)
                {
                    string numPart = limits[i].Remove(0, 2);
                    if (numPart.Length > 0)
                    {
                        limits[i] = int.Parse(numPart, System.Globalization.NumberStyles.HexNumber).ToString();
                    }
                    else
                    {
                        limits[i] = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Make sure that the parameter value is in the High/Low Limits. If this parameter is an array, all elements should be within the high/low limits
        /// </summary>
        [Browsable(false)]
        public bool ParameterValueInLimits
        {
            get
            {
                // Returns true when both limit strings are blank. Otherwise each element up to
                // NoOfElements is checked against the entries at the same position in the comma
                // lists, and the first element out of limits returns false. Example: LL "0,0", UL
                // "10,10", Value "5,12" as Double; element 0 passes, element 1 fails 12 <= 10, so
                // the result is false. Exceptions are swallowed and leave the result as it stood.
                bool isInLimits = true;
                try
                {
                    if ((UpperLimit.Trim() != "") || (LowerLimit.Trim() != ""))
                    {
                        string[] LLVec = LowerLimit.Split(',');
                        string[] ValueVec = Value.Split(',');
                        string[] ULVec = UpperLimit.Split(',');
                        // Only DataType.Int limits have their "0x" entries turned into decimal
                        // text before comparison.
                        if (DataType == DataType.Int)
                        {
                            ConvertHexToInt(LLVec);
                            ConvertHexToInt(ULVec);
                        }

                        for (int i = 0; i < NoOfElements; i++)
                        {
                            try
                            {
                                string LL = "";
                                string value = "";
                                string UL = "";
                                try
                                {
                                    // A list shorter than NoOfElements throws here, and the empty
                                    // string is kept, which disables that side of the check for
                                    // this element.
                                    LL = LLVec[i];
                                }
                                catch { }
                                try
                                {
                                    value = ValueVec[i];
                                }
                                catch { }
                                try
                                {
                                    UL = ULVec[i];
                                }
                                catch { }

                                // String and Char compare as text, Boolean needs an exact match,
                                // and every other type compares as numbers.
                                if ((DataType == DataType.String) || (DataType == DataType.Char))
                                    isInLimits = CheckInLimitsForString(LL, value, UL);
                                else if (DataType == DataType.Boolean)
                                    isInLimits = CheckInLimitsForBool(LL, value, UL);
                                else
                                    isInLimits = CheckInLimits(LL, value, UL);
                                if (!isInLimits) return false;
                            }
                            catch { }
                        }
                    }
                }
                catch { }
                return isInLimits;
            }
        }

        /// <summary>
        /// This function checks whether the values are bound in within the High/Low limits
        /// </summary>
        /// <param name="strLL">Low Limit</param>
        /// <param name="strValue">Actual Value</param>
        /// <param name="strUL">UpperLimit</param>
        /// <returns></returns>
        private bool CheckInLimitsForBool(string strLL, string strValue, string strUL)
        {
            // A limit that parses as a bool is a required value, not a bound: LL "True" with value
            // "False" fails. Value text rejected by TryParse is treated as false, and an
            // unparsable limit is ignored.
            bool LL, value, UL;
            bool LLVal = bool.TryParse(strLL, out LL);
            bool valueVal = bool.TryParse(strValue, out value);
            bool ULVal = bool.TryParse(strUL, out UL);

            if (LLVal)
            {
                if (value != LL) return false;
            }
            if (ULVal)
            {
                if (value != UL) return false;
            }
            return true;
        }

        private bool CheckInLimitsForString(string LL, string value, string UL)
        {
            // Uses the culture-sensitive string.Compare and skips an empty limit. LL "b" with
            // value "a" fails, since "b" sorts after "a".
            if (LL != string.Empty)
                if (string.Compare(LL, value) > 0) return false;
            if (UL != string.Empty)
                if (string.Compare(UL, value) < 0) return false;

            return true;
        }

        /// <summary>
        /// This function checks whether the values are bound in within the High/Low limits
        /// </summary>
        /// <param name="strLL">Low Limit</param>
        /// <param name="strValue">Actual Value</param>
        /// <param name="strUL">UpperLimit</param>
        /// <returns></returns>
        private bool CheckInLimits(string strLL, string strValue, string strUL)
        {
            try
            {
                // Each side is parsed as a double. A limit that fails to parse is ignored, while a
                // value that fails becomes 0, so LL "-1" with value "abc" passes and LL "1" with
                // value "abc" fails. When DisplayHint is exactly 8, unparsable text is first
                // looked up as an enum name in Constraints. Both bounds are inclusive.
                double LL;
                bool LLVal = double.TryParse(strLL, out LL);
                double value;
                bool valueVal = double.TryParse(strValue, out value);
                double UL;
                bool ULVal = double.TryParse(strUL, out UL);
                
                // Account for parameters that are enums
                if (DisplayHint == 8)
                {
                    // Some parameters go directly through this without going through front-end SPILL/standard productions
                    // This is a fail safe catch

                    if (!valueVal)
                    {
                        valueVal = QsprUtility.GetParamEnumValueAsDouble(strValue, Constraints, out value);
                    }

                    if (!LLVal)
                    {
                        LLVal = QsprUtility.GetParamEnumValueAsDouble(strLL, Constraints, out LL);
                    }

                    if (!ULVal)
                    {
                        ULVal = QsprUtility.GetParamEnumValueAsDouble(strUL, Constraints, out UL);
                    }
                }

                if (LLVal && ULVal)
                {
                    if (!((value >= LL) && (value <= UL)))
                    {
                        return false;
                    }
                }
                else if (LLVal)
                {
                    if (!(value >= LL))
                    {
                        return false;
                    }
                }
                else if (ULVal)
                {
                    if (!(value <= UL))
                    {
                        return false;
                    }
                }
            }
            catch { }

            return true;
        }

        #endregion

        #region Constructors
        /// <summary>
        /// Restores only Name and Value. Every other field keeps its initializer, such as empty
        /// per-element lists and ParamRID -1, and the Type entry written by GetObjectData is not
        /// read back.
        /// </summary>
        protected ParameterCls(SerializationInfo info, StreamingContext context)
        {
            paramName = info.GetString("Name");
            paramValue = info.GetString("Value");
        }

        #endregion

        #region ISerializable Members

        /// <summary>
        /// Implementation of Iserializable
        /// </summary>
        /// <param name="info">SerializationInfo object</param>
        /// <param name="context">StreamingContext object</param>
        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Values are taken from the fields, not the properties, so SavingTree placeholders
            // never reach the serialized data.
            info.AddValue("Name", paramName);
            info.AddValue("Value", paramValue);
            info.AddValue("Type", paramType);
        }

        /// <summary>
        /// Changes the parameter value depending of the enum present in the processDictionary if a special displayMode is applied.
        /// </summary>
        /// <param name="newParamValue">Input parameter value.</param>
        /// <returns>Output parameter value.</returns>
        internal string GetStringValue(string newParamValue)
        {
            // Normalizes Boolean text for bool parsing. Hint 8192 maps "on" or "1" to "True" and
            // "off" or "0" to "False", and hint 4096 does the same with "yes" and "no". The word
            // matches ignore case. Hint 12288 maps only "1" and "0". Other text, other hints and
            // non-Boolean types return the input unchanged, and null returns null.
            if (newParamValue == null)
                return newParamValue;

            string checkValue = newParamValue;
            if (DataType == DataType.Boolean)
            {
                switch (DisplayHint)
                {
                    // ON/OFF strings
                    case 8192:
                        {
                            // Convert to "True"/"False"
                            if ((newParamValue.ToLower() == "on") || (newParamValue == "1"))
                            {
                                checkValue = "True";
                            }
                            else if ((newParamValue.ToLower() == "off") || (newParamValue == "0"))
                            {
                                checkValue = "False";
                            }
                        }
                        break;

                    // Boolean string values
                    case 12288:
                        {
                            if (newParamValue == "1")
                            {
                                checkValue = "True";
                            }
                            else if (newParamValue == "0")
                            {
                                checkValue = "False";
                            }
                        }
                        break;
                    
                    // YES/NO strings
                    case 4096:
                        if ((newParamValue.ToLower() == "yes") || (newParamValue == "1"))
                        {
                            checkValue = "True";
                        }
                        else if ((newParamValue.ToLower() == "no") || (newParamValue == "0"))
                        {
                            checkValue = "False";
                        }
                        break;
                    default:
                        break;
                }
            }

            return checkValue;
        }

        internal string GetDisplayString(string gvValue)
        {
            // Works in the reverse direction for Boolean parameters. Hint 4096 gives "Yes" for
            // "true", "1" or "yes", and "No" for anything else. Hint 12288 gives True or False,
            // and hint 8192 gives On or Off, the same way. gvValue must not be null under these
            // hints, since ToLower is called on it; other types and hints return it unchanged.
            string checkValue = gvValue;
            if (DataType == DataType.Boolean)
            {
                switch (DisplayHint)
                {
                    case 4096:
                        {
                            // Convert to "Yes"/"No"
                            if ((gvValue.ToLower() == "true") || (gvValue == "1") || (gvValue.ToLower() == "yes"))
                            {
                                checkValue = "Yes";
                            }
                            else
                            {
                                checkValue = "No";
                            }
                        }
                        break;
                    // Boolean string values
                    case 12288:
                        {
                            if ((gvValue.ToLower() == "true") || (gvValue == "1"))
                            {
                                checkValue = "True";
                            }
                            else
                            {
                                checkValue = "False";
                            }
                        }
                        break;
                    case 8192:
                        {
                            if ((gvValue.ToLower() == "true") || (gvValue == "1") ||
                                (gvValue.ToLower() == "on"))
                            {
                                checkValue = "On";
                            }
                            else
                            {
                                checkValue = "Off";
                            }
                        }
                        break;
                    default:
                        break;
                } 
            }
            
            return checkValue;
        }
        #endregion
    }
}
