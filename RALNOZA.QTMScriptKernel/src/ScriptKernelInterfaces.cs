/*
 * Declares the kernel's callback delegates, the row-check outcomes Valid, Cancel and Ignore, and a
 * struct pairing a script's full name with its Properties.
 */
namespace RALNOZA.QTMScriptKernel
{
	#region Delegates

	public delegate void ScriptDoneEventHandler(string testName, int iResult, object parameters);
	public delegate void ScriptTextOutEventHandler(string windowName, string windowText);
	#endregion

	#region Enums

	public enum RowResult
	{
		Valid = 0,
		Cancel = 1,
		Ignore = 2
	}
	#endregion

	#region Structures

	public struct ScriptData
	{
		public string ScriptFullName;
		public Properties ScriptProperties;
	}
	#endregion
}
