/*
 * Turns each call a test makes into exactly one raise of the matching event, and keeps no state
 * besides the event subscriptions. When nothing is subscribed to an event, the matching call does
 * nothing and returns. Arguments, null ones included, are handed on exactly as given, with no
 * check or conversion.
 */
using System;
using System.Diagnostics;
using RALNOZA.QTMInterface;
using RALNOZA.QTMDotNetKernel;
using RALNOZA.QTMDotNetKernelInterface.Evaluation;

namespace RALNOZA.QTMDotNetKernelInterface.Environment
{
    /// <summary>
    /// The messages a test sends to the host's windows. Each call raises the matching event, which
    /// the kernel passes on to the host. It lives in the host's domain, so a test loaded in
    /// another domain reaches it through a proxy.
    /// </summary>
    public class QSPRDebugMessage : MarshalByRefObject
    {
        /// <summary>
        /// Each method raises its event synchronously on the caller's thread, so an exception
        /// thrown by a subscriber comes back to the test that called the method.
        /// </summary>
        public event DotNetTextOutEventHandler OnTextOut;
        public event DotNetPrintDebugEventHandler OnPrintDebug;
        public event DotNetSaveEventHandler OnSaveDebugMsg;
        public event DotNetClearEventHandler OnClearDebugMsg;
        public event DotNetClearAllEventHandler OnClearAllDebugMsg;
        public event DotNetSaveAllEventHandler OnSaveAllDebugMsg;
        public event DotNetTpl2WindowEventHandler OnTpl2WindowMsg;
        public event DotNetHTMLWindowEventHandler OnHTMLWindowMsg;
        public event DotNetGenericMessageEventHandler OnGenericMsg;
        public event DotNetGenericParamMessageEventHandler OnGenericParamMsg;
        public event DotNetCustomMessageEventHandler OnCustomMsg;
        public event SetDebugWindowInFocusEventHandler OnSetDebugWindowInFocus;
        public event RemoveDebugWindowEventHandler OnRemoveDebugWindow;

        public void Write(string windowName, string text)
        {
            // Text sent without a level goes out as TraceLevel.Info.
            Write(windowName, text, TraceLevel.Info);
        }

        public void Write(string windowName, string text, TraceLevel traceLevel)
        {
            // The ?. operator reads the event field only once, so a subscriber removed on another
            // thread between the check and the call cannot cause a NullReferenceException.
            OnTextOut?.Invoke(windowName, text, traceLevel);
        }

        public void PrintDebug(string windowName, PrintMsgOptions isHeader, params string[] values)
        {
            // values arrives as an array: a call with no values gives an empty array, and an
            // explicit null argument gives null.
            OnPrintDebug?.Invoke(windowName, isHeader, values);
        }

        public void SaveDebugMsg(string windowName, bool appendText)
        {
            OnSaveDebugMsg?.Invoke(windowName, appendText);
        }

        public void ClearDebugMsg(string windowName)
        {
            OnClearDebugMsg?.Invoke(windowName);
        }

        public void ClearAllDebugMsg()
        {
            OnClearAllDebugMsg?.Invoke();
        }

        public void SaveAllDebugMsg(bool appendText)
        {
            OnSaveAllDebugMsg?.Invoke(appendText);
        }

        public void Tpl2WindowMsg(string windowName, Tpl2Command command, Tpl2Info commandInfo)
        {
            OnTpl2WindowMsg?.Invoke(windowName, command, commandInfo);
        }

        public void HTMLWindowMsg(string windowName, HTMLCommand command, string textStr)
        {
            OnHTMLWindowMsg?.Invoke(windowName, command, textStr);
        }

        /// <summary>
        /// With the defaults, the message goes to every plugin type (EvaluationPluginTypes.All cast
        /// to byte) with an empty plugin name list, and data may stay null.
        /// </summary>
        public void GenericMsg(string messageType, GenericTestData data = null,
            byte pluginTypes = (byte)EvaluationPluginTypes.All, string pluginNames = "")
        {
            OnGenericMsg?.Invoke(messageType, data, pluginTypes, pluginNames);
        }

        public void GenericParamMsg(string messageType, string id = "", string name = "", string value = "",
            string units = "", string lowerLimit = "", string upperLimit = "",
            byte pluginTypes = (byte)EvaluationPluginTypes.All, string pluginNames = "")
        {
            // All nine values are handed on in the delegate's order; units and limits stay strings
            // and are not parsed or compared here.
            OnGenericParamMsg?.Invoke(messageType, id, name, value, units, lowerLimit, upperLimit, pluginTypes, pluginNames);
        }

        public void CustomMsg(object customData, byte pluginTypes = (byte)EvaluationPluginTypes.All, string pluginNames = "")
        {
            // customData is typed only as object; when it crosses to another domain through the
            // proxy, it has to be serializable or a MarshalByRefObject.
            OnCustomMsg?.Invoke(customData, pluginTypes, pluginNames);
        }

        public void SetDebugWindowInFocus(string debugWindowName)
        {
            OnSetDebugWindowInFocus?.Invoke(debugWindowName);
        }

        public void RemoveDebugWindow(string debugWindowName)
        {
            OnRemoveDebugWindow?.Invoke(debugWindowName);
        }

        /// <summary>
        /// The host's environment lives as long as the program, so its proxies never expire.
        /// </summary>
        public override object InitializeLifetimeService()
        {
            return null;
        }
    }
}
