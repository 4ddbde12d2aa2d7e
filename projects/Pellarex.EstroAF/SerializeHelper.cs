/*
 * Converts objects to and from bytes, files and XML in three separate ways: BinaryFormatter round
 * trips, DataContract strings that carry their own type name, and a reflection-driven "template"
 * XML. To write a template, SerializeTemplate walks an object through SerializeTemplateCore,
 * SerializeInterfaces, SerializeTemplateMember and SerializeTemplateProperty. These emit Class,
 * Value, Enum, Array and Null elements whose Type attributes hold type names stripped of version
 * details. DeserializeTemplate reverses this: DeserializeTemplateCore builds instances through
 * their constructors and fills members matched by name, while DeserializeInterfaces and
 * DeserializeExtensionsStorage restore state held behind interfaces. Scalars pass through
 * ToSerializeTemplateValue and FromSerializedTemplateValue, which must agree on number and date
 * formats. The class holds no state of its own.
 */
namespace Pellarex.EstroAF
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Xml;
    using System.Xml.Linq;
    using Pellarex.EstroAF.Core;
    using Newtonsoft.Json;

    /// <summary>
    /// Metodi di ausilio per la serializzazione dei dati
    /// </summary>
    public static class SerializeHelper
    {
        /// <summary>
        /// Scrittura degli array di byte che rappresentano una stampa su un file
        /// </summary>
        /// <param name="receivedBuf">Buffer che rappresenta la stampa</param>
        /// <param name="pathFileName">Percorso e file di destinazione</param>
        public static void BinaryToFile(byte[] receivedBuf, string pathFileName)
        {
            // FileMode.Create truncates an existing file or creates a new one, and FileShare.Write
            // lets other handles write to the file while this stream is open.
            FileStream fs = new FileStream(pathFileName, FileMode.Create, FileAccess.Write, FileShare.Write);
            // GetLength(0) is the length of the single dimension, so the whole buffer is written.
            // A null buffer throws NullReferenceException here, after the file has already been
            // created or truncated.
            fs.Write(receivedBuf, 0, receivedBuf.GetLength(0));
            fs.Close();
        }

        /// <summary>
        /// Serializzazione di un file binario
        /// </summary>
        /// <param name="fileName">percorso del file da serializzare</param>
        /// <returns>Buffer con dentro la stampa</returns>
        public static byte[] SerializeBinary(string fileName)
        {
            // Reads a whole existing file into memory (FileMode.Open throws if it is missing). The
            // file's length at open time fixes the size of the returned array.
            FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            byte[] array = new byte[fs.Length];
            int offset = 0, read;
            // Read may return fewer bytes than requested, so the loop advances offset until the
            // array is full or Read returns 0 at end of file. If the file shrank after opening,
            // the remaining bytes stay zero.
            while (offset < array.Length && (read = fs.Read(array, offset, array.Length - offset)) > 0)
                offset += read;
            fs.Close();
            return array;
        }

        /// <summary>
        /// serializzazione di un oggetto
        /// </summary>
        /// <param name="obj">oggetto da serializzare</param>
        /// <returns>array di byte che rappresentano il dato</returns>
        public static byte[] SerializeObject(object obj)
        {
            // BinaryFormatter needs every type in the object graph to be marked serializable;
            // otherwise Serialize throws SerializationException.
            BinaryFormatter iFormatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream();
            iFormatter.Serialize(ms, obj);
            // ToArray copies the whole stream content, whatever position Serialize left the stream
            // at.
            return ms.ToArray();
        }

        /// <summary>
        /// Deserializzazione di un oggetto
        /// </summary>
        /// <param name="buffer">buffer binario da cui leggere l'oggetto</param>
        /// <returns>
        /// l'oggetto da deserializzare
        /// </returns>
        public static object DeserializeObject(byte[] buffer)
        {
            // Expects bytes produced by SerializeObject, and the assemblies of the stored types
            // must be loadable to rebuild the graph. The caller casts the returned object.
            BinaryFormatter iFormatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(buffer);
            return iFormatter.Deserialize(ms);
        }

        /// <summary>
        /// Serializza un oggetto
        /// </summary>
        /// <param name="obj">oggetto da serializzare</param>
        /// <param name="pathFileName">percorso del file da serializzare</param>
        public static void SerializeObjectToFile(object obj, string pathFileName)
        {
            BinaryFormatter iFormatter = new BinaryFormatter();
            // Create truncates any existing file, so a Serialize that throws leaves a partial or
            // empty file at pathFileName.
            FileStream ms = new FileStream(pathFileName, FileMode.Create);
            iFormatter.Serialize(ms, obj);
            ms.Close();
        }

        /// <summary>
        /// Deserializza un oggetto
        /// </summary>
        /// <param name="pathFileName">percorso del file da deserializzare</param>
        /// <returns>oggetto generico</returns>
        public static object DeserializeObjectFromFile(string pathFileName)
        {
            BinaryFormatter iFormatter = new BinaryFormatter();
            // The using block disposes the stream even when Deserialize throws; the file must
            // already exist.
            using (FileStream ms = new FileStream(pathFileName, FileMode.Open))
            {
                return iFormatter.Deserialize(ms);
            }
        }

        /// <summary>
        /// Serializza un oggetto utilizzando la Serializzazione DataContract
        /// </summary>
        /// <param name="obj">oggetto da serializzare</param>
        /// <param name="indent">indica se indentare l'xml prodotto</param>
        /// <returns>l'oggetto serializzato</returns>
        public static string DataContractSerialize(this object obj, bool indent = false)
        {
            // A null object yields null rather than an empty string, and DataContractDeserialize
            // maps null or empty input back to null.
            if (obj == null)
            {
                return null;
            }
            Type objType = obj.GetType();
            // Uses the runtime type rather than a declared one, so the type name written below is
            // exactly what the reader must construct. The known types let instances of the listed
            // paged-data classes appear where a base type or object is declared.
            DataContractSerializer ser = new DataContractSerializer(objType, GetDataContractKnownType());
            StringBuilder stringBuilder = new StringBuilder();
            // The output has the form "<assembly-qualified type name>@<xml>". The prefix lets
            // DataContractDeserialize choose the serializer type without any outside information.
            stringBuilder.Append(objType.AssemblyQualifiedName);
            stringBuilder.Append('@');
            // Indent only adds line breaks and indentation; it does not change what is read back.
            XmlWriter inner = XmlWriter.Create(stringBuilder, new XmlWriterSettings() { Indent = indent }); /* questo parametro forza/non forza gli A CAPO a fine riga nel file creato */
            ser.WriteObject(inner, obj);
            // Close flushes buffered output into the StringBuilder. Reading the builder before
            // this would lose the tail of the XML.
            inner.Close();
            return stringBuilder.ToString();
        }

        /// <summary>
        /// Extension method that reverses DataContractSerialize(object, bool). It splits the text
        /// at the first '@' into a type name and XML, resolves the type, and reads the object using
        /// the same known types. Null or empty input gives null.
        /// </summary>
        public static object DataContractDeserialize(this string buffer)
        {
            if (string.IsNullOrEmpty(buffer))
            {
                return null;
            }
            // Names produced by AssemblyQualifiedName contain no '@', so the first '@' is the
            // separator. Text without '@' makes IndexOf return -1, and Substring then throws
            // ArgumentOutOfRangeException.
            int i = buffer.IndexOf('@');
            string assemblyQualifiedName = buffer.Substring(0, i);
            string data = buffer.Substring(i + 1);
            // With throwOnError set to true, a type name that cannot be resolved throws instead of
            // passing a null type to the serializer.
            DataContractSerializer ser = new DataContractSerializer(Type.GetType(assemblyQualifiedName, true), GetDataContractKnownType());

            XmlReader reader = XmlReader.Create(new StringReader(data));
            return ser.ReadObject(reader); ;
        }

        /// <summary>
        /// The writer and the reader must use the same known types for polymorphic members, so both
        /// DataContract paths call this method. A new list is built on each call.
        /// </summary>
        private static IEnumerable<Type> GetDataContractKnownType()
        {
            return new List<Type>()
            {
                typeof(AbstractPagedData),
                typeof(TempTable),
                typeof(PagedData),
                typeof(LazyTempTable),
                typeof(LazyPagedData),
                typeof(AbstractPagedData1N),
                typeof(TempTable1N),
                typeof(PagedData1N),
                typeof(LazyTempTable1N),
                typeof(LazyPagedData1N)
            };
        }

        /// <summary>
        /// Writes plain DataContract XML to a file without the type-name prefix, so the file is not
        /// in the "type@xml" form that DataContractDeserialize(string) reads. typeOfObj is the root
        /// contract type, and obj must be of that type or of a known type.
        /// </summary>
        public static void DataContractSerialize(string pathFileName, object obj, Type typeOfObj)
        {
            DataContractSerializer ser = new DataContractSerializer(typeOfObj, GetDataContractKnownType());
            // File.Open with FileMode.Create truncates an existing file.
            var streamSave = File.Open(pathFileName, FileMode.Create);
            ser.WriteObject(streamSave, obj);
            streamSave.Close();
        }

        /// <summary>
        /// Serializza il template di una entity.
        /// </summary>
        /// <param name="entity">Entity da cui ricavare il modello serializzabile</param>
        /// <param name="slaveList">Lista dei nomi da considerare come persistenza di tipo IPagedData
        ///                         se la lista è nulla o non ha elementi verrà utilizzata la dichiarazione
        ///                         degli attributi relativi alla serializzazione del modello previsti nella
        ///                         dichiarazione delle classi.</param>
        public static string SerializeTemplate(object entity, List<string> slaveList = null)
        {
            // A null entity gives null, not an XML string.
            if (entity == null)
            {
                return null;
            }
            // Builds a fresh lower-cased list, so the caller's slaveList is never modified and
            // names match member names regardless of case. A null item in slaveList throws here.
            List<string> lst = slaveList ?? new List<string>();
            lst = lst.Select(a => a.ToLower()).ToList(); /* rende case-insensitive la ricerca del nome */
            List<string> fromInterface = new List<string>();
            // Names from ISerializeTemplate.GetSerializableProperties are merged with slaveList
            // rather than replacing it. For example, slaveList ["Rows"] plus interface names
            // ["Detail"] gives ["rows", "detail"].
            if (entity is ISerializeTemplate) /* se l'entity implementa queste interfaccia e ci sono i nomi delle Slave verranno presi in considerazione nella serializzazione */
            {
                fromInterface = ((ISerializeTemplate)entity).GetSerializableProperties();
                if (fromInterface != null && fromInterface.Count > 0) /* se lista dei nomi slave nell'attributo è nulla prendo quella dell'interfaccia */
                {
                    foreach (string item in fromInterface)
                    {
                        lst.Add(item.ToLower());
                    }
                }
            }

            // Only this top level receives the name list, because every nested call passes an
            // empty list. XElement.ToString returns indented XML.
            return SerializeTemplateCore(entity, lst).ToString();
        }

        /// <summary>
        /// Creazione dell'elemento con il riferimento dell'AssemblyQualifiedName del Type
        /// </summary>
        /// <param name="elementName">nome del tag</param>
        /// <param name="name">nome da usare come attributo</param>
        /// <param name="elementType">Type</param>
        /// <returns>Elemento serializzabile</returns>
        private static XElement CreateXElement(string elementName, string name, Type elementType)
        {
            string typeFullName = Regex.Replace(elementType.AssemblyQualifiedName, ", Version=\\d+.\\d+.\\d+.\\d+, Culture=\\w+, PublicKeyToken=\\w+", String.Empty, RegexOptions.IgnoreCase);
            XElement xElement = new XElement(elementName);
            if (!string.IsNullOrEmpty(name))
            {
                // Root elements and collection items carry no Name. DeserializeTemplateCore
                // depends on this and treats unnamed children as list items.
                xElement.Add(new XAttribute("Name", name));
            }
            xElement.Add(new XAttribute("Type", typeFullName));
            return xElement;
        }

        /// <summary>
        /// Crea un elemento dal tipo e valore ricevuti come parametri
        /// </summary>
        /// <param name="elementTagName">Nome del tag da utilizzare</param>
        /// <param name="name">nome della proprietà correlata</param>
        /// <param name="elementType">Type del valore</param>
        /// <param name="value">Valore da serializzare</param>
        /// <returns>XElement inizializzato</returns>
        private static XElement CreateTemplateXElement(string elementTagName, string name, Type elementType, object value)
        {
            XElement xElement = CreateXElement(elementTagName, name, elementType);
            // A null formatted value, which only a null string can produce, is written as an empty
            // Value attribute.
            xElement.Add(new XAttribute("Value", ToSerializeTemplateValue(value) ?? string.Empty));
            return xElement;
        }

        /// <summary>
        /// Serializza le proprietà/campi di un oggetto
        /// </summary>
        /// <param name="objectInstance">Entity da cui ricavare il modello serializzabile</param>
        /// <param name="slaveList">Lista dei nomi da considerare come persistenza di tipo IPagedData
        ///                         se la lista è nulla o non ha elementi verrà utilizzata la dichiarazione
        ///                         degli attributi relativi alla serializzazione del modello previsti nella
        ///                         dichiarazione delle classi.</param>
        private static XElement SerializeTemplateCore(object objectInstance, List<string> slaveList)
        {
            // Builds the element for one object. It returns a Null element for null, a Value or
            // Enum element for scalars and strings, or a Class element holding Interfaces plus one
            // child per DataMember property and field found by ReadAllProperties.
            if (objectInstance == null)
            {
                return new XElement("Null");
            }
            Type instanceType = objectInstance.GetType();
            // Strings are handled together with value types because they serialize as a single
            // Value attribute.
            if (instanceType.IsValueType || instanceType == typeof(string))
            {
                if (instanceType.IsEnum)
                {
                    return CreateTemplateXElement("Enum", null, instanceType, objectInstance);
                }
                else
                {
                    return CreateTemplateXElement("Value", null, instanceType, objectInstance);
                }
            }
            if (instanceType.IsClass)
            {
                // Passing true keeps only members marked DataMemberAttribute across the whole
                // hierarchy. ReadAllProperties has already dropped members typed as IPagedData or
                // IPagedData1N.
                List<MemberInfo> mis = ReadAllProperties(instanceType, true);
                List<PropertyInfo> propertyInfos = mis.OfType<PropertyInfo>().ToList();
                List<FieldInfo> fieldInfos = mis.OfType<FieldInfo>().ToList();
                XElement xClassElement = CreateXElement("Class", null, instanceType);
                // Interfaces is added before any member, so on reading, DeserializeInterfaces runs
                // before named members are assigned.
                SerializeInterfaces(objectInstance, instanceType.GetInterfaces(), xClassElement);

                /* leggo tutte le proprietà e i campi dalla classe corrente alla Base */
                foreach (PropertyInfo pi in propertyInfos)
                {
                    // Class-typed, non-string properties are included only when slaveList is
                    // empty, when their lower-cased name is listed, or when they carry
                    // IncludeTemplateAttribute. With the list ["detail"], property Detail is kept
                    // and property Header is dropped unless it is marked. Scalars and strings
                    // always reach SerializeTemplateMember.
                    if (pi.PropertyType.IsClass && pi.PropertyType != typeof(string))
                    {
                        if (slaveList.Count == 0 || /* si serializzano solo le classi per cui è stato definito IncludeTemplate */
                           (slaveList.Contains(pi.Name.ToLower()) || /* se non sono presenti elementi, quindi la lista non funziona, si prendono gli attributi del modello degli oggetti */
                           (slaveList.Count > 0 && ReflectionHelper.GetAttribute<IncludeTemplateAttribute>(pi) != null)))
                        {
                            XElement childXElement = SerializeTemplateMember(pi, objectInstance);
                            // A null child means the member was excluded (NoTemplate, a paged
                            // type, a default scalar, or an interface-typed member), so nothing is
                            // written for it.
                            if (childXElement != null)
                            {
                                xClassElement.Add(childXElement);
                            }
                        }
                    }
                    else
                    {
                        XElement childXElement = SerializeTemplateMember(pi, objectInstance);
                        if (childXElement != null)
                        {
                            xClassElement.Add(childXElement);
                        }
                    }
                }
                foreach (FieldInfo fi in fieldInfos)
                {
                    // Type.IsClass is true for string, so unlike properties, string fields go
                    // through the list filter. With a non-empty list, a string field is written
                    // only if it is listed or marked with IncludeTemplateAttribute.
                    if (fi.FieldType.IsClass)
                    {
                        if (slaveList.Count == 0 || /* si serializzano solo le classi per cui è stato definito IncludeTemplate */
                           (slaveList.Contains(fi.Name.ToLower()) || /* se non sono presenti elementi, quindi la lista non funziona, si prendono gli attributi del modello degli oggetti */
                           (slaveList.Count > 0 && ReflectionHelper.GetAttribute<IncludeTemplateAttribute>(fi) != null)))
                        {
                            XElement childXElement = SerializeTemplateMember(fi, objectInstance);
                            if (childXElement != null)
                            {
                                xClassElement.Add(childXElement);
                            }
                        }
                    }
                    else
                    {
                        XElement childXElement = SerializeTemplateMember(fi, objectInstance);
                        if (childXElement != null)
                        {
                            xClassElement.Add(childXElement);
                        }
                    }
                }
                return xClassElement;
            }
            throw new Exception(string.Format("Tipo inatteso {0}", instanceType.AssemblyQualifiedName));
        }

        /// <summary>
        /// Serializza il template di una entity.
        /// </summary>
        /// <param name="objectInstance">Entity da cui ricavare il modello serializzabile</param>
        /// <param name="interfaces">Lista delle interfacce da considerare</param>
        /// <param name="rootElement">Elemento a cui aggiungere/inserire il template dell'interfaccia</param>
        private static void SerializeInterfaces(object objectInstance, Type[] interfaces, XElement rootElement)
        {
            // Adds an Interfaces element holding one Interface child for each supported interface
            // whose state is present. Objects that implement no interface get nothing.
            if (interfaces.Length != 0)
            {
                XElement xInterfacesElement = new XElement("Interfaces");
                {
                    // TemplateDynamicValues is written only when the object implements
                    // ITemplateEntity and the list is non-null. It is read through the interface's
                    // PropertyInfo on the object, and DeserializeInterfaces later looks it up as a
                    // Class child named TemplateDynamicValues.
                    if ((objectInstance as ITemplateEntity) != null && ((ITemplateEntity)objectInstance).TemplateDynamicValues != null)
                    {
                        /* Gestione interfaccia definizione condizioni date DINAMICHE */
                        PropertyInfo pi = typeof(ITemplateEntity).GetProperties().First(a => a.Name == "TemplateDynamicValues");
                        XElement childDefinition = CreateXElement("Interface", null, typeof(ITemplateEntity));
                        childDefinition.Add(SerializeTemplateMember(pi, objectInstance));
                        xInterfacesElement.Add(childDefinition);
                    }
                }

                /* nonostrante ci sia solo l'interfaccia NON E' IL CASO DI ESEGUIRE UNA FOREACH */
                List<FieldInfo> fieldInfos = new List<FieldInfo>();
                // GetFields does not return private fields declared on base classes, so each level
                // is queried with DeclaredOnly to reach the extension fields wherever they are
                // declared. Fields marked NoTemplateAttribute are dropped.
                for (Type curType = objectInstance.GetType(); curType != null; curType = curType.BaseType)
                {
                    fieldInfos.AddRange(curType.GetFields(BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Where(a => a.GetCustomAttribute(typeof(NoTemplateAttribute)) == null));
                }
                /* Gestione Serializzazione interfaccia Estensioni */
                if (objectInstance is IEntityExtensions)
                {
                    // The extension storage is found by the field name mExtStorage, and renaming
                    // that field silently stops it being written. These interface fields are
                    // written whether or not they carry DataMemberAttribute.
                    FieldInfo fi = fieldInfos.FirstOrDefault(a => a.Name == "mExtStorage");
                    if (fi != null)
                    {
                        XElement eTemplateExtension = SerializeTemplateMember(fi, objectInstance);
                        // A null field value produces a Null element. Both that case and an
                        // excluded member are skipped, so no empty Interface element is written.
                        if (eTemplateExtension != null && eTemplateExtension.Name.LocalName != "Null")
                        {
                            XElement childExt = CreateXElement("Interface", null, typeof(IEntityExtensions));
                            childExt.Add(eTemplateExtension);
                            xInterfacesElement.Add(childExt);
                        }
                    }
                }
                /* Gestione Serializzazione interfaccia Definizione Estensioni */
                if (objectInstance is IListExtensions)
                {
                    // Follows the same pattern for the extension definitions: they are read from
                    // mExtensionsDefinitions, and DeserializeInterfaces restores them into the
                    // same field.
                    FieldInfo fi = fieldInfos.FirstOrDefault(a => a.Name == "mExtensionsDefinitions");
                    if (fi != null)
                    {
                        XElement eTemplate = SerializeTemplateMember(fi, objectInstance);
                        if (eTemplate != null && eTemplate.Name.LocalName != "Null")
                        {
                            XElement child = CreateXElement("Interface", null, typeof(IListExtensions));
                            child.Add(eTemplate);
                            xInterfacesElement.Add(child);
                        }
                    }
                }

                // The Interfaces element is added only when at least one interface contributed, so
                // plain classes carry no empty Interfaces element.
                if (xInterfacesElement.HasElements)
                {
                    rootElement.Add(xInterfacesElement);
                }
            }
        }

        /// <summary>
        /// Serializza la proprietà passata come parametro
        /// </summary>
        /// <param name="propertyName">Nome della proprietà</param>
        /// <param name="propertyType">Tipo della proprietà</param>
        /// <param name="value">Valore della proprietà</param>
        /// <returns>XElement creato</returns>
        private static XElement SerializeTemplateProperty(string propertyName, Type propertyType, object value)
        {
            // Chooses the element kind from the declared type and the value (Enum, Value, Null,
            // Array or Class) and recurses through SerializeTemplateCore for contents. Any failure
            // is rewrapped with the member name, so nested failures form an inner-exception chain
            // that traces the path to the failing member.
            try
            {
                XElement eChild = null;
                if (propertyType.IsEnum)
                {
                    // The value is unboxed as int, so the text stored is the numeric value; an
                    // enum member equal to 2 gives Value="2". This unboxing works only for enums
                    // whose underlying type is int, and others throw InvalidCastException. The
                    // Type attribute carries the enum type.
                    eChild = CreateTemplateXElement("Enum", propertyName, value.GetType(),(int)value);
                    return eChild;
                }

                if (propertyType.IsValueType || propertyType == typeof(string))
                {
                    // Scalars and strings for which DBHelper.IsDefaultValues returns true are left
                    // out entirely. On reading, such a member keeps whatever its constructor gave
                    // it.
                    if (DBHelper.IsDefaultValues(value))
                    {
                        return null;
                    }
                    // value.GetType() records the runtime scalar type, which
                    // ToSerializeTemplateValue then formats.
                    eChild = CreateTemplateXElement("Value", propertyName, value.GetType(), value);
                    return eChild;
                }

                if (value == null)
                {
                    // Null class members are written explicitly, so reading sets them back to null
                    // instead of keeping constructor values.
                    return new XElement("Null", new XAttribute("Name", propertyName));
                }

                if (propertyType.IsArray)
                {
                    IEnumerable enumerable = value as IEnumerable;
                    eChild = CreateXElement("Array", propertyName, value.GetType());
                    // Count lets the reader size the array with Array.CreateInstance before
                    // filling it.
                    eChild.Add(new XAttribute("Count", enumerable.Cast<object>().Count()));
                    foreach (object item in (IEnumerable)value)
                    {
                        // Items receive an empty name list, so every class-typed DataMember of an
                        // item is written. Items carry no Name attribute.
                        XElement childXElement = SerializeTemplateCore(item, new List<string>()); /* Array non gestisce la propagazione della serializzazione Slave */
                        if (childXElement != null)
                        {
                            eChild.Add(childXElement);
                        }
                    }
                    return eChild;
                }

                if (propertyType.IsClass)
                {
                    if (propertyType.IsGenericType)
                    {
                        // A generic class keeps its runtime type in the Type attribute and also
                        // gets its own Interfaces element, so a collection implementing
                        // IListExtensions keeps its definitions.
                        eChild = CreateXElement("Class", propertyName, value.GetType());
                        SerializeInterfaces(value, value.GetType().GetInterfaces(), eChild);
                        IDictionary items = (value as IDictionary);
                        if (items != null)
                        {
                            // IsDictionary tells the reader to rebuild the content from
                            // KeyValuePair elements instead of matching member names.
                            eChild.Add(new XAttribute("IsDictionary", "true"));
                            XElement x, y;
                            // The generic arguments of the runtime type act as the declared key
                            // and value types. For Dictionary<string, object>, each value goes
                            // through the class path, which writes a scalar as a Value element
                            // with a Type attribute; the reader uses that attribute when the value
                            // type is object.
                            var args = value.GetType().GetGenericArguments();
                            foreach (var key in items.Keys)
                            {
                                x = SerializeTemplateProperty("Key", args[0], key);
                                y = SerializeTemplateProperty("Value", args[1], items[key]);
                                // x or y is null when the key or value was a default scalar. The
                                // Key or Value wrapper is then empty, and the reader substitutes a
                                // default.
                                eChild.Add(new XElement("KeyValuePair", new XElement("Key", x), new XElement("Value", y)));
                            }
                        }
                        else
                        {
                            // Other generic classes are enumerated. Their items get no Name, which
                            // the reader treats as list items to Add.
                            foreach (object item in value as IEnumerable)
                            {
                                XElement childXElement = SerializeTemplateCore(item, new List<string>());
                                if (childXElement != null)
                                {
                                    eChild.Add(childXElement);
                                }
                            }
                        }
                        return eChild;
                    }

                    // Non-generic class values recurse with an empty list, so below the top level
                    // every class-typed DataMember is included. The recursion returns a Class
                    // element, and the member name is attached to it here.
                    XElement eInner = SerializeTemplateCore(value, new List<string>()); /* nel property type viene inizializzata una nuova lista in quanto non pertinente il cambiamento (salto di un livello delle classi del modello) */
                    eInner.Add(new XAttribute("Name", propertyName));
                    return eInner;
                }

                // Reached when the declared type is an interface, or any other type that is
                // neither a class nor a value type, and the value is non-null. Such members are
                // therefore left out.
                return eChild;
            }
            catch (Exception e)
            {
                throw new Exception(String.Format("Errore in serializzazione per la proprietà {0}", propertyName), e);
            }
        }

        /// <summary>
        /// Serializza la proprietà/campo passato come parametro
        /// </summary>
        /// <param name="mi">Proprietà/campo da serializzare</param>
        /// <param name="owner">Oggetto di destinazione della proprietà/campo</param>
        /// <returns>XElement creato</returns>
        private static XElement SerializeTemplateMember(MemberInfo mi, object owner)
        {
            // Reads the member's declared type and current value from the owner and passes them to
            // SerializeTemplateProperty. It returns null for members the template must skip, and
            // NoTemplateAttribute on the member excludes it here.
            if (mi.GetCustomAttribute(typeof(NoTemplateAttribute)) != null)
            {
                return null;
            }
            Type miType = null;
            object miValue = null;

            PropertyInfo pi = mi as PropertyInfo;
            if (pi != null)
            {
                miType = pi.PropertyType;
                // Property getters run here, outside SerializeTemplateProperty's try block, so an
                // exception thrown by a getter is not wrapped with the member name.
                miValue = pi.GetValue(owner, null);
            }

            FieldInfo fi = mi as FieldInfo;
            if (fi != null)
            {
                miType = fi.FieldType;
                miValue = fi.GetValue(owner);
            }

            // Members whose declared type is assignable to IPagedData, IPagedData1N,
            // IEntityDataInfo or IObservableList1N are never part of a template. ReadAllProperties
            // already drops the first two on the class path; this check also covers the interface
            // fields.
            if (typeof(IPagedData).IsAssignableFrom(miType)
                || typeof(IPagedData1N).IsAssignableFrom(miType)
                || typeof(IEntityDataInfo).IsAssignableFrom(miType)
                || typeof(IObservableList1N).IsAssignableFrom(miType))
            {
                return null;
            }

            return SerializeTemplateProperty(mi.Name, miType, miValue);
        }

        /// <summary>
        /// Trasformazione di un valore in una stringa serializzata
        /// </summary>
        /// <param name="value">Valore da inserire nella stringa</param>
        /// <returns>Valore serializzato</returns>
        private static string ToSerializeTemplateValue(object value)
        {
            // Switches on the lower-cased runtime type name, so only Int16, Int32, Int64, Decimal,
            // Boolean, Double, Single, String and DateTime are accepted. Others, such as Byte,
            // Guid, Char or an enum value, throw NotSupportedException.
            // FromSerializedTemplateValue must accept every format produced here.
            switch (value.GetType().Name.ToLower())
            {
                case "int16":
                case "int32":
                case "int64":
                    // Integers are written as plain digits; for example, -42 becomes "-42".
                    return string.Format("{0}", value);
                case "decimal":
                    // The Italian culture uses a comma as decimal separator, so 3.5m becomes
                    // "3,5". The reader chooses its culture depending on whether a '.' is present.
                    return ((decimal)value).ToString(CultureInfo.GetCultureInfo("it-IT"));
                case "boolean":
                    // Booleans become "1" or "0", and the reader treats only "1" as true.
                    return (bool)value ? "1" : "0";
                case "double":
                    return ((double)value).ToString(CultureInfo.GetCultureInfo("it-IT"));
                case "single":
                    return ((float)value).ToString(CultureInfo.GetCultureInfo("it-IT"));
                case "string":
                    return ((string)value);
                case "datetime":
                    DateTime d = (DateTime)value;
                    // ToUniversalTime treats Unspecified kind as local time, and "O" then writes
                    // the round-trip form ending in "Z". DateTime.MinValue in UTC becomes
                    // "0001-01-01T00:00:00.0000000Z", which the reader maps to
                    // DBHelper.NullDateValue.
                    d = d.ToUniversalTime();
                    return d.ToString("O"); /* standard per la serializzazione dei template */
                default:
                    throw new NotSupportedException("Tipo non supportato nella serializzazione dei template: " + value.GetType().FullName);
            }
        }

        /// <summary>
        /// Ottiene l'oggetto deserializzato a partire dalla stringa passata come parametro
        /// </summary>
        /// <param name="entityType">Tipo di ritorno da utilizzare nelle entity</param>
        /// <param name="serializedEntity">Template serializzato da utilizzare per ricreare l'entity</param>
        /// <returns>Un object che necessita della conversione nel tipo relativo all'entity (es. AppParamEntity)</returns>
        public static object DeserializeTemplate(Type entityType, string serializedEntity)
        {
            // Parses the template XML (null or malformed text throws) and returns an object the
            // caller must cast. A root named TemplateEntity holds an mData child whose text is a
            // "type@xml" DataContract string, read without using entityType. Any other root is a
            // template element rebuilt as entityType.
            XElement ePlan = XElement.Parse(serializedEntity);
            object oReturn;
            if (ePlan.Name.LocalName == "TemplateEntity")
            {
                // First throws InvalidOperationException when the TemplateEntity root has no mData
                // child.
                oReturn = DataContractDeserialize(ePlan.Elements().First(a => a.Name.LocalName == "mData").Value);
            }
            else
            {
                oReturn = DeserializeTemplateCore(ePlan, entityType);
            }

            return oReturn;
        }

        /// <summary>
        /// Deserializza l'elemento passato come parametri per creare un oggetto del tipo corrispondente
        /// </summary>
        /// <param name="element"> Elemento/Entity da deserializzare</param>
        /// <param name="targetType">Tipo dell'elemento/entity da deserializzare</param>
        /// <returns>Ritorna l'elemento però deserializzato</returns>
        private static object DeserializeTemplateCore(XElement element, Type targetType)
        {
            // Dispatches one element to the matching reader by its lower-cased name. For Class,
            // Enum and most Value elements, targetType decides what is built, not the element's
            // Type attribute.
            string elementName = element.Name.LocalName;
            if (elementName.ToLower() == "null")
            {
                return null;
            }
            object result = null;
            switch (elementName.ToLower())
            {
                // A Class element is rebuilt as targetType. An object written as a subclass of the
                // declared member type therefore comes back as the declared type, and an abstract
                // declared type gives null.
                case "class":
                    result = DeserializeTemplateCore(targetType, element.Elements());
                    break;
                case "enum":
                    result = DeserializeEnumValue(targetType, element.Attribute("Value").Value);
                    break;
                case "value":
                    // Only object-typed targets, such as the values of an object-valued
                    // dictionary, fall back to the Type attribute. That attribute holds the
                    // shortened name from CreateXElement, which Type.GetType resolves.
                    if (targetType == typeof(object)) /* siamo nel caso di uno static value, si tratta quindi del valore presente in un dizionario ad esempio */
                    {
                        targetType = Type.GetType(element.Attribute("Type").Value); /* prendiamo il tipo specificato nell'elemento */
                    }
                    result = FromSerializedTemplateValue(targetType, element.Attribute("Value").Value);
                    break;
                case "array":
                    // Count sizes the array, so more children than Count makes SetValue throw.
                    result = DeserializeTemplateCore(targetType, element.Elements(), Convert.ToInt32(element.Attribute("Count").Value));
                    break;
                default:
                    // Interfaces and KeyValuePair elements are handled by the callers and never
                    // arrive here.
                    throw new NotSupportedException(string.Format("Deserializzazione modello: elemento <{0}> non riconosciuto", elementName));
            }


            return result;
        }

        /// <summary>
        /// Deserializza un tipo passato come parametro assegnandogli il valore, poi ritornato, contenuto nella stringa
        /// </summary>
        /// <param name="targetType">Tipo di dato da deserializzare</param>
        /// <param name="value">Valore di fatto contenuto nel tipo</param>
        /// <returns>Valore di ritorno in sostanza il tipo con il valore deserializzato come parametro </returns>
        private static object DeserializeEnumValue(Type targetType, string value)
        {
            // For enum targets, parses the stored text, usually a number written by
            // SerializeTemplateProperty; "2" gives the value 2 of that enum. Non-enum targets go
            // to FromSerializedTemplateValue instead.
            if (targetType.IsEnum)
            {
                object result = null;
                if (EnumTryParse(targetType, value, out result))
                {
                    return result;
                }
                else
                {
                    // Text that neither names a member nor is numeric fails the parse and raises
                    // InvalidCastException with a message built through TextItem. Numeric text
                    // succeeds even when no member of the enum has that value.
                    throw new InvalidCastException(new TextItem("Il valore {0} non è compatibile con il tipo di destinazione {1}", -1, new string[] { value, targetType.Name }).Text);
                }
            }
            return FromSerializedTemplateValue(targetType, value);
        }

        /// <summary>
        /// Tenta di effettuare il cast/deserializzazione del valore passato come parametro nel target enum passato come parametro
        /// </summary>
        /// <param name="targetType">Tipo da deserializzare</param>
        /// <param name="value">Valore da inserire nel Type desererializzato</param>
        /// <param name="enumValue">Type da deserializzare</param>
        /// <returns>true se il tipo è un tipo valido, false altrimenti</returns>
        private static bool EnumTryParse(Type targetType, object value, out object enumValue)
        {
            // Calls the generic Enum.TryParse<TEnum>(string, out TEnum) through reflection,
            // because the enum type is known only at run time.
            enumValue = null;
            // Picks the first public Enum method named TryParse with two parameters and closes it
            // over targetType. value must be a string to match that method's first parameter.
            MethodInfo mi = typeof(Enum).GetMethods().First(a => a.Name == "TryParse" && a.GetParameters().Length == 2);
            mi = mi.MakeGenericMethod(new Type[] { targetType });
            object[] parameters = new object[] { value, enumValue };
            // Invoke writes the out argument back into parameters[1], which is why the result is
            // read from the array and not from enumValue.
            bool result = (bool)mi.Invoke(null, parameters);
            if (result)
            {
                enumValue = parameters[1];
            }
            return result;
        }

        /// <summary>
        /// Deserializza la collezione di elementi passati o con lunghezza passata come parametri
        /// </summary>
        /// <param name="instanceType">Tipo da deserializzare</param>
        /// <param name="children">Collezione di elementi/Entity da deserializzare</param>
        /// <param name="size">Dimensione del target serializzato</param>
        /// <returns>Entità responsabile della deserializzazione</returns>
        private static object DeserializeTemplateCore(Type instanceType, IEnumerable<XElement> children, int size = 0)
        {
            // Creates an instance of instanceType and fills it from children: array slots for
            // arrays, named members for classes, and Add calls for unnamed list items. Interfaces
            // children go to DeserializeInterfaces. Every failure is wrapped again, so a deep
            // failure shows one wrapper per nesting level.
            try
            {
                // Abstract classes cannot be constructed, so members of an abstract declared type
                // deserialize to null.
                if (instanceType.IsClass && instanceType.IsAbstract)
                {
                    return null;
                }

                bool isList = typeof(IList).IsAssignableFrom(instanceType);
                bool isArray = instanceType.IsArray;
                // Passing false returns every property and field, not only DataMember ones, so any
                // element name that matches a member can be set.
                List<MemberInfo> properties = ReadAllProperties(instanceType, false);
                string childName = null;
                PropertyInfo childProperty = null;
                FieldInfo childField = null;
                MemberInfo mi = null;
                XAttribute xName = null;
                if (isArray)
                {
                    // The array has exactly size slots. Each recognised child fills the next index
                    // in document order, and a Null child leaves that slot null.
                    Array array = Array.CreateInstance(instanceType.GetElementType(), size);
                    int index = 0;
                    Type childType = null;
                    foreach (XElement child in children)
                    {
                        childType = null;
                        childType = instanceType.GetElementType();
                        if (childType != null)
                        {
                            switch (child.Name.LocalName)
                            {
                                case "Null":
                                    array.SetValue(null, index++);
                                    break;
                                case "Value":
                                    array.SetValue(FromSerializedTemplateValue(childType, child.Attribute("Value").Value), index++);
                                    break;
                                case "Class":
                                    array.SetValue(DeserializeTemplateCore(child, childType), index++);
                                    break;
                                default:
                                    // Enum and nested Array elements are not accepted as array
                                    // items and throw here.
                                    throw new Exception(string.Format("Elemento {0} non previsto per il tipo {1}", child.Name.LocalName, instanceType.AssemblyQualifiedName));
                            }
                        }
                    }
                    return array;
                }
                else
                {
                    object result = null;
                    /* Gestione della Covarianza / Contravarianza */
                    bool isCovarianzaContravarianza = false;
                    // A ReadOnlyCollection<T> cannot be added to, so it is built as a List<T>,
                    // filled, and wrapped at the end. For example, ReadOnlyCollection<int> is
                    // built as a List<int> and returned as a ReadOnlyCollection<int> over that
                    // list.
                    if (instanceType.IsGenericType &&
                        typeof(System.Collections.ObjectModel.ReadOnlyCollection<>).MakeGenericType(instanceType.GetGenericArguments()[0]) == instanceType)
                    {
                        instanceType = typeof(List<>).MakeGenericType(instanceType.GetGenericArguments()[0]);
                        isCovarianzaContravarianza = true;
                    }
                    /* INIZIO gestione costruttore */
                    ConstructorInfo[] cis = instanceType.GetConstructors(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    // Parameterless constructors are preferred, including non-public ones, so
                    // types with a private default constructor are built without arguments.
                    ConstructorInfo ci = cis.FirstOrDefault(a => a.GetParameters().Length == 0); /* si cerca un costruttore senza parametri */
                    result = null;
                    if (ci == null) /* se non viene trovato un costruttore con 0 parametri si tratta di un costruttore con dei parametri ai quali verranno messi dei valori di default */
                    {
                        // Otherwise the first constructor returned is called with placeholder
                        // arguments from GetDefaultParameterValue, and named children then
                        // overwrite the members they match. First throws when the type exposes no
                        // instance constructor.
                        ConstructorInfo ciParam = cis.First(); /* prendiamo il primo costruttore ad avere parametri */
                        object[] paramObj = ciParam.GetParameters().Select(a => GetDefaultParameterValue(a.ParameterType)).ToArray(); /* reperimento dei valori di default */
                        // For MessageItem and TextItem exactly (not derived types), a parameter
                        // named message receives a single space instead of the empty string.
                        if (ciParam.ReflectedType == typeof(MessageItem) || ciParam.ReflectedType == typeof(TextItem))
                        {
                            paramObj = ciParam.GetParameters().Select(a => a.Name == "message" ? (object)" " : GetDefaultParameterValue(a.ParameterType)).ToArray();
                        }

                        result = ciParam.Invoke(paramObj);
                    }
                    else /* costruttore senza parametri di default eseguo l'invocazione */
                    {
                        result = ci.Invoke(new object[0]);
                    }
                    /* FINE gestione costruttore */

                    xName = null;
                    /* Controllo se siamo di fronte ad un tipo AbstractReportEntity */
                    Type tReportEntity = Type.GetType("Pellarex.EstroAF.AbstractReportEntity, CoreEntity");
                    FieldInfo fReportEntitySerialize = null;
                    // For types derived from AbstractReportEntity, the private field mSerialize is
                    // set to true before any member is assigned from the XML and reset to false
                    // after all children are processed.
                    if (tReportEntity.IsAssignableFrom(instanceType))
                    {
                        fReportEntitySerialize = tReportEntity.GetField("mSerialize", BindingFlags.Instance | BindingFlags.NonPublic);
                        if (fReportEntitySerialize != null)
                        {
                            fReportEntitySerialize.SetValue(result, true);/* <-- SET SERIALIZZAZIONE! */
                        }
                    }

                    foreach (XElement child in children)
                    {
                        if (child.Name.LocalName == "Interfaces")
                        {
                            // Interfaces comes first in the output of SerializeTemplateCore, so
                            // interface-held state is restored before named members are assigned.
                            DeserializeInterfaces(result, child);
                            continue;
                        }
                        /* nel caso di Dictionary la serializzazione dei childName è diversa in quanto ci troviamo nel caso DictionaryEntity<Type1,Type2> e non Dictionary<Type1,Type2> */
                        xName = child.Attribute("Name");
                        if (xName != null)
                        {
                            childName = xName.Value;
                            // Names match regardless of case, and properties precede fields in the
                            // list from ReadAllProperties, so with a property Code and a field
                            // code, the property wins. A name matching no member leaves mi null,
                            // and outside the dictionary branch that element is then skipped.
                            mi = properties.FirstOrDefault(a => a.Name.ToLower() == childName.ToLower());
                            Type miType = null;
                            if (mi as PropertyInfo != null)
                            {
                                miType = ((PropertyInfo)mi).PropertyType;
                            }

                            if (mi as FieldInfo != null)
                            {
                                miType = ((FieldInfo)mi).FieldType;
                            }

                            xName = child.Attribute("IsDictionary");
                            if ((xName) != null && bool.Parse(xName.Value))
                            {
                                // The dictionary is created from the member's declared type, which
                                // therefore must be a concrete type with a public parameterless
                                // constructor.
                                System.Collections.IDictionary dicInstance = (System.Collections.IDictionary)Activator.CreateInstance(miType);
                                Type tKey = miType.GetGenericArguments()[0];
                                Type tValue = miType.GetGenericArguments()[1];
                                Type tobj = null;
                                XElement childVal = null;
                                foreach (XElement keyVal in child.Elements().Where(a => a.Name == "KeyValuePair"))
                                {
                                    // The key is the first descendant inside the Key wrapper. An
                                    // empty wrapper, written when the key was a default scalar,
                                    // becomes string.Empty or DBHelper.GetDefaultValue of the key
                                    // type. Two keys both left out this way map to the same key,
                                    // and the second Add throws ArgumentException.
                                    XElement keyEl = keyVal.Elements("Key").First().Descendants().FirstOrDefault();
                                    object key = keyEl != null
                                        ? DeserializeTemplateCore(keyEl, tKey)
                                        : (tKey == typeof(string) ? (object)string.Empty : DBHelper.GetDefaultValue(tKey)); /* chiave con valore di default non serializzata */
                                    tobj = tValue;
                                    // An empty Value wrapper means the value was a default scalar
                                    // and was not written, so DBHelper.GetDefaultValue for the
                                    // value type is stored instead.
                                    if (keyVal.Elements("Value").First().Descendants().Count() == 0) /* caso in cui il dizionario serializzato in precedenza contiene un valore non serializzato cosa che porterebbe ad un errore successivamente */
                                    {
                                        dicInstance.Add(key, DBHelper.GetDefaultValue(tValue));
                                    }
                                    else
                                    {
                                        childVal = keyVal.Elements("Value").First().Descendants().First();
                                        // For object-valued dictionaries, the element's Type
                                        // attribute selects the concrete type. A Type naming
                                        // System.Int32 with Value="5" comes back as the int 5
                                        // rather than being read as object.
                                        if (tValue == typeof(object) && childVal.Attribute("Type") != null/* static value of DynamicDate */)
                                        {
                                            tobj = Type.GetType(childVal.Attribute("Type").Value);
                                        }
                                        object val = DeserializeTemplateCore(childVal, tobj);
                                        dicInstance.Add(key, val);
                                    }
                                }
                                childProperty = mi as PropertyInfo;
                                // Read-only properties are skipped. Fields are always set,
                                // whatever their access level.
                                if (childProperty != null && childProperty.CanWrite)
                                {
                                    childProperty.SetValue(result, dicInstance, null);
                                }

                                childField = mi as FieldInfo;
                                if (childField != null)
                                {
                                    childField.SetValue(result, dicInstance);
                                }
                            }
                            else
                            {
                                childProperty = mi as PropertyInfo;
                                if (childProperty != null && childProperty.CanWrite)
                                {
                                    // Generic members that have child elements, such as List<T>,
                                    // are rebuilt directly from those children, bypassing the
                                    // element-kind dispatch. Childless ones, such as a Null
                                    // element, go through the dispatch and can yield null.
                                    if (childProperty.PropertyType.IsGenericType && child.HasElements)
                                    {
                                        childProperty.SetValue(result, DeserializeTemplateCore(childProperty.PropertyType, child.Elements()), null);
                                    }
                                    else
                                    {
                                        childProperty.SetValue(result, DeserializeTemplateCore(child, childProperty.PropertyType), null);
                                    }
                                }
                                childField = mi as FieldInfo;
                                if (childField != null)
                                {
                                    if (childField.FieldType.IsGenericType && child.HasElements)
                                    {
                                        childField.SetValue(result, DeserializeTemplateCore(childField.FieldType, child.Elements()));
                                    }
                                    else
                                    {
                                        childField.SetValue(result, DeserializeTemplateCore(child, childField.FieldType));
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Unnamed children are collection items, typed by the first generic
                            // argument of the built type; a List<Foo> adds one Foo per Class
                            // child.
                            if (isList)
                            {
                                Type tGenericType = instanceType.GetGenericArguments()[0];
                                if (tGenericType != null)
                                {
                                    ((IList)result).Add(DeserializeTemplateCore(child, tGenericType));
                                }
                            }
                            else
                            {
                                // An unnamed child inside a type that is not a list has nowhere to
                                // go, so it aborts the whole deserialization.
                                throw new Exception(string.Format("Tipo {0} non previsto", instanceType.AssemblyQualifiedName));
                            }
                        }
                    }

                    if (isCovarianzaContravarianza) /* avevamo una ReadOnlyCollection */
                    {
                        // Wraps the filled List<T> in a ReadOnlyCollection<T> through its IList<T>
                        // constructor, restoring the declared type.
                        result = typeof(System.Collections.ObjectModel.ReadOnlyCollection<>).MakeGenericType(instanceType.GetGenericArguments()[0]).GetConstructor(new Type[] { typeof(IList<>).MakeGenericType(instanceType.GetGenericArguments()[0]) }).Invoke(new object[] { result });
                    }

                    // Resets mSerialize on the finished object once all members have been
                    // assigned.
                    if(fReportEntitySerialize != null){
                        fReportEntitySerialize.SetValue(result, false);/* <-- SET DESERIALIZZAZIONE! */
                    }

                    return result;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Deserializzazione del modello fallita", e);
            }
        }

        /// <summary>
        /// Legge tutte le proprietà e i campi di un tipo
        /// </summary>
        /// <param name="instanceType">Tipo dell'oggetto da utilizzare nella ricerca di proprietà e campi determinati</param>
        /// <param name="filterDataMember">se True vengono considerati solo i membri con attributo DataMember</param>
        /// <returns>Restituisce la lista con le proprietà e i campi presenti sul Type passato come parametro</returns>
        private static List<MemberInfo> ReadAllProperties(Type instanceType, bool filterDataMember)
        {
            // Collects properties and then fields from instanceType up to object, one level at a
            // time with DeclaredOnly, because private members of base classes are not returned
            // otherwise. All properties come first, most derived level first, followed by all
            // fields in the same level order. Members typed as IPagedData or IPagedData1N are
            // dropped at every level.
            List<MemberInfo> mis = new List<MemberInfo>();
            IEnumerable<PropertyInfo> props = null;
            IEnumerable<FieldInfo> flds = null;
            /* LETTURA di TUTTE LE PROPRIETA' */
            for (Type owningType = instanceType; owningType != null; owningType = owningType.BaseType)
            {
                props = owningType.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).Where((PropertyInfo a) =>
                {
                    return !typeof(IPagedData).IsAssignableFrom(a.PropertyType) && !typeof(IPagedData1N).IsAssignableFrom(a.PropertyType);
                });
                // With filterDataMember set, only members marked DataMemberAttribute are kept. The
                // writer uses this filter, while the reader takes all members so that any written
                // name can be matched back.
                if (filterDataMember)
                {
                    mis.AddRange(props.Where(a => a.GetCustomAttribute(typeof(DataMemberAttribute)) != null));
                }
                else
                {
                    mis.AddRange(props);
                }
            }

            /* LETTURA di TUTTI I CAMPI */
            for (Type owningType = instanceType; owningType != null; owningType = owningType.BaseType)
            {
                flds = owningType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly).Where((FieldInfo a) =>
                {
                    return !typeof(IPagedData).IsAssignableFrom(a.FieldType) && !typeof(IPagedData1N).IsAssignableFrom(a.FieldType);
                });
                if (filterDataMember)
                {
                    mis.AddRange(flds.Where(a => a.GetCustomAttribute(typeof(DataMemberAttribute)) != null));
                }
                else
                {
                    mis.AddRange(flds);
                }
            }
            return mis;
        }

        /// <summary>
        /// Deserializza l'interfaccia passata come parametro
        /// </summary>
        /// <param name="instance">Oggetto da utilizzare per la deserializzazione dell'interfaccia</param>
        /// <param name="child">Xelemento generico</param>
        private static void DeserializeInterfaces(object instance, XElement child)
        {
            // Restores the state written by SerializeInterfaces, one Interface child at a time. A
            // Type attribute that Type.GetType cannot resolve matches no branch and is ignored.
            // Failures are rewrapped together with the offending Interface XML.
            if (child != null && child.HasElements)
            {
                foreach (XElement interfaceX in child.Elements("Interface"))
                {
                    try
                    {
                        Type tInterface = Type.GetType(interfaceX.Attribute("Type").Value);
                        /* Gestione deserializzazione ITemplateEntity */
                        if (tInterface == typeof(ITemplateEntity))
                        {
                            // The cast throws when the instance does not implement
                            // ITemplateEntity. The list must sit in a Class child named
                            // TemplateDynamicValues; otherwise First throws.
                            ITemplateEntity iTeEntity = (ITemplateEntity)instance;
                            object teDefiniitons = DeserializeTemplateCore(interfaceX.Elements().First(a => a.Name.LocalName == "Class" && a.Attribute("Name").Value == "TemplateDynamicValues"), typeof(List<DynamicDateValue>));
                            iTeEntity.TemplateDynamicValues = (List<DynamicDateValue>)teDefiniitons;
                        }

                        // The field list is rebuilt for each Interface element. It includes
                        // non-public fields of base classes and excludes those marked
                        // NoTemplateAttribute.
                        List<FieldInfo> fieldInfos = new List<FieldInfo>();
                        for (Type curType = instance.GetType(); curType != null; curType = curType.BaseType)
                        {
                            fieldInfos.AddRange(curType.GetFields(BindingFlags.DeclaredOnly | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).Where(a => a.GetCustomAttribute(typeof(NoTemplateAttribute)) == null));
                        }
                        /* Gestione deserializzazione IEntityExtensions */
                        if (tInterface == typeof(IEntityExtensions))
                        {
                            FieldInfo fi = fieldInfos.OfType<FieldInfo>().FirstOrDefault(a => a.Name == "mExtStorage");
                            if (fi != null)
                            {
                                fieldInfos.Remove(fi);
                                // The extension storage is rebuilt by DeserializeExtensionsStorage
                                // because of its Definitions collection, and it is written
                                // straight into the field rather than through a property.
                                ExtensionsStorage extStorage = DeserializeExtensionsStorage(interfaceX.Elements().First(a => a.Name.LocalName == "Class"));
                                fi.SetValue(instance, extStorage);
                            }
                        }
                        /* Gestione deserializzazione IListExtensions */
                        if (tInterface == typeof(IListExtensions))
                        {
                            FieldInfo fi = fieldInfos.OfType<FieldInfo>().FirstOrDefault(a => a.Name == "mExtensionsDefinitions");
                            if (fi != null)
                            {
                                fieldInfos.Remove(fi);
                                // The definitions field is rebuilt by the general reader using the
                                // field's own declared type.
                                fi.SetValue(instance, DeserializeTemplateCore(interfaceX.Elements().First(a => a.Name.LocalName == "Class"), fi.FieldType));
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        throw new Exception("Deserializzazione interfaccia fallita: " + interfaceX.ToString(), e);
                    }
                }
            }
        }

        /// <summary>
        /// Deserializza i metadati in un oggetto del tipo ExtensionStorage
        /// </summary>
        /// <param name="xElement">Elemento da deserializzare</param>
        /// <returns>L'oggetto deserializzato in tipo ExtensionStorage </returns>
        private static ExtensionsStorage DeserializeExtensionsStorage(XElement xElement)
        {
            // Every child of the storage element must carry a Name attribute. The child named
            // definitions, in any case, is required; otherwise First throws.
            XElement xFieldCol = xElement.Elements().Where((XElement a) => a.Attribute("Name").Value.ToLower() == "definitions").First();
            XElement xMStorage = xElement.Elements().Where((XElement a) => a.Attribute("Name").Value.ToLower() == "mstorage").First();
            List<FieldColumnInfo> list = new List<FieldColumnInfo>();
            Type tFieldColumn = typeof(FieldColumnInfo);
            foreach (XElement xChild in xFieldCol.Elements())
            {
                // Each definition is read as a FieldColumnInfo, whatever its own Type attribute
                // says.
                list.Add((FieldColumnInfo)DeserializeTemplateCore(xChild, tFieldColumn));
            }
            // Removing the Definitions element from the tree keeps the general pass below from
            // touching that member. This also changes the XML tree passed in by the caller.
            xFieldCol.Remove();

            // The rest of the storage, including its mStorage content, is filled by the general
            // reader. The collected definitions are then assigned through the Definitions
            // property, found with non-public flags so a non-public setter also works, wrapped in
            // a ReadOnlyCollection.
            ExtensionsStorage extStorage = (ExtensionsStorage)DeserializeTemplateCore(xElement, typeof(ExtensionsStorage));
            /* Assegnazione delle definizioni all'ExtensionsStorage */
            typeof(ExtensionsStorage)
                .GetProperty("Definitions", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .SetValue(extStorage, new ReadOnlyCollection<FieldColumnInfo>(list));
            return extStorage;
        }

        /// <summary>
        /// Prendi i valori di default associati ai parametri di un tipo target
        /// </summary>
        /// <param name="parameterType">Tipo del parametro</param>
        /// <returns>Ritorno di un oggetto contente il valore di default</returns>
        private static object GetDefaultParameterValue(Type parameterType)
        {
            // Supplies a placeholder argument for each constructor parameter when a type has no
            // parameterless constructor. Type parameters get null, strings get "", value types get
            // DBHelper.GetDefaultValue, arrays are empty, List<T> and IList<T> get a new List<T>,
            // and anything else goes to Activator.CreateInstance.
            try
            {
                if (parameterType == typeof(Type))
                {
                    return null;
                }
                if (parameterType == typeof(string))
                {
                    return string.Empty;
                }

                if (parameterType.IsValueType)
                {
                    return DBHelper.GetDefaultValue(parameterType);
                }

                if (parameterType.IsArray)
                {
                    return Array.CreateInstance(parameterType.GetElementType(), 0);
                }

                if (parameterType.IsGenericType)
                {
                    // IList<T> cannot be instantiated, so both it and List<T> receive an empty
                    // List<T>; for example, IList<string> gets a new List<string>.
                    if (typeof(List<>).MakeGenericType(parameterType.GetGenericArguments()) == parameterType ||
                        typeof(IList<>).MakeGenericType(parameterType.GetGenericArguments()) == parameterType)
                    {
                        return typeof(List<>).MakeGenericType(parameterType.GetGenericArguments()).GetConstructor(new Type[0]).Invoke(new object[0]);
                    }
                }

                // Interfaces, abstract classes and classes without a public parameterless
                // constructor make Activator.CreateInstance throw, failing the caller's
                // deserialization.
                return Activator.CreateInstance(parameterType);
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Effettua la deserializzazione/cast di un valore passato come parametro nel tipo utilizzato dall'entity
        /// </summary>
        /// <param name="valueType">Tipo</param>
        /// <param name="value">Valore da eventualmente aggiungere nel tipo deserializzato</param>
        /// <returns>Ritorna il valore deserializzato del tipo utilizzato nella entity</returns>
        private static object FromSerializedTemplateValue(Type valueType, string value)
        {
            // Reverses ToSerializeTemplateValue, choosing the parser by the target type's name, so
            // the declared member type decides the parsing. Types outside the nine listed,
            // including Nullable<T> whose name is Nullable`1, throw NotSupportedException.
            switch (valueType.Name.ToLower())
            {
                case "int16":
                    // Integer conversions go through Convert and throw FormatException on
                    // non-numeric text, or OverflowException when out of range, for example
                    // "70000" for Int16.
                    return Convert.ToInt16(value);
                case "int32":
                    return Convert.ToInt32(value);
                case "int64":
                    return Convert.ToInt64(value);
                case "decimal":
                    // A '.' selects invariant parsing and anything else is read as Italian, so
                    // both "3,5" and "3.5" give 3.5. The split is needed because the Italian
                    // culture treats '.' as a thousands separator, so "3.5" read with it would not
                    // give 3.5.
                    if (value.Contains("."))
                    {
                        return Convert.ToDecimal(value, CultureInfo.InvariantCulture);
                    }
                    return Convert.ToDecimal(value, CultureInfo.GetCultureInfo("it-IT"));
                case "boolean":
                    // Only "1" is true; "true", "0" or any other text gives false.
                    return value == "1" ? true : false;
                case "double":
                    if (value.Contains("."))
                    {
                        return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                    }
                    return double.Parse(value, CultureInfo.GetCultureInfo("it-IT"));
                case "single":
                    if (value.Contains("."))
                    {
                        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
                    }
                    return float.Parse(value, CultureInfo.GetCultureInfo("it-IT"));
                case "string":
                    return value;
                case "datetime":
                    // Empty text and the "O" form of DateTime.MinValue in UTC both become
                    // DBHelper.NullDateValue, so a minimum date written by
                    // ToSerializeTemplateValue does not come back as a plain MinValue.
                    if (string.IsNullOrEmpty(value) || value == "0001-01-01T00:00:00.0000000Z") /* controllo sull'asimmetria AppParam.Value ad esempio */
                    {
                        return DBHelper.NullDateValue;
                    }
                    // ParseExact with "O" and the invariant culture requires exactly the
                    // round-trip layout that ToSerializeTemplateValue writes; any other layout
                    // throws FormatException.
                    return DateTime.ParseExact(value, "O", CultureInfo.InvariantCulture); /* conversione della data secondo lo standard per i serializzati del template */
                default:
                    throw new NotSupportedException("Tipo non supportato nella serializzazione dei template: " + valueType.FullName);
            }
        }
    }
}
