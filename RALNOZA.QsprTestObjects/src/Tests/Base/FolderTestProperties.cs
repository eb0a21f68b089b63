/*
 * Property set for a folder node in the test tree, adding looping, link and config locations,
 * checksums, registration IDs and setup/cleanup settings to TestProperties. Values reach another
 * object by three routes. The copying constructor copies public read/write properties by
 * reflection. Clone copies a chosen subset of fields into a fresh instance and then calls
 * base.Copy. Copy fills an instance the caller supplies with the fullest field set, and
 * AsTestCaseTestProperties carries a smaller subset into a TestCaseTestProperties. The setup and
 * cleanup setters keep the two flags mutually exclusive, and the cleanup setter also switches
 * WaitForLogTimeout between read-only and editable.
 */
using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QsprTestObjects.Tests.Base;
using RALNOZA.QsprTestObjects.Tests.TestCase;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprShared.Trace;
using System.Xml.Serialization;
using System.Xml;
using RALNOZA.QsprShared.Dialogs;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// XmlInclude lets the XmlSerializer accept a TestCaseTestProperties instance wherever this
    /// type is declared.
    /// </summary>
    [XmlInclude(typeof(TestCaseTestProperties))]
    public class FolderTestProperties : TestProperties
    {
        /// <summary>
        /// The NodeType getter below returns this constant no matter what value was set.
        /// </summary>
        public const string FOLDER_PROPERTY = "FolderProperty";
        /// <summary>
        /// Seconds a cleanup folder waits for logs to be written, exposed through
        /// WaitForLogTimeout.
        /// </summary>
        private float waitForLogTimeout = 60.0f;
        /// <summary>
        /// Run outcome flags behind Failed and Exception; Copy carries them over, while Clone and
        /// AsTestCaseTestProperties leave them false.
        /// </summary>
        protected bool failed = false;
        protected bool exception = false;
        protected bool disableLooping = false;
        protected bool linkRoot = false;
        protected bool preRequisite = false;
        protected bool linkConfigLocationEdited = false;
        protected string linkLocation = "";
        /// <summary>
        /// Both checksum arrays start empty rather than null.
        /// </summary>
        protected byte[] linkChecksum = new byte[0];
        protected string configLocation = "";
        protected bool saveAsNewSession = true;
        protected string linkSiteTreeID = "";
        protected string linkSiteKey = "";
        protected string linkRegisteredMachine = "";
        protected string linkTreeStringID = "";
        /// <summary>
        /// -1 means no linked tree ID and matches the DefaultValue(-1) on LinkTreeID.
        /// </summary>
        protected long linkTreeID=-1;
        protected byte[] configChecksum = new byte[0];
        private bool folderForTestLoop = false;
        private bool setupFolder = false;
        private bool cleanupFolder = false;

        public FolderTestProperties()
            : base()
        {
        }

        /// <summary>
        /// For each public property of this instance's runtime type, the value is read from
        /// original through that PropertyInfo and written here only when the property has a setter.
        /// Because propThis comes from this.GetType(), original must be of a type that property can
        /// be read from, or GetValue throws. Setters with side effects, such as IsSetupFolder and
        /// IsCleanupFolder, run here in the order reflection returns the properties.
        /// </summary>
        public FolderTestProperties(FolderTestProperties original)
        {
            // Iterate over the properties, copying READ/WRITE ones.
            foreach (PropertyInfo propThis in this.GetType().GetProperties())
            {
                // propOther only confirms that original exposes a property with the same name; the
                // value is still read through propThis.
                PropertyInfo propOther = original.GetType().GetProperty(propThis.Name);

                if (propOther != null)
                {
                    object val = propThis.GetValue(original, null);
                    if (propThis.CanWrite)
                    {
                        propThis.SetValue(this, val, null);
                    }
                }
            }
        }

        /// <summary>
        /// The argument is ignored, and every field keeps its initializer value.
        /// </summary>
        public FolderTestProperties(object ParamColl)
        {

        }

        /// <summary>
        /// The override only hides RealName from the property grid; get and set pass straight
        /// through to the base.
        /// </summary>
        [Browsable(false)]
        public override string RealName
        {
            get
            {
                return base.RealName;
            }
            set
            {
                base.RealName = value;
            }
        }

        /// <summary>
        /// XmlIgnore keeps this flag out of XML, and neither Clone nor Copy transfers it, so it
        /// stays on this instance unless the reflection constructor copies it.
        /// </summary>
        [XmlIgnore]
        [Browsable(false)]
        public bool FolderForTestLoop
        {
            get
            {
                return folderForTestLoop;
            }
            set
            {
                folderForTestLoop = value;
            }
        }

        [Description("Disabling looping runs the folder as if no loops are present.")]
        [DefaultValue(false)]
        [Category("Settings")]
        public virtual bool DisableLooping
        {
            get
            {
                return this.disableLooping;
            }
            set
            {
                this.disableLooping = value;
            }
        }

        /// <summary>
        /// Repoints each loop condition whose TestIndex equals oldTestIndex to newTestIndex. For
        /// example, conditions A, B, A with old A and new C end as C, B, C. Any exception during
        /// the scan is traced as an error and swallowed, and conditions already updated stay
        /// changed.
        /// </summary>
        public void ChangeLoopConditionTestIndex(string oldTestIndex, string newTestIndex)
        {
            TraceMessage.Write(this.ToString(), "ChangeLoopConditionTestIndex", TraceMessageType.Low);
            try
            {
                foreach (LoopCondition condition in this.Scenarios.LoopConditions)
                {
                    if (condition.TestIndex == oldTestIndex)
                    {
                        condition.TestIndex = newTestIndex;
                    }
                }
            }
            catch (Exception exception)
            {
                TraceMessage.Write(this.ToString(), "ChangeLoopConditionTestIndex " + exception.Message, TraceMessageType.Error);
            }
        }

        /// <summary>
        /// The base rename runs first, and then loop conditions that referred to the old link by
        /// TestIndex move to the new one.
        /// </summary>
        public override void RenameLoopLink(string oldLink, string newLink)
        {
            base.RenameLoopLink(oldLink, newLink);
            this.ChangeLoopConditionTestIndex(oldLink, newLink);
        }

        /// <summary>
        /// True when DescriptionsAsString, split on ';', has at least one non-blank item. For
        /// example, " ; x ;" gives true and " ; ; " gives false. Any exception, such as from a null
        /// Scenarios, returns true rather than false.
        /// </summary>
        public bool HasValidLoopDescription()
        {
            try
            {
                string[] items = this.Scenarios.DescriptionsAsString.Trim().Split(new char[] { ';' });
                foreach (string item in items)
                {
                    if (item.Trim() != string.Empty)
                        return true;
                }
            }
            catch
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Copies looping, link location and root, checksums, config location, prerequisite,
        /// save-as-new-session, setup, cleanup and the wait timeout, then lets base.Copy fill the
        /// inherited fields. The link site, tree and registered machine values, Failed and
        /// Exception keep their defaults. Fields are written directly, so the IsSetupFolder and
        /// IsCleanupFolder setter logic does not run.
        /// </summary>
        public override TestProperties Clone()
        {

            FolderTestProperties newProp = new FolderTestProperties();
            newProp.disableLooping = disableLooping;
            newProp.linkLocation = this.linkLocation;
            newProp.linkRoot = this.linkRoot;
            newProp.linkChecksum = this.linkChecksum;
            newProp.linkConfigLocationEdited = this.linkConfigLocationEdited;
            newProp.configLocation = this.configLocation;
            newProp.preRequisite = this.preRequisite;
            newProp.configChecksum = this.configChecksum;
            newProp.saveAsNewSession = this.saveAsNewSession;
            newProp.setupFolder = this.setupFolder;
            newProp.cleanupFolder = this.cleanupFolder;
            newProp.waitForLogTimeout = this.waitForLogTimeout;
            // The scenario goes through its own Clone rather than being assigned, while the
            // checksum arrays above are shared by reference.
            if (this.loopScenario != null) { newProp.loopScenario = this.loopScenario.Clone(); }
            base.Copy(newProp);

            return newProp;
        }

        /// <summary>
        /// Folders always report true here.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public override bool HasThreeStateCheckbox
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Convert this class into TestCaseTestProperties. This will ensure that the loopscenario and other properties are retained
        /// </summary>
        /// <returns></returns>
        public TestCaseTestProperties AsTestCaseTestProperties()
        {
            // Carries over only looping, link location and root, checksums, config location,
            // prerequisite, save-as-new-session and the loop scenario. Setup and cleanup flags,
            // the wait timeout, link site and tree IDs, and inherited base fields are not copied,
            // because base.Copy is not called.
            TestCaseTestProperties tcTestProp = new TestCaseTestProperties();
            tcTestProp.disableLooping = disableLooping;
            tcTestProp.linkLocation = this.linkLocation;
            tcTestProp.linkRoot = this.linkRoot;
            tcTestProp.linkChecksum = this.linkChecksum;
            tcTestProp.linkConfigLocationEdited = this.linkConfigLocationEdited;
            tcTestProp.configLocation = this.configLocation;
            tcTestProp.preRequisite = this.preRequisite;
            tcTestProp.configChecksum = this.configChecksum;
            tcTestProp.saveAsNewSession = this.saveAsNewSession;
            if (this.loopScenario != null) { tcTestProp.loopScenario = this.loopScenario.Clone(); }

            return tcTestProp;

        }
        /// <summary>
        /// Fills newProp with the fullest field set of the copy routes, including Failed, Exception
        /// and the link registration IDs. It then runs base.Copy and returns the same object typed
        /// as TestProperties. FolderForTestLoop is not copied, and setter side effects such as
        /// forcing ToolTest are bypassed.
        /// </summary>
        public TestProperties Copy(FolderTestProperties newProp)
        {
            newProp.disableLooping = disableLooping;
            newProp.linkLocation = this.linkLocation;
            newProp.linkRoot = this.linkRoot;
            newProp.linkChecksum = this.linkChecksum;
            newProp.configLocation = this.configLocation;
            newProp.preRequisite = this.preRequisite;
            newProp.configChecksum = this.configChecksum;
            newProp.linkConfigLocationEdited = this.linkConfigLocationEdited;
            newProp.saveAsNewSession = this.saveAsNewSession;
            newProp.linkSiteKey = this.linkSiteKey;
            newProp.linkSiteTreeID = this.linkSiteTreeID;
            newProp.linkTreeID = this.linkTreeID;
            newProp.linkTreeStringID = this.linkTreeStringID;
            newProp.linkRegisteredMachine = this.linkRegisteredMachine;
            newProp.setupFolder = this.setupFolder;
            newProp.cleanupFolder = this.cleanupFolder;
            newProp.waitForLogTimeout = this.waitForLogTimeout;
            newProp.failed = this.failed;
            newProp.exception = this.exception;
            if (this.loopScenario != null) { newProp.loopScenario = this.loopScenario.Clone(); }
            base.Copy(newProp);
            return newProp;
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [ReadOnly(false)]
        public bool Failed
        {
            get { return this.failed; }
            set { this.failed = value; }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [ReadOnly(false)]
        public bool Exception
        {
            get { return this.exception; }
            set { this.exception = value; }
        }

        /// <summary>
        /// This and the next two overrides only pass through to the base, hiding the inherited
        /// settings from the property grid.
        /// </summary>
        [ReadOnly(false)]
        [Browsable(false)]
        public override string BranchOnError
        {
            get
            {
                return base.BranchOnError; 
            }
            set
            {
                base.BranchOnError = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [ReadOnly(false)]
        public override bool TreatExceptionAsError
        {
            get
            {
                return base.TreatExceptionAsError;
            }
            set
            {
                base.TreatExceptionAsError = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [ReadOnly(false)]
        public override bool PauseTreeOnCompletion
        {
            get
            {
                return base.PauseTreeOnCompletion;
            }
            set
            {
                base.PauseTreeOnCompletion = value;
            }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [ReadOnly(false)]
        public bool LinkRoot
        {
            get
            {
                return linkRoot;
            }
            set
            {
                linkRoot = value;
            }
        }

        [Browsable(false)]
        [DefaultValue(null)]
        [ReadOnly(false)]
        public byte[] LinkChecksum
        {
            get { return linkChecksum; }
            set { linkChecksum = value; }
        }

        [DefaultValue("")]
        [ReadOnly(false)]
        public string LinkLocation
        {
            get { return linkLocation; }
            set { linkLocation = value; }
        }

        [DefaultValue("")]
        [ReadOnly(false)]
        public string ConfigLocation
        {
            get { return configLocation; }
            set { configLocation = value; }
        }

        [DefaultValue(false)]
        [ReadOnly(false)]
        [Description("Folder is a PreRequisite, Will always execute if any of the dependent test cases are to be executed.")]
        public bool PreRequisite
        {
            get { return this.preRequisite; }
            set { this.preRequisite = value; }
        }

        [DefaultValue(true)]
        [ReadOnly(false)]
        public bool SaveAsNewSession
        {
            get { return this.saveAsNewSession; }
            set { this.saveAsNewSession = value; }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [ReadOnly(false)]
        public string LinkSiteTreeID
        {
            get { return linkSiteTreeID; }
            set { linkSiteTreeID = value; }
        }

        [DefaultValue("")]
        [Browsable(false)]
        [ReadOnly(false)]
        public string LinkSiteKey
        {
            get { return linkSiteKey; }
            set { linkSiteKey = value; }
        }

        [DefaultValue("")]
        [ReadOnly(false)]
        public string LinkRegisteredMachine
        {
            get { return linkRegisteredMachine; }
            set { linkRegisteredMachine = value; }
        }

        [DefaultValue("")]
        [ReadOnly(false)]
        public string LinkTreeStringID
        {
            get { return linkTreeStringID; }
            set { linkTreeStringID = value; }
        }

        [DefaultValue(-1)]
        [Browsable(false)]
        [ReadOnly(false)]
        public long LinkTreeID
        {
            get { return linkTreeID; }
            set { linkTreeID = value; }
        }

        [DefaultValue(null)]
        [Browsable(false)]
        [ReadOnly(false)]
        public byte[] ConfigChecksum
        {
            get { return configChecksum; }
            set { configChecksum = value; }
        }

        [DefaultValue(false)]
        [Browsable(false)]
        [ReadOnly(false)]
        public bool LinkConfigLocationEdited
        {

            get { return linkConfigLocationEdited; }
            set { linkConfigLocationEdited = value; }
        }

        /// <summary>
        /// Setting -1 also resets the ScenarioID of each loop condition to -1, so clearing the
        /// node's registration ID clears the scenario IDs too. A null Scenarios is skipped, and
        /// other values only go to the base.
        /// </summary>
        [ReadOnly(false)]
        public override long NodeRID
        {
            set
            {
                base.NodeRID = value;
                if (value == -1 && Scenarios != null)
                {
                    foreach (LoopCondition condition in Scenarios.LoopConditions)
                    {
                        condition.ScenarioID = -1;
                    }
                }
            }
            get
            {
                return base.NodeRID;
            }
        }

        /// <summary>
        /// Reads and writes the inherited targetName field directly instead of going through the
        /// base property.
        /// </summary>
        [Browsable(false)]
        [ReadOnly(false)]
        public override string TargetName
        {
            get
            {
                return this.targetName;
            }
            set
            {
                this.targetName = value;
            }
        }

        [ReadOnly(false)]
        [Browsable(false)]
        [XmlIgnore]
        public override string PostConditionAction
        {
            get
            {
                return base.PostConditionAction;
            }
            set
            {
                base.PostConditionAction = value;
            }
        }

        /// <summary>
        /// Folders have no post-condition: the getter always returns null and assignments are
        /// discarded.
        /// </summary>
        [ReadOnly(false)]        
        [Browsable(false)]        
        [XmlIgnore]        
        public override ConditionMgr PostCondition
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// A set is forwarded to the base, but this getter still returns FOLDER_PROPERTY.
        /// </summary>
        [XmlAttribute("NodeType"), Browsable(false), ReadOnly(false)]
        public override string NodeType
        {
            get
            {
                return FOLDER_PROPERTY;
            }
            set
            {
                base.NodeType = value;
            }
        }

        /// <summary>
        /// Setting true while IsCleanupFolder is true is ignored, but setting false always goes
        /// through. Setting true also forces ToolTest to true, and clearing the flag later leaves
        /// ToolTest unchanged.
        /// </summary>
        [Category("Setup & Cleanup")]
        [DefaultValue(false)]
        [ReadOnly(false)]
        [Description("When true, the tests within this folder will set as Tool tests and the tests will run before GoNoGo starts.")]
        public virtual bool IsSetupFolder
        {
            get { return this.setupFolder; }
            set
            {
                if (IsCleanupFolder)
                {
                    //Setup & Cleanup are mutually exclusive.
                    if (value) return;
                }
                this.setupFolder = value;
                if (this.setupFolder)
                {
                    this.ToolTest = true;
                }
            }
        }

        /// <summary>
        /// Follows the same exclusivity rule, checked against IsSetupFolder. After storing the
        /// flag, the setter makes WaitForLogTimeout editable only while this is a cleanup folder,
        /// and RefreshProperties.All makes the grid redraw so the change shows.
        /// </summary>
        [Category("Setup & Cleanup")]
        [DefaultValue(false)]
        [ReadOnly(false)]
        [Description("When true, the tests within this folder will not write to the logs or affect the test result.")]
        [RefreshProperties(RefreshProperties.All)]
        public virtual bool IsCleanupFolder
        {
            get { return this.cleanupFolder; }
            set 
            {
                if (IsSetupFolder)
                {
                    //Setup & Cleanup are mutually exclusive.
                    if(value) return;
                }
                this.cleanupFolder = value;

                // Toggle the property's ReadOnly attribute
                PropertyDescriptor propDescriptor = TypeDescriptor.GetProperties(this.GetType())["WaitForLogTimeout"];
                ReadOnlyAttribute attrib = (ReadOnlyAttribute)propDescriptor.Attributes[typeof(ReadOnlyAttribute)];
                // ReadOnlyAttribute exposes no setter, so its private isReadOnly field is written
                // by reflection; if GetField finds no such field, the SetValue call throws.
                System.Reflection.FieldInfo @field = attrib.GetType().GetField("isReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                @field.SetValue(attrib, !this.cleanupFolder);
            }
        }

        /// <summary>
        /// This is read-only by attribute until the IsCleanupFolder setter unlocks it, and the
        /// setter here accepts any float without a range check.
        /// </summary>
        [Category("Setup & Cleanup")]
        [Description("Maximum amount of time in seconds the cleanup folder will wait for the XmlForDB plugin logs to be written.\n(REQUIRES IsCleanupFolder=TRUE)")]
        [DefaultValue(60.0f)]
        [ReadOnly(true)]
        public virtual float WaitForLogTimeout
        {
            get { return this.waitForLogTimeout; }
            set { this.waitForLogTimeout = value; }
        }
    }
}
