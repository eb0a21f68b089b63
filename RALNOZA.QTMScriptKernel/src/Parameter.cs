namespace RALNOZA.QTMScriptKernel
{
	/// <summary>
	/// Parameter is used for the purpose of visualizing the parameter of the script
	/// </summary>
	public class Parameter
	{
        /// <summary>
        /// Fields default to zero or empty strings, so a parameter built from a short or missing
        /// array still has no null members.
        /// </summary>
        public int DisplayHint = 0;
        public int NumberOfElements=0;
        public string Name="";
        public string Value="";
        public string DataType="";
        public string IOType="";
        public string Description="";
        public string UpperLimit="";
        public string LowerLimit="";
        public string UnitOfMeasure="";
        public string Constraint="";
	}
}
