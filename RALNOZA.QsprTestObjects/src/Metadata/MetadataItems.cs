using System.Collections.Generic;

namespace RALNOZA.QsprTestObjects.Metadata
{
    /// <summary>
    /// collection of <see cref="MetadataItem"/>s.
    /// </summary>
    public class MetadataItems
    {
        /// <summary>
        /// Gets or sets the <see cref="MetadataItem"/>s.
        /// </summary>
        public List<MetadataItem> Items { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataItems"/> class.
        /// </summary>
        public MetadataItems()
        {
            Items = new List<MetadataItem>();
        }

        /// <summary>
        /// Cloned object of this object.
        /// </summary>
        /// <returns><see cref="MetadataItems"/></returns>
        public MetadataItems Clone()
        {
            MetadataItems metadataItems = new MetadataItems();
            foreach (MetadataItem metadata in Items)
            {
                metadataItems.Items.Add(metadata.Clone());
            }
            return metadataItems;
        }

        /// <summary>
        /// Indicates if the name is contained in the metadata items collection 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool ContainsName(string name)
        {
            foreach (MetadataItem item in Items)
            {
                // Names are compared ignoring case, so "Temp" and "TEMP" count as the same name.
                if (item.Name.ToUpper() == name.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Indicates if the specified parameter is contained in the metadata items collection
        /// </summary>
        /// <param name="paramName"></param>
        /// <returns></returns>
        public bool ContainsParameter(string paramName, string testIndex, int arrayIndex = -2)
        {
            foreach (MetadataItem item in Items)
            {
                // A parameter matches only when type, owning test index, source name and array
                // index all agree; the array index is ignored when it is not given (-2).
                if (item.Type == MetadataItem.MetadataType.TestParameter &&
                    item.TestIndex == testIndex &&
                    item.SourceName == paramName &&
                    (arrayIndex == -2 || item.ArrayIndex == arrayIndex))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Indicates if the specified global variable is contained in the metadata items collection
        /// </summary>
        /// <param name="globalName"></param>
        /// <returns></returns>
        public bool ContainsGlobalVariable(string globalName)
        {
            foreach (MetadataItem item in Items)
            {
                // Global variables are matched by exact, case-sensitive source name; no test index
                // is involved.
                if (item.Type == MetadataItem.MetadataType.GlobalVariable &&
                    item.SourceName == globalName)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
