using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Restituisce l'insieme delle informazioni che necessita il dataservice
    /// Le proprietà devono essere inserite come class te i problemi con la SL
    /// </summary>
    [DataContract()]
    public class SchemaDefaultInfos
    {
        #region new local catalog
        /// <summary>
        /// Tutti gli schema presenti sulla base dati
        /// </summary>
        [DataMember()]
        public List<SchemaDescription> AllSchemaOnDb { get; set; }

        #endregion

        /// <summary>
        /// Le proprietà che devono essere ignorate dal web per evitare di gonfiare le response
        /// </summary>
        [DataMember()]
        public List<RestCardPropertyExcludedEntity> IgnoreProperties { get; set; }

        /// <summary>
        /// Le proprietà che devono essere ignorate dal web per evitare di gonfiare le response
        /// </summary>
        [DataMember()]
        public List<RestCardMinimalPropertyEntity> MinimalProperties { get; set; }

        /// <summary>
        /// SlaveTable,summaryRest
        /// </summary>
        [DataMember()]
        public Dictionary<string, string> SlaveTables { get; set; }
    }
}
