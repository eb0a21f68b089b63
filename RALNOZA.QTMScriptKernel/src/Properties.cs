/*
 * Startup options for one script run, filled from an object array and read when its process is
 * configured.
 */
namespace RALNOZA.QTMScriptKernel
{
	public class Properties
	{
        public bool RedirectStandardOutput=false;
		public bool UseShellExecute=false;
		public bool CreateNoWindow=false;
		public bool ExitAfterStart=false;
		public string DescriptiveName="";
		public string TargetName="";
		public string Verb="";
		public string WorkingDirectory="";
		public string DebugWindowName="Script Log";
	}
}
