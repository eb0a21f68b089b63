namespace QC.QSPRSchedulerWrapper
{
    /// <summary>
    /// One parameter of the step the interactive tree will run next, as text.
    /// </summary>
    public interface IParameterInfo
    {
        string ParameterName { get; }
        string ParameterValue { get; }
        string UpperLimit { get; }
        string LowerLimit { get; }
        /// <summary>
        /// "Input" or "Output".
        /// </summary>
        string ParamMode { get; }
    }
}
