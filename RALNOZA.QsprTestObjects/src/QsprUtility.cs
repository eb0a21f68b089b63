using System;
using System.Collections;
using RALNOZA.QsprTestObjects.Parameters;

namespace RALNOZA.QsprTestObjects
{
    /// <summary>
    /// Helpers for parameter values.
    /// </summary>
    public static class QsprUtility
    {
        /// <summary>
        /// The number behind an enum name of a parameter, from its constraints ("0=Off;1=On").
        /// The name is matched ignoring case and surrounding blanks.
        /// </summary>
        /// <returns>False when the constraints do not name the value.</returns>
        public static bool GetParamEnumValueAsDouble(string value, string constraints, out double dValue)
        {
            dValue = 0;
            if (value == null || constraints == null)
                return false;

            ArrayList names;
            ArrayList values;
            if (!ParameterCollection.CreateNameValueList(constraints, out names, out values))
                return false;

            for (int i = 0; i < names.Count; i++)
            {
                if (string.Compare(names[i].ToString().Trim(), value.Trim(), true) == 0)
                {
                    dValue = Convert.ToDouble(values[i]);
                    return true;
                }
            }
            return false;
        }
    }
}
