using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Reflection;
using System.Resources;
using System.Xml.Serialization;
using System.Runtime.Remoting.Lifetime;
using RALNOZA.QTMDotNetKernelInterface.Environment;
using RALNOZA.QTMDotNetKernelInterface;
using RALNOZA.QTMDotNetKernel;

namespace RALNOZA.QTMDotNetKernel.Registry
{
    /// <summary>Represents a Test Parameter.
    /// </summary>
    public class TestParameter : MarshalByRefObject
    {
        /// <summary>Represnts the Display Hint.
        /// </summary>
        /// <remarks>Display Hints can be used to help the test call specify
        /// possible options as a test plan.</remarks>
        DisplayHints displayHint;
        /// <summary>
        /// True if the parameter has attributes.
        /// </summary>
        bool hasAttributes;
        /// <summary>
        /// True if the parameter is an Argument.
        /// </summary>
        bool argument;
        /// <summary>
        /// True if the parameter is an ReturnValue.
        /// </summary>
        bool returnValue;
        /// <summary>
        /// True if the parameter is a single.
        /// </summary>
        bool isSingle;
        /// <summary>
        /// True if the parmater is a 64-bit value.
        /// </summary>
        bool is64Bit;
        /// <summary>
        /// True if the parmater is an unsigned value.
        /// </summary>
        bool isUnsigned;
        /// <summary>
        /// True if the parameter is a ref parameter.
        /// </summary>
        bool isRef;
        /// <summary>
        /// True if the parameter is a virtual parameter.
        /// </summary>
        bool isVirtual;
        /// <summary>
        /// The System.Type for the test parameter.
        /// </summary>
        System.Type type;
        /// <summary>
        /// The checked state for the test property.
        /// </summary>
        CheckState checkedState;
        /// <summary>
        /// True if the test parameter is an array.
        /// </summary>
        bool isArray;
        /// <summary>
        /// True if the test parameter is Nullable.
        /// </summary>
        bool isNullable;
        /// <summary>
        /// True if the test parameter is editable in the test plan page.
        /// </summary>
        bool isEditableInTestPlan;
        
        /// <summary>
        /// Gets or sets the decalring parent of the test parameter.
        /// </summary>
        public string ParentName
        {
            get
            {
                return parentName;
            }
            set
            {
                parentName = value;
            }
        }

        /// <summary> 
        /// Gets or sets if the Test Parameter is Nullable.
        /// </summary>
        public bool IsNullable
        {
            get
            {
                return isNullable;
            }
            set
            {
                isNullable = value;
            }
        }

