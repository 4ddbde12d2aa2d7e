/*
 * Describes one named default constraint: its name, table and column, each held in two forms, the
 * default expression, and a Processed flag.
 */
using System;

namespace Pellarex.Engines
{
    class DefaultValueEntity : ICloneable 
    {
        public string Name { get; set; }
        public string LName { get; set; }
        public string TableName { get; set; }
        public string LTableName { get; set; }
        public string ColumnName { get; set; }
        public string LColumnName { get; set; }
        public string Value { get; set; }
        public bool Processed { get; set; }

        /// <summary>
        /// Copies every descriptive field, but Processed is not copied, so the clone always starts
        /// as false.
        /// </summary>
        public object Clone()
        {
            return new DefaultValueEntity
            {
                Name = this.Name
                ,
                LName = this.LName
                ,
                TableName = this.TableName
                ,
                LTableName = this.LTableName
                ,
                ColumnName = this.ColumnName
                ,
                LColumnName = this.LColumnName
                ,
                Value = this.Value
            };
        }
    }
}
