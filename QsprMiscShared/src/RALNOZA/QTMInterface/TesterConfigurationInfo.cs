namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// One tester configuration entry (station, tree type, linked loop value, ...). QTMData
    /// publishes each entry as a global variable of its scheduler.
    /// </summary>
    public class TesterConfigurationInfo
    {
        public string Name = "";
        public string Value = "";
        public string Description = "";
        public bool IncludeInTestResults = true;
        public bool AddToSessionData = false;

        public TesterConfigurationInfo()
        {
        }

        public TesterConfigurationInfo(string name, string value)
        {
            Name = name;
            Value = value;
        }
    }
}
