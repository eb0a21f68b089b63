/*
 * Represents a condition checked after a test, stored and compared through the BaseCondition
 * fields it inherits. Its own work is turning the condition into readable text and cloning itself
 * so an editor can change a copy. It names no other test, so a TestResult condition reads as being
 * about this test.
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
    public class TestPostCondition : BaseCondition
    {
        #region ctors
        public TestPostCondition()
        {
        }
        #endregion

        #region properties
        public override bool IsValid
        {
            get
            {
                return base.IsValid;
            }
        }

        /// <summary>
        /// Builds the text from the condition type: a global variable or parameter name, the sign
        /// written by AppendSign, then the compared value. For example, a TestParameters condition
        /// on parameter Volt with index 2 compared to its lower limit gives "Volt[2] &lt;sign&gt;
        /// Param LL".
        /// </summary>
        public override string ConditionString
        {
            get
            {
                StringBuilder sBuilder = new StringBuilder();

                switch (testConditionType)
                {
                    case ConditionType.GlobalVariables:
                        sBuilder.Append(this.GlobalVariableName);
                        sBuilder.Append(' ');
                        AppendSign(sBuilder, GlobalVariableSign);
                        sBuilder.Append(' ');
                        // Limits are not handled for global variables, so a LowerLimit or
                        // UpperLimit comparison here writes nothing after the sign.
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
                        sBuilder.Append(this.ParameterName);
                        // The none marker leaves the brackets out; any and all are written as
                        // words, and any other index is written as its number.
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
                        sBuilder.Append("Result of this test is ");
                        sBuilder.Append(Result.ToString());
                        break;
                    // Any other condition type yields an empty string.
                    default:
                        break;
                }

                return sBuilder.ToString();
            }
        }
        #endregion

        #region methods
        /// <summary>
        /// Returns a new BaseCondition holding only the inherited fields, so the result is no
        /// longer a TestPostCondition.
        /// </summary>
        public BaseCondition Base
        {
            get
            {
                return base.Copy(new BaseCondition());
            }
        }

        /// <summary>
        /// root is assigned separately after base.Copy so the clone keeps the same root as this
        /// condition.
        /// </summary>
        public override BaseCondition Clone()
        {
            TestPostCondition pc = new TestPostCondition();

            base.Copy(pc);

            pc.root = root;

            return pc;
        }
        
        public override BaseCondition Copy(BaseCondition bCondition)
        {
            return base.Copy(bCondition);
        }

        /// <summary>
        /// Equal only to another TestPostCondition whose inherited fields also match by
        /// base.Equals.
        /// </summary>
        public override bool Equals(object obj)
        {
            if(!(obj is TestPostCondition))
            {
                return false;

            }
            if (!base.Equals(obj))
            {
                return false;

            }

            return true;
        }
        #endregion
    }
}
