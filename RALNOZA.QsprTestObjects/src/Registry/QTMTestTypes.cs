namespace RALNOZA.QsprTestObjects.Registry
{
    /// <summary>
    /// Kinds of test container, one per leaf test type; each is loaded and run by its own kernel.
    /// </summary>
    public enum QTMTestTypes
    {
        HiveTest,
        ScriptTest,
        LabVIEWTest,
        DotNetTest,
        DotNetTestEx
    }
}
