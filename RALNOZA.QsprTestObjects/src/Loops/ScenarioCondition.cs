/*
 * ScenarioCondition extends BaseCondition with a test index that names another test in the root
 * tree, so a scenario condition can depend on that test's parameters or pass/fail result, or on
 * global variables. Validity, display text, equality, copying and evaluation all branch on the
 * condition type. The two test-based types look up the dependent test with
 * root.FindTest(testIndex), so root must be assigned, through the full constructor or Clone,
 * before ConditionString or IsConditionMet is used. IsConditionMet works out a pass/fail result
 * from the dependent test's runtime attributes and leaves the comparison itself to the base class.
 */
using System;
using System.Text;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Parameters;

namespace RALNOZA.QsprTestObjects.Loops
{
    [Serializable]
    public class ScenarioCondition : BaseCondition
    {
        /// <summary>
        /// Starts empty; IsValid treats an empty index as unset for the TestParameters and
        /// TestResult types.
        /// </summary>
        private string testIndex = string.Empty;
        
        /// <summary>
        /// Leaves testIndex empty and does not assign root; Clone fills both in afterward.
        /// </summary>
        public ScenarioCondition()
            : base()
        { }

        /// <summary>
        /// Sets the inherited fields directly after the implicit base() call; condTestIndex is the
        /// key later passed to root.FindTest.
        /// </summary>
        public ScenarioCondition(string condName, ConditionType condType, TestResult testResult, string condTestIndex, RootTest rootTest)
        {
            Name = condName;
            testConditionType = condType;
            result = testResult;
            testIndex = condTestIndex;
            root = rootTest;
        }

        /// <summary>
        /// Hash Key for the dependency.
        /// </summary>
        public string TestIndex
        {
            get { return testIndex; }
            set { testIndex = value; }
        }              
            
