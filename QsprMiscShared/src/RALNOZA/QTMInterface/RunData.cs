using System;
using System.Collections;

namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// Sent with the start of a unit or linked tree: how many tests are queued and the tester
    /// configuration entries (TesterConfigurationInfo) that go with it.
    /// </summary>
    public class PhoneStart
    {
        public int count;
        public ArrayList configInfo = new ArrayList();
    }

    /// <summary>
    /// Sent with the end of a unit or linked tree: its serial number and the tester
    /// configuration by name.
    /// </summary>
    public class UnitEndData
    {
        public string SerialNumber = "";
        public Hashtable TesterConfiguration = new Hashtable();
    }

    /// <summary>
    /// One loop value of the current iteration, as sent in scenario messages.
    /// </summary>
    public struct structLoopValues
    {
        public string sLoopName;
        public string sLoopValue;
        public string sDesc;
        public bool bPartOfScenario;
        public int iRowIndex;
        public int ScenarioID;
        public bool isLinkedTree;
        public bool isInputParameter;
    }

    /// <summary>
    /// Extra details of a test result (error description). A value type, so it can be filled
    /// in place on a new message.
    /// </summary>
    [Serializable]
    public struct TestResultDetails
    {
        public string ErrDescription;
    }

    /// <summary>
    /// File name and version of the module a test came from.
    /// </summary>
    [Serializable]
    public class TestContainerInfo
    {
        public string FileName;
        public string Version;
    }

    /// <summary>
    /// Sent with folder start and end messages.
    /// </summary>
    public class FolderDetails
    {
        public int NumberOfTests;
        public bool StartNewSheet;
        public bool isLoopFolder;
    }

    /// <summary>
    /// The test an interactive (step by step) run will execute next. Parameters holds the test's
    /// parameter collection of the test-object part.
    /// </summary>
    public class CurrentTestInfo
    {
        public string DLLName;
        public string RealName;
        public string TestName;
        public string TestIndex;
        public object Parameters;
    }

    /// <summary>
    /// Kernels present on this station.
    /// </summary>
    public struct SupportedKernels
    {
        public bool HiveKernel;
    }
}
