/*
 * Decides which entity properties are left out of or offered for export. GetIgnorePropertyListCore
 * walks an entity's property descriptors against a list of included dotted paths and recurses into
 * child entities and collections. It returns ignore entries that name each property and its owning
 * type, and GetClassIgnorePropertyList handles plain class properties one level deep. ExportToXml
 * turns a JSON string into an XML file through the recursive ParseObject. GeneratePropertyList
 * walks descriptors recursively, filters them through CanInsertInList and returns sorted
 * ExportProperty rows, with IsAutoSelected marking defaults from the schema's minimal properties.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Xml.Linq;
using System.IO;
using Newtonsoft.Json;

namespace Pellarex.EstroAF.Core
{
    public static class JSonPropertyHelper
    {
        /// <summary>
        /// Entry point for a top-level entity, where paths carry no prefix.
        /// </summary>
        public static List<JsonHelperPropertyIgnore> GetIgnorePropertyList(ICustomTypeDescriptor entityDescriptor, List<string> included)
        {
            return GetIgnorePropertyListCore(null, entityDescriptor, included);
        }
        /// <summary>
        /// slaveName is the path prefix of a nested entity. Matching is case-insensitive: a scalar
        /// is kept only if its full path is in included, and a nested entity, collection or
        /// ExtensionsStorage is kept if any included path starts with its path plus a dot. An empty
        /// included list ignores nothing and returns an empty list.
        /// </summary>
        public static List<JsonHelperPropertyIgnore> GetIgnorePropertyListCore(string slaveName, ICustomTypeDescriptor entityDescriptor, List<string> included)
        {
            string propertyPath = null;
            try
            {
                List<JsonHelperPropertyIgnore> returnList = new List<JsonHelperPropertyIgnore>();
                if (included.Count == 0)
                {
                    return returnList;
                }
                var descr = entityDescriptor.GetProperties();
                foreach (var item in descr)
                {
                    // The path is rebuilt from slaveName for every property, so no prefix from an
                    // earlier iteration carries over; slaveName "Orders" with property "Code"
                    // gives "Orders.Code". Recursive calls pass only the property name, so a
                    // nested prefix holds just the immediate parent.
                    propertyPath = slaveName?? string.Empty;
                    if (!string.IsNullOrEmpty(propertyPath))
                    { propertyPath += "."; }
                    ExtensionPropertyDescriptor autoPropDescr = item as ExtensionPropertyDescriptor;
                    if (autoPropDescr != null)
                    {
                        // Extension properties are matched as "<prefix>Extensions.<AutoProperty>".
                        // When one is not included, it is ignored under the ExtensionsStorage type
                        // name with its PropertyName, not its AutoProperty.
                        propertyPath = (string.IsNullOrEmpty(propertyPath)? "": propertyPath) + "Extensions." + autoPropDescr.AutoProperty;
                        if (included.FirstOrDefault(a => a.ToLower() == propertyPath.ToLower()) == null)
                        {
                            JsonHelperPropertyIgnore ignoreProp = new JsonHelperPropertyIgnore() { PropertyName = autoPropDescr.PropertyName, TypeName = typeof(ExtensionsStorage).Name };
                            returnList.Add(ignoreProp);
                        }
                        continue;
                    }
                    var curr = item as FieldPropertyDescriptor;
                    // Descriptors that are neither extension nor field descriptors are skipped, so
                    // they are neither kept nor ignored.
                    if (curr == null) { continue; }
                    propertyPath += curr.PropertyName;
                    // A child entity is excluded whole unless some included path reaches inside
                    // it; "Customer" stays when included has "customer.name". Abstract types are
                    // not instantiated, so their members get no further filtering.
                    if (typeof(AbstractBindableEntity).IsAssignableFrom(curr.PropertyInfo.PropertyType))
                    {
                        if (included.FirstOrDefault(a => a.ToLower().StartsWith(string.Format("{0}.", propertyPath.ToLower()))) == null)
                        {
                            JsonHelperPropertyIgnore ignoreProp = new JsonHelperPropertyIgnore() { PropertyName = curr.PropertyName, TypeName = entityDescriptor.GetType().Name };
                            returnList.Add(ignoreProp);
                            continue;
                        }
                        if (curr.PropertyInfo.PropertyType.IsClass && curr.PropertyInfo.PropertyType.IsAbstract)
                        {
                            continue;
                        }
                        // A new instance is created only to read its descriptors; its property
                        // values play no part.
                        var propInstance = TypeHelper.Create(curr.PropertyInfo.PropertyType) as ICustomTypeDescriptor;
                        returnList.AddRange(GetIgnorePropertyListCore(curr.PropertyName, propInstance, included));
                        continue;
                    }
                    // Generic collections use the same prefix test. Their members are described
                    // from the first element present, or from a newly created element when the
                    // collection is null or empty and the element type is a bindable entity;
                    // otherwise nothing inside is examined.
                    if (curr.PropertyType.IsGenericType && typeof(IEnumerable).IsAssignableFrom(curr.PropertyType))
                    {
                        if (included.FirstOrDefault(a => a.ToLower().StartsWith(string.Format("{0}.", propertyPath.ToLower()))) == null)
                        {
                            JsonHelperPropertyIgnore ignoreProp = new JsonHelperPropertyIgnore() { PropertyName = curr.PropertyName, TypeName = entityDescriptor.GetType().Name };
                            returnList.Add(ignoreProp);
                            continue;
                        }
                        Type genericType = curr.PropertyType.GenericTypeArguments[0];
                        if (typeof(ICustomTypeDescriptor).IsAssignableFrom(genericType))
                        {
                            // Reads the collection value from the current entity instance.
                            IEnumerable collection = curr.PropertyInfo.GetValue(entityDescriptor) as IEnumerable;
                            ICustomTypeDescriptor slave = (collection?.OfType<object>().FirstOrDefault()) as ICustomTypeDescriptor;
                            if (slave != null)
                            {
                                returnList.AddRange(GetIgnorePropertyListCore(curr.PropertyName, slave, included));
                            }
                            else if ((typeof(AbstractBindableEntity).IsAssignableFrom(genericType)))
                            {
                                var slaveInst = TypeHelper.Create(genericType) as ICustomTypeDescriptor;
                                returnList.AddRange(GetIgnorePropertyListCore(curr.PropertyName, slaveInst, included));
                            }
                        }
                        continue;
                    }
                    // An ExtensionsStorage property is dropped whole unless an included path
                    // starts with its path and a dot.
                    if (curr.PropertyType == typeof(ExtensionsStorage))
                    {                   
                        if (included.FirstOrDefault(a => a.ToLower().StartsWith(string.Format("{0}.", propertyPath.ToLower()))) == null)
                        {
                            JsonHelperPropertyIgnore ignoreProp = new JsonHelperPropertyIgnore() { PropertyName = curr.PropertyName, TypeName = entityDescriptor.GetType().Name };
                            returnList.Add(ignoreProp);
                        }
                        continue;
                    }
                    // TextItem properties are ignored whatever the included list holds.
                    if (typeof(TextItem).IsAssignableFrom(curr.PropertyType))
                    {
                        JsonHelperPropertyIgnore ignoreProp = new JsonHelperPropertyIgnore() { PropertyName = curr.PropertyName, TypeName = entityDescriptor.GetType().Name };
                        returnList.Add(ignoreProp);
                        continue;
                    }
                    // Remaining properties need an exact path match. An excluded class-typed
                    // property is not ignored whole: GetClassIgnorePropertyList ignores its simple
                    // members instead, while a value-type or string property is ignored directly.
                    if (included.FirstOrDefault(a => a.ToLower() == propertyPath.ToLower()) == null)
                    {
                        if (curr.PropertyType.IsClass && curr.PropertyType != typeof(string))
                        {
                            GetClassIgnorePropertyList(curr, returnList, included);
                        }
                        else
                        {
                            JsonHelperPropertyIgnore ignoreProp = new JsonHelperPropertyIgnore() { PropertyName = curr.PropertyName, TypeName = entityDescriptor.GetType().Name };
                            returnList.Add(ignoreProp);
                            continue;
                        }
                    }
                }
                return returnList;
            }
            catch (Exception ex)
            {
                // Attaches the current prefix, path and descriptor type to the exception, then
                // rethrows it with its original stack.
                ex.AddInfo("slaveName", slaveName);
                ex.AddInfo("propertyPath", propertyPath);
                ex.AddInfo("entityDescriptorType", entityDescriptor.GetType());
                throw;
            }
        }

        /// <summary>
        /// Ignores each public scalar or string member of a class-typed property whose
        /// "&lt;property&gt;.&lt;member&gt;" name is not in included. Members of class type are
        /// skipped, and Fields, FieldColumnInfo lists and ExtensionsStorage return with no entries.
        /// Unlike the caller, this match is case-sensitive and uses only the property name as
        /// prefix.
        /// </summary>
        private static void GetClassIgnorePropertyList(PropertyDescriptor propDescr, List<JsonHelperPropertyIgnore> returnList, List<string> included)
        {
            // non aggiunge tutte le proprietà contenute nelle sottoclassi
            if (typeof(Fields).IsAssignableFrom(propDescr.PropertyType)
                || typeof(IList<FieldColumnInfo>).IsAssignableFrom(propDescr.PropertyType))
            {
                return;
            }
            if (typeof(ExtensionsStorage).IsAssignableFrom(propDescr.PropertyType))
            { return; }
            if (propDescr.PropertyType.IsClass)
            {
                PropertyInfo[] props = propDescr.PropertyType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (PropertyInfo pInfo in props)
                {
                    if (pInfo.PropertyType.IsClass && pInfo.PropertyType != typeof(string))
                    { continue; }
                    string fullName = propDescr.Name + "." + pInfo.Name;
                    if (!included.Contains(fullName))
                    {
                        // Names the member's own class type, not the owning entity type used for
                        // entries in the caller.
                        JsonHelperPropertyIgnore ignoreProp = new JsonHelperPropertyIgnore() { PropertyName = pInfo.Name, TypeName = propDescr.PropertyType.Name };
                        returnList.Add(ignoreProp);
                    }
                }
            }
        }

        /// <summary>
        /// Parses the JSON text token by token into an XML tree under a root named itemName and
        /// saves it to the given path; itemName must be a valid XML name or XElement throws here.
        /// </summary>
        public static void ExportToXml(string destinationFilePath, string itemName, string json)
        {
            XDocument doc = new XDocument();
            XElement root = new XElement(itemName);
            JsonReader reader = new JsonTextReader(new StringReader(json));
            ParseObject(reader, root);
            doc.Add(root);
            doc.Save(destinationFilePath);
        }
        /// <summary>
        /// Recursive reader loop: each property name opens an element that the next value fills.
        /// Nested objects become child elements named from the reader path and are parsed by a
        /// recursive call, which returns at the matching end token. Any exception silently ends
        /// parsing at this level and keeps whatever was already built.
        /// </summary>
        private static void ParseObject(JsonReader reader, XElement parent)
        {
            XElement currentElement = null;
            try
            {
                while (reader.Read())
                {
                    switch (reader.TokenType)
                    {
                        case JsonToken.StartObject:
                            // The root object has an empty path and is skipped, so its members
                            // land directly under the root element.
                            if (!string.IsNullOrWhiteSpace(reader.Path))
                            {
                                
                                // Objects under an Extensions property get the fixed name
                                // "Extensions"; others are named by their full path with brackets
                                // removed, so path "Items[0]" gives "Items0".
                                if (reader.Path.EndsWith(".Extensions"))
                                {
                                    currentElement = new XElement("Extensions");
                                }
                                else
                                {
                                    currentElement = new XElement(reader.Path.Replace("[","").Replace("]", "").ToString());
                                }
                                XDocumentHelper.AddNodeWithIndent(parent, currentElement);
                                ParseObject(reader, currentElement);
                            }
                            break;

                        case JsonToken.EndObject:
                        case JsonToken.EndArray:
                            return;

                        case JsonToken.PropertyName:
                            // Held until the value token arrives; the value case adds it to the
                            // parent and clears it.
                            currentElement = new XElement(reader.Value.ToString());
                            break;

                        case JsonToken.Integer:
                        case JsonToken.String:
                        case JsonToken.Date:
                        case JsonToken.Float:
                        case JsonToken.Boolean:
                            string value = string.Empty;
                            if(reader.TokenType != JsonToken.Null)
                            {
                                value = reader.Value.ToString();
                            }
                            if (currentElement == null)
                            {
                                // A value with no preceding name, as inside an array, is named
                                // from its path with brackets removed, so "Tags[1]" becomes
                                // "Tags1".
                                currentElement = new XElement(reader.Path.Replace("[", "").Replace("]", ""));
                            }
                            currentElement.Value = value;
                            XDocumentHelper.AddNodeWithIndent(parent, currentElement);
                            currentElement = null;
                            break;

                        case JsonToken.Null:
                            // A null value adds the pending property element with no content.
                            XDocumentHelper.AddNodeWithIndent(parent, currentElement);
                            break;

                        case JsonToken.StartArray:
                            // Array items are parsed into the pending property element, which is
                            // added to the parent once the array ends.
                            ParseObject(reader, currentElement);
                            XDocumentHelper.AddNodeWithIndent(parent, currentElement);
                            break;

                        case JsonToken.Bytes:
                            break;
                    }
                }
            }
            catch(Exception)
            { 
            }
        }
        /// <summary>
        /// Accepts only properties that have a mapped database type and are not class-typed
        /// (strings excepted), Fields, FieldColumnInfo lists or ExtensionsStorage, and are not
        /// excluded by ignorePropeties. For a nested property an exclusion counts when its
        /// SlaveName matches or is "*"; at top level any entry with the same name excludes it,
        /// whatever its SlaveName.
        /// </summary>
        private static bool CanInsertInList(string propName, Type propertyType, string slaveName, List<RestCardPropertyExcludedEntity> ignorePropeties)
        {
            if (typeof(Fields).IsAssignableFrom(propertyType)
                || typeof(IList<FieldColumnInfo>).IsAssignableFrom(propertyType))
            {
                return false;
            }
            if(typeof(ExtensionsStorage).IsAssignableFrom(propertyType))
            { 
                return false;
            }
            if (propertyType.IsClass && propertyType != typeof(string))
            { return false; }
            if (DBHelper.GetDbColumnType(propertyType) == DataType.None) { return false; }
            RestCardPropertyExcludedEntity ignoreProp = null;
            if (!string.IsNullOrWhiteSpace(slaveName))
            {
                ignoreProp = ignorePropeties.FirstOrDefault(a => a.PropertyName == propName && (a.SlaveName == slaveName || a.SlaveName =="*"));
            }
            else
            {
                ignoreProp = ignorePropeties.FirstOrDefault(a => a.PropertyName == propName);
            }
            if (ignoreProp != null) { return false; }
            return true;
        }

        /// <summary>
        /// Adds a row only if no row has the same property name and item name, so repeated walks
        /// create no duplicates. IsDefault mirrors IsSelected, and TableName comes from SlaveTables
        /// only when the property maps to a field and parentName has an entry there.
        /// </summary>
        private static void InsertNodeInList(List<ExportProperty> properties, string parentName, SchemaDefaultInfos ignoreCollection, PropertyDescriptor pInfo, string name, string itemName, Type entityType)
        {
            if (properties.FirstOrDefault(a => a.PropertyName == name && a.ItemName == itemName) == null)
            {
                ExportProperty item = new ExportProperty() { ItemName = itemName, PropertyName = name, IsSelected = IsAutoSelected(pInfo.Name, parentName, ignoreCollection.MinimalProperties) };
                item.IsDefault = item.IsSelected == 1;
                item.EntityTypeName = entityType.Name;
                item.FieldName = GetFieldNameFromPropertyInfo(pInfo);
                if (!String.IsNullOrEmpty(item.FieldName) && ignoreCollection.SlaveTables.ContainsKey(parentName))
                {
                    item.TableName = ignoreCollection.SlaveTables[parentName];
                }
                item.Type = DBHelper.GetDbColumnType(pInfo.PropertyType);
                properties.Add(item);
            }
        }

        /// <summary>
        /// Returns the ColumnAttribute name, falling back to the descriptor name when that
        /// attribute has no name, or to PropertyName when there is no PropertyInfo. Non-field
        /// descriptors and fields without the attribute give null, which leaves TableName unset in
        /// InsertNodeInList.
        /// </summary>
        private static string GetFieldNameFromPropertyInfo(PropertyDescriptor pInfo)
        {
            FieldPropertyDescriptor property = pInfo as FieldPropertyDescriptor;
            if (property != null)
            {
                if (property.PropertyInfo == null)
                {
                    return property.PropertyName;
                }
                ColumnAttribute attribute = property.PropertyInfo.GetCustomAttribute<ColumnAttribute>();
                if (attribute != null)
                {
                    return attribute.Name ?? pInfo.Name;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns 1 when the property is in the minimal list, otherwise 0. A nested property must
        /// also match SlaveName exactly, while at top level any entry with the same name matches.
        /// </summary>
        private static int IsAutoSelected(string propName, string slaveName        , List<RestCardMinimalPropertyEntity> minimalPropertyEntities)
        {
            RestCardMinimalPropertyEntity minimProp = null;
            if ( !string.IsNullOrWhiteSpace(slaveName) )
            {
                minimProp = minimalPropertyEntities.FirstOrDefault(a => a.PropertyName == propName && a.SlaveName == slaveName);
            }
            else
            {
                minimProp = minimalPropertyEntities.FirstOrDefault(a => a.PropertyName == propName);
            }
            if (minimProp != null) { return 1; }
            return 0;
        }
        /// <summary>
        /// Joins parent and property with a dot, so "Order" and "Code" give "Order.Code"; an empty
        /// parent returns the name alone.
        /// </summary>
        private static string GetNameAndRealPropertyName(string parentName, string propName)
        {
            if (!string.IsNullOrWhiteSpace(parentName))
            {
                return string.Format("{0}.{1}", parentName, propName);
            }
            return propName;
        }
        /// <summary>
        /// The recursive walk collects rows in descriptor order; they are then sorted by
        /// PropertyName.
        /// </summary>
        public static List<ExportProperty> GeneratePropertyList(PropertyDescriptorCollection propDescrCollection, SchemaDefaultInfos ignoreCollection, string itemName, Type entityType)
        {
            List<ExportProperty> properties = new List<ExportProperty>();
            GenerateList(properties, propDescrCollection, string.Empty, ignoreCollection, itemName, entityType);
            return properties.OrderBy(a => a.PropertyName).ToList();
        }
        /// <summary>
        /// For each descriptor, data-info and script-wrapper types are skipped. Generic types
        /// recurse into their first type argument when that type is a descriptor type, and
        /// updatable entities recurse into a new instance. Remaining properties are inserted when
        /// CanInsertInList accepts them; other classes are expanded one level into unselected rows.
        /// </summary>
        private static void GenerateList(List<ExportProperty> properties, PropertyDescriptorCollection propertyDescrList, string parentName, SchemaDefaultInfos schemaDefaultInfo, string itemName, Type entityType)
        {
            foreach (PropertyDescriptor item in propertyDescrList)
            {
                if (typeof(IEntityDataInfo).IsAssignableFrom(item.PropertyType)
                    || typeof(IEnumerable<IEntityDataInfo>).IsAssignableFrom(item.PropertyType)
                    || typeof(IEntityVBScriptWrapper).IsAssignableFrom(item.PropertyType)
                    )
                {
                    continue;
                }
                // Every generic property ends here even when its argument is not a descriptor
                // type, so generic value types such as nullables never reach CanInsertInList.
                if (item.PropertyType.IsGenericType)
                {
                    Type genericType = item.PropertyType.GenericTypeArguments[0];
                    if (typeof(ICustomTypeDescriptor).IsAssignableFrom(genericType))
                    {
                        try
                        {
                            ICustomTypeDescriptor customDescr = TypeHelper.Create(genericType.AssemblyQualifiedName) as ICustomTypeDescriptor;
                            var slaveDescr = customDescr.GetProperties();
                            // Members take the property name as parentName and the element type as
                            // entityType; the element is created from its assembly-qualified name.
                            GenerateList(properties, slaveDescr, item.Name, schemaDefaultInfo, itemName, customDescr.GetType());
                        }
                        catch (Exception ex)
                        {
                            ex.AddInfo("slave class", genericType.Name);
                            ex.AddInfo("master class", item.PropertyType.Name);
                            throw;
                        }
                    }
                    continue;
                }
                if (typeof(AbstractUpdatableEntity).IsAssignableFrom(item.PropertyType))
                {
                    var propClass = TypeHelper.Create(item.PropertyType) as ICustomTypeDescriptor;
                    var descr = propClass.GetProperties();
                    GenerateList(properties, descr, item.Name, schemaDefaultInfo, itemName, propClass.GetType());
                    continue;
                }
                string name = null;
                string realPropName = item.Name;
                ExtensionPropertyDescriptor autoPropDescr = item as ExtensionPropertyDescriptor;
                if (autoPropDescr != null)
                {
                    // Extension properties are listed as "<parent>.Extensions.<name>", for example
                    // "Extensions.Color" at top level, but are checked against ignore entries by
                    // AutoProperty.
                    name = GetNameAndRealPropertyName( (string.IsNullOrEmpty(parentName)?"": parentName + ".")+ "Extensions", item.Name);
                    realPropName = autoPropDescr.AutoProperty;
                }
                else
                {
                    name = GetNameAndRealPropertyName(parentName, item.Name);
                }
                if (CanInsertInList(realPropName, item.PropertyType, parentName, schemaDefaultInfo.IgnoreProperties))
                {
                    InsertNodeInList(properties, parentName, schemaDefaultInfo, item, name, itemName, entityType);
                    continue;
                }
                // Rejected containers of these kinds are dropped without being expanded.
                if (typeof(Fields).IsAssignableFrom(item.PropertyType)
                  || typeof(IList<FieldColumnInfo>).IsAssignableFrom(item.PropertyType)
                  || typeof(ExtensionsStorage).IsAssignableFrom(item.PropertyType)
                  )
                {
                    continue;
                }
                // Other rejected classes expand into their public scalar and string members as
                // unselected rows named "<name>.<member>". These rows have an empty field name and
                // are deduplicated by property name alone.
                if (item.PropertyType.IsClass && item.PropertyType != typeof(string))
                {
                    PropertyInfo[] sourceInfos = item.PropertyType.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                    foreach (var sourceInfo in sourceInfos)
                    {
                        try
                        {
                            if(sourceInfo.PropertyType.IsClass && sourceInfo.PropertyType != typeof(string)) { continue; }
                            if(typeof(IEntityVBScriptWrapper).IsAssignableFrom(sourceInfo.PropertyType)) { continue; }
                            ExportProperty toAdd = new ExportProperty() { ItemName = itemName, PropertyName = name + "." + sourceInfo.Name, IsSelected = 0 };
                            toAdd.IsDefault = toAdd.IsSelected == 1;
                            toAdd.EntityTypeName = entityType.Name;
                            toAdd.FieldName = "";
                            toAdd.Type = DBHelper.GetDbColumnType(sourceInfo.PropertyType);
                            var findItem = properties.FirstOrDefault(b => b.PropertyName == toAdd.PropertyName);
                            if (findItem == null)
                            {
                                properties.Add(toAdd);
                            }
                        }
                        catch(Exception ex)
                        {
                            // Adds the member and parent class to the exception before rethrowing.
                            ex.AddInfo("Property", sourceInfo.Name);
                            ex.AddInfo("Parent Class", item.PropertyType.Name);
                            throw;
                        }
                    }                    
                }
            }
        }
    }
}
