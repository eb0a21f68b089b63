/*
 * Attribute for classes that records an entity type, given either as a Type or as a type name;
 * whichever property is not set stays null.
 */
using System;

namespace RALNOZA.Utils.Data
{
    [AttributeUsage(AttributeTargets.Class)]
    public class ModelSource : Attribute
    {
        public Type EntityType { get; set; }
        public string EntityTypeName { get; set; }

        public ModelSource(Type entityType)
        {
            this.EntityType = entityType;
        }

        public ModelSource(string entityTypeName)
        {
            this.EntityTypeName = entityTypeName;
        }
    }
}
