/*
 * Checks the loop-setup form's inputs and copies them into a LoopCondition, showing a dialog and
 * returning false at the first check that fails. ValidateConditions is the entry point. It
 * branches on the selected radio button (start/stop/step, list, count or time). For the value
 * kinds it calls ValidateSSS or ValidateListValues, which parse the text and throw on bad input,
 * and for non-input parameters it can fall back to CreateDefaultValueLoop. Fields of the loop are
 * written as each check passes, so a false return can leave it partly filled. IsExceedMaxLoopCount
 * checks a scenario's total value count against a limit, and Validate2DArryIndex checks a row,col
 * index string.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Globalization;
using System.Collections.Generic;

using RALNOZA.QTMInterface;
using RALNOZA.QSPR;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects;
using RALNOZA.QsprTestObjects.Tests;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Parameters;

using RALNOZA.GlobalVariableManager;


namespace RALNOZA.QsprTestObjects.Loops
{
	public partial class LoopSetup : System.Windows.Forms.Form
	{
        /// <summary>
        /// This method verify the data 
        /// </summary>
		private bool ValidateConditions(ref LoopCondition loop, Button button)
		{
			// Any exception that escapes the checks below is written to the trace by the outer
			// catch, and control then falls through to the final return true.
			try
			{
		
				// Neither count nor time is selected, so this is a parameter loop (start/stop/step
				// or list). Only the first existing condition is inspected: if it is a BYCOUNT or
				// BYTIME loop, no parameter loop may be added beside it.
				if (radioCount.Checked == false  && radioTime.Checked == false )
				{
					if (loopScenario.Count>0 && ((LoopCondition)loopScenario.LoopConditions[0]).LoopType==LoopTypes.BYCOUNT)
					{
						AppMessageDialog.Show("Loop BYCOUNT exists, delete this Loop to add other loop conditions.", "QSPR - Loop Setup", 
							MessageBoxButtons.OK , MessageBoxIcon.Error,DialogResult.OK ,MessageDialogType.Critical );
						return false;
					}
					else if (loopScenario.Count>0 && ((LoopCondition)loopScenario.LoopConditions[0]).LoopType==LoopTypes.BYTIME)
					{
						AppMessageDialog.Show("Loop BYTIME exists, delete this Loop to add other loop conditions.", "QSPR - Loop Setup", 
							MessageBoxButtons.OK , MessageBoxIcon.Error,DialogResult.OK ,MessageDialogType.Critical );
						return false;
					}

					// Parameter loops need both a test node and a parameter node. Later steps cast
					// SelectedNode.Tag of each tree to BaseTest and ParameterCls.
					if (treeTest.SelectedNode==null || treeParam.SelectedNode==null)
					{
						AppMessageDialog.Show("Select a Test and a parameter","QSPR - Loop Setup" , MessageBoxButtons.OK , MessageBoxIcon.Information ,DialogResult.OK ,MessageDialogType.Information );
						return false;
					}
				}

				// Whitespace-only names count as empty, because the length is taken after Trim.
				if (txtLoopName.Text.Trim().Length==0 )
				{
					AppMessageDialog.Show("Loop name cannot be empty.","QSPR - Loop Setup" , MessageBoxButtons.OK , MessageBoxIcon.Information ,
						DialogResult.OK , MessageDialogType.Critical );
					return false;
				}

                // The name may not contain any of ScenarioHandler's separator strings. The four
                // checks run in this order and only the first match is reported. The text shown in
                // each message is a literal, so it must be kept in step with the matching constant
                // by hand.
                if (txtLoopName.Text.Contains(ScenarioHandler.LOOPS_SEP))
                {
                    AppMessageDialog.Show("Loop name cannot contain the string: \"_._\"",
                        "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                    return false;
                }

                if (txtLoopName.Text.Contains(ScenarioHandler.LOOPSCENARIO_SEP))
                {
                    AppMessageDialog.Show("Loop name cannot contain the string: \"_ _\"",
                        "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                    return false;
                }
                if (txtLoopName.Text.Contains(ScenarioHandler.LOOPVALUE_SEP))
                {
                    AppMessageDialog.Show("Loop name cannot contain the string: \"__\"",
                        "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                    return false;
                }

                if (txtLoopName.Text.Contains(ScenarioHandler.SEQUENCE_TESTNAME_SEP))
                {
                    AppMessageDialog.Show("Loop name cannot contain the string: \"_;_\"",
                        "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                    return false;
                }
				// The separator checks above ran on the untrimmed text, but the trimmed name is
				// what gets stored.
				loop.LoopName=txtLoopName.Text.Trim();

                if (radioSSS.Checked == true)
                {
                    ParameterCls tParam = (ParameterCls)treeParam.SelectedNode.Tag;
                    // ValidateDataTypeSSS rejects only Boolean parameters; every other data type
                    // may use start/stop/step.
                    if (ValidateDataTypeSSS(tParam) == false)
                    {
                        AppMessageDialog.Show(tParam.DataType + " data type not valid for Start, Stop, Step type parameter.", "QSPR - Loop Error",
                                       MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                        return false;
                    }
                    // For an input parameter the start/stop/step text must parse. Any exception
                    // from ValidateSSS aborts with its message, including the empty-message
                    // exception thrown for a wrong value count.
                    if (tParam.Type == IOType.INPUT)
                    {
                        try
                        {
                            ValidateSSS(tParam, loop);
                        }
                        catch (Exception exp)
                        {
                            AppMessageDialog.Show("Error Calcuating Start, Step, Stop values " + exp.Message, "QSPR - Loop Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Exception);
                            return false;
                        }
                    }
                    else
                    {
                        // Any IOType other than INPUT is handled more leniently. Empty
                        // start/stop/step text goes straight to default values. A parse failure
                        // offers default values only when the grid already has rows, and otherwise
                        // it aborts.
                        bool createDefaultValues = false;
                        try
                        {
                            if (textSSS.Text.Trim().Length != 0)
                            {
                                ValidateSSS(tParam, loop);
                            }
                            else
                            {
                                createDefaultValues = true;
                            }
                        }
                        catch (Exception exp)
                        {
                            if (dataGridLoop.Rows.Count > 0)
                            {
                                DialogResult dialogValue = AppMessageDialog.Show("Error Calculating Start, Stop, Step values.\nDo you want to include default values?", "QSPR - Loop Error", 
                                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Information);
                                if (dialogValue == DialogResult.Yes)
                                {
                                    createDefaultValues = true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                AppMessageDialog.Show("Error Calculating Start, Stop, Step values " + exp.Message, "QSPR - Loop Error",
                                                             MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                                return false;
                            }
                        }
                        try
                        {
                            if (createDefaultValues)
                            {
                                // The trimmed caption of the button that started validation is
                                // passed along to CreateDefaultValueLoop.
                                this.CreateDefaultValueLoop(loop, tParam, button.Text.Trim());
                            }
                        }
                        catch (Exception exp)
                        {
                            AppMessageDialog.Show("Error Calcuating Start, Stop, Step values " + exp.Message, "QSPR - Loop Error",
                                                                               MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Exception);
                            return false;
                        }
                    }
                }
                else if (radioList.Checked == true)
                {
                    // fileDetails stays empty unless the list is read from a file, so a typed list
                    // stores an empty LoopDetails.
                    string fileDetails = "";
                    if (chkListFromFile.Checked == true)
                    {
                        if (txtFilename.Text.Trim().Length == 0)
                        {
                            AppMessageDialog.Show("File Name cannot be empty.", "QSPR - Loop Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                            txtFilename.Focus();
                            return false;
                        }
                        string fileName = txtFilename.Text.Trim();
                        // With this box checked, the filename textbox holds a global variable
                        // name, and that variable's value is the path. A lookup that fails or
                        // returns an empty value aborts.
                        if (chkFileNameFromGV.Checked == true)
                        {
                            string fileNameFromGV = null;
                            if (QTMGlobalVariable.GetGlobalVariable(txtFilename.Text.Trim(), out fileNameFromGV) == true &&
                                                                                 string.IsNullOrEmpty(fileNameFromGV) == false)
                            {
                                fileName = fileNameFromGV;
                            }
                            else
                            {
                                AppMessageDialog.Show("Global Variable: " + fileName + " has invalid value.", "QSPR - Loop Error",
                                                                 MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                                return false;
                            }
                        }
                        // A relative path is resolved against the scheduler's tree name before the
                        // existence check.
                        fileName = PathUtils.ConvertToAbsolute(LoopFolder.Root.Scheduler.GlobalStatus.TreeName, fileName);
                        if (File.Exists(fileName) == false)
                        {
                            AppMessageDialog.Show("File " + fileName + " not found.", "QSPR - Loop Error",
                                                 MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                            txtFilename.Focus();
                            return false;
                        }
                        if (cmbFileColumnName.Text.Trim().Length == 0)
                        {
                            AppMessageDialog.Show("Column name cannot be empty.", "QSPR - Loop Error",
                                                MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                            cmbFileColumnName.Focus();
                            return false;
                        }
                        
                        string values;
                        string message;
                        // On success the column's values replace textList's text.
                        // ValidateListValues below then parses the file's contents exactly as if
                        // they had been typed.
                        if (LoopCondition.GetLoopValuesFromFile(fileName, LoopFolder.Root.Scheduler.GlobalStatus.TreeName,
                                                               cmbFileColumnName.Text.Trim(), GetSelectedRBValue(groupBoxFileType), out values, out message) == true)
                        {
                            this.textList.Text = values;
                        }
                        else
                        {
                            AppMessageDialog.Show(message, "QSPR - Loop Error",
                                               MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                            return false;
                        }

                        // LoopDetails records the file type, the textbox entry as typed (the
                        // variable name or unresolved path, not the resolved file), the column and
                        // the flag, joined by LOOP_DETAILS_SEP. For example: type, name, column,
                        // then "True" or "False".
                        fileDetails = GetSelectedRBValue(groupBoxFileType) + LoopCondition.LOOP_DETAILS_SEP + txtFilename.Text.Trim() +
                            LoopCondition.LOOP_DETAILS_SEP + cmbFileColumnName.Text.Trim() + LoopCondition.LOOP_DETAILS_SEP +
                            chkFileNameFromGV.Checked.ToString();
                    }
                    loop.LoopDetails = fileDetails;
                    ParameterCls tParam = (ParameterCls)treeParam.SelectedNode.Tag;
                    // Input parameters must have a list that parses. The file branch above has
                    // already replaced textList by this point.
                    if (tParam.Type == IOType.INPUT)
                    {
                        try
                        {
                            ValidateListValues(tParam, loop);
                        }
                        catch (Exception exp)
                        {
                            AppMessageDialog.Show("Error Calculating List " + exp.Message, "QSPR - Loop Error",
                                MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Exception);
                            return false;
                        }
                    }
                    else
                    {
                        // This follows the same pattern as start/stop/step, except that the list
                        // is parsed only when textList is non-empty. Empty text goes directly to
                        // default values.
                        bool createDefaultValues = false;
                        if (textList.Text.Trim().Length != 0)
                        {
                            try
                            {
                                ValidateListValues(tParam, loop);
                            }
                            catch (Exception exp)
                            {
                                if (dataGridLoop.Rows.Count > 0)
                                {
                                    DialogResult dialogValue = AppMessageDialog.Show("Error Calculating List Values.\nDo you want to include default values?", "QSPR - Loop Setup", 
                                        MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.Information);
                                    if (dialogValue == DialogResult.Yes)
                                    {
                                        createDefaultValues = true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    AppMessageDialog.Show("Error Calculating List Values" + exp.Message, "QSPR - Loop Setup", 
                                        MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                                    return false;
                                }
                            }
                        }
                        else
                        {
                            createDefaultValues = true;
                        }
                        try
                        {
                            if (createDefaultValues)
                            {
                                this.CreateDefaultValueLoop(loop, tParam, button.Text.Trim());
                            }
                        }
                        catch (Exception exp)
                        {
                            AppMessageDialog.Show("Error Calcuating list values " + exp.Message, "QSPR - Loop Error",
                                                                               MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Exception);
                            return false;
                        }
                    }
                }
                else if (radioCount.Checked == true)
                {
                    string count = "";
                    // Count loops are always stored as Integer, whatever parameter may be selected
                    // in the trees.
                    loop.LoopType = LoopTypes.BYCOUNT;
                    loop.DataType = DataType.Integer;
                    loop.IgnoreIntermediateResults = chkIgnoreIntermediateResults.Checked;
                    // When the count comes from a global variable, its value must parse as an int,
                    // and that value becomes OriginalValue. If the combo text is empty no check
                    // runs at all, and LoopDetails is left as an empty string.
                    if (chkLoopCountFromGV.Checked == true)
                    {
                        int loopCount = 0;
                        if (cmbLoopCount.Text.Trim().Length != 0)
                        {
                            string globalVariableName = cmbLoopCount.Text.Trim();
                            string globalVariableValue;
                            if (QTMGlobalVariable.GetGlobalVariable(globalVariableName, out globalVariableValue) == true && string.IsNullOrEmpty(globalVariableValue) == false)
                            {
                                if (int.TryParse(globalVariableValue, out loopCount) == false)
                                {
                                    AppMessageDialog.Show("Global Variable: " + globalVariableName + " does not contain a valid loop count value.", "QSPR - Loop Error",
                                                                                  MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                                    return false;
                                }
                                loop.OriginalValue = loopCount.ToString();
                                // Details are the flag and the variable name joined by the
                                // separator. The flag is bool.ToString, so it reads "True".
                                count = chkLoopCountFromGV.Checked.ToString() + LoopCondition.LOOP_DETAILS_SEP + cmbLoopCount.Text.Trim();
                            }
                            else
                            {
                                AppMessageDialog.Show("Global Variable: " + globalVariableName + " has invalid value.", "QSPR - Loop Error",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (cmbLoopCount.Text.Trim().Length != 0)
                        {
                            try
                            {
                                // Int32.MaxValue in oCount is replaced when the text is a number,
                                // and it is not stored. The LOOP_FOREVER text itself is kept as
                                // OriginalValue.
                                int oCount = Int32.MaxValue;
                                if (cmbLoopCount.Text.Trim() != LOOP_FOREVER)
                                {
                                    // Int32.Parse accepts surrounding whitespace but throws on
                                    // non-numeric text or values beyond Int32 range, for example
                                    // "3000000000". The catch below reports these failures.
                                    oCount = Int32.Parse(cmbLoopCount.Text);
                                    loop.OriginalValue = oCount.ToString();
                                }
                                else
                                    loop.OriginalValue = LOOP_FOREVER;
                            }
                            catch (Exception exp)
                            {
                                AppMessageDialog.Show("Error Calcuating Count " + exp.Message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, 
                                                                DialogResult.OK, MessageDialogType.Exception);
                                return false;
                            }
                        }
                        else
                        {
                            AppMessageDialog.Show("Count Value cannot be empty.", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, 
                                DialogResult.OK, MessageDialogType.Critical);
                            return false;
                        }
                    }

                    // count is set only on the global-variable path, so a typed count stores an
                    // empty LoopDetails.
                    loop.LoopDetails = count;

                }
                else if (radioTime.Checked == true)
                {
                    string time = "";
                    // Time loops are also forced to Integer. The unit (hours or minutes) comes
                    // from the selected radio button in groupBoxHoursMinutes.
                    loop.LoopType = LoopTypes.BYTIME;
                    loop.DataType = DataType.Integer;
                    loop.IgnoreIntermediateResults = chkIgnoreIntermediateResults.Checked;
                    if (chkLoopTimeFromGV.Checked == true)
                    {
                        int iLoopTime = 0;
                        // Unlike the count branch, the variable name is not checked for emptiness
                        // here. An empty name is passed straight to the lookup.
                        string globalVariableName = timeTxt.Text.Trim();
                        string globalVariableValue;
                        if (QTMGlobalVariable.GetGlobalVariable(globalVariableName, out globalVariableValue) == true && string.IsNullOrEmpty(globalVariableValue) == false)
                        {
                            if (int.TryParse(globalVariableValue, out iLoopTime) == false)
                            {
                                AppMessageDialog.Show("Global Variable: " + globalVariableName + " does not contain a valid loop count value.", "QSPR - Loop Error",
                                                           MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                                return false;
                            }

                            loop.OriginalValue = iLoopTime.ToString();
                            // Details hold three separated fields: the time unit, the flag
                            // ("True") and the variable name.
                            time = GetSelectedRBValue(groupBoxHoursMinutes) + LoopCondition.LOOP_DETAILS_SEP + chkLoopTimeFromGV.Checked.ToString() +
                                     LoopCondition.LOOP_DETAILS_SEP + timeTxt.Text.Trim();
                        }
                        else
                        {
                            AppMessageDialog.Show("Global Variable: " + globalVariableName + " has invalid value.", "QSPR - Loop Error",
                                                            MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Critical);
                            return false;
                        }
                    }
                    else
                    {
                        try
                        {
                            // The decimal Value of the spinner is stored as text, and the details
                            // hold only the time unit.
                            loop.OriginalValue = numericUpDownTime.Value.ToString();
                            time = GetSelectedRBValue(groupBoxHoursMinutes);
                        }
                        catch (Exception exp)
                        {
                            AppMessageDialog.Show("Error In Time: " + exp.Message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, 
                                                            DialogResult.OK, MessageDialogType.Exception);
                            return false;
                        }
                    }
                    loop.LoopDetails = time;
                }

                // Count and time loops have no test or parameter. Every other loop type records
                // the selected test and parameter names and the test's Index.
                if (loop.LoopType != LoopTypes.BYCOUNT && loop.LoopType != LoopTypes.BYTIME)
                {
                    loop.TestName = treeTest.SelectedNode.Text;
                    loop.ParamName = treeParam.SelectedNode.Text;

                    BaseTest tTest = (BaseTest)treeTest.SelectedNode.Tag;
                    loop.TestIndex = tTest.Index;

                    // The 2D index text is copied as entered when its box is visible. This method
                    // does not check its format.
                    if (txt2DArrayIndex.Visible == true)
                    {
                        loop.Array2DIndex = txt2DArrayIndex.Text;
                    }
                }
			}
			catch(Exception exp)
			{
				TraceMessage.Write(this.ToString(),"ValidateConditions " + exp.Message, TraceMessageType.Exception);
			}
			return true;
		}



        /// <summary>
        /// This method returns true if Number of scenarios is > 20000
        /// </summary>
        public static bool IsExceedMaxLoopCount(LoopScenarioValues loopValues)
        {
            // Returns false for a null or empty scenario and also when any exception occurs; the
            // exception is only traced.
            try
            {
                if (loopValues != null && loopValues.LoopConditions.Count > 0)
                {
                    int scenarioCount = 0;
                    // The value counts of all conditions are added, not multiplied. For example,
                    // conditions with 10, 5 and 3 values give 18, which is compared with
                    // MAX_NO_LIST_ENTRY.
                    for (int i = 0; i < loopValues.LoopConditions.Count; i++)
                    {
                        scenarioCount += ((LoopCondition)loopValues.LoopConditions[i]).LoopValues.Count;
                    }

                    // The comparison is strict, so a total equal to the limit is still allowed.
                    if (scenarioCount > LoopCondition.MAX_NO_LIST_ENTRY)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception exp)
            {
                TraceMessage.Write("LoopSetup", "IsExceedMaxLoopCount " + exp.Message, TraceMessageType.Exception);
                return false;
            }
        }

		/// <summary>
		/// This method validates the list of parameters
		/// </summary>
		private void ValidateListValues(ParameterCls tParam, LoopCondition loop)
		{
			try
			{
				string paramValue ="";
				// Line breaks become commas and the result is written back to the textbox, so
				// "1\r\n2,3" is both shown and parsed as "1,2,3". A lone "\n" is not converted.
				textList.Text = textList.Text.Replace("\r\n",",");
				string[] sepValues = textList.Text.Split(new char[]{','});

				if (textList.Text.Trim().Length >0)
				{
					
					foreach (string value in sepValues)
					{
                         loop.DataType = tParam.DataType;
                         loop.IsNullable = tParam.IsNullable;
              
						// Blank entries are skipped, so "1,,2" and a trailing comma are accepted.
						if (value.Trim() =="") continue;
						// The value type is checked only when DisplayHint is 0 or
						// DISPLAY_HINT_CONSTRAINT_LIST. The parse results are discarded, because
						// the calls serve only to throw on a malformed entry.
						if (tParam.DisplayHint == 0 || tParam.DisplayHint == DISPLAY_HINT_CONSTRAINT_LIST)
						{
							switch (loop.DataType)
							{
								case DataType.Integer:
									Int32.Parse(value.Trim());
									break;
								case DataType.Hex:
									// HexNumber takes digits without a prefix: "1F" parses, while
									// "0x1F" throws a FormatException.
									Int32.Parse(value.Trim() , NumberStyles.HexNumber);
									break;
								case DataType.Double:
									// The invariant culture makes '.' the decimal point, so "1.5"
									// parses the same on any machine culture.
									Double.Parse(value.Trim() , CultureInfo.InvariantCulture );
									break;
							
								case DataType.UnSignedByte:
									// Byte.Parse throws an OverflowException outside 0 to 255; for
									// example, "256" fails.
									Byte.Parse(value.Trim());
									break;
                                case DataType.Boolean:
                                    // Convert.ToBoolean accepts "true" or "false" in any case, but
                                    // "1" throws a FormatException.
                                    Convert.ToBoolean(value.Trim());
                                    break;
                                // Data types not listed here are not checked at this stage.
                                default:
                                    break;
							}
						}
					}
					loop.LoopType = LoopTypes.LIST;
					// The parsed entries are handed to ValidateValues, which supplies the value
					// stored as OriginalValue.
					paramValue = ValidateValues(tParam, textList.Text , loop.LoopType);
				}
				else
				{
					// With empty list text a scalar parameter keeps its current value, and an
					// array parameter gets an empty value.
					loop.LoopType = LoopTypes.LIST;
					if(tParam.NoOfElements ==1)
					{
						paramValue = tParam.Value;
					}
					else
					{
						paramValue = "";
					}
				}
				
				// ArrayIndex encodes the target: -1 means every element of an array ("All"), a
				// parsed number means one element, and -2 means a scalar parameter.
				if (tParam.NoOfElements > 1)
				{
					if (cmParamterIndex.Text=="All")
					{
						loop.ArrayIndex = -1;
					}
					else
					{
						// A non-numeric index text throws here, and the catch below reports it.
						loop.ArrayIndex = Int32.Parse(cmParamterIndex.Text);
					}
				}
				else
				{
					loop.ArrayIndex = -2;
				}
				loop.DataType = tParam.DataType;
                loop.IsNullable = tParam.IsNullable;
				loop.OriginalValue	= paramValue;

			}
			catch(Exception exp)
			{
				// The exception is rethrown as a plain Exception carrying only the message, which
				// is all the callers display.
				throw new Exception(exp.Message);
			}
		}

		private void Validate2DArryIndex(string loopIndex)
		{
			// Exactly two comma-separated parts, each an Int32, are required. "2,3" and "2, 3"
			// pass, while "2", "2,3,4" and "a,3" throw.
			string[] optIndexValue = loopIndex.Split(new char[]{','});
			if(optIndexValue.GetLength(0) != 2)
			{
				throw new Exception("Array index should be in the format row,col");
			}
			int Value1 , Value2;
			if(Int32.TryParse(optIndexValue[0] , out Value1))
			{
				if(Int32.TryParse(optIndexValue[1], out Value2))
				{
					return;
				}
				throw new Exception("Array index should be in the format row,col");
			}
			throw new Exception("Array index should be in the format row,col");
		}
		
		/// <summary>
		/// This method validates the Start, Step ,Stop values
		/// </summary>
		/// <param name="tParam"></param>
		/// <param name="loop"></param>
		private void ValidateSSS(ParameterCls tParam, LoopCondition loop)
		{
			try
			{
				string paramValue ="";
				// The parameter's constraints are split on ';' here, but nothing below reads the
				// result.
				string[] optValues = tParam.Constraints.Split(';');

				if (textSSS.Text.Trim().Length >0)
				{
					// Exactly three comma-separated values are required. Any other count throws
					// with an empty message, so callers show only their own prefix text.
					string[] sssValue = textSSS.Text.Trim().Split(new char[]{','});
					if (sssValue.Length!=3)
					{
						throw new Exception("");
					}
					
					//Validate
					switch(tParam.DataType)
					{
						case DataType.Integer:
							Int32.Parse(sssValue[0]);
							Int32.Parse(sssValue[1]);
							Int32.Parse(sssValue[2]);
							break;
						
						case DataType.Hex:
							Int32.Parse(sssValue[0] , NumberStyles.HexNumber);
							Int32.Parse(sssValue[1] , NumberStyles.HexNumber);
							Int32.Parse(sssValue[2] , NumberStyles.HexNumber);
							break;
						
						case DataType.Double:
							Double.Parse(sssValue[0] , CultureInfo.InvariantCulture );
							Double.Parse(sssValue[1] , CultureInfo.InvariantCulture );
							Double.Parse(sssValue[2] , CultureInfo.InvariantCulture );
							break;
						case DataType.UnSignedByte:
							Byte.Parse(sssValue[0] );
							Byte.Parse(sssValue[1] );
							Byte.Parse(sssValue[2] );
							break;
					}

					// Only non-empty start/stop/step text yields a STARTSTOPSTEP loop; its stored
					// value comes from ValidateValues.
					loop.LoopType	= LoopTypes.STARTSTOPSTEP;
					paramValue =  ValidateValues(tParam, textSSS.Text, loop.LoopType);
				}
				else
				{
					// Empty text gives a LIST loop with the parameter's current value for scalars
					// and an empty value for arrays. Only input parameters reach this path,
					// because the caller skips ValidateSSS on empty text for the others.
					loop.LoopType = LoopTypes.LIST;
					if(tParam.NoOfElements ==1)
					{
						paramValue = tParam.Value;
					}
					else
					{
						paramValue = "";
					}
				}

				// Uses the same ArrayIndex encoding as ValidateListValues: -1 for all elements, a
				// parsed number for one element, -2 for a scalar.
				if (tParam.NoOfElements > 1)
				{
					if (cmParamterIndex.Text=="All")
					{
						loop.ArrayIndex = -1;
					}
					else
					{
						loop.ArrayIndex = Int32.Parse(cmParamterIndex.Text);						
					}
				}
				else
				{
					loop.ArrayIndex = -2;
				}

				loop.DataType = tParam.DataType;
                loop.IsNullable = tParam.IsNullable;
				loop.OriginalValue = paramValue;
			}
			catch(Exception exp)
			{
				throw new Exception(exp.Message);
			}
		}

        /// <summary>
        /// Returns false only for Boolean. Any exception raised while reading the data type is
        /// swallowed, and the method then returns true.
        /// </summary>
        private bool ValidateDataTypeSSS(ParameterCls tParam)
        {
            try
            {
                DataType type = tParam.DataType;
                if (type == DataType.Boolean)
                {
                    return false;
                }
            }
            catch
            {
            }
			return true;
        }
	}
}
