/*
 * Holds serializable settings for docking panes, feature directories and flags, and plugin
 * configuration lists. DockConfig and the plugin classes are plain property bags, and their
 * XmlElement attributes tell XmlSerializer which type each ArrayList item has. FeatureConfig
 * starts from hard-coded defaults and, when asked, overlays them with a binary-serialized copy
 * read from Feature.config next to the executable. The custom binder maps every type named in that
 * file to FeatureConfig. ExportToStruct then passes the directory paths on as a RunTimeConfigInfo.
 */
using System.Collections;
using RALNOZA.QTMInterface;
using System;

namespace RALNOZA.QsprShared.Config
{
    [Serializable]
    public class DockConfig
    {
        /// <summary>
        /// Defaults are what a fresh or deserialized-without-value DockConfig keeps: a 500x200
        /// pane, docked at the top, pinned, floating origin at 500,500.
        /// </summary>
        private System.Drawing.Size paneSize =
            new System.Drawing.Size(500, 200);

        private string dockLocation = "DockedTop";
        private bool pinned = true;
        private string windowName = "Debug Window";
        private System.Drawing.Point floatingLocation =
            new System.Drawing.Point(500, 500);

        /// <summary>
        /// Holds strings only; the XmlElement attribute on GroupName serializes each item as a
        /// string element.
        /// </summary>
        private System.Collections.ArrayList groupName =
            new System.Collections.ArrayList();

        private string childPaneStyle = "TabGroup";
        private System.Drawing.Size dockAreaSize =
            new System.Drawing.Size(500, 200);

        #region Accessors and Mutators
        public System.Drawing.Size DockAreaSize
        {
            get { return dockAreaSize; }
            set { dockAreaSize = value; }
        }

        public System.Drawing.Size PaneSize
        {
            get { return paneSize; }
            set { paneSize = value; }
        }

        public string DockLocation
        {
            get { return dockLocation; }
            set { dockLocation = value; }
        }

        public bool Pinned
        {
            get { return pinned; }
            set { pinned = value; }
        }

        public string ChildPaneStyle
        {
            get { return childPaneStyle; }
            set { childPaneStyle = value; }
        }

        public string WindowName
        {
            get { return windowName; }
            set { windowName = value; }
        }

        public System.Drawing.Point FloatingLocation
        {
            get { return floatingLocation; }
            set { floatingLocation = value; }
        }

        /// <summary>
        /// With Type set to string, XmlSerializer writes one GroupName element per list item and
        /// expects every item to be a string.
        /// </summary>
        [System.Xml.Serialization.XmlElement(Type = typeof(string))]
        public System.Collections.ArrayList GroupName
        {
            get { return groupName; }
            set { groupName = value; }
        }
        #endregion

        /// <summary>
        /// Copies all eight settings from dockConfig, which must not be null. Size and Point are
        /// value structs and are copied, but GroupName is assigned by reference, so afterwards both
        /// objects share one ArrayList and changing either one's groups changes the other's.
        /// </summary>
        public void Copy(DockConfig dockConfig)
        {
            ChildPaneStyle = dockConfig.ChildPaneStyle;
            DockAreaSize = dockConfig.DockAreaSize;
            DockLocation = dockConfig.DockLocation;
            FloatingLocation = dockConfig.FloatingLocation;
            GroupName = dockConfig.GroupName;
            PaneSize = dockConfig.PaneSize;
            Pinned = dockConfig.Pinned;
            WindowName = dockConfig.WindowName;
        }

    }

    [Serializable]
    public class FeatureConfig
    {

        #region Private Variables

        /// <summary>
        /// These fields get their values only through SetDefaultValues and then, optionally, from
        /// Feature.config; the field initializers are never relied on.
        /// </summary>
        private Boolean enableSaveAsQSPR2;
        private Boolean qdartInstall;

        private string logDirectory;
        private string configDirectory;
        private string pluginsDirectory;
        private string traceMsgDirectory;
        private string toolsDirectory;
        private string styleSheetsDirectory;
        private string samplesDirectory;
        private string xlTemplatesDirectory;
        private string tempDirectory;
        private string helpDirectory;
        private string defaultDockingPath;

        private bool disableLabView;
        private bool disableCTS;
        private string securityAccessLevel;

        #endregion Private Variables

