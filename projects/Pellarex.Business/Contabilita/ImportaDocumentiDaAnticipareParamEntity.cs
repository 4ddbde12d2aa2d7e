/*
 * Serializable parameter contract with twelve members and no logic. It carries a due-date range,
 * two decimal totals, a currency string, two integer ids, a BancaDitta object, a presentation type
 * and two further dates. Nothing here validates or derives a value, so the order of the date range
 * and any agreement between the totals depend on whoever fills it.
 */
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Core;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ImportaDocumentiDaAnticipareParamEntity : GenericParamEntity
    {
        public ImportaDocumentiDaAnticipareParamEntity()
        {
        }



        [DataMember]
        public DateTime DallaDataScadenza { get; set; }

        [DataMember]
        public DateTime AllaDataScadenza { get; set; }

        [DataMember]
        public decimal TotaleSelezioneDistinta { get; set; }

        [DataMember]
        public decimal TotaleDistinta { get; set; }

        [DataMember]
        public string DocumentiEsistenti { get; set; }

        [DataMember]
        public string Divisa { get; set; }

        [DataMember]
        public int IdDistinta { get; set; }

        [DataMember]
        public int IdBancaPresentazione { get; set; }

        /// <summary>
        /// Unlike IdBancaPresentazione, which is an int, this member holds a whole BancaDitta
        /// object and stays null until assigned.
        /// </summary>
        [DataMember]
        public BancaDitta BancaDittaEDI { get; set; }

        [DataMember]
        public TipoPresentazioneAnticipi TipoPresentazione { get; set; }

        [DataMember]
        public DateTime DataPresentazione { get; set; }

        [DataMember]
        public DateTime DataDistinta { get; set; }
    }
}
