/*
 * Declares the callback LabViewKernel raises when a queued VI run ends, and the state each run
 * carries.
 */
using System.Collections;

namespace RALNOZA.QTMLabViewKernel
{
	#region Delegates

	public delegate void VIDoneEventHandler(string testName, int iResult, object parameters);
	#endregion

	#region Structures

	public struct VIData
	{
		public string TestName;
		public LabVIEW.VirtualInstrument VI;
		public ArrayList Parameters;
	}
	#endregion
}
