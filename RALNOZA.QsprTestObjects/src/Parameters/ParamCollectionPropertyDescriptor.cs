using System;
using System.ComponentModel;

namespace RALNOZA.QsprTestObjects.Parameters
{
    /// <summary>
    /// One row of a ParameterCollection in a property grid: the parameter at a position of the
    /// collection, shown under its name with its value, in the category Input or Output.
    /// </summary>
    public class ParamCollectionPropertyDescriptor : PropertyDescriptor
    {
        private ParameterCollection collection;
        private int index;

        public ParamCollectionPropertyDescriptor(ParameterCollection collection, int index)
            : base("#" + index.ToString(), null)
        {
            this.collection = collection;
            this.index = index;
        }

        /// <summary>
        /// The parameter this row stands for.
        /// </summary>
        public ParameterCls Parameter
        {
            get { return collection[index]; }
        }

        public override string DisplayName
        {
            get { return Parameter.Name; }
        }

        public override string Description
        {
            get { return Parameter.Unit.Length > 0 ? Parameter.Description + " [" + Parameter.Unit + "]" : Parameter.Description; }
        }

        public override string Category
        {
            get { return Parameter.IsOutput ? "Output" : "Input"; }
        }

        public override TypeConverter Converter
        {
            get { return new ParamCollectionConverter(); }
        }

        public override Type ComponentType
        {
            get { return collection.GetType(); }
        }

        public override Type PropertyType
        {
            get { return typeof(ParameterCls); }
        }

        public override bool IsReadOnly
        {
            get { return false; }
        }

        public override object GetValue(object component)
        {
            return Parameter;
        }

        /// <summary>
        /// The converter hands back the parameter itself with its value already changed; any
        /// other parameter object replaces the one at this position.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            ParameterCls param = value as ParameterCls;
            if (param != null && !ReferenceEquals(param, Parameter))
                collection[index] = param;
            OnValueChanged(component, EventArgs.Empty);
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }
    }
}
