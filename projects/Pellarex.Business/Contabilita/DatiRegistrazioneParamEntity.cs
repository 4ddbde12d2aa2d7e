/*
 * Serializable parameter contract with six settable members and no logic. Members a caller leaves
 * unset keep their type defaults, such as DateTime.MinValue for DataDefault and zero for the
 * numeric fields.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class DatiRegistrazioneParamEntity : GenericParamEntity
    {
        public DatiRegistrazioneParamEntity()
        {
        }

        [DataMember]
        public DateTime DataDefault { get; set; }

        [DataMember]
        public int IdPrimaNotaCollegata { get; set; }

        /// <summary>
        /// This is a bool, unlike the TipoLiquidazioneIva enum used by
        /// DettaglioLiquidazioneParamEntity.
        /// </summary>
        [DataMember]
        public bool TipoLiquidazioneIva { get; set; }

        [DataMember]
        public bool Trimestrale { get; set; }

        [DataMember]
        public int Anno { get; set; }

        [DataMember]
        public short Periodo { get; set; }
    }
}
