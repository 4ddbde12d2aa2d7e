using System;
using System.Reflection;
using System.Reflection.Emit;
using System.Data.Common;
using System.Collections.Generic;
using System.Collections;
using System.Linq;

namespace Pellarex.EstroAF.Data
{
    /// <summary>
    /// DataReader Dynamic Mapping Helper
    /// Class that will handle the Dynamic filling of data passed into it from a datareader
    /// </summary>
    /// <typeparam name="T"></typeparam>
    internal class DataReaderMapper<T>
    {
        private static readonly MethodInfo getValueMethod = typeof(DbDataReader).GetMethod("get_Item", new Type[] { typeof(int) });
        private static readonly MethodInfo isDBNullMethod = typeof(DbDataReader).GetMethod("IsDBNull", new Type[] { typeof(int) });
        private DynamicDelegate _handlerDelegate = null;

        /// <summary>
        /// Emits a method that copies the reader's current row into an existing T. The code is tied
        /// to this reader's column order and field types, so a query with a different column layout
        /// needs a new mapper.
        /// </summary>
        public void CreateDynamicMapper(Type destinationType, DbDataReader dataRecord, PropertyMapper propertyMapper)
        {
            //DataReaderMapper -> DbDataReader, This type, want to create an object of T
            DynamicMethod method = new DynamicMethod("DynamicCreate", null, new Type[] { typeof(DbDataReader), typeof(T) }, destinationType, true);
            ILGenerator generator = method.GetILGenerator();

            // The entity passed as second argument is stored in a local so each setter below can
            // load it.
            LocalBuilder result = generator.DeclareLocal(typeof(T));
            //Load the second argument, entity object, onto the stack
            generator.Emit(OpCodes.Ldarg_1);
            generator.Emit(OpCodes.Stloc, result); // Pop the value from the stack and store it in a local variable at index 0. 

            short ordinal;
            PropertyInfo[] props = destinationType.GetProperties(); //T destination

            for (int i = 0; i < dataRecord.FieldCount; i++)
            {
                #region get property index
                if (propertyMapper.Contains(dataRecord.GetName(i)))
                {
                    // The map index points into destinationType.GetProperties(), so the indices
                    // must come from that same array order. Columns missing from the map are
                    // skipped.
                    ordinal = propertyMapper[dataRecord.GetName(i)].Index;
                }
                else
                {
                    ordinal = -1;
                }
                #endregion

                if (ordinal >= 0)
                {
                    PropertyInfo info = props[ordinal];
                    Label endIfLabel = generator.DefineLabel();

                    // Properties without a setter, public or not, are skipped.
                    if ((info != (PropertyInfo)null) && (info.GetSetMethod(true) != (MethodInfo)null))
                    {
                        //IF(IsDBNull(index))
                        generator.Emit(OpCodes.Ldarg_0); //load DataReader
                        generator.Emit(OpCodes.Ldc_I4, i); //load index
                        generator.Emit(OpCodes.Callvirt, isDBNullMethod); //Check IsDbNull
                        // A NULL column leaves the property at whatever value the entity already
                        // has.
                        generator.Emit(OpCodes.Brtrue, endIfLabel); //if is then goto end:

                        //LocalBuilder.Property = (PropertyType)DataReader Value(i)
                        generator.Emit(OpCodes.Ldloc, result); //Load LocalBuilder(T result)
                        generator.Emit(OpCodes.Ldarg_0); //Load DataReader Value
                        generator.Emit(OpCodes.Ldc_I4, i);     //Load index
                        // The value is unboxed to the column's CLR type, not the property's. Each
                        // mapped property must therefore have exactly the column's type: an int
                        // column needs an int property, not long or int?.
                        generator.Emit(OpCodes.Callvirt, getValueMethod); //Call getValueMethod

                        //Cast the object type to the propertytype, so it can be placed into the entity
                        generator.Emit(OpCodes.Unbox_Any, dataRecord.GetFieldType(i));
                        generator.Emit(OpCodes.Callvirt, info.GetSetMethod(true));

                        //End IF
                        generator.MarkLabel(endIfLabel);
                    }
                }
            }

            //When your done, its important to remember to return
            generator.Emit(OpCodes.Ret);

            //turn the generator code into a callable delegate
            _handlerDelegate = (DynamicDelegate)method.CreateDelegate(typeof(DynamicDelegate));
        }

