using System;
using System.Collections;
using System.Xml.Serialization;

using RALNOZA.QsprShared.Trace;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
	/// <summary>
	/// TestTreeInfo.cs		
	///	Contains version information for exported/imported tester tree files. 		
	///	Created and serialized as part of Export Operation of the Tree		
	///	Deserialized and used at the time of import operation of the Tree.		
	/// 
	///	For versions prior to 12, this file does not exist on the 
	///	exported tree.
	///
	///	Version 13: 
	///		Added GlobalIncludeList and GlobalExcludeList to 
	///		the TestTreeInfo class.
	///		These lists will be used to include or exclude logging		
	///		for the tests specified in this list.
	/// </summary>
	[Serializable]
	public class TestTreeInfo
	{
		/// <summary>
		///		Constructor		
		///		Note: To be used by the deserialization 
		/// </summary>
		public TestTreeInfo()
		{	}
        
        /// <summary>
        /// Current Tester Version
        /// Note: This value should be updated everytime a test is added/changed/removed.
        /// </summary>
        public const double CURRENT_TREE_VERSION = 13.0;

		/// <summary>
		/// Lists start empty so deserialized files from before version 13, which have no such
		/// lists, still give usable lists.
		/// </summary>
		private ArrayList globalIncludeList = new ArrayList();
		private ArrayList globalExcludeList = new ArrayList();

		/// <summary>
		///	Global include list specifying logging options 
		/// </summary>
		[XmlElement(Type=typeof(string))]
		public ArrayList GlobalIncludeList
		{
			get
			{
				return globalIncludeList;
			}

			set
			{
				globalIncludeList = value;
			}
		}


		/// <summary>
		///	Global exclude list specifying logging options 
		/// </summary>
		[XmlElement(Type=typeof(string))]
		public ArrayList GlobalExcludeList
		{
			get
			{
				return globalExcludeList;
			}

			set
			{
				globalExcludeList = value;
			}
		}


		/// <summary>
		/// Constant application name
		/// </summary>
		public const string SOURCE_APPLICATION = "QSPR";

		private GlobalVariables qGlobalVariables = new GlobalVariables();

		/// <summary>
		/// Defaults to 1.0, so files without a version element read as the oldest version.
		/// </summary>
		private double testTreeVersion = 1.0;


		/// <summary>
		///	Version of the tree that this file represents. 
		/// </summary>
		public double TestTreeVersion
		{
			get
			{
				return testTreeVersion;
			}
			set
			{
				testTreeVersion = value;
			}
		}
		
		/// <summary>
		///	Source application for which the tree file was exported
		///<remarks>Currently this is not being used and will default to return SOURCE_APPLICATION</remarks>
		/// </summary>
		public string SourceApplication
		{
			get
			{
				return SOURCE_APPLICATION;
			}
			// The source is always SOURCE_APPLICATION, so deserialized values are dropped.
			set
			{
				// don't do anything with this just now
			}
		}

		/// <summary>
		/// The global variables used whilst testing
		/// </summary>
		public GlobalVariables QGlobalVariables
		{
			get { return qGlobalVariables; }
			set { qGlobalVariables = value; }
		}


		/// <summary>
		/// Method to enable logging for this test
		/// </summary>
		/// <param name="pName">The test name</param>
		/// <returns>True if test name added to global list</returns>
		public bool IncludeLoggingGlobally(string pName)
		{
			try
			{
				// Names are trimmed before every lookup, so " A " and "A" count as one entry.
				if(globalExcludeList.Contains(pName.Trim()))
				{
					// A name is kept in at most one list: moving it into the include list removes
					// it from the exclude list.
					globalExcludeList.Remove(pName.Trim()); 
				}
				if(!globalIncludeList.Contains(pName.Trim()))
				{
					globalIncludeList.Add(pName.Trim());
				}
				return true;
			}
			catch (Exception e)
			{
				// A null name or a null list ends up here and returns false.
				TraceMessage.Write(ToString(),
					"IncludeLoggingGlobally " + e.Message, 
					TraceMessageType.Error);
			}
			return false;
		}


		/// <summary>
		/// Method to disable logging for this test
		/// </summary>
		/// <param name="pName">The test name</param>
		/// <returns>True if test name added to global exclude list</returns>
		public bool ExcludeLoggingGlobally(string pName)
		{
			try
			{
				// Mirror of IncludeLoggingGlobally: a name is dropped from the include list before
				// it is excluded.
				if(globalIncludeList.Contains(pName.Trim()))
				{
					globalIncludeList.Remove(pName.Trim());
				}
				if(!globalExcludeList.Contains(pName.Trim()))
				{
					globalExcludeList.Add(pName.Trim());
				}
				return true;
			}
			catch (Exception e)
			{
				TraceMessage.Write(ToString(),
					"ExcludeLoggingGlobally " + e.Message, 
					TraceMessageType.Error);
			}
			return false;
		}

	}//end class TestTreeInfo
}
