/*
 * Declares an internal class with no members in the Serialize namespace.
 */
using System.Xml.Serialization;

namespace RALNOZA.QSPR.Serialize
{
    class SerializeUtility
    {
    }
}