        /// <summary>
        /// CreateDynamicMapper must have run first, and the reader must be positioned on a row.
        /// </summary>
        internal void ExecuteFill(DbDataReader reader, T entity)
        {
            _handlerDelegate(reader, entity);
        }


        /// <summary>
        /// Delegate signature of the method.
        /// </summary>
        /// <param name="reader">DataReader that is currently in a read state, ready to fill more rows of an entity.</param>
        /// <param name="entity">Entity that represents the current row</param>
        private delegate void DynamicDelegate(DbDataReader reader, T entity);
    }

    /// <summary>
    /// Mappa della entity la cui proprietà i cui valori saranno restituiti dal reader passato in input.
    /// </summary>
    public class PropertyMapper : IEnumerable<PropertyMapItem>
    {
        protected Type mObjectType;
        /// <summary>
        /// Column names are matched ignoring case, so "IdLog" and "IDLOG" are the same key.
        /// </summary>
        protected Dictionary<string, PropertyMapItem> mMap = new Dictionary<string, PropertyMapItem>(StringComparer.OrdinalIgnoreCase);

        public PropertyMapper(Type objectType)
        {
            mObjectType = objectType;
        }

        /// <summary>
        /// Il corpo della mappa.
        /// </summary>
        public Type ObjectType { get { return mObjectType; } }

        public int Count
        {
            get { return mMap.Count; }
        }

        /// <summary>
        /// Restituisce l' item di mappatura di una colonna.
        /// </summary>
        /// <param name="columnName">Nome della colonna.</param>
        /// <returns>Item di mappatura della colonna passata in input.</returns>
        public PropertyMapItem this[string columnName]
        {
            // An unknown column name throws KeyNotFoundException, so check with Contains first.
            get { return mMap[columnName]; }
        }

        /// <summary>
        /// Indica se la mappa contiene lo specifico nome colonna.
        /// </summary>
        /// <param name="columnName">Nome della colonna.</param>
        /// <returns></returns>
        public bool Contains(string columnName)
        {
            return mMap.ContainsKey(columnName);
        }


        #region IEnumerable<PropertyMapItem> Members

        public IEnumerator<PropertyMapItem> GetEnumerator()
        {
            return mMap.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return mMap.Values.GetEnumerator();
        }

        #endregion

        /// <summary>
        /// Aggiunge un item di mappatura alla mappa per una data colonna.
        /// </summary>
        /// <param name="newItem"></param>
        public void Add(PropertyMapItem newItem)
        {
            // Dictionary.Add throws ArgumentException for a name already present, including one
            // that differs only in case.
            mMap.Add(newItem.Name, newItem);
        }

        /// <summary>
        /// Filtra la mappa in base alle colonne restituite dalla query SQL.
        /// </summary>
        /// <param name="columnNames"></param>
        /// <returns></returns>
        public IEnumerable<PropertyMapItem> Filter(System.Data.DataColumnCollection columnNames)
        {
            // The join uses ordinary case-sensitive string equality, unlike Contains and the
            // indexer. A column whose case differs from the map name is left out.
            return mMap.Join(columnNames.OfType<System.Data.DataColumn>(), a => a.Value.Name, b => b.ColumnName, (c, d) => c.Value);
        }
    }

    /// <summary>
    /// Gestisce informazioni su una colonna memorizza in un istanza di PropertyMapper
    /// </summary>
    public class PropertyMapItem
    {
        protected string mName;
        protected short mIndex;
        protected bool mUpdateFlag;

        /// <summary>
        /// Crea una istanza di PropertyMapItem
        /// </summary>
        /// <param name="name">Nome di una colonna.</param>
        /// <param name="index">Indice ordinale della colonna.</param>
        public PropertyMapItem(string name, short index)
        {
            mName = name;
            mIndex = index;
            mUpdateFlag = false;
        }

        /// <summary>
        /// Nome della colonna.
        /// </summary>
        public string Name { get { return mName; } }

        /// <summary>
        /// Indice di posizione ordinale della colonna.
        /// </summary>
        public short Index { get { return mIndex; } }

        /// <summary>
        /// The constructor sets this to false.
        /// </summary>
        public bool UpdateEnabled
        {
            get {
                return mUpdateFlag;
            }
            set {
                mUpdateFlag = value;
             }
        }
    }
}
