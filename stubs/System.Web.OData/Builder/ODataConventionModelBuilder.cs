// Stand-in for System.Web.OData.Builder.ODataConventionModelBuilder (Microsoft.AspNet.OData 5.x, not served
// by NuGet): builds a Microsoft.OData.Edm model from CLR types by convention. Each public property of a
// primitive type becomes a structural property; the key is the properties marked [Key], else "Id" or
// "<TypeName>Id".
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using Microsoft.OData.Edm;

namespace System.Web.OData.Builder
{
    public class ODataConventionModelBuilder
    {
        readonly List<KeyValuePair<string, Type>> mEntitySets = new List<KeyValuePair<string, Type>>();

        public string Namespace { get; set; } = "Default";
        public string ContainerName { get; set; } = "Container";

        public void EntitySet<TEntityType>(string name) where TEntityType : class
        {
            if (String.IsNullOrEmpty(name))
            {
                throw new ArgumentException("name");
            }
            mEntitySets.Add(new KeyValuePair<string, Type>(name, typeof(TEntityType)));
        }

        public IEdmModel GetEdmModel()
        {
            var model = new EdmModel();
            var container = new EdmEntityContainer(Namespace, ContainerName);
            model.AddElement(container);
            var entityTypes = new Dictionary<Type, EdmEntityType>();

            foreach (var entitySet in mEntitySets)
            {
                if (!entityTypes.TryGetValue(entitySet.Value, out var entityType))
                {
                    entityType = CreateEntityType(entitySet.Value);
                    entityTypes.Add(entitySet.Value, entityType);
                    model.AddElement(entityType);
                }
                container.AddEntitySet(entitySet.Key, entityType);
            }
            return model;
        }

        static EdmEntityType CreateEntityType(Type clrType)
        {
            var entityType = new EdmEntityType(String.IsNullOrEmpty(clrType.Namespace) ? "Default" : clrType.Namespace, clrType.Name);
            var properties = clrType.GetProperties(BindingFlags.Instance | BindingFlags.Public).Where(p => p.CanRead && p.GetIndexParameters().Length == 0).ToList();
            var keys = new List<IEdmStructuralProperty>();

            foreach (var property in properties)
            {
                var kind = GetPrimitiveKind(property.PropertyType, out bool nullable);
                // Enum, complex, collection and navigation properties are dropped here, whereas
                // the OData convention builder maps them.
                if (kind == EdmPrimitiveTypeKind.None)
                {
                    continue;
                }
                bool isKey = property.GetCustomAttributes(typeof(KeyAttribute), true).Any();
                var edmProperty = entityType.AddStructuralProperty(property.Name, kind, nullable && !isKey);
                if (isKey)
                {
                    keys.Add(edmProperty);
                }
            }
            if (keys.Count == 0)
            {
                var key = entityType.StructuralProperties().FirstOrDefault(p => p.Name == "Id" || p.Name == clrType.Name + "Id");
                if (key != null)
                {
                    keys.Add(key);
                }
            }
            // An entity type left without a key is kept here, whereas the OData builder fails
            // GetEdmModel for it.
            entityType.AddKeys(keys);
            return entityType;
        }

        static EdmPrimitiveTypeKind GetPrimitiveKind(Type type, out bool nullable)
        {
            var underlying = Nullable.GetUnderlyingType(type);
            nullable = underlying != null || !type.IsValueType;
            type = underlying ?? type;

            if (type == typeof(string)) return EdmPrimitiveTypeKind.String;
            if (type == typeof(int)) return EdmPrimitiveTypeKind.Int32;
            if (type == typeof(long)) return EdmPrimitiveTypeKind.Int64;
            if (type == typeof(short)) return EdmPrimitiveTypeKind.Int16;
            if (type == typeof(byte)) return EdmPrimitiveTypeKind.Byte;
            if (type == typeof(sbyte)) return EdmPrimitiveTypeKind.SByte;
            if (type == typeof(bool)) return EdmPrimitiveTypeKind.Boolean;
            if (type == typeof(decimal)) return EdmPrimitiveTypeKind.Decimal;
            if (type == typeof(double)) return EdmPrimitiveTypeKind.Double;
            if (type == typeof(float)) return EdmPrimitiveTypeKind.Single;
            if (type == typeof(Guid)) return EdmPrimitiveTypeKind.Guid;
            if (type == typeof(DateTime) || type == typeof(DateTimeOffset)) return EdmPrimitiveTypeKind.DateTimeOffset;
            if (type == typeof(TimeSpan)) return EdmPrimitiveTypeKind.Duration;
            if (type == typeof(byte[])) return EdmPrimitiveTypeKind.Binary;
            return EdmPrimitiveTypeKind.None;
        }
    }
}
