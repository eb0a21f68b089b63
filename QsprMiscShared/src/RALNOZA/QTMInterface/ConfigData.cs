/*
 * Carries configuration to plugins as plain fields with no logic. The two structs are value types,
 * so each copy handed on holds its own field values, while their reference fields such as Font and
 * recentFileList still point to the same objects in every copy. The two classes are marked
 * Serializable and, being reference types, are shared rather than copied when passed.
 */
using System;
using System.Collections;
using System.Drawing;

namespace RALNOZA.QTMInterface
{
    /// <summary>
    /// Install directories of the feature configuration, as handed to plugins.
    /// </summary>
    public struct RunTimeConfigInfo
    {
        public string configDirectory;
        public string helpDirectory;
        public string logDirectory;
        public string pluginsDirectory;
        public string samplesDirectory;
        public string styleSheetsDirectory;
        public string tempDirectory;
        public string toolsDirectory;
        public string traceMsgDirectory;
        public string xlTemplatesDirectory;
    }

    /// <summary>
    /// Workspace settings as handed to plugins (WorkspaceConfig.ExportToStruct).
    /// </summary>
    public struct WSpaceConfig
    {
        public string alwaysOpenFile;
        public string debugWindowSaveLocation;
        public Font Font;
        public double TreeItemMargin;
        public string iconSize;
        public string iconType;
        public bool openPreviousFile;
        public bool autoSyncTree;
        /// <summary>
        /// Held by reference, so adding to this list through one copy of the struct shows in every
        /// copy; recentFileListSize is a separate field, and nothing here keeps it equal to the
        /// list's count.
        /// </summary>
        public ArrayList recentFileList;
        public int recentFileListSize;
        public bool suppressWarnings;
        public bool suppressSplashScreen;
        public bool verifyDllVersion;
        public bool doubleClickRunsTest;
        public bool minimizeAtStartup;
        public bool askBeforeStoppingTree;
        public string testResultsSaveLocation;
        public bool SaveAllDebugWindows;
        public bool ShowToolTips;
        public bool TracingEnabled;
        public string CustomLinkAppName;
        public string CustomLinkArgs;
        public string CustomToolTip;
        public bool ShowFailedTests;
        public bool SaveDebugOnlyOnFail;
        public bool SaveInSubFolders;
        public bool SuppressResultsDialog;
        /// <summary>
        /// A signed byte, so its values run from -128 to 127.
        /// </summary>
        public sbyte NodeDetailsChoice;
        public bool AllowOperatorRunUnregisteredTrees;
        public bool AllowOperatorAbortTestRun;
        public string CustomStartupEvents;
    }

    /// <summary>
    /// Whether the plugin of this name is loaded (WorkspaceConfig.PluginDetails).
    /// </summary>
    [Serializable]
    public class PluginInfo
    {
        public string Name;
        public bool Load;
    }

    /// <summary>
    /// One name/value setting of a plugin's configuration (PluginConfig lists).
    /// </summary>
    [Serializable]
    public class ConfigInfo
    {
        public string Name;
        public string Value;
    }
}
