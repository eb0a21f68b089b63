/*
 * Describes one reflected method as a test step. It collects the method's arguments, its return
 * value and the class properties into a single name-keyed table of TestParameter entries. The
 * constructor registers arguments and the return value, and TestClass then adds property
 * parameters. ApplyAttributes reads QTMTest and QTMParameter attributes and overlays property
 * settings onto the entries. The query methods and properties filter that table by argument, check
 * and IO flags, and the ordered lists follow the method signature. Later calls replace check
 * states from external selections, reset or clear parameters, or add extra output parameters
 * supplied by the environment.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Reflection;
using RALNOZA.QTMDotNetKernel.Handlers;
using RALNOZA.QTMInterface;
using RALNOZA.QTMDotNetKernelInterface;


namespace RALNOZA.QTMDotNetKernel.Registry
{
    /// <summary>
    /// Summary description for TestMethod.
    /// </summary>
    public class TestMethod:MarshalByRefObject
    {

        /// <summary>
        /// Name given to the return-value parameter, because reflection's ReturnParameter has no
        /// name.
        /// </summary>
        private const string RETURN_PARAM_NAME = "ReturnValue";
        /// <summary>
        /// Suffix for the input copy of a by-ref argument. The plain name holds the virtual output
        /// copy.
        /// </summary>
        private const string REF = "REF";
        private string name;
        private string description="";
        private string errorCode = "";
        private bool isTestMethod;
        private bool selected;
        /// <summary>
        /// Shared table of arguments, return value, property parameters and dynamic outputs, keyed
        /// by TestParameter.Name. Adding a name that already exists is skipped everywhere except
        /// SetDynamicOutputParameters, which replaces the entry.
        /// </summary>
        private Hashtable parameters = new Hashtable();
        private MethodInfo info;
        private bool isSystemMethod;
        private bool isStatic;
        private bool isPropertyMethod;
        private TestClass parent;
        private bool canAddToTestPlan;
        private bool isSetupTest;
        private bool isTearDownTest;
        private bool isManual;

        /// <summary>
        /// Constructor
        /// </summary>
        public TestMethod ()
        {
        }

        /// <summary>
        /// Creates a new Test Method
        /// </summary>
        /// <param name="info">MethodInfo of the test method</param>
        /// <param name="created">If successfully created the value is updated to true</param>
        public TestMethod(MethodInfo info,out bool created)
        {
            // created starts true and becomes false only if an argument cannot be registered.
            // TestClass.AddMethod then discards the whole method.
            created = true;
            this.name = info.Name;
            this.info = info;
            isSystemMethod = SystemMethod( info);

            // The QTMTest settings are copied here once. Test status and selection are decided
            // later, in ApplyAttributes.
            object[] attributes=info.GetCustomAttributes(typeof(RALNOZA.QTMDotNetKernelInterface.QTMTest),false);
            if(attributes.Length >0)
            {
                if(attributes[0] is RALNOZA.QTMDotNetKernelInterface.QTMTest)
                {
                    RALNOZA.QTMDotNetKernelInterface.QTMTest test = (RALNOZA.QTMDotNetKernelInterface.QTMTest)attributes[0];
                    this.Description = test.Description;
                    this.ErrorCode = test.ErrorCode;
                    this.CanAddToTestPlan = test.CanAddToTestPlan;
                    this.IsSetupTest = test.IsSetupTest;
                    this.IsTearDownTest = test.IsTearDownTest;
                    this.IsManual = test.IsManual;
                }
            }

            if (info.IsStatic)
            {
                isStatic = true;
            }
            // A get_ or set_ name prefix marks a property accessor. AddProperty relies on this
            // 4-character prefix.
            if (Name.StartsWith("get_") || Name.StartsWith("set_"))
            {
                isPropertyMethod = true;
            }
            ParameterInfo[] parameterInfos = info.GetParameters();
            foreach(ParameterInfo parameterInfo in parameterInfos)
            {
                if(!AddParameter(parameterInfo,false))
                     created = false;
            }

            // The result for the return value is ignored, so a return type that cannot be
            // registered does not make created false.
            AddParameter(info.ReturnParameter,true);

        }
        /// <summary>
        /// Returns true once an entry is stored, and also when the return type is Boolean. Returns
        /// false when DataType is null or an exception occurs. For a by-ref argument x, two entries
        /// are stored: x, a virtual output copy, and xREF, the input copy. For example, for ref int
        /// count the table gets count (Output, IsVirtual) and countREF.
        /// </summary>
        private bool AddParameter(ParameterInfo parameterInfo,bool IsReturnType)
        {

            try
            {
                TestParameter testParameter = new TestParameter(parameterInfo.Name);
                testParameter.Type = parameterInfo.ParameterType;

                // A Boolean return value is accepted but never stored, so such methods get no
                // ReturnValue entry.
                if(IsReturnType == true && testParameter.DataType == "Boolean")
                {
                    return true;
                }

                if(testParameter.Name == null)
                {
                    testParameter.Name = RETURN_PARAM_NAME;
                }

                // Out arguments become outputs only, with IsRef forced false so no REF pair is
                // made. GetArgumentsList then finds only the plain name.
                if(parameterInfo.IsOut == true)
                {
                    testParameter.IOType = "Output";
                    testParameter.IsRef = false;
                }

                if(testParameter.DataType != null)
                {
                    testParameter.Position = parameterInfo.Position;
                    testParameter.CheckedState = CheckState.Checked;
                    testParameter.Argument = true;

                    if(testParameter.IsRef == true)
                    {
                        // The clone is stored under the original name before the rename below.
                        // This order is what yields the x and xREF pair.
                        TestParameter parameter = testParameter.Clone();
                        parameter.IOType = "Output";
                        parameter.IsVirtual = true;
                        if(parameters.Contains(parameter.Name) == false)
                            parameters.Add(parameter.Name,parameter);
                        testParameter.Name = testParameter.Name + REF;
                    }
                   
                    // The return value is an output that is not passed as an argument.
                    // HasAttributes puts it into GetCustomProperties and CheckedParameters.
                    if(IsReturnType == true)
                    {
                        testParameter.IOType = "Output";
                        testParameter.Argument = false;
                        testParameter.HasAttributes = true;
                        testParameter.ReturnValue = true;
                    }
                    if(parameters.Contains(testParameter.Name) == false)
                        parameters.Add(testParameter.Name,testParameter);

                    return true;

                }
            }
            catch
            {
                
            }
            return false;
        }

        /// <summary>
        /// AddProperty
        /// </summary>
        /// <param name="testProperty">Adds a property</param>
        /// <returns>true</returns>
        public bool AddProperty(TestProperty testProperty)
        {

            try
            {
                // Static methods never get property parameters. An accessor does not get its own
                // property. For example, with Name "set_Gain" the text after the 4-character
                // prefix is "Gain", so the Gain property is refused. A name already in the table
                // is also refused. Otherwise a clone of the property's parameter is stored.
                if (Static == false)
                {
                    if (PropertyMethod == true)
                    {
                        string prefix = Name.Substring(4, Name.Length - 4);
                        if (prefix.Trim() == testProperty.Name)
                            return false;
                    }
                    if (Parameters.Contains(testProperty.Parameter.Name) == false)
                    {
                        parameters.Add(testProperty.Parameter.Name, testProperty.Parameter.Clone());
                        return true;
                    }
                }
            }
            catch
            {
                
            }
            return false;
        }


        private bool SystemMethod(MethodInfo methodInfo)
        {
            try
            {
                // These four names are the methods that every type inherits from System.Object.
                // The result feeds IsSystemMethod.
                switch(methodInfo.Name)
                {
                    case "GetHashCode":
                    case "Equals":
                    case "ToString":
                    case "GetType":
                        return true;
                }
            }
            catch
            {
                
            }
            return false;
        }

        /// <summary>
        /// Finds the first parameter whose Name equals the attribute's ArgumentName. For a by-ref
        /// argument x, that name matches the virtual output copy, not xREF. A non-array parameter
        /// is forced to one element. Any exception is rethrown with a prefixed message, and the
        /// catch-all in ApplyAttributes then ends processing of the remaining attributes.
        /// </summary>
        private void UpdateArgumentParameters(Attribute mAttr)
        {
            
            try
            {
                RALNOZA.QTMDotNetKernelInterface.QTMParameter parameterAttribute = (RALNOZA.QTMDotNetKernelInterface.QTMParameter) mAttr;
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.Name == parameterAttribute.ArgumentName)
                    {
                        if(testParameter.IsArray == true)
                        {
                            testParameter.NumberOfElements = parameterAttribute.NumberOfElements;
                        }
                        else
                            testParameter.NumberOfElements =1;
                        SetParamAttributes(parameterAttribute,testParameter);
                        break;
                    }
                }
            }
            catch(Exception ex)
            {
                throw new Exception("UpdateArgumentParameters failed, " + ex.Message);
            }
        }

        /// <summary>
        /// Value and limits are filled only when Value is blank, so an existing value is kept. The
        /// default is repeated once per element and joined by commas. For example, NumberOfElements
        /// 3, DefaultValue "5" and UpperLimit "10" give Value "5,5,5" and UpperLimit "10,10,10".
        /// With zero elements, Value stays blank and the limits are untouched.
        /// </summary>
        public static void SetParamAttributes(RALNOZA.QTMDotNetKernelInterface.QTMParameter qParameter,TestParameter parameter)
        {
            if(parameter.Value.Trim().Length == 0)
            {
                for(int i=0; i < parameter.NumberOfElements; ++i)
                {
                    string retVal = qParameter.DefaultValue;
                    if(parameter.Type.IsEnum)
                    {
                        try
                        {
                            // An enum default written as a member name is stored as its integer
                            // value. If parsing or the cast fails, the text is kept as it is.
                            retVal = ((int)System.Enum.Parse(parameter.Type, qParameter.DefaultValue)).ToString();
                        }
                        catch {}
                    }
                    if(i==0)
                    {
                        parameter.Value = retVal;
                        parameter.UpperLimit = qParameter.UpperLimit;
                        parameter.LowerLimit = qParameter.LowerLimit;
                    }
                    else
                    {
                        parameter.Value = parameter.Value + "," + retVal;
                        parameter.UpperLimit = parameter.UpperLimit + "," + qParameter.UpperLimit;
                        parameter.LowerLimit = parameter.LowerLimit + "," + qParameter.LowerLimit;
                    }
                }
            }
            parameter.UnitOfMeasure = qParameter.UnitOfMeasure;
            parameter.Description = qParameter.Description;
            parameter.ParentName = qParameter.ParentName;
            parameter.DisplayName = string.IsNullOrEmpty(qParameter.DisplayName) ? string.Empty : qParameter.DisplayName;
            parameter.IsEditableInTestPlan = qParameter.IsEditableInTestPlan;
            parameter.CanEditResultValue = qParameter.CanEditResultValue;
            // Enum parameters keep their own DisplayHint and Constraints. The attribute's values
            // are not applied to them.
            if(!parameter.Type.IsEnum)
            {
                parameter.DisplayHint = qParameter.DisplayHint;
                parameter.Constraints = qParameter.Constraints;
            }
        }
        /// <summary>
        /// Applies attributes to the method
        /// </summary>
        public void ApplyAttributes()
        {

            try
            {
                //this is not part of the attribute, so lets apply here
                //we check if this is a property method, these are always test methods, 
                //so we cannot forget to check
                if(Parent.IsTestClass == true && this.PropertyMethod == false)
                {
                    this.isTestMethod = true;
                    this.selected = true;
                }

                object[] attributes=Info.GetCustomAttributes(false);
                foreach(Attribute attribute in attributes)
                {
                    if(attribute is RALNOZA.QTMDotNetKernelInterface.QTMTest)
                    {
                        RALNOZA.QTMDotNetKernelInterface.QTMTest test = (RALNOZA.QTMDotNetKernelInterface.QTMTest)attribute;
                        this.isTestMethod = test.IsQTMTest;
                        if(test.IsQTMTest)
                        {
                            selected=true;
                        }
                        else
                        {
                            selected=false;
                        }
                    }
                    else if(attribute is RALNOZA.QTMDotNetKernelInterface.QTMParameter)
                    {
                        UpdateArgumentParameters(attribute);
                    }
                }
                // The rest of this method overlays property settings onto matching parameters.
                foreach(TestProperty property in Parent.Properties.Values)
                {
                    if(property.IsTestParameter==true && Parameters.Contains(property.Name) == true)
                    {

                        TestParameter testParameter = (TestParameter)parameters[property.Name];
                        // Only entries whose Position is still -1 are touched. Method arguments
                        // are excluded because AddParameter sets their Position from reflection,
                        // which is 0 or more.
                        if(testParameter.Position == -1)
                        {
                            testParameter.HasAttributes = true;
                            if(property.Contains(Name) == true)
                            {
                                testParameter.CheckedState = CheckState.Checked;
                            }
                            testParameter.Value = property.Parameter.Value;
                            // The IO direction changes only when the property supports it: Output
                            // needs a readable property, and Input needs a writable one.
                            if(testParameter.IOType != property.Parameter.IOType)
                            {
                                if(property.Parameter.IOType == "Output")
                                {
                                    if(property.PropertyInfo.CanRead == true)
                                        testParameter.IOType = property.Parameter.IOType;
                                }
                                else if(property.Parameter.IOType == "Input")
                                {
                                    if(property.PropertyInfo.CanWrite == true)
                                        testParameter.IOType = property.Parameter.IOType;
                                }

                            }
                            testParameter.Description = property.Parameter.Description;
                            testParameter.DisplayHint = property.Parameter.DisplayHint;
                            testParameter.Constraints = property.Parameter.Constraints;
                            testParameter.UnitOfMeasure = property.Parameter.UnitOfMeasure;
                            testParameter.UpperLimit = property.Parameter.UpperLimit;
                            testParameter.LowerLimit = property.Parameter.LowerLimit;
                            testParameter.NumberOfElements = property.Parameter.NumberOfElements;
                            testParameter.ParentName = property.Parameter.ParentName;
                            testParameter.DisplayName = string.IsNullOrEmpty(property.Parameter.DisplayName) ? string.Empty : property.Parameter.DisplayName;
                            testParameter.IsEditableInTestPlan = property.Parameter.IsEditableInTestPlan;
                            testParameter.CanEditResultValue = property.Parameter.CanEditResultValue;
                        }
                    }
                }
                
            }
            catch{}
        }

        /// <summary>
        /// GetArguments
        /// </summary>
        /// <param name="virtualAlso">If true virtual objects returned too</param>
        /// <returns>Hashtable of all of the arguments for this method</returns>
        public Hashtable GetArguments(bool virtualAlso)
        {
            // Non-virtual arguments are always included. Virtual by-ref output copies are included
            // only when virtualAlso is true. Returns null if any exception occurs.
            try
            {
                Hashtable arguments = new Hashtable();
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.Argument == true && testParameter.IsVirtual == false )
                    {
                                arguments.Add(testParameter.Name,testParameter);
                    }
                    else if(testParameter.Argument==true)
                    {
                        if(virtualAlso == true)
                        {
                            arguments.Add(testParameter.Name,testParameter);
                        }
                    }
                }
                return arguments;
            }
            catch{}
            return null;
        }
        /// <summary>
        /// GetArguments
        /// </summary>
        /// <returns>ArrayList in the order that they appear as the arguments for this method</returns>
        public ArrayList GetArgumentsList()
        {
            // Returns arguments in signature order. For each by-ref argument x, xREF comes first
            // and then x. Entries that are not arguments, such as the return value, are left out.
            // Returns null on an exception.
            try
            {
                Hashtable arguments = new Hashtable();
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.Argument == true)
                    {
                        arguments.Add(testParameter.Name,testParameter);
                    }
                }
                ArrayList list = new ArrayList();
                ParameterInfo[] parameterInfos = info.GetParameters();
                foreach(ParameterInfo parameterInfo in parameterInfos)
                {
                    if(parameterInfo.ParameterType.IsByRef == true)
                    {
                        if(arguments.ContainsKey(parameterInfo.Name + REF) == true)
                        {
                            list.Add(arguments[parameterInfo.Name + REF]);
                        }
                        if(arguments.ContainsKey(parameterInfo.Name) == true)
                        {
                            list.Add(arguments[parameterInfo.Name]);
                        }
                    }
                    else
                    {
                        if(arguments.ContainsKey(parameterInfo.Name) == true)
                        {
                            list.Add(arguments[parameterInfo.Name]);
                        }
                    }
                }
                return list;
            }
            catch{}
            return null;
        }
        /// <summary>
        /// GetInputProperties
        /// </summary>
        /// <returns>Hashtable of input properties</returns>

        public Hashtable GetInputProperties()
        {
            // Non-argument parameters that are checked and whose IOType is exactly "Input".
            // Returns null on an exception.
            try
            {
                Hashtable inputProperties = new Hashtable();
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.Argument == false && testParameter.CheckedState == CheckState.Checked && testParameter.IOType == "Input")
                    {
                        inputProperties.Add(testParameter.Name,testParameter);
                    }
                }
                return inputProperties;
            }
            catch{}
            return null;
        }
        /// <summary>
        /// GetOutputProperties
        /// </summary>
        /// <returns>Hashtable of output properties</returns>
        public Hashtable GetOutputProperties()
        {
            // Counterpart of GetInputProperties for IOType "Output".
            try
            {
                Hashtable outputProperties = new Hashtable();
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.Argument == false && testParameter.CheckedState == CheckState.Checked && testParameter.IOType == "Output")
                    {
                        outputProperties.Add(testParameter.Name,testParameter);
                    }
                }
                return outputProperties;
            }
            catch{}
            return null;
        }


        /// <summary>
        /// Adds the extra output parameters reported by the environment. An entry with an existing
        /// name replaces the old one instead of being skipped. Any failure, including a missing
        /// Parent or environment, is ignored.
        /// </summary>
        public void SetDynamicOutputParameters()
        {
            try
            {
                try
                {
                    ArrayList parameters = Environment.QTMInfo.GetAdditionalOutputParamaters();
                    if (parameters.Count > 0)
                    {
                        foreach (RALNOZA.QTMInterface.ParamValue param in parameters)
                        {
                            TestParameter tp = GetTestParameterFromParamValue(param);
                            if (!this.parameters.ContainsKey(tp.Name))
                            {
                                this.parameters.Add(tp.Name, tp);
                            }
                            else
                            {
                                this.parameters[tp.Name] = tp;
                            }
                        }
                    }
                }
                catch { }
            }
            catch { }
        }

        /// <summary>
        /// Converts an environment ParamValue into a checked, non-editable String parameter. Name
        /// prefers RealName, while DisplayName uses ParamName. Value and limit lists are joined
        /// with commas, so Value [1, 2, 3] becomes "1,2,3", with IsArray true and three elements.
        /// Null text fields become empty strings.
        /// </summary>
        private TestParameter GetTestParameterFromParamValue(ParamValue p)
        {
            TestParameter tp = new TestParameter();
            
            tp.Name = string.IsNullOrEmpty(p.RealName) ? p.ParamName : p.RealName;
            tp.DataType = "String";
            tp.NumberOfElements = p.NumElements;
            if (p.Value != null)
            {
                if (p.Value.Count > 0)
                    tp.Value = string.Join(",",p.Value.ToArray().Select(o=>o.ToString()).ToArray());
            }
            
            if (p.DataTableValue != null)
            {
               tp.DataTableValue = p.DataTableValue;
            }
            tp.IOType = p.IOType.ToString();
            if (p.UL != null)
            {
                if(p.UL.Count > 0)
                    tp.UpperLimit = string.Join(",",p.UL.ToArray().Select(o=>o.ToString()).ToArray());
            }
            if (p.LL != null)
            {
                if(p.LL.Count > 0)
                    tp.LowerLimit = string.Join(",",p.LL.ToArray().Select(o=>o.ToString()).ToArray());
            }
            tp.UnitOfMeasure = p.Unit==null ? string.Empty : p.Unit;
            tp.Description = p.Desc == null ? string.Empty : p.Desc;
            tp.Constraints = p.Constraint == null ? string.Empty : p.Constraint;
            tp.DisplayHint = (DisplayHints)p.DispHint;
            tp.CheckedState= CheckState.Checked;
            tp.IsNullable = false;
            tp.ParentName = p.ParentName==null ? string.Empty : p.ParentName;
            tp.DisplayName = string.IsNullOrEmpty(p.ParamName) ? string.Empty : p.ParamName;
            // When Value is present, the element count from Value.Count replaces NumElements set earlier.
            if (p.Value != null)
            {
                tp.IsArray = (p.Value.Count > 1);
                tp.NumberOfElements = p.Value.Count;
            }
            tp.IsEditableInTestPlan = false;
            return tp;
        }
        /// <summary>
        /// GetCustomProperties
        /// </summary>
        /// <returns>Hashtable of all the custom properties (i.e. the custom attribute, parameters)</returns>
        public Hashtable GetCustomProperties()
        {
            // Collects parameters flagged HasAttributes: the return value and property parameters
            // updated in ApplyAttributes.
            try
            {
                Hashtable customProperties = new Hashtable();
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.HasAttributes == true)
                    {
                        customProperties.Add(testParameter.Name,testParameter);
                    }
                }
                return customProperties;
            }
            catch{}
            return null;
        }
        /// <summary>
        /// GetNonCustomProperties
        /// </summary>
        /// <returns>Hashtable of all the non-custom properties (i.e. non argument nor attribute defined types)</returns>
        public Hashtable GetNonCustomProperties()
        {
            // Collects parameters that are neither arguments nor flagged HasAttributes.
            try
            {
                Hashtable nonCustomProperties = new Hashtable();
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.HasAttributes == false)
                    {
                        if(testParameter.Argument == false)
                        {
                            nonCustomProperties.Add(testParameter.Name,testParameter);
                        }
                    }
                }
                return nonCustomProperties;
            }
            catch{}
            return null;
        }
        /// <summary>
        /// Reset
        /// </summary>
        public void Reset()
        {
            try
            {
                // An exception from one parameter stops the reset of the rest, and it is ignored.
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    testParameter.Reset();
                }
            }
            catch{}
        }
        /// <summary>
        /// ClearSelections
        /// </summary>
        public void ClearSelections()
        {
            try
            {
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    testParameter.Clear();
                }

            }
            catch{}
        }

        /// <summary>
        /// CreateParameterSelections
        /// </summary>
        /// <param name="qParameter">Can be of type QTMDotnetKernelInterface.QTMOutputParameterList,
        /// QCKernel.QTMInterface.Message.OutputParameterList, or QCKernel.ControlServerInterface.ArgumentList
        /// </param>
        public void CreateParameterSelections(object qParameter)
        {
            try
            {
                // Only CheckState is copied, and only onto names already in the table. Names not
                // found are ignored, and a failure is swallowed.
                Hashtable args = ParameterHandler.CreateParameters(qParameter);
                foreach(TestParameter testParameter in args.Values)
                {
                    if(Parameters.Contains(testParameter.Name)== true)
                    {
                        TestParameter tParameter = (TestParameter)Parameters[testParameter.Name];
                        tParameter.CheckedState = testParameter.CheckedState;
                    }
                }
            }
            catch{}
        }



        #region Properties

        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            get {return name;}
            set {name=value;}
        }

        /// <summary>
        /// Test Description
        /// </summary>
        public string Description
        {
            get {return description;}
            set {description = value;}
        }

        /// <summary>
        /// Returns the QTMTest Error Code if applicable.  Usually only on functions decorated with the QTMResultCode attribute
        /// </summary>
        public string ErrorCode
        {
            get{return this.errorCode;}
            set{this.errorCode=value;}
        }
        public bool CanAddToTestPlan
        {
            get{return this.canAddToTestPlan;}
            set{this.canAddToTestPlan=value;}
        }

        public bool IsSetupTest
        {
            get{return this.isSetupTest;}
            set{this.isSetupTest=value;}
        }
        public bool IsTearDownTest
        {
            get{return this.isTearDownTest;}
            set{this.isTearDownTest=value;}
        }
        public bool IsManual
        {
            get{return this.isManual;}
            set{this.isManual=value;}
        }


        /// <summary>
        /// Parameters
        /// </summary>
        public Hashtable Parameters
        {
            get{return this.parameters;}
            set{this.parameters = value;}
        }

        /// <summary>
        /// Returns MethodInfo object with class type information and methods
        /// </summary>
        public MethodInfo Info
        {
            get {return info;}
            set {info = value;}
        }
        /// <summary>
        /// IsSystemMethod
        /// </summary>
        public bool IsSystemMethod
        {
            get {return isSystemMethod;}
            set {isSystemMethod =value;}
        }

        /// <summary>
        /// The Parent is the TestClass this method belongs to.
        /// </summary>
        public TestClass Parent
        {
            get {return parent;}
            set {parent=value;}
        }
        /// <summary>
        /// Environment
        /// </summary>
        public RALNOZA.QTMDotNetKernelInterface.Environment.QSPREnvironment Environment
        {
            // Delegates through Parent to the TestClass and then to its assembly, so Parent must
            // be set.
            get{return Parent.Environment;}
            set{Parent.Environment=value;}
        }

        /// <summary>
        /// IsTestMethod
        /// </summary>
        public bool IsTestMethod
        {
            get {return isTestMethod;}
            set {isTestMethod = value;}
        }

        /// <summary>
        /// Selected
        /// </summary>
        public bool Selected
        {
            get{return selected;}
            set{selected=value;}
        }
        /// <summary>
        /// CheckedParameters
        /// </summary>
        public Hashtable CheckedParameters
        {
            // Built anew on each read. It includes checked parameters and also every parameter
            // flagged HasAttributes, even when unchecked.
            get
            {
                Hashtable checkedParameters = new Hashtable();
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.CheckedState == CheckState.Checked || testParameter.HasAttributes == true)
                    {
                        checkedParameters.Add(testParameter.Name,testParameter);
                    }
                }
                return checkedParameters;
            }
        }        
        /// <summary>
        /// Uses the same filter as CheckedParameters, ordered for display. Arguments come first in
        /// signature order, with xREF before x for by-ref arguments. The remaining parameters
        /// follow, sorted by name. For example, with parameters a and ref b plus Gain and
        /// ReturnValue, the list is a, bREF, b, Gain, ReturnValue.
        /// </summary>
        public ArrayList CheckedParametersSortedList
        {
            get
            {
                Hashtable parameters = new Hashtable();
                foreach(TestParameter testParameter in Parameters.Values)
                {
                    if(testParameter.CheckedState == CheckState.Checked || testParameter.HasAttributes == true)
                    {
                        parameters.Add(testParameter.Name,testParameter);
                    }
                }
                //Checked parameters must be in proper order
                ArrayList list = new ArrayList();
                ParameterInfo[] parameterInfos = info.GetParameters();
                foreach(ParameterInfo parameterInfo in parameterInfos)
                {
                    if(parameterInfo.ParameterType.IsByRef == true)
                    {
                        if(parameters.ContainsKey(parameterInfo.Name + REF) == true)
                        {
                            list.Add(parameters[parameterInfo.Name + REF]);
                            // Removing each placed entry keeps it out of the sorted remainder
                            // below.
                            parameters.Remove(parameterInfo.Name + REF);
                        }
                        if(parameters.ContainsKey(parameterInfo.Name) == true)
                        {
                            list.Add(parameters[parameterInfo.Name]);
                            parameters.Remove( parameterInfo.Name);
                        }
                    }
                    else
                    {
                        if(parameters.ContainsKey(parameterInfo.Name) == true)
                        {
                            list.Add(parameters[parameterInfo.Name]);
                            parameters.Remove( parameterInfo.Name);
                        }
                    }
                }

                //add the ones left - custom attributes and properties 
                ArrayList testParams = new ArrayList();
                foreach ( string key in parameters.Keys)
                {
                    testParams.Add(key);
                }
                // The keys are strings, so they sort with the default string comparison.
                testParams.Sort();
                foreach(string key in testParams)
                {
                    list.Add(parameters[key]);
                }
                return list;
            }

        }

        /// <summary>
        /// Static
        /// </summary>
        public bool Static
        {
            get {return isStatic;}
            set {isStatic = value;}
        }

        /// <summary>
        /// IsPropertyMethod
        /// </summary>
        public bool PropertyMethod
        {
            get {return isPropertyMethod;}
            set {isPropertyMethod = value;}
        }
        #endregion

    }
    
}
