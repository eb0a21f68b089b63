namespace RALNOZA.QsprTestObjects.Utility
{
    /// <summary>
    /// Report generator kept by the root (RootTest.ReportGenerator); the host attaches one to the
    /// tree it reports on. The tree itself only holds the reference.
    /// </summary>
    public class ReportGenerator
    {
    }
}
