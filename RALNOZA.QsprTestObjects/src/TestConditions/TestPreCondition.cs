/*
 * Represents a condition checked before a test, which may refer to another test through an index
 * string. With the root reference, that index lets ConditionString look up the referenced test's
 * name. It also lets IsConditionMet judge the condition from that test's parameters and runtime
 * outcome. IsValid requires the index for parameter and result conditions, and Clone and Copy
 * carry it along so edited copies point at the same test.
 */
using System;
using System.Text;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using System.Linq;

namespace RALNOZA.QsprTestObjects.TestConditions    // DO NOT CHANGE THIS NAMESPACE
{
    [Serializable]
    public class TestPreCondition : BaseCondition
    {
        #region fields

        /// <summary>
        /// Empty by default, so a new parameter or result precondition reports itself invalid until
        /// an index is set.
        /// </summary>
        private string testIndex = "";

        #endregion

        #region ctors

        public TestPreCondition()
        {            
        }

        #endregion

        #region properties

        /// <summary>
        /// Index of test that this pre condition is related to .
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
        /// Property that defines the string of condition.
        /// </summary>
        public override string ConditionString
        {
            get
            {
                StringBuilder sBuilder = new StringBuilder();
                BaseTest test;
                

                switch (testConditionType)
                {
                    case ConditionType.GlobalVariables:
                        sBuilder.Append(this.GlobalVariableName);
                        sBuilder.Append(' ');
                        AppendSign(sBuilder, GlobalVariableSign);
                        sBuilder.Append(' ');
                        switch (CompareToType)
                        {
                            case CompareType.Constant:
                                sBuilder.Append(this.GlobalVariableValue);
                                break;
                            case CompareType.GlobalVariable:
                                sBuilder.Append(this.GVToCompareName);
                                break;
                        }
                        break;
                    case ConditionType.TestParameters:
                        // The referenced test is found through root by testIndex and its name is
                        // prefixed. For example, test Init with parameter Volt, no index and
                        // constant 5 gives "Init:Volt <sign> 5".
                        test = root.FindTest(testIndex);
                        sBuilder.Append(test.Properties.TestName);
                        sBuilder.Append(':');
                        sBuilder.Append(this.ParameterName);
                        if (parameterIndex != ParameterCollection.PARAMETER_MEANING_NONE)
                        {
                            sBuilder.Append('[');
                            switch (parameterIndex)
                            {
                                case ParameterCollection.PARAMETER_MEANING_ANY:
                                    sBuilder.Append("any");
                                    break;
                                case ParameterCollection.PARAMETER_MEANING_ALL:
                                    sBuilder.Append("all");
                                    break;
                                default:
                                    sBuilder.Append(parameterIndex);
                                    break;
                            }
                            sBuilder.Append(']');
                        }
                        sBuilder.Append(' ');
                        AppendSign(sBuilder, this.ParameterSign);
                        sBuilder.Append(' ');
                        switch (CompareToType)
                        {
                            case CompareType.Constant:
                                sBuilder.Append(this.ParameterValue);
                                break;
                            case CompareType.GlobalVariable:
                                sBuilder.Append(this.GVToCompareName);
                                break;
                            case CompareType.LowerLimit:
                                sBuilder.Append("Param LL");
                                break;
                            case CompareType.UpperLimit:
                                sBuilder.Append("Param UL");
                                break;
                        }
                        break;
                    case ConditionType.TestResult:
                        // For a referenced test named Init and a Result of Fail this reads "Result
                        // of Init is Fail".
                        test = root.FindTest(testIndex);
                        sBuilder.Append("Result of ");
                        sBuilder.Append(test.Properties.TestName);
                        sBuilder.Append(" is ");
                        sBuilder.Append(Result.ToString());
                        break;
                    default:
                        break;
                }
                
                return (sBuilder.ToString());
            }
        }

        /// <summary>
        /// Property that defines whether the precondition is valid.
        /// </summary>
        public override bool IsValid
        {
            get
            {
                // Valid only when the inherited checks pass and, for parameter or result
                // conditions, a test index is present; global variable conditions need no index,
                // and any other type is invalid.
                if (base.IsValid)
                {
                    switch (TestConditionType)
                    {
                        case ConditionType.TestParameters:
                        case ConditionType.TestResult:
                            if (!String.IsNullOrEmpty(testIndex))
                                return true;
                            break;
                        case ConditionType.GlobalVariables:
                            return true;
                    }

                }
                return false;
            }
        }
        #endregion

        #region methods
       
        public BaseCondition Base
        {
            get
            {
                return base.Copy(new BaseCondition());
            }
        }

        /// <summary>
        /// Unlike Copy, Clone also carries root, so the clone can still resolve its referenced
        /// test.
        /// </summary>
        public override BaseCondition Clone()
        {
            TestPreCondition pc = new TestPreCondition();

            base.Copy(pc);

            pc.testIndex = testIndex;

            pc.root = root;

            return pc;

        }

        public override BaseCondition Copy(BaseCondition bCondition)
        {
            // When the target is also a precondition, its index is copied first; any other
            // BaseCondition receives only the inherited fields.
            TestPreCondition pCondition = bCondition as TestPreCondition;

            if (pCondition != null)
            {

                pCondition.TestIndex = TestIndex;

                return base.Copy(pCondition);
            }
            else
            {
                return base.Copy(bCondition);
            }
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TestPreCondition))
            {
                return false;

            }
            TestPreCondition pc = (TestPreCondition)obj;
            // The index is compared for GlobalVariables, TestParameters and TestResult,
            // and both sides are decided by the other object's type.
            if (pc.TestConditionType == ConditionType.GlobalVariables || pc.TestConditionType == ConditionType.TestParameters || pc.TestConditionType == ConditionType.TestResult)
            {
                if (!pc.TestIndex.Equals(TestIndex))
                {
                    return false;
                }
            }
            

            return base.Equals(pc);
        }

        /// <summary>
        /// For parameter and result conditions both arguments are ignored and the referenced test
        /// is judged instead.
        /// </summary>
        public override bool IsConditionMet(ParameterCollection parameters, TestResult tResult)
        {
            bool b = false;
            // Any exception, such as one raised while reading the referenced test, leaves b at
            // false, so the condition counts as not met.
            try
            {
                if (IsValid)
                {
                    switch (TestConditionType)
                    {
                        case ConditionType.TestParameters:
                        case ConditionType.TestResult:
                            BaseTest test = root.FindTest(testIndex);
                            // The outcome is Pass only when the test ran without an exception or
                            // failure; a test that never ran counts as Fail even though nothing
                            // failed.
                            TestResult result = TestResult.Pass;
                            if (test.RuntimeAttributes.Exception || test.RuntimeAttributes.Failed || !test.RuntimeAttributes.TestRan)
                            {
                                result = TestResult.Fail;
                            }
                            b = base.IsConditionMet(test.Properties.Parameters, result);
                            break;
                        case ConditionType.GlobalVariables:
                            // Global variable conditions involve no test, so they get an empty
                            // parameter collection and a Pass result.
                            b = base.IsConditionMet(new ParameterCollection(), TestResult.Pass);
                            break;
                    }
                }

            }
            catch
            {
            }
            return b;
        }
       
        #endregion

    }
}
