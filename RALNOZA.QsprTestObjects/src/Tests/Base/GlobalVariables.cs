/*
 * Serializable wrapper around an untyped ArrayList of GlobalVariable items; XmlElement makes the
 * XmlSerializer write each item as a GlobalVariable element.
 */
using System;
using System.Xml.Serialization;
using System.Xml;
using System.Collections;
using System.Windows.Forms;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    // ##QTMCommandLinePrintExclude##
    [Serializable()]
    public class GlobalVariables
    {
        private ArrayList qGlobalVariable = new ArrayList();

        public GlobalVariables()
        {

        }

        /// <summary>
        /// Wraps each string in gvList as a GlobalVariable. A null list or a non-string item
        /// throws, the exception is swallowed, and items added before it remain.
        /// </summary>
        public GlobalVariables(ArrayList gvList)
        {
            try
            {
                foreach (string gv in gvList)
                {
                    qGlobalVariable.Add(new GlobalVariable(gv));
                }
            }
            catch { }
        }

        [XmlElement(Type = typeof(GlobalVariable))]
        public ArrayList QGlobalVariable
        {
            get { return qGlobalVariable; }
            set { qGlobalVariable = value; }
        }
    }
}
