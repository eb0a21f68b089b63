/*
 * Represents a test-plan test case as a folder node whose folder properties are a
 * TestCaseTestProperties, created by the constructor and read back through TestCaseProperties by a
 * cast. NodeType reports the fixed TestCase tag. Clone builds a fresh instance and copies the
 * name, index, properties and base state into it.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.TestCase
{
    /// <summary>
    /// A test case of a test plan: a folder whose children are its test steps. Its folder
    /// properties are TestCaseTestProperties (written to XML as FolderProperties of that type).
    /// </summary>
    [Serializable]
    public class TestCaseTest : FolderTest
    {
        public const string TESTCASE = "TestCase";

        public TestCaseTest()
            : base()
        {
            TestCaseTestProperties properties = new TestCaseTestProperties();
            properties.RealName = TESTCASE;
            FolderProperties = properties;
        }

        public TestCaseTest(string name)
            : this()
        {
            this.name = name;
            // The given name becomes both the general TestName and the test-plan TestCaseName, so
            // the two start out equal.
            TestCaseProperties.TestName = name;
            TestCaseProperties.TestCaseName = name;
        }

        [XmlIgnore, Browsable(false)]
        public TestCaseTestProperties TestCaseProperties
        {
            // The cast throws InvalidCastException if FolderProperties has been replaced by
            // another properties type.
            get { return (TestCaseTestProperties)FolderProperties; }
            set { FolderProperties = value; }
        }

        [XmlAttribute("NodeType"), Browsable(false)]
        public override string NodeType
        {
            // The getter ignores what the setter stores, so NodeType reads TestCase even after XML
            // deserialization has set the attribute.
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
                // A failure while copying is only traced; the partly filled clone, with Root
                // already set, is still returned.
                TraceMessage.Write(ToString(), "Clone " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
            return cloned;
        }
    }
}
