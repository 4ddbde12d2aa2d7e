/*
 * Resolves a feed's entity type. CreateEntity checks the cache first; on a miss it reads the
 * feed's database source through RestServiceProxy and asks the database layer for the columns the
 * SQL returns. BuildType then emits the class under one lock, using DefineProperty for each
 * column. All emitted types live in a single in-memory dynamic assembly for the life of the
 * AppDomain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Data;
using System.Linq;
using System.Reflection;
using System.Reflection.Emit;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Builds at run time the entity type of an OData feed: a BaseDynamicEntity with one property per
    /// column of the feed's SQL. The key is the CSV list of PrimaryKeyColumn (the first column when
    /// empty). A type is kept per tenant, database source and feed until the feed's LastUpdate changes.
    /// </summary>
    public static class EFFactory
    {
        /// <summary>
        /// Keys ignore case, so tenant 3 with source "Main" and feed "Orders" shares the entry
        /// "3#Main#Orders" with tenant 3, "MAIN", "orders". The value pairs the type with the
        /// LastUpdate it was built for.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Tuple<DateTime, Type>> mTypes = new ConcurrentDictionary<string, Tuple<DateTime, Type>>(StringComparer.OrdinalIgnoreCase);
        private static readonly object mLock = new object();
        private static ModuleBuilder mModuleBuilder;
        private static int mCounter;

        public static Type CreateEntity(int idTenant, string dbSource, string feedName, string sql, string primaryKeyColumn, DateTime lastUpdate)
        {
            string key = String.Format("{0}#{1}#{2}", idTenant, dbSource, feedName);

            Tuple<DateTime, Type> cached;
            // Only an exact LastUpdate match reuses the type; any other value, earlier or later,
            // rebuilds it.
            if (mTypes.TryGetValue(key, out cached) && cached.Item1 == lastUpdate)
            {
                return cached.Item2;
            }

            DatabaseInfo info = new RestServiceProxy().GetDBSource(dbSource, idTenant);
            List<DataColumn> columns = DataDBFactory.DBCreate(info).GetSchemaColumnsFromSql(sql);

            Type type = BuildType(feedName, columns, primaryKeyColumn);
            // Only BuildType is serialized; the lookup and the store are not, and the later of two
            // stores for the same key is the one kept.
            mTypes[key] = Tuple.Create(lastUpdate, type);
            return type;
        }

        private static Type BuildType(string feedName, List<DataColumn> columns, string primaryKeyColumn)
        {
            // For example, "Id; Anno ," yields Id and Anno. A null or blank value yields no keys,
            // and the first column becomes the key; with no columns at all, the type gets no key.
            List<string> keys = (primaryKeyColumn ?? String.Empty).Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries).Select(a => a.Trim()).ToList();
            if (keys.Count == 0 && columns.Count > 0)
            {
                keys.Add(columns[0].ColumnName);
            }

            lock (mLock)
            {
                if (mModuleBuilder == null)
                {
                    AssemblyBuilder assemblyBuilder = AppDomain.CurrentDomain.DefineDynamicAssembly(new AssemblyName("EFFactoryEntities"), AssemblyBuilderAccess.Run);
                    mModuleBuilder = assemblyBuilder.DefineDynamicModule("EFFactoryEntities");
                }

                // the type name is the feed name: OData and EF show it; the counter keeps rebuilt types apart
                string typeName = String.Format("Pellarex.EstroAF.Core.Feeds{0}.{1}", ++mCounter, feedName);
                // Every build gets a fresh namespace, such as Feeds1.Orders and then Feeds2.Orders
                // after a LastUpdate change, because a module cannot define the same type name
                // twice.
                TypeBuilder typeBuilder = mModuleBuilder.DefineType(typeName, TypeAttributes.Public | TypeAttributes.Class, typeof(BaseDynamicEntity));
                // GetMethod with only a name finds public methods and fails on overloads.
                // OnPropertyChanged must therefore be a single public method that takes the
                // property name as one string, which is what the setter's IL passes.
                MethodInfo onPropertyChanged = typeof(BaseDynamicEntity).GetMethod(nameof(BaseDynamicEntity.OnPropertyChanged));

                foreach (DataColumn column in columns)
                {
                    // The position in the key list becomes the Column order. A listed name with no
                    // matching column is skipped, so keys "X,Id" over a query without X give Id
                    // order 1.
                    int keyOrder = keys.FindIndex(a => String.Equals(a, column.ColumnName, StringComparison.OrdinalIgnoreCase));
                    Type propertyType = column.DataType;
                    // Non-key value types become nullable, so decimal turns into decimal? and can
                    // hold null. Key columns and reference types such as string keep their type.
                    if (propertyType.IsValueType && keyOrder < 0)
                    {
                        propertyType = typeof(Nullable<>).MakeGenericType(propertyType);
                    }
                    DefineProperty(typeBuilder, column.ColumnName, propertyType, keyOrder, onPropertyChanged);
                }
                return typeBuilder.CreateType();
            }
        }

        private static void DefineProperty(TypeBuilder typeBuilder, string name, Type type, int keyOrder, MethodInfo onPropertyChanged)
        {
            FieldBuilder field = typeBuilder.DefineField("m" + name, type, FieldAttributes.Private);
            PropertyBuilder property = typeBuilder.DefineProperty(name, System.Reflection.PropertyAttributes.None, type, null);
            const MethodAttributes accessorAttributes = MethodAttributes.Public | MethodAttributes.SpecialName | MethodAttributes.HideBySig;

            MethodBuilder getter = typeBuilder.DefineMethod("get_" + name, accessorAttributes, type, Type.EmptyTypes);
            ILGenerator il = getter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldfld, field);
            il.Emit(OpCodes.Ret);
            property.SetGetMethod(getter);

            // The setter is the IL form of mName = value; OnPropertyChanged("Name"). It raises the
            // notification on every set, even when the value does not change.
            MethodBuilder setter = typeBuilder.DefineMethod("set_" + name, accessorAttributes, null, new[] { type });
            il = setter.GetILGenerator();
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldarg_1);
            il.Emit(OpCodes.Stfld, field);
            il.Emit(OpCodes.Ldarg_0);
            il.Emit(OpCodes.Ldstr, name);
            il.Emit(OpCodes.Callvirt, onPropertyChanged);
            il.Emit(OpCodes.Ret);
            property.SetSetMethod(setter);

            if (keyOrder >= 0)
            {
                // Key columns get [Key] and [Column(Order = n)], which orders the parts of a key
                // made of several columns.
                property.SetCustomAttribute(new CustomAttributeBuilder(typeof(KeyAttribute).GetConstructor(Type.EmptyTypes), new object[0]));
                property.SetCustomAttribute(new CustomAttributeBuilder(typeof(System.ComponentModel.DataAnnotations.Schema.ColumnAttribute).GetConstructor(Type.EmptyTypes), new object[0],
                    new[] { typeof(System.ComponentModel.DataAnnotations.Schema.ColumnAttribute).GetProperty(nameof(System.ComponentModel.DataAnnotations.Schema.ColumnAttribute.Order)) }, new object[] { keyOrder }));
            }
        }
    }
}
