/*
 * Splits script text into lines and sorts them. A trimmed line of the form ".key.value" stores its
 * value under the trimmed, upper-cased key in ParameterList. Every line that does not start with a
 * dot is appended to OutputString, trimmed and ended with "\r\n". Setting InputString clears both
 * results, so Parse must run after each new input.
 */
using System;
using System.Collections;

namespace RALNOZA.QTMScriptKernel
{
	public class ScriptParser
	{
		private const string PARAMETER_IDENTIFIER_STRING = ".";
		private const char PARAMETER_IDENTIFIER_CHAR = '.';


		private string inputString = "";
		private Hashtable parameterList = new Hashtable();
		private string outputString = "";

		public ScriptParser()
		{
			parameterList = new Hashtable();
			outputString = "";
		}

		public ScriptParser(string inputString)
		{
			this.inputString = inputString;
			parameterList = new Hashtable();
			outputString = "";
		}

		/// <summary>
		/// Returns false only for empty or whitespace input. Calling it again without resetting
		/// InputString appends the output a second time.
		/// </summary>
		public bool Parse()
		{
			try
			{
				if (inputString.Trim().Length == 0)
					return false;

				string[] Parts = inputString.Split('\n');
				foreach (string part in Parts)
				{
					string TrimmedPart = part.Trim();
					//see whether the first caracter is an identifier of a parameter
					if (TrimmedPart.StartsWith(PARAMETER_IDENTIFIER_STRING))
					{
						//search if there is a second identifier
						int PositionOfSecondIdentifier = TrimmedPart.IndexOf(PARAMETER_IDENTIFIER_CHAR , 1);
						string[] ParameterParts = TrimmedPart.Split(PARAMETER_IDENTIFIER_CHAR);
						// A line with a single dot, such as ".x", is neither stored nor output.
						// For example, ".speed. 10" stores " 10" under "SPEED", ".a.b.c" stores
						// "b.c" under "A", and a repeated key keeps its last value.
						if (ParameterParts.Length > 2)
						{
							parameterList[ParameterParts[1].Trim().ToUpper()] =TrimmedPart.Substring(PositionOfSecondIdentifier +1);
						}
					}
					else
					{
						outputString += TrimmedPart + "\r\n";
					}
				}
			}
			catch
			{
			}
			return true;
		}

		#region Public Properties
		public string InputString
		{
			get
			{
				return inputString;
			}
			set
			{
				inputString = value;
				parameterList = new Hashtable();
				outputString = "";
			}
		}

		public Hashtable ParameterList
		{
			get
			{
				return parameterList;
			}
		}
		public string OutputString
		{
			get
			{
				return outputString;
			}
		}
		#endregion
	}
}
