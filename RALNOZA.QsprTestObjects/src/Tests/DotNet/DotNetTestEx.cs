using System;
using System.ComponentModel;
using System.Xml.Serialization;
using RALNOZA.QsprTestObjects.Registry;

namespace RALNOZA.QsprTestObjects.Tests.DotNet
{
    /// <summary>
    /// A .NET test whose assembly is chosen in its own application domain
    /// (TestKernelManager.DotNetExOptions); it loads and runs like a DotNetTest.
    /// </summary>
    [Serializable]
    public class DotNetTestEx : DotNetTest
    {
        public DotNetTestEx()
            : base()
        {
        }

        public DotNetTestEx(string assemblyName, string testName, object parameters)
            : base(assemblyName, testName, parameters)
        {
        }

        [XmlIgnore, Browsable(false)]
        public override QTMTestTypes? ContainerType
        {
            get { return QTMTestTypes.DotNetTestEx; }
        }
    }
}
