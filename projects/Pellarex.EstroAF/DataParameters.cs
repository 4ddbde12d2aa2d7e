using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;
using System.ComponentModel;

namespace Pellarex.EstroAF
{
    [KnownType(typeof(object[]))]
    [KnownType(typeof(int[]))]
    [KnownType(typeof(short[]))]
    [KnownType(typeof(long[]))]
    [KnownType(typeof(string[]))]
    [KnownType(typeof(double[]))]
    [KnownType(typeof(float[]))]
    [KnownType(typeof(decimal[]))]
    [KnownType(typeof(bool[]))]
    [KnownType(typeof(DateTime[]))]
    [DataContract]
    public class DataParameter
    {
        #region "nomi dei gruppi"

        /// <summary>
        /// Group of the parameters a report engine passes on as record selections (the SQL filter).
        /// </summary>
        public const string RecordSelectionsGroup = "RecordSelections";

        /// <summary>
        /// Group of the parameters a report engine passes on as report formulas.
        /// </summary>
        public const string FormulasGroup = "Formulas";

        /// <summary>
        /// Group of the parameters a report engine hands to its location builders.
        /// </summary>
        public const string LocationParametersGroup = "LocationParameters";

        #endregion

        #region "constructors"

        public DataParameter(string parameterName, object value)
        {
            this.SetValues(parameterName, null, null, DataType.None, Operator.Equal, value);
        }

        public DataParameter(string parameterName, DataType fieldType, object value)
        {
            this.SetValues(parameterName, null, null, fieldType, Operator.Equal, value);
        }

        public DataParameter(string parameterName, DataType fieldType, object value, StoredProcedureDirection direction)
        {
            this.SetValues(parameterName, fieldType, value, direction);
        }

        public DataParameter(string parameterName, string fieldName, string tableName, DataType fieldType, Operator opType, object value)
        {
            this.SetValues(parameterName, tableName, fieldName, fieldType, opType, value);
        }

        #endregion

        #region "definizione delle properties"

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string FieldName { get; set; }

        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public object Value { get; set; }

        [DataMember]
        public DataType Type { get; set; }

        [DataMember]
        public Operator Operator { get; set; }

        [DataMember]
        public StoredProcedureDirection Direction { get; set; }

        #endregion

        #region "parametri di query"

        /// <summary>
        /// Integer query parameter: an enum goes as its number, a null value as DBNull.
        /// </summary>
        public static IDataParameter CreateIntegerQueryParameter(string name, object value)
        {
            return CreateQueryParameter(name, SqlDbType.Int, value == null ? null : (object)Convert.ToInt32(value));
        }

        public static IDataParameter CreateBooleanQueryParameter(string name, bool value)
        {
            return CreateQueryParameter(name, SqlDbType.Bit, value);
        }

        /// <summary>
        /// Query parameter that is only named: it carries no value.
        /// </summary>
        public static IDataParameter CreateNoValueQueryParameter(string name)
        {
            return CreateQueryParameter(name, SqlDbType.Variant, null);
        }

        /// <summary>
        /// String query parameter compared for equality: the text as given, a null value as DBNull.
        /// The flag is taken as the reports pass it; no caller shows what it changes, so it changes
        /// nothing here.
        /// </summary>
        public static IDataParameter CreateStringQueryParameter(string name, string value, bool flag)
        {
            return CreateQueryParameter(name, SqlDbType.NVarChar, value);
        }

        /// <summary>
        /// As above, with the column size (0: none). The flags, the number and the group are taken as
        /// the reports pass them; no caller shows what they change, so they change nothing here.
        /// </summary>
        public static IDataParameter CreateStringQueryParameter(string name, string value, bool flag, int size, int number, bool flag2, string group)
        {
            IDataParameter ret = CreateQueryParameter(name, SqlDbType.NVarChar, value);
            if (size > 0)
            {
                ((IDbDataParameter)ret).Size = size;
            }
            return ret;
        }

        /// <summary>
        /// LIKE query parameter: the text goes between % wildcards, so the field matches when it
        /// holds it; a null value as DBNull. Size 0 sets no size. The flag and the group are taken as
        /// the reports pass them; no caller shows what they change, so they change nothing here.
        /// </summary>
        public static IDataParameter CreateLikeQueryParameter(string name, string value, DbType type, int size, bool flag, string group)
        {
            var ret = new System.Data.SqlClient.SqlParameter(name, value == null ? (object)DBNull.Value : "%" + value + "%") { DbType = type };
            if (size > 0)
            {
                ret.Size = size;
            }
            return ret;
        }

        private static IDataParameter CreateQueryParameter(string name, SqlDbType type, object value)
        {
            return new System.Data.SqlClient.SqlParameter(name, type) { Value = value ?? DBNull.Value };
        }

        #endregion

        #region "metodi privati"

        private void SetValues(string name, string tableName, string fieldName, DataType fieldType, Operator opType, object value)
        {
            this.Name = name.Replace("@", "");
            this.TableName = tableName;
            this.FieldName = fieldName;
            this.Type = fieldType;
            this.Operator = opType;
            SetValueField(fieldType, value);
            this.Direction = StoredProcedureDirection.Input;
        }

        private void SetValues(string name, DataType fieldType, object value, StoredProcedureDirection direction)
        {
            this.Name = name.Replace("@", "");
            this.Type = fieldType;
            this.Direction = direction;
            SetValueField(fieldType, value);
        }