        #region  Property Definitions

        public Boolean EnableSaveAsQSPR2
        {
            get { return this.enableSaveAsQSPR2; }
            set { this.enableSaveAsQSPR2 = value; }
        }

        public Boolean QdartInstall
        {
            get { return this.qdartInstall; }
            set { this.qdartInstall = value; }
        }

        public string LogDirectory
        {
            get { return this.logDirectory; }
            set { this.logDirectory = value; }
        }

        public string ConfigDirectory
        {
            get { return this.configDirectory; }
            set { this.configDirectory = value; }
        }

        public string PluginsDirectory
        {
            get { return this.pluginsDirectory; }
            set { this.pluginsDirectory = value; }
        }

        public string TraceMsgDirectory
        {
            get { return this.traceMsgDirectory; }
            set { this.traceMsgDirectory = value; }
        }

        public string ToolsDirectory
        {
            get { return this.toolsDirectory; }
            set { this.toolsDirectory = value; }
        }

        public string StyleSheetsDirectory
        {
            get { return this.styleSheetsDirectory; }
            set { this.styleSheetsDirectory = value; }
        }

        public string SamplesDirectory
        {
            get { return this.samplesDirectory; }
            set { this.samplesDirectory = value; }
        }

        public string XLTemplatesDirectory
        {
            get { return this.xlTemplatesDirectory; }
            set { this.xlTemplatesDirectory = value; }
        }

        public string TempDirectory
        {
            get { return this.tempDirectory; }
            set { this.tempDirectory = value; }
        }

        public string HelpDirectory
        {
            get { return this.helpDirectory; }
            set { this.helpDirectory = value; }
        }

        public string DefaultDockingPath
        {
            get { return this.defaultDockingPath; }
            set { this.defaultDockingPath = value; }
        }

        public bool DisableLabView
        {
            get { return this.disableLabView; }
            set { this.disableLabView = value; }
        }

        public bool DisableCTS
        {
            get { return this.disableCTS; }
            set { this.disableCTS = value; }
        }

        public string SecurityAccessLevel
        {
            get { return this.securityAccessLevel; }
            set { this.securityAccessLevel = value; }
        }

        #endregion

        #region Constructor

        /// <summary>
        /// Gives the hard-coded defaults without touching the disk.
        /// </summary>
        public FeatureConfig()
        {
            SetDefaultValues();
        }

        /// <summary>
        /// Loads defaults first so that any failure below still leaves a fully populated object;
        /// the exception is traced and swallowed, never rethrown to the caller.
        /// </summary>
        public FeatureConfig(bool loadConfigFile)
        {
            try
            {
                SetDefaultValues();
                if (loadConfigFile)
                {
                    // The file is looked up in the executable's folder, not the current working
                    // directory.
                    string fName = System.IO.Path.GetDirectoryName(
                        System.Windows.Forms.Application.ExecutablePath);
                    fName += "\\" + "Feature.config";
                    if (System.IO.File.Exists(fName))
                    {
                        // Properties are copied only after deserialization and the cast both
                        // succeed, so a corrupt or foreign file leaves all defaults intact rather
                        // than a mix.
                        FeatureConfig tempConfig =
                            (FeatureConfig)DeserializeBinObject(fName);
                        LogDirectory = tempConfig.LogDirectory;
                        ConfigDirectory = tempConfig.ConfigDirectory;
                        PluginsDirectory = tempConfig.PluginsDirectory;
                        TraceMsgDirectory = tempConfig.TraceMsgDirectory;
                        ToolsDirectory = tempConfig.ToolsDirectory;
                        StyleSheetsDirectory = tempConfig.StyleSheetsDirectory;
                        SamplesDirectory = tempConfig.SamplesDirectory;
                        XLTemplatesDirectory = tempConfig.XLTemplatesDirectory;
                        TempDirectory = tempConfig.TempDirectory;
                        HelpDirectory = tempConfig.HelpDirectory;
                        DefaultDockingPath = tempConfig.DefaultDockingPath;
                        DisableLabView = tempConfig.DisableLabView;
                        DisableCTS = tempConfig.DisableCTS;
                        SecurityAccessLevel = tempConfig.SecurityAccessLevel;
                        QdartInstall = tempConfig.QdartInstall;
                        EnableSaveAsQSPR2 = tempConfig.EnableSaveAsQSPR2;
                    }
                    else
                    {
                        // Throwing here routes a missing file into the same catch and trace path
                        // as a failed read, so the defaults stay.
                        throw new System.FieldAccessException(
                            "Feature.config doesn't exist.");
                    }
                }
            }
            catch (Exception e)
            {
                // base.ToString() here returns the class's full type name, which is used as the
                // trace source.
                RALNOZA.QsprShared.Trace.TraceMessage.Write(
                    base.ToString(), "LoadFeatureConfig failed, " +
                    "loaded the default values " + e.Message,
                    RALNOZA.QsprShared.Trace.TraceMessageType.Exception);
            }
        }

