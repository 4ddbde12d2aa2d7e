/*
 * A parameter object carrying the anagrafica id, reference date and delivery-date pair, matching
 * the scalar members of FidoDettaglioDocumentiEntity.
 */
using System;
using System.Runtime.Serialization;
using System.Xml.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Fido
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class FidoDettaglioDocumentiParamEntity : GenericParamEntity
    {
        public FidoDettaglioDocumentiParamEntity()
        {
        }
        /// <summary>
        /// Sets only IdAnagrafica. DataRiferimento stays default(DateTime),
        /// GiorniDataPresuntaConsegnaFido stays 0 and ConsideraDataPresuntaConsegnaFido stays false
        /// until assigned.
        /// </summary>
        public FidoDettaglioDocumentiParamEntity(int idAnagrafica)
        {
            this.IdAnagrafica = idAnagrafica;
        }
        [DataMember]
        public int IdAnagrafica { get; set; }
        [DataMember]
        public DateTime DataRiferimento { get; set; }
        [DataMember]
        public int GiorniDataPresuntaConsegnaFido { get; set; }
        [DataMember]
        public bool ConsideraDataPresuntaConsegnaFido { get; set; }
    }
}