        private void SetValueField(DataType fieldType, object value)
        {
            if (value is Enum)
            {
                this.Value = (int)value;
            }
            else
            {
                Value = value;
            }
        }
        #endregion
    }

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class DataParameterAttribute : Attribute
    {
#region ".ctors"
        public DataParameterAttribute()
        {
            this.Operator = Operator.Equal;
        }

        public DataParameterAttribute(string name) : this()
        {
            this.Name = name;
        }
#endregion

#region "definizione delle properties"

        public string Name { get; set; }

        public string TableName { get; set; }

        public string FieldName { get; set; }

        /// <summary>
        /// group : utilizzare group per definire raggruppamenti all'interno di una stessa classe.i valori nom corrispondenti verranno impostati a null. utilizzato principalmente per ArchiveCommand
        /// </summary>
        public string Group { get; set; }

        /// <summary>
        /// indica se la property deve essere valorizzata come parametro (quindi dentro la collezione
        /// dei parametri del dataobject oppure se deve viene considerata null anche se non lo è)
        /// </summary>
        public bool IgnoreIfDefault { get; set; }

        public Operator Operator { get; set; }

        /// <summary>
        /// Whether the parameter's column takes part in a DISTINCT selection of the rows (as Column.Distinct).
        /// </summary>
        public bool Distinct { get; set; }

#endregion

    }

    [DataContract]
    public class DataParameters : System.Collections.IEnumerable, System.ICloneable
    {

        #region "definizione fields"

        [DataMember]
        private List<DataParameter> mList = new List<DataParameter>();

        private string mForceWherePattern;

        #endregion

        #region "constructors"

        public DataParameters(){}

        public DataParameters(params DataParameter[] pars)
        {
            foreach (DataParameter d in pars)
            {
                this.Add(d);
            }
        }

        public DataParameters(DataParameter par)
        {
            this.Add(par);
        }

        #endregion

        #region "definizione dele poperties"

        public int Count
        {
            get
            {
                return mList.Count;
            }
        }


        public DataParameter this[int i]
        {
            get
            {
                return mList[i];
            }
        }

        public DataParameter this[string name]
        {
            get
            {
                return this.FindByName(name);
            }
        }

        [DataMember]
        public string ForceWherePattern
        {
            get { return mForceWherePattern; }
            set { mForceWherePattern = value; }
        }

        #endregion

        #region "metodi pubblici"
        public DataParameter FindByName(string name)
        {
            IEnumerable<DataParameter> c = mList.Cast<DataParameter>().Where(p => p.Name == name);
            if (c.Count() == 0)  
                return null;
            else 
                return c.First();
        }

        public void Add(DataParameter parameter)
        {
            if (parameter == null)
            {
                throw new ArgumentNullException("parameter");
            }

            if (string.IsNullOrEmpty(parameter.Name))
            {
                throw new ArgumentException("Il DataParameter deve avere un nome assegnato");
            }

            if (FindByName(parameter.Name) != null)
            {
                throw new Exception("il DataParameter è già definito nell'elenco dei parametri: parametro " + parameter.Name);
            }

            mList.Add(parameter);
        }

        public void Add(string parameterName, DataType fieldType, object value)
        {
            Add(new DataParameter(parameterName, fieldType, value));
        }

        public void Add(string parameterName, string fieldName, string tableName, DataType fieldType, Operator opType, object value)
        {
            Add(new DataParameter(parameterName, fieldName, tableName, fieldType, opType, value));
        }

        public Boolean Contains(string name)
        {
            //il .Exists non andava perche nella lista non ce n'era neanche uno se non per la forma in maiuscole o minuscole
            DataParameter par = mList.FirstOrDefault(a => a.Name.ToLower() == name.ToLower());

            return (par != null);
        }

        public void Remove(DataParameter parameter)
        {
            mList.Remove(parameter); 
        }

        public void Remove(string parameterName)
        {
            DataParameter par = mList.FirstOrDefault(a => a.Name.ToLower() == parameterName.ToLower());
            if (par != null)
            {
                mList.Remove(par);
            }
        }

#if !SILVERLIGHT
        [EditorBrowsableAttribute(EditorBrowsableState.Never)]
        public bool Validate()
        {
            if (!string.IsNullOrEmpty(this.ForceWherePattern))
            {
                foreach (var d in mList)
                {
                    if (this.ForceWherePattern.ToLower().IndexOf(d.Name.ToLower()) == -1)
                    {
                        throw new Exception("<ForceWherePattern> non coerente con i DataParameter definiti nella collezione Filters");
                    }
                }
            }
            return true;
        }
#endif

        #endregion

        #region "implementazione dell'interfaccia IEnumerable"

        public IEnumerator GetEnumerator()
        {
            return mList.GetEnumerator();
        }

        #endregion

        #region "metodi pubblici"
        public void AddParameters(string sql, DataRow row)
        {
            Regex r = new Regex("@([_a-zA-Z]+)", RegexOptions.None);
            foreach (var m in r.Matches(sql))
            {
                string field = ((Match)m).Value.Replace("@", "");
                DataColumn c = row.Table.Columns[field];
                if (c != null && FindByName(field) == null)
                {
                    Add(new DataParameter(field, DBHelper.GetDbColumnType(c.DataType), row[c]));
                }
            }

        }



        public object Clone()
        {
            DataParameters Pars = new DataParameters();
            foreach(DataParameter p in this)
            {
                 DataParameter newParameter = new DataParameter(p.Name, p.FieldName, p.TableName, p.Type,p.Operator,p.Value);
                 newParameter.Direction = p.Direction;
                 Pars.Add(newParameter);  
            }
            Pars.ForceWherePattern = this.ForceWherePattern;
            return Pars;
        }
        #endregion


    }
}
