using System;

namespace RALNOZA.QsprTestObjects.Metadata
{
    /// <summary>
    /// MetadataItem to be used for either metadata custom variables
    /// or filter variables.
    /// </summary>
    [Serializable]
    public class MetadataItem
    {
        /// <summary>
        /// Types used to describe if this item is a test parameter
        /// or a global variable
        /// </summary>
        public enum MetadataType
        {
            /// <summary>
            /// Indicates test parameter item
            /// </summary>
            TestParameter,
            /// <summary>
            /// Indicates global variable item
            /// </summary>
            GlobalVariable
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MetadataItem"/> class.
        /// </summary>
        public MetadataItem()
        {
            // -1 is the default array index; ContainsParameter's default of -2 differs from it.
            ArrayIndex = -1;
        }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the type.
        /// </summary>
        public MetadataType Type { get; set; }

        /// <summary>
        /// Gets or sets the name of the source.
        /// </summary>
        /// <value>The name of the source.</value>
        public string SourceName { get; set; }

        /// <summary>
        /// Gets or sets the index of the array.
        /// </summary>
        /// <value>The index of the array.</value>
        public int ArrayIndex { get; set; }

        /// <summary>
        /// The index of the test that owns this <see cref="MetadataItem"/>
        /// or that the <see cref="MetadataType"/> belongs to.
        /// </summary>
        public string TestIndex { get; set; }

        /// <summary>
        /// Clone this object
        /// </summary>
        /// <returns></returns>
        public MetadataItem Clone()
        {
            // All members are strings, an int or an enum, so this copy shares no mutable state
            // with the original.
            return new MetadataItem()
            {
                Name = Name,
                Type = Type,
                SourceName = SourceName,
                ArrayIndex = ArrayIndex,
                TestIndex = TestIndex
            };
        }
    }
}
