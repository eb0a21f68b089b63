namespace RALNOZA.QsprShared.Dialogs
{
    /// <summary>
    /// Kind of a message box, which decides whether it may be suppressed and how a suppressed
    /// message is logged (AppMessageDialog). Spellings of one kind share a value; the kinds the
    /// dialog does not log by name are logged as errors.
    /// </summary>
    public enum MessageDialogType
    {
        None = 0,
        Default = 0,
        Warning = 1,
        Exclamation = 1,
        Alert = 1,
        Critical = 2,
        Exception = 3,
        Error = 4,
        ErrorDialog = 4,
        Information = 5,
        Informational = 5,
        InfoDialog = 5,
        CriticalException = 6,
        CriticalWarning = 7,
        UIWarning = 8,
        Question = 9,
        OKOnly = 10,
        YesNo = 11,
        OkCancel = 12,
        Mixed = 13,
        Modal = 14,
        NonModal = 15,
        DoNotShowAgain = 16,
        One = 17,
        Two = 18,
        Four = 19,
        Six = 20,
    }
}
