/*
 * Groups one document's header fields with a list of rows into one serializable parameter object;
 * each row holds a code, two decimal amounts and a TipoFiscalitaAgevolata. There is no logic, and
 * nothing here ties the row amounts to the header's ImponibileRigheBeniEscluse or
 * ImponibileRigheServiziEscluse.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Pellarex.EstroAF;
using Pellarex.Enum;

namespace Pellarex.Common
{

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [KnownType(typeof(ParametriGenerazioneBLRiga))]
    public class ParametriGenerazioneBlackList : GenericParamEntity
    {
        [DataMember]
        public DateTime DataRegistrazione { get; set; }

        [DataMember]
        public TipoRegistro TipoRegistro { get; set; }

        [DataMember]
        public TipologiaDocumento TipoDocumento { get; set; }

        [DataMember]
        public int IdFiscalita { get; set; }

        [DataMember]
        public int IdDocumento { get; set; }

        /// <summary>
        /// RigheDocumento is not initialized here, so it stays null unless the sender supplies it.
        /// </summary>
        [DataMember]
        public List<ParametriGenerazioneBLRiga> RigheDocumento { get; set; }

        [DataMember]
        public decimal ImponibileRigheBeniEscluse { get; set; }

        [DataMember]
        public decimal ImponibileRigheServiziEscluse { get; set; }

        [DataMember]
        public Segno SegnoIVA { get; set; }

        [DataMember]
        public string CodCausale { get; set; }

        [DataMember]
        public int IdAnagrafica { get; set; }

        /// <summary>
        /// Serialized under the lowercase name datiFiscalitaAgevolata, because without an explicit
        /// Name the wire name copies the property name exactly.
        /// </summary>
        [DataMember]
        public DatiFiscalitaAgevolata datiFiscalitaAgevolata { get; set; }

        [DataMember]
        public bool OperazionePassiva { get; set; }

        [DataMember]
        public int IdRigaContabile { get; set; }

        [DataMember]
        public CardEntityState EntityState { get; set; }
    }

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    public class ParametriGenerazioneBLRiga
    {
        [DataMember]
        public String CodIva { get; set; }

        [DataMember]
        public Decimal ImponibileVB { get; set; }

        [DataMember]
        public Decimal ImpostaVB { get; set; }

        [DataMember]
        public TipoFiscalitaAgevolata TipoBlackList { get; set; }
    }
}
