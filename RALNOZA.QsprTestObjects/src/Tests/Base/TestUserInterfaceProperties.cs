using System;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Media;
using RALNOZA.QsprShared.GlobalData;
using Media = System.Windows.Media;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// Represents the user interface's properties of a <see cref="BaseTest"/>
    /// </summary>
    public class TestUserInterfaceProperties : INotifyPropertyChanged
    {
        #region Private properties

        /// <summary>
        /// Every read walks Owner.Root.Scheduler, so Owner must already be attached to a root with
        /// a scheduler when tooltip visibility is first requested.
        /// </summary>
        private QTMData qtmData { get { return Owner.Root.Scheduler.QTMData; } }

        /// <summary>
        /// The default path must stay equal to the fallback used in the StatusImageUri setter.
        /// </summary>
        private string statusImageUri = "/QSPR;component/Icons/EmptyState.png";
        private string nodeImageUri;
        private string nodeExpandedImageUri;
        private string nodeCollapsedImageUri;
        private bool statusSet;
        private bool isLocked;
        private Visibility tooltipVisiblility = Visibility.Collapsed;
        private FolderTest actualSequenceLoopFolder;

        #endregion

        #region Public properties

        /// <summary>
        /// Gets the owner of this object.
        /// </summary>
        public BaseTest Owner { get; protected set; }

        /// <summary>
        /// Gets the node image URI.
        /// </summary>
        public string NodeImageUri
        {
            get { return nodeImageUri; }
            set
            {
                nodeImageUri = value;

                // The same URI is pushed to the owning sequence loop folder, whose own setter
                // forwards it again if that folder has a loop folder of its own.
                if (actualSequenceLoopFolder != null)
                {
                    actualSequenceLoopFolder.TestUserInterfaceProperties.NodeImageUri = value;
                }

                RaiseOnPropertyChangedEvent("NodeImageUri");
            }
        }

        /// <summary>
        /// Gets the node image URI when it is expanded.
        /// </summary>
        public string NodeExpandedImageUri
        {
            get { return nodeExpandedImageUri; }
            set
            {
                nodeExpandedImageUri = value;

                if (actualSequenceLoopFolder != null)
                {
                    actualSequenceLoopFolder.TestUserInterfaceProperties.NodeExpandedImageUri = value;
                }

                RaiseOnPropertyChangedEvent("NodeExpandedImageUri");
            }
        }

        /// <summary>
        /// Gets the node image URI when it is collapsed.
        /// </summary>
        public string NodeCollapsedImageUri
        {
            get { return nodeCollapsedImageUri; }
            set
            {
                nodeCollapsedImageUri = value;

                if (actualSequenceLoopFolder != null)
                {
                    actualSequenceLoopFolder.TestUserInterfaceProperties.NodeCollapsedImageUri = value;
                }

                RaiseOnPropertyChangedEvent("NodeCollapsedImageUri");
            }
        }

        /// <summary>
        /// Gets or sets the status image uri
        /// </summary>
        public string StatusImageUri
        {
            get
            {
                return statusImageUri;
            }
            set
            {
                // The comparison uses the raw value, so setting "" while the empty icon is shown
                // still passes and raises both events again.
                if (statusImageUri != value)
                {
                    // A null, empty or whitespace value falls back to the empty-state icon and
                    // clears StatusSet. For example, ResetRunTimeAttributes passes "" to show that
                    // icon. StatusSet changes are announced before StatusImageUri.
                    if (string.IsNullOrWhiteSpace(value))
                    {
                        statusImageUri = "/QSPR;component/Icons/EmptyState.png";
                        StatusSet = false;
                    }
                    else
                    {
                        statusImageUri = value;
                        StatusSet = true;
                    }

                    RaiseOnPropertyChangedEvent("StatusImageUri");
                }
            }
        }

        /// <summary>
        /// Gets or sets the boolean value indicating status set
        /// </summary>
        public bool StatusSet
        {
            get
            {
                return statusSet;
            }
            set
            {
                // Unlike most setters here, StatusSet and IsLocked only raise an event when the
                // value actually changes. The other setters raise on every assignment.
                if (statusSet != value)
                {
                    statusSet = value;
                    RaiseOnPropertyChangedEvent("StatusSet");
                }
            }
        }

        /// <summary>
        /// Gets a boolean value indicating if the <see cref="BaseTest"/> is locked
        /// </summary>
        public bool IsLocked
        {
            get
            {
                return isLocked;
            }
            set
            {
                if (isLocked != value)
                {
                    isLocked = value;
                    RaiseOnPropertyChangedEvent("IsLocked");
                }
            }
        }

        /// <summary>
        /// Gets or sets the actual sequence loop folder, if any, which owns this tests
        /// Is null if not owned by a sequence loop schedule
        /// </summary>
        public FolderTest ActualSequenceLoopFolder
        {
            get { return actualSequenceLoopFolder; }
            // Assigning the folder copies nothing across; only image URIs set afterwards are
            // forwarded. No change event is raised.
            set { actualSequenceLoopFolder = value; }
        }

        /// <summary>
        /// Gets tthe original test name before edit.
        /// </summary>
        public string OriginalTestNameBeforeEdit { get; protected set; }

        private bool isDirty;

        /// <summary>
        /// Gets a boolean value indicating if the <see cref="BaseTest"/> is dirty and must be saved
        /// </summary>
        public bool IsDirty
        {
            get
            {
                return isDirty;
            }
            set
            {
                isDirty = value;
                RaiseOnPropertyChangedEvent("IsDirty");
            }
        }

        private bool isInEditMode;

        /// <summary>
        /// Gets or sets a boolean value indicating if this test is in edit mode
        /// </summary>
        public bool IsInEditMode
        {
            get
            {
                return isInEditMode;
            }
            set
            {
                isInEditMode = value;
                // Entering edit mode captures the current name so an edit can be compared with it.
                // Setting true again captures whatever the name is at that moment, and leaving
                // edit mode clears it to empty.
                if (isInEditMode)
                {
                    OriginalTestNameBeforeEdit = Owner.Properties.TestName;
                }
                else
                {
                    OriginalTestNameBeforeEdit = string.Empty;
                }

                RaiseOnPropertyChangedEvent("IsInEditMode");
            }
        }

        private bool isReadOnly;

        /// <summary>
        /// Gets or sets a boolean value indicating iftis test is in ReadOnly
        /// </summary>
        public bool IsReadOnly
        {
            get
            {
                return isReadOnly;
            }
            set
            {
                isReadOnly = value;
                RaiseOnPropertyChangedEvent("IsReadOnly");
            }
        }

        private string backColor;

        /// <summary>
        /// Gets or sets the <see cref="BaseTest"/>'s back color
        /// </summary>
        public string BackColor
        {
            get
            {
                return backColor;
            }
            set
            {
                backColor = value;
                RaiseOnPropertyChangedEvent("BackColor");
            }
        }

        private string foreColor;

        /// <summary>
        /// Gets or sets the <see cref="BaseTest"/>'s fore color
        /// </summary>
        public string ForeColor
        {
            get
            {
                return foreColor;
            }
            set
            {
                foreColor = value;
                RaiseOnPropertyChangedEvent("ForeColor");
            }
        }

        private FontWeight fontWeight;

        /// <summary>
        /// Gets or sets the <see cref="BaseTest"/>'s font weight
        /// </summary>
        public FontWeight FontWeight
        {
            get
            {
                return fontWeight;
            }
            set
            {
                fontWeight = value;
                RaiseOnPropertyChangedEvent("FontWeight");
            }
        }

        private string toolTipText;

        /// <summary>
        /// Gets or sets the <see cref="BaseTest"/>'s tooltip
        /// </summary>
        public string ToolTipText
        {
            get
            {
                // The text is rebuilt from Owner on every read, so a value given to the setter is
                // overwritten here. The setter's event is still useful because it makes the
                // binding read again and pick up fresh folder children and registration flags.
                toolTipText = GetToolTipText(Owner);
                return toolTipText;
            }
            set
            {
                toolTipText = value;
                RaiseOnPropertyChangedEvent("ToolTipText");
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="BaseTest"/>'s tooltip visibility
        /// </summary>
        public Visibility ToolTipVisibility
        {
            get
            {
                // Collapsed marks the value as not yet read from configuration:
                // GetToolTipVisibility only returns Visible or Hidden, so the first read caches
                // the result and later reads skip the config. Setting Collapsed makes the next
                // read consult ShowToolTips again.
                if (tooltipVisiblility == Visibility.Collapsed)
                {
                    tooltipVisiblility = GetToolTipVisibility();
                }
                return tooltipVisiblility;
            }
            set
            {
                tooltipVisiblility = value;
                RaiseOnPropertyChangedEvent("ToolTipVisibility");
            }
        }

        private int maxEditTextBoxWidth = 150;

        /// <summary>
        /// Gets or sets the <see cref="BaseTest"/>'s editable text box maximum width
        /// </summary>
        public int MaxEditTextBoxWidth
        {
            get
            {
                return maxEditTextBoxWidth;
            }
            set
            {
                maxEditTextBoxWidth = value;
                RaiseOnPropertyChangedEvent("MaxEditTextBoxWidth");
            }
        }

        private int minEditTextBoxWidth = 150;

        /// <summary>
        /// Gets or sets the <see cref="BaseTest"/>'s editable text box minimum width
        /// </summary>
        public int MinEditTextBoxWidth
        {
            get
            {
                return minEditTextBoxWidth;
            }
            set
            {
                minEditTextBoxWidth = value;
                RaiseOnPropertyChangedEvent("MinEditTextBoxWidth");
            }
        }

        private bool visible = true;

        /// <summary>
        /// Gets or sets the <see cref="BaseTest"/>'s visible property
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
                RaiseOnPropertyChangedEvent("Visible");
            }

        }

        /// <summary>
        /// Gets the list of test node custom images.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<string> NodeImagesUriCollection { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="TestUserInterfaceProperties" /> class.
        /// </summary>
        /// <param name="owner"></param>
        public TestUserInterfaceProperties(BaseTest owner)
        {
            Owner = owner;
            NodeImagesUriCollection = new System.Collections.ObjectModel.ObservableCollection<string>();

            // Default colors
            backColor = Media.Colors.Transparent.ToString();
            // Color.ToString gives the "#AARRGGBB" form, so Transparent becomes "#00FFFFFF" and
            // Black becomes "#FF000000". Any colour string assigned later should keep a form the
            // view can convert.
            foreColor = Media.Colors.Black.ToString();
        }

        #endregion

        #region Public functions

        /// <summary>
        /// Clears reset the run time attributes from the <see cref="BaseTest"/>
        /// </summary>
        /// <param name="clearStatusIcon">indicator for clearing status icon</param>
        public void ResetRunTimeAttributes(bool clearStatusIcon = true)
        {
            Owner.RuntimeAttributes.Reset();

            // Pass false to reset the runtime attributes while keeping the last status icon
            // visible.
            if (clearStatusIcon)
            {
                StatusImageUri = "";
            }
        }


        #endregion

        #region Private functions

        private Visibility GetToolTipVisibility()
        {
            return qtmData.WConfig.ShowToolTips ? Visibility.Visible : Visibility.Hidden;
        }

        /// <summary>
        /// Gets the tooltip text
        /// </summary>
        /// <param name="test">The test</param>
        /// <returns></returns>
        private string GetToolTipText(BaseTest test)
        {
            var tooltips = new StringBuilder();

            tooltips.Append(test.Properties.RealName);

            // For a folder with RealName "R", TestName "F" and children "A" and "B", the text is
            // "R", a blank line, "F", then one line each for " -- A" and " -- B".
            if (test is FolderTest)
            {
                tooltips.Append(Environment.NewLine + Environment.NewLine + test.Properties.TestName);
                foreach (var folderTest in ((FolderTest)test).TestList)
                {
                    tooltips.Append(Environment.NewLine + " -- " + folderTest.Properties.TestName);
                }
            }

            // This check is independent of the folder one, so a node that matches both types gets
            // both sections. AppendLine leaves a trailing newline after the last flag.
            if (test is RootTest)
            {
                tooltips.AppendLine(Environment.NewLine + "REGISTRATION INFORMATION");
                tooltips.AppendLine("   Tree Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.TreeChanged.ToString());
                tooltips.AppendLine("   Parameter Attribute Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.ParameterAttributeChanged.ToString());
                tooltips.AppendLine("   Tree Node Deleted: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.TreeNodeDeleted.ToString());
                tooltips.AppendLine("   Tree Selection Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.TreeSelectionChanged.ToString());
                tooltips.AppendLine("   Registry Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.RegistryChanged.ToString());
                tooltips.AppendLine("   Tree Syncronized: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.Synchronized.ToString());
                tooltips.AppendLine("   Plugin Data Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.PluginDataChanged.ToString());
                tooltips.AppendLine("   Linked Tree Data Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.LinkedTreeChanged.ToString());
                tooltips.AppendLine("   Loop Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.LoopChanged.ToString());
                tooltips.AppendLine("   Loop Selection Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.LoopSelectionChanged.ToString());
                tooltips.AppendLine("   Loop Row Deleted: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.LoopRowDeleted.ToString());
                tooltips.AppendLine("   Loop Value Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.LoopValueChanged.ToString());
                tooltips.AppendLine("   Tree Config Changed: " + Owner.Root.Scheduler.GlobalStatus.RegistrationStatus.TreeConfigChanged.ToString());
            }

            return tooltips.ToString();
        }

        #endregion

        #region INotifyPropertyChanged members

        /// <summary>
        /// On property changed event handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaiseOnPropertyChangedEvent(string propertyName)
        {
            // Without this check, raising with no subscribers would throw. The names passed in
            // must match the property names exactly, or WPF bindings will not refresh.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
