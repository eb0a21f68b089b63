/*
 * Holds an ordered list of ParameterCls test parameters and converts them to and from several
 * forms. The forms are two-dimensional object arrays (a column-per-parameter layout read by the
 * object constructor and UpdateParameters and written by GetParameterObjectInputFormat, plus a
 * row-per-parameter layout built by GetParameterObject), QTMInterface ParamValue lists, and global
 * variables reached through a RootTest's scheduler. Most lookups and setters scan for the first
 * parameter whose Name matches exactly, report success as a bool and swallow exceptions;
 * GetParameter instead matches ignoring case. Array values live in comma-separated strings that
 * GetUpdatedValues edits element by element, and DataTable values are edited cell by cell.
 * ClearOnAdd is the one flag shared across calls: once set, the next Add empties the list before
 * adding.
 */
using System;
using System.Data;
using System.Collections;
using System.ComponentModel;
using RALNOZA.QsprTestObjects.Tests.Base;
using System.Collections.Generic;
using RALNOZA.QsprShared.Trace;
using System.Windows.Forms;
using RALNOZA.QTMInterface;
using RALNOZA.GlobalVariableManager;

namespace RALNOZA.QsprTestObjects.Parameters
{
    /// <summary>
    /// Strongly typed wrapper over CollectionBase whose items are ParameterCls. Implementing
    /// ICustomTypeDescriptor lets TypeDescriptor-based consumers see each stored parameter as a
    /// property of the collection, through GetProperties below, instead of the collection's own CLR
    /// properties.
    /// </summary>
    [Serializable]
    [TypeConverter(typeof(ParamCollectionConverter))]
    public class ParameterCollection
        : CollectionBase, ICustomTypeDescriptor
    {
        #region Properties

        // Special separator used to create arrays as strings
        public const char ARRAY_SEPARATOR = ',';
        public const char ARRAY_SEPARATOR_FOR_STRING = '^';
        /// <summary>
        /// Element index meanings of a condition on an array parameter: none chosen, any element,
        /// all elements (the values of BaseCondition.NO/ANY/ALL_PARAM_INDEX).
        /// </summary>
        public const int PARAMETER_MEANING_NONE = TestConditions.BaseCondition.NO_PARAM_INDEX;
        public const int PARAMETER_MEANING_ANY = TestConditions.BaseCondition.ANY_PARAM_INDEX;
        public const int PARAMETER_MEANING_ALL = TestConditions.BaseCondition.ALL_PARAM_INDEX;
        /// <summary>
        /// Consulted and reset only inside Add. Copy sets it, so after Copy the first Add through
        /// this collection empties the list before inserting its item.
        /// </summary>
        private bool clearOnAdd = false;
        internal bool ClearOnAdd
        {
            get { return clearOnAdd; }
            set { clearOnAdd = value; }
        }
        #endregion

        /// <summary>
        /// Builds a new collection holding ParameterCls.Clone of each element, in the same order.
        /// Any exception is traced and null is returned, so callers must handle a null result.
        /// </summary>
        public ParameterCollection Clone()
        {
            try
            {
                // A fresh collection starts with ClearOnAdd false, so each Add below simply
                // appends.
                ParameterCollection p = new ParameterCollection();
                foreach (ParameterCls paramNew in this)
                {
                    ParameterCls n = paramNew.Clone();
                    p.Add(n);
                    n = null;
                }
                return p;
            }
            catch (Exception excep)
            {
                TraceMessage.Write(this.ToString(), "Clone " + excep.Message);
            }
            return null;
        }


        /// <summary>
        /// For every parameter in paramColl, each parameter here with exactly the same Name
        /// (case-sensitive) takes its data through ParameterCls.Copy. Names found on only one side
        /// are left alone, and nothing is added or removed. ClearOnAdd is set and never reset in
        /// this method, so it stays true for the next Add.
        /// </summary>
        public void Copy(ParameterCollection paramColl)
        {
            try
            {
                ClearOnAdd = true;
                foreach (ParameterCls copiedParam in paramColl)
                {
                    foreach (ParameterCls param in this)
                    {
                        if (param.Name == copiedParam.Name) param.Copy(copiedParam);
                    }
                }              
            }
            catch (Exception excep)
            {
                TraceMessage.Write(this.ToString(), "Clone " + excep.Message);
            }
        }

        /// <summary>
        /// Returns a new collection of clones ordered by Name using ArrayList.Sort's default string
        /// comparison. The receiver itself is not reordered. Returns null after tracing if anything
        /// throws.
        /// </summary>
        public ParameterCollection Sort()
        {
            try
            {
                ParameterCollection p = new ParameterCollection();
                ArrayList names = new ArrayList();

                foreach (ParameterCls param in this)
                {
                    names.Add(param.Name);
                }

                names.Sort();

                foreach (string name in names)
                {
                    // GetParameter matches ignoring case and returns the first hit. If two
                    // parameters share a name, or names differ only in case, the first one is
                    // cloned once for each of them. For example, "a" and "A" both produce copies
                    // of whichever comes first in the list.
                    p.Add( GetParameter(name).Clone());
                }

                return p;
            }
            catch (Exception excep)
            {
                TraceMessage.Write(this.ToString(), "Clone " + excep.Message);
            }
            return null;
        }

        /// <summary>
        /// Returns clones of only the parameters whose Selected flag is true, keeping their
        /// relative order. An empty collection or no selected items gives an empty collection. An
        /// exception gives null without any trace.
        /// </summary>
        public ParameterCollection SelectedParameters()
        {
            try
            {
                ParameterCollection p = new ParameterCollection();

                foreach (ParameterCls param in this)
                {
                    if (param.Selected)
                    {
                        ParameterCls newParam = param.Clone();
                        p.Add(newParam);
                    }
                }

                return p;
            }
            catch
            {
            }
            return null;
        }

        #region Properties
        public ParameterCollection()
        {
        }


        /// <summary>
        /// Reads a column-per-parameter object[,] where column i is one parameter and rows 0 to 11
        /// are required. Row 0 holds the name, 1 the type name, 2 the element count, 3 the value, 4
        /// the IO type, 5 the UL, 6 the LL, 7 the unit, 8 the description, 9 the constraints, 10
        /// the display hint and 11 use run-time limits. Row 12 (Selected) and rows 13 to 18 are
        /// optional. This is the layout GetParameterObjectInputFormat writes.
        /// </summary>
        public ParameterCollection(object obj)
        {
            try
            {
                // A non-array argument fails this cast; the catch below traces it and the
                // collection stays empty.
                object[,] param = (object[,])obj;

                for (int i = 0; i < param.GetLength(1); i++)
                {
                    // Type names are matched ignoring case and unknown names fall back to STRING.
                    // Any IO text other than exactly "Output" becomes Input.
                    DataType type = StringToDataType((string)param[1, i]);
                    IOType ioType = StringToIOType((string)param[4, i]);

                    bool isNullable = false;
                    string parentName = "";
                    string realName = string.Empty;

                    // An element count of -1 marks a dynamic array. When row 15 exists, it
                    // overrides this guess with an explicit flag.
                    bool isArray = -1 == (int)param[2, i];
                    bool isEditableInPlan = false;
                    bool canEditResultValue = false;
                    // Rows 14 to 18 are only read when row 13 exists. A 14-row array therefore
                    // keeps the defaults for everything after IsNullable.
                    if (param.GetLength(0) > 13)
                    {
                        isNullable = (bool)param[13, i];
                        if (param.GetLength(0) > 14)
                        {
                            parentName = (string)param[14, i];
                        }
                        if (param.GetLength(0) > 15)
                        {
                            isArray = (bool)param[15, i];
                        }
                        if (param.GetLength(0) > 16)
                        {
                            isEditableInPlan = (bool)param[16, i];
                        }
                        if (param.GetLength(0) > 17)
                        {
                            canEditResultValue = (bool)param[17, i];
                        }
                        if (param.GetLength(0) > 18)
                        {
                            realName = (string)param[18, i];
                        }
                    }

                    // Row 2 is cast straight to int, so a boxed value of another numeric type
                    // throws here and ends the loop through the outer catch.
                    ParameterCls newParam = new ParameterCls(
                        param[0, i].ToString(), //Name
                        type,       // Type
                        (int)param[2, i],  // Num of elements
                        param[3, i].ToString(),  //Value
                        ioType,     //IO
                        param[5, i].ToString(),  //UL
                        param[6, i].ToString(),  //LL
                        param[7, i].ToString(),  //Unit
                        param[8, i].ToString(),  //Description
                        param[9,i].ToString(),   //Constraints
                        (int)param[10,i], // Display Hint
                        (bool)param[11,i], //use run-time limits
                        isNullable, // nullable
                        parentName, // parent name
                        isArray, // is Array?
                        realName);

                    // For a DataTable parameter, row 3 holds the table itself. The constructor
                    // above only received its ToString text, so the real table is attached here.
                    if (newParam.IsParamDataTable())
                    {
                        newParam.DataTableValue = (DataTable)param[3, i];
                    }

                    // Selected is changed only when row 12 exists and is false. Otherwise it keeps
                    // whatever default ParameterCls gives it.
                    if ((param.GetLength(0) > 12) && (!(bool)param[12, i]))
                        newParam.Selected = false;

                    newParam.IsDynamicArray = isArray;
                    // Snapshot taken after construction, so OriginalValue matches the Value as the
                    // constructor stored it.
                    newParam.OriginalValue = newParam.Value;

                    newParam.IsEditableInTestPlan = isEditableInPlan;
                    newParam.CanEditResultValue = canEditResultValue;
                    Add(newParam);
                    newParam = null;
                }
            }
            catch(Exception excep)
            {
                // Parameters added before the failing column stay in the collection; later columns
                // are skipped.
                TraceMessage.Write(this.ToString(),"ParameterCollection "+excep.Message);
            }
        }

        /// <summary>
        /// Filled through AddRange and so through Add. A null or empty array leaves the collection
        /// empty.
        /// </summary>
        internal ParameterCollection(ParameterCls[] initialValue)
        {
            //Create the base collection filled with the given array
            AddRange(initialValue);
        }

        // Property that returns or sets a parameter at a particular
        // index that is passed to the indexer.
        public ParameterCls this[int index]
        {
            // The setter writes through CollectionBase directly, so ClearOnAdd is not consulted
            // here.
            get { return (ParameterCls)List[index]; }
            set { List[index] = value; }
        }

        /// <summary>
        /// Maps each TestParameter onto a default ParameterCls, copying only the listed fields.
        /// GVGet becomes the global variable to read and GVSet the one to write. Items are added
        /// with List.Add, bypassing Add and its ClearOnAdd check.
        /// </summary>
        public ParameterCollection(List<TestParameter> data)
        {
            this.List.Clear();
            foreach (var p in data)
            {
                ParameterCls param = new ParameterCls();
                param.GlobalVariableName = p.GVGet;
                param.GlobalVariableNameOther = p.GVSet;
                param.Name = p.Name;
                param.Description = p.Description;
                param.Unit = p.Unit;
                param.Value = p.Value;
                // Only IsOutput is consulted, so every non-output TestParameter becomes an Input.
                if (p.IsOutput) param.Type = IOType.Output;
                else param.Type = IOType.Input;
                param.NoOfElements = p.NoOfElements;
                param.UpperLimit = p.UL;
                param.LowerLimit = p.LL;
                // OriginalValue starts equal to the incoming Value, giving a baseline that later
                // edits can be compared with.
                param.OriginalValue = p.Value;
                this.List.Add(param);
            }
        }

        #endregion

        #region Public functions

        // Returns true if the ouput parameters are within limits..
        public bool OutputParametersInLimits
        {
            // True only if no output parameter reports ParameterValueInLimits as false. Inputs are
            // ignored, an empty collection gives true, and an exception also gives true.
            get
            {
                try
                {
                    foreach (ParameterCls paramCls in List)
                    {
                        if ((paramCls.IsOutput) && !paramCls.ParameterValueInLimits)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                catch
                {
                }
                return true;
            }
        }


        // Returns a description of the output parameter that is out of its limits..
        public string GetFailedOnLimitsParamString()
        {
            // Returns an empty string when every output is within limits. Otherwise it returns
            // text such as " [ (P1) LL:0|UL:5|Actual:7 ]" for the failing output.
            string strFailed = string.Empty;
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if ((paramCls.IsOutput) && !paramCls.ParameterValueInLimits)
                    {
                       // Plain assignment, not concatenation, so with several failing outputs only
                       // the last one in list order is described.
                       strFailed = " [ ("+ paramCls.Name+") LL:" 
                           + paramCls.LowerLimit.ToString() 
                           + "|UL:" + paramCls.UpperLimit.ToString()
                           +"|Actual:" + paramCls.Value.ToString()
                           + " ]";
                    }
                }         
            }
            catch{}

            return strFailed;
        }

        /// <summary>
        /// Before a run, inputs pull their Value from the global variable named by
        /// GlobalVariableName and then push that Value to GlobalVariableNameOther. Outputs instead
        /// pull their limits from GlobalVariableForLL and GlobalVariableForUL. Each parameter has
        /// its own try, so a failure on one, such as a null name, skips only that parameter.
        /// </summary>
        public void UpdateFromGlobalVariables(RootTest Root)
        {
            string strTempVal;
            try
            {
                string LLResult;
                string ULResult;
                foreach (ParameterCls param in List)
                {
                  try
                  {
                      if (param.IsInput)
                      {
                          // Blank or whitespace-only names are skipped. A lookup that returns
                          // false leaves the current Value.
                          if ((param.GlobalVariableName.Trim().Length != 0) && (Root.Scheduler.Env.GlobalVariable.GetGlobalVariable(param.GlobalVariableName.Trim(), out strTempVal)))
                          {
                              if (param.IsValueValid(strTempVal))
                              {
                                  // The raw global variable text is stored in display form, and
                                  // only when IsValueValid accepts it.
                                  param.Value = param.GetDisplayString(strTempVal);
                              }
                          }

                          // Runs after the read above, so the variable receives the freshly read
                          // value, or the old Value if the read was skipped or rejected.
                          if (param.GlobalVariableNameOther.Trim().Length != 0)
                          {
                              Root.Scheduler.Env.GlobalVariable.SetGlobalVariable(param.GlobalVariableNameOther.Trim(), param.Value);
                          }
                      }
                      else
                      {
                          if ((param.GlobalVariableForLL.Trim().Length != 0) && (Root.Scheduler.Env.GlobalVariable.GetGlobalVariable(param.GlobalVariableForLL.Trim(), out LLResult)))
                          {
                              // An empty string is accepted even if IsValueValid rejects it, so a
                              // blank global variable clears the limit.
                              if (param.IsValueValid(LLResult) || (LLResult == string.Empty))
                              {
                                  param.LowerLimit = LLResult; ;
                              }
                          }

                          if ((param.GlobalVariableForUL.Trim().Length != 0) && (Root.Scheduler.Env.GlobalVariable.GetGlobalVariable(param.GlobalVariableForUL.Trim(), out ULResult)))
                          {
                              if (param.IsValueValid(ULResult) || (ULResult == string.Empty))
                              {
                                  param.UpperLimit = ULResult;
                              }
                          }
                      }

                  }
                  catch{}
                }

            }
            catch
            {
            }
            
        }

        /// <summary>
        /// After a run, each output's Value is refreshed from GlobalVariableName and then copied to
        /// GlobalVariableNameOther. Input parameters are not touched here.
        /// </summary>
        public void UpdateToGlobalVariables(RootTest root)
        {
            try
            {
                string strTempVal;
                foreach (ParameterCls param in List)
                {
                    try
                    {
                        if (param.IsOutput)
                        {
                            if ((param.GlobalVariableName.Trim().Length != 0) && (root.Scheduler.Env.GlobalVariable.GetGlobalVariable(param.GlobalVariableName.Trim(), out strTempVal)))
                            {
                                if (param.IsValueValid(strTempVal))
                                {
                                    // The text is stored exactly as read. Unlike the input path in
                                    // UpdateFromGlobalVariables, no GetDisplayString conversion is
                                    // applied.
                                    param.Value = strTempVal; ;
                                }
                            }

                            if (param.GlobalVariableNameOther.Trim().Length != 0)
                            {
                                root.Scheduler.Env.GlobalVariable.SetGlobalVariable(param.GlobalVariableNameOther.Trim(), param.Value);
                            }
                        }
                    }
                    catch 
                    {}
                }
            }
            catch
            {
            }
        }


        #endregion

        #region updation helper functions

        /// <summary>
        /// Maps a type name, ignoring case, to DataType. "NULLABLE`1" is the upper-cased form of
        /// the Type.Name .NET gives Nullable&lt;T&gt;. An unmatched name, or a null that throws and
        /// is traced, both yield STRING.
        /// </summary>
        private DataType StringToDataType(string type)
        {
            try
            {
                switch (type.ToUpper())
                {
                    case "INT": return DataType.INT;
                    case "HEX": return DataType.HEX;
                    case "STRING": return DataType.STRING;
                    case "DOUBLE": return DataType.DOUBLE;
                    case "BYTE": return DataType.BYTE;
                    case "BOOLEAN": return DataType.BOOLEAN;
                    case "UINT32": return DataType.UINT32;
                    case "UINT16": return DataType.UINT16;
                    case "UINT64": return DataType.UINT64;
                    case "INT16": return DataType.INT16;
                    case "INT64": return DataType.INT64;
                    case "CHAR": return DataType.CHAR;
                    case "DECIMAL": return DataType.DECIMAL;
                    case "SBYTE": return DataType.SBYTE;
                    case "SINGLE": return DataType.SINGLE;
                    case "DATATABLE": return DataType.DATATABLE;
                    case "NULLABLE`1": return DataType.NULLABLE;
                }    
            }
            catch(Exception excep)
            {
                TraceMessage.Write(this.ToString(),"StringToType "+excep.Message);
            }

            return  DataType.STRING;
        }

        /// <summary>
        /// Case-sensitive: only "Output" gives Output, and "output", null and anything else give
        /// Input.
        /// </summary>
        private IOType StringToIOType(string ioType)
        {
            try
            {
                switch (ioType)
                {
                    case "Output": return IOType.Output;
                }    
            }
            catch
            {
            }

            return IOType.Input;
        }    

        #endregion

        #region updateparams + helper functions

        //this only turns log off only if setting to log off - for toggling logging
 
        public bool DataLogging(string paramName, bool bEnableLogging)
        {
            // Finds parameters by exact Name and sets every element's logging flag. It returns
            // true as soon as it changes one, and false if the name is missing or the state is
            // already as requested. Enabling skips a parameter already fully Checked. Disabling
            // acts on any state other than Unchecked, so both Checked and Indeterminate become all
            // false.
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == paramName)
                    {
                        if (bEnableLogging == true)
                        {
                            if (paramCls.chkEnableDataLogging == CheckState.Checked)
                            {
                                // Continue rather than return, so another parameter with the same
                                // name can still be enabled.
                                continue;
                            }
                            else
                            {
                                paramCls.EnableDataLogging.Clear();
                                // The list is rebuilt with one entry per element. With
                                // NoOfElements 0 it ends empty, yet the call still returns true.
                                for (int i = 0; i < paramCls.NoOfElements; i++)
                                {
                                    paramCls.EnableDataLogging.Add(true);
                                }
                                return true;
                            }
                        }
                        else
                        {
                            if (paramCls.chkEnableDataLogging != CheckState.Unchecked)
                            {
                                paramCls.EnableDataLogging.Clear();
                                for (int i = 0; i < paramCls.NoOfElements; i++)
                                {
                                    paramCls.EnableDataLogging.Add(false);
                                }
                                return true;
                            }
                        }
                    }
                }       		
            }
            catch(Exception excep)
            {
                TraceMessage.Write(this.ToString(), "DataLogging " + excep.Message);
            }

            return false;
        }

        // Function to update a Datatable variable
        private DataTable GetUpdateDataTableValue( DataTable dt, string newValue, string array2DIndex )
        {
            // array2DIndex is "row,column", zero-based. If the table is too small, it is grown
            // first. For example, "2,3" on an empty table adds columns Col0 to Col3 and three rows
            // before the cell is written. A parse failure, an index without a comma or a column
            // that can't take the string is traced, and the same table is returned. Any growth
            // done before the failure is kept.
            try
            {
                string[] index2D = array2DIndex.Split(',');
                int rowIndex = Int32.Parse( index2D[0] );
                int columnIndex = Int32.Parse( index2D[1] );

                // Create extra rows and columns to set the required index
                while ( dt.Columns.Count - 1 < columnIndex )
                    dt.Columns.Add( "Col" + dt.Columns.Count.ToString() );

                // Each added column is named "Col" plus the column count at that moment, so a
                // table that already has two columns gains "Col2" next.
                while ( dt.Rows.Count - 1 < rowIndex )
                    dt.Rows.Add( dt.NewRow() );

                // The cell is written inside BeginEdit and EndEdit on the same row, so the edit is
                // committed as one change.
                dt.Rows[ rowIndex ].BeginEdit();
                DataRow theRow = dt.Rows[ rowIndex ];
                theRow[ columnIndex ] = newValue;
                dt.Rows[ rowIndex ].EndEdit();

                return dt;
            }
            catch ( Exception excep )
            {
                TraceMessage.Write( this.ToString(), "GetUpdateDataTableValue " + excep.Message );
                return dt;
            }
        }

        /// <summary>
        /// Index -1 fills all NoOfElts elements with newValue, so with 3 elements "5" becomes
        /// "5,5,5". Index -2 replaces the whole string as given. Index 0 to NoOfElts-1 replaces one
        /// element of oldValue, whose missing elements are taken as blank, so "" with 3 elements
        /// and index 1 gives ",5,". Any other index leaves oldValue as it is.
        /// </summary>
        private string GetUpdatedValues(string oldValue, int NoOfElts, string newValue,int index)
        {
            // Starts from oldValue, so any exception, such as a null oldValue, returns the old
            // string unchanged after tracing.
            string newString = oldValue;
            try
            {
                if (index == -1)
                {
                    newString = "";
                    // With NoOfElts 0 or 1 the loop does nothing, so the result is just newValue.
                    for (int i = 0; i < NoOfElts - 1; i++)
                    {
                        newString = newString + newValue + ARRAY_SEPARATOR;
                    }
                    newString = newString + newValue;

                }
                else if (index == -2)
                {
                    newString = newValue;
                }

                // Only non-negative indices reach this branch, so the -1 and -2 results built
                // above are never overwritten.
                if (index > -1 && index < NoOfElts)
                {
                    string[] arr = oldValue.Split(ARRAY_SEPARATOR);
                    // Short strings are padded with null entries, which concatenate as empty text.
                    // Longer strings are cut to NoOfElts on output. For example, "1,2,3,4" with 2
                    // elements, index 0 and "9" gives "9,2".
                    if (arr.Length < NoOfElts)
                        Array.Resize(ref arr, NoOfElts);

                    arr[index] = newValue;

                    newString = "";

                    for (int i = 0; i < NoOfElts - 1; i++)
                    {
                        newString = newString + arr[i] + ARRAY_SEPARATOR;
                    }

                    newString = newString + arr[NoOfElts - 1];
                }

            }
            catch(Exception excep)
            {
                TraceMessage.Write(this.ToString(),"GetUpdatedValues "+excep.Message);
            }

            return newString;
        }

        //This function updates the params from oldParams. This function retains the values
        //defined in this collection, if it is not present in old collection.
        public bool SyncParameters(ParameterCollection oldParams, bool syncDescription)
        {
            // Copies the value, limits, logging and charting flags, logging condition, the four
            // global variable names and the unit from oldParams onto same-named parameters here.
            // The description is copied only when syncDescription is true. Names missing here are
            // skipped, and parameters here that are absent from oldParams keep everything.
            try
            {
                foreach (ParameterCls param in oldParams)
                {
                    // SetParamValue returns true only when the name exists here, and it gates all
                    // the other copies. Index -2 replaces the whole string. For a DataTable
                    // parameter the empty 2D index fails to parse inside GetUpdateDataTableValue,
                    // so the table is left as it is, but the rest is still synced.
                    if (this.SetParamValue(param.Name, param.Value, -2, ""))
                    {
                        this.SetParamLowerLimit(param.Name, param.LowerLimit, -2);
                        this.SetParamUpperLimit(param.Name, param.UpperLimit, -2);
                        // The logging and charting lists are applied only when their counts equal
                        // this parameter's NoOfElements. Otherwise those flags keep their current
                        // values.
                        this.SetDataLogging(param.Name, param.EnableDataLogging);
                        this.SetDataLoggingCondition(param.Name, param.DataLoggingCondition);
                        this.SetChartLogging(param.Name, param.EnableCharting);
                        this.SetParamGlobalVariable(param.Name, param.GlobalVariableName);
                        this.SetParamGlobalVariableOther(param.Name, param.GlobalVariableNameOther);
                        // These two setters match only Output parameters, so limit global variable
                        // names are never synced onto inputs.
                        this.SetParamLLGlobalVariable(param.Name, param.GlobalVariableForLL);
                        this.SetParamULGlobalVariable(param.Name, param.GlobalVariableForUL);
                        this.SetParamUOM(param.Name, param.Unit);
                        if (syncDescription)
                            this.SetParamDescription(param.Name, param.Description);
                    }

                }
                // The per-setter results are ignored; true means only that nothing threw.
                return true;
            }
            catch
            {
            }
            return false;
        }

        public bool SetDataLogging(string strParamName, ArrayList dList)
        {
            try
            {
                // Needs both an exact name match and a list whose Count equals NoOfElements. A
                // same-named parameter with a different element count is passed over, and if none
                // fits, the result is false.
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName && paramCls.NoOfElements == dList.Count)
                    {
                        paramCls.EnableDataLogging = dList;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetDataLoggingCondition(string strParamName, TestConditions.ConditionMgr condition)
        {
            try
            {
                // Only the first parameter with this exact name is updated. A null condition is
                // stored as given.
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        paramCls.DataLoggingCondition = condition;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetChartLogging(string strParamName, ArrayList dList)
        {
            try
            {
                // Same matching rule as SetDataLogging: the name and the element count must both
                // fit.
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName && paramCls.NoOfElements == dList.Count)
                    {
                        paramCls.EnableCharting = dList;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetParamLowerLimit(string strParamName, string ParamLLValue, int index)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        // Uses GetUpdatedValues, so index -1 fills every element, -2 replaces the
                        // whole limit string and 0 to NoOfElements-1 edits one element.
                        paramCls.LowerLimit = this.GetUpdatedValues(paramCls.LowerLimit, paramCls.NoOfElements, ParamLLValue, index);
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Exact, case-sensitive match that returns the stored parameter itself, or null when no
        /// name matches.
        /// </summary>
        public ParameterCls FindParam(string strParamName)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        return paramCls;
                    }
                }
            }
            catch
            {
            }
            return null;
        }

        public bool SetParamUpperLimit(string strParamName, string ParamULValue, int index)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        paramCls.UpperLimit = this.GetUpdatedValues(paramCls.UpperLimit, paramCls.NoOfElements, ParamULValue, index);
                        return true;
                    }
                }
            }
            catch 
            {
            }
            return false;
        }

        /// <summary>
        /// Edits the first parameter with this exact name and returns false when none exists.
        /// DataTable parameters use array2DIndex and ignore index. All other parameters use index
        /// with the rules in GetUpdatedValues and ignore array2DIndex.
        /// </summary>
        public bool SetParamValue(string strParamName, string ParamValue, int index, string array2DIndex)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        if (paramCls.IsParamDataTable())
                        {
                            paramCls.DataTableValue = GetUpdateDataTableValue( paramCls.DataTableValue, ParamValue, array2DIndex );
                            return true;
                        }
                        else
                        {
                            paramCls.Value = this.GetUpdatedValues(paramCls.Value, paramCls.NoOfElements, ParamValue, index);
                            return true;
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetParamGlobalVariable(string strParamName, string gvValue)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        paramCls.GlobalVariableName = gvValue;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetParamLLGlobalVariable(string strParamName, string gvValue)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    // Requires Type to be Output, so asking for an input's LL variable returns
                    // false even when the name exists.
                    if ((paramCls.Name == strParamName) && (paramCls.Type == IOType.Output))
                    {
                        paramCls.GlobalVariableForLL = gvValue;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetParamULGlobalVariable(string strParamName, string gvValue)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    // Same Output-only rule as the LL setter above.
                    if ((paramCls.Name == strParamName) && (paramCls.Type == IOType.Output))
                    {
                        paramCls.GlobalVariableForUL = gvValue;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetParamGlobalVariableOther(string strParamName, string gvValue)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        paramCls.GlobalVariableNameOther = gvValue;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetParamUOM(string strParamName, string paramUOM)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        paramCls.Unit = paramUOM;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        public bool SetParamDescription(string strParamName, string paramDDescription)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        paramCls.Description = paramDDescription;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string both for a missing name and for a parameter whose value is
        /// empty; callers can't tell these apart without HasParameter.
        /// </summary>
        public string GetParamValue(string strParamName) 
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        return paramCls.Value;
                    }
                }
            }
            catch
            {
            }
            return "";
        }

        public string GetParamUL(string strParamName)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        return paramCls.UpperLimit;
                    }
                }
            }
            catch
            {
            }
            return "";
        }


        public string GetParamLL(string strParamName)
        {
            try
            {
                foreach (ParameterCls paramCls in List)
                {
                    if (paramCls.Name == strParamName)
                    {
                        return paramCls.LowerLimit;
                    }
                }
            }
            catch
            {
            }
            return "";
        }

        #endregion Generic functions
        #region Database Registrations helper functions

        /// <summary>
        /// Clears database registration: ParamRID becomes -1, and ArrayParameterRIDs becomes one -1
        /// per element. This method has no try, so a failure here reaches the caller.
        /// </summary>
        public void RemoveRegistrationInformation()
        {
            foreach(ParameterCls param in List)
            {
                param.ParamRID = -1;
                param.ArrayParameterRIDs.Clear();
                for(int j=0; j< param.NoOfElements; j++)
                {
                    param.ArrayParameterRIDs.Add(-1);
                }

            }
        }

        /// <summary>
        /// Applies ParamValue entries by name, ignoring case. Each non-null field overwrites the
        /// matching member, with list values joined by commas. Processing stops at the first
        /// unknown name and returns false, but entries applied before it stay applied. A null list
        /// returns true.
        /// </summary>
        public bool SetParameterValues(ArrayList parameters)
        {
            try
            {
                if (parameters != null)
                {
                    foreach (RALNOZA.QTMInterface.ParamValue param in parameters)
                    {
                        ParameterCls p = GetParameter(param.ParamName);
                        if (p != null)
                        {
                            if (param.Value != null) p.Value = ArrayListToString(param.Value);
                            if (param.LL != null) p.LowerLimit = ArrayListToString(param.LL);
                            if (param.UL != null) p.UpperLimit = ArrayListToString(param.UL);
                            if (param.Desc != null) p.Description = param.Desc;
                            if (param.Unit != null) p.Unit = param.Unit;
                            if (param.Constraint != null) p.Constraints = param.Constraint;
                            // A display hint of 0 counts as not supplied, so it can't be used to
                            // reset a hint to 0.
                            if (param.DispHint != 0) p.DisplayHint = param.DispHint;

                            if (param.EnabledDataLogging != null) p.EnableDataLogging = param.EnabledDataLogging;
                            if (param.EnabledCharting != null) p.EnableCharting = param.EnabledCharting;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }

            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Joins the items with commas, for example ["1","2","3"] gives "1,2,3". A non-string item
        /// throws on the cast, and the text joined so far is returned.
        /// </summary>
        private string ArrayListToString(ArrayList arrayList)
        {
            string ret = "";
            try
            {
                int index = 0;
                foreach (String param in arrayList)
                {
                    if (index > 0) ret += ",";

                    ret = ret + param;
                    index++;
                }
            }
            catch
            {
            }

            return ret;
        }

        #endregion
        #region UI function helpers

        /// <summary>
        /// Merges output parameters from a column-per-parameter object array into this collection.
        /// Input columns are skipped. A name already present is replaced at the same position by
        /// the newly built parameter, which carries over the old one's settings. A new name is
        /// added only when addRunTimeParam is true. Any exception ends the whole merge silently.
        /// </summary>
        public void UpdateParameters(object obj, bool addRunTimeParam, Dictionary<string, ArrayList> reportingEnabledInformation = null)
        {
            try
            {
  
                string Name;
                DataType Type;
                int NoOfElements;
                string Value = "";
                DataTable ValueDataTable = null;
                IOType IO;
                string UL, LL, Unit, Description;
                int DisplayHint;
                bool useRunTimeLimits;
                string Constraint ="";

                //Values of rows 13 to 18
                bool isNullable=false;
                string parentName="";
                string realName = string.Empty;

                //Data for determining array
                bool isDynamicArray = false;
                bool isEditableInTestPlan = false;

                object[,] param = (object[,])obj;
                ArrayList temp = new ArrayList();

                for (int i = 0; i < param.GetLength(1); i++)
                {
                    //Discard all input parameters
                    IO = this.StringToIOType((string)param[4, i]);
                    // Inputs are skipped before any other row is read, so only output columns need
                    // valid data in the remaining rows.
                    if ( IO == IOType.Input ) continue;

                    Name = param[0, i].ToString( );

                    Type = this.StringToDataType( param[1, i].ToString( ) );

                    NoOfElements = (int)param[2, i];
                    // Value and ValueDataTable are not cleared between columns, so the constructor
                    // gets the last text value seen even for a DataTable parameter; the table
                    // itself is attached after construction.
                    if ( Type == DataType.DATATABLE )
                        ValueDataTable = ( DataTable )param[3, i];
                    else
                        Value = param[3, i].ToString();

                    UL = param[5, i].ToString( );
                    LL = param[6, i].ToString( );
                    Unit = param[8, i].ToString( );
                    Description = param[9, i].ToString( );
                    DisplayHint = (int)param[10, i];
                    useRunTimeLimits = (bool)param[11, i];
    
                    // param Constraint
                    Constraint = param[7, i].ToString();

                    isNullable = false;
                    // to avoid index out range error.
                    //  in some cases param array length is less than 14
                    if (param.GetLength(0) > 13)
                    {
                        isNullable = (bool)param[13, i];
                        if (param.GetLength(0) > 14)
                        {
                            parentName = (string)param[14, i];
                        }

                        if (param.GetLength(0) > 15)
                        {
                            isDynamicArray = (bool)param[15, i];
                        }

                        if (param.GetLength(0) > 16)
                        {
                            isEditableInTestPlan = (bool)param[16, i];
                        }

                        if (param.GetLength(0) > 18)
                        {
                            realName = (string)param[18, i];
                        }

                    }

                    ParameterCls newParam = new ParameterCls(
                        Name, Type, NoOfElements, Value, IO, UL, LL, Constraint,
                        Unit, Description, DisplayHint, useRunTimeLimits, isNullable,
                        parentName, isDynamicArray , realName );

                    if ( Type == DataType.DATATABLE )
                        newParam.DataTableValue = ValueDataTable;

                    newParam.IsEditableInTestPlan = isEditableInTestPlan;
                    
                    // See if these parameters already exist, then update rather than adding
                    bool paramExists = false;
                    // Only the first parameter with an exact name match is replaced. From the
                    // incoming array it keeps just the type, element count, value, limits,
                    // constraint, display hint and run-time-limit flag; everything else listed
                    // comes from the existing parameter.
                    foreach ( ParameterCls param2 in this.List )
                    {
                        if ( param2.Name == newParam.Name )
                        {
                            paramExists = true;
                            newParam.IsEditableInTestPlan = param2.IsEditableInTestPlan;
                            newParam.CanEditResultValue = param2.CanEditResultValue;
                            newParam.IsDynamicArray = param2.IsDynamicArray;
                            newParam.EnableCharting = param2.EnableCharting;
                            newParam.EnableDataLogging = param2.EnableDataLogging;
                            newParam.ParamRID = param2.ParamRID;
                            newParam.ArrayParameterRIDs = param2.ArrayParameterRIDs;
                            newParam.OriginalValue = param2.OriginalValue;

                            newParam.GlobalVariableName = param2.GlobalVariableName;
                            newParam.GlobalVariableNameOther = param2.GlobalVariableNameOther;
                            newParam.GlobalVariableForLL = param2.GlobalVariableForLL;
                            newParam.GlobalVariableForUL = param2.GlobalVariableForUL;
                            newParam.Unit = param2.Unit;
                            newParam.Description = param2.Description;
                            newParam.DataLoggingCondition = param2.DataLoggingCondition;
                            newParam.IsNullable = param2.IsNullable; //new field

                            newParam.ParentName = param2.ParentName;

                            newParam.RealName = param2.RealName;

                            // Replaces the element in place, so list order and indexes used by
                            // property descriptors stay the same.
                            this.List[ this.IndexOf( param2 ) ] = newParam;

                            break;
                        }
                    }

                    if ( !paramExists )
                    {
                        if ( addRunTimeParam )
                        {
                            if ( reportingEnabledInformation != null )
                            {
                                // The indexer throws when the name is missing from the dictionary.
                                // The outer catch then abandons the rest of the merge, and this
                                // parameter is not added.
                                newParam.EnableCharting = reportingEnabledInformation[ newParam.Name ];
                            }

                            this.Add( newParam );
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Collects input parameters to log. When the global variable GV_LOG_ALL_INPUT_PARAMETERS
        /// parses as true, every input is included. Otherwise only inputs whose logging check state
        /// is Checked or Indeterminate are included. Outputs are never returned.
        /// </summary>
        public ArrayList GetInputLoggedParameter()
        {
            ArrayList loggedParams = new ArrayList();
            try
            {
                bool bLogAllInputParameters = false;

                if (QTMGlobalVariable.Contains("GV_LOG_ALL_INPUT_PARAMETERS"))
                {
                    try
                    {
                        string strTempVal = string.Empty;
                        QTMGlobalVariable.GetGlobalVariable("GV_LOG_ALL_INPUT_PARAMETERS", out strTempVal);

                        // bool.Parse accepts "True" or "false" in any case; other text throws and
                        // is treated as false.
                        bLogAllInputParameters = bool.Parse(strTempVal);
                    }
                    catch
                    {
                        bLogAllInputParameters = false;
                    }
                }

                foreach (ParameterCls paramCls in List)
                {
                    // The double negation reduces to bLogAllInputParameters being true.
                    if (paramCls.IsInput && (!bLogAllInputParameters == false))
                    {
                        loggedParams.Add(paramCls); 
                    }
                    else if(paramCls.IsInput)
                    {
                       if ((paramCls.chkEnableDataLogging == CheckState.Checked) 
                           || (paramCls.chkEnableDataLogging == CheckState.Indeterminate))
                        {
                            loggedParams.Add(paramCls);
                        }
                    }
                }         
            }
            catch(Exception excep)
            {
                TraceMessage.Write(this.ToString(), "GetInputLoggedParameter " + excep.Message);
            }

            return loggedParams;
        }

        /// <summary>
        /// Produces an ArrayList of ParamValue, one per parameter that passes the optional filters.
        /// These filters drop blank STRING values, parameters with neither logging nor charting at
        /// all, and inputs. Logging or charting that is partly enabled (Indeterminate) counts as
        /// enabled. An exception is traced and null is returned.
        /// </summary>
        public object GetParameterExportList(bool onlyLoggedParameters = false, bool outputOnly = false, bool ignoreEmptyStringValues = false)
        {
            try
            {
                ArrayList exportList = new ArrayList();
                foreach (ParameterCls param in List)
                {
                    bool loggingEnabled =
                        param.chkEnableDataLogging == CheckState.Checked ||
                        param.chkEnableDataLogging == CheckState.Indeterminate ||
                        param.chkEnableCharting == CheckState.Checked ||
                        param.chkEnableCharting == CheckState.Indeterminate;

                    // Only STRING parameters are tested, so blank values of other types are still
                    // exported.
                    if ((ignoreEmptyStringValues) && (param.DataType == DataType.STRING) && (param.Value.Trim().Length == 0))
                        continue;

                    if (onlyLoggedParameters == true && loggingEnabled == false)
                        continue;

                    if (outputOnly == true && param.IsInput == true)
                        continue;               

                    ParamValue val;
                    // Each parameter fills its own ParamValue, given this collection as context.
                    param.GetParamValue(this, out val);
                    exportList.Add(val);
                }

                return exportList;
            }
            catch (Exception excep)
            {
                TraceMessage.Write(this.ToString(), "GetParameterExportList " + excep.Message);
            }

            return null;
        }

        /// <summary>
        /// Case-insensitive replace of every occurrence of pattern, copying unmatched text with its
        /// original case. If the pattern never occurs, the original string instance is returned.
        /// </summary>
        private static String ReplaceEx(string original,string pattern,string replacement)
        {
            int count, position0, position1;
            count = position0 = position1 = 0;
            string upperString = original.ToUpper();
            string upperPattern = pattern.ToUpper();
            // The buffer is sized for the worst case, where the whole string is made of matches.
            // For example, "a{X}b" with pattern "{X}" and replacement "12345" gives inc = (5/3)*2
            // = 2, so the buffer has 7 chars, exactly the length of "a12345b".
            int inc = (original.Length / pattern.Length) * (replacement.Length - pattern.Length);
            char[] chars = new char[original.Length + Math.Max(0, inc)];
            while ((position1 = upperString.IndexOf(upperPattern, position0)) != -1)
            {
                for (int i = position0; i < position1; ++i)
                    chars[count++] = original[i];
                for (int i = 0; i < replacement.Length; ++i)
                    chars[count++] = replacement[i];
                // Searching resumes after the whole match, so matches never overlap and text
                // produced by a replacement is never searched again.
                position0 = position1 + pattern.Length;
            }
            if (position0 == 0) return original;
            for (int i = position0; i < original.Length; ++i)
                chars[count++] = original[i];
            return new string(chars, 0, count);
        }



        /// <summary>
        /// Parses "name=k;name2=k2", the form the .NET kernel writes for an enum ("Off=0;On=1"), into
        /// parallel lists. Pairs without '=' may use the first of space, comma, dot or colon as the
        /// split, number first. A key that is not numeric takes the previous value plus one,
        /// starting from 0. For example, "A;B;C=5" gives values 0, 1, 5. Blank input returns false
        /// with empty lists.
        /// </summary>
        public static bool CreateNameValueList(string constraints,out ArrayList names,out ArrayList values)
        {
            names=new ArrayList();
            values=new ArrayList();

            // Checked before the try, so blank input returns false and leaves both lists empty.
            if (constraints.Trim().Length == 0) return false;

            try
            {
                constraints = constraints.Trim();
                String[] constraintsArray = constraints.Trim().Split(new Char[] { ';' });
                int max = constraintsArray.Length;
                // A trailing ';' adds an empty last entry, which is dropped; "A;B;" therefore
                // gives two entries.
                if (constraintsArray[constraintsArray.Length - 1] == String.Empty)
                    max--;
                int nextValue = -1;
                for (int i = 0; i < max; i++)
                {
                    int keyIdx = 1;
                    int valueIdx = 0;
                    // With '=' the layout is name then number: temp[0] is the name and temp[1] the
                    // key. Extra '=' parts beyond the second are ignored, so "a=1=2" gives name
                    // "a" and value 1.
                    String[] temp = constraintsArray[i].Split(new Char[] { '=' });

                    if (temp.Length < 2)
                    {                        
                        // Get the name & value from the constraint using other separators.
                        constraintsArray[i] = constraintsArray[i].Trim();

                        char[] separators = { ' ', ',', '.', ':' };

                        temp = new String[2];
                        // The first separator found splits the entry. For example, "3 Low" gives
                        // key "3" and name "Low", and "3:Low" gives the same result.
                        int index = constraintsArray[i].IndexOfAny(separators);
                        if (index >= 0)
                        {
                            // With the other separators, the order becomes value first, then name.
                            // With '=' it is name first, then number.
                            keyIdx = 0;
                            valueIdx = 1;
                            temp[keyIdx] = constraintsArray[i].Substring(0, index);
                            temp[valueIdx] = constraintsArray[i].Substring(index + 1);
                        }                      
                        else
                        {
                            // With no separator, the whole entry is both key and name. "7"
                            // therefore gives name "7" with value 7, while "A" takes the next
                            // running value.
                            temp[keyIdx] = constraintsArray[i];
                            temp[valueIdx] = constraintsArray[i];
                        } 
                    }

                    String name= constraintsArray[i].Trim();

                    if (temp.Length > 1)
                    {
                        name = temp[valueIdx];
                        int value = -1;
                        // A non-numeric key discards the split and uses the whole trimmed entry as
                        // the name. For example, "A=B" gives name "A=B" with the next running
                        // value.
                        if (!int.TryParse(temp[keyIdx].Trim(), out value))
                        {
                            name = constraintsArray[i].Trim();
                            nextValue++;
                        }
                        else
                        {
                            nextValue = value;
                        } 
                    }
                    else
                        nextValue++;

                    names.Add(name);
                    values.Add(nextValue);
                }
            }
            catch
            {
            }

            // Returns true even when an exception stopped parsing part way, leaving the lists
            // filled up to that entry.
            return true;
        }

        /// <summary>
        /// Replaces each {name} of a known global variable in value with that variable's current
        /// text, ignoring case. Names come from a copy of the scheduler's globals, and values are
        /// read through scheduler.Env. Without both a '{' and a '}', the value is returned
        /// untouched. Placeholders for unknown names stay as written.
        /// </summary>
        public static string GetGvReplacedValue(Scheduler scheduler, string value)
        {
            string returnValue = value;

            if (returnValue.Contains("{") && returnValue.Contains("}"))
            {
                //if value has a gv the find which gv it contains first
                Hashtable gvs = GetCopyOfGlobals(scheduler.RootFolder);
                // Iterates over a snapshot of the globals, so the live table can change without
                // breaking the enumeration.
                foreach (String temp in gvs.Keys)
                {
                    if (returnValue.ToUpper().Contains("{" + temp.ToUpper() + "}"))
                    {
                        //get its value and replace the string
                        string tempValString = "";
                        scheduler.Env.GlobalVariable.GetGlobalVariable(temp, out tempValString);
                        
                        // ReplaceEx is used because the Contains test above ignores case. A plain
                        // Replace would miss a placeholder written in different case.
                        returnValue = ReplaceEx(returnValue, "{" + temp + "}", tempValString);
                    }
                }
            }

            return returnValue;
        }


        /// <summary>
        /// Builds a row-per-parameter object[Count, 11] array, transposed relative to
        /// GetParameterObjectInputFormat. Each row holds the name, the value with global variables
        /// substituted (or the DataTable), LL, UL, element count, IO type text, unit, description,
        /// type text, Selected and RealName. An exception is traced and null is returned.
        /// </summary>
        public object GetParameterObject(Scheduler scheduler)
        {
            try
            {
                //make an array that needs to be filled from the list of parameters.

                object[,] obj = new object[List.Count, 11];
                int index = 0;

                foreach (ParameterCls param in List)
                {
                    int dims = param.NoOfElements;
                    // For multi-element parameters, the count comes from the value text. For
                    // example, "1,2,3,4,5,6" with NoOfElements 2 reports 6 elements, which covers
                    // 2D data flattened with commas.
                    if (((param.Value != null)) && (param.NoOfElements > 1))
                    {
                        //Dimension for 2D arrays
                        dims = param.Value.Split(',').Length;
                    }
                    obj[index, 0] = param.Name;

                    //for testing in schedule plan manager need to replace gvs with value
                    string vValue = GetGvReplacedValue(scheduler,param.Value);
                    obj[index, 1] = vValue;

                    if (param.IsParamDataTable())
                    {
                        // For DataTable parameters, the substituted text is overwritten with the
                        // table object itself.
                        obj[index, 1] = param.DataTableValue;
                    }

                    obj[index, 2] = param.LowerLimit;
                    obj[index, 3] = param.UpperLimit;
                    obj[index, 4] = dims;
                    obj[index, 5] = param.IOTypeAsString;
                    obj[index, 6] = param.Unit;
                    obj[index, 7] = param.Description;
                    obj[index, 8] = param.DataTypeAsString;
                    obj[index, 9] = param.Selected;
                    obj[index, 10] = param.RealName;

                    index++;
                }

                return obj;
            }
            catch (Exception excep)
            {
                TraceMessage.Write(this.ToString(), "GetParameterObject " + excep.ToString());
            }
            return null;
        }

        /// <summary>
        /// Copies the global variables for this root's scheduler ID. It retries every 10 ms for as
        /// long as the copy throws InvalidOperationException, which it gets when the source changes
        /// during the copy. Other exceptions go to the caller.
        /// </summary>
        private static Hashtable GetCopyOfGlobals(RootTest root)
        {
            Hashtable GlobalCopy = new Hashtable();
            //Retry until the hashtable is copied.
            //It can sometimes fail due to the table being in a different
            //thread.
            bool again = true;
            while (again)
            {
                try
                {
                    // The Hashtable constructor copies the entries, so callers can enumerate the
                    // result while the source keeps changing.
                    GlobalCopy = new Hashtable(QTMGlobalVariable.GetGVariablesById( root.Scheduler.Env.SchedulerID));
                    again = false;
                }
                catch (System.InvalidOperationException)
                {
                    again = true;
                    System.Threading.Thread.Sleep(10);
                }
            }

            return GlobalCopy;
        }

        /// <summary>
        /// Column-per-parameter layout with 19 rows, read back by the object constructor. Row 11 is
        /// always true. Rows 13, 14 and 18 hold IsNullable, ParentName and RealName, which the
        /// reader gives to the same members.
        /// </summary>
        public object GetParameterObjectInputFormat()
        {
            // The 19 x Count array mirrors what the object constructor reads. Row 3 holds the
            // DataTable object for table parameters and the value string otherwise, and the
            // constructor restores the table from that cell. Any exception gives null without a
            // trace.
            try
            {
                object[,] obj = new object[19, List.Count];
                int index = 0;

                foreach (ParameterCls param in List)
                {
                    obj[0, index] = param.Name;
                    obj[1, index] = param.DataTypeAsString;
                    obj[2, index] = param.NoOfElements;

                    if (param.IsParamDataTable())
                        obj[3, index] = param.DataTableValue;
                    else
                        obj[3, index] = param.Value;

                    obj[4, index] = param.IOTypeAsString;
                    obj[5, index] = param.UpperLimit;
                    obj[6, index] = param.LowerLimit;
                    obj[7, index] = param.Unit;
                    obj[8, index] = param.Description;
                    obj[9, index] = param.Constraints;
                    obj[10, index] = param.DisplayHint;
					obj[11, index] = true;
                    obj[12, index] = param.Selected;
                    obj[13, index] = param.IsNullable;
                    obj[14, index] = param.ParentName;
                    obj[15, index] = param.IsDynamicArray;
                    obj[16, index] = param.IsEditableInTestPlan;
                    obj[17, index] = param.CanEditResultValue;
                    obj[18, index] = param.RealName;

                    index++;
                }

                return obj;
            }
            catch
            {
            }

            return null;
        }


        /// <summary>
        /// The only lookup here that ignores case, and the one used by Sort and SetParameterValues.
        /// Returns the first match, or null.
        /// </summary>
        public ParameterCls GetParameter(string paramName)
        {
            try
            {
                foreach (ParameterCls p in this.List)
                {
                    if (String.Compare(p.Name, paramName, true) == 0)
                        return p;
                }
            }
            catch
            {
            }
            
            return null;
        }

        /// <summary>
        /// Exact, case-sensitive name test.
        /// </summary>
        public bool HasParameter(string paramName)
        {
            try
            {
                foreach (ParameterCls p in this.List)
                {
                    if (p.Name == paramName)
                        return true;
                }
            }
            catch
            {
            }

            return false;
        }

        /// <summary>
        /// Looks for names containing paramName, ignoring case. Without exactMatch the first such
        /// name wins. With exactMatch, containing names are passed over until one equals paramName
        /// exactly. matchedParamName holds the last containing name seen, even on false. For
        /// example, with only "VoltMax" and a search for "Volt", the result is false with
        /// "VoltMax".
        /// </summary>
        public bool HasParameter(string paramName, bool exactMatch, out string matchedParamName)
        {
            matchedParamName = "";
            try
            {

                foreach (ParameterCls p in this.List)
                {
                    if (p.Name.ToUpper().Contains(paramName.ToUpper()))
                    {
                        matchedParamName = p.Name;
                        if (exactMatch)
                        {
                            if (p.Name == paramName)
                                return true;
                            continue;
                        }
                        else
                        {
                            return true;
                        }
                    }
                }

            }
            catch
            {
            }

            return false;
        }

        #endregion
        #region List manipulation

        /// <summary>
        /// The only add path that honours ClearOnAdd: when the flag is set, the list is emptied
        /// once and the flag reset, so later adds append normally. Returns the new item's index.
        /// </summary>
        public int Add(ParameterCls value)
        {
            if (ClearOnAdd)
            {
                Clear();
                ClearOnAdd = false;  // this reset is needed due to cloning another paramcol with Param 1a.
            }
          
            int i= List.Add(value);
            return i;
        }

        /// <summary>
        /// Goes through Add item by item, so a pending ClearOnAdd clears the list before the first
        /// item only. Null or empty arrays are ignored.
        /// </summary>
        public void AddRange(ParameterCls[] value)
        {
            try
            {
                if ((value != null) && (value.Length > 0))
                {
                    
                    foreach (ParameterCls p in value)
                    {
                        this.Add(p);
                    }
                }
            }
            catch(Exception excep)
            {
                TraceMessage.Write(this.ToString(),"AddRange "+excep.Message);
            }
        }

        public bool Contains(ParameterCls value)
        {
            return List.Contains(value);
        }

        public void CopyTo(ParameterCls[] array, int index)
        {
            List.CopyTo(array, index);
        }

        public int IndexOf(ParameterCls value)
        {
            return (List.IndexOf(value));
        }

        /// <summary>
        /// Inserts directly into the list, without the ClearOnAdd check that Add performs.
        /// </summary>
        public void Insert(int index, ParameterCls value)
        {
            List.Insert(index, value);
        }

        public void Remove(ParameterCls value)
        {

            List.Remove(value);
        }

        #endregion

        #region implementation of interface methods

        /*
        This assumes that a single Parameter Collection is being used to just work with dll type interface.
        */
        public String GetClassName()
        {
            // Passing true as noCustomTypeDesc makes TypeDescriptor ignore this
            // ICustomTypeDescriptor and use default reflection, which avoids calling back into
            // these same methods. The other interface members below follow the same pattern.
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public String GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return TypeDescriptor.GetDefaultProperty(this, true);
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        /// <summary>
        /// Every descriptor built here is owned by this collection.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            //Return this if only one parameter collection is to be used to interface DLL.
            return this;
        }

        /// <summary>
        /// The attribute filter is ignored; the same parent-based selection is returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        /// <summary>
        /// Informs which properties to display. If a parent control exists, don't
        /// display it (should be displayed as property of custom object).
        /// </summary>
        /// <returns>PropertyDescriptorCollection</returns>
        public PropertyDescriptorCollection GetProperties()
        {
            var propCol = new PropertyDescriptorCollection(null);
            // When any item has an empty ParentName, only items with an empty ParentName are
            // shown. If every item has a parent name, only items with a non-empty ParentName are
            // shown.
            bool hasTopLevelItem = false;

            //test if the collection has an item without a parent
            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].ParentName == string.Empty)
                    hasTopLevelItem = true; // do not include controls that have a parent
            }

            for (int i = 0; i < this.List.Count; i++)
            {
                // Each descriptor is bound to this collection and the item's position, not to the
                // item, so inserting or removing items shifts which parameter a descriptor refers
                // to.
                var pd = new ParamCollectionPropertyDescriptor(this, i);

                //if display parameter tree and no parent then include in collection.
                if (hasTopLevelItem && string.IsNullOrEmpty(this[i].ParentName))
                    propCol.Add(pd);

                //if not display parameter tree and yes parent then include in collection.
                if (!hasTopLevelItem && !string.IsNullOrEmpty(this[i].ParentName))
                    propCol.Add(pd);
            }

            return propCol;
        }

        /// <summary>
        /// Pushes the same SavingTree flag to every parameter in the list.
        /// </summary>
        internal void SetTreeSaving(bool saving)
        {
            // set members in each control to tell status of tree saving. if tree is saving then 
            // only one control can be displayed. remaining will be hidden. if it is not saving
            // then all controls should be visible
            foreach (ParameterCls param in this.List)
            {
                param.SavingTree = saving;
            }
            
        }

        #endregion


    }
}
