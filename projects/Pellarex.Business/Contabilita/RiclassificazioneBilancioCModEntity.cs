/*
 * Declares three serializable parameter objects derived from GenericParamEntity: one for selecting
 * accounts by TipoConti and the current RigaRiclassificazioneBilancio, one for a DataInizio to
 * DataFine period, and one for a row of a bilancio. Each is a plain property bag with an empty
 * constructor, so callers set every member after construction.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Contabilita
{
    [DataContract(Namespace = EntityHelper.NAMESPACE)]
    public class RiclassificazioneBilancioContiParamEntity : GenericParamEntity
    {
        public RiclassificazioneBilancioContiParamEntity()
        {

        }

        [DataMember]
        public Pellarex.Enum.TipoBilancioConto TipoConti { get; set; }
        [DataMember]
        public string ContiGiaAbbinati { get; set; }
        [DataMember]
        public string ContiAbbinatiRigaCorrente { get; set; }
        [DataMember]
        public RigaRiclassificazioneBilancio RigaCorrente { get; set; }
        [DataMember]
        public bool Comparato { get; set; }
    }

    


    /// <summary>
    /// Unlike the first class, this DataContract and the next one set no Namespace, so they
    /// serialize under the default contract namespace for their CLR namespace.
    /// </summary>
    [DataContract]
    public class RiclassificazioneBilancioPeriodoParamEntity : GenericParamEntity
    {
        public RiclassificazioneBilancioPeriodoParamEntity()
        {

        }
        [DataMember]
        public DateTime DataInizio { get; set; }

        [DataMember]
        public DateTime DataFine { get; set; }

    }



    [DataContract]
    public class RiclassificazioneBilancioRigaParamEntity : GenericParamEntity
    {
        public RiclassificazioneBilancioRigaParamEntity()
        {

        }
        [DataMember]
        public short IdBilancio { get; set; }

        [DataMember]
        public short IdRigaTotale { get; set; }

        [DataMember]
        public bool BilancioCompleto { get; set; }

        [DataMember]
        public string RigheGiaAbbinate { get; set; }
    }
}
