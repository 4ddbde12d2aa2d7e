/*
 * Describes one index or primary key: its table and name in two forms, uniqueness, clustering,
 * columnstore and filter flags, key and included columns as strings, and a Processed flag.
 */
using System;

namespace Pellarex.Engines
{
    class IndexEntity : ICloneable
    {
        public string TableName { get; set; }
        public string Name { get; set; }
        public bool IsClustered { get; set; }
        public bool IsUnique { get; set; }
        public bool IsPrimaryKey { get; set; }
        public string Columns { get; set; }
        public string IncludedColumns { get; set; }
        public string IndexDefinition { get; set; }

        public string LTableName { get; set; }
        public string LName { get; set; }
        public bool HasFilter { get; set; }

        public string FilterDefinition { get; set; }

        public bool Processed { get; set; }

        public bool IsColumnStore { get; set; }

        /// <summary>
        /// Copies every descriptive property field by field. Processed is set to false explicitly,
        /// so a clone of an already processed index starts unprocessed. The result is typed object,
        /// so callers cast it back to IndexEntity.
        /// </summary>
        public object Clone()
        {
            return new IndexEntity
            {
                TableName = this.TableName
                ,
                Name = this.Name
                ,
                IsClustered = this.IsClustered
                ,
                IsUnique = this.IsUnique
                ,
                IsPrimaryKey = this.IsPrimaryKey
                ,
                Columns = this.Columns
                ,
                IndexDefinition = this.IndexDefinition
                ,
                LTableName = this.LTableName
                ,
                LName = this.LName
                ,
                HasFilter = this.HasFilter
                ,
                FilterDefinition = this.FilterDefinition
                ,
                IsColumnStore = this.IsColumnStore
                ,
                IncludedColumns = this.IncludedColumns
                ,
                Processed = false
            };
        }
    }
}
