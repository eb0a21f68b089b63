using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml;
using RALNOZA.QsprTestObjects.Utility;
using RALNOZA.QsprShared.Trace;


namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// Root test case holding all the tests.
    /// </summary>
    [Serializable]
    public class RootTest : FolderTest, ISerializable
    {
        public const string ROOT = "Root";

        /// <summary>
        /// Properties always returns this object, and its setter requires a RootTestProperties, so
        /// any other type throws InvalidCastException.
        /// </summary>
        private RootTestProperties rootProperties = new RootTestProperties();

        [NonSerialized, XmlIgnore]
        public ReportGenerator ReportGenerator;

        // The following scheduler will be used by the test engine to do
        // scheduling.
        [NonSerialized, XmlIgnore]
        public Scheduler Scheduler;

        public RootTest() : base()
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="name">The name of the test root.</param>
        public RootTest(string name)
            : base()
        {
            // Root trees never stop on error by default.
            rootProperties = new RootTestProperties();
            rootProperties.TestName = name;
            rootProperties.StopOnError = StopOnErrorTypes.None;
            this.Properties = rootProperties;
            this.name = name;

            this.Properties.RealName = "ROOT";
            // Each new root gets a fresh GUID as its index, so two roots built with the same name
            // still differ.
            index = Guid.NewGuid().ToString();
            this.Properties.TestIndexCopy = index;
        }

        /// <summary>
        /// Binary deserialisation restores only the name; GetObjectData writes nothing else.
        /// </summary>
        protected RootTest(SerializationInfo info, StreamingContext context)
        {
            this.name = info.GetString("Name");
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Name", this.name);
        }

        [XmlIgnore]
        public override RootTest Root
        {
            // A root is its own root; setting it has no effect.
            get { return this; }
            set { }
        }

        public RootTestProperties RootProperties
        {
            get { return this.rootProperties; }
            set { this.rootProperties = value; }
        }

        /// <summary>
        /// The test property of this test case.
        /// </summary>
        [XmlIgnore]
        public override TestProperties Properties
        {
            // The getter sets Owner on every read, so the properties always point back at this
            // root even after a replacement or deserialisation.
            get
            {
                rootProperties.Owner = this;
                return rootProperties;
            }
            set
            {
                rootProperties = (RootTestProperties)value;
                rootProperties.Owner = this;
            }
        }
        [XmlAttribute("NodeType"), Browsable(false)]
        public override string NodeType
        {
            get { return ROOT; }
            set { base.NodeType = value; }
        }

        /// <summary>
        /// OnProperty changed event handler which is called when the property grid
        /// changes the value.
        /// </summary>
        /// <param name="e"></param>
        public override void OnPropChanged(PropertyValueChangedEventArgs e)
        {
            // The root properties handle the change first; then the node name is kept in step with
            // TestName.
            rootProperties.OnPropChanged(e);

            // If the test name has changed also update it
            if (this.rootProperties.TestName != this.name)
            {
                base.name = this.rootProperties.TestName;
            }
        }

        /// <summary>
        /// Clone test case
        /// </summary>
        /// <returns>clone</returns>
        public override BaseTest Clone()
        {
            // The clone shares the Scheduler. If a copy step fails, the message goes through that
            // Scheduler, and the partly copied root is still returned.
            RootTest test = new RootTest();
            test.Scheduler = this.Scheduler;
            try
            {
                test.Properties = Properties.Clone();
                Copy(test);
            }
            catch (Exception exception)
            {
                this.Scheduler.TestMsgBroadCaster.SetDebugMessage("Clone Test Root: " + exception.Message);
            }

            return test;
        }

        /// <summary>
        /// Remove the registration info of the test (To register as a new test).
        /// </summary>
        public override void RemoveRegistrationInformation()
        {
            foreach (BaseTest test in TestList)
            {
                test.RemoveRegistrationInformation();
            }
            rootProperties.NodeRID = -1;
            rootProperties.Server = "";
            rootProperties.Database = "";
            rootProperties.SiteTreeID = -1;
            rootProperties.RegisteredMachine = "";
            rootProperties.TreeStringID = "-1";
        }

        /// <summary>
        /// Create parent
        /// </summary>
        /// <param name="pTest"></param>
        public override void CreateParent(FolderTest pTest)
        {
            // Children get this root as their parent before the root's own parent is set. Errors
            // are only traced, so the remaining children may be left without a parent.
            try
            {
                foreach (BaseTest test in TestList)
                {
                    test.CreateParent(this);
                }

                //Create the parent for the root test.
                base.CreateParent(pTest);
            }
            catch (Exception ex)
            {
                TraceMessage.Write(this.ToString(), @"CreateParent " + this.Properties.TestName + " " + ex.Message, TraceMessageType.Error);
            }
        }

        /// <summary>
        /// Can run this test?
        /// </summary>
        /// <param name="fAttribute">The attribute</param>
        /// <returns>ture/false</returns>
        public override bool CanTestRun(TestRuntimeAttributes fAttribute)
        {
            // A root can always run; the attribute is not checked.
            return true;
        }

        /// <summary>
        /// Test case ID of the test case a test belongs to, -1 when it is in none.
        /// </summary>
        public long GetTestCaseRefID(BaseTest test)
        {
            Tests.TestCase.TestCaseTest testCase = test.TestCase;
            if (testCase == null)
                return -1;
            return testCase.TestCaseProperties.TestCaseID;
        }

        /// <summary>
        /// Refreshes the limits of a test's output parameters from the global variables they are
        /// linked to (GV for LL / UL), so limits a test set while it ran are the ones checked.
        /// </summary>
        public void UpdateDynamicLimits(BaseTest test)
        {
            foreach (Parameters.ParameterCls param in test.Properties.Parameters)
            {
                try
                {
                    if (param.IsInput)
                        continue;
                    string limit;
                    if ((param.GlobalVariableForLL.Trim().Length != 0) && Scheduler.Env.GlobalVariable.GetGlobalVariable(param.GlobalVariableForLL.Trim(), out limit)
                        && (param.IsValueValid(limit) || limit == string.Empty))
                    {
                        param.LowerLimit = limit;
                    }
                    if ((param.GlobalVariableForUL.Trim().Length != 0) && Scheduler.Env.GlobalVariable.GetGlobalVariable(param.GlobalVariableForUL.Trim(), out limit)
                        && (param.IsValueValid(limit) || limit == string.Empty))
                    {
                        param.UpperLimit = limit;
                    }
                }
                catch (Exception ex)
                {
                    TraceMessage.Write(this.ToString(), "UpdateDynamicLimits " + test.Properties.TestName + " " + ex.Message, TraceMessageType.Error);
                }
            }
        }
    }
}
