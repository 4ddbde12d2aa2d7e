/*
 * Holds one company bank relationship as a flat set of auto-properties with no logic or validation
 * of its own. Each property has DataMember, so it is included in data-contract serialization under
 * the entity namespace. Each also has a Column attribute naming the column it binds to, which
 * often differs from the property name. The properties are grouped by region: general account,
 * bank charges, bank orders, receivable bills, portfolio bills, RB data, advances and advance
 * presentation. Most account groups repeat the same set: account code, Cdc and Com flags, balance
 * section, allocation model and block date.
 */
using System;

using Pellarex.EstroAF;
using System.Runtime.Serialization;

using EdiEnum = Pellarex.Enum;

namespace Pellarex.Common
{
    [EDICachable(CardItemNames = new[] { "BancheDitta", "PianoDeiConti" })]
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class BancaDitta : EntityDataInfoBase
    {
        // Nothing is assigned here, so every property starts at its type default: strings null,
        // numbers zero, bools false, enums at their zero value and DateTime properties at
        // DateTime.MinValue.
        public BancaDitta()
        { 
            
        }

        #region Proprietà

        #region [Campi del piano dei conti personalizzati]

        // The binding comes from the Column Name string, not the property name, so a property can
        // be renamed without touching its column, while editing a Name string moves the binding.
        [DataMember][Column(Name = "IdBanca")]
        public int IdBanca { get; set; }

        [DataMember]
        [Column(Name = "TipoRapporto")]
        public EdiEnum.TipoRapporto TipoRapporto { get; set; }

        // The property is called Divisa but binds to column CodDivisa, so anything addressing the
        // column by name must use CodDivisa.
        [DataMember]
        [Column(Name = "CodDivisa")]
        public string Divisa { get; set; }

        // The account code and the five properties after it share the ContoContabile prefix; later
        // regions repeat the same shape with their own prefixes.
        [DataMember][Column(Name = "CodConto")]
        public string CodiceContoContabile { get; set; }

        [DataMember]
        [Column(Name = "GeneraMovCdc")]
        public bool ContoContabileGeneraCdc { get; set; }

        [DataMember]
        [Column(Name = "GeneraMovCom")]
        public bool ContoContabileGeneraCom { get; set; }

        [DataMember]
        [Column(Name = "SezioneBilancio")]
        public EdiEnum.SezioneBilancio ContoContabileSezioneBilancio { get; set; }

        [DataMember]
        [Column(Name = "CodRipartoAna")]
        public string ContoContabileModelloRiparto { get; set; }

        // DateTime is non-nullable here, so an unset block date reads DateTime.MinValue rather
        // than null, and a check for no block date has to compare against that value.
        [DataMember]
        [Column(Name = "DataBlocco")]
        public DateTime ContoContabileDataBlocco { get; set; }
        #endregion
        #region [Campi del PDC personalizzati per le spese bancarie]

        // Like the general account group, the Cdc, Com, balance section, allocation model and
        // block date properties here carry the ContoSpese prefix, while the account code's column
        // is CodContoSpese.
        [DataMember][Column(Name = "CodContoSpese")]
        public string CodiceContoSpese { get; set; }
        [DataMember]
        [Column(Name = "ContoSpeseGeneraCdc")]
        public bool ContoSpeseGeneraCdc { get; set; }
        [DataMember]
        [Column(Name = "ContoSpeseGeneraCom")]
        public bool ContoSpeseGeneraCom { get; set; }
        [DataMember]
        [Column(Name = "ContoSpeseSezBil")]
        public EdiEnum.SezioneBilancio ContoSpeseSezioneBilancio { get; set; }
        [DataMember]
        [Column(Name = "ContoSpeseModelloRiparto")]
        public string ContoSpeseModelloRiparto { get; set; }
        // This block date, and every other DataBlocco property below, reads DateTime.MinValue when
        // unset, just like ContoContabileDataBlocco.
        [DataMember]
        [Column(Name = "ContoSpeseDataBlocco")]
        public DateTime ContoSpeseDataBlocco { get; set; }
        #endregion
        #region [Campi per le disposizioni bancarie]
        // The property Castelletto binds to column CastellettoEffetti, and DistintaAccorpata
        // further down binds to DistintaAccorpataDefault.
        [DataMember][Column(Name = "CastellettoEffetti")] public decimal Castelletto { get; set; }
        [DataMember][Column(Name = "SpesePresentazione")] public decimal SpesePresentazione { get; set; }
        [DataMember][Column(Name = "SpesePresentazioneFisse")] public bool SpesePresentazioneFisse { get; set; }
        // Amounts here are decimals with no range check, so zero or negative values are stored
        // exactly as they are set.
        [DataMember][Column(Name = "SpeseBonifico")] public decimal SpeseBonifico { get; set; }
        // This day count is a plain int; nothing here rejects zero or negative values.
        [DataMember][Column(Name = "NroGiorniRitornoInsoluto")] public int NroGiorniRitornoInsoluto { get; set; }
        [DataMember][Column(Name = "SpeseInsoluto")] public decimal SpeseInsoluto { get; set; }
        [DataMember][Column(Name = "TipoEffetti")] public EdiEnum.TipoAccreditoEffetti TipoEffetti { get; set; }
        [DataMember][Column(Name = "DistintaAccorpataDefault")] public bool DistintaAccorpata { get; set; }
        #endregion
        #region [Campi del piano dei conti personalizzati per gli effetti attivi - Universale Effetti]

        [DataMember][Column(Name = "Accettazione")] public bool GestisceAccettazione { get; set; }
        // CodiceContoEffettiAccettazione binds to CodContoEffettiAttivi, and the next four
        // properties bind to columns spelled ContoAccetazione with a single t, so those strings
        // must stay exactly as written to match.
        [DataMember][Column(Name = "CodContoEffettiAttivi")] public string CodiceContoEffettiAccettazione { get; set; }
        [DataMember][Column(Name = "ContoAccetazioneGeneraCdc")] public bool ContoAccettazioneGeneraCdc { get; set; }
        [DataMember][Column(Name = "ContoAccetazioneGeneraCom")] public bool ContoAccettazioneGeneraCom { get; set; }
        [DataMember][Column(Name = "ContoAccetazioneSezBil")] public EdiEnum.SezioneBilancio ContoAccettazioneSezioneBilancio { get; set; }
        [DataMember][Column(Name = "ContoAccetazioneModelloRiparto")] public string ContoAccettazioneModelloRiparto { get; set; }
        [DataMember][Column(Name = "ContoAccettazioneDataBlocco")] public DateTime ContoAccettazioneDataBlocco { get; set; }
        #endregion
        #region [Campi del piano dei conti personalizzati per gli effetti in portafoglio - Universale Effetti]
        // The portfolio group adds ContoPortafoglioGeneraScadenze, which the other groups lack;
        // its Cdc and Com columns are spelled ContoPortafolgio and its balance section and
        // allocation model columns ContoPortfoglio.
        [DataMember][Column(Name = "CodContoPortafoglio")] public string CodiceContoPortafoglio { get; set; }
        [DataMember][Column(Name = "ContoPortafoglioGeneraScadenze")] public bool ContoPortafoglioGeneraScadenze { get; set; }
        [DataMember][Column(Name = "ContoPortafolgioGeneraCdc")] public bool ContoPortafoglioGeneraCdc { get; set; }
        [DataMember][Column(Name = "ContoPortafolgioGeneraCom")] public bool ContoPortafoglioGeneraCom { get; set; }
        [DataMember][Column(Name = "ContoPortfoglioSezBil")] public EdiEnum.SezioneBilancio ContoPortafoglioSezioneBilancio { get; set; }
        [DataMember][Column(Name = "ContoPortfoglioModelloRiparto")] public string ContoPortafoglioModelloRiparto { get; set; }
        // The property name ContoportafoglioDataBlocco uses a lowercase p, unlike its siblings, so
        // references must use that exact casing.
        [DataMember][Column(Name = "ContoPortafoglioDataBlocco")] public DateTime ContoportafoglioDataBlocco { get; set; }
        #endregion
        #region [Campi per la RB]

        // Bank coordinates are all strings, so leading zeros in values such as ABI, CAB or the
        // account number are kept as set, and no length or format check is made here.
        [DataMember][Column(Name = "CodSIA")] public string CodiceSIA { get; set; }
        [DataMember][Column(Name = "Abi")] public string CodiceABI { get; set; }
        [DataMember][Column(Name = "Cab")] public string CodiceCAB { get; set; }
        [DataMember][Column(Name = "NumeroCc")] public string NumeroConto { get; set; }
        [DataMember][Column(Name = "CodiceCIN")] public string CodiceCIN { get; set; }
        // The IBAN country code and check digit are held as separate strings next to ABI, CAB, CIN
        // and account number, not as a single IBAN value.
        [DataMember][Column(Name = "CodicePaeseIBAN")] public string CodicePaeseIBAN { get; set; }
        [DataMember][Column(Name = "CheckDigitIBAN")] public string CheckDigitIBAN { get; set; }
        [DataMember][Column(Name = "Agenzia")] public string Agenzia { get; set; }
        [DataMember][Column(Name = "Citta")] public string Citta { get; set; }
        [DataMember][Column(Name = "Provincia")] public string Provincia { get; set; }
        [DataMember][Column(Name = "Descrizione")] public string Descrizione { get; set; }
        // BICBancaDitta binds to column CircuitoBancario.
        [DataMember][Column(Name = "CircuitoBancario")] public string BICBancaDitta { get; set; }
        [DataMember][Column(Name = "CodCUC")] public string CodiceCUC { get; set; }
        [DataMember][Column(Name = "IdentifCreditore")] public string IdentificativoCreditore { get; set; }
        [DataMember][Column(Name = "NomeBancaDF")] public string NomeBancaDocFinance { get; set; }

        [DataMember]
        [Column(Name = "RbnDF")] public string RbnDocFinance { get; set; }
        #endregion
        #region [Campi per gli anticipi]
        [DataMember][Column(Name = "TipoPresentazioneAnticipi")] public EdiEnum.TipoPresentazioneAnticipi TipoPresentazione { get; set; }
        // The percentages are decimals with no scale fixed here, so whether 5 means five percent
        // is left to the code that reads them.
        [DataMember][Column(Name = "PercentualeAnticipo")] public decimal PercentualeAnticipo { get; set; }
        [DataMember][Column(Name = "ImportoMinimo")] public decimal ImportoMinimo { get; set; }
        [DataMember][Column(Name = "TipoEstinzione")] public EdiEnum.TipoEstinzioneAnticipi TipoEstinzione { get; set; }
        [DataMember][Column(Name = "GiorniScadenza")] public int GiorniScadenza { get; set; }
        [DataMember][Column(Name = "SpeseDistintaAnticipi")] public decimal SpeseDistintaAnticipi { get; set; }
        [DataMember][Column(Name = "PercentualeCommissione")] public decimal PercentualeCommissione { get; set; }
        // Unlike CodiceContoSpese, this property keeps the Cod prefix; it is followed by the same
        // Cdc, Com, balance section, allocation model and block date set.
        [DataMember][Column(Name = "CodContoCommissioni")] public string CodContoCommissioni { get; set; }
        [DataMember][Column(Name = "ContoCommissioniGeneraCdc")] public bool ContoCommissioniGeneraCdc { get; set; }
        [DataMember][Column(Name = "ContoCommissioniGeneraCom")] public bool ContoCommissioniGeneraCom { get; set; }
        [DataMember][Column(Name = "ContoCommissioniSezBil")] public EdiEnum.SezioneBilancio ContoCommissioniSezioneBilancio { get; set; }
        [DataMember][Column(Name = "ContoCommissioniModelloRiparto")] public string ContoCommissioniModelloRiparto { get; set; }
        [DataMember][Column(Name = "ContoCommissioniDataBlocco")] public DateTime ContoCommissioniDataBlocco { get; set; }
        [DataMember][Column(Name = "RicalcolaScadenzaFatture")] public bool RicalcolaScadenzaFatture { get; set; }
        #endregion
        #region [Campi per gli anticipi per presentazione effetti]
        [DataMember][Column(Name = "CodPagamentoAnticipi")] public string CodPagamentoAnticipi { get; set; }
        // The transit account properties below are stored whatever this flag holds, since nothing
        // in the class links them to it.
        [DataMember][Column(Name = "UsaContoTransitorio")] public bool UsaContoTransitorio { get; set; }
        [DataMember][Column(Name = "CodContoTransitorio")] public string CodContoTransitorio { get; set; }
        [DataMember][Column(Name = "ContoTransitorioGeneraCdc")] public bool ContoTransitorioGeneraCdc { get; set; }
        [DataMember][Column(Name = "ContoTransitorioGeneraCom")] public bool ContoTransitorioGeneraCom { get; set; }
        [DataMember][Column(Name = "ContoTransitorioSezBil")] public EdiEnum.SezioneBilancio ContoTransitorioSezioneBilancio { get; set; }
        [DataMember][Column(Name = "ContoTransitorioModelloRiparto")] public string ContoTransitorioModelloRiparto { get; set; }
        // ContotransitorioDataBlocco uses a lowercase t in its property name, so references must
        // match that casing.
        [DataMember][Column(Name = "ContoTransitorioDataBlocco")] public DateTime ContotransitorioDataBlocco { get; set; }
        // This identifier is a short, as is IdTipologiaPagamentoPortafoglio, while IdBanca is an
        // int, so values must fit the 16-bit range from -32768 to 32767.
        [DataMember][Column(Name = "IdTipologiaPagamentoAnticipi")] public short IdTipologiaPagamentoAnticipi { get; set; }
        #endregion
        #region[Campi nuovi anticipi 12.4]
        [DataMember][Column(Name = "CommissioniMandato")] public decimal CommissioniMandato { get; set; }
        [DataMember][Column(Name = "Codifica")] public EdiEnum.TipoCodifica Codifica { get; set; }
        [DataMember][Column(Name = "IdTipologiaPagamentoPortafoglio")] public short IdTipologiaPagamentoPortafoglio { get; set; }
        #endregion
        #endregion
    }
}
