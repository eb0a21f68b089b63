using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace RALNOZA.QSPR.Text.RegularExpressions
{
    public class RegexUtility
    {
        /// <summary>
        /// <para>
        /// <example>
        /// regex = given Death - Date: (?<Date> 26 - Dec - 2012)</example>
        /// </para>
        /// <para>
        /// <example>       
        /// data = given Death - Date: 26 - Dec - 2012;       
        /// </example>
        /// </para>
        /// <para>       
        /// <example>       
        /// then the outparameters would return an value see </example>
        /// </para>
        /// </summary>
        /// <param name="regex"></param>
        /// <param name="data"></param>
        /// <param name="outParameters"></param>
        /// <returns></returns>
        public static bool ExtractParameters(string regex, string data, Dictionary<string, string> outParameters)
        {
            // The pattern is compiled on every call, and data is matched twice, once by IsMatch
            // and once by Match.
            Regex regexExpression = new Regex(regex);

            if (!regexExpression.IsMatch(data))
                return false;

            Match match = regexExpression.Match(data);
            // Numbered groups are included in the loop as well; a named group is written under its
            // name, and a group that did not take part is written as "".
            string[] groupNames = regexExpression.GetGroupNames();
            //skip index zero, as it has the entire string as the group name
            for (int index = 1; index < groupNames.Length; index++ )
            {
                // Existing keys in outParameters are overwritten, and keys from earlier calls are
                // kept.
                outParameters[groupNames[index]] = match.Groups[groupNames[index]].Value;
            }

            return true;

            
        }
    }
}
