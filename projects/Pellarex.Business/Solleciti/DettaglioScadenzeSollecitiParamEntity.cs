using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    /// <summary>
    /// Parameters for fetching the due dates behind one reminder, narrowed by customer, currency
    /// and reminder type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DettaglioScadenzeSollecitiParamEntity : GenericParamEntity
    {
        #region Constructors
        /// <summary>
        /// Default constructor
        /// </summary>
        public DettaglioScadenzeSollecitiParamEntity() { }
        #endregion

        #region Public Properties
        /// <summary>
        /// ID del sollecito del quale recuperare le scadenze
        /// </summary>
        [DataMember]
        public int IdSollecito { get; set; }
        /// <summary>
        /// ID anagrafica per la quale recuperare il dettaglio delle scadenze
        /// </summary>
        [DataMember]
        public int IdAnagrafica { get; set; }
        /// <summary>
        /// Codice valuta per la quale recuperare il dettaglio delle scadenze
        /// </summary>
        [DataMember]
        public string CodDivisa { get; set; }
        /// <summary>
        /// Tipo Sollecito per il quale recuperare il dettaglio delle scadenze
        /// </summary>
        [DataMember]
        public short TipoSollecito { get; set; }
        #endregion
    }
}
