/*
 * Holds one test loop: its type, the text the user gave (OriginalValue), the values expanded from
 * that text (LoopValues), and extra source settings kept in LoopDetails. Setting OriginalValue
 * expands the text according to LoopType, and setting LoopType re-applies a text already stored,
 * so the two can arrive in either order. LoopValuesAsString is the comma-joined form of the list
 * that XmlSerializer sees. For start/stop/step lists of MAX_NO_LIST_ENTRY or more values, that
 * form is the EXCEED_MAX tag plus the original text, and the list is rebuilt from it.
 * UpdateLoopValues refreshes a loop from a column of a delimited file or from global variables,
 * and the static helpers parse SSS(start,stop,step) text and read files.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Globalization;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml.Serialization;
using System.ComponentModel;
using RALNOZA.QTMInterface;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprShared.Utilities;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QSPR;

namespace RALNOZA.QsprTestObjects.Loops
{
   /// <summary>
   /// Lists the types of Loops that can be used in an Module
   /// </summary>
   public class LoopCondition : ISerializable
   {
       /// <summary>
       /// Lists with this many or more entries are not written value by value: LoopValuesAsString
       /// and the display helpers put the EXCEED_MAX tag, a colon and the original text in their
       /// place. For example, start/stop/step 0,20000,1 gives 20001 values and is written as the
       /// tag, a colon and 0,20000,1.
       /// </summary>
       internal const int MAX_NO_LIST_ENTRY = 20000;
       internal const string EXCEED_MAX = "LoopExceedMax";

       public const string NOT_2D_ARRAY = "";
       private const int NOT_ARRAY_PARAMETER = -2;
	   private const int LOOP_ON_ALL_INDEX = -1;

       /// <summary>
       /// LoopDetails holds fields joined by this separator, and the index constants below name
       /// their positions. For LIST loops these are the delimiter name, the file name, the column
       /// name and an optional "True" flag saying the file name is a global variable. For BYCOUNT
       /// loops they are the flag and the global variable holding the count. For BYTIME loops the
       /// flag sits at position 1 and the variable name at position 2.
       /// </summary>
       public const string LOOP_DETAILS_SEP = "@#$%";
       public const int FILE_TYPE_INDEX = 0;
       public const int FILE_NAME_INDEX = 1;
       public const int COLUMN_NAME_INDEX = 2;
       public const int FILE_NAME_FROM_GV_INDEX = 3;

       public const int LOOP_COUNT_FROM_GV_INDEX = 0;
       public const int LOOP_COUNT_GV_INDEX = 1;

       public const int LOOP_TIME_TYPE_INDEX = 0;
       public const int LOOP_TIME_FROM_GV_INDEX = 1;
       public const int LOOP_TIME_GV_INDEX = 2;

       private string name;
       private string testName;
       private string paramName;
       /// <summary>
       /// Holds the text the loop values were built from, returned by OriginalValue; the LoopType
       /// setter takes a non-null value here as the sign that a value was already loaded.
       /// </summary>
       private string strOrigValue;
       /// <summary>
       /// Holds the expanded loop values; the setters in this class fill it with strings, but the
       /// LoopValues setter can swap in any list.
       /// </summary>
       private ArrayList ListOfValues = new ArrayList();
       private int arrayIndex = NOT_ARRAY_PARAMETER;
       private string array2DIndex = NOT_2D_ARRAY;
       private LoopTypes loopType;
       private LoopOnTypes loopOnType = LoopOnTypes.INPUTPARAM;
       private string DontRunCond;
       private QTMInterface.DataType dataType = DataType.PARAMTYPE_NUMERIC;
       private string testIndex;
       private bool isNullable = false;
       /// <summary>
       /// Kept as a long but passed through an int cast in both accessors of ScenarioID, so only
       /// values within the int range come back unchanged; it is -1 until set.
       /// </summary>
       private long scenarioID = -1;
       private string loopDetails = "";
       private bool ignoreIntermediateResults = false;

       public LoopCondition()
       {
		   
       }
       #region GridVisibleProperties

       /// <summary>
       /// this property is used only for the UI of the loops.
       /// allows user to be able to specify data file in different
       /// ways.
       /// </summary>
       [DefaultValue("")]
       public string LoopDetails
       {
           get
           {
               return loopDetails;
           }
           set
           {
               loopDetails = value;
           }
       }

       /// <summary>
       /// gets or sets the name of the loop
       /// </summary>
       /// <summary>
       /// The name of the Loop
       /// </summary>
       public string LoopName
       {
           set
           {
               string converted = name;
               // The stored name is whatever RemoveSpecialCharacter returns for the given value,
               // trimmed at both ends; Clone copies the field directly, so a cloned name is not
               // filtered again.
               QTMUtility.RemoveSpecialCharacter(value, out converted);

               name = converted.Trim();
           }
           get
           {
               return name;
           }
       }

       /// <summary>
       /// gets or sets the test name
       /// </summary>
       /// <summary>
       /// The Test Name
       /// </summary>
       public string TestName
       {
           set
           {
               testName = value;
           }
           get
           {
               return testName;
           }
       }

       /// <summary>
       /// gets or sets the parameter name
       /// </summary>
       /// <summary>
       /// The Parameter Name
       /// </summary>
       public string ParamName
       {
           set
           {
               paramName = value;
           }
           get
           {
               return paramName;
           }
       }

       /// <summary>
       /// gets or sets the data type
       /// </summary>
       /// <summary>
       /// Parameter Type
       /// </summary>
       public QTMInterface.DataType DataType
       {
           set
           {
               dataType = value;
           }
           get
           {
               return dataType;
           }
       }

       /// <summary>
       /// gets or sets the IsNullable flag, true if parameter is nullable
       /// </summary>
       /// <summary>
       /// Parameter Type
       /// </summary>
       [DefaultValue(false)]
       public bool IsNullable
       {
           set
           {
               isNullable = value;
           }
           get
           {
               return isNullable;
           }
       }
       #endregion
       /// <summary>
       /// gets or sets whether loop type is:
       /// Loop by list of values( LoopTypes.LIST
       /// Start, Stop, Step( LoopTypes.STARTSTOPSTEP )
       /// </summary>
       /// <summary>
       /// Loop Type Property
       /// </summary>
       public LoopTypes LoopType
       {
           set
           {
               // The type is stored first so the OriginalValue setter below picks the matching
               // branch; for STARTSTOPSTEP an invalid stored text makes that setter throw out of
               // this one.
               loopType=value;
               if(strOrigValue !=null)
                   OriginalValue = strOrigValue;   //If this is loaded already, need to recalculate the value, because loop type can be loaded later than the original value
           }
           get
           {
               return loopType;
           }
       }

       /// <summary>
       /// Gets or Sets the value to specify whether the Parameter or Properties are being looped
       /// </summary>
       public LoopOnTypes LoopOnType
       {
           get
           {
               return loopOnType;
           }
           set
           {
               loopOnType = value;
           }
       }

       /// <summary>
       /// XmlSerializer skips this list, so the values reach XML only through LoopValuesAsString.
       /// </summary>
       [XmlIgnore]
       public ArrayList LoopValues
       {
           set
           {
               // Replaces the list reference itself, so the caller's ArrayList becomes the one
               // this loop clears and refills when its values are set later.
               ListOfValues = value;
           }
           get
           {
               return ListOfValues;
           }
       }

       public string LoopValuesAsString
       {
           set
           {
               try
               {
                   // Only a STARTSTOPSTEP loop rebuilds its list from the tagged text, so LoopType
                   // must already be set when this value arrives; for other types the tagged text
                   // is split on commas like any list. Example: for "LoopExceedMax:0,20000,1" the
                   // tag and colon are removed and 0,20000,1 is expanded again into 20001 values.
                   // strOrigValue is not set here.
                   if (value.Contains(LoopCondition.EXCEED_MAX) && LoopType == LoopTypes.STARTSTOPSTEP)
                   {
                       string orgValue = value.Replace(LoopCondition.EXCEED_MAX + ":", "");
                       SetLoopValuesForSSS(orgValue);
                   }
                   else
                   {
                       // Splitting keeps empty parts, so an empty string gives a list with one
                       // empty entry and "1,,2" gives three entries.
                       string[] richArgs = value.Split(',');
                       LoopValues.Clear();
                       foreach (string richEntry in richArgs)
                       {
                           LoopValues.Add(richEntry);
                       }
                   }
               }
               catch (Exception err)
               {
                   // An invalid start/stop/step text rethrown by SetLoopValuesForSSS is only
                   // traced here, leaving the list as it was.
                   TraceMessage.Write(ToString(), "LoopValuesAsString " + err.ToString(), TraceMessageType.Error);
               }
           }
           get
           {
               StringBuilder strList = new StringBuilder();
               // An empty list gives an empty string, and so does a list of MAX_NO_LIST_ENTRY or
               // more values that is not a STARTSTOPSTEP loop.
               if (LoopValues.Count > 0 && LoopValues.Count < MAX_NO_LIST_ENTRY)
               {
                   for (int x = 0; x < LoopValues.Count - 1; x++)
                   {
                       strList.Append(LoopValues[x]);
                       strList.Append(",");
                   }
                   strList.Append(LoopValues[LoopValues.Count - 1]);
               }
               else if (LoopValues.Count >= MAX_NO_LIST_ENTRY && LoopType == LoopTypes.STARTSTOPSTEP)
               {
                   // The setter above turns this tag plus OriginalValue back into the full list.
                   strList.Append(LoopCondition.EXCEED_MAX + ":" + OriginalValue);
               }
               return strList.ToString();
           }
       }

       public string GetDisplayString(RootTest root, string loopString)
       {
           StringBuilder strList = new StringBuilder();
           try
           {
               // For sequence loops, loopString is a list of test positions joined by underscores,
               // each an index into the test names in testName, which are joined by
               // ScenarioHandler.SEQUENCE_TESTNAME_SEP. For example, "2_0" becomes the third name,
               // the separator and the first name. A part that is not a number or is out of range
               // lands in the catch below, which returns loopString unchanged.
               if (this.loopType == LoopTypes.BYSEQUENCE)
               {
                   string[] testNames = testName.Split(new string[] { ScenarioHandler.SEQUENCE_TESTNAME_SEP }, StringSplitOptions.None);
                   string[] s = loopString.Split(new char[] { '_' });

                   for (int x = 0; x < s.Length; x++)
                   {        
                       if (x == s.Length - 1)
                             strList.Append(string.Format("{0}", testNames[int.Parse(s[x])]));
                       else
                       strList.Append(string.Format("{0}{1}", testNames[int.Parse(s[x])], ScenarioHandler.SEQUENCE_TESTNAME_SEP));
                   }
               }
               else
               {
                   // Other loop types show the raw value next to the parameter's display value;
                   // GetLoopValueFinalAsString builds the display list from this loop's own
                   // values, test index and parameter name.
                   string result = GetLoopValueFinalAsString(root, this.LoopValues, this.TestIndex, this.ParamName, this.OriginalValue);

                   // Equal strings mean no value has a separate display form, so the raw value
                   // alone is shown.
                   if (result != this.LoopValuesAsString)
                   {
                       // Both lists are split from comma-joined text, so positions line up only
                       // when neither the raw values nor their display values contain commas.
                       List<string> doNotChange = new List<string>(this.LoopValuesAsString.Split(','));
                       List<string> values = new List<string>(result.Split(','));

                       // The position of loopString among the raw values picks the display value
                       // at the same position. Example: if raw values "0,1" are displayed as
                       // "Off,On", loopString "1" becomes "1 On". A value not in the raw list, or
                       // a display list that is too short, gives loopString alone.
                       int index = doNotChange.IndexOf(loopString);
                       if (index > -1 && values.Count > index)
                       {
                           return (string.Format("{0} {1}", loopString, values[index]));
                       }
                       else
                           return loopString;
                   }
                   else
                       return loopString;
               }
           }
           catch (Exception err)
           {
               TraceMessage.Write(ToString(), "GetDisplayString " + err.ToString(), TraceMessageType.Error);
               return (loopString);
           }
           // Only the BYSEQUENCE branch reaches this return; the other branch returns from inside
           // the try.
           return strList.ToString();
       }

       /// <summary>
       /// Uses only its arguments, not this loop's fields, and gives one display entry per value.
       /// Each entry is the parameter's display value when the test found under testIndex and the
       /// named parameter both exist, and the value's own text otherwise.
       /// </summary>
       public List<string> GetDisplayStrings(RootTest root, ArrayList loopValues, string testIndex, string parameterName, string originalVal)
       {
           List<string> displayString = new List<string>();

           BaseTest test = root.FindTest(testIndex);
           ParameterCls param = null;
           if (test != null)
               param = test.Properties.Parameters.GetParameter(parameterName);
          
           // An empty list gives an empty result, and a list of MAX_NO_LIST_ENTRY or more values
           // gives a single entry made of the EXCEED_MAX tag and originalVal, whatever the loop
           // type.
           if (loopValues.Count > 0 && loopValues.Count < MAX_NO_LIST_ENTRY)
           {
               for (int x = 0; x < loopValues.Count; x++)
               {
                   if (test != null && param != null)
                   {
                       displayString.Add(param.GetDisplayValue(loopValues[x].ToString()));
                   }
                   else
                   {
                       displayString.Add(loopValues[x].ToString());                
                   }
               }               
           }
           else if (loopValues.Count >= MAX_NO_LIST_ENTRY)
           {
               displayString.Add(LoopCondition.EXCEED_MAX + ":" + originalVal);
           }

           return displayString;
       }

       /// <summary>
       /// Works as the comma-joined counterpart of GetDisplayStrings, compared by GetDisplayString
       /// against LoopValuesAsString; unlike that getter, it returns the EXCEED_MAX form for long
       /// lists of any loop type.
       /// </summary>
       private static string GetLoopValueFinalAsString(RootTest root, ArrayList loopValues, string testIndex, string parameterName, string originalVal)
       {
           BaseTest test = root.FindTest(testIndex);
           ParameterCls param = null;
           if (test != null)
               param = test.Properties.Parameters.GetParameter(parameterName);

           StringBuilder strList = new StringBuilder();
           if (loopValues.Count > 0 && loopValues.Count < MAX_NO_LIST_ENTRY)
           {
               for (int x = 0; x < loopValues.Count; x++)
               {
                   if (x > 0)
                       strList.Append(",");

                   if (test == null)
                       strList.Append(loopValues[x]);
                   else if (param != null)
                       strList.Append(param.GetDisplayValue(loopValues[x].ToString()));
                   else
                       strList.Append(loopValues[x].ToString());
               }
           }
           else if (loopValues.Count >= MAX_NO_LIST_ENTRY)
           {
               strList.Append(LoopCondition.EXCEED_MAX + ":" + originalVal);
           }
           return strList.ToString();
       }
       
       /// <summary>
       /// This function checks the Loop data source for the loop and check if  all values found.
       /// Depending on the data source:
       /// Grid Display This will create a data source and copy all values from the data source to the loop.
       /// File Name, this will check if the file exists.
       /// </summary>
       /// <param name="root"></param>
       /// <param name="errorMessage"></param>
       /// <param name="TreeName"></param>
       /// <returns></returns>       
        public bool UpdateLoopValues(RootTest root, out string errorMessage, string TreeName)
        {
            // retVal is never set to false. Failures return false directly, and any exception, for
            // example when LoopDetails has fewer parts than a branch reads, is swallowed by the
            // empty catch below, so the method then returns true with an empty errorMessage.
            bool retVal = true;
            errorMessage = "";
            try
            {
                // Each branch acts only when LoopDetails has text; empty details leave the loop as
                // it is and return true.
                if (this.LoopType == LoopTypes.LIST)
                {
                    if (this.LoopDetails.Trim().Length > 0)
                    {
                        // For LIST loops the parts are the delimiter name, the file or global
                        // variable name, the column name and, when present, the global variable
                        // flag. Example: "Tab@#$%data.txt@#$%Volt" reads column Volt from a
                        // tab-separated data.txt.
                        string[] loopDetailsArray = loopDetails.Split(new string[] { LoopCondition.LOOP_DETAILS_SEP }, StringSplitOptions.None);
                        string delimiterString = loopDetailsArray[0];
                        string fileName = loopDetailsArray[1];
                        string colName = loopDetailsArray[2];

                        if (loopDetailsArray.Length > 3)
                        {
                            string checkGV = loopDetailsArray[3];
                            // Only the exact text "True" switches to a global variable. The
                            // variable must exist and be non-empty, and File.Exists must find its
                            // value as given, before any conversion against TreeName in
                            // GetRowsFromFile.
                            if (string.Compare(checkGV, "True") == 0)
                            {
                                string gvValue;
                                if (root.Scheduler.Env.GlobalVariable.GetGlobalVariable(fileName.Trim(), out gvValue) && !string.IsNullOrEmpty(gvValue) && File.Exists(gvValue))
                                {
                                    fileName = gvValue;
                                }
                                else
                                {
                                    errorMessage = string.Format("Global Variable: {0} used for the CSV file name doesn't exist or the value is invalid.  \nPlease add or update this global variable with a valid CSV file name.", fileName.Trim());
                                    return false;
                                }
                            }
                        }
                        string strValue = "";
                        // The column values come back comma-joined; storing them in strOrigValue
                        // and LoopValuesAsString gives one entry per data row, and a header-only
                        // file gives a single empty entry. LoopValuesAsString splits on commas
                        // whatever the file delimiter was, so a value in a tab-separated file that
                        // holds a comma becomes two loop values.
                        if (!GetLoopValuesFromFile(fileName, TreeName, colName, delimiterString, out strValue, out errorMessage))
                        {
                            return false;
                        }
                        else
                        {
                            //Set the loop.
                            strOrigValue = strValue;
                            LoopValuesAsString = strValue;
                        }
                    }
                }
                else if (loopType == LoopTypes.BYCOUNT)
                {
                    if (LoopDetails.Trim().Length > 0)
                    {
                        string[] loopDetailsArray = loopDetails.Split(new string[] { LoopCondition.LOOP_DETAILS_SEP }, StringSplitOptions.None);
                        // For BYCOUNT loops the parts are the flag and the name of the global
                        // variable holding the count, whose value must parse as an int of zero or
                        // more. Only strOrigValue changes here, bypassing the OriginalValue
                        // setter, so LoopValues keeps what it held before.
                        string checkGV = loopDetailsArray[0];
                        int loopValue = 0;
                        // Unless the flag is "True", the count typed in is kept.
                        if (string.Compare(checkGV, "True") == 0)
                        {
                            string loopCountGV = loopDetailsArray[1];
                            string gvValue;

                            if (!root.Scheduler.Env.GlobalVariable.GetGlobalVariable(loopCountGV, out gvValue) || string.IsNullOrEmpty(gvValue) || !int.TryParse(gvValue, out loopValue) || loopValue < 0)
                            {
                                errorMessage = string.Format("Global Variable: {0} used for the loop count doesn't exist or the value is invalid.  \nPlease add or update this global variable with a valid loop count.", loopCountGV);
                                return false;
                            }
                            //Set the loop.
                            strOrigValue = loopValue.ToString();
                        }
                    }
                }
                else if (loopType == LoopTypes.BYTIME)
                {
                    if (LoopDetails.Trim().Length > 0)
                    {
                        string[] loopDetailsArray = loopDetails.Split(new string[] { LoopCondition.LOOP_DETAILS_SEP }, StringSplitOptions.None);
                        // BYTIME details put the flag at position 1 and the variable name at
                        // position 2, so details with a single part leave the time unchanged. As
                        // with BYCOUNT, only strOrigValue is updated, and the value must be a
                        // non-negative int.
                        if (loopDetailsArray.Length > 1)
                        {
                            string checkGV = loopDetailsArray[1];
                            int loopValue = 0;
                            if (string.Compare(checkGV, "True") == 0)
                            {
                                string loopCountGV = loopDetailsArray[2];
                                string gvValue;

                                if (!root.Scheduler.Env.GlobalVariable.GetGlobalVariable(loopCountGV, out gvValue) || string.IsNullOrEmpty(gvValue) || !int.TryParse(gvValue, out loopValue) || loopValue < 0)
                                {
                                    errorMessage = string.Format("Global Variable: {0} used for the time value doesn't exist or the value is invalid.  \nPlease add or update this global variable with a valid time.", loopCountGV);
                                    return false;
                                }
                                //Set the loop.
                                strOrigValue = loopValue.ToString();
                            }
                        }
                    }
                }
            }
            catch
            {
            
            }
            return retVal;
        }

        /// <summary>
        /// Reads one column of a delimited text file into a comma-joined string, one entry per data
        /// row. The delimiter is a tab when delimiterString is exactly "Tab" and a comma otherwise,
        /// and the first non-blank line is the header. Any failure, such as a missing or empty
        /// file, returns false with the exception message in errorMessage.
        /// </summary>
        public static bool GetLoopValuesFromFile(string fileName, string TreeName, string columnName, string delimiterString, out string strValues, out string errorMessage)
        {
            strValues = "";
            errorMessage = "";
            try
            {
                char colDelim = ',';
                if (delimiterString == "Tab")
                    colDelim = '\t';

                 ArrayList rows = GetRowsFromFile(fileName, TreeName);
                string[] header = ((string)rows[0]).Split(colDelim);

                int colIndex = -1;
                // Header cells and columnName are compared after trimming, exactly and
                // case-sensitively; if several cells match, the last one is used. Example: header
                // "Name, Volt" with column "Volt" gives index 1.
                for (int x = 0; x < header.Length; x++)
                {
                    if (header[x].Trim() == columnName.Trim())
                    {
                        colIndex = x;
                    }
                }

                if (colIndex == -1)
                {
                    errorMessage = "Column " + columnName + " not found in the file.";
                    return false;
                }
                // Lines are split plainly on the delimiter with no quote handling, and values are
                // not trimmed. Data rows "a,1.5" and "b,2" give "1.5,2", and a header-only file
                // returns true with an empty string.
                for (int y = 1; y < rows.Count; y++)
                {
                    string[] values = ((string)rows[y]).Split(colDelim);
                    try
                    {
                        if (y == 1)
                        {
                            strValues = values[colIndex];
                        }
                        else
                        {
                            strValues = strValues + "," + values[colIndex];
                        }
                    }
                    catch
                    {
                        // A row after the first data row that is too short for the column adds an
                        // empty entry in its place.
                        strValues = strValues + ",";
                    }
                }

                return true;
            }
            catch (Exception e)
            {
                errorMessage = errorMessage + e.Message;
                return false;
            }
        }

        /// <summary>
        /// Returns every non-blank line of the file, untrimmed, after PathUtils.ConvertToAbsolute
        /// resolves filename against TreeName. FileShare.ReadWrite lets the file be read while
        /// another process has it open for writing. Exceptions, such as a file that is not found,
        /// reach the caller.
        /// </summary>
        public static ArrayList GetRowsFromFile(string filename, string TreeName)
        {
            ArrayList rows = new ArrayList();

            filename = PathUtils.ConvertToAbsolute(TreeName, filename);

            using (FileStream fsSource = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                using (StreamReader sr = new StreamReader(fsSource))
                {
                    string strLine;
                    while ((strLine = sr.ReadLine()) != null)
                    {
                        if (strLine.Trim().Length > 0)
                        {
                            rows.Add(strLine);
                        }
                    }
                }
            }
            return rows;
        }
       
       /// <summary>
       /// Sets the start Value for a Start, Stop & Step Loop
       /// </summary>
       public string OriginalValue
       {
           set
           {
               // The text is expanded according to the current loopType, so LoopType must be set
               // first, or the LoopType setter re-applies the stored text when it arrives later.
               // For any type not listed here, such as BYSEQUENCE, nothing changes, not even
               // strOrigValue.
               switch (loopType)
               {
                   case LoopTypes.STARTSTOPSTEP:
                       string loopValueResult = "";
                       try
                       {
                           string[] anArray;
                           int result;
                           // LoopValues and strOrigValue are replaced only after the whole text
                           // parses. Invalid text, such as a zero step (after its dialog) or a
                           // non-number, leaves both as they were and raises an exception with the
                           // message "Loop value is invalid" to the caller.
                           if (CalculateListOfValues(value, out anArray, out loopValueResult, out result))
                           {
                               LoopValues.Clear();
                               for (int x = 0; x < result; x++)
                               {
                                   LoopValues.Add(anArray[x]);
                               }
                               strOrigValue = value;
                           }
                           else
                           {
                               throw new Exception("Loop value is invalid");
                           }
                       }
                       catch (Exception err)
                       {
                           throw new Exception(err.Message);
                       }
                       break;

                    case LoopTypes.LIST:
                       try
                       {
                           LoopValues.Clear();
                           // Every comma-separated part becomes one value, empty parts included; a
                           // failure is traced and shown in an error dialog instead of being
                           // thrown.
                           string[] args = value.Split(',');
                           foreach (string tok in args)
                           {
                               LoopValues.Add(tok);
                           }
                           strOrigValue = value;
                       }
                       catch (Exception ex)
                       {
                           TraceMessage.Write(ToString(), "OriginalValue " + ex.Message, TraceMessageType.Error);
                           AppMessageDialog.Show("Error Calcuating List values",
                               "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                       }
                       break;
                   case LoopTypes.BYCOUNT:
                       try
                       {
                           LoopValues.Clear();
                           // BYCOUNT and BYTIME keep the whole text as one unchecked value: "10"
                           // gives the single entry "10".
                           LoopValues.Add(value);
                           strOrigValue = value;
                       }
                       catch (Exception ex)
                       {
                           TraceMessage.Write(ToString(), "OriginalValue " + ex.Message, TraceMessageType.Error);
                           AppMessageDialog.Show("Error in Count Value",
                               "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                       }
                       break;
                   case LoopTypes.BYTIME:
                       try
                       {
                           LoopValues.Clear();
                           LoopValues.Add(value);
                           strOrigValue = value;
                       }
                       catch (Exception ex)
                       {
                           TraceMessage.Write(ToString(), "OriginalValue " + ex.Message, TraceMessageType.Error);
                           AppMessageDialog.Show("Error in Count Value",
                               "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                       }
                       break;                  
               }

           }
           get { return strOrigValue; }
       }

       /// <summary>
       /// Rebuilds LoopValues from a start,stop,step text the same way as the STARTSTOPSTEP branch
       /// of OriginalValue, but leaves strOrigValue as it is. LoopValuesAsString uses it when
       /// reading the EXCEED_MAX form. Invalid text throws and leaves the list unchanged.
       /// </summary>
       private void SetLoopValuesForSSS(string loopValueString)
       {           
           string loopValueResult = "";
           try
           {
               string[] anArray;
               int result;
               if (CalculateListOfValues(loopValueString, out anArray, out loopValueResult, out result))
               {
                   LoopValues.Clear();
                   for (int x = 0; x < result; x++)
                   {
                       LoopValues.Add(anArray[x]);
                   }
               }
               else
               {
                   throw new Exception("Loop value for SSS is invalid");
               }
           }
           catch (Exception err)
           {
               throw new Exception(err.Message);
           }
       }

       /// <summary>
       /// Checks if the loopvalue is SSS, if it is SSS, convert it to the list.
       /// </summary>
       /// <param name="loopValue"></param>
       /// <returns></returns>
       public static string ParseSSSValue(string loopValue, out LoopTypes assignedLoopType)
       {
           // The type stays LIST unless the whole value is one SSS expression.
           assignedLoopType = LoopTypes.LIST;
           try
           {
               // Case and spaces are removed first, so "sss( 1, 5, 1)" is matched; text that
               // holds no SSS is returned as given.
               string givenValue = loopValue;
               loopValue = loopValue.ToUpper().Replace(" ","");
               Regex r = new Regex(@"SSS\([-+]?[0-9]*\.?[0-9]+,[-+]?[0-9]*\.?[0-9]+,[-+]?[0-9]*\.?[0-9]+\)");
               MatchCollection mc = r.Matches(loopValue);
               if (mc.Count == 0)
                   return givenValue;

               // A single expression covering the whole text makes a STARTSTOPSTEP loop and
               // returns just its three numbers: "sss(1, 20, 1)" gives "1,20,1".
               if (mc.Count == 1 && mc[0].ToString() == loopValue)
               {
                   assignedLoopType = LoopTypes.STARTSTOPSTEP;
                   return mc[0].ToString().Replace("SSS(", "").Replace(")", "");
               }
               else
               {
                   // Otherwise each expression is replaced in place by its expanded list and the
                   // loop stays LIST; "1,SSS(2,4,1),9" becomes "1,2,3,4,9". The returned text is
                   // the upper-cased, space-free form, so "a,sss(1,2,1)" comes back as "A,1,2".
                   for (int x = 0; x < mc.Count; x++)
                   {
                       Match m = mc[x];
                       string str = m.ToString();
                       string strValues = str.Replace("SSS(", "").Replace(")", "");
                       string[] anArray;
                       string result;
                       int numElts;
                       if (CalculateListOfValues(strValues, out anArray, out result, out numElts))
                       {
                           loopValue = loopValue.Replace(str, result);
                       }
                       else
                       {
                           throw new Exception("SSS is invalid.  Correct form SSS(1,20,1)");
                       }
                   }
               }
           }
           catch (Exception err)
           {
               // An invalid expression is only traced: the method returns the upper-cased text
               // with the expressions before it already replaced and the rest left as written.
               TraceMessage.Write("LoopCondition.cs ParseSSSValue ", err.Message, TraceMessageType.Error);
           }
           return loopValue;
       }

       /// <summary>
       /// This
       /// </summary>
       /// <param name="strValue"></param>
       /// <param name="Result"></param>
       /// <param name="strResult"></param>
       /// <param name="iNumElts"></param>
       /// <returns></returns>
       public static bool CalculateListOfValues(string strValue, out string[] Result, out string strResult, out int iNumElts)
       {
           // Expands a start,stop,step text into its values. Numbers are read with the invariant
           // culture, so the decimal separator is a point, and parts after the third are ignored.
           // A zero step shows a dialog and returns false; fewer than three parts or a non-number
           // is traced and returns false. Example: "0,1,0.25" gives 0, 0.25, 0.5, 0.75 and 1, with
           // a count of 5.
           List<string> retVal = new List<string>();
           iNumElts = 0;
           Result = null;
           strResult = "";

           try
           {
               string[] values = strValue.Split(',');

               double dStart = double.Parse(values[0], CultureInfo.InvariantCulture);
               double dStop = double.Parse(values[1], CultureInfo.InvariantCulture);
               double dStep = double.Parse(values[2], CultureInfo.InvariantCulture);
               if (dStep == 0)
               {
                   AppMessageDialog.Show("Step Cannot be Zero(0)",
                       "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Information);
                   return false;
               }

               // The step's sign comes from the direction from start to stop, whatever sign was
               // given: "5,1,1" runs 5, 4, 3, 2, 1 and "1,3,-1" runs 1, 2, 3. Start equal to stop
               // gives the single value start.
               if (dStep > 0 && dStart > dStop)
               {
                   dStep = -dStep;
               }

               if (dStep < 0 && dStop > dStart)
               {
                   dStep = -dStep;
               }

               // The stop value is included when the steps land on it. Each value is the start
               // plus a whole number of steps, so rounding errors do not add up, and one that
               // passes the stop by a rounding error (3 * 0.1 is 0.30000000000000004) still counts
               // as on it: within a millionth of a step.
               for (double x = dStart, i = 1; (dStep > 0 ? x <= dStop + dStep / 1000000 : x >= dStop + dStep / 1000000); x = dStart + i++ * dStep)
               {
                   // Values are written with the invariant culture, the same culture used to read
                   // them.
                   retVal.Add(x.ToString(CultureInfo.InvariantCulture));
               }
               Result = retVal.ToArray();
               strResult = string.Join(",", retVal.ToArray());
               iNumElts = retVal.Count;

               return true;
           }
           catch (Exception ex)
           {
               TraceMessage.Write("LoopCondition", "CalculateListOfValues " + ex.Message, TraceMessageType.Error);
               return false;
           }
       }

       /// <summary>
       /// The Array Index
       /// </summary>
       public int ArrayIndex
       {
           get
           {
               return arrayIndex;
           }
           set
           {
               arrayIndex = value;
           }
       }

       /// <summary>
       /// The 2D Array Index
       /// </summary>
       public string Array2DIndex
       {
           get
           {
               return array2DIndex;
           }
           set
           {
               array2DIndex = value;
           }
       }

       /// <summary>
       /// The scenario Index to where this scenario is present
       /// </summary>
       public long ScenarioID
       {
           get
           {
               return (int)scenarioID;
           }
           set
           {
               scenarioID = (int)value;
           }
       }

       /// <summary>
       /// Value
       /// </summary>
       public string DontRunCondition
       {
           get
           {
               return DontRunCond;
           }
           set
           {
               DontRunCond = value;
           }
       }

       /// <summary>
       /// Test Index
       /// </summary>
       public string TestIndex
       {
           get
           {
               return testIndex;
           }
           set
           {
               testIndex = value;
           }
       }

       /// <summary>
       /// IgnoreIntermediateResults
       /// </summary>
       [DefaultValue(false)]
       public bool IgnoreIntermediateResults
       {
           get
           {
               return ignoreIntermediateResults;
           }
           set
           {
               ignoreIntermediateResults = value;
           }
       }
       #region Serilaization
       // This method is called when the object is being serialzed to the given
       // SerializationInfo
       public void GetObjectData(SerializationInfo info,
                                 StreamingContext context)
       {
       }
       #endregion

       public LoopCondition Clone()
       {
           try
           {
               // Object initializer assignments run in the order written. LoopType is assigned
               // while the new object's strOrigValue is still null, so its setter does not rebuild
               // the list and the cloned LoopValues is kept. strOrigValue and name are then copied
               // straight to the fields, skipping the OriginalValue and LoopName setters.
               // Assigning strOrigValue before LoopType would instead rebuild the list from the
               // text, and for STARTSTOPSTEP could throw.
               return new LoopCondition()
               {
                   LoopValues = (ArrayList)this.LoopValues.Clone(),
                   LoopOnType = this.LoopOnType,
                   LoopType = this.LoopType,
                   name = this.name,
                   strOrigValue = this.strOrigValue,
                   ParamName = this.ParamName,
                   TestName = this.TestName,
                   TestIndex = this.TestIndex,
                   arrayIndex = this.arrayIndex,
                   array2DIndex = this.array2DIndex,
                   dataType = this.dataType,
                   isNullable = this.isNullable,
                   scenarioID = this.scenarioID,
                   LoopDetails = this.LoopDetails,
                   DontRunCond = this.DontRunCond,
                   IgnoreIntermediateResults = this.ignoreIntermediateResults
               };
           }
           catch (Exception err)
           {
               // Any exception is traced and the method falls through to return null, so callers
               // receive null rather than an exception.
               TraceMessage.Write(ToString(), "Clone " + err.Message, TraceMessageType.Error);
           }
           return null;
       }
   }
}
