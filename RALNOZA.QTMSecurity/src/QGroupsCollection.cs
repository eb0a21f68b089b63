using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing.Design;

namespace RALNOZA.QTMSecurity
{
    /// <summary>
    /// Names of the QGroups whose members may edit a tree (QSecurity.ValidateUserInGroup).
    /// A string collection, so XmlSerializer writes one element per name and the property grid
    /// edits the names as lines of text.
    /// </summary>
    [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
    public class QGroupsCollection : StringCollection
    {
    }
}
