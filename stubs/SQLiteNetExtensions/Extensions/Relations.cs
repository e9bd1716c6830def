// Part of the stand-in for SQLiteNetExtensions: reads, inserts and deletes entities together with the related
// entities named by the relationship attributes, over a sqlite-net SQLiteConnection.
// Reading loads every relationship of the entity, and with recursive also those of the children marked CascadeRead;
// inserting stores the children marked CascadeInsert (deeper levels only with recursive) and then sets the foreign
// keys; deleting with recursive also deletes the children marked CascadeDelete.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using SQLite;
using SQLiteNetExtensions.Attributes;

namespace SQLiteNetExtensions.Extensions
{
    internal static class Relations
    {
        private enum Kind { OneToMany, OneToOneOwnKey, OneToOneInverseKey }

        private sealed class Relationship
        {
            public PropertyInfo Property;
            public RelationshipAttribute Attribute;
            public Kind Kind;
            public Type OtherType;
            /// <summary>The foreign-key property: on this entity (OneToOneOwnKey) or on the other (the rest).</summary>
            public PropertyInfo ForeignKey;
        }

        private static readonly Dictionary<Type, List<Relationship>> _cache = new Dictionary<Type, List<Relationship>>();

        private static List<Relationship> RelationshipsOf(Type type)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue(type, out var cached)) return cached;
                var list = new List<Relationship>();
                foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    var attribute = property.GetCustomAttribute<RelationshipAttribute>(true);
                    if (attribute == null) continue;
                    list.Add(Describe(type, property, attribute));
                }
                _cache[type] = list;
                return list;
            }
        }

        private static Relationship Describe(Type type, PropertyInfo property, RelationshipAttribute attribute)
        {
            var relationship = new Relationship { Property = property, Attribute = attribute };
            if (attribute is OneToManyAttribute)
            {
                relationship.Kind = Kind.OneToMany;
                relationship.OtherType = ElementType(property.PropertyType)
                    ?? throw new InvalidOperationException($"{type.Name}.{property.Name}: a one-to-many property must be a list");
                relationship.ForeignKey = KeyProperty(relationship.OtherType, attribute.InverseForeignKey, type)
                    ?? throw new InvalidOperationException($"{type.Name}.{property.Name}: no foreign key to {type.Name} on {relationship.OtherType.Name}");
            }
            else
            {
                relationship.OtherType = property.PropertyType;
                var own = KeyProperty(type, attribute.ForeignKey, relationship.OtherType);
                if (own != null)
                {
                    relationship.Kind = Kind.OneToOneOwnKey;
                    relationship.ForeignKey = own;
                }
                else
                {
                    relationship.Kind = Kind.OneToOneInverseKey;
                    relationship.ForeignKey = KeyProperty(relationship.OtherType, attribute.InverseForeignKey, type)
                        ?? throw new InvalidOperationException($"{type.Name}.{property.Name}: no foreign key between {type.Name} and {relationship.OtherType.Name}");
                }
            }
            return relationship;
        }

        private static PropertyInfo KeyProperty(Type onType, string name, Type pointsTo)
        {
            if (!string.IsNullOrEmpty(name))
                return onType.GetProperty(name);
            return onType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.GetCustomAttribute<ForeignKeyAttribute>(true)?.ForeignType is Type t && t.IsAssignableFrom(pointsTo));
        }

        private static Type ElementType(Type type)
        {
            if (type.IsArray) return type.GetElementType();
            if (type.IsGenericType && typeof(IEnumerable).IsAssignableFrom(type)) return type.GetGenericArguments()[0];
            return null;
        }

        private static object PrimaryKey(SQLiteConnection connection, object entity)
        {
            var map = connection.GetMapping(entity.GetType());
            if (map.PK == null) throw new InvalidOperationException($"{entity.GetType().Name} has no primary key");
            return map.PK.GetValue(entity);
        }

        private static string Column(SQLiteConnection connection, Type type, PropertyInfo property) =>
            connection.GetMapping(type).FindColumnWithPropertyName(property.Name).Name;

        private static bool IsUnset(object key) =>
            key == null || (key.GetType().IsValueType && key.Equals(Activator.CreateInstance(key.GetType())));

        private static IEnumerable<object> Values(object value)
        {
            if (value == null) return Enumerable.Empty<object>();
            if (value is IEnumerable list && !(value is string)) return list.Cast<object>().Where(v => v != null);
            return new[] { value };
        }

        private static object ToPropertyType(Type propertyType, Type elementType, List<object> items)
        {
            if (propertyType.IsArray)
            {
                var array = Array.CreateInstance(elementType, items.Count);
                for (var i = 0; i < items.Count; i++) array.SetValue(items[i], i);
                return array;
            }
            var listType = propertyType.IsInterface || propertyType.IsAbstract ? typeof(List<>).MakeGenericType(elementType) : propertyType;
            var list = (IList)Activator.CreateInstance(listType);
            foreach (var item in items) list.Add(item);
            return list;
        }

        /// <summary>
        /// The visited set tells entities apart by reference, so the same row read again through
        /// another relationship comes back as a new object and is visited anew. The library itself
        /// keeps one object per type and primary key during a recursive read, and hands back that
        /// object.
        /// </summary>
        private static HashSet<object> NewVisited() => new HashSet<object>(ReferenceEqualityComparer.Instance);

        // ---------- read ----------

        public static void GetChildren(SQLiteConnection connection, object entity, bool recursive) =>
            GetChildren(connection, entity, recursive, NewVisited());

        private static void GetChildren(SQLiteConnection connection, object entity, bool recursive, HashSet<object> visited)
        {
            if (entity == null || !visited.Add(entity)) return;
            foreach (var relationship in RelationshipsOf(entity.GetType()))
            {
                Load(connection, entity, relationship);
                if (recursive && relationship.Attribute.IsCascadeRead)
                    foreach (var child in Values(relationship.Property.GetValue(entity)))
                        GetChildren(connection, child, true, visited);
            }
        }

        private static void Load(SQLiteConnection connection, object entity, Relationship relationship)
        {
            var otherMap = connection.GetMapping(relationship.OtherType);
            switch (relationship.Kind)
            {
                case Kind.OneToMany:
                {
                    var children = QueryByKey(connection, otherMap, relationship, PrimaryKey(connection, entity));
                    relationship.Property.SetValue(entity, ToPropertyType(relationship.Property.PropertyType, relationship.OtherType, children));
                    break;
                }
                case Kind.OneToOneOwnKey:
                {
                    var key = relationship.ForeignKey.GetValue(entity);
                    relationship.Property.SetValue(entity, IsUnset(key) ? null : connection.Find(key, otherMap));
                    break;
                }
                case Kind.OneToOneInverseKey:
                {
                    var child = QueryByKey(connection, otherMap, relationship, PrimaryKey(connection, entity)).FirstOrDefault();
                    relationship.Property.SetValue(entity, child);
                    break;
                }
            }
        }

        private static List<object> QueryByKey(SQLiteConnection connection, TableMapping otherMap, Relationship relationship, object key)
        {
            var column = Column(connection, relationship.OtherType, relationship.ForeignKey);
            return connection.Query(otherMap, $"SELECT * FROM \"{otherMap.TableName}\" WHERE \"{column}\" = ?", key);
        }

        // ---------- insert ----------

        public static void InsertWithChildren(SQLiteConnection connection, object entity, bool replace, bool recursive) =>
            Insert(connection, entity, replace, recursive, NewVisited());

        private static void Insert(SQLiteConnection connection, object entity, bool replace, bool recursive, HashSet<object> visited)
        {
            if (entity == null || !visited.Add(entity)) return;
            InsertRow(connection, entity, replace);
            foreach (var relationship in RelationshipsOf(entity.GetType()))
            {
                if (relationship.Attribute.ReadOnly || !relationship.Attribute.IsCascadeInsert) continue;
                foreach (var child in Values(relationship.Property.GetValue(entity)))
                {
                    if (recursive)
                        Insert(connection, child, replace, true, visited);
                    else if (visited.Add(child))
                        InsertRow(connection, child, replace);
                }
            }
            UpdateForeignKeys(connection, entity);
        }

        private static void InsertRow(SQLiteConnection connection, object entity, bool replace)
        {
            var map = connection.GetMapping(entity.GetType());
            // A new row (auto-increment key not yet given) is inserted so that it gets its own key.
            var isNew = map.PK != null && map.PK.IsAutoInc && IsUnset(map.PK.GetValue(entity));
            if (replace && !isNew)
                connection.InsertOrReplace(entity);
            else
                connection.Insert(entity);
        }

        private static void UpdateForeignKeys(SQLiteConnection connection, object entity)
        {
            var key = PrimaryKey(connection, entity);
            var entityChanged = false;
            foreach (var relationship in RelationshipsOf(entity.GetType()))
            {
                if (relationship.Attribute.ReadOnly) continue;
                var value = relationship.Property.GetValue(entity);
                switch (relationship.Kind)
                {
                    case Kind.OneToMany:
                    {
                        var children = Values(value).ToList();
                        foreach (var child in children)
                        {
                            relationship.ForeignKey.SetValue(child, Convert.ChangeType(key, Nullable.GetUnderlyingType(relationship.ForeignKey.PropertyType) ?? relationship.ForeignKey.PropertyType));
                            connection.Update(child);
                        }
                        DetachOthers(connection, relationship, key, children);
                        break;
                    }
                    case Kind.OneToOneOwnKey:
                    {
                        var childKey = value == null ? null : PrimaryKey(connection, value);
                        var keyType = relationship.ForeignKey.PropertyType;
                        var newKey = childKey == null
                            ? (keyType.IsValueType && Nullable.GetUnderlyingType(keyType) == null ? Activator.CreateInstance(keyType) : null)
                            : Convert.ChangeType(childKey, Nullable.GetUnderlyingType(keyType) ?? keyType);
                        if (!Equals(relationship.ForeignKey.GetValue(entity), newKey))
                        {
                            relationship.ForeignKey.SetValue(entity, newKey);
                            entityChanged = true;
                        }
                        break;
                    }
                    case Kind.OneToOneInverseKey:
                    {
                        var children = Values(value).ToList();
                        foreach (var child in children)
                        {
                            relationship.ForeignKey.SetValue(child, Convert.ChangeType(key, Nullable.GetUnderlyingType(relationship.ForeignKey.PropertyType) ?? relationship.ForeignKey.PropertyType));
                            connection.Update(child);
                        }
                        DetachOthers(connection, relationship, key, children);
                        break;
                    }
                }
            }
            if (entityChanged)
                connection.Update(entity);
        }

        /// <summary>Rows of the other table that still point at this entity but are no longer its children lose the link.</summary>
        private static void DetachOthers(SQLiteConnection connection, Relationship relationship, object key, List<object> children)
        {
            var otherMap = connection.GetMapping(relationship.OtherType);
            if (otherMap.PK == null) return;
            var column = Column(connection, relationship.OtherType, relationship.ForeignKey);
            var keep = children.Select(c => otherMap.PK.GetValue(c)).ToList();
            var args = new List<object> { key };
            args.AddRange(keep);
            var notIn = keep.Count == 0 ? string.Empty : $" AND \"{otherMap.PK.Name}\" NOT IN ({string.Join(", ", keep.Select(_ => "?"))})";
            connection.Execute($"UPDATE \"{otherMap.TableName}\" SET \"{column}\" = NULL WHERE \"{column}\" = ?{notIn}", args.ToArray());
        }

        // ---------- delete ----------

        public static void Delete(SQLiteConnection connection, object entity, bool recursive) =>
            Delete(connection, entity, recursive, NewVisited());

        private static void Delete(SQLiteConnection connection, object entity, bool recursive, HashSet<object> visited)
        {
            if (entity == null || !visited.Add(entity)) return;
            if (recursive)
            {
                foreach (var relationship in RelationshipsOf(entity.GetType()))
                {
                    if (relationship.Attribute.ReadOnly || !relationship.Attribute.IsCascadeDelete) continue;
                    // Children not loaded on the object are looked up, so none is left behind.
                    if (relationship.Property.GetValue(entity) == null)
                        Load(connection, entity, relationship);
                    foreach (var child in Values(relationship.Property.GetValue(entity)))
                        Delete(connection, child, true, visited);
                }
            }
            connection.Delete(entity);
        }
    }
}
