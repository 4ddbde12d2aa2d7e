using System.Data;
using System.Runtime.Serialization;

namespace Pellarex.EstroAF.Core
{
    /// <summary>
    /// Contiene il risultato della query eseguita del SQLEditor
    /// </summary>
    [DataContract()]
    public class ScriptSQLEditorResult
    {
        /// <summary>
        /// Datatable contenente il risultato
        /// </summary>
        [DataMember()]
        public System.Data.DataTable DataTable { get; set; }

        /// <summary>
        /// Errore su proprietà selezionata nel boSchema
        /// </summary>
        [DataMember()]
        public MessageItem ErrorMessage { get; set; }
    }
}
