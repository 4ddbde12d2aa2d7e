/*
 * Describes one internal phase record that ties a phase code to a work centre, a machine and an
 * operator. It holds default accounts, costs and hourly-cost flags for both the work itself and
 * the setup ("Attrezzaggio") step. Every member is serialized under a short AFI or AF name instead
 * of its property name. Property names can therefore change without touching the serialized form,
 * but changing a Name value alters the contract. The class is marked EDICachable under the Fasi
 * card item.
 */
using System.Runtime.Serialization;
using Pellarex.EstroAF;

namespace Pellarex.Anagrafiche
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "Fasi" })]
    public class AnagraficaFasiInterne : EntityDataInfoBase
    {
        public AnagraficaFasiInterne()
        {
        }

        // These four codes link the phase to a work centre, a machine and an operator through the
        // CodFase, CodCentro, CodMacchina and CodOperaio columns.
        [DataMember(Name = "AFI1")]
        [Column(Name = "CodFase")]
        public string Fase { get; set; }
        [DataMember(Name = "AFI2")]
        [Column(Name = "CodCentro")]
        public string CentroLavoro { get; set; }
        [DataMember(Name = "AFI3")]
        [Column(Name = "CodMacchina")]
        public string Macchina { get; set; }
        [DataMember(Name = "AFI4")]
        [Column(Name = "CodOperaio")]
        public string Personale { get; set; }
        
        // These are the default accounts for the work itself. The setup step has a separate pair
        // further down.
        [DataMember(Name = "AFI5")]
        [Column(Name = "CodContoAnaliticoAcqDefault")]
        public string ContoAnaliticoAcqDefault { get; set; }
        [DataMember(Name = "AFI7")]
        [Column(Name = "CodContoANACdcDefault")]
        public string ContoAnaliticoCdcDefault { get; set; }
        
        [DataMember(Name = "AFI9")]
        [Column(Name = "CodLavInterna")]
        public string LavorazioneInterna { get; set; }
        // CostoManodopera and CostoLavoroMacchina are decimals and default to 0 when a row gives
        // no value. Their setup counterparts are CostoManodoperaAttrezzaggio and
        // CostoLavoroMacchinaAttrezzaggio.
        [DataMember(Name = "AFI10")]
        [Column(Name = "CostoMan")]
        public decimal CostoManodopera { get; set; }
        [DataMember(Name = "AFI11")]
        [Column(Name = "CostoLav")]
        public decimal CostoLavoroMacchina { get; set; }
        
        // These accounts are bound to the LavInt columns and sit next to LavorazioneInterna. Their
        // revenue counterparts are at the end of the class.
        [DataMember(Name = "AFI12")]
        [Column(Name = "CodContoAnaliticoLavIntAcqDefault")]
        public string ContoAnaliticoAcqDefaultLavInt { get; set; }
        [DataMember(Name = "AFI14")]
        [Column(Name = "CodContoANACdcLavIntDefault")]
        public string ContoAnaliticoCdcDefaultLavInt { get; set; }

        // These accounts are for the setup step. The separate manodopera setup accounts follow the
        // setup costs.
        [DataMember(Name = "AFI16")]
        [Column(Name = "CodContoAnaliticoCdcAttrezzaggioDefault")]
        public string ContoAnaliticoCdcAttrezzaggioDefault { get; set; }
        [DataMember(Name = "AFI17")]
        [Column(Name = "CodContoAnaliticoComAttrezzaggioDefault")]
        public string ContoAnaliticoComAttrezzaggioDefault { get; set; }

        // These decimals are the setup counterparts of CostoManodopera and CostoLavoroMacchina,
        // and they also default to 0.
        [DataMember(Name = "AFI18")]
        [Column(Name = "CostoManAtt")]
        public decimal CostoManodoperaAttrezzaggio { get; set; }
        [DataMember(Name = "AFI19")]
        [Column(Name = "CostoLavAtt")]
        public decimal CostoLavoroMacchinaAttrezzaggio { get; set; }

        // These are the setup accounts that carry manodopera in their names. They differ from the
        // general setup accounts above only by the Manodopera part of their column names.
        [DataMember(Name = "AFI20")]
        [Column(Name = "CodContoANACdcAttrezzaggioManodoperaDefault")]
        public string ContoANACdcAttrezzaggioManodoperaDefault { get; set; }
        [DataMember(Name = "AFI21")]
        [Column(Name = "CodContoANAComAttrezzaggioManodoperaDefault")]
        public string ContoANAComAttrezzaggioManodoperaDefault { get; set; }

        // CostiOrari and CostiOrariAttrezzaggio are independent bools, one for the work and one
        // for setup. Both are false unless a row sets them.
        [DataMember(Name = "AFI22")]
        [Column(Name = "CostiOrari")]
        public bool CostiOrari { get; set; }
        [DataMember(Name = "AFI23")]
        [Column(Name = "CostiOrariATT")]
        public bool CostiOrariAttrezzaggio { get; set; }
        [DataMember(Name = "AFI24")]
        [Column(Name = "CodLavInternaAttrezzaggio")]
        public string LavorazioneInternaAttrezzaggio { get; set; }

        // This second centre, machine and operator set is bound to the Manodopera columns and
        // exists next to the main set at AFI2 to AFI4.
        [DataMember(Name = "AFI25")]
        [Column(Name = "CodCentroManodopera")]
        public string CentroLavoroManodopera { get; set; }
        [DataMember(Name = "AFI26")]
        [Column(Name = "CodMacchinaManodopera")]
        public string MacchinaManodopera { get; set; }
        [DataMember(Name = "AFI27")]
        [Column(Name = "CodOperaioManodopera")]
        public string PersonaleManodopera { get; set; }
        // The collaudo category and the inspection level are plain codes stored as strings.
        [DataMember(Name = "AFI28")]
        [Column(Name = "CategoriaFasiCollaudo")]
        public string CategoriaFasiCollaudo { get; set; }
        [DataMember(Name = "AFI29")]
        [Column(Name = "CodLivelloIspezione")]
        public string LivelloIspezione { get; set; }

        // These two members use the AF prefix, not AFI, so their serialized names are AF30 and
        // AF31. A serializer or client must match those exact names.
        [DataMember(Name = "AF30")]
        [Column(Name = "CodContoAnaliticoAcqDefaultRicavo")]
        public string ContoAnaliticoAcqDefaultRicavo { get; set; }
        [DataMember(Name = "AF31")]
        [Column(Name = "CodContoANACdcDefaultRicavo")]
        public string ContoAnaliticoCdcDefaultRicavo { get; set; }
        
        // These are the revenue counterparts of the LavInt accounts at AFI12 and AFI14.
        [DataMember(Name = "AFI32")]
        [Column(Name = "CodContoAnaliticoLavIntAcqDefaultRicavo")]
        public string ContoAnaliticoAcqDefaultLavIntRicavo { get; set; }
        [DataMember(Name = "AFI33")]
        [Column(Name = "CodContoANACdcLavIntDefaultRicavo")]
        public string ContoAnaliticoCdcDefaultLavIntRicavo { get; set; }
    }
}
