/*
 * Models a folder node in a test tree: it holds an ordered list of child tests (folders or leaf
 * tests) and handles the searching, counting, queueing and running of that subtree. Children enter
 * through Add, which also sets their Parent; setting Root or TreeSaving pushes the value down the
 * whole subtree. A run starts in StartTest, which either hands the folder to the scheduler's loop
 * logic or calls RunTestsOnce. RunTestsOnce calls CheckToRunTest for each child, which asks the
 * child's CanTestRun, then wraps the child's own StartTest with PreRunSteps, a polling wait and
 * PostRunSteps. Run state is shared through Root.Scheduler.GlobalStatus, the runtime attributes of
 * folder and child, named global variables and messages sent through msgDelegate.
 */
using System;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using System.Xml;
using System.Timers;
using System.Drawing.Design;
using System.Runtime.Serialization;

using RALNOZA.QTMInterface;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprTestObjects.Tests.DotNet;
using RALNOZA.QsprTestObjects.Tests.TestCase;
using RALNOZA.QsprTestObjects.Tests.Hive;
using RALNOZA.QsprTestObjects.Tests.LabVIEW;
using RALNOZA.QsprTestObjects.Tests.Script;
using RALNOZA.QsprTestObjects.Parameters;
using RALNOZA.QsprTestObjects.Loops;
using RALNOZA.QsprTestObjects.Metadata;
using RALNOZA.GlobalVariableManager;
using RALNOZA.QTMSecurity;
using System.Collections.Generic;
using RALNOZA.QsprShared.GlobalData;
using RALNOZA.QsprTestObjects.TestConditions;
using System.Collections.ObjectModel;
namespace RALNOZA.QsprTestObjects.Tests.Base
{
    /// <summary>
    /// This is the always serializable FolderTest object, which is used by all projects
    /// </summary>
    [Serializable()]
    public class FolderTest : BaseTest, ISerializable
    {
        #region Constants

        /// <summary>
        /// Serves both as the RealName of folders built by the named constructor and as the fixed
        /// NodeType value written to XML.
        /// </summary>
        public const string FOLDER = "Folder";

        /// <summary>
        /// Used by the XML serializer, Clone and CheckForLoops; the object keeps the
        /// field-initialized FolderTestProperties, so TestName, RealName and StopOnError are left
        /// at their defaults.
        /// </summary>
        public FolderTest()
        { }

        /// <summary>
        /// Swaps in a fresh properties object so the folder starts with RealName FOLDER, its
        /// display TestName and no stop-on-error behaviour.
        /// </summary>
        public FolderTest(string name) : base(name)
        {
            folderProperties = new FolderTestProperties();
            folderProperties.RealName = FolderTest.FOLDER;
            folderProperties.TestName = name;
            folderProperties.StopOnError = StopOnErrorTypes.None;
        }
        #endregion
        #region Private Members
        /// <summary>
        /// Created in StartTest only when a timeout with an Abort or AbortAndContinue action is
        /// set; it fires once and is disabled, detached and cleared after the children finish.
        /// </summary>
        private System.Timers.Timer abortTimer = null;
        /// <summary>
        /// Raised by the timer in AbortAndContinue mode or through AbortFolder; CanTestRun, the
        /// pause loop and the wait loops read it, and StartTest resets it to false after the run.
        /// </summary>
        private bool abortFolder = false;
        private bool treeSaving;
        /// <summary>
        /// Runtime-only flag, kept out of the XML so a saved tree never loads in an aborted state.
        /// </summary>
        [XmlIgnore]
        public bool AbortFolder
        {
            get { return abortFolder; }
            set { this.abortFolder = value; }
        }
        /// <summary>
        /// This method is used to set tests which are readonly( for eg. linked) to having read only properties enabled. 
        /// </summary>
        /// <param name="isReadOnly"></param>
        public void SetReadOnly(bool isReadOnly)
        {
            // Holds the value handed down to children, which can differ from this folder's own
            // flag. Example: an active link root called with false stays editable itself but
            // passes true, so everything under it becomes read-only.
            var isLinkRootReadOnly = isReadOnly;
            // Active link root: the folder follows the caller but its whole subtree is locked.
            if (folderProperties.LinkRoot && Properties.IsLinkActive == true)
            {
                this.TestUserInterfaceProperties.IsReadOnly = isReadOnly;
                isLinkRootReadOnly = true;
            }
            else if (Properties.IsLinkActive == true && Properties.LinkNode == true && folderProperties.LinkRoot == false)
            {
                this.TestUserInterfaceProperties.IsReadOnly = true;
                isLinkRootReadOnly = true; 
            }
            else
            {
                this.TestUserInterfaceProperties.IsReadOnly = isReadOnly;
            }

            // Folders with children recurse so their own link state can tighten the value again;
            // leaves and empty folders just take the computed flag.
            foreach (BaseTest test in this.TestList)
            {
                // An empty folder is handled like a leaf, so its own link-root rules are not
                // applied.
                if (test is FolderTest && (test as FolderTest).TestList.Count > 0)
                {
                    (test as FolderTest).SetReadOnly(isLinkRootReadOnly);
                }
                else
                {
                    test.TestUserInterfaceProperties.IsReadOnly = isLinkRootReadOnly;
                }
            }
        }

        [XmlIgnore]
        public override bool TreeSaving
        {
            get { return treeSaving; }
            set
            {
                // The change guard keeps a repeated set of the same value from walking the whole
                // subtree again.
                if (treeSaving != value)
                {
                    treeSaving = value;
                    foreach (BaseTest test in this.TestList)
                        test.TreeSaving = treeSaving;
                }
            }
        }

        [XmlIgnore]
        public override RootTest Root
        {
            get { return root; }
            set
            {
                // The equality guard stops the walk when the root is unchanged. The root is stored
                // before the conditions are updated, because they read it back through this.Root.
                if (root != value)
                {
                    // update conditions attached
                    root = value;
                    // Scenario conditions are updated only when the scenario set has entries and a
                    // condition object; pre- and post-conditions only need a non-null condition
                    // list.
                    if ((FolderProperties.Scenarios != null) && (FolderProperties.Scenarios.Count > 0) && (FolderProperties.Scenarios.Condition != null))
                    {
                        foreach (BaseCondition cnd in FolderProperties.Scenarios.Condition.Conditions)
                        {
                            cnd.root = this.Root;
                        }
                    }

                    if ((FolderProperties.PreCondition != null) && (FolderProperties.PreCondition.Conditions != null))
                    {
                        foreach (BaseCondition cnd in FolderProperties.PreCondition.Conditions)
                        {
                            cnd.root = this.Root;
                        }
                    }

                    if ((FolderProperties.PostCondition != null) && (FolderProperties.PostCondition.Conditions != null))
                    {
                        foreach (BaseCondition cnd in FolderProperties.PostCondition.Conditions)
                        {
                            cnd.root = this.Root;
                        }
                    }
                    // Each child's Root setter repeats this walk for its own subtree, so one
                    // assignment reaches every node.
                    foreach (BaseTest test in TestList)
                    {
                        test.Root = root;
                    }
                }
            }
        }
        #endregion
        #region Public Members

        public override bool IsValidTestCase()
        {
            // Rules traced: 0 or 1 child is valid; exactly 2 children is invalid; 3 or more is
            // valid only when the first child is a setup step and the last a teardown step.
            // Example: [Setup, A, Teardown] is valid, [Setup, Teardown] is not.
            bool isValid = false;

            if (this.TestList.Count == 2)
                return false;

            if (this.TestList.Count > 1)
            {
                if (TestList[0].Properties.IsSetupTestStep && TestList[this.TestList.Count - 1].Properties.IsTearDownTestStep)
                    isValid = true;
            }
            else
                isValid = true;

            return isValid;
        }
        
        #endregion

        #region Public Member Properties

        /// <summary>
        /// Direct child list; ObservableCollection raises change notifications on every add,
        /// insert, remove and clear done through it.
        /// </summary>
        private ObservableCollection<BaseTest> testCollection = new ObservableCollection<BaseTest>();
        /// <summary>
        /// Backing store for both FolderProperties and the Properties override, so the two always
        /// return the same object.
        /// </summary>
        private FolderTestProperties folderProperties = new FolderTestProperties();

        #endregion

        #region Serializable Public Member Properties

        [XmlAttribute("NodeType"), Browsable(false)]
        public override string NodeType
        {
            // The getter returns FOLDER whatever the setter received, so a NodeType read from XML
            // has no effect on later reads.
            get { return FolderTest.FOLDER; }
            set { base.NodeType = value; }
        }

	    public virtual FolderTestProperties FolderProperties
		{
			// Typed access without the Owner assignment that the Properties getter performs.
			get { return folderProperties; }
			set { folderProperties = value; }
		}
        
        /// <summary>
        /// The test list includes tests as elements of the list we need to add any new test implementation types(ie basetest types) here..
        /// </summary>
		[XmlElement(Type = typeof(FolderTest))]
		[XmlElement(Type = typeof(ScriptTest))]
		[XmlElement(Type = typeof(TestCaseTest))]
		[XmlElement(Type = typeof(DotNetTest))]
        [XmlElement(Type = typeof(DotNetTestEx))]
		[XmlElement(Type = typeof(LabVIEWTest))]
		[XmlElement(Type = typeof(HiveTest))]
		[XmlElement(Type = typeof(BaseTest))]
		public ObservableCollection<BaseTest> TestList
		{
		    // The XmlElement attributes above map each child element to a concrete type;
		    // XmlSerializer can only read and write child types listed there.
		    get { return testCollection; }
		    set { testCollection = value; }
		}

        [XmlIgnore, Browsable(false)]
        public List<BaseTest> SelectedTests
        {
            get
            {
                // Builds a pre-order list: this folder if selected, then each child in order.
                // Subfolders are searched even when they are not selected themselves, so a
                // selected leaf deep inside an unselected folder is still returned.
                List<BaseTest> tests = new List<BaseTest>();

                if (Properties.IsSelected)
                    tests.Add(this);

                foreach (BaseTest test in TestList)
                {
                    if (test is FolderTest)
                        tests.AddRange(((FolderTest)test).SelectedTests);
                    else if (test.Properties.IsSelected)
                        tests.Add(test);
                }

                return tests;
            }
        }

        #endregion

        #region Copy
        /// <summary>
        /// To develop deep Copy of the FolderTest object.
        /// </summary>
        /// <returns></returns>
        public FolderTest Copy(FolderTest folder)
        {
            // Each child is cloned and added through folder.Add, so the clones get the target
            // folder as Parent. base.Copy then copies the base fields; the method returns this,
            // not the target.
            for (int i = 0; i < testCollection.Count; ++i)
            {
                BaseTest test = testCollection[i];
                folder.Add(test.Clone());
            }
            base.Copy(folder);
            return this;
        }

         /// <summary>
         /// This method actually copies over the collection as a TestCase.
         /// </summary>
         /// <returns> TestCaseTest</returns>
        public TestCaseTest AsTestCaseTest()
        {
            // Only the children are copied into the new test case, as clones; the folder's own
            // properties, name and index are not carried over.
            TestCaseTest testCase = new TestCaseTest();

            // Root is set before the children are added, so the test case has a root while its
            // children are attached.
            testCase.Root = this.Root;

            for (int i = 0; i < testCollection.Count; ++i)
            {
                BaseTest test = testCollection[i];
                testCase.Add(test.Clone());
            }

            return testCase;
        }
        #endregion

        #region Public Member Functions

