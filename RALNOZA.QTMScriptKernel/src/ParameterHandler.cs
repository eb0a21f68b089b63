/*
 * Converts script parameters between a two-dimensional object table and a list of Parameter
 * objects, and copies values returned by a script into that list. CreateParameters reads the
 * incoming table with one row per parameter. GetParameterObject writes the list back out with the
 * layout turned around: fields as rows and parameters as columns, in a different field order.
 * UpdateParameters changes only Output parameters whose upper-cased name is a key in the table.
 * The members are static, and the private constructor blocks instances.
 */
using System;
using System.Collections;

namespace RALNOZA.QTMScriptKernel
{
    public class ParameterHandler
    {
        private ParameterHandler() { }

        /// <summary>
        /// The list is created before anything else runs, so callers get a list even when parsing
        /// fails. Each row needs at least nine columns, read in the order below. A null cell, a
        /// column 4 that is not an integer, or an input that is not object[,] throws, and the empty
        /// catch swallows it. The list then keeps the rows added before the failure. For example,
        /// the row {"Gain","5","0","10","1","Input","dB","amp gain","double"} gives Name "Gain",
        /// NumberOfElements 1 and IOType "Input". Constraint and DisplayHint keep their defaults.
        /// </summary>
        public static void CreateParameters(object sParams, out ArrayList parameters)
        {
            parameters = new ArrayList();

            try
            {
                object[,] paramArray = (object[,])sParams;

                if (paramArray != null)
                {
                    // Loop thru the array and add all the parameters
                    for (int i = 0; i < paramArray.GetLength(0); i++)
                    {
                        Parameter param = new Parameter();

                        param.Name = paramArray[i, 0].ToString();                       // Name                       
                        param.Value = paramArray[i, 1].ToString();                      // Value                        
                        param.LowerLimit = paramArray[i, 2].ToString();                 // Minimum    
                        param.UpperLimit = paramArray[i, 3].ToString();                 // Maximum    
                        param.NumberOfElements = int.Parse(paramArray[i, 4].ToString());  // NumElements
                        param.IOType = paramArray[i, 5].ToString();                     // IOType  
                        param.UnitOfMeasure = paramArray[i, 6].ToString();              // UnitOfMeasure                     
                        param.Description = paramArray[i, 7].ToString();                // Description
                        param.DataType = paramArray[i, 8].ToString();                   // DataType                        

                        parameters.Add(param);
                    }
                }
            }
            catch
            {
            }
        }

        public static Object GetParameterObject(ArrayList parameters)
        {
            try
            {
                // Rows are fields and columns are parameters, so two parameters give a 12×2 array
                // and an empty list gives 12×0. Any item that is not a Parameter throws, and the
                // method then returns null.
                object[,] paramArray = new object[12, parameters.Count];

                int index = 0;

                foreach (Parameter parameter in parameters)
                {
                    paramArray[0, index] = parameter.Name;
                    paramArray[1, index] = parameter.DataType;      // DataType
                    paramArray[2, index] = parameter.NumberOfElements; // NumElements
                    paramArray[3, index] = parameter.Value;         // Value
                    paramArray[4, index] = parameter.IOType;        // Input/Output
                    paramArray[5, index] = parameter.UpperLimit;    // UpperLimit
                    paramArray[6, index] = parameter.LowerLimit;    // LowerLimit
                    paramArray[7, index] = parameter.UnitOfMeasure; // Unit of measure
                    paramArray[8, index] = parameter.Description;   // Description
                    paramArray[9, index] = parameter.Constraint;    // Constraint
					paramArray[10, index] = parameter.DisplayHint;    // DisplayHint
                    // Row 11 is set to true for every parameter.
                    paramArray[11, index] = true;
                    
                    index++;
                }

                return paramArray;
            }
            catch
            {
            }

            return null;
        }

        public static void UpdateParameters(ArrayList oldParams, Hashtable newParams)
        {
            foreach (Parameter parameter in oldParams)
            {
                // Input parameters are never changed. Keys must be upper case because the lookup
                // upper-cases the name. Names not found keep their old value, and a non-string
                // value throws an InvalidCastException.
                if (parameter.IOType == "Output")
                {
                    if (newParams.ContainsKey(parameter.Name.ToUpper()))
                    {
                        parameter.Value = (string)newParams[parameter.Name.ToUpper()];
                    }
                }
            }
        }
    }
}