        #endregion

        /// <summary>
        /// Set the default directories
        /// </summary>
        private void SetDefaultValues()
        {
            // Absolute paths sit under a fixed root on drive C; the entries starting with ..\ are
            // kept relative, so what they point to depends on whatever base the using code
            // resolves them against.
            LogDirectory = "C:\\Talvavan\\QSPR\\TestLog\\";
            ConfigDirectory = "C:\\Talvavan\\QSPR\\QSPRConfigurations\\";
            PluginsDirectory = @"..\QSPRPlugins\";
            TraceMsgDirectory = "C:\\Talvavan\\QSPR\\TraceLogs\\";
            ToolsDirectory = @"..\Tools\";
            StyleSheetsDirectory = @"..\QSPRStyleSheets\";
            SamplesDirectory = "C:\\Talvavan\\QSPR\\Samples\\";
            XLTemplatesDirectory = @"..\QSPRXLTemplates\";
            TempDirectory = "C:\\Talvavan\\QSPR\\Temp\\";
            HelpDirectory = @"..\Help\";
            // Unlike the others this is a dotted name rather than a file path.
            DefaultDockingPath = "RALNOZA.QTMApplication.DefaultConfigurations.QTMDocking.config";
            // Writes the fields directly; the properties have no extra logic, so this is
            // equivalent to using them.
            disableLabView = false;
            disableCTS = false;
            SecurityAccessLevel = "";
            QdartInstall = false;
            // Save-as is on by default; every other flag starts false.
            EnableSaveAsQSPR2 = true;
        }

        /// <summary>
        /// Exports only the ten directory paths; DefaultDockingPath, SecurityAccessLevel and the
        /// boolean flags are not carried into RunTimeConfigInfo.
        /// </summary>
        public RunTimeConfigInfo ExportToStruct()
        {
            RunTimeConfigInfo exportConfig = new RunTimeConfigInfo
            {
                configDirectory = this.ConfigDirectory,
                helpDirectory = this.HelpDirectory,
                logDirectory = this.LogDirectory,
                pluginsDirectory = this.PluginsDirectory,
                samplesDirectory = this.SamplesDirectory,
                styleSheetsDirectory = this.StyleSheetsDirectory,
                tempDirectory = this.TempDirectory,
                toolsDirectory = this.ToolsDirectory,
                traceMsgDirectory = this.TraceMsgDirectory,
                xlTemplatesDirectory = this.XLTemplatesDirectory
            };
            return exportConfig;
        }

        //-------------------------- Serialization -----------------------------
        /// <summary>
        /// Serialize an object to a binary file.
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="fileName"></param>
        public static void SerializeBinObject(object obj, string fileName)
        {
            // FileMode.Create overwrites an existing file, and the using block closes the stream
            // even if Serialize throws, which may leave a truncated file.
            using (System.IO.Stream fStream =
                new System.IO.FileStream(fileName, System.IO.FileMode.Create))
            {
                System.Runtime.Serialization.IFormatter formatter =
                    new System.Runtime.Serialization.Formatters.Binary.
                        BinaryFormatter();
                formatter.Serialize(fStream, obj);
            }
        }

        /// <summary>
        /// Deserialize a FeatureConfig from a binary file.
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns>FeatureConfig</returns>
        public static object DeserializeBinObject(string fileName)
        {
            // Opens read-only and throws if the file is missing; the constructor checks existence
            // first and catches any exception.
            using (System.IO.Stream fStream =
                new System.IO.FileStream(
                    fileName, System.IO.FileMode.Open, System.IO.FileAccess.Read))
            {
                System.Runtime.Serialization.IFormatter formatter =
                    new System.Runtime.Serialization.Formatters.Binary.
                        BinaryFormatter();
                // The binder is set before Deserialize so every type in the stream resolves
                // through it; the result is returned as object and the caller casts it.
                formatter.Binder = new QtmToQsprBinder();
                return formatter.Deserialize(fStream);
            }
        }
        //---------------------- End of Serialization---------------------------
    }

