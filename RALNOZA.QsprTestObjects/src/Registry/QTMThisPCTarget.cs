using System;
using System.IO;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.Serialization;                                  //v2.0 Start
using RALNOZA.QSPR;                                                       //v2.0 End
using RALNOZA.QTMInterface;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QsprShared.Dialogs;
using RALNOZA.QsprShared.Utilities;
using RALNOZA.QsprTestObjects.Tests.Base;

namespace RALNOZA.QsprTestObjects.Registry
{
	/// <summary>
	/// Represents the ThisPC Target
	/// </summary>
	[Serializable]
	public class QTMThisPCTarget : QTMTarget
	{
        #region ctor (s)

		/// <summary>
		/// Constructor
		/// </summary>
        public QTMThisPCTarget() : base()
        {
        }

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="name">The name of the QTM Target</param>
        public QTMThisPCTarget(string name) : base(name)
        {
        }
        #endregion

        #region Methods

		/// <summary>
		/// This is used to run/execute the test on This PC
		/// </summary>
		/// <param name="sender">The test which wants to be executed</param>
		/// <param name="containerName">The (Absolute) Parent Path. e.g. FullNamespace@RunAllTestsParallelOrSequential</param>
		/// <param name="objParams">Test input Parameters</param>
		/// <param name="objProperties">Test Properties parameters</param>
		public override void RunTest(BaseTest sender, string containerName, ref object objParams, ref object objProperties)
		{
			// The start time and ran flag are set before the test runs, so they are recorded even
			// when RunQTMTest throws.
			sender.RuntimeAttributes.TestStartTime = DateTime.Now;       //v4.5
			sender.RuntimeAttributes.TestRan = true;                     //v4.5
            sender.RunQTMTest(sender.Properties.RealName, containerName, ref objParams, ref objProperties);  //v4.5
        }

		/// <summary>
		/// This is used to call GetResultsParamInfo for the test
		/// </summary>
		/// <param name="sender">The triggering test</param>
		/// <param name="obj">Some attributes</param>
		public override void GetResultsParamInfo(BaseTest sender, ref object obj) //v2.0
        {
            // Parameter and result info comes from the test itself; this target only forwards the
            // request.
            sender.GetResultsParamInfo(ref obj);                 //v3.6 Start
		}

