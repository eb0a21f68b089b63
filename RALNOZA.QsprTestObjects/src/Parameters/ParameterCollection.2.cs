/*
 * Keeps ParameterCls objects in an ArrayList and finds them by Name, RealName or either, returning
 * the first match in insertion order or null. GetParamValue<T> and GetParamValues<T> take a
 * parameter's Value text and convert it for its DataType through QsprUtility.ConvertParamValue.
 * They then narrow the result with ConvertParamValue and Convert.ChangeType, falling back to the
 * caller's default.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using RALNOZA.QTMInterface;

namespace RALNOZA.QsprTestObjects.Parameters
{
	[Serializable]
	[XmlRoot("DeviceParameters")]
	public class ParameterCollection : ArrayList
	{
        /// <summary>
        /// A null array gives an empty collection; items are added in order, duplicates included.
        /// </summary>
        public ParameterCollection(ParameterCls[] parametersToAdd)
            : this()
        {
            if (parametersToAdd != null)
            {
                foreach (ParameterCls curParameter in parametersToAdd)
                {
                    this.Add(curParameter);
                }
            }
        }

        public ParameterCollection()
            : base()
        {
        }

        /// <summary>
        /// Read-only typed view; an item that is not a ParameterCls comes back as null through the
        /// as cast.
        /// </summary>
        public ParameterCls this[int index]
        {
            get
            {
                return base[index] as ParameterCls;
            }
        }

        public ParameterCls Find(string name)
        {
            ParameterCls ParameterFound = null;
            // Returns the first parameter whose Name or RealName equals name, using case-sensitive
            // comparison; null when none matches.
            foreach (ParameterCls Parameter in this)
            {
                if ((Parameter.Name == name) || (Parameter.RealName == name))
                {
                    ParameterFound = Parameter;
                    break;
                }
            }
            return ParameterFound;
        }
        public ParameterCls FindByRealName(string name)
        {
            ParameterCls ParameterFound = null;
            foreach (ParameterCls Parameter in this)
            {
                if (Parameter.RealName == name)
                {
                    ParameterFound = Parameter;
                    break;
                }
            }
            return ParameterFound;
        }
        public ParameterCls FindByParametername(string name)
        {
            ParameterCls ParameterFound = null;
            foreach (ParameterCls Parameter in this)
            {
                if (Parameter.Name == name)
                {
                    ParameterFound = Parameter;
                    break;
                }
            }
            return ParameterFound;
        }

		public ParameterCollection FindAll(string name)
		{
			ParameterCollection ParameterFound = new ParameterCollection();
            foreach (ParameterCls Parameter in this)
			{
                if ((Parameter.Name == name) || (Parameter.RealName == name))
                {
                    ParameterFound.Add(Parameter);
                }
			}
			return ParameterFound;
		}

        public bool ContainsByParameterName(string paraName)
        {
            // Matches RealName only, unlike Find, which also accepts Name.
            bool contains = false;
            foreach (ParameterCls curParameter in this)
            {
                if (curParameter.RealName == paraName)
                {
                    contains = true;
                    break;
                }
            }
            return contains;
        }
        public bool ParameterNameIsUnique(ParameterCls parameter, string parameterName)
        {
            // Skips parameter itself by reference, so keeping a parameter's current name stays
            // unique; any other item with that Name or RealName makes the name not unique.
            bool isUnique = true;
            foreach (ParameterCls curParameter in this)
            {
                if ((curParameter != parameter) && ((curParameter.Name == parameterName) || (curParameter.RealName == parameterName)))
                {
                    isUnique = false;
                    break;
                }
            }
            return isUnique;
        }

        /// <summary>
        /// Returns the parameter value converted in a specific datatype.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <typeparam name="T">Return data type. Can only be string, int or double.</typeparam>
        /// <param name="defaultValue">Value to return in case of error.</param>
        /// <returns>The parameter value or default value.</returns>    
        public T GetParamValue<T>(string name, T defaultValue)
        {
            // Example: an Int parameter with Value "42" read as int returns 42. A missing
            // parameter, a failed conversion, or a type that ConvertParamValue maps to null
            // (DataTable, Double, Boolean and other unlisted types) returns defaultValue.
            object ret = null;

            ParameterCls param = Find(name);
            if (param != null)
            {
                string sValue = param.Value;
                object paramValue;
                if (QsprUtility.ConvertParamValue(sValue, param.DataType, out paramValue))
                {
                    ret = ConvertParamValue(paramValue, param.DataType, defaultValue);
                }
            }

            return ret == null ? defaultValue : (T)Convert.ChangeType(ret, typeof(T));
        }

        public object ConvertParamValue<T>(object value, DataType type, T defaultValue)
        {
            object ret;
            // Integers and enums become int, Decimal becomes double, and String and Char become
            // string; defaultValue only fixes T and is not read.
            switch (type)
            {
                case DataType.Int:
                case DataType.HexInt:
                    ret = Convert.ToInt32(value);
                    break;
                case DataType.Enum:
                    ret = Convert.ToInt32(value);   // Enum are store in registers as int
                    break;
                case DataType.Decimal:
                    ret = Convert.ToDouble(value);
                    break;
                case DataType.String:
                case DataType.Char:
                    ret = Convert.ToString(value);  // Need cast
                    break;
                case DataType.DataTable:
                    ret = null;
                    break;
                default:
                    ret = null;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Returns a list of values for parameters having the same name.
        /// </summary>
        /// <param name="name">Parameter name.</param>
        /// <param name="defaultValue">Default value.</param>
        /// <typeparam name="T">Parameters type.</typeparam>
        /// <returns>The parameter value or default value.</returns>    
        public T[] GetParamValues<T>(string name, T defaultValue)
        {
            // Concatenates the per-element values of every parameter FindAll matches, in
            // collection order, so two matches with 2 and 3 elements give 5 values. Returns null,
            // not an empty array, when nothing matches. Each Value must have at least NoOfElements
            // comma parts, since strValue is indexed up to that count. An element that fails
            // conversion gets defaultValue.
            T[] ret = null;

            ParameterCollection paramFamily = FindAll(name);
            foreach (ParameterCls curParameter in paramFamily)
            {
                T[] paraValue = new T[curParameter.NoOfElements];
                string[] strValue = curParameter.Value.Split(',');

                for (int index = 0; index < curParameter.NoOfElements; index++)
                {
                    object paramValue;
                    if (QsprUtility.ConvertParamValue(strValue[index], curParameter.DataType, out paramValue))
                    {
                        object ret1 = ConvertParamValue(paramValue, curParameter.DataType, defaultValue);
                        paraValue[index] = (T)Convert.ChangeType(ret1, typeof(T));
                    }
                    else
                    {
                        paraValue[index] = defaultValue;
                    }
                }

                if (ret == null)
                {
                    ret = paraValue;
                }
                else
                {
                    int oldLength = ret.Length;
                    // Grows the result and appends this parameter's values after the ones already
                    // collected.
                    Array.Resize(ref ret, ret.Length + paraValue.Length);
                    Array.Copy(paraValue, 0, ret, oldLength, paraValue.Length);
                }
            }

            return ret;
        }

		public static bool CreateNameValueList(string paramConstraints, out ArrayList nameList, out ArrayList valueList)
		{
            // Static pass-through, which GetDisplayValue uses to turn Constraints into parallel
            // name and value lists.
            return QsprUtility.CreateNameValueList(paramConstraints, out nameList, out valueList);
        }
	}

}
