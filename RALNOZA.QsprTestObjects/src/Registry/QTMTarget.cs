using System;
using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Registry
{
    /// <summary>
    /// An execution target: runs tests, loads and unloads their containers and takes the global
    /// variables the registry sets. QTMThisPCTarget runs them in this process.
    /// </summary>
    [Serializable]
    public abstract class QTMTarget
    {
        /// <summary>
        /// The registry holding this target.
        /// </summary>
        public QTMRegistry theRegistry;

        private string name = QTMRegistry.THIS_PC;

        protected QTMTarget()
        {
        }

        protected QTMTarget(string name)
        {
            this.name = name;
        }

        /// <summary>
        /// Name of the target, as named by TestProperties.TargetName.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public abstract QTMTargetType TargetType { get; }

        public abstract void RunTest(BaseTest sender, string containerName, ref object objParams, ref object objProperties);

        public abstract void GetResultsParamInfo(BaseTest sender, ref object obj);

        public abstract bool LoadContainer(QTMTestContainer testContainer, ref string listOfTests);

        public abstract void UnloadContainer(QTMTestTypes containerType, string name);

        public abstract void GetAllParamInfo(BaseTest sender, string realName, string containerName, ref object obj);

        public abstract void StopTest(BaseTest sender);

        public abstract void OnTestMessage(TestMsgType msgType, string testFullPath, TestResult result);

        public abstract void SetGlobalVariable(string Name, string Value);

        public abstract void SetGlobalVariable(string Name, object Value);

        public abstract void SetGlobalVariable(string Name, int Value);

        public abstract bool MenuMessages(string message);

        public abstract bool GetContainerNames(QTMTestTypes testType, out string[] containerNames);

        public abstract void CloseKernels();
    }
}
