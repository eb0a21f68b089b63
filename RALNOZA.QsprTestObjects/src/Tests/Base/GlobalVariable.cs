/*
 * Serializable holder for one global variable's name, which is an empty string when built with the
 * parameterless constructor.
 */
using System;

namespace RALNOZA.QsprTestObjects.Tests.Base
{
    // ##QTMCommandLinePrintExclude##
    [Serializable]
    public class GlobalVariable
    {
        public GlobalVariable()
        {
        }

        public GlobalVariable(string name)
        {
            this.name = name;
        }

        private string name = "";

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
    }
}
