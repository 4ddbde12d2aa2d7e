/*
 * Holds the data-contract parameters that identify a detail, namely the item, detail id and type
 * and party id. It also carries a load date, quality state, load and deposit-to-deposit flags and
 * an optional detail row.
 */
using System;
using Pellarex.Enum;
using System.Data.SqlClient;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriDettagliDatiAnagrafici : Pellarex.EstroAF.GenericParamEntity
    {
        [DataMember()]
        public string Articolo { get; set; }

        [DataMember()]
        public int IdDettaglio { get; set; }

        [DataMember()]
        public TipoDettaglio TipoDettaglio { get; set; }

        [DataMember()]
        public int IdAnagrafica { get; set; }

        [DataMember()]
        public DateTime DataCarico { get; set; }

        [DataMember()]
        public StatoQualita StatoQualita { get; set; }

        /// <summary>
        /// Both flags default to false when not sent.
        /// </summary>
        [DataMember()]
        public bool IsCarico { get; set; }

        [DataMember()]
        public bool MovimentoDaDepADep { get; set; }

        /// <summary>
        /// A reference member, so the whole row object is serialized with the parameters, and null
        /// when not set.
        /// </summary>
        [DataMember()]
        public RigaDettaglioMovimentazioneBase RigaDettaglio { get; set; }
    }
}
