/*
 * Wraps one ParameterCls and reads each IParameterInfo property from it on every access, keeping
 * nothing of its own, so a value follows the parameter as it stands when read.
 */
using RALNOZA.QsprTestObjects.Parameters;

namespace QC.QSPRSchedulerWrapper
{
    /// <summary>
    /// A parameter of the tree (ParameterCls) seen through IParameterInfo.
    /// </summary>
    internal class ParameterInfo : IParameterInfo
    {
        private readonly ParameterCls parameter;

        internal ParameterInfo(ParameterCls parameter)
        {
            this.parameter = parameter;
        }

        /// <summary>
        /// Each getter passes the parameter's text through unchanged, null included.
        /// </summary>
        public string ParameterName { get { return parameter.Name; } }
        public string ParameterValue { get { return parameter.Value; } }
        public string UpperLimit { get { return parameter.UpperLimit; } }
        public string LowerLimit { get { return parameter.LowerLimit; } }
        public string ParamMode { get { return parameter.IOTypeAsString; } }
    }
}