        /// <summary> 
        /// Gets or sets if the Test Parameter is a ReturnValue.
        /// </summary>
        public bool ReturnValue
        {
            get
            {
                return returnValue;
            }
            set
            {
                returnValue = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter Name.
        /// </summary>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter DisplayName.
        /// </summary>
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter Value.
        /// </summary>
        public string Value
        {
            get
            {
                return pValue;
            }
            set
            {
                pValue = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter DataType.
        /// </summary>
        public string DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                // Each accepted name is turned into a base type plus flags: a "[]" suffix sets
                // isArray and a "&" suffix sets isRef. The setter only ever sets flags to true
                // (isSingle is the one flag set to false, for 64-bit types), so flags from an
                // earlier assignment stay set.
                switch (value)
                {
                    case "Byte":
                        dataType = "Byte";
                        break;
                    case "Byte[]":
                        isArray = true;
                        dataType = "Byte";
                        break;
                    case "Byte&":
                        isRef = true;
                        dataType = "Byte";
                        break;
                    case "Byte[]&":
                        isRef = true;
                        isArray = true;
                        dataType = "Byte";
                        break;
                    case "SByte":
                        dataType = "SByte";
                        break;
                    case "SByte[]":
                        isArray = true;
                        dataType = "SByte";
                        break;
                    case "SByte&":
                        isRef = true;
                        dataType = "SByte";
                        break;
                    case "SByte[]&":
                        isRef = true;
                        isArray = true;
                        dataType = "SByte";
                        break;
                    case "Boolean":
                        dataType = "Boolean";
                        break;
                    case "Boolean[]":
                        isArray = true;
                        dataType = "Boolean";
                        break;
                    case "Boolean&":
                        isRef = true;
                        dataType = "Boolean";
                        break;
                    case "Boolean[]&":
                        isArray = true;
                        isRef = true;
                        dataType = "Boolean";
                        break;
                    case "Int16":
                        // 16-bit integers are flagged as isSingle, the same as Single, while Int32
                        // and Double are not.
                        isSingle = true;
                        dataType = "Int16";
                        break;
                    case "Int16[]":
                        isArray = true;
                        isSingle = true;
                        dataType = "Int16";
                        break;
                    case "Int16&":
                        isSingle = true;
                        isRef = true;
                        dataType = "Int16";
                        break;
                    case "Int16[]&":
                        isArray = true;
                        isSingle = true;
                        isRef = true;
                        dataType = "Int16";
                        break;
                    case "Int":
                    case "int":
                    case "Int32":
                        // "Int", "int" and "Int32" all become "Int"; the array and by-ref forms
                        // accept only the "Int32" spelling.
                        dataType = "Int";
                        break;
                    case "Int32[]":
                        isArray = true;
                        dataType = "Int";
                        break;
                    case "Int32&":
                        isRef = true;
                        dataType = "Int";
                        break;
                    case "Int32[]&":
                        isArray = true;
                        isRef = true;
                        dataType = "Int";
                        break;
                    case "Int64":
                        isSingle = false;
                        is64Bit = true;
                        dataType = "Int64";
                        break;
                    case "Int64[]":
                        isArray = true;
                        isSingle = false;
                        is64Bit = true;
                        dataType = "Int64";
                        break;
                    case "Int64&":
                        isSingle = false;
                        isRef = true;
                        is64Bit = true;
                        dataType = "Int64";
                        break;
                    case "Int64[]&":
                        isArray = true;
                        isSingle = false;
                        isRef = true;
                        is64Bit = true;
                        dataType = "Int64";
                        break;
                    case "UInt16":
                        isSingle = true;
                        isUnsigned = true;
                        dataType = "UInt16";
                        break;
                    case "UInt16[]":
                        isArray = true;
                        isSingle = true;
                        isUnsigned = true;
                        dataType = "UInt16";
                        break;
                    case "UInt16&":
                        isSingle = true;
                        isRef = true;
                        isUnsigned = true;
                        dataType = "UInt16";
                        break;
                    case "UInt16[]&":
                        isArray = true;
                        isSingle = true;
                        isRef = true;
                        isUnsigned = true;
                        dataType = "UInt16";
                        break;
                    case "UInt":
                    case "uint":
                    case "UInt32":
                        isUnsigned = true;
                        // Unsigned 32-bit names become "UInt32", unlike signed ones, which become
                        // "Int".
                        dataType = "UInt32";
                        break;
                    case "UInt32[]":
                        isArray = true;
                        isUnsigned = true;
                        dataType = "UInt32";
                        break;
                    case "UInt32&":
                        isRef = true;
                        isUnsigned = true;
                        dataType = "UInt32";
                        break;
                    case "UInt32[]&":
                        isArray = true;
                        isRef = true;
                        isUnsigned = true;
                        dataType = "UInt32";
                        break;
                    case "UInt64":
                        isSingle = false;
                        is64Bit = true;
                        isUnsigned = true;
                        dataType = "UInt64";
                        break;
                    case "UInt64[]":
                        isArray = true;
                        isSingle = false;
                        is64Bit = true;
                        isUnsigned = true;
                        dataType = "UInt64";
                        break;
                    case "UInt64&":
                        isSingle = false;
                        isRef = true;
                        is64Bit = true;
                        isUnsigned = true;
                        dataType = "UInt64";
                        break;
                    case "UInt64[]&":
                        isArray = true;
                        isSingle = false;
                        isRef = true;
                        is64Bit = true;
                        isUnsigned = true;
                        dataType = "UInt64";
                        break;
                    case "Single":
                        isSingle = true;
                        dataType = "Single";
                        break;
                    case "Single[]":
                        isArray = true;
                        isSingle = true;
                        dataType = "Single";
                        break;
                    case "Single&":
                        isRef = true;
                        isSingle = true;
                        dataType = "Single";
                        break;
                    case "Single[]&":
                        isArray = true;
                        isRef = true;
                        isSingle = true;
                        dataType = "Single";
                        break;
                    case "Decimal":
                        dataType = "Decimal";
                        break;
                    case "Decimal[]":
                        isArray = true;
                        dataType = "Decimal";
                        break;
                    case "Decimal&":
                        isRef = true;
                        dataType = "Decimal";
                        break;
                    case "Decimal[]&":
                        isArray = true;
                        isRef = true;
                        dataType = "Decimal";
                        break;
                    case "double":
                    case "Double":
                        dataType = "Double";
                        break;
                    case "Double[]":
                        isArray = true;
                        dataType = "Double";
                        break;
                    case "Double&":
                        isRef = true;
                        dataType = "Double";
                        break;
                    case "Double[]&":
                        isArray = true;
                        isRef = true;
                        dataType = "Double";
                        break;
                    case "String":
                        dataType = "String";
                        break;
                    case "String[]":
                        isArray = true;
                        dataType = "String";
                        break;
                    case "String&":
                        isRef = true;
                        dataType = "String";
                        break;
                    case "String[]&":
                        isArray = true;
                        isRef = true;
                        dataType = "String";
                        break;
                    case "Char":
                        dataType = "Char";
                        break;
                    case "Char[]":
                        isArray = true;
                        dataType = "Char";
                        break;
                    case "Char&":
                        isRef = true;
                        dataType = "Char";
                        break;
                    case "Char[]&":
                        isArray = true;
                        isRef = true;
                        dataType = "Char";
                        break;
                    case "DataTable":
                        dataType = "DataTable";
                        break;
                    default:
                        // Any other name, e.g. "Int32[,]" or a custom type name, is stored as
                        // given with no flags changed.
                        dataType = value;
                        break;
                }
            }
        }
        
        /// <summary>Gets or sets the Test Parameter IOType.
        /// </summary>
        public string IOType
        {

            get
            {
                return iOType;
            }
            set
            {
                iOType = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter Description.
        /// </summary>
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter UpperLimit.
        /// </summary>
        public string UpperLimit
        {
            get
            {
                return upperLimit;
            }
            set
            {
                upperLimit = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter LowerLimit.
        /// </summary>
        public string LowerLimit
        {
            get
            {
                return lowerLimit;
            }
            set
            {
                lowerLimit = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter UnitOfMeasure.
        /// </summary>
        public string UnitOfMeasure
        {
            get
            {
                return unitOfMeasure;
            }
            set
            {
                unitOfMeasure = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter Constraints.
        /// </summary>
        public string Constraints
        {
            get
            {
                return constraints;
            }
            set
            {
                constraints = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter DisplayHint.
        /// </summary>
        public DisplayHints DisplayHint
        {
            get
            {
                return displayHint;
            }
            set
            {
                displayHint = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter NumberOfElements.
        /// </summary>
        public int NumberOfElements
        {
            get
            {
                return numberOfElements;
            }
            set
            {
                numberOfElements = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter Position.
        /// </summary>
        public int Position
        {
            get
            {
                return position;
            }
            set
            {
                position = value;
            }
        }
        
        /// <summary>Gets or sets the Test Parameter CheckedState.
        /// </summary>
        public CheckState CheckedState
        {
            get
            {
                return checkedState;
            }
            set
            {
                checkedState = value;
            }
        }
        
        /// <summary>Gets or sets if the Test Parameter HasAttributes.
        /// </summary>
        public bool HasAttributes
        {
            get
            {
                return hasAttributes;
            }
            set
            {
                hasAttributes = value;
            }
        }
        
        /// <summary>Gets or sets if the Test Parameter IsArgument.
        /// </summary>
        public bool Argument
        {
            get
            {
                return argument;
            }
            set
            {
                argument = value;
            }
        }
        
        /// <summary>Gets or sets if the Test Parameter IsSingle.
        /// </summary>
        public bool IsSingle
        {
            get
            {
                return isSingle;
            }
            set
            {
                isSingle = value;
            }
        }
        
        /// <summary>Gets or sets if the Test Parameter IsRef.
        /// </summary>
        public bool IsRef
        {
            get
            {
                return isRef;
            }
            set
            {
                isRef = value;
            }
        }

        /// <summary>Gets or sets if the Test Parameter IsVirtual.
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                return isVirtual;
            }
            set
            {
                isVirtual = value;
            }
        }

        /// <summary>Gets or sets if the Test Parameter Is64Bit.
        /// </summary>
        public bool Is64Bit
        {
            get
            {
                return is64Bit;
            }
            set
            {
                is64Bit = value;
            }
        }

        /// <summary>Gets or sets if the Test Parameter IsUnsigned.
        /// </summary>
        public bool IsUnsigned
        {
            get
            {
                return isUnsigned;
            }
            set
            {
                isUnsigned = value;
            }
        }


        /// <summary>Gets or sets the Test Parameter Type.
        /// </summary>
        public System.Type Type
        {
            get
            {
                return type;
            }
            set
            {
                // Type is stored first so that HandleNullableDataTypes, which reads the field,
                // sees the new value; an enum array overwrites it again below.
                type = value;

                // See if it is a reference array.
                if (value.Name.EndsWith("[]&") || value.IsArray)
                {
                    string enumName;
                    if (value.Name.EndsWith("[]&"))
                    {
                        isRef = true;
                        // The element type name is built from FullName by stripping the suffix,
                        // e.g. "Ns.Mode[]&" becomes "Ns.Mode", and is looked up only in the
                        // assembly that declares the array type.
                        enumName = value.FullName.Replace("[]&", "");
                    }
                    else
                    {
                        enumName = value.FullName.Replace("[]", "");
                    }

                    // GetType returns null when the element type is not declared in that assembly,
                    // as with arrays of framework types such as Int32[], so newType.IsEnum then
                    // throws out of the setter.
                    System.Type newType = value.Assembly.GetType(enumName);
                    if (newType.IsEnum)
                    {
                        type = newType;
                        // IsArray is set only for enum arrays here; other array types get it from
                        // the DataType switch below through their "[]" names.
                        IsArray = true;
                    }
                }

                // This tests the field, not value, so an enum array whose element type replaced
                // the field above is also handled as an enum.
                if (type.IsEnum)
                {
                    Array enumValues = Enum.GetValues(type);
                    string[] enumNames = Enum.GetNames(type);

                    int[] enumValuesInt = new int[enumValues.Length];
                    for (int i = 0; i < enumValues.Length; i++)
                    {
                        // Converted, not unboxed, so an enum with another underlying type such as
                        // byte or long gives its values as well.
                        enumValuesInt[i] = Convert.ToInt32(enumValues.GetValue(i));
                    }

                    // Constraints become "Name=Value" pairs joined by ';', in the order
                    // Enum.GetNames returns them; e.g. Off=0, On=1 gives "Off=0;On=1". An enum
                    // with no members leaves the string empty.
                    string enumConstraints = "";
                    for (int i = 0; i < enumNames.Length; i++)
                    {
                        if (i == 0)
                        {
                            enumConstraints = enumNames[i] + "=" + enumValuesInt[i];
                        }
                        else
                        {
                            enumConstraints = enumConstraints + ";" + enumNames[i] + "=" + enumValuesInt[i];
                        }
                    }

                    DisplayHint = QTMDotNetKernelInterface.DisplayHints.ComboDataStr;
                    this.Constraints = enumConstraints;
                    // Enums are always presented as Int with a combo of the named values; the
                    // integer is what the parameter carries.
                    DataType = "Int";
                    
                }
                else if ((type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>)) || (type.FullName.Contains("System.Nullable")))
                {
                    HandleNullableDataTypes();
                }
                else
                {
                    // value.Name, not type.Name, is used; for by-ref and array types the name
                    // keeps its "&" or "[]" suffix, which the DataType switch turns into isRef and
                    // isArray flags.
                    DataType = value.Name;
                }
            }
        }

        /// <summary>
        /// Handle Nullable Value Types
        /// </summary>
        private void HandleNullableDataTypes()
        {
            try
            {
                // For a by-ref Nullable type GetProperty returns null, so reading PropertyType
                // throws and the name-matching fallback below runs instead.
                PropertyInfo g = type.GetProperty("Value");
                // The underlying name, e.g. "Int32" for int?, goes through the DataType switch,
                // which maps it to "Int".
                DataType = g.PropertyType.Name.ToString();
                IsNullable = true;
            }
            catch
            {
                // Matching is by substring of FullName, which contains the generic argument's full
                // name, so the order of these tests matters.
                if (this.type.FullName.Contains("System.Nullable"))
                {
                    IsNullable = true;
                    if (this.type.FullName.Contains("System.Double"))
                    {
                        DataType = "Double";
                    }
                    else if (this.type.FullName.Contains("Int32"))
                    {
                        DataType = "Int";
                    }
                    else if (this.type.FullName.Contains("Int16"))
                    {
                        DataType = "Int16";
                    }
                    else if (this.type.FullName.Contains("Int64"))
                    {
                        DataType = "Int64";
                    }
                    else if (this.type.FullName.Contains("Int"))
                    {
                        DataType = "Int";
                    }
                    else if (this.type.FullName.Contains("System.UInt32"))
                    {
                        DataType = "UInt32";
                    }
                    else if (this.type.FullName.Contains("System.UInt16"))
                    {
                        DataType = "UInt16";
                    }
                    else if (this.type.FullName.Contains("System.UInt64"))
                    {
                        DataType = "UInt64";
                    }
                    else if (this.type.FullName.Contains("System.Single"))
                    {
                        DataType = "Single";
                    }
                    else if (this.type.FullName.Contains("System.Boolean"))
                    {
                        DataType = "Boolean";
                    }
                    else if (this.type.FullName.Contains("System.Decimal"))
                    {
                        DataType = "Decimal";
                    }
                    else if (this.type.FullName.Contains("System.Long"))
                    {
                        DataType = "Long";
                    }
                    else if (this.type.FullName.Contains("System.Char"))
                    {
                        DataType = "Char";
                    }
                    else if (this.type.FullName.Contains("System.Byte"))
                    {
                        DataType = "Byte";
                    }
                    else if (this.type.FullName.Contains("System.SByte"))
                    {
                        DataType = "SByte";
                    }
                    else
                    {
                        // Unrecognised nullable types fall back to a non-nullable string
                        // parameter.
                        IsNullable = false;
                        DataType = "System.String";
                    }
                }
            }
        }
        
        /// <summary>Gets or sets if the Test Parameter IsArray.
        /// </summary>
        public bool IsArray
        {
            get
            {
                return isArray;
            }
            set
            {
                isArray = value;
            }
        }

        /// <summary>Gets if Test Parameter is of type DataTable.
        /// </summary>
        public bool IsDataTable
        {
            get
            {
                // This is true only when the DataType setter received exactly "DataTable"; a fully
                // qualified name goes through the default branch and leaves this false.
                return DataType == "DataTable";
            }
        }
        
        /// <summary>Gets or sets the Test Parameter Value.
        /// </summary>
        public System.Data.DataTable DataTableValue
        {
            get
            {
                return pDataTable;
            }

            set
            {
                pDataTable = value;
            }
        }

        /// <summary>Gets or sets if the Test Parameter is editable in the
        /// test plan tab.  Default is true for anything but general system
        /// parameters.
        /// </summary>
        public bool IsEditableInTestPlan
        {
            get
            {
                return isEditableInTestPlan;
            }
            set
            {
                isEditableInTestPlan = value;
            }
        }

        /// <summary>Gets or sets if the Test Parameter result value can be edited.
        /// (True for editable hints and parametrics)
        /// </summary>
        public bool CanEditResultValue { get; set; }
        
        /// <summary>Represents the Test Parameter Name.
        /// </summary>
        private string name = "";
        
        /// <summary>Represents the Test Parameter DisplayName.
        /// </summary>
        private string displayName = "";
        
        /// <summary>Represents the Test Parameter Value.
        /// </summary>
        private string pValue = "";
        
        /// <summary>Represents the Test Parameter DataTable value.
        /// </summary>
        private System.Data.DataTable pDataTable = new System.Data.DataTable("Default");
        
        /// <summary>Represents the Test Parameter DataType.
        /// </summary>
        private string dataType = "";
        
        /// <summary>Represents the Test Parameter IOType.
        /// </summary>
        private string iOType = "Input";
        
        /// <summary>Represents the Test Parameter Description.
        /// </summary>
        private string description = "";
        
        /// <summary>Represents the Test Parameter UpperLimit.
        /// </summary>
        private string upperLimit = "";
        
        /// <summary>Represents the Test Parameter LowerLimit.
        /// </summary>
        private string lowerLimit = "";
        
        /// <summary>Represents the Test Parameter UnitOfMeasure.
        /// </summary>
        private string unitOfMeasure = "";
        
        /// <summary>Represents the Test Parameter Constraints.
        /// </summary>
        private string constraints = "";
        
        /// <summary>Represents the Test Parameter NumberOfElements.
        /// </summary>
        private int numberOfElements = 1;
        
        /// <summary>Represents the Test Parameter Position.
        /// </summary>
        private int position = -1;

        /// <summary>Represents the declaring parent of the test parameter.
        /// </summary>
        private string parentName = "";

        //====================================================================

        /// <summary>Default Constructor for TestParameter
        /// </summary>
        public TestParameter()
        {
        }

        //====================================================================
        
        /// <summary>Constructor for TestParameter.
        /// </summary>
        /// <param name="name"> The name of the test parameter. </param>
        public TestParameter(string name)
        {
            this.name = name;

            // The field initializer has already created the table, so this always runs; the table
            // is named after the parameter and gets one "def" column whose default value is true.
            if (pDataTable != null)
            {
                pDataTable.TableName = name;
                DataColumn dc = new DataColumn("def");
                dc.DefaultValue = true;
                pDataTable.Columns.Add(dc);
            }
        }

        //====================================================================

        /// <summary>Clones a TestParameter.
        /// </summary>
        public TestParameter Clone()
        {
            // The name constructor builds a fresh default table, but the next lines replace it
            // with the source's table, so the clone shares its DataTable instance with the
            // original.
            TestParameter newParam = new TestParameter(this.Name);
            
            
            
            newParam.Value = this.Value;
            newParam.DataTableValue = this.DataTableValue;
            newParam.Constraints = this.Constraints;
            newParam.DisplayHint = this.DisplayHint;
            // Type is assigned before the flags below because its setter changes DataType,
            // Constraints, DisplayHint and several flags; the later assignments then restore the
            // source's exact flag values. Constraints and DisplayHint are set earlier, so an enum
            // Type overwrites them with values built from the enum.
            newParam.Type = this.Type;
            newParam.Description = this.Description;
            newParam.IOType = this.IOType;
            newParam.LowerLimit = this.LowerLimit;
            newParam.NumberOfElements = this.NumberOfElements;
            newParam.Position = this.Position;
            newParam.UnitOfMeasure = this.UnitOfMeasure;
            newParam.UpperLimit = this.UpperLimit;
            newParam.HasAttributes = this.HasAttributes;
            newParam.IsRef = this.IsRef;
            newParam.IsSingle = this.IsSingle;
            newParam.Argument = this.Argument;
            newParam.CheckedState = this.CheckedState;
            newParam.IsVirtual = this.IsVirtual;
            newParam.IsArray = this.IsArray;
            newParam.IsUnsigned = this.IsUnsigned;
            newParam.Is64Bit = this.Is64Bit;
            newParam.IsNullable = this.IsNullable;
            newParam.ReturnValue = this.ReturnValue;
            newParam.ParentName = this.ParentName;
            newParam.DisplayName = this.DisplayName;
            newParam.IsEditableInTestPlan = this.IsEditableInTestPlan;
            newParam.CanEditResultValue = this.CanEditResultValue;
            return newParam;
        }
        
        /// <summary>Resets a TestParameter.
        /// </summary>
        /// <returns> Nothing. </returns>
        public void Reset()
        {
            try
            {
                // A parameter is reset to checked when it has attributes or is an argument;
                // otherwise it is unchecked.
                if(!hasAttributes && !argument)
                {
                    CheckedState = CheckState.Unchecked;
                }
                else
                    CheckedState = CheckState.Checked;
                    
            }
            catch
            {
            }
        }

        /// <summary>Clears a TestParameter.
        /// </summary>
        public void Clear()
        {
            try
            {
                // Unlike Reset, Clear ignores hasAttributes and keeps only arguments checked.
                if(!argument)
                {
                    CheckedState = CheckState.Unchecked;
                }
                else
                    CheckedState = CheckState.Checked;
                    
            }
            catch
            {
            }
        }
    }
}

namespace RALNOZA.QTMDotNetKernel.Registry
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Xml.Serialization;
    using System.Runtime.Remoting.Lifetime;
    
    using RALNOZA.QTMDotNetKernelInterface.Environment;
    
    /// <summary>Represents a Test Property.
    /// </summary>
    public class TestProperty : MarshalByRefObject
    {
        /// <summary>
        /// The name of the test property.
        /// </summary>
        string name;
        
        /// <summary>
        /// True if the test property is a TestParameter.
        /// </summary>
        bool isTestParameter;
        
        /// <summary>
        /// Represents the TestParameter associated with the TestProperty (optional).
        /// </summary>
        TestParameter parameter;

        /// <summary>
        /// PropertyInfo object associated with this test property.
        /// </summary>
        PropertyInfo pInfo;
        
        /// <summary>
        /// The parent TestClass for this TestProperty instance.
        /// </summary>
        TestClass parent;

        /// <summary>
        /// The list of test methods this property belongs to. 
        /// (Comma delimited list. An empty value will indicate
        /// the parameter applies for all test methods.)
        /// </summary>
        private string testList = "";

        //====================================================================
        /// <summary>Default Constructor for TestProperty.
        /// </summary>
        public TestProperty()
        {
        }
        
        /// <summary>Constructor for TestProperty.
        /// </summary>
        /// <param name="pInfo"> A PropertyInfo representing the Property. </param>
        /// <param name="created"> A bool representing the result of the operation. </param>
        public TestProperty(PropertyInfo pInfo, out bool created)
        {
            created = true;

            name = pInfo.Name;
            // The parameter is named after the property and its table gets the same name.
            parameter = new TestParameter(pInfo.Name);

            this.pInfo = pInfo;

            // A writable property is an input to the test; a read-only one is treated as an
            // output.
            if (pInfo.CanWrite)
            {
                parameter.IOType = "Input";
            }
            else
            {
                parameter.IOType = "Output";
            }

            // The Type setter may throw on some array types, and that exception propagates out of
            // this constructor rather than setting created to false.
            parameter.Type = pInfo.PropertyType;
            
            // DataType starts as "" and the setter does not store null, so this check only catches
            // a null assignment made some other way.
            if (parameter.DataType == null)
            {
                created = false;
            }
        }

        /// <summary>Return true if the TestProperty applies to the
        /// Test Method in question.  If the test list is empty return
        /// true since the TestParameter applies to all test methods.
        /// </summary>
        /// <param name="testName">The name of the test method in question.</param>
        /// <returns>True if the TestProperty applies to the test method.</returns>
        public bool Contains(string testName)
        {
            try
            {
                // An empty list means the property applies to every test method.
                if (this.testList.Length == 0)
                {
                    return true;
                }

                // Entries are compared after trimming, so "A, B" matches "B". A null testName
                // throws inside the try block and gives false.
                string[] tests = testList.Split(new char[]{','});
                foreach (string test in tests)
                {
                    if (test.Trim() == testName.Trim())
                    {
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>Reads the QTMParameter attribute of the property. A property that carries
        /// one becomes a test parameter, and the attribute gives its default value, limits and
        /// descriptive fields, the same way as for a method argument. Only the first attribute
        /// is read.
        /// </summary>
        public void ApplyAttributes()
        {
            object[] attributes = pInfo.GetCustomAttributes(
                typeof(RALNOZA.QTMDotNetKernelInterface.QTMParameter), true);
            if (attributes.Length > 0)
            {
                RALNOZA.QTMDotNetKernelInterface.QTMParameter parameterAttribute =
                    (RALNOZA.QTMDotNetKernelInterface.QTMParameter)attributes[0];
                isTestParameter = true;
                parameter.NumberOfElements = parameter.IsArray ? parameterAttribute.NumberOfElements : 1;
                TestMethod.SetParamAttributes(parameterAttribute, parameter);
            }
        }

        /// <summary>Gets or sets the TestProperty PropertyInfo.
        /// </summary>
        /// <returns> Nothing. </returns>
        public System.Reflection.PropertyInfo PropertyInfo
        {
            get
            {
                return pInfo;
            }
            set
            {
                pInfo = value;
            }
        }
        
        /// <summary>Gets or sets the TestProperty Parameter.
        /// </summary>
        /// <returns> Nothing. </returns>
        public TestParameter Parameter
        {
            get
            {
                return parameter;
            }
            set
            {
                parameter = value;
            }
        }

        /// <summary>Gets or sets the TestProperty Parent.
        /// </summary>
        /// <returns> Nothing. </returns>
        public TestClass Parent
        {
            get
            {
                return parent;
            }
            set
            {
                parent = value;
            }
        }
        
        /// <summary>Gets or sets the TestProperty Name.
        /// </summary>
        /// <returns> Nothing. </returns>
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
            }
        }
        
        /// <summary>Gets or sets the TestProperty IsTestParameter.
        /// </summary>
        /// <returns> Nothing. </returns>
        public bool IsTestParameter
        {
            get
            {
                return isTestParameter;
            }
            set
            {
                isTestParameter = value;
            }
        }

        /// <summary>Gets or sets the TestProperty TestList.
        /// </summary>
        /// <returns> Nothing. </returns>
        public string TestList
        {
            get
            {
                return testList.Trim();
            }
            set
            {
                // Assigning null throws a NullReferenceException here.
                testList = value.Trim();
            }
        }
    }
}

namespace RALNOZA.QTMDotNetKernel.Registry
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Reflection;
    using System.Xml.Serialization;
    using System.Runtime.Remoting.Lifetime;
    
    using RALNOZA.QTMDotNetKernelInterface.Environment;
    
    /// <summary>Represents a Test Registry.
    /// </summary>
    public class TestRegistry : MarshalByRefObject
    {
        //====================================================================

        /// <summary>Default Constructor for TestRegistry:
        /// </summary>
        public TestRegistry()
        {
        }
        
        //====================================================================

        /// <summary>Adds a Test Assembly to the TestRegistry.
        /// </summary>
        /// <returns>True when able to add Test Assembly successfully else false.</returns> 
        public bool Add(TestAssembly testAssembly)
        {
            try
            {
                // Assemblies are keyed by name. Adding a second assembly with an existing name
                // still returns true, but it does not replace the stored one and does not get this
                // registry as its Parent.
                if(!assemblies.Contains(testAssembly.Name))
                {
                    assemblies.Add(testAssembly.Name,testAssembly);
                    testAssembly.Parent = this;
                    return true;
                }
                return true;
            }
            catch
            {
            }
            // False is returned only when an exception occurs, e.g. for a null assembly or a null
            // name.
            return false;
        }
        
        /// <summary>Removes a Test Assembly from the TestRegistry
        /// given the name of the assembly.
        /// </summary>
        /// <returns>True when able to remove assembly successfully else false.</returns> 
        public bool Remove(string assemblyName)
        {
            try
            {
                if(assemblies.Contains(assemblyName))
                {
                    assemblies.Remove(assemblyName);
                    return true;
                }
            }
            catch 
            {
            }
            // A name that is not registered gives false, the same as a failure.
            return false;
        }

        /// <summary>Gets or sets the TestRegistry Environment.
        /// </summary>
        /// <returns> Nothing. </returns>
        public QSPREnvironment Environment
        {
            get
            {
                return environment;
            }
            set
            {
                environment = value;
            }
        }
        
        /// <summary>Gets or sets the TestRegistry Assemblies.
        /// </summary>
        /// <returns> Nothing. </returns>
        public Hashtable Assemblies
        {
            get
            {
                return assemblies;
            }
            set
            {
                assemblies = value;
            }
        }
        
        /// <summary>Represents the QSPREvironment.
        /// </summary>
        private QSPREnvironment environment;
        
        /// <summary>Represents a Hashtable of Assemblies in the Registry.
        /// </summary>
        private Hashtable assemblies = new Hashtable();

    }
}
