using System;

namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// Row/column layout command of a print (table) debug window message.
    /// </summary>
    public enum PrintMsgOptions
    {
        InitMsg,
        NewCol,
        NewRow,
    }

    /// <summary>
    /// Command of a TPL2 (filtered log) window message.
    /// </summary>
    public enum Tpl2Command
    {
        Tpl2_New_Filter,
        Dout_Message,
        Start_Test,
        Stop_Test,
        Start_Context,
        Stop_Context,
        Save_File,
        Clear,
    }

    /// <summary>
    /// Values that go with a Tpl2Command; which ones are set depends on the command.
    /// </summary>
    [Serializable]
    public class Tpl2Info
    {
        public string FilterValue;
        public string Message;
        public DateTime SystemTime;
        public string TestName;
        public string ContextName;
        public string ContextType;
        public string SaveFileName;
    }

    /// <summary>
    /// Command of an HTML window message: navigate to the given address or refresh.
    /// </summary>
    public enum HTMLCommand
    {
        Navigate,
        Refresh,
    }

    /// <summary>
    /// Payload of a generic message a test sends to the result plugins: a test derives its own
    /// data class from this one, and the plugins named in the message know that class.
    /// </summary>
    [Serializable]
    public class GenericTestData
    {
    }
}
