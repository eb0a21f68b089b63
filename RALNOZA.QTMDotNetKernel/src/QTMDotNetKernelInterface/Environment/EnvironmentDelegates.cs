/*
 * Delegate types for the window and plugin messages a test raises through QSPRDebugMessage, plus
 * the change event of QSPRGlobalVariable. Each delegate's parameters match the QSPRDebugMessage
 * method that raises it, which passes its arguments on unchanged.
 */
using System;
using System.Diagnostics;
using RALNOZA.QTMInterface;

namespace RALNOZA.QTMDotNetKernelInterface.Environment
{
    // The events of QSPRDebugMessage; the kernel forwards each one through its own event.
    public delegate void DotNetTextOutEventHandler(string windowName, string windowText, TraceLevel traceLevel);
    /// <summary>
    /// isHeader is a PrintMsgOptions layout command (InitMsg, NewCol or NewRow), not a yes/no flag;
    /// params lets a sender list the cell values directly.
    /// </summary>
    public delegate void DotNetPrintDebugEventHandler(string windowName, PrintMsgOptions isHeader, params string[] values);
    public delegate void DotNetSaveEventHandler(string windowName, bool appendText);
    public delegate void DotNetClearEventHandler(string windowName);
    public delegate void DotNetClearAllEventHandler();
    public delegate void DotNetSaveAllEventHandler(bool appendText);
    public delegate void DotNetTpl2WindowEventHandler(string windowName, Tpl2Command command, Tpl2Info commandInfo);
    public delegate void DotNetHTMLWindowEventHandler(string windowName, HTMLCommand command, string textStr);
    /// <summary>
    /// pluginTypes is a byte, not the enum; QSPRDebugMessage casts EvaluationPluginTypes to byte,
    /// with All as the default.
    /// </summary>
    public delegate void DotNetGenericMessageEventHandler(string messageType, GenericTestData data, byte pluginTypes, string pluginNames);
    public delegate void DotNetGenericParamMessageEventHandler(string messageType, string id, string name, string value,
        string units, string lowerLimit, string upperLimit, byte pluginTypes, string pluginNames);
    public delegate void DotNetCustomMessageEventHandler(object customData, byte pluginTypes, string pluginNames);

    /// <summary>
    /// The event of QSPRGlobalVariable raised after a global variable is set.
    /// </summary>
    public delegate void GlobalVariableChangeEventHandler(object sender, GlobalVariableEventArgs e);
}
