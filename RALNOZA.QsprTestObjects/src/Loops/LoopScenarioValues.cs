#region Using Directives

using System;
using System.Collections;
using System.Windows.Forms;
using RALNOZA.QsprTestObjects.Tests;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QTMInterface;

#endregion

namespace RALNOZA.QsprTestObjects.Loops
{
	/// <summary>
	/// This class keeps all the loop conditions, list of different values in each loop 
	/// and the sweep values for each loop together. In a complex test that any number 
	/// of loop conditions can be applied at once the LoopScenarioValues class 
	/// represents one set of the loop variables.  A TestPlan object will own a 
	/// minimum of one and as many as needed LoopScenarioValues objects to support 
	/// the looping functions.
	/// </summary>
	public class LoopScenarioValues
	{
		/// <summary>
		/// Descriptions are joined and split on ";" rather than "," so that a comma typed inside a
		/// description survives a save and reload as one row.
		/// </summary>
		public const string DESCRIPTION_STRING_SEPARATOR = ";";
		private const string INPUT_PARAMETER = "INPUT";

		private ArrayList loopConditions = new ArrayList();
		private ArrayList loopSelections = new ArrayList();
		private ArrayList loopDescriptions = new ArrayList();
		private ArrayList loopDontRunConds = new ArrayList();

		private RALNOZA.QsprTestObjects.TestConditions.ConditionMgr scenarioConditionMgr;

		private bool suppressWarnings;

		#region Constructors

		public LoopScenarioValues()
		{
		}

		#endregion

		/// <summary>
		/// Clears all properties and sets them to default values
		/// </summary>
		public void Clear()
		{
			try
			{
				loopConditions.Clear();
				loopSelections.Clear();
				loopDontRunConds.Clear();
				loopDescriptions.Clear();
			}
			catch (Exception exc)
			{
				TraceMessage.Write(this.ToString(), "Clear " + exc.Message,TraceMessageType.Exception);
			}			
		}

		/// <summary>
		/// Assumes the retry loop sits at index 0 and throws if there are no loops. It is removed
		/// and re-added, so it stays at 0 only when it is the sole loop.
		/// </summary>
		public static void UpdateRetryCount(ref LoopScenarioValues loopSetup, int newCount)
		{
			int index = -1;
			LoopCondition loop = (LoopCondition)loopSetup.loopConditions[0];
			loop.OriginalValue = newCount.ToString();

			loopSetup.DeleteLoopCondition(0);
			loopSetup.AddLoopCondition(loop, ref index);
		}

		/// <summary>
		/// Builds a single-row loop that repeats byCountTimes while the test at testindex fails,
		/// through condition "C1" on TRFail. Any exception during setup returns null instead of a
		/// partial object.
		/// </summary>
		public static LoopScenarioValues CreateRetryLoop(string testname, string testindex, int byCountTimes, Tests.Base.RootTest rootTest)
		{
			int LineNumber = -1;

			LoopScenarioValues lsv = new LoopScenarioValues();
			try
			{
                LoopCondition loopCond = new LoopCondition();

				loopCond.LoopName = "RetryCount";
				loopCond.LoopOnType = LoopOnTypes.INPUTPARAM;
				loopCond.IgnoreIntermediateResults = true;
				loopCond.LoopType = LoopTypes.BYCOUNT;
				loopCond.OriginalValue = byCountTimes.ToString();
                loopCond.DataType = DataType.INT;

                // With no loops yet this always appends at index 0.
                lsv.AddLoopCondition(loopCond, ref LineNumber);
				// "True" and "" each parse to exactly one row, so the selection, description and
				// skip-condition lists all hold one entry.
				lsv.ConditionCheckAsString = "True";
				lsv.DescriptionsAsString = "";
				lsv.DontRunCondition.Add("");

				BaseCondition cond = new ScenarioCondition("C1", ConditionType.TestResult, TestResult.TRFail, testindex, rootTest);

                ConditionMgr conditionMgr = new ConditionMgr("C1");
                conditionMgr.AddCondition(cond);
                lsv.scenarioConditionMgr = conditionMgr;

			}
			catch
			{
				return null;
			}
			return lsv;
		}

