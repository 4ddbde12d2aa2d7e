/*
 * Holds one web-service configuration record, with each property tied to a source column by
 * ColumnAttribute, and can produce a copy of itself.
 */
using System;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    public class WSConfig
    {
        public WSConfig()
        {

        }

        [ColumnAttribute("IDTenant")]
        public int IDTenant
        {
            get;
            set;
        }
        [ColumnAttribute("Name")]
        public string Name
        {
            get;
            set;
        }
        [ColumnAttribute("Description")]
        public string Description
        {
            get;
            set;
        }
        [ColumnAttribute("WSType")]
        public WSType Type
        {
            get;
            set;
        }
        [ColumnAttribute("Sql")]
        public string Sql
        {
            get;
            set;
        }
        [ColumnAttribute("IsConfigDB")]
        public bool IsConfigDB
        {
            get;
            set;
        }
        [ColumnAttribute("Enabled")]
        public bool Enabled
        {
            get;
            set;
        }
        [ColumnAttribute("ResultType")]
        public WSResultType ResultType
        {
            get;
            set;
        }
        [ColumnAttribute("CodeQN")]
        public string CodeQN
        {
            get;
            set;
        }
        /// <summary>
        /// Unlike the other properties, OperationTimeOut carries no column attribute.
        /// </summary>
        public int OperationTimeOut
        {

            get;
            set;
        }
        /// <summary>
        /// Returns a new WSConfig with the values assigned below copied across; the result is typed
        /// Object, so callers must cast it back.
        /// </summary>
        public Object Clone()
        {
            return new WSConfig()
            {
                Name = this.Name,
                Description = this.Description,
                Enabled = this.Enabled,
                CodeQN = this.CodeQN,
                IsConfigDB = this.IsConfigDB,
                Sql = this.Sql,
                ResultType = this.ResultType,
                Type = this.Type,
                OperationTimeOut = this.OperationTimeOut
            };
        }

    }
}
