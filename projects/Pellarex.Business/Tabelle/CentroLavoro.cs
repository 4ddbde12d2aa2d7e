/*
 * Holds a work-centre row: code, description, a critical flag, codes for department, standard
 * machine and standard operator, cost centre and sub-centre, and default analytic account codes.
 * Each property is tied to an ETableDefinition.CentriLavoro column. Each is serialized under a
 * short CL-numbered name rather than its property name.
 */
namespace Pellarex.Tabelle
{
    using Pellarex.Enum;
    using Pellarex.EstroAF;
    using System.Runtime.Serialization;

    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { ETableName.CentriLavoro })]
    public class CentroLavoro : EntityDataInfoBase
    {
        #region Constructors

        public CentroLavoro() : base() { }

        #endregion

        #region Properties

        // The Name values fix the wire element names, so renaming a property leaves the contract
        // alone, while changing a CL code breaks peers. With no Order set, DataContractSerializer
        // emits members alphabetically by Name, so CL01 through CL17 come out in numbered order.
        [DataMember(Name = "CL01")]
        [Column(Name = ETableDefinition.CentriLavoro.CodCentro)]
        public string Centro { get; set; }

        [DataMember(Name = "CL02")]
        [Column(Name = ETableDefinition.CentriLavoro.Descrizione)]
        public string Descrizione { get; set; }

        [DataMember(Name = "CL03")]
        [Column(Name = ETableDefinition.CentriLavoro.Critico)]
        public bool Critico { get; set; }

        [DataMember(Name = "CL04")]
        [Column(Name = ETableDefinition.CentriLavoro.CodReparto)]
        public string Reparto { get; set; }

        // MacchinarioStandard and PersonaleStandard store codes (CodMacchina, CodOperaio), not
        // entity objects; Macchinario.CentroLavoro refers back to a centre by code in the same
        // way.
        [DataMember(Name = "CL05")]
        [Column(Name = ETableDefinition.CentriLavoro.CodMacchina)]
        public string MacchinarioStandard { get; set; }

        [DataMember(Name = "CL06")]
        [Column(Name = ETableDefinition.CentriLavoro.CodOperaio)]
        public string PersonaleStandard { get; set; }

        [DataMember(Name = "CL07")]
        [Column(Name = ETableDefinition.CentriLavoro.CodCdc)]
        public string CentroDiCosto { get; set; }

        [DataMember(Name = "CL08")]
        [Column(Name = ETableDefinition.CentriLavoro.CodSottoCdc)]
        public string Sottocentro { get; set; }

        // CL09 to CL12 are the Com and Cdc default accounts and their LavInt variants, and CL14 to
        // CL17 repeat all four with the Ricavo suffix. In CL11 and CL12 the word order differs
        // between property and column names (ComDefaultLavInt against LavIntComDefault).
        [DataMember(Name = "CL09")]
        [Column(Name = ETableDefinition.CentriLavoro.CodContoANAComDefault)]
        public string ContoAnaliticoComDefault { get; set; }

        [DataMember(Name = "CL10")]
        [Column(Name = ETableDefinition.CentriLavoro.CodContoANACdcDefault)]
        public string ContoAnaliticoCdcDefault { get; set; }

        [DataMember(Name = "CL11")]
        [Column(Name = ETableDefinition.CentriLavoro.CodContoANALavIntComDefault)]
        public string ContoAnaliticoComDefaultLavInt { get; set; }

        [DataMember(Name = "CL12")]
        [Column(Name = ETableDefinition.CentriLavoro.CodContoANACdcLavIntDefault)]
        public string ContoAnaliticoCdcDefaultLavInt { get; set; }

        [DataMember(Name = "CL13")]
        [Column(Name = ETableDefinition.CentriLavoro.CodLivelloIspezione)]
        public string LivelloIspezione { get; set; }

        [DataMember(Name = "CL14")]
        [Column(Name = ETableDefinition.CentriLavoro.CodContoANAComDefaultRicavo)]
        public string ContoAnaliticoComDefaultRicavo { get; set; }

        [DataMember(Name = "CL15")]
        [Column(Name = ETableDefinition.CentriLavoro.CodContoANACdcDefaultRicavo)]
        public string ContoAnaliticoCdcDefaultRicavo { get; set; }

        [DataMember(Name = "CL16")]
        [Column(Name = ETableDefinition.CentriLavoro.CodContoANALavIntComDefaultRicavo)]
        public string ContoAnaliticoComDefaultLavIntRicavo { get; set; }

        [DataMember(Name = "CL17")]
        [Column(Name = ETableDefinition.CentriLavoro.CodContoANACdcLavIntDefaultRicavo)]
        public string ContoAnaliticoCdcDefaultLavIntRicavo { get; set; }

        #endregion
    }
}
