/*
 * Groups one set of schema descriptions: tables, indexes, primary keys, relations, defaults,
 * triggers and computed columns, plus fields and scripts each keyed by a string.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.Engines
{
    class StructTemplateCache
    {
        public List<TableEntity> Tables { get; set; }
        public List<IndexEntity> Indexes { get; set; }
        public List<IndexEntity> PKs { get; set; }
        public List<RelationEntity> Relations { get; set; }
        public List<DefaultValueEntity> Defaults { get; set; }
        public List<TriggerEntity> Triggers { get; set; }
        public Dictionary<String, List<FieldEntity>> AllTableFields { get; set; }
        public List<ComputedColumn> ComputedColumns { get; set; }
        public Dictionary<string, ScriptStatement> Scripts { get; set; }
    }
}
