/*
 * Holds the user's workspace settings in a shape that XmlSerializer can read and write. Each
 * public read/write property becomes an XML element, except those marked XmlIgnore, and the
 * DefaultValue attributes let the serializer leave out values that match their defaults. The
 * constructor creates the log and config folders beside the executable and points both save
 * locations at the log folder, so a loaded file replaces those paths only when it carries a
 * non-blank one. Some setters also push their value into shared static state (warning suppression,
 * tracing, the search global variable), so loading a file changes that state too. ExportToStruct
 * hands a subset of the settings to WSpaceConfig, GetLoadStatus decides from PluginDetails which
 * plugins load, and CopyDataLoggingConfig pulls logging and dialog settings from another instance.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Diagnostics;
using System.Collections.Generic;
using System.Management;
using System.ComponentModel;

using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.Trace;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QTMInterface;
using QsprMiscShared.Config;

namespace RALNOZA.QsprShared.Config
{
    public class WorkspaceConfig
    {
        #region properties

        /// <summary>
        /// XmlSerializer cannot write a Font because Font has no parameterless constructor, so the
        /// font is kept as this struct of public fields, which serialize as plain elements; the
        /// Font property converts to and from it.
        /// </summary>
        public struct SerialFont
        {
            public string FontFamily;
            public GraphicsUnit GraphicsUnit;
            public float Size;
            public FontStyle Style;
            /// <summary>
            /// Takes only the family name, unit, size and style from f, so other Font details are
            /// not kept; f must not be null.
            /// </summary>
            public SerialFont(Font f)
            {
                FontFamily = f.FontFamily.Name;
                GraphicsUnit = f.Unit;
                Size = f.Size;
                Style = f.Style;
            }

            /// <summary>
            /// Builds a new Font on every call, and nothing here caches or disposes it, so the
            /// caller owns each returned object.
            /// </summary>
            public Font ToFont()
            {
                return new Font(FontFamily, Size, Style, GraphicsUnit);
            }
        }
        /// <summary>
        /// XmlSerializer ignores these non-public fields, so each value is saved and loaded only
        /// through its public property further down.
        /// </summary>
        string alwaysOpenFile = "";
        bool openPreviousFile = true;
        bool autoSyncTree = false;
        bool syncDescriptions = false;
        /// <summary>
        /// Nothing in this class trims RecentFileList to this size; the value is only stored and
        /// exported.
        /// </summary>
        int recentFileListSize = 3;
        ArrayList recentFileList = new ArrayList();
        bool suppressWarnings = false;
        bool verifyDllVersion = false;
        bool doubleClickRunsTest = false;
        bool minimizeAtStartup = false;
        bool askBeforeStoppingTree = false;
        string iconSize = "Small Icons";
        string iconType = "Office 2003";
        string debugWindowSaveLocation = "";
        string testResultsSaveLocation = "";
        bool saveAllDebugWindows = true;
        bool autoResizeDebugWindows = false;
        int maxDisplayDebugCharacters = 1800000;
        bool showDebugMessages = true;
        bool showToolTips = true;
        bool saveDebugOnlyOnFail = false;
        bool saveInSubFolders = false;
        bool refreshCurrSettings = true;
        private bool simulationMode = false;

        /// <summary>
        /// schedulerID has no public property, so XmlSerializer never saves or loads it; this
        /// method is the only way to set it, and the value lasts only as long as this instance.
        /// </summary>
        public void SetSchedulerID(string id)
        {
            schedulerID = id;
        }
        /// <summary>
        /// The default is a 10-point font, and both the sFont and Font properties read and write
        /// this single field.
        /// </summary>
        SerialFont font =
            new SerialFont(new Font("Microsoft Sans Serif", 10.0f));

        string lastUsedSerialNumber = "";
        bool enableTracing = false;
        bool enableHiveTracing = false;
        bool seperateTraceLevelWindows = false;
        bool allowOperatorRunUnregisteredTrees = false;
        bool enableSound = true;

        private string startUpTTDPlugin = "Test Tree";

        private string schedulerID;

        /// <summary>
        /// The four bail-out numbers are plain doubles with no range checks, and nothing in this
        /// class ties them to the selected BailOutLogic mode.
        /// </summary>
        private BailOutLogicSelection bailOutLogic = BailOutLogicSelection.None;
        private double bailOutLogicFixedNumber = 0;
        private double bailOutLogicFixedPercentage = 0;
        private double bailOutLogicFixedNumberConsective = 0;
        private double bailOutLogicFixedPercentageConsective = 0;
        [DefaultValue(0)]
        public double BailOutLogicFixedNumber
        {
            get { return bailOutLogicFixedNumber; }
            set { bailOutLogicFixedNumber = value; }
        }

        [DefaultValue(0)]
        public double BailOutLogicFixedPercentage
        {
            get { return bailOutLogicFixedPercentage; }
            set { bailOutLogicFixedPercentage = value; }
        }

        [DefaultValue(0)]
        public double BailOutLogicFixedNumberConsective
        {
            get { return bailOutLogicFixedNumberConsective; }
            set { bailOutLogicFixedNumberConsective = value; }
        }

        [DefaultValue(0)]
        public double BailOutLogicFixedPercentageConsective
        {
            get { return bailOutLogicFixedPercentageConsective; }
            set { bailOutLogicFixedPercentageConsective = value; }
        }

        [DefaultValue(BailOutLogicSelection.None)]
        public BailOutLogicSelection BailOutLogic
        {
            get { return bailOutLogic; }
            set { bailOutLogic = value; }
        }

        private bool skipTCOnOpenIR = false;

        [DefaultValue(false)]
        public bool SkipTCOnOpenIR
        {
            get { return skipTCOnOpenIR; }
            set { skipTCOnOpenIR = value; }
        }

        private bool skipTCOnOpenSetupIssues = false;

        [DefaultValue(false)]
        public bool SkipTCOnOpenSetupIssues
        {
            get { return skipTCOnOpenSetupIssues; }
            set { skipTCOnOpenSetupIssues = value; }
        }

        private bool skipTCOnOpenAutomationIssues = false;

        [DefaultValue(false)]
        public bool SkipTCOnOpenAutomationIssues
        {
            get { return skipTCOnOpenAutomationIssues; }
            set { skipTCOnOpenAutomationIssues = value; }
        }

        private string skipTCOnIssuesAPIBase = "http://issues-server.example:8777/api/TestCases/GetOpenIssues";

        [DefaultValue("http://issues-server.example:8777/api/TestCases/GetOpenIssues")]
        public string SkipTCOnIssuesAPIBase
        {
            get { return skipTCOnIssuesAPIBase; }
            set { skipTCOnIssuesAPIBase = value; }
        }

        /// <summary>
        /// No range check is made, so zero or negative values are stored as given.
        /// </summary>
        private int numberOfDaysToLookUpIssues = 30;

        [DefaultValue(30)]
        public int NumberOfDaysToLookUpIssues
        {
            get { return numberOfDaysToLookUpIssues; }
            set { numberOfDaysToLookUpIssues = value; }
        }

        /// <summary>
        /// Starts as null and has no DefaultValue, so XmlSerializer writes it only once it holds a
        /// non-null string.
        /// </summary>
        private string listOfSUITELoop;

        public string ListOfSUITELoop
        {
            get { return listOfSUITELoop; }
            set { listOfSUITELoop = value; }
        }

        private bool resetGlobalVariables = true;

        [DefaultValue(true)]
        public bool ResetGlobalVariables
        {
            get { return resetGlobalVariables; }
            set { resetGlobalVariables = value; }
        }

        private bool suppressSerialNumberDialog = false;

        [DefaultValue(false)]
        public bool SuppressSerialNumberDialog
        {
            get { return suppressSerialNumberDialog; }
            set { suppressSerialNumberDialog = value; }
        }

        private bool createDebugWindowsOnLoading = false;

        [DefaultValue(false)]
        public bool CreateDebugWindowsOnLoading
        {
            get { return createDebugWindowsOnLoading; }
            set { createDebugWindowsOnLoading = value; }
        }

        private string listofDebugWinNames = "";

        [DefaultValue("")]
        public string ListofDebugWinNames
        {
            get { return listofDebugWinNames; }
            set { listofDebugWinNames = value; }
        }

        private bool suppressResultsDialog = false;

        [DefaultValue(false)]
        public bool SuppressResultsDialog
        {
            get { return suppressResultsDialog; }
            set { suppressResultsDialog = value; }
        }

        private bool showFailedtests = false;

        [DefaultValue(false)]
        public bool ShowFailedTests
        {
            get { return showFailedtests; }
            set { showFailedtests = value; }
        }

        private bool clearSerialNumber = false;

        [DefaultValue(false)]
        public bool ClearSerialNumber
        {
            get { return clearSerialNumber; }
            set { clearSerialNumber = value; }
        }

        //23.9: Custom application link for future, Users are assumed to provide
        // appropriate name and arguments based on their knowledge.
        private string customLinkAppName = "";

        public string CustomLinkAppName
        {
            get { return customLinkAppName; }
            set { customLinkAppName = value; }
        }

        private string customLinkAppArgs = "";

        public string CustomLinkAppArgs
        {
            get { return customLinkAppArgs; }
            set { customLinkAppArgs = value; }
        }

        private string customAppToolTip = "Custom Tool. Option is set in Workspaceconfig";

        [DefaultValue("Custom Tool. Option is set in Workspaceconfig")]
        public string CustomAppToolTip
        {
            get { return customAppToolTip; }
            set { customAppToolTip = value; }
        }

        //23.9: DLL Search Configuration and verification
        private bool useDllSearch = false;

        [DefaultValue(false)]
        public bool UseDllSearch
        {
            get { return useDllSearch; }
            set { useDllSearch = value; }
        }
        /// <summary>
        /// Serialized as a list of string elements, but only the property setter and getter touch
        /// it here; no search or verification logic reads it in this class.
        /// </summary>
        List<string> dllPaths = new List<string>();
        public List<String> DLLPaths
        {
            get { return dllPaths; }
            set { dllPaths = value; }
        }

        /// <summary>
        /// These option strings are free text with no validation, and their initial values match
        /// the DefaultValue attributes on their properties, so unchanged values are left out of the
        /// XML.
        /// </summary>
        string debugWindowUpdateOption = "Auto Update";
        bool autoScrollDebugWindows = true;
        string testResultMessageProcessingOption = "Auto Update";


        private bool suppressSpashScreen = false;
        bool showTimeStamp = false;
        bool showDateStamp = false;

        bool allowOperatorAbortTestRun = true;

        private string customStartupEvents = "";

        #endregion properties

        /// <summary>
        /// Runs for every new instance, including each one XmlSerializer creates while loading, so
        /// both folders exist before any property is set; CreateDirectory does nothing for a folder
        /// that is already there. Paths are relative to the executable's folder: an executable in
        /// C:\App with a log directory of Logs gives C:\App\Logs.
        /// </summary>
        public WorkspaceConfig()
        {
            //26.6: Making sure that log and config directories are created
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), GlobalData.QTMData.FeatureConfigInfo.LogDirectory));
            System.IO.Directory.CreateDirectory(System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), GlobalData.QTMData.FeatureConfigInfo.ConfigDirectory));

            //23.9: Config directir is now the loc instead of check bin.
            debugWindowSaveLocation = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), GlobalData.QTMData.FeatureConfigInfo.LogDirectory);
            // Both save locations start at the same log folder, and because their setters skip
            // blank values, a loaded file cannot reset them to an empty path.
            testResultsSaveLocation = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(Application.ExecutablePath), GlobalData.QTMData.FeatureConfigInfo.LogDirectory);
        }

        #region properties

        [DefaultValue("")]
        public string AlwaysOpenFile
        {
            get { return alwaysOpenFile; }
            set { alwaysOpenFile = value; }
        }

        [DefaultValue(true)]
        public bool OpenPreviousFile
        {
            get { return openPreviousFile; }
            set { openPreviousFile = value; }
        }
        [DefaultValue(false)]
        public bool AutoSyncTree
        {
            get { return autoSyncTree; }
            set { autoSyncTree = value; }
        }
        [DefaultValue(false)]
        public bool SyncDescriptions
        {
            get { return syncDescriptions; }
            set { syncDescriptions = value; }
        }
        [DefaultValue(3)]
        public int RecentFileListSize
        {
            get { return recentFileListSize; }
            set { recentFileListSize = value; }
        }
        /// <summary>
        /// XmlElement with Type string writes each entry as a flat repeated element rather than a
        /// wrapped array, so only string entries can be serialized; an entry of any other type
        /// makes serialization fail.
        /// </summary>
        [XmlElementAttribute(Type = typeof(string))]
        public ArrayList RecentFileList
        {
            get { return recentFileList; }
            set { recentFileList = value; }
        }
        ArrayList tempList = new ArrayList();
        ArrayList pluginDetails = new ArrayList();


        /// <summary>
        /// Uses the same flat layout with PluginInfo entries, and GetLoadStatus scans this list by
        /// Name to decide whether a plugin loads.
        /// </summary>
        [XmlElementAttribute(Type = typeof(PluginInfo))]
        public ArrayList PluginDetails
        {
            get { return pluginDetails; }
            set { pluginDetails = value; }
        }

        [DefaultValue(false)]
        public bool SuppressWarnings
        {
            get { return suppressWarnings; }
            // Also copies the value to the static AppMessageDialog.SuppressWarnings, so loading a
            // config from XML changes dialog behaviour at once, and whichever instance set it last
            // decides.
            set
            {
                suppressWarnings = value;
                AppMessageDialog.SuppressWarnings = value;
            }
        }
        [DefaultValue(false)]
        public bool SuppressSpashScreen
        {
            get { return suppressSpashScreen; }
            set { suppressSpashScreen = value; }
        }

        [DefaultValue(false)]
        public bool VerifyDllVersion
        {
            get { return verifyDllVersion; }
            set { verifyDllVersion = value; }
        }

        [DefaultValue(false)]
        public bool DoubleClickRunsTest
        {
            get { return doubleClickRunsTest; }
            set { doubleClickRunsTest = value; }
        }
        [DefaultValue(false)]
        public bool MinimizeAtStartup
        {
            get { return minimizeAtStartup; }
            set { minimizeAtStartup = value; }
        }

        [DefaultValue(false)]
        public bool AskBeforeStoppingTree
        {
            get { return askBeforeStoppingTree; }
            set { askBeforeStoppingTree = value; }
        }
        [DefaultValue(true)]
        public bool SaveAllDebugWindows
        {
            get { return saveAllDebugWindows; }
            set { saveAllDebugWindows = value; }
        }

        [DefaultValue(1800000)]
        public int MaxDisplayDebugCharacters
        {
            get { return maxDisplayDebugCharacters; }
            set { maxDisplayDebugCharacters = value; }
        }

        [DefaultValue(true)]
        public bool RefreshCurrSettings
        {
            get { return refreshCurrSettings; }
            set { refreshCurrSettings = value; }
        }

        [DefaultValue(false)]
        public bool ShowTimeStamp
        {
            get { return showTimeStamp; }
            set { showTimeStamp = value; }
        }

        [DefaultValue(false)]
        public bool ShowDateStamp
        {
            get { return showDateStamp; }
            set { showDateStamp = value; }
        }

        [DefaultValue(false)]
        public bool AutoResizeDebugWindows
        {
            get { return autoResizeDebugWindows; }
            set { autoResizeDebugWindows = value; }
        }

        [DefaultValue(true)]
        public bool ShowDebugMessages
        {
            get { return showDebugMessages; }
            set { showDebugMessages = value; }
        }
        [DefaultValue(true)]
        public bool ShowToolTips
        {
            get { return showToolTips; }
            set { showToolTips = value; }
        }


        [DefaultValue("Small Icons")]
        public string IconSize
        {
            get
            {
                return iconSize;
            }
            set
            {
                iconSize = value;
            }
        }
        [DefaultValue("Office 2003")]
        public string IconType
        {
            get
            {
                return iconType;
            }
            set
            {
            }
        }

        [DefaultValue(false)]
        public bool EnableTracing
        {
            get { return enableTracing; }
            // Turning tracing off first ends the XML log and then clears both this flag and the
            // static TraceMessage.EnableTracing; turning it on only sets the two flags. Setting
            // false while already false still calls EndXMLLogging.
            set
            {
                //To stop, end the part where we are asking to start the XML logging.
                if (value == false)
                {
                    RALNOZA.QsprShared.Trace.TraceMessage.EndXMLLogging();
                }
                enableTracing = value;
                TraceMessage.EnableTracing = value;
            }
        }

        [DefaultValue(true)]
        public bool EnableSound
        {
            get { return enableSound; }
            set { enableSound = value; }
        }

        [DefaultValue(false)]
        public bool EnableHiveTracing
        {
            get { return enableHiveTracing; }
            set { enableHiveTracing = value; }
        }

        public string DebugWindowSaveLocation
        {
            get { return debugWindowSaveLocation; }
            set
            {
                // Blank or whitespace-only values are ignored and the current path is kept, so "
                // " leaves the log folder in place; a null value throws from Trim.
                if (value.Trim() != "")
                {
                    debugWindowSaveLocation = value;
                }
            }
        }


        [DefaultValue(false)]
        public bool SaveDebugOnlyOnFail
        {
            get { return saveDebugOnlyOnFail; }
            set { saveDebugOnlyOnFail = value; }
        }

        [DefaultValue(false)]
        public bool SaveInSubFolders
        {
            get { return saveInSubFolders; }
            set { saveInSubFolders = value; }
        }

        public string TestResultsSaveLocation
        {
            get { return testResultsSaveLocation; }
            set
            {
                // Same rule as DebugWindowSaveLocation: blank input keeps the current folder, and
                // null throws from Trim.
                if (value.Trim() != "")
                {
                    testResultsSaveLocation = value;
                }
            }
        }

        /// <summary>
        /// This is the serialized form of the font, so the element name in the XML is sFont, not
        /// Font.
        /// </summary>
        public SerialFont sFont
        {
            get { return font; }
            set { font = value; }
        }

        [DefaultValue("")]
        public string LastUsedSerialNumber
        {
            get { return lastUsedSerialNumber; }
            set { lastUsedSerialNumber = value; }
        }

        [DefaultValue(@"Test Tree")]
        public string StartUpTTDPlugin
        {
            get { return startUpTTDPlugin; }
            set { startUpTTDPlugin = value; }
        }


        private TraceLevel debugTraceLevel = TraceLevel.Verbose;
        [DefaultValue(TraceLevel.Verbose)]
        public TraceLevel DebugTraceLevel
        {
            get { return debugTraceLevel; }
            set { debugTraceLevel = value; }
        }

        [DefaultValue(false)]
        public bool SeperateTraceLevelWindows
        {
            get { return seperateTraceLevelWindows; }
            set { seperateTraceLevelWindows = value; }
        }

        [DefaultValue(@"Auto Update")]
        public string DebugWindowUpdateOption
        {
            get { return debugWindowUpdateOption; }
            set { debugWindowUpdateOption = value; }
        }

        [DefaultValue(true)]
        public bool AutoScrollDebugWindows
        {
            get { return autoScrollDebugWindows; }
            set { autoScrollDebugWindows = value; }
        }

        [DefaultValue(@"Auto Update")]
        public string TestResultMessageProcessingOption
        {
            get { return testResultMessageProcessingOption; }
            set { testResultMessageProcessingOption = value; }
        }

        private bool enableSUITEOutParam = false;

        [DefaultValue(false)]
        public bool EnableSUITEOutParam
        {
            get { return enableSUITEOutParam; }
            set
            {
                // The comparison only skips writing an identical value, so the result is the same
                // as a plain assignment.
                if (enableSUITEOutParam != value)
                {
                    enableSUITEOutParam = value;
                }
            }
        }

        //23.9	Enable SUITE GV
        private bool enableSuiteGV = false;

        [DefaultValue(false)]
        public bool EnableSuiteGV
        {
            get { return enableSuiteGV; }
            set
            {
                if (enableSuiteGV != value)
                {
                    enableSuiteGV = value;
                }
            }
        }
        /// <summary>
        /// CopyDataLoggingConfig assigns this list by reference, so two configs can end up sharing
        /// one list object.
        /// </summary>
        List<SuiteParamGV> suiteParamGVs = new List<SuiteParamGV>();

        public List<SuiteParamGV> SuiteParamGVs
        {
            get { return suiteParamGVs; }
            set { suiteParamGVs = value; }
        }

        [DefaultValue(false)]
        public bool AllowOperatorRunUnregisteredTrees
        {
            get { return allowOperatorRunUnregisteredTrees; }
            set { allowOperatorRunUnregisteredTrees = value; }
        }

        [DefaultValue(true)]
        public bool AllowOperatorAbortTestRun
        {
            get { return allowOperatorAbortTestRun; }
            set { allowOperatorAbortTestRun = value; }
        }

        [DefaultValue("")]
        public string CustomStartupEvents
        {
            get { return customStartupEvents; }
            set { customStartupEvents = value; }
        }

        [DefaultValue(@"")]
        public string SearchString
        {
            // The global variable QSPR_SEARCH takes precedence; the local field is returned only
            // when GetGlobalVariable reports false. A search string written to that global by
            // other code therefore shows up here.
            get
            {
                string ret;
                if (GlobalVariableManager.QTMGlobalVariable.GetGlobalVariable("QSPR_SEARCH", out ret))
                {
                    return ret;
                }
                else
                {
                    return searchString;
                }
            }
            set
            {
                // The field is updated before the global write, so the value is still held locally
                // if SetGlobalVariable throws, and that exception is swallowed. If the global
                // already holds an earlier value and the write fails, the getter keeps returning
                // that earlier value.
                searchString = value;
                try
                {
                    GlobalVariableManager.QTMGlobalVariable.SetGlobalVariable("QSPR_SEARCH", searchString);
                }
                catch
                {
                }
            }
        }
        string searchString = "";
        /// <summary>
        /// Declaration order sets the numeric values, from TestName as 0 up to Registry as 13.
        /// XmlSerializer writes enum names, so saved files depend on the names rather than the
        /// order.
        /// </summary>
        public enum SearchOptions
        {
            TestName,
            RealName,
            BranchOnError,
            BreakPoint,
            BookKeepingTest,
            ParameterName,
            RetryCount,
            Loop,
            StopOnError,
            PreCondition,
            PostCondition,
            TestErrorCode,
            Comments,
            Registry
        }
        SearchOptions currentSearchOptions = SearchOptions.TestName;

        [DefaultValue(SearchOptions.TestName)]
        public SearchOptions CurrentSearchOptions
        {
            get { return currentSearchOptions; }
            set { currentSearchOptions = value; }
        }
        bool searchCaseMatch = false;

        [DefaultValue(false)]
        public bool SearchCaseMatch
        {
            get { return searchCaseMatch; }
            set { searchCaseMatch = value; }
        }

        /// <summary>
        /// XmlIgnore keeps the serializer on sFont instead. Each read builds a fresh Font from the
        /// struct, and each write replaces the whole struct with the given font's family, unit,
        /// size and style.
        /// </summary>
        [XmlIgnore]
        public Font Font
        {
            get { return sFont.ToFont(); }
            set { font = new WorkspaceConfig.SerialFont(value); }
        }

        private double treeItemMargin = 0;

        [DefaultValue(0)]
        public double TreeItemMargin
        {
            get { return treeItemMargin; }
            set { treeItemMargin = value; }
        }

        #endregion properties

        #region Methods

        //24.1: Relocated WSpaceConfig to the QTMInterface in
        // preporation for a better delegate structure.

        /// <summary>
        /// Exports all the relevant settings to the WSpaceConfig struct in
        /// QTMInterface.
        /// </summary>
        /// <returns>A WSpaceConfig struct</returns>
        public WSpaceConfig ExportToStruct()
        {
            // Values are read through the public properties, so they match what serialization
            // sees. Font is a new object built for this call. Only the listed settings are
            // exported; bail-out, search, trace-level and SUITE settings are left out.
            WSpaceConfig sc = new WSpaceConfig();
            sc.alwaysOpenFile = this.AlwaysOpenFile;
            sc.debugWindowSaveLocation = this.DebugWindowSaveLocation;
            sc.Font = this.Font;
            sc.TreeItemMargin = this.TreeItemMargin;
            sc.iconSize = this.IconSize;
            sc.iconType = this.IconType;
            sc.openPreviousFile = this.OpenPreviousFile;
            sc.autoSyncTree = this.AutoSyncTree;
            sc.recentFileList = this.RecentFileList;
            sc.recentFileListSize = this.RecentFileListSize;
            sc.suppressWarnings = this.SuppressWarnings;
            sc.suppressSplashScreen = this.SuppressSpashScreen;
            sc.verifyDllVersion = this.VerifyDllVersion;
            sc.doubleClickRunsTest = this.DoubleClickRunsTest;
            sc.minimizeAtStartup = this.MinimizeAtStartup;
            sc.askBeforeStoppingTree = this.AskBeforeStoppingTree;
            sc.testResultsSaveLocation = this.TestResultsSaveLocation;
            sc.SaveAllDebugWindows = this.SaveAllDebugWindows;
            sc.ShowToolTips = this.ShowToolTips;
            sc.TracingEnabled = this.EnableTracing;
            sc.CustomLinkAppName = customLinkAppName;
            sc.CustomLinkArgs = this.CustomLinkAppArgs;
            sc.CustomToolTip = this.CustomAppToolTip;
            sc.ShowFailedTests = this.ShowFailedTests;
            sc.SaveDebugOnlyOnFail = this.SaveDebugOnlyOnFail;
            sc.SaveInSubFolders = this.SaveInSubFolders;
            sc.SuppressResultsDialog = this.SuppressResultsDialog;
            sc.NodeDetailsChoice = this.NodeDetailsChoice;
            sc.AllowOperatorRunUnregisteredTrees = this.AllowOperatorRunUnregisteredTrees;
            sc.AllowOperatorAbortTestRun = this.AllowOperatorAbortTestRun;
            sc.CustomStartupEvents = this.CustomStartupEvents;

            return sc;
        }

        /// <summary>
        /// Decides whether a plugin file should be loaded. The automation plugin is governed by
        /// GlobalStatus.AutomationMode alone unless temporaryDomain is true. Other names use the
        /// Load flag of the first matching PluginInfo, and names not found in PluginDetails load by
        /// default.
        /// </summary>
        public bool GetLoadStatus(string filename, bool temporaryDomain)
        {
            // The path is split only on backslashes and the last four characters of the final
            // segment are dropped, so "C:\Plugins\QsprAutomationPlugin.dll" gives
            // "QsprAutomationPlugin". A final segment shorter than four characters makes Substring
            // throw.
            string[] temp = filename.Split(new char[] { '\\' });
            string fn = temp[temp.Length - 1];
            fn = fn.Substring(0, fn.Length - 4);

            // The automation plugin name is compared case-insensitively through ToUpper, so
            // "qsprautomationplugin.dll" matches as well.
            if ((!temporaryDomain) && (GlobalStatus.AutomationMode == true) && (fn.ToUpper() == "QSPRAUTOMATIONPLUGIN"))
            {
                return true;
            }
            if ((!temporaryDomain) && (GlobalStatus.AutomationMode == false) && (fn.ToUpper() == "QSPRAUTOMATIONPLUGIN"))
            {
                return false;
            }

            // PluginInfo names are compared with ==, which is case-sensitive unlike the check
            // above. When names repeat, the first entry wins.
            foreach (PluginInfo p in pluginDetails)
            {
                if (p.Name == fn)
                {
                    return p.Load;
                }
            }
            // Unlisted plugins load by default, and so does the automation plugin when
            // temporaryDomain is true and it has no entry of its own.
            return true;
        }

        /// <summary>
        /// Copies the data logging settings from the given configuration into this one.
        /// </summary>
        /// <param name="wConfig">The configuration to copy from.</param>
        public void CopyDataLoggingConfig(WorkspaceConfig wConfig)
        {
            // Values are copied through the setters, so a blank save location in wConfig leaves
            // this config's path unchanged. All copies run in order inside one try: if anything
            // throws, including a null wConfig on the first read, the settings already copied
            // stay, the rest are skipped, and the exception is only traced.
            TraceMessage.Write(this.ToString(), "WorkspaceConfig.CopyDataLoggingConfig()", TraceMessageType.Trace);
            try
            {
                TestResultsSaveLocation = wConfig.TestResultsSaveLocation;
                TestResultMessageProcessingOption = wConfig.TestResultMessageProcessingOption;

                DebugWindowSaveLocation = wConfig.DebugWindowSaveLocation;
                SaveAllDebugWindows = wConfig.SaveAllDebugWindows;
                MaxDisplayDebugCharacters = wConfig.MaxDisplayDebugCharacters;
                ShowDebugMessages = wConfig.ShowDebugMessages;
                DebugTraceLevel = wConfig.DebugTraceLevel;
                SeperateTraceLevelWindows = wConfig.SeperateTraceLevelWindows;
                DebugWindowUpdateOption = wConfig.DebugWindowUpdateOption;
                AutoScrollDebugWindows = wConfig.AutoScrollDebugWindows;

                // Besides logging, the copy also brings over dialog, custom-link, node-detail and
                // SUITE global-variable settings.
                SuppressSerialNumberDialog = wConfig.SuppressSerialNumberDialog;
                SuppressResultsDialog = wConfig.SuppressResultsDialog;
                ClearSerialNumber = wConfig.ClearSerialNumber;
                CustomAppToolTip = wConfig.CustomAppToolTip;
                CustomLinkAppArgs = wConfig.CustomLinkAppArgs;
                CustomLinkAppName = wConfig.CustomLinkAppName;
                ShowFailedTests = wConfig.ShowFailedTests;
                NodeDetailsChoice = wConfig.NodeDetailsChoice;
                EnableSuiteGV = wConfig.EnableSuiteGV;
                // The list is assigned, not duplicated, so afterwards both configs share one
                // SuiteParamGVs list and a change made through either one shows in both.
                SuiteParamGVs = wConfig.SuiteParamGVs;
            }

            catch (Exception e)
            {
                TraceMessage.Write(this.ToString(), "WorkspaceConfig.CopyDataLoggingConfig(), exception: " + e.Message, TraceMessageType.Exception);
            }
        }

        #endregion Methods

        #region NodeDetailsProperties

        /// <summary>
        /// Copied unchanged into WSpaceConfig by ExportToStruct and from another instance by
        /// CopyDataLoggingConfig; no code here reads its value.
        /// </summary>
        private sbyte m_NodeDetailsChoice = 31;

        [DefaultValue(31)]
        public sbyte NodeDetailsChoice
        {
            get { return m_NodeDetailsChoice; }
            set { m_NodeDetailsChoice = value; }
        }
        [DefaultValue(false)]
        public bool ShowSingleStepTestCaseSteps {get;set;}
        #endregion NodeDetailsProperties


        /// <summary>
        /// SendAllInputConditions and WarnXmlForDbMissing both start true. Neither is part of
        /// ExportToStruct or CopyDataLoggingConfig, so they move only through the XML file.
        /// </summary>
        private bool sendAllInputConditions = true;
        [DefaultValue(true)]
        public bool SendAllInputConditions
        {
            get { return sendAllInputConditions; }
            set { sendAllInputConditions = value; }
        }

        private bool warnXmlForDbMissing = true;
        [DefaultValue(true)]
        public bool WarnXmlForDbMissing
        {
            get { return warnXmlForDbMissing; }
            set { warnXmlForDbMissing = value; }
        }
    }
}
