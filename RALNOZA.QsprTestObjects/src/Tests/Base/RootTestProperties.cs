using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Security.Principal;
using System.Windows.Forms;
using System.Xml.Serialization;

using RALNOZA.QsprShared;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprTestObjects.Metadata;
using RALNOZA.QsprTestObjects.TestConditions;
using RALNOZA.QTMSecurity;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
	/// <summary>
	///	Root test properties
	/// </summary>
	[XmlInclude(typeof(TestPlanProperties))]
	public class RootTestProperties : FolderTestProperties
	{
		/// <summary>
		/// Constant root property
		/// </summary>
		public const string ROOT_PROPERTY = "RootProperty";

		/// <summary>
		/// TreeTypeChangedEvent definition
		/// </summary>
		public delegate void TreeTypeChangedEvent(
			object sender,
			TreeTypeChangedEventArgs e);


		/// <summary>
		/// Arguments of the tree type changed event
		/// </summary>
		public class TreeTypeChangedEventArgs : EventArgs
		{
			/// <summary>
			/// New tree type
			/// </summary>
			public TreeTypes NewTreeType;

			/// <summary>
			/// Previous tree type
			/// </summary>
			public TreeTypes OldTreeType;

			/// <summary>
			/// When set to true, the change is reverted
			/// </summary>
			public bool Cancel;
		}

		
		#region Members

	    /// <summary>
		/// Type of tester tree
		/// </summary>
	    protected TreeTypes treeType;


		/// <summary>
		/// When set to true, In GoNoGo tree type, 
		/// registration will be required when there 
		/// is change in plugins configurations.
		/// </summary>
		private bool forceRegistrationOnPlugInChange;


		/// <summary>
		/// When set to true, registration will be required when any link is changed.
		/// </summary>
		private bool forceRegistrationOnLinkedTreeChange = true;
		
		
		/// <summary>
		/// When set to true, link trees must be registered trees.
		/// </summary>
		private bool registeredLinkedTreeOnly = true;


		/// <summary>
		/// When set to true, if a link has changed, 
		/// linked tree will be updated automatically.
		/// </summary>
		private bool autoUpdateLinkedTree;

		/// <summary>
		/// TreeTypeChanged
		/// </summary>
		private TreeTypeChangedEvent treeTypeChanged;

		private string _dynamicLimitsFileExcel;
		private bool refreshConfig;
		private bool stopOnFirstTestFailure;
		private bool pauseOnTestFailure;
		private string configFileName = "";
		private string comment = "";
		private string createdBy = "";
		private string treeFileName = "";
		private string server = "";
		private string database = "";
		private bool enableDatabase = true;
		private long siteTreeID = -1;
		private string treeStringID = "-1";
		private string registeredMachine = "";
		private string testErrorCodeOnAbort = "";
		private bool alwaysPerformMustRunTests = true;


		#endregion


		/// <summary>
		/// Tree type changed event  
		/// </summary>
		public event TreeTypeChangedEvent OnTreeTypeChanged
		{
			// Lock-free add: retries until no other thread has replaced the delegate between the
			// read and the swap, so concurrent subscriptions are not lost.
			add
			{
				TreeTypeChangedEvent tempArDelegate;
				TreeTypeChangedEvent tempArEventDelegate;
				do
				{
					// Snapshot the current list; CompareExchange below installs the combined list
					// only if the field still holds this snapshot.
					tempArDelegate = treeTypeChanged;
					tempArEventDelegate = 
						(TreeTypeChangedEvent) 
							System.Delegate.Combine(
							tempArDelegate, 
							value);
				}
				while(tempArDelegate !=
					System.Threading.Interlocked.CompareExchange(
					ref treeTypeChanged, 
					tempArEventDelegate, 
					tempArDelegate));
			}

			// Same compare-and-swap loop as add, so a concurrent add or remove is never
			// overwritten by a stale copy.
			remove
			{
				TreeTypeChangedEvent tempArDelegate;
				TreeTypeChangedEvent tempArEventDelegate;
				do
				{
					tempArDelegate = treeTypeChanged;
					tempArEventDelegate = 
						(TreeTypeChangedEvent) 
						System.Delegate.Remove(
						tempArDelegate, 
						value);
				}
				while(tempArDelegate !=
					System.Threading.Interlocked.CompareExchange(
					ref treeTypeChanged, 
					tempArEventDelegate, 
					tempArDelegate));
			}
		}


		#region Constructor


		/// <summary>
		/// Constructor 
		/// </summary>
		public RootTestProperties()
		{
			if(EditQGroups == null)
			{
				EditQGroups = new QGroupsCollection();
			}
		}


		/// <summary>
		/// Copy constructor
		/// </summary>
		/// <param name="original">The properties to copy</param>
		public RootTestProperties(RootTestProperties original)
		{
			// Just copy the properties
			foreach(var propertyInfo in this.GetType().GetProperties())
			{
				// Looks up the property by name on the runtime type of the source, so a source of
				// a derived type still matches; properties it lacks are skipped.
				var originalProperty = original.GetType().GetProperty(propertyInfo.Name);

				if(originalProperty != null)
				{
					// Only the source property's CanWrite is checked; a get-only property on this
					// type would make SetValue throw.
					if(originalProperty.CanWrite)
					{
						var propValue = propertyInfo.GetValue(original, null);

						// Assigning through the setters runs their side effects, such as dialogs,
						// global variable updates and the enableDatabase changes.
						propertyInfo.SetValue(this, propValue, null);
					}
				}
			}
		}


		#endregion


		#region Registration Properties


		/// <summary>
		///	Name of the datasource server  
		/// </summary>
		[Category("Registration")]
		[Description("Specifies the location of the tree registration server.")]
		[ReadOnly(true)]
		public string Server
		{
			get
			{
				return server;	
			}

			set
			{
				server = value;
			}
		}


		/// <summary>
		///	Name of the database in which tree is registered  
		/// </summary>
		[Category("Registration")]
		[Description("Specifies the database where tree is registered.")]
		[ReadOnly(true)]
		public string Database
		{ 
			get
			{
				return database;
			}

			set
			{
				database = value;
			}
		}
        /// <summary>
		/// Node EnableDatabase
		/// </summary>
		[Category("Registration")]
		[Description("This warns the user for non registered tree.")]
        public bool EnableDatabase
        {
            get
            {
                return enableDatabase;
            }
            set
            {
                // Turning the database off also clears both linked-tree registration rules, since
                // they depend on registration; turning it on again leaves them as they are.
                if(!value)
                {
                    this.ForceRegistrationOnLinkedTreeChange=false;
                    this.RegisteredLinkedTreeOnly=false;
                }
                enableDatabase = value;
            }
        }

        /// <summary>
        /// ForceRegistrationOnPlugInChange 
        /// </summary>
        [Category("Registration")]
        [Description("When set to true, In GoNoGo tree type, registration will be required when there is change in plugins configurations.")]
        [DefaultValue(false)] 
        public bool ForceRegistrationOnPlugInChange
        {
            get
            {
                return this.forceRegistrationOnPlugInChange;
            }

            set
            {
                this.forceRegistrationOnPlugInChange = value;
            }
        }


		/// <summary>
		///		Whether to force registration of this tree  		
		///		if an entry in global linked tree has changed.
		/// </summary>
		[Category("Linked Tree")]
		[Description("When set to true, registration will be required when any link is changed.")]
		[DefaultValue(true)] 
		public bool ForceRegistrationOnLinkedTreeChange
		{
			get
			{
				return forceRegistrationOnLinkedTreeChange;
			}

			set
			{
				forceRegistrationOnLinkedTreeChange = value;
			}
		}


		/// <summary>
		///		Whether linked trees must be registered trees.
		/// </summary>
		[Category("Linked Tree")]
		[Description("When set to true, link trees must be registered trees.")]
		[DefaultValue(true)] 
		public bool RegisteredLinkedTreeOnly
		{
			get
			{
				return registeredLinkedTreeOnly;
			}

			set
			{
				registeredLinkedTreeOnly = value;
			}
		}

		/// <summary>
		///		Whether update the global linked tree automatically		
		///		if an entry in global linked tree has changed.	
		/// </summary>
		[Category("Linked Tree")]
		[Description("When set to true, if a link has changed, linked tree will be updated automatically.")]
		[DefaultValue(false)]
		public bool AutoUpdateLinkedTree
		{
			get
			{
				return autoUpdateLinkedTree;
			}
			set
			{
				autoUpdateLinkedTree=value;
			}
		}


		#endregion


		#region Miscellaneous Properties


		/// <summary>
		/// Tester config file 
		/// </summary>
		[Description("Specifies the location of the Tester Configuration file.")]
		[DefaultValue("")]
		[Category("Tester")]
		[Editor(typeof(OpenFileUITypeEditor), typeof(UITypeEditor))]
		public string ConfigFileName
		{
			get
			{
				return configFileName;
			}
			set
			{
				configFileName = value;
				// Need to set the global variable here
				if (Owner != null)
				{
					// The cast assumes Owner is a RootTest; any other owner gives null and the
					// next line throws.
					RootTest rt = Owner as RootTest;
					// Publishes the tester config path as the TesterConfigFile global variable so
					// running tests can read it.
					rt.Scheduler.Env.GlobalVariable.SetGlobalVariable("TesterConfigFile", value);
				}
			}
		}


        /// <summary>
        /// Dynamic Limits file 
        /// </summary>
        [Description("Specifies the location of the Dynamic Limits Excel file.")]
        [DefaultValue("")]
        [Category("Tester")]
        [Editor(typeof(OpenFileUITypeEditor), typeof(UITypeEditor))]
        public string DynamicLimitsFileExcel
        {
            get
            {
                return _dynamicLimitsFileExcel;
            }
            set
            {
                _dynamicLimitsFileExcel = value;
                // Changing the Excel file clears the XML path, so a stale XML file is not used
                // with the new limits.
                this.DynamicLimitsFileXML = String.Empty;
            }
        }

        /// <summary>
		/// Dynamic Limits XML file 
		/// </summary>
		[Browsable(false)]
        [Description("Specifies the location of the Dynamic Limits XML file.")]
        [DefaultValue("")]
        [Category("Tester")]
        [Editor(typeof(OpenFileUITypeEditor), typeof(UITypeEditor))]
        public string DynamicLimitsFileXML
        {
            get;
            set;
        }

		/// <summary>
		/// Config refreshable 
		/// </summary>
		[Description("Specifies whether to reload the Tester Configuration file each time the GoNoGo runs.")]
		[Category("Tester")]
        [DefaultValue(false)] 
		public bool RefreshConfig
		{
			get
			{
				return refreshConfig;
			}

			set
			{
				refreshConfig = value;
			}
		}
        
		/// <summary>
		/// Qgroups
		/// </summary>
		[Description("Only members of the selected QGroups can edit the tree.")]
		[DefaultValue("")]
		[Category("Security")]
		public QGroupsCollection EditQGroups{set;get;}



		#endregion


		#region Persistable Properties


		/// <summary>
		/// Machine name where the test tree got registered.
		/// </summary>
        [Category("Registration")]
        [Description("Machine name where the test tree got registered.")]
        [ReadOnly(true)] 
		public string RegisteredMachine
		{
			get
			{
				return registeredMachine;
			}
			set
			{
				registeredMachine = value;
			}
		}


		/// <summary>
		/// Site tree id which is used to compare logged values and the tree.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(-1)] 
		public long SiteTreeID
		{
			get
			{
				return siteTreeID;
			}
			set
			{
				siteTreeID = value;
			}
		}


		/// <summary>
		/// Key for the Site tree and logged values.
		/// </summary>
		[Browsable(false)]
		public string SiteKey
		{
			get
			{
				// Fallback key when the Windows identity cannot be read.
				string siteKey = "domain\\QTM";
				try
				{
					string currentUser = WindowsIdentity.GetCurrent().Name; 
					string domain = currentUser.Split(
						new Char[]{'\\'})[0];
					siteKey = domain + "\\QTM";
				}
				catch
				{
				}
				return siteKey;
			}
			// The key is always derived from the current user, so assigned values are dropped.
			set
			{
			}
		}


		/// <summary>
		/// If true, the test is a tool test not executed directly by the tester.
		/// </summary>
		[Browsable(false)]
		public override bool ToolTest
		{
			get
			{
				return false;
			}
		}

		
		/// <summary>
		///	Skip when linked 
		/// </summary>
		[Browsable(false)]
		public override bool SkipWhenLinked
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		///	Number of times to loop testing 
		/// </summary>
		[Browsable(false)]
		public override string LoopSetup
		{
			get
			{
				return "False";
			}
		}


		/// <summary>
		///	Whether to stop testing if any error 
		/// </summary>
		[Browsable(false)]
		public override StopOnErrorTypes StopOnError
		{
			get
			{
				return StopOnErrorTypes.None;
			}
		}


		/// <summary>
		///	Whether to abort tree if test has failed once 
		/// </summary>
		[Browsable(false)]
		public override bool TreeMustRun
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		///	Whether folder must run indepent of test fail or pass status 
		/// </summary>
		[Browsable(false)]
		public override bool FolderMustRun
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		///	Whether to disable looping 
		/// </summary>
		[Browsable(false)]
		public override bool DisableLooping
		{
			get
			{
				return false;
			}
		}


		/// <summary>
		///	Type of testing 
		/// </summary>
		[Category("Settings")]
		[Description("Type of testing")]
		public virtual TreeTypes TreeType
		{
			get
			{
				return treeType;
			}
			set
			{
				if (treeType != value)
				{
					// The field is updated before handlers run, so handlers reading TreeType
					// already see the new value.
					TreeTypeChangedEventArgs e = new TreeTypeChangedEventArgs();
					e.NewTreeType = value;
					e.OldTreeType = treeType;
					treeType = value;

					if (treeTypeChanged != null)
					{
						// Handlers can set Cancel to restore the old type after the change was
						// seen.
						treeTypeChanged(this, e);
					}

					if (e.Cancel)
					{
						// The revert is assigned to the field directly, so no second change event
						// is raised.
						treeType = e.OldTreeType;
					}
				}

			}
		}


		/// <summary>
		///	Stop testing after the first failing test 
		/// </summary>
        [Description("In GoNoGo mode, if any test fails, the testing is stopped.")]
		[Category("Settings")]
        [DefaultValue(false)] 
		public bool StopOnFirstTestFailure
		{
			get
			{
				return stopOnFirstTestFailure;
			}

			set
			{
				// Stop and pause on failure are mutually exclusive; enabling one asks to clear the
				// other.
				if(value)
				{
					if(pauseOnTestFailure)
					{
						DialogResult result;

						// Warn user about conflict 
						result =AppMessageDialog.Show("The root folder cannot have " +
							"StopOnFirstTestFailure and " +
							"PauseOnTestFailure set at the same time.\nPauseOnTestFailure "+
							"will be set to false.", 
							"QSPR - Message Center",
							MessageBoxButtons.OKCancel,
							MessageBoxIcon.Asterisk,
							DialogResult.OK,
							MessageDialogType.DoNotShowAgain);
						if (result == DialogResult.OK)
						{
							pauseOnTestFailure = false;
						}
						else
						{
							// Cancel leaves both flags unchanged and skips the scheduler update.
							return;
						}
					}
				}

				stopOnFirstTestFailure = value;

				// Need to set the global variable here
				if (Owner != null)
				{
					RootTest rt = Owner as RootTest;
					// Mirrors the flag into the scheduler's global status, which the run reads.
					rt.Scheduler.GlobalStatus.StopOnFirstTestFailure = stopOnFirstTestFailure;
				}
			}
		}


		/// <summary>
		///	Pause testing after the first failing test 
		/// </summary>
		[DefaultValue(false)] 
        [Category("Settings")]
        [Description("In GoNoGo mode, if any test fails, the tree is paused.")]
		public bool PauseOnTestFailure
		{
			get
			{
				return pauseOnTestFailure;
			}

			set
			{
				// Mirror of the StopOnFirstTestFailure rule: enabling pause asks to clear stop.
				if(value)
				{
					if(stopOnFirstTestFailure)
					{
						DialogResult result;

							// Warn user about conflict 
						result =AppMessageDialog.Show("The root folder cannot have " +
							"StopOnFirstTestFailure and " +
							"PauseOnTestFailure set at the same time.\nStopOnFirstTestFailure "+
							"will be set to false.", 
							"QSPR - Message Center",
							MessageBoxButtons.OKCancel,
							MessageBoxIcon.Asterisk,
							DialogResult.OK,
							MessageDialogType.DoNotShowAgain);
						if (result == DialogResult.OK)
						{
							stopOnFirstTestFailure = false;
						}
						else
						{
							// Cancel keeps stop on and pause off, with no scheduler update.
							return;
						}
					}
				}

				pauseOnTestFailure = value;

				// Need to set the global variable here
				if (Owner != null)
				{
					RootTest rt = Owner as RootTest;
					rt.Scheduler.GlobalStatus.PauseOnTestFailure = pauseOnTestFailure;
				}
			}
		}


		
		/// <summary>
		/// Test error code on abort
		/// </summary>
		[DefaultValue("")] 
		[Description("The test error code on abort string will be set when the test tree is aborted and no error code has already been set.")]
        [Category("Settings")]
		public string TestErrorCodeOnAbort
		{
			get
			{
				return testErrorCodeOnAbort;
			}
			set
			{
				testErrorCodeOnAbort = value;
			}
		}
			

		/// <summary>
		/// Always execute tests marked as TreeMustRun even if Tree is stopped or aborted
		/// </summary>
		[Description("Always execute tests that are marked as TreeMustRun even if a tree is aborted or stopped")]
		[DefaultValue(true)]
        [Category("Settings")]
		public bool AlwaysPerformMustRunTests
		{
			get
			{
				return alwaysPerformMustRunTests;
			}
			set
			{
				alwaysPerformMustRunTests = value;
			}
		}//end property AlwaysPerformMustRunTests


		/// <summary>
		/// To Run if the tree tiume out is limmited
		/// </summary>
		[DefaultValue(0)]
        [Category("Settings")]
        [Description("Specifies the length of time in seconds before the tree times out and is stopped.\nA zero value indicates that tree will not time out.")]
		public int TreeTimeOut
		{
			get
			{
				// The tree timeout is stored in the base test timeout; 0 means no timeout.
				return base.TestTimeOut;
			}
			set
			{
				base.TestTimeOut = value;
			}
		}


		/// <summary>
		/// Is setup folder
		/// </summary>
		[Browsable(false)]
		public override bool IsSetupFolder
		{
			get
			{
				return false; // not applicable for root folder
			}
			set
			{
				// don't do anything
			}
		}	

		/// <summary>
		/// Is Cleanup folder
		/// </summary>
		[Browsable(false)]
		public override bool IsCleanupFolder
		{
			get
			{
				return false; // not applicable for root folder
			}
			set
			{
				// don't do anything
			}
		}	


		/// <summary>
		/// Timeout for waiting for start log file
		/// </summary>
		[Browsable(false)]
		public override float WaitForLogTimeout
		{
			get
			{
				return 60.0F;
			}
			set
			{
			}
		}


		/// <summary>
		/// User who created this tree
		/// </summary>
		[Browsable(false)]
        [DefaultValue("")]
		public string CreatedBy
		{
			get
			{
				return createdBy;
			}
			set
			{
				createdBy = value;
			}
		}//end test CreatedBy



		/// <summary>
		/// Tree name
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		[DefaultValue("")] 
		public string TreeFileName
		{
			get
			{
				return treeFileName;
			}
			set
			{
				treeFileName = value;
				// Need to set the global variable here
				if (Owner != null)
				{
					RootTest rt = Owner as RootTest;
					rt.Scheduler.Env.GlobalVariable.SetGlobalVariable("TreeFileName", value);
				}
			}
		}//end property TreeFileName


		/// <summary>
		/// Gets the TreeID for the registered tree.		
		///	This property is Read-Only		
		/// </summary>
		[Category("Registration")]
		[Description("Specifies the TreeID for the registered tree.")]
		[ReadOnly(true)] 
		public long TreeID
		{
			get
			{
				return nodeRID;
			}
		}//end property TreeID


		/// <summary>
		/// Tree ID as a string 
		/// </summary>
		public string TreeStringID
		{
			get
			{
				// A tree with nodeRID -1 always reports "-1", whatever string was stored.
				if(nodeRID != -1)
				{
					return this.treeStringID.ToString();
				}
				else
					return "-1";
			}
			set
			{
				this.treeStringID = value;
				// Need to set the global variable here
				if (Owner != null)
				{
					RootTest rt = Owner as RootTest;
					rt.Scheduler.Env.GlobalVariable.SetGlobalVariable("TreeStringID", treeStringID);
				}

				// Any value other than "-1" re-enables the database by writing the field,
				// bypassing the EnableDatabase setter.
				if(!value.Equals("-1"))
				{
					this.enableDatabase = true;
				}
			}
		}


		/// <summary>
		/// Node type 
		/// </summary>
		[XmlAttribute("NodeType")]
		[Browsable(false)]
		public override string NodeType
		{
			get
			{
				return ROOT_PROPERTY;
			}
			set
			{
				base.NodeType = value;
			}
		}//end test NodeType


		/// <summary>
		/// PreCondition enabled flag
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public override string PreConditionEnabled
		{
			get
			{
				return base.PreConditionEnabled;
			}
			set
			{
				base.PreConditionEnabled = value;
			}
		}//end test PreConditionEnabled


		/// <summary>
		/// PreCondition, not applicable for root folder
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public override ConditionMgr PreCondition
		{
			get
			{
				return null;
			}
			set
			{
				// Don't do anything
			}
		}//end test PreCondition


		/// <summary>
		/// Metadata enabled flag
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public override string MetadataEnabled
		{
			get
			{
				return base.MetadataEnabled;
			}
			set
			{
				base.MetadataEnabled = value;
			}
		}//end test MetadataEnabled


		/// <summary>
		/// Metadata property, not applicable for root folder
		/// </summary>
		[XmlIgnore]
		[Browsable(false)]
		public override MetadataItems Metadata
		{
			get
			{
				return null;
			}
			set
			{
				// Don't do anything
			}
		}//end test Metadata


		/// <summary>
		/// 
		/// 	Overridden property to avoid the Serialization of this property.		
		///		The Time out for the test.
		/// </summary>
		[Browsable(false)]
		[XmlIgnore]
		public override int TestTimeOut
		{
			get 
			{ 
				// Routes through TreeTimeOut to base.TestTimeOut, so both names share one value;
				// the XmlIgnore keeps it from being written twice.
				return TreeTimeOut;
			}
			set 
			{ 
				TreeTimeOut = value;
			}
		}

		/// <summary>
		/// Flag to indicate if skipped results are to be logged
		/// <remarks>Only applicable to Test Plan Trees</remarks>
		/// </summary>
		[Browsable(false)]
		public bool LogSkippedResults
		{
			get
			{
				// Skipped results are logged only for test plan trees.
				return TreeType == TreeTypes.TestPlan;
			}
		}

		/// <summary>
		/// Flag to indicate whether or not to enforce bio test dlls 
		/// </summary>
		[Description("The DLL version loaded must be equal or greater than the DLL version the test was created with.")]
		[Category("Settings")]
		public virtual bool EnforceTestDllVersions { get; set; }


		#endregion

	} // class RootTestProperties
}
