namespace RALNOZA.QsprShared.Trace
{
    /// <summary>
    /// Level of a trace entry. The parts use several spellings for one level; those share a
    /// value.
    /// </summary>
    public enum TraceMessageType
    {
        Error = 0,
        ERROR = 0,
        ErrorMessage = 0,
        QSPRTraceError = 0,
        Exception = 1,
        Warning = 2,
        Information = 3,
        Normal = 3,
        Trace = 4,
        Debug = 5,
        QSPRTraceDebug = 5,
        Verbose = 6,
        Low = 6,
        Channel1 = 7,
    }
}
