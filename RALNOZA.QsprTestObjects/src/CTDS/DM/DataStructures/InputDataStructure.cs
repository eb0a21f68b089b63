namespace CTDS.DM.DataStructures
{
    /// <summary>
    /// Input data of a test for the data-management side: TestMessageBroadCaster turns a test's
    /// input parameters into ParamInfo entries (value as text and number, and unit).
    /// </summary>
    public class InputDataStructure
    {
        public class ParamInfo
        {
            public string StrVal;
            public string ParamUnit;
            public double Val;
        }
    }
}
