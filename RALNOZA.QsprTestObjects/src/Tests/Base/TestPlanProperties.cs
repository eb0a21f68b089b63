using System.ComponentModel;
using System.Reflection;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    
    /// <summary>
    /// Test plan properties
    /// </summary>
    public class TestPlanProperties : RootTestProperties
    {

        /// <summary>
        /// To be used for deserializer
        /// </summary>
        public TestPlanProperties(): base()
        { 
        }


        /// <summary>
        /// Creates test plan properties from root test properties
        /// </summary>
        /// <param name="source">The root test properties to copy</param>
        public TestPlanProperties(RootTestProperties source)
        {
            // Copy the root test properties
            FieldInfo[] members = typeof(RootTestProperties).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // The name is taken first because the field copy below does not include this class's
            // own fields.
            TestPlanName = source.TestName;

            // Copies every instance field declared on RootTestProperties, private ones included,
            // bypassing setters and their dialogs and side effects; fields of base classes are not
            // copied.
            foreach (FieldInfo member in members)
            {
                member.SetValue(this, member.GetValue(source));
            }

        }


		/// <summary>
		/// Is this node dirty				
		///	This is set to true by UI forms to indicate 		
		///	that this node has been modified.
		/// </summary>
		[ReadOnly(true)]
		public bool Dirty { set; get; }


		/// <summary>
		/// Set the tick box on the test plan.
		/// </summary>
		/// <param name="isDirty">bool value</param>
		public void SetDirty(bool isDirty = true)
		{
			// The flag is stored here and also mirrored to the owner's UI properties when they
			// exist.
			Dirty = isDirty;
			if (Owner != null && Owner.TestUserInterfaceProperties != null)
			{
				Owner.TestUserInterfaceProperties.IsDirty = isDirty;
			}
			if (isDirty)
			{
				// Any change marks the plan as Draft; clearing the dirty flag leaves Status as it
				// is.
				Status = "Draft";	// any change resets the status to draft
			}
		}
		
		/// <summary>
		/// Test name
		/// </summary>
		public override string TestName
		{
			get { return TestPlanName; }
			// The name always comes from TestPlanName, so assignments are ignored.
			set { /* Do nothing. The Test Name is read from TestPlanName */ }
		}
        
		/// <summary>
        /// Set As Test Plan
        /// </summary>
        public void SetAsTestPlan()
        {
            // Writes the field directly, so no TreeTypeChanged event is raised and handlers cannot
            // cancel it.
            treeType = TreeTypes.TestPlan;
        }


        /// <summary>
        /// Get/Set Test Plan Name
        /// </summary>
        [Category("Test Plan")]
		[Description("")]
		[ReadOnly(true)]
        public string TestPlanName { get; set; }
        
		/// <summary>
		///	Database id of the Test Plan Version
		/// </summary>
		[Category("Test Plan")]
		[Browsable(false)]
		[Description("The Database ID for this test plan.")]
		[ReadOnly(true)]
		public long TestPlanVersionID { get; set; }

		/// <summary>
		///	Database id of the Test Plan Master entry 
		/// </summary>
		[Browsable(false)]
		[Category("Test Plan")]
		[Description("The Database ID for this test plan.")]
		[ReadOnly(true)]
		public long TestPlanMasterID { get; set; }

		/// <summary>
		///	Display id of the Test Plan Version
		/// </summary>
		[Category("Test Plan")]
		[Description("The Display ID for this test plan.")]
		[ReadOnly(true)]
		public long ID { get; set; }


        /// <summary>
        /// Current status of the test plan.
        /// </summary>
        [Category("Test Plan")]
        [ReadOnly(true)]
        [Description("The status of the test plan.")]
        public string Status { get; set; }


        /// <summary>
        /// Version of the test plan
        /// </summary>
        [ReadOnly(true)]
        [Category("Test Plan")]
        [Description("The version of the test plan.")]
        public uint Version { get; set; }


		/// <summary>
		/// Flag to indicate whether or not to enforce bio test dlls 
		/// </summary>
		[ReadOnly(true)]
		[Description("The DLL version loaded must be equal or greater than the DLL version the test was created with.")]
		[Category("Settings")]
		public override bool EnforceTestDllVersions { get { return true; } }


		/// <summary>
		/// Startup retry count
		/// </summary>
		[ReadOnly(true)]
		[Description("The retry count for Test Plan Startup.")]
		[Category("Test Plan")]
		public int StartupRetryCount { get; set; }

		/// <summary>
		/// Flag to indicate whether or not to log all input parameters for a test
		/// </summary>
		[ReadOnly(true)]
		[Description("Log All Input Parameters If True.")]
		[Category("Test Plan")]
		public bool LogAllInputParam { get; set; }
	}

}
