/*
 * Loads an assembly from a file path and indexes its classes as TestClass objects keyed by full
 * type name, taking the HideTests flag from its assembly-level QTMAssembly attribute. The
 * constructor reads that attribute, then adds every class, then asks each TestClass to apply its
 * attributes, so attributes are applied only once all classes are registered. CreateTestSelections
 * later routes Class.Method keys to the owning TestClass. Deriving from MarshalByRefObject lets
 * the object be used through a proxy from another application domain.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.Reflection;
using RALNOZA.QTMDotNetKernel.Handlers;
using System.Runtime.Remoting;


namespace RALNOZA.QTMDotNetKernel.Registry
{
	/// <summary>
	/// A loaded test assembly and the test classes it contains.
	/// </summary>
	public class TestAssembly : MarshalByRefObject
	{	

		public TestAssembly()
		{

		}
		/// <summary>
		/// Errors from Assembly.LoadFrom and GetTypes are not caught here and reach whoever
		/// constructs the object.
		/// </summary>
		public TestAssembly(string name)
		{
			this.name = name;

			this.assembly = Assembly.LoadFrom(this.name);

			GetAssemblyAttributes(assembly);

			foreach(Type type in this.assembly.GetTypes())
			{
				if(type.IsClass)
				{
					AddClass(type);
				}
			}
			ApplyAttributes();
	
		}


		#region Private Methods
		public void GetAssemblyAttributes(Assembly assembly)
		{
			object[] attributes=assembly.GetCustomAttributes(typeof(RALNOZA.QTMDotNetKernelInterface.QTMAssembly),false);

			foreach(object attribute in attributes)
			{
				if(attribute is RALNOZA.QTMDotNetKernelInterface.QTMAssembly)
				{
					RALNOZA.QTMDotNetKernelInterface.QTMAssembly subAttribute = (RALNOZA.QTMDotNetKernelInterface.QTMAssembly)attribute;
					hideTests = subAttribute.HideTests;
					return;				
				}
			}

		}

		public string[] DebugDomain()
		{
			AppDomain myDomain = AppDomain.CurrentDomain;
			string name = myDomain.FriendlyName;
			Assembly[] assemblies = myDomain.GetAssemblies();
			string[] names = new string[assemblies.Length];
			for(int i=0;i<assemblies.Length;i++)
			{
				names[i] = assemblies[i].FullName;
			}
			return names;
		}

		/// <summary>
		/// A duplicate full name only shows a message and still returns true; false comes only when
		/// constructing the TestClass throws.
		/// </summary>
		public bool AddClass(Type type)
		{
			try
			{
				TestClass newClass = new TestClass(type);
				if (!classes.Contains(newClass.FullName))
				{
					classes.Add(newClass.FullName,newClass);
					newClass.Parent=this;
				}
				else
				{
					MessageBox.Show("Duplicate : " + newClass.FullName);
				}
				return true;
			}
			catch(Exception e)
			{
				MessageBox.Show("Error loading : " + e.Message);
			}
			return false;
		}

		public void ApplyAttributes()
		{
			try
			{
				foreach(TestClass testClass in classes.Values)
				{
					testClass.ApplyAttributes();
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Each key is split at its last dot into class and method, so "A.B.Run" selects method Run
		/// on class A.B; keys naming unknown classes are ignored, and a key without a dot throws,
		/// which the catch turns into stopping at that key.
		/// </summary>
		public void CreateTestSelections(Hashtable listOfTestParameter)
		{
			try
			{
				foreach(string key in listOfTestParameter.Keys)
				{
					if(key.Trim().Length>0)
					{
						string[] tempString = key.Split(new Char[] {'.'});
						string methodName = tempString[tempString.Length-1];
						string className = key.Substring(0,(key.Length - methodName.Length-1));
						if(classes.Contains(className))
						{
							TestClass testClass = (TestClass)classes[className];
							testClass.CreateTestSelections(methodName,listOfTestParameter[key]);
						}
					}
				}
			}
			catch{}
		}

		#endregion Private Methods

		#region Private Variables
		private bool hideTests ;
		private Assembly assembly;
		#endregion Private Variables
		#region Public Variables

		private string name="";
		private Hashtable classes = new Hashtable();
		private TestRegistry parent;

		#endregion Public Variables

		#region Public Properties

		public string Name { get { return name;} set { name = value ; } }

		public bool HideTests { get { return hideTests;} set { hideTests = value ; } }

		public Assembly Assembly { get { return assembly;} set { assembly = value ; } }
		
		public Hashtable Classes { get { return classes;} set { classes = value ; } }

		public TestRegistry Parent { get { return parent;} set { parent = value ; } }

		public QTMDotNetKernelInterface.Environment.QSPREnvironment Environment
		{
			// Reads through to the parent registry, so it throws when Parent is unset.
			get { return Parent.Environment;}
			set {Parent.Environment = value ;}
		}

		#endregion Public Properties
	}
}
