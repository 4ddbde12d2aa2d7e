/*
 * Describes a processing item: its code, description, article type, base unit and unit cost, plus
 * default analytic accounts for jobs and for cost centres. The accounts come in sets for internal
 * processing (LavInt) and for revenue (Ricavo). Descriptions exist only for the four cost-side
 * accounts, not for the revenue ones. Each property has a public setter and a DataMember name from
 * LA1 to LA19 that fixes its wire name independently of the property name.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Runtime.Serialization;

namespace Pellarex.Analitica
{
    [DataContract(Namespace = "http://www.pellarex.it/entity")]
    [EDICachable(CardItemNames = new string[] { "LavorazioniEsterne" })]
    public class LavorazioniAnalitiche : EntityDataInfoBase
    {

        public LavorazioniAnalitiche() : base()
        {

        }

        // Lavorazione is stored under CodArt and serialized as LA1, so neither the column nor the
        // wire name follows the property name.
        [DataMember(Name = "LA1")]
        [Column(Name = "CodArt")]
        public string Lavorazione { get; set; }

        [DataMember(Name = "LA2")]
        [Column(Name = nameof(Descrizione))]
        public string Descrizione { get; set; }

        [DataMember(Name = "LA3")]
        [Column(Name = "TipoArticolo")]
        public TipoArticolo TipologiaArticolo { get; set; }

        [DataMember(Name = "LA4")]
        [Column(Name = "CodUnMisBase")]
        public string UnitaMisura { get; set; }

        // Each default account code is paired with a description property right after it (LA5 with
        // LA6, LA7 with LA8). The two values are independent, and nothing here keeps them in step.
        [DataMember(Name = "LA5")]
        [Column(Name = "CodContoANAAcqComDefault")]
        public string ContoAnaliticoCommessaDefault { get; set; }

        [DataMember(Name = "LA6")]
        [Column(Name = "DescrizioneContoAnaliticoAcqCom")]
        public string DescrizioneContoAnaliticoCommessaDefault { get; set; }

        [DataMember(Name = "LA7")]
        [Column(Name = "CodContoANACdcAcq")]
        public string ContoAnaliticoCdcDefault { get; set; }

        [DataMember(Name = "LA8")]
        [Column(Name = "DescrizioneContoAnaliticoAcqCdc")]
        public string DescrizioneContoAnaliticoCdcDefault { get; set; }

        // CostoUnitario maps to ImportoCosto. Because it is a decimal, an amount such as 12.35 is
        // held exactly, with no binary rounding.
        [DataMember(Name = "LA9")]
        [Column(Name = "ImportoCosto")]
        public decimal CostoUnitario { get; set; }

        [DataMember(Name = "LA10")]
        [Column(Name = "CodContoANAAcqComLavIntDefault")]
        public string ContoAnaliticoCommessaLavIntDefault { get; set; }

        [DataMember(Name = "LA11")]
        [Column(Name = "DescrizioneContoAnaliticoAcqComLavInt")]
        public string DescrizioneContoAnaliticoCommessaLavIntDefault { get; set; }

        [DataMember(Name = "LA12")]
        [Column(Name = "CodContoANACdcLavIntAcq")]
        public string ContoAnaliticoCdcLavIntDefault { get; set; }

        [DataMember(Name = "LA13")]
        [Column(Name = "DescrizioneContoAnaliticoAcqCdcLavInt")]
        public string DescrizioneContoAnaliticoCdcDefaultLavInt { get; set; }

        // These are the cost centre and sub-centre codes for external processing (LavEst), stored
        // under CodCdcLavEst and CodSottoCdcLavEst.
        [DataMember(Name = "LA14")]
        [Column(Name = "CodCdcLavEst")]
        public string CentroDiCostoLavEst { get; set; }

        [DataMember(Name = "LA15")]
        [Column(Name = "CodSottoCdcLavEst")]
        public string SottocentroLavEst { get; set; }

        // These are the revenue counterparts of the accounts at LA5, LA7, LA10 and LA12, and they
        // have no description properties of their own.
        [DataMember(Name = "LA16")]
        [Column(Name = "CodContoANAAcqComDefaultRicavo")]
        public string ContoAnaliticoCommesseDefaultRicavo { get; set; }

        [DataMember(Name = "LA17")]
        [Column(Name = "CodContoANACdcAcqRicavo")]
        public string ContoAnaliticoCdcDefaultRicavo { get; set; }

        [DataMember(Name = "LA18")]
        [Column(Name = "CodContoANAAcqComLavIntDefaultRicavo")]
        public string ContoAnaliticoCommesseLavIntDefaultRicavo { get; set; }

        [DataMember(Name = "LA19")]
        [Column(Name = "CodContoANACdcLavIntAcqRicavo")]
        public string ContoAnaliticoCdcLavIntDefaultRicavo { get; set; }

    }
}
