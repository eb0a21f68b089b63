using System;
using System.ServiceProcess;
using System.Diagnostics;
using System.Runtime.Serialization.Formatters;
using System.Runtime.Remoting.Lifetime;
using System.Xml.Serialization;
using System.Reflection;
using System.Runtime.Remoting;
using RALNOZA.QTMInterface;
using RALNOZA.QTMDotNetKernel.Registry;
using RALNOZA.QTMDotNetKernelInterface;
using RALNOZA.QTMDotNetKernelInterface.Evaluation;
using Microsoft.Win32;
using System.Security.Cryptography;
using System.Dynamic;
using System.Linq;

namespace RALNOZA.QTMDotNetKernel
{
    #region Event Delegates

    /// <summary>
    /// Represents the method that handles the OnTestDone event of the Unmanaged C++ QTMKernel.
    /// </summary>
    /// <param name="testName"> The name of the test to run. </param>
    /// <param name="iResult"> The integer result of the TEST_DONE macro. </param>
    /// <param name="parameters"> The parameters to pass to the unmanaged wrapper. </param>
    /// <returns> Nothing. </returns>
    public delegate void TestDoneEventHandler(string testName, int iResult, object parameters);

    /// <summary>
    /// Represents the method that handles the OnTextOut event of the Unmanaged C++ QTMKernel wrapper.
    /// </summary>
    /// <param name="windowName"> The name of the out put window. </param>
    /// <param name="windowText"> The text to display in the output window. </param>
    /// <param name="tarceLevel"> The trace level in the output window. </param>
    /// <returns> Nothing. </returns>
    public delegate void TextOutEventHandler(string windowName, string windowText, TraceLevel tarceLevel);

    /// <summary>
    /// Represents the method that handles the OnGenericMsg event of the Unmanaged C++ QTMKernel.
    /// </summary>
    /// <param name="messageType"> A string describing the type of message. </param>
    /// <param name="data"> The generic testclass data to send. </param>
    /// <param name="pluginTypes"> The plug-in types to send the message to. </param>
    /// <returns> Nothing. </returns>
    public delegate void GenericMsgEventHandler(string messageType, GenericTestData data = null, byte pluginTypes = (byte)EvaluationPluginTypes.All, string pluginNames = "");

    /// <summary>
    /// Represents the method that handles the OnGenericParamMsg event of the Unmanaged C++ QTMKernel wrapper.
    /// </summary>
    /// <param name="messageType"> A string describing the type of message. </param>
    /// <param name="id"> A string containing the id of the message (i.e. Name of Test Parameter). </param>
    /// <param name="name"> A string containing the name of the parameter (i.e. Test Parameter). </param>
    /// <param name="value"> A string containing the value of the parameter. </param>
    /// <param name="units"> A string representing the Unit Of Measure (i.e. mA). </param>
    /// <param name="lowerLimit"> A string representing the Lower Limit (i.e. 12.5). </param>
    /// <param name="upperLimit"> A string representing the Upper Limit (i.e. 15.5). </param>
    /// <param name="pluginTypes"> The plug-in types to send the message to. </param>
    /// <returns> Nothing. </returns>
    public delegate void GenericParamMsgEventHandler(
                            string messageType, 
                            string id = "", 
                            string name = "", 
                            string value = "", 
                            string units = "",
                            string lowerLimit = "",
                            string upperLimit = "",
                            byte pluginTypes = (byte)EvaluationPluginTypes.All,
                            string pluginNames = "");


    /// <summary>
    /// Represents a method that handles the OnHTMLWindow message event provided by the Unmanaged QTMKernel Wrapper.
    /// </summary>
    /// <param name="windowName"> The name of the out put window. </param>
    /// <param name="command"> The HTML command to execute. </param>
    /// <param name="textStr"> The text to display in the output window. </param>
    public delegate void HTMLWindowEventHandler(string windowName, HTMLCommand command, string textStr);

    /// <summary>
    /// Represents a method that handles the OnTPL2Window message event provided by the Unmanaged QTMKernel Wrapper.
    /// </summary>
    /// <param name="windowName">The name of the out put window.</param>
    /// <param name="command">The TPL2 command to execute.</param>
    /// <param name="commandInfo">The information for the TPL2 command.</param>
    public delegate void TPL2WindowEventHandler(string windowName, Tpl2Command command, Tpl2Info commandInfo);

    /// <summary>
    /// Represents the method that handels the OnClearAllDebugMsg method of the Unmanaged C++ QTMKernel wrapper.
    /// </summary>
    public delegate void ClearAllDebugMsgEventHandler();

    /// <summary>
    /// Represents the method that handels the OnClearDebugMsg method of the Unmanaged C++ QTMKernel Wrapper.
    /// </summary>
    /// <param name="windowName"> The name of the window to clear. </param>
    public delegate void ClearDebugMsgEventHandler(string windowName);

    /// <summary>
    /// Represents the method that handels the OnPrintDebug method of the Unmanaged C++ QTMKernel Wrapper.
    /// </summary>
    /// <param name="windowName"> The name of the window to display the debug info. </param>
    /// <param name="IsHeader"> The options telling whether the message is the header or an item. </param>
    /// <param name="Values"> The values to display. </param>
    public delegate void PrintDebugEventHandler(string windowName, PrintMsgOptions IsHeader, params string[] Values);

    /// <summary>
    /// Represents the method that handels the OnRemoveDebugWnd method of the Unmanaged C++ QTMKernel Wrapper.
    /// </summary>
    /// <param name="debugWindowName"> The debug window name to remove. </param>
    public delegate void RemoveDebugWindowEventHandler(string debugWindowName);

    /// <summary>
    /// Represents the method that handels the OnSaveAllDebugMsg method of the Unmanaged C++ QTMKernel Wrapper.
    /// </summary>
    /// <param name="appendText"> True to append the text to the end of the file. </param>
    public delegate void SaveAllDebugMsgEventHandler(bool appendText);

    /// <summary>
    /// Represents the method that handels the OnSaveDebugMsg method of the Unmanaged C++ QTMKernel Wrapper.
    /// </summary>
    /// <param name="windowName"> The debug window name to save. </param>
    /// <param name="appendText"> True to append the text to the end of the file. </param>
    public delegate void SaveDebugMsgEventHandler(string windowName, bool appendText);

    /// <summary>
    /// Represents the method that handels the OnSetDebugWndFocus method of the Unmanaged C++ QTMKernel Wrapper.
    /// </summary>
    /// <param name="debugWindowName"> The window to set focus to. </param>
    public delegate void SetDebugWindowInFocusEventHandler(string debugWindowName);

    /// <summary>
    /// Represents the method that handles the OnCustomMsg event of the Unmanaged QTMKernel Wrapper.
    /// </summary>
    /// <param name="customData">A collection of custom data items to send.</param>
    public delegate void CustomMsgEventHandler(object customData, byte pluginTypes = (byte)EvaluationPluginTypes.All, string pluginNames = "");


    #endregion

    #region Miscellaneous Definitions

    /// <summary>Represents a MethodData.
    /// </summary>
    [Serializable]
    public struct MethodData
    {
        /// <summary>Represents the MethodData AssemblyName.
        /// </summary>
        public string AssemblyName;

        /// <summary>Represents the MethodData Parameters.
        /// </summary>
        public object Parameters;

        /// <summary>Represents the MethodData Properties.
        /// </summary>
        public object Properties;

        /// <summary>Represents the MethodData TestName.
        /// </summary>
        public string TestName;

        /// <summary>Represents the MethodData FastModeSkipAll.
        /// </summary>
        public bool FastModeSkipAll;
    }

    #endregion

}