		/// <summary>
		/// Loop conditions and the condition manager are cloned; the row lists are copied element
		/// by element. Edits to the copy therefore do not reach this object's lists.
		/// </summary>
		public LoopScenarioValues Clone()
		{
			LoopScenarioValues scenValues = new LoopScenarioValues();

			ArrayList conds = new ArrayList();
			foreach(LoopCondition cond in this.loopConditions)
			{
				conds.Add(cond.Clone());
			}
			scenValues.LoopConditions = conds;

			ArrayList selections = new ArrayList();
			foreach (bool selection in this.ConditionCheck)
			{
				selections.Add(selection);
			}
			scenValues.ConditionCheck = selections;

			ArrayList descriptions = new ArrayList();
			foreach (string desc in this.loopDescriptions)
			{
				descriptions.Add(desc);
			}
			scenValues.loopDescriptions = descriptions;

			ArrayList dontruns = new ArrayList();
			foreach (string dontrun in this.loopDontRunConds)
			{
				dontruns.Add(dontrun);
			}
			scenValues.DontRunCondition = dontruns;

			if (this.scenarioConditionMgr != null)
			{
				scenValues.Condition = this.scenarioConditionMgr.Clone();
			}

			scenValues.SuppressWarnings = this.SuppressWarnings;

			return scenValues;
		}


