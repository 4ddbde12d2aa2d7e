/*
 * Serializable parameter contract with twelve members and no logic, mixing distinta data
 * (NumeroDistinta, DataDistinta, StatoDistinta) with accounting settings such as CodiceEsercizio,
 * CausaleContabile and SezionaleContabile, and two bool flags. Values travel exactly as set, and
 * nothing here ties the flags to one another or to IdPrimaNotaCollegata.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class OperazioniConfermaDistintaParamEntity : GenericParamEntity
    {
        public OperazioniConfermaDistintaParamEntity()
        {
        }

        /// <summary>
        /// This is a plain int, not the BancaDitta object carried by
        /// ImportaDocumentiDaAnticipareParamEntity.
        /// </summary>
        [DataMember]
        public int BancaDitta { get; set; }

        [DataMember]
        public StatoDistinteAnticipi StatoDistinta { get; set; }

        [DataMember]
        public short CodiceEsercizio { get; set; }

        [DataMember]
        public bool UsaContoTransitorio { get; set; }

        [DataMember]
        public string CausaleContabile { get; set; }

        [DataMember]
        public string ProprietaPN { get; set; }

        [DataMember]
        public string SezionaleContabile { get; set; }

        [DataMember]
        public int IdPrimaNotaCollegata { get; set; }

        [DataMember]
        public string NumeroDistinta { get; set; }

        [DataMember]
        public DateTime DataDistinta { get; set; }

        [DataMember]
        public bool PresentazioneTransitoria { get; set; }

        [DataMember]
        public TipoEstinzioneAnticipi TipoEstinzione  { get; set; }

    }
}
