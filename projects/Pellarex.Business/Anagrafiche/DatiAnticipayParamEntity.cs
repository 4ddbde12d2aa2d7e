/*
 * Serializable parameter object, derived from GenericParamEntity, that carries two search values,
 * a partita IVA and codice fiscale pair, an authorization code, a report e-mail address and two
 * flags. It holds data only and has no logic.
 */
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiAnticipayParamEntity : GenericParamEntity
    {
        
        /// <summary>
        /// Costruttore
        /// </summary>
        public DatiAnticipayParamEntity()
        {
        }

        [DataMember()]
        public string PartitaIvaDaCercare { get; set; }
        [DataMember()]
        public string CodiceFiscaleDaCercare { get; set; }
        [DataMember()]
        public string PartitaIva { get; set; }
        [DataMember()]
        public string CodiceFiscale { get; set; }
        [DataMember()]
        public string CodiceAutorizzazione { get; set; }
        [DataMember()]
        public string EmailInvioReport { get; set; }
        /// <summary>
        /// IsCreditReport and IsTryAndBuy both default to false and are set independently of each
        /// other.
        /// </summary>
        [DataMember()]
        public bool IsCreditReport { get; set; }

        [DataMember()]
        public bool IsTryAndBuy { get; set; }

    }
}
