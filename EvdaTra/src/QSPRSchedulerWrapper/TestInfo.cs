using RALNOZA.QTMInterface;
using RALNOZA.QsprTestObjects.Parameters;

namespace QC.QSPRSchedulerWrapper
{
    /// <summary>
    /// The step an interactive tree is paused at (GlobalStatus.NextTestInfo): its name, the path of
    /// its container (DLLName), its real (kernel) name and its parameters.
    /// </summary>
    public class TestInfo
    {
        private readonly string testName;
        private readonly string dllName;
        private readonly string realName;
        private readonly IParameterInfo[] parameters;

        internal TestInfo(CurrentTestInfo info)
        {
            testName = info.TestName ?? "";
            dllName = info.DLLName ?? "";
            realName = info.RealName ?? "";
            ParameterCollection collection = info.Parameters as ParameterCollection;
            parameters = new IParameterInfo[collection == null ? 0 : collection.Count];
            for (int i = 0; i < parameters.Length; i++)
                parameters[i] = new ParameterInfo(collection[i]);
        }

        public string TestName { get { return testName; } }
        public string DLLName { get { return dllName; } }
        public string RealName { get { return realName; } }
        public IParameterInfo[] Parameters { get { return parameters; } }
    }
}