		public BaseTest FindTest(string testIndex)
		{
			try
			{
				// Pre-order depth-first search: this folder first, then each child is compared
				// before its own subtree is searched, and the first match wins. An exception is
				// traced and the search ends with null.
				if (this.Index == testIndex)
					return this;

				foreach (BaseTest test in TestList)
				{
					if (test.Index == testIndex)
						return test;

					if (test is FolderTest)
					{
						FolderTest folderTest = (FolderTest) test;
						BaseTest matchTest = folderTest.FindTest(testIndex);
						if (matchTest != null)
							return matchTest;
					}
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "FindTest " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
			return null;
		}

		public BaseTest FindTestWithOrigIndex(string originalIndex)
		{
			try
			{
				// Same walk as FindTest but keyed on OriginalIndex.
				if (OriginalIndex == originalIndex)
					return this;

				foreach (BaseTest test in TestList)
				{
					if (test.OriginalIndex == originalIndex)
						return test;

					if (test is FolderTest)
					{
						FolderTest folderTest = (FolderTest)test;
						BaseTest matchTest = folderTest.FindTestWithOrigIndex(originalIndex);
						if (matchTest != null)
							return matchTest;
					}
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "FindTestWithOrigIndex " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
			return null;
		}

		public BaseTest FindTestWithParameter(string paramName)
		{
			try
			{
				// Unlike FindTest, this folder's own parameters are not checked; a folder child is
				// tested on its own parameters before its subtree is searched.
				foreach (BaseTest test in TestList)
				{
					if (test.Properties.Parameters.FindParam(paramName)!=null)
						return test;

					if (test is FolderTest)
					{
						FolderTest folderTest = (FolderTest) test;
						BaseTest matchTest = folderTest.FindTestWithParameter(paramName);
						if (matchTest != null)
							return matchTest;
					}
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "FindTest " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
			return null;
		}

		public List<BaseTest> FindAllTestWithParameter(string paramName)
		{
			// Collects every match in pre-order; a matching folder is added and its matching
			// descendants follow it. An exception ends the walk but keeps the matches found so
			// far.
			List<BaseTest> testList=new List<BaseTest>();
			try
			{
				foreach (BaseTest test in TestList)
				{
					if (test.Properties.Parameters.FindParam(paramName)!=null)
						testList.Add(test);

					if (test is FolderTest)
					{
						FolderTest folderTest = (FolderTest) test;
						List<BaseTest> matchList = folderTest.FindAllTestWithParameter(paramName);
						if (matchList.Count>0)
							testList.AddRange(matchList);
					}
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "FindTest " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
			return testList;
		}


		public BaseTest FindTestFromRealName(string strTest, bool isPartialName)
		{
			try
			{
				foreach (BaseTest test in TestList)
				{
					// Comparison is case-insensitive through ToUpper. In partial mode any
					// substring counts, so "dot" matches a RealName "DotNet". This folder itself
					// is not checked.
					if (!isPartialName)
					{
						if (test.Properties.RealName.ToUpper() == strTest.ToUpper())
							return test;
					}
					else
					{
						if (test.Properties.RealName.ToUpper().IndexOf(strTest.ToUpper()) != -1)
							return test;
					}

					if (test is FolderTest)
					{
						FolderTest folderTest = (FolderTest)test;
						BaseTest matchTest = folderTest.FindTestFromRealName(strTest, isPartialName);
						if (matchTest != null)
							return matchTest;
					}
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "FindTest " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
			return null;
		}

		public BaseTest FindTestFromTestName(string strTest, bool isPartialName)
		{            
            // A null starting index means matching begins at the first child.
            return FindTestFromTestName(strTest, isPartialName, null);
		}

        public BaseTest FindTestFromTestName(string strTest, bool isPartialName, string startingNodeIndex)
        {            
            return FindTestByTestName(strTest, isPartialName, ref startingNodeIndex);
        }

        private bool TestNameContainsPath(string testName)
        {
            // A '|' in the search text means it carries parent folder names as well as the test
            // name.
            if (testName.Contains("|"))
                return true;
            else
                return false;
        }
        /// <summary>
        /// startingNodeIndex is shared by ref across every recursion level. Matching stays off
        /// until the node with that index is visited in pre-order; the variable is then set to
        /// null, and each caller seeing null turns matching back on. The starting node itself is
        /// never a match, because its check runs before the index test, but its descendants can be.
        /// </summary>
        private BaseTest FindTestByTestName(string strTest, bool isPartialName, ref string startingNodeIndex)
        {
            // Without a starting index every node is a candidate from the start.
            bool foundStartingNode = true;

            if (startingNodeIndex != null)
                foundStartingNode = false;

            try
            {
                foreach (BaseTest test in TestList)
                {
                    if (foundStartingNode == true)
                    {
                        if (!isPartialName)
                        {
                            // Exact mode with a path: the text must be the tail of the test's
                            // index-free unique path, case-insensitive. Being a suffix,
                            // "Sub|Step1" also matches a path ending in "MySub|Step1".
                            if (TestNameContainsPath(strTest))
                            {
                                if (test.UniqueTestPathWithoutIndex.ToUpper().EndsWith(strTest.ToUpper()))
                                    return test;
                            }
                            else
                            {
                                // Exact mode without a path: plain case-insensitive equality on
                                // TestName.
                                if (test.Properties.TestName.ToUpper() == strTest.ToUpper())
                                    return test;
                            }
                        }
                        else
                        {
                            if (TestNameContainsPath(strTest))
                            {
                                // A text ending in '|' names no test, so no node can match in this
                                // branch.
                                if (!strTest.EndsWith("|"))
                                {
                                    // Splits at the last '|'. Example: "Top|Sub|Step" gives
                                    // parentDir "Top|Sub" and testName "Step"; the parent's path
                                    // must end with parentDir and the test's name must contain
                                    // "Step".
                                    string parentDir = strTest.Substring(0, strTest.LastIndexOf('|'));
                                    string testName = strTest.Substring(strTest.LastIndexOf('|')+1);

                                    if (test.Parent.UniqueTestPathWithoutIndex.ToUpper().EndsWith(parentDir.ToUpper()) && test.Properties.TestName.ToUpper().Contains(testName.ToUpper()))
                                        return test;
                                }
                            }
                            else
                            {
                                if (test.Properties.TestName.ToUpper().IndexOf(strTest.ToUpper()) != -1)
                                    return test;
                            }
                        }
                    }

                    // Checked after the candidate test, which is what keeps the starting node out
                    // of the results.
                    if (test.Index == startingNodeIndex)
                    {
                        foundStartingNode = true;
                        startingNodeIndex = null;
                    }

                    if (test is FolderTest)
                    {
                        FolderTest folderTest = (FolderTest)test;
                        BaseTest matchTest = folderTest.FindTestByTestName(strTest, isPartialName, ref startingNodeIndex);
                        // The recursive call may have found and cleared the starting index deeper
                        // down, so this level resumes matching for its later siblings.
                        if (startingNodeIndex == null)
                            foundStartingNode = true;

                        if (matchTest != null)
                            return matchTest;
                    }
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "FindTest " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
            return null;
        }


        public BaseTest FindTestFromFullPath(string strTest, bool isPartialName)
		{
			try
			{
				foreach (BaseTest test in TestList)
				{
					// Drops the last '.' segment of TestPath before comparing. Example:
					// "Top.Step.3" becomes "Top.Step". Replace removes every occurrence of that
					// text, and a path with no '.' is left unchanged.
					string[] parts = test.TestPath.Split(new char[] { '.' });
					string testPathStr = test.TestPath.Replace("."+parts[parts.Length-1],"");
					if (!isPartialName)
					{
						// Case-insensitive equality in exact mode, substring search in partial
						// mode; this folder itself is not checked.
						if (testPathStr.ToUpper() == strTest.ToUpper())
							return test;
					}
					else
					{
						if (testPathStr.ToUpper().IndexOf(strTest.ToUpper()) != -1)
							return test;
					}

					if (test is FolderTest)
					{
						FolderTest folderTest = (FolderTest)test;
						BaseTest matchTest = folderTest.FindTestFromFullPath(strTest, isPartialName);
						if (matchTest != null)
							return matchTest;
					}
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "FindTest " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
			return null;
		}

		public void FindAllLinkedFolders(FolderTest currFolder, ref ArrayList linkedFolders)
		{
			try
			{
				// Walks currFolder's children, not this folder's. A folder that is a link root, or
				// has a LinkLocation, is collected and not searched further; other folders are
				// searched; leaf tests are ignored.
				foreach (BaseTest test in currFolder.TestList)
				{
					if (test is FolderTest)
					{
						FolderTest folderTest = (FolderTest)test;
						if (folderTest.FolderProperties.LinkRoot == true)
						{
							linkedFolders.Add(folderTest);
						}
						else if (folderTest.FolderProperties.LinkRoot == false && !String.IsNullOrEmpty(folderTest.FolderProperties.LinkLocation))
						{
							linkedFolders.Add(folderTest);
						}
						else
							this.FindAllLinkedFolders(folderTest, ref linkedFolders);
					}
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "FindAllLinkedFolders " + exc.Message, TraceMessageType.Error);
			}
		}


		public override void RemoveRegistrationInformation()
		{
			// Remove the Registration information from the test, test parameters, and expected
			foreach (BaseTest test in TestList)
			{
				// Children are cleared before this folder's own record id is reset to -1.
				test.RemoveRegistrationInformation();
			}
			this.folderProperties.NodeRID = -1;
		}

		public void SetTestDescriptionName(string strDescription)
		{

			// Empty or blank input leaves every description untouched. Otherwise the
			// comma-separated entries line up with the folder's flattened test positions, the i-th
			// entry going to the i-th position.
			if (strDescription.Trim()!="")
			{
				// Splits on a single comma.
				string[] strTests = strDescription.Split(",".ToCharArray()[0]);
				int i = 0;
				foreach (BaseTest test in TestList)
				{
					// Children past the end of the list get an empty description.
					if (i >= strTests.Length)
					{
						test.Properties.DescriptionName = "";
						i++;
						continue;
					}

					// A folder uses one slot for itself plus one per descendant (NumberOfTests),
					// and receives the entries that follow its own slot. Example: "a,b,c,d" over
					// [T1, F{T2}, T3] with F.NumberOfTests 2: T1 gets "a", F gets "c,d" so T2 gets
					// "c", i moves from 1 to 3, and T3 gets "d".
					if (test is FolderTest)
					{
						string strTemp = "";
						// The remainder runs to the end of the whole list, not only the folder's
						// own span; the folder only uses as many entries as it has children.
						for(int j = i+1; j < strTests.Length; j++)
						{
							if(j == (i+1))
								strTemp = strTests[j].Trim();
							else
								strTemp += "," + strTests[j].Trim();
						}
						// With nothing left to hand down, the folder's children keep their current
						// descriptions instead of being cleared.
						if(strTemp.Trim().Length > 0)
						{
							FolderTest folderTest = (FolderTest)test;
							folderTest.SetTestDescriptionName(strTemp);
						}
						// Depends on NumberOfTests being current (see GetSetNumberOfTests); a
						// stale count shifts every later entry.
						i += test.Properties.NumberOfTests;
					}
					else
					{
						if (strTests[i].Trim()=="")
							test.Properties.DescriptionName="";
						else
							test.Properties.DescriptionName=strTests[i].Trim();
						i++;
					}
				}
			}

		}
		#endregion

		#region Collection Handling
		/// <summary>
		/// adds a baseTest to the test list and also updates the parent of the baseTest so that parent like folder path displays work properly.
		/// </summary>
		/// <param name="baseTest">This can be any basetest inherited type</param>
		public override void Add(BaseTest baseTest)
		{
			TraceMessage.Write(ToString(), "Add " + baseTest.Properties.TestName, TraceMessageType.Verbose);
			try
			{
				// Parent is set after the append; if the append throws, the error is traced and
				// the test is neither added nor re-parented.
				testCollection.Add(baseTest);
				baseTest.Parent = this;
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "Add " + baseTest.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
		}		

		/// <summary>
		/// This function adds a test without changing the parent of the test, this is used by dummy test steps
		/// in the desktop execution, since its important that dummy tests report stuff with the same path as 
		/// the original test we want the parent to be preserved.. 
		/// </summary>
		/// <param name="baseTest">Any basetest inherited type</param>
		public void AddDummyTest(BaseTest baseTest)
		{
			TraceMessage.Write(ToString(), "AddDummyTest " + baseTest.Properties.TestName, TraceMessageType.Verbose);
			try
			{
				// The dummy keeps its original Parent, so its reported path stays that of the
				// original test.
				testCollection.Add(baseTest);
                // Adopts the dummy's root, and through the Root setter pushes it to every child if
                // it differs.
                this.Root = baseTest.Root;
			}
			catch (Exception exc)
			{
                TraceMessage.Write(ToString(), "AddDummyTest " + baseTest.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
		}		

		public override void Insert(BaseTest baseTest, int index)
		{
			TraceMessage.Write(ToString(), "Insert " + baseTest.Properties.TestName, TraceMessageType.Verbose);
			try
			{
				// Unlike Add, Parent is not set here, so the caller has to set it. An index out of
				// range is caught and traced, and nothing is inserted.
				testCollection.Insert(index, baseTest);
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "Insert " + baseTest.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
		}

		public override void Remove(BaseTest baseTest)
		{
			TraceMessage.Write(ToString(), "Remove " + baseTest.Properties.TestName, TraceMessageType.Verbose);
			try
			{
                // Loop links are removed first, while the test still has its Parent, since Parent
                // is cleared only afterwards.
                RemoveLoopLinksFromParents(baseTest);
                testCollection.Remove(baseTest);
                // A folder left with no children drops its loop scenarios.
                if (testCollection.Count == 0)
                    this.folderProperties.Scenarios = null;
                baseTest.Parent = null;
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "Remove " + baseTest.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
		}

        #endregion 

		public override void StopQTMTest()
		{
            TraceMessage.Write(ToString(), "ENTER: FolderTest.StopQTMTest(" + this.Properties.TestName + ")", TraceMessageType.Verbose);

            // Only this folder's StopLoop flag is set; children are not touched here.
            runtimeAttributes.StopLoop = true;

            TraceMessage.Write(ToString(), "EXIT: FolderTest.StopQTMTest(" + this.Properties.TestName + ")", TraceMessageType.Verbose);
		}

        /// <summary>
        /// To remove loop links to removed tests from parents
        /// </summary>
        /// <returns></returns>
        private bool RemoveLoopLinksFromParents(BaseTest baseTest)
        {
            try
            {
                // Recurses down to leaves; a folder's own LoopLinks are not processed, only those
                // of leaf tests.
                if (baseTest is FolderTest)
                {
                    foreach (BaseTest test in ((FolderTest)baseTest).TestList)
                    {
                        RemoveLoopLinksFromParents(test);
                    }
                }
                else
                {
                    // Each leaf lists the indexes of folders that loop over it; each such folder
                    // drops the loop conditions that point at this leaf.
                    foreach (string testIndex in baseTest.Properties.LoopLinks)
                    {
                        FolderTest fTest = baseTest.FindLoopParent(testIndex);
                        if (fTest != null)
                            fTest.RemoveLoopTests(baseTest.Index);
                    }                    
                }
                return true;
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "RemoveLoopLinksFromParents " + exc.Message, TraceMessageType.Error);
                return false;
            }
        }

        public override void Clear()
		{
			TraceMessage.Write(ToString(), "Clear " + this.Properties.TestName, TraceMessageType.Verbose);
			try
			{
				// Unlike Remove, the children's Parent and loop links are left as they were.
				this.testCollection.Clear();
				base.Clear();
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "Clear " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
		}

		public override void RunQTMTest(string testName, string containerName, ref object objParameters, ref object objProperties)
		{}

		public override string Index
		{
			get {	return base.Index;	}
			set
			{
				try
				{
					// Runs before base.Index, so this.index still holds the old value; each test
					// referenced by this folder's loop conditions has its link renamed from the
					// old index to the new one.
					if (this.FolderProperties.Scenarios != null)
					{
						foreach (LoopCondition loopCondition in this.FolderProperties.Scenarios.LoopConditions)
						{
							// FindTest only searches this folder's subtree, so loop targets
							// elsewhere in the tree are not renamed.
							BaseTest testFound = this.FindTest(loopCondition.TestIndex);
							if (testFound != null)
								testFound.Properties.RenameLoopLink(this.index, value);
						}
					}
					base.Index = value;
				}
				catch (Exception exc)
				{
					TraceMessage.Write(ToString(), "Index " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
				}
			}
		}


        public override void CreateParent(FolderTest pTest)
        {
            try
            {
                // Children are re-parented to this folder first, then this folder is attached to
                // pTest, so the parent links are rebuilt through the whole subtree.
                foreach (BaseTest test in TestList)
                {
                    test.CreateParent(this);
                }

                base.CreateParent(pTest);
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "CreateParent " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
        }

		/// <summary>
		/// Gets the number of unit tests that are leafs of this folder tests.
		/// Also updates the number of tests property of each folder
		/// </summary>
        public override int GetSetNumberOfTests()
        {
            // Starts at 1 to count the folder itself. Example: a folder with two children that
            // each report 1 stores and returns 3; that count is what SetTestDescriptionName skips
            // over.
            int count = 1;
            foreach (BaseTest test in this.TestList)
            {
                count += test.GetSetNumberOfTests();
            }
            this.Properties.NumberOfTests = count;

            return this.Properties.NumberOfTests;
        }


        public void GetSelectedManualTests(ref List<TestCaseTest> tests)
        {
            // An unchecked folder cuts off its subtree. Otherwise the folder adds itself when it
            // is a MANUAL test case, then searches only folder children.
            if (this.Properties.CheckStateTest != CheckState.Unchecked)
            {
                if ((this is TestCaseTest) && (((TestCaseTest)this).TestCaseProperties.Type == TestCaseTypes.MANUAL))
                    tests.Add(((TestCaseTest)this));

                foreach (BaseTest t in this.TestList)
                {
                    if (t is FolderTest)
                    {
                        ((FolderTest)t).GetSelectedManualTests(ref tests);
                    }
                }
            }
        }
        /// <summary>
        /// Returns the number of test cases that need to run.
        /// </summary>
        /// <param name="count">current test count for recursion</param>
        /// <returns>number of test cases</returns>
		public override void GetSelectedTestCasesCount(ref int count)
        {
            // A checked TestCaseTest child adds 1 here; then every child, folder or not, gets the
            // same virtual call, so test cases nested deeper are counted by their own parents.
            if (this.Properties.CheckStateTest != CheckState.Unchecked)
            {
                foreach (BaseTest test in this.TestList)
                {
                    if (test is TestCaseTest)
                    {
                        if (test.Properties.CheckStateTest != CheckState.Unchecked)
                            count = count + 1;
                    }
                    if (test is FolderTest)
                        test.GetSelectedTestCasesCount(ref count);
                    else
                        test.GetSelectedTestCasesCount(ref count);
                }
            }
        }

        /// <summary>
        /// Returns the number of tests that need to run.
        /// </summary>
        /// <param name="count">current test count for recursion</param>
        /// <returns>number of tests</returns>
		public override void GetSelectedTestCount(ref int count)
        {
            if (this.Properties.CheckStateTest != CheckState.Unchecked)
            {
                // Adds nothing itself; the count comes from the children's overrides. Both
                // branches make the same virtual call.
                foreach (BaseTest test in this.TestList)
                {
                    if (test is FolderTest)
                        test.GetSelectedTestCount(ref count);
                    else
                        test.GetSelectedTestCount(ref count);
                }
            }
        }


        /// <summary>
        /// Gets the test names for the selected tests for the given folder.
        /// </summary>
        public override void GetSelectedTests(ref ArrayList testNames, ref ArrayList nodeNames)
        {
            // The folder is recorded before its children, so both lists stay parallel in pre-order
            // with one entry per visited node.
            if (this.Properties.CheckStateTest != CheckState.Unchecked)
            {
                testNames.Add(this.Properties.TestName);
                nodeNames.Add(this.Properties.RealName);

                foreach (BaseTest test in this.TestList)
                {
                    if (test is FolderTest)
                        test.GetSelectedTests(ref testNames, ref nodeNames);
                    else
                        test.GetSelectedTests(ref testNames, ref nodeNames);
                }
            }
        }

        [XmlIgnore]
		public override TestProperties Properties
		{
			get {
                     // Owner is set on every read so the properties object points back to this
                     // folder whoever fetched it.
                     folderProperties.Owner=this;
                     return folderProperties;
                } 
			set {
                     // Owner is set on the current object before it is replaced; the new object
                     // gets its Owner on the next get. The cast throws if the value is not a
                     // FolderTestProperties.
                     folderProperties.Owner=this;
                     folderProperties = (FolderTestProperties)value;
                }
		}

		/// <summary>
		/// Queues the tests of this folder and returns the number of tests to run, taking loops into account.
		/// </summary>
		public override int QueueTestCount(int depth, ArrayList list)
		{
			// Returns how many test runs this subtree will queue, loops included; zero also
			// removes the subtree's queued entries.
			int noOfTests = 0;

			try
			{
                // At depth 1 the folder is counted even when unchecked.
                if (this.Properties.CheckStateTest != CheckState.Unchecked || depth == 1) //only root folder should be checked..
				{
					// In rerun mode only children the scheduler lists as failed are counted,
					// unless this folder is a setup or cleanup folder, in which case every child
					// is counted.
					foreach (BaseTest test in TestList)
					{
						// if there is a retry condition, and the test has failed...
                        if (!Root.Scheduler.IsInRerunMode || (this.FolderProperties.IsSetupFolder || this.FolderProperties.IsCleanupFolder) || Root.Scheduler.GetFailedTests().Contains(test))
                        {
                            //if the item is a folder and the tool property is not set for the test..let's set it before running the test .. since folder will be expanded and not the tests within
                            if (test is FolderTest && !test.RuntimeAttributes.Tool)
                            {
                                test.RuntimeAttributes.Tool = this.RuntimeAttributes.Tool;
                            }
                            noOfTests += test.QueueTestCount(depth + 1, list);
                        }
					}
					LoopScenarioValues values = this.FolderProperties.Scenarios;

                    // Loop multiplication applies only with scenarios present and looping enabled.
                    if ((values != null) && (!this.FolderProperties.DisableLooping))
                    {
                        // BYCOUNT reads the first condition's first value. Example: 3 tests with
                        // count 4 give 12. An unchecked first row gives 0, and a forever loop
                        // returns the unmultiplied count right away, skipping the loop-start
                        // message and the queue cleanup below.
                        if (((LoopCondition)values.LoopConditions[0]).LoopType == LoopTypes.BYCOUNT)
                        {
                            if ((bool)values.ConditionCheck[0])
                            {
                                if (((LoopCondition)values.LoopConditions[0]).LoopValues[0].ToString() == LoopSetup.LOOP_FOREVER)
                                    return noOfTests;
                                else
                                    noOfTests *= Int32.Parse(((LoopCondition)values.LoopConditions[0]).LoopValues[0].ToString());
                            }
                            else
                                noOfTests = 0;
                        }
                        else
                        {
                            // Other loop types multiply by the number of checked rows. Example: 3
                            // tests with rows [true, false, true] give 6.
                            int jCount = 0;
                            foreach (bool val in values.ConditionCheck)
                            {
                                if (val)
                                    jCount++;
                            }
                            noOfTests *= jCount;
                        }
                    }

					// Nested folders add a SetLoopStart entry to the queue list; the top call at
					// depth 0 sends the list through msgDelegate instead, unless the scheduler is
					// stopping.
					if (noOfTests > 0 && depth != 0)
					{
						MsgData msg = new MsgData();
						msg.msgType = TestMsgType.SetLoopStart;
						msg.TestFullPath = this.TestPath;
                        msg.TestIndex = this.Index;
						list.Add(msg);
					}
                    else if ((noOfTests > 0) && (depth == 0) && (!this.Root.Scheduler.GlobalStatus.Stop))
					{
						TestMessage eMessage = new TestMessage();
						eMessage.Message = this.TestPath;
						eMessage.NodeRID = this.Properties.NodeRID;
						eMessage.Object = list;
						eMessage.Result = TestResult.PASS;
						eMessage.TestIndex = this.Index;
                        msgDelegate.Invoke(TestMsgType.SetLoopStart, eMessage);
					}
					// A subtree that will not run has its children's queued entries taken back
					// out.
					if (noOfTests == 0)
						this.RemovesTestsFromQueue(list);
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "QueueTests " + exc.Message, TraceMessageType.Error);
			}
		    return noOfTests;
		}
		/// <summary>
		/// This routine does not add the test to the Queue. It just removes it from the queue, should the folder that contains this test decides not to run
		/// </summary>
		/// <param name="list"></param>
		private void RemovesTestsFromQueue(ArrayList list)
		{
            // Bottom-up: a subfolder clears its own children first, then the entry for the
            // subfolder itself is removed here.
            foreach (BaseTest test in TestList)
			{
				if (test is FolderTest)
				{
					((FolderTest) test).RemovesTestsFromQueue(list);
				}
				// Records the position of the last entry seen with this child's index; only that
				// one entry is removed per child.
				int iLastIndex = -1;
				foreach (MsgData xMessage in list)
				{
					if (xMessage.TestIndex == test.Index)
						iLastIndex = list.IndexOf(xMessage);
				}
				if(iLastIndex > -1)
					list.RemoveAt(iLastIndex);
			}
		}

		public override BaseTest Clone()
		{
			TraceMessage.Write(ToString(), "Clone " + this.Properties.TestName, TraceMessageType.Verbose);
			// Built with the parameterless constructor; index, name and a cloned properties object
			// are copied in, then each child is cloned and attached through Add.
			FolderTest cloned = new FolderTest();
            // Set before anything else, so the clone has a root while its properties and children
            // are filled in.
            cloned.Root = this.Root;
			try
			{
				cloned.name = this.RealName;
				cloned.index = this.index;
				cloned.Properties = this.Properties.Clone();
				base.Copy(cloned);
				for (int i = 0; i < testCollection.Count; ++i)
				{
					BaseTest test = testCollection[i];
					// Add sets each child clone's Parent to the new folder, not to this one.
					cloned.Add(test.Clone());
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "Clone " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
			}
			return cloned;
		}


        public override bool CanTestRun(TestRuntimeAttributes folderAttributes)
        {
            TraceMessage.Write(this.ToString(), "ENTER: FolderTest.CanTestRun(" + this.Properties.TestName + ")", TraceMessageType.Verbose);
            TraceMessage.Write(ToString(), "CanTestRun " + this.Properties.TestName, TraceMessageType.Verbose);
            // Starts false; later branches decide whether it becomes true.
            bool test = false;
            bool precondFailed = false;

            try
            {
                // Setup and Teardown folders should always run during desktop reruns.
				if (!FolderProperties.IsSetupFolder && !folderProperties.IsCleanupFolder && Root.Scheduler.IsInRerunMode && !ShouldRerun())
                    return false;

                //we have a problem check for the Precondition Failed first here.. and see if the tree has been stopped 
                //since we have already ran the test infrastructure tests. also if we are running in rerun mode that also needs to be looked at...
                if (this.preRequisiteFailed && !Root.Scheduler.IsInRerunMode)
                {
                    //we need to set the node to a fail result, only for the prerequisite test not individual leaf nodes..
                    if (FolderProperties.CheckStateTest == CheckState.Checked)
                    {
                        ArrayList infoList = new ArrayList();
                        MsgData msgInfo = new MsgData();
                        msgInfo.TestFullPath = TestPath;
                        msgInfo.TestIndex = Index; 
                        msgInfo.msgType = TestMsgType.TestAborted;
                        infoList.Add(msgInfo);
                        TestMessage eMessage = new TestMessage();
                        eMessage.Message = this.TestPath;
                        // The second assignment wins, so the message carries the test name rather
                        // than the path.
                        eMessage.Message = this.Properties.TestName;
                        eMessage.NodeRID = this.Properties.NodeRID;
                        eMessage.Object = infoList;
                        eMessage.Result = TestResult.FAIL;
                        eMessage.ResultDetails.ErrDescription = "Prerequisite Tests Failed.";
                        eMessage.TestIndex = this.Index;
                        string strSN = "";
                        QTMGlobalVariable.GetGlobalVariable("SN", out strSN);
                        eMessage.SerialNumber = strSN;
                        // Start and stop are stamped at the same moment, giving the reported
                        // failure zero duration.
                        this.RuntimeAttributes.TestStartTime = System.DateTime.Now;
                        this.RuntimeAttributes.TestStopTime = System.DateTime.Now;
                        msgDelegate.Invoke(TestMsgType.TestResultBegin, eMessage);
                        Root.Scheduler.AddFailedTest(this);
                    }
                    // The folder is refused whether or not a message was sent.
                    return false; //return false..informing this test cannot be run.. signalling something has gone wrong..                    
                }
                else if ((this.preRequisiteFailed && Root.Scheduler.IsInRerunMode) && (Root.Scheduler.ContainsFailedTests(this)))
                {
                    ArrayList infoList = new ArrayList();
                    MsgData msgInfo = new MsgData();
                    msgInfo.TestFullPath = TestPath;
                    msgInfo.TestIndex = Index; 
                    msgInfo.msgType = TestMsgType.TestAborted;
                    infoList.Add(msgInfo);
                    TestMessage eMessage = new TestMessage();
                    eMessage.Message = this.TestPath;
                    eMessage.Message = this.Properties.TestName;
                    eMessage.NodeRID = this.Properties.NodeRID;
                    eMessage.Object = infoList;
                    eMessage.Result = TestResult.FAIL;
                    eMessage.ResultDetails.ErrDescription = "Prerequisite Tests Failed.";
                    eMessage.TestIndex = this.Index;
                    string strSN = "";
                    QTMGlobalVariable.GetGlobalVariable("SN", out strSN);
                    eMessage.SerialNumber = strSN;
                    this.RuntimeAttributes.TestStartTime = System.DateTime.Now;
                    this.RuntimeAttributes.TestStopTime = System.DateTime.Now;
                    msgDelegate.Invoke(TestMsgType.TestResultBegin, eMessage);
                    Root.Scheduler.AddFailedTest(this);
                    return false;
                }

                // MustRunTest forces a run: the folder is checked, registered for reruns and
                // accepted before any precondition, stop or skip logic is applied.
                if (this.FolderProperties.MustRunTest)
                {
                    this.FolderProperties.CheckStateTest = CheckState.Checked ;
                    Root.Scheduler.AddMustRunOnRerunTest(this);
                    return true;
                }
                else if (this.Properties.TreeMustRun && this.Properties.CheckStateTest == CheckState.Checked)
                {
                    test = true;
                }

                if (this.FolderProperties.PreRequisite)
                {
                    // A prerequisite runs only when something that depends on it is selected (or
                    // failed, on a rerun); otherwise it is logged as SKIPPED and refused.
                    if (this.CheckIfPreRequisiteNeedsToRun())
                    {
                        //if there are any other tests needing to run here we need to set the CheckTest to true..
                        this.FolderProperties.CheckStateTest = CheckState.Checked;
                        Root.Scheduler.AddPreRequisiteTest(this);
                        return true;
                    }
                    else
                    {
                        ArrayList infoList = new ArrayList();
                        MsgData msgInfo = new MsgData();
                        msgInfo.msgType = TestMsgType.TestResultBegin;
                        msgInfo.TestFullPath = TestPath;
                        msgInfo.TestIndex = Index;
                        infoList.Add(msgInfo);
                        TestMessage eMessage = new TestMessage();
                        eMessage.Message = this.TestPath;
                        eMessage.NodeRID = this.Properties.NodeRID;
                        eMessage.Object = infoList;
                        eMessage.Result = TestResult.SKIPPED;
                        // This SKIPPED message is sent whatever LogSkippedResults is set to,
                        // unlike the unchecked-skip message further down.
                        eMessage.ResultDetails.ErrDescription = "No Dependent Test Selected For Execution, Skipping Prerequisite test.";
                        eMessage.TestIndex = this.Index;
                        eMessage.Message = this.Properties.TestName;
                        string strSN = "";
                        QTMGlobalVariable.GetGlobalVariable("SN", out strSN);
                        eMessage.SerialNumber = strSN;
                        this.AddTestCaseDataIfApplicable(ref eMessage);
                        this.RuntimeAttributes.TestStartTime = System.DateTime.Now;
                        this.RuntimeAttributes.TestStopTime = System.DateTime.Now;
                        msgDelegate.Invoke(TestMsgType.TestResultBegin, eMessage);
                        return false;
                    }
                }
                else if (Properties.CheckStateTest == CheckState.Checked || Properties.CheckStateTest == CheckState.Indeterminate)
                {
                    test = true;
                    // Read once here for the must-run exception in the stop check below.
                    RootTest rTest = this.GetRootTest();
                    bool alwaysPerformMustRunTests = rTest.RootProperties.AlwaysPerformMustRunTests;
                    bool isStartUpFolder = false;

                    // Do not skip setup folder
                    try
                    {
                        // A folder whose first child is named "TestPlanStartup" (case-insensitive)
                        // is a startup folder; any exception during the check leaves the flag
                        // false.
                        if (this.TestList != null && this.TestList.Count > 0 &&
                            this.TestList[0].Properties != null &&
                            !String.IsNullOrEmpty(this.TestList[0].Properties.TestName) &&
                            String.Compare(this.TestList[0].Properties.TestName, "TestPlanStartup", true) == 0)
                        {
                            isStartUpFolder = true;                            
                        }
                    }
                    catch
                    {
                    }

                    //Force to run
                    if (isStartUpFolder)
                    {
                        test = true;
                    }
                    else
                    {
                        // Must run tests continue to the checks below, they will be run in StartTest...or not.
                        if ((Root.Scheduler.GlobalStatus.Stop || this.abortFolder) && !(this.Properties.TreeMustRun && alwaysPerformMustRunTests))
                        {
                            test = false;
                        }
                        else if (folderAttributes.StopOnError > StopOnErrorTypes.None && !(folderAttributes.PostConditionAction == PostConditionActions.RestartTestTreeWithoutMustRuns))
                        {
                            if (this.Properties.TreeMustRun)
                            {
                                test = true;
                            }
                            else if (Properties.FolderMustRun && folderAttributes.Failed)
                            {
                                test = true;
                            }
                            else if ((RuntimeAttributes.StopOnError == StopOnErrorTypes.PauseTestTree))
                            {
                                test = true;
                            }
                            else if (ParentHasRetry(this))
                            {
                                test = true;
                            }
                        }
                        else if (this.Properties.ToolTest)
                        {
                            if (RuntimeAttributes.RightClickTest == true)
                            {
                                test = true;
                            }
                        }
                        else if (folderAttributes.PostConditionAction != PostConditionActions.SkipTheFolder)
                        {
                            test = true;
                        }
                    }

                }
                else if (this.Properties.CheckStateTest == CheckState.Unchecked)
                {
                    // An unchecked folder runs only as part of a right-click run.
                    if (folderAttributes.RightClickTest == true)
                    {
                        test = true;
                    }
                }

                //check if Pre Condition is met
                if (this.Properties.PreCondition != null)
                {
                    // A precondition that reports met, when evaluated with an empty parameter set
                    // and PASS, turns the run off; precondFailed allows the skip message below.
                    if (test && this.Properties.PreCondition.IsConditionMet(new ParameterCollection(), TestResult.PASS))
                    {
                        test = false;
                        precondFailed = true;
                    }
                }

                // A test case with a blocked number reports PASS with that number as its error
                // code; test is left unchanged, and neither skip message below is sent.
                if (this is TestCaseTest && (!String.IsNullOrEmpty(((TestCaseTest)this).TestCaseProperties.BlockedCRNumber)))
                {
                    ArrayList infoList = new ArrayList();
                    MsgData msgInfo = new MsgData();
                    msgInfo.msgType = TestMsgType.TestResultBegin;
                    msgInfo.TestFullPath = TestPath;
                    msgInfo.TestIndex = Index;
                    msgInfo.SerialNumber = GetSerialNumbers();
                    infoList.Add(msgInfo);
                    TestMessage eMessage = new TestMessage();
                    eMessage.Message = this.TestPath;
                    eMessage.NodeRID = this.Properties.NodeRID;
                    eMessage.Object = infoList;
                    eMessage.Result = TestResult.PASS;
                    eMessage.TestIndex = this.Index;
                    eMessage.SerialNumber = GetSerialNumbers();
                    eMessage.ErrorCode = ((TestCaseTest)this).TestCaseProperties.BlockedCRNumber;
                    this.RuntimeAttributes.TestStartTime = System.DateTime.Now;
                    this.RuntimeAttributes.TestStopTime = System.DateTime.Now;
                    msgDelegate.Invoke(TestMsgType.TestResultBegin, eMessage);
                }
                else
                {
                    bool skippedResultLogged = false;
                    // The SKIPPED result is logged for unchecked or already-skipped folders only
                    // when the precondition stopped the run or there is none, and only when the
                    // root enables skipped-result logging.
                    if ((this.Properties.CheckStateTest == CheckState.Unchecked) || (this.CurrentResult == TestResult.SKIPPED))
                    {
                        if (precondFailed || this.Properties.PreCondition == null)
                        {
                            if (GetRootTest().RootProperties.LogSkippedResults)
                            {
                                ArrayList infoList = new ArrayList();
                                MsgData msgInfo = new MsgData();
                                msgInfo.msgType = TestMsgType.TestResultBegin;
                                msgInfo.TestFullPath = TestPath;
                                msgInfo.TestIndex = Index;
                                infoList.Add(msgInfo);
                                TestMessage eMessage = new TestMessage();
                                eMessage.Message = this.TestPath;
                                eMessage.NodeRID = this.Properties.NodeRID;
                                eMessage.Object = infoList;
                                eMessage.Result = TestResult.SKIPPED;
                                if (this.Properties.CheckStateTest == CheckState.Unchecked)
                                {
                                    // Unchecked folders carry the "UnChecked" description; an
                                    // already-skipped checked folder has none.
                                    eMessage.ResultDetails.ErrDescription = "UnChecked";
                                }
                                eMessage.TestIndex = this.Index;
                                eMessage.Message = this.Properties.TestName;
                                string strSN = "";
                                Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out strSN);
                                eMessage.SerialNumber = strSN;
                                this.AddTestCaseDataIfApplicable(ref eMessage);
                                this.RuntimeAttributes.TestStartTime = System.DateTime.Now;
                                this.RuntimeAttributes.TestStopTime = System.DateTime.Now;
                                msgDelegate.Invoke(TestMsgType.TestResultBegin, eMessage);
                                skippedResultLogged = true;
                            }
                        }
                    }

                    // Any refused folder not logged above gets a TestSkipped message instead, so
                    // each refusal sends at most one skip notice.
                    if (!skippedResultLogged && !test)
                    {
                        ArrayList infoList = new ArrayList();
                        MsgData msgInfo = new MsgData();
                        msgInfo.msgType = TestMsgType.TestSkipped;
                        msgInfo.TestFullPath = TestPath;
                        msgInfo.TestIndex = Index; 
                        infoList.Add(msgInfo);
                        TestMessage eMessage = new TestMessage();
                        eMessage.Message = this.TestPath;
                        eMessage.NodeRID = this.Properties.NodeRID;
                        eMessage.Object = infoList;
                        eMessage.Result = TestResult.PASS;
                        eMessage.TestIndex = this.Index;
                        msgDelegate.Invoke(TestMsgType.TestSkipped, eMessage);
                    }
                }

				// A checked tree-must-run folder that will run is registered so a rerun includes
				// it.
				if (test && this.Properties.TreeMustRun && this.Properties.CheckStateTest == CheckState.Checked)
				{
					Root.Scheduler.AddMustRunOnRerunTest(this);
				}
            }
            catch (Exception exc)
            {
				// After an exception, test keeps whatever value it had at that point.
				TraceMessage.Write(this.ToString(), "EXCEPTION: FolderTest.CanTestRun(" + this.Properties.TestName + ") " + exc.ToString(), TraceMessageType.Verbose);
                TraceMessage.Write(ToString(), "CanTestRun  " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }

			TraceMessage.Write(this.ToString(), "EXIT: FolderTest.CanTestRun(" + this.Properties.TestName + ") returning " + test, TraceMessageType.Verbose);
			return test;
        }
        /// <summary>
        /// This method checks if the prerequisite needs to run provided it is part of the primary Run:
        /// It searches for other tests listed after this one in the TreeBranch for any tests selected to run and returns true if
        /// it finds at least 1. For reruns it checks for any failed tests below it in the tree branch.
        /// </summary>
        /// <returns></returns>
        private bool CheckIfPreRequisiteNeedsToRun()
        {
            if (!Root.Scheduler.IsInRerunMode)
            {
                // Primary run: any sibling that is not unchecked counts, whatever its position in
                // the parent's list.
                if (Parent.TestList != null && Parent.TestList.Count > 0)
                {
                    foreach (BaseTest test in parent.TestList)
                    {
                        try
                        {
                            if (test != this && test.Properties.CheckStateTest != CheckState.Unchecked)
                            {
                                return true;
                            }
                        }
                        catch
                        {

                        }
                    }
                }
            }
            else
            {
                // Rerun: the whole parent folder is checked for failed tests; any exception gives
                // false.
                if (Parent.TestList != null && Parent.TestList.Count > 0)
                {
                    try
                    {
                        return CheckForFailedDependents(Parent);
                    }
                    catch { }
                }
            }
            return false;
        }
        /// <summary>
        /// To check for failed dependent tests during rerun
        /// </summary>
        /// <param name="folderTest"></param>
        /// <returns></returns>
        public bool CheckForFailedDependents(FolderTest folderTest)
        {
            // True only for a folder that is not unchecked and under which the scheduler holds
            // failed tests.
            if ((folderTest.Properties.CheckStateTest != CheckState.Unchecked) && (Root.Scheduler.ContainsFailedTests(folderTest)))
            {
                return true;
            }
            return false;
        }

        

        /// <summary>
        /// Checks if the issue list that is failing test case belongs to a certain issue type of Automation
        /// </summary>
        /// <param name="issues"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private bool CheckIssueType(List<string> issues, string type)
        { 
            foreach (string issue in issues)
            {
                // Case-insensitive prefix match under the current culture; an empty list gives
                // false.
                if (issue.StartsWith(type,true,System.Globalization.CultureInfo.CurrentCulture))
                    return true;
            }
            return false;;
        }

        private string GetSoftwareProduct()
        {
            // The callee must assign an out parameter, so this initial value is always replaced.
            string product = "";
            Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("Reporting Product", out product);
            return product;
        }

        private string GetCSTVersion()
        {
            string cstVersion = "";
            Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("CSTFrameWorkVersion", out cstVersion);
            return cstVersion;
        }

        private string GetSerialNumbers()
        {
            string sn = "";
            Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out sn);
            return sn;
        }


        public override bool SyncParameters(ArrayList failedList, bool includeDescription=false)
        {
            // Stops at the first child that returns false or throws; later children are not synced
            // and the folder reports false.
            for (int i = 0; i < testCollection.Count; ++i)
            {
                try
                {
                    BaseTest test = (BaseTest)testCollection[i];
                    if (!test.SyncParameters(failedList, includeDescription))
                        return false;
                }
                catch (Exception exc)
                {
                    TraceMessage.Write(ToString(), "SyncParameters " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
                    return false;
                }
            }
            return true;
        }

        public override bool ResetRetryCount()
        {
            // The folder's own base reset runs only after every child succeeded; an early false
            // skips it.
            for (int i = 0; i < testCollection.Count; ++i)
            {
                try
                {
                    BaseTest test = (BaseTest)testCollection[i];
                    if (!test.ResetRetryCount())
                        return false;
                }
                catch (Exception exc)
                {
                    TraceMessage.Write(ToString(), "ResetRetryCount " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
                    return false;
                }
            }
            base.ResetRetryCount();
            return true;
        }

        public override bool ResetComment()
        {
            for (int i = 0; i < testCollection.Count; ++i)
            {
                try
                {
                    BaseTest test = (BaseTest)testCollection[i];
                    if (!test.ResetComment())
                        return false;
                }
                catch (Exception exc)
                {
                    TraceMessage.Write(ToString(), "ResetComment " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
                    return false;
                }
            }
            // After the children reset their comments, the base call made is ResetRetryCount, so
            // only the folder's retry count is reset at this level.
            base.ResetRetryCount();
            return true;
        }


        public bool UpdateBranchOnTestIndex(FolderTest rootFolder, RootTest treeRootFolder)
        {
            try
            {
                foreach (BaseTest test in TestList)
                {
                    // Only Branch post-conditions with a non-null target name are handled; the
                    // target is then searched by exact name from the tree root.
                    if (test.Properties.PostCondition!=null && test.Properties.PostCondition.Action == PostConditionActions.Branch && test.Properties.PostCondition.BranchOnTestName != null)
                    {
                        if (test.Properties.PostCondition.BranchOnTestName.Length > 0)
                        {
                            // An index already present is kept, so resolution happens only once.
                            if (test.Properties.PostCondition.BranchTestIndex == null || (test.Properties.PostCondition.BranchTestIndex != null && test.Properties.PostCondition.BranchTestIndex.Length == 0))
                            {
                            
                                try
                                {
                                    string strTestName = test.Properties.PostCondition.BranchOnTestName;
                                    BaseTest foundTest = treeRootFolder.FindTestFromTestName(strTestName,false);
                                    // If the index still does not exist, fail
                                    if (foundTest != null)
                                        test.Properties.PostCondition.BranchTestIndex = foundTest.Index;
                                    else
                                    {
										// A missing target shows a warning and appends the text to
										// the test's comment; the index stays empty.
										string strMsg = "The test " + test.Properties.TestName + " has a branch to test " + strTestName + " that is not found in the test tree ";
										AppMessageDialog.Show(strMsg, System.Windows.Forms.DialogResult.OK, MessageDialogType.Warning);
										test.Properties.Comment += strMsg;

                                    }
                                }
                                catch
                                {
                                }
                            }

                        }
						else if (test.Properties.StopOnError != StopOnErrorTypes.None)
						{
							// There is a stop on fail, Force a stop
							test.Properties.PostCondition = null;
						}
						else
						{
							string strMsg = "UpdateBranchOnTestIndex - BranchName not set for test " + test.Properties.TestName;
							AppMessageDialog.Show(strMsg, System.Windows.Forms.DialogResult.OK, MessageDialogType.Warning);
						}
                    }
                    // Recurses into every folder child, whatever its post-condition.
                    if (test is FolderTest)
                    {
                        FolderTest folder = (FolderTest)test;
                        folder.UpdateBranchOnTestIndex(rootFolder, treeRootFolder);
                    }
                }
                return true;
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "UpdateBranchOnTestIndex " + exc.Message, TraceMessageType.Error);
                return false;
            }
        }

        public override void OnPropChanged(PropertyValueChangedEventArgs e)
        {
            try
            {
                // The properties handle the change first; the name field then follows any TestName
                // change made there.
                folderProperties.OnPropChanged(e);
                if (folderProperties.TestName != name)
                    name = folderProperties.TestName;

            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "OnPropChanged " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
        }

        #region Run Tests
        /// <summary>
        /// Runs the tests of this folder, looping when configured, and reports the folder result.
        /// </summary>
        /// <returns>True if all tests ran successfully</returns>
        public override bool StartTest()
        {
            TraceMessage.Write(this.ToString(), "ENTER: FolderTest.StartTest(" + this.Properties.TestName + ")", TraceMessageType.Verbose);
            if (this is TestCaseTest)
            {
                Root.Scheduler.GlobalStatus.TestCaseRunning = true;
            }

            //Update current and maximum test iterations, hence this also works for tests 
            //executed via a testcase, also works for executed tests e.g. lowest test level
            this.UpdateLoopIterations();

            // A cleanup folder gets its special handling only outside debug mode.
            bool isCleanUpFolder = (FolderProperties.IsCleanupFolder && !Root.Scheduler.GlobalStatus.IsDebugMode);
            
            TraceMessage.Write(ToString(), "StartTest " + this.Properties.TestName, TraceMessageType.Verbose);

            bool foldersRan = true;
            bool anyLoopTestsRan = false;

            RuntimeAttributes.TestRan = true;
            this.RuntimeAttributes.TestStartTime = System.DateTime.Now;

			if (this is TestCaseTest)
			{
				Root.Scheduler.GlobalStatus.TestCaseRunning = true;
			}

            if (Properties.TestTimeOut > 0)
            {
                if (Properties.TimeOutAction == TimeOutActions.Abort || Properties.TimeOutAction == TimeOutActions.AbortAndContinue)
                {
                    // TestTimeOut is in seconds. Example: 30 gives a 30000 ms one-shot timer,
                    // firing on a thread-pool thread.
                    abortTimer = new System.Timers.Timer(Properties.TestTimeOut * 1000);
                    abortTimer.Elapsed += new ElapsedEventHandler(this.abortTimer_Elapsed);
                    abortTimer.AutoReset = false;
                    abortTimer.Enabled = true;
                }
            }

            // Wait for last message to be done being processed to not corrupt logs vs shutting down TestMsgHandler.
            if (isCleanUpFolder)
            {
                // A linked cleanup folder returns before any start or end message is sent.
                if (this.FolderProperties.IsLinkActive == true)
                {
                    return false; //we shouldnt run a linked node till  the root folder..                    
                }
                // Unit testing is ended first; the loop below then waits for the log writer.
                Root.Scheduler.EndOfUnitTesting(true);

                // We're guaranteed cleanup to be the last open folder so far.
                bool isWriting = true;
                DateTime startedWritingTime = System.DateTime.Now;
                // Polls every 10 ms with event pumping. It ends when the writer variable is
                // missing or reads false, when the scheduler stops, or after WaitForLogTimeout
                // seconds; the elapsed time is published on each pass.
                while (isWriting  && !Root.Scheduler.GlobalStatus.Stop)
                {
                    object oIsWriting = null;
                    if (!Root.Scheduler.Env.GlobalVariable.GetGlobalVariableObject("XML4DB_WRITING", out oIsWriting))
                    {
                        break;
                    }
                    TimeSpan tsWaited = System.DateTime.Now - startedWritingTime;
                    double dWaited = tsWaited.TotalSeconds;
                    Root.Scheduler.Env.GlobalVariable.SetGlobalVariable("XML4DB_WAIT_TIMER" , dWaited.ToString());

                    // Break out of waiting and continue.
                    if (dWaited >= this.FolderProperties.WaitForLogTimeout)
                    {
                        break;
                    }

                    // Read after the timeout test, so a writer that never clears is cut off at the
                    // timeout.
                    isWriting = System.Convert.ToBoolean(oIsWriting);
                    QTMData.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
            }

            try
            {
                FolderDetails details = new FolderDetails();
                details.StartNewSheet = false;
                details.NumberOfTests = this.Properties.NumberOfTests;
                TestMessage eMessage = new TestMessage();
                eMessage.Message = Properties.TestName;
                eMessage.NodeRID = Properties.NodeRID;
                eMessage.Object = details;
                eMessage.Result = TestResult.PASS;
                eMessage.TestIndex = Index;
                eMessage.IsLinkedRoot = this.FolderProperties.LinkRoot;
                string strSN = "";
                Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out strSN);
                eMessage.SerialNumber = strSN; 
                this.AddTestCaseDataIfApplicable(ref eMessage);
                msgDelegate.Invoke(TestMsgType.TestStart, eMessage);

                // Reset the branch information after finding the branch on test. Multi levels of folder.
                if (this.Root.Scheduler.GlobalStatus.BranchOnError && this.Index.Trim() == Root.Scheduler.GlobalStatus.BranchOnTestIndex.Trim())
                {
                    this.Root.Scheduler.GlobalStatus.BranchOnError = false;
                    Root.Scheduler.GlobalStatus.BranchOnTestIndex = "";

                    if (this.Properties.ToolTest)
                        this.RuntimeAttributes.Tool = true;
                }

                // Looping is skipped while a branch is pending or looping is disabled.
                if ((this.FolderProperties.Scenarios != null) && (!Root.Scheduler.GlobalStatus.BranchOnError) && (!this.FolderProperties.DisableLooping))
                {
                    // The scheduler loops the folder when it is must-run, or when neither
                    // stop-on-error nor the post-condition asks for more than a pause.
                    if (IsMustRunFolder()
                      || (    (RuntimeAttributes.StopOnError == StopOnErrorTypes.None
                                || RuntimeAttributes.StopOnError == StopOnErrorTypes.PauseTestTree)
                          &&  (RuntimeAttributes.PostConditionAction == PostConditionActions.None || RuntimeAttributes.PostConditionAction == PostConditionActions.PauseTestTree)))
                    {                        
                        anyLoopTestsRan = true;
                        foldersRan = Root.Scheduler.LoopTest(this);
                    }
                    else
                    {
                        // Linked-test start and end are both sent only outside the looping path,
                        // so each start gets its matching end.
                        if (this.FolderProperties.LinkRoot)
                            Root.Scheduler.StartOfLinkedTesting(this);
    
                        foldersRan = RunTestsOnce();
                    }

                }
                else
                {
                    if (this.FolderProperties.LinkRoot)
                        Root.Scheduler.StartOfLinkedTesting(this);

                    foldersRan = RunTestsOnce();
                }
            }
            catch (Exception exc)
            {
                // A failure during the run sends an ERROR end message and returns false at once.
                if (this.FolderProperties.LinkRoot && !anyLoopTestsRan)
                    Root.Scheduler.EndOfLinkedTesting(this, TestResult.ERROR);

                TraceMessage.Write(ToString(), "StartTest " + Properties.TestName + " " + exc.Message, TraceMessageType.Error);
                FolderDetails details = new FolderDetails();
                details.NumberOfTests = this.Properties.NumberOfTests;
	            if (anyLoopTestsRan)
		            details.isLoopFolder = true;
                TestMessage eMessage = new TestMessage();
                eMessage.Message = Properties.TestName;
                eMessage.NodeRID = Properties.NodeRID;
                eMessage.Object = details;
                eMessage.Result = TestResult.ERROR;
                eMessage.TestIndex = Index;
                eMessage.IsLinkedRoot = this.FolderProperties.LinkRoot;
                string sUnit = "";
                Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("CURRENT_UNIT_INDEX", out sUnit);
                int iUnit = 0;
                // A missing or non-numeric unit index becomes 0.
                Int32.TryParse(sUnit, out iUnit);
                eMessage.UnitIndex = iUnit;
                string strSN = "";
                Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out strSN);
                eMessage.SerialNumber = strSN;
                SetStartAndStopTimes(ref eMessage);
                msgDelegate.Invoke(TestMsgType.TestEnd, eMessage);
                return false;
            }
            // Disabling and detaching the timer keeps a late firing from aborting a later run.
            if (abortTimer != null)
            {
                abortTimer.Enabled = false;
                abortTimer.Elapsed -= new ElapsedEventHandler(this.abortTimer_Elapsed);
                abortTimer = null;
            }
            // Cleared so the next run of this folder starts without the abort.
            abortFolder = false;
            string errorCode = string.Empty;
            TestResult currentResult = TestResult.PASS;
            // Result priority: exception ERROR, failure FAIL, unchecked with skip logging SKIPPED,
            // blocked test case BLOCKED with its number as error code, test case with a skipped
            // leaf SKIPPED, otherwise PASS.
            if (RuntimeAttributes.Exception)
                currentResult = TestResult.ERROR;
            else if (RuntimeAttributes.Failed)
                currentResult = TestResult.FAIL;
            else if (folderProperties.CheckStateTest == CheckState.Unchecked && GetRootTest().RootProperties.LogSkippedResults)
                currentResult = TestResult.SKIPPED;
            else if (this is TestCaseTest && !String.IsNullOrEmpty(((TestCaseTest)this).TestCaseProperties.BlockedCRNumber))
            {
                currentResult = TestResult.BLOCKED;
                errorCode = ((TestCaseTest)this).TestCaseProperties.BlockedCRNumber;
            }
            else if (this is TestCaseTest && AnyTestsSkipped())
                currentResult = TestResult.SKIPPED;
            else
                currentResult = TestResult.PASS;

            if (this.FolderProperties.LinkRoot && !anyLoopTestsRan)
                Root.Scheduler.EndOfLinkedTesting(this, currentResult);

            
            FolderDetails details2 = new FolderDetails();
            details2.NumberOfTests = this.Properties.NumberOfTests;
	        if (anyLoopTestsRan)
		        details2.isLoopFolder= true;
            TestMessage eMessage2 = new TestMessage();
            if (!string.IsNullOrEmpty(errorCode))
                eMessage2.ErrorCode = errorCode;
            eMessage2.Message = Properties.TestName;
            eMessage2.NodeRID = Properties.NodeRID;
            eMessage2.Object = details2;
            eMessage2.Result = currentResult;
            eMessage2.TestIndex = Index;
            eMessage2.IsLinkedRoot = this.FolderProperties.LinkRoot;
            if (currentResult == TestResult.SKIPPED && folderProperties.CheckStateTest == CheckState.Unchecked && GetRootTest().RootProperties.LogSkippedResults)
            {
                eMessage2.ResultDetails.ErrDescription = "UnChecked";
            }
            this.AddTestCaseDataIfApplicable(ref eMessage2);
              

            string sUnit2 = "";
            Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("CURRENT_UNIT_INDEX", out sUnit2);
            int iUnit2 = 0;
            Int32.TryParse(sUnit2, out iUnit2);
            eMessage2.UnitIndex = iUnit2;
            string strSN2 = "";
            Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out strSN2);
            eMessage2.SerialNumber = strSN2;
            eMessage2.TestPathInTree = TestPath;

            this.AddTestCaseDataIfApplicable(ref eMessage2);
            // Replaces the folder's own start and stop with the range its children actually ran;
            // see SetStartAndStopTimes.
            SetStartAndStopTimes(ref eMessage2);
            msgDelegate.Invoke(TestMsgType.TestEnd, eMessage2);

            if (this is TestCaseTest)
            {
                Root.Scheduler.GlobalStatus.TestCaseRunning = false;
            }

            // Only a cleanup folder outside debug mode ends the tree.
            if (isCleanUpFolder)
            {
                Root.Scheduler.OnTreeDone();
            }

            // XML logging is ended next, after every folder's end message.
            TraceMessage.Write(ToString(), "EXIT: FolderTest.StartTest(" + this.Properties.TestName + ") returning " + foldersRan, TraceMessageType.Verbose);

            //stop the logging after the All Tests complete message
            TraceMessage.EndXMLLogging();

            return foldersRan;
        }

        internal bool IsMustRunFolder()
        {
            // Any one of the three must-run flags makes the folder must-run for the loop decision
            // in StartTest.
            return FolderProperties.FolderMustRun || FolderProperties.MustRunTest || FolderProperties.TreeMustRun;
        }

        /// <summary>
        /// This method aggregates the start and stop times starting from the leaf node to the root
        /// </summary>
        /// <param name="tMessage"></param>
        private void SetStartAndStopTimes(ref TestMessage tMessage)
        {
            // Finds the earliest start and latest stop among children that ran, and writes both to
            // the message and to this folder's runtime attributes. Example: children that ran 5–7
            // s and 1–4 s give 1–7 s. If no child ran, the message times are left unset.
            DateTime? beginTime = null;
            DateTime? finishTime = null;

            foreach (BaseTest test in TestList)
            {
                if ((test != null) && (test is BaseTest))
                {
                    if (test.RuntimeAttributes.TestRan)
                    {
                        if (!beginTime.HasValue|| test.RuntimeAttributes.TestStartTime < beginTime)
                        {
                            beginTime = test.RuntimeAttributes.TestStartTime;
                            this.runtimeAttributes.TestStartTime = test.RuntimeAttributes.TestStartTime;
                        }
                    }
                    if (test.RuntimeAttributes.TestRan)
                    {                                    
                        if (!finishTime.HasValue|| test.RuntimeAttributes.TestStopTime > finishTime)
                        {
                            finishTime = test.RuntimeAttributes.TestStopTime;
                            this.runtimeAttributes.TestStopTime = test.RuntimeAttributes.TestStopTime;
                        }
                    }
                }
            }

            if (beginTime.HasValue)
                tMessage.TestStartTime = beginTime;

            if (finishTime.HasValue)
            {
                // Inside this block finishTime has a value, so the stop time always comes from it.
                if (finishTime != null || finishTime != System.DateTime.MinValue)
                {
                    tMessage.TestStopTime = finishTime;
                }
                else
                {
                    tMessage.TestStopTime = beginTime;
                }
            }
                
        }

        public bool AnyTestsSkipped()
        {
            // Only leaf results are checked; a subfolder counts through its own leaves, not its
            // own CurrentResult.
            foreach (BaseTest test in TestList)
            {
                if (test is FolderTest)
                {
                    if (((FolderTest)test).AnyTestsSkipped())
                        return true;
                }
                else if (test.CurrentResult == TestResult.SKIPPED)
                    return true;
            }
            return false;
        }

        private void AddTestCaseDataIfApplicable(ref TestMessage eMessage)
        {
            if (this is TestCaseTest)
            {
                // Test-case fields are copied only for a TestCaseTest; other folders send
                // TestCaseID -1.
                eMessage.TestCaseID = ((TestCaseTest)this).TestCaseProperties.TestCaseID;
                eMessage.TestCaseName = ((TestCaseTest)this).TestCaseProperties.TestCaseName;
                eMessage.BlockedCRNumber = ((TestCaseTest)this).TestCaseProperties.BlockedCRNumber;
                eMessage.DisplayID = ((TestCaseTest)this).TestCaseProperties.DisplayID;
            }
            else
            {
                eMessage.TestCaseID = -1;
            }

            // A folder directly inside a test case also carries that case's id as its reference
            // id.
            if (parent is TestCaseTest)
            {
                eMessage.TestCaseRefID = ((TestCaseTest)parent).TestCaseProperties.TestCaseID;
            }
        }

        private void abortTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            TraceMessage.Write(this.ToString(), "ENTER: FolderTest.abortTimer_Elapsed()", TraceMessageType.Verbose);
            // Abort stops the whole scheduler; AbortAndContinue only raises abortFolder, which the
            // wait loops check so the folder fails and the tree continues.
            if (Properties.TimeOutAction == TimeOutActions.Abort)
            {
                this.Root.Scheduler.GlobalStatus.Abort = true;
            }
            else if (Properties.TimeOutAction == TimeOutActions.AbortAndContinue)
            {
                AbortFolder = true;
            }
            string msg = Properties.TestName + " timed out at: " + System.DateTime.Now.ToString();
			//Force flush to Debug so that any queuing messages are flushed and then output the timeout info.
			Root.Scheduler.Env.DebugMessage.Write("Temp", msg, System.Diagnostics.TraceLevel.Error);
            TraceMessage.Write(ToString(), msg, TraceMessageType.Error);
			TraceMessage.Write(this.ToString(), "EXIT: FolderTest.abortTimer_Elapsed()", TraceMessageType.Verbose);
        }

        /// <summary>
        /// To run the test for the current tree
        /// </summary>
        /// <returns></returns>
		public bool RunTestsOnce()
		{
			TraceMessage.Write(this.ToString(), "ENTER: FolderTest.RunTestsOnce()", TraceMessageType.Verbose);
			TraceMessage.Write(ToString(), "RunTestsOnce " + this.Properties.TestName, TraceMessageType.Verbose);
			// Counts reruns of the current child; it is published and reset to 0 before each new
			// child.
			int iDynamicRetryCount = 0;			
			bool bRet = true;
            QTMGlobalVariable.SetGlobalVariable("CURRENT_DYNAMIC_RETRY_COUNT", iDynamicRetryCount.ToString());
            // Children run in list order; each result is merged into bRet by CheckToRunTest.
            for (int index = 0; index < testCollection.Count; ++index)
            {
                bRet = CheckToRunTest(bRet, index);
                // After a child runs, a requested retry with DYNAMIC_RETRY_COUNT above 0 repeats
                // the same child. Example: max 2 allows three runs; the count reaches 3 and 3 > 2
                // moves on.
                if (CheckForDynamicRetry())
                {
                    string sVal = String.Empty;
                    if (QTMGlobalVariable.GetGlobalVariable("DYNAMIC_RETRY_COUNT", out sVal))
                    {
                        Int32.TryParse(sVal, out Int32 iMaxDynamicRetryCount);
                        if (iMaxDynamicRetryCount > 0)
                        {
                            iDynamicRetryCount++;
                            QTMGlobalVariable.SetGlobalVariable("CURRENT_DYNAMIC_RETRY_COUNT", iDynamicRetryCount.ToString());
                            if (iDynamicRetryCount <= iMaxDynamicRetryCount)
                            {
                                // Undoes the loop increment so the same index runs again.
                                index--;
                                continue;
                            }
                        }
                    }
                }
                iDynamicRetryCount = 0;
                QTMGlobalVariable.SetGlobalVariable("CURRENT_DYNAMIC_RETRY_COUNT", iDynamicRetryCount.ToString());
            }
            
            // A failed folder set to complete stop without retry aborts the tree, releasing any
            // held test messages first.
            if (Properties.StopOnError == StopOnErrorTypes.CompleteStopNoRetry && runtimeAttributes.Failed)
            {
                if (this.Root.Scheduler.GlobalStatus.TestMsgHold)
                    this.Root.Scheduler.GlobalStatus.TestMsgHold = false;

                this.Root.Scheduler.GlobalStatus.Abort = true;
            }

			// Skip-to-next-category clears only at the top-level folder directly under the root;
			// skip-the-folder clears at each level, and for StopOnError only when the folder's own
			// setting is None.
			if (this.Parent is RootTest)
			{
				if (RuntimeAttributes.StopOnError == StopOnErrorTypes.SkipToNextCategory)
				{
					RuntimeAttributes.StopOnError = StopOnErrorTypes.None;
				}
				else if (RuntimeAttributes.StopOnError == StopOnErrorTypes.SkipTheFolder && Properties.StopOnError == StopOnErrorTypes.None)
				{
					runtimeAttributes.StopOnError = StopOnErrorTypes.None;
				}

				if (RuntimeAttributes.PostConditionAction == PostConditionActions.SkipToNextCategory)
				{
					RuntimeAttributes.PostConditionAction = PostConditionActions.None;
				}
				else if (RuntimeAttributes.PostConditionAction == PostConditionActions.SkipTheFolder)
				{
					runtimeAttributes.PostConditionAction = PostConditionActions.None;
				}
			}
			else
			{
				if (RuntimeAttributes.StopOnError == StopOnErrorTypes.SkipTheFolder && Properties.StopOnError == StopOnErrorTypes.None)
				{
					runtimeAttributes.StopOnError = StopOnErrorTypes.None;
				}
				if (RuntimeAttributes.PostConditionAction == PostConditionActions.SkipTheFolder)
				{
					RuntimeAttributes.PostConditionAction = PostConditionActions.None;
				}
			}
			TraceMessage.Write(this.ToString(), "EXIT: FolderTest.RunTestsOnce() returning " + bRet, TraceMessageType.Verbose);

			if (this is RootTest)
			{
                // Only the root ends the temporary XML log here.
                TraceMessage.EndXMLLoggingTemp();
            }

            return bRet;
        }

        private bool CheckForDynamicRetry()
        {
            bool bRetry = false;
            // Only test-plan trees use dynamic retry.
            if (this.Root.RootProperties.TreeType == TreeTypes.TestPlan)
            {
                try
                {
                    // Read-and-clear, so one retry request causes at most one repeat; the matching
                    // reason code is cleared case-insensitively.
                    bRetry = this.Root.Scheduler.GlobalStatus.ApplyDynamicRetry;
                    this.Root.Scheduler.GlobalStatus.ApplyDynamicRetry = false;
                    if (String.Compare(this.Root.Scheduler.Env.QTMInfo.GetCurrentErrorReasonCode(), "DynamicRetry", true) == 0)
                    {
                        this.Root.Scheduler.Env.QTMInfo.SetCurrentErrorReasonCode(String.Empty);
                    }
                }
                catch
                {
                    // If anything after the read throws, the flag is cleared and the value already
                    // read is still returned.
                    this.Root.Scheduler.GlobalStatus.ApplyDynamicRetry = false;
                }
            }
            return bRetry;
        }
        /// <summary>
        /// Runs the test at the given position of this folder if it is allowed to run.
        /// </summary>
        /// <param name="bRet">current result of the folder run</param>
        /// <param name="index">position of the test in the test list</param>
        /// <returns></returns>
		private bool CheckToRunTest(bool bRet, int index)
		{
            try
            {
                #region Basic Initializations for the test
                BaseTest test = testCollection[index];
                // Runtime attributes are reset before this folder's settings are copied onto the
                // child.
                test.TestUserInterfaceProperties.ResetRunTimeAttributes(true);
                this.SetFolderAttributes(test);
                // On a right-click run, tool children are marked to run as tools.
                if (this.RuntimeAttributes.RightClickTest && test.Properties.ToolTest)
                {
                    test.RuntimeAttributes.Tool = true;
                    test.RuntimeAttributes.RightClickTest = true;
                }
                // Becomes true when input-parameter scenario messages were sent, so PostRunSteps
                // sends one matching remove message.
                bool loopStartSent = false;
                #endregion
                if (test.CanTestRun(RuntimeAttributes))
                {
                    HandleLoggingCondition(index, test);
                    HandleBreakPoint(index, test);
                    // Interactive mode runs PreRunSteps here and again in RunCurrentTest; a
                    // looping leaf is wrapped in the first call, and the second call returns the
                    // wrapper as it is.
                    if (Root.Scheduler.GlobalStatus.IsInteractiveMode)
                    {
                        PreRunSteps(ref test, ref loopStartSent);
                        if (test is FolderTest)
                            Root.Scheduler.GlobalStatus.NextTestInfo = null;
                        else
                        {
                            // A leaf pauses the tree and publishes its module, names, index and
                            // parameters as the next test for the interactive client.
                            Root.Scheduler.GlobalStatus.Pause = true;
                            Root.Scheduler.GlobalStatus.InteractiveStatus = GlobalStatus.ExecutionStatus.Waiting;
                            test.Properties.Parameters.GetParameterExportList();
                            Root.Scheduler.GlobalStatus.NextTestInfo = new CurrentTestInfo { DLLName = test.Root.Scheduler.Registry.GetTestModulePath(test), RealName = test.Properties.RealName, TestName = test.Properties.TestName, TestIndex = test.Index, Parameters = test.Properties.Parameters };
                        }
                    }

                    // Polls every 30 ms with event pumping until the pause is lifted, the tree
                    // aborts or the folder aborts.
                    while ((Root.Scheduler.GlobalStatus.Pause && !Root.Scheduler.GlobalStatus.Abort && !abortFolder))
                    {
                        System.Threading.Thread.Sleep(30);
                        QTMData.DoEvents();
                    }

                    #region Check to see Forced Abort
                    if (Root.Scheduler.GlobalStatus.Stop || abortFolder)
                    {
                        // A tree-must-run test continues when the root allows must-run tests on
                        // abort; any other test is dequeued as skipped and the branch state is
                        // updated.
                        if (test.Properties.TreeMustRun && this.Root.RootProperties.AlwaysPerformMustRunTests)
                        {
                            // Do not pass go, and do not call Break;. Tests with TreeMustRun will be run in StartTest(), others be dequeued and not run
                        }
                        else
                        {
                            DequeueTest(test);
                            CheckForBranchOnError(test, this.runtimeAttributes);
                            return bRet;
                        }
                    }
                    #endregion Check to see Forced Abort

                    #region Test Case Start time needs to ammended

                    try
                    {
                        if (test is TestCaseTest)
                        {
                            // Records the display id of the last test case started, creating the
                            // uppercase-named variable if it is missing; errors are swallowed.
                            if (Root.Scheduler.Env.GlobalVariable.Contains("LastStartedTestCaseID".ToUpper()))
                            {
                                Root.Scheduler.Env.GlobalVariable.SetGlobalVariable("LastStartedTestCaseID".ToUpper(), test.TestCase.TestCaseProperties.DisplayID.ToString());
                            }
                            else
                            {
                                QTMDotNetKernelInterface.Environment.GVData sLastStartedTestCaseID = new QTMDotNetKernelInterface.Environment.GVData();
                                sLastStartedTestCaseID.Name = "LastStartedTestCaseID".ToUpper();
                                sLastStartedTestCaseID.Value = test.TestCase.TestCaseProperties.DisplayID.ToString();
                                QTMGlobalVariable.GVariables.Add("LastStartedTestCaseID".ToUpper(), sLastStartedTestCaseID);
                            }
                        }
                    }
                    catch
                    { 
                    }

                    #endregion

                    #region Handle Status of Parameters and External RunTest on Desktop Tool
                    bool updateTestStatus = true;
                    //In  certain cases the test might be running the test externally..
                    if (Root.Scheduler.GlobalStatus.IsInteractiveMode && !(test is FolderTest) && Root.Scheduler.GlobalStatus.ExternalRunTestStatus != GlobalStatus.TestStatus.NOT_RUN)
                    {
                        object inputVal = test.Properties.Parameters.GetParameterObject(test.Root.Scheduler);
                        Root.Scheduler.GlobalStatus.InteractiveStatus = GlobalStatus.ExecutionStatus.Executing;
                        updateTestStatus = false;
                        test.RunTestInteractive(test.Properties.TestName, ref inputVal);
                        test.RuntimeAttributes.TestRan = true;
                        test.RuntimeAttributes.Exception = false;
                        test.RuntimeAttributes.TestStartTime = System.DateTime.Now;
                        test.RuntimeAttributes.TestStopTime = System.DateTime.Now.AddMilliseconds(100);
                        switch (Root.Scheduler.GlobalStatus.ExternalRunTestStatus)
                        {
                            case GlobalStatus.TestStatus.PASS:
                                test.RuntimeAttributes.Failed = false;
                                test.RuntimeAttributes.HasPassedOnce = true;
                                break;
                            case GlobalStatus.TestStatus.FAIL:
                                test.RuntimeAttributes.Failed = true;
                                test.RuntimeAttributes.HasFailedOnce = true;
                                break;
                            // ERROR sets both Exception and Failed, so PostRunSteps sees a failure
                            // as well as an exception.
                            case GlobalStatus.TestStatus.ERROR:
                                test.RuntimeAttributes.Exception = true;
                                test.RuntimeAttributes.Failed = true;
                                test.RuntimeAttributes.HasFailedOnce = true;
                                break;
                        }
                        // Reset so the next leaf is not mistaken for another external run.
                        Root.Scheduler.GlobalStatus.ExternalRunTestStatus = GlobalStatus.TestStatus.NOT_RUN;
                        bRet = PostRunSteps(bRet, test, loopStartSent, false, true);
                    }
                    #endregion

                    if (updateTestStatus)
                    {
                        // Metadata scenario lines are added before the run and removed right
                        // after.
                        SetupMetadata(test);
                        Root.Scheduler.GlobalStatus.InteractiveStatus = GlobalStatus.ExecutionStatus.Executing;
                        RunCurrentTest(ref bRet, ref test, ref loopStartSent);
                        Root.Scheduler.GlobalStatus.InteractiveStatus = GlobalStatus.ExecutionStatus.Waiting;
                        CleanupMetadata(test);
                    }

                    // Publishes this leaf's outcome as ERROR, FAIL or PASS to the interactive
                    // client.
                    if (Root.Scheduler.GlobalStatus.IsInteractiveMode && !(test is FolderTest))
                    {
                        if (test.RuntimeAttributes.Exception)
                            Root.Scheduler.GlobalStatus.InternalRunTestStatus = GlobalStatus.TestStatus.ERROR;
                        else if (test.RuntimeAttributes.Failed)
                            Root.Scheduler.GlobalStatus.InternalRunTestStatus = GlobalStatus.TestStatus.FAIL;
                        else
                            Root.Scheduler.GlobalStatus.InternalRunTestStatus = GlobalStatus.TestStatus.PASS;
                        Root.Scheduler.GlobalStatus.InteractiveStatus = GlobalStatus.ExecutionStatus.Waiting;
                    }

					//update session failure logging
					if (test is TestCaseTest)
					{
						bool bailOut = false;
						try
						{
							
								// A failed or errored test case adds its master id once to the
								// session failure list and once to the consecutive list; a PASS
								// clears the consecutive list, and other results leave it.
								if ((test.CurrentResult == TestResult.FAIL) || (test.CurrentResult == TestResult.ERROR))
								{
									if (!this.Root.Scheduler.GlobalStatus.FailedTestCases.Contains(((TestCaseTest)test).TestCase.TestCaseProperties.TestCaseMasterID))
									{
										this.Root.Scheduler.GlobalStatus.FailedTestCases.Add(((TestCaseTest)test).TestCase.TestCaseProperties.TestCaseMasterID);
									}

									if (!this.Root.Scheduler.GlobalStatus.ConsectiveFailedTestCases.Contains(((TestCaseTest)test).TestCase.TestCaseProperties.TestCaseMasterID))
									{
										this.Root.Scheduler.GlobalStatus.ConsectiveFailedTestCases.Add(((TestCaseTest)test).TestCase.TestCaseProperties.TestCaseMasterID);
									}
								}
								else if (test.CurrentResult == TestResult.PASS)
								{
									this.Root.Scheduler.GlobalStatus.ConsectiveFailedTestCases.Clear();
								}

								if (this.Root.Scheduler.GlobalStatus.BailOutLogic == RALNOZA.QsprShared.Config.BailOutLogicSelection.Both || this.Root.Scheduler.GlobalStatus.BailOutLogic == RALNOZA.QsprShared.Config.BailOutLogicSelection.Count)
								{
									// Count mode: bail out when the failure total or the
									// consecutive run reaches a fixed number greater than 0.
									if ((this.Root.Scheduler.GlobalStatus.BailOutLogicFixedNumber > 0) && (this.Root.Scheduler.GlobalStatus.FailedTestCases.Count >= this.Root.Scheduler.GlobalStatus.BailOutLogicFixedNumber))
									{
										bailOut = true;
									}			
									else if ((this.Root.Scheduler.GlobalStatus.BailOutLogicFixedNumberConsective > 0) && (this.Root.Scheduler.GlobalStatus.ConsectiveFailedTestCases.Count >= this.Root.Scheduler.GlobalStatus.BailOutLogicFixedNumberConsective))
									{
										bailOut = true;
									}
									else if ((this.Root.Scheduler.GlobalStatus.BailOutLogicFixedPercentage > 0) && (Math.Round((this.Root.Scheduler.GlobalStatus.BailOutLogicFixedPercentage * this.Root.Scheduler.GlobalStatus.TotalSelectedTestCases) / 100d) >= 1) && (this.Root.Scheduler.GlobalStatus.FailedTestCases.Count >= Math.Round((this.Root.Scheduler.GlobalStatus.BailOutLogicFixedPercentage * this.Root.Scheduler.GlobalStatus.TotalSelectedTestCases) / 100d)))
                                        {
                                            bailOut = true;
                                        }
                                        else if ((this.Root.Scheduler.GlobalStatus.BailOutLogicFixedPercentageConsective > 0) && (Math.Round((this.Root.Scheduler.GlobalStatus.BailOutLogicFixedPercentageConsective * this.Root.Scheduler.GlobalStatus.TotalSelectedTestCases) / 100d) >= 1) && (this.Root.Scheduler.GlobalStatus.ConsectiveFailedTestCases.Count >= Math.Round((this.Root.Scheduler.GlobalStatus.BailOutLogicFixedPercentageConsective * this.Root.Scheduler.GlobalStatus.TotalSelectedTestCases) / 100d)))
                                        {
										bailOut = true;
									}
								}
							
						}
						catch
						{
							// Any error while checking means no bail-out for this test case.
							bailOut = false;
						}
						
						if (bailOut)
						{
							// Bailing out marks the session, publishes the flag as a global
							// variable and aborts the tree.
							Root.Scheduler.GlobalStatus.BailedOut = true;

							QTMDotNetKernelInterface.Environment.GVData bailedOut = new QTMDotNetKernelInterface.Environment.GVData();
							bailedOut.Name = "SessionBailedOut".ToUpper();
							bailedOut.Value = Root.Scheduler.GlobalStatus.BailedOut.ToString();
							Root.Scheduler.Env.GlobalVariable.SetGlobalVariable("SessionBailedOut".ToUpper(), bailedOut.Value);

							Root.Scheduler.GlobalStatus.Abort = true;
						}
					}

					// Handling the case where a folder fails and it was a prerequisite, this would mean it's dependeted factors need to run..
                    if (test is FolderTest && test.CurrentResult == TestResult.FAIL && ((FolderTest)test).FolderProperties.PreRequisite)
                    {
                        FlagDependennts(test.Parent, test, true);
                    }
                    else if (test is FolderTest && test.CurrentResult == TestResult.PASS && ((FolderTest)test).FolderProperties.PreRequisite)
                    {
                        FlagDependennts(test.Parent, test, false);
                    }

                    if (test.RuntimeAttributes.Failed)
                    {
                        // A failure set to complete stop without retry aborts the tree, releasing
                        // held messages first.
                        if (test.Properties.StopOnError == StopOnErrorTypes.CompleteStopNoRetry)
                        {
                            if (this.Root.Scheduler.GlobalStatus.TestMsgHold)
                                this.Root.Scheduler.GlobalStatus.TestMsgHold = false;

                            Root.Scheduler.GlobalStatus.Abort = true;
                        }
                        // Pause-on-error on the child or on this folder pauses the tree; otherwise
                        // the global pause-on-failure applies to leaf tests only.
                        if (((test.Properties.StopOnError == StopOnErrorTypes.PauseTestTree) || (Properties.StopOnError == StopOnErrorTypes.PauseTestTree)))
                        {
                            Root.Scheduler.GlobalStatus.Pause = true;
                        }
                        else if (Root.Scheduler.GlobalStatus.PauseOnTestFailure && !(test is FolderTest))
                        {
                            Root.Scheduler.GlobalStatus.Pause = true;
                        }
                    }
                }
                else
                {
                    // A child that will not run still clears a pending branch if it is the target.
                    CheckForBranchOnError(test, this.runtimeAttributes);
                }
            }
            catch (Exception exc)
            {
                // Errors are traced and bRet is returned as it stands.
                TraceMessage.Write(ToString(), "RunTestsOnce " + Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }

			return bRet;
		}
		/// <summary>
		/// Check fro the Prerequisite Folders and FLAG it's dependents...
		/// </summary>
		/// <param name="currentTest"></param>
		/// <param name="actualTest"></param>
		/// <param name="preRequisiteFailed"></param>
		private void FlagDependennts(BaseTest currentTest, BaseTest actualTest, bool preRequisiteFailed)
		{
			// Starts at the prerequisite's parent and skips unchecked nodes and the prerequisite
			// itself.
			if (currentTest.Properties.CheckStateTest != CheckState.Unchecked && currentTest != actualTest)
			{
				// Plain folders are searched; test cases and leaf tests get the flag directly, so
				// a test case's children are not flagged separately.
				if (currentTest is FolderTest && !(currentTest is RALNOZA.QsprTestObjects.Tests.TestCase.TestCaseTest))
				{
					foreach (BaseTest test in ((FolderTest)currentTest).TestList)
					{
						this.FlagDependennts(test, actualTest, preRequisiteFailed);
					}
				}
				else
				{
					currentTest.preRequisiteFailed = preRequisiteFailed;
				}
			}
		}

		private void SetupMetadata(BaseTest test)
		{
			if (test.Properties.Metadata!=null)
			{
				try
				{
					// Each item becomes one scenario line; a test-parameter item is read from the
					// parameter found by the item's test index anywhere in the tree.
					foreach(MetadataItem item in test.Properties.Metadata.Items)
					{
						structLoopValues scenarioInfo = new structLoopValues();
						scenarioInfo.sLoopName = item.Name;
						scenarioInfo.isInputParameter=true;
						if (item.Type == MetadataItem.MetadataType.TestParameter)
						{
							BaseTest baseTest = this.Root.FindTest(item.TestIndex);
							ParameterCls param = baseTest.Properties.Parameters.FindParam(item.SourceName);

							// For arrays one element is picked by ArrayIndex: string arrays use
							// their own splitter, others a plain comma split. Example: "1,2,3"
							// with index 1 gives "2"; an index past the end gives "".
							if (param.NoOfElements > 1 || param.IsDynamicArray)
							{
								string[] arrayValues = new string[0];
								if (param.DataType == DataType.STRING_ARRAY)
								{
									arrayValues = ParameterCls.SplitStringArrayParameter(param.Value);
								}
								else
								{
									arrayValues = param.Value.Split(',');
								}

								if (arrayValues.Length > item.ArrayIndex)
									scenarioInfo.sLoopValue = arrayValues[item.ArrayIndex];
								else
									scenarioInfo.sLoopValue = "";
							}
							else
							{
								scenarioInfo.sLoopValue = param.Value;
							}
						}
						else if (item.Type == MetadataItem.MetadataType.GlobalVariable)
						{
							// A global-variable item is turned to a string with ToString.
							scenarioInfo.sLoopValue = GlobalInformation.GetGlobalVariable(item.SourceName).ToString();
						}

						// Nothing is sent while the scheduler is stopping; any exception ends the
						// remaining items without a message.
						if ((this.msgDelegate != null) && (!Root.Scheduler.GlobalStatus.Stop))
						{
							TestMessage eMessage = new TestMessage();
							eMessage.Message = test.TestPath;
							eMessage.NodeRID = test.Properties.NodeRID;
							eMessage.Object = scenarioInfo;
							eMessage.Result = RALNOZA.QTMInterface.TestResult.PASS;
							eMessage.TestIndex = test.Index;
							if (msgDelegate != null)
							{
								this.msgDelegate.Invoke(TestMsgType.AddScenarioInfo, eMessage);
							}
						}
					}
				}
				catch
				{
				}
			}
			
		}

		private void CleanupMetadata(BaseTest test)
		{
			if (test.Properties.Metadata!=null)
			{
				// Sends one remove message per metadata item, matching the one add per item made
				// in SetupMetadata.
				foreach(MetadataItem item in test.Properties.Metadata.Items)
				{
					TestMessage msg = new TestMessage();
					msg.Message = "";
					msg.NodeRID = -1;
					msg.Object = null;
					msg.Result = RALNOZA.QTMInterface.TestResult.PASS;
					msg.TestIndex = "";
					if (this.msgDelegate != null)
					{
						this.msgDelegate.Invoke(TestMsgType.RemoveScenarioInfo, msg);
					}
				}
			}

		}

        private void DequeueTest(BaseTest test)
        {
            ArrayList infoList = new ArrayList();
            MsgData msgInfo = new MsgData();
            msgInfo.msgType = TestMsgType.TestSkipped;
            msgInfo.TestFullPath = test.TestPath;
            msgInfo.TestIndex = test.Index;
            msgInfo.TestName = test.RealName;
            msgInfo.TestPathInTree = test.TestPath;
            // A folder adds its test-case data; a leaf inside a test case only gets the case id as
            // its reference.
            if (test is FolderTest)
                ((FolderTest)test).AddTestCaseDataToMsgDataIfApplicable(ref msgInfo);
            else if (this is TestCaseTest)
                msgInfo.TestCaseInfo.TestCaseRefID = ((TestCaseTest)this).TestCaseProperties.TestCaseID;

            infoList.Add(msgInfo);
            TestMessage tMessage = new TestMessage();
            tMessage.Message = test.TestPath;
            tMessage.NodeRID = test.Properties.NodeRID;
            tMessage.Object = infoList;
            tMessage.Result = TestResult.PASS;
            tMessage.TestIndex = test.Index;
            // Sent as TestSkipped with a PASS result, the same form CanTestRun uses for refused
            // tests.
            this.msgDelegate.Invoke(TestMsgType.TestSkipped, tMessage);
        }

        private void AddTestCaseDataToMsgDataIfApplicable(ref MsgData msg)
        {
            // Test cases carry their id, name and blocked number; the root carries its name as the
            // case name.
            if (this is TestCaseTest)
            {
                msg.TestCaseInfo.TestCaseID = ((TestCaseTest)this).TestCaseProperties.TestCaseID;
                msg.TestName = ((TestCaseTest)this).TestCaseProperties.TestCaseName;
                msg.TestCaseInfo.TestCaseName = ((TestCaseTest)this).TestCaseProperties.TestCaseName;
                msg.BlockedCRNumber = ((TestCaseTest)this).TestCaseProperties.BlockedCRNumber;
            }
            else if (this is RootTest)
            {
                msg.TestCaseInfo.TestCaseName = ((RootTest)this).name;
            }

            if (parent is TestCaseTest)
            {
                msg.TestCaseInfo.TestCaseRefID = ((TestCaseTest)parent).TestCaseProperties.TestCaseID;
            }
        }

		private void HandleBreakPoint(int index, BaseTest test)
		{
			// No breakpoints fire while the secondary queue is running.
			if (this.Root.Scheduler.GlobalStatus.SecondaryQueueRunning)
				return; // We shouldn't trigger breakpoints if we're running retry not allowed tests.

            // An enabled breakpoint, or a tree already paused, stops before a checked or partly
            // checked test, but only for engineer or technician users.
            if ((test.Properties.BreakPoint == BreakPointTypes.Enable || this.Root.Scheduler.GlobalStatus.Pause))
            {
                if (test.Properties.CheckStateTest == CheckState.Checked || test.Properties.CheckStateTest == CheckState.Indeterminate)
                {
                    if ((QSecurity.IsEngineer) || (QSecurity.IsTechnician))
                    {
                        if (this.RuntimeAttributes.RightClickTest)
                        {
                            // In a right-click run the first child does not trigger the pause.
                            if (index != 0)
                            {
                                this.Root.Scheduler.GlobalStatus.Pause = true;
                                SendBreakMsg(test);
                            }
                        }
                        else
                        {
                            this.Root.Scheduler.GlobalStatus.Pause = true;
                            SendBreakMsg(test);
                        }
                    }
                }
            }
		}

		/// <summary>
		/// To be used by the HandleBreakpoint to prepare and send the break message to the scheduler
		/// </summary>
		/// <param name="test"></param>
		private void SendBreakMsg(BaseTest test)
		{
			try
			{
				ArrayList info = new ArrayList();
				MsgData msgInfo = new MsgData();
				msgInfo.msgType = TestMsgType.BreakMessage;
				msgInfo.TestFullPath = test.TestPath;
				msgInfo.TestIndex = test.Index;
				info.Add(msgInfo);
				TestMessage tMessage = new TestMessage();
				tMessage.Message = test.TestPath;
				tMessage.NodeRID = test.Properties.NodeRID;
				tMessage.Object = info;
				// HOLD marks the test as waiting at a break, not as finished.
				tMessage.Result = TestResult.HOLD;
				tMessage.TestIndex = test.Index;
				this.msgDelegate.Invoke(TestMsgType.BreakMessage, tMessage);
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "SendBreakMsg" + exc.Message, TraceMessageType.Error);
			}
		}

		/// <summary>
		/// Whenever a Test is selected which has the logging sensitivity turned on.. we need to define a 
		///		environment variable by the name of from the register..
		/// </summary>
		/// <param name="i"></param>
		/// <param name="test"></param>
		private void HandleLoggingCondition(int i, BaseTest test)
		{
			try
			{
				// With debug messages off, each logging-enabled test that runs appends its name to
				// LOGGING_ENABLED. Example: A then B gives "A,B"; a test run twice is listed
				// twice.
				if (!this.Root.Scheduler.QTMData.WConfig.ShowDebugMessages && test.Properties.LoggingEnabled)
				{
					if (test.Properties.CheckStateTest == CheckState.Checked || test.Properties.CheckStateTest == CheckState.Indeterminate)
					{
						string logVariable = "";
						Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("LOGGING_ENABLED", out logVariable);
						if (string.IsNullOrEmpty(logVariable))
						{
							Root.Scheduler.Env.GlobalVariable.SetGlobalVariable("LOGGING_ENABLED", test.Properties.TestName);
						}
						else
						{
							Root.Scheduler.Env.GlobalVariable.SetGlobalVariable("LOGGING_ENABLED", logVariable + "," + test.Properties.TestName);
						}
					}
				}
				// With debug messages on, the variable is set to "All".
				if (this.Root.Scheduler.QTMData.WConfig.ShowDebugMessages)
				{
					Root.Scheduler.Env.GlobalVariable.SetGlobalVariable("LOGGING_ENABLED", "All");
				}
			}
			catch (Exception exc)
			{
				TraceMessage.Write(ToString(), "HandleLoggingCondition" + exc.Message, TraceMessageType.Error);
			}
		}

		private void SetFolderAttributes(BaseTest test)
		{
			#region Test for the PPost condition handling
			// Subfolders always take this folder's stop-on-error and post-condition state; the
			// Tool flag is copied only if not already set.
			if (test is FolderTest)
			{
				test.RuntimeAttributes.StopOnError = RuntimeAttributes.StopOnError;
				test.RuntimeAttributes.PostConditionAction = RuntimeAttributes.PostConditionAction;
                if (!test.RuntimeAttributes.Tool)
                {
                    test.RuntimeAttributes.Tool = RuntimeAttributes.Tool;
                }
			}
			#endregion Test for the PPost condition handling
		}

		private void RunCurrentTest(ref bool bRet, ref BaseTest test, ref bool loopStartSent)
		{
            TraceMessage.Write(ToString(), "ENTER: FolderTest.RunCurrentTest(" + test.Properties.TestName + ")", TraceMessageType.Verbose);
			try
			{
                // May replace test with a loop wrapper, which is why test is passed by ref.
                PreRunSteps(ref test, ref loopStartSent);

				// Set 10 ms before now; timeouts are only measured once the child reports a later
				// start time.
				DateTime prevRuntimeAttributesTestStartTime = DateTime.Now - TimeSpan.FromMilliseconds(10);
				// For now, presume it's the same for all tests...
				int iTestTimeOutSeconds = test.Properties.TestTimeOut;
                bool TestTimedOut = false;

                #region Actual Run of the test scenario happens here after the initial setups are done..
                //we need to pick up the stop flag to determine the state of the right click test
                bool tmpAbort = Root.Scheduler.GlobalStatus.Abort;
                Root.Scheduler.GlobalStatus.Abort = false;
                // Uses a non-short-circuit AND, so StartTest runs even when bRet is already false.
                bRet = bRet & test.StartTest();
				WaitForCurrRunningTestDone(test, ref prevRuntimeAttributesTestStartTime,(int)iTestTimeOutSeconds, out TestTimedOut);
                Root.Scheduler.GlobalStatus.Abort |= tmpAbort;

                bRet = PostRunSteps(bRet, test, loopStartSent,TestTimedOut);

                #endregion
            }
			catch (Exception exc)
			{
                TraceMessage.Write(ToString(), "EXCEPTION: FolderTest.RunCurrentTest(" + test.Properties.TestName + ") " + exc.ToString(), TraceMessageType.Verbose);
                // Rethrown with the full exception text; CheckToRunTest catches and traces it.
                throw new Exception(exc.ToString());
			}
            TraceMessage.Write(ToString(), "EXIT: FolderTest.RunCurrentTest(" + test.Properties.TestName + ")", TraceMessageType.Verbose);
        }

        private bool PostRunSteps(bool bRet, BaseTest test, bool loopStartSent, bool abortAndContinue, bool isExternalTestRun=false)
        {
            TraceMessage.Write(ToString(), "ENTER: FolderTest.PostRunSteps(" + test.Properties.TestName + ")", TraceMessageType.Verbose);
            // An external run reports back through the broadcaster: exception as Abort, failure as
            // FAIL, skip as FakePass, otherwise PASS.
            if (isExternalTestRun)
            {
                int result = (int)TestResult.PASS;
                if (test.RuntimeAttributes.Exception)
                    result = (int)TestResult.Abort;
                else if (test.RuntimeAttributes.Failed)
                    result = (int)TestResult.FAIL;
                else if (test.RuntimeAttributes.Skipped)
                    result = (int)TestResult.FakePass;
                test.Root.Scheduler.TestMsgBroadCaster.OnTestDone(test.Properties.TestName, result, test.Properties.Parameters.GetParameterObject(test.Root.Scheduler));
            }

            // Removes the scenario lines sent before the run, if any.
            this.SendLoopEndMessage(loopStartSent);
			// A tree abort is handled as an error and clears the running list; a folder or timeout
			// abort is handled as a failure and the tree goes on.
			if (Root.Scheduler.GlobalStatus.Abort)
			{
				TreeAborted(test,false);
			}
			else if (abortAndContinue || abortFolder)
			{
				TreeAborted(test,true);
			}

			// Exception is checked before failure; both can set the error code and branch state
			// through HandleRunTimeAttributes.
			bRet = CheckForTestException(bRet, test);
			bRet = CheckForFailedTest(bRet, test);
			HandlePostConditionAction(test);

            TraceMessage.Write(ToString(), "EXIT: FolderTest.PostRunSteps(" + test.Properties.TestName + ") returning " + bRet, TraceMessageType.Verbose);
            return bRet;
        }

        private void PreRunSteps(ref BaseTest test, ref bool loopStartSent)
        {
            TraceMessage.Write(ToString(), "ENTER: FolderTest.PreRunSteps(" + test.Properties.TestName + ")", TraceMessageType.Verbose);
            // The branch check comes first, so reaching the target clears the branch before the
            // test runs.
            CheckForBranchOnError(test, this.runtimeAttributes);
            test = CheckForLoops(test);
            // Runs after wrapping, and it skips folders, so a wrapped looping leaf sends no
            // input-parameter lines here.
            loopStartSent = CheckForInputConditions(test, loopStartSent);
            TraceMessage.Write(ToString(), "EXIT: FolderTest.PreRunSteps(" + test.Properties.TestName + ")", TraceMessageType.Verbose);
        }

		private void HandlePostConditionAction(BaseTest test)
		{
			// IgnoreSession marks the whole session result as IGNORE.
			if (test.RuntimeAttributes.PostConditionAction == PostConditionActions.IgnoreSession)
			{
				this.Root.Scheduler.GlobalStatus.GlobalTestResult = TestResult.IGNORE;
			}
			// Post-condition actions other than None and Branch move up to this folder, where
			// RunTestsOnce and CanTestRun read them.
			if ((test.RuntimeAttributes.PostConditionAction != PostConditionActions.None) && (test.RuntimeAttributes.PostConditionAction != PostConditionActions.Branch))
			{
				this.RuntimeAttributes.PostConditionAction = test.RuntimeAttributes.PostConditionAction;
			}
		}

		private bool WaitForRunTestMessage(BaseTest test)
		{
			bool exceptionOccurred = false;
			bool abortAndContinue = false;
			// Same wait condition as WaitForCurrRunningTestDone but with no timeout handling; the
			// result is always false.
			while (!Root.Scheduler.GlobalStatus.Abort && !abortAndContinue && !abortFolder && (Root.Scheduler.ListOfTestsRunning.Count>0))
			{
				// GUI: This is a good place to put code which you want to execute while a test is executing, i.e. updating UI etc
				System.Threading.Thread.Sleep(30);
				QTMData.DoEvents();
			}
			return exceptionOccurred;
		}

		/// <summary>
		/// Check periodically if any test has timed out and abort if needed. 
		/// </summary>
		/// <param name="startTime">Premature start time of the test</param>
		/// <returns>Difference between standard start time and this start time or 0 if timer wasn't started</returns>
		private TimeSpan WaitForCurrRunningTestDone(BaseTest test, ref DateTime startTime, int timeOutSeconds, out bool abortAndContinue)
        {
			TraceMessage.WriteAlways(this.ToString(), "ENTER: FolderTest.WaitForCurrRunningTestDone(" + test.Properties.TestName + ")", TraceMessageType.Verbose);
			TimeSpan testRunTime = new TimeSpan();
			abortAndContinue = false;
			// Polls every 30 ms until the tree aborts, the child times out, the folder aborts, or
			// no tests are left running.
			while (!Root.Scheduler.GlobalStatus.Abort && !abortAndContinue && !abortFolder && (Root.Scheduler.ListOfTestsRunning.Count>0))
			{
				// GUI: This is a good place to put code which you want to execute while a test is executing, i.e. updating UI etc
				System.Threading.Thread.Sleep(30);
				QTMData.DoEvents();

                // The timeout is checked only once the child has stamped a start time after
                // startTime, and not while the scheduler is processing a finished test.
                if (test.RuntimeAttributes.TestStartTime > startTime)
                {
                    if (this.Root.Scheduler.GlobalStatus.ProcessingTestDone)
                    {
                        TraceMessage.WriteAlways(test.ToString(), test.Properties.TestName + " is done running and is being processed, ignoring timeouts.", TraceMessageType.Verbose);
                    }
                    else
                    {
                        if (Root.Scheduler.GlobalStatus.Abort || abortAndContinue || this.abortFolder || Root.Scheduler.ListOfTestsRunning.Count <= 0)
                        {
                            break;
                        }

                        DateTime now = DateTime.Now;
                        testRunTime = now - test.RuntimeAttributes.TestStartTime;
                        // A timeout of 0 turns this off. Example: 60 s allowed and 61 s elapsed
                        // triggers it; Abort stops the tree and marks an exception,
                        // AbortAndContinue only fails the child.
                        if ((timeOutSeconds > 0) && (testRunTime.TotalSeconds > timeOutSeconds))
                        {
                            if (test.Properties.TimeOutAction == TimeOutActions.Abort)
                            {
                                Root.Scheduler.GlobalStatus.Abort = true;
                                test.RuntimeAttributes.Exception = true;
                            }
                            else if (test.Properties.TimeOutAction == TimeOutActions.AbortAndContinue)
                            {
                                abortAndContinue = true;
                                test.RuntimeAttributes.Failed = true;
                            }
                            test.StopTest();
                            string msg = test.Properties.TestName + " timed out at: " + now + ", start time according to timer: " + startTime;
                            //Force flush to Debug so that any queuing messages are flushed and then output the timeout info.
                            Root.Scheduler.Env.DebugMessage.Write("Temp", msg, System.Diagnostics.TraceLevel.Error);
                            TraceMessage.WriteAlways(test.ToString(), msg, TraceMessageType.Error);
                        }
                    }
                }
			}

			// A folder abort fails the child currently running.
			if (abortFolder)
			{
				test.RuntimeAttributes.Failed = true;
			}

			TraceMessage.WriteAlways(this.ToString(), "EXIT: FolderTest.WaitForCurrRunningTestDone(" + test.Properties.TestName + ") returning " + testRunTime, TraceMessageType.Verbose);
			return testRunTime;


        }

		private bool CheckForFailedTest(bool bRet, BaseTest test)
		{
			if (test.RuntimeAttributes.Failed)
			{
				bRet = false;
				// While test messages are held, the folder's own failure is not recorded unless
				// the folder is set to complete stop without retry.
				if (!this.Root.Scheduler.GlobalStatus.TestMsgHold || this.Properties.StopOnError == StopOnErrorTypes.CompleteStopNoRetry)
				{
					RuntimeAttributes.Failed = true;
					HandleRunTimeAttributes(test);
				}
			}

			return bRet;
		}

		private bool CheckForTestException(bool bRet, BaseTest test)
		{
			if (test.RuntimeAttributes.Exception)
			{
				bRet = false;
				// An exception is recorded both in the saved properties and in the runtime state.
				this.folderProperties.Exception = true;
				RuntimeAttributes.Exception = true;
				HandleRunTimeAttributes(test);
			}

			return bRet;
		}

		private void TreeAborted(BaseTest test, bool continueTestRun)
		{
			TraceMessage.Write(this.ToString(), "ENTER: FolderTest.TreeAborted(" + test.Properties.TestName + ")", TraceMessageType.Verbose);
			try
			{
                // An exception has already set its own error code, so only other aborts use the
                // tree's abort code.
                if (!test.RuntimeAttributes.Exception)
                {
                    #region Add errorCode On Abort if one has been specified for the tree
                    string abortErrorCode = this.GetRootTest().RootProperties.TestErrorCodeOnAbort;
                    if (!string.IsNullOrEmpty(abortErrorCode))
                    {
                        Root.Scheduler.Env.GlobalVariable.SetErrorCode(abortErrorCode);
                    }
                    #endregion Add errorCode On Abort if one has been specified for the tree

                }

                if (Root.Scheduler.ListOfTestsRunning.Count > 0)
                {
                    // Library setup and teardown steps are keyed by their description name; it is
                    // cleared once the abort is reported.
                    string key = test.Properties.TestName;
                    // The descriptionname will be set when a setup/teardown test is a library, this will be used as key instead.
                    if (test.Properties.DescriptionName.Trim() != "")
                        key = test.Properties.DescriptionName.Trim();

                    if (Root.Scheduler.ListOfTestsRunning.ContainsKey(key))
                    {
                        // A full abort reports ERROR; abort-and-continue reports FAIL and drops
                        // only this test from the running list.
                        if (!continueTestRun)
                            Root.Scheduler.GlobalStatus.GlobalTestResult = TestResult.ERROR;
                        else
                            Root.Scheduler.GlobalStatus.GlobalTestResult = TestResult.FAIL;

                        	test.Properties.DescriptionName = ""; 
                        TestMessage eMessage = new TestMessage();
                        eMessage.Message = test.Properties.TestName;
						eMessage.NodeRID = test.Properties.NodeRID;
						eMessage.Object = new ArrayList();
						eMessage.Result = TestResult.PASS;
						eMessage.TestIndex = test.Index;
                        string strSN = "";
                        Root.Scheduler.Env.GlobalVariable.GetGlobalVariable("SN", out strSN);
                        eMessage.SerialNumber = strSN;
                        if (!continueTestRun)
                        {
                            eMessage.Result = TestResult.ERROR;
                        }
                        else
                        {
                            eMessage.Result = TestResult.FAIL;
                        }

                        eMessage.TestIndex = test.Index;
						eMessage.TestPathInTree = test.TestPath;
						eMessage.CurrentLoopIteration = test.RuntimeAttributes.CurrentLoopIteration;
						eMessage.MaxLoopIteration = test.RuntimeAttributes.MaxLoopIteration;
						msgDelegate.Invoke(TestMsgType.TestAborted, eMessage);
						// Hive tests are also told to stop.
						if(test is RALNOZA.QsprTestObjects.Tests.Hive.HiveTest)
						{
							test.StopTest();
						}
                        
                        if (continueTestRun)
                        {
                            Root.Scheduler.ListOfTestsRunning.Remove(key);
                        }
                    }
                }

                // A full abort clears every running test, which ends the wait loops.
                if (!continueTestRun)
                {
                    Root.Scheduler.ListOfTestsRunning.Clear();
                }

            }
			catch (Exception exc)
			{
				TraceMessage.Write(this.ToString(), "EXCEPTION: FolderTest.TreeAborted(" + test.Properties.TestName + ")" + exc.ToString(), TraceMessageType.Verbose);
			}
			TraceMessage.Write(this.ToString(), "EXIT: FolderTest.TreeAborted(" + test.Properties.TestName + ")", TraceMessageType.Verbose);
        }

        private void SendLoopEndMessage(bool loopStartSent)
        {
            // A single remove message is sent, however many add messages were sent.
            if (loopStartSent)
            {
                TestMessage eMessage = new TestMessage();
                eMessage.Message = "";
                eMessage.NodeRID = -1;
                eMessage.Object = null;
                eMessage.Result = TestResult.PASS;
                eMessage.TestIndex = "";
                if (this.msgDelegate != null)
                {
                    this.msgDelegate.Invoke(TestMsgType.RemoveScenarioInfo, eMessage);
                }
            }
        }

        private bool CheckForInputConditions(BaseTest test, bool loopStartSent)
        {
            if (!(test is FolderTest))
            {
                //update the test from its parents value...
                test.Properties.Parameters.UpdateFromGlobalVariables(this.Root);
                ArrayList inputParams = test.Properties.Parameters.GetInputLoggedParameter();
                bool scenarioInfo=false;
                foreach (ParameterCls item in inputParams)
                {
                    structLoopValues scenario = new structLoopValues();
                    scenario.sLoopName = item.Name;
                    scenario.sLoopValue = item.Value;
                    scenario.sDesc = "";
                    scenario.iRowIndex = 0;
                    scenario.ScenarioID = -1;
                    // Only the first input line starts a scenario; later lines join it.
                    scenario.bPartOfScenario = scenarioInfo;
                    scenario.isInputParameter = true;
                    TestMessage eMessage = new TestMessage();
                    eMessage.Message = test.TestPath;
                    eMessage.NodeRID = test.Properties.NodeRID;
                    eMessage.Object = scenario;
                    eMessage.Result = TestResult.PASS;
                    eMessage.TestIndex = test.Index;
                    if (this.msgDelegate != null)
                    {
                        this.msgDelegate.Invoke(TestMsgType.AddScenarioInfo, eMessage);
                    }
                    scenarioInfo = true;
                    loopStartSent = true;
                }
            }
            return loopStartSent;
        }

        private BaseTest CheckForLoops(BaseTest test)
        {
            // Only leaves with loop scenarios are wrapped; the temp folder takes over the
            // scenario, link flags and inherited stop, post-condition and tool state.
            if (!(test is FolderTest) && test.Properties.Scenarios != null)
            {
                //we are sending a folder out here instead of just the test..this way we have a way to make sure
                // if the test is also the link node..we are running the test link as well..
                if ((test.Parent != null) && (test.Parent.Properties.TestName == "TempFolder") && (test.Parent.FolderProperties.FolderForTestLoop))                
                {
                    return test;
                }
                FolderTest folder = new FolderTest("TempFolder");
                folder.FolderProperties.FolderForTestLoop = true;
                folder.FolderProperties.RefreshLoopValuesAtLoopStart = test.Properties.RefreshLoopValuesAtLoopStart;
                // Parent is set from the leaf before Add re-parents the leaf, so the wrapper sits
                // where the leaf was; it is not added to this folder's TestList.
                folder.Parent = test.Parent;
                folder.Add(test);
                folder.Properties.Scenarios = test.Properties.Scenarios;
                folder.Properties.LinkNode = test.Properties.LinkNode;
                folder.Properties.IsLinkActive = test.Properties.IsLinkActive;
                test = folder;
                test.RuntimeAttributes.StopOnError = RuntimeAttributes.StopOnError;
                test.RuntimeAttributes.PostConditionAction = RuntimeAttributes.PostConditionAction;
                if (!test.RuntimeAttributes.Tool)
                {
                    test.RuntimeAttributes.Tool = RuntimeAttributes.Tool;
                }
                folder.RuntimeAttributes.RightClickTest = this.RuntimeAttributes.RightClickTest;
            }
            return test;
        }

        /// <summary>
        /// This routine sets the error code to the root. in addition to also doing a branch on error if 
        /// the test says that is what it wants to do on the Situation .. the goverining case is that the
        /// the folder we are executing wasnt configured to stop its execution on error in that case only
        /// will the branch on error happen.
        /// </summary>
        /// <param name="test"></param>
        public void HandleRunTimeAttributes(BaseTest test)
        {
            // Failures count only outside a retry; exceptions always set an error code.
            bool overrideAllowed = test.RuntimeAttributes.Failed && !test.IsInRetry();

            //to specific Failure Reason code..
            if (overrideAllowed || test.RuntimeAttributes.Exception)
            {
                // Error code precedence: the test's own code, then the root's abort code for
                // exceptions, then the root's failure code.
                if (test.Properties.TestErrorCode.Length > 0)
                {
                    Root.Scheduler.Env.GlobalVariable.SetErrorCode(test.Properties.TestErrorCode);
                }
                else if (test.RuntimeAttributes.Exception)
                {
                    string abortErrorCode = this.GetRootTest().RootProperties.TestErrorCodeOnAbort;
                    if (!string.IsNullOrEmpty(abortErrorCode))
                    {
                        Root.Scheduler.Env.GlobalVariable.SetErrorCode(abortErrorCode);
                    }
                }
                else if (test.RuntimeAttributes.Failed)
                {
                    string failureErrorCode = this.GetRootTest().RootProperties.TestErrorCode;
                    if (!string.IsNullOrEmpty(failureErrorCode))
                    {
                        Root.Scheduler.Env.GlobalVariable.SetErrorCode(failureErrorCode);
                    }

                }
            }

            if (overrideAllowed)
            {
                // Branch by name searches from the test itself onward (see FindTestFromTestName);
                // if nothing is found, BranchOnError is set but the target index is left
                // unchanged.
                if (test.Properties.BranchOnErrorByName)
                {
                    Root.Scheduler.GlobalStatus.BranchOnError = true;
                    BaseTest findTest=Root.FindTestFromTestName(test.Properties.BranchOnErrorName, false, test.Index);
                    if (findTest != null)
                    {
                        Root.Scheduler.GlobalStatus.BranchOnTestIndex = findTest.Index;
                    }
                }
                else if (test.Properties.BranchOnErrorIndex.Trim() != "")
                {
                    this.Root.Scheduler.GlobalStatus.BranchOnError = true;
                    Root.Scheduler.GlobalStatus.BranchOnTestIndex = test.Properties.BranchOnErrorIndex.Trim();
                }
                if (test.RuntimeAttributes.StopOnError == StopOnErrorTypes.IgnoreSession)
                {
                    Root.Scheduler.GlobalStatus.GlobalTestResult = TestResult.IGNORE;
                }

                // Keeps the most severe setting among the child's runtime value, this folder's
                // runtime value and its configured value. Example: None, SkipTheFolder and a
                // higher configured value give the configured one.
                if (test.RuntimeAttributes.StopOnError > RuntimeAttributes.StopOnError)
                {
                    RuntimeAttributes.StopOnError = test.RuntimeAttributes.StopOnError;
                }

                if (Properties.StopOnError > RuntimeAttributes.StopOnError)
                {
                    RuntimeAttributes.StopOnError = Properties.StopOnError;
                }

                // Branch on error should not be applicable for opening IR 
                if ((Root.Scheduler.GlobalStatus.GlobalTestResult != TestResult.IGNORE))
                {
                    // Stop-on-first-failure forces a complete stop, except for an ignored session
                    // or an IgnoreSession setting.
                    if (this.Root.Scheduler.GlobalStatus.StopOnFirstTestFailure && (this.runtimeAttributes.StopOnError != StopOnErrorTypes.IgnoreSession))
                    {
                        RuntimeAttributes.StopOnError = StopOnErrorTypes.CompleteStop;
                    }
                }
            }
        }

        /// <summary>
        /// This routine checks if we are executing in a folder which is configured to branch on error, or stop on error
        /// if we are config to stop..no point in branching on it ...so clear that stuff up front..
        /// </summary>
        /// <param name="test"></param>
        void CheckForBranchOnError(BaseTest test, TestRuntimeAttributes folderAttributes)
        {
            // A stop, or an active stop-on-error in the folder state, drops any pending branch.
            if (this.Root.Scheduler.GlobalStatus.Stop)
            {
                this.Root.Scheduler.GlobalStatus.BranchOnError = false;
                Root.Scheduler.GlobalStatus.BranchOnTestIndex = "";
                return;
            }
            if (folderAttributes.StopOnError > StopOnErrorTypes.None)
            {
                this.Root.Scheduler.GlobalStatus.BranchOnError = false;
                Root.Scheduler.GlobalStatus.BranchOnTestIndex = "";
                return;
            }

            if (this.Root.Scheduler.GlobalStatus.BranchOnError)
            {
                // The branch ends when the target is reached by current or original index.
                if (test.Index.Trim() == Root.Scheduler.GlobalStatus.BranchOnTestIndex.Trim() || test.OriginalIndex.Trim() == Root.Scheduler.GlobalStatus.BranchOnTestIndex.Trim())
                {
                    this.Root.Scheduler.GlobalStatus.BranchOnError = false;
                    Root.Scheduler.GlobalStatus.BranchOnTestIndex = "";
                }
            }
        }
        #endregion

        #region Serialization
        protected FolderTest(SerializationInfo info, StreamingContext context)
        {
            // Only the name is restored; properties come from the field initializer and the child
            // list starts empty.
            name = info.GetString("Name");
        }

        public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            // Writes only the name, the single value the serialization constructor reads back.
            info.AddValue("Name", name);
        }
        #endregion

        #region Loop Link Functions
        public void UpdateLoopLinks()
        {
            TraceMessage.Write(ToString(), "UpdateLoopLinks " + this.Properties.TestName, TraceMessageType.Verbose);
            try
            {
                // Old links are removed from each linked test before the list is rebuilt. FindTest
                // only searches this folder's subtree, so a linked test outside it returns null
                // and the resulting exception ends the update.
                foreach (string testIndex in this.Properties.LoopLinks)
                {
                    BaseTest callingTest = this.FindTest(testIndex);
                    callingTest.Properties.RemoveLoopLink(this.Index);
                }
                this.Properties.LoopLinks.Clear();
                if (this.FolderProperties.Scenarios != null)
                {
                    // Every condition except BYCOUNT creates a two-way link between this folder
                    // and the test the condition reads from.
                    foreach (LoopCondition condition in this.FolderProperties.Scenarios.LoopConditions)
                    {
                        if (condition.LoopType != RALNOZA.QsprTestObjects.Loops.LoopTypes.BYCOUNT)
                        {
                            this.Properties.AddLoopLink(condition.TestIndex);
                            BaseTest callingTest = this.FindTest(condition.TestIndex);
                            callingTest.Properties.AddLoopLink(this.Index);
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "UpdateLoopLinks " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
        }

        public void AddNonQTMLoopLinks()
        {
            // Bottom-up: subfolders resolve their links before this folder.
            foreach (BaseTest test in TestList)
            {
                if (test is FolderTest)
                    ((FolderTest)test).AddNonQTMLoopLinks();
            }
            if (this.FolderProperties.Scenarios != null)
            {
                foreach (LoopCondition condition in this.FolderProperties.Scenarios.LoopConditions)
                {
                    try
                    {
                        if (condition.LoopType != RALNOZA.QsprTestObjects.Loops.LoopTypes.BYCOUNT)
                        {
                            // The target is found by exact name inside this subtree, and its index
                            // is stored on the condition; each condition has its own try, so one
                            // failure does not stop the rest.
                            string testIndex = this.GetTestIndex(condition.TestName);
                            if (testIndex != null)
                            {
                                BaseTest callingTest = this.FindTest(testIndex);
                                callingTest.Properties.AddLoopLink(this.Index);
                                this.Properties.AddLoopLink(testIndex);
                                condition.TestIndex = testIndex;
                            }
                        }
                    }
                    catch (Exception exc)
                    {
                        TraceMessage.Write(ToString(), "AddNonQTMLoopLinks " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
                    }
                }
            }
        }

        private string GetTestIndex(string tName)
        {
            try
            {
                // Case-sensitive exact match in pre-order; this folder itself is excluded.
                foreach (BaseTest test in TestList)
                {
                    if (test.Properties.TestName == tName)
                        return test.Index;

                    if (test is FolderTest)
                    {
                        FolderTest folderTest = (FolderTest)test;
                        string index = folderTest.GetTestIndex(tName);
                        if (index != null)
                            return index;
                    }
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "GetTestIndex " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
            return null;
        }

        public void RemoveLoopTests(string strChildIndex)
        {
            TraceMessage.Write(ToString(), "RemoveLoopTests " + this.Properties.TestName, TraceMessageType.Verbose);
            try
            {
                this.Properties.RemoveLoopLink(strChildIndex);
                if (this.FolderProperties.Scenarios != null)
                {
                    // Matching conditions are collected first and removed afterwards, since
                    // removing from an ArrayList during enumeration throws.
                    System.Collections.ArrayList toBeDeleted = new System.Collections.ArrayList();
                    foreach (LoopCondition condition in this.FolderProperties.Scenarios.LoopConditions)
                    {
                        if ((condition.TestIndex == strChildIndex))
                            toBeDeleted.Add(condition);
                    }
                    foreach (LoopCondition condition in toBeDeleted)
                    {
                        this.FolderProperties.Scenarios.LoopConditions.Remove(condition);
                    }
                    // A folder with no loop conditions left drops its scenarios.
                    if (this.FolderProperties.Scenarios.LoopConditions.Count == 0)
                        this.FolderProperties.Scenarios = null;
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "RemoveLoopTests " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
        }

        #endregion Loop Link Functions
        #region Loop Link Functions
        public override void RemoveLoopLinkTest(string strIndex)
        {
            try
            {
                // Only the children are processed; this folder's own links are left as they are.
                foreach (BaseTest test in TestList)
                {
                    TraceMessage.Write(ToString(), "RemoveLoopLinkTests " + test.Properties.TestName, TraceMessageType.Verbose);
                    test.RemoveLoopLinkTest(strIndex);
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "RemoveLoopLinkTests " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
        }

        #endregion Loop Link Functions
        #region Loop Functions

        /// <summary>
        /// Initializes the current and maximum loop iterations on the first run, and advances the current iteration afterwards.
        /// </summary>
        public override void UpdateLoopIterations()
        {
            try
            {
                // let's initialize the current things..
                if (RuntimeAttributes.CurrentLoopIteration == null)
                {
                    RuntimeAttributes.CurrentLoopIteration = 1;
                    int val = 1;
                    if (this.Properties.Scenarios!=null)
                    {
                        LoopCondition condition=(LoopCondition)this.Properties.Scenarios.LoopConditions[0];
                        // BYCOUNT uses the parsed count (1 if it does not parse), BYTIME uses 1,
                        // other types use the number of values.
                        if (condition.LoopType == LoopTypes.BYCOUNT)
                        {
                            if (!Int32.TryParse(((LoopCondition)this.Properties.Scenarios.LoopConditions[0]).LoopValuesAsString, out val))
                            {
                                val = 1;
                            }
                        }
                        else if (condition.LoopType == LoopTypes.BYTIME)
                        {
                            val = 1;
                        }
                        else
                        {
                            val = condition.LoopValues.Count;
                        }
                    }
                    // Nested loops multiply. Example: a parent maximum of 3 and BYCOUNT "4" give
                    // 12.
                    if (this.Parent!=null)
                    {
                        RuntimeAttributes.MaxLoopIteration = this.Parent.RuntimeAttributes.MaxLoopIteration * val;
                    }
                    else
                    {
                        RuntimeAttributes.MaxLoopIteration = val;
                    }
                }
                else
                {
                    RuntimeAttributes.CurrentLoopIteration = RuntimeAttributes.CurrentLoopIteration + 1;
                }
            }
            catch (Exception thisException)
            {
                TraceMessage.Write("FolderTest.UpdateLoopIterations()", "Failed to update loop iterations, exception: " + thisException.ToString(), TraceMessageType.Error);
            }
        }


        /// <summary>
        /// This is used when loop values are replaced by one of more globalvariables. Everytime this test is being run, update the possible loopvalues first.
        /// </summary>
        public virtual bool UpdateLoopValues()
        {
            bool bRet = true;
            try
            {
                if (this.FolderProperties.Scenarios != null)
                {
                    int count = 1;
                    // The first condition that fails to refresh stops the folder and its children;
                    // the dialog shows while a test is running, or when the scenario does not
                    // suppress warnings.
                    foreach (LoopCondition condition in this.FolderProperties.Scenarios.LoopConditions)
                    {
                        string error = "";
                        if (!condition.UpdateLoopValues(this.Root, out error, this.Root.Scheduler.GlobalStatus.TreeName))
                        {
                            // Warnings are always shown while a test is running; when the tree is
                            // opened the scenario may suppress them. The first failure stops
                            // updating both this folder and the remaining children.
                            if (this.Root.Scheduler.GlobalStatus.TestRunning || (!this.FolderProperties.Scenarios.SuppressWarnings))
                            {
                                AppMessageDialog.Show("Loop values could not be updated for Folder: " + this.Properties.TestName + "\n" + error, "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Informational);
                            }
                            bRet = false;
                            break;
                        }
                        // The row count becomes the longest value list, and at least 1.
                        if (condition.LoopValues.Count > count)
                            count = condition.LoopValues.Count;
                    }

                    //update conditioncheck rows appropriately.. depending on the 
                    int currentCnt = this.FolderProperties.Scenarios.DontRunCondition.Count;
                    int ixCnt = count;
                    // Rows are kept up to the new count; new rows are checked and empty. Example:
                    // 2 existing rows and 4 values add two checked rows; 3 rows and 1 value keep
                    // only the first.
                    if (ixCnt != currentCnt)
                    {                       
                        ArrayList conditioncheckCopy = (ArrayList)this.FolderProperties.Scenarios.ConditionCheck.Clone();
                        ArrayList dontRunConditionCopy = (ArrayList)this.FolderProperties.Scenarios.DontRunCondition.Clone();
                        ArrayList descriptionCopy = (ArrayList)this.FolderProperties.Scenarios.Descriptions.Clone();
                        this.FolderProperties.Scenarios.ConditionCheck = new ArrayList();
                        this.FolderProperties.Scenarios.DontRunCondition = new ArrayList();
                        this.FolderProperties.Scenarios.Descriptions = new ArrayList();
                        for (int zi = 0; zi < ixCnt; zi++)
                        {
                            if (zi < currentCnt)
                            {
                                this.FolderProperties.Scenarios.ConditionCheck.Add(conditioncheckCopy[zi]);
                                this.FolderProperties.Scenarios.DontRunCondition.Add(dontRunConditionCopy[zi]);
                                this.FolderProperties.Scenarios.Descriptions.Add(descriptionCopy[zi]);
                            }
                            else
                            {
                                this.FolderProperties.Scenarios.ConditionCheck.Add(true);
                                this.FolderProperties.Scenarios.DontRunCondition.Add("");
                                this.FolderProperties.Scenarios.Descriptions.Add("");                               
                            }
                        }                    
                    }
                    this.FolderProperties.Scenarios.ClearBottomEmptyRows();
                    // Returns after resizing and trimming, so a failed refresh still reshapes the
                    // rows but skips the children.
                    if (!bRet)
                        return bRet;
                }

                // Children refresh in order and stop at the first failure.
                foreach (BaseTest test in this.TestList)
                {
                    if (test is FolderTest)
                    {
                        bRet = ((FolderTest)test).UpdateLoopValues();
                        if (!bRet)
                            break;
                    }
                    else
                    {
                        bRet = test.UpdateLoopValues();
                        if (!bRet)
                            break;
                    }
                }
            }
            catch (Exception exc)
            {
                TraceMessage.Write(ToString(), "UpdateLoopValues " + this.Properties.TestName + " " + exc.Message, TraceMessageType.Error);
            }
            return bRet;
        }


        #endregion Loop Functions

        public override void Display(int indent)
        { }

		/// <summary>
		/// Will return a list of folder tests which match the name provided. If no name is provided then 
		/// the method returns all the folders recursively.. that is it will traverse its children and 
		/// returns all of their folder tests as well.
		/// </summary>
		/// <param name="nameToMatch"></param>
		/// <returns></returns>
		public List<FolderTest> GetAllFolderTests(string nameToMatch = null)
		{
			List<FolderTest> folderTestslist = new List<FolderTest>();
			foreach (BaseTest test in this.TestList)
			{
				if (test is FolderTest)
				{
				    // Pre-order; with no name every folder is returned, otherwise an exact
				    // case-sensitive TestName match. Non-matching folders are still searched.
				    if(test.Properties.TestName==nameToMatch||nameToMatch==null)
				        folderTestslist.Add((FolderTest)test);
				    folderTestslist.AddRange(((FolderTest)test).GetAllFolderTests(nameToMatch));
				}
			}
			return folderTestslist;
		}

		/// <summary>
		/// This method is used to set the toolTip Visibility for all tests recursively including the 
		/// tests in the current test branch (Current test branch is a subset of a tree loaded)..this method is used when other variants of the tree are shown as clone operations..
		/// </summary>
		/// <param name="visibility"></param>
		public void UpdateToolTipVisibility(System.Windows.Visibility visibility)
		{
			// Folder children get the value here and again from their own recursive call.
			this.TestUserInterfaceProperties.ToolTipVisibility = visibility;
		    
			foreach (BaseTest test in TestList)
			{
			    test.TestUserInterfaceProperties.ToolTipVisibility = visibility;
				if (test is FolderTest)
				    ((FolderTest)test).UpdateToolTipVisibility(visibility);
			}
		}
	}
}
