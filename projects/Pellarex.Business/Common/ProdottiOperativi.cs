/*
 * Describes an operational product's sales and purchase data as a data-contract entity built on
 * ProdottiBase: units of measure, sales price and purchase cost, up to four percentage discounts
 * plus a value discount on each side, ledger and analytic accounts, cost centres, suppliers and
 * production settings. Each property carries a DataMember, so the serializer uses the property
 * name, and a Column attribute naming its stored column, which often differs from the property
 * name. Setters are protected, so values can be assigned only inside this class hierarchy or by a
 * serializer, not by callers.
 */
using Pellarex.Enum;
using Pellarex.EstroAF;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    public class ProdottiOperativi : ProdottiBase
    {
        #region Public Constructors

        /// <summary>
        /// Adds nothing to the base construction; ProdottiServizi chains to this constructor
        /// implicitly from both of its own.
        /// </summary>
        public ProdottiOperativi()
        {
        }

        #endregion Public Constructors

        #region Public Properties

        /// <summary>
        /// Column names are abbreviated and do not follow the property names (CodUnMisVend feeds
        /// UnitaMisuraVendita), so renaming a property leaves its column unchanged while renaming
        /// the attribute's Name changes which column it maps to.
        /// </summary>
        [DataMember]
        [Column(Name = "CodUnMisVend")]
        public string UnitaMisuraVendita { get; protected set; }

        [DataMember]
        [Column(Name = "CodUnMisAcq")]
        public string UnitaMisuraAcquisto { get; protected set; }

        [DataMember]
        [Column(Name = "PrezzoVendita")]
        public decimal PrezzoVendita { get; protected set; }

        /// <summary>
        /// The four sales discounts are kept as separate percentage columns PercSconto1 to
        /// PercSconto4; nothing in this class combines them into a net price.
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto1")]
        public decimal ScontoVendita1 { get; protected set; }

        [DataMember]
        [Column(Name = "PercSconto2")]
        public decimal ScontoVendita2 { get; protected set; }

        [DataMember]
        [Column(Name = "PercSconto3")]
        public decimal ScontoVendita3 { get; protected set; }

        [DataMember]
        [Column(Name = "PercSconto4")]
        public decimal ScontoVendita4 { get; protected set; }

        [DataMember]
        [Column(Name = "ScontoAValore")]
        public decimal ScontoAValoreVendite { get; protected set; }

        [DataMember]
        [Column(Name = "CostoAcquisto")]
        public decimal CostoAcquisto { get; protected set; }

        [DataMember]
        [Column(Name = "ImportoCosto")]
        public decimal ImportoCosto { get; protected set; }

        /// <summary>
        /// The purchase discounts mirror the sales ones, with the same column names plus the suffix
        /// Acq.
        /// </summary>
        [DataMember]
        [Column(Name = "PercSconto1Acq")]
        public decimal ScontoAcquisto1 { get; protected set; }

        [DataMember]
        [Column(Name = "PercSconto2Acq")]
        public decimal ScontoAcquisto2 { get; protected set; }

        [DataMember]
        [Column(Name = "PercSconto3Acq")]
        public decimal ScontoAcquisto3 { get; protected set; }

        [DataMember]
        [Column(Name = "PercSconto4Acq")]
        public decimal ScontoAcquisto4 { get; protected set; }

        [DataMember]
        [Column(Name = "ScontoAValoreAcq")]
        public decimal ScontoAValoreAcquisti { get; protected set; }

        [DataMember]
        [Column(Name = "CodCatScontoArt")]
        public string CategoriaScontoArticoloCliente { get; protected set; }

        [DataMember]
        [Column(Name = "CodCatScontoArtFornitore")]
        public string CategoriaScontoArticoloFornitore { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoVend")]
        public string ContropartitaVendita { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoAcq")]
        public string ContropartitaAcquisto { get; protected set; }

        [DataMember]
        [Column(Name = "CodCatProvvArt")]
        public string CategoriaProvvigioni { get; protected set; }

        [DataMember]
        [Column(Name = "CodStat")]
        public string CategoriaStatistica { get; protected set; }

        [DataMember]
        [Column(Name = "EsplodiNoteInAutomatico")]
        public bool EsplodiNoteInAutomatico { get; protected set; }

        [DataMember]
        [Column(Name = "NonStampareNoteEsplose")]
        public bool NonStampareNoteEsplose { get; protected set; }

        [DataMember]
        [Column(Name = "FattoreConversioneVariabile")]
        public bool FattoreConversioneVariabile { get; protected set; }

        /// <summary>
        /// Holds a supplier id read from IdFornitore, not a supplier object; FornitoreUltimo below
        /// does the same for IdUltFornitore.
        /// </summary>
        [DataMember]
        [Column(Name = "IdFornitore")]
        public int FornitorePreferenziale { get; protected set; }

        [DataMember]
        [Column(Name = "IdUltFornitore")]
        public int FornitoreUltimo { get; protected set; }

        /// <summary>
        /// Typed as the TipoArticoloProduzione enum, so the stored column value must match one of
        /// that enum's members.
        /// </summary>
        [DataMember]
        [Column(Name = "TipoArticoloProduzione")]
        public TipoArticoloProduzione TipoArticoloProduzione { get; protected set; }

        [DataMember]
        [Column(Name = "SoggettoARitenutaAccontoAttiva")]
        public bool SoggettoARitenutaAccontoAttiva { get; protected set; }

        [DataMember]
        [Column(Name = "EscludidaProvvigione")]
        public bool EscludidaProvvigione { get; protected set; }

        [DataMember]
        [Column(Name = "CodReparto")]
        public string Reparto { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoANAVenComDefault")]
        public string ContoAnaliticoCommessaVendite { get; protected set; }

        /// <summary>
        /// Description columns are not named in step with their codes: the sales one is
        /// DescrizioneCodContoANAVenComDefault, while the purchase one at the next pair is
        /// DescrizioneContoANAComAcq, so each must be matched by its own attribute.
        /// </summary>
        [DataMember]
        [Column(Name = "DescrizioneCodContoANAVenComDefault")]
        public string DescrizioneContoAnaliticoCommessaVendite { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoANAAcqComDefault")]
        public string ContoAnaliticoCommessaAcquisti { get; protected set; }

        [DataMember]
        [Column(Name = "DescrizioneContoANAComAcq")]
        public string DescrizioneContoAnaliticoCommessaAcquisti { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoANACdcVen")]
        public string ContoAnaliticoCDCVendite { get; protected set; }

        [DataMember]
        [Column(Name = "DescrizioneCodContoANACdcVen")]
        public string DescrizioneContoAnaliticoCDCVendite { get; protected set; }

        [DataMember]
        [Column(Name = "CodContoANACdcAcq")]
        public string ContoAnaliticoCDCAcquisti { get; protected set; }

        [DataMember]
        [Column(Name = "DescrizioneContoANACdcAcq")]
        public string DescrizioneContoAnaliticoCdcAcquisti { get; protected set; }
        /// <summary>
        /// Line, cost centre and sub cost centre codes are plain strings, each with its own column,
        /// and separate cost centres are kept for purchases and sales.
        /// </summary>
        [DataMember]
        [Column(Name = "CodLineaProdotto")]
        public string LineaProdotto { get; protected set; }
        [DataMember]
        [Column(Name = "CodCdcAcq")]
        public string CentroDiCostoAcq { get; protected set; }
        [DataMember]
        [Column(Name = "CodSottoCdcAcq")]
        public string SottoCentroDiCostoAcq { get; protected set; }
        [DataMember]
        [Column(Name = "CodCdcVen")]
        public string CentroDiCostoVen { get; protected set; }
        [DataMember]
        [Column(Name = "CodSottoCdcVen")]
        public string SottoCentroDiCostoVen { get; protected set; }

        [DataMember]
        [Column(Name = "CodAnagLavorazioni")]
        public string AnagraficaLavorazioni { get; protected set; }

        [DataMember]
        [Column(Name = "CodDeposito")]
        public string Deposito { get; protected set; }

        /// <summary>
        /// The only property here whose name is the same as its column name.
        /// </summary>
        [DataMember]
        [Column(Name = "CodFamRifEsplosi")]
        public string CodFamRifEsplosi { get; protected set; }
        #endregion Public Properties
    }
}
