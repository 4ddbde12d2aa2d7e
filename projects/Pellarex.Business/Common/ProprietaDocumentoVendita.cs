/*
 * Extends ProprietaDocumentoOperativo with settings for sales documents: agent commission types,
 * four purchase value types, transport sheet copies and parties, provisional ledger section,
 * prepaid order type, intervention, contract and packing list classes, and flags for blanket
 * orders and purchase cost movements. DataMember names are short fixed codes PV01 to PV33, so the
 * serialized element names stay fixed when a property is renamed. Column attributes are written as
 * EstroAF.Column because this file does not import that namespace.
 */
using Pellarex.Enum;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Serialization;

namespace Pellarex.Common
{
    [DataContract(Namespace = "http://www.pellarex.example/entity")]
    [EstroAF.EDICachable(CardItemNames = new[] { "ProprietaDocEme", "ProprietaInterventi", "CausaliMagazzino", "StatoOfferta", "StatoRichiestaOffertaFornitore", "ProprietaContratti", "ProprietaPackingList" })]
    public class ProprietaDocumentoVendita : ProprietaDocumentoOperativo
    {
        #region Public Constructors

        // Runs after the base constructor, so whatever value the base assigns to
        // UtilizzaDataRegistrazioneInConsegna is replaced by false for sales documents.
        public ProprietaDocumentoVendita()
        {
            UtilizzaDataRegistrazioneInConsegna = false;
        }

        #endregion Public Constructors

        #region Public Properties

        // The serialized name PV01 is separate from the column name TipoPercAgente1; changing
        // either one affects only the serializer or only the column mapping.
        [DataMember(Name = "PV01")]
        [EstroAF.Column(Name = "TipoPercAgente1")]
        public TipoProvvigioneAgente TipoProvvigioneAgente1 { get; protected set; }

        [DataMember(Name = "PV02")]
        [EstroAF.Column(Name = "TipoPercAgente2")]
        public TipoProvvigioneAgente TipoProvvigioneAgente2 { get; protected set; }

        // The four purchase value types use codes PV03 to PV06 and columns TipoValoreAcquisto1 to
        // TipoValoreAcquisto4, matching their suffix numbers.
        [DataMember(Name = "PV03")]
        [EstroAF.Column(Name = "TipoValoreAcquisto1")]
        public TipoValoreAcquisto ValoreAcquisto1 { get; protected set; }

        [DataMember(Name = "PV04")]
        [EstroAF.Column(Name = "TipoValoreAcquisto2")]
        public TipoValoreAcquisto ValoreAcquisto2 { get; protected set; }

        [DataMember(Name = "PV05")]
        [EstroAF.Column(Name = "TipoValoreAcquisto3")]
        public TipoValoreAcquisto ValoreAcquisto3 { get; protected set; }

        [DataMember(Name = "PV06")]
        [EstroAF.Column(Name = "TipoValoreAcquisto4")]
        public TipoValoreAcquisto ValoreAcquisto4 { get; protected set; }

        // Overrides the base NoteInTesta only to map it to the NoteClientiInTesta column, and no
        // DataMember is declared on this override.
        [EstroAF.Column(Name = "NoteClientiInTesta")]
        public override bool NoteInTesta { get; protected set; }

        [DataMember(Name = "PV07")]
        [EstroAF.Column(Name = "EvasioneQtaOfferta")]
        public bool EvasioneQtaOfferta { get; protected set; }

        [DataMember(Name = "PV08")]
        [EstroAF.Column(Name = "AbilitaSchedaDiTrasporto")]
        public bool AbilitaSchedaDiTrasporto { get; protected set; }

        [DataMember(Name = "PV09")]
        [EstroAF.Column(Name = "CopiaVettore1")]
        public bool CopiaVettore1 { get; protected set; }

        [DataMember(Name = "PV10")]
        [EstroAF.Column(Name = "CopiaCommittente")]
        public bool CopiaCommittente { get; protected set; }

        [DataMember(Name = "PV11")]
        [EstroAF.Column(Name = "CopiaProprietarioMerce")]
        public bool CopiaProprietarioMerce { get; protected set; }

