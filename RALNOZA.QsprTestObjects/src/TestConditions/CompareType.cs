using System;
using System.Xml.Serialization;

namespace RALNOZA.QsprTestObjects.TestConditions
{
    /// <summary>
    /// What the left side of a condition is compared with. ToValue and Value are other names of
    /// Constant (a typed value); they are left out of XML so a saved tree always reads "Constant".
    /// </summary>
    public enum CompareType
    {
        Constant = 0,
        [XmlIgnore]
        ToValue = Constant,
        [XmlIgnore]
        Value = Constant,
        GlobalVariable,
        LowerLimit,
        UpperLimit
    }
}
