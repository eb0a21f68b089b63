namespace QsprMiscShared.Config
{
    /// <summary>
    /// Direction of a suite test parameter mapped to a global variable (SuiteParamGV).
    /// </summary>
    public enum SuiteValueType
    {
        Input,
        Output,
    }
}