        [DataMember(Name = "PV12")]
        [EstroAF.Column(Name = "CopiaCaricatore")]
        public bool CopiaCaricatore { get; protected set; }

        // Committente and proprietario merce are typed as TipoAnagraficaSchedaTrasporto, while the
        // loader at PV15 is held only as an integer id from IdCaricatore.
        [DataMember(Name = "PV13")]
        [EstroAF.Column(Name = "TipoCommittente")]
        public TipoAnagraficaSchedaTrasporto TipoCommittente { get; protected set; }

        [DataMember(Name = "PV14")]
        [EstroAF.Column(Name = "TipoProprietarioMerce")]
        public TipoAnagraficaSchedaTrasporto TipoProprietarioMerce { get; protected set; }

        [DataMember(Name = "PV15")]
        [EstroAF.Column(Name = "IdCaricatore")]
        public int Caricatore { get; protected set; }

        [DataMember(Name = "PV16")]
        [EstroAF.Column(Name = "TipoLuogoCarico")]
        public TipoLuogoCaricoSchedaTrasporto TipoLuogoCarico { get; protected set; }

        [DataMember(Name = "PV17")]
        [EstroAF.Column(Name = "CopiaLuogoCarico")]
        public bool CopiaLuogoCarico { get; protected set; }

        [DataMember(Name = "PV18")]
        [EstroAF.Column(Name = "CopiaLuogoScarico")]
        public bool CopiaLuogoScarico { get; protected set; }

        // Codes jump from PV18 to PV22, so PV19 to PV21 are not used by any property in this
        // class.
        [DataMember(Name = "PV22")]
        [EstroAF.Column(Name = "SezionaleContabileProvv")]
        public string SezionaleContabileProvvisorie { get; protected set; }

        // The property name differs from its column: TipoDocumentoPrepagati is read from
        // TipoOrdine.
        [DataMember(Name = "PV23")]
        [EstroAF.Column(Name = "TipoOrdine")]
        public TipoOrdinePrepagati TipoDocumentoPrepagati { get; protected set; }

        [DataMember(Name = "PV24")]
        [EstroAF.Column(Name = "CodClasseIntervento")]
        public string ClasseIntervento { get; protected set; }

        [DataMember(Name = "PV25")]
        [EstroAF.Column(Name = "CodClasseContratto")]
        public string ClasseContratto { get; protected set; }

        // Declared as a bool although its column is named TipoAnagraficaClienteDefaultOfferte, so
        // the stored value is read as a flag.
        [DataMember(Name = "PV26")]
        [EstroAF.Column(Name = "TipoAnagraficaClienteDefaultOfferte")]
        public bool ClienteDefaultInOfferta { get; protected set; }

        [DataMember(Name = "PV27")]
        [EstroAF.Column(Name = "PermettiImportazioneDDTInFatturaAcc")]
        public bool PermettiImportazioneDDTInFatturaAccompagnatoria { get; protected set; }
        [DataMember(Name = "PV28")]
        [EstroAF.Column(Name = "UtilizzaBarCodePerColli")]
        public bool UtilizzaBarCodePerColli { get; protected set; }
        [DataMember(Name = "PV29")]
        [EstroAF.Column(Name = "CodClassePackingList")]
        public string ClassePackingList { get; protected set; }
        [DataMember(Name = "PV30")]
        [EstroAF.Column(Name = "ControlloRiempimentoColloSuNumeroConfezioni")]
        public bool ControlloRiempimentoColloSuNumeroConfezioni { get; protected set; }
        [DataMember(Name = "PV31")]
        [EstroAF.Column(Name = "OrdineQuadro")]
        public bool OrdineQuadro { get; protected set; }
        // This flag and CausaleMovimentoCostoAcquisto below are the last codes, PV32 and PV33, and
        // sit side by side as separate columns.
        [DataMember(Name = "PV32")]
        [EstroAF.Column(Name = "GeneraMovimentoCostoAcquisto")]
        public bool GeneraMovimentoCostoAcquisto { get; protected set; }
        [DataMember(Name = "PV33")]
        [EstroAF.Column(Name = "CausaleMovimentoCostoAcquisto")]
        public string CausaleMovimentoCostoAcquisto { get; protected set; }

        #endregion Public Properties
    }
}