		/// <summary>
		/// This is used to load the test container, can be DLL, VI, EXE
		/// </summary>
		/// <param name="testContainer">The test container (DLL, VI or EXE)</param>
		/// <param name="listOfTests">List of tests in the container seprated by ','</param>
		/// <returns>Returns the success result</returns>
        public override bool LoadContainer(QTMTestContainer testContainer, ref string listOfTests)
        {
            // Every path returns false unless a kernel load returns true, including an unmatched
            // container type that breaks out of the switch.
            bool lok;

            // The container path is used as given, so a relative name resolves against the process
            // working directory.
            if (File.Exists(testContainer.Name))
            {
                try
                {
                    switch (testContainer.ContainerType)                 //v2.0 High Level Switch Start
                    {
                        case QTMTestTypes.HiveTest:
                            bool hideSampleTestNameinTree = false;
                            // The kernel reports through the ref flag whether sample test names
                            // should be hidden in the tree, and the container copies it into
                            // HideTests.
                            lok = testContainer.theRegistry.scheduler.KernelMgr.LoadHiveTest(testContainer.Name, ref listOfTests, ref hideSampleTestNameinTree); //v3.1
                            testContainer.HideTests = hideSampleTestNameinTree; //v4.6
                            return lok;

                        case QTMTestTypes.ScriptTest:                            //v2.0
                            // Script and LabVIEW loads do not report a hide flag, so HideTests
                            // keeps whatever value it already had.
                            return testContainer.theRegistry.scheduler.KernelMgr.LoadScriptTest(testContainer.Name, ref listOfTests);
                            
                        case QTMTestTypes.LabVIEWTest:
                            return testContainer.theRegistry.scheduler.KernelMgr.LoadLabViewTest(testContainer.Name, ref listOfTests);

                        case QTMTestTypes.DotNetTest:
                            bool hideSampleTestNameinTree1 = false;
                            lok =  testContainer.theRegistry.scheduler.KernelMgr.LoadDotNetTest(testContainer.Name, ref listOfTests, ref hideSampleTestNameinTree1); //v3.2
                            testContainer.HideTests = hideSampleTestNameinTree1; //v4.6
                            return lok;

                        // DotNetTestEx containers are loaded by the same kernel call as
                        // DotNetTest.
                        case QTMTestTypes.DotNetTestEx:
                        bool hideSampleTestNameinTree2 = false;
                        lok =  testContainer.theRegistry.scheduler.KernelMgr.LoadDotNetTest(testContainer.Name, ref listOfTests, ref hideSampleTestNameinTree2); //v3.2
                        testContainer.HideTests = hideSampleTestNameinTree2; //v4.6
                        return lok;
                    }
                }
                catch (Exception ex)
                {
                    // A load exception is shown to the user and the method then returns false, so
                    // callers see a failure and never the exception.
                    AppMessageDialog.Show(testContainer.Name + " load failed. \nException " + ex.Message + "\nHint:\n*Dependencies not found.",
                                              "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Error);
                }
            }
            else
            {
                // A missing file is reported as a warning and not as an error.
                AppMessageDialog.Show(testContainer.Name + " not found. Load failed.",
                                          "QSPR - Message Center", MessageBoxButtons.OK, MessageBoxIcon.Error, DialogResult.OK, MessageDialogType.Warning);
                return false;
            }
            return false;
        }

		/// <summary>
		/// This is used to unload a container
		/// </summary>
		/// <param name="containerType">Type of test container to unload. e.g. DLL, VI, EXE</param>
		/// <param name="name">Container name</param>
		public override void UnloadContainer(QTMTestTypes containerType, string name)
        {
            // An unmatched container type is ignored and nothing is unloaded.
            switch (containerType)                                              //v2.0 Start
            {
                case QTMTestTypes.HiveTest:
                    // The second argument to UnloadHiveTest is always false here.
                    theRegistry.scheduler.KernelMgr.UnloadHiveTest(name, false);  //v3.1
                    break;

                case QTMTestTypes.ScriptTest: 
                    theRegistry.scheduler.KernelMgr.UnloadScriptTest(name); //v3.1
                    break;

                case QTMTestTypes.LabVIEWTest:
                    theRegistry.scheduler.KernelMgr.UnloadLabViewTest(name); //v3.1
                    break;

                case QTMTestTypes.DotNetTest:
                    theRegistry.scheduler.KernelMgr.UnloadDotNetTest(name);  //v3.2                       
                    break;

                case QTMTestTypes.DotNetTestEx:
                // DotNetTestEx containers are unloaded through the DotNet kernel, matching how
                // they are loaded.
                theRegistry.scheduler.KernelMgr.UnloadDotNetTest(name);  //v3.2                       
                break;
            }                                                            //v2.0 End
        }

		/// <summary>
		/// This is used to call GetAllParamInfo for the test
		/// </summary>
		/// <param name="sender">The triggering test</param>
		/// <param name="realName">Test name</param>
		/// <param name="containerName">Holder/parent path of test</param>
		/// <param name="obj">Some attributes</param>
		public override void GetAllParamInfo(BaseTest sender, string realName, string containerName, ref object obj)
		{
			sender.GetAllParamInfo(realName, containerName, ref obj);    //v3.6
		}

		/// <summary>
		/// This is used to stop running test on This PC
		/// </summary>
		/// <param name="sender">The test to stop</param>
		public override void StopTest(BaseTest sender)
        {
            sender.StopQTMTest();
		}

		/// <summary>
		/// This is used to to call On Test Message
		/// </summary>
		/// <param name="msgType">The message type</param>
		/// <param name="testFullPath">Relative path of the test. Like FullNameSpace@TestName</param>
		/// <param name="result">The result of the test</param>
		public override void OnTestMessage(TestMsgType msgType, string testFullPath, TestResult result)
        {
            // Only the message type reaches the kernel manager; the test path and result are
            // dropped on this target.
            theRegistry.scheduler.KernelMgr.OnTestMessage(msgType);
		}

        /*--- QTMCommands Kernel Implementation --*/
        //---------------------GV Start-----------------------------v2.0--
		/// <summary>
		/// Sets a string global variable with given name and value
		/// </summary>
		/// <param name="Name">the global variable name</param>
		/// <param name="Value">The value to set for</param>
		public override void SetGlobalVariable(string Name, string Value)
        {
            theRegistry.scheduler.Env.GlobalVariable.SetGlobalVariable(Name, Value);
		}

		/// <summary>
		/// Sets an object type global variable with given name
		/// </summary>
		/// <param name="Name">The name of the global variable</param>
		/// <param name="Value">The value to set for</param>
		public override void SetGlobalVariable(string Name, object Value)
        {
            theRegistry.scheduler.Env.GlobalVariable.SetGlobalVariableObject(Name, Value);
		}

		/// <summary>
		/// Sets a numeric global variable with given name and value
		/// </summary>
		/// <param name="Name">The name of the global variable</param>
		/// <param name="Value">The value to set</param>
		public override void SetGlobalVariable(string Name, int Value)
        {
            // CTSUI_STOP and CTSUI_ABORT are never set through the integer overload, even after
            // trimming; the string and object overloads do not have this check.
            if (Name.Trim() == "CTSUI_STOP" || Name.Trim() == "CTSUI_ABORT") return;
            // The integer is stored as its string form, so it lands in the same store as the
            // string overload.
            theRegistry.scheduler.Env.GlobalVariable.SetGlobalVariable(Name, Value.ToString());
		}
        //------------------------------------------------------------GV End--------v2.0--

		/// <summary>
		/// Returns whether a test or not to start running
		/// </summary>
		/// <param name="message"></param>
		/// <returns>Always true</returns>
        public override bool MenuMessages(string message)
        {
            // This target never vetoes a test start.
            return true;
        }

		/// <summary>
		/// This is called to get information about the different test types
		/// </summary>
		/// <param name="testType">The type to extract information</param>
		/// <param name="containerNames">The list of containers</param>
		/// <returns>Returns true if extraction is success. Otherwise false</returns>
        public override bool GetContainerNames(QTMTestTypes testType, out string[] containerNames)
        {
            containerNames = null;
            string filter;

            try                                                                        //v2.0 Start
            {
                // An unmatched test type leaves the filter empty, so the dialog opens with no
                // filter entries.
                filter = "";
                switch (testType)
                {
                    case QTMTestTypes.HiveTest:
                        filter = "DLL files (*.DLL)|*.DLL|All files (*.*)|*.*";
                        break;

                    case QTMTestTypes.ScriptTest:
                        filter = "All files (*.*)|*.*|EXE files (*.exe)|*.exe|Batch Files (*.bat)|*.bat";
                        break;

                    case QTMTestTypes.LabVIEWTest:
                        filter = "VI files (*.VI)|*.VI|All files (*.*)|*.*";
                        break;

                    case QTMTestTypes.DotNetTest:                                       //v3.2
                        filter = "DLL files (*.DLL)|*.DLL|All files (*.*)|*.*";
                        break;

                    case QTMTestTypes.DotNetTestEx:
                    filter = "DLL files (*.DLL)|*.DLL|All files (*.*)|*.*";
                    break;
                }
                OpenFileDialog ofd = new OpenFileDialog();
                ofd.Filter = filter;
                // FilterIndex is 1-based, so the first pattern listed for the type is selected by
                // default; for script tests that is all files.
                ofd.FilterIndex = 1;
                ofd.RestoreDirectory = true;
                ofd.Multiselect = true;
                // Cancelling the dialog returns false with containerNames left null.
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    containerNames = ofd.FileNames;
                    return true;
                }
            }
            catch
            {
            }
            // Any exception from the dialog is swallowed and reported only as false.
            return false;
		}

		/// <summary>
		/// Closes HiveKernel, TestKernel, NetKernel
		/// </summary>
        public override void CloseKernels() //v3.3
        {
            // Each kernel is shut down in turn, and an exception from one stops the shutdown of
            // those after it.
            theRegistry.scheduler.KernelMgr.ShutdownHiveKernel();   //v2.0
            theRegistry.scheduler.KernelMgr.ShutdownScriptKernel(); //v2.0
            theRegistry.scheduler.KernelMgr.ShutdownLabVIEWKernel();    //v2.0
            theRegistry.scheduler.KernelMgr.ShutdownDotNetKernel();   //v3.4
		}
        #endregion

        #region Properties

		/// <summary>
		/// Getter Exposes the QTMTarget Type
		/// </summary>
        public override QTMTargetType TargetType
        {
            get
            {
                return QTMTargetType.ThisPC;
            }
        }
        #endregion
    }
}
