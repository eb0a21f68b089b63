/*
 * Checks ConditionMgr, which evaluates a text expression over named conditions, and the limit
 * checks of ParameterCls and ParameterCollection. Mgr builds a manager whose conditions P and F
 * depend only on the test result, and Met evaluates it against an empty parameter collection and a
 * passing result, so in those tests the expression alone decides the outcome. The parameter tests
 * build ParameterCls values directly and change Value between checks to see the verdict follow it.
 */
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Conditions
{
    public class ConditionAndLimitTests
    {
        // P is met by a passing test, F only by a failing one.
        static ConditionMgr Mgr(string expression)
        {
            // The expression is given before the conditions are added, so the names in it are
            // looked up only when IsConditionMet runs.
            var mgr = new ConditionMgr(expression);
            mgr.AddCondition(new TestPostCondition { Name = "P", TestConditionType = ConditionType.TestResult, Result = TestResult.Passed });
            mgr.AddCondition(new TestPostCondition { Name = "F", TestConditionType = ConditionType.TestResult, Result = TestResult.Failed });
            return mgr;
        }

        static bool Met(string expression)
        {
            // With a passing result P holds and F does not, which fixes every term in the
            // expressions below.
            return Mgr(expression).IsConditionMet(new ParameterCollection(), TestResult.PASS);
        }

        [Fact]
        public void ExpressionCombinesConditionsWithAndOrNot()
        {
            Assert.False(Met("P AND F"));
            // Keywords and condition names match regardless of case.
            Assert.True(Met("p or F"));
            Assert.True(Met("NOT F"));
            Assert.True(Met("F AND F OR P"));      // AND binds tighter than OR
            // Parentheses override the precedence: F OR P is true, and F AND true is false.
            Assert.False(Met("F AND (F OR P)"));
            // Traced: NOT P is false, F OR false is false, NOT of that is true, and true AND P is
            // true.
            Assert.True(Met("NOT (F OR NOT P) AND P"));
        }

        [Fact]
        public void UnknownConditionNameReadsAsNotMet()
        {
            // An unknown name counts as a condition that is not met, so NOT Q holds.
            Assert.False(Met("Q"));
            Assert.False(Met("P AND Q"));
            Assert.True(Met("NOT Q"));
        }

        [Fact]
        public void NegatedOrDisabledManager()
        {
            var negated = Mgr("P");
            negated.NegateResult = true;
            // NegateResult inverts the final verdict: P holds, so the result is false.
            Assert.False(negated.IsConditionMet(new ParameterCollection(), TestResult.PASS));
            var disabled = Mgr("NOT F");
            disabled.Enabled = false;
            // A disabled manager reports false even though NOT F holds.
            Assert.False(disabled.IsConditionMet(new ParameterCollection(), TestResult.PASS));
        }

        [Fact]
        public void ParameterConditionComparesValueWithConstantOrLimit()
        {
            var parameters = new ParameterCollection();
            // Arguments are name, type, count, value, direction, upper limit, lower limit and
            // unit, as the failure text further down shows; here UL is 8 and LL is 1.
            parameters.Add(new ParameterCls("V", DataType.Double, 1, "7.5", IOType.Output, "8", "1", "", "", "", 0, true));
            var mgr = new ConditionMgr("Big AND UnderUL");
            mgr.AddCondition(new TestPostCondition { Name = "Big", TestConditionType = ConditionType.TestParameters, ParameterName = "V", ParameterSign = ConditionSign.GreaterThan, ParameterValue = "5", CompareToType = CompareType.Constant });
            mgr.AddCondition(new TestPostCondition { Name = "UnderUL", TestConditionType = ConditionType.TestParameters, ParameterName = "V", ParameterSign = ConditionSign.LessThan, CompareToType = CompareType.UpperLimit });
            // 7.5 is greater than the constant 5 and less than the upper limit 8, so both terms
            // hold.
            Assert.True(mgr.IsConditionMet(parameters, TestResult.PASS));
            parameters[0].Value = "9";
            // At 9 the value is no longer below the upper limit 8, so UnderUL fails.
            Assert.False(mgr.IsConditionMet(parameters, TestResult.PASS));

            // A long is read as a long, not as a byte.
            var counts = new ParameterCollection();
            // 300 and 256 both lie outside a byte's range of 0 to 255, so only a wider read makes
            // 300 greater than 256.
            counts.Add(new ParameterCls("N", DataType.LONG, 1, "300", IOType.Output, "", "", "", "", "", 0, true));
            var over = new ConditionMgr("Over");
            over.AddCondition(new TestPostCondition { Name = "Over", TestConditionType = ConditionType.TestParameters, ParameterName = "N", ParameterSign = ConditionSign.GreaterThan, ParameterValue = "256", CompareToType = CompareType.Constant });
            Assert.True(over.IsConditionMet(counts, TestResult.PASS));

            // A HEX value is read as hex, like the constant.
            var hex = new ParameterCollection();
            hex.Add(new ParameterCls("H", DataType.HEX, 1, "1F", IOType.Output, "", "", "", "", "", 0, true));
            var same = new ConditionMgr("Same");
            same.AddCondition(new TestPostCondition { Name = "Same", TestConditionType = ConditionType.TestParameters, ParameterName = "H", ParameterSign = ConditionSign.Equals, ParameterValue = "1f", CompareToType = CompareType.Constant });
            // The stored 1F and the constant 1f are both read as hex, so they compare equal
            // despite the case.
            Assert.True(same.IsConditionMet(hex, TestResult.PASS));
        }

        [Fact]
        public void ValueOutsideItsLimitsFailsTheLimitCheck()
        {
            var parameters = new ParameterCollection();
            // Volt holds 3.5, between its lower limit 1 and upper limit 4, with unit V.
            var output = new ParameterCls("Volt", DataType.Double, 1, "3.5", IOType.Output, "4", "1", "V", "", "", 0, true);
            parameters.Add(output);
            // The input 99 lies outside its limits 0 to 5 but is ignored by the output check.
            parameters.Add(new ParameterCls("In", DataType.Int, 1, "99", IOType.Input, "5", "0", "", "", "", 0, true));
            Assert.True(output.ParameterValueInLimits);
            Assert.True(parameters.OutputParametersInLimits);   // inputs are not checked

            output.Value = "4.5";
            Assert.False(output.ParameterValueInLimits);
            Assert.False(parameters.OutputParametersInLimits);
            // Each failed output is listed with its name, lower limit, upper limit and actual
            // value.
            Assert.Equal(" [ (Volt) LL:1|UL:4|Actual:4.5 ]", parameters.GetFailedOnLimitsParamString());

            var array = new ParameterCls("Arr", DataType.Int, 3, "1,2,30", IOType.Output, "10,10,10", "0,0,0", "", "", "", 0, true);
            // An array is checked element by element: 30 is above its upper limit of 10, so the
            // whole parameter is out of limits.
            Assert.False(array.ParameterValueInLimits);
        }
    }
}
