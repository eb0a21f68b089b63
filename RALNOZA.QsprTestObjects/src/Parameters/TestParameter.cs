using System;

namespace RALNOZA.QsprTestObjects.Parameters
{
    /// <summary>
    /// Plain description of one test parameter, from which ParameterCollection builds its
    /// ParameterCls items: GVGet is the global variable the value is read from, GVSet the one it
    /// is written to.
    /// </summary>
    [Serializable]
    public class TestParameter
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Unit { get; set; }
        public string Value { get; set; }
        public bool IsOutput { get; set; }
        public int NoOfElements { get; set; }
        public string UL { get; set; }
        public string LL { get; set; }
        public string GVGet { get; set; }
        public string GVSet { get; set; }
    }
}
