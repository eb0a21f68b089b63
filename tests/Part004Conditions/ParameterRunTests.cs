/*
 * One test runs three scripts to check three things: a failure based on limits, a global-variable
 * link that carries one test's output into a later test's input, and per-parameter logging
 * conditions. The other test reads a ParameterCollection through TypeDescriptor, as a property
 * grid does. It goes through each parameter's converter with a minimal descriptor context, which
 * the nested Context class supplies.
 */
using System.Collections;
using System.ComponentModel;
using System.Linq;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QTMInterface;
using Xunit;

namespace Tests.Part004Conditions
{
    public class ParameterRunTests
    {
        [Fact]
        public void LimitsFailTheTest_GvLinksCarryAValueToALaterTest_LoggingConditionSwitchesLogging()
        {
            var run = new TreeRun();
            var root = new RootTest("Unit");
            // X prints as 12 while its upper limit is 10, so High fails once its result is based
            // on limits.
            var high = run.Script("High", "echo .X.12", "X:Out:0:0:10");
            // The two echo lines give Y=7 and Z=1, one value on each side of the logging threshold
            // of 5.
            var set = run.Script("Set", "echo .Y.7\necho .Z.1", "Y:Out:0:0:10", "Z:Out:0:0:10");
            // The script echoes its first argument as OUT, so OUT shows what reached input In.
            var get = run.Script("Get", "echo .OUT.$1", "In:In:0:0:0", "OUT:Out:0:0:10");
            root.Add(high); root.Add(set); root.Add(get);
            high.Properties.TestResultBasedOnLimits = true;
            // The link works only because Set comes before Get in the tree, so YV already holds 7
            // when Get starts.
            set.Properties.Parameters.GetParameter("Y").GlobalVariableNameOther = "YV";   // GV Set
            get.Properties.Parameters.GetParameter("In").GlobalVariableName = "YV";       // GV Get
            foreach (string name in new[] { "Y", "Z" })
            {
                // Logged only while the value is not above 5 (the condition turns logging off).
                var logging = new ConditionMgr("Big");
                // Y=7 meets "greater than 5" and so turns logging off; Z=1 does not meet it and
                // stays logged.
                logging.AddCondition(new TestPostCondition { Name = "Big", TestConditionType = ConditionType.TestParameters, ParameterName = name, ParameterSign = ConditionSign.GreaterThan, ParameterValue = "5", CompareToType = CompareType.Constant });
                set.Properties.Parameters.GetParameter(name).DataLoggingCondition = logging;
            }

            // Run returns false because one test, High, failed.
            Assert.False(run.Run(root));

            Assert.Equal(TestResult.Fail, run.Done("High").Result);
            Assert.Equal(TestResult.Pass, run.Done("Set").Result);
            string yv;
            Assert.True(run.Scheduler.Env.GlobalVariable.GetGlobalVariable("YV", out yv));
            Assert.Equal("7", yv);
            Assert.Equal("7", get.Properties.Parameters.GetParamValue("OUT"));
            // Set's TestDone message carries an ArrayList of ParamValue. The first
            // EnabledDataLogging entry of each is read as its logging flag.
            var logged = ((ArrayList)run.Done("Set").Object).Cast<ParamValue>().ToDictionary(p => p.ParamName, p => (bool)p.EnabledDataLogging[0]);
            Assert.False(logged["Y"]);
            Assert.True(logged["Z"]);
        }

        [Fact]
        public void PropertyGridShowsEachParameterAndSetsValueAndLimits()
        {
            var parameters = new ParameterCollection();
            parameters.Add(new ParameterCls("Volt", DataType.Double, 1, "1", IOType.Input, "", "", "V", "Supply", "", 0, true));
            parameters.Add(new ParameterCls("Curr", DataType.Double, 1, "0", IOType.Output, "2", "1", "A", "", "", 0, true));

            // The collection exposes one descriptor per parameter, named and ordered as they were
            // added.
            var rows = TypeDescriptor.GetProperties(parameters);
            Assert.Equal(new[] { "Volt", "Curr" }, rows.Cast<PropertyDescriptor>().Select(p => p.DisplayName));
            var volt = rows[0];
            // Each row is categorised by its IO type, so Volt falls under "Input".
            Assert.Equal("Input", volt.Category);
            // The converter needs the context to know which row it converts. The converted value
            // is stored back as text.
            volt.SetValue(parameters, volt.Converter.ConvertFrom(new Context(parameters, volt), null, "3.5"));
            Assert.Equal("3.5", parameters[0].Value);
            // Text that is not a number is rejected with an ArgumentException.
            Assert.Throws<System.ArgumentException>(() => volt.Converter.ConvertFrom(new Context(parameters, volt), null, "abc"));

            // An output row exposes limit sub-properties, so setting UpperLimit writes through to
            // the parameter.
            var limits = rows[1].Converter.GetProperties(new Context(parameters, rows[1]), parameters[1], new System.Attribute[] { BrowsableAttribute.Yes });
            limits["UpperLimit"].SetValue(parameters[1], "0.5");
            Assert.Equal("0.5", parameters[1].UpperLimit);
            // An input row has no UpperLimit sub-property.
            Assert.Null(volt.Converter.GetProperties(new Context(parameters, volt), parameters[0], new System.Attribute[] { BrowsableAttribute.Yes })["UpperLimit"]);
        }

        /// <summary>What a property grid hands a converter: the row and the object it belongs to.</summary>
        class Context : ITypeDescriptorContext
        {
            /// <summary>
            /// Container and GetService return null, so a converter can rely only on Instance and
            /// PropertyDescriptor.
            /// </summary>
            readonly object instance; readonly PropertyDescriptor row;
            public Context(object instance, PropertyDescriptor row) { this.instance = instance; this.row = row; }
            public IContainer Container => null;
            public object Instance => instance;
            public PropertyDescriptor PropertyDescriptor => row;
            public object GetService(System.Type serviceType) => null;
            public void OnComponentChanged() { }
            public bool OnComponentChanging() => true;
        }
    }
}
