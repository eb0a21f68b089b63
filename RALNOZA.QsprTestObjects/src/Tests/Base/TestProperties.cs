using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.Metadata;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Registry;
using RALNOZA.QsprTestObjects.TestConditions;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// Properties of test used in Its.it 10.
    /// </summary>
    [Serializable]
    public class TestProperties : INotifyPropertyChanged
    {
        #region Members

        //indices ..NEVER  DELETE just increment the NEXT and LAST

        public const int TOOL = 0; /// tool property of test
        /// <summary>
        /// These are bit positions in bAttributeArray. Binary serialization stores the BitArray by
        /// position, so existing positions must keep their meaning; new flags take LAST_UNUSED and
        /// move it up.
        /// </summary>
        public const int FOLDER_MUST_RUN = 1; /// Folder must run
        public const int TREE_MUST_RUN = 2; /// tree must run
        private const int RUN_ONCE = 3;
        private const int SERIAL = 4;/// serial node
        private const int CONCURRENT = 5;/// concurrent node
        private const int PAUSE_TREE_ON_COMPLETION = 6;/// Puase tree on completion
        private const int TEST_MUST_RUN = 7;/// Test must run
        /// <summary>
        /// Equals the BitArray length of 8, so it is not a valid position until the array grows.
        /// </summary>
        private const int LAST_UNUSED = 8;
        private bool bookKeeping; ///BK
        private int testTimeOut; /// Wait timeout, if test fails
        private TimeOutActions timeOutAction; /// Timeout action property
        protected string strRealName = ""; /// Real name of test defined by test developer
        private string strTestName = "Test Name"; /// displayed name of test
        private string desc = ""; /// Description of test
        private StopOnErrorTypes typeStopOnError; /// stop tree on error
        private bool treatExceptionAsError; /// exceptions are treated as standard failures
        protected bool skipWhenLinked; /// test to be skipped when linked
        private bool linkNode; /// underlying node is linked
        protected bool expanded; /// test is expanded
        protected bool testResultBasedOnLimits; /// TestResult is based on upper and lower limits
        protected bool dataLoggingOnlyOnFailure; /// Data is logged only on failure
        private BaseTest owner; /// Tree node to which this test belongs
        private string testIndex; /// index of tree node
        private int retryCount; /// Number of times to try test
        protected bool isSelected; /// Is test Selected
        private bool refreshLoopValues; /// Refresh loop values at loop start
        private string comment; /// test comments for user
        protected LoopScenarioValues loopScenario; /// looping setup
        private ConditionMgr postConditionMgr; /// manages post condition for test
        private ConditionMgr preConditionMgr; /// Manages pre condition for test
        private MetadataItems metadata; /// Meta data items for test
        private BreakPointTypes enableBreakPoint; /// Pauses execution of tree at the test
        protected string testErrorCode = ""; ///  String to store error code of the test
        /// <summary>
        /// XmlSerializer omits a member equal to its DefaultValue, so on load the field keeps its
        /// initializer. Initializers must therefore match the DefaultValue attributes, as "This PC"
        /// does here.
        /// </summary>
        protected string targetName = QTMRegistry.THIS_PC; /// Target computer ID
        protected string notes = ""; /// Notes for user
        private bool testResult; /// result of the last execution of the test
        private bool loopingInstance; /// is looped instance
        /// <summary>
        /// Must stay true to match DefaultValue(true) on LoggingEnabled.
        /// </summary>
        private bool enableLogging = true; /// is debug messages logged
        /// links
        protected ArrayList loopLinks = new ArrayList();
        /// <summary>
        /// Backs the flag properties by position; a length of 8 covers positions 0 to 7.
        /// </summary>
        private BitArray bAttributeArray = new BitArray(8, false);
        /// <summary>
        /// Must stay Checked to match the DefaultValue on CheckStateTest.
        /// </summary>
        protected CheckState checkStateTest = CheckState.Checked;
        private bool ignoreEmptyParam; /// ignore empty parameters
        private bool branchOnErrorByName; /// Links to branch on error test by name?
        /// branch on error test
        private string branchOnErrorName = "";
        private string branchOnErrorIndex = "";
        /// <summary>
        /// -1 means no RID assigned; the NodeRID setter treats -1 as unregistered.
        /// </summary>
        protected long nodeRID = -1; /// Node RID
        protected int numberOfTests = 1; /// Number of test nodes, used only for folder nodes
        protected string descriptionName = ""; /// description key name for display
        /// parameters of the test
        protected ParameterCollection parameters = new ParameterCollection();
        private bool isSetupTestStep; /// Test runs as setup step
        private bool isTearDownTestStep; /// Test runs as tear down step
        private bool canAddToTestPlan;  /// Show context menu to allow this test to be added to Test Plan tree
        private bool isManual; /// Test is manually initiated
        /// <summary>
        /// Null means not set, which is distinct from false.
        /// </summary>
        private bool? isLinkActive = null; /// is a link active

        ///Property name
        public const string TEST_PROPERTY = "TestProperty";

        #endregion Members

        #region Initialization

        /// <summary>
        /// Constructor
        /// </summary>
        public TestProperties()
        {
            // Set explicitly rather than relying on the enum's zero value.
            typeStopOnError = StopOnErrorTypes.None;
        }

        /// <summary>
        /// Copy this object's properties to newProp
        /// </summary>
        /// <param name="newProp">Copies values to this new properties</param>
        /// <returns>returns new properties class</returns>
        public TestProperties Copy(TestProperties newProp)
        {
            // Values go through the public setters, so the target runs the same conflict checks. A
            // tool bit against a must-run bit, or stop on error against a branch target already on
            // newProp, can show a dialog and, on Cancel, leave that value uncopied. A fresh target
            // has no such conflicts.
            newProp.Description = Description;
            newProp.CheckStateTest = CheckStateTest;
            newProp.RealName = RealName;
            newProp.IgnoreEmptyStringParameters = ignoreEmptyParam;
            newProp.StopOnError = StopOnError;
            newProp.RefreshLoopValuesAtLoopStart = RefreshLoopValuesAtLoopStart;
            newProp.TestName = TestName;
            // ArrayList.Clone is shallow, but the links are strings, so the copy's list can change
            // independently.
            newProp.LoopLinks = (ArrayList)LoopLinks.Clone();
            newProp.IsLinkActive = IsLinkActive;
            newProp.LinkNode = LinkNode;

            // Branch fields are written straight to the fields after StopOnError, so the
            // BranchOnError setter's parsing and conflict prompt do not run on the copy.
            newProp.branchOnErrorName = branchOnErrorName;
            newProp.branchOnErrorIndex = branchOnErrorIndex;
            newProp.branchOnErrorByName = branchOnErrorByName;

            newProp.ToolTest = ToolTest;
            newProp.TreeMustRun = TreeMustRun;
            newProp.MustRunTest = MustRunTest;
            newProp.FolderMustRun = FolderMustRun;
            newProp.PauseTreeOnCompletion = PauseTreeOnCompletion;
            newProp.TargetName = TargetName;
            newProp.Parameters = Parameters.Clone();
            newProp.Expanded = Expanded;
            newProp.TestResultBasedOnLimits = TestResultBasedOnLimits;
            newProp.BreakPoint = BreakPoint;
            newProp.LoggingEnabled = LoggingEnabled;
            newProp.DataLoggingOnlyOnFailure = DataLoggingOnlyOnFailure;
            newProp.TestTimeOut = TestTimeOut;
            newProp.TimeOutAction = TimeOutAction;
            newProp.TestIndexCopy = TestIndexCopy;
            // On a target without Owner this stores only the count; the loop itself comes from the
            // lines below.
            newProp.RetryCount = RetryCount;
            newProp.LoopingInstance = loopingInstance;
            newProp.TestErrorCode = TestErrorCode;
            newProp.SkipWhenLinked = SkipWhenLinked;
            newProp.notes = notes;
            newProp.Description = Description;
            newProp.TreatExceptionAsError = TreatExceptionAsError;
            newProp.CanAddToTestPlan = CanAddToTestPlan;
            newProp.IsSetupTestStep = IsSetupTestStep;
            newProp.IsTearDownTestStep = IsTearDownTestStep;
            newProp.IsManual = IsManual;
            newProp.BookKeeping = BookKeeping;

            // This shares the source loop for now. The block below replaces it with a clone
            // whenever the source loop is non-null, so the copy never keeps the shared reference.
            if (newProp.RetryCount != 0)
                newProp.loopScenario = loopScenario;

            // When the source has no post condition, pre condition or metadata, the target keeps
            // whatever it already had; these are not reset to null.
            if (postConditionMgr != null)
                newProp.postConditionMgr = postConditionMgr.Clone();

            if (preConditionMgr != null)
                newProp.preConditionMgr = preConditionMgr.Clone();

            newProp.Comment = Comment;

            if (loopScenario != null)
                newProp.loopScenario = loopScenario.Clone();
            
            if (metadata != null)
                newProp.metadata = metadata.Clone();

            return newProp;
        }

        /// <summary>
        /// Return clone of this object
        /// </summary>
        /// <returns>Cloned version of this</returns>
        public virtual TestProperties Clone()
        {
            // Subclasses override this to create their own type; the base always yields a plain
            // TestProperties.
            TestProperties prop = new TestProperties();
            Copy(prop);
            return prop;
        }

        #endregion Initialization

        #region Methods

        /// <summary>
        /// The method handling the property grid event values changed will be in sync with the underlying test properties
        /// </summary>
        /// <param name="e">PropertyValueChangedEventArgs containing selected property info</param>
        public virtual void OnPropChanged(PropertyValueChangedEventArgs e)
        {
            // Syncs after a property grid edit, keyed by the item's Label. Labels not listed are
            // ignored here. Each cast assumes the grid value has the property's type; a mismatch
            // throws InvalidCastException.
            switch (e.ChangedItem.Label)
            {
                case "StopOnError":
                    {
                        // The setter may prompt and, on Cancel, keep the old value.
                        StopOnError = (StopOnErrorTypes)e.ChangedItem.Value;
                        break;
                    }
                case "ToolTest":
                    {
                        ToolTest = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "IsSetupFolder":
                    {
                        ToolTest = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "TreeMustRun":
                    {
                        TreeMustRun = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "MustRunTest":
                    {
                        MustRunTest = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "FolderMustRun":
                    {
                        FolderMustRun = (bool)e.ChangedItem.Value;
                        break;
                    }

                case "PauseTreeOnCompletion":
                    {
                        PauseTreeOnCompletion = (bool)e.ChangedItem.Value;
                        break;
                    }

                case "BranchOnError":
                    {
                        // A null grid value throws on ToString.
                        BranchOnError = e.ChangedItem.Value.ToString();
                        break;
                    }
                case "TestResultBasedOnLimits":
                    {
                        TestResultBasedOnLimits = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "BreakPoint":
                    {
                        BreakPoint = (BreakPointTypes)e.ChangedItem.Value;
                        break;
                    }
                case "LoggingEnabled":
                    {
                        LoggingEnabled = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "DataLoggingOnlyOnFailure":
                    {
                        DataLoggingOnlyOnFailure = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "RefreshLoopValuesAtLoopStart":
                    {
                        RefreshLoopValuesAtLoopStart = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "TestTimeOut":
                    {
                        TestTimeOut = (int)e.ChangedItem.Value;
                        break;
                    }
                case "TimeOutAction":
                    {
                        TimeOutAction = (TimeOutActions)e.ChangedItem.Value;
                        break;
                    }
                case "TestErrorCode":
                    {
                        TestErrorCode = (string)e.ChangedItem.Value;
                        break;
                    }
                case "SkipWhenLinked":
                    {
                        SkipWhenLinked = (bool)e.ChangedItem.Value;
                        break;
                    }
                case "TreatExceptionAsError":
                    {
                        TreatExceptionAsError = (bool)e.ChangedItem.Value;
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        #endregion Methods

        #region Properties

        /// <summary>
        /// Tree node to which this test belongs
        /// </summary>
        [Browsable(false), XmlIgnore]
        public BaseTest Owner
        {
            get
            {
                return owner;
            }
            set
            {
                owner = value;
            }
        }

        /// <summary>
        /// Node is expanded or not
        /// </summary>
        [DefaultValue(false), Browsable(false)]
        public bool Expanded
        {
            get
            {
                return expanded;
            }
            set
            {
                // Raised on every set, even when the value is unchanged.
                expanded = value;
                RaisePropertyChanged("Expanded");
            }
        }

        /// <summary>
        /// used by loops to preserver original test's index
        /// </summary>
        [XmlIgnore, Browsable(false)]
        public string TestIndexCopy
        {
            get
            {
                return testIndex;
            }
            set
            {
                testIndex = value;
            }
        }

        /// <summary>
        /// Test selection property
        /// </summary>
        [Browsable(false), XmlIgnore]
        public virtual bool IsSelected
        {
            get
            {
                return isSelected;
            }
            set
            {
                // The event fires only when the selection actually changes.
                bool changed = (isSelected != value);
                isSelected = value;
                if (changed)
                    RaisePropertyChanged("IsSelected");
            }
        }

        /// <summary>
        /// Displayed name of the test
        /// </summary>
        [Category("Settings")]
        [Description("Test name used for data collection and display.")]
        public virtual string TestName
        {
            get
            {
                return strTestName;
            }
            set
            {
                // Null and whitespace-only names are ignored, so the stored name is never blank.
                // Names are stored trimmed, and the event fires even when the name is unchanged.
                if (value != null)
                {
                    if ((value != null) && value.Trim().Length == 0)
                    {
                        return;
                    }
                    strTestName = value.Trim();
                    RaisePropertyChanged("TestName");
                }
            }
        }

        /// <summary>
        /// Stop on error property
        /// </summary>
        [Category("Attributes"), Description("Notifies scheduler what action to be taken when test fails."), DefaultValue(StopOnErrorTypes.None)]
        public virtual StopOnErrorTypes StopOnError
        {
            get
            {
                return typeStopOnError;
            }
            set
            {
                // Stop on error is exclusive with branch on error. None is always accepted; any
                // other value with a branch target set asks first. OK drops the branch name and
                // index, Cancel leaves both settings unchanged. branchOnErrorName must not be null
                // here, since it is trimmed.
                if ((BranchOnError.Trim() == "") || (value == StopOnErrorTypes.None))
                {
                    typeStopOnError = value;
                }
                else
                {
                    DialogResult result = AppMessageDialog.Show("A test cannot have branch on error and stop on error set at the same time.\nBranch On Error will be modified for " + TestName,
                      "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                    if (result == DialogResult.OK)
                    {
                        this.branchOnErrorIndex = "";
                        this.branchOnErrorName = "";
                        typeStopOnError = value;
                    }
                }
            }
        }

        /// <summary>
        /// Exceptions thrown by the test will result in a standard failure.  No popup will display, and all StopOnError/BranchOnError actions will be taken.
        /// </summary>
        [Category("Attributes"), Description("If true, exceptions thrown by the test will result in a standard failure. No popup will display, and all StopOnError/BranchOnError actions will be taken."), DefaultValue(false)]
        public virtual bool TreatExceptionAsError
        {
            get
            {
                return treatExceptionAsError;
            }
            set
            {
                treatExceptionAsError = value;
            }
        }

        /// <summary>
        /// if enabled, Looping values are refreshed from a file or gv, just before the start of looping
        /// </summary>
        [DefaultValue(false), Category("Attributes"), Description("Refreshes the Loop values from a file or GV just before starting the Looping")]
        public bool RefreshLoopValuesAtLoopStart
        {
            get
            {
                return refreshLoopValues;
            }
            set
            {
                refreshLoopValues = value;
            }
        }

        /// <summary>
        /// Original name of the test
        /// </summary>
        [Category("Settings"), ReadOnly(true), DefaultValue(""), Description("Original name of the test when it was created.")]
        public virtual string RealName
        {
            get
            {
                return strRealName;
            }
            set
            {
                strRealName = value;
            }
        }

        /// <summary>
        /// Target computer name of the test
        /// </summary>
        [DefaultValue(QTMRegistry.THIS_PC), ReadOnly(true), Description("Target name of the test."), Category("Target")]
        public virtual string TargetName
        {
            get
            {
                return targetName;
            }
            set
            {
                targetName = value;
            }
        }

        /// <summary>
        /// Test description, user defined..
        /// </summary>
        [DefaultValue(""), Category("Settings"), Description("Additional description about the test.")]
        public virtual string Description
        {
            get
            {
                return desc;
            }
            set
            {
                desc = value;
            }
        }

        /// <summary>
        /// Comment field for user custom messages for test
        /// </summary>
        [DefaultValue(""), Category("Settings"), Description("Comments for the test.")]
        public virtual string Comment
        {
            get
            {
                return comment;
            }
            set
            {
                comment = value;
            }
        }

        /// <summary>
        /// Number of times to Iterate
        /// N(value) = N(actual) iterations, eg. 2 iterations = 1 iteration + 1 retry
        /// </summary>
        [Category("Settings"), Description("Specifies the number of times to run the test before it passes. Eg. 2 means the test will run a total of 2 times."), DefaultValue(0)]
        public int RetryCount
        {
            get
            {
                return retryCount;
            }
            set
            {
                // Setting the current value does nothing, so no prompt or loop rebuild happens.
                if (retryCount != value)
                {
                    // Negative counts are refused with a message, and the old count stays.
                    if (value < 0)
                    {
                        AppMessageDialog.Show("Retry count should be greater than 0 or more", DialogResult.OK, MessageDialogType.Error);
                        return;
                    }

                    // Zero removes any loop setup before the count is stored.
                    if (value == 0)
                        this.Scenarios = null;

                    // A count of zero with a loop present means the loop was set up separately.
                    // Replacing it needs confirmation; No keeps the count at zero and the loop as
                    // it was.
                    if (retryCount == 0 && loopScenario != null)
                    {
                        if (AppMessageDialog.Show("Test already has looping setup. Changing Retry count will reset looping.. \n  Do You want to continue? ",
                                   "Loop Setup", MessageBoxButtons.YesNo, DialogResult.Yes, MessageDialogType.Error) == DialogResult.No)
                        {
                            retryCount = 0;
                            return;
                        }
                    }

                    // The retry loop is built only when Owner is set. Without it, as on a fresh
                    // copy, only the count changes and any existing loop stays. Per the
                    // description, 2 means two runs in all: one try plus one retry.
                    if ((Owner != null) && (value != 0))
                        loopScenario = LoopScenarioValues.CreateRetryLoop(TestName, TestIndexCopy, value, Owner.Root);

                    retryCount = value;
                }
            }
        }

        /// <summary>
        /// Property to hold loop setup info for the test
        /// </summary>
        [Browsable(false)]
        public LoopScenarioValues Scenarios
        {
            get
            {
                return loopScenario;
            }
            set
            {
                loopScenario = value;
            }
        }

        /// <summary>
        /// Seq loop setup UI type editor property of the loop setup
        /// </summary>
        [Description("Specifies the looping for the test.\nUse Loop setup dialog to edit this property."), Category("Settings"),
         Editor(typeof(LoopSetupUITypeEditor), typeof(UITypeEditor)),
         XmlIgnore]
        public virtual string LoopSetup
        {
            get
            {
                // Display-only text for the grid. The setter ignores input; the loop is edited
                // through the loop setup editor.
                if (Scenarios != null)
                    return "True";
                else
                    return "False";
            }
            set
            { }
        }

        /// <summary>
        /// Node name to use for moving to on error
        /// </summary>
        [Browsable(false), DefaultValue("")]
        public string BranchOnErrorName
        {
            get
            {
                return branchOnErrorName;
            }
            set
            {
                branchOnErrorName = value;
            }
        }

        /// <summary>
        /// Node index to use for moving to on error
        /// </summary>
        [Browsable(false), DefaultValue("")]
        public string BranchOnErrorIndex
        {
            get
            {
                return branchOnErrorIndex;
            }
            set
            {
                branchOnErrorIndex = value;
            }
        }

        /// <summary>
        /// If true, links to the branch on error by name, otherwise false links to branch on error to by index
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool BranchOnErrorByName
        {
            get
            {
                return branchOnErrorByName;
            }
            set
            {
                branchOnErrorByName = value;
            }
        }

        /// <summary>
        /// Test Checkbox property for enabling/disabling the test
        /// </summary>
        [Browsable(false), DefaultValue(CheckState.Checked)]
        public CheckState CheckStateTest
        {
            get
            {
                return checkStateTest;
            }
            set
            {
                // Raising only on a real change is what ends the back-and-forth between
                // RaisePropertyChanged, SetChildTestCheckStateTest and ResetParentCheckStateTest.
                // Applying the same state again to a node fires nothing.
                bool changed = (checkStateTest != value);
                checkStateTest = value;
                if (changed)
                    RaisePropertyChanged("CheckStateTest");
            }
        }

        /// <summary>
        /// Specifies if this node is a linked to the main tree
        /// </summary>
        [DefaultValue(false), Browsable(false), XmlIgnore]
        public bool LinkNode
        {
            get
            {
                return linkNode;
            }
            set
            {
                linkNode = value;
            }
        }

        /// <summary>
        /// Specifies if this node is a linked to the main tree and is active
        /// </summary>
        [DefaultValue(null), Browsable(false)]
        public bool? IsLinkActive
        {
            get
            {
                return isLinkActive;
            }
            set
            {
                isLinkActive = value;
            }
        }

        /// <summary>
        /// BranchOnError UI type editor property, holds name/nodeRID of the folder or test to move to on error
        /// </summary>
        [Editor(typeof(BranchTreeUITypeEditor), typeof(UITypeEditor))
         , Category("Attributes"), DefaultValue(""), Description("Specifies the test to run on error.")]
        public virtual string BranchOnError
        {
            get
            {
                // The grid shows only the name; the index and by-name flag stay in their own
                // fields.
                return branchOnErrorName;
            }
            set
            {
                // The expected format is name;index, with an optional third part parsed as bool
                // for linking by name. Example: "A;B;true" sets name A, index B and by-name true.
                // "A;B", "A;B;x" or four or more parts leave by-name false. A null value throws
                // here.
                string[] str = value.Trim().Split(';');

                if (str.Length >= 2)
                {
                    // Branch on error and stop on error are mutually exclusive. OK resets stop on
                    // error to None; Cancel returns with both unchanged.
                    if (typeStopOnError != StopOnErrorTypes.None)
                    {
                        DialogResult result = AppMessageDialog.Show("A test cannot have branch on error and stop on error set at the same time.\nStopOnError will be modified for " + TestName,
                          "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                        if (result == DialogResult.OK)
                            typeStopOnError = StopOnErrorTypes.None;
                        else
                            return;
                    }
                    branchOnErrorName = str[0];
                    branchOnErrorIndex = str[1];
                    bool temp = false;
                    if (str.Length == 3 && Boolean.TryParse(str[2], out temp))
                        this.branchOnErrorByName = temp;
                    else
                        this.branchOnErrorByName = false;
                }
                else if (value.Trim() == "")
                {
                    this.branchOnErrorName = "";
                    this.branchOnErrorIndex = "";
                    this.branchOnErrorByName = false;
                }
                else
                {
                    // A single token is never stored; the target must come from the editor in
                    // name;index form. This path needs Owner, its Root and the Scheduler, and
                    // throws without them.
                    if (value.Trim() != branchOnErrorName)
                    {
                        Owner.Root.Scheduler.SetDebugMessage("Choose node from Branch on error UI", Scheduler.SoundLevel.INFO);
                    }
                }
            }
        }

        /// <summary>
        /// Post Condition property string for display..
        /// </summary>
        [Category("Settings"), Editor(typeof(PostConditionUITypeEditor), typeof(UITypeEditor))
         , XmlIgnore]
        [Description("Specifies the post condition for the test.\nUse Post Condition dialog to edit this property.")]
        public virtual string PostConditionAction
        {
            // Display method for post condition properties with additional info..
            get
            {
                // Shows the action only while the post condition is enabled, otherwise None.
                if (postConditionMgr != null &&
                    postConditionMgr.Enabled)
                    return postConditionMgr.Action.ToString();
                else
                    return "None";
            }
            set
            {
                //To disable the Modification of Post Condition
            }
        }

        /// <summary>
        /// Pause tree on completion of test
        /// </summary>
        [DefaultValue(false), Description("Pause Tree On Completion Of Test."), Category("Attributes")]
        public virtual bool PauseTreeOnCompletion
        {
            get
            {
                return bAttributeArray[PAUSE_TREE_ON_COMPLETION];
            }
            set
            {
                bAttributeArray[PAUSE_TREE_ON_COMPLETION] = value;
            }
        }

        /// <summary>
        /// Post Condition Class from User.
        /// </summary>
        [Browsable(false)]
        public virtual ConditionMgr PostCondition
        {
            get
            {
                return postConditionMgr;
            }
            set
            {
                postConditionMgr = value;
            }
        }

        /// <summary>
        /// PreCondition UI tyoe editor property for the test
        /// </summary>
        [Category("Settings"), Editor(typeof(PreConditionUITypeEditor), typeof(UITypeEditor))
         , XmlIgnore]
        [Description("Specifies the pre condition for the test.\nUse Pre Condition dialog to edit this property.")]
        public virtual string PreConditionEnabled
        {
            get
            {
                // Shows IsValid of the pre condition, or False when there is none.
                if (preConditionMgr != null)
                    return preConditionMgr.IsValid.ToString();
                else
                    return "False";
            }
            set
            {
                //To disable the Modification of Pre Condition
            }
        }

        /// <summary>
        /// Pre Condition class for the test
        /// </summary>
        [Browsable(false)]
        public virtual ConditionMgr PreCondition
        {
            get
            {
                return preConditionMgr;
            }
            set
            {
                preConditionMgr = value;
            }
        }

        /// <summary>
        /// MetaData instance for the test
        /// </summary>
        [Browsable(false)]
        public virtual MetadataItems Metadata
        {
            get
            {
                return metadata;
            }
            set
            {
                metadata = value;
            }
        }

        /// <summary>
        /// Metadata UI type editor property for the test
        /// </summary>
        [Category("Settings"), Editor(typeof(MetadataUITypeEditor), typeof(UITypeEditor))
         , XmlIgnore
         , Description("Specifies test parameters and/or global variables that should be logged as input conditions for this test.")]
        public virtual string MetadataEnabled
        {
            get
            {
                // Display-only flag for the grid; the metadata is edited through its editor.
                if (metadata != null)
                    return "True";
                else
                    return "False";
            }
            set
            {
                // do nothing
            }
        }

        /// <summary>
        /// Will alwys return true as test result for the test
        /// </summary>
        [Category("Settings"), Description("Always return true as test result"), DefaultValue(false)]
        public virtual bool BookKeeping
        {
            get
            {
                return bookKeeping;
            }
            set
            {
                bookKeeping = value;
            }
        }

        /// <summary>
        /// Parameters having empty string values will not be logged in data collection, if property is set
        /// </summary>
        [DefaultValue(false), Category("Attributes"), Description("When true, Empty string parameters will not be logged in data collection")]
        public bool IgnoreEmptyStringParameters
        {
            get
            {
                return ignoreEmptyParam;
            }
            set
            {
                ignoreEmptyParam = value;
            }
        }

        /// <summary>
        /// Linked trees and nodes info for the node
        /// </summary>
        [Browsable(false), XmlElement(Type = typeof(string))]
        public ArrayList LoopLinks
        {
            get
            {
                return loopLinks;
            }
            set
            {
                loopLinks = value;
            }
        }

        /// <summary>
        /// Test does not run with tree, must be selected from context menu or  must be on the
        /// Branch on error of another test
        /// </summary>
        [Description("Test runs only from context menu or if branch on error is set on it."), DefaultValue(false), Category("Attributes")]
        public virtual bool ToolTest
        {
            get
            {
                return bAttributeArray[TOOL];
            }
            set
            {
                // Tool is exclusive with tree and folder must run. Setting it while either is set
                // asks first; OK clears both must-run bits, Cancel leaves all bits unchanged.
                if ((bAttributeArray[TREE_MUST_RUN] || bAttributeArray[FOLDER_MUST_RUN]) && value)
                {
                    DialogResult result = AppMessageDialog.Show("A test cannot be must run and tool process at the same time.\nMustRun will be modified for " + TestName,
                      "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                    if (result == DialogResult.OK)
                    {
                        // Bits are written directly so the must-run setters' own conflict checks
                        // and dialogs do not run again.
                        this.bAttributeArray[TREE_MUST_RUN] = false;
                        this.bAttributeArray[FOLDER_MUST_RUN] = false;
                        this.bAttributeArray[TOOL] = value;
                    }
                }
                else
                {
                    bAttributeArray[TOOL] = value;
                }
            }
        }

        /// <summary>
        /// Test runs if any test in the tree runs
        /// </summary>
        [DefaultValue(false), Description("Test runs if any test in the tree runs."), Category("Attributes")]
        public virtual bool TreeMustRun
        {
            get
            {
                return bAttributeArray[TREE_MUST_RUN];
            }
            set
            {
                // Must run and tool are exclusive. OK clears the tool bit, Cancel leaves both
                // unchanged.
                if ((bAttributeArray[TOOL] == true) && (value == true))
                {
                    DialogResult result = AppMessageDialog.Show("A test cannot be must run and tool process at the same time.\nTool property will be modified for " + TestName,
                      "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                    if (result == DialogResult.OK)
                    {
                        this.bAttributeArray[TOOL] = false;
                        this.bAttributeArray[TREE_MUST_RUN] = value;
                    }
                }
                else
                {
                    bAttributeArray[TREE_MUST_RUN] = value;
                }
            }
        }

        /// <summary>
        /// The unconditional must run property
        /// </summary>
        [Category("Attributes"), DefaultValue(false), Description("Test Must Always Run, even if not selected as well as for each Rerun iteration.")]
        public virtual bool MustRunTest
        {
            get
            {
                return bAttributeArray[TEST_MUST_RUN];
            }
            set
            {
                // Same exclusion as TreeMustRun: OK clears the tool bit, Cancel leaves both
                // unchanged.
                if ((bAttributeArray[TOOL] == true) && (value == true))
                {
                    DialogResult result = AppMessageDialog.Show("A test cannot be must run and tool process at the same time.\nTool property will be modified for " + TestName, 
                      "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                    
                    if (result == DialogResult.OK)
                    {
                        this.bAttributeArray[TOOL] = false;
                        this.bAttributeArray[TEST_MUST_RUN] = value;
                    }
                }
                else
                {
                    bAttributeArray[TEST_MUST_RUN] = value;
                }
            }
        }

        /// <summary>
        /// This is for setting up the test error code for specific tests. .
        /// The GoNoGo result will reflect the first error code set during the GoNoGo.
        /// The Overall GoNoGo result will reflect the first failure error code during the GoNogo.
        /// </summary>
        [Description("The error code string will be set when the test fails. The GoNoGo result will reflect the first error code set during the GoNoGo"), Category("Settings"), DefaultValue("")]
        public string TestErrorCode
        {
            get
            {
                return testErrorCode;
            }
            set
            {
                testErrorCode = value;
            }
        }

        /// <summary>
        /// Test should be skipped when execution is attempted when this test is linked into another tree
        /// </summary>
        [Description("If true, skip this test when linked to another tree."), DefaultValue(false), Category("Settings")]
        public virtual bool SkipWhenLinked
        {
            get
            {
                return skipWhenLinked;
            }
            set
            {
                skipWhenLinked = value;
            }
        }

        /// <summary>
        /// Notes for the test defined by the user
        /// </summary>
        [DefaultValue(""), Browsable(false)]
        public virtual string Notes
        {
            get
            {
                return notes;
            }
            set
            {
                notes = value;
            }
        }

        /// <summary>
        /// Set this test to break before it starts running
        /// </summary>
        [Category("Debug"), DefaultValue(BreakPointTypes.None), Description("When set, test execution is paused at this test. Click Resume Tree to continue.")]
        public BreakPointTypes BreakPoint
        {
            get
            {
                return enableBreakPoint;
            }
            set
            {
                enableBreakPoint = value;
            }
        }

        /// <summary>
        /// If set, debug messages from this test will be logged
        /// </summary>
        [Category("Debug"), DefaultValue(true), Description("If enabled, debug messages for this test will be logged.")]
        public bool LoggingEnabled
        {
            get
            {
                return enableLogging;
            }
            set
            {
                enableLogging = value;
            }
        }

        /// <summary>
        /// Flag enables automatic setting of test result based on the limits set
        /// in the reading the test is logging, if false user has to manually setup the test pass/fail for the test
        /// </summary>
        [DefaultValue(false), Category("Attributes"), Description("If TRUE, the Pass result is verified with the Upper and Lower Limits.")]
        public virtual bool TestResultBasedOnLimits
        {
            get
            {
                return testResultBasedOnLimits;
            }
            set
            {
                testResultBasedOnLimits = value;
            }
        }

        /// <summary>
        /// If true logs the test result and data in the results file , only on test failure
        /// </summary>
        [DefaultValue(false), Description("If TRUE, data is collected only if test FAILs."), Category("Attributes")]
        public virtual bool DataLoggingOnlyOnFailure
        {
            get
            {
                return dataLoggingOnlyOnFailure;
            }
            set
            {
                dataLoggingOnlyOnFailure = value;
            }
        }

        /// <summary>
        /// Test timeout, if test does not complete withing this time, specified action is applied ..
        /// </summary>
        [DefaultValue(0), Description("Specifies the length of time in seconds before test times out and is stopped.\nA zero value indicates that test will not time out."), Category("Settings")]
        public virtual int TestTimeOut
        {
            get
            {
                return testTimeOut;
            }
            set
            {
                // Per the description, the value is in seconds and 0 means no timeout. There is no
                // range check, so negatives are stored as is.
                testTimeOut = value;

            }
        }

        /// <summary>
        /// Timeout action, TestFail - just fails the test, Abort- aborts scheduler
        /// </summary>
        [DefaultValue(TimeOutActions.None), Description("Specifies the action to take if the test times out."), Category("Settings")]
        public virtual TimeOutActions TimeOutAction
        {
            get
            {
                return timeOutAction;
            }
            set
            {
                timeOutAction = value;
            }
        }

        /// <summary>
        /// Node RID, unique number, AppTest class registers its parameters values agains this..
        /// </summary>
        [Browsable(false)]
        public virtual long NodeRID
        {
            get
            {
                return nodeRID;
            }
            set
            {
                nodeRID = value;
                // -1 means no RID, and the parameters' registration is then removed. Any other
                // value, including a repeat of the current one, only stores the number.
                if (value == -1)
                    Parameters.RemoveRegistrationInformation();
            }
        }

        /// <summary>
        /// Number of tests in the folder
        /// </summary>
        [Browsable(false)]
        public virtual int NumberOfTests
        {
            get
            {
                return numberOfTests;
            }
            set
            {
                numberOfTests = value;
            }
        }

        /// <summary>
        /// Folder Must run property
        /// </summary>
        [Category("Attributes"), Description("Test runs if any test in its parent folder runs."), DefaultValue(false)]
        public virtual bool FolderMustRun
        {
            get
            {
                return bAttributeArray[FOLDER_MUST_RUN];
            }
            set
            {
                // Same exclusion as TreeMustRun: OK clears the tool bit, Cancel leaves both
                // unchanged.
                if ((bAttributeArray[TOOL] == true) && (value == true))
                {
                    DialogResult result = AppMessageDialog.Show("A test cannot be must run and tool process at the same time.\nTool property will be modified for " + TestName,
                      "QSPR - Message Center", MessageBoxButtons.OKCancel, MessageBoxIcon.Asterisk, DialogResult.OK, MessageDialogType.Error);
                    if (result == DialogResult.OK)
                    {
                        this.bAttributeArray[TOOL] = false;
                        this.bAttributeArray[FOLDER_MUST_RUN] = value;
                    }
                }
                else
                {
                    bAttributeArray[FOLDER_MUST_RUN] = value;
                }
            }
        }

        /// <summary>
        /// Adds values to loop links
        /// </summary>
        /// <param name="link">Link to be added</param>
        public void AddLoopLink(string link)
        {
            // Duplicates are ignored, so each link appears once when added through here.
            if (loopLinks.Contains(link) == false)
                loopLinks.Add(link);
        }

        /// <summary>
        /// Removes the loop link
        /// </summary>
        /// <param name="link">Link to be removed</param>
        public void RemoveLoopLink(string link)
        {
            // ArrayList.Remove drops only the first match.
            if (LoopLinks.Contains(link))
                loopLinks.Remove(link);
        }

        /// <summary>
        /// Renames loop link
        /// </summary>
        /// <param name="oldLink">String to find and replce with newLink</param>
        /// <param name="newLink">String to be replaced</param>
        public virtual void RenameLoopLink(string oldLink, string newLink)
        {
            // The renamed link moves to the end of the list. If newLink was already there, only
            // one copy remains.
            RemoveLoopLink(oldLink);
            AddLoopLink(newLink);
        }

        /// <summary>
        /// Renames loop link
        /// </summary>
        /// <param name="oldSubString">String to find and replce with newLink</param>
        /// <param name="newSubString">String to be replaced</param>
        /// <param name="testIndex">New test index after base folder has been renamed</param>
        public void ReplaceLoopLinkSubString(string oldSubString, string newSubString, string testIndex)
        {
            // A new list replaces LoopLinks, so a caller holding the old list keeps the old
            // contents.
            ArrayList links = new ArrayList();
            string index;
            // Every element must be a string; anything else throws InvalidCastException.
            foreach (string link in LoopLinks)
            {
                index = link;
                // Only the link equal to testIndex is rewritten, and every occurrence of
                // oldSubString in it is replaced. Example: link "a.b" with "a" replaced by "c"
                // becomes "c.b". Other links are kept as they are.
                if (link == testIndex)
                    index = link.Replace(oldSubString, newSubString);
                links.Add(index);
            }

            this.LoopLinks = links;
        }

        /// <summary>
        /// Re-Syncs parameters with actual test methods
        /// </summary>
        /// <param name="oldParams">Old parameters</param>
        /// <returns>True if parameters can be synced, false otherwise</returns>
        public virtual bool SyncParameters(ParameterCollection oldParams)
        {
            // Old values are applied by name. When SetParamValue reports false, that parameter's
            // limits and logging flags are skipped too. Always returns true, also for an empty
            // oldParams.
            foreach (ParameterCls param in oldParams)
            {
                if (parameters.SetParamValue(param.Name, param.Value, -2, ""))
                {
                    parameters.SetParamLowerLimit(param.Name, param.LowerLimit, -2);
                    parameters.SetParamUpperLimit(param.Name, param.UpperLimit, -2);
                    parameters.SetDataLogging(param.Name, param.EnableDataLogging);
                    parameters.SetChartLogging(param.Name, param.EnableCharting);
                }
            }
            return true;
        }

        /// <summary>
        /// Property used by test tree  to show short unique description in the tree UI
        /// </summary>
        [Browsable(false), XmlIgnore]
        public virtual string DescriptionName
        {
            get
            {
                return descriptionName;
            }
            set
            {
                descriptionName = value;
            }
        }

        /// <summary>
        /// Test Result
        /// </summary>
        [Browsable(false), XmlIgnore]
        public virtual bool TestResult
        {
            get
            {
                return testResult;
            }
            set
            {
                testResult = value;
                // A failure appends to the scheduler's failed-test list. With LoopDetails "L2" and
                // TestName "T", the text "L2_T," is added. Each false assignment appends again,
                // and true removes nothing. Owner, Root and Scheduler must be set when assigning
                // false.
                if (!testResult)
                {
                    if (Owner.Root.Scheduler.GlobalStatus.LoopDetails.Trim() != string.Empty)
                        Owner.Root.Scheduler.GlobalStatus.ListOfFailedTests += Owner.Root.Scheduler.GlobalStatus.LoopDetails + "_";
                    Owner.Root.Scheduler.GlobalStatus.ListOfFailedTests += TestName + ",";
                }
            }
        }

        /// <summary>
        /// ParameterCollection instance
        /// </summary>
        [Browsable(false)]
        public virtual ParameterCollection Parameters
        {
            get
            {
                return parameters;
            }
            set
            {
                parameters = value;
            }
        }

        /// <summary>
        /// Intercepts read from xml file on load of test tree
        /// </summary>
        [XmlAttribute("NodeType"), Browsable(false)]
        public virtual string NodeType
        {
            get
            {
                // XmlSerializer writes only read/write properties, so the empty setter lets this
                // constant be written. The value read back on load is discarded.
                return TEST_PROPERTY;
            }
            set
            {
                // do nothing for set
            }
        }

        /// <summary>
        /// If true, this test is part of looping instance
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool LoopingInstance
        {
            get
            {
                return loopingInstance;
            }
            set
            {
                loopingInstance = value;
            }
        }

        /// <summary>
        /// If true, the test runs as setup test in the tree.
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool IsSetupTestStep
        {
            get
            {
                return isSetupTestStep;
            }
            set
            {
                isSetupTestStep = value;
            }
        }

        /// <summary>
        /// If true, the test runs as tear down test in the tree..
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool IsTearDownTestStep
        {
            get
            {
                return isTearDownTestStep;
            }
            set
            {
                isTearDownTestStep = value;
            }
        }

        /// <summary>
        /// If true, Allows this test to be added to the Test Plan tree
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool CanAddToTestPlan
        {
            get
            {
                return canAddToTestPlan;
            }
            set
            {
                canAddToTestPlan = value;
            }
        }

        /// <summary>
        /// If true, the test runs only when initiated manually from the context menu
        /// or from Branch on error/test failure
        /// </summary>
        [Browsable(false), DefaultValue(false)]
        public bool IsManual
        {
            get
            {
                return isManual;
            }
            set
            {
                isManual = value;
            }
        }

        /// <summary>
        /// Does underlying test node have Two or Three state checkbox?
        /// </summary>
        [Browsable(false), XmlIgnore]
        public virtual bool HasThreeStateCheckbox
        {
            get
            {
                // Virtual; the base always reports a two-state checkbox.
                return false;
            }
        }

        #endregion Properties

        #region NotifyPropertyChanged

        /// <summary>
        /// Property changed event handler
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raise PropertyChanged event handler
        /// </summary>
        /// <param name="propertyName">Name of the property that has changed</param>
        protected virtual void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));

            ///When this test properties checkstate is changed, set its child's checkstate as
            ///well as its parent's check state..
            if (CheckStateTest != CheckState.Indeterminate && Owner != null && String.Compare("CheckStateTest", propertyName, true) == 0)
            {
                // Reached only when CheckStateTest has changed to Checked or Unchecked on a test
                // that has an Owner. Indeterminate is what ResetParentCheckStateTest sets on a
                // mixed folder, and it stops here, so a mixed parent never overwrites its
                // children. Changes to other properties never propagate.
                if (Owner is FolderTest)
                {
                    FolderTest folderTest = (FolderTest)Owner;
                    SetChildTestCheckStateTest(folderTest, CheckStateTest);
                }

                // After the children, the parent and its ancestors are recomputed from their
                // children.
                if (Owner.Parent != null)
                {
                    FolderTest parent = Owner.Parent;
                    ResetParentCheckStateTest(parent);
                }
            }
        }

        /// <summary>
        /// Reset Check state of parent in case this test check state is changed
        /// </summary>
        /// <param name="folderTest">Parent folder test</param>
        protected virtual void ResetParentCheckStateTest(FolderTest folderTest)
        {
            // An empty TestList satisfies All, so a folder with no children resolves to Checked.
            // Setting the folder's state raises its own change, which can push that state down
            // again and recompute further up.
            if (folderTest.TestList.All(testList => testList.Properties.CheckStateTest == CheckState.Checked))
            {
                folderTest.Properties.CheckStateTest = CheckState.Checked;
            }
            else if (folderTest.TestList.All(testList => testList.Properties.CheckStateTest == CheckState.Unchecked))
            {
                folderTest.Properties.CheckStateTest = CheckState.Unchecked;
            }
            else
            {
                folderTest.Properties.CheckStateTest = CheckState.Indeterminate;
            }

            // Every ancestor up to the root is recomputed, since a change here can turn a
            // grandparent from Checked to Indeterminate.
            if (folderTest.Parent != null && folderTest.Parent != null)
            {
                FolderTest parent = folderTest.Parent;
                ResetParentCheckStateTest(parent);
            }
        }

        /// <summary>
        /// Set Check state of children in case this test check state is changed
        /// </summary>
        /// <param name="folderTest">Parent Folder Test</param>
        /// <param name="checkState">Check State to be set on the children</param>
        protected virtual void SetChildTestCheckStateTest(FolderTest folderTest, CheckState checkState)
        {
            // Children of an active link root keep their own check states.
            if (folderTest.FolderProperties.LinkRoot && folderTest.FolderProperties.IsLinkActive == true)
                return;
            foreach (BaseTest childTest in folderTest.TestList)
            {
                // Test steps are not checked or unchecked along with their folder.
                if (childTest.IsTestStep)
                    continue;
                // When the child's Owner is set, this assignment already runs its own change
                // handling. The recursion below then finds the grandchildren at checkState and
                // raises nothing for them.
                childTest.Properties.CheckStateTest = checkState;
                if (childTest is FolderTest)
                {
                    FolderTest childFolderTest = (FolderTest)childTest;
                    SetChildTestCheckStateTest(childFolderTest, checkState);
                }
            }
        }

        #endregion NotifyPropertyChanged
    }
}
