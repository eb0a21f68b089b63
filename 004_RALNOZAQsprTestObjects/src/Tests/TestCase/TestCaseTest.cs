using System;
using System.ComponentModel;
using System.Xml.Serialization;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.TestCase
{
    /// <summary>
    /// A test case of a test plan: a folder whose children are its test steps. Its properties are
    /// TestCaseTestProperties, used as its folder properties too, and are written to XML as
    /// TestCaseProperties.
    /// </summary>
    [Serializable]
    public class TestCaseTest : FolderTest
    {
        public const string TESTCASE = "TestCase";

        private TestCaseTestProperties testCaseProperties = new TestCaseTestProperties();

        public TestCaseTest()
            : base()
        {
            testCaseProperties.RealName = TESTCASE;
        }

        public TestCaseTest(string name)
            : base(name)
        {
            testCaseProperties.RealName = TESTCASE;
            testCaseProperties.TestName = name;
            testCaseProperties.TestCaseName = name;
            testCaseProperties.StopOnError = StopOnErrorTypes.None;
        }

        [XmlIgnore]
        public override TestProperties Properties
        {
            get
            {
                testCaseProperties.Owner = this;
                return testCaseProperties;
            }
            set
            {
                testCaseProperties = (TestCaseTestProperties)value;
                testCaseProperties.Owner = this;
            }
        }

        [XmlIgnore, Browsable(false)]
        public override FolderTestProperties FolderProperties
        {
            get { return (FolderTestProperties)Properties; }
            set { Properties = value; }
        }

        public TestCaseTestProperties TestCaseProperties
        {
            get { return (TestCaseTestProperties)Properties; }
            set { Properties = value; }
        }

        [XmlAttribute("NodeType"), Browsable(false)]
        public override string NodeType
        {
            get { return TESTCASE; }
            set { base.NodeType = value; }
        }

        public override BaseTest Clone()
        {
            TraceMessage.Write(ToString(), "Clone " + this.Properties.TestName, TraceMessageType.Verbose);
            TestCaseTest cloned = new TestCaseTest();
            cloned.Root = this.Root;
            try
            {
                cloned.name = this.name;
                cloned.index = this.index;
                cloned.Properties = this.Properties.Clone();
                base.Copy(cloned);
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "Clone " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
            return cloned;
        }
    }
}
