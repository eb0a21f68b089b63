namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// A result-logging plugin; Scheduler.SendLogDoneMessage tells the host that the plugin named
    /// by its caption has finished logging.
    /// </summary>
    public class TestResultPlugin
    {
        public TestResultPlugin()
        {
        }

        public TestResultPlugin(string caption)
        {
            Caption = caption;
        }

        public string Caption { get; set; }
    }
}