        /// <summary>
        /// check if this object is valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Base validity is checked first, so a condition the base rejects is invalid
                // whatever its type.
                if (base.IsValid)
                {
                    switch (TestConditionType)
                    {
                        case ConditionType.TestParameters:
                        case ConditionType.TestResult:
                            // Test-based conditions need an index to find their dependent test;
                            // GlobalVariables conditions need none.
                            if (testIndex != string.Empty)
                            {
                                return true;
                            }
                            break;
                        case ConditionType.GlobalVariables:
                            return true;                        
                    }
                    // Reached when a test-based condition has an empty index, or for any
                    // ConditionType not listed.
                    return false;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the string for this scenario condition.
        /// </summary>
        public override string ConditionString
        {
            get
            {
                StringBuilder sbCondnString = new StringBuilder();

                // Builds "name sign value" text; for example a TestParameters condition on test
                // T1, parameter P, index 2 and Constant comparison gives "T1:P[2] " followed by
                // the sign, a space and ParameterValue.
                switch (testConditionType)
                {
                    case ConditionType.GlobalVariables:
                        sbCondnString.Append(GlobalVariableName);
                        sbCondnString.Append(' ');
                        AppendSign(sbCondnString, GlobalVariableSign);
                        sbCondnString.Append(' ');
                        // Only Constant and GlobalVariable are handled for global variables, so
                        // any other CompareToType leaves nothing after the sign.
                        switch (CompareToType)
                        {
                            case CompareType.Constant:
                                sbCondnString.Append(GlobalVariableValue);
                                break;
                            case CompareType.GlobalVariable:
                                sbCondnString.Append(GVToCompareName);
                                break;                           
                        }                        
                        break;
                    case ConditionType.TestParameters:                        
                        // testIndex is the key for the dependent test whose name starts the
                        // string.
                        BaseTest test = root.FindTest(testIndex);
                        sbCondnString.Append(test.Properties.TestName);
                        sbCondnString.Append(':');
                        sbCondnString.Append(ParameterName);
                        // The bracket suffix is left out for NO_PARAM_INDEX; the ANY and ALL
                        // constants print as words, and any other value prints as its number.
                        if (parameterIndex != NO_PARAM_INDEX)
                        {                            
                            sbCondnString.Append('[');
                            switch (parameterIndex)
                            {
                                case ANY_PARAM_INDEX:
                                    sbCondnString.Append("any");
                                    break;
                                case ALL_PARAM_INDEX:
                                    sbCondnString.Append("all");
                                    break;
                                default:
                                    sbCondnString.Append(parameterIndex);
                                    break;
                            }
                            sbCondnString.Append(']');
                        }
                        sbCondnString.Append(' ');
                        AppendSign(sbCondnString, ParameterSign);
                        sbCondnString.Append(' ');
                        switch (CompareToType)
                        {
                            case CompareType.Constant:
                                sbCondnString.Append(ParameterValue);
                                break;
                            case CompareType.GlobalVariable:
                                sbCondnString.Append(GVToCompareName);
                                break;
                            case CompareType.LowerLimit:
                                // Limits are shown as fixed labels, not as the limit values.
                                sbCondnString.Append("Param LL");                                
                                break;
                            case CompareType.UpperLimit:
                                sbCondnString.Append("Param UL");                                
                                break;
                        }
                        break;
                    case ConditionType.TestResult:
                        BaseTest basTest = root.FindTest(testIndex);
                        sbCondnString.Append("Result of ");
                        sbCondnString.Append(basTest.Properties.TestName);
                        sbCondnString.Append(" is ");
                        // Gives text such as "Result of T1 is Pass", using the enum name of
                        // Result.
                        sbCondnString.Append(Result.ToString());
                        break;                    
                }
                return sbCondnString.ToString();
            }
        }

        /// <summary>
        /// Returns the baseParamCondition in this structLoopCondition
        /// </summary>
        public BaseCondition Base
        {
            // Calls the base Copy without virtual dispatch on a new plain BaseCondition, so the
            // result carries every base field but no test index.
            get { return base.Copy(new BaseCondition()); }
        }

        /// <summary>
        /// Check if obj is equal to this structDependency
        /// </summary>
        public override bool Equals(object obj)
        {
            // Conditions of any other type are never equal to a ScenarioCondition.
            if (!(obj is ScenarioCondition)) return false;

            ScenarioCondition depToCompare = (ScenarioCondition)obj;
            try
            {
                // Switches on the other object's type; for test-based types the indexes must match
                // before the base fields are compared, while GlobalVariables skips the index
                // check.
                switch (depToCompare.TestConditionType)
                {
                    case ConditionType.TestResult:
                    case ConditionType.TestParameters:
                        if (!depToCompare.TestIndex.Equals(TestIndex))
                        {
                            return false;
                        }
                        break;
                }
            }
            catch (Exception err)
            {
                // An exception during the index check is only traced, and the outcome then rests
                // on base.Equals alone.
                RALNOZA.QsprShared.Trace.TraceMessage.Write(this.ToString(), "ScenarioCondition " + err.Message, RALNOZA.QsprShared.Trace.TraceMessageType.Error);
            }
            return base.Equals(obj);
        }

        /// <summary>
        /// Creates a copy of this scenario condition.
        /// </summary>
        public override BaseCondition Clone()
        {
            // Copies field by field instead of through Copy; the clone shares the same root
            // reference so it can still resolve testIndex.
            ScenarioCondition cond = new ScenarioCondition();
            cond.root = root;
            cond.Name = Name;
            cond.TestConditionType = TestConditionType;
            cond.ParameterName = ParameterName;
            cond.ParameterValue = ParameterValue;
            cond.ParameterIndex = ParameterIndex;
            cond.ParameterSign = ParameterSign;
            cond.Result = Result;
            cond.GlobalVariableName = GlobalVariableName;
            cond.GlobalVariableSign = GlobalVariableSign;
            cond.GlobalVariableValue = GlobalVariableValue;
            cond.gvToCompareName = gvToCompareName;
            cond.compareToType = compareToType;
            cond.testIndex = testIndex;
            return cond;
        }

        /// <summary>
        /// Copy the object bCondition
        /// </summary>
        public override BaseCondition Copy(BaseCondition bCondition)
        {
            // When the target is a ScenarioCondition the test index is copied before the base
            // fields; any other BaseCondition receives only the base fields.
            ScenarioCondition condn = bCondition as ScenarioCondition;
            if (condn != null)
            {
                condn.TestIndex = TestIndex;
                return base.Copy(condn);
            }
            else
                return base.Copy(bCondition);

        }

        /// <summary>
        /// This method will return true if this params condition is met.
        /// </summary>
        /// <param name="parameters">The list of parameters to check for the condition</param>
        /// <returns>True if the condition is met otherwise false.</returns>
        public override bool IsConditionMet(ParameterCollection parameters, TestResult tResult)
        {
            // Stays false when the condition is invalid or when any exception is swallowed by the
            // empty catch below.
            bool retValue = false;
            try
            {
                if (IsValid)
                {
                    //find the dependent test.
                    BaseTest depTest = root.FindTest(testIndex);
                    // The incoming parameters and tResult arguments are not used; each branch
                    // supplies its own values to the base check.
                    switch (TestConditionType)
                    {
                        case ConditionType.TestParameters:
                        case ConditionType.TestResult:
                            //find the result of the test. 
                            //its not stored anywhere, so find out 
                            //based on exception and failures.                            
                            TestResult testResult = TestResult.Pass;
                            // A test that threw, failed or never ran counts as Fail; for example a
                            // skipped test with TestRan false makes a "Result is Pass" condition
                            // false.
                            if (depTest.RuntimeAttributes.Exception || depTest.RuntimeAttributes.Failed || !depTest.RuntimeAttributes.TestRan)
                                testResult = TestResult.Fail;
                            // Compares against the dependent test's own parameters instead of the
                            // caller's collection.
                            retValue = base.IsConditionMet(depTest.Properties.Parameters, testResult);
                            break;
                        case ConditionType.GlobalVariables:
                            // Passes an empty ParameterCollection and Pass, so the outcome rests
                            // on how the base evaluates the global variable fields.
                            retValue = base.IsConditionMet(new ParameterCollection(), TestResult.Pass);
                            break;
                    }
                }
            }
            catch { }
            // Callers cannot tell a condition that was not met apart from one that was invalid or
            // failed to evaluate.
            return retValue;
        }
    }
}
