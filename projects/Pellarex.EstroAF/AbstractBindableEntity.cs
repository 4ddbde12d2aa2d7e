/*
 * Provides a base class for data-bound entities. It covers property-change events, name-based
 * access to fields and properties, and a cached descriptor set that also lists runtime extension
 * columns. It also copies values from stored templates, validates required and e-mail values, and
 * merges query results into existing properties. The constructor resolves dynamic-date defaults
 * and creates the extension storage from the definitions registered for the runtime type. It then
 * wires that storage to this entity's notification methods, so extension values raise the same
 * events as ordinary properties. Data-contract serialization hooks move collection state through
 * mCollectionExtendStream before writing and restore it after reading.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;
using Newtonsoft.Json;

namespace Pellarex.EstroAF
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public abstract class AbstractBindableEntity :
        IBindableEntity, INotifyPropertyChanging, INotifyPropertyChanged, IFieldAccessor, ICustomTypeDescriptor, IPropDescriptorEntity, ITemplateEntity, IEntityExtensions, IWidgetUsableEntity,
        ICloneable, ISerializeTemplate, IEntityVBScript
    {
        /// <summary>
        /// Marked DataMember, so the flag survives serialization and Clone.
        /// ITemplateEntity.CopyFrom sets it to true after copying from a template.
        /// </summary>
        [DataMember]
        private bool mFromTemplate;
        /// <summary>
        /// Created lazily by the IFieldAccessor.Fields getter. It is not a DataMember, so a
        /// deserialized or cloned instance builds a new one on first access.
        /// </summary>
        private Fields mFields = null;
        /// <summary>
        /// Created lazily by the IFieldAccessor.Properties getter and then reused. Like mFields, it
        /// is not serialized.
        /// </summary>
        private Props mProps = null;

        /// <summary>
        /// Null means the entity has no extension columns, and IsExtended reports exactly that. It
        /// is created only by IEntityExtensions.Create. It is serialized with the entity, and
        /// OnDeserializedCore reconnects its notification delegates to the restored instance.
        /// </summary>
        [DataMember]
        protected ExtensionsStorage mExtStorage=null;

        /// <summary>
        /// Indica se i valori sono stati assegnati da template
        /// </summary>
        public bool FromTemplate
        {
            get
            {
                return mFromTemplate;
            }
            set
            {
                mFromTemplate = value;
            }
        }

        /// <summary>
        /// Costruisce una nuova entità inizializzando, se presenti, i valori dinamici delle date e le estensioni
        /// </summary>
        public AbstractBindableEntity()
        {
            // Dynamic dates are resolved only when a user context exists. Otherwise the properties
            // keep whatever their own initializers gave them.
            if (UserContext.Current != null)
            {
                // Picks public instance properties that carry exactly one DynamicDateAttribute,
                // inherited ones included. A property with two such attributes is skipped. Each
                // attribute's DefaultValue is resolved to a concrete value and assigned through
                // the property setter, so any setter logic runs during construction.
                foreach (var item in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Select(b => new { PropertyInfo = b, DynamicDataAttributes = b.GetCustomAttributes(typeof(DynamicDateAttribute), true) }).Where(a => a.DynamicDataAttributes.Length == 1)
                    .Select(b => new { PropertyInfo = b.PropertyInfo, DynamicDateValue = ((DynamicDateAttribute)(b.DynamicDataAttributes[0])).DefaultValue }))
                {
                    item.PropertyInfo.SetValue(this, UserContextCore.Current.ResolveDynamicDate(item.DynamicDateValue), null);
                }
            }

            // Definitions are looked up by the runtime type. Create does nothing for a null or
            // empty list, so non-extended types keep mExtStorage null.
            var definitions = PagedTypeExtensionsStore.Current.Get(GetType());
            if (definitions != null)
            {
                ((IEntityExtensions)this).Create(definitions);
            }
        }

        #region Repository

        /// <summary>
        /// Reads the results of this entity from the repository. By default it runs the query with
        /// the parameters exactly as given.
        /// </summary>
        protected virtual void OnGetResults(IRepository repository, System.Data.IDataParameter[] queryParameters)
        {
            // The default passes the parameters through unchanged. An override can adjust them
            // before calling Execute.
            Execute(repository, queryParameters);
        }

        /// <summary>
        /// Runs this entity's query on the repository with the parameters exactly as given.
        /// </summary>
        protected void Execute(IRepository repository, System.Data.IDataParameter[] queryParameters)
        {
            // The repository receives this entity itself as the target of the query.
            repository.Execute(this, queryParameters);
        }

        #endregion

        #region IFieldAccessor Members

        /// <summary>
        /// Built on first access and reused afterwards. Every field lookup in the class goes
        /// through this single instance.
        /// </summary>
        Fields IFieldAccessor.Fields
        {
            get
            {
                if (mFields == null)
                    mFields = new Fields(this);

                return mFields;
            }
        }

        bool IFieldAccessor.ExistField(string name)
        {
            return ((IFieldAccessor)this).Fields.ExistField(name);
        }

        /// <summary>
        /// This is a plain cast of the stored object. For a boxed value type, T must match the
        /// stored type exactly: a field holding a short read as int throws InvalidCastException.
        /// </summary>
        T IFieldAccessor.Field<T>(string name)
        {
            return (T)((IFieldAccessor)this).Fields[name];
        }

        /// <summary>
        /// Built on first access and reused, in the same way as the Fields collection.
        /// </summary>
        Props IFieldAccessor.Properties
        {
            get
            {
                if (mProps == null)
                    mProps = new Props(this);
                return mProps;
            }
        }

        T IFieldAccessor.Property<T>(string propertyName)
        {
            return (T)((IFieldAccessor)this).Properties[propertyName];
        }

        bool IFieldAccessor.ExistProperty(string propertyName)
        {
            return ((IFieldAccessor)this).Properties.ExistProperty(propertyName);
        }

        /// <summary>
        /// Looks up a descriptor by data field (column) name. GetPropertyDescriptorByName looks it
        /// up by property name.
        /// </summary>
        PropertyDescriptor IFieldAccessor.GetPropertyDescriptorByDataField(string name)
        {
            return ((IFieldAccessor)this).Fields.GetPropertyDescriptor(name);
        }

        PropertyDescriptor IFieldAccessor.GetPropertyDescriptorByName(string propertyName)
        {
            return ((IFieldAccessor)this).Properties.GetPropertyDescriptor(propertyName);
        }

        /// <summary>
        /// These public members are hidden from the editor and forward to the explicit
        /// IFieldAccessor implementation, so both routes share the same lazily created Fields
        /// instance.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public Fields Fields
        {
            get
            {
                return ((IFieldAccessor)this).Fields;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool ExistField(string name)
        {
            return ((IFieldAccessor)this).ExistField(name);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public T Field<T>(string name)
        {
            return (T)((IFieldAccessor)this).Fields[name];
        }
        #endregion       
        

        #region INotifyPropertyChanged
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event only when at least one handler is attached. Overrides can add behaviour
        /// around every notification, including those coming from the extension storage.
        /// </summary>
        protected virtual void RaiseNotifyPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion

        #region INotifyPropertyChanging
        public event PropertyChangingEventHandler PropertyChanging;
       
        /// <summary>
        /// Set calls this before assigning, so handlers can still read the old value.
        /// </summary>
        protected virtual void RaiseNotifyPropertyChanging(string propertyName)
        {
            if (this.PropertyChanging != null)
                this.PropertyChanging(this, new PropertyChangingEventArgs(propertyName));
        }

        /// <summary>
        /// Notifica la proprietà indicata con un'espressione (() => this.Proprieta) prima della modifica.
        /// </summary>
        protected void RaiseNotifyPropertyChanging<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            // The lambda body must be a member access such as () => this.Name. Any other body,
            // such as a method call, makes this cast throw InvalidCastException.
            RaiseNotifyPropertyChanging(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Notifica la proprietà indicata con un'espressione (() => this.Proprieta) dopo la modifica.
        /// </summary>
        protected void RaiseNotifyPropertyChanged<T>(System.Linq.Expressions.Expression<Func<T>> property)
        {
            RaiseNotifyPropertyChanged(((System.Linq.Expressions.MemberExpression)property.Body).Member.Name);
        }

        /// <summary>
        /// Assegna il valore al campo solo se diverso, notificando la proprietà prima e dopo.
        /// </summary>
        protected void Set<T>(ref T field, T value, string propertyName)
        {
            // Equality uses EqualityComparer<T>.Default, so equal values raise no events. For
            // example, with field 5 and value 5 nothing happens. With value 6, Changing is raised,
            // the field becomes 6, and then Changed is raised.
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                RaiseNotifyPropertyChanging(propertyName);
                field = value;
                RaiseNotifyPropertyChanged(propertyName);
            }
        }
        #endregion               

        #region ICustomTypeDescriptor
        /// <summary>
        /// Only the property-related members of this descriptor implementation do real work. These
        /// members all return null.
        /// </summary>
        AttributeCollection ICustomTypeDescriptor.GetAttributes()
        {
            return null;
        }

        string ICustomTypeDescriptor.GetClassName()
        {
            return null;
        }

        string ICustomTypeDescriptor.GetComponentName()
        {
            return null;
        }

        TypeConverter ICustomTypeDescriptor.GetConverter()
        {
            return null;
        }

        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent()
        {
            return null;
        }

        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty()
        {
            return null;
        }

        object ICustomTypeDescriptor.GetEditor(Type editorBaseType)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes)
        {
            return null;
        }

        EventDescriptorCollection ICustomTypeDescriptor.GetEvents()
        {
            return null;
        }

        /// <summary>
        /// The attribute filter is ignored, so the same cached collection is returned whatever
        /// attributes are passed.
        /// </summary>
        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            return ((ICustomTypeDescriptor)this).GetProperties();
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties()
        {
            return GetCacheProperties();
        }

        /// <summary>
        /// Returns the descriptors from CacheManager when they exist. Otherwise it builds them once
        /// with GetPropertiesCore and stores them under the runtime type and key. Every later
        /// instance that produces the same key then shares the same collection.
        /// </summary>
        protected virtual PropertyDescriptorCollection GetCacheProperties()
        {
            var cachekey = GetEntityPropertyDescriptorCacheKey();

            if (CacheManager.ContainsKey(GetType(), cachekey))
                return CacheManager.Get<PropertyDescriptorCollection>(GetType(), cachekey);

            var properties = GetPropertiesCore();
            CacheManager.Add(GetType(), cachekey, properties);
            return properties;
        }

        private string GetEntityPropertyDescriptorCacheKey()
        {
            // Entities that are not IAutoBindableEntity use one fixed key per type. Extension
            // descriptors built for the first instance are therefore reused by every later
            // instance of that type.
            var cachekey = "GetProperties";

            if (this is IAutoBindableEntity)
            {
                var extendedEntity = (IEntityExtensions)this;
                var extensionDefinitionKey = string.Empty;
                // Extension names are joined with "|". For columns A and B, the joined string is
                // "|A|B" and the key becomes "GetProperties_<TypeName>_<hash of "|A|B">". Null
                // definitions give the hash of an empty string. Only names enter the key; column
                // types do not.
                foreach (var definitionItem in extendedEntity.Definitions ?? new List<FieldColumnInfo>())
                {
                    extensionDefinitionKey += $"|{definitionItem.Name}";
                }

                cachekey = $"GetProperties_{GetType().Name}_{extensionDefinitionKey.GetHashCode()}";
            }

            return cachekey;
        }

        /// <summary>
        /// Restituisce la collection dei PropertiesDescriptors di questa istanza, comprese le eventuali estensioni
        /// </summary>
        /// <returns></returns>
        protected virtual PropertyDescriptorCollection GetPropertiesCore()
        {
            // Holds the ColumnAttribute name of the property currently being processed. A null
            // name falls back to the property name.
            string extensionFieldName = null;
            var descriptors = new List<FieldPropertyDescriptor>();
            try
            {
                
                // Non-public properties are included here, unlike the other reflection in this
                // class, which reads public properties only. Each property yields exactly one
                // descriptor.
                foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
                {
                    // A property with a ColumnAttribute gets a descriptor mapped to that column
                    // name, which is what GetPropertyDescriptorByDataField resolves against.
                    // Properties without the attribute get a descriptor carrying only their
                    // property name.
                    var datamembers = property.GetCustomAttributes(typeof(ColumnAttribute), true);
                    if (datamembers != null && datamembers.Length > 0)
                    {
                        extensionFieldName = ((ColumnAttribute)datamembers[0]).Name;
                        descriptors.Add(new FieldPropertyDescriptor(property.Name, extensionFieldName ?? property.Name, property));
                    }
                    else
                    {
                        descriptors.Add(new FieldPropertyDescriptor(property.Name, property));
                    }
                }

                // This cast always succeeds because the class implements IEntityExtensions.
                // Extension descriptors are appended after the reflected ones, one for each
                // definition, using its name and column type.
                var extendedEntity = (IEntityExtensions)this;

                if (extendedEntity != null && extendedEntity.IsExtended)
                {
                    foreach (var item in extendedEntity.Definitions)
                    {
                        descriptors.Add(new ExtensionPropertyDescriptor(item.Name, item.ColumnType));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any reflection or descriptor error is rethrown with the type name in the
                // message, and the original exception is kept as the inner exception.
                throw new Exception(String.Format("Errore di creazione della PropertyDescriptorCollection per il tipo {0}", GetType().Name), ex);
            }
            PropertyDescriptor[] list = descriptors.ToArray();
            return new PropertyDescriptorCollection(list);
        }

        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd)
        {
            // Every descriptor, extension ones included, is evaluated against this instance.
            return this;
        }
        #endregion

        void ITemplateEntity.CopyTo(TemplateEntity template, List<string> slaveList)
        {
            CopyToTemplate(template, slaveList);
        }

        private void CopyToTemplate(TemplateEntity template, List<string> slaveList)
        {
            // The template stores this entity in serialized form. slaveList is handed straight to
            // the serializer.
            template.Data = SerializeHelper.SerializeTemplate(this, slaveList);
        }

        void ITemplateEntity.CopyFrom(TemplateEntity template)
        {
            // The template data is deserialized into a separate instance of the runtime type. Its
            // values are then copied onto this instance, and it also supplies the dynamic dates,
            // nested entities and lists used below.
            AbstractBindableEntity templateEntity = SerializeHelper.DeserializeTemplate(GetType(), template.Data) as AbstractBindableEntity;

            EntityMapper.Copy(templateEntity, this);

            // Runs after the copy, so NoTemplate properties are reset even if the template
            // contained values for them.
            this.NoTemplateManagement();

            this.mFromTemplate = true;

            // These four fields are reset whenever the entity has them: three to false and
            // IdMemoNote to 0. A template therefore never carries its stored values for them onto
            // the target.
            if (this.Fields.ExistField("Predefinito"))
                this.Fields["Predefinito"] = false;

            if (this.Fields.ExistField("NoCanc"))
                this.Fields["NoCanc"] = false;

            if (this.Fields.ExistField("WarningOff"))
                this.Fields["WarningOff"] = false;

            if (this.Fields.ExistField("IdMemoNote"))
                this.Fields["IdMemoNote"] = 0;

            // Each entry names a property and a DynamicDateValues value. None means "use the
            // property's own DynamicDateAttribute default, or the type default". Any other value
            // is resolved against the current user context. Names this type lacks are skipped, and
            // the list itself is then copied onto this entity.
            List<DynamicDateValue> templateDynamicValues = ((ITemplateEntity)templateEntity).TemplateDynamicValues;
            if (templateDynamicValues != null)
            {
                PropertyInfo prop = null;
                IFieldAccessor accessor = this;
                foreach (var item in templateDynamicValues)
                {
                    prop = ReflectionHelper.GetProperty(this.GetType(), item.Property, -1);
                    if (prop != null)
                    {
                        if (item.Value == DynamicDateValues.None)
                        {
                            accessor.Properties[item.Property] = InitFromDynamicDateAttribute(prop);
                        }
                        else
                        {
                            accessor.Properties[item.Property] = UserContextCore.Current.ResolveDynamicDate(item.Value);
                        }
                    }
                }

                ((ITemplateEntity)this).TemplateDynamicValues = ((ITemplateEntity)templateEntity).TemplateDynamicValues;
            }

            // Properties typed as bindable entities receive the instances from the deserialized
            // template. Updatable ones are marked EntityState.Added.
            var entityList = ReflectionHelper.GetProperties(this.GetType()).Where(a => typeof(AbstractBindableEntity).IsAssignableFrom(a.PropertyType));
            foreach (PropertyInfo propInfo in entityList)
            {
                var obj = propInfo.GetValue(templateEntity);
                if (obj != null)
                {
                    propInfo.SetValue(this, obj);
                    AbstractUpdatableEntity updEntity = obj as AbstractUpdatableEntity;
                    if (updEntity != null)
                        updEntity.State = EntityState.Added;
                }
            }

            // Only writable list properties whose template value is an IList are passed on. By
            // default CopySlaveProperty assigns the template's list as it is.
            var entityListProperty = ReflectionHelper.GetProperties(this.GetType()).Where(a => typeof(IList).IsAssignableFrom(a.PropertyType));
            //Se il template era AbstractSlaveEntityList<T> allora contiene già i dati
            //la funzione sotto inizializza il seribilizzatore che in deserialize copiera i dati dentro AbstractSlaveEntityList
            foreach (PropertyInfo propInfo in entityListProperty)
            {
                if (propInfo.CanWrite)
                {
                    IList newList = propInfo.GetValue(templateEntity) as IList;
                    if (newList != null)
                    {
                        CopySlaveProperty(propInfo, newList);
                    }
                }
            }

            //Copia i valori specifici di AbstractBindableEntity
            CopyFromTemplate(templateEntity);
        }

        /// <summary>
        /// Override point for slave lists. The base version assigns the list reference directly.
        /// </summary>
        protected virtual void CopySlaveProperty(PropertyInfo propInfo, IList newList)
        {
            propInfo.SetValue(this,newList);
        }

        /// <summary>
        /// Returns the resolved DynamicDateAttribute default when the property has one. Otherwise
        /// it returns the DBHelper default for the property type.
        /// </summary>
        private static object InitFromDynamicDateAttribute(PropertyInfo propertyInfo)
        {
            if (propertyInfo != null)
            {
                var attr = ReflectionHelper.GetAttribute<DynamicDateAttribute>(propertyInfo);
                if (attr != null)
                {
                    return UserContextCore.Current.ResolveDynamicDate(attr.DefaultValue);
                }
            }

            return DBHelper.GetDefaultValue(propertyInfo.PropertyType);
        }

        /// <summary>
        /// Called last by CopyFrom, after all the generic copying, with the deserialized template
        /// instance. Subclasses copy their own extra state here.
        /// </summary>
        protected virtual void CopyFromTemplate(AbstractBindableEntity source)
        { }

        #region Internal Code
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void NoTemplateManagement()
        {
            // Resets every public writable property that declares NoTemplateAttribute directly
            // (inherited attributes are not checked). An attribute Value, when set, is assigned as
            // it is. Otherwise reference and interface types become null, and value types get
            // DBHelper.GetDefaultValue, for example that method's result for typeof(int).
            var properties = this.GetType().GetProperties();
            for (short i = 0; i < properties.Length; i++)
            {
                if (properties[i].CanWrite)
                {
                    object[] attrs = properties[i].GetCustomAttributes(typeof(NoTemplateAttribute), false);
                    if (attrs.Length > 0)
                    {
                        NoTemplateAttribute attr = attrs[0] as NoTemplateAttribute;

                        if (attr.Value != null)
                        {
                            properties[i].SetValue(this, attr.Value, null);
                        }
                        else if (properties[i].PropertyType.IsClass || properties[i].PropertyType.IsInterface)
                        {
                            properties[i].SetValue(this, null, null);
                        }
                        else
                        {
                            properties[i].SetValue(this, DBHelper.GetDefaultValue(properties[i].PropertyType), null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marked DataMember, so the list travels inside the serialized template data. CopyFrom
        /// reads it from the deserialized template.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DataMember]
        List<DynamicDateValue> ITemplateEntity.TemplateDynamicValues
        {
            get;
            set;
        }
        #endregion

        #region EntityExtensions
        /// <summary>
        /// Null when the entity is not extended. Extension&lt;T&gt; and SetExtension both read
        /// mExtStorage, so they need an extended entity.
        /// </summary>
        public ExtensionsStorage Extensions
        {
            get
            {
                return mExtStorage;
            }
        }

        /// <summary>
        /// The cast follows the same exact-type rule as Field&lt;T&gt;.
        /// </summary>
        public T Extension<T>(string name)
        {
            return (T)mExtStorage[name];
        }

        /// <summary>
        /// Names that are not defined in the storage are ignored, so this cannot add new extension
        /// columns.
        /// </summary>
        public void SetExtension(string name, object value)
        {
            if (mExtStorage.Contains(name))
                mExtStorage[name] = value;
        }
        #endregion

        #region IEntityExtensions
        ExtensionsStorage IEntityExtensions.Extensions
        {
            get
            {
                return mExtStorage;
            }
        }

        /// <summary>
        /// Acts only when the definitions are non-empty and no storage exists yet, so repeated
        /// calls do nothing. Existing storage is changed through Extensions.Update, as
        /// UpdateExtensionDefinition does. The list is copied with ToList, and the storage's
        /// delegates route extension value changes to this entity's notification methods.
        /// </summary>
        void IEntityExtensions.Create(List<FieldColumnInfo> definitions)
        {
            if (definitions != null && definitions.Count > 0 && this.mExtStorage == null)
            {
                mExtStorage = new ExtensionsStorage(definitions.ToList());
                mExtStorage.RaisePropertyChangedDelegate = RaiseNotifyPropertyChanged;
                mExtStorage.RaisePropertyChangingDelegate = RaiseNotifyPropertyChanging;
            }
        }

        bool IEntityExtensions.IsExtended
        {
            get
            {
                return mExtStorage != null;
            }
        }

        /// <summary>
        /// Null when the entity is not extended. GetEntityPropertyDescriptorCacheKey replaces that
        /// null with an empty list.
        /// </summary>
        IList<FieldColumnInfo> IEntityExtensions.Definitions
        {
            get
            {
                if (mExtStorage != null)
                    return mExtStorage.Definitions;
                else
                    return null;
            }
        }


        #endregion

        #region IWidgetUsableEntity
        /// <summary>
        /// Not a DataMember. OnDeserializedCore replaces it with an empty dictionary after every
        /// deserialization, Clone included.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        ConcurrentDictionary<string, AbstractBindableEntity> IWidgetUsableEntity.WidgetCacheList { get; set; }
        #endregion

        #region IEntityVBScript
        /// <summary>
        /// Excluded from both JSON serializers and marked NoTemplate, so NoTemplateManagement
        /// resets it after a template copy.
        /// </summary>
        [NoTemplate]
        [JsonIgnore()]
        [EstroJsonIgnore]
        public IEntityVBScriptWrapper VBScriptWrapper
        {
            get;
            set;
        }
      
        /// <summary>
        /// Checks every public property of this entity. Overrides can add further checks or call
        /// VerifyRequiredOnProperty for other instances.
        /// </summary>
        protected virtual void VerifyRequired(MessageList messageList)
        {
            foreach (var pi in GetType().GetProperties())
            {
                VerifyRequiredOnProperty(messageList, pi, this);
            }
        }

        /// <summary>
        /// A property with RequiredAttribute whose value DBHelper considers a default gets one
        /// message, with the attribute Title as display name when it is set. If a message for the
        /// same property name already exists (compared case-insensitively), nothing is added, so
        /// repeated checks never duplicate it.
        /// </summary>
        protected void VerifyRequiredOnProperty(MessageList messageList, PropertyInfo pi, object instance)
        {
            object[] requiredattrs = pi.GetCustomAttributes(typeof(RequiredAttribute), true);
            if (requiredattrs != null && requiredattrs.Length > 0)
            {
                var requiredattr = requiredattrs[0] as RequiredAttribute;
                if (DBHelper.IsDefaultValues(pi.GetValue(instance, null)))
                {
                    if (messageList.FirstOrDefault(a => a.Property.ToLower() == pi.Name.ToLower()) == null)
                    {
                        var title = pi.Name;
                        if(!String.IsNullOrEmpty(requiredattr.Title))
                            title = requiredattr.Title;

                        messageList.Add(new MessageItem("{0} è un valore richiesto", -1, pi.Name, title));
                    }
                }
            }
        }

        /// <summary>
        /// Applies the e-mail check to every public property of this entity.
        /// </summary>
        protected virtual void VerifyEMailFormat(MessageList messageList)
        {
            foreach (var pi in GetType().GetProperties())
            {
                VerifyEMailFormatOnProperty(messageList, pi, this);
            }
        }

        protected void VerifyEMailFormatOnProperty(MessageList messageList, PropertyInfo pi, object instance)
        {
            object[] attrs = pi.GetCustomAttributes(typeof(EMailFormatAttribute), true);
            if (attrs.Length > 0)
            {
                object value = pi.GetValue(instance, null);
                if (value != null)
                {
                    foreach (var item in value.ToString().Split(';'))
                    {
                        if (!EntityHelper.CheckEMail(item.Trim()))
                        {
                            messageList.Add(new MessageItem(
                                "Nel campo {0} il valore '{1}' non è un indirizzo di posta corretto (se più indirizzi separare da ;)", 
                                -1, 
                                pi.Name, 
                                pi.Name, 
                                item));
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Each key in the result bag is matched first against property names and then against data
        /// field names; keys matching neither are ignored. Paged data that keeps its control state
        /// is refreshed in place. Any other value replaces the old one, and the old value is
        /// disposed afterwards if it is IDisposable.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void PropagateResultEntity(ResultEntity resultEntity)
        {
            if (resultEntity == null) return;
            DataBag bag = resultEntity.Data;
            IFieldAccessor accessor = this;
            foreach (var k in bag.Keys)
            {
                var value = bag[k];
                IDisposable disp = null;
                if (accessor.ExistProperty(k))
                {
                    // The old value is captured before the assignment below, so the object that
                    // gets disposed is the replaced one.
                    disp = accessor.Properties[k] as IDisposable;
                    IPagedData pagedproperty = accessor.Properties[k] as IPagedData;
                    if (pagedproperty != null)
                    {
                        IPagedData pagedata = value as IPagedData;
                        // In the property branch, KeepControlState is read from the incoming
                        // value.
                        if (pagedata != null && pagedata.KeepControlState)
                        {
                            UpdatePagedData(pagedproperty, pagedata);
                            continue;
                        }
                    }

                    IPagedData1N pagedEntity1N = accessor.Properties[k] as IPagedData1N;
                    if (pagedEntity1N != null)
                    {
                        IPagedData1N newPagedData1N = value as IPagedData1N;
                        if (newPagedData1N != null && newPagedData1N.KeepControlState)
                        {
                            UpdatePagedData1N(pagedEntity1N, newPagedData1N);
                            continue;
                        }
                    }

                    accessor.Properties[k] = value;
                    if (disp != null)
                        disp.Dispose();
                }
                else if (accessor.ExistField(k))
                {
                    // In the field branch, KeepControlState is read from the existing value rather
                    // than the incoming one.
                    disp = accessor.Fields[k] as IDisposable;

                    IPagedData pagedData = accessor.Fields[k] as IPagedData;
                    if (pagedData != null && pagedData.KeepControlState)
                    {
                        UpdatePagedData(pagedData, value as IPagedData);
                        continue;
                    }

                    IPagedData1N pagedData1N = accessor.Fields[k] as IPagedData1N;
                    if (pagedData1N != null && pagedData1N.KeepControlState)
                    {
                        UpdatePagedData1N(pagedData1N, value as IPagedData1N);
                        continue;
                    }

                    accessor.Fields[k] = value;
                    if (disp != null)
                        disp.Dispose();
                }
            }
        }

        /// <summary>
        /// Merges two pager states. Data, DataTable, Totals and the bounds come from the new
        /// result, while Page, Pages, Records and SelectedRecords stay from the old one. So a pager
        /// on page 3 of 10 stays on page 3 of 10 while showing the new rows. The new data must
        /// implement IPagedDataTotal.
        /// </summary>
        private void UpdatePagedData(IPagedData oldPagedData, IPagedData newPagedData)
        {
            oldPagedData.KeepControlState = newPagedData.KeepControlState;
            oldPagedData.SetPagerResult(new PagerResult()
            {
                Data = newPagedData.Data,
                DataTable = newPagedData.DataTable,
                Page = oldPagedData.Page,
                Pages = oldPagedData.Pages,
                Records = oldPagedData.Records,
                SelectedRecords = oldPagedData.SelectedRecords,
                Totals = ((IPagedDataTotal)newPagedData).Totals,
                LowerBound = newPagedData.LowerBound,
                UpperBound = newPagedData.UpperBound
            });

        }

        /// <summary>
        /// The master result is built like UpdatePagedData, and the new slave cache follows it in
        /// the array passed to Refresh, with the master first.
        /// </summary>
        private void UpdatePagedData1N(IPagedData1N oldPagedData1N, IPagedData1N newPagedData1N)
        {
            oldPagedData1N.KeepControlState = newPagedData1N.KeepControlState;
            oldPagedData1N.Master.KeepControlState = newPagedData1N.KeepControlState;
            oldPagedData1N.Slave.KeepControlState = newPagedData1N.KeepControlState;

            var pagerResults = new List<PagerResult>();
            pagerResults.Add(new PagerResult()
            {
                Data = newPagedData1N.Master.Data,
                DataTable = newPagedData1N.Master.DataTable,
                Page = oldPagedData1N.Master.Page,
                Pages = oldPagedData1N.Master.Pages,
                Records = oldPagedData1N.Master.Records,
                SelectedRecords = oldPagedData1N.Master.SelectedRecords,
                Totals = ((IPagedDataTotal)newPagedData1N.Master).Totals,
                LowerBound = newPagedData1N.Master.LowerBound,
                UpperBound = newPagedData1N.Master.UpperBound
            });

            pagerResults.AddRange(newPagedData1N.SlaveCache);

            oldPagedData1N.Refresh(pagerResults.ToArray());

            // Only the outer flag is cleared after the refresh. Master and Slave keep the value
            // copied above.
            oldPagedData1N.KeepControlState = false;
        }

        #endregion

        #region ICloneable
        /// <summary>
        /// Copies through a data-contract round trip, so only DataMember state is copied and the
        /// serialization hooks below run on both sides. Lazily built members such as Fields are
        /// recreated on demand.
        /// </summary>
        public virtual object Clone()
        {
            var item = SerializeHelper.DataContractSerialize(this, false);
            return SerializeHelper.DataContractDeserialize(item);
        }
        #endregion

        #region ISerialized - Collection Models
        /// <summary>
        /// The data-contract serializer calls this before it writes any members, so
        /// mCollectionExtendStream is filled in time to be written itself.
        /// </summary>
        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            OnSerializingCore();
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            OnDeserializedCore();
        }

        /// <summary>
        /// The stash is cleared first, so no entries from an earlier serialization remain. Each
        /// class-typed DataMember property that implements ICollectionDataContactSerializazion
        /// writes its own parameters under the property name.
        /// </summary>
        private void OnSerializingCore()
        {
            mCollectionExtendStream.Clear();

            foreach (var item in ReflectionHelper.GetPropertiesByAttribute<DataMemberAttribute>(GetType()).Where(a => a.PropertyType.IsClass && typeof(ICollectionDataContactSerializazion).IsAssignableFrom(a.PropertyType)))
            {
                ICollectionDataContactSerializazion p = item.GetValue(this, null) as ICollectionDataContactSerializazion;
                if (p != null)
                {
                    Dictionary<string, string> Params = new Dictionary<string, string>();
                    p.OnSerialing(Params);
                    mCollectionExtendStream.Add(item.Name, Params);
                }
            }

            // Each SafeDataMember property is serialized separately into a "content" string, along
            // with any collection parameters. Dictionary.Add throws on a name already added by the
            // loop above, so a property must not qualify for both loops.
            foreach (var item in ReflectionHelper.GetPropertiesByAttribute<SafeDataMember>(GetType()))
            {
                object data = item.GetValue(this, null);
                Dictionary<string, string> Params = new Dictionary<string, string>();
                Params.Add("content", SerializeHelper.DataContractSerialize(data, true));
                ICollectionDataContactSerializazion p = data as ICollectionDataContactSerializazion;
                if (p != null)
                {                    
                    p.OnSerialing(Params);
                }
                mCollectionExtendStream.Add(item.Name, Params);
            }

        }

        /// <summary>
        /// The deserializer creates the object without running constructors or field initializers.
        /// So dynamic dates and extension creation do not happen here, and the state is rebuilt
        /// from the stash instead.
        /// </summary>
        private void OnDeserializedCore()
        {
            // The stash is null when the serialized data lacked it, because its initializer does
            // not run during deserialization.
            if (mCollectionExtendStream != null)
            {
                foreach (var item in ReflectionHelper.GetPropertiesByAttribute<DataMemberAttribute>(GetType()).Where(a => a.PropertyType.IsClass && typeof(ICollectionDataContactSerializazion).IsAssignableFrom(a.PropertyType)))
                {
                    ICollectionDataContactSerializazion p = item.GetValue(this, null) as ICollectionDataContactSerializazion;
                    if (p != null)
                    {
                        if (mCollectionExtendStream.ContainsKey(item.Name))
                        {
                            p.OnDeserialized(mCollectionExtendStream[item.Name]);
                        }

                        // Tracking is switched on after the collection has been restored, for
                        // every such collection whether or not it had a stashed entry.
                        p.EnableTrackingChanges = true;
                    }
                }
            }

            // Master and slave collections of 1-N lists get tracking enabled even when there is no
            // stash.
            foreach (var item in ReflectionHelper.GetPropertiesByAttribute<DataMemberAttribute>(GetType()).Where(a => a.PropertyType.IsClass && typeof(IObservableList1N).IsAssignableFrom(a.PropertyType)))
            {
                IObservableList1N p = item.GetValue(this, null) as IObservableList1N;
                if (p != null)
                {
                    ICollectionDataContactSerializazion master = p.Master as ICollectionDataContactSerializazion;
                    if (master != null)
                    {
                        master.EnableTrackingChanges = true;
                    }

                    ICollectionDataContactSerializazion slave = p.Slave as ICollectionDataContactSerializazion;
                    if (slave != null)
                    {
                        slave.EnableTrackingChanges = true;
                    }
                }
            }

            if (mCollectionExtendStream != null)
            {
                foreach (var item in ReflectionHelper.GetPropertiesByAttribute<SafeDataMember>(GetType()))
                {
                    if (mCollectionExtendStream.ContainsKey(item.Name))
                    {
                        // The value stored under "content" is deserialized, assigned through the
                        // property, and then given its stashed parameters.
                        object data = SerializeHelper.DataContractDeserialize(mCollectionExtendStream[item.Name]["content"]);
                        item.SetValue(this, data);
                        ICollectionDataContactSerializazion p = data as ICollectionDataContactSerializazion;
                        if (p != null)
                        {                            
                            p.OnDeserialized(mCollectionExtendStream[item.Name]);
                        }
                    }
                }
                // The stash is emptied once it has been consumed, so the restored entity does not
                // keep it.
                mCollectionExtendStream.Clear();
            }

            if (mExtStorage != null)
            {
                // Reconnects the extension storage to this restored instance, in the same way
                // Create does for new storage.
                mExtStorage.RaisePropertyChangingDelegate = RaiseNotifyPropertyChanging;
                mExtStorage.RaisePropertyChangedDelegate = RaiseNotifyPropertyChanged;
            }

            ((IWidgetUsableEntity)this).WidgetCacheList = new ConcurrentDictionary<string, AbstractBindableEntity>();
        }

        /// <summary>
        /// Serialized with the entity but kept out of JSON and marked NoTemplate. It is keyed by
        /// property name, and each entry maps parameter names to string values.
        /// </summary>
        [DataMember]
        [Newtonsoft.Json.JsonIgnore]
        [NoTemplate]
        private Dictionary<string,Dictionary<string,string>> mCollectionExtendStream=new Dictionary<string,Dictionary<string,string>>();
               
        #endregion
       
        #region ISerializeTemplate
        List<string> ISerializeTemplate.GetSerializableProperties()
        {
            return OnGetSerializableProperties();
        }

        /// <summary>
        /// The default returns a new empty list on every call. Subclasses override it to supply
        /// their own property names.
        /// </summary>
        protected virtual List<string> OnGetSerializableProperties()
        {
            return new List<string>();
        }
        #endregion

        #region IEntityVBScript
        List<AccountMethodInfo> IEntityVBScript.GetAccountMethod()
        {
            return GetVBScriptAccountMethods();
        }

        /// <summary>
        /// The default returns a new empty list. Subclasses override it to supply their own
        /// methods.
        /// </summary>
        protected virtual List<AccountMethodInfo> GetVBScriptAccountMethods()
        {
            return new List<AccountMethodInfo>();
        }          
        #endregion

        #region IPropDescriptorEntity
        /// <summary>
        /// Uses this entity's key to remove cached descriptors for its own type, for nested entity
        /// property types, and for the row types of generic list properties. For example, a
        /// List&lt;Row&gt; property removes Row's entry. GetPropertiesCore is called directly so
        /// the cache is not refilled while the entries are being listed.
        /// </summary>
        void IPropDescriptorEntity.ClearEntityCache()
        {
            var cachekey = GetEntityPropertyDescriptorCacheKey();

            foreach (var propDescriptor in GetPropertiesCore().OfType<PropertyDescriptor>())
            {
                if (typeof(IList).IsAssignableFrom(propDescriptor.PropertyType)
                    && propDescriptor.PropertyType.IsGenericType)
                {
                    CacheManager.Remove(propDescriptor.PropertyType.GetRowType(), cachekey);
                }

                if (typeof(AbstractBindableEntity).IsAssignableFrom(propDescriptor.PropertyType))
                {
                    CacheManager.Remove(propDescriptor.PropertyType, cachekey);
                }
            }

            CacheManager.Remove(GetType(), cachekey);
        }

        /// <summary>
        /// Null or empty entity definitions leave the existing extensions untouched. Otherwise the
        /// storage is updated, or created when missing. slaveDefinitions must not be null. Cached
        /// descriptors are left alone here; ClearEntityCache removes them.
        /// </summary>
        void IPropDescriptorEntity.UpdateExtensionDefinition(List<FieldColumnInfo> entityDefinitions, Dictionary<string, List<FieldColumnInfo>> slaveDefinitions)
        {
            if (this != null)
            {
                var extendedEntity = this as IEntityExtensions;
                if (extendedEntity != null)
                {
                    if (entityDefinitions?.Count > 0)
                    {
                        if (extendedEntity.IsExtended)
                            extendedEntity.Extensions.Update(entityDefinitions);
                        else
                            extendedEntity.Create(entityDefinitions);
                    }

                    foreach (var slave in slaveDefinitions)
                    {
                        // Slave keys name properties of this type, and unknown names are skipped.
                        // A nested entity gets the same update-or-create treatment. A list
                        // implementing IListExtensions gets its definitions replaced, and any
                        // other value is ignored.
                        var propInfo = ReflectionHelper.GetProperty(GetType(), slave.Key, -1);

                        if (propInfo != null)
                        {
                            var slaveEntity = propInfo.GetValue(this, null);
                            if (slaveEntity is IEntityExtensions extendedSlave)
                            {
                                if (extendedSlave.IsExtended)
                                    extendedSlave.Extensions.Update(slave.Value);
                                else
                                    extendedSlave.Create(slave.Value);
                            }
                            else
                            {
                                var extendedList = slaveEntity as IListExtensions;
                                extendedList?.UpdateDefinitions(slave.Value);
                            }
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// When the property exists, only a writable enum property is set, converting the int with
        /// Enum.ToObject; for example, 2 becomes the member whose underlying value is 2. Other
        /// property types are ignored. When no property has that name, a field with that name
        /// receives the raw int.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetEnum(string property, int value)
        {
            var info = ReflectionHelper.GetProperty(GetType(), property, -1);
            if (info != null)
            {
                if (info.PropertyType.IsEnum && info.CanWrite)
                {
                    info.SetValue(this, Enum.ToObject(info.PropertyType, value));
                }
            }
            else
            {
                if (Fields.ExistField(property))
                {
                    Fields[property] = value;
                }
            }
        }

        /// <summary>
        /// For an enum property, the int is converted to that enum and compared with CompareTo. A
        /// non-enum property yields false. For a field, only stored short or int values are
        /// compared, so a short 3 matches 3 while a long 3 returns false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool IsEnumEqual(string property, int value)
        {
            var info = ReflectionHelper.GetProperty(GetType(), property, -1);
            if (info != null)
            {
                if (info.PropertyType.IsEnum && info.CanRead)
                {
                    return ((Enum)Enum.ToObject(info.PropertyType, value)).CompareTo(info.GetValue(this, null)) == 0;
                }
            }
            else
            {
                if (Fields.ExistField(property))
                {
                    var v = Fields[property];
                    if (v != null)
                    {
                        var t = v.GetType();
                        if (t == typeof(short) || t == typeof(int))
                        {
                            return Convert.ToInt32(v) == value;
                        }
                    }
                }
            }

            // Reached when nothing matched the name or the value type, including a null field
            // value.
            return false;
        }     
    }
}
