using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Tests.LabVIEW
{
    /// <summary>
    /// A LabVIEW VI run by the LabVIEW kernel (LabViewKernel.RunTest). Its controls take the input
    /// parameters, its indicators give the output parameters, and its "Result" indicator the
    /// result. The container is the VI file.
    /// </summary>
    [Serializable]
    public class LabVIEWTest : BaseTest
    {
        public LabVIEWTest()
            : base()
        {
        }

        /// <summary>
        /// Creates the test of a VI.
        /// </summary>
        /// <param name="viFullName">Path of the VI</param>
        /// <param name="parameters">Its parameters in ParameterCollection's input format, or null</param>
        public LabVIEWTest(string viFullName, object parameters)
            : base(Path.GetFileName(viFullName))
        {
            ContainerName = viFullName;
            if (parameters != null)
                Properties.Parameters = new ParameterCollection(parameters);
        }

        [XmlIgnore, Browsable(false)]
        public override QTMTestTypes? ContainerType
        {
            get { return QTMTestTypes.LabVIEWTest; }
        }

        /// <summary>
        /// Runs the VI; the kernel reports it done (OnVIDone) under the name it is running by.
        /// </summary>
        public override void RunQTMTest(string testName, string containerName, ref object objParameters, ref object objProperties)
        {
            Root.Scheduler.KernelMgr.labVIEWKernel.RunTest(containerName, RunningTestName, ref objParameters);
        }
    }
}