		/// <summary>
		/// Validate the Loop condition.  It wouldn't be permitted
		/// to put two different loop condition for the same test and 
		/// input parameter, therefore, if there is any of these conditions
		/// this function will be responsible to remove the previous steps
		/// to put another two different conditions for the same test and input
		/// parameter, also will be able to inform the user when activate
		/// then asking the user if he wants to change the current condition.
		/// </summary>
		public bool ValidateLoopParameter(LoopCondition loop)
		{

			try
			{
				// Go through all current loop conditions to check if there are any 
				// conditions on the same test and parameter as the new one.
				for (int i=0; i<loopConditions.Count; i++)
				{
					if (((LoopCondition)loopConditions[i]).TestIndex == loop.TestIndex &&
						((LoopCondition)loopConditions[i]).ParamName == loop.ParamName &&
						((LoopCondition)loopConditions[i]).ArrayIndex == loop.ArrayIndex &&
						((LoopCondition)loopConditions[i]).Array2DIndex == loop.Array2DIndex)
					{

						// Parameter loops clash by target. The same name offers an overwrite; a
						// different name is refused.
						if (loop.LoopOnType == LoopOnTypes.INPUTPARAM) // test Parameter
						{
							if (((LoopCondition)loopConditions[i]).LoopName  == loop.LoopName)
							{
								DialogResult res = AppMessageDialog.Show("Do you want to overwrite the current Loop Condition?",
									"Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.Yes, MessageDialogType.YesNo);
								if (res == DialogResult.Yes)
								{
									return true;
								}
								else
								{
									return false;
								}
							}
							else
							{
								AppMessageDialog.Show("Loop on " + loop.TestName + " - " + loop.ParamName +  " pair already exists." +
									"\n*Hints: " +
									"\n1. Choose Different Parameter." +
									"\n2. Right Click on the column to change the Loop name",
									"QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.OkCancel);
									return false;
							}
						}
							
						// Test Limits
						else if (((LoopCondition)loopConditions[i]).LoopName == loop.LoopName)
						{
							DialogResult res = AppMessageDialog.Show("Do you want to overwrite the current Limits?",
								"Warning", MessageBoxButtons.YesNo, MessageBoxIcon.Warning, DialogResult.OK, MessageDialogType.YesNo);
							if (res == DialogResult.Yes)
							{
								return true;
							}
							else
							{
								return false;
							}
						}

						else if (((LoopCondition)loopConditions[i]).LoopName.EndsWith("UL") && loop.LoopName.EndsWith("UL" ))
						{
							AppMessageDialog.Show("Loop on " + loop.TestName + " - " + loop.ParamName +  " pair already exist." +
								"\n*Hints: " +
								"\n1. Choose Different Parameter." +
								"\n2. Right Click on the column to change the Loop name",
								"QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.OkCancel);
							return false;

						}
						else if (((LoopCondition)loopConditions[i]).LoopName.EndsWith("LL") && loop.LoopName.EndsWith("LL" ))
						{
							AppMessageDialog.Show("Loop on " + loop.TestName + " - " + loop.ParamName +  " pair already exist." +
								"\n*Hints: " +
								"\n1. Choose Different Parameter." +
								"\n2. Right Click on the column to change the Loop name",
								"QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Stop, DialogResult.OK, MessageDialogType.OkCancel);
							return false;

						}
					}
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(this.ToString(), "ValidateLoopParameter " + exc.Message,TraceMessageType.Exception);
				return false;
			}
			return true;
		}

		public bool AddLoopCondition(LoopCondition loopCond, ref int iIndex)
		{
			try
			{
				// Go through all current loop conditions to check if there are any
				// conditions on the same test and parameter as the new one.
				for (int i=0; i<loopConditions.Count; i++)
				{
					// Loops are matched by name, ignoring case and surrounding spaces. The same
					// name on the same test, parameter and array index replaces the stored loop in
					// place. iIndex then points at it and the method returns false.
					if (((LoopCondition)loopConditions[i]).LoopName.Trim().ToUpper() == loopCond.LoopName.Trim().ToUpper())
					{
						if (((LoopCondition)loopConditions[i]).TestIndex == loopCond.TestIndex &&
							((LoopCondition)loopConditions[i]).ParamName == loopCond.ParamName &&
							((LoopCondition)loopConditions[i]).ArrayIndex == loopCond.ArrayIndex)
						{

							loopConditions[i] = loopCond;
							iIndex = i;
							return false;
						}
						else
						{
							// The same name on a different target is refused with iIndex -1, so
							// loop names stay unique within this set.
							iIndex = -1;
							return false;
						}
					}
				}
					// Only a new name is appended and returns true, with iIndex set to its
					// position.
					iIndex = loopConditions.Add(loopCond);
				return true;
			}
			catch (Exception exc)
			{
				TraceMessage.Write(this.ToString(), "AddLoopCondition " + exc.Message,TraceMessageType.Exception);
				return false;
			}
		}

		public bool DeleteLoopCondition(int index)
		{
			try
			{
				loopConditions.RemoveAt(index);
				return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Swaps indexFrom with the entry on its left. An index of 0 or one past the end throws and
		/// returns false.
		/// </summary>
		public bool MoveConditionLeft(int indexFrom)
		{
			try
			{
				// will move the condition left, since the left condition
				// will be replaced by the right one.
				loopConditions.Reverse(indexFrom-1, 2);
				return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Swaps indexFrom with the entry on its right. The last index throws and returns false.
		/// </summary>
		public bool MoveConditionRight(int indexFrom)
		{
			try
			{
				// will move the condition right, since the right condition
				// will be replaced by the left one.
				loopConditions.Reverse(indexFrom, 2);
				return true;
			}
			catch
			{
			}
			return false;
		}

		/// <summary>
		/// Goes through all loop conditions and removes any empty rows 
		/// at the bottom of the array.  Returns True or False based upon 
		/// if it removed anything.
		/// </summary>
		public bool ClearBottomEmptyRows()
		{
			int totalRows = loopSelections.Count;
			bool bRetVal = false;

			// A single row is never removed, even if it is empty.
			if (totalRows == 1)
			{
				// there is only row so just exit
				return true;
			}

			ArrayList rows2Delete = new ArrayList();
			bool bNull = false;

			// Scans upward from the last row and stops at the first row where any loop holds a
			// non-empty value. Because of this, rows2Delete is in descending order, so each
			// RemoveAt below leaves the indexes still to be removed valid.
			for (int i=totalRows-1; i>=0; i--)
			{
				foreach(LoopCondition cond in this.LoopConditions)
				{
					try
					{
						if (i < cond.LoopValues.Count)
						{
							if (cond.LoopValues[i].ToString() != "")
							{
								bNull = true;
							}
						}
					}
					catch
					{
						//its ok since its possible to have an empty and 
						//a full column
					}
				}
				if (bNull)
				{
					break;
				}
				else
				{
					//add to array to delete later
					rows2Delete.Add(i);
				}
			}

			foreach(int i in rows2Delete)
			{
				foreach(LoopCondition cond in this.LoopConditions)
				{
					try
					{
						// Only LIST loops have their stored values trimmed. Other loop types keep
						// their values.
						if (cond.LoopType == LoopTypes.LIST && i < cond.LoopValues.Count)
						{
							cond.LoopValues.RemoveAt(i);
						}
					}
					catch
					{
					}
				}

				try
				{
					loopSelections.RemoveAt(i);
					loopDontRunConds.RemoveAt(i);
					loopDescriptions.RemoveAt(i);
				}
				catch
				{
				}
			}

			// Returns true when nothing was removed and false when rows were removed.
			if (rows2Delete.Count > 0)
			{
				bRetVal = false;
			}
			else
			{
				bRetVal = true;
			}

			return bRetVal;
		}

		/// <summary>
		/// Returns the selection state of the single condition row, 
		/// or an empty list when there is not exactly one row.
		/// </summary>
		public ArrayList GetConditionRows(int TotalRows)
		{
			try
			{
				ArrayList retVal = new ArrayList();
				if (this.loopSelections.Count == 1)
				{
					if ((bool)loopSelections[0])
					{
						retVal.Add(true);
					}
					else
					{
						retVal.Add(false);
					}
				}
				return retVal;
			}
			catch (Exception exc)
			{
				TraceMessage.Write(this.ToString(), "GetConditionRows " + exc.Message, TraceMessageType.Exception);
			}
			return null;
		}

		#region Properties

		/// <summary>
		/// Serialized as repeated LoopCondition elements. The row lists are ignored here and saved
		/// through their string properties instead.
		/// </summary>
		[System.Xml.Serialization.XmlElement(Type=typeof(LoopCondition))]
		public ArrayList LoopConditions
		{
			get
			{
				return loopConditions;
			}
			set
			{
				loopConditions = value;
			}
		}

		[System.Xml.Serialization.XmlIgnore()]
		public ArrayList DontRunCondition 
		{
			get
			{
				return loopDontRunConds;
			}
			set
			{
				loopDontRunConds = value;
			}
		}

		public string DontRunConditionAsString
		{
			get
			{
				string ConditionCheckString = "";
				int totalRows;
				LoopTypes eLoopType;
				string sOriginalValue;

				GetLoopInfo(out totalRows, out eLoopType, out sOriginalValue);

				if (loopDontRunConds.Count > 0 && totalRows < LoopCondition.MAX_NO_LIST_ENTRY)
				{
					for (int i=0; i<(loopDontRunConds.Count-1); i++)
					{
						ConditionCheckString += loopDontRunConds[i] + ",";
					}
					ConditionCheckString += loopDontRunConds[loopDontRunConds.Count-1];
				}
				else if ((totalRows >= LoopCondition.MAX_NO_LIST_ENTRY) && (eLoopType == LoopTypes.STARTSTOPSTEP))
				{
					ConditionCheckString = LoopCondition.EXCEED_MAX + ":" + sOriginalValue;
				}
				return ConditionCheckString;
			}
			set
			{
				try
				{
					int noOfValues;
					LoopTypes loopType;
					string originalValue;

					GetLoopInfo(out noOfValues, out loopType, out originalValue);

					// The marker form stores no per-row entries, so one empty condition is rebuilt
					// per summed loop value.
					if (value.Contains(LoopCondition.EXCEED_MAX) && (loopType == LoopTypes.STARTSTOPSTEP))
					{
						//No need to store all the values. Only get 
						//the count and set the array with empty strings accordingly.

						for (int i=0; i<noOfValues; i++)
						{
							this.loopDontRunConds.Add("");
						}
					}
					else
					{
						// An empty string splits into one empty entry, giving one row with no skip
						// condition.
						string[] strConditions = value.Split(','.ToString().ToCharArray());
						foreach (string theValue in strConditions)
						{
							try
							{
								loopDontRunConds.Add(theValue);
							}
							catch (Exception exc)
							{
								TraceMessage.Write(this.ToString(), "DontRunConditionAsString 1 " + exc.Message,TraceMessageType.Exception);
							}
						}
					}
				}
				catch (Exception exc)
				{
					TraceMessage.Write(this.ToString(), "DontRunConditionAsString 2 " + exc.Message,TraceMessageType.Exception);
				}
			}
		}


		[System.Xml.Serialization.XmlIgnore()]
		public ArrayList ConditionCheck
		{
			get
			{
				return loopSelections;
			}
			set
			{
				loopSelections = value;
			}
		}

		public string ConditionCheckAsString
		{
			get
			{
				string ConditionCheckString = "";

				int noOfValues;
				LoopTypes loopType;
				string originalValue;

				GetLoopInfo(out noOfValues, out loopType, out originalValue);

				// From 20000 values on, a STARTSTOPSTEP loop is written as a marker plus its
				// original value, not as one entry per row.
				if (loopSelections.Count > 0 && noOfValues < LoopCondition.MAX_NO_LIST_ENTRY)
				{
					for (int i=0; i<(loopSelections.Count-1); i++)
					{
						ConditionCheckString += loopSelections[i] + ",";
					}
					ConditionCheckString += loopSelections[loopSelections.Count-1];
				}
				else if ((noOfValues >= LoopCondition.MAX_NO_LIST_ENTRY) && (loopType == LoopTypes.STARTSTOPSTEP))
				{
					ConditionCheckString = LoopCondition.EXCEED_MAX + ":" + originalValue;
				}
				return ConditionCheckString;
			}
			set
			{
				// The setter appends to the existing selections and does not clear them, so
				// setting it twice doubles the rows.
				try
				{
					int noOfValues;
					LoopTypes loopType;
					string originalValue;

					GetLoopInfo(out noOfValues, out loopType, out originalValue);

					// GetLoopInfo reads LoopConditions, so loop conditions must already be loaded
					// before this string is set. Otherwise the count is 0 and no rows are added.
					if (value.Contains(LoopCondition.EXCEED_MAX) && (loopType == LoopTypes.STARTSTOPSTEP))
					{
						//No need to store all the values, use true for all. Only get 
						//the count and set the boolean array accordingly.

						for (int i=0; i<noOfValues; i++)
						{
							this.loopSelections.Add(true);
						}
					}
					else
					{

						// Splitting an empty string yields one empty element. Boolean.Parse
						// rejects it, so no row is added; the failure is only traced.
						string[] strConditions = value.Split(','.ToString().ToCharArray());
						foreach (string theValue in strConditions)
						{
							try
							{
                                loopSelections.Add(Boolean.Parse(theValue));
							}
							catch (Exception exc)
							{
								TraceMessage.Write(this.ToString(), "ConditionCheckAsString 1 " + exc.Message, TraceMessageType.Exception);
							}
						}
					}
				}
				catch (Exception exc)
				{
					TraceMessage.Write(this.ToString(), "ConditionCheckAsString 2 " + exc.Message, TraceMessageType.Exception);
				}
			}
		}

		/// <summary>
		/// Totals the value counts of every loop, but the type and original value come from the
		/// last loop only. Example: loops holding 3 and 5 values give noOfValues 8 and the second
		/// loop's type. With no loops it returns 0, LIST and "".
		/// </summary>
		private void GetLoopInfo(out int noOfValues, out LoopTypes loopType, out string originalValue)
		{
			noOfValues = 0;
			loopType = LoopTypes.LIST;
			originalValue = "";

			foreach (LoopCondition loopCond in this.LoopConditions)
			{
				// sum up all the values in the loops
				noOfValues = noOfValues + loopCond.LoopValues.Count;
				loopType = loopCond.LoopType;
				originalValue = loopCond.OriginalValue;
			}
		}

		[System.Xml.Serialization.XmlIgnore()]
		public ArrayList Descriptions
		{
			get
			{
				return loopDescriptions;
			}
			set
			{
				loopDescriptions = value;
			}
		}

		public string DescriptionsAsString
		{
			get
			{
				string DescriptionString = "";

				int noOfValues;
				LoopTypes loopType;
				string originalValue;

				GetLoopInfo(out noOfValues, out loopType, out originalValue);

				if (loopDescriptions.Count > 0 &&  noOfValues < LoopCondition.MAX_NO_LIST_ENTRY)
				{
					for (int i=0; i<(loopDescriptions.Count-1); i++)
					{
						DescriptionString += loopDescriptions[i] + DESCRIPTION_STRING_SEPARATOR;
					}
					DescriptionString += loopDescriptions[loopDescriptions.Count-1];
				}

				else if ((noOfValues >= LoopCondition.MAX_NO_LIST_ENTRY) && (loopType == LoopTypes.STARTSTOPSTEP))
				{
					DescriptionString = LoopCondition.EXCEED_MAX + ":" + originalValue;
				}

				return DescriptionString;
			}
			set
			{
				try
				{
					int noOfValues;
					LoopTypes loopType;
					string originalValue;

					GetLoopInfo(out noOfValues, out loopType, out originalValue);

					// This mirrors the selection and skip-condition setters. It appends rather
					// than replaces, and it needs LoopConditions loaded first for the marker form.
					if (value.Contains(LoopCondition.EXCEED_MAX) && (loopType == LoopTypes.STARTSTOPSTEP))
					{
						//No need to store all description: Use empty as default since it will be used for all. 
						//Only get 
						//the count and set the array with empty string accordingly.

						for (int i=0; i<noOfValues; i++)
						{
							this.loopDescriptions.Add("");
						}
					}
					else
					{
						string[] strDescriptions = value.Split(DESCRIPTION_STRING_SEPARATOR.ToCharArray());
						foreach (string theValue in strDescriptions)
						{
							try
							{
								loopDescriptions.Add(theValue);
							}
							catch (Exception exc)
							{
								TraceMessage.Write(this.ToString(), "DescriptionsAsString 1 " + exc.Message, TraceMessageType.Exception);
							}
						}
					}
				}
				catch (Exception exc)
				{
					TraceMessage.Write(this.ToString(), "DescriptionsAsString 2 " + exc.Message, TraceMessageType.Exception);
				}
			}
		}

		[System.Xml.Serialization.XmlIgnore()]
		public int Count
		{
			get
			{
				return loopConditions.Count;
			}
		}

		public ConditionMgr Condition
		{
			get
			{
				return scenarioConditionMgr;
			}
			set
			{
				scenarioConditionMgr = value;
			}
		}

		public bool SuppressWarnings
		{
			get
			{
				return suppressWarnings;
			}
			set
			{
				suppressWarnings = value;
			}
		}

		#endregion
	}
}
