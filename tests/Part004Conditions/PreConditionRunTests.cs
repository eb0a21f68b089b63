/*
 * Gives three scripts a precondition each and leaves a fourth without one. It round-trips the tree
 * through XmlSerializer and runs the loaded copy. The run shows which tests were skipped and
 * whether the conditions kept their test index and expression.
 */
using System.IO;
using System.Xml.Serialization;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Conditions
{
    public class PreConditionRunTests
    {
        static ConditionMgr Pre(TestPreCondition condition)
        {
            // The condition's name matches the manager's expression "C1", so the expression
            // evaluates exactly this one condition.
            condition.Name = "C1";
            var mgr = new ConditionMgr("C1");
            mgr.AddCondition(condition);
            return mgr;
        }

        [Fact]
        public void TestIsSkippedWhenItsPreConditionIsMet_AndTheConditionsAreSavedWithTheTree()
        {
            var run = new TreeRun();
            var root = new RootTest("Unit");
            var first = run.Script("First", "echo .X.3", "X:Out:0:0:10");
            root.Add(first);
            var onFail = run.Script("OnFail", "echo run");
            var onBigX = run.Script("OnBigX", "echo run");
            var onMode = run.Script("OnMode", "echo run");
            var free = run.Script("Free", "echo run");
            root.Add(onFail); root.Add(onBigX); root.Add(onMode); root.Add(free);
            // Skip when First failed (it passes); skip when First's X > 2; skip when GV MODE is "fast".
            onFail.Properties.PreCondition = Pre(new TestPreCondition { TestConditionType = ConditionType.TestResult, TestIndex = first.Index, Result = TestResult.Failed });
            onBigX.Properties.PreCondition = Pre(new TestPreCondition { TestConditionType = ConditionType.TestParameters, TestIndex = first.Index, ParameterName = "X", ParameterSign = ConditionSign.GreaterThan, ParameterValue = "2", CompareToType = CompareType.Constant });
            // The expected value "Fast" differs in case from the variable's "fast", yet the test
            // expects OnMode to be skipped.
            onMode.Properties.PreCondition = Pre(new TestPreCondition { TestConditionType = ConditionType.GlobalVariables, GlobalVariableName = "MODE", GlobalVariableSign = ConditionSign.Equals, GlobalVariableValue = "Fast", CompareToType = CompareType.Constant });
            var serializer = new XmlSerializer(typeof(RootTest));
            var text = new StringWriter();
            serializer.Serialize(text, root);
            // Only the deserialized copy runs, so the skips happen only if the conditions survive
            // XML.
            var loaded = (RootTest)serializer.Deserialize(new StringReader(text.ToString()));
            // The variable is set on the scheduler's own environment, after loading and before the
            // run.
            run.Scheduler.Env.GlobalVariable.SetGlobalVariable("MODE", "fast");

            run.Run(loaded);

            // OnFail runs because First passed. OnBigX (X=3 > 2) and OnMode are skipped.
            Assert.Equal(new[] { "First", "OnFail", "Free" }, run.Ran);
            // TestList[2] is OnBigX; after loading, its condition still points at First's index.
            var saved = (TestPreCondition)loaded.TestList[2].Properties.PreCondition.Conditions[0];
            Assert.Equal(first.Index, saved.TestIndex);
            Assert.Equal("C1", loaded.TestList[2].Properties.PreCondition.Expression);
        }
    }
}
