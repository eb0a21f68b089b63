/*
 * Runs a script file as an external process for one test. Input parameter values become
 * command-line arguments. When the script exits, its standard output is parsed for Output
 * parameter values, and the result and log text are raised through OnScriptDone and
 * OnScriptTextOut. RunTest builds the parameter list and Properties, checks that the file exists,
 * and queues RunScriptTest on the thread pool. RunScriptTest starts the process under the static
 * mutex, and script_Exited later collects its output and reports. With ExitAfterStart set, a timer
 * reports a pass instead of the exit handler. pScript, parameters, properties and the output
 * strings are instance fields that each run overwrites.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.IO;
using System.Threading;
using RALNOZA.QsprShared.Trace;

namespace RALNOZA.QTMScriptKernel
{
	/// <summary>
	/// Script Kernel
	/// </summary>
	public class ScriptKernel
	{
		/// <summary>
		/// These codes are passed to OnScriptDone; ExitCode maps process exit codes onto them.
		/// </summary>
		public const int iException = 2;
		public const int iFailed = 0;
		public const int iPassed = 1;

		/// <summary>
		/// These threads are created only when output is redirected, so otherwise they keep values
		/// from an earlier run, or null on a new kernel.
		/// </summary>
		Thread readStandardOutputThread;
		Thread readStandardErrorThread;

		public event ScriptDoneEventHandler OnScriptDone;
		public event ScriptTextOutEventHandler OnScriptTextOut;
		string standardOutput = "";
		string standardError = "";

		/// <summary>
		/// A new Process is made for each RunTest, and script_Exited compares its sender with this
		/// field to ignore older processes.
		/// </summary>
		Process pScript = new Process();

		ArrayList parameters = new ArrayList();
		Properties	properties = new Properties();

		/// <summary>
		/// Holds the script path only when Verb names an executable, and Arguments then puts it
		/// first, in quotes.
		/// </summary>
		string scriptFile ="";

		/// <summary>
		/// Static, so it is shared by every ScriptKernel in the process.
		/// </summary>
		public static Mutex mutTest = new Mutex(false);

		public ScriptKernel()
		{
		}

		/// <summary>
		/// Returns true as soon as the run is queued, before the script starts. Any failure, such
		/// as a missing file, is traced and rethrown as a general exception. The ref arguments are
		/// read but never assigned.
		/// </summary>
		public bool RunTest(string scriptFullName, ref object objParameters,	ref object scriptProperties)
		{
			TraceMessage.Write(this.ToString(), "ENTER: ScriptKernel.RunTest()", TraceMessageType.Channel1);

			try
			{
				// From here the kernel runs this test: the end of the script before it is no longer
				// reported (script_Exited).
				pScript = new Process();

				//Create the parameter table (Don't need a hashtable)
				ParameterHandler.CreateParameters(objParameters, out parameters);

				// Must run before sData is built, because sData carries this same properties
				// instance.
				CreateProperties(scriptProperties);

				if(!File.Exists(scriptFullName))
					throw new Exception();

				ScriptData sData = new ScriptData();

				sData.ScriptFullName = scriptFullName;
				sData.ScriptProperties = properties;
				
				//Run test on threadpool
				ThreadPool.QueueUserWorkItem(new WaitCallback(RunScriptTest), sData);

				return true;
			}
			catch(Exception ex)
			{
				TraceMessage.Write(this.ToString(), "EXCEPTION: ScriptKernel.RunScriptTest() " + ex.ToString(), TraceMessageType.Channel1);
				throw new Exception("Test couldn't be started");
			}
		}

		internal void RunScriptTest(object stateInfo)
		{
			TraceMessage.Write(this.ToString(), "ENTER: ScriptKernel.RunScriptTest()", TraceMessageType.Channel1);

			try
            {
				//one test is run at the time
				mutTest.WaitOne();

				// Reset so that a run without an .EXE verb does not pass on the previous script
				// path.
				scriptFile = "";

                ScriptData scriptData = (ScriptData)stateInfo;

                // Setup the process with the ProcessStartInfo class.
                standardError = "";
                standardOutput = "";
                pScript.StartInfo.FileName = scriptData.ScriptFullName;
                pScript.StartInfo.RedirectStandardOutput = scriptData.ScriptProperties.RedirectStandardOutput;
				pScript.StartInfo.RedirectStandardError = scriptData.ScriptProperties.RedirectStandardOutput;
                pScript.StartInfo.CreateNoWindow = scriptData.ScriptProperties.CreateNoWindow;

                // A verb containing ".EXE" in any case is run as the program, with the script path
                // as its first argument. For example, Verb "runner.exe" and script C:\t\a.py give
                // FileName runner.exe and arguments starting "\"C:\t\a.py\"". Any other verb is
                // passed as the start verb.
                if (scriptData.ScriptProperties.Verb.Trim().Length > 0)
                {
                    if ( scriptData.ScriptProperties.Verb.Trim().ToUpper().Contains(".EXE") )
                    {
                        pScript.StartInfo.FileName = scriptData.ScriptProperties.Verb.Trim();
                        scriptFile = scriptData.ScriptFullName;
                    }
                    else
                    {
                        pScript.StartInfo.Verb = scriptData.ScriptProperties.Verb;
                    }
                }

                if (scriptData.ScriptProperties.WorkingDirectory.Trim().Length > 0)
                {
                    pScript.StartInfo.WorkingDirectory = scriptData.ScriptProperties.WorkingDirectory;
                }

				pScript.StartInfo.UseShellExecute = scriptData.ScriptProperties.UseShellExecute;

				//Arguments to the script
				pScript.StartInfo.Arguments = this.Arguments;

				//Exit events
				pScript.EnableRaisingEvents = true;

				if ( ! scriptData.ScriptProperties.ExitAfterStart)
				{
					pScript.Exited += new EventHandler(script_Exited);
				}

				//Output debugging
				ScriptTextOut(properties.DebugWindowName, "CommandLine :" + scriptData.ScriptFullName + " " + Arguments);

                // Start the process.
				try
				{
					pScript.Start();
				}
				catch (System.ComponentModel.Win32Exception ex)
				{
					// Only a start failure with exactly this message becomes a
					// FileNotFoundException naming the file; others are rethrown.
					if (ex.Message == "The system cannot find the file specified")
					{
						throw new System.IO.FileNotFoundException("The script test could not run because the file couldn't be found:\n" + pScript.StartInfo.FileName);
					}
					else
						throw ex;
				}

                // ReadToEnd blocks until the stream closes, so each stream gets its own thread and
                // both pipes drain at once.
                if (pScript.StartInfo.RedirectStandardOutput)
                {
                    readStandardOutputThread = new Thread(new ThreadStart(this.ReadStandardOutput));
					readStandardErrorThread = new Thread(new ThreadStart(this.ReadStandardError));

                    readStandardOutputThread.Start();
                    readStandardErrorThread.Start();
                }

				// Released once the process is running; an Exited event that fires earlier waits
				// here in script_Exited.
				mutTest.ReleaseMutex();

				if (scriptData.ScriptProperties.ExitAfterStart)
				{
					OnScriptSimulationData data = new OnScriptSimulationData();
					TimerCallback cb = new TimerCallback(this.TimerDone);
					// First fires after 300 ms; TimerDone disposes the timer on that call, so it
					// reports once.
					System.Threading.Timer t = new System.Threading.Timer(cb, data, 300, 1000);
					data.timer = t;
					data.Test = scriptData;
				}
			}
			catch (Exception ex)
			{
				TraceMessage.Write(this.ToString(), "EXCEPTION: ScriptKernel.RunScriptTest() " + ex.ToString(), TraceMessageType.Channel1);
				mutTest.ReleaseMutex();

				// The exception itself is passed as the parameters object, with result iException.
				ScriptDone(properties.DescriptiveName, iException, ex);
			}

			TraceMessage.Write(this.ToString(), "EXIT: ScriptKernel.RunScriptTest()", TraceMessageType.Channel1);
		}


		void ReadStandardOutput()
		{
			standardOutput = pScript.StandardOutput.ReadToEnd();
		}

		void ReadStandardError()
		{
			standardError = pScript.StandardError.ReadToEnd();
		}

		/// <summary>
		/// Runs on the thread that raises Process.Exited.
		/// </summary>
		void script_Exited(object sender, System.EventArgs e)
		{
			TraceMessage.Write(this.ToString(), "ENTER: ScriptKernel.script_Exited()", TraceMessageType.Channel1);

			try
			{
				// Taking the mutex waits until this script's readers run. It is not held while the
				// output is awaited: a child of a script stopped on its time-out can keep that open,
				// and the next script's start does not wait for it.
				mutTest.WaitOne();
				mutTest.ReleaseMutex();

				//wait for the output to finish
				if (readStandardOutputThread != null)
				{
					// The string is assigned only when ReadToEnd returns, so a reader still
					// running after 2 s leaves it empty.
					readStandardOutputThread.Join(2000);
				}
				
				//wait for the error output to finish
				if (readStandardErrorThread != null)
				{
					readStandardErrorThread.Join(2000);
				}

				// A stopped script can end after the kernel has gone on to the next test (RunTest):
				// its end is not reported.
				mutTest.WaitOne();
				if (sender != pScript)
				{
					mutTest.ReleaseMutex();
					return;
				}

				//parse any output parameter values
				ScriptParser parser = new ScriptParser();
				// When Parse returns true, its values update the Output parameters, and its
				// OutputString replaces the raw text sent to the log.
				parser.InputString = standardOutput;
				if (parser.Parse())
				{
					UpdateParameters(parser.ParameterList);

					standardOutput = parser.OutputString;                    
				}

				// Update the parameters with what comes back from the script.
				object objParams = ParameterHandler.GetParameterObject(parameters);
				
				//Send debug output
                ScriptTextOut(properties.DebugWindowName, standardOutput);
				// Error text goes to the debug window name with " - ERROR" added.
				ScriptTextOut(properties.DebugWindowName + " - ERROR", standardError);

				//Send result
				ScriptDone(properties.DescriptiveName, ExitCode(pScript.ExitCode), objParams);
				mutTest.ReleaseMutex();
			}
			catch (Exception ex)
			{
				TraceMessage.Write(this.ToString(), "EXCEPTION: ScriptKernel.script_Exited() " + ex.ToString(), TraceMessageType.Channel1);
				mutTest.ReleaseMutex();
			}
			TraceMessage.Write(this.ToString(), "EXIT: ScriptKernel.script_Exited()", TraceMessageType.Channel1);
		}

		/// <summary>
		/// Holds the timer so that the callback can dispose it.
		/// </summary>
		class OnScriptSimulationData
		{
			public ScriptData Test;
			public System.Threading.Timer timer;
		}

		/// <summary>
		/// Reports iPassed with null parameters. The name is the trimmed DescriptiveName when that
		/// is not empty, and the script's full path otherwise.
		/// </summary>
		public void TimerDone(Object state)
		{
			OnScriptSimulationData data = null;
			try
			{
				data = (OnScriptSimulationData) state;
				data.timer.Dispose();
				data.timer = null;
			}
			catch {}
			finally
			{
				if (data != null)
				{
					string name = data.Test.ScriptFullName;
					if (data.Test.ScriptProperties.DescriptiveName != "")
					{
						name = data.Test.ScriptProperties.DescriptiveName.Trim();
					}
					

					ScriptDone(name, iPassed, null);
				}
			}
		}

        /// <summary>
        /// -1 maps to iException, other negative codes to iFailed, and zero or positive codes to
        /// iPassed; exit code 3, for example, gives iPassed.
        /// </summary>
        private int ExitCode(int code)
        {
            if (code == -1)
            {
                return iException;
            }
            if (code < 0)
            {
                return iFailed;
            }
            else
            {
                return iPassed;
            }
        }

		/// <summary>
		/// Raised on whichever thread called it: the thread pool, the Exited thread or the timer.
		/// </summary>
		protected virtual void ScriptDone(String testFullPath, int testResult, object parameters)
		{
			TraceMessage.Write(this.ToString(), "ENTER: ScriptKernel.ScriptDone(" + testFullPath + ")", TraceMessageType.Channel1);
        
			if (OnScriptDone != null)
			{
				OnScriptDone(testFullPath, testResult, parameters);
            }
			TraceMessage.Write(this.ToString(), "EXIT: ScriptKernel.ScriptDone(" + testFullPath + ")", TraceMessageType.Channel1);
		}

		protected virtual void ScriptTextOut(string windowName, string windowText)
		{
			if (OnScriptTextOut != null)
			{
				// Blank or whitespace-only text is not sent.
				if(windowText.Trim() != "")
				{
					OnScriptTextOut(windowName, windowText);
				}
			}
		}


		/// <summary>
		/// Expects an object[] in the order used below. Booleans are parsed with Convert.ToBoolean,
		/// so "True" or "false" in any case is accepted. A bad entry stops parsing, and the
		/// remaining fields keep their defaults.
		/// </summary>
		internal void CreateProperties(object objProperties)
		{
			// Update the properties object.
			try
			{
				properties = new Properties(); 
				
				object[] array = (object[])objProperties;

				properties.DescriptiveName = array[0].ToString();
				properties.TargetName = array[1].ToString();
				properties.RedirectStandardOutput = Convert.ToBoolean(array[2].ToString());
				properties.CreateNoWindow = Convert.ToBoolean(array[3].ToString());
				properties.UseShellExecute = Convert.ToBoolean(array[4].ToString());
				properties.Verb = array[5].ToString();
				properties.WorkingDirectory = array[6].ToString();
				properties.DebugWindowName = array[7].ToString();
				properties.ExitAfterStart = Convert.ToBoolean(array[8].ToString());
				
			}
			catch
			{
			}
		}



		/// <summary>
		/// Same rule as ParameterHandler.UpdateParameters, applied to this kernel's parameter list.
		/// </summary>
		private void UpdateParameters(Hashtable parameterTable)
		{
			foreach (Parameter param in parameters)
			{
                if (param.IOType == "Output")
                {
                    if (parameterTable.ContainsKey(param.Name.ToUpper()))
                    {
                        param.Value = (string)parameterTable[param.Name.ToUpper()];
                    }
                }


			}
		}


		private string Arguments
		{
			get
			{
				string args = "";

				try
				{
					// With no script path this gives " ". For example, Input values "5" and "abc"
					// give " 5 abc ", or "\"C:\t\a.py\" 5 abc " when scriptFile is set.
					args = (scriptFile.Length > 0 ? "\"" + scriptFile + "\"" : scriptFile) + " ";
					
					//Loop through the parameter list to create the arguments array
					foreach (Parameter param in parameters)
					{
						if (param.IOType == "Input")
							args += param.Value + " ";
					}
				}
				catch
				{
				}
				return args;
			}
		}



		public bool LoadTestDLL(string testDLL, ref string listOfTests)
		{
			FileInfo fi = new FileInfo(testDLL);
			// Only the file name is returned, followed by a comma; for example, C:\x\t.dll gives
			// "t.dll,".
			listOfTests = fi.Name + ",";

			return true;
		}



		public bool UnloadTestDLL(string TestDLL)
		{
			return true;
		}



		public bool CloseKernel()
		{
			try
			{
				// Errors such as no started process or an already exited one are ignored, and the
				// method always returns true.
				pScript.Kill();
			}
			catch {}

			return true;
		}



        /// <summary>
        /// A backslash split takes precedence, so "a/b\c.txt" gives "c.txt", "a\b/c" gives "b/c",
        /// and "dir/file.txt" gives "file.txt". The result is trimmed.
        /// </summary>
        public static string GetNameFromFullPath(string fullPath)
        {
            string name = fullPath;

            try
            {
                string[] winPart = fullPath.Split('\\');
                string[] unixPart = fullPath.Split('/');

                if (winPart.Length > 1)
                {
                    name = winPart[winPart.Length - 1];
                }
                else if (winPart.Length == 1 && unixPart.Length == 1)
                {
                    name = winPart[0];
                }
                else if (unixPart.Length > 1)
                {
                    name = unixPart[unixPart.Length - 1];
                }
            }
            catch
            {
            }

            return name.Trim();
        }

	}
}
