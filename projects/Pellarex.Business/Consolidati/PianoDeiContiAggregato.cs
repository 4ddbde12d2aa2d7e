/*
 * Account of the aggregated chart of accounts, made of column-bound classification fields, two
 * flags that cannot be set from outside, and parent information that has no column binding.
 * ImpostaDatiMastro sets three classification enums in one call, and ImpostaInformazioniPadre
 * fills the parent code and type. GetPianoDeiContiAggregato loads an account by CodConto.
 */
using System;
using System.Runtime.Serialization;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.EstroAF.Factories;

namespace Pellarex.Consolidati
{
    [DataContract]
    public class PianoDeiContiAggregato : EntityDataInfoBase
    {
        [DataMember]
        [ColumnAttribute(Name = "CodConto")]
        public string Conto { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Descrizione")]
        public string Descrizione { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "Natura")]
        public NaturaContoAggregato Natura { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "SezioneBilancio")]
        public SezioneBilancioAggregato SezioneBilancio { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "TipoConto")]
        public TipologiaContoAggregato TipologiaConto { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "CaratteristicheConto")]
        public CaratteristicheContoAggregato CaratteristicheConto { get; set; }

        [DataMember]
        [ColumnAttribute(Name = "FineValidita")]
        public DateTime FineValidita { get; set; }

        /// <summary>
        /// With protected setters, HasSottoconti and NonStampare can be assigned only from this
        /// class or a derived type, and none of the methods shown here assigns them.
        /// </summary>
        [DataMember]
        [ColumnAttribute(Name = "HasSottoconti")]
        public bool HasSottoconti { get; protected set; }

        [DataMember]
        [ColumnAttribute(Name = "NonStampare")]
        public bool NonStampare { get; protected set; }

        /// <summary>
        /// CodicePadre and TipoContoPadre have no ColumnAttribute, unlike the fields above; they
        /// stay null and the enum's zero value until ImpostaInformazioniPadre or the setters assign
        /// them.
        /// </summary>
        [DataMember]
        public string CodicePadre { get; set; }

        [DataMember]
        public TipologiaContoAggregato TipoContoPadre { get; set; }

        /// <summary>
        /// This call sets Natura, SezioneBilancio and TipologiaConto together;
        /// CaratteristicheConto, FineValidita and the flags keep their current values.
        /// </summary>
        public void ImpostaDatiMastro(NaturaContoAggregato natura, SezioneBilancioAggregato sezione, TipologiaContoAggregato tipoContoContabile)
        {
            Natura = natura;
            SezioneBilancio = sezione;
            TipologiaConto = tipoContoContabile;
        }

        /// <summary>
        /// The parent's code and type are assigned in the same call, so a caller cannot set one
        /// without supplying the other through this method.
        /// </summary>
        public void ImpostaInformazioniPadre(string codicePadre, TipologiaContoAggregato tipoContoPadre)
        {
            CodicePadre = codicePadre;
            TipoContoPadre = tipoContoPadre;
        }
    }
}
