/*
 * Hosts .NET test assemblies for a test manager: it loads each assembly either into the current
 * AppDomain or into its own shadow-copying child domain, lists its test and non-test methods,
 * offers a parameter selection dialog, and runs single tests by reflection. A run request is
 * packed into MethodData and executed on a separate thread by RunDotNetTest, which finds the class
 * and method in the shared TestRegistry, creates or reuses an instance, feeds input properties and
 * arguments, invokes the method, collects outputs and reports a result code through OnTestDone.
 * The registry and domainList are the shared state: loading fills them and UnLoadTestDLL empties
 * them, while the description and parameter queries look assemblies up there by name and so only
 * find assemblies loaded earlier. Debug-window events raised by the environment are re-raised
 * unchanged through the kernel's own public events.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections;
using System.Threading;
using System.Reflection;
using System.Windows.Forms;
using System.Diagnostics;
using RALNOZA.QTMDotNetKernelInterface.Environment;
using RALNOZA.QTMDotNetKernelInterface.Evaluation;
using RALNOZA.QTMDotNetKernel.Handlers;
using RALNOZA.QTMDotNetKernel.Registry;
using RALNOZA.QTMDotNetKernel.Dialogs;
using RALNOZA.QTMInterface;
using RALNOZA.QsprShared.Trace;

namespace RALNOZA.QTMDotNetKernel
{
    /// <summary>
    /// Deriving from MarshalByRefObject lets hosts in other AppDomains hold the kernel through a
    /// proxy, so its calls and events reach this one object by reference rather than acting on a
    /// copy.
    /// </summary>
    [Serializable()]
    public class DotNetKernel : MarshalByRefObject
    {
        /// <summary>
        /// Separates namespace, class and method in a test name such as "Ns.Cls.Method";
        /// RunDotNetTest and GetTestMethod take the text after the last separator as the method and
        /// everything before it as the class.
        /// </summary>
        internal const char CLASS_SEP = '.';
        /// <summary>
        /// Result codes from ParseResult when the return text is judged by the fail pattern: a
        /// match gives iFailed, no match gives iPassed, and a pattern that cannot be evaluated
        /// gives iException.
        /// </summary>
        internal const int iPassed = 1;
        internal const int iFailed = 0;
        internal const int iException = -1;
        internal const string FALSE = "FALSE";
        /// <summary>
        /// Splits the string built by GetTestList into the test methods before it and the non-test
        /// methods after it.
        /// </summary>
        public const char TEST_SEP = '§';

        #region delegate section

        /// <summary>
        /// Raised once per finished run with the descriptive name, the result code and either the
        /// output parameter object or the exception that stopped the run.
        /// </summary>
        public event TestDoneEventHandler OnTestDone;
        /// <summary>
        /// These events mirror the environment's debug-message events one to one; the constructor
        /// wires each environment event to a protected forwarder that raises the matching event
        /// here.
        /// </summary>
        public event TextOutEventHandler OnTextOut;
        public event PrintDebugEventHandler OnPrintDebug;
        public event ClearDebugMsgEventHandler OnClearDebugMsg;
        public event SaveDebugMsgEventHandler OnSaveDebugMsg;
        public event ClearAllDebugMsgEventHandler OnClearAllDebugMsg;
        public event SaveAllDebugMsgEventHandler OnSaveAllDebugMsg;
        public event TPL2WindowEventHandler OnTPL2WindowMsg;
        public event HTMLWindowEventHandler OnHTMLWindowMsg;
        public event GenericMsgEventHandler OnGenericMsg;
        public event GenericParamMsgEventHandler OnGenericParamMsg;
        public event CustomMsgEventHandler OnCustomMsg;
        public event SetDebugWindowInFocusEventHandler OnSetDebugWindowInFocusMsg;
        public event RemoveDebugWindowEventHandler OnRemoveDebugWindowMsg;
        #endregion

        /// <summary>
        /// Holds the TestAssembly objects loaded through this kernel, keyed by assembly name;
        /// RunDotNetTest, GetTestMethod and GetAllParamInfo look assemblies up here.
        /// </summary>
        public TestRegistry registry = new TestRegistry();
        /// <summary>
        /// Child AppDomains made by createDomain, each with the assembly name as its friendly name,
        /// which is how FindDomain finds them again and UnLoadTestDLL unloads them.
        /// </summary>
        public ArrayList domainList = new ArrayList();

        /// <summary>
        /// Passed to the registry and to constructors of QSPRTest subclasses, and the source of the
        /// debug-message events forwarded by this kernel.
        /// </summary>
        private QSPREnvironment Env;
        /// <summary>
        /// Chooses in startThreadPool between a dedicated thread per run, used while this stays
        /// false as initialised, and a ThreadPool work item.
        /// </summary>
        private bool useThreadPool = false;

        /// <summary>
        /// Subscribes to each debug-message event of the environment so that messages written to
        /// Env.DebugMessage reach whoever listens to this kernel's own events.
        /// </summary>
        public DotNetKernel(QSPREnvironment env)
        {
            Env = env;
            // The registry receives the same environment before any assembly is added to it.
            registry.Environment = Env;

            Env.DebugMessage.OnTextOut += new DotNetTextOutEventHandler(
                this.TextOut);
            Env.DebugMessage.OnPrintDebug += new DotNetPrintDebugEventHandler(
                this.PrintDebug);
            Env.DebugMessage.OnSaveDebugMsg += new DotNetSaveEventHandler(
                this.SaveDebugMsg);
            Env.DebugMessage.OnClearDebugMsg += new DotNetClearEventHandler(
                this.ClearDebugMsg);
            Env.DebugMessage.OnClearAllDebugMsg += new DotNetClearAllEventHandler(
                this.ClearAllDebugMsg);
            Env.DebugMessage.OnSaveAllDebugMsg += new DotNetSaveAllEventHandler(this.SaveAllDebugMsg);
            Env.DebugMessage.OnTpl2WindowMsg += new DotNetTpl2WindowEventHandler(
                this.TPL2WindowMessage);
            Env.DebugMessage.OnHTMLWindowMsg +=new DotNetHTMLWindowEventHandler(
                this.HTMLWindowMessage);
            Env.DebugMessage.OnGenericMsg += new DotNetGenericMessageEventHandler(
                this.GenericMessage);
            Env.DebugMessage.OnGenericParamMsg += new DotNetGenericParamMessageEventHandler(
                this.GenericParamMessage);
            Env.DebugMessage.OnCustomMsg += new DotNetCustomMessageEventHandler(
                this.CustomMessage);
            Env.DebugMessage.OnSetDebugWindowInFocus += new SetDebugWindowInFocusEventHandler(
                this.SetDebugWindowInFocus);
            Env.DebugMessage.OnRemoveDebugWindow += new RemoveDebugWindowEventHandler(
                this.RemoveDebugWindow);           
        }

        #region kernel interface functions
        /// <summary>
        /// Fills listOfTests with the string from GetTestList and hideTests from the assembly, then
        /// returns whatever registry.Add returns. Any load failure is shown in a message box and
        /// gives false, so callers never see the exception itself.
        /// </summary>
        public bool LoadTestDLL(string assemblyName, ref string listOfTests, 
            bool isExclusive, ref bool hideTests)
        {
            try
            {
                TestAssembly testAssembly; 
		
		        // Exclusive loading goes through loadTestAssembly, which from the default domain
		        // places the assembly in its own child domain that UnLoadTestDLL can later unload
		        // as a whole; otherwise the assembly is built in the current domain.
		        if( isExclusive )
                {
                    testAssembly = loadTestAssembly(assemblyName);
                    Env.DebugMessage.Write("Temp", "Exclusively Loading Assembly: " 
                        + assemblyName);
		        }
                else
                {
                    testAssembly = new TestAssembly(assemblyName);
                    Env.DebugMessage.Write("Temp", "Loading Assembly: " 
                        + assemblyName);
		        }

                // The ref outputs are set before registry.Add runs, so they already hold values
                // even when that call returns false.
                listOfTests = GetTestList(testAssembly);
                hideTests = testAssembly.HideTests;

                return registry.Add(testAssembly);
            }
            catch(ReflectionTypeLoadException exs)
            {
                // Joins the message of each loader exception with newlines, so two failing types
                // give "first\nsecond", shown below the main exception message.
                string exsMsg = "";
                foreach(Exception ex in exs.LoaderExceptions)
                {
                    if( exsMsg.Length > 0 )
                    {
                        exsMsg += "\n";
                    }
                    exsMsg += ex.Message;
                }
                System.Windows.Forms.MessageBox.Show(exs.Message + "\n" + 
                    exsMsg, "QSPR Message Center - Assembly Load Failed");
		    }
            catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, 
                    "QSPR Message Center - Assembly Load Failed");
            }
	
            return false;
        }

        /// <summary>
        /// Walks every class and method, skipping system methods, and appends "Class.Method," to
        /// either the test list or the non-test list. With tests Ns.A.T1 and Ns.A.T2 and helper
        /// Ns.A.H the result is "Ns.A.T1,Ns.A.T2,§Ns.A.H,"; an assembly with no methods gives just
        /// the separator. An exception during the walk is swallowed and the lists built so far are
        /// returned.
        /// </summary>
        private string GetTestList(TestAssembly testAssembly)
        {
            string testList = "";
            string nonTestList = "";

            try
            {
                foreach (TestClass testClass in testAssembly.Classes.Values )
                {
                    foreach(TestMethod testMethod in testClass.Methods.Values)
                    {
                        if( false == testMethod.IsSystemMethod )
                        {
                            if( true == testMethod.IsTestMethod )
                            {
                                testList += testClass.FullName + "." + 
                                    testMethod.Name + ",";
                            }
                            else
                            {
                                nonTestList += testClass.FullName + "." + 
                                    testMethod.Name + ",";
                            }				
                        }
                    }
                }
            }
            catch
            {
            }
    
            return testList + TEST_SEP + nonTestList;
        }
        /// <summary>
        /// Non-exclusive assemblies live in the current domain and are only dropped from the
        /// registry. Exclusive ones are unloaded with their whole AppDomain, which releases every
        /// assembly loaded into it; false is returned when no domain of that name exists or when
        /// unloading throws.
        /// </summary>
        public bool UnLoadTestDLL(string assemblyName, bool isExclusive)
        {
            if( false == isExclusive )
            {
                Env.DebugMessage.Write("Temp", "Unloading Assembly: " 
                    + assemblyName);
                return registry.Remove(assemblyName);
            }
            else
            {
                try
                {
                    AppDomain myDomain = FindDomain(assemblyName);
		
                    if( null != myDomain )					
                    {
                        Env.DebugMessage.Write("Temp", 
                            "Unloading Exclusive Assembly: " + assemblyName);
                        // The domain leaves domainList before it is unloaded, so FindDomain cannot
                        // hand out an unloaded domain even if Unload or the registry removal then
                        // throws.
                        domainList.Remove(myDomain);
                        AppDomain.Unload(myDomain);
                        return registry.Remove(assemblyName);
                    }
                    return false;
                }
                catch(Exception ex)
                {
                    Env.DebugMessage.Write("QTM Error", ex.Message);
                    return false;
                }
            }
        }

        /// <summary>
        /// Returns as soon as the worker is started; the result arrives later through OnTestDone,
        /// raised from RunDotNetTest on the worker. objParameters and objProperties are passed by
        /// ref but only read here, the worker receiving the same objects through MethodData.
        /// </summary>
        public void RunTest(string assemblyName, string testName, 
            ref object objParameters, ref object objProperties, 
            bool fastModeSkipAll = false)
        {
            TraceMessage.WriteAlways(this.ToString(), 
                "ENTER: DotNetKernel.RunTest(" + testName + ")", 
                TraceMessageType.Normal);

            try
            {
                MethodData mData = new MethodData();
                mData.AssemblyName = assemblyName;
			    mData.TestName = testName;
                mData.Parameters = objParameters;
                mData.Properties = objProperties;
                mData.FastModeSkipAll = fastModeSkipAll;

                TraceMessage.WriteAlways(this.ToString(), 
                    "Starting threadpool thread to run dot net test: " + 
                    testName, TraceMessageType.Normal);

                // An exception while starting means RunDotNetTest never runs, so no OnTestDone
                // follows for this call; the error goes to the "QTM Error" debug window instead.
                startThreadPool(mData);
            }
            catch(Exception ex)
            {
                TraceMessage.WriteAlways(this.ToString(), 
                    "EXCEPTION: DotNetKernel.RunTest(" + testName + ") " + 
                    ex.ToString(), TraceMessageType.Normal);

                Env.DebugMessage.Write("QTM Error", ex.Message);
            }
    
            TraceMessage.WriteAlways(this.ToString(), 
                "EXIT: DotNetKernel.RunTest(" + testName + ")",
                TraceMessageType.Normal);
        }

        /// <summary>
        /// Worker body for one run. Failures after the PropertyHandler is built, including an
        /// unknown class or method, are caught at the end and reported as an EXCEPTION result, so a
        /// failing run is still announced through OnTestDone instead of ending silently.
        /// </summary>
        private void RunDotNetTest(Object stateObject)
        {
            TraceMessage.WriteAlways(this.ToString(), 
                "ENTER: DotNetKernel.RunDotNetTest()",
                TraceMessageType.Normal);

            MethodData mData = (MethodData)stateObject;

            // Built outside the try so its CreateNewInstance, FailString and DescriptiveName are
            // available both on success and in the exception path.
            PropertyHandler propHandler = new PropertyHandler(
                mData.Properties);

            try 
            {
                // "Ns.Cls.Run" gives methodName "Run" and a className of 10-3-1 = 6 characters,
                // "Ns.Cls". A name with no dot makes the length negative, Substring throws, and
                // the run is reported as an exception.
                string [] testPath = mData.TestName.Split(CLASS_SEP);
                string methodName = testPath[testPath.Length-1];
                string className = mData.TestName.Substring(0, 
                    mData.TestName.Length-methodName.Length-1);
                TestAssembly testAssembly = (TestAssembly) 
                    registry.Assemblies[mData.AssemblyName];
                TestClass testClass;
                
                // If the class lookup throws, the registry entry is replaced by a fresh load
                // through loadTestAssembly. In the default domain the new assembly is added here;
                // in a child domain loadTestAssembly has already added it, so it is not added
                // twice.
                try
                {
			        testClass = (TestClass)testAssembly.Classes[className];
                }
		        catch(Exception)
                {
			        registry.Remove(mData.AssemblyName);
			        testAssembly = loadTestAssembly(mData.AssemblyName);
			        if( AppDomain.CurrentDomain.IsDefaultAppDomain() )
			        {
			            registry.Add(testAssembly);
			        }
			        testClass = (TestClass)testAssembly.Classes[className];
		        }
		
		        TestMethod testMethod = (TestMethod)testClass.Methods[methodName];

                // Selections are cleared and rebuilt from this run's parameters so values from an
                // earlier run of the same method do not carry over.
                testMethod.ClearSelections();
                testMethod.CreateParameterSelections(mData.Parameters);

                // Instances are cached on the TestClass, so state set by one run of a class is
                // seen by later runs unless the properties ask for a new instance.
                object testInstance = testClass.Instance;

		        if( false == testMethod.Static ) 
                {
			        if( null == testInstance|| propHandler.CreateNewInstance == true ) 
                    {
				        object [] args = null;
				        // Subclasses of QSPRTest are constructed with the environment as their
				        // only argument; any other type needs a constructor without arguments,
				        // chosen by passing null args. Public and non-public declared constructors
				        // are both accepted.
				        if ( testClass.TestType.IsSubclassOf( 
                            typeof( QSPRTest ) ) ) 
                        {
					        args = new object [] { Env };
				        }
				        testInstance = testClass.TestType.InvokeMember( null, 
                            BindingFlags.DeclaredOnly | BindingFlags.Instance | 
                            BindingFlags.Public | BindingFlags.NonPublic | 
                            BindingFlags.CreateInstance, null, null, args );
				
                        testClass.Instance = testInstance;
			        }

                    // Input properties are pushed into the instance by name through reflection
                    // setters before the method runs; static tests have no instance, so they skip
                    // this and receive values only as arguments.
                    Hashtable inputProps = ParameterHandler.CreateInputProperties( 
                    testMethod.GetInputProperties(), mData.Parameters );

			        // Initialize input properties.
			        foreach( string inputName in inputProps.Keys ) 
                    {	
                        object [] inputProp = 
					        new object [] { inputProps[ inputName ] };

				        testClass.TestType.InvokeMember( inputName, 
                            BindingFlags.Instance | BindingFlags.Public | 
                            BindingFlags.NonPublic | BindingFlags.SetProperty, 
                            null, testInstance, inputProp );
			        }
		        }

                // The argument array is passed to InvokeMember, which writes ref and out parameter
                // values back into it; SetOutputArguments reads them from that same array after
                // the call.
                object arguments = ParameterHandler.CreateArguments( 
                    testMethod.GetArguments( false ), mData.Parameters );
		
                ParameterHandler.SetOutputParameterLimits( 
                    testMethod.Parameters, mData.Parameters );
                object [] argument = (object []) arguments;

                object testResult = null;

                // In fast mode every method except TestPlanStartup and TestPlanShutdown reports
                // SKIP without being invoked. The instance and its input properties are still
                // prepared above, and the output steps below still run with SKIP as the return
                // value.
                if( mData.FastModeSkipAll && 
                    CheckForFastModeSkipAllException(methodName) ) 
                {
                    testResult = TestResult.SKIP;
                }
                else if( !testMethod.Static )
                {
			        TraceMessage.WriteAlways(this.ToString(), 
                        "Running the non static method: " + 
                        methodName, TraceMessageType.Normal);
			        testResult = testClass.TestType.InvokeMember( 
                        methodName, BindingFlags.Instance | 
                        BindingFlags.Public | BindingFlags.NonPublic | 
                        BindingFlags.InvokeMethod, null, testInstance, argument );
                }
		        else 
                {
			        TraceMessage.WriteAlways(this.ToString(), 
                        "Running the static method: " + methodName, 
                        TraceMessageType.Normal);
			        // Static tests are looked up among public methods only, while instance tests
			        // may also be non-public.
			        testResult = testClass.TestType.InvokeMember( 
                        methodName, BindingFlags.Static | BindingFlags.Public | 
                        BindingFlags.InvokeMethod, null, null, argument );
		            }

                ParameterHandler.SetOutputArguments( testMethod.Parameters, 
                    argument );
                ParameterHandler.SetReturnValue( 
                    testMethod.Parameters, testResult );

		        if( !testMethod.Static ) 
                {
			        // Output properties are read back after the call; one marked as the return
			        // value takes testResult's text instead of calling a getter. Each property is
			        // handled in its own try, so a failing getter, or a null result for a
			        // return-value property, leaves that value unset without stopping the rest.
			        Hashtable outputProps = testMethod.GetOutputProperties();

			        ParameterHandler.SetOutputProperties( 
                        outputProps, mData.Parameters );

			        foreach( TestParameter testParameter in outputProps.Values ) 
                    {
				        try 
                        {
					        if( testParameter.ReturnValue ) 
                            {
						        testParameter.Value = testResult.ToString();
					        }
                            else 
                            {
						        object outputProp = 
                                    testClass.TestType.InvokeMember( 
                                    testParameter.Name, 
                                    BindingFlags.Instance | BindingFlags.Public | 
                                    BindingFlags.NonPublic | BindingFlags.GetProperty, 
                                    null, testInstance, null );
						        // Arrays go to SetOutputProperty whole; nullable properties record
						        // null as null; for other properties a null getter result leaves
						        // Value untouched.
						        if( testParameter.IsArray ) 
                                {
							        ParameterHandler.SetOutputProperty( 
                                        testParameter, (Array) outputProp );
						        }
                                else if( true == testParameter.IsNullable ) 
                                {
							        testParameter.Value = (null == outputProp )
                                        ? null : outputProp.ToString();
						        }
                                else if( null != outputProp )
                                {
							        testParameter.Value = outputProp.ToString();
						        }
					        }
				        }
				        catch 
                        {
				        }
			        }
		        }

		        testMethod.SetDynamicOutputParameters();

                object parameterObject = 
                    ParameterHandler.GetParameterObject( testMethod.Parameters );
                // A test that returns null, including a void method, yields an empty string, which
                // is then judged only by the fail pattern.
                string strResult = "";

                if( null != testResult )
                   strResult = testResult.ToString();

                // The fail pattern comes from this run's properties, so the same method can be
                // judged differently per call.
                int iResult = ParseResult( strResult, propHandler.FailString );

                TestDone(propHandler.DescriptiveName, 
                    iResult, parameterObject);
            }
            catch (Exception exc)
            {
                TraceMessage.WriteAlways(this.ToString(), 
                    "EXCEPTION: DotNetKernel.RunDotNetTest() " + exc.ToString(), 
                    TraceMessageType.Normal);

                // The exception object itself is passed as the parameters argument, so listeners
                // get the cause instead of an output parameter object.
                TestDone(propHandler.DescriptiveName, 
                    (int)TestResult.EXCEPTION, exc);
            }

	        TraceMessage.WriteAlways(this.ToString(), 
                "EXIT: DotNetKernel.RunDotNetTest()", 
                TraceMessageType.Normal);
        }

        /// <summary>
        /// Returns true when a method may be skipped in fast mode. The comparison ignores case, so
        /// "testplanstartup" and "TESTPLANSHUTDOWN" are both exempt and run normally.
        /// </summary>
        private bool CheckForFastModeSkipAllException(string name) 
        {
	        if( string.Compare( name, "TestPlanStartup", true ) == 0 
                || string.Compare( name, "TestPlanShutdown", true ) == 0 ) 
            {
		        return false;
	        }

	        return true;
        }

        public void StopTest()
        {
        }

        #endregion

        #region thread functions
        /// <summary>
        /// From the default domain it reuses the child domain named after the assembly or creates
        /// one, then constructs the TestAssembly inside it. That path returns without registering,
        /// so callers add the result themselves, as LoadTestDLL and RunDotNetTest do.
        /// </summary>
        private TestAssembly loadTestAssembly(string assemblyName)
        {
            TestAssembly testAssembly;
	
	        // Only from the default AppDomain (Id 1 on .NET, 0 under Mono) is a separate domain
	        // found or created; when this code already runs inside a child domain, the assembly is
	        // loaded in place and registered directly.
	        if( AppDomain.CurrentDomain.IsDefaultAppDomain() ) 
            {      
		        AppDomain myDomain = FindDomain(assemblyName);

		        // If domain is not found create a new domain
		        if( null == myDomain ) 
                {
			        myDomain = createDomain(assemblyName);
                }

		        testAssembly = initializeTestAssembly(assemblyName, myDomain);
	        }
	        else 
            {
		        testAssembly = new TestAssembly(assemblyName);
		        registry.Add(testAssembly);
	        }

	        return testAssembly;
        }

        /// <summary>
        /// Starts RunDotNetTest with the MethodData as its state object; a dedicated thread gets a
        /// name and above-normal priority, otherwise the run is queued on the shared ThreadPool.
        /// Either way this returns without waiting for the test.
        /// </summary>
        private void startThreadPool(MethodData mData)
        {
            TraceMessage.WriteAlways(this.ToString(), 
                "ENTER: DotNetKernel.startThreadPool()",
                TraceMessageType.Normal);

            if ( !useThreadPool ) 
            {
		        // create this thread
		        Thread mThread = new Thread( 
                    new ParameterizedThreadStart( RunDotNetTest ) );
		        mThread.Priority = System.Threading.ThreadPriority.AboveNormal;
		        mThread.Name = "Running test Thread";
		        mThread.Start( mData );
	        }
	        else 
            {			
		        ThreadPool.QueueUserWorkItem(new 
                    WaitCallback(RunDotNetTest), mData);			
	        }

            TraceMessage.WriteAlways(this.ToString(), 
                "EXIT: DotNetKernel.startThreadPool()",
                TraceMessageType.Normal);
        }
		
        /// <summary>
        /// Linear search of domainList by friendly name. The loop leaves i equal to count only when
        /// nothing matched, and that case becomes null; for an empty list the loop never runs, i
        /// stays 0, equal to count, and null is returned too.
        /// </summary>
        private AppDomain FindDomain(string assemblyName)
        {
            int i = 0;
            int count = domainList.Count;
            string domainName = "";
            AppDomain curDomain = null;

            for(i=0; i<count; i++)
            {
                curDomain = (AppDomain)domainList[i];
                domainName = curDomain.FriendlyName;

                if( domainName == assemblyName )
                {
                    break;
                }
            }

            if( i == count )
            {
                curDomain = null;
            }

            return curDomain;
        }

        /// <summary>
        /// Each child domain is named after the assembly, which FindDomain depends on. Shadow
        /// copying makes the domain load copies of the files, so the original files are not locked
        /// while loaded.
        /// </summary>
        private AppDomain createDomain(string assemblyName)
        {
            AppDomainSetup mySetup = new AppDomainSetup();
            mySetup.ShadowCopyFiles = "true";
            AppDomain myDomain = AppDomain.CreateDomain(assemblyName, null, 
                mySetup);
            // Only domains added here are searched by FindDomain and unloaded by UnLoadTestDLL.
            domainList.Add(myDomain);
		
            return myDomain;
        }

        /// <summary>
        /// Constructs the TestAssembly inside the target domain from this kernel's own assembly,
        /// handing the assembly name to its constructor, and unwraps the result for use from the
        /// calling domain.
        /// </summary>
        private TestAssembly initializeTestAssembly (string assemblyName, 
            AppDomain myDomain)
        {
            object [] args = new object [] { assemblyName };	
            TestAssembly testAssembly = (TestAssembly) myDomain.CreateInstanceAndUnwrap( 
	            Assembly.GetExecutingAssembly().FullName, 
	            "RALNOZA.QTMDotNetKernel.Registry.TestAssembly", false, BindingFlags.Default, 
                null, args, null, null );
            return testAssembly;
        }

        /// <summary>
        /// Lists the full names of all assemblies loaded into the domain this code is running in.
        /// </summary>
        private string [] DebugDomain()
        {
            AppDomain currentDomain = AppDomain.CurrentDomain;
            string name = currentDomain.FriendlyName;
            
            Assembly [] assems = currentDomain.GetAssemblies();
            string [] strs = new string [ assems.Length ];
            
            for( int i = 0; i < assems.Length; i++ )
            {
                strs[i] = assems[i].FullName;
            }

            return strs;
        }

        /// <summary>
        /// The exact texts "SKIP", "FAILED" and "PASSED", compared case-sensitively, map straight
        /// to their TestResult values. Any other text is searched with failString as a regular
        /// expression: with failString "ERR", "ERR 42" gives iFailed and "OK" gives iPassed. A null
        /// or invalid pattern makes the Regex constructor throw, which is caught and gives
        /// iException.
        /// </summary>
        private int ParseResult(string strResult, string failString)
        {
            try
            {
                if( strResult == nameof(TestResult.SKIP) )
                {
                    return (int)TestResult.SKIP;
                }
                else if( strResult == nameof(TestResult.FAILED) )
                {
                    return (int)TestResult.FAILED;
                }
                else if( strResult == nameof(TestResult.PASSED) )
                {
                    return (int)TestResult.PASSED;
                }

                Regex regEx = new Regex( failString );
                MatchCollection matches = regEx.Matches(strResult);

                if( matches.Count > 0 )
                {
                    return iFailed;
                }

                return iPassed;
            }
            catch {}

            return iException;
        }

        public void Shutdown()
        {
        }
#endregion

        #region option dialog
        /// <summary>
        /// Loads the assembly as LoadTestDLL does but without registering it, marks the current
        /// selections from listOfTestParameter and shows the selection dialog. Only on OK is
        /// listOfTestParameter replaced by a new table of selections and true returned; a cancel or
        /// a load error returns false with the reference unchanged.
        /// </summary>
        public bool Options(string assemblyName, 
            ref Hashtable listOfTestParameter, bool isExclusive)
        {
            try
            {
                TestAssembly testAssembly;

                // load assembly into a new domain
                if (true == isExclusive)
                {
                    AppDomain myDomain = FindDomain(assemblyName);

                    // If domain is not found create a new domain
                    if (null == myDomain)
                    {
                        myDomain = createDomain(assemblyName);
                    }

                    testAssembly = initializeTestAssembly(assemblyName, myDomain);
                }
                // load assembly into the main AppDomain
                else
                {
                    testAssembly = new TestAssembly(assemblyName);
                }

                testAssembly.CreateTestSelections(listOfTestParameter);
                DotNetTestSelectionUI dotNetTestOption = 
                    new DotNetTestSelectionUI(testAssembly);

                if(dotNetTestOption.ShowDialog() == DialogResult.OK)
                {
                    CreateTestParamList(testAssembly, out listOfTestParameter);
                    return true;
                }
            }
            catch(ReflectionTypeLoadException exs)
            {
                string exsMsg = "";
                foreach(Exception ex in exs.LoaderExceptions)
                {
                    if(exsMsg.Length > 0)
                    {
                        exsMsg += "\n";
                    }
                    exsMsg += ex.Message;
                }
                System.Windows.Forms.MessageBox.Show(exs.Message + "\n" + 
                    exsMsg, "QSPR Message Center - Assembly Load Failed");
            }
            catch(Exception ex)
            {
                System.Windows.Forms.MessageBox.Show(ex.Message, 
                    "QSPR Message Center - Assembly Load Failed");
            }

            return false;
        }

        /// <summary>
        /// Splits at the last separator, so "Ns.Cls.M" gives class "Ns.Cls" and method "M". Lookups
        /// that fail throw here or in the caller, and the public callers catch that and return
        /// their defaults.
        /// </summary>
        private TestMethod GetTestMethod(string assemblyName, 
            string testName)
        {
            string className = testName.Substring( 0, 
                testName.LastIndexOf( CLASS_SEP ) );

            TestAssembly testAssembly = (TestAssembly)
                registry.Assemblies[assemblyName];
            TestClass testClass = (TestClass)testAssembly.Classes[className];
            TestMethod testMethod = (TestMethod)testClass.Methods[testName.Substring(
                testName.LastIndexOf( CLASS_SEP ) + 1 )];

            return testMethod;
        }

        /// <summary>
        /// Returns an empty string when the test cannot be found or has no description.
        /// </summary>
        public string GetTestDescription(string assemblyName, 
            string testName)
        {
            string strDescription = "";
            try
            {
                strDescription = GetTestMethod(assemblyName, 
                    testName).Description;

            }
            catch(System.Exception){}
            return strDescription;
        }

        public string GetTestErrorCode(string assemblyName, 
            string testName)
        {
            string errorCode = "";
            try
            {
                errorCode = GetTestMethod(assemblyName, 
                    testName).ErrorCode;
            }
            catch(System.Exception){}
            return errorCode;
        }
       
        public struct TestCaseProperties
        {
            public bool canAddToTestPlan;
            public bool isSetupTest;
            public bool isTearDownTest;
            public bool isManual;
        }
        /// <summary>
        /// All four flags start false; the method is looked up once per flag, and if a lookup
        /// throws, that flag and the ones after it stay false while earlier ones keep the values
        /// already read.
        /// </summary>
        public TestCaseProperties GetTestCaseProperties(string assemblyName, 
            string testName)
        {
            TestCaseProperties properties;
            properties.canAddToTestPlan = false;
            properties.isSetupTest = false;
            properties.isTearDownTest = false;
            properties.isManual = false;
            try
            {
                properties.canAddToTestPlan = GetTestMethod(assemblyName, 
                    testName).CanAddToTestPlan;
                properties.isSetupTest = GetTestMethod(assemblyName, 
                    testName).IsSetupTest;
                properties.isTearDownTest = GetTestMethod(assemblyName, 
                    testName).IsTearDownTest;
                properties.isManual = GetTestMethod(assemblyName, 
                    testName).IsManual;
            }
            catch(System.Exception){}
            return properties;
        }

        /// <summary>
        /// Rebuilds the table from scratch, one entry per selected non-system method keyed
        /// "Class.Method" with its checked parameters as value. Hashtable.Add throws on a duplicate
        /// key; that and any other error end the walk silently, keeping the entries added so far.
        /// </summary>
        private void CreateTestParamList(TestAssembly testAssembly, 
            out Hashtable listOfTestParameter)
        {
            listOfTestParameter = new Hashtable();

            try
            {
                foreach (TestClass testClass in testAssembly.Classes.Values )
                {
                    foreach(TestMethod testMethod in testClass.Methods.Values)
                    {
                        if( false == testMethod.IsSystemMethod )
                        {
                            if(testMethod.Selected)
                            {
                                string testName = testClass.FullName + "." + 
                                    testMethod.Name;

                                object objParameters = 
                                    ParameterHandler.GetParameterObject(
                                    testMethod.CheckedParametersSortedList);


                                listOfTestParameter.Add(testName, 
                                    objParameters);
                            } 		
                        }
                    }
                }
            }
            catch
            {
            }
        }
        #endregion

        #region option helper functions

        /// <summary>
        /// Fills objParameters with a three-element array: argument parameters, custom properties
        /// and non-custom properties of the method. The name is split before the try, so a name
        /// without a dot throws to the caller, while lookup failures inside the try leave
        /// objParameters unchanged.
        /// </summary>
        public void GetAllParamInfo(string assemblyName, string testName, 
            ref object objParameters)
        {
            string [] testPath = testName.Split(CLASS_SEP);
            string methodName = testPath[testPath.Length-1];
            string className = testName.Substring(0, 
                testName.Length-methodName.Length-1);

            try
            {
                TestAssembly testAssembly = (TestAssembly)
                    registry.Assemblies[assemblyName];
                TestClass testClass = (TestClass)
                    testAssembly.Classes[className];
                TestMethod testMethod = (TestMethod)testClass.Methods[methodName];
                object objInputParameters = 
                    ParameterHandler.GetParameterObject(
                    testMethod.GetArgumentsList());
                object objCustomParameters = 
                    ParameterHandler.GetParameterObject(
                    testMethod.GetCustomProperties());
                object objNonCustomParameters = 
                    ParameterHandler.GetParameterObject(
                    testMethod.GetNonCustomProperties());
                object [] objAllParameters = new object [] { objInputParameters,
                    objCustomParameters, objNonCustomParameters };

                objParameters = objAllParameters;
            }
            catch
            {
            }
        }
        #endregion

        #region event handlers
        /// <summary>
        /// Called from RunDotNetTest, so listeners run on the worker thread that executed the test,
        /// not on the caller of RunTest.
        /// </summary>
        protected void TestDone(string testName, int iResult, 
            object parameters)
        {
            TraceMessage.WriteAlways(this.ToString(), 
                "ENTER: DotNetKernel.TestDone(" + testName + ")",
                TraceMessageType.Normal);

            if (OnTestDone != null)
                OnTestDone(testName, iResult, parameters);

            TraceMessage.WriteAlways(this.ToString(), 
                "EXIT: DotNetKernel.TestDone(" + testName + ")", 
                TraceMessageType.Normal);
        }

        /// <summary>
        /// Each forwarder below raises its public event only when someone has subscribed, so
        /// messages are dropped while nobody listens.
        /// </summary>
        protected void TextOut( string windowName, string windowText, 
            TraceLevel traceLevel )
        {
            if( OnTextOut != null )
                OnTextOut( windowName, windowText, traceLevel );
        }
        
        protected void PrintDebug( string windowName, 
            PrintMsgOptions IsHeader, params string[] Values )
        {
            if( OnPrintDebug != null )
                OnPrintDebug( windowName, IsHeader, Values );
        }

        protected void ClearDebugMsg( string windowName )
        {
            if( OnClearDebugMsg != null )
                OnClearDebugMsg( windowName );
        }

        protected void SaveDebugMsg( string windowName, bool appendText )
        {
            if( OnSaveDebugMsg != null )
                OnSaveDebugMsg( windowName, appendText );
        }

        protected void ClearAllDebugMsg()
        {
            if( OnClearAllDebugMsg != null )
                OnClearAllDebugMsg();
        }

        protected void SaveAllDebugMsg( bool appendText )
        {
            if( OnSaveAllDebugMsg != null )
                OnSaveAllDebugMsg( appendText );
        }

        protected void TPL2WindowMessage( string windowName, 
            Tpl2Command command, Tpl2Info commandInfo )
        {
            if( OnTPL2WindowMsg != null )
                OnTPL2WindowMsg( windowName, command, commandInfo );
        }		
        protected void HTMLWindowMessage( string windowName, 
            HTMLCommand command, string textStr )
        {
            if( OnHTMLWindowMsg != null )
                OnHTMLWindowMsg( windowName, command, textStr );
        }

        /// <summary>
        /// The plugin type filter is passed through unchanged and defaults to
        /// EvaluationPluginTypes.All when the caller leaves it out.
        /// </summary>
        protected void GenericMessage(string messageType, GenericTestData data = null, byte pluginTypes = (byte)EvaluationPluginTypes.All, 
            string pluginNames = "")  
        {
            if( OnGenericMsg != null )
                OnGenericMsg( messageType, data, pluginTypes, pluginNames);
        }

        protected void GenericParamMessage(string messageType, string id = "", string name = "", string value = "", 
            string units = "", string lowerLimit = "", string upperLimit = "", byte pluginTypes = (byte)EvaluationPluginTypes.All, 
            string pluginNames = "")  
        {
            if( OnGenericParamMsg != null )
                OnGenericParamMsg( messageType, id, name, value, units, lowerLimit, upperLimit, pluginTypes, pluginNames);
        }        

        protected void CustomMessage( object customData, byte pluginTypes = (byte)EvaluationPluginTypes.All, 
            string pluginNames = "" )
        {
            if( OnCustomMsg != null )
                OnCustomMsg( customData, pluginTypes, pluginNames );
        }

        protected void SetDebugWindowInFocus( string debugWindowName)
        {
            if(OnSetDebugWindowInFocusMsg != null)
            {
                OnSetDebugWindowInFocusMsg(debugWindowName);
            }
        }

        protected void RemoveDebugWindow( string debugWindowName)
        {
            if(OnRemoveDebugWindowMsg != null)
            {
                OnRemoveDebugWindowMsg(debugWindowName);
            }
        }
        #endregion
    }
}
