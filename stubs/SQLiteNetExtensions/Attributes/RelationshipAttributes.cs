// Stands in for SQLiteNetExtensions.Attributes: the relationship attributes the app's entities carry. A relationship
// property is no column of its own (the attributes derive from sqlite-net's Ignore); the foreign key is.
using System;
using SQLite;

namespace SQLiteNetExtensions.Attributes
{
    [Flags]
    public enum CascadeOperation
    {
        None = 0,
        CascadeRead = 1 << 1,
        CascadeInsert = 1 << 2,
        CascadeDelete = 1 << 3,
        All = CascadeRead | CascadeInsert | CascadeDelete
    }

    [AttributeUsage(AttributeTargets.Property)]
    public abstract class RelationshipAttribute : IgnoreAttribute
    {
        protected RelationshipAttribute(string foreignKey, string inverseForeignKey, string inverseProperty)
        {
            ForeignKey = foreignKey;
            InverseForeignKey = inverseForeignKey;
            InverseProperty = inverseProperty;
        }

        /// <summary>Name of the foreign-key property on this entity (one-to-one).</summary>
        public string ForeignKey { get; }

        /// <summary>Name of the foreign-key property on the other entity that points back here.</summary>
        public string InverseForeignKey { get; }

        public string InverseProperty { get; }

        public CascadeOperation CascadeOperations { get; set; }

        public bool ReadOnly { get; set; }

        public bool IsCascadeRead => (CascadeOperations & CascadeOperation.CascadeRead) != 0;
        public bool IsCascadeInsert => (CascadeOperations & CascadeOperation.CascadeInsert) != 0;
        public bool IsCascadeDelete => (CascadeOperations & CascadeOperation.CascadeDelete) != 0;
    }

    /// <summary>A list of children whose foreign key points at this entity.</summary>
    public class OneToManyAttribute : RelationshipAttribute
    {
        public OneToManyAttribute(string inverseForeignKey = null, string inverseProperty = null)
            : base(null, inverseForeignKey, inverseProperty) { }
    }

    /// <summary>One related entity: through a foreign key on this entity, else one on the other pointing back.</summary>
    public class OneToOneAttribute : RelationshipAttribute
    {
        public OneToOneAttribute(string foreignKey = null, string inverseProperty = null)
            : base(foreignKey, null, inverseProperty) { }
    }

    /// <summary>Marks a column as holding the primary key of an entity of ForeignType.</summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class ForeignKeyAttribute : IndexedAttribute
    {
        public ForeignKeyAttribute(Type foreignType)
        {
            ForeignType = foreignType;
        }

        public Type ForeignType { get; }
    }
}
