using System;
using System.ComponentModel;
using System.Xml.Serialization;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.DotNet
{
    /// <summary>
    /// A test method of a .NET test assembly, run by the .NET kernel (DotNetKernel.RunTest). The
    /// real name is the method's full name, "Namespace.Class.Method"; the container is the
    /// assembly.
    /// </summary>
    [Serializable]
    public class DotNetTest : BaseTest
    {
        private string failString = "False";
        private bool createNewInstance;

        public DotNetTest()
            : base()
        {
        }

        /// <summary>
        /// Creates the test of one method of a test assembly.
        /// </summary>
        /// <param name="assemblyName">Path of the test assembly</param>
        /// <param name="testName">Full method name, Namespace.Class.Method</param>
        /// <param name="parameters">The method's parameters as the kernel gives them (the selection
        /// dialog's table, DotNetKernel.Options)</param>
        public DotNetTest(string assemblyName, string testName, object parameters)
            : base(testName.Substring(testName.LastIndexOf('.') + 1))
        {
            ContainerName = assemblyName;
            Properties.RealName = testName;
            if (parameters != null)
                Properties.Parameters = new ParameterCollection(parameters);
        }

        /// <summary>
        /// Regular expression matched against the method's return value; a match fails the test.
        /// </summary>
        [DefaultValue("False")]
        public string FailString
        {
            get { return failString; }
            set { failString = value; }
        }

        /// <summary>
        /// Creates a new instance of the test class for every run.
        /// </summary>
        [DefaultValue(false)]
        public bool CreateNewInstance
        {
            get { return createNewInstance; }
            set { createNewInstance = value; }
        }

        [XmlIgnore, Browsable(false)]
        public override QTMTestTypes? ContainerType
        {
            get { return QTMTestTypes.DotNetTest; }
        }

        /// <summary>
        /// The kernel's properties: descriptive name (reported back on done), target, fail string
        /// and the new-instance flag.
        /// </summary>
        protected override object GetRunProperties(string runningName)
        {
            return new object[] { runningName, Properties.TargetName, failString, createNewInstance };
        }

        public override void RunQTMTest(string testName, string containerName, ref object objParameters, ref object objProperties)
        {
            Root.Scheduler.KernelMgr.dotNetKernel.RunTest(containerName, testName, ref objParameters, ref objProperties);
        }

        public override void StopQTMTest()
        {
            base.StopQTMTest();
            Root.Scheduler.KernelMgr.dotNetKernel.StopTest();
        }

        /// <summary>
        /// The kernel's parameters of the method: its arguments, custom and other properties.
        /// </summary>
        public override void GetAllParamInfo(string realName, string containerName, ref object obj)
        {
            Root.Scheduler.KernelMgr.dotNetKernel.GetAllParamInfo(containerName, realName, ref obj);
        }

        /// <summary>
        /// GetAllParamInfo gives three parameter tables (arguments, custom and other properties);
        /// together they are the test's parameters.
        /// </summary>
        protected override ParameterCollection CreateParameterCollection(object obj)
        {
            object[] parts = obj as object[];
            if (parts == null)
                return base.CreateParameterCollection(obj);
            ParameterCollection all = new ParameterCollection();
            foreach (object part in parts)
            {
                if (part == null)
                    continue;
                foreach (ParameterCls param in new ParameterCollection(part))
                    all.Add(param);
            }
            return all;
        }
    }
}
