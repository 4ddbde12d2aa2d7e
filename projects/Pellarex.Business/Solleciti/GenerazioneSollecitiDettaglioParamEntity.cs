/*
 * Parameter object that carries a customer id, a slave table name and an already-reminded total.
 * These are the same three values GenerazioneSollecitiDettaglioEntity holds under the same
 * property names.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Solleciti
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class GenerazioneSollecitiDettaglioParamEntity : GenericParamEntity
    {
        #region Constructors

        public GenerazioneSollecitiDettaglioParamEntity() : base() { }
        /// <summary>
        /// Sets all three properties; the parameterless constructor leaves them at 0, null and 0.
        /// </summary>
        public GenerazioneSollecitiDettaglioParamEntity(int idAnagrafica, string slaveTableName, decimal totaleGiaSollecitato)
        {
            this.IdAnagrafica = idAnagrafica;
            this.SlaveTableName = slaveTableName;
            this.TotaleGiaSollecitato = totaleGiaSollecitato;
        }

        #endregion

        [DataMember]
        public int IdAnagrafica { get; set; }

        [DataMember]
        public string SlaveTableName { get; set; }

        [DataMember]
        public decimal TotaleGiaSollecitato { get; set; }
    }
}
