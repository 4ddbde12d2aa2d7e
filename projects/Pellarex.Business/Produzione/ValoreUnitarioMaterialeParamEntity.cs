/*
 * Stores six serializable values with no logic: a TipoRigaLegameDistintaBase, an Articolo with its
 * IdRevisione, a TipoValorizzazioneProdottoFinitoSemilavorati, a Deposito and a registration date.
 * DataRegistrazione is DateTime.MinValue until a caller sets it.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System;
using System.Runtime.Serialization;

namespace Pellarex.Produzione
{
    [DataContract(Namespace = "http://www.gestionale.example/entity")]
    public class ValoreUnitarioMaterialeParamEntity : GenericParamEntity
    {
        public ValoreUnitarioMaterialeParamEntity() { }

        [DataMember]
        public TipoRigaLegameDistintaBase TipoFiglio { get; set; }

        [DataMember]
        public String Articolo { get; set; }

        [DataMember]
        public Int32 IdRevisione { get; set; }

        [DataMember]
        public TipoValorizzazioneProdottoFinitoSemilavorati TipoValorizzazioneMateriale { get; set; }

        [DataMember]
        public String Deposito { get; set; }

        [DataMember]
        public DateTime DataRegistrazione { get; set; }
    }
}
