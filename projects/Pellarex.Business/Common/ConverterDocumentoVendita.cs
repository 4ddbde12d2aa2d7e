/*
 * Copies a sale document's header, PA references, footer and per-row agent details onto a
 * destination document during conversion, on top of what ConverterOperativo copies. ConvertTesta
 * and ConvertCoda each run their base version first and then overlay fields. Many fields are
 * copied only when the source holds a value, so values already on the destination survive empty
 * source fields. The crossArea flag, set when the source is a purchase document, limits header
 * conversion to copying matching extension fields and makes the agent-detail helpers do nothing.
 * The row helpers depend on each other's ids: AssegnaDettagliAgenti clones a source row's agent
 * details into the destination, AggiornaIdRigaDettaglioAgenti moves them onto the new row, and
 * AggiornaDettaglioAgenti, which finds them by the new row id, recalculates discount and
 * commission.
 */
using Pellarex.Acquisti;
using Pellarex.Agenti;
using Pellarex.Common;
using Pellarex.Enum;
using Pellarex.EstroAF;
using Pellarex.Operativi;
using Pellarex.Vendite;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pellarex.Common
{
    /// <summary>Specializzazione della classe di conversione documenti per i documenti di vendita.</summary>
    public class ConverterDocumentoVendita : ConverterOperativo
    {
        /// <summary>Entity della destinazione castata in DocumentoVenditaEntity.</summary>
        protected DocumentoVenditaEntity mEntityDestinazioneVendita { get { return (DocumentoVenditaEntity)mEntityDestinazione; } }
        /// <summary>Entity della sorgente castata in DocumentoVenditaEntity.</summary>
        protected DocumentoVenditaEntity mEntitySorgenteVendita { get { return (DocumentoVenditaEntity)mEntitySorgente; } }

        /// <summary>Inizializza una nuova istanza della classe ConverterDocumentoVendita.</summary>
        /// <param name="entitySorgente">Entity sorgente.</param>
        /// <param name="entityDestinazione">Entity destinazione.</param>
        public ConverterDocumentoVendita(DocumentoVenditaEntity entitySorgente, DocumentoVenditaEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
        }

        /// <summary>Inizializza una nuova istanza della classe ConverterDocumentoVendita.</summary>
        /// <param name="entitySorgente">Entity sorgente di tipo Acquisto.</param>
        /// <param name="entityDestinazione">Entity destinazione di tipo Vendita.</param>
        public ConverterDocumentoVendita(Pellarex.Acquisti.DocumentoAcquistoEntity entitySorgente, DocumentoVenditaEntity entityDestinazione)
            : base(entitySorgente, entityDestinazione)
        {
            // In this class only this constructor sets crossArea. With it set, ConvertTesta skips
            // the sale-specific header copy and takes the extension-field branch, and
            // AssegnaDettagliAgenti and AggiornaIdRigaDettaglioAgenti return without changing
            // anything.
            this.crossArea = true;
        }

        /// <summary>
        /// Overlays sale-specific header fields after the base conversion. Everything between the
        /// crossArea test and the extension copy runs only with importaDatiTestaCodaDocumento set
        /// and crossArea false.
        /// </summary>
        public override void ConvertTesta()
        {
            // The base call comes first, so the blank-destination checks below see the destination
            // as the base conversion left it. The agent clearing further down also acts on that
            // state.
            base.ConvertTesta();

            // The customer flags (IsClientePA, IsEntePubblico, IsClienteB2B,
            // IsClienteSplitPayment, ClienteSoggettoConai) are copied whenever the source entity's
            // TipoFamiglia is CicloAttivo, whatever crossArea and importaDatiTestaCodaDocumento
            // say.
            if (mEntitySorgente.TipoFamiglia == Pellarex.Enum.TipoFamigliaDocumento.CicloAttivo)
            {
                this.mEntityDestinazioneVendita.Impostazioni.IsClientePA = this.mEntitySorgenteVendita.Impostazioni.IsClientePA;
                this.mEntityDestinazioneVendita.Impostazioni.IsEntePubblico = this.mEntitySorgenteVendita.Impostazioni.IsEntePubblico;
                this.mEntityDestinazioneVendita.Impostazioni.IsClienteB2B = this.mEntitySorgenteVendita.Impostazioni.IsClienteB2B;
                this.mEntityDestinazioneVendita.Impostazioni.IsClienteSplitPayment = this.mEntitySorgenteVendita.Impostazioni.IsClienteSplitPayment;
                this.mEntityDestinazioneVendita.Impostazioni.ClienteSoggettoConai = this.mEntitySorgenteVendita.Impostazioni.ClienteSoggettoConai;
            }
            if (!crossArea && importaDatiTestaCodaDocumento)
            {
                // Our and your references are filled only where the destination is still blank, so
                // a reference already present is kept. Preventivo and NotaDiVariazioneVersoCliente
                // destinations receive neither.
                if (mEntityDestinazione.TipoDocumento != TipologiaDocumento.Preventivo && mEntityDestinazione.TipoDocumento != TipologiaDocumento.NotaDiVariazioneVersoCliente)
                {
                    if (string.IsNullOrWhiteSpace(mEntityDestinazione.NostroRiferimento))
                    {
                        mEntityDestinazione.NostroRiferimento = mEntitySorgente.NostroRiferimento;
                    }
                    if (string.IsNullOrWhiteSpace(mEntityDestinazione.VostroRiferimento))
                    {
                        mEntityDestinazione.VostroRiferimento = mEntitySorgente.VostroRiferimento;
                    }
                }

                // A provisional source passes on no sezionale IVA, and neither source type passes
                // one to the two EDI supplier bolla destination types.
                if (!mEntitySorgente.Provvisoria)
                {
                    if (mEntityDestinazione.TipoDocumento != TipologiaDocumento.BollaEdiOrdineFornitore && mEntityDestinazione.TipoDocumento != TipologiaDocumento.BollaEdiRiordinoFornitore)
                    {
                        // The sezionale moves only from a non-blank source into a blank
                        // destination. Its split-payment flag is copied with it and is left alone
                        // whenever the sezionale itself is not copied.
                        if (!string.IsNullOrWhiteSpace(mEntitySorgente.SezionaleIva) && string.IsNullOrWhiteSpace(mEntityDestinazione.SezionaleIva))
                        {
                            mEntityDestinazione.SezionaleIva = mEntitySorgente.SezionaleIva;
                            mEntityDestinazioneVendita.Impostazioni.IsSezionaleIvaSplitPayment = mEntitySorgenteVendita.Impostazioni.IsSezionaleIvaSplitPayment;
                            if (mEntityDestinazione.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaEmessa || mEntityDestinazione.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferita)
                            {
                                // For FatturaEmessa and FatturaDifferita destinations the source
                                // numbering is applied too, but only when the source has one. A
                                // null NumerazioneDocumentoEDI leaves the destination numbering as
                                // it is.
                                if (mEntitySorgenteVendita.NumerazioneDocumentoEDI != null)
                                    mEntityDestinazione.SetNumerazioneDocumento(mEntitySorgenteVendita.NumerazioneDocumentoEDI, true, false);

                            }
                        }
                    }
                }

                // A NotaDiVariazioneVersoCliente destination skips this whole block. No PA
                // references, agents, IVA date, ScadenzeInFattura, opportunity, customer switch or
                // SuperBonus flag are carried over to it.
                if (mEntityDestinazione.TipoDocumento != TipologiaDocumento.NotaDiVariazioneVersoCliente)
                {
                    // Called only from here, so PA footer data moves only on the non-cross-area
                    // path, with importaDatiTestaCodaDocumento set and a destination that is not a
                    // NotaDiVariazioneVersoCliente.
                    this.ConvertCodaPA();
                    
                    // Agente is taken whenever the source's value is non-zero. A zero source agent
                    // leaves the destination agent untouched.
                    if (this.mEntitySorgenteVendita.Agente != 0)
                    {
                        this.mEntityDestinazioneVendita.Agente = this.mEntitySorgenteVendita.Agente;
                    }
                    // The second agent and both area managers are copied only when the source
                    // manages agents at header level, and each only if non-zero.
                    if (mEntitySorgenteVendita.Agente2 != 0 && this.mEntitySorgenteVendita.GestioneAgentiinTesta)
                    {
                        this.mEntityDestinazioneVendita.Agente2 = this.mEntitySorgenteVendita.Agente2;
                    }
                    if (mEntitySorgenteVendita.CapoArea1 != 0 && this.mEntitySorgenteVendita.GestioneAgentiinTesta)
                    {
                        this.mEntityDestinazioneVendita.CapoArea1 = this.mEntitySorgenteVendita.CapoArea1;
                    }
                    if (this.mEntitySorgenteVendita.CapoArea2 != 0 && this.mEntitySorgenteVendita.GestioneAgentiinTesta)
                    {
                        this.mEntityDestinazioneVendita.CapoArea2 = this.mEntitySorgenteVendita.CapoArea2;
                    }
                    this.mEntityDestinazioneVendita.GestioneAgentiinTesta = this.mEntitySorgenteVendita.GestioneAgentiinTesta;
                    // Once the flag has been copied, a destination without header-level agents is
                    // cleared of its second agent and area managers, including values it held
                    // before this method. Example: source GestioneAgentiinTesta false, Agente 5,
                    // Agente2 9 gives destination Agente 5, Agente2 0, CapoArea1 0, CapoArea2 0.
                    if (!mEntityDestinazioneVendita.GestioneAgentiinTesta)
                    {
                        mEntityDestinazioneVendita.Agente2 = 0;
                        mEntityDestinazioneVendita.CapoArea1 = 0;
                        mEntityDestinazioneVendita.CapoArea2 = 0;
                    }
                    // The IVA date comes across only from an OrdinePrelievoEdi source. It also
                    // requires that the destination does not compute competence dates
                    // automatically and that the source date is not the null date.
                    if (this.mEntitySorgente.TipoDocumento == Pellarex.Enum.TipologiaDocumento.OrdinePrelievoEdi && !this.mEntityDestinazione.Impostazioni.DateCompetenzaAutomatiche && !DBHelper.IsNullDate(this.mEntitySorgente.DataIva))
                        this.mEntityDestinazione.DataIva = mEntitySorgente.DataIva;


                    // These two values are copied as they stand, false, zero or empty included,
                    // overwriting whatever the destination held.
                    mEntityDestinazioneVendita.ScadenzeInFattura = mEntitySorgenteVendita.ScadenzeInFattura;
                    mEntityDestinazioneVendita.IdOpportunita = mEntitySorgenteVendita.IdOpportunita;

                    // When a customer order (OrdineDaCliente or OrdinePrelievoEdi) becomes a
                    // FatturaEmessa with mAbilitaGestioneDestini on, the invoice customer is
                    // replaced by the order footer's reference party. This happens when that id is
                    // non-zero and differs from the current customer. Example: destination
                    // IdAnagrafica 10 and source IdAnagraficaRiferimento 25 give 25; a reference
                    // id of 0 leaves 10.
                    if (mEntitySorgenteVendita.TipoDocumento == TipologiaDocumento.OrdineDaCliente || mEntitySorgenteVendita.TipoDocumento == Pellarex.Enum.TipologiaDocumento.OrdinePrelievoEdi)
                        if (mEntityDestinazioneVendita.TipoDocumento == TipologiaDocumento.FatturaEmessa && mAbilitaGestioneDestini && (mEntityDestinazioneVendita.IdAnagrafica != mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento) && mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento != 0)
                            mEntityDestinazioneVendita.IdAnagrafica = mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento;
                    
                    mEntityDestinazioneVendita.SoggettoSuperBonus = mEntitySorgenteVendita.SoggettoSuperBonus;

                }
            }
            // In cross-area conversion the only header data added here are extension fields. This
            // needs mImportaCampiNCPCrossArea on and an Extensions collection on both entities.
            if (crossArea)
            {
                if (this.mImportaCampiNCPCrossArea && mEntityDestinazione.Extensions != null && mEntitySorgente.Extensions != null)
                {
                    // Walks the source definitions and copies each field whose name also exists on
                    // the destination. Source fields the destination lacks are skipped, and
                    // destination-only fields keep their value.
                    foreach (var fColInfo in mEntitySorgente.Extensions.Definitions)
                    {
                        if (mEntityDestinazione.Extensions.Contains(fColInfo.Name))
                        {
                            mEntityDestinazione.Extensions[fColInfo.Name] = mEntitySorgente.Extensions[fColInfo.Name];
                        }
                    }
                }
            }
        }

        /// <summary>Converte la Coda della PA.</summary>
        private void ConvertCodaPA()
        {
            if (this.mEntitySorgenteVendita.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaEmessa && this.mEntityDestinazioneVendita.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferita
                || this.mEntitySorgenteVendita.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferita && this.mEntityDestinazioneVendita.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaEmessa)
            {
                this.mEntityDestinazioneVendita.CodaPA.CodiceDestinatario = this.mEntitySorgenteVendita.CodaPA.CodiceDestinatario;
            }
            // The four reference groups (RiferimentoTipoDocumento, RiferimentoDataDocumento,
            // RiferimentoNumeroDocumento, RiferimentoCommessaConvenzione and their 2, 3 and 4
            // variants) are copied without conditions, so empty source values overwrite filled
            // destination ones.
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoTipoDocumento = this.mEntitySorgenteVendita.CodaPA.RiferimentoTipoDocumento;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoDataDocumento = this.mEntitySorgenteVendita.CodaPA.RiferimentoDataDocumento;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoNumeroDocumento = this.mEntitySorgenteVendita.CodaPA.RiferimentoNumeroDocumento;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoCommessaConvenzione = this.mEntitySorgenteVendita.CodaPA.RiferimentoCommessaConvenzione;

            this.mEntityDestinazioneVendita.CodaPA.RiferimentoTipoDocumento2 = this.mEntitySorgenteVendita.CodaPA.RiferimentoTipoDocumento2;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoDataDocumento2 = this.mEntitySorgenteVendita.CodaPA.RiferimentoDataDocumento2;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoNumeroDocumento2 = this.mEntitySorgenteVendita.CodaPA.RiferimentoNumeroDocumento2;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoCommessaConvenzione2 = this.mEntitySorgenteVendita.CodaPA.RiferimentoCommessaConvenzione2;

            this.mEntityDestinazioneVendita.CodaPA.RiferimentoTipoDocumento3 = this.mEntitySorgenteVendita.CodaPA.RiferimentoTipoDocumento3;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoDataDocumento3 = this.mEntitySorgenteVendita.CodaPA.RiferimentoDataDocumento3;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoNumeroDocumento3 = this.mEntitySorgenteVendita.CodaPA.RiferimentoNumeroDocumento3;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoCommessaConvenzione3 = this.mEntitySorgenteVendita.CodaPA.RiferimentoCommessaConvenzione3;

            this.mEntityDestinazioneVendita.CodaPA.RiferimentoTipoDocumento4 = this.mEntitySorgenteVendita.CodaPA.RiferimentoTipoDocumento4;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoDataDocumento4 = this.mEntitySorgenteVendita.CodaPA.RiferimentoDataDocumento4;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoNumeroDocumento4 = this.mEntitySorgenteVendita.CodaPA.RiferimentoNumeroDocumento4;
            this.mEntityDestinazioneVendita.CodaPA.RiferimentoCommessaConvenzione4 = this.mEntitySorgenteVendita.CodaPA.RiferimentoCommessaConvenzione4;

            this.mEntityDestinazioneVendita.CodaPA.CodiceDestinatario = this.mEntitySorgenteVendita.CodaPA.CodiceDestinatario;
            // TipoDocumentoPA is copied for every pair except FatturaEmessa and FatturaDifferita
            // in either direction. For that pair the destination keeps its own PA document type.
            if (!(this.mEntitySorgente.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaEmessa && this.mEntityDestinazione.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferita)
                && !(this.mEntitySorgente.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferita && this.mEntityDestinazione.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaEmessa))
            {
                this.mEntityDestinazioneVendita.CodaPA.TipoDocumentoPA = this.mEntitySorgenteVendita.CodaPA.TipoDocumentoPA;
            }
        }

        /// <summary>Converte le righe del documento.</summary>
        public override void ConvertRighe()
        {
        }

        /// <summary>Assegna dettagli agenti alla riga.</summary>
        /// <param name="idDoc">Id del documento sorgente.</param>
        /// <param name="idRiga">Id della riga sorgente.</param>
        protected void AssegnaDettagliAgenti(int idDoc, int idRiga)
        {
            // In cross-area conversion no agent details are added to the destination.
            if (!crossArea)
            {

                var listRighaDettaglioAgenti = new List<RigaDettaglioAgenti>();
                // Selects the agent details of one source row by its document id and row id, and
                // materializes the filter before cloning. When none match, an empty list is still
                // passed to AddDettaglioAgenti.
                foreach (var rigaDettaglioAgenti in this.mEntitySorgenteVendita.DettaglioAgentiEDI.Where(a => a.IdDocumento == idDoc && a.IdRiga == idRiga).ToList())
                {
                    // The details are added with the ids the clones carry.
                    // AggiornaIdRigaDettaglioAgenti later finds destination details by the origin
                    // document and row ids and moves them onto the new row.
                    RigaDettaglioAgenti rigaDettaglioAgentiNew = rigaDettaglioAgenti.Clone() as RigaDettaglioAgenti;

                    listRighaDettaglioAgenti.Add(rigaDettaglioAgentiNew);
                }
                mEntityDestinazioneVendita.AddDettaglioAgenti(listRighaDettaglioAgenti);
            }
        }


        /// <summary>
        /// Runs the base footer conversion and overlays sale footer fields when
        /// importaDatiTestaCodaDocumento is set. It ends by recalculating the withholding unless it
        /// is manual. Unlike ConvertTesta, this method does not test crossArea.
        /// </summary>
        public override void ConvertCoda()
        {
            base.ConvertCoda();

            if (importaDatiTestaCodaDocumento)
            {
                // Withholding and carrier-delivery data are skipped for three
                // source-to-destination pairs: FatturaAccompagnataDifferita to
                // NotaDiCreditoEmessa, FatturaAccompagnatoria to FatturaAccompagnataDifferita, and
                // FatturaProforma to FatturaDifferita (the last tested just below).
                if (!(this.mEntitySorgente.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaAccompagnataDifferita && this.mEntityDestinazione.TipoDocumento == TipologiaDocumento.NotaDiCreditoEmessa)
                    && !(this.mEntitySorgente.TipoDocumento == TipologiaDocumento.FatturaAccompagnatoria && this.mEntityDestinazione.TipoDocumento == TipologiaDocumento.FatturaAccompagnataDifferita))
                {
                    if (!(this.mEntitySorgente.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaProforma && this.mEntityDestinazione.TipoDocumento == Pellarex.Enum.TipologiaDocumento.FatturaDifferita))
                    {
                        this.mEntityDestinazioneVendita.CodaDocumento.SoggettoARitenutaAccontoAttiva = this.mEntitySorgenteVendita.CodaDocumento.SoggettoARitenutaAccontoAttiva;
                        // A zero source percentage leaves the destination percentage unchanged.
                        // Example: source 0 and destination 20 keeps 20, while source 4 sets 4.
                        if (mEntitySorgenteVendita.CodaDocumento.PercentualeRitenutaAccontoAttiva != decimal.Zero)
                            this.mEntityDestinazioneVendita.CodaDocumento.PercentualeRitenutaAccontoAttiva = this.mEntitySorgenteVendita.CodaDocumento.PercentualeRitenutaAccontoAttiva;
                        this.mEntityDestinazioneVendita.CodaDocumento.RitenutaAccontoManuale = this.mEntitySorgenteVendita.CodaDocumento.RitenutaAccontoManuale;
                        this.mEntityDestinazioneVendita.CodaDocumento.DataConsegnaVettore = this.mEntitySorgenteVendita.CodaDocumento.DataConsegnaVettore;
                        this.mEntityDestinazioneVendita.CodaDocumento.OraConsegnaVettore = this.mEntitySorgenteVendita.CodaDocumento.OraConsegnaVettore;
                        mEntityDestinazioneVendita.CodaDocumento.TipologiaConsegna = this.mEntitySorgenteVendita.CodaDocumento.TipologiaConsegna;
                        // The withholding amounts, plain and VB, are copied only when the flag
                        // just copied says the withholding is manual. Otherwise the recalculation
                        // at the end of this method handles them.
                        if (mEntityDestinazioneVendita.CodaDocumento.RitenutaAccontoManuale)
                        {
                            this.mEntityDestinazioneVendita.CodaDocumento.ImponibileIrpef = this.mEntitySorgenteVendita.CodaDocumento.ImponibileIrpef;
                            this.mEntityDestinazioneVendita.CodaDocumento.ImponibileIrpefVB = this.mEntitySorgenteVendita.CodaDocumento.ImponibileIrpefVB;
                            this.mEntityDestinazioneVendita.CodaDocumento.Ritenuta = this.mEntitySorgenteVendita.CodaDocumento.Ritenuta;
                            this.mEntityDestinazioneVendita.CodaDocumento.RitenutaVB = this.mEntitySorgenteVendita.CodaDocumento.RitenutaVB;
                        }
                    }
                }
                
                // For Preventivo to Preventivo, the reference and shipping parties come across
                // only when the destination party type is not Persona, and each only for a
                // positive source id.
                if (this.mEntitySorgente.TipoDocumento == Pellarex.Enum.TipologiaDocumento.Preventivo && this.mEntityDestinazione.TipoDocumento == Pellarex.Enum.TipologiaDocumento.Preventivo)
                {
                    if (this.mEntityDestinazione.TipologiaAnagrafica != TipoAnagrafica.Persona)
                    {
                        if (this.mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento > 0)
                        { this.mEntityDestinazioneVendita.CodaDocumento.IdAnagraficaRiferimento = this.mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento; }
                        if (this.mEntitySorgenteVendita.CodaDocumento.IdAnagraficaSpedizione > 0)
                        { this.mEntityDestinazioneVendita.CodaDocumento.IdAnagraficaSpedizione = this.mEntitySorgenteVendita.CodaDocumento.IdAnagraficaSpedizione; }
                    }
                }
                else if ((this.mEntitySorgente.TipoDocumento != Pellarex.Enum.TipologiaDocumento.FatturaProforma && this.mEntityDestinazione.TipoDocumento != Pellarex.Enum.TipologiaDocumento.FatturaDifferita)
                    && (mEntitySorgente.TipoDocumento != TipologiaDocumento.FatturaAccompagnatoria && mEntityDestinazione.TipoDocumento != TipologiaDocumento.FatturaAccompagnataDifferita))
                {
                    // This branch is reached only when the source is neither FatturaProforma nor
                    // FatturaAccompagnatoria and the destination is neither FatturaDifferita nor
                    // FatturaAccompagnataDifferita. Any one of those four types on its side
                    // excludes the pair; for example, a FatturaProforma source with a
                    // FatturaEmessa destination copies nothing here. Each value is taken only when
                    // the source has one: a positive id, non-blank text or a date other than
                    // DBHelper.NullDateValue.
                    if (this.mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento > 0)
                    {
                        this.mEntityDestinazioneVendita.CodaDocumento.IdAnagraficaRiferimento = this.mEntitySorgenteVendita.CodaDocumento.IdAnagraficaRiferimento;
                    }
                    if (this.mEntitySorgenteVendita.CodaDocumento.IdAnagraficaSpedizione > 0)
                    {
                        this.mEntityDestinazioneVendita.CodaDocumento.IdAnagraficaSpedizione = this.mEntitySorgenteVendita.CodaDocumento.IdAnagraficaSpedizione;
                    }
                    if (!String.IsNullOrWhiteSpace(this.mEntitySorgenteVendita.CodaDocumento.NumeroOrdineCliente))
                    {
                        this.mEntityDestinazioneVendita.CodaDocumento.NumeroOrdineCliente = this.mEntitySorgenteVendita.CodaDocumento.NumeroOrdineCliente;
                    }
                    if (this.mEntitySorgenteVendita.CodaDocumento.DataNumeroOrdineCliente != DBHelper.NullDateValue)
                    {
                        this.mEntityDestinazioneVendita.CodaDocumento.DataNumeroOrdineCliente = this.mEntitySorgenteVendita.CodaDocumento.DataNumeroOrdineCliente;
                    }
                }
                // The family here is derived from the source document type through
                // UtilityGestionale, not read from the entity. Transport-sheet fields come across
                // only when that family is CicloAttivo and the destination has the transport sheet
                // enabled. Each field is taken only when the source has a value (positive id,
                // non-blank text, a type other than Nessuno, a non-zero quantity or weight), so
                // empty source fields leave the destination values as they are.
                if (UtilityGestionale.TipoFamiglia(mEntitySorgente.TipoDocumento) == TipoFamigliaDocumento.CicloAttivo && mEntityDestinazioneVendita.CodaDocumento.AbilitaSchedaDiTrasporto)
                {
                    if (mEntitySorgenteVendita.CodaDocumento.VettoreSchedaTrasporto > 0)
                        mEntityDestinazioneVendita.CodaDocumento.VettoreSchedaTrasporto = mEntitySorgenteVendita.CodaDocumento.VettoreSchedaTrasporto;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.DatiVettore))
                        mEntityDestinazioneVendita.CodaDocumento.DatiVettore = mEntitySorgenteVendita.CodaDocumento.DatiVettore;

                    if (mEntitySorgenteVendita.CodaDocumento.TipoCommittente != TipoAnagraficaSchedaTrasporto.Nessuno)
                        mEntityDestinazioneVendita.CodaDocumento.TipoCommittente = mEntitySorgenteVendita.CodaDocumento.TipoCommittente;

                    if (mEntitySorgenteVendita.CodaDocumento.Committente > 0)
                        mEntityDestinazioneVendita.CodaDocumento.Committente = mEntitySorgenteVendita.CodaDocumento.Committente;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.DatiCommittente))
                        mEntityDestinazioneVendita.CodaDocumento.DatiCommittente = mEntitySorgenteVendita.CodaDocumento.DatiCommittente;

                    if (mEntitySorgenteVendita.CodaDocumento.TipoCaricatore != TipoAnagraficaSchedaTrasporto.Nessuno)
                        mEntityDestinazioneVendita.CodaDocumento.TipoCaricatore = mEntitySorgenteVendita.CodaDocumento.TipoCaricatore;

                    if (mEntitySorgenteVendita.CodaDocumento.Caricatore > 0)
                        mEntityDestinazioneVendita.CodaDocumento.Caricatore = mEntitySorgenteVendita.CodaDocumento.Caricatore;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.DatiCaricatore))
                        mEntityDestinazioneVendita.CodaDocumento.DatiCaricatore = mEntitySorgenteVendita.CodaDocumento.DatiCaricatore;

                    if (mEntitySorgenteVendita.CodaDocumento.TipoProprietarioMerce != TipoAnagraficaSchedaTrasporto.Nessuno)
                        mEntityDestinazioneVendita.CodaDocumento.TipoProprietarioMerce = mEntitySorgenteVendita.CodaDocumento.TipoProprietarioMerce;

                    if (mEntitySorgenteVendita.CodaDocumento.ProprietarioMerce > 0)
                        mEntityDestinazioneVendita.CodaDocumento.ProprietarioMerce = mEntitySorgenteVendita.CodaDocumento.ProprietarioMerce;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.DatiProprietarioMerce))
                        mEntityDestinazioneVendita.CodaDocumento.DatiProprietarioMerce = mEntitySorgenteVendita.CodaDocumento.DatiProprietarioMerce;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.Dichiarazioni))
                        mEntityDestinazioneVendita.CodaDocumento.Dichiarazioni = mEntitySorgenteVendita.CodaDocumento.Dichiarazioni;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.TipologiaMerce))
                        mEntityDestinazioneVendita.CodaDocumento.TipologiaMerce = mEntitySorgenteVendita.CodaDocumento.TipologiaMerce;

                    if (mEntitySorgenteVendita.CodaDocumento.QuantitaMerce != decimal.Zero)
                        mEntityDestinazioneVendita.CodaDocumento.QuantitaMerce = mEntitySorgenteVendita.CodaDocumento.QuantitaMerce;

                    if (mEntitySorgenteVendita.CodaDocumento.PesoMerce != decimal.Zero)
                        mEntityDestinazioneVendita.CodaDocumento.PesoMerce = mEntitySorgenteVendita.CodaDocumento.PesoMerce;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.LuogoCarico))
                        mEntityDestinazioneVendita.CodaDocumento.LuogoCarico = mEntitySorgenteVendita.CodaDocumento.LuogoCarico;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.LuogoScarico))
                        mEntityDestinazioneVendita.CodaDocumento.LuogoScarico = mEntitySorgenteVendita.CodaDocumento.LuogoScarico;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.Osservazioni))
                        mEntityDestinazioneVendita.CodaDocumento.Osservazioni = mEntitySorgenteVendita.CodaDocumento.Osservazioni;

                    if (!String.IsNullOrWhiteSpace(mEntitySorgenteVendita.CodaDocumento.Istruzioni))
                        mEntityDestinazioneVendita.CodaDocumento.Istruzioni = mEntitySorgenteVendita.CodaDocumento.Istruzioni;
                }
            }
            // This runs even when importaDatiTestaCodaDocumento is off. It comes last so that,
            // when the withholding is not manual, the destination's withholding is recalculated on
            // the footer as this method leaves it.
            if (!mEntityDestinazioneVendita.CodaDocumento.RitenutaAccontoManuale)
            {
                ((DocumentoVenditaEntity)this.mEntityDestinazione).CalcolaRitenutaAccontoAttiva();
            }
        }

        /// <summary>Aggiorna i valori dei dettagli agenti in base alla riga corrente.</summary>
        /// <param name="riga">Riga corrente.</param>
        protected void AggiornaDettaglioAgenti(RigaDocumentoVendita riga)
        {
            // The guard tests the source's detail list, but the loop walks the destination's list
            // and selects details by the destination row's IdRiga. Details that still carry a
            // different row id are not reached, so AggiornaIdRigaDettaglioAgenti must already have
            // moved them onto this row.
            if (mEntitySorgenteVendita.DettaglioAgentiEDI.Count != 0)
            {
                foreach (var rigaDettaglioAgenti in ((DocumentoVenditaEntity)this.mEntityDestinazione).DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga))
                {
                    // The discount uses the source EDI exchange rate with the row's quantity and
                    // unit value. The customer row discount passed in is computed by the
                    // destination entity with its own EDI exchange rate and its sconto settings.
                    rigaDettaglioAgenti.CalcolaSconto(mEntitySorgenteVendita.CambioDocumentoEDI, riga.Quantita, riga.ValoreUnitario, ((DocumentoVenditaEntity)this.mEntityDestinazione).CalcolaScontoRigaCliente(riga, mEntityDestinazione.CambioDocumentoEDI, true, mEntityDestinazione.Impostazioni.NoScontoSuOmaggio, mEntityDestinazione.Impostazioni.TipoScontoListino, mEntityDestinazione.Impostazioni.ScontoAValoreUnitario));
                    // A detail with no linked agent (IdLinkAgente 0) takes its commission on the
                    // row's taxable amount and CONAI amount, each in its plain and VB form.
                    if (rigaDettaglioAgenti.IdLinkAgente == 0)
                    {
                        rigaDettaglioAgenti.CalcolaProvvigione(mEntitySorgenteVendita.CambioDocumentoEDI, riga.Imponibile, riga.ImponibileVB, riga.ImportoConai, riga.ImportoConaiVB, true);
                    }
                    else
                    {
                        // The base here is not the line amount: it is the ImportoProvvigione and
                        // ImportoProvvigioneVB of the first destination detail of this row
                        // whose IdAnagrafica equals IdLinkAgente, with zero CONAI amounts. A
                        // linked agent's commission is therefore worked out on another agent's
                        // commission, read as that detail stands when this loop reaches it.
                        decimal percProvvigioneConai = ((DocumentoVenditaEntity)this.mEntityDestinazione).DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga && a.IdAnagrafica == rigaDettaglioAgenti.IdLinkAgente).FirstOrDefault().ImportoProvvigione;
                        decimal percProvvigioneConaiVB = ((DocumentoVenditaEntity)this.mEntityDestinazione).DettaglioAgentiEDI.Where(a => a.IdRiga == riga.IdRiga && a.IdAnagrafica == rigaDettaglioAgenti.IdLinkAgente).FirstOrDefault().ImportoProvvigioneVB;
                        rigaDettaglioAgenti.CalcolaProvvigione(mEntitySorgenteVendita.CambioDocumentoEDI, percProvvigioneConai, percProvvigioneConaiVB, decimal.Zero, decimal.Zero, true);
                    }
                }

            }

        }

        /// <summary>Aggiorna idriga nei dettaglio agenti converto.</summary>
        /// <param name="riga">Riga.</param>
        protected void AggiornaIdRigaDettaglioAgenti(RigaDocumentoVendita riga, int idDocOrigine, int idRigaOrigine)
        {
            // Ids are re-pointed only outside cross-area conversion and only when the source has
            // agent details. A provisional source is resolved through evasion links shared with
            // the destination; otherwise the destination's own links are used.
            if (!crossArea)
            {
                if (mEntitySorgenteVendita.DettaglioAgentiEDI.Count != 0)
                {
                    if (mEntitySorgenteBase.Provvisoria)
                    {
                        // Pairs each destination evasion row with the source evasion rows that
                        // link to the same document, row and document type. It keeps the pairs on
                        // this destination row whose link type is not Nessuno, then groups them by
                        // the source evasion row's own type, document and row, so each source row
                        // appears once. Example: destination row 7 links to document 100 row 3,
                        // and the provisional source's document 50 row 2 links there too; the
                        // result holds (50, 2).
                        var dettaglioEvasione = (from DettaglioEvasione in ((DocumentoCommonEntity)mEntityDestinazione).DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                                                 join dettaglioEvasioneSorgente in ((DocumentoCommonEntity)mEntitySorgente).DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>()
                                                   on
                                                     new { IdDocumento = DettaglioEvasione.IdDocumentoCollegato, IdRiga = DettaglioEvasione.IdRigaDocumentoCollegato, TipoDocumentoCollegato = DettaglioEvasione.TipoDocumentoCollegato }
                                                   equals
                                                     new { IdDocumento = dettaglioEvasioneSorgente.IdDocumentoCollegato, IdRiga = dettaglioEvasioneSorgente.IdRigaDocumentoCollegato, TipoDocumentoCollegato = dettaglioEvasioneSorgente.TipoDocumentoCollegato }
                                                 select new { evasione = DettaglioEvasione, evasioneSorgente = dettaglioEvasioneSorgente }
                                                ).Where(a => a.evasione.IdRiga == riga.IdRiga && a.evasione.TipoDocumentoCollegato != TipologiaDocumento.Nessuno).GroupBy(a => new { TipoDocumentoCollegato = a.evasioneSorgente.TipoDocumentoCollegato, IdDocumento = a.evasioneSorgente.IdDocumento, IdRiga = a.evasioneSorgente.IdRiga }).Select(c => new DocumentiCollegati()
                                                {
                                                    TipoDocumentoCollegato = c.Key.TipoDocumentoCollegato,
                                                    IdDocumentoCollegato = c.Key.IdDocumento,
                                                    IdRigaDocumentoCollegato = c.Key.IdRiga
                                                }).ToList();
                        // When no shared link is found, this falls back to the origin ids given by
                        // the caller and moves the matching details onto this row.
                        if (dettaglioEvasione.Count() == 0)
                        {

                            foreach (var rigaDettaglioAgenti in mEntityDestinazioneVendita.DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>().Where(a => a.IdDocumento == idDocOrigine && a.IdRiga == idRigaOrigine))
                            {
                                rigaDettaglioAgenti.IdDocumento = riga.IdDocumento;
                                rigaDettaglioAgenti.IdRiga = riga.IdRiga;
                                rigaDettaglioAgenti.NumeroRiga = riga.NumeroRiga;
                            }
                        }
                        else
                        {
                            // Otherwise each agent detail whose IdDocumento and IdRiga equal a
                            // resolved source row is moved onto this row. Continuing the example,
                            // details with IdDocumento 50 and IdRiga 2 take the destination row's
                            // IdDocumento, IdRiga and NumeroRiga.
                            foreach (var rigaDettaglioAgenti in (from rigaEvasa in dettaglioEvasione
                                                                 join rigaAgenti in mEntityDestinazioneVendita.DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>() on rigaEvasa.IdDocumentoCollegato equals rigaAgenti.IdDocumento
                                                                 select new { rigaEvasa = rigaEvasa, rigaAgenti = rigaAgenti }).Where(a => a.rigaEvasa.IdRigaDocumentoCollegato == a.rigaAgenti.IdRiga).Select(a => a.rigaAgenti))
                            {
                                rigaDettaglioAgenti.IdDocumento = riga.IdDocumento;
                                rigaDettaglioAgenti.IdRiga = riga.IdRiga;
                                rigaDettaglioAgenti.NumeroRiga = riga.NumeroRiga;
                            }
                        }
                    }
                    else
                    {
                        // For a non-provisional source, the destination's evasion rows for this
                        // row with a link type other than Nessuno are grouped by linked type,
                        // document and row. Agent details whose IdDocumento and IdRiga equal a
                        // linked document and row are then moved onto this row. The grouping
                        // collapses repeated links with the same type, document and row into one
                        // entry.
                        foreach (var rigaDettaglioAgenti in (from rigaEvasa in mEntityDestinazioneVendita.DettaglioEvasione.Cast<RigaDettaglioEvasioneCommon>().Where(a => a.IdRiga == riga.IdRiga && a.TipoDocumentoCollegato != TipologiaDocumento.Nessuno).GroupBy(a => new { TipoDocumentoCollegato = a.TipoDocumentoCollegato, IdDocumentoCollegato = a.IdDocumentoCollegato, IdRigaDocumentoCollegato = a.IdRigaDocumentoCollegato }).Select(c => new DocumentiCollegati()
                            {
                                TipoDocumentoCollegato = c.Key.TipoDocumentoCollegato,
                                IdDocumentoCollegato = c.Key.IdDocumentoCollegato,
                                IdRigaDocumentoCollegato = c.Key.IdRigaDocumentoCollegato
                            }).ToList()
                                                             join rigaAgenti in mEntityDestinazioneVendita.DettaglioAgentiEDI.Cast<RigaDettaglioAgenti>() on rigaEvasa.IdDocumentoCollegato equals rigaAgenti.IdDocumento
                                                             select new { rigaEvasa = rigaEvasa, rigaAgenti = rigaAgenti }).Where(a => a.rigaEvasa.IdRigaDocumentoCollegato == a.rigaAgenti.IdRiga).Select(a => a.rigaAgenti))
                        {
                            rigaDettaglioAgenti.IdDocumento = riga.IdDocumento;
                            rigaDettaglioAgenti.IdRiga = riga.IdRiga;
                            rigaDettaglioAgenti.NumeroRiga = riga.NumeroRiga;
                        }
                    }

                }
            }
        }

    }
}
