/*
 * Builds a reflection-based registry entry for one type and tracks its test methods and
 * properties. The constructor wraps each public method in a TestMethod and each property in a
 * TestProperty, each keyed by name. It then offers every property to every method as an extra
 * parameter. ApplyAttributes must run after construction: it marks the class from its QTMTest
 * class attribute, then applies attributes to properties and then to methods, because methods read
 * both the class flag and the processed properties. CreateTestSelections later marks chosen
 * methods and copies parameter check states into them.
 */
using System;
using System.Collections;
using System.Reflection;

namespace RALNOZA.QTMDotNetKernel.Registry
{
    /// <summary>
    /// Summary description for TestClass.
    /// </summary>
    public class TestClass : MarshalByRefObject
    {
        private Type type;
        private string fullName;
        private bool isTestClass;
        private object instance;
        private TestAssembly parent;
        /// <summary>
        /// Keyed by method name, so only the first overload that reflection returns for a name is
        /// kept; later overloads are dropped by the Contains check in AddMethod.
        /// </summary>
        private Hashtable methods=new Hashtable();
        private Hashtable properties=new Hashtable();
        
        /// <summary>
        /// Constructor
        /// </summary>
        public TestClass()
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type"></param>
        public TestClass(Type type)
        {
            this.type = type;
            this.fullName =type.FullName;
            // Type.GetMethods returns public static and instance methods, including inherited ones
            // and property accessors such as get_X and set_X.
            MethodInfo[] methodInfos = type.GetMethods();
            foreach(MethodInfo methodInfo in methodInfos)
            {
                AddMethod(methodInfo);
            }

            // Only property members are kept from this list; methods were already handled above.
            MemberInfo[] memberInfos = type.GetMembers();
            foreach(MemberInfo memberInfo in memberInfos)
            {
                if(memberInfo.MemberType == MemberTypes.Property)
                {
                    PropertyInfo propertyInfo = (PropertyInfo) memberInfo;
                    AddProperty(propertyInfo);
                }
            }
            // This runs after both tables are filled, so every method is offered every property.
            // TestMethod.AddProperty refuses static methods and a property's own accessor.
            foreach(TestMethod method in this.methods.Values)
            {
                foreach(TestProperty property in this.properties.Values)
                    method.AddProperty(property); 
            }
        }

        /// <summary>
        /// Returns false when TestMethod reports that one of its parameters could not be
        /// registered, or when construction throws. Returns true for a duplicate name even though
        /// the existing entry is kept.
        /// </summary>
        private bool AddMethod(MethodInfo methodInfo)
        {
            bool created;
            try
            {
                TestMethod method = new TestMethod(methodInfo,out created);
                if(created == true)
                {
                    method.Parent = this;
                    if(methods.Contains(method.Name) == false)
                        methods.Add(method.Name,method);
                    return true;
                }
            }
            catch
            {
                
            }
            return false;
        }
        /// <summary>
        /// Same pattern as AddMethod: a property is registered only if TestProperty reports
        /// success. An exception is caught and yields false.
        /// </summary>
        private bool AddProperty(PropertyInfo pInfo)
        {
            bool created;
            try
            {
                TestProperty property = new TestProperty(pInfo,out created);
                if (created== true)
                {
                    property.Parent = this;
                    if(properties.Contains(property.Name) ==false)
                        properties.Add(property.Name,property);
                    return true;
                }
            }
            catch
            {
                
            }
            return false;
        }
        /// <summary>
        /// ApplyAttributes
        /// </summary>
        public void ApplyAttributes()
        {
            // The class flag must be set before the method loop below, because
            // TestMethod.ApplyAttributes reads Parent.IsTestClass. It is only ever set to true
            // here, never cleared.
            Attribute[] attributes = Attribute.GetCustomAttributes(this.TestType);
            foreach(Attribute attribute in attributes)
            {
                if(attribute is RALNOZA.QTMDotNetKernelInterface.QTMTestClass)
                {
                    this.IsTestClass=true;                          
                    break;
                }
            }
            try
            {
                // Properties are processed before methods because TestMethod.ApplyAttributes
                // copies values from each property's Parameter and checks IsTestParameter. An
                // exception stops the remaining properties, but the method loop still runs.
                foreach(TestProperty property in this.Properties.Values)
                {
                    property.ApplyAttributes();
                }
                
            }
            catch{}
            try
            {
                foreach(TestMethod method in this.Methods.Values)
                {
                    method.ApplyAttributes();
                }
                
            }
            catch{}
        }


        /// <summary>
        /// Selects or creates a parameter
        /// </summary>
        /// <param name="methodName">Name of the method</param>
        /// <param name="parameters">The parameters Can be of type QTMDotnetKernelInterface
        /// QTMOutputParameterList, QCKernel.QTMInterface.Message.OutputParameterList, or QCKernel.ControlServerInterface.ArgumentList</param>
        public void CreateTestSelections(string methodName,object parameters)
        {

            try
            {
                // An unknown method name does nothing. A known method is marked selected, and the
                // check states from the supplied parameter list are copied onto its parameters.
                if(this.methods.Contains(methodName))
                {
                    TestMethod method=(TestMethod)this.Methods[methodName];
                    method.Selected = true;
                    method.CreateParameterSelections(parameters);
                }
            }
            catch{}
        }
        #region Properties
        /// <summary>
        /// FullName
        /// </summary>
        public string FullName
        {
            get {return fullName;}
            set {fullName=value;}
        }

        /// <summary>
        /// Methods Hashtable containing all of the methods for this class
        /// </summary>
        public Hashtable Methods
        {
            get{return methods;}
            set{methods =value;}
        }
        /// <summary>
        /// Properties Hashtable of properties in this class
        /// </summary>
        public Hashtable Properties
        {
            get {return properties;}
            set{properties=value;}
        }
        /// <summary>
        /// IsTestClass
        /// </summary>
        public bool IsTestClass
        {
            get {return isTestClass;}
            set{	isTestClass=value;}
        }
        /// <summary>
        /// TestType
        /// </summary>
        public System.Type TestType
        {
            get {return type;}
            set {type=value;}
        }

        /// <summary>
        /// Instance
        /// </summary>
        public object Instance
        {
            get {return instance;}
            set {instance=value;}
        }


        /// <summary>
        /// Parent TestAssembly
        /// </summary>
        public TestAssembly Parent
        {
            get{return parent;}
            set{parent=value;}
        }

        /// <summary>
        /// Environment
        /// </summary>
        public RALNOZA.QTMDotNetKernelInterface.Environment.QSPREnvironment Environment
        {
            // Delegates to the owning TestAssembly. If Parent has not been set, this throws a
            // NullReferenceException.
            get{return Parent.Environment;}
            set{Parent.Environment=value;}
        }
        #endregion
    }
}
