/*
 * Exposes one FolderTest's settings to a Windows Forms property grid. The class keeps only a
 * reference to the test. Every property forwards its get and set straight to one of two places:
 * the test's FolderProperties, for the linked-tree and folder looping/setup values, or its general
 * Properties. Nothing is cached, so each read shows the currently stored value and each write
 * lands on the test at once. The System.ComponentModel attributes decide the grid category, the
 * help text, which custom editor opens, and whether a value is hidden or read-only.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;

using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Parameters
{
    public sealed class LinkedFolderPropView
    {
        /// <summary>
        /// The only state this view holds. It is the test whose property bags every accessor
        /// reaches through, set once in the constructor and never replaced.
        /// </summary>
        FolderTest folderTest;

        /// <summary>
        /// The argument is stored without a null check. A null test therefore fails with a
        /// NullReferenceException only when a property is first read or written.
        /// </summary>
        public LinkedFolderPropView(FolderTest folderTest)
        {
            this.folderTest = folderTest;
        }

        /// <summary>
        /// In the grid, Editor makes OpenFileUITypeEditor open for this path. Whatever string comes
        /// back is written to FolderProperties with no check here.
        /// </summary>
        [Category("Linked Tree")]
        [Description("Configuration File Path for link tree. ")]
        [Editor(typeof(OpenFileUITypeEditor), typeof(UITypeEditor))]
        public string ConfigLocation
        {
            get
            {
                return this.folderTest.FolderProperties.ConfigLocation;
            }
            set
            {
                this.folderTest.FolderProperties.ConfigLocation = value;
            }
        }

        /// <summary>
        /// Only a flag is stored. This view does not act on it when the value changes.
        /// </summary>
        [Category("Linked Tree")]
        [Description("If True, link tree's data will be stored on different xml file(s).")]
        public bool SaveAsNewSession
        {
            get
            {
                return this.folderTest.FolderProperties.SaveAsNewSession;
            }
            set
            {
                this.folderTest.FolderProperties.SaveAsNewSession = value;
            }
        }

        /// <summary>
        /// Uses the same file editor as ConfigLocation but fills a separate FolderProperties field,
        /// so the two paths can differ.
        /// </summary>
        [Category("Linked Tree")]
        [Description("Link Tree's File name.")]
        [Editor(typeof(OpenFileUITypeEditor), typeof(UITypeEditor))]
        public string LinkLocation
        {
            get
            {
                return this.folderTest.FolderProperties.LinkLocation;
            }
            set
            {
                this.folderTest.FolderProperties.LinkLocation = value;
            }
        }

        /// <summary>
        /// ReadOnly(true) together with the missing setter keeps the grid from editing the ID. This
        /// view offers no way to change it.
        /// </summary>
        [Category("Linked Tree")]
        [Description("Link Tree's String ID.")]
        [ReadOnly(true)]
        public string LinkTreeStringID
        {
            get
            {
                return this.folderTest.FolderProperties.LinkTreeStringID;
            }
        }

        /// <summary>
        /// There is no setter, so the grid shows this value as read-only even without the ReadOnly
        /// attribute used on LinkTreeStringID.
        /// </summary>
        [Category("Linked Tree")]
        [Description("Link Tree's Registered Machine.")]
        public string LinkRegisteredMachine
        {
            get
            {
                return this.folderTest.FolderProperties.LinkRegisteredMachine;
            }
        }

        /// <summary>
        /// Unlike the other Settings entries, this one and DisableLooping are stored in
        /// FolderProperties rather than Properties.
        /// </summary>
        [Category("Settings")]
        [Description("When true, the tests within this folder will set as Tool tests and the tests will run before GoNoGo starts.")]
        public bool IsSetupFolder
        {
            get
            {
                return folderTest.FolderProperties.IsSetupFolder;
            }
            set
            {
                folderTest.FolderProperties.IsSetupFolder = value;
            }
        }

        /// <summary>
        /// Also lives in FolderProperties, although it is grouped under Attributes with entries
        /// that write to Properties.
        /// </summary>
        [Category("Attributes")]
        [Description("Refreshes the Loop values from a file just before starting the Looping")]
        public bool RefreshLoopValuesAtLoopStart
        {
            get
            {
                return folderTest.FolderProperties.RefreshLoopValuesAtLoopStart;
            }
            set
            {
                folderTest.FolderProperties.RefreshLoopValuesAtLoopStart = value;
            }
        }

        /// <summary>
        /// Only the flag is forwarded. The loop definition in LoopSetup is left untouched, so
        /// clearing the flag brings the same loops back.
        /// </summary>
        [Category("Settings")]
        [Description("Disabling looping runs the folder as if no loops are present.")]
        public bool DisableLooping
        {
            get
            {
                return folderTest.FolderProperties.DisableLooping;
            }
            set
            {
                folderTest.FolderProperties.DisableLooping = value;
            }
        }

        /// <summary>
        /// From here to the end, every accessor targets the test's general Properties bag rather
        /// than FolderProperties.
        /// </summary>
        [Category("Settings")]
        [Description("Test name used for data collection and display.")]
        public string TestName
        {
            get
            {
                return this.folderTest.Properties.TestName;
            }
            set
            {
                this.folderTest.Properties.TestName = value;
            }
        }

        [Category("Settings")]
        [Description("Additional description about the test.")]
        public string Description
        {
            get
            {
                return this.folderTest.Properties.Description;
            }
            set
            {
                this.folderTest.Properties.Description = value;
            }
        }

        [Category("Settings")]
        [Description("Comments for the test.")]
        public string Comment
        {
            get
            {
                return this.folderTest.Properties.Comment;
            }
            set
            {
                this.folderTest.Properties.Comment = value;
            }
        }

        /// <summary>
        /// The value is passed through with no range check. For example, 0 or -1 reaches
        /// Properties.RetryCount unchanged.
        /// </summary>
        [Category("Settings")]
        [Description("Specifies the number of times to run the test before it passes. Eg. 2 means the test will run a total of 2 times.")]
        public int RetryCount
        {
            get
            {
                return this.folderTest.Properties.RetryCount;
            }
            set
            {
                this.folderTest.Properties.RetryCount = value;
            }
        }

        /// <summary>
        /// The setter discards the assigned value, so text typed into the grid is dropped. The
        /// displayed string is always read back from Properties.LoopSetup, and the
        /// LoopSetupUITypeEditor button is the editing path the description points to.
        /// </summary>
        [Category("Settings")]
        [Description("Specifies the looping for the test.\nUse Loop setup dialog to edit this property.")]
        [Editor(typeof(LoopSetupUITypeEditor), typeof(UITypeEditor))]
        public string LoopSetup
        {
            get
            {
                return this.folderTest.Properties.LoopSetup;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Works like LoopSetup: assignments through the grid are ignored, and only
        /// PreConditionUITypeEditor from the TestConditions namespace is offered for editing.
        /// </summary>
        [Category("Settings")]
        [Description("Specifies the pre condition for the test.\nUse Pre Condition dialog to edit this property.")]
        [Editor(typeof(RALNOZA.QsprTestObjects.TestConditions.PreConditionUITypeEditor), typeof(UITypeEditor))]
        public string PreConditionEnabled
        {
            get
            {
                return this.folderTest.Properties.PreConditionEnabled;
            }
            set
            {
                return;
            }
        }

        /// <summary>
        /// Because the type is an enum, the grid offers its members as a drop-down list. The chosen
        /// member is forwarded unchanged.
        /// </summary>
        [Category("Debug")]
        [Description("If enabled, QSPR temporarily stops the test tree at this location.  While a test tree is paused, click Resume Tree to continue.")]
        public BreakPointTypes BreakPoint
        {
            get
            {
                return this.folderTest.Properties.BreakPoint;
            }
            set
            {
                this.folderTest.Properties.BreakPoint = value;
            }
        }
        
        [Category("Debug")]
        [Description("If enabled, debug messages for this test will be logged.")]
        public bool LoggingEnabled
        {
            get
            {
                return this.folderTest.Properties.LoggingEnabled;
            }
            set
            {
                this.folderTest.Properties.LoggingEnabled = value;
            }
        }
        
        /// <summary>
        /// This view only stores the flag. Forcing a passing result is left to whatever reads
        /// Properties.BookKeeping.
        /// </summary>
        [Category("Settings")]
        [Description("Always return true as test result")]
        public bool BookKeeping
        {
            get
            {
                return this.folderTest.Properties.BookKeeping;
            }
            set
            {
                this.folderTest.Properties.BookKeeping = value;
            }
        }
        
        [Category("Attributes")]
        [Description("When true, Empty string parameters will not be logged in data collection")]
        public bool IgnoreEmptyStringParameters
        {
            get
            {
                return this.folderTest.Properties.IgnoreEmptyStringParameters;
            }
            set
            {
                this.folderTest.Properties.IgnoreEmptyStringParameters = value;
            }
        }

        /// <summary>
        /// Only the flag is stored. The run rules in the description depend on code that reads
        /// Properties.ToolTest.
        /// </summary>
        [Category("Attributes")]
        [Description("Test runs only from context menu or if branch on error is set on it.")]
        public bool ToolTest
        {
            get
            {
                return this.folderTest.Properties.ToolTest;
            }
            set
            {
                this.folderTest.Properties.ToolTest = value;
            }
        }

        [Category("Attributes")]
        [Description("Test runs if any test in the tree runs.")]
        public bool TreeMustRun
        {
            get
            {
                return this.folderTest.Properties.TreeMustRun;
            }
            set
            {
                this.folderTest.Properties.TreeMustRun = value;
            }
        }

        [Category("Attributes")]
        [Description("Test Must Always Run, even if not selected as well as for each Rerun iteration.")]
        public bool MustRunTest
        {
            get
            {
                return this.folderTest.Properties.MustRunTest;
            }
            set
            {
                this.folderTest.Properties.MustRunTest = value;
            }
        }

        /// <summary>
        /// The grid shows the enum members as a drop-down list. The selected member is stored as-is
        /// in Properties.StopOnError.
        /// </summary>
        [Category("Attributes")]
        [Description("Notifies scheduler what action to be taken when test fails.")]
        public StopOnErrorTypes StopOnError
        {
            get
            {
                return this.folderTest.Properties.StopOnError;
            }
            set
            {
                this.folderTest.Properties.StopOnError = value;
            }
        }

        /// <summary>
        /// Any string, including an empty one, is forwarded without a check.
        /// </summary>
        [Category("Settings")]
        [Description("The error code string will be set when the test fails. The GoNoGo result will reflect the first error code set during the GoNoGo")]
        public string TestErrorCode
        {
            get
            {
                return this.folderTest.Properties.TestErrorCode;
            }
            set
            {
                this.folderTest.Properties.TestErrorCode = value;
            }
        }

        /// <summary>
        /// Browsable(false) hides this from the grid, yet code can still read and write it through
        /// the view.
        /// </summary>
        [Browsable(false)]
        public bool SkipWhenLinked
        {
            get
            {
                return this.folderTest.Properties.SkipWhenLinked;
            }
            set
            {
                this.folderTest.Properties.SkipWhenLinked = value;
            }
        }

        [Category("Attributes")]
        [Description("If TRUE, the Pass result is verified with the Upper and Lower Limits.")]
        public bool TestResultBasedOnLimits
        {
            get
            {
                return this.folderTest.Properties.TestResultBasedOnLimits;
            }
            set
            {
                this.folderTest.Properties.TestResultBasedOnLimits = value;
            }
        }

        [Category("Attributes")]
        [Description("If TRUE, data is collected only if test FAILs.")]
        public bool DataLoggingOnlyOnFailure
        {
            get
            {
                return this.folderTest.Properties.DataLoggingOnlyOnFailure;
            }
            set
            {
                this.folderTest.Properties.DataLoggingOnlyOnFailure = value;
            }
        }

        /// <summary>
        /// The unit is seconds, and 0 means no timeout according to the description. Negative
        /// values are not rejected here and are forwarded as-is.
        /// </summary>
        [Category("Settings")]
        [Description("Specifies the length of time in seconds before test times out and is stopped.\nA zero value indicates that test will not time out.")]
        public int TestTimeOut
        {
            get
            {
                return this.folderTest.Properties.TestTimeOut;
            }
            set
            {
                this.folderTest.Properties.TestTimeOut = value;
            }
        }

        /// <summary>
        /// When TestTimeOut is 0 the test never times out, so this action has no occasion to apply.
        /// </summary>
        [Category("Settings")]
        [Description("Specifies the action to take if the test times out.")]
        public TimeOutActions TimeOutAction
        {
            get
            {
                return this.folderTest.Properties.TimeOutAction;
            }
            set
            {
                this.folderTest.Properties.TimeOutAction = value;
            }
        }

        [Category("Attributes")]
        [Description("Test runs if any test in its parent folder runs.")]
        public bool FolderMustRun
        {
            get
            {
                return this.folderTest.Properties.FolderMustRun;
            }
            set
            {
                this.folderTest.Properties.FolderMustRun = value;
            }
        }

        /// <summary>
        /// Hidden from the grid and skipped by XmlSerializer because of XmlIgnore. Callers holding
        /// only the view can reach the wrapped FolderTest without it appearing as an editable or
        /// serialized value.
        /// </summary>
        [Browsable(false)]
        [System.Xml.Serialization.XmlIgnore]
        public FolderTest Owner
        {
            get
            {
                return this.folderTest;
            }
        }

    }
}
