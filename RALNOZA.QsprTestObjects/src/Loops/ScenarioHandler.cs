using System;
using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprShared.Trace;
using System.Collections;
using RALNOZA.QsprShared.GlobalData;
using System.Collections.Generic;
using System.Linq;

namespace RALNOZA.QsprTestObjects.Loops
{
    public class ScenarioHandler
    {
        //These 3 are used to create the unique testname for loop tests
        public const string LOOPVALUE_SEP = "__";
        public const string LOOPS_SEP = "_._";
        public const string LOOPSCENARIO_SEP = "_ _";
        public const string SEQUENCE_TESTNAME_SEP = "_;_";

        /// <summary>
        /// Holds the last state published while the secondary queue was not running.
        /// </summary>
        private int backupScenarioID;
        private int currentScenarioID;
        /// <summary>
        /// Keys are scenario IDs, 1 to currentScenarioID, one per nesting level. Each value is a
        /// ScenarioDetails.
        /// </summary>
        private Hashtable loopStack = new Hashtable();
        private Hashtable backUpLoopStack = new Hashtable();

        public ScenarioHandler()
        {
        }

        /// <summary>
        /// Process the message from the scheduler or from IM_Start or IM_Init.
        /// </summary>
        public void ProcessMessage(TestMsgType msgType, TestMessage message, RootTest root)
        {
            try
            {
                switch (msgType)
                {
                    case TestMsgType.IM_Init:                        
                        // Init and abort clear the nesting. The backup state is kept as it is.
                        Reset();
                        break;
                    case TestMsgType.IM_LoopStart:                        
                        LoopStart(message, root);
                        break;
                    case TestMsgType.IM_LoopEnd:                        
                        LoopEnd(message, root);
                        break;
                    case TestMsgType.SM_AbortAllTasks:                        
                        Reset();
                        break;
                    case TestMsgType.SM_Finish:                        
                        break;
                    default:
                        break;
                }
            }
            catch (Exception err)
            {
                TraceMessage.Write(this.ToString(), "ProcessMessage " + err.Message, TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Called when the IM_Init or SM_AbortAllTasks message is received.
        /// Resets all the state variables.
        /// </summary>
        private void Reset()
        {
            // The backup fields are left untouched here; only Update refreshes them.
            currentScenarioID = 0;
            loopStack.Clear();                    
        }

        /// <summary>
        /// If the secondary queue is not running, this function updates the loop details
        /// in the global status and stores the current state in the backup variables.
        /// </summary>        
        public void Update(GlobalStatus globalStatus)
        {
            // While the secondary queue runs, the global status and the backup are left as they
            // were.
            if (!globalStatus.SecondaryQueueRunning)
            {
                globalStatus.LoopDetails = GetLoopDetailsWithoutDescription();
                globalStatus.LoopDetailsComplete = GetLoopDetailsComplete();
                backupScenarioID = currentScenarioID;
                // A shallow clone: the ScenarioDetails objects are shared with loopStack.
                backUpLoopStack = (Hashtable)loopStack.Clone();
            }
        }

        /// <summary>
        /// When loop starts (IM_LoopStart), the currentScenarioID is incremented and the value of
        /// the loop is added to the scenario.
        /// </summary>        
        private void LoopStart(TestMessage message, RootTest root)
        {
            try
            {
                // A cast failure, or a missing current entry when the loop is part of a scenario,
                // is caught and logged, and the stack is left unchanged.
                structLoopValues loopValues = (structLoopValues)message.Object;
                ScenarioDetails loopValue = new ScenarioDetails();
                loopValue.LoopString = loopValues.sLoopName + LOOPVALUE_SEP + loopValues.sLoopValue;                                
                loopValue.Description = loopValues.sDesc;
                loopValue.IsLinkedTree = loopValues.isLinkedTree;
                loopValue.IsInputParameter = loopValues.isInputParameter;

                //if part of scenario, add it in the same position in the array (no new scenario)
                if (loopValues.bPartOfScenario)
                {
                    loopValue.LoopString = ((ScenarioDetails)loopStack[currentScenarioID]).LoopString + LOOPSCENARIO_SEP + loopValue.LoopString;
                    loopValue.LoopName = ((ScenarioDetails)loopStack[currentScenarioID]).LoopName + "," + loopValues.sLoopName;
                    loopValue.LoopValues = ((ScenarioDetails)loopStack[currentScenarioID]).LoopValues + "," + loopValues.sLoopValue;
                    loopValue.iRowIndex = ((ScenarioDetails)loopStack[currentScenarioID]).iRowIndex;
                    // The replacement takes the new loop's description and flags but keeps the row
                    // index of the first loop.
                    loopStack[currentScenarioID] = loopValue;
                }
                else
                {
                    loopValue.LoopName = loopValues.sLoopName;
                    loopValue.LoopValues = loopValues.sLoopValue;
                    loopValue.iRowIndex = loopValues.iRowIndex;

                    // The ID is incremented before the Add, so the keys stay contiguous from 1
                    // upward.
                    currentScenarioID++;
                    loopStack.Add(currentScenarioID, loopValue);
                }

                root.Scheduler.GlobalStatus.LoopDetails = GetLoopDetailsWithoutDescription();
                root.Scheduler.GlobalStatus.LoopDetailsComplete = GetLoopDetailsComplete();
            }
            catch (Exception err)
            {
                TraceMessage.Write(this.ToString(), "LoopStart " + err.Message, TraceMessageType.Error);
            }
        }

        /// <summary>
        /// When loop ends, the current scenario is removed and the currentScenarioID is decremented.
        /// </summary>        
        private void LoopEnd(TestMessage message, RootTest root)
        {
            try
            {
                // LoopEnd has to mirror LoopStart. An extra end drives the ID below the keys in
                // use, and later Adds then collide and throw.
                loopStack.Remove(currentScenarioID);
                currentScenarioID--;
                                
                root.Scheduler.GlobalStatus.LoopDetails = GetLoopDetailsWithoutDescription();
                root.Scheduler.GlobalStatus.LoopDetailsComplete = GetLoopDetailsComplete();
            }
            catch (Exception err)
            {
                TraceMessage.Write(this.ToString(), "LoopEnd " + err.Message, TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Retrieve all the details of the loops in this test and return a full string with the loop
        /// description
        /// </summary>        
        private string GetLoopDetailsComplete()
        {
            string retValue = "";
            try
            {
                // This assumes contiguous keys 1..Count. Entries 1 to Count-1 are joined here; for
                // example, with levels "A__1" and "B__2" the result is "A__1_._B__2".
                for (int i = 1; i < loopStack.Count; i++)
                {
                    if (!((ScenarioDetails)loopStack[i]).IsLinkedTree)
                    {
                        //ignore the linkedtree loops as they are different tests with different iterations
                        retValue = retValue + ((ScenarioDetails)loopStack[i]).LoopString + LOOPS_SEP;
                    }
                }
                // The innermost level is added without a trailing separator. Linked-tree levels
                // are skipped.
                if (loopStack.Contains(loopStack.Count))
                {
                    if (!((ScenarioDetails)loopStack[loopStack.Count]).IsLinkedTree)
                        retValue += ((ScenarioDetails)loopStack[loopStack.Count]).LoopString;
                }
                // The trailing separator is removed when the innermost level was skipped.
                if (retValue.EndsWith(LOOPS_SEP))
                {
                    retValue = retValue.Substring(0, retValue.Length - LOOPS_SEP.Length);
                }
            }
            catch (Exception err)
            {
                TraceMessage.Write(this.ToString(), "GetLoopDetails " + err.Message, TraceMessageType.Error);
            }
            return retValue;
        }

        /// <summary>
        /// Retrieve all the details of the loops in this test and return a condensed string with the loop
        /// description
        /// </summary>        
        private string GetLoopDetailsWithoutDescription()
        {
            string retValue = "";
            try
            {
                for (int i = 1; i < loopStack.Count; i++)
                {
                    //ignore the linkedtree loops as they are different tests with different iterations
                    if (!((ScenarioDetails)loopStack[i]).IsLinkedTree)
                        retValue = retValue + ((ScenarioDetails)loopStack[i]).LoopString + LOOPS_SEP;
                }
                if (loopStack.Contains(loopStack.Count))
                {
                    // Unlike the complete version, the innermost level is left out when it has a
                    // description. Outer levels are included whatever their description is.
                    if ((((ScenarioDetails)loopStack[loopStack.Count]).Description.Trim() == "") && !((ScenarioDetails)loopStack[loopStack.Count]).IsLinkedTree)                    
                        retValue += ((ScenarioDetails)loopStack[loopStack.Count]).LoopString;                    
                }
                if (retValue.EndsWith(LOOPS_SEP))
                {
                    retValue = retValue.Substring(0, retValue.Length - LOOPS_SEP.Length);
                }
            }
            catch (Exception err)
            {
                TraceMessage.Write(this.ToString(), "GetLoopDetails " + err.Message, TraceMessageType.Error);
            }
            return retValue;
        }

        /// <summary>
        /// Returns currentLoopName if no existing condition uses it, ignoring case. Otherwise it
        /// adds 1, 2, and so on; for example, with "Loop" and "Loop1" taken, the result is "Loop2".
        /// </summary>
        public static string GetUniqueLoopName(LoopScenarioValues loopScenario, string currentLoopName)
        {
            if ((loopScenario == null) || (loopScenario.LoopConditions == null) || (loopScenario.LoopConditions.Count == 0))
                return currentLoopName;

            string loopName = currentLoopName;
            int i = 1;
            bool isNameFound = true;
            while (isNameFound)
            {
                isNameFound = false;
                if ((loopScenario.LoopConditions.OfType<LoopCondition>().Where(condition => condition.LoopName.ToLower() == loopName.ToLower())).Count() > 0)
                {
                    isNameFound = true;
                    // The counter is always added to the original name, never to the previous
                    // candidate, so names like "Loop12" do not occur.
                    loopName = currentLoopName + i.ToString();
                    i++;
                }
            }

            return loopName;
        }
    }

    /// <summary>
    /// This class holds that scenario for a loop.
    /// </summary>
    public class ScenarioDetails
    {
        public string LoopString = "";       
        public string LoopName = "";        
        public string LoopValues = "";
        public string Description = "";
        public int iRowIndex;
        public bool IsLinkedTree;
        public bool IsInputParameter;        

        public ScenarioDetails()
        {
        }
    }
}
