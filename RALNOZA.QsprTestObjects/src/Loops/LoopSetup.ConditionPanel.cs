/*
 * Validates and normalizes loop parameter values typed by the user, builds default list loops from
 * a parameter's limits, and keeps the loop grid and its editing panel in step.
 * ProcessScenarioInput turns the panel into a LoopCondition and adds it as a new grid column or
 * overwrites an existing one. It then calls ColumnChanged, which loads the stored condition back
 * into the panel through AssignLoopNameValues. Grid columns from index 4 onward map one to one
 * onto loopScenario.LoopConditions, so the condition index is the column index minus 4 in both
 * directions. The methods share form state in currLoopCond, currentCol and userEdited, and
 * AssignLoopNameValues clears userEdited after a refill so that a later column change prompts only
 * after real edits.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using RALNOZA.QsprShared;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Loops
{
    public partial class LoopSetup : Form
    {
        /// <summary>
        /// ValidateValues compares each of these values against tParam.DisplayHint to choose how
        /// input is checked. The two true/false values share one branch, and any hint not listed
        /// here passes input through unchanged.
        /// </summary>
        private const int DISPLAY_HINT_YES_NO = 4096;
        private const int DISPLAY_HINT_TRUE_FALSE = 2;
        private const int DISPLAY_HINT_TRUE_FALSE_ALT = 12288;
        private const int DISPLAY_HINT_ON_OFF = 8192;
        private const int DISPLAY_HINT_CONSTRAINT_LIST = 256;
        private const int DISPLAY_HINT_NAME_VALUE_LIST = 8;

        //Validate user Inputs for each parameter
        #region ValidateValues

        private string ValidateValues(ParameterCls tParam, string userinput, LoopTypes looptype)
        {
            // Checks comma-separated input against tParam's display hint and constraints and
            // returns the text to store. The boolean styles come back as 0/1 lists and names come
            // back as their numbers. Constraint lists and unknown hints return the input as typed.
            // Every rejection is raised as an Exception whose message starts with " - Invalid
            // Value: " followed by the offending entry.
            string retVals = userinput;
            bool firstIsNumber=false;

            try
            {
                retVals = userinput;
                firstIsNumber = false;
                // The boolean branches compare entries without trimming them, so "yes, no" fails
                // on " no". The list branches trim or parse each entry, and both of those tolerate
                // surrounding spaces.
                string[] vals = userinput.Split(',');
                
                try
                {
                    // Only the first entry decides whether the whole input is read as numbers or
                    // as words, and every later entry must then use the same form. Parsing uses
                    // the invariant culture, so "1.5" counts as numeric.
                    double.Parse(vals[0], CultureInfo.InvariantCulture);
                    firstIsNumber = true;
                }
                catch
                {
                    firstIsNumber = false;
                }
                // Only the constraint-list branch and the empty-input case use these pieces. The
                // name/value branch parses tParam.Constraints itself.
                string[] consts = tParam.Constraints.Split(';');

                // An empty entry skips validation altogether. It returns the first full
                // constraint.
                if (userinput.Length > 0)
                {
                    switch (tParam.DisplayHint)
                    {
                        #region Booleans on/off (Relays)

                        // Yes/No style. "1" and "0" are accepted only when the first entry was
                        // numeric, and "yes" and "no" only when it was not, with case ignored.
                        // Each accepted entry is rewritten as 1 or 0, so "Yes,NO" becomes "1,0",
                        // while "1,yes" throws on "yes" and asks for 0 or 1.
                        case DISPLAY_HINT_YES_NO:
                            retVals = "";
                            // retVals is rebuilt from empty, with a comma before every value after
                            // the first, so the output holds exactly as many entries as the input.
                            for (int i = 0; i < vals.Length; i++)
                            {
                                switch (vals[i].ToLower())
                                {
                                    case "1":
                                        if (firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",1" : "1";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + vals[i] + ".\n ";
                                            message += "Please enter Yes or No";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "yes":
                                        if (!firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",1" : "1";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + vals[i] + ".\n ";
                                            message += "Please enter 0 or 1";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "0":
                                        if (firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",0" : "0";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + vals[i] + ".\n ";
                                            message += "Please enter Yes or No";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "no":
                                        if (!firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",0" : "0";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + vals[i] + ".\n ";
                                            message += "Please enter 0 or 1";

                                            throw new Exception(message);
                                        }
                                        break;

                                    // Any other text lands here and rejects the whole input. That
                                    // includes numbers other than 0 and 1, such as "2" or "1.0",
                                    // and the blank entry left by a trailing comma.
                                    default:
                                        string message1 = " - Invalid Value: " + vals[i] + ".\n ";
                                        message1 += "The valid values are: On,Off OR 0,1";

                                        throw new Exception(message1);
                                }
                            }
                            break;

                        #endregion

                        #region Booleans on/off (PMUs)
                        
                        // True/False style, used for both hint values. The rules match the Yes/No
                        // branch, with "true" and "false" as the words, so "TRUE,false" becomes
                        // "1,0" and "0,true" throws on "true".
                        case DISPLAY_HINT_TRUE_FALSE:
                        case DISPLAY_HINT_TRUE_FALSE_ALT:
                            retVals = "";
                            for(int i  = 0; i < vals.Length; i++)
                            {
                                string curInput = vals[i];

                                switch (curInput.ToLower())
                                {
                                    case "1":
                                        if (firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",1" : "1";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + curInput + ".\n ";
                                            message += "Please enter True or False";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "true":
                                        if (!firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",1" : "1";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + curInput + ".\n ";
                                            message += "Please enter 0 or 1";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "0":
                                        if (firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",0" : "0";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + curInput + ".\n ";
                                            message += "Please enter True or False";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "false":
                                        if (!firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",0" : "0";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + curInput + ".\n ";
                                            message += "Please enter 0 or 1";

                                            throw new Exception(message);
                                        }
                                        break;

                                    // A trailing comma yields a blank last entry, which fails
                                    // here, so "true," is rejected even though "true" alone is
                                    // accepted.
                                    default:
                                        string message1 = " - Invalid Value: " + curInput + ".\n ";
                                        message1 += "The valid values are: True,False OR 1,0";

                                        throw new Exception(message1);
                                }   
                            }
                            break;

                        #endregion

                        #region On/Off values

                        // On/Off style, with the same first-entry rule: "Off,on" becomes "0,1",
                        // "0,0,1" stays "0,0,1", and "on,1" throws on "1" and asks for On or Off.
                        case DISPLAY_HINT_ON_OFF:
                            retVals = "";
                            for (int i = 0; i < vals.Length; i++)
                            {
                                switch (vals[i].ToLower())
                                {
                                    case "1":
                                        if (firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",1" : "1";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + vals[i] + ".\n ";
                                            message += "Please enter On or Off";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "on":
                                        if (!firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",1" : "1";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + vals[i] + ".\n ";
                                            message += "Please enter 0 or 1";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "0":
                                        if (firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",0" : "0";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + vals[i] + ".\n ";
                                            message += "Please enter On or Off";

                                            throw new Exception(message);
                                        }
                                        break;

                                    case "off":
                                        if (!firstIsNumber)
                                        {
                                            retVals += (retVals.Length > 0) ? ",0" : "0";
                                        }
                                        else
                                        {
                                            string message = " - Invalid Value: " + vals[i] + ".\n ";
                                            message += "Please enter 0 or 1";

                                            throw new Exception(message);
                                        }
                                        break;

                                    default:
                                        string message1 = " - Invalid Value: " + vals[i] + ".\n ";
                                        message1 += "The valid values are: On,Off OR 0,1";

                                        throw new Exception(message1);
                                }
                            }
                            break;

                        #endregion

                        #region Constraint list

                        // Constraint list: every value the input describes must equal one of the
                        // semicolon-separated constraints. When all of them match, the input is
                        // returned exactly as typed.
                        case DISPLAY_HINT_CONSTRAINT_LIST:
                            ArrayList listValues = new ArrayList();

                            // Expand start,stop,step into the single values it describes.
                            if (looptype == LoopTypes.STARTSTOPSTEP)
                            {
                                // Integer parsing is tried first. Any failure in this block falls
                                // to the catch, which parses all three entries as doubles and
                                // repeats the step check. That covers a non-integer entry, fewer
                                // than three entries, and the step check below.
                                try
                                {
                                    int start = int.Parse(vals[0]);
                                    int stop = int.Parse(vals[1]);
                                    int step = int.Parse(vals[2]);
                                    // When the step is zero or less and start is above stop, no
                                    // error is raised. The for loop below then adds nothing, so
                                    // the constraint check has no values to test.
                                    if (step <= 0 && start <= stop)
                                    {
                                        throw new Exception(" - Invalid Value: " + vals[2] + ".\n The step must be greater than zero");
                                    }
                                    // The range includes its stop value. For example, "1,5,2"
                                    // expands to 1, 3 and 5. A step of zero or less is rejected
                                    // when start does not exceed stop.
                                    for (int v = start; v <= stop; v += step)
                                    {
                                        listValues.Add(v);
                                    }
                                }
                                catch
                                {
                                    // Decimal example: "0.5,1.5,0.5" fails int.Parse on "0.5" and
                                    // lands here, giving 0.5, 1.0 and 1.5. Fewer than three
                                    // entries throw IndexOutOfRangeException here, and the outer
                                    // catch passes on only its message.
                                    double start = double.Parse(vals[0], CultureInfo.InvariantCulture);
                                    double stop = double.Parse(vals[1], CultureInfo.InvariantCulture);
                                    double step = double.Parse(vals[2], CultureInfo.InvariantCulture);
                                    if (step <= 0 && start <= stop)
                                    {
                                        throw new Exception(" - Invalid Value: " + vals[2] + ".\n The step must be greater than zero");
                                    }
                                    for (double v = start; v <= stop; v += step)
                                    {
                                        listValues.Add(v);
                                    }
                                }
                            }
                            else
                            {
                                // For every loop type other than start,stop,step, the raw
                                // comma-separated entries are checked one by one.
                                for (int i = 0; i < vals.Length; i++)
                                {
                                    listValues.Add(vals[i]);
                                }
                            }

                            for (int v = 0; v < listValues.Count; v++)
                            {
                                bool matched = false;
                                // firstIsNumber sets how values are compared. Words are compared
                                // as trimmed strings and numbers as doubles, so an entry "02"
                                // matches a constraint "2" only when the first entry is numeric.
                                for (int c = 0; c < consts.Length; c++)
                                {
                                    if (!firstIsNumber)
                                    {
                                        matched = (listValues[v].ToString().Trim() == consts[c].Trim());
                                    }
                                    else
                                    {
                                        matched = (Convert.ToDouble(listValues[v]) == Convert.ToDouble(consts[c]));
                                    }

                                    if (matched)
                                    {
                                        break;
                                    }
                                }

                                // The first value that matches no constraint stops the whole
                                // check. The message lists the raw Constraints string, semicolons
                                // included.
                                if (!matched)
                                {
                                    string message = " - Invalid Value: " + listValues[v].ToString() + ".\n ";

                                    message += "The valid values are: " + tParam.Constraints;

                                    throw new Exception(message);
                                }

                                // The check reassigns the original input for each value it passes,
                                // so the stored text is always what the user typed and never the
                                // expanded list.
                                retVals = userinput;
                            }
                            break;

                        #endregion
                        
                        #region Display Hint Selection 8

                        // Name/value list: CreateNameValueList fills two lists from
                        // tParam.Constraints. The code below reads them as index-aligned, pairing
                        // listNames[i] with listNumbers[i].
                        case DISPLAY_HINT_NAME_VALUE_LIST:
                            ArrayList listNames;
                            ArrayList listNumbers;
                            ParameterCollection.CreateNameValueList(tParam.Constraints, out listNames, out listNumbers);

                            string constraintString = "";
                            string valueString = "";

                            // Builds comma-joined copies of both lists for the error messages
                            // only. For names Low and High paired with 0 and 1, they read
                            // "Low,High" and "0,1".
                            for (int i = 0; i < listNames.Count; i++)
                            {
                                if (i == 0)
                                {
                                    constraintString = listNames[i].ToString();
                                    valueString = listNumbers[i].ToString();
                                }
                                else
                                {
                                    constraintString += "," + listNames[i].ToString();
                                    valueString += "," + listNumbers[i].ToString();
                                }
                            }

                            // found is set again during each entry's search before it is tested,
                            // so an earlier entry's result never carries over to a later one.
                            bool found = false;
                            retVals = "";
                            // IF they passed in an non-numeric value, ensure that it's one of the constraints.
                            if(!firstIsNumber)
                            {
                                for (int i = 0; i < vals.Length; i++)
                                {
                                    try
                                    {
                                        int.Parse(vals[i]);

                                        string message = " - Invalid Value: " + vals[i] + ".\n ";

                                        message += "The valid values are: " + constraintString;

                                        throw new Exception(message);
                                    }
                                    catch { }

                                    // Names are matched after trimming and with case ignored, and
                                    // each match adds its paired number. With Low paired to 0 and
                                    // High paired to 1, the input "high, low" returns "1,0".
                                    for (int c = 0; c < listNames.Count; c++)
                                    {
                                        if (vals[i].Trim().ToLower() == listNames[c].ToString().Trim().ToLower())
                                        {
                                            found = true;
                                            if (retVals.Length > 0)
                                            {
                                                retVals += "," + listNumbers[c].ToString();
                                            }
                                            else
                                            {
                                                // Each matched value is stored as its number
                                                // from listNumbers.
                                                retVals = listNumbers[c].ToString();
                                            }
                                            break;
                                        }
                                        else
                                        {
                                            found = false;
                                        }
                                    }

                                    if (!found)
                                    {
                                        string message = " - Invalid Value: " + vals[i] + ".\n ";

                                        message += "The valid values are: " + constraintString;

                                        throw new Exception(message);
                                    }
                                }
                            }
                            else  // Numeric constraint: validate value, trailing commas OK.
                            {
                                // Numeric mode: blank entries are kept as blanks, and every other
                                // entry must be an integer present in listNumbers. With numbers 1,
                                // 2 and 3, the input "1,3," returns "1,3," and "4" is rejected
                                // with the list "1,2,3".
                                for (int i = 0; i < vals.Length; i++)
                                {
                                    try
                                    {
                                        // int.Parse accepts surrounding spaces and a sign but no
                                        // decimal point. So "2.0" is rejected here even when
                                        // listNumbers holds 2.
                                        if (vals[i].Trim() != "")
                                        {
                                            int.Parse(vals[i]);
                                        }
                                    }
                                    catch
                                    {
                                        string message = " - Invalid Value: " + vals[i] + ".\n ";

                                        message += "The valid values are: " + valueString;

                                        throw new Exception(message);
                                    }

                                    // (int)listNumbers[j] is an unboxing cast, so listNumbers must
                                    // hold boxed int values for a non-blank entry to be compared
                                    // with them.
                                    for (int j = 0; j < listNumbers.Count; j++)
                                    {
                                        // A blank entry is accepted on the first pass of this
                                        // loop, before any number is compared, as long as
                                        // listNumbers has at least one item.
                                        if (vals[i].Trim() == "")
                                        {
                                            found = true;
                                            if (retVals.Length > 0)
                                            {
                                                retVals += "," + vals[i];
                                            }
                                            else
                                            {
                                                retVals = vals[i];
                                            }

                                            break;
                                        }
                                        else if (int.Parse(vals[i]) == (int)listNumbers[j])
                                        {
                                            found = true;
                                            if (retVals.Length > 0)
                                            {
                                                retVals += "," + vals[i];
                                            }
                                            else
                                            {
                                                retVals = vals[i];
                                            }

                                            break;
                                        }
                                        else
                                        {
                                            found = false;
                                        }
                                    }

                                    if (!found)
                                    {
                                        string message = " - Invalid Value: " + vals[i] + ".\n ";

                                        message += "The valid values are: " + valueString;

                                        throw new Exception(message);
                                    }
                                }
                            }
                            break;
                            
                        #endregion

                        // Any other display hint returns the input unchanged and is not checked.
                        default:
                            break;
                    }
                }
                else
                {
                    // When Constraints contains no semicolon, this is the whole constraint string.
                    retVals = consts[0];
                }
            }
            catch (Exception ex)
            {
                // Only the message is rethrown, so callers always catch a plain Exception and lose
                // the original type. A null userinput, for instance, reaches the caller as the
                // message of the NullReferenceException raised by Split.
                throw new Exception(ex.Message);
            }

            return retVals;
        }

        #endregion

        #region Utils
        /// <summary>
        /// Fills loop as a LIST condition holding the parameter's upper or lower limit once for
        /// each row of dataGridLoop. ArrayIndex records the parameter's form: -1 for all elements,
        /// an index of 0 or more for one element, and -2 for a single-valued parameter.
        /// AssignLoopNameValues shows the index box only for values of -1 and above.
        /// </summary>
        private void CreateDefaultValueLoop(LoopCondition loop, ParameterCls tParam, string buttonPressed)
        {
                try
                {
                    string array = "";
                    string original = "";

                    // Any buttonPressed other than "UL" or "LL" returns before loop is changed.
                    switch (buttonPressed)
                    {
                        case "UL":
                            original = tParam.UpperLimit;
                            break;
                        case "LL":
                            original = tParam.LowerLimit;
                            break;
                        default:
                            return;
                    }

                    // For a data-table parameter only Array2DIndex is taken from the panel. array
                    // stays empty, so OriginalValue becomes an empty list below.
                    if (tParam.IsParamDataTable())
                    {
                        loop.Array2DIndex = txt2DArrayIndex.Text;
                    }
                    else if (tParam.NoOfElements > 1)
                    {
                        if (cmParamterIndex.Text == "All")
                        {
                            loop.ArrayIndex = -1;
                        }
                        else
                        {
                            // int.Parse throws on any combo text other than "All" or an integer.
                            // The catch below passes on only that message.
                            loop.ArrayIndex = int.Parse(cmParamterIndex.Text);
                        }

                        // Element example: an UpperLimit of "5,7,9" with index 1 and three grid
                        // rows gives "7,7,7". "All" repeats the element at index 0. An index past
                        // the last element throws IndexOutOfRangeException.
                        string[] parts = original.Split(',');
                        int index = 0;
                        if (loop.ArrayIndex != -1)
                            index = loop.ArrayIndex;
                        // Rows.Count - 1 copies are written, each followed by a comma, and the
                        // next line adds the last copy. That gives one value per row, or a single
                        // value when the grid has no rows.
                        for (int i = 0; i < dataGridLoop.Rows.Count - 1; i++) array += parts[index] + ",";
                        array += parts[index];
                    }
                    else
                    {
                        // Scalar example: a limit of "10" with three grid rows becomes "10,10,10".
                        loop.ArrayIndex = -2;
                        for (int i = 0; i < dataGridLoop.Rows.Count - 1; i++) array += original + ",";
                        array += original;
                    }

                    loop.LoopType = LoopTypes.LIST;
                    loop.OriginalValue = array;
                    // DataType and IsNullable are copied so the condition carries the parameter's
                    // type rules together with its values.
                    loop.DataType = tParam.DataType;
                    loop.IsNullable = tParam.IsNullable;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
        }
        #endregion

        #region User Control Event Handlers

        /// <summary>
        /// The dialog closes with DialogResult.Cancel only when IsOKToCloseDialog returns true.
        /// cancelPressed is true only in that case, and false when the form stays open.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            if (IsOKToCloseDialog())
            {
                this.cancelPressed = true;
                this.DialogResult = DialogResult.Cancel;
                this.Close();
            }
            else
                this.cancelPressed = false;
        }

        private void btnUpdateList_Click(object sender, EventArgs e)
        {
            // Wraps the start,stop,step text in a temporary one-condition scenario so
            // IsExceedMaxLoopCount can measure it before textList is changed.
            LoopScenarioValues tempValues = new LoopScenarioValues();
            LoopCondition tempLoop = new LoopCondition();
            tempLoop.LoopType = LoopTypes.STARTSTOPSTEP;
            tempLoop.OriginalValue = textSSS.Text;
            tempValues.LoopConditions.Add(tempLoop);

            if (IsExceedMaxLoopCount(tempValues))
            {
                RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show("Loop conditions exceed max loop count, please add loop conditions manually.", "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Information);
                return;
            }

            string listString = "";
            string[] ticks;
            int stepCount;

            // CalculateListOfValues returns false when it cannot expand textSSS. textList then
            // stays as it was, though list mode is still selected below.
            if (LoopCondition.CalculateListOfValues(textSSS.Text, out ticks, out listString, out stepCount))
            {
                // Text starting with "Comma" is taken to be the "Comma Delimited Value"
                // placeholder that ColumnChanged and ResetTextBoxes set, and it is replaced. Real
                // content gets the new values appended, so "1,2" plus an expansion to "3,4" gives
                // "1,2,3,4".
                if (textList.Text.Trim().StartsWith("Comma"))
                {
                    textList.Text = listString;
                }
                else
                {
                    if (textList.Text.Trim().Length > 0)
                        textList.Text += "," + listString;
                    else
                        textList.Text = listString;
                }
            }
            
            this.radioList.Checked = true;
        }

        #endregion

        #region Form Actions
        /// <summary>
        /// Applies per-row enabled flags. Every row is first ticked in cell 1. Only when list has
        /// exactly one entry per row, entries that parse as false untick that row's SELECTION cell.
        /// Entries that are not True or False leave their row ticked, and a count mismatch leaves
        /// every row ticked.
        /// </summary>
        private void CheckGridRows(ArrayList list)
        {
            foreach (DataGridViewRow r in dataGridLoop.Rows) r.Cells[1].Value = true;

                if (list.Count == dataGridLoop.Rows.Count)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        bool enabled = true;
                        try
                        {
                            enabled = Boolean.Parse(list[i].ToString());
                        }
                        catch (FormatException) { }
                        catch (ArgumentNullException) { }

                        if (!enabled)
                            dataGridLoop.Rows[i].Cells[SELECTION].Value = enabled;
                    }
                }

                try
                {
                    // A failure while redrawing is shown to the user in a dialog and is not
                    // rethrown.
                    dataGridLoop.Update();
                }
                catch (Exception ex)
                {
                    RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show(this, ex.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                }
        }

        /// <summary>
        /// Copies list entries in order into column 3 of rows 0, 1, 2 and onward. The empty catch
        /// ends the copy silently at the first failure, such as more entries than rows or a
        /// non-string entry, and rows already written keep their text.
        /// </summary>
        private void AddDescription(ArrayList list)
        {
            try
            {
                int i = 0;
                foreach (string desc in list)
                {
                    dataGridLoop.Rows[i].Cells[3].Value = desc;
                    i++;
                }
            }
            catch { }
        }

        /// <summary>
        /// Works like AddDescription but writes into column 2, and stops silently on the first
        /// failure in the same way.
        /// </summary>
        private void AddDontRunCondition(ArrayList list)
        {
            try
            {
                int i = 0;
                foreach (string dontrun in list)
                {
                    dataGridLoop.Rows[i].Cells[2].Value = dontrun;
                    i++;
                }
            }
            catch { }
        }

        /// <summary>
        /// Turns the panel into a loop condition, stores it in loopScenario and the grid, and
        /// returns true when they were updated. sender must be a Button, because its Text decides
        /// whether the condition targets an input parameter, an upper limit or a lower limit. Any
        /// exception is traced and returned as false, with no dialog.
        /// </summary>
        private bool ProcessScenarioInput(object sender)
        {
            try
            {
                LoopCondition tempLoop = new LoopCondition();
                // scspecificLoop stays true on the normal path. It becomes false only when an
                // existing all-tests condition is edited in place.
                bool scspecificLoop = true;
                // oldLoopIndex -1 means there is no existing condition to overwrite.
                // AddLoopCondition can change it through ref, and the all-tests path sets it to 1
                // so the overwrite branch runs.
                int oldLoopIndex = -1;
                Button currentButton = (Button)sender;

                #region Edit All Tests SSS or List

                //edit all tests if sss specified (determines loop values for entire loop, and is not attached to any tests).
                if (currentCol != null)
                    if (currLoopCond != null)
                        if ((currLoopCond.TestName == ALL_TESTS))
                            if ((this.radioSSS.Checked || this.radioList.Checked))
                            {
                                // On the all-tests path only the loop type and value text change.
                                // The trimmed text of the checked radio's box becomes the new
                                // OriginalValue.
                                if (this.radioSSS.Checked)
                                {
                                    currLoopCond.LoopType = LoopTypes.STARTSTOPSTEP;
                                    currLoopCond.OriginalValue = textSSS.Text.Trim();
                                }
                                else if (this.radioList.Checked)
                                {
                                    currLoopCond.LoopType = LoopTypes.LIST;
                                    currLoopCond.OriginalValue = textList.Text.Trim();
                                }

                                tempLoop = currLoopCond;
                                // Clearing the flag skips ValidateConditions, the parameter checks
                                // and AddLoopCondition. The condition goes straight to the
                                // max-count check and then to the overwrite branch.
                                scspecificLoop = false;

                                oldLoopIndex = 1;
                            }

                #endregion

                if (scspecificLoop)
                {
                    #region Validate Loop Conditions

                    // tempLoop is passed by ref, so the steps below work on whatever
                    // ValidateConditions leaves in it. A false return stops before the grid or the
                    // scenario is touched.
                    if (!ValidateConditions(ref tempLoop, currentButton))
                    {
                        return false;
                    }

                    #endregion

                    #region Checking and assigning Parameter Type - Input/UL/LL

                    ParameterCls param;

                    // INPUT is tested before "UL" and "LL", so a button whose text contains INPUT
                    // is always treated as an input-parameter loop.
                    if (currentButton.Text.IndexOf(INPUT) >= 0)
                    {
                        tempLoop.LoopOnType = LoopOnTypes.INPUTPARAM;

                        if(treeParam.SelectedNode != null)
                        {
                            param = (ParameterCls)treeParam.SelectedNode.Tag;
                            // For an input loop on a data-table parameter, the 2D index text must
                            // pass Validate2DArryIndex. On failure its message is shown and the
                            // input is rejected.
                            if (param.IsParamDataTable())
                            {
                                try
                                {
                                    Validate2DArryIndex(txt2DArrayIndex.Text);
                                    tempLoop.Array2DIndex = txt2DArrayIndex.Text;
                                }
                                catch (Exception ex)
                                {
                                    RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show(this, ex.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                                    return false;
                                }
                            }
                        }
                    }

                    //check for UL and attach it to loop name if it is a User Limit
                    else if (currentButton.Text.IndexOf("UL") >= 0)
                    {
                        // The suffix keeps a limit loop's name apart from an input loop with the
                        // same base name. AssignLoopNameValues removes the last two characters to
                        // show the base name again.
                        tempLoop.LoopName = tempLoop.LoopName + "UL";
                        tempLoop.LoopOnType = LoopOnTypes.UL;
                    }

                    //check for LL and attach it to loop name if it is a Lower Limit
                    else if (currentButton.Text.IndexOf("LL") >= 0)
                    {
                        tempLoop.LoopName = tempLoop.LoopName + "LL";
                        tempLoop.LoopOnType = LoopOnTypes.LL;
                    }

                    #endregion
                
                    #region Loop Parameter Validation

                    // Only validate parameters for sub-test specific changes.

                    if (tempLoop.LoopType != LoopTypes.BYCOUNT && tempLoop.LoopType != LoopTypes.BYTIME)
                    {
                        // Count and time loops skip ValidateLoopParameter. Every other loop type
                        // is checked against loopScenario, and a false result rejects the input.
                        if (!loopScenario.ValidateLoopParameter(tempLoop))
                        {
                            return false;
                        }
                    }

                    #endregion
                }
                
                #region Exceed Max Parameter Number Check
                LoopScenarioValues tempValues = new LoopScenarioValues();
                // tempValues holds only the new condition, so its own loop count can be measured
                // apart from the rest of the scenario.
                tempValues.LoopConditions.Add(tempLoop);
                // The input is refused in two cases. One is when the scenario is already over the
                // maximum and the loop name in the panel differs from the first condition's name.
                // The other is when the scenario holds at least one condition and the new
                // condition alone exceeds the maximum, whatever its name.
                if ((loopScenario != null && IsExceedMaxLoopCount(loopScenario) && txtLoopName.Text.Trim() != ((LoopCondition)loopScenario.LoopConditions[0]).LoopName)
                    || (loopScenario.LoopConditions.Count > 0 && IsExceedMaxLoopCount(tempValues)))
                {
                    RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show("Loop already exceed max loop conditions, please edit loop conditions to have multiple loops.", 
                                                               "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK, MessageDialogType.Information);
                    return false;
                }

                #endregion

                #region Add/Edit Columns and Rows

                int columnIndex;
                // AddLoopCondition runs only on the normal path. A true result means a new
                // condition was added and needs its own column.
                if (scspecificLoop && loopScenario.AddLoopCondition(tempLoop, ref oldLoopIndex))
                {
                    //Add Loop Condition if its to be a new column
                    AppendColumn(tempLoop, tempLoop.LoopValues);
                    try
                    {
                        dataGridLoop.Update();
                    }
                    catch (Exception ex)
                    {
                        RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show(this, ex.Message, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                    }

                    // Selects the new last column's cell in row 0, so the grid must have at least
                    // one row here.
                    this.dataGridLoop.Rows[0].Cells[this.dataGridLoop.Columns.Count - 1].Selected = true;
                }
                else
                {
                    // Reached when AddLoopCondition returned false and left oldLoopIndex at -1.
                    // That case is reported as a duplicate loop name.
                    if (oldLoopIndex == -1)
                    {
                        RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show("Loop name Already exists", "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Warning);
                        return false;
                    }
                    else
                    {
                        //Overwrite existing loop condition with new settings
                        columnIndex = this.dataGridLoop.Columns[tempLoop.LoopName].Index;
                        // Columns before index 4 are not loop conditions, so the condition index
                        // is the column index minus 4. A loop named "VccUL" in column 6 replaces
                        // LoopConditions[2].
                        loopScenario.LoopConditions[columnIndex - 4] = tempLoop;

                        UpdateLoopColumn(tempLoop, tempLoop.LoopValues);

                        this.dataGridLoop.Update();

                        // The old currentCol header is restyled with the grid's header selection
                        // colors. currentCol then moves to the edited column, and ColumnChanged
                        // reloads the panel from the stored condition.
                        if (currentCol != null)
                        {
                            currentCol.HeaderCell.Style.BackColor = this.dataGridLoop.ColumnHeadersDefaultCellStyle.SelectionBackColor;
                            currentCol.HeaderCell.Style.ForeColor = this.dataGridLoop.ColumnHeadersDefaultCellStyle.SelectionForeColor;
                        }

                        currentCol = this.dataGridLoop.Columns[columnIndex];

                        ColumnChanged(tempLoop.LoopName, columnIndex);
                    }
                }

                #endregion

                #region Create Row ID for This Loop Condition

                // AddRowID runs after both the add and the overwrite paths, once the grid holds
                // its final columns.
                AddRowID();

                #endregion

                // LoopChanged and the warning flag are set only on success. Every failure path
                // above returns before reaching them.
                LoopChanged = true;

                warningShownForListFromFile = false;
                return true;
            }
            catch (Exception ex)
            {
                // Failures are only traced here and not shown, so the false return is the caller's
                // only sign that the input was not stored.
                RALNOZA.QsprShared.Trace.TraceMessage.Write(this.ToString(), "ProcessScenarioInput " + ex.Message, RALNOZA.QsprShared.Trace.TraceMessageType.ErrorMessage);

                return false;
            }
        }
        #endregion

        #region Grid Events Handlers (Form Actions)

        /// <summary>
        /// Loads the loop condition behind a grid column into the panel, the test tree highlighting
        /// and the UL/LL buttons. The unsaved-edit prompt runs before the column index is checked,
        /// so it also appears for the non-loop columns below index 4.
        /// </summary>
        private void ColumnChanged(string colName, int index)
        {
            #region edit loop preservation

            //warn the user of lost editing if they attempt to change anything willilly
            if (userEdited)
            {
                DialogResult result = RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show("Do you want to lose the currently edited loop condition", "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation, DialogResult.OK, MessageDialogType.Exclamation);

                // Cancel leaves the panel as it is but still clears userEdited, so the next column
                // change goes ahead without asking again.
                if (result == DialogResult.Cancel)
                {
                    userEdited = false;
                    return;
                }
                else
                {                    
                    userEdited = false;
                }
            }

            #endregion

            if (index < 4)
            {
                return;
            }

            try
            {
                // Column 4 maps to LoopConditions[0], column 5 to LoopConditions[1], and so on.
                int loopIndex = index - 4;
                LoopCondition loopCond = (LoopCondition)this.loopScenario.LoopConditions[loopIndex];
                currLoopCond = loopCond;

                // The placeholders are restored first so that values from the previously shown
                // condition do not remain in boxes this condition's type does not use.
                // AssignLoopNameValues then fills only the controls for its own type.
                cmbLoopCount.Text = "Integer Value";
                textList.Text = "Comma Delimited Value";
                textSSS.Text = "Comma Delimited Value";

                txtFilename.Text = "";
                cmbFileColumnName.Items.Clear();

                chkListFromFile.Checked = false;
                chkFileNameFromGV.Checked = false;
                
                ResetButtonColors();

                #region Button Color Change
                // Only limit loops highlight a button. Input loops leave both buttons as
                // ResetButtonColors just set them.
                switch (loopCond.LoopOnType)
                {
                    case LoopOnTypes.LL:
                        btnLLChange.Font = new Font(btnLLChange.Font, FontStyle.Bold);
                        btnLLChange.ForeColor = Color.Crimson;
                        break;
                    case LoopOnTypes.UL:
                        btnULChange.ForeColor = Color.Crimson;
                        btnULChange.Font = new Font(btnULChange.Font, FontStyle.Bold);
                        break;
                }
                #endregion

                #region Highlights the Test in the TreeView
                // Conditions tied to specific tests are highlighted in the test tree. GV_LIST and
                // sequence loops are searched under root node 0 and all others under root node 1.
                // The apply-to-all-tests commands are disabled only for GV_LIST loops.
                if (loopCond.TestIndex != null && loopCond.TestName != ALL_TESTS)
                {
                    //Change Font to Bold for Loops which are pulling GV
                    if (string.Compare(loopCond.TestName, GV_LIST) == 0)
                    {
                        HighlightGV(this.treeTest.Nodes[0], loopCond.ParamName);

                        applyToAllTestsToolStripMenuItem.Enabled = false;
                        btnApplyAllTests.Enabled = false;
                    }
                    else
                    {
                        //Determine which root node the test should be resided in
                        if (loopCond.LoopType == LoopTypes.BYSEQUENCE)
                        {
                            HighlightTest(this.treeTest.Nodes[0], loopCond.TestIndex, loopCond.ParamName);
                        }
                        else
                        {
                            HighlightTest(this.treeTest.Nodes[1], loopCond.TestIndex, loopCond.ParamName); 
                        }

                        applyToAllTestsToolStripMenuItem.Enabled = true;
                        btnApplyAllTests.Enabled = true;
                    }

                    labelAllTests.Visible = false;
                }
                else
                {
                    // All-tests conditions and conditions without a test index clear both tree
                    // selections. The scope label is filled and shown only when a parameter name
                    // is known.
                    this.treeParam.SelectedNode = null;
                    this.treeTest.SelectedNode = null;
                    if (!string.IsNullOrEmpty(loopCond.ParamName))
                    {
                        this.labelAllTests.Text = String.Format("Param values for All tests with parameter {0} will be changed.", loopCond.ParamName);
                        this.labelAllTests.Visible = true;
                    }
                }
                #endregion

                // Runs last so the panel is filled after the placeholders, buttons and tree state
                // above are set.
                AssignLoopNameValues(loopCond);
            }
            catch (Exception ex)
            {
                RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show("ERROR : " + ex.Message, "QSPR - Loop Setup", MessageBoxButtons.OK, MessageBoxIcon.Hand, DialogResult.OK, MessageDialogType.Error);
            }
        }

        /// <summary>
        /// Because the outer catch is empty, a failure at any step ends the refill at that point
        /// without a message, and userEdited keeps its earlier value.
        /// </summary>
        private void AssignLoopNameValues(LoopCondition loop)
        {
            //assign the column header data and its coresponding values to the textboxes in the left panel
            try
            {
                #region Fill Panel GUI With Existing Loop Condition Data

                //special case for inputs
                if((loop.LoopName.EndsWith("UL") == true) || (loop.LoopName.EndsWith("LL") == true))
                {
                    // Removes the UL or LL suffix that ProcessScenarioInput adds, so "VccUL" shows
                    // as "Vcc". Saving the condition again appends the suffix again.
                    txtLoopName.Text = loop.LoopName.Substring(0, loop.LoopName.Length - 2);
                }
                else
                {
                    txtLoopName.Text = loop.LoopName;
                }
                
                // Each case fills only its own type's controls and checks its own radio button.
                switch (loop.LoopType)
                {
                    case LoopTypes.STARTSTOPSTEP:
                        textSSS.Text = loop.OriginalValue;
                        this.radioSSS.Checked = true;
                        break;

                    case LoopTypes.BYCOUNT:
                        cmbLoopCount.Text = loop.OriginalValue;
                        this.radioCount.Checked = true;
                        chkIgnoreIntermediateResults.Checked = loop.IgnoreIntermediateResults;

                        //check GV Loop condition
                        try
                        {
                            // For count loops, LoopDetails is read as two parts split on
                            // LOOP_DETAILS_SEP: the GV flag, and the text shown in cmbLoopCount,
                            // which is then locked. Any other shape leaves OriginalValue in the
                            // box, and a flag that is not True or False is dropped by the empty
                            // catch.
                            string[] loopCountArg = loop.LoopDetails.Split(new string[] {LoopCondition.LOOP_DETAILS_SEP}, StringSplitOptions.None);
                            if (loopCountArg.Length == 2)
                            {
                                //Repopulate the form with the loop condition info
                                chkLoopCountFromGV.Checked = bool.Parse(loopCountArg[0]);
                                chkLoopCountFromGV.Enabled = true;
                                btnSelectCountGV.Enabled = true;
                                cmbLoopCount.Text = loopCountArg[1];
                                cmbLoopCount.Enabled = false;
                            }
                        }
                        catch
                        {
                        }
                        break;

                    case LoopTypes.LIST:
                        // A non-empty LoopDetails marks a list read from a file. It has four
                        // parts: the file type radio value, the file name, the column name, and a
                        // "True" flag when the file name comes from a GV.
                        textList.Text = loop.OriginalValue;

                        //check GV Loop condition
                        if (loop.LoopDetails != "")
                        {
                            chkListFromFile.Checked = true;

                            string[] dataListFileArg = loop.LoopDetails.Split(new string[] { LoopCondition.LOOP_DETAILS_SEP }, StringSplitOptions.None);
                            // Fewer than four parts throw IndexOutOfRangeException. The empty
                            // catch absorbs it and keeps the fields already set.
                            try
                            {
                                //Repopulate the form with the loop condition info
                                SetSelectedRBValue(groupBoxFileType, dataListFileArg[0]);       //Data Type
                                txtFilename.Text = dataListFileArg[1];                        //File Name
                                chkFileNameFromGV.Checked = (dataListFileArg[3] == "True");     //Use GV
                                cmbFileColumnName_DropDown(this, EventArgs.Empty);

                                // When the stored column is not among the items, it becomes the
                                // only item and stays selected. A message then names both the
                                // column and the file.
                                if (!cmbFileColumnName.Items.Contains(dataListFileArg[2]))
                                {
                                    cmbFileColumnName.Items.Clear();
                                    cmbFileColumnName.Items.Add(dataListFileArg[2]);
                                    cmbFileColumnName.Text = dataListFileArg[2];

                                    RALNOZA.QsprShared.Dialogs.AppMessageDialog.Show("Column: " + dataListFileArg[2] + " not found in the file: " + dataListFileArg[1], "QSPR - Loop Error", MessageBoxButtons.OK, MessageBoxIcon.Hand,
                                                                                    DialogResult.OK,  MessageDialogType.Information);
                                }
                                else
                                    cmbFileColumnName.Text = dataListFileArg[2];                //Column Name 
                            }
                            catch { }
                        }
                        else
                        {
                            chkListFromFile.Checked = false;
                            txtFilename.Text = "";
                            cmbFileColumnName.Items.Clear();
                        }

                        // The handler is called directly because setting Checked to the value it
                        // already holds raises no CheckedChanged event. This keeps the file
                        // controls in step in both cases.
                        chkListFromFile_CheckedChanged(this, EventArgs.Empty);
                        this.radioList.Checked = true;
                        break;

                    case LoopTypes.BYTIME:
                        radioTime.Checked = true;
                        // OriginalValue must convert to a decimal inside numericUpDownTime's
                        // range. This step sits outside the inner try, so a failure goes to the
                        // outer catch and the refill stops here.
                        numericUpDownTime.Value = Convert.ToDecimal(loop.OriginalValue);
                        chkIgnoreIntermediateResults.Checked = loop.IgnoreIntermediateResults;

                        //check GV Loop condition
                        try
                        {
                            string[] testTimeArg = loop.LoopDetails.Split(new string[] { LoopCondition.LOOP_DETAILS_SEP }, StringSplitOptions.None);
                            // A LoopDetails with no separator is only the hours/minutes choice,
                            // and GV timing is turned off. With the separator it holds the unit,
                            // the GV flag and the GV name, and the name is shown read-only in
                            // timeTxt.
                            if (testTimeArg.Length == 1)
                            {
                                //Repopulate the form with the loop condition info
                                SetSelectedRBValue(groupBoxHoursMinutes, loop.LoopDetails);
                                chkLoopTimeFromGV.Checked = false;

                                //Manually trigger the event handler without marking the form as changed
                                bool edit = userEdited;
                                this.chkLoopTimeFromGV_CheckedChanged(null, null);
                                userEdited = edit;

                                chkLoopTimeFromGV.Enabled = true;
                                btnSelectTimeGV.Enabled = false;
                            }
                            else
                            {
                                //Repopulate the form with the loop condition info

                                SetSelectedRBValue(groupBoxHoursMinutes, testTimeArg[0]);
                                chkLoopTimeFromGV.Checked = bool.Parse(testTimeArg[1]);

                                //Manually trigger the event handler without marking the form as changed
                                bool edit = userEdited;
                                this.chkLoopTimeFromGV_CheckedChanged(null, null);
                                userEdited = edit;

                                chkLoopTimeFromGV.Enabled = true;
                                btnSelectTimeGV.Enabled = true;

                                timeTxt.Text = testTimeArg[2];
                                timeTxt.Enabled = false;
                            }
                        }
                        catch
                        {
                        }
                        break;

                    case LoopTypes.BYSEQUENCE:
                        radioSequence.Checked = true;

                        // TestIndex holds a comma-separated list of test indexes. Every node under
                        // each root is set bold or regular by whether its index is in that list.
                        string[] as_testIndexList = loop.TestIndex.Split(',');

                        foreach(TreeNode top_node in this.treeTest.Nodes)
                        {
                            UpdateFontForCurrentSequence(top_node, as_testIndexList);
                        }
                        
                        break;
                }


                //Input Paramter - numeric array check
                if (loop.ArrayIndex >= -1)
                {                    
                    // An ArrayIndex of -2, which CreateDefaultValueLoop uses for single-valued
                    // parameters, skips this block and leaves cmParamterIndex unchanged. -1 shows
                    // "All".
                    if (loop.ArrayIndex == -1)
                    {
                        cmParamterIndex.Text = "All";
                    }
                    else
                    {
                        cmParamterIndex.Text = loop.ArrayIndex.ToString(); 
                    }
                }
                 
                //Input Parameter - Data table Parameter, specific location of table
                if (loop.Array2DIndex != "")
                {
                    // An empty Array2DIndex leaves txt2DArrayIndex holding whatever text it
                    // already had.
                    txt2DArrayIndex.Text = loop.Array2DIndex;
                }
             
                
                #endregion

                // Clearing userEdited after the refill means the next ColumnChanged prompt
                // reflects only changes made after this point.
                userEdited = false;
            }
            catch
            {

            }
        }
     
        /// <summary>
        /// Walks a test tree node and, through FolderTest nodes, all its descendants. Each node is
        /// made bold when its test's Index is in testIndexList and regular otherwise. Every visited
        /// node's Tag must be a BaseTest or the cast throws. A null list makes every visited node
        /// regular.
        /// </summary>
        private void UpdateFontForCurrentSequence(TreeNode node, string[] testIndexList = null)
        {

            if ((testIndexList != null) && (testIndexList.Contains(((BaseTest)node.Tag).Index)))
            {
                node.NodeFont = new Font(this.treeTest.Font, FontStyle.Bold);
                // Reassigning Text makes the TreeView measure the node again for its new font.
                node.Text = node.Text;
            }
            else
            {
                node.NodeFont = new Font(this.treeTest.Font, FontStyle.Regular);
                node.Text = node.Text;
            }

            // Only FolderTest nodes are descended into, so children under other nodes keep their
            // current fonts.
            if (node.Tag is FolderTest)
            {
                foreach (TreeNode sub_node in node.Nodes)
                {
                    UpdateFontForCurrentSequence(sub_node, testIndexList);
                }
            }
        }


        /// <summary>
        /// reset the UL and LL buttons to their default GUI appearance
        /// </summary>
        public void ResetButtonColors()
        {
            // ColumnChanged calls this before highlighting one button, so at most one of UL and LL
            // stays bold and crimson.
            btnLLChange.ForeColor = SystemColors.WindowText;
            btnULChange.ForeColor = SystemColors.WindowText;
            // Each new Font is built from the button's current font with only the style changed,
            // so size and family stay the same.
            btnULChange.Font = new Font(btnULChange.Font, FontStyle.Regular);
            btnLLChange.Font = new Font(btnLLChange.Font, FontStyle.Regular);
        }


        /// <summary>
        /// reset all of the textboxes in the loop left panel to their default GUI appearance
        /// </summary>
        public void ResetTextBoxes()
        {
            // In sequence mode the loop name is kept. The placeholder texts are the same ones
            // ColumnChanged sets, and btnUpdateList_Click recognizes textList's placeholder by its
            // "Comma" prefix.
            if (!radioSequence.Checked) txtLoopName.Text = "";
            cmbLoopCount.Text = "Integer Value";
            textList.Text = "Comma Delimited Value";
            textSSS.Text = "Comma Delimited Value"; 
        }

        #endregion

    }
}
