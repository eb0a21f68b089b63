using System;
using System.Collections;
using System.IO;
using System.Threading;
using RALNOZA.QsprShared.Trace;
using RALNOZA.QTMInterface;
using RALNOZA.QTMScriptKernel;

namespace RALNOZA.QTMLabViewKernel
{
	/// <summary>
	/// LabVIEW Kernel: runs a VI through the LabVIEW runtime. Input parameters are written to the
	/// VI's controls of the same name, output parameters are read from its indicators of the same
	/// name, and its boolean indicator "Result" decides pass or fail.
	/// </summary>
	public class LabViewKernel
	{
		// The result codes that TestMessageBroadCaster.OnTestDone compares with.
		public const int iException = (int)TestResult.Abort;
		public const int iFailed = (int)TestResult.Fail;
		public const int iPassed = (int)TestResult.Pass;

		public const string RESULT_INDICATOR = "Result";

		public event VIDoneEventHandler OnVIDone;

		LabVIEW.Application lvApp;

		/// <summary>
		/// VI references opened by LoadTestDLL, by VI path.
		/// </summary>
		Hashtable loadedVIs = new Hashtable();

		public LabViewKernel()
		{
		}

		public bool LoadTestDLL(string testDLL, ref string listOfTests)
		{
			GetVI(testDLL);

			FileInfo fi = new FileInfo(testDLL);
			listOfTests = fi.Name + ",";

			return true;
		}

		public bool UnloadTestDLL(string testDLL)
		{
			lock (loadedVIs)
			{
				loadedVIs.Remove(testDLL);
			}
			return true;
		}

		/// <summary>
		/// Returns once the run is queued; the result arrives later through OnVIDone under testName.
		/// A VI that can't be opened is rethrown with a generic message.
		/// </summary>
		public bool RunTest(string viFullName, string testName, ref object objParameters)
		{
			TraceMessage.Write(this.ToString(), "ENTER: LabViewKernel.RunTest(" + testName + ")", TraceMessageType.Channel1);

			try
			{
				VIData data = new VIData();
				data.TestName = testName;
				data.VI = GetVI(viFullName);
				ParameterHandler.CreateParameters(objParameters, out data.Parameters);

				ThreadPool.QueueUserWorkItem(new WaitCallback(RunVI), data);

				return true;
			}
			catch (Exception ex)
			{
				TraceMessage.Write(this.ToString(), "EXCEPTION: LabViewKernel.RunTest() " + ex.ToString(), TraceMessageType.Channel1);
				throw new Exception("Test couldn't be started");
			}
		}

		void RunVI(object stateInfo)
		{
			VIData data = (VIData)stateInfo;
			try
			{
				int result;

				// One VI reference runs one call at a time.
				lock (data.VI)
				{
					foreach (Parameter param in data.Parameters)
					{
						if (param.IOType == "Input")
							data.VI.SetControlValue(param.Name, param.Value);
					}

					data.VI.Run();

					foreach (Parameter param in data.Parameters)
					{
						if (param.IOType == "Output")
							param.Value = Convert.ToString(data.VI.GetControlValue(param.Name));
					}

					result = Convert.ToBoolean(data.VI.GetControlValue(RESULT_INDICATOR)) ? iPassed : iFailed;
				}

				VIDone(data.TestName, result, ParameterHandler.GetParameterObject(data.Parameters));
			}
			catch (Exception ex)
			{
				TraceMessage.Write(this.ToString(), "EXCEPTION: LabViewKernel.RunVI() " + ex.ToString(), TraceMessageType.Channel1);
				VIDone(data.TestName, iException, ex);
			}
		}

		protected virtual void VIDone(string testName, int testResult, object parameters)
		{
			TraceMessage.Write(this.ToString(), "ENTER: LabViewKernel.VIDone(" + testName + ")", TraceMessageType.Channel1);

			if (OnVIDone != null)
			{
				OnVIDone(testName, testResult, parameters);
			}
		}

		/// <summary>
		/// The loaded reference of the VI, opened (and kept) on first use.
		/// </summary>
		LabVIEW.VirtualInstrument GetVI(string viFullName)
		{
			lock (loadedVIs)
			{
				if (!loadedVIs.ContainsKey(viFullName))
				{
					if (lvApp == null)
						lvApp = new LabVIEW.Application();

					loadedVIs[viFullName] = lvApp.GetVIReference(viFullName);
				}
				return (LabVIEW.VirtualInstrument)loadedVIs[viFullName];
			}
		}

		public bool CloseKernel()
		{
			lock (loadedVIs)
			{
				loadedVIs.Clear();

				if (lvApp != null)
					lvApp.Quit();
				lvApp = null;
			}
			return true;
		}
	}
}
