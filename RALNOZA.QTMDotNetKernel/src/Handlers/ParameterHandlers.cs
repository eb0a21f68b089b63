/*
 * Converts test parameters between a two-dimensional object array exchanged with the host and
 * TestParameter objects keyed by Name, and turns their string values into typed method arguments
 * and back into text. CreateParameters reads the incoming array one row per parameter;
 * CreateArguments, CreateInputProperties, SetOutputParameterLimits and SetOutputProperties each
 * reparse that array and copy values or limits into tables the caller already holds, matching on
 * Name. Typed values come from GetActualValue, which switches on the DataType text. Arrays travel
 * as comma-separated text, and elements containing commas are wrapped in the _"_ marker, which
 * SetOutputArguments writes and SplitStringArrayParameter reads. GetParameterObject goes the other
 * way, emitting a 19-row array with one column per parameter.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RALNOZA.QTMDotNetKernel.Registry;
using System.Data;
using System.Globalization;

namespace RALNOZA.QTMDotNetKernel.Handlers
{
	/// <summary>
	/// This is a Test Parameter Handler Class.
	/// It handles all the stuff necessary to populate the ObjTestParameters collection class from a 2 dimensional Object, which
	/// represents the QClarity test test parameters
	/// </summary>
	public class ParameterHandler
	{
		/// <summary>
		/// Private constructor - this class is not meant to be instantiated
		/// </summary>
		private ParameterHandler() { }

		/// <summary>
		/// Compared against IOType with ordinal, case-sensitive equality, so "input" or "INPUT" is
		/// not treated as an input parameter.
		/// </summary>
		internal const string INPUT = "Input";
		internal const string OUTPUT = "Output";
        /// <summary>
        /// These type tags are matched exactly against DataType in GetActualValue and
        /// SetActualValueForArrayType; a tag with no case there yields null for a scalar and leaves
        /// an array argument unchanged.
        /// </summary>
        internal const string DOUBLE = "Double";
        internal const string SINGLE = "Single";
        internal const string DECIMAL = "Decimal";
		internal const string STRING = "String";
        internal const string CHAR = "Char";
        internal const string BYTE = "Byte";
        internal const string SBYTE = "SByte";
		internal const string BOOLEAN = "Boolean";
		internal const string VIRTUAL_PARAM_SUFFIX = "REF";
        /// <summary>
        /// Int32 is tagged "Int" rather than by its full type name, and with IsSingle set the same
        /// tag produces Int16 values.
        /// </summary>
        internal const string INTEGER = "Int";
        internal const string UINT32 = "UInt32";
        internal const string INT16 = "Int16";
        internal const string UINT16 = "UInt16";
        internal const string UINT64 = "UInt64";
        internal const string INT64 = "Int64";
        internal const string DATATABLE = "DataTable";
        internal const string OBJECT = "Object";
        internal const string NULLABLE = "Nullable`1";
		/// <summary>
		/// Three-character marker placed on both sides of an array element that contains a comma,
		/// so the element survives the comma split; the elements a and b,c are stored as
		/// a,_"_b,c_"_ .
		/// </summary>
		private const string STRING_ARRAY_SEPARATOR = "_\"_";
		
		/// <summary>
		/// Reads each row as one parameter: columns 0 to 8 are name, value, lower limit, upper
		/// limit, element count, IO type, unit, description and data type, column 9 is the checked
		/// flag and an optional column 10 holds an alternate name. A row is skipped when a cell in
		/// columns 0 to 9 is null, the count is not an integer, column 9 is not a bool or the Name
		/// is already a key; a null or non-object[,] argument gives an empty table.
		/// </summary>
		public static Hashtable CreateParameters(object sParams)
		{
			Hashtable m_colParams = new Hashtable();

			try
			{			
				object[,] oParams = (object[,])sParams;		
				if (oParams != null)
				{
					for (int i = 0; i < oParams.GetLength(0); i++)
					{
						try
						{
							TestParameter param = new TestParameter();
							param.Name = oParams[i,0].ToString();
							param.Value = oParams[i,1].ToString();
							param.LowerLimit = oParams[i,2].ToString();
							param.UpperLimit = oParams[i,3].ToString();
							param.NumberOfElements = int.Parse(oParams[i,4].ToString());
							param.IOType = oParams[i,5].ToString();
							param.UnitOfMeasure = oParams[i,6].ToString();
							param.Description = oParams[i,7].ToString();
							param.DataType = oParams[i,8].ToString();

							if (param.IsDataTable)
							{
								// For a data table the cell holds the DataTable object itself,
								// while Value above keeps only its ToString text; a cell of
								// another type makes the cast throw and the row is dropped.
								param.DataTableValue = (DataTable)oParams[i,1];
							}

							// Only true sets Checked; false leaves CheckedState as the new
							// TestParameter had it.
							if ((bool)oParams[i,9])
							{
								param.CheckedState = CheckState.Checked;
							}
							// When column 10 differs from column 0 ignoring case, the column 10
							// text becomes Name and hence the table key, and the column 0 text is
							// kept as DisplayName, which GetParameterObject writes back in row 0.
							try
							{
								//Use the display name instead
								if (oParams[i,10] != null && !string.IsNullOrEmpty(oParams[i,10].ToString()) && string.Compare(oParams[i, 10].ToString(), oParams[i, 0].ToString(), true) != 0)
								{
									//Use the display name instead
									param.Name = oParams[i,10].ToString();
									param.DisplayName = oParams[i,0].ToString();
								}
							}
							catch {/*This field does not exist*/}

							// Hashtable.Add throws on a repeated key, so a later row with the same
							// Name is dropped by the catch below and the first row wins.
							m_colParams.Add(param.Name, param);
						}
						catch {}
					}
				}
			}
			catch {}

			return m_colParams;
		}		
		
		/// <summary>
		/// Builds the outgoing layout, transposed from the one CreateParameters reads: each of the
		/// 19 rows is a field and each column a parameter, in Hashtable enumeration order, which
		/// need not match insertion order. Row 0 carries DisplayName or, when empty, Name, row 18
		/// the Name key, and rows 5 and 6 hold upper then lower limit, the reverse of incoming
		/// columns 2 and 3. Any exception, such as a value that is not a TestParameter, returns
		/// null.
		/// </summary>
		public static object GetParameterObject(Hashtable parameters)
		{
			try
			{
				object[,] oParams = new object[19, parameters.Count];
				int counter = 0;
				foreach (TestParameter param in parameters.Values)
				{
					oParams[0, counter] = string.IsNullOrEmpty(param.DisplayName) ? param.Name : param.DisplayName;
					oParams[1, counter] = param.DataType;
					oParams[2, counter] = param.NumberOfElements;
					if(param.IsDataTable)
					{
						oParams[3, counter] = param.DataTableValue;
					}
					else
					{
						oParams[3, counter] = param.Value;
					}
					oParams[4, counter] = param.IOType;
					oParams[5, counter] = param.UpperLimit;
					oParams[6, counter] = param.LowerLimit;
					oParams[7, counter] = param.UnitOfMeasure;
					oParams[8, counter] = param.Description;
					oParams[9, counter] = param.Constraints;
					oParams[10, counter] = param.DisplayHint; //m_DisplayHint
					oParams[11, counter] = true; //m_Browsable
					if (param.CheckedState == CheckState.Checked)
					{
						oParams[12, counter] = true;
					}
					else {oParams[12, counter] = false;}
					oParams[13, counter] = param.IsNullable;
					oParams[14, counter] = param.ParentName;
					// True only for an array whose NumberOfElements is -1; a fixed-length array or
					// a scalar gives false.
					oParams[15, counter] = (param.IsArray && (param.NumberOfElements == -1));
					oParams[16, counter] = param.IsEditableInTestPlan;
					oParams[17, counter] = param.CanEditResultValue;
					oParams[18, counter] = param.Name;
					counter ++;
				}
				return oParams;
			}
			catch
			{
				return null;
			}
		}		

		/// <summary>
		/// Same 19-row layout as the Hashtable overload, but the columns follow the list order.
		/// </summary>
		public static object GetParameterObject(ArrayList parameters)
		{
			try
			{
				object[,] oParams = new object[19,parameters.Count];
				int counter = 0;
				foreach (TestParameter param in parameters)
				{
					oParams[0,counter] = string.IsNullOrEmpty(param.DisplayName) ? param.Name : param.DisplayName;
					oParams[1,counter] = param.DataType;
					oParams[2,counter] = param.NumberOfElements;
					// Row 3 first gets the text value and is then replaced by the DataTable for a
					// data table, ending with the same content as the if/else in the Hashtable
					// overload.
					oParams[3,counter] = param.Value;
					if(param.IsDataTable)
					{
						oParams[3, counter] = param.DataTableValue;
					}
					oParams[4,counter] = param.IOType;
					oParams[5,counter] = param.UpperLimit;
					oParams[6,counter] = param.LowerLimit;
					oParams[7,counter] = param.UnitOfMeasure;
					oParams[8,counter] = param.Description;
					oParams[9,counter] = param.Constraints;
					oParams[10,counter] = param.DisplayHint; //m_DisplayHint
					oParams[11,counter] = true; //m_Browsable
					if (param.CheckedState == CheckState.Checked)
					{
						oParams[12,counter] = true;
					}
					else {oParams[12,counter] = false;}
					oParams[13,counter] = param.IsNullable;
					oParams[14,counter] = param.ParentName;
					oParams[15, counter] = (param.IsArray && (param.NumberOfElements == -1));
					oParams[16, counter] = param.IsEditableInTestPlan;
					oParams[17, counter] = param.CanEditResultValue;
					oParams[18,counter] = param.Name;
					counter ++;
				}
				return oParams;
			}
			catch
			{
				return null;
			}
		}		
		
		/// <summary>
		/// Copies Value, NumberOfElements and DataTableValue from each incoming Input row into the
		/// same-named entry of argumentParameters, changing those entries in place, then fills one
		/// slot per entry. Slot i takes the Input parameter whose Position is i, and slots without
		/// one stay null: entries at positions 0 (Input), 1 (Output) and 2 (Input) give [value0,
		/// null, value2]. Conversion errors propagate to the caller.
		/// </summary>
		public static object CreateArguments(Hashtable argumentParameters, object objParameters)
		{
			try
			{
				Hashtable testParameters = CreateParameters(objParameters);
				foreach (TestParameter param in testParameters.Values)
				{
					if(param.IOType == INPUT)
					{
						if (argumentParameters.Contains(param.Name))
						{
							TestParameter oTestParam = (TestParameter)argumentParameters[param.Name];
							oTestParam.Value = param.Value;
							oTestParam.NumberOfElements = param.NumberOfElements;
							oTestParam.DataTableValue = param.DataTableValue;
						}
					}
				}

				// Sized by all entries, outputs included, so a Position at or beyond Count is
				// never filled.
				object[] argumentInputParams = new object[argumentParameters.Count];

				for(int i=0; i< argumentParameters.Count; i++)
				{
					TestParameter param = GetTestParameter(argumentParameters, i, INPUT);

					if(param != null)
					{
						SetParameterValue(param, ref argumentInputParams[i]);
					}
				}
				return argumentInputParams;
			}
			catch 
			{
				throw;
			}

		}
		
        /// <summary>
        /// Refreshes limits, description and unit of each Output entry from the same-named incoming
        /// row, leaving value and element count alone. Errors are swallowed, so entries handled
        /// before a failure keep their new values.
        /// </summary>
        public static void SetOutputParameterLimits(Hashtable hashParameters, object objParameters)
		{
			try
			{
				Hashtable testParameters = CreateParameters(objParameters);
				foreach (TestParameter param in hashParameters.Values)
				{
					if(param.IOType == OUTPUT)
					{
						if(testParameters.Contains(param.Name))
						{
							TestParameter tpOutParam = (TestParameter)testParameters[param.Name];
							param.LowerLimit = tpOutParam.LowerLimit;
							param.UpperLimit = tpOutParam.UpperLimit;
							param.Description = tpOutParam.Description; 
							param.UnitOfMeasure = tpOutParam.UnitOfMeasure;
						}
					}
				}
			}
			catch 
			{
			}
		}

		/// <summary>
		/// Does not filter by IOType; each entry with a same-named incoming row is updated in place
		/// with its value, DataTable and element count, and its converted value is added to a new
		/// table under Name. Entries without an incoming row are absent from the result, and
		/// conversion errors propagate.
		/// </summary>
		public static Hashtable CreateInputProperties(Hashtable inputProperties, object objParameters)
		{
			try
			{
				Hashtable inputPropertiesArguments = new Hashtable();
                Hashtable testParameters = CreateParameters(objParameters);

				foreach (TestParameter param in inputProperties.Values)
				{
					if (testParameters.Contains(param.Name))
					{
						TestParameter tpInParam = (TestParameter)testParameters[param.Name];
						param.Value = tpInParam.Value;
						param.DataTableValue = tpInParam.DataTableValue;
						param.NumberOfElements = tpInParam.NumberOfElements;
						
						// This empty string is what comes back for an array whose DataType has no
						// case in SetActualValueForArrayType, since that method then returns its
						// argument unchanged.
						object oValue = "";
						SetParameterValue(param, ref oValue);
						inputPropertiesArguments.Add(param.Name, oValue);
					}
				}
				return inputPropertiesArguments;
			}
			catch { throw; }
		}

		/// <summary>
		/// Like SetOutputParameterLimits, but applies to every matched entry whatever its IOType
		/// and also copies NumberOfElements.
		/// </summary>
		public static void SetOutputProperties(Hashtable outputProperties, object objParameters)
		{
			try
			{
				Hashtable testParameters = CreateParameters(objParameters);
				foreach (TestParameter param in outputProperties.Values)
				{
					if (testParameters.Contains(param.Name))
					{
						TestParameter tpOutParam = (TestParameter)testParameters[param.Name];
						param.LowerLimit = tpOutParam.LowerLimit;
						param.UpperLimit = tpOutParam.UpperLimit;
						param.Description = tpOutParam.Description; 
						param.UnitOfMeasure = tpOutParam.UnitOfMeasure;
						param.NumberOfElements = tpOutParam.NumberOfElements;
					}
				}
			}
			catch {}
		}

		/// <summary>
		/// Linear scan returning the first entry with the given Position and IOType, or null; with
		/// two matching entries the one returned depends on Hashtable enumeration order.
		/// </summary>
		public static TestParameter GetTestParameter(Hashtable parameters, int position, string ioType)
		{
			try
			{
				foreach (TestParameter param in parameters.Values)
				{
					if (param.Position == position && param.IOType == ioType)
					{
						return param;
					}
				}

			}
			catch {}
			return null;
		}
        
        /// <summary>
        /// Converts one text value to the boxed type chosen by DataType, with IsSingle picking the
        /// narrower type for Int and Double; a DataType without a case returns null and parse
        /// failures propagate.
        /// </summary>
        private static object GetActualValue(TestParameter param, string paramValue)
        {
            object actualValue = null;
            try
            {
                switch (param.DataType)
                {

                    case ParameterHandler.INTEGER:

                        // Enum.Parse accepts a member name, matched case-sensitively, or its
                        // numeric text.
                        if (param.Type.IsEnum)
                        {
                            actualValue = Enum.Parse(param.Type, paramValue);
                            break;
                        }

                        else
                        {
                            // A 0x or 0X prefix is read as hexadecimal into Int32: "0x1F" gives
                            // 31, "0xFFFFFFFF" gives -1, and a bare "0x" leaves the result null.
                            bool HexFormatString = paramValue.ToUpper().StartsWith("0X");

                            if (HexFormatString == true)
                            {
                                string hexString = paramValue.Remove(0, 2);
                                if (hexString.Length > 0)
                                {
                                    actualValue = Int32.Parse(hexString, System.Globalization.NumberStyles.HexNumber);
                                }

                            }

                            else
                            {
                                // With IsSingle the Int tag means Int16, so "40000" overflows and
                                // throws.
                                if (param.IsSingle)
                                {
                                    actualValue = Int16.Parse(paramValue);
                                    break;
                                }
                                else
                                {
                                    // The words yes, on and true map to 1 and no, off and false to
                                    // 0, ignoring case; any other text goes to Int32.Parse in the
                                    // current culture.
                                    if (paramValue.ToLower() == "yes" || paramValue.ToLower() == "on" || paramValue.ToLower() == "true")
                                    {
                                        actualValue = 1;
                                        break;
                                    }
                                    else if (paramValue.ToLower() == "no" || paramValue.ToLower() == "off" || paramValue.ToLower() == "false")
                                    {
                                        actualValue = 0;
                                        break;
                                    }
                                    else
                                    {
                                        actualValue = Int32.Parse(paramValue);
                                        break;
                                    }

                                }

                            }


                        }
                        break;

                    case ParameterHandler.DOUBLE:
                        // Single is parsed in the current culture but Double in the invariant
                        // culture, so "1.5" always reads as 1.5 for a double but may parse
                        // differently as a single under a culture whose decimal separator is a
                        // comma.
                        if (param.IsSingle)
                        {
                            actualValue = Single.Parse(paramValue);
                            break;
                        }
                        else
                        {
                            actualValue = Double.Parse(paramValue, CultureInfo.InvariantCulture);
                            break;
                        }

                    case ParameterHandler.BOOLEAN:
                        {
                            actualValue = false;

                            // "1" and, ignoring case, true, yes and on give true; anything else
                            // goes to Convert.ToBoolean, which accepts only true or false text,
                            // ignoring case and surrounding spaces, and throws FormatException
                            // otherwise, so "0", "no" and "off" throw.
                            if (paramValue == "1" ||
                                paramValue.ToLower() == "true" ||
                                paramValue.ToLower() == "yes" ||
                                paramValue.ToLower() == "on")
                            {

                                actualValue = true;
                                break;
                            }
                            else
                            {
                                actualValue = Convert.ToBoolean(paramValue);
                                break;
                            }
                        }

                    // These parse in the current culture and throw on out-of-range text, such as
                    // "256" for Byte or "-1" for the unsigned types.
                    case ParameterHandler.BYTE:
                        actualValue = Byte.Parse(paramValue);
                        break;

                    case ParameterHandler.UINT32:
                        actualValue = UInt32.Parse(paramValue);
                        break;

                    case ParameterHandler.UINT16:
                        actualValue = UInt16.Parse(paramValue);
                        break;

                    case ParameterHandler.UINT64:
                        actualValue = UInt64.Parse(paramValue);
                        break;

                    case ParameterHandler.INT16:
                        actualValue = Int16.Parse(paramValue);
                        break;

                    case ParameterHandler.INT64:
                        actualValue = Int64.Parse(paramValue);
                        break;

                    case ParameterHandler.DECIMAL:
                        actualValue = Decimal.Parse(paramValue);
                        break;

                    case ParameterHandler.SINGLE:
                        actualValue = Single.Parse(paramValue);
                        break;

                    case ParameterHandler.SBYTE:
                        actualValue = SByte.Parse(paramValue);
                        break;

                    case ParameterHandler.CHAR:
                        // Surrounding spaces are trimmed and exactly one character must remain, so
                        // the array text "a, b" yields 'a' and 'b'.
                        actualValue = Char.Parse(paramValue.Trim());
                        break;

                    case ParameterHandler.STRING:
                        actualValue = paramValue;
                        break;
                }
            }
            catch { throw; }
            return actualValue;
        }
        
        /// <summary>
        /// Chooses the DataTable for a data table, a scalar conversion when the parameter is
        /// neither an array nor a by-reference array type (whose Type.Name ends in "[]&amp;", as in
        /// "Int32[]&amp;"), and an array conversion otherwise; the result goes out through the ref
        /// argument and conversion errors propagate.
        /// </summary>
        private static void SetParameterValue(TestParameter param, ref object objArgument)
		{
			try
			{
				if (param.IsDataTable)
				{
					objArgument = param.DataTableValue;
				}
				else if (!param.IsArray && !param.Type.Name.EndsWith("[]&"))
				{
					if(param.IsNullable)
					{
						// A nullable parameter with null or empty Value yields null instead of a
						// parse error.
						objArgument = string.IsNullOrEmpty(param.Value) ? null : GetActualValue(param, param.Value);
					}
					else
					{
						objArgument = GetActualValue(param, param.Value);
					}
				}

				else 
				{					
					//array type passed by value
					objArgument = SetActualValueForArrayType(param, objArgument);
				}
			}
			catch { throw; }
		}

		#region string array

		/// <summary>
		/// Splits comma-separated text into elements while keeping commas inside a _"_ ... _"_
		/// pair, then strips the markers. a,_"_b,c_"_,d gives a, b,c and d; a trailing comma adds
		/// an empty element, so "a," gives a and an empty string; null or empty input gives one
		/// empty string.
		/// </summary>
		internal static string[] SplitStringArrayParameter(string paramString)
		{
			ArrayList stringArray = new ArrayList();
			
			if(paramString != null && paramString.Length > 0)
			{
				bool bStop = false;
				bool bAddEmptyString = true;

				string temp = paramString;
				SearchState state = SearchState.state1;

				// Each time a split point is found the text before it is emitted, temp is cut to
				// what follows and i is reset to -1, so the next pass starts at index 0 of the
				// shorter string.
				for(int i=0; !bStop; i++)
				{					
					// Running past the end forces the final state so the remaining text becomes
					// the last element.
					if(i>temp.Length - 1)
					{
						state = SearchState.state8;
						bStop = true;
					}

					switch(state)
					{
						// Plain text; a comma marks a split, which is acted on one iteration
						// later, when i is just past the comma and Substring(0, i) includes it.
						case SearchState.state1:
							if(temp[i] == '_')
							{
								state = SearchState.state2;
							}
							else if(temp[i] == ',')
							{
                                state = SearchState.state8;
							}
							continue;

						case SearchState.state2:
							if(temp[i] == '"')
							{
								state = SearchState.state3;
							}
							else if(temp[i] == ',')
							{
								state = SearchState.state8;
							}
							else
							{
								state = SearchState.state1;
							}
							continue;

						// A '_' here completes an opening marker, after which commas are ignored
						// until the closing marker; clearing bAddEmptyString stops an unterminated
						// marker that ends in a comma from adding an extra empty element.
						case SearchState.state3:
							if(temp[i] == '_')
							{
								state = SearchState.state4;
								bAddEmptyString = false;
							}
							else if(temp[i] == ',')
							{
								state = SearchState.state8;
							}
							else 
							{
								state = SearchState.state1;
							}
							continue;

						case SearchState.state4:
							if(temp[i] == '_')
							{
								state = SearchState.state5;
							}
							continue;

						case SearchState.state5:
							if(temp[i] == '"')
							{
								state = SearchState.state6;
							}
							else 
							{
								state = SearchState.state4;
							}
							continue;

						// A '_' here completes the closing marker and re-enables the trailing
						// empty element.
						case SearchState.state6:
							if(temp[i] == '_')
							{
								state = SearchState.state7;
								bAddEmptyString = true;
							}
							else 
							{
								state = SearchState.state4;
							}
							continue;
						
						// Text after a closing marker, up to the next comma, stays in the same
						// element.
						case SearchState.state7:
							if(temp[i] == ',')
							{
								state = SearchState.state8;
							}
							continue;

						case SearchState.state8:					
							break;

						default:
							continue;
					}
					if(!bStop && i<=temp.Length - 1)
					{
						// Trimming commas before removing the markers keeps commas that sit just
						// inside a marker, so _"_,a_"_,b gives ,a and b.
						string sEle = temp.Substring(0, i).Trim(new char[] {','}).Replace(STRING_ARRAY_SEPARATOR, "");
						stringArray.Add(sEle);
						temp = temp.Substring(i);
						i=-1;
						state = SearchState.state1;
					}
					else
					{
						bStop = true;
					}

					if(bStop)
					{
						if(temp.Length == 0)
						{
							stringArray.Add("");
						}
						else if(temp.EndsWith(",") && bAddEmptyString == true)
						{
							stringArray.Add(temp.Trim(new char[] {','}).Replace(STRING_ARRAY_SEPARATOR, ""));
							stringArray.Add("");
						}
						else 
						{
							stringArray.Add(temp.Replace(STRING_ARRAY_SEPARATOR, ""));
						}
					}
				}
			}
			// Null or empty input arrives here with no elements.
			if(stringArray.Count == 0)
			{
				stringArray.Add("");
			}
			string[] ret = new string[stringArray.Count];
			for(int i =0; i< stringArray.Count; i++)
			{
				ret[i] = stringArray[i].ToString();
			}
			return ret;
		}

		/// <summary>
		/// Splits Value with a plain comma split for non-string types, with no marker handling, or
		/// the marker-aware split for strings, converts each piece with GetActualValue and unboxes
		/// it into an array of the matching element type. An empty Value still yields one empty
		/// piece, which fails to parse for numeric and boolean types; a DataType without a case
		/// returns objArgument unchanged.
		/// </summary>
		private static object SetActualValueForArrayType(TestParameter param, object objArgument)
		{
			string[] paramValues;

			if(param.DataType != STRING)
			{
				paramValues= param.Value.Split(new char[] {','});
			}
			else
			{
				paramValues = SplitStringArrayParameter(param.Value);
			}

			int length = paramValues.Length;

			switch(param.DataType)
			{
				case INTEGER:
					// The unbox must match the boxed type exactly; with IsSingle GetActualValue
					// returns Int16 for ordinary decimal text, which unboxes to short.
					if(param.IsSingle)
					{
						short[] ret = new short[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (short)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					else
					{
						int[] ret = new int[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (int)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;
				
				case DOUBLE:
					if(param.IsSingle)
					{
						float[] ret = new float[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (float)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					else
					{
						double[] ret = new double[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (double)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;

                case BOOLEAN:
					{
						bool[] ret = new bool[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (bool)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;

                case BYTE:
                    {
                        byte[] ret = new byte[length];
                        for (int i = 0; i < length; i++)
                        {
                            ret[i] = (byte)GetActualValue(param, paramValues[i]);
                        }

                        objArgument = ret;
                    }
                    break;

                case STRING:
					{
						string[] ret = new string[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (string)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;

				case UINT32:
					{
						uint[] ret = new uint[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (uint)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;

				case UINT16:
					{
						ushort[] ret = new ushort[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (ushort)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;

				case UINT64:
					{
						ulong[] ret = new ulong[length];

						for (int i = 0; i<length; i++)
						{
							ret[i] = (ulong)GetActualValue(param, paramValues[i]);
						}						

						objArgument = ret;
					}
					break;
                    
				case INT16:
					{
						short[] ret = new short[length];

						for(int i=0; i<length; i++)
						{
							ret[i] = (short)GetActualValue(param, paramValues[i]);
						}						

						objArgument = ret;
					}
					break;

				case INT64:
					{
						long[] ret = new long[length];

						for(int i=0; i<length; i++)
						{
							ret[i] = (long)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;

				case DECIMAL:
					{
						decimal[] ret = new decimal[length];

						for(int i=0; i<length; i++)
						{
							ret[i] = (decimal)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;

				case SINGLE:
					{
						float[] ret = new float[length];
						for(int i=0; i<length; i++)
						{
							ret[i] = (float)GetActualValue(param, paramValues[i]);
						}
						objArgument = ret;
					}
					break;

				case SBYTE:
					{
						sbyte[] ret = new sbyte[length];

						for(int i=0; i<length; i++)
						{
							ret[i] = (sbyte)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;

				case CHAR:
					{
						char[] ret = new char[length];

						for(int i=0; i<length; i++)
						{
							ret[i] = (char)GetActualValue(param, paramValues[i]);
						}

						objArgument = ret;
					}
					break;
			}

			return objArgument;
		}


		#endregion string array
		
        /// <summary>
        /// Joins the array's elements with commas into Value, without the marker that
        /// SetOutputArguments adds, and sets NumberOfElements to the array length; an element whose
        /// ToString throws, such as a null, is skipped. A null or empty array leaves Value
        /// unchanged, and the result is false on every path.
        /// </summary>
        public static bool SetOutputProperty(TestParameter param, Array arrayOutput)
		{
			try
			{
				if(arrayOutput != null)
				{
					param.NumberOfElements = arrayOutput.Length;
					for(int i=0; i< arrayOutput.Length; i++)
					{
						try
						{
							if(i==0)
							{
								param.Value = arrayOutput.GetValue(i).ToString();
							}
							else
							{
								param.Value = param.Value + "," + arrayOutput.GetValue(i).ToString();
							}
						}
						catch {}
					}
				}
			}
			catch {}

			return false;
		}

		/// <summary>
		/// Writes each returned argument i into the Output parameter whose Position is i: scalars
		/// as ToString text, or an empty string for a null nullable value, and arrays as
		/// comma-joined text with NumberOfElements set to their length. A failure on one argument
		/// is swallowed and leaves that parameter unchanged or partly written; false comes only
		/// when objResultArguments itself cannot be read, as when it is null.
		/// </summary>
		public static bool SetOutputArguments(Hashtable parameters, object[] objResultArguments)
		{
			try
			{
				for(int i=0; i < objResultArguments.GetLength(0); i++)
				{
					try
					{
						TestParameter param = GetTestParameter(parameters, i, OUTPUT);

						if(param != null)
						{
							if(param.IOType == OUTPUT)
							{
								if (!param.IsArray && !param.Type.Name.EndsWith("[]&"))
								{
									if(param.IsNullable && objResultArguments[i] == null)
									{
										param.Value = "";
									}
									else
									{
										param.Value = objResultArguments[i].ToString();
									}
								}
								else 
								{
									Array arrayOutput = (Array)objResultArguments[i];

									param.NumberOfElements = arrayOutput.Length;
									param.Value = "";
									for(int arrayIndex=0; arrayIndex < param.NumberOfElements; arrayIndex++)
									{
										try
										{
											if(arrayIndex==0)
											{
												// Elements containing a comma are wrapped in the
												// marker so SplitStringArrayParameter can recover
												// them: the array x,y and z becomes _"_x,y_"_,z.
												if(arrayOutput.GetValue(arrayIndex).ToString().Contains(","))
												{
													param.Value = STRING_ARRAY_SEPARATOR + arrayOutput.GetValue(arrayIndex).ToString() + STRING_ARRAY_SEPARATOR;	
												}
												else
												{
													param.Value = arrayOutput.GetValue(arrayIndex).ToString();	
												}
											}
											else
											{
												if(arrayOutput.GetValue(arrayIndex).ToString().Contains(","))
												{
													param.Value = param.Value + ",_\"_" + arrayOutput.GetValue(arrayIndex).ToString() + STRING_ARRAY_SEPARATOR;	
												}
												else
												{
													param.Value = param.Value + "," + arrayOutput.GetValue(arrayIndex).ToString();	
												}
											}
										}
										catch{}
									}
								}
							}
						}
					}
					catch{}
				}
				return true;
			}
			catch {}

			return false;
		}
		
		/// <summary>
		/// The return value goes to the parameter marked as the return value.
		/// </summary>
		public static bool SetReturnValue(Hashtable parameters, object objReturnValue)
		{
			try
			{
				// Only the first flagged entry is written, and with several flagged entries which
				// one comes first depends on Hashtable order; a null objReturnValue makes ToString
				// throw and gives false, as does finding no flagged entry.
				foreach(TestParameter param in parameters.Values)
				{				
					if (param.ReturnValue == true)
					{
						param.Value = objReturnValue.ToString();
						return true;
					}
				}
			}
			catch (Exception)
			{
				return false;
			}
			return false;
		}

        /// <summary>
        /// States of the split automaton: state1 plain text, state2 after '_', state3 after '_"',
        /// state4 inside a marked element, state5 and state6 partway through a closing marker,
        /// state7 after the closing marker, state8 a split point or the end.
        /// </summary>
        private enum SearchState
        {
            state1 = 0,
            state2 = 1,
            state3 = 2,
            state4 = 3,
            state5 = 4,
            state6 = 5,
            state7 = 6,
            state8 = 7
        }
		
	}

	public class PropertyHandler
	{
		#region Private variables

		private bool createNewInstance;
		private string descriptiveName = "";
		private string targetName = "";
		private string failString = "False";

		#endregion Private variables

		/// <summary>
		/// Expects a four-item object[] holding descriptive name, target name, fail string and the
		/// new-instance flag. Any failure, such as a short or non-array argument, is swallowed, so
		/// items read before it are kept and the rest stay at "", "", "False" and false.
		/// </summary>
		public PropertyHandler(object objProperties)
		{
			try
			{
				object[] o = (object[])objProperties;
				descriptiveName = o[0].ToString();
				targetName = o[1].ToString();
				failString = o[2].ToString();
				createNewInstance = Convert.ToBoolean(o[3]);
			}
			catch {}
		}

		#region Public property accessors

		public string DescriptiveName
		{
			get {return descriptiveName;}
		}

		public string TargetName
		{
			get {return targetName;}
		}

		public string FailString
		{
			get {return failString;}
		}

		public bool CreateNewInstance
		{
			get {return createNewInstance;}
			set {createNewInstance = value;}
		}

		#endregion Public property accessors
	}
}