    /// <summary>
    /// Ignores both assemblyName and typeName: whatever type the stream names, it answers with
    /// FeatureConfig from the assembly loaded by that name, so files written under other type or
    /// assembly names still load as FeatureConfig.
    /// </summary>
    class QtmToQsprBinder : System.Runtime.Serialization.SerializationBinder
    {
        /// <summary>
        /// Bind to FeatureConfig
        /// </summary>
        /// <param name="assemblyName"></param>
        /// <param name="typeName"></param>
        /// <returns></returns>
        public override Type BindToType(string assemblyName, string typeName)
        {
            try
            {
                // Assembly.Load throws if the assembly cannot be found; the catch turns that into
                // a null result.
                System.Reflection.Assembly srcAssembly =
                    System.Reflection.Assembly.Load("QsprMiscShared");
                System.Type ptrType =
                    srcAssembly.GetType("RALNOZA.QsprShared.Config.FeatureConfig");
                return ptrType;
            }
            catch
            {
                return null;
            }
        }
    }

    [Serializable]
    public class PluginConfig
    {
        private Int32 numPlugIn;
        /// <summary>
        /// ConfigInfoNames and ConfigInfoValues have no accessors and are not read or written
        /// anywhere in this class.
        /// </summary>
        private ArrayList ConfigInfoNames = new ArrayList();
        private ArrayList ConfigInfoValues = new ArrayList();
        private ArrayList PlugInConfigInfo = new ArrayList();
        private ArrayList TestResultsPlugInConfigInfo = new ArrayList();

        /// <summary>
        /// Stored independently; nothing here keeps it equal to the number of entries in AllConfig
        /// or TestResultsConfig.
        /// </summary>
        public Int32 NumPlugIn
        {
            get { return numPlugIn; }
            set { numPlugIn = value; }
        }


        /// <summary>
        /// Items are serialized as ConfigInfo elements; anything else in the list fails XML
        /// serialization.
        /// </summary>
        [System.Xml.Serialization.XmlElement(
            Type = typeof(ConfigInfo))]
        public ArrayList AllConfig
        {
            get { return PlugInConfigInfo; }
            set { PlugInConfigInfo = value; }
        }

        /// <summary>
        /// Same layout as AllConfig but holds a separate list of ConfigInfo entries.
        /// </summary>
        [System.Xml.Serialization.XmlElement(
            Type = typeof(ConfigInfo))]
        public ArrayList TestResultsConfig
        {
            get { return TestResultsPlugInConfigInfo; }
            set { TestResultsPlugInConfigInfo = value; }
        }

    }

    [Serializable]
    public class ConfigInfo2
    {
        /// <summary>
        /// Starts as "1" until a caller or deserializer sets Name.
        /// </summary>
        private String name = "1";

        public String Name
        {
            get { return name; }
            set { name = value; }
        }
    }

    /// <summary>
    /// Unlike the classes above this one has no Serializable attribute, so it supports XML
    /// serialization through its public properties but not binary serialization.
    /// </summary>
    public class ArrayPluginConfig
    {
        private Int32 numPlugIn;
        private ArrayList listPluginConfig = new ArrayList();

        public Int32 NumPlugIn
        {
            get { return numPlugIn; }
            set { numPlugIn = value; }
        }

        /// <summary>
        /// Each item is written as a PluginConfig element, so only PluginConfig objects belong in
        /// this list.
        /// </summary>
        [System.Xml.Serialization.XmlElement(
            Type = typeof(PluginConfig))]
        public ArrayList ListPluginConfig
        {
            get { return listPluginConfig; }
            set { listPluginConfig = value; }
        }

        /// <summary>
        /// Appends p, including null or duplicates, and leaves NumPlugIn unchanged, so the count
        /// and the list length can differ.
        /// </summary>
        public void AddPlugInConfig(PluginConfig p)
        {
            listPluginConfig.Add(p);
        }
    }



}
