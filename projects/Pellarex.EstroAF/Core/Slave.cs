/*
 * Describes a related table of a card: its name, table, foreign key, row key, whether the master
 * has zero or more rows of it, and its own field metadata. CardConfig forwards GetMaxLength calls
 * here when a slave name is given.
 */
namespace Pellarex.EstroAF.Core
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class Slave
    {
        /// <summary>
        /// Creates FieldColumnInfo empty, so GetMaxLength can run before any field is added.
        /// </summary>
        public Slave()
        {
            this.FieldColumnInfo = new Dictionary<string, FieldColumnInfo>();
        }

        /// <summary>
        /// Creates FieldColumnInfo too, like the parameterless constructor.
        /// </summary>
        public Slave(string slaveName, string tableName, string foreignKey, string rowKey, bool slaveOneToMany)
        {
            this.SlaveName = slaveName;
            this.TableName = tableName;
            this.ForeignKey = foreignKey;
            this.RowKey = rowKey;
            this.OneToMany = slaveOneToMany;
            this.FieldColumnInfo = new Dictionary<string, FieldColumnInfo>();
        }

        [DataMember]
        public string SlaveName { get; set; }

        [DataMember]
        public string TableName { get; set; }

        [DataMember]
        public string ForeignKey { get; set; }

        [DataMember]
        public string RowKey { get; set; }

        /// <summary>
        /// Indica se la master table ha relazioni 0 o più rispetto a questa table
        /// </summary>
        [DataMember]
        public bool OneToMany { get; set; }

        /// <summary>
        /// key=field name
        /// </summary>
        [DataMember]
        public Dictionary<string, FieldColumnInfo> FieldColumnInfo { get; set; }

        /// <summary>
        /// Unlike the card's own GetMaxLength, this does not check that the column is a string, so
        /// any type returns its MaxLength; an unknown field gives 0 and a negative length is
        /// clamped to 0.
        /// </summary>
        public Int32 GetMaxLength(string fieldName)
        {
            if (this.FieldColumnInfo.ContainsKey(fieldName))
            {
                return Math.Max(0, this.FieldColumnInfo[fieldName].MaxLength);
            }
            return 0;
        }
    }
}
