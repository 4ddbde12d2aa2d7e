/*
 * Holds company-level production settings on top of the inherited ParametriAzienda members: string
 * codes for classes, reasons, warehouses, default work center, machine and worker, plus boolean
 * switches for waste, WIP withdrawal, costing and phase handling. Each property has three
 * independent names: the C# name, a short serialized DataMember name (PAP01 to PAP39) and a Column
 * name. The class has no logic of its own; every member is a plain auto-property, so values only
 * change through assignment or serialization.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    /// <summary>
    /// The contract namespace is part of the identity of every serialized member, so changing it
    /// stops data written under the old namespace from matching this type.
    /// </summary>
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ParametriAziendaProduzione : ParametriAzienda
    {

        #region Constructors

        /// <summary>
        /// DataContractSerializer creates instances without running constructors, so defaults
        /// placed here would not apply to deserialized objects; members missing from the data stay
        /// false or null.
        /// </summary>
        public ParametriAziendaProduzione()
        {
        }
        #endregion

        /// <summary>
        /// The short DataMember names decouple the wire format from property names, so renaming
        /// ClasseOrdine is harmless but changing PAP01 is not. The Column name CodClasse also
        /// differs from the property name, so look up stored fields by the attribute value.
        /// </summary>
        [DataMember(Name = "PAP01")]
        [Column(Name = "CodClasse")]
        public string ClasseOrdine { get; set; }

        /// <summary>
        /// A bool member left unset reads as false, so each switch in this class is off until the
        /// data turns it on.
        /// </summary>
        [DataMember(Name = "PAP02")]
        [Column(Name = "GestisciSfrido")]
        public bool GestisciSfrido { get; set; }

        [DataMember(Name = "PAP03")]
        [Column(Name = "UtilizzaPrelievo")]
        public bool GestisciPrelievoWIP { get; set; }

        [DataMember(Name = "PAP04")]
        [Column(Name = "CodCauSL")]
        public string CausaleCaricoPF { get; set; }

        [DataMember(Name = "PAP05")]
        [Column(Name = "CodDepSL")]
        public string DepositoCaricoPF { get; set; }

        [DataMember(Name = "PAP06")]
        [Column(Name = "CodCauWIP")]
        public string CausaleCaricoMPWIP { get; set; }

        [DataMember(Name = "PAP07")]
        [Column(Name = "CodDepWIP")]
        public string DepositoWIP { get; set; }

        [DataMember(Name = "PAP08")]
        [Column(Name = "CodCauMPPrel")]
        public string CausaleScaricoMPWIP { get; set; }

        [DataMember(Name = "PAP09")]
        [Column(Name = "CodCauMP")]
        public string CausaleScaricoMP { get; set; }

        [DataMember(Name = "PAP10")]
        [Column(Name = "CodCauSfrido")]
        public string CausaleCaricoSfrido { get; set; }

        [DataMember(Name = "PAP11")]
        [Column(Name = "CodDepSfrido")]
        public string DepositoCaricoSfrido { get; set; }

        [DataMember(Name = "PAP12")]
        [Column(Name = "ValorizConsuntivo")]
        public bool ValorizzaConsuntivoMP { get; set; }

        [DataMember(Name = "PAP13")]
        [Column(Name = "UtilizzaTurni")]
        public bool UtilizzaIntervalloOre { get; set; }

        [DataMember(Name = "PAP14")]
        [Column(Name = "ValorizConsuntivoFasi")]
        public bool ValorizzaConsuntivoFasi { get; set; }

        [DataMember(Name = "PAP15")]
        [Column(Name = "Sovralavorazione")]
        public bool SovraLavorazione { get; set; }

        [DataMember(Name = "PAP16")]
        [Column(Name = "Sovrapproduzione")]
        public bool SovraProduzione { get; set; }

        [DataMember(Name = "PAP17")]
        [Column(Name = "GeneraAnaliticaComPrelVers")]
        public bool GeneraAnaliticaComPrelVers { get; set; }

        /// <summary>
        /// Unlike most members here, the setter is protected, so outside code cannot assign it,
        /// while DataContractSerializer can still fill it.
        /// </summary>
        [DataMember(Name = "PAP18")]
        [Column(Name = "CodCausaleANAComGenerazioneOrdini")]
        public string CausaleAnaliticaGenerazioneOrdini { get; protected set; }

        /// <summary>
        /// Gestione movimentazione verso il gestionale
        /// </summary>
        [DataMember(Name = "PAP35")]
        [Column(Name = "TipoValorizzazioneAnalitica")]
        public TipoValorizzazioneAnalitica TipoValorizzazioneAnalitica { get; protected set; }

        /// <summary>
        /// These members are declared out of numeric order. With no Order set,
        /// DataContractSerializer writes this class's members alphabetically by Name, after the
        /// base class members, so PAP35 and PAP36 come after PAP34, not after PAP18.
        /// </summary>
        [DataMember(Name = "PAP36")]
        [Column(Name = "MovimentoAnaliticoDettagliato")]
        public bool MovimentoAnaliticoDettagliato { get; protected set; }

        [DataMember(Name = "PAP19")]
        [Column(Name = "CodClasseMPS")]
        public string ClasseMPS { get; set; }

        [DataMember(Name = "PAP20")]
        [Column(Name = "AvanzaFaseExt")]
        public bool AvanzaFaseEsterte { get; set; }

        [DataMember(Name = "PAP21")]
        [Column(Name = "CodCausaleAvanzamentoFaseExt")]
        public string CausaleAvanzamentoLavorazioneEsterna { get; set; }

        [DataMember(Name = "PAP22")]
        [Column(Name = "DeltaQtaLavorata")]
        public bool DeltaQtaLavorata { get; set; }

        [DataMember(Name = "PAP23")]
        [Column(Name = "CodCausaleFasiEsterne")]
        public string CausaleDefaultFasiEsterne { get; set; }

        [DataMember(Name = "PAP24")]
        [Column(Name = "CodCausaleFasiInterne")]
        public string CausaleDefaultFasiInterne { get; set; }

        [DataMember(Name = "PAP25")]
        [Column(Name = "CodCausaleFasiAttrezzaggio")]
        public string CausaleDefaultFasiAttrezzaggio { get; set; }

        /// <summary>
        /// CentroDiLavoroDefault, MacchinaDefault and OperaioDefault are plain string codes.
        /// Nothing in this class checks that they match existing records, and an unset value stays
        /// null.
        /// </summary>
        [DataMember(Name = "PAP26")]
        [Column(Name = "CodCentro")]
        public string CentroDiLavoroDefault { get; set; }

        [DataMember(Name = "PAP27")]
        [Column(Name = "CodMacchina")]
        public string MacchinaDefault { get; set; }

        [DataMember(Name = "PAP28")]
        [Column(Name = "CodOperaio")]
        public string OperaioDefault { get; set; }

        [DataMember(Name = "PAP29")]
        [Column(Name = "DettagliMovimentazioneObbligatoriTestaOP")]
        public bool DettagliMovimentazioneObbligatoriTestaOP { get; set; }

        [DataMember(Name = "PAP30")]
        [Column(Name = "CaricaDettagliAutomaticiTestaOP")]
        public bool CaricaDettagliAutomaticiTestaOP { get; set; }

        [DataMember(Name = "PAP31")]
        [Column(Name = "DettagliMovimentazioneObbligatoriMateriePrime")]
        public bool DettagliMovimentazioneObbligatoriMateriePrime { get; set; }

        [DataMember(Name = "PAP32")]
        [Column(Name = "ScaricaDettagliAutomaticiMateriePrime")]
        public bool ScaricaDettagliAutomaticiMateriePrime { get; set; }

        [DataMember(Name = "PAP33")]
        [Column(Name = "BloccaModificaRigaOrdineProdotta")]
        public bool BloccaModificaRigaOrdineProdotta { get; set; }

        [DataMember(Name = "PAP34")]
        [Column(Name = "UtilizzaIntervalloOre")]
        public bool UtilizzaTurni { get; set; }

        /// <summary>
        /// Although it is declared before PAP37 and PAP38, PAP39 is serialized after them because
        /// the Name value sets the order.
        /// </summary>
        [DataMember(Name = "PAP39")]
        [Column(Name = "EmailErroriComandoProduzione")]
        public string EmailErroriComandoProduzione { get; set; }


        [DataMember(Name = "PAP37")]
        [Column(Name = "CalcolaImpegnatoProduzioneDaRapportoFabbisogno")]
        public bool CalcolaImpegnatoProduzioneDaRapportoFabbisogno { get; set; }


        [DataMember(Name = "PAP38")]
        [Column(Name = "NuovaRigaQtaZeroProduzione")]
        public bool NuovaRigaQtaZeroProduzione { get; set; }

    }
}
