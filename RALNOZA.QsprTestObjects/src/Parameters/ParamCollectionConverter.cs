using System;
using System.ComponentModel;
using System.Globalization;

namespace RALNOZA.QsprTestObjects.Parameters
{
    /// <summary>
    /// Property-grid converter of a ParameterCollection and of its rows. A collection shows how
    /// many parameters it holds and expands into one row per parameter. A parameter row shows
    /// the value; typing a new one stores it when the parameter accepts it. Expanding a row shows
    /// the parameter's own properties, with its limits for an output.
    /// </summary>
    public class ParamCollectionConverter : ExpandableObjectConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            ParamCollectionPropertyDescriptor row = context != null ? context.PropertyDescriptor as ParamCollectionPropertyDescriptor : null;
            if (value is string && row != null)
            {
                ParameterCls param = row.Parameter;
                if (!param.IsValueValid((string)value))
                    throw new ArgumentException("'" + value + "' is not a valid value of " + param.Name + ".");
                param.Value = (string)value;
                return param;
            }
            return base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                if (value is ParameterCls)
                    return ((ParameterCls)value).GetDisplayValue(((ParameterCls)value).Value);
                if (value is ParameterCollection)
                    return ((ParameterCollection)value).Count.ToString() + " parameter(s)";
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
        {
            ParameterCls param = value as ParameterCls;
            if (param == null)
                return base.GetProperties(context, value, attributes);

            PropertyDescriptorCollection shown = new PropertyDescriptorCollection(null);
            foreach (PropertyDescriptor property in TypeDescriptor.GetProperties(param, attributes))
                shown.Add(property);
            if (param.IsOutput)
            {
                PropertyDescriptorCollection all = TypeDescriptor.GetProperties(param);
                shown.Add(all["LowerLimit"]);
                shown.Add(all["UpperLimit"]);
            }
            return shown;
        }
    }
}
