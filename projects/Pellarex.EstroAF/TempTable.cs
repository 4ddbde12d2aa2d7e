/*
 * TempTable1N pairs two TempTable instances as a master and a slave, exposing the base ones with
 * their concrete type. TempTable is paged data tied to a real table name. It refuses to be
 * serialized before its first page of data is loaded.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Data;
using Newtonsoft.Json;
using Pellarex.EstroAF.Core;

namespace Pellarex.EstroAF
{
    [DataContract]
    public class TempTable1N : AbstractPagedData1N
    {
        public TempTable1N(string name)
        {
            iThis.Name = name;
        }

        /// <summary>
        /// Hides the base Master; the cast throws InvalidCastException if the base holds another
        /// paged data type.
        /// </summary>
        public new TempTable Master
        {
            get
            {
                return (TempTable)iThis.Master;
            }
        }

        public new TempTable Slave
        {
            get
            {
                return (TempTable)iThis.Slave;
            }
        }
    }

    [DataContract]
    public class TempTable : AbstractPagedData
    {
        /// <summary>
        /// Contract namespace the table itself serializes under (the default one of its CLR
        /// namespace); the row types of a temp table use it so that rows and table match.
        /// </summary>
        public const string NAMESPACE = "http://schemas.datacontract.org/2004/07/Pellarex.EstroAF";

        public TempTable(string realTableName, string name)
        {
            iThis.TableName = realTableName;
            iThis.Name = name;
            mTotals = new List<PagedDataTotal>();
        }

        /// <summary>
        /// Loaded means either Data or DataTable is set; either one is enough.
        /// </summary>
        private bool IsFirstPageLoaded => iThis.Data != null || iThis.DataTable != null;

        protected override void OnSerializingCore()
        {
            // Throwing here stops a table with no loaded rows from being sent; the message tells
            // callers to call Refresh first.
            if (!IsFirstPageLoaded)
            {
                throw new Exception("TempTable: pagina non caricata. Utilizzare metodo di Refresh per leggere i dati");
            }
            base.OnSerializingCore();
        }

        protected override void OnDeserializedCore()
        {
            base.OnDeserializedCore();
        }

        protected override IPagedDataType GetPagedDataType()
        {
            return IPagedDataType.TempTable;
        }
    }
}
