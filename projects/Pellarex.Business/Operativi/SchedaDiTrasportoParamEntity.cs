/*
 * Holds the transport-card options carried inside ControparteParamEntity: an enable flag, the
 * registry types of the committente and of the goods owner, and four flags choosing which parties
 * and places to copy.
 */
using Pellarex.EstroAF;
using Pellarex.Enum;
using System.Runtime.Serialization;

namespace Pellarex.Operativi
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class SchedaDiTrasportoParamEntity : GenericParamEntity
    {
        public SchedaDiTrasportoParamEntity()
        {
        }
        /// <summary>
        /// Assigns each argument to the property of the same name; the parameterless constructor
        /// leaves all seven at their defaults, so the card is disabled and every copy flag is
        /// false.
        /// </summary>
        public SchedaDiTrasportoParamEntity(bool abilitaSchedaDiTrasporto, TipoAnagraficaSchedaTrasporto tipoCommittente, TipoAnagraficaSchedaTrasporto tipoProprietarioMerce, bool copiaProprietarioMerce, bool copiaCommittente, bool copiaLuogoScarico, bool copiaVettore1)
        {
            AbilitaSchedaDiTrasporto = abilitaSchedaDiTrasporto;
            TipoCommittente = tipoCommittente;
            TipoProprietarioMerce = tipoProprietarioMerce;
            CopiaProprietarioMerce = copiaProprietarioMerce;
            CopiaCommittente = copiaCommittente;
            CopiaLuogoScarico = copiaLuogoScarico;
            CopiaVettore1 = copiaVettore1;
        }
        [DataMember]
        public bool AbilitaSchedaDiTrasporto { get; set; }
        [DataMember]
        public TipoAnagraficaSchedaTrasporto TipoCommittente { get; set; }
        [DataMember]
        public TipoAnagraficaSchedaTrasporto TipoProprietarioMerce { get; set; }
        [DataMember]
        public bool CopiaProprietarioMerce { get; set; }
        [DataMember]
        public bool CopiaCommittente { get; set; }
        [DataMember]
        public bool CopiaLuogoScarico { get; set; }
        [DataMember]
        public bool CopiaVettore1 { get; set; }
    }
}
