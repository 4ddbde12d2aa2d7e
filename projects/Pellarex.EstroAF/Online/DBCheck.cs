/*
 * Shapes the outcome of a database check and a versioned set of Power BI scripts. For one database
 * source, DBCheckResult groups per-column table findings and per-script error descriptions.
 * DBCheckTableResult and PowerBIScriptDefinition take their mapped fields from named columns, and
 * PowerBIScript pairs an ID and a version with its list of script definitions. The two Power BI
 * classes carry no data-contract attributes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF.Online
{
    [DataContract]
    public class DBCheckResult
    {
        [DataMember]
        public string DBSource { get; set; }

        [DataMember]
        public ObservableList<DBCheckTableResult> CheckTables { get; set; }

        [DataMember]
        public ObservableList<DBCheckScript> CheckScript { get; set; }
    }

    [DataContract]
    public class DBCheckTableResult
    {
        [Column("TableName")]
        [DataMember]
        public string TableName { get; set; }
        
        [Column("ColumnName")]
        [DataMember]
        public string ColumnName { get; set; }
        
        [Column("DataType")]
        [DataMember]
        public string DataType { get; set; }
        [DataMember]
        public bool IsProductTable { get; set; }
    }

    [DataContract]
    public class DBCheckScript
    {
        [DataMember]
        public string ScriptName { get; set; }

        [DataMember]
        public string  ErrorDescription { get; set; }
    }

    public class PowerBIScript
    {
        [Column("IDScript")]
        public int IDScript { get; set; }
        [Column("Version")]
        public int Version { get; set; }
        /// <summary>
        /// Starts as an empty list, so definitions can be added without a null check.
        /// </summary>
        public List<PowerBIScriptDefinition> Scripts { get; set; } = new List<PowerBIScriptDefinition>();
    }
    public class PowerBIScriptDefinition
    {
        [Column("Name")]
        public string Name { get; set; }
        [Column("ScriptDefinition")]
        public string ScriptDefinition { get; set; }
    }
}
