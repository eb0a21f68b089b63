namespace RALNOZA.QsprShared.Config
{
    /// <summary>
    /// Which failure counts end (bail out of) a session: none; failed tests by fixed number or by
    /// percentage of the selected tests; failed test cases (Count); or both.
    /// </summary>
    public enum BailOutLogicSelection
    {
        None,
        FixedNumber,
        FixedTotalPercentage,
        Count,
        Both,
    }
}
